/*
 * Keeps a set of int and bool trading options and the commission table as one bindable,
 * ISerializable section of MainSettingsModel. A new instance gets defaults for three numbers and a
 * starter commission table of five rows. A deserialized instance skips all of that and takes every
 * persisted value from the stream. TimeRefreshMinMaxStock and TimeLastSave are XmlIgnore and are
 * not written by GetObjectData, so they exist only at run time.
 */
using BelbeNor.Config;
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace BelbeNor.CommonSettings.Trading
{
    [Serializable]
    public class CommonTradingSetting : ViewModelBase, ISerializable
    {
        private int _preTradeRange;

        private int _intervalSave;

        private int _timeVisibleSignalNoticeRobSov;

        private bool _isOrdersPeformedAfterDelSignal;

        /// <summary>
        /// A plain auto property with no change notification. It is DateTime.MinValue until
        /// something sets it.
        /// </summary>
        [XmlIgnore]
        public DateTime TimeRefreshMinMaxStock { get; set; }

        private int _frequencyCheckStratetgy;
        private int _counTransactionOnSecond;
        private bool _isVisibleCompressTimeFrame;
        private bool _isVisibleIndicatorsTimeFrame;

        public int CounTransactionOnSecond
        {
            get => _counTransactionOnSecond;
            set
            {
                if (_counTransactionOnSecond != value)
                {
                    _counTransactionOnSecond = value;
                    RaisePropertyChanged("CounTransactionOnSecond");
                }
            }
        }

        public int FrequencyCheckStratetgy
        {
            get => _frequencyCheckStratetgy;
            set
            {
                if (_frequencyCheckStratetgy != value)
                {
                    _frequencyCheckStratetgy = value;
                    RaisePropertyChanged("FrequencyCheckStratetgy");
                }
            }
        }

        public int TimeVisibleSignalNoticeRobSov
        {
            get => _timeVisibleSignalNoticeRobSov;
            set
            {
                if (_timeVisibleSignalNoticeRobSov != value)
                {
                    _timeVisibleSignalNoticeRobSov = value;
                    RaisePropertyChanged("TimeVisibleSignalNoticeRobSov");
                }
            }
        }

        public bool IsOrdersPeformedAfterDelSignal
        {
            get => _isOrdersPeformedAfterDelSignal;
            set
            {
                if (_isOrdersPeformedAfterDelSignal != value)
                {
                    _isOrdersPeformedAfterDelSignal = value;
                    RaisePropertyChanged("IsOrdersPeformedAfterDelSignal");
                }
            }
        }

        public int PreTradeRange
        {
            get => _preTradeRange;
            set
            {
                if (_preTradeRange != value)
                {
                    _preTradeRange = value;
                    RaisePropertyChanged("PreTradeRange");
                }
            }
        }

        public int IntervalSave
        {
            get => _intervalSave;
            set
            {
                if (_intervalSave != value)
                {
                    _intervalSave = value;
                    RaisePropertyChanged("IntervalSave");
                }
            }
        }
        public bool IsVisibleCompressTimeFrame
        {
            get => _isVisibleCompressTimeFrame;
            set
            {
                if (_isVisibleCompressTimeFrame != value)
                {
                    _isVisibleCompressTimeFrame = value;
                    RaisePropertyChanged(nameof(IsVisibleCompressTimeFrame));
                }
            }
        }
        public bool IsVisibleIndicatorsTimeFrame
        {
            get => _isVisibleIndicatorsTimeFrame;
            set
            {
                if (_isVisibleIndicatorsTimeFrame != value)
                {
                    _isVisibleIndicatorsTimeFrame = value;
                    RaisePropertyChanged(nameof(IsVisibleIndicatorsTimeFrame));
                }
            }
        }

        private DateTime _timeLastSave;

        /// <summary>
        /// Raises PropertyChanged on change, but is not persisted, so every load resets it to
        /// DateTime.MinValue.
        /// </summary>
        [XmlIgnore]
        public DateTime TimeLastSave
        {
            get => _timeLastSave;
            set
            {
                if (_timeLastSave != value)
                {
                    _timeLastSave = value;
                    RaisePropertyChanged("TimeLastSave");
                }
            }
        }

        private ComissionCommonSettingModel _comissionCommon;
        public ComissionCommonSettingModel ComissionCommon
        {
            // Created lazily, so the constructor below can reach the list without creating the
            // section first.
            get => _comissionCommon ?? (_comissionCommon = new ComissionCommonSettingModel());
            set
            {
                if (_comissionCommon != value)
                {
                    _comissionCommon = value;
                    RaisePropertyChanged(nameof(ComissionCommon));
                }
            }
        }

        /// <summary>
        /// Only three numbers get defaults; 500000000 fits within int. IntervalSave and
        /// TimeVisibleSignalNoticeRobSov stay 0, and all bool flags stay false.
        /// </summary>
        public CommonTradingSetting()
        {
            PreTradeRange = 500000000;
            FrequencyCheckStratetgy = 200;
            CounTransactionOnSecond = 10;
            // On a new instance the getter has just created an empty list, so this check passes
            // and the five rows are added. The check stops a second set being added if the list
            // already has rows.
            if (ComissionCommon.ComisModelList.Count == 0)
            {
                // For this row, ClassCode and Symbol hold the string names of EnumComissionLevel
                // members rather than a market code. The row is of kind Fix with amount 1.
                ComissionCommon.ComisModelList.Add(new ComissionSettingModel()
                {
                    ClassCode = EnumComissionLevel.AllMarkets.ToString(),
                    Symbol = EnumComissionLevel.AllInsrumetns.ToString(),
                    TypeComis = EnumComission.Fix,
                    Comission = 1
                });
                // SPBFUT and SPBOPT also get Fix with amount 1, with Symbol set to the same
                // AllInsrumetns name.
                ComissionCommon.ComisModelList.Add(new ComissionSettingModel()
                {
                    ClassCode = "SPBFUT",
                    Symbol = EnumComissionLevel.AllInsrumetns.ToString(),
                    TypeComis = EnumComission.Fix,
                    Comission = 1
                });
                ComissionCommon.ComisModelList.Add(new ComissionSettingModel()
                {
                    ClassCode = "SPBOPT",
                    Symbol = EnumComissionLevel.AllInsrumetns.ToString(),
                    TypeComis = EnumComission.Fix,
                    Comission = 1
                });
                // QJSIM and TQBR differ from the rows above: they use Percents with amount 0.01.
                ComissionCommon.ComisModelList.Add(new ComissionSettingModel()
                {
                    ClassCode = "QJSIM",
                    Symbol = EnumComissionLevel.AllInsrumetns.ToString(),
                    TypeComis = EnumComission.Percents,
                    Comission = 0.01
                });
                ComissionCommon.ComisModelList.Add(new ComissionSettingModel()
                {
                    ClassCode = "TQBR",
                    Symbol = EnumComissionLevel.AllInsrumetns.ToString(),
                    TypeComis = EnumComission.Percents,
                    Comission = 0.01
                });
            }
          }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so neither the defaults nor
        /// the seeded rows apply; a stored empty list stays empty. Every key must exist, or
        /// SerializationInfo throws. For example, a stream without IsVisibleCompressTimeFrame
        /// cannot be loaded.
        /// </summary>
        public CommonTradingSetting(SerializationInfo info, StreamingContext context)
        {
            PreTradeRange = info.GetInt32(nameof(PreTradeRange));
            IntervalSave = info.GetInt32(nameof(IntervalSave));
            FrequencyCheckStratetgy = info.GetInt32(nameof(FrequencyCheckStratetgy));
            CounTransactionOnSecond = info.GetInt32(nameof(CounTransactionOnSecond));
            TimeVisibleSignalNoticeRobSov = info.GetInt32(nameof(TimeVisibleSignalNoticeRobSov));
            IsOrdersPeformedAfterDelSignal = info.GetBoolean(nameof(IsOrdersPeformedAfterDelSignal));
            IsVisibleCompressTimeFrame = info.GetBoolean(nameof(IsVisibleCompressTimeFrame));
            IsVisibleIndicatorsTimeFrame = info.GetBoolean(nameof(IsVisibleIndicatorsTimeFrame));      
            ComissionCommon = (ComissionCommonSettingModel)info.GetValue(nameof(ComissionCommon), typeof(ComissionCommonSettingModel));
        }
        /// <summary>
        /// The write order differs from the read order, which is harmless because values are keyed
        /// by name. Any key added here must also be read in the constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(PreTradeRange), PreTradeRange);
            info.AddValue(nameof(IntervalSave), IntervalSave);
            info.AddValue(nameof(FrequencyCheckStratetgy), FrequencyCheckStratetgy);
            info.AddValue(nameof(CounTransactionOnSecond), CounTransactionOnSecond);
            info.AddValue(nameof(TimeVisibleSignalNoticeRobSov), TimeVisibleSignalNoticeRobSov);
            info.AddValue(nameof(IsOrdersPeformedAfterDelSignal), IsOrdersPeformedAfterDelSignal);
            info.AddValue(nameof(ComissionCommon), ComissionCommon);
            info.AddValue(nameof(IsVisibleCompressTimeFrame), IsVisibleCompressTimeFrame);
            info.AddValue(nameof(IsVisibleIndicatorsTimeFrame), IsVisibleIndicatorsTimeFrame);
        }
    }
}
