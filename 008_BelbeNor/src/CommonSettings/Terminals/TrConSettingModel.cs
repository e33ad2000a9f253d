/*
 * Holds connection and history-loading options together with two instrument collections, and saves
 * and restores them through ISerializable. The default constructor sets DeepHistory to 3000 and
 * LevelLogs to 2, while the serialization constructor takes every stored value from the stream
 * instead. TmpAvalibleInstrumentsModels is marked XmlIgnore and is also left out of GetObjectData,
 * so after either kind of load it starts as an empty collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelbeNor.CommonSettings.Terminals
{
    [Serializable]
    public class TrConSettingModel : ViewModelBase, ISerializable
    {
        #region Prop

        private ObservableCollection<AllInstrForTrwModel> _tmpAvalibleInstrumentsModels;
        [XmlIgnore]
        public ObservableCollection<AllInstrForTrwModel> TmpAvalibleInstrumentsModels
        {
            // Lazily created like AvalibleInstruments, and the setter compares references, so only
            // a different collection instance raises a change.
            get { return _tmpAvalibleInstrumentsModels ?? (_tmpAvalibleInstrumentsModels = new ObservableCollection<AllInstrForTrwModel>()); }
            set
            {
                if (_tmpAvalibleInstrumentsModels != value)
                {
                    _tmpAvalibleInstrumentsModels = value;
                    RaisePropertyChanged("TmpAvalibleInstrumentsModels");
                }
            }
        }

        /// <summary>
        /// The flags, times and numbers below are auto-properties and do not call
        /// RaisePropertyChanged.
        /// </summary>
        public bool IsAutoConnect { get; set; }
        /// 
        /// Флаг указывает на то что надо ли подгружать старые тики.
        /// True - не грузить, false - грузить
        /// 
        public bool IsDontLoadHistoryTicks { get; set; }

        /// <summary>
        /// Both times stay at DateTime.MinValue unless they are assigned or restored.
        /// </summary>
        public DateTime TimeStartReconnect { get; set; }
        public DateTime TimeStopReconnect { get; set; }

        /// 
        /// Уровень подробности логов
        /// 
        public int LevelLogs { get; set; }

        /// <summary>
        /// Set to 3000 only by the parameterless constructor; on load the stored value is used.
        /// </summary>
        public int DeepHistory { get; set; }

        /// 
        /// Грузить ли из QUIK информацию по срочному рынку или нет
        /// true - грузим или false - не грузим
        /// 
        public bool IsLoadHistoryMCT { get; set; }

        public bool IsLoadHistoryOption { get; set; }
        
        ObservableCollection<AvalibleInstrumentsModel> _avalibleInstruments;
        public ObservableCollection<AvalibleInstrumentsModel> AvalibleInstruments
        {
            get
            {
                // Never returns null, so GetObjectData always writes a collection object rather
                // than null.
                return _avalibleInstruments ?? (_avalibleInstruments = new ObservableCollection<AvalibleInstrumentsModel>());
            }
            set
            {
                if (_avalibleInstruments != value)
                {
                    _avalibleInstruments = value;
                    RaisePropertyChanged("AvalibleInstruments");
                }
            }
        }
        #endregion

        #region Ctor
        /// 
        /// ctor
        /// 
        public TrConSettingModel()
        {
            // These defaults apply only to objects built with this constructor; the serialization
            // constructor does not call it, so a loaded object takes both values from the stream.
            DeepHistory = 3000;
            LevelLogs = 2;
        }
        #endregion

        #region ISerializable member

        public TrConSettingModel(SerializationInfo info, StreamingContext context)
        {
            IsAutoConnect = info.GetBoolean("IsAutoConnect");
            IsLoadHistoryMCT = info.GetBoolean("IsLoadHistoryMCT");
            IsLoadHistoryOption = info.GetBoolean("IsLoadHistoryOption");
            IsDontLoadHistoryTicks = info.GetBoolean("IsDontLoadHistoryTicks");
            // Read by name, so DeepHistory being written last in GetObjectData has no effect; a
            // stream lacking any of these keys makes SerializationInfo throw
            // SerializationException.
            DeepHistory = info.GetInt32("DeepHistory");
            TimeStartReconnect = info.GetDateTime("TimeStartReconnect");
            TimeStopReconnect = info.GetDateTime("TimeStopReconnect");
            LevelLogs = info.GetInt32("LevelLogs");
            // A stored null leaves the field null until the next read of the property creates an
            // empty collection.
            AvalibleInstruments = (ObservableCollection<AvalibleInstrumentsModel>)info.GetValue("AvalibleInstruments",
                typeof(ObservableCollection<AvalibleInstrumentsModel>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsAutoConnect", IsAutoConnect);
            info.AddValue("IsLoadHistoryMCT", IsLoadHistoryMCT);
            info.AddValue("IsLoadHistoryOption", IsLoadHistoryOption);
            info.AddValue("IsDontLoadHistoryTicks", IsDontLoadHistoryTicks);
            info.AddValue("TimeStartReconnect", TimeStartReconnect);
            info.AddValue("TimeStopReconnect", TimeStopReconnect);
            info.AddValue("LevelLogs", LevelLogs);
            info.AddValue("AvalibleInstruments", AvalibleInstruments);
            info.AddValue("DeepHistory", DeepHistory);
        }
        #endregion
    }
}
