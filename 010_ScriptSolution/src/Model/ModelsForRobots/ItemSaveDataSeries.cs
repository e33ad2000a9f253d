/*
 * Holds one dated numeric point with change notification, serialized through the ISerializable
 * pair under the keys Date and Value.
 */
using BelbeNor;
using System;
using System.Runtime.Serialization;

namespace ScriptSolution.Model.ModelsForRobots
{
    [Serializable]
    public class ItemSaveDataSeries : ViewModelBase, ISerializable
    {
        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set
            {
                // Date uses exact comparison, unlike Value, so every different moment is stored
                // and notified.
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged(nameof(Date));
                }
            }
        }

        private double _value;
        public double Value
        {
            get { return _value; }
            set
            {
                // Fixed tolerance of 1e-07 here, not CfgBelbeNor.MyEpsilon; for example, moving
                // from 1.00000000 to 1.00000005 keeps the old value and raises nothing.
                if (Math.Abs(_value - value) > 1e-07)
                {
                    _value = value;
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        public ItemSaveDataSeries()
        {
        }
        #region ISerializable Members

        /// <summary>
        /// Values go through the setters, and the new object starts at Value 0, so a stored value
        /// such as 5e-08 falls within the 1e-07 tolerance and is read back as 0.
        /// </summary>
        public ItemSaveDataSeries(SerializationInfo info, StreamingContext context)
        {
            Date = info.GetDateTime("Date");
            Value = info.GetDouble("Value");
        }

        /// <summary>
        /// These keys must match the ones read by the constructor above.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Date", Date);
            info.AddValue("Value", Value);
        }

        #endregion
    }
}
