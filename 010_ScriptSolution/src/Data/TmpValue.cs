/*
 * Holds a named parameter with one string value and a list of string values, notifying through
 * ViewModelBase when either is replaced by a different value.
 */
using System.Collections.Generic;
using BelbeNor;

namespace ScriptSolution.Data
{
    /// <summary>
    /// Именованный параметр со списком значений
    /// </summary>
    public class TmpValue : ViewModelBase
    {
        private List<string> _valueList;

        public List<string> ValueList
        {
            // Creates the list on first read, so readers never get null, even after null was
            // assigned.
            get { return _valueList ?? (_valueList = new List<string>()); }
            set
            {
                // Reference comparison: reassigning the same list, or editing its items, raises no
                // notification.
                if (_valueList != value)
                {
                    _valueList = value;
                    RaisePropertyChanged("ValueList");
                }
            }
        }
        private string _nameParam;
        public string NameParam
        {
            get { return _nameParam; }
            set
            {
                // Strings compare by value, so an equal name raises no notification.
                if (_nameParam != value)
                {
                    _nameParam = value;
                    RaisePropertyChanged("NameParam");
                }
            }
        }
        private string _valueString;
        public string ValueString
        {
            get { return _valueString; }
            set
            {
                if (_valueString != value)
                {
                    _valueString = value;
                    RaisePropertyChanged("ValueString");
                }
            }
        }
    }
}
