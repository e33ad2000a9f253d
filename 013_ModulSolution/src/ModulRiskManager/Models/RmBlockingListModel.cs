/*
 * Holds one blocking entry for binding: a number and a timestamp. Each setter stores the value and
 * calls RaisePropertyChanged with the property name only when the value differs.
 */
using System;
using BelbeNor;

namespace ModulRiskManager.Models
{
    class RmBlockingListModel: ViewModelBase
    {
        private int _numberBlocking;

        public int NumberBlocking
        {
            get { return _numberBlocking; }
            set
            {
                if (_numberBlocking != value)
                {
                    _numberBlocking = value;
                    RaisePropertyChanged("NumberBlocking");
                }
            }
        }

        private DateTime _dateTimeBlocking;

        public DateTime DateTimeBlocking
        {
            get { return _dateTimeBlocking; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so the same instant
                // with a different Kind counts as unchanged and raises nothing.
                if (_dateTimeBlocking != value)
                {
                    _dateTimeBlocking = value;
                    RaisePropertyChanged("DateTimeBlocking");
                }
            }
        }
    }
}
