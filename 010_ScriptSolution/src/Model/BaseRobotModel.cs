/*
 * Holds one trading robot's settings and runtime state: account and instrument identity, timeframe
 * and compression options, position-size, stop-order, order-type and trading-time sub-models,
 * trade and deal lists, indicators, optimization parameters, risk limits and several statistic
 * objects. Most setters store a value only when it differs and then call RaisePropertyChanged with
 * the property's name. Most collection and sub-model properties create their object on first read.
 * The copy constructor builds independent copies, while Copy overwrites an existing instance and
 * shares some objects with the source. Binary persistence runs through GetObjectData and the
 * SerializationInfo constructor, which must use matching names.
 */
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Indicators;
using ScriptSolution.Logic;
using ScriptSolution.Model.CopyTradingModels;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ScriptSolution.Model.Statistics;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;
using BelbeNor.BaseClass;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ScriptSolution.Model
{
    /// <summary>
    /// Because the class is [Serializable] and implements ISerializable, a formatter calls
    /// GetObjectData to write it and the (SerializationInfo, StreamingContext) constructor to read
    /// it, instead of copying fields one by one. Any member missing from those two methods is not
    /// persisted on that path, whatever its [XmlIgnore] marking says.
    /// </summary>
    [Serializable]
    public class BaseRobotModel : ViewModelBase, ISerializable
    {
        private bool _isMonitoring = false;
        /// <summary>
        /// Unlike nearly every other setter in this class, this one stores a changed value without
        /// calling RaisePropertyChanged. Code that depends on a change notification for
        /// IsMonitoring therefore gets none. The value is still carried by both copy paths and by
        /// serialization.
        /// </summary>
        public bool IsMonitoring
        {
            get => _isMonitoring;
            set
            {
                if (_isMonitoring != value)
                {
                    _isMonitoring = value;
                }
            }
        }

        private double _timeoutSynch = 0;
        /// <summary>
        /// The setter compares with !=, so assigning NaN calls RaisePropertyChanged on every
        /// assignment, because NaN never equals itself. Both copy paths and serialization carry
        /// this value.
        /// </summary>
        public double TimeoutSynch
        {
            get => _timeoutSynch;
            set
            {
                if (_timeoutSynch != value)
                {
                    _timeoutSynch = value;
                    RaisePropertyChanged("TimeoutSynch");
                }
            }
        }

        /// <summary>
        /// Kept as a string next to the TypeCopying enum. Nothing in this class derives one from
        /// the other, but the copy constructor, Copy and serialization all carry both values
        /// together.
        /// </summary>
        private string _typeCopyingVisible;
        public string TypeCopyingVisible
        {
            get => _typeCopyingVisible;
            set
            {
                if (_typeCopyingVisible != value)
                {
                    _typeCopyingVisible = value;
                    RaisePropertyChanged("TypeCopyingVisible");
                }
            }
        }

        /// <summary>
        /// Enum values are compared by value, so reassigning the member already held changes
        /// nothing and raises no notification.
        /// </summary>
        private Cfg.TypeCopy _typeCopying;
        public Cfg.TypeCopy TypeCopying
        {
            get => _typeCopying;
            set
            {
                if (_typeCopying != value)
                {
                    _typeCopying = value;
                    RaisePropertyChanged("TypeCopying");
                }
            }
        }

        private ObservableCollection<SubAccountModel> _subAccounts;
        public ObservableCollection<SubAccountModel> SubAccounts
        {
            // The getter creates an empty collection on first read, so callers can iterate or Add
            // without a null check. Assigning null is accepted, and the setter calls
            // RaisePropertyChanged for it. The next read then silently replaces null with a new
            // empty collection, with no notification for that replacement.
            get => _subAccounts ?? (_subAccounts = new ObservableCollection<SubAccountModel>());
            set
            {
                if (_subAccounts != value)
                {
                    _subAccounts = value;
                    RaisePropertyChanged("SubAccounts");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. Neither the copy constructor, Copy nor
        /// GetObjectData carries it, so copies and deserialized instances start at 0.
        /// </summary>
        public int CountUnknow { get; set; } = 0;

        /// <summary>
        /// This is a public field rather than a property, so writing it never calls
        /// RaisePropertyChanged. No copy path and no serialization key carries it, so every new
        /// instance starts with false.
        /// </summary>
        public bool IsComissionFromScript = false;
        private List<StatisticDeals> _tradeDealsList;
        public List<StatisticDeals> TradeDealsList
        {
            // Created empty on first read. Both copy paths leave it untouched, so a copy starts
            // with its own empty list. GetObjectData writes it, and the deserializing constructor
            // reads it back.
            get => _tradeDealsList ?? (_tradeDealsList = new List<StatisticDeals>());
            set
            {
                if (_tradeDealsList != value)
                {
                    _tradeDealsList = value;
                    RaisePropertyChanged("TradeDealsList");
                }
            }
        }

        /// <summary>
        /// [XmlIgnore] affects only XmlSerializer output. The ISerializable path below picks its
        /// own member set by name, independent of these attributes.
        /// </summary>
        [XmlIgnore] public bool IsManyConnectors { get; set; } = false;
        [XmlIgnore]
        private ServicePropertiesModel _serviceParam;
        /// <summary>
        /// Like IsMonitoring, this setter stores a changed value without calling
        /// RaisePropertyChanged. The getter creates a ServicePropertiesModel on first read, so it
        /// never returns null. It is neither copied nor serialized.
        /// </summary>
        [XmlIgnore]
        public ServicePropertiesModel ServiceParam
        {
            get => _serviceParam ?? (_serviceParam = new ServicePropertiesModel());
            set
            {
                if (_serviceParam != value)
                {
                    _serviceParam = value;
                }
            }
        }

        [XmlIgnore]
        private string _commentConnection;
        [XmlIgnore]
        public string CommentConnection
        {
            get => _commentConnection;
            set
            {
                if (_commentConnection != value)
                {
                    _commentConnection = value;
                    RaisePropertyChanged("CommentConnection");
                }
            }
        }

        [XmlIgnore] public string PrevAccountAndClientCode { get; set; }
        [XmlIgnore] public string TypeTerminal { get; set; }
        [XmlIgnore] public bool IsManySymbols { get; set; } = false;
        /// <summary>
        /// Public field. Of the three constructors, only the parameterless one creates it; the copy
        /// constructor and the deserializing constructor leave it null until something assigns it.
        /// </summary>
        public BaseEventScript EventBaseScript;
        public delegate void AddPersonalLog(PersonalLog log);
        public event AddPersonalLog OnAddPersonalLog;
        /// <summary>
        /// Calls subscribers synchronously on the caller's thread, and does nothing when there are
        /// none. It does not append the log to PersonalLogs or change CountPersonalLogs; handlers
        /// must do that if it is wanted.
        /// </summary>
        public void Raise_OnAddPersonalLog(PersonalLog log)
        {
            OnAddPersonalLog?.Invoke(log);
        }
        public delegate void AddTradesOpen(List<TradesOpen> tradeOpen);
        public event AddTradesOpen OnAddTradesOpen;

        /// <summary>
        /// Passes the caller's list object itself to every handler. A handler that adds or removes
        /// entries therefore changes the caller's list and what later handlers see.
        /// </summary>
        public void Raise_AddTradesOpen(List<TradesOpen> tradeOpen)
        {
            OnAddTradesOpen?.Invoke(tradeOpen);
        }

        public delegate void AddNewDeal(IStatisticDeal statisticDeal);
        public event AddNewDeal OnAddNewDeal;

        /// <summary>
        /// Only forwards the deal to subscribers. Neither TradeDealsList nor CountDeals is updated
        /// here.
        /// </summary>
        public void Raise_AddNewDeal(IStatisticDeal statisticDeal)
        {
            OnAddNewDeal?.Invoke(statisticDeal);
        }

        public delegate void UpdateTableInfoAftePreTradeEmulation();
        public event UpdateTableInfoAftePreTradeEmulation OnUpdateTableInfoAftePreTradeEmulation;
        /// <summary>
        /// A parameterless notification. Like the other Raise_ methods, it is a no-op when nothing
        /// is subscribed.
        /// </summary>
        public void Raise_UpdateTableInfoAftePreTradeEmulation()
        {
            OnUpdateTableInfoAftePreTradeEmulation?.Invoke();
        }

        /// <summary>
        /// Asks the robot's chart to redraw; the main window's dispatcher is passed to the handler.
        /// </summary>
        public delegate void UpdateChart(System.Windows.Threading.Dispatcher dispatcher);
        public event UpdateChart OnUpdateChart;
        /// <summary>
        /// Does not use the dispatcher itself; it only hands it to each subscribed handler. Nothing
        /// happens when no handler is attached.
        /// </summary>
        public void Raise_UpdateChart(System.Windows.Threading.Dispatcher dispatcher)
        {
            OnUpdateChart?.Invoke(dispatcher);
        }

        [XmlIgnore]
        public bool IsEdit { get; set; } = false;
        /// <summary>
        /// Not created lazily, not copied and not serialized. It reads null on every new, copied or
        /// deserialized instance until something assigns it.
        /// </summary>
        [XmlIgnore]
        public Script ScriptRobot { get; set; }
        [XmlIgnore] public bool IsDelTradeOpenFromTradeList { get; set; } = false;
        [XmlIgnore] public bool IsClearData { get; set; } = false; //Очистка списков от данных для перезагрузки
        [XmlIgnore] public bool IsStoprobot { get; set; } = false;
        /// <summary>
        /// Unlike most neighbouring runtime flags, this one has no [XmlIgnore], so XmlSerializer
        /// writes it. It is absent from GetObjectData and from both copy paths.
        /// </summary>
        public bool IsAccountConnect { get; set; } = false;
        [XmlIgnore]
        public bool IsAcceptNewParamScript { get; set; } = false;
        [XmlIgnore] public bool IsPretradeEmulationEnd { get; set; } = false;
        [XmlIgnore] public bool IsTickLoad { get; set; } = false;
        /// <summary>
        /// Index of the last bar of the robot's candles at the last script calculation.
        /// </summary>
        [XmlIgnore] public int IndexBar { get; set; }
        [XmlIgnore] public bool IsCompile { get; set; } = false;
        [XmlIgnore] public bool IsCheckLogicInModul { get; set; } = false;
        /// <summary>
        /// TmpCol and ListSynchDataSeries are created by field initializers, which run in every
        /// constructor, the deserializing one included. They are non-null after construction, but
        /// their plain setters do allow null to be assigned later.
        /// </summary>
        [XmlIgnore] public List<TmpValue> TmpCol { get; set; } = new List<TmpValue>();
        [XmlIgnore] public List<DateTime> ListSynchDataSeries { get; set; } = new List<DateTime>();
        /// <summary>
        /// The four collapse flags are public and not marked [XmlIgnore]. They call no
        /// RaisePropertyChanged, and neither the copy paths nor GetObjectData carry them.
        /// </summary>
        public bool IsCollapseService { get; set; }
        public bool IsCollapseStops { get; set; }
        public bool IsCollapseRisk { get; set; }
        public bool IsCollapseTime { get; set; }
        /// <summary>
        /// Лимиты по символам и общий лимит денег (риск-менеджер)
        /// </summary>
        public List<SymbolLimitModel> SymbolLimits { get; set; } = new List<SymbolLimitModel>();
        /// <summary>
        /// Risk manager: the terminal reports balances in lots ("Размер лота"), so LogicRm does not divide them by the lot size.
        /// </summary>
        public bool IsSizeLot { get; set; }
        /// <summary>
        /// LimitMoneyAll, SymbolLimits and IsSizeLot are written by GetObjectData and read back.
        /// Neither the copy constructor nor Copy carries these three, so a copy keeps its defaults:
        /// 0, an empty list and false. SymbolLimits has no lazy getter, so a null read from the
        /// stream stays null.
        /// </summary>
        public double LimitMoneyAll { get; set; }

        private RiskRobotModel _riskRobotModel;
        /// <summary>
        /// Риски робота
        /// </summary>
        public RiskRobotModel RiskRobotModel
        {
            // Created on first read. Only the serialization pair carries it; both copy paths leave
            // the target's own RiskRobotModel as it was.
            get => _riskRobotModel ?? (_riskRobotModel = new RiskRobotModel());
            set
            {
                if (_riskRobotModel != value)
                {
                    _riskRobotModel = value;
                    RaisePropertyChanged("RiskRobotModel");
                }
            }
        }


        private string _exceptionJob;
        /// <summary>
        /// Runtime-only text. It is kept out of XML, not serialized through GetObjectData and not
        /// copied.
        /// </summary>
        [XmlIgnore] public string ExceptionJob
        {
            get => _exceptionJob;
            set
            {
                if (_exceptionJob != value)
                {
                    _exceptionJob = value;
                    RaisePropertyChanged("ExceptionJob");
                }
            }
        }

        /// <summary>
        /// Field initializers run first and set the default lists and flags; then EventBaseScript
        /// is created. A public parameterless constructor is also what XmlSerializer needs to
        /// create instances.
        /// </summary>
        public BaseRobotModel()
        {
            EventBaseScript = new BaseEventScript();
        }

        #region Для скриптов
        /// <summary>
        /// Backing field for the Check property further down; Check is neither copied nor
        /// serialized.
        /// </summary>
        private bool _check = false;
        [XmlIgnore] public bool IsConditionPositonSyn { get; set; } = false;
        [XmlIgnore] public bool IsOptimization { get; set; } = false;
        private bool _isNotCalculationScript = false;
        private bool _isOnePretradeEmulation = false;
        private bool _isSaveTrades = false;
        private bool _isCompressComplete = false;
        [XmlIgnore]
        public bool IsCompressComplete
        {
            get => _isCompressComplete;
            set
            {
                if (_isCompressComplete != value)
                {
                    _isCompressComplete = value;
                    RaisePropertyChanged("IsCompressComplete");
                }
            }
        }
        [XmlIgnore] public bool IsCreateNewInstanceScriptAfterStop { get; set; } = false;
        /// <summary>
        /// IsNotCalculationScript, IsOnePretradeEmulation and IsSaveTrades are the persisted script
        /// flags: both copy paths copy them and GetObjectData writes them. IsCompressComplete and
        /// IsCreateNewInstanceScriptAfterStop are runtime-only.
        /// </summary>
        public bool IsNotCalculationScript
        {
            get => _isNotCalculationScript;
            set
            {
                if (_isNotCalculationScript != value)
                {
                    _isNotCalculationScript = value;
                    RaisePropertyChanged("IsNotCalculationScript");
                }
            }
        }
        public bool IsOnePretradeEmulation
        {
            get => _isOnePretradeEmulation;
            set
            {
                if (_isOnePretradeEmulation != value)
                {
                    _isOnePretradeEmulation = value;
                    RaisePropertyChanged("IsOnePretradeEmulation");
                }
            }
        }

        public bool IsSaveTrades
        {
            get => _isSaveTrades;
            set
            {
                if (_isSaveTrades != value)
                {
                    _isSaveTrades = value;
                    RaisePropertyChanged("IsSaveTrades");
                }
            }
        }
        /// <summary>
        /// Для Итоговой таблицы
        /// </summary>
        public string NameScript
        {
            // String setters compare by value, so assigning an equal string built elsewhere raises
            // no notification.
            get => _nameScript;
            set
            {
                if (_nameScript != value)
                {
                    _nameScript = value;
                    RaisePropertyChanged("NameScript");
                }
            }
        }

        /// <summary>
        /// Для Итоговой таблицы
        /// </summary>
        public string ScriptVersion
        {
            get => _scriptVersion;
            set
            {
                if (_scriptVersion != value)
                {
                    _scriptVersion = value;
                    RaisePropertyChanged("ScriptVersion");
                }
            }
        }
        /// <summary>
        /// Для Итоговой таблицы
        /// </summary>
        public string TypeMarket
        {
            get => _typeMarket;
            set
            {
                if (_typeMarket != value)
                {
                    _typeMarket = value;
                    RaisePropertyChanged("TypeMarket");
                }
            }
        }

        private StopOrdersForRobotModel _stopOrdersForRobot;
        public StopOrdersForRobotModel StopOrdersForRobot
        {
            // Created on first read. The copy constructor replaces it with a new
            // StopOrdersForRobotModel built from the source's. Copy keeps this instance and calls
            // its Copy, so other code holding a reference to it sees the new values.
            get => _stopOrdersForRobot ?? (_stopOrdersForRobot = new StopOrdersForRobotModel());
            set
            {
                if (_stopOrdersForRobot != value)
                {
                    _stopOrdersForRobot = value;
                    RaisePropertyChanged("StopOrdersForRobot");
                }
            }
        }
        private OrderOpenCloseTypeModel _orderOpenCloseType;
        public OrderOpenCloseTypeModel OrderOpenCloseType
        {
            // Same lifecycle as StopOrdersForRobot: created on first read, rebuilt by the copy
            // constructor, and updated in place by Copy through OrderOpenCloseTypeModel.Copy.
            get
            {
                if (_orderOpenCloseType == null)
                {
                    _orderOpenCloseType = new OrderOpenCloseTypeModel();
                }
                return _orderOpenCloseType;
            }
            set
            {
                if (_orderOpenCloseType != value)
                {
                    _orderOpenCloseType = value;
                    RaisePropertyChanged("OrderOpenCloseType");
                }
            }
        }
        private PositionSizeModel _posSize;
        /// <summary>
        /// Both copy paths assign a new PositionSizeModel built from the source's. Unlike
        /// StopOrdersForRobot, this object is replaced even by Copy, so references to the old
        /// PosSize no longer reflect this robot.
        /// </summary>
        public PositionSizeModel PosSize
        {
            get
            {
                if (_posSize == null)
                {
                    _posSize = new PositionSizeModel();
                }
                return _posSize;
            }
            set
            {
                if (_posSize != value)
                {
                    _posSize = value;
                    RaisePropertyChanged("PosSize");
                }
            }
        }

        /// <summary>
        /// Таймфрейм (по умолчанию для этого будет таймфрейм, с которого будет запускаться робот, но в скриптах будут указываться свои таймфреймы)
        /// </summary>
        private EnumTimeFrame _timeframeType;
        public EnumTimeFrame TimeframeType
        {
            get => _timeframeType;
            set
            {
                if (_timeframeType != value)
                {
                    _timeframeType = value;
                    RaisePropertyChanged("TimeframeType");
                }
            }
        }

        /// <summary>
        /// Для отображения Debug кнопки
        /// </summary>
        [XmlIgnore] public bool IsDebug { get; set; } = false; 

        /// <summary>
        /// Количество таймфрейма (по умолчанию для этого будет таймфрейм, с которого будет запускаться робот, но в скриптах будут указываться свои таймфреймы)
        /// </summary>
        private int _timeframePeriod;
        /// <summary>
        /// TimeframeType and TimeframePeriod, and likewise the two CompressFrom values, are always
        /// copied and serialized as pairs. This keeps a copied or reloaded robot from mixing the
        /// period of one timeframe with the type of another.
        /// </summary>
        public int TimeframePeriod
        {
            get => _timeframePeriod;
            set
            {
                if (_timeframePeriod != value)
                {
                    _timeframePeriod = value;
                    RaisePropertyChanged("TimeframePeriod");
                }
            }
        }

        /// <summary>
        /// Для дополнительного создания одновременно компрессии и главного робота из тикера в одну сторону.
        /// </summary>
        private bool _isUseCompressFromForm = false;

        /// <summary>
        /// Таймфрейм компресии из которого ведется формирование свечек
        /// </summary>
        private EnumTimeFrame _timeframeTypeCompressFrom;
        /// <summary>
        /// The compression source timeframe has its own type and period, separate from
        /// TimeframeType and TimeframePeriod. Both copy paths and serialization keep the four
        /// values apart.
        /// </summary>
        public EnumTimeFrame TimeframeTypeCompressFrom
        {
            get => _timeframeTypeCompressFrom;
            set
            {
                if (_timeframeTypeCompressFrom != value)
                {
                    _timeframeTypeCompressFrom = value;
                    RaisePropertyChanged("TimeframeTypeCompressFrom");
                }
            }
        }

        /// <summary>
        /// Количество таймфрейма компресии из которого ведется формирование свечек
        /// </summary>
        private int _timeframePeriodCompressFrom;
        public int TimeframePeriodCompressFrom
        {
            get => _timeframePeriodCompressFrom;
            set
            {
                if (_timeframePeriodCompressFrom != value)
                {
                    _timeframePeriodCompressFrom = value;
                    RaisePropertyChanged("TimeframePeriodCompressFrom");
                }
            }
        }



        /// <summary>
        /// Backed by _isUseCompressFromForm, declared above. Both copy paths copy it and
        /// GetObjectData writes it.
        /// </summary>
        public bool IsUseCompressFromForm
        {
            get => _isUseCompressFromForm;
            set
            {
                if (_isUseCompressFromForm != value)
                {
                    _isUseCompressFromForm = value;
                    RaisePropertyChanged("IsUseCompressFromForm");
                }
            }
        }
        private bool _isUseDecompressCandleForTrade;
        /// <summary>
        /// Unlike IsUseCompressFromForm, this flag is carried by neither copy path nor
        /// GetObjectData, so copies and deserialized instances start with false.
        /// </summary>
        public bool IsUseDecompressCandleForTrade
        {
            get => _isUseDecompressCandleForTrade;
            set
            {
                if (_isUseDecompressCandleForTrade != value)
                {
                    _isUseDecompressCandleForTrade = value;
                    RaisePropertyChanged("IsUseDecompressCandleForTrade");
                }
            }
        }

        private string _timeFrameString;

        /// <summary>
        /// Stored separately from TimeframeType and TimeframePeriod. Nothing in this class derives
        /// one from the others, so whoever sets them has to keep them consistent.
        /// </summary>
        public string TimeFrameString
        {
            get => _timeFrameString;
            set
            {
                if (_timeFrameString != value)
                {
                    _timeFrameString = value;
                    RaisePropertyChanged("TimeFrameString");
                }
            }
        }

        private string _tag;

        public string Tag
        {
            // The getter turns a null field into "" on first read without calling
            // RaisePropertyChanged. Readers, GetObjectData included, therefore never see null.
            get
            {
                if (_tag == null)
                {
                    _tag = "";
                }
                return _tag;
            }
            // Assigning null while the field holds "" counts as a change and raises Tag; the next
            // read then stores "" again silently. Example: Tag is "", set to null, a notification
            // fires, and Tag then reads "".
            set
            {
                if (_tag != value)
                {
                    _tag = value;
                    RaisePropertyChanged("Tag");
                }
            }
        }

        /// <summary>
        /// Backing fields for NameScript, ScriptVersion and TypeMarket, which are declared earlier.
        /// None has an initializer, so they start null.
        /// </summary>
        private string _nameScript;
        private string _scriptVersion;
        private string _typeMarket;

        private List<PersonalLog> _personalLogs;
        [XmlIgnore]
        public List<PersonalLog> PersonalLogs
        {
            // Created on first read and kept out of XML and binary serialization.
            // Raise_OnAddPersonalLog does not append here, and this class never syncs
            // CountPersonalLogs with the list's Count.
            get => _personalLogs ?? (_personalLogs = new List<PersonalLog>());
            set
            {
                if (_personalLogs != value)
                {
                    _personalLogs = value;
                    RaisePropertyChanged("PersonalLogs");
                }
            }
        }
        private bool _isSubscibeQuote = false;
        [XmlIgnore]
        public bool IsSubscibeQuote
        {
            get => _isSubscibeQuote;
            set
            {
                if (_isSubscibeQuote != value)
                {
                    _isSubscibeQuote = value;
                    RaisePropertyChanged("IsSubscibeQuote");
                }
            }
        }
        public bool Check
        {
            get => _check;
            set
            {
                if (_check != value)
                {
                    _check = value;
                    RaisePropertyChanged("Check");
                }
            }
        }

        private bool _isRun;

        /// <summary>
        /// IsRun is both copied and serialized. Because its setter has a side effect, a restored or
        /// copied running state also resets IsAutomatStop.
        /// </summary>
        public bool IsRun
        {
            get => _isRun;
            set
            {
                if (_isRun != value)
                {
                    // Starting the robot clears IsAutomatStop before IsRun is stored. By the time
                    // the IsRun notification fires, IsAutomatStop already reads false. Example:
                    // with IsAutomatStop true, setting IsRun true raises IsAutomatStop first, then
                    // IsRun. Setting IsRun false leaves IsAutomatStop unchanged.
                    if (value == true)
                    {
                        IsAutomatStop = false;
                    }
                    _isRun = value;
                    RaisePropertyChanged("IsRun");
                }
            }
        }

        /// <summary>
        /// IsRun's setter is the only writer in this class. The flag is runtime-only: it is not
        /// copied or serialized, so every new instance starts with false.
        /// </summary>
        private bool _isAutomatStop;
        [XmlIgnore]
        public bool IsAutomatStop
        {
            get => _isAutomatStop;
            set
            {
                if (_isAutomatStop != value)
                {
                    _isAutomatStop = value;
                    RaisePropertyChanged("IsAutomatStop");
                }
            }
        }


        private string _account;
        public string Account
        {
            get => _account;
            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged("Account");
                }
            }
        }

        private string _typeClientCode;

        public string ClientCode
        {
            get => _typeClientCode;
            set
            {
                if (_typeClientCode != value)
                {
                    _typeClientCode = value;
                    RaisePropertyChanged("ClientCode");
                }
            }
        }

        private string _typeLotnost;

        public string TypeLotnost
        {
            get => _typeLotnost;
            set
            {
                if (_typeLotnost != value)
                {
                    _typeLotnost = value;
                    RaisePropertyChanged("TypeLotnost");
                }
            }
        }

        private EnumTradingMode _typeRobot;
        public EnumTradingMode TypeRobot
        {
            get => _typeRobot;
            set
            {
                if (_typeRobot != value)
                {
                    _typeRobot = value;
                    RaisePropertyChanged("TypeRobot");
                }
            }
        }

        private EnumTradingType _typeTorg;
        public EnumTradingType TypeTorg
        {
            get => _typeTorg;
            set
            {
                if (_typeTorg != value)
                {
                    _typeTorg = value;
                    RaisePropertyChanged("TypeTorg");
                }
            }
        }

        private string _typeInstrument;
        public string Instrument
        {
            get => _typeInstrument;
            set
            {
                if (_typeInstrument != value)
                {
                    _typeInstrument = value;
                    RaisePropertyChanged("Instrument");
                }
            }
        }

        private string _quantity;
        /// <summary>
        /// Held as text rather than a number. Both copy paths copy the string as is, and no parsing
        /// or validation happens in this class.
        /// </summary>
        public string Quantity
        {
            get => _quantity;
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged("Quantity");
                }
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        private string _typeClassCode;
        public string TypeClassCode
        {
            get => _typeClassCode;
            set
            {
                if (_typeClassCode != value)
                {
                    _typeClassCode = value;
                    RaisePropertyChanged("TypeClassCode");
                }
            }
        }

        private Guid _guidRobotItem;

        /// <summary>
        /// Compared by value. It is neither copied by the copy paths nor written by GetObjectData,
        /// so copies made by the constructor and deserialized instances have to be given their own
        /// value.
        /// </summary>
        public Guid GuidRobotItem
        {
            get => _guidRobotItem;
            set
            {
                if (_guidRobotItem != value)
                {
                    _guidRobotItem = value;
                    RaisePropertyChanged("GuidRobotItem");
                }
            }
        }

        private List<TradesOpen> _tradeList;
        public List<TradesOpen> TradeList
        {
            // Created on first read. Both copy paths fill the target with new TradesOpen objects
            // built from the source's entries, so a copy holds distinct trade objects and not the
            // source's.
            get => _tradeList ?? (_tradeList = new List<TradesOpen>());
            set
            {
                if (_tradeList != value)
                {
                    _tradeList = value;
                    RaisePropertyChanged("TradeList");
                }
            }
        }

        private EnumTypeOpenPos _typeOpenPos;

        [XmlIgnore]
        public EnumTypeOpenPos TypeOpenPos
        {
            get => _typeOpenPos;
            set
            {
                if (_typeOpenPos != value)
                {
                    _typeOpenPos = value;
                    RaisePropertyChanged("TypeOpenPos");
                }
            }
        }


        private int _countPersonalLogs;
        [XmlIgnore]
        public int CountPersonalLogs
        {
            get => _countPersonalLogs;
            set
            {
                if (_countPersonalLogs != value)
                {
                    _countPersonalLogs = value;
                    RaisePropertyChanged("CountPersonalLogs");
                }
            }
        }

        private int _countTradeList;

        /// <summary>
        /// Unlike CountPersonalLogs and CountDeals, this is not marked [XmlIgnore]. This class
        /// never sets it from TradeList.Count, and neither copy path nor GetObjectData carries it.
        /// </summary>
        public int CountTradeList
        {
            get => _countTradeList;
            set
            {
                if (_countTradeList != value)
                {
                    _countTradeList = value;
                    RaisePropertyChanged("CountTradeList");
                }
            }
        }


        private string _tickInfo;
        [XmlIgnore]
        public string TickInfo
        {
            get => _tickInfo;
            set
            {
                if (_tickInfo != value)
                {
                    _tickInfo = value;
                    RaisePropertyChanged("TickInfo");
                }
            }
        }

        /// <summary>
        /// TmpParamForDebug is a plain List, while TmpParamForDebugReal below is an
        /// ObservableCollection. Both are created on first read and are neither copied nor
        /// serialized.
        /// </summary>
        private List<TmpValue> _tmpParamForDebug;
        [XmlIgnore]
        public List<TmpValue> TmpParamForDebug
        {
            get
            {
                if (_tmpParamForDebug == null)
                {
                    _tmpParamForDebug = new List<TmpValue>();
                }
                return _tmpParamForDebug;
            }
            set
            {
                if (_tmpParamForDebug != value)
                {
                    _tmpParamForDebug = value;
                    RaisePropertyChanged("TmpParamForDebug");
                }
            }
        }

        private ObservableCollection<TmpValue> _tmpParamForDebugReal;
        [XmlIgnore]
        public ObservableCollection<TmpValue> TmpParamForDebugReal
        {
            get
            {
                if (_tmpParamForDebugReal == null)
                {
                    _tmpParamForDebugReal = new ObservableCollection<TmpValue>();
                }
                return _tmpParamForDebugReal;
            }
            set
            {
                if (_tmpParamForDebugReal != value)
                {
                    _tmpParamForDebugReal = value;
                    RaisePropertyChanged("TmpParamForDebugReal");
                }
            }
        }

        private double _curPosition = 0;

        /// <summary>
        /// The position is copied and serialized as a double. The != check means any difference,
        /// however small, such as 1.0 versus 1.0000001, counts as a change and raises CurPosition.
        /// </summary>
        public double CurPosition
        {
            get => _curPosition;
            set
            {
                if (_curPosition != value)
                {
                    _curPosition = value;
                    RaisePropertyChanged("CurPosition");
                }
            }
        }

        private FinInfoCollection _finInfoBaseInstruments;
        [XmlIgnore]
        public FinInfoCollection FinInfoBaseInstruments
        {
            get
            {
                if (_finInfoBaseInstruments == null)
                {
                    _finInfoBaseInstruments = new FinInfoCollection();
                }
                return _finInfoBaseInstruments;
            }
            set
            {
                if (_finInfoBaseInstruments != value)
                {
                    _finInfoBaseInstruments = value;
                    RaisePropertyChanged("FinInfoBaseInstruments");
                }
            }
        }

        private TimeTradeModel _timeTradeModel;
        /// <summary>
        /// Created on first read. The copy constructor replaces it with a new TimeTradeModel; Copy
        /// updates the existing one through TimeTradeModel.Copy.
        /// </summary>
        public TimeTradeModel TimeTradeModel
        {
            get => _timeTradeModel ?? (_timeTradeModel = new TimeTradeModel());
            set
            {
                if (_timeTradeModel != value)
                {
                    _timeTradeModel = value;
                    RaisePropertyChanged("TimeTradeModel");
                }
            }
        }
        private ObservableCollection<AbstractIndicators> _indicatorsRobot;
        public ObservableCollection<AbstractIndicators> IndicatorsRobot
        {
            // Created on first read. Copy refills it with the source's AbstractIndicators objects
            // themselves, not copies, so both robots then hold the same indicator instances. The
            // copy constructor leaves it empty, and serialization writes and reads it.
            get => _indicatorsRobot ?? (_indicatorsRobot = new ObservableCollection<AbstractIndicators>());
            set
            {
                if (_indicatorsRobot != value)
                {
                    _indicatorsRobot = value;
                    RaisePropertyChanged("IndicatorsRobot");
                }
            }
        }
        private ObservableCollection<ParamOptimization> _paramOptimizationsRobot;
        public ObservableCollection<ParamOptimization> ParamOptimizationsRobot
        {
            // Both copy paths add new ParamOptimization objects built from the source's entries,
            // so parameters edited on a copy do not change the source.
            get => _paramOptimizationsRobot ?? (_paramOptimizationsRobot = new ObservableCollection<ParamOptimization>());
            set
            {
                if (_paramOptimizationsRobot != value)
                {
                    _paramOptimizationsRobot = value;
                    RaisePropertyChanged("ParamOptimizationsRobot");
                }
            }
        }
        

        /// <summary>
        /// The four StatisticTmpParam properties are each created on first read. None of them is
        /// copied or serialized, so every copy or reloaded instance starts with fresh ones.
        /// </summary>
        private StatisticTmpParam _tmpParamStatisticRobotBuyAndHold;
        [XmlIgnore]
        public StatisticTmpParam TmpParamStatisticRobotBuyAndHold
        {
            get => _tmpParamStatisticRobotBuyAndHold ?? (_tmpParamStatisticRobotBuyAndHold = new StatisticTmpParam());
            set
            {
                if (_tmpParamStatisticRobotBuyAndHold != value)
                {
                    _tmpParamStatisticRobotBuyAndHold = value;
                    RaisePropertyChanged("TmpParamStatisticRobotBuyAndHold");
                }
            }
        }
        private StatisticTmpParam _tmpParamStatisticRobotOnlyShort;
        [XmlIgnore]
        public StatisticTmpParam TmpParamStatisticRobotOnlyShort
        {
            get => _tmpParamStatisticRobotOnlyShort ?? (_tmpParamStatisticRobotOnlyShort = new StatisticTmpParam());
            set
            {
                if (_tmpParamStatisticRobotOnlyShort != value)
                {
                    _tmpParamStatisticRobotOnlyShort = value;
                    RaisePropertyChanged("TmpParamStatisticRobotOnlyShort");
                }
            }
        }
        private StatisticTmpParam _tmpParamStatisticRobotOnlyLong;
        [XmlIgnore]
        public StatisticTmpParam TmpParamStatisticRobotOnlyLong
        {
            get => _tmpParamStatisticRobotOnlyLong ?? (_tmpParamStatisticRobotOnlyLong = new StatisticTmpParam());
            set
            {
                if (_tmpParamStatisticRobotOnlyLong != value)
                {
                    _tmpParamStatisticRobotOnlyLong = value;
                    RaisePropertyChanged("TmpParamStatisticRobotOnlyLong");
                }
            }
        }

        private StatisticTmpParam _tmpParamStatisticRobot;
        [XmlIgnore]
        public StatisticTmpParam TmpParamStatisticRobot
        {
            get => _tmpParamStatisticRobot ?? (_tmpParamStatisticRobot = new StatisticTmpParam());
            set
            {
                if (_tmpParamStatisticRobot != value)
                {
                    _tmpParamStatisticRobot = value;
                    RaisePropertyChanged("TmpParamStatisticRobot");
                }
            }
        }

        private IStatisticDay _statisticDay;
        [XmlIgnore]
        public IStatisticDay StatisticDay
        {
            // Declared as IStatisticDay but created as a StatisticDayModel when first read. Any
            // other implementation can be assigned through the setter.
            get => _statisticDay ?? (_statisticDay = new StatisticDayModel());
            set
            {
                if (_statisticDay != value)
                {
                    _statisticDay = value;
                    RaisePropertyChanged("StatisticDay");
                }
            }
        }

        /// <summary>
        /// Like the StatisticTmpParam properties, the four Statistic objects belong to one instance
        /// only. Each is created on first read and left out of both copy paths and serialization.
        /// </summary>
        private Statistic _statisticRobot;

        [XmlIgnore]
        public Statistic StatisticRobot
        {
            get => _statisticRobot ?? (_statisticRobot = new Statistic());
            set
            {
                if (_statisticRobot != value)
                {
                    _statisticRobot = value;
                    RaisePropertyChanged("StatisticRobot");
                }
            }
        }

        private Statistic _statisticRobotOnlyLong;
        [XmlIgnore]
        public Statistic StatisticRobotOnlyLong
        {
            get => _statisticRobotOnlyLong ?? (_statisticRobotOnlyLong = new Statistic());
            set
            {
                if (_statisticRobotOnlyLong != value)
                {
                    _statisticRobotOnlyLong = value;
                    RaisePropertyChanged("StatisticRobotOnlyLong");
                }
            }
        }

        private Statistic _statisticRobotOnlyShort;
        [XmlIgnore]
        public Statistic StatisticRobotOnlyShort
        {
            get => _statisticRobotOnlyShort ?? (_statisticRobotOnlyShort = new Statistic());
            set
            {
                if (_statisticRobotOnlyShort != value)
                {
                    _statisticRobotOnlyShort = value;
                    RaisePropertyChanged("StatisticRobotOnlyShort");
                }
            }
        }
        private Statistic _statisticRobotBuyAndHold;
        [XmlIgnore]
        public Statistic StatisticRobotBuyAndHold
        {
            get => _statisticRobotBuyAndHold ?? (_statisticRobotBuyAndHold = new Statistic());
            set
            {
                if (_statisticRobotBuyAndHold != value)
                {
                    _statisticRobotBuyAndHold = value;
                    RaisePropertyChanged("StatisticRobotBuyAndHold");
                }
            }
        }

        /// <summary>
        /// Runtime-only counter that Raise_AddNewDeal does not touch. It is not kept in step with
        /// TradeDealsList.Count by this class.
        /// </summary>
        private int _countDeals;
        [XmlIgnore]
        public int CountDeals
        {
            get => _countDeals;
            set
            {
                if (_countDeals != value)
                {
                    _countDeals = value;
                    RaisePropertyChanged("CountDeals");
                }
            }
        }

        /// <summary>
        /// TableData and TableDataForModul are created on first read and are never copied or
        /// serialized.
        /// </summary>
        private TableDataModel _tableData;
        [XmlIgnore]
        public TableDataModel TableData
        {
            get => _tableData ?? (_tableData = new TableDataModel());
            set
            {
                if (_tableData != value)
                {
                    _tableData = value;
                    RaisePropertyChanged("TableData");
                }
            }
        }
        private TableDataModulModel _tableDataForModul;
        [XmlIgnore]
        public TableDataModulModel TableDataForModul
        {
            get => _tableDataForModul ?? (_tableDataForModul = new TableDataModulModel());
            set
            {
                if (_tableDataForModul != value)
                {
                    _tableDataForModul = value;
                    RaisePropertyChanged("TableDataForModul");
                }
            }
        }


        #endregion
        /// <summary>
        /// Builds an independent copy. Settings go through the setters; PosSize,
        /// StopOrdersForRobot, OrderOpenCloseType and TimeTradeModel are rebuilt with their copy
        /// constructors; TradeList, SubAccounts and ParamOptimizationsRobot get new element copies.
        /// It does not chain to the parameterless constructor, so EventBaseScript stays null.
        /// IndicatorsRobot, TradeDealsList, RiskRobotModel, SymbolLimits, LimitMoneyAll, IsSizeLot
        /// and GuidRobotItem keep their defaults. A null brm throws NullReferenceException at the
        /// first read.
        /// </summary>
        public BaseRobotModel(BaseRobotModel brm)
        {
            Account = brm.Account;
            ClientCode = brm.ClientCode;
            TypeLotnost = brm.TypeLotnost;
            TypeRobot = brm.TypeRobot;
            TypeCopying = brm.TypeCopying;
            TypeTorg = brm.TypeTorg;
            IsMonitoring = brm.IsMonitoring;
            Instrument = brm.Instrument;
            Name = brm.Name;
            NameScript = brm.NameScript;
            Tag = brm.Tag;
            // If the source is running, the IsRun setter also clears IsAutomatStop here, which on
            // a new instance is already false.
            IsRun = brm.IsRun;
            TypeClassCode = brm.TypeClassCode;
            TypeMarket = brm.TypeMarket;
            ScriptVersion = brm.ScriptVersion;

            // Reading brm's lazy getters here and below also creates those sub-models on the
            // source when it had none, so copying can change the source.
            PosSize = new PositionSizeModel(brm.PosSize);
            CurPosition = brm.CurPosition;
            TimeoutSynch = brm.TimeoutSynch;
            TypeCopyingVisible = brm.TypeCopyingVisible;
            Quantity = brm.Quantity;
            TimeFrameString = brm.TimeFrameString;
            TimeframeType = brm.TimeframeType;
            TimeframePeriod = brm.TimeframePeriod;
            TimeframeTypeCompressFrom = brm.TimeframeTypeCompressFrom;
            TimeframePeriodCompressFrom = brm.TimeframePeriodCompressFrom;
            IsUseCompressFromForm = brm.IsUseCompressFromForm;
            IsNotCalculationScript = brm.IsNotCalculationScript;
            IsOnePretradeEmulation = brm.IsOnePretradeEmulation;
            IsSaveTrades = brm.IsSaveTrades;
            StopOrdersForRobot = new StopOrdersForRobotModel(brm.StopOrdersForRobot);
            OrderOpenCloseType = new OrderOpenCloseTypeModel(brm.OrderOpenCloseType);
            TimeTradeModel = new TimeTradeModel(brm.TimeTradeModel);
            
            // Reading brm.TradeList through its getter gives an empty list when the source has
            // none, and the loop then runs zero times. Each entry is rebuilt with the TradesOpen
            // copy constructor.
            for (int i = 0; i < brm.TradeList.Count; i++)
            {
                TradeList.Add(new TradesOpen(brm.TradeList[i]));
            }

            // The copy gets new SubAccountModel objects. Copy, by contrast, shares the source's
            // collection object.
            for (int i = 0; i < brm.SubAccounts.Count; i++)
            {
                SubAccounts.Add(new SubAccountModel(brm.SubAccounts[i]));
            }
            // New ParamOptimization objects are built from the source's, so the two robots'
            // optimization lists stay independent.
            for (int i = 0; i < brm.ParamOptimizationsRobot.Count; i++)
            {
                ParamOptimizationsRobot.Add(new ParamOptimization(brm.ParamOptimizationsRobot[i]));
            }
        }

        /// <summary>
        /// Overwrites this instance in place. Unlike the copy constructor, it shares SubAccounts
        /// and the indicator objects with brm and updates three sub-models through their own Copy
        /// methods, so existing references stay valid; PosSize is still replaced. Setters call
        /// RaisePropertyChanged only for values that actually differ. TradeDealsList,
        /// RiskRobotModel, SymbolLimits, LimitMoneyAll, IsSizeLot, GuidRobotItem and
        /// EventBaseScript keep this instance's values.
        /// </summary>
        public void Copy(BaseRobotModel brm)
        {
            // Assigns the source's collection object itself. After this, adding or removing a
            // sub-account on either robot shows on both.
            SubAccounts = brm.SubAccounts;
            Account = brm.Account;
            ClientCode = brm.ClientCode;
            TypeLotnost = brm.TypeLotnost;
            TypeRobot = brm.TypeRobot;
            TypeCopying = brm.TypeCopying;
            TypeTorg = brm.TypeTorg;
            IsMonitoring = brm.IsMonitoring;
            Instrument = brm.Instrument;
            Name = brm.Name;
            NameScript = brm.NameScript;
            Tag = brm.Tag;
            // IsAutomatStop is cleared only when brm is running and this instance was not already
            // running; when both already run, the setter sees no change and IsAutomatStop stays as
            // it was.
            IsRun = brm.IsRun;
            TypeClassCode = brm.TypeClassCode;
            TypeMarket = brm.TypeMarket;
            ScriptVersion = brm.ScriptVersion;

            // PosSize is replaced by a new copy even here, unlike the three sub-models below,
            // which are updated in place.
            PosSize = new PositionSizeModel(brm.PosSize);
            CurPosition = brm.CurPosition;
            TimeoutSynch = brm.TimeoutSynch;
            TypeCopyingVisible = brm.TypeCopyingVisible;
            Quantity = brm.Quantity;
            TimeFrameString = brm.TimeFrameString;
            TimeframeType = brm.TimeframeType;
            TimeframePeriod = brm.TimeframePeriod;
            TimeframeTypeCompressFrom = brm.TimeframeTypeCompressFrom;
            TimeframePeriodCompressFrom = brm.TimeframePeriodCompressFrom;
            IsUseCompressFromForm = brm.IsUseCompressFromForm;
            IsNotCalculationScript = brm.IsNotCalculationScript;
            IsOnePretradeEmulation = brm.IsOnePretradeEmulation;
            IsSaveTrades = brm.IsSaveTrades;

            // Updated in place rather than replaced, so any object already holding these
            // sub-models keeps seeing this robot's current settings.
            StopOrdersForRobot.Copy(brm.StopOrdersForRobot);
            OrderOpenCloseType.Copy(brm.OrderOpenCloseType);
            TimeTradeModel.Copy(brm.TimeTradeModel);
            
            // TradeList is cleared first and then refilled with copies of brm's trades, so the
            // trades held before are replaced.
            TradeList.Clear();
            for (int i = 0; i < brm.TradeList.Count; i++)
            {
                TradeList.Add(new TradesOpen(brm.TradeList[i]));
            }

            // Cleared, then refilled with the same AbstractIndicators references as brm. On an
            // ObservableCollection, Clear and each Add raise a CollectionChanged event, so
            // subscribers see a reset followed by one add per indicator.
            IndicatorsRobot.Clear();
            for (int i = 0; i < brm.IndicatorsRobot.Count; i++)
            {
                IndicatorsRobot.Add(brm.IndicatorsRobot[i]);
            }

            // Rebuilt with new ParamOptimization objects, so unlike the indicators these are not
            // shared with brm.
            ParamOptimizationsRobot.Clear();
            for (int i = 0; i < brm.ParamOptimizationsRobot.Count; i++)
            {
                ParamOptimizationsRobot.Add(new ParamOptimization(brm.ParamOptimizationsRobot[i]));
            }
        }

        #region Для сериализации/десериализации

        /// <summary>
        /// The formatter calls this constructor instead of the others. Field initializers still
        /// run, but EventBaseScript is not created. Every name read here needs a matching AddValue
        /// in GetObjectData, or SerializationInfo throws SerializationException. Values pass
        /// through the setters, so properties with lazy getters replace a stored null with a new
        /// object on first read.
        /// </summary>
        public BaseRobotModel(SerializationInfo info, StreamingContext context)
        {
            // The setter receives the deserialized collection as is; if it was stored as null, the
            // lazy getter yields an empty collection on first read.
            SubAccounts = (ObservableCollection<SubAccountModel>)info.GetValue("SubAccounts", typeof(ObservableCollection<SubAccountModel>));
            Account = info.GetString("Account");
            ClientCode = info.GetString("ClientCode");
            TypeLotnost = info.GetString("TypeLotnost");
            TypeRobot = (EnumTradingMode)info.GetValue("TypeRobot", typeof(EnumTradingMode));
            TypeCopying = (Cfg.TypeCopy)info.GetValue("TypeCopying", typeof(Cfg.TypeCopy));
            TypeTorg = (EnumTradingType)info.GetValue("TypeTorg", typeof(EnumTradingType));
            IsMonitoring = info.GetBoolean("IsMonitoring");
            Instrument = info.GetString("Instrument");
            Name = info.GetString("Name");
            NameScript = info.GetString("NameScript");
            // GetObjectData writes Tag through its getter, so the stored value is "" rather than
            // null when Tag was never set.
            Tag = info.GetString("Tag");
            IsRun = info.GetBoolean("IsRun");
            TypeClassCode = info.GetString("TypeClassCode");
            TypeMarket = info.GetString("TypeMarket");
            ScriptVersion = info.GetString("ScriptVersion");
            // Sub-models read here are used as the formatter produced them, not copied. Each of
            // their types must support the formatter, or reading fails.
            PosSize = (PositionSizeModel)info.GetValue("PosSize", typeof(PositionSizeModel));
            CurPosition = info.GetDouble("CurPosition");
            TimeoutSynch = info.GetDouble("TimeoutSynch");
            TypeCopyingVisible = info.GetString("TypeCopyingVisible");
            Quantity = info.GetString("Quantity");
            TimeFrameString = info.GetString("TimeFrameString");
            TimeframeType = (EnumTimeFrame)info.GetValue("TimeframeType", typeof(EnumTimeFrame));
            TimeframePeriod = info.GetInt32("TimeframePeriod");
            TimeframeTypeCompressFrom = (EnumTimeFrame)info.GetValue("TimeframeTypeCompressFrom", typeof(EnumTimeFrame));
            TimeframePeriodCompressFrom = info.GetInt32("TimeframePeriodCompressFrom");
            IsUseCompressFromForm = info.GetBoolean("IsUseCompressFromForm");
            IsNotCalculationScript = info.GetBoolean("IsNotCalculationScript");
            IsOnePretradeEmulation = info.GetBoolean("IsOnePretradeEmulation");
            IsSaveTrades = info.GetBoolean("IsSaveTrades");
            StopOrdersForRobot = (StopOrdersForRobotModel)info.GetValue("StopOrdersForRobot", typeof(StopOrdersForRobotModel));
            OrderOpenCloseType = (OrderOpenCloseTypeModel)info.GetValue("OrderOpenCloseType", typeof(OrderOpenCloseTypeModel));
            TimeTradeModel = (TimeTradeModel)info.GetValue("TimeTradeModel", typeof(TimeTradeModel));
            // TradeList and TradeDealsList come back as whole lists. Unlike the copy constructor's
            // element-by-element copy, they replace whatever lists the properties held before.
            TradeList = (List<TradesOpen>)info.GetValue("TradeList", typeof(List<TradesOpen>));
            TradeDealsList = (List<StatisticDeals>)info.GetValue("TradeDealsList", typeof(List<StatisticDeals>));
            ParamOptimizationsRobot = (ObservableCollection<ParamOptimization>)info.GetValue("ParamOptimizationsRobot", typeof(ObservableCollection<ParamOptimization>));
            IndicatorsRobot = (ObservableCollection<AbstractIndicators>)info.GetValue("IndicatorsRobot", typeof(ObservableCollection<AbstractIndicators>));
            RiskRobotModel = (RiskRobotModel)info.GetValue("RiskRobotModel", typeof(RiskRobotModel));
            // SymbolLimits has no lazy getter, so a null stored in the stream is kept as null,
            // replacing the empty list set by the field initializer.
            SymbolLimits = (List<SymbolLimitModel>)info.GetValue("SymbolLimits", typeof(List<SymbolLimitModel>));
            LimitMoneyAll = info.GetDouble("LimitMoneyAll");
            IsSizeLot = info.GetBoolean("IsSizeLot");
        }

        /// <summary>
        /// Writes the persisted subset of members under fixed names. Order does not matter, because
        /// SerializationInfo looks values up by name, but each name must exactly match the reading
        /// constructor. Members read through lazy getters are created if missing, so they are
        /// written as empty objects rather than null.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SubAccounts", SubAccounts);
            info.AddValue("Account", Account);
            info.AddValue("ClientCode", ClientCode);
            info.AddValue("TypeLotnost", TypeLotnost);
            info.AddValue("TypeRobot", TypeRobot);
            info.AddValue("TypeCopying", TypeCopying);
            info.AddValue("TypeTorg", TypeTorg);
            info.AddValue("IsMonitoring", IsMonitoring);
            info.AddValue("Instrument", Instrument);
            info.AddValue("Name", Name);
            info.AddValue("NameScript", NameScript);
            info.AddValue("IsRun", IsRun);
            // Written through the getter, so an unset Tag is stored as "" and reads back as "".
            info.AddValue("Tag", Tag);
            info.AddValue("TypeClassCode", TypeClassCode);
            info.AddValue("TypeMarket", TypeMarket);
            info.AddValue("PosSize", PosSize);
            info.AddValue("CurPosition", CurPosition);
            info.AddValue("TimeoutSynch", TimeoutSynch);
            info.AddValue("TypeCopyingVisible", TypeCopyingVisible);
            info.AddValue("ScriptVersion", ScriptVersion);
            info.AddValue("Quantity", Quantity);
            info.AddValue("TimeFrameString", TimeFrameString);
            info.AddValue("TimeframeType", TimeframeType);
            info.AddValue("TimeframePeriod", TimeframePeriod);
            info.AddValue("TimeframeTypeCompressFrom", TimeframeTypeCompressFrom);
            info.AddValue("TimeframePeriodCompressFrom", TimeframePeriodCompressFrom);
            info.AddValue("IsUseCompressFromForm", IsUseCompressFromForm);
            info.AddValue("IsNotCalculationScript", IsNotCalculationScript);
            info.AddValue("IsOnePretradeEmulation", IsOnePretradeEmulation);
            info.AddValue("IsSaveTrades", IsSaveTrades);
            info.AddValue("StopOrdersForRobot", StopOrdersForRobot);
            info.AddValue("OrderOpenCloseType", OrderOpenCloseType);
            info.AddValue("TimeTradeModel", TimeTradeModel);
            // Every TradesOpen and StatisticDeals entry must itself be serializable by the
            // formatter in use, or writing the whole robot fails.
            info.AddValue("TradeList", TradeList);
            info.AddValue("TradeDealsList", TradeDealsList);
            info.AddValue("ParamOptimizationsRobot", ParamOptimizationsRobot);
            info.AddValue("IndicatorsRobot", IndicatorsRobot);
            info.AddValue("RiskRobotModel", RiskRobotModel);
            // Written as currently held; if SymbolLimits was set to null, null is stored and the
            // reading constructor restores null.
            info.AddValue("SymbolLimits", SymbolLimits);
            info.AddValue("LimitMoneyAll", LimitMoneyAll);
            info.AddValue("IsSizeLot", IsSizeLot);
        }


        #endregion
    }
}
