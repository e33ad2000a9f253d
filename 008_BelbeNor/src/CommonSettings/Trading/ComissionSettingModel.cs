/*
 * Describes one commission row: a ClassCode and Symbol pair, a commission kind (TypeComis) with
 * its amount, a separate MaxTypeComis with MaxComis, plus MinComis, Repo, Accuracy and the string
 * AddComission. Setters notify only on a real change, with doubles compared under a tolerance.
 * Copy moves all ten values from another row through those same setters. GetObjectData and the
 * SerializationInfo constructor persist the same ten values under their property names.
 */
using System;
using System.Runtime.Serialization;
using BelbeNor.Config;

namespace BelbeNor.CommonSettings.Trading
{
    [Serializable]
    public class ComissionSettingModel : ViewModelBase, ISerializable, IComissionSettingModel
    {
        /// <summary>
        /// Null on a new row until assigned; string comparison in the setter is by value.
        /// </summary>
        private string _classCode;
        public string ClassCode
        {
            get => _classCode;
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged(nameof(ClassCode));
                }
            }
        }

        private string _symbol;
        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged(nameof(Symbol));
                }
            }
        }

        /// <summary>
        /// Starts at the enum's zero value on a new row, as does MaxTypeComis.
        /// </summary>
        private EnumComission _typeComis;
        public EnumComission TypeComis
        {
            get => _typeComis;
            set
            {
                if (_typeComis != value)
                {
                    _typeComis = value;
                    RaisePropertyChanged(nameof(TypeComis));
                }
            }
        }

        private int _accuracy;
        public int Accuracy
        {
            get => _accuracy;
            set
            {
                if (Math.Abs(_accuracy - value) > CfgBelbeNor.MyEpsilon)
                {
                    _accuracy = value;
                    RaisePropertyChanged(nameof(Accuracy));
                }
            }
        }

        private double _comission;
        public double Comission
        {
            get => _comission;
            set
            {
                // Uses CfgBelbeNor.MyEpsilon. MaxComis, MinComis and Repo below use their own
                // fixed tolerance.
                if (Math.Abs(_comission - value) > CfgBelbeNor.MyEpsilon)
                {
                    _comission = value;
                    RaisePropertyChanged(nameof(Comission));
                }
            }
        }

        private string _addComission;
        public string AddComission
        {
            get => _addComission;
            set
            {
                if (_addComission != value)
                {
                    _addComission = value;
                    RaisePropertyChanged(nameof(AddComission));
                }
            }
        }

        private EnumComission _maxTypeComis;
        public EnumComission MaxTypeComis
        {
            get => _maxTypeComis;
            set
            {
                if (_maxTypeComis != value)
                {
                    _maxTypeComis = value;
                    RaisePropertyChanged(nameof(MaxTypeComis));
                }
            }
        }

        private double _maxComis;
        public double MaxComis
        {
            get => _maxComis;
            set
            {
                // This and the two setters after it use a fixed tolerance of 1e-7 instead of
                // CfgBelbeNor.MyEpsilon. Differences below that are ignored.
                if (Math.Abs(_maxComis - value) > 0.0000001)
                {
                    _maxComis = value;
                    RaisePropertyChanged(nameof(MaxComis));
                }
            }
        }

        private double _minComis;
        public double MinComis
        {
            get => _minComis;
            set
            {
                if (Math.Abs(_minComis - value) > 0.0000001)
                {
                    _minComis = value;
                    RaisePropertyChanged(nameof(MinComis));
                }
            }
        }

        private double _repo;
        public double Repo
        {
            get => _repo;
            set
            {
                if (Math.Abs(_repo - value) > 0.0000001)
                {
                    _repo = value;
                    RaisePropertyChanged(nameof(Repo));
                }
            }
        }

        /// <summary>
        /// The model must not be null; the first read would throw. Because every value goes through
        /// a setter, only differing values raise notifications. Under the 1e-7 tolerance, copying a
        /// MaxComis of 5.00000005 onto a row holding 5.0 leaves 5.0 in place. The two rows remain
        /// separate objects afterwards.
        /// </summary>
        public void Copy(ComissionSettingModel model)
        {
            ClassCode = model.ClassCode;
            Symbol = model.Symbol;
            TypeComis = model.TypeComis;
            Comission = model.Comission;
            AddComission = model.AddComission;
            Accuracy = model.Accuracy;
            MaxTypeComis = model.MaxTypeComis;
            MaxComis = model.MaxComis;
            MinComis = model.MinComis;
            Repo = model.Repo;
        }

        /// <summary>
        /// The enums are added boxed and are read back with GetValue plus a cast in the
        /// constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ClassCode), ClassCode);
            info.AddValue(nameof(Symbol), Symbol);
            info.AddValue(nameof(TypeComis), TypeComis);
            info.AddValue(nameof(Comission), Comission);
            info.AddValue(nameof(AddComission), AddComission);
            info.AddValue(nameof(Accuracy), Accuracy);
            info.AddValue(nameof(MaxTypeComis), MaxTypeComis);
            info.AddValue(nameof(MaxComis), MaxComis);
            info.AddValue(nameof(MinComis), MinComis);
            info.AddValue(nameof(Repo), Repo);
        }

        public ComissionSettingModel() { }

        /// <summary>
        /// Keys must match those written in GetObjectData exactly. A missing key makes
        /// SerializationInfo throw.
        /// </summary>
        public ComissionSettingModel(SerializationInfo info, StreamingContext context)
        {
            ClassCode = info.GetString(nameof(ClassCode));
            Symbol = info.GetString(nameof(Symbol));
            TypeComis = (EnumComission)info.GetValue(nameof(TypeComis), typeof(EnumComission));
            Comission = info.GetDouble(nameof(Comission));
            AddComission = info.GetString(nameof(AddComission));
            Accuracy = info.GetInt32(nameof(Accuracy));
            MaxTypeComis = (EnumComission)info.GetValue(nameof(MaxTypeComis), typeof(EnumComission));
            MaxComis = info.GetDouble(nameof(MaxComis));
            MinComis = info.GetDouble(nameof(MinComis));
            Repo = info.GetDouble(nameof(Repo));
        }
    }
}
