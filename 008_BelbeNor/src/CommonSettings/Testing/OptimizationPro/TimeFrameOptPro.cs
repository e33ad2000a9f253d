/*
 * Describes one timeframe choice for optimization as a use flag, a period and an EnumTimeFrame
 * type. Each setter raises a change notification only when the value actually differs. The three
 * values are saved and restored by name through ISerializable.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Testing.OptimizationPro
{
    [Serializable]
    public class TimeFrameOptPro : ViewModelBase, ISerializable
    {
        #region Prop

        bool _isUse;
        public bool IsUse
        {
            get { return _isUse; }
            set
            {
                if (_isUse != value)
                {
                    _isUse = value;
                    RaisePropertyChanged("IsUse");
                }
            }
        }

        /// <summary>
        /// Stored as given with no range check, so zero or negative periods are kept as they are.
        /// </summary>
        int _timeFramePeriod;
        /// 
        /// Период таймфрейма
        /// 
        public int TimeFramePeriod
        {
            get { return _timeFramePeriod; }
            set
            {
                if (_timeFramePeriod != value)
                {
                    _timeFramePeriod = value;
                    RaisePropertyChanged("TimeFramePeriod");
                }
            }
        }

        /// <summary>
        /// Until it is assigned, this holds the enum's zero value.
        /// </summary>
        EnumTimeFrame _timeFrameType;
        /// 
        /// Тип таймфрейма
        /// 
        public EnumTimeFrame TimeFrameType
        {
            get { return _timeFrameType; }
            set
            {
                if (_timeFrameType != value)
                {
                    _timeFrameType = value;
                    RaisePropertyChanged("TimeFrameType");
                }
            }
        }
        #endregion

        #region ISerializable member

        /// <summary>
        /// Leaves IsUse false, TimeFramePeriod 0 and TimeFrameType at its zero value.
        /// </summary>
        public TimeFrameOptPro() { }

        public TimeFrameOptPro(SerializationInfo info, StreamingContext context)
        {
            IsUse = info.GetBoolean("IsUse");
            TimeFramePeriod = info.GetInt32("TimeFramePeriod");
            // Stored as a boxed enum, so it is read with GetValue and cast back rather than
            // through a typed getter.
            TimeFrameType = (EnumTimeFrame)info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsUse", IsUse);
            info.AddValue("TimeFramePeriod", TimeFramePeriod);
            info.AddValue("TimeFrameType", TimeFrameType);
        }
        #endregion
    }
}
