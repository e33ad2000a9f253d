/*
 * Describes one user parameter: a name and description, a numeric value with its step and bounds,
 * a separate boolean value with an IsBool flag, and flags for optimization and a read-only step.
 * Each setter raises a change notification only when the value differs, and doubles count as
 * different only beyond a small tolerance. All ten values are written and read back by name
 * through ISerializable, so their order in the two methods need not match.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Testing
{
    [Serializable]
    public class UserParamModel : ViewModelBase, ISerializable
    {
        #region Prop

        string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        double _value;
        public double Value
        {
            get { return _value; }
            set
            {
                // Differences of 1e-9 or less count as equal: with Value at 2.0, assigning
                // 2.0000000005 keeps 2.0 and raises nothing, while 2.000000002 is stored. A NaN
                // makes the comparison false, so NaN is never stored here.
                if (Math.Abs(_value - value) > 0.000000001)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }

        bool _isOptimization;
        public bool IsOptimization
        {
            get { return _isOptimization; }
            set
            {
                if (_isOptimization != value)
                {
                    _isOptimization = value;
                    RaisePropertyChanged("IsOptimization");
                }
            }
        }

        double _weight;
        /// 
        /// Определяет шаг по которому будет произходить обработка даннного параметра
        /// 
        public double Weight
        {
            get { return _weight; }
            set
            {
                // Uses the same 1e-9 tolerance as Value, so a step change smaller than that is
                // dropped.
                if (Math.Abs(_weight - value) > 0.000000001)
                {
                    _weight = value;
                    RaisePropertyChanged("Weight");
                }
            }
        }

        double _minValue;
        public double MinValue
        {
            get { return _minValue; }
            set
            {
                // The bounds use a looser tolerance of 1e-7, so setting MinValue from 0 to
                // 0.00000005 keeps 0. Nothing here checks that MinValue stays below MaxValue or
                // that Value lies between them.
                if (Math.Abs(_minValue - value) > 0.0000001)
                {
                    _minValue = value;
                    RaisePropertyChanged("MinValue");
                }
            }
        }

        double _maxValue;
        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (Math.Abs(_maxValue - value) > 0.0000001)
                {
                    _maxValue = value;
                    RaisePropertyChanged("MaxValue");
                }
            }
        }

        bool _isReadOnlyWeight;
        public bool IsReadOnlyWeight
        {
            get { return _isReadOnlyWeight; }
            set
            {
                if (_isReadOnlyWeight != value)
                {
                    _isReadOnlyWeight = value;
                    RaisePropertyChanged("IsReadOnlyWeight");
                }
            }
        }

        /// <summary>
        /// IsBool and ValueBool are stored independently of Value; this class does not convert
        /// between them.
        /// </summary>
        bool _isBool;
        public bool IsBool
        {
            get { return _isBool; }
            set
            {
                if (_isBool != value)
                {
                    _isBool = value;
                    RaisePropertyChanged("IsBool");
                }
            }
        }

        bool _valueBool;
        public bool ValueBool
        {
            get { return _valueBool; }
            set
            {
                if (_valueBool != value)
                {
                    _valueBool = value;
                    RaisePropertyChanged("ValueBool");
                }
            }
        }
        #endregion

        #region ctor

        /// 
        ///  ctor
        /// 
        public UserParamModel()
        {
            
        }
        #endregion

        #region ISerializable memebrs

        public UserParamModel(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("Name");
            Description = info.GetString("Description");
            // Because the fields start at zero, a stored Value within 1e-9 of zero loads as
            // exactly 0 rather than the stored number; the same holds for Weight, and for MinValue
            // and MaxValue within 1e-7, so a stored MinValue of 5e-8 loads as 0.
            Value = info.GetDouble("Value");
            IsOptimization = info.GetBoolean("IsOptimization");
            IsReadOnlyWeight = info.GetBoolean("IsReadOnlyWeight");
            Weight = info.GetDouble("Weight");
            MinValue = info.GetDouble("MinValue");
            MaxValue = info.GetDouble("MaxValue");
            IsBool = info.GetBoolean("IsBool");
            ValueBool = info.GetBoolean("ValueBool");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Name and Description may be null; AddValue stores the null and GetString returns it
            // on load.
            info.AddValue("Name", Name);
            info.AddValue("Description", Description);
            info.AddValue("Value", Value);
            info.AddValue("IsOptimization", IsOptimization);
            info.AddValue("IsReadOnlyWeight", IsReadOnlyWeight);
            info.AddValue("Weight", Weight);
            info.AddValue("MinValue", MinValue);
            info.AddValue("MaxValue", MaxValue);
            info.AddValue("ValueBool", ValueBool);
            info.AddValue("IsBool", IsBool);
        }
        #endregion
    }
}
