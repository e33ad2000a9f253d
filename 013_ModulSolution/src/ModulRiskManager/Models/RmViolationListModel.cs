/*
 * Bindable row for a list of violations: a number, a description and a time. Each setter updates
 * its field and calls RaisePropertyChanged with the property's name only when the value changes.
 */
using System;
using BelbeNor;

namespace ModulRiskManager.Models
{
    internal class RmViolationListModel : ViewModelBase
    {
        /// <summary>
        /// Leaves all fields at their defaults: 0, null and DateTime.MinValue.
        /// </summary>
        public RmViolationListModel()
        {
        }
        private int _numberViolationList;

        public int NumberViolationList
        {
            get { return _numberViolationList; }
            set
            {
                if (_numberViolationList != value)
                {
                    _numberViolationList = value;
                    RaisePropertyChanged("NumberViolationList");
                }
            }
        }

        private string _descriptionViolationList;

        public string DescriptionViolationList
        {
            get { return _descriptionViolationList; }
            set
            {
                // Null and the empty string count as different descriptions, so switching between
                // them notifies.
                if (_descriptionViolationList != value)
                {
                    _descriptionViolationList = value;
                    RaisePropertyChanged("DescriptionViolationList");
                }
            }
        }

        private DateTime _dateTimeViolationList;

        public DateTime DateTimeViolationList
        {
            get { return _dateTimeViolationList; }
            set
            {
                // The DateTime comparison uses ticks only and ignores Kind, so changing only the
                // Kind is not reported.
                if (_dateTimeViolationList != value)
                {
                    _dateTimeViolationList = value;
                    RaisePropertyChanged("DateTimeViolationList");
                }
            }
        }


    }
}
