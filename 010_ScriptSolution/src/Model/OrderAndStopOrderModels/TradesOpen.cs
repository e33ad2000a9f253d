/*
 * Holds the full state of one trade with change notification, so views bound to it refresh when a
 * value really changes. The entry and exit sides each carry the same set of members: a real order,
 * a conditional order, the order that conditional order produces, a trailing-profit model, the
 * order that model produces, and a collection of partial executions. Alongside these sit plain
 * values for quantities, prices, times, statuses, signals, identifiers and counters. Instances
 * come from the parameterless constructor, the copy constructor, or the binary deserialization
 * constructor, which reads back by name what GetObjectData writes. Members marked XmlIgnore are
 * left out of XML serialization, yet several of them are still written to the binary form.
 */
using ScriptSolution.Data;
using ScriptSolution.Model.Interfaces;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using BelbeNor.Config;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    /// <summary>
    /// The ISerializable pair below replaces field-by-field binary serialization. A value persists
    /// only if GetObjectData writes it and the deserialization constructor reads it back, both
    /// using the same key.
    /// </summary>
    [Serializable]
    public class TradesOpen : ViewModelBase, ISerializable
    {
        #region поля
        /// <summary>
        /// The open-side fields mirror the close-side fields below one for one. Each stays null
        /// until its property getter first runs; the getter then creates a fresh instance and
        /// stores it.
        /// </summary>
        private ObservableCollection<PartialExecutionOrders> _openPartOrderTradeModel;
        private OrderTradeModel _openTradeModel;
        private StopOrderTradeModel _openStopOrderTradeModel;
        private OrderTradeModel _openOrderFromStopOrderTradeModel;
        private TrallingProfitTradeModel _openTrallingProfitTradeModel;
        private OrderTradeModel _openOrderFromTrallingProfitTradeModel;

        /// <summary>
        /// Close-side counterparts of the open-side fields. The copy and serialization code handle
        /// them in the same order and by the same rules.
        /// </summary>
        private ObservableCollection<PartialExecutionOrders> _closePartOrderTradeModel;
        private OrderTradeModel _closeTradeModel;
        private StopOrderTradeModel _closeStopOrderTradeModel;
        private OrderTradeModel _closeOrderFromStopOrderTradeModel;
        private TrallingProfitTradeModel _closeTrallingProfitTradeModel;
        private OrderTradeModel _closeOrderFromTrallingProfitTradeModel;


        /// <summary>
        /// Created on first read through ForcedOpenPos and ForcedClosePos. Neither is written by
        /// GetObjectData nor copied by the copy constructor.
        /// </summary>
        private InnerClassForTranslateParam _forcedOpenPos;
        private InnerClassForTranslateParam _forcedClosePos;
        /// <summary>
        /// Average price and quantity pairs for the entry and the exit. They are excluded from XML
        /// but written to and read from the binary form.
        /// </summary>
        private double _middlePriceOpen;
        private double _countQuantityForMiddlePriceOpen;
        private double _middlePriceClose;
        private double _countQuantityForMiddlePriceClose;
        private string _info;
        /// <summary>
        /// Not marked XmlIgnore, so this flag takes part in XML serialization. It is not among the
        /// values GetObjectData writes.
        /// </summary>
        private bool _mergeDealClose;
        /// <summary>
        /// Created on first read as a concrete Position. _finInfo below has no such fallback and
        /// stays null until assigned.
        /// </summary>
        private IPosition _position;
        private FinInfoInstrument _finInfo;

        private string _symbol;
        private string _classCode;
        /// <summary>
        /// Until assigned, this holds the enum's default, the member whose underlying value is 0.
        /// </summary>
        private EnumOperation _operation;
        private string _account;
        private string _clientCode;
        /// <summary>
        /// Both entry order types go to the binary form. Only _openTypeOrderNew is left visible to
        /// XML, because OpenTypeOrder is XmlIgnore.
        /// </summary>
        private EnumStopOrders _openTypeOrder;
        private EnumStopOrders _openTypeOrderNew;
        private EnumOrderStatus _statusOpen;
        private string _signalOpen;
        private string _openNubmer;
        private string _openId;
        /// <summary>
        /// Quantities and prices are doubles and are compared with CfgBelbeNor.MyEpsilon rather
        /// than ==, so a change no larger than that tolerance is ignored.
        /// </summary>
        private double _openQty;
        private double _openBalance;
        private double _openPrice;
        /// <summary>
        /// Defaults to DateTime.MinValue until set. Its setter compares with != and applies no
        /// tolerance.
        /// </summary>
        private DateTime _openDateTime;
        private double _openPersonalComissionPercents;
        /// <summary>
        /// This flag takes part in XML serialization only; GetObjectData does not write it and the
        /// copy constructor does not copy it.
        /// </summary>
        private bool _isCloseTypeOrderFromForm;
        private EnumStopOrders _closeTypeOrder;
        private EnumStopOrders _newCloseTypeOrder;
        private EnumOrderStatus _statusClose;
        private string _signalClose;
        private string _closeNubmer;
        private string _closeId;
        private double _closeQty;
        private double _closeBalance;
        private double _closePrice;
        private DateTime _closeDateTime;
        private double _closePersonalComissionPercents;
        private bool _isPretradeEmulationDeal;
        /// <summary>
        /// Created on first read through Statistic. Like the collections below, it exists only once
        /// it has been read or assigned.
        /// </summary>
        private StatisticDeals _statistic;
        /// <summary>
        /// Deals is persisted in both the XML and binary forms and is copied item by item.
        /// DealsForRowDetails lives only in memory: it is XmlIgnore, absent from GetObjectData and
        /// not copied.
        /// </summary>
        private List<DealsOpenClose> _deals;
        private ObservableCollection<DealsOpenClose> _dealsForRowDetails;
        private bool _addToDeal;
        /// <summary>
        /// These counters are whole numbers, so their setters use exact comparison. All four are
        /// persisted and copied.
        /// </summary>
        private int _countMoveEnter;
        private int _countAbortPostOnlyEnter;
        private int _countMoveExit;
        private int _countAbortPostOnlyExit;
        #endregion

        #region свойства
        /// <summary>
        /// This auto-property and the three below it raise no change notification. They are
        /// excluded from XML, are not written by GetObjectData and are not copied, so they start at
        /// their defaults in every new, copied or deserialized instance.
        /// </summary>
        [XmlIgnore]
        public bool IsAlwayMoveLimitOpen { get; set; }

        [XmlIgnore]
        public bool IsAlwaysMoveLimitClose { get; set; }


        [XmlIgnore]
        public bool IsClearPosCrypto { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue, and it is not restored after deserialization or copying.
        /// </summary>
        [XmlIgnore]
        public DateTime TimeCheckHandeStop { get; set; }

        [XmlIgnore]
        public string CallBack { get; set; }

        /// <summary>
        /// The getter creates the holder on first read, so callers can set its members without a
        /// null check.
        /// </summary>
        [XmlIgnore]
        public InnerClassForTranslateParam ForcedOpenPos
        {
            get
            {
                // The new instance is stored through the field, not the setter, so creating it
                // raises no change notification. Later reads return the same instance until the
                // setter replaces it.
                return _forcedOpenPos ?? (_forcedOpenPos = new InnerClassForTranslateParam());
            }
            set
            {
                // The notification fires only when the new value differs from the current one, so
                // assigning the held instance again is silent.
                if (_forcedOpenPos != value)
                {
                    _forcedOpenPos = value;
                    RaisePropertyChanged("ForcedOpenPos");
                }
            }
        }

        /// <summary>
        /// Works like ForcedOpenPos: created lazily on first read and notifying only on a real
        /// change.
        /// </summary>
        [XmlIgnore]
        public InnerClassForTranslateParam ForcedClosePos
        {
            get
            {
                return _forcedClosePos ?? (_forcedClosePos = new InnerClassForTranslateParam());
            }
            set
            {
                if (_forcedClosePos != value)
                {
                    _forcedClosePos = value;
                    RaisePropertyChanged("ForcedClosePos");
                }
            }
        }

        /// <summary>
        /// Флаг для того, что бы открывать позицию в первый свободный кандл после рабочего, не в тик тест
        /// </summary>
        [XmlIgnore]
        public bool AddToSingalListOnOneCandle { get; set; }

        /// <summary>
        /// Кол-во сделок между открытием и закрытием
        /// Используется в расчетах средних цен сделки (Бай, Селл)
        /// </summary>
        [XmlIgnore]
        public int CountDealsForMiddle { get; set; }

        /// <summary>
        /// Патч, когда режим тестирования мы храним в памяти
        /// </summary>
        [XmlIgnore]
        public FinInfoInstrument FinInfo
        {
            // Unlike most reference-typed members here, this getter has no lazy fallback and
            // returns null until a value is assigned.
            get
            {
                return _finInfo;
            }
            set
            {
                if (_finInfo != value)
                {
                    _finInfo = value;
                    RaisePropertyChanged("FinInfo");
                }
            }
        }

        /// <summary>
        /// Если флаг исполнено частично, это значит, что открытие или закрытие было исполнено по частям
        /// Могут быть такие ситуации, что сначало вошли полностью, потом вышли по частям, поэтому
        /// у сделок два флага
        /// </summary>
        public bool IsPart { get; set; }

        /// <summary>
        /// Под снос сделка, так как по эмуляции исчерпали лимит лонгов
        /// </summary>
        [XmlIgnore]
        public bool IsDelTradeOpen { get; set; }
        /// <summary>
        /// Под снос все ордера, так как по эмуляции исчерпали лимит лонгов
        /// </summary>
        [XmlIgnore]
        public bool IsKillOrdersTradeOpen { get; set; }
        /// <summary>
        /// Позицию уже закрыли, мы не знаем какая цена, но цена уведомления об исполнении по кванттрейдеру отсутствует
        /// </summary>
        [XmlIgnore]
        public bool IsClosePosTradeOpen { get; set; }

        /// <summary>
        /// Reading this when the field is null creates a Position. Assigning null resets it, so the
        /// next read creates another fresh Position.
        /// </summary>
        [XmlIgnore]
        public IPosition PositionTrade
        {
            get
            {
                return _position ?? (_position = new Position());
            }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    RaisePropertyChanged("PositionTrade");
                }
            }
        }

        /// <summary>
        /// Средняя цена открытия (необходимо для высос. сделок)
        /// </summary>
        [XmlIgnore]
        public double MiddlePriceOpen
        {
            get
            {
                return _middlePriceOpen;
            }
            set
            {
                // The tolerance check also decides the NaN case. Math.Abs of a difference
                // involving NaN is NaN, and NaN > MyEpsilon is false, so a NaN value is never
                // stored and the old price remains.
                if (Math.Abs(_middlePriceOpen - value) > CfgBelbeNor.MyEpsilon)
                {
                    _middlePriceOpen = value;
                    RaisePropertyChanged("MiddlePriceOpen");
                }
            }
        }

        /// <summary>
        /// Кол-во сделок для того, что бы подсчитать среднюю цену входа (только для высоковолат. сделок)
        /// </summary>
        [XmlIgnore]
        public double CountQuantityForMiddlePriceOpen
        {
            get
            {
                return _countQuantityForMiddlePriceOpen;
            }
            set
            {
                // The quantity is a double, so fractional quantities are kept. A change no larger
                // than the tolerance leaves the count and any bound view untouched.
                if (Math.Abs(_countQuantityForMiddlePriceOpen - value) > CfgBelbeNor.MyEpsilon)
                {
                    _countQuantityForMiddlePriceOpen = value;
                    RaisePropertyChanged("CountQuantityForMiddlePriceOpen");
                }
            }
        }

        /// <summary>
        /// Средняя цена закрытия (необходимо для высос. сделок)
        /// </summary>
        [XmlIgnore]
        public double MiddlePriceClose
        {
            get
            {
                return _middlePriceClose;
            }
            set
            {
                // This uses the same tolerance rule as MiddlePriceOpen, including the case where a
                // NaN value is dropped.
                if (Math.Abs(_middlePriceClose - value) > CfgBelbeNor.MyEpsilon)
                {
                    _middlePriceClose = value;
                    RaisePropertyChanged("MiddlePriceClose");
                }
            }
        }

        /// <summary>
        /// Кол-во сделок для того, что бы подсчитать среднюю цену выхода (только для высоковолат. сделок)
        /// </summary>
        [XmlIgnore]
        public double CountQuantityForMiddlePriceClose
        {
            get
            {
                return _countQuantityForMiddlePriceClose;
            }
            set
            {
                if (Math.Abs(_countQuantityForMiddlePriceClose - value) > CfgBelbeNor.MyEpsilon)
                {
                    _countQuantityForMiddlePriceClose = value;
                    RaisePropertyChanged("CountQuantityForMiddlePriceClose");
                }
            }
        }

        /// <summary>
        /// Доп. инфо по сделке
        /// </summary>
        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                // String inequality compares text, not references, so assigning an equal string
                // built elsewhere raises no notification.
                if (_info != value)
                {
                    _info = value;
                    RaisePropertyChanged("Info");
                }
            }
        }

        /// <summary>
        /// Защитный флаг
        /// </summary>
        public bool MergeDealClose
        {
            get
            {
                return _mergeDealClose;
            }
            set
            {
                // The field changes and notifies only on a real flip of the flag.
                if (_mergeDealClose != value)
                {
                    _mergeDealClose = value;
                    RaisePropertyChanged("MergeDealClose");
                }
            }
        }

        /// <summary>
        /// Флаг для подсветки сделок собранных флагом AddToDeal в той же цене
        /// </summary>
        [XmlIgnore]
        public bool AddToDeal
        {
            get
            {
                return _addToDeal;
            }
            set
            {
                // Although XmlIgnore, this flag is written to the binary form and copied by the
                // copy constructor.
                if (_addToDeal != value)
                {
                    _addToDeal = value;
                    RaisePropertyChanged("AddToDeal");
                }
            }
        }

        #endregion

        #region Простые свойства

        /// <summary>
        /// Тип заявки на вход в позицию
        /// </summary>
        [XmlIgnore]
        public EnumStopOrders OpenTypeOrder
        {
            get { return _openTypeOrder; }
            set
            {
                // Excluded from XML but written to the binary form and copied, like the other
                // three order-type members.
                if (_openTypeOrder != value)
                {
                    _openTypeOrder = value;
                    RaisePropertyChanged("OpenTypeOrder");
                }
            }
        }

        /// <summary>
        /// Новый тип заявки на вход в позицию
        /// </summary>
        public EnumStopOrders OpenTypeOrderNew
        {
            get { return _openTypeOrderNew; }
            set
            {
                // Unlike OpenTypeOrder, this member is not XmlIgnore, so it also appears in XML
                // output.
                if (_openTypeOrderNew != value)
                {
                    _openTypeOrderNew = value;
                    RaisePropertyChanged("OpenTypeOrderNew");
                }
            }
        }


        /// <summary>
        /// Педторговая эмуляция?
        /// </summary>
        [XmlIgnore]
        public bool IsPretradeEmulationDeal
        {
            get { return _isPretradeEmulationDeal; }
            set
            {
                // This flag is XmlIgnore, yet it is written by GetObjectData and copied by the
                // copy constructor.
                if (_isPretradeEmulationDeal != value)
                {
                    _isPretradeEmulationDeal = value;
                    RaisePropertyChanged("IsPretradeEmulationDeal");
                }
            }
        }
        #endregion

        #region Для входа в позицию


        /// <summary>
        /// Коллекция с частично исполенными ордерами на вход
        /// </summary>
        public ObservableCollection<PartialExecutionOrders> OpenPartOrderTradeModel
        {
            // Reading creates an empty collection, so callers may call Add at once. Adding or
            // removing items raises the collection's own change events; this property notifies
            // only when the whole collection is replaced.
            get { return _openPartOrderTradeModel ?? (_openPartOrderTradeModel = new ObservableCollection<PartialExecutionOrders>()); }
            set
            {
                if (_openPartOrderTradeModel != value)
                {
                    _openPartOrderTradeModel = value;
                    RaisePropertyChanged("OpenPartOrderTradeModel");
                }
            }
        }


        /// <summary>
        /// Реальный ордер на вход
        /// </summary>
        public OrderTradeModel OpenTradeModel
        {
            // The getter creates an empty order on first read. Serialization and copying both go
            // through this getter, so the open order is never written out as null.
            get { return _openTradeModel ?? (_openTradeModel = new OrderTradeModel()); }
            set
            {
                if (_openTradeModel != value)
                {
                    _openTradeModel = value;
                    RaisePropertyChanged("OpenTradeModel");
                }
            }
        }




        /// <summary>
        /// Условная заявка на вход
        /// </summary>
        public StopOrderTradeModel OpenStopOrderTradeModel
        {
            // This follows the same lazy pattern: a read on a null field creates and stores an
            // empty StopOrderTradeModel.
            get { return _openStopOrderTradeModel ?? (_openStopOrderTradeModel = new StopOrderTradeModel()); }
            set
            {
                if (_openStopOrderTradeModel != value)
                {
                    _openStopOrderTradeModel = value;
                    RaisePropertyChanged("OpenStopOrderTradeModel");
                }
            }
        }



        /// <summary>
        /// Заявка порожденная условной заявкой при входе в позицию
        /// </summary>
        public OrderTradeModel OpenOrderFromStopOrderTradeModel
        {
            // The getter creates an empty OrderTradeModel when none is set. That instance is
            // separate from OpenTradeModel and OpenOrderFromTrallingProfitTradeModel.
            get { return _openOrderFromStopOrderTradeModel ?? (_openOrderFromStopOrderTradeModel = new OrderTradeModel()); }
            set
            {
                if (_openOrderFromStopOrderTradeModel != value)
                {
                    _openOrderFromStopOrderTradeModel = value;
                    RaisePropertyChanged("OpenOrderFromStopOrderTradeModel");
                }
            }
        }




        /// <summary>
        /// Скользящая защита издержек при входе в позицию
        /// </summary>
        public TrallingProfitTradeModel OpenTrallingProfitTradeModel
        {
            // The getter creates an empty TrallingProfitTradeModel on first read. GetObjectData
            // and the copy constructor both rely on this.
            get { return _openTrallingProfitTradeModel ?? (_openTrallingProfitTradeModel = new TrallingProfitTradeModel()); }
            set
            {
                if (_openTrallingProfitTradeModel != value)
                {
                    _openTrallingProfitTradeModel = value;
                    RaisePropertyChanged("OpenTrallingProfitTradeModel");
                }
            }
        }



        /// <summary>
        /// Заявка порожденная связкой "скользящая защита - заявка"
        /// </summary>
        public OrderTradeModel OpenOrderFromTrallingProfitTradeModel
        {
            // This is the open-side counterpart of CloseOrderFromTrallingProfitTradeModel and is
            // created lazily in the same way.
            get { return _openOrderFromTrallingProfitTradeModel ?? (_openOrderFromTrallingProfitTradeModel = new OrderTradeModel()); }
            set
            {
                if (_openOrderFromTrallingProfitTradeModel != value)
                {
                    _openOrderFromTrallingProfitTradeModel = value;
                    RaisePropertyChanged("OpenOrderFromTrallingProfitTradeModel");
                }
            }
        }
        #endregion


        #region Для выхода из позиции

        /// <summary>
        /// Контейнер закрытия сделки (услов. заявка, который мы ставим, перед финалом)
        /// </summary>
        [XmlIgnore]
        public EnumStopOrders NewCloseTypeOrder
        {
            // Excluded from XML but kept in the binary form and in copies, alongside
            // CloseTypeOrder.
            get { return _newCloseTypeOrder; }
            set
            {
                if (_newCloseTypeOrder != value)
                {
                    _newCloseTypeOrder = value;
                    RaisePropertyChanged("NewCloseTypeOrder");
                }
            }
        }


        /// <summary>
        /// Если это заявка по рынку, выставленная вручную из формы закрытия
        /// </summary>
        public bool IsCloseTypeOrderFromForm
        {
            // Notifies only on a real change. This flag is not written by GetObjectData and is not
            // copied.
            get { return _isCloseTypeOrderFromForm; }
            set
            {
                if (_isCloseTypeOrderFromForm != value)
                {
                    _isCloseTypeOrderFromForm = value;
                    RaisePropertyChanged("IsCloseTypeOrderFromForm");
                }
            }
        }

        /// <summary>
        /// Основная заявка на выход из позиции
        /// </summary>
        public EnumStopOrders CloseTypeOrder
        {
            // Not marked XmlIgnore, so it takes part in both the XML and binary forms.
            get { return _closeTypeOrder; }
            set
            {
                if (_closeTypeOrder != value)
                {
                    _closeTypeOrder = value;
                    RaisePropertyChanged("CloseTypeOrder");
                }
            }
        }


        #region Для выхода из позиции


        /// <summary>
        /// Коллекция с частично исполенными ордерами на выход
        /// </summary>
        public ObservableCollection<PartialExecutionOrders> ClosePartOrderTradeModel
        {
            // Unlike the other lazy getters, this one creates the collection through the property
            // setter. The first read therefore also raises a ClosePartOrderTradeModel change
            // notification.
            get { return _closePartOrderTradeModel ?? (ClosePartOrderTradeModel = new ObservableCollection<PartialExecutionOrders>()); }
            set
            {
                if (_closePartOrderTradeModel != value)
                {
                    _closePartOrderTradeModel = value;
                    RaisePropertyChanged("ClosePartOrderTradeModel");
                }
            }
        }


        /// <summary>
        /// Реальный ордер на закрытие позиции
        /// </summary>
        public OrderTradeModel CloseTradeModel
        {
            // The getter creates an empty OrderTradeModel on first read, as OpenTradeModel does
            // for the entry.
            get { return _closeTradeModel ?? (_closeTradeModel = new OrderTradeModel()); }
            set
            {
                if (_closeTradeModel != value)
                {
                    _closeTradeModel = value;
                    RaisePropertyChanged("CloseTradeModel");
                }
            }
        }




        /// <summary>
        /// Условная заявка на закрытие позиции
        /// </summary>
        public StopOrderTradeModel CloseStopOrderTradeModel
        {
            // This follows the same lazy pattern, so a conditional exit order is always available
            // to read or fill in.
            get { return _closeStopOrderTradeModel ?? (_closeStopOrderTradeModel = new StopOrderTradeModel()); }
            set
            {
                if (_closeStopOrderTradeModel != value)
                {
                    _closeStopOrderTradeModel = value;
                    RaisePropertyChanged("CloseStopOrderTradeModel");
                }
            }
        }



        /// <summary>
        /// Заявка порожденная условной заявкой при закрытии позиции
        /// </summary>
        public OrderTradeModel CloseOrderFromStopOrderTradeModel
        {
            // The getter creates an empty order when none is set, separate from CloseTradeModel.
            get { return _closeOrderFromStopOrderTradeModel ?? (_closeOrderFromStopOrderTradeModel = new OrderTradeModel()); }
            set
            {
                if (_closeOrderFromStopOrderTradeModel != value)
                {
                    _closeOrderFromStopOrderTradeModel = value;
                    RaisePropertyChanged("CloseOrderFromStopOrderTradeModel");
                }
            }
        }

        /// <summary>
        /// Скользящая защита издержек при закрытии позиции (может использоваться в иных контекстах тейк профита обычного)
        /// </summary>
        public TrallingProfitTradeModel CloseTrallingProfitTradeModel
        {
            // The getter creates an empty TrallingProfitTradeModel on first read and notifies only
            // when the instance is replaced.
            get { return _closeTrallingProfitTradeModel ?? (_closeTrallingProfitTradeModel = new TrallingProfitTradeModel()); }
            set
            {
                if (_closeTrallingProfitTradeModel != value)
                {
                    _closeTrallingProfitTradeModel = value;
                    RaisePropertyChanged("CloseTrallingProfitTradeModel");
                }
            }
        }



        /// <summary>
        /// Заявка порожденная связкой "скользящая защита - заявка"
        /// </summary>
        public OrderTradeModel CloseOrderFromTrallingProfitTradeModel
        {
            // This is the close-side counterpart of OpenOrderFromTrallingProfitTradeModel and is
            // created lazily in the same way.
            get { return _closeOrderFromTrallingProfitTradeModel ?? (_closeOrderFromTrallingProfitTradeModel = new OrderTradeModel()); }
            set
            {
                if (_closeOrderFromTrallingProfitTradeModel != value)
                {
                    _closeOrderFromTrallingProfitTradeModel = value;
                    RaisePropertyChanged("CloseOrderFromTrallingProfitTradeModel");
                }
            }
        }
        #endregion

        #endregion

        #region Общие

        /// <summary>
        /// Код тикера
        /// </summary>
        public string Symbol
        {
            // Symbol, Account, ClientCode and ClassCode are plain strings. They may be null, and
            // their setters compare text before notifying.
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged("Symbol");
                }
            }
        }


        /// <summary>
        /// Котировальный счет (счет в QUIK)
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged("Account");
                }
            }
        }


        /// <summary>
        /// Код клиента
        /// </summary>
        public string ClientCode
        {
            get { return _clientCode; }
            set
            {
                if (_clientCode != value)
                {
                    _clientCode = value;
                    RaisePropertyChanged("ClientCode");
                }
            }
        }

        /// <summary>
        /// Код класса инструмента
        /// </summary>
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged("ClassCode");
                }
            }
        }

        /// <summary>
        /// Покупка/продажа
        /// </summary>
        public EnumOperation Operation
        {
            // No range check is made, so any value cast to EnumOperation, including one read from
            // a stream, is accepted.
            get { return _operation; }
            set
            {
                if (_operation != value)
                {
                    _operation = value;
                    RaisePropertyChanged("Operation");
                }
            }
        }


        #endregion

        #region При входе в позицию

        /// <summary>
        /// Статус исполнения ордера на вход в позицию
        /// </summary>
        public EnumOrderStatus StatusOpen
        {
            // The status changes and notifies only when it differs from the current value.
            get { return _statusOpen; }
            set
            {
                if (_statusOpen != value)
                {
                    _statusOpen = value;
                    RaisePropertyChanged("StatusOpen");
                }
            }
        }

        /// <summary>
        /// Сигнал на вход в позицию
        /// </summary>
        public string SignalOpen
        {
            get { return _signalOpen; }
            set
            {
                if (_signalOpen != value)
                {
                    _signalOpen = value;
                    RaisePropertyChanged("SignalOpen");
                }
            }
        }

        /// <summary>
        /// Номер ордера на вход
        /// </summary>
        public string OpenNubmer
        {
            // The member name is used as it stands, and the same spelling is the serialization
            // key. Renaming the key would stop existing binary data from being read.
            get { return _openNubmer; }
            set
            {
                if (_openNubmer != value)
                {
                    _openNubmer = value;
                    RaisePropertyChanged("OpenNubmer");
                }
            }
        }


        /// <summary>
        /// Идентификатор ордера на вход
        /// </summary>
        public string OpenId
        {
            get { return _openId; }
            set
            {
                if (_openId != value)
                {
                    _openId = value;
                    RaisePropertyChanged("OpenId");
                }
            }
        }

        /// <summary>
        /// Кол-во в ордере на входе в позицию
        /// </summary>
        public double OpenQty
        {
            get { return _openQty; }
            set
            {
                // Quantities are doubles compared with the class tolerance. A change no larger
                // than CfgBelbeNor.MyEpsilon leaves the stored quantity and its view untouched.
                if (Math.Abs(_openQty - value) > CfgBelbeNor.MyEpsilon)
                {
                    _openQty = value;
                    RaisePropertyChanged("OpenQty");
                }
            }
        }

        /// <summary>
        /// Остаток по ордеру на входе в позицию
        /// </summary>
        public double OpenBalance
        {
            get { return _openBalance; }
            set
            {
                // The remaining balance follows the same tolerance rule as OpenQty.
                if (Math.Abs(_openBalance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _openBalance = value;
                    RaisePropertyChanged("OpenBalance");
                }
            }
        }

        /// <summary>
        /// Цена исполнения ордера на входе в позицию
        /// </summary>
        public double OpenPrice
        {
            get { return _openPrice; }
            set
            {
                // The entry price follows the same tolerance rule, so a price change at or below
                // the tolerance is dropped.
                if (Math.Abs(_openPrice - value) > CfgBelbeNor.MyEpsilon)
                {
                    _openPrice = value;
                    RaisePropertyChanged("OpenPrice");
                }
            }
        }

        /// <summary>
        /// Время исполнения ордера на входе в позицию
        /// </summary>
        public DateTime OpenDateTime
        {
            get { return _openDateTime; }
            set
            {
                // DateTime inequality compares ticks only. A value differing from the current one
                // only in Kind counts as equal, so it is neither stored nor notified.
                if (_openDateTime != value)
                {
                    _openDateTime = value;
                    RaisePropertyChanged("OpenDateTime");
                }
            }
        }


        /// <summary>
        /// Процент персональной комиссии на входе в позицию
        /// </summary>
        public double OpenPersonalComissionPercents
        {
            get { return _openPersonalComissionPercents; }
            set
            {
                if (Math.Abs(_openPersonalComissionPercents - value) > CfgBelbeNor.MyEpsilon)
                {
                    _openPersonalComissionPercents = value;
                }
            }
        }

        #endregion

        #region При выходе из позиции

        /// <summary>
        /// Статус исполнения ордера на выхода из позиции
        /// </summary>
        public EnumOrderStatus StatusClose
        {
            get { return _statusClose; }
            set
            {
                // The exit status notifies only on a real change, like StatusOpen.
                if (_statusClose != value)
                {
                    _statusClose = value;
                    RaisePropertyChanged("StatusClose");
                }
            }
        }

        /// <summary>
        /// Сигнал на выход
        /// </summary>
        public string SignalClose
        {
            get { return _signalClose; }
            set
            {
                if (_signalClose != value)
                {
                    _signalClose = value;
                    RaisePropertyChanged("SignalClose");
                }
            }
        }

        /// <summary>
        /// Номер ордера на выход из позиции
        /// </summary>
        public string CloseNubmer
        {
            get { return _closeNubmer; }
            set
            {
                // The spelling matches the serialization key CloseNubmer used below.
                if (_closeNubmer != value)
                {
                    _closeNubmer = value;
                    RaisePropertyChanged("CloseNubmer");
                }
            }
        }


        /// <summary>
        /// Идентификатор ордера
        /// </summary>
        public string CloseId
        {
            get { return _closeId; }
            set
            {
                if (_closeId != value)
                {
                    _closeId = value;
                    RaisePropertyChanged("CloseId");
                }
            }
        }



        /// <summary>
        /// Кол-во в ордере на выходе из позиции
        /// </summary>
        public double CloseQty
        {
            get { return _closeQty; }
            set
            {
                // The exit quantity follows the same tolerance rule as OpenQty.
                if (Math.Abs(_closeQty - value) > CfgBelbeNor.MyEpsilon)
                {
                    _closeQty = value;
                    RaisePropertyChanged("CloseQty");
                }
            }
        }


        /// <summary>
        /// Процент персональной комиссии на выходе из позиции
        /// </summary>
        public double ClosePersonalComissionPercents
        {
            get { return _closePersonalComissionPercents; }
            set
            {
                // The commission percentage is compared with the class tolerance before being
                // stored and notified.
                if (Math.Abs(_closePersonalComissionPercents - value) > CfgBelbeNor.MyEpsilon)
                {
                    _closePersonalComissionPercents = value;
                    RaisePropertyChanged("ClosePersonalComissionPercents");
                }
            }
        }


        /// <summary>
        /// Остаток по ордеру на выходе из позиции
        /// </summary>
        public double CloseBalance
        {
            get { return _closeBalance; }
            set
            {
                if (Math.Abs(_closeBalance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _closeBalance = value;
                    RaisePropertyChanged("CloseBalance");
                }
            }
        }

        /// <summary>
        /// Цена исполнения ордера на выходе из позиции
        /// </summary>
        public double ClosePrice
        {
            get { return _closePrice; }
            set
            {
                // The exit price follows the same tolerance rule, so NaN is never stored here
                // either.
                if (Math.Abs(_closePrice - value) > CfgBelbeNor.MyEpsilon)
                {
                    _closePrice = value;
                    RaisePropertyChanged("ClosePrice");
                }
            }
        }




        /// <summary>
        /// Кол-во переносов на входе
        /// </summary>
        public int CountMoveEnter
        {
            get
            {
                return _countMoveEnter;
            }
            set
            {
                // Counters such as this one are exact integers and are persisted and copied with
                // the other values.
                if (_countMoveEnter != value)
                {
                    _countMoveEnter = value;
                    RaisePropertyChanged("CountMoveEnter");
                }
            }
        }

        /// <summary>
        /// Кол-во отмен PostOnly на входе
        /// </summary>
        public int CountAbortPostOnlyEnter
        {
            get
            {
                return _countAbortPostOnlyEnter;
            }
            set
            {
                if (_countAbortPostOnlyEnter != value)
                {
                    _countAbortPostOnlyEnter = value;
                    RaisePropertyChanged("CountAbortPostOnlyEnter");
                }
            }
        }

        /// <summary>
        /// Кол-во переносов на выходе
        /// </summary>
        public int CountMoveExit
        {
            get
            {
                return _countMoveExit;
            }
            set
            {
                if (_countMoveExit != value)
                {
                    _countMoveExit = value;
                    RaisePropertyChanged("CountMoveExit");
                }
            }
        }

        /// <summary>
        /// Кол-во отмен PostOnly на выходе
        /// </summary>
        public int CountAbortPostOnlyExit
        {
            get
            {
                return _countAbortPostOnlyExit;
            }
            set
            {
                if (_countAbortPostOnlyExit != value)
                {
                    _countAbortPostOnlyExit = value;
                    RaisePropertyChanged("CountAbortPostOnlyExit");
                }
            }
        }

        /// <summary>
        /// Время исполнения ордера на выходе из позиции
        /// </summary>
        public DateTime CloseDateTime
        {
            get { return _closeDateTime; }
            set
            {
                // Like OpenDateTime, only the ticks are compared, so a value that differs only in
                // Kind is ignored.
                if (_closeDateTime != value)
                {
                    _closeDateTime = value;
                    RaisePropertyChanged("CloseDateTime");
                }
            }
        }



        #endregion

        #region Статика

        [XmlIgnore]
        public ObservableCollection<DealsOpenClose> DealsForRowDetails
        {
            // The getter creates an empty collection on first read. It is kept only in memory and
            // is neither serialized nor copied.
            get { return _dealsForRowDetails ?? (_dealsForRowDetails = new ObservableCollection<DealsOpenClose>()); }
            set
            {
                if (_dealsForRowDetails != value)
                {
                    _dealsForRowDetails = value;
                    RaisePropertyChanged("DealsForRowDetails");
                }
            }
        }

        public List<DealsOpenClose> Deals
        {
            // The getter creates an empty List on first read. Because a List raises no change
            // events, only replacing it through the setter notifies.
            get { return _deals ?? (_deals = new List<DealsOpenClose>()); }
            set
            {
                if (_deals != value)
                {
                    _deals = value;
                    RaisePropertyChanged("Deals");
                }
            }
        }

        [XmlIgnore]
        public StatisticDeals Statistic
        {
            get
            {
                // The getter creates an empty StatisticDeals on first read, so callers can read
                // statistics without a null check.
                return _statistic ?? (_statistic = new StatisticDeals());
            }
            set
            {
                // Unlike the other setters, this one neither compares values nor filters null.
                // Every assignment raises a notification, and assigning null makes the next read
                // create a fresh instance.
                _statistic = value;
                RaisePropertyChanged("Statistic");
            }
        }
        #endregion

        #region методы
        /// <summary>
        /// Сериализация в BinaryFile
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Every value is read through its property, so any lazy member still null is created
            // at this point on the live object. It is then written as an empty object rather than
            // null.
            info.AddValue("OpenPartOrderTradeModel", OpenPartOrderTradeModel);
            info.AddValue("OpenTradeModel", OpenTradeModel);
            info.AddValue("OpenStopOrderTradeModel", OpenStopOrderTradeModel);
            info.AddValue("OpenOrderFromStopOrderTradeModel", OpenOrderFromStopOrderTradeModel);
            info.AddValue("OpenTrallingProfitTradeModel", OpenTrallingProfitTradeModel);
            info.AddValue("OpenOrderFromTrallingProfitTradeModel", OpenOrderFromTrallingProfitTradeModel);
            // Enum values are stored as objects under their member names and read back with
            // GetValue and a cast.
            info.AddValue("OpenTypeOrder", OpenTypeOrder);
            info.AddValue("OpenTypeOrderNew", OpenTypeOrderNew);
            info.AddValue("IsPretradeEmulationDeal", IsPretradeEmulationDeal);
            // Statistic is XmlIgnore but is still written here, so the binary form keeps
            // statistics that XML drops.
            info.AddValue("Statistic", Statistic);


            // The close-side members are written under the same names the deserialization
            // constructor reads. Key order does not matter, because SerializationInfo looks values
            // up by name.
            info.AddValue("CloseTypeOrder", CloseTypeOrder);
            info.AddValue("NewCloseTypeOrder", NewCloseTypeOrder);
            info.AddValue("ClosePartOrderTradeModel", ClosePartOrderTradeModel);
            info.AddValue("CloseTradeModel", CloseTradeModel);
            info.AddValue("CloseStopOrderTradeModel", CloseStopOrderTradeModel);
            info.AddValue("CloseOrderFromStopOrderTradeModel", CloseOrderFromStopOrderTradeModel);
            info.AddValue("CloseTrallingProfitTradeModel", CloseTrallingProfitTradeModel);
            info.AddValue("CloseOrderFromTrallingProfitTradeModel", CloseOrderFromTrallingProfitTradeModel);

            // The averages and their quantities are XmlIgnore but are kept in the binary form.
            info.AddValue("MiddlePriceOpen", MiddlePriceOpen);
            info.AddValue("CountQuantityForMiddlePriceOpen", CountQuantityForMiddlePriceOpen);
            info.AddValue("MiddlePriceClose", MiddlePriceClose);
            info.AddValue("CountQuantityForMiddlePriceClose", CountQuantityForMiddlePriceClose);

            info.AddValue("Info", Info);
            // Deals is written as the whole List, and AddToDeal is written although it is
            // XmlIgnore.
            info.AddValue("Deals", Deals);
            info.AddValue("AddToDeal", AddToDeal);

            // Null strings are written as null, and reading them back with GetString returns null.
            info.AddValue("Symbol", Symbol);
            info.AddValue("Account", Account);
            info.AddValue("ClientCode", ClientCode);
            info.AddValue("ClassCode", ClassCode);
            info.AddValue("Operation", Operation);

            info.AddValue("StatusOpen", StatusOpen);
            info.AddValue("SignalOpen", SignalOpen);
            info.AddValue("OpenNubmer", OpenNubmer);
            info.AddValue("OpenId", OpenId);
            // Doubles are written unrounded. The tolerance rule takes effect only when the
            // deserialization constructor assigns them back through the setters.
            info.AddValue("OpenQty", OpenQty);
            info.AddValue("OpenBalance", OpenBalance);
            info.AddValue("OpenPrice", OpenPrice);
            info.AddValue("OpenPersonalComissionPercents", OpenPersonalComissionPercents);
            info.AddValue("OpenDateTime", OpenDateTime);
            info.AddValue("StatusClose", StatusClose);
            info.AddValue("SignalClose", SignalClose);
            info.AddValue("CloseNubmer", CloseNubmer);
            info.AddValue("CloseId", CloseId);
            info.AddValue("CloseQty", CloseQty);
            info.AddValue("CloseBalance", CloseBalance);
            info.AddValue("ClosePrice", ClosePrice);
            info.AddValue("ClosePersonalComissionPercents", ClosePersonalComissionPercents);


            // The exit time is stored as a DateTime and read back with GetDateTime.
            info.AddValue("CloseDateTime", CloseDateTime);

            // The four move and cancel counters close the list. They are read back with GetInt32.
            info.AddValue("CountMoveEnter", CountMoveEnter);
            info.AddValue("CountAbortPostOnlyEnter", CountAbortPostOnlyEnter);
            info.AddValue("CountMoveExit", CountMoveExit);
            info.AddValue("CountAbortPostOnlyExit", CountAbortPostOnlyExit);
        }

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        public TradesOpen()
        {

        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="topen"></param>
        public TradesOpen(TradesOpen topen)
        {
            // Reading topen's lazy getters creates empty members on the source object if they were
            // null. Each item is passed to PartialExecutionOrders' copy constructor and appended
            // to this instance's own lazily created collection.
            for (int i = 0; i < topen.OpenPartOrderTradeModel.Count; i++)
            {
                OpenPartOrderTradeModel.Add(new PartialExecutionOrders(topen.OpenPartOrderTradeModel[i]));
            }

            // Each child model is replaced with a new instance built by its type's copy
            // constructor. What those constructors copy is decided by those types.
            OpenTradeModel = new OrderTradeModel(topen.OpenTradeModel);
            OpenStopOrderTradeModel = new StopOrderTradeModel(topen.OpenStopOrderTradeModel);
            OpenOrderFromStopOrderTradeModel = new OrderTradeModel(topen.OpenOrderFromStopOrderTradeModel);
            OpenTrallingProfitTradeModel = new TrallingProfitTradeModel(topen.OpenTrallingProfitTradeModel);
            OpenOrderFromTrallingProfitTradeModel = new OrderTradeModel(topen.OpenOrderFromTrallingProfitTradeModel);

            IsPretradeEmulationDeal = topen.IsPretradeEmulationDeal;
            // Statistic is rebuilt through StatisticDeals' copy constructor.
            // IsPretradeEmulationDeal is copied as a plain value.
            Statistic = new StatisticDeals(topen.Statistic);
            // The close-side partial executions are copied item by item into this instance's own
            // collection, as on the open side.
            for (int i = 0; i < topen.ClosePartOrderTradeModel.Count; i++)
            {
                ClosePartOrderTradeModel.Add(new PartialExecutionOrders(topen.ClosePartOrderTradeModel[i]));
            }

            // The close-side child models are rebuilt the same way as the open-side ones above.
            CloseTradeModel = new OrderTradeModel(topen.CloseTradeModel);
            CloseStopOrderTradeModel = new StopOrderTradeModel(topen.CloseStopOrderTradeModel);
            CloseOrderFromStopOrderTradeModel = new OrderTradeModel(topen.CloseOrderFromStopOrderTradeModel);
            CloseTrallingProfitTradeModel = new TrallingProfitTradeModel(topen.CloseTrallingProfitTradeModel);
            CloseOrderFromTrallingProfitTradeModel = new OrderTradeModel(topen.CloseOrderFromTrallingProfitTradeModel);

            // Values go through the setters, whose fields start at 0 here. A source value within
            // MyEpsilon of zero therefore leaves the copy at exactly 0.
            MiddlePriceOpen = topen.MiddlePriceOpen;
            CountQuantityForMiddlePriceOpen = topen.CountQuantityForMiddlePriceOpen;

            MiddlePriceClose = topen.MiddlePriceClose;
            CountQuantityForMiddlePriceClose = topen.CountQuantityForMiddlePriceClose;

            Info = topen.Info;

            // Each deal is copied through DealsOpenClose's constructor into this instance's own
            // List. DealsForRowDetails is left empty.
            for (int i = 0; i < topen.Deals.Count; i++)
            {
                Deals.Add(new DealsOpenClose(topen.Deals[i]));
            }

            // AddToDeal is copied although it is XmlIgnore, matching the binary form.
            AddToDeal = topen.AddToDeal;


            // Strings are copied as they stand; they may be null.
            Symbol = topen.Symbol;
            Account = topen.Account;
            ClientCode = topen.ClientCode;
            ClassCode = topen.ClassCode;
            Operation = topen.Operation;

            // All four order-type members are copied, regardless of whether each is XmlIgnore.
            OpenTypeOrder = topen.OpenTypeOrder;
            OpenTypeOrderNew = topen.OpenTypeOrderNew;
            CloseTypeOrder = topen.CloseTypeOrder;
            NewCloseTypeOrder = topen.NewCloseTypeOrder;

            // Entry and exit values are copied through their setters. Members not assigned
            // anywhere in this constructor, such as IsPart, MergeDealClose,
            // IsCloseTypeOrderFromForm, FinInfo, PositionTrade, ForcedOpenPos, ForcedClosePos and
            // CountDealsForMiddle, keep the defaults of a new instance.
            StatusOpen = topen.StatusOpen;
            SignalOpen = topen.SignalOpen;
            OpenNubmer = topen.OpenNubmer;
            OpenId = topen.OpenId;
            OpenQty = topen.OpenQty;
            OpenBalance = topen.OpenBalance;
            OpenPrice = topen.OpenPrice;
            OpenPersonalComissionPercents = topen.OpenPersonalComissionPercents;
            OpenDateTime = topen.OpenDateTime;
            StatusClose = topen.StatusClose;
            SignalClose = topen.SignalClose;
            CloseNubmer = topen.CloseNubmer;
            CloseId = topen.CloseId;
            CloseQty = topen.CloseQty;
            CloseBalance = topen.CloseBalance;
            ClosePrice = topen.ClosePrice;
            ClosePersonalComissionPercents = topen.ClosePersonalComissionPercents;
            CloseDateTime = topen.CloseDateTime;
            // The four counters are the last values copied, as they are the last ones written by
            // GetObjectData.
            CountMoveEnter = topen.CountMoveEnter;
            CountAbortPostOnlyEnter = topen.CountAbortPostOnlyEnter;
            CountMoveExit = topen.CountMoveExit;
            CountAbortPostOnlyExit = topen.CountAbortPostOnlyExit;
        }

        /// <summary>
        /// Сериализация из BinaryFile
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public TradesOpen(SerializationInfo info, StreamingContext context)
        {
            // Each lookup is by name. SerializationInfo throws SerializationException when a name
            // is missing, so a stream lacking any key written by GetObjectData cannot be read. A
            // null read back is stored as null, and the getter recreates an empty member on the
            // next read.
            OpenPartOrderTradeModel = (ObservableCollection<PartialExecutionOrders>)info.GetValue("OpenPartOrderTradeModel", typeof(ObservableCollection<PartialExecutionOrders>));
            OpenTradeModel = (OrderTradeModel)info.GetValue("OpenTradeModel", typeof(OrderTradeModel));
            OpenStopOrderTradeModel = (StopOrderTradeModel)info.GetValue("OpenStopOrderTradeModel", typeof(StopOrderTradeModel));
            OpenOrderFromStopOrderTradeModel = (OrderTradeModel)info.GetValue("OpenOrderFromStopOrderTradeModel", typeof(OrderTradeModel));
            OpenTrallingProfitTradeModel = (TrallingProfitTradeModel)info.GetValue("OpenTrallingProfitTradeModel", typeof(TrallingProfitTradeModel));
            OpenOrderFromTrallingProfitTradeModel = (OrderTradeModel)info.GetValue("OpenOrderFromTrallingProfitTradeModel", typeof(OrderTradeModel));
            // The flag is read with GetBoolean under the same key GetObjectData used.
            IsPretradeEmulationDeal = info.GetBoolean("IsPretradeEmulationDeal");
            Statistic = (StatisticDeals)info.GetValue("Statistic", typeof(StatisticDeals));

            // The close-side members are read in the same way, each cast to the type it was
            // written as.
            ClosePartOrderTradeModel = (ObservableCollection<PartialExecutionOrders>)info.GetValue("ClosePartOrderTradeModel", typeof(ObservableCollection<PartialExecutionOrders>));
            CloseTradeModel = (OrderTradeModel)info.GetValue("CloseTradeModel", typeof(OrderTradeModel));
            CloseStopOrderTradeModel = (StopOrderTradeModel)info.GetValue("CloseStopOrderTradeModel", typeof(StopOrderTradeModel));
            CloseOrderFromStopOrderTradeModel = (OrderTradeModel)info.GetValue("CloseOrderFromStopOrderTradeModel", typeof(OrderTradeModel));
            CloseTrallingProfitTradeModel = (TrallingProfitTradeModel)info.GetValue("CloseTrallingProfitTradeModel", typeof(TrallingProfitTradeModel));
            CloseOrderFromTrallingProfitTradeModel = (OrderTradeModel)info.GetValue("CloseOrderFromTrallingProfitTradeModel", typeof(OrderTradeModel));

            // The averages pass through the tolerance setters, so a stored value within MyEpsilon
            // of zero stays 0.
            MiddlePriceOpen = info.GetDouble("MiddlePriceOpen");
            CountQuantityForMiddlePriceOpen = info.GetDouble("CountQuantityForMiddlePriceOpen");
            MiddlePriceClose = info.GetDouble("MiddlePriceClose");
            CountQuantityForMiddlePriceClose = info.GetDouble("CountQuantityForMiddlePriceClose");

            // Info may come back as null, since null strings are written as null.
            Info = info.GetString("Info");
            // Deals is read back as a whole List, replacing the lazy default through the setter.
            Deals = (List<DealsOpenClose>)info.GetValue("Deals", typeof(List<DealsOpenClose>));

            AddToDeal = info.GetBoolean("AddToDeal");

            // The string members may come back null. Their setters skip the notification when the
            // value equals the current null.
            Symbol = info.GetString("Symbol");
            Account = info.GetString("Account");
            ClientCode = info.GetString("ClientCode");
            ClassCode = info.GetString("ClassCode");
            // The enum is read back by casting; its value is not checked against the defined
            // members.
            Operation = (EnumOperation)info.GetValue("Operation", typeof(EnumOperation));

            // All four order types are restored, including the XmlIgnore ones.
            OpenTypeOrder = (EnumStopOrders)info.GetValue("OpenTypeOrder", typeof(EnumStopOrders));
            OpenTypeOrderNew = (EnumStopOrders)info.GetValue("OpenTypeOrderNew", typeof(EnumStopOrders));
            CloseTypeOrder = (EnumStopOrders)info.GetValue("CloseTypeOrder", typeof(EnumStopOrders));
            NewCloseTypeOrder = (EnumStopOrders)info.GetValue("NewCloseTypeOrder", typeof(EnumStopOrders));

            StatusOpen = (EnumOrderStatus)info.GetValue("StatusOpen", typeof(EnumOrderStatus));
            SignalOpen = info.GetString("SignalOpen");
            OpenNubmer = info.GetString("OpenNubmer");
            OpenId = info.GetString("OpenId");
            // Quantities, balances and prices are assigned through the tolerance setters, starting
            // from fields at 0.
            OpenQty = info.GetDouble("OpenQty");
            OpenBalance = info.GetDouble("OpenBalance");
            OpenPrice = info.GetDouble("OpenPrice");
            OpenPersonalComissionPercents = info.GetDouble("OpenPersonalComissionPercents");
            // Times are restored with GetDateTime; a value equal to DateTime.MinValue raises no
            // notification.
            OpenDateTime = info.GetDateTime("OpenDateTime");
            StatusClose = (EnumOrderStatus)info.GetValue("StatusClose", typeof(EnumOrderStatus));
            SignalClose = info.GetString("SignalClose");
            CloseNubmer = info.GetString("CloseNubmer");
            CloseId = info.GetString("CloseId");
            CloseQty = info.GetDouble("CloseQty");
            CloseBalance = info.GetDouble("CloseBalance");
            ClosePrice = info.GetDouble("ClosePrice");
            ClosePersonalComissionPercents = info.GetDouble("ClosePersonalComissionPercents");
            CloseDateTime = info.GetDateTime("CloseDateTime");
            // The four counters are read with GetInt32 and must be present in the stream.
            CountMoveEnter = info.GetInt32("CountMoveEnter");
            CountAbortPostOnlyEnter = info.GetInt32("CountAbortPostOnlyEnter");
            CountMoveExit = info.GetInt32("CountMoveExit");
            CountAbortPostOnlyExit = info.GetInt32("CountAbortPostOnlyExit");
        }
        #endregion

    }
}
