/*
 * Holds one robot's settings for stop-loss, take-profit, limit orders and closing a position after
 * a set time, as properties that tell bound listeners when they change. Every setter compares the
 * new value with the stored one and calls the inherited RaisePropertyChanged only on a real
 * change. Doubles count as changed only when they differ by more than CfgBelbeNor.MyEpsilon.
 * GetObjectData and the two-argument constructor save and restore the same property set under name
 * keys, and the copy constructor and Copy duplicate that set. The ChangeParamStop event is
 * separate and fires only when Raise_OnChangeParamStop is called.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using BelbeNor;
using BelbeNor.Config;

namespace ScriptSolution.Model
{
    /// <summary>
    /// Because the class also implements ISerializable, a formatter calls GetObjectData to write it
    /// and the (SerializationInfo, StreamingContext) constructor to read it, rather than copying
    /// fields itself. Only the keys added in GetObjectData are kept, so nothing held by
    /// ViewModelBase is written.
    /// </summary>
    [Serializable]
    public class StopOrdersForRobotModel : ViewModelBase, ISerializable
    {
        /// <summary>
        /// The three arguments are handed to subscribers unchanged; nothing in this class reads
        /// them or ties them to TypeStopLimit or SlIsUseTrallingStop.
        /// </summary>
        public delegate void ChangeParamStop(EnumStopOrders typeStop, bool useTrallingStop, bool holdSeconds);
        /// <summary>
        /// No setter raises this event. Changing TypeStopLimit or SlIsUseTrallingStop only raises
        /// PropertyChanged, so code that wants ChangeParamStop must call Raise_OnChangeParamStop
        /// itself.
        /// </summary>
        public event ChangeParamStop OnChangeParamStop;

        /// <summary>
        /// With no subscribers the null check makes this call do nothing, so it is harmless to call
        /// before anyone has subscribed.
        /// </summary>
        public void Raise_OnChangeParamStop(EnumStopOrders typeStop, bool useTrallingStop, bool holdSeconds)
        {
            if (OnChangeParamStop != null)
            {
                // Handlers run synchronously in the order they subscribed. An exception thrown by
                // one reaches the caller, and the handlers after it do not run.
                OnChangeParamStop(typeStop, useTrallingStop, holdSeconds);
            }
        }

        /// <summary>
        /// Runtime-only: XmlIgnore keeps it out of XML, and GetObjectData, the deserializing
        /// constructor, the copy constructor and Copy never touch it. It therefore keeps its
        /// default value after deserialization or in a copy.
        /// </summary>
        [XmlIgnore]
        public OrderOpenCloseTypeModel TmpOrderOpenCloseTypeModel { get; set; } //алгоритм выбора и расчета стопов и лимит-ордера делается 1 раз при входе в позицию
        /// <summary>
        /// Treated like TmpOrderOpenCloseTypeModel: skipped by XML and binary serialization and by
        /// both copy paths. As an auto-property it raises no change notification.
        /// </summary>
        [XmlIgnore]
        public EnumPriorityPerfomForTest Priority { get; set; }
        /// <summary>
        /// Stored apart from IsRealStop, and setting one never changes the other. It raises no
        /// notification and is lost on serialization or copying, while IsRealStop is saved.
        /// </summary>
        [XmlIgnore]
        public bool IsRealStopTmp { get; set; }

        private bool _isRealStop = false; //нужно ли реально выставлять стопы и тейки
        /// <summary>
        /// Every setter checks for a real change before it assigns. Setting a property to its
        /// current value therefore raises no PropertyChanged, and bound views are not refreshed for
        /// nothing.
        /// </summary>
        public bool IsRealStop
        {
            get { return _isRealStop; }
            // The string passed to RaisePropertyChanged must match the property name exactly. If a
            // property is renamed without its string, listeners bound to the new name stop getting
            // updates. The same holds for every setter here.
            set { if (_isRealStop != value) { _isRealStop = value; RaisePropertyChanged("IsRealStop"); } }
        }


        private bool _isUseStopsFromRobot = false; //Определяет использовать ли у данного робота стоп-ордера. если ранее было =true, а потом false, то все ранее выставленные стоп-ордера этого робота удаляются
        /// <summary>
        /// This setter only stores the flag and notifies. Removing stops already placed when the
        /// flag goes from true to false is left to whoever handles the notification.
        /// </summary>
        public bool IsUseStopsFromRobot
        {
            get { return _isUseStopsFromRobot; }
            set { if (_isUseStopsFromRobot != value) { _isUseStopsFromRobot = value; RaisePropertyChanged("IsUseStopsFromRobot"); } }
        }

        private EnumStopOrders _typeStopLimit;//*вид стопа, "Only Stop", StopLimit" Выбирается по какому типу будет выставлен стоп
        /// <summary>
        /// Until it is set or deserialized, this holds the zero value of EnumStopOrders. The same
        /// is true of every enum-typed property in the class.
        /// </summary>
        public EnumStopOrders TypeStopLimit
        {
            get { return _typeStopLimit; }
            set { if (_typeStopLimit != value) { _typeStopLimit = value; RaisePropertyChanged("TypeStopLimit"); } }
        }

        private bool _typeSingleOrMultiStopl = false;//*Определяет использовать ли у данного робота стоп-ордера в виде : false = одного стоп ордера, он выставляется на все кол-во лотов, true: стоп-ордера выставлятся на каждый лот
        /// <summary>
        /// Like every other setter, it only stores the flag and notifies. Nothing here reads it to
        /// change how orders are built.
        /// </summary>
        public bool TypeSingleOrMultiStopl
        {
            get { return _typeSingleOrMultiStopl; }
            set { if (_typeSingleOrMultiStopl != value) { _typeSingleOrMultiStopl = value; RaisePropertyChanged("TypeSingleOrMultiStopl"); } }
        }

        /// <summary>
        /// A public read/write auto-property is the storage behind IsHandeMoveStop. Assigning it
        /// directly skips both the change check and the notification. Because it is public and
        /// writable, XmlSerializer would also write it next to IsHandeMoveStop.
        /// </summary>
        public bool _isHandeMoveStop { get; set; }

        /// <summary>
        /// Goes through _isHandeMoveStop instead of a private field, but it follows the same
        /// compare-then-notify rule as the other setters.
        /// </summary>
        public bool IsHandeMoveStop
        {
            get { return _isHandeMoveStop; }
            set { if (_isHandeMoveStop != value) { _isHandeMoveStop = value; RaisePropertyChanged("IsHandeMoveStop"); } }
        }

        #region Параметры SL===============================================

        private EnumCalculationPrice _slTypeCalculation;
        /// <summary>
        /// The SL, TP and Limit groups each have their own TypeCalculation and
        /// TypePriceStrartCalculation. They are set and saved separately, and changing one group
        /// never changes another.
        /// </summary>
        public EnumCalculationPrice SlTypeCalculation
        {
            get { return _slTypeCalculation; }
            set { if (_slTypeCalculation != value) { _slTypeCalculation = value; RaisePropertyChanged("SlTypeCalculation"); } }
        }

        private EnumStopsTypePriceStrartCalculationMiddle _slTypePriceStrartCalculation;
        public EnumStopsTypePriceStrartCalculationMiddle SlTypePriceStrartCalculation
        {
            get { return _slTypePriceStrartCalculation; }
            set { if (_slTypePriceStrartCalculation != value) { _slTypePriceStrartCalculation = value; RaisePropertyChanged("SlTypePriceStrartCalculation"); } }
        }

        /// <summary>
        /// Double setters compare with CfgBelbeNor.MyEpsilon, not exact equality. A new value
        /// within that tolerance of the stored one is dropped: the old value stays and no
        /// notification fires.
        /// </summary>
        private double _slOtstup = 0;
        /// <summary>
        /// The amount is paired with SlOtstupType. This class stores the two side by side and does
        /// not relate or check them against each other.
        /// </summary>
        public double SlOtstup
        {
            get { return _slOtstup; }
            // Example: with 1.5 stored, setting 1.5 again gives a difference of 0, which is not
            // above MyEpsilon, so nothing happens. Setting NaN makes Math.Abs return NaN and the
            // comparison false, so NaN is never stored. No setter checks ranges, so negative
            // values are accepted.
            set { if (Math.Abs(_slOtstup - value) > CfgBelbeNor.MyEpsilon) { _slOtstup = value; RaisePropertyChanged("SlOtstup"); } }
        }

        private EnumTypeChange _slOtstupType;
        public EnumTypeChange SlOtstupType
        {
            get { return _slOtstupType; }
            set { if (_slOtstupType != value) { _slOtstupType = value; RaisePropertyChanged("SlOtstupType"); } }
        }

        private double _slOtstupFromEnterMoney = 0;
        /// <summary>
        /// Unlike SlOtstup, this value has no companion EnumTypeChange property.
        /// </summary>
        public double SlOtstupFromEnterMoney
        {
            get { return _slOtstupFromEnterMoney; }
            set { if (Math.Abs(_slOtstupFromEnterMoney - value) > CfgBelbeNor.MyEpsilon) { _slOtstupFromEnterMoney = value; RaisePropertyChanged("SlOtstupFromEnterMoney"); } }
        }

        private double _slSpred = 0;
        /// <summary>
        /// SlSpred, SlSpredType and SlSperdIsMarketOrder form one group. The flag is stored on its
        /// own and does not make the spread value unused or zero.
        /// </summary>
        public double SlSpred
        {
            get { return _slSpred; }
            set { if (Math.Abs(_slSpred - value) > CfgBelbeNor.MyEpsilon) { _slSpred = value; RaisePropertyChanged("SlSpred"); } }
        }

        private EnumTypeChange _slSpredType;
        public EnumTypeChange SlSpredType
        {
            get { return _slSpredType; }
            set { if (_slSpredType != value) { _slSpredType = value; RaisePropertyChanged("SlSpredType"); } }
        }

        private bool _slSperdIsMarketOrder = false;
        public bool SlSperdIsMarketOrder
        {
            get { return _slSperdIsMarketOrder; }
            set { if (_slSperdIsMarketOrder != value) { _slSperdIsMarketOrder = value; RaisePropertyChanged("SlSperdIsMarketOrder"); } }
        }

        private double _slBreakeven = 0;//Цена безубытка от цены входа, указанная для SL  позиции. Если =0- недоступна
        public double SlBreakeven
        {
            get { return _slBreakeven; }
            set { if (Math.Abs(_slBreakeven - value) > CfgBelbeNor.MyEpsilon) { _slBreakeven = value; RaisePropertyChanged("SlBreakeven"); } }
        }

        private EnumTypeChange _slBreakevenType;
        public EnumTypeChange SlBreakevenType
        {
            get { return _slBreakevenType; }
            set { if (_slBreakevenType != value) { _slBreakevenType = value; RaisePropertyChanged("SlBreakevenType"); } }
        }

        private double _slBreakevenOtstup = 0;
        /// <summary>
        /// This value has no Type companion, unlike SlBreakeven, even though the two are set side
        /// by side.
        /// </summary>
        public double SlBreakevenOtstup
        {
            get { return _slBreakevenOtstup; }
            set { if (Math.Abs(_slBreakevenOtstup - value) > CfgBelbeNor.MyEpsilon) { _slBreakevenOtstup = value; RaisePropertyChanged("SlBreakevenOtstup"); } }
        }

        private bool _slIsUseTrallingStop = false;//Использовать ли трайлинг-стоп для данного стопаю
        /// <summary>
        /// Turning this on does not check that SlActivation or SlStep is non-zero. The three values
        /// are stored independently.
        /// </summary>
        public bool SlIsUseTrallingStop
        {
            get { return _slIsUseTrallingStop; }
            set { if (_slIsUseTrallingStop != value) { _slIsUseTrallingStop = value; RaisePropertyChanged("SlIsUseTrallingStop"); } }
        }

        private double _slActivation = 0;//Значение доходности  от цены входа, с которого И трейлинг-стоп активируется. Если =0- недоступна
        public double SlActivation
        {
            get { return _slActivation; }
            set { if (Math.Abs(_slActivation - value) > CfgBelbeNor.MyEpsilon) { _slActivation = value; RaisePropertyChanged("SlActivation"); } }
        }

        private EnumTypeChange _slActivationType;
        public EnumTypeChange SlActivationType
        {
            get { return _slActivationType; }
            set { if (_slActivationType != value) { _slActivationType = value; RaisePropertyChanged("SlActivationType"); } }
        }

        private double _slStep = 0;//на сколько % нужно подтянуть стоп при увеличении доходности (например при активации при 0,3% я подтягиваю стоп на 0,3%, и поступательно подтягиваю степ по мере роста доходности)
        /// <summary>
        /// Stored without limits, so zero or a negative step is accepted. Its unit comes from
        /// SlStepType.
        /// </summary>
        public double SlStep
        {
            get { return _slStep; }
            set { if (Math.Abs(_slStep - value) > CfgBelbeNor.MyEpsilon) { _slStep = value; RaisePropertyChanged("SlStep"); } }
        }

        private EnumTypeChange _slStepType;
        public EnumTypeChange SlStepType
        {
            get { return _slStepType; }
            set { if (_slStepType != value) { _slStepType = value; RaisePropertyChanged("SlStepType"); } }
        }

        private double _slOtstupMinMax = 0;//вычисляется как "лучшая побова" + "слСтепТрайлинг offset" * скорость закрытия того что в нужную позу
        /// <summary>
        /// Saved under the key "SlOtstupMinMax" and paired with SlOtstupMinMaxType, like the other
        /// amount/type pairs.
        /// </summary>
        public double SlOtstupMinMax
        {
            get { return _slOtstupMinMax; }
            set { if (Math.Abs(_slOtstupMinMax - value) > CfgBelbeNor.MyEpsilon) { _slOtstupMinMax = value; RaisePropertyChanged("SlOtstupMinMax"); } }
        }

        private EnumTypeChange _slOtstupMinMaxType;
        public EnumTypeChange SlOtstupMinMaxType
        {
            get { return _slOtstupMinMaxType; }
            set { if (_slOtstupMinMaxType != value) { _slOtstupMinMaxType = value; RaisePropertyChanged("SlOtstupMinMaxType"); } }
        }

        #endregion Параметры SL 




        #region Параметры TP-------------------

        private EnumCalculationPrice _tpTypeCalculation;
        /// <summary>
        /// The TP group mirrors the SL calculation settings, but it has no breakeven or trailing
        /// fields.
        /// </summary>
        public EnumCalculationPrice TpTypeCalculation
        {
            get { return _tpTypeCalculation; }
            set { if (_tpTypeCalculation != value) { _tpTypeCalculation = value; RaisePropertyChanged("TpTypeCalculation"); } }
        }

        private EnumStopsTypePriceStrartCalculationMiddle _tpTypePriceStrartCalculation;
        public EnumStopsTypePriceStrartCalculationMiddle TpTypePriceStrartCalculation
        {
            get { return _tpTypePriceStrartCalculation; }
            set { if (_tpTypePriceStrartCalculation != value) { _tpTypePriceStrartCalculation = value; RaisePropertyChanged("TpTypePriceStrartCalculation"); } }
        }

        private bool _tpIsActivationTpAtOnce = false; //активировать ли сразу, или осуществлять операии по TP по мере возможности, выставлять заявки, или переходить с одной заявки на дргую итп. т.е. в каждой итерации скрипта происходит действия и просчет сделок в соотвествии с этими параметрами, и в случае удачного действия (и срабатывания сделки) скрипт прекращает дальнейшие действия по данным параметрам
        /// <summary>
        /// The flag is only stored and notified. Nothing in this class acts on it.
        /// </summary>
        public bool TpIsActivationTpAtOnce
        {
            get { return _tpIsActivationTpAtOnce; }
            set { if (_tpIsActivationTpAtOnce != value) { _tpIsActivationTpAtOnce = value; RaisePropertyChanged("TpIsActivationTpAtOnce"); } }
        }

        private double _tpActivationPrice = 0;//Цена активации тЕйка, или, если доходность между некоторыми граничными значениями - тогда выстявляем Лимит-заявку. Если =0- недоступна
        /// <summary>
        /// Paired with TpActivationPriceType. TpActivationFromEnterMoney next to it has no type
        /// companion, in the same way as the SL FromEnterMoney value.
        /// </summary>
        public double TpActivationPrice
        {
            get { return _tpActivationPrice; }
            set { if (Math.Abs(_tpActivationPrice - value) > CfgBelbeNor.MyEpsilon) { _tpActivationPrice = value; RaisePropertyChanged("TpActivationPrice"); } }
        }

        private EnumTypeChange _tpActivationPriceType;
        public EnumTypeChange TpActivationPriceType
        {
            get { return _tpActivationPriceType; }
            set { if (_tpActivationPriceType != value) { _tpActivationPriceType = value; RaisePropertyChanged("TpActivationPriceType"); } }
        }

        private double _tpActivationFromEnterMoney = 0;
        public double TpActivationFromEnterMoney
        {
            get { return _tpActivationFromEnterMoney; }
            set { if (Math.Abs(_tpActivationFromEnterMoney - value) > CfgBelbeNor.MyEpsilon) { _tpActivationFromEnterMoney = value; RaisePropertyChanged("TpActivationFromEnterMoney"); } }
        }

        private double _tpOtstupFromMinMax = 0;//вычисляется как "лучшая побова" + "слСтепТрайлинг offset" * скорость закрытия того что в нужную позу
        /// <summary>
        /// Stored independently of SlOtstupMinMax, even though both are described the same way.
        /// Changing one does not affect the other.
        /// </summary>
        public double TpOtstupFromMinMax
        {
            get { return _tpOtstupFromMinMax; }
            set { if (Math.Abs(_tpOtstupFromMinMax - value) > CfgBelbeNor.MyEpsilon) { _tpOtstupFromMinMax = value; RaisePropertyChanged("TpOtstupFromMinMax"); } }
        }

        private EnumTypeChange _tpOtstupFromMinMaxType;
        public EnumTypeChange TpOtstupFromMinMaxType
        {
            get { return _tpOtstupFromMinMaxType; }
            set { if (_tpOtstupFromMinMaxType != value) { _tpOtstupFromMinMaxType = value; RaisePropertyChanged("TpOtstupFromMinMaxType"); } }
        }

        private double _tpSpred = 0;
        /// <summary>
        /// TpSpred, TpSpredType and TpSperdIsMarketOrder repeat the SL spread group under their own
        /// keys.
        /// </summary>
        public double TpSpred
        {
            get { return _tpSpred; }
            set { if (Math.Abs(_tpSpred - value) > CfgBelbeNor.MyEpsilon) { _tpSpred = value; RaisePropertyChanged("TpSpred"); } }
        }

        private EnumTypeChange _tpSpredType;
        public EnumTypeChange TpSpredType
        {
            get { return _tpSpredType; }
            set { if (_tpSpredType != value) { _tpSpredType = value; RaisePropertyChanged("TpSpredType"); } }
        }

        private bool _tpSperdIsMarketOrder = false;
        public bool TpSperdIsMarketOrder
        {
            get { return _tpSperdIsMarketOrder; }
            set { if (_tpSperdIsMarketOrder != value) { _tpSperdIsMarketOrder = value; RaisePropertyChanged("TpSperdIsMarketOrder"); } }
        }

        #endregion параметры-TP-------------------



        #region Параметры Limit заявки-------------------


        private EnumStopsTypePriceStrartCalculationMiddle _limitTypePriceStrartCalculation;
        /// <summary>
        /// Declared before LimitTypeCalculation but written after it in GetObjectData. Order does
        /// not matter, because SerializationInfo looks values up by key, not by position.
        /// </summary>
        public EnumStopsTypePriceStrartCalculationMiddle LimitTypePriceStrartCalculation
        {
            get { return _limitTypePriceStrartCalculation; }
            set { if (_limitTypePriceStrartCalculation != value) { _limitTypePriceStrartCalculation = value; RaisePropertyChanged("LimitTypePriceStrartCalculation"); } }
        }


        private EnumCalculationPrice _limitTypeCalculation;
        public EnumCalculationPrice LimitTypeCalculation
        {
            get { return _limitTypeCalculation; }
            set { if (_limitTypeCalculation != value) { _limitTypeCalculation = value; RaisePropertyChanged("LimitTypeCalculation"); } }
        }

        private double _limitPrice = 0;//Цена выставленя заявки Лимит-ордер. Если =0- недоступна
        /// <summary>
        /// Paired with LimitPriceType, and LimitFromEnterMoney below has no type companion. There
        /// is no market-order flag in this group.
        /// </summary>
        public double LimitPrice
        {
            get { return _limitPrice; }
            set { if (Math.Abs(_limitPrice - value) > CfgBelbeNor.MyEpsilon) { _limitPrice = value; RaisePropertyChanged("LimitPrice"); } }
        }

        private EnumTypeChange _limitPriceType;
        public EnumTypeChange LimitPriceType
        {
            get { return _limitPriceType; }
            set { if (_limitPriceType != value) { _limitPriceType = value; RaisePropertyChanged("LimitPriceType"); } }
        }

        private double _limitFromEnterMoney = 0;
        public double LimitFromEnterMoney
        {
            get { return _limitFromEnterMoney; }
            set { if (Math.Abs(_limitFromEnterMoney - value) > CfgBelbeNor.MyEpsilon) { _limitFromEnterMoney = value; RaisePropertyChanged("LimitFromEnterMoney"); } }
        }


        #endregion Параметры Limit заявки




        #region

        private bool _isCloseTimePozAfterOpen = false;
        /// <summary>
        /// The flag and CloseTimePozAfterOpen are stored independently. Setting the flag does not
        /// check that the time value is positive.
        /// </summary>
        public bool IsCloseTimePozAfterOpen
        {
            get { return _isCloseTimePozAfterOpen; }
            set { if (_isCloseTimePozAfterOpen != value) { _isCloseTimePozAfterOpen = value; RaisePropertyChanged("IsCloseTimePozAfterOpen"); } }
        }

        private int _CloseTimePozAfterOpen = 0;
        /// <summary>
        /// The int setter uses exact equality, unlike the tolerance used for doubles. Negative
        /// values and zero are accepted, and this class does not state a unit.
        /// </summary>
        public int CloseTimePozAfterOpen
        {
            get { return _CloseTimePozAfterOpen; }
            set { if (_CloseTimePozAfterOpen != value) { _CloseTimePozAfterOpen = value; RaisePropertyChanged("CloseTimePozAfterOpen"); } }
        }

        private int _countIsNotCloseOneCandle = 0;
        /// <summary>
        /// A plain counter, saved and copied like the others. Nothing in this class increments or
        /// resets it.
        /// </summary>
        public int CountIsNotCloseOneCandle
        {
            get { return _countIsNotCloseOneCandle; }
            set { if (_countIsNotCloseOneCandle != value) { _countIsNotCloseOneCandle = value; RaisePropertyChanged("CountIsNotCloseOneCandle"); } }
        }

        #endregion

        #region Сериализация ISerializable
 
        // Метод, вызываемый при сериализации объекта
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each key is the property's own name and must match the string read in the
            // deserializing constructor. If a key is renamed or removed, data written earlier
            // fails to load. Runtime-only properties and anything held by ViewModelBase are not
            // written.
            info.AddValue("IsRealStop", IsRealStop);
            info.AddValue("IsUseStopsFromRobot", IsUseStopsFromRobot);
            // Enum values go through AddValue(string, object), so they are boxed along with their
            // type. The constructor reads them back with GetValue and a cast.
            info.AddValue("TypeStopLimit", this.TypeStopLimit);
            info.AddValue("TypeSingleOrMultiStopl", TypeSingleOrMultiStopl);
            // Written through the IsHandeMoveStop property, so only one entry covers both the
            // property and _isHandeMoveStop.
            info.AddValue("IsHandeMoveStop", IsHandeMoveStop);

            info.AddValue("SlTypeCalculation", this.SlTypeCalculation);
            info.AddValue("SlTypePriceStrartCalculation", this.SlTypePriceStrartCalculation);


            // Doubles use the typed AddValue overload and are read back with GetDouble. Any value
            // stored, including one only just above MyEpsilon, is written exactly.
            info.AddValue("SlOtstup", this.SlOtstup);
            info.AddValue("SlOtstupType", this.SlOtstupType);
            info.AddValue("SlOtstupFromEnterMoney", this.SlOtstupFromEnterMoney);
            info.AddValue("SlSpred", this.SlSpred);
            info.AddValue("SlSpredType", this.SlSpredType);
            info.AddValue("SlSperdIsMarketOrder", this.SlSperdIsMarketOrder);
            info.AddValue("SlBreakeven", this.SlBreakeven);
            info.AddValue("SlBreakevenType", this.SlBreakevenType);
            info.AddValue("SlBreakevenOtstup", this.SlBreakevenOtstup);
            info.AddValue("SlIsUseTrallingStop", this.SlIsUseTrallingStop);
            info.AddValue("SlActivation", this.SlActivation);
            info.AddValue("SlActivationType", this.SlActivationType);
            info.AddValue("SlStep", this.SlStep);
            info.AddValue("SlStepType", this.SlStepType);
            info.AddValue("SlOtstupMinMax", this.SlOtstupMinMax);
            info.AddValue("SlOtstupMinMaxType", this.SlOtstupMinMaxType);


            info.AddValue("TpTypeCalculation", this.TpTypeCalculation);
            info.AddValue("TpTypePriceStrartCalculation", this.TpTypePriceStrartCalculation);

            info.AddValue("TpIsActivationTpAtOnce", this.TpIsActivationTpAtOnce);
            info.AddValue("TpActivationPrice", this.TpActivationPrice);
            info.AddValue("TpActivationPriceType", this.TpActivationPriceType);
            info.AddValue("TpActivationFromEnterMoney", this.TpActivationFromEnterMoney);
            info.AddValue("TpOtstupFromMinMax", this.TpOtstupFromMinMax);
            info.AddValue("TpOtstupFromMinMaxType", this.TpOtstupFromMinMaxType);
            info.AddValue("TpSpred", this.TpSpred);
            info.AddValue("TpSpredType", this.TpSpredType);
            info.AddValue("TpSperdIsMarketOrder", this.TpSperdIsMarketOrder);

            info.AddValue("LimitTypeCalculation", this.LimitTypeCalculation);
            info.AddValue("LimitTypePriceStrartCalculation", this.LimitTypePriceStrartCalculation);
            info.AddValue("LimitPrice", this.LimitPrice);
            info.AddValue("LimitPriceType", this.LimitPriceType);
            info.AddValue("LimitFromEnterMoney", this.LimitFromEnterMoney);

            info.AddValue("IsCloseTimePozAfterOpen", this.IsCloseTimePozAfterOpen);
            // Ints use the Int32 overload, matching the GetInt32 reads in the deserializing
            // constructor.
            info.AddValue("CloseTimePozAfterOpen", CloseTimePozAfterOpen);
            info.AddValue("CountIsNotCloseOneCandle", CountIsNotCloseOneCandle);
        }

        /// <summary>
        /// Every property keeps its field default: false, 0, or the zero enum value. XmlSerializer
        /// needs a public parameterless constructor like this one to create instances.
        /// </summary>
        public StopOrdersForRobotModel()
        {
        }

        /// <summary>
        /// Builds a new, independent instance from stp. Every copied property is a value type, so
        /// later changes to either object do not affect the other. Subscribers of stp's events are
        /// not carried over. Runtime-only properties stay at their defaults. A null stp throws
        /// NullReferenceException before anything is assigned.
        /// </summary>
        public StopOrdersForRobotModel(StopOrdersForRobotModel stp)
        {
            // Values are assigned through the setters, starting from defaults. A double in stp
            // that differs from 0 by no more than MyEpsilon stays 0 in the copy, because the
            // setter treats it as unchanged.
            IsRealStop = stp.IsRealStop;
            IsUseStopsFromRobot = stp.IsUseStopsFromRobot;
            TypeStopLimit = stp.TypeStopLimit;
            TypeSingleOrMultiStopl = stp.TypeSingleOrMultiStopl;
            IsHandeMoveStop = stp.IsHandeMoveStop;

            SlTypeCalculation = stp.SlTypeCalculation;
            SlTypePriceStrartCalculation = stp.SlTypePriceStrartCalculation;

            SlOtstup = stp.SlOtstup;
            SlOtstupType = stp.SlOtstupType;
            SlOtstupFromEnterMoney = stp.SlOtstupFromEnterMoney;
            SlSpred = stp.SlSpred;
            SlSpredType = stp.SlSpredType;
            SlSperdIsMarketOrder = stp.SlSperdIsMarketOrder;
            SlBreakeven = stp.SlBreakeven;
            SlBreakevenType = stp.SlBreakevenType;
            SlBreakevenOtstup = stp.SlBreakevenOtstup;
            SlIsUseTrallingStop = stp.SlIsUseTrallingStop;
            SlActivation = stp.SlActivation;
            SlActivationType = stp.SlActivationType;
            SlStep = stp.SlStep;
            SlStepType = stp.SlStepType;
            SlOtstupMinMax = stp.SlOtstupMinMax;
            SlOtstupMinMaxType = stp.SlOtstupMinMaxType;

            TpTypeCalculation = stp.TpTypeCalculation;
            TpTypePriceStrartCalculation = stp.TpTypePriceStrartCalculation;

            TpIsActivationTpAtOnce = stp.TpIsActivationTpAtOnce;
            TpActivationPrice = stp.TpActivationPrice;
            TpActivationPriceType = stp.TpActivationPriceType;
            TpActivationFromEnterMoney = stp.TpActivationFromEnterMoney;
            TpOtstupFromMinMax = stp.TpOtstupFromMinMax;
            TpOtstupFromMinMaxType = stp.TpOtstupFromMinMaxType;
            TpSpred = stp.TpSpred;
            TpSpredType = stp.TpSpredType;
            TpSperdIsMarketOrder = stp.TpSperdIsMarketOrder;

            LimitTypeCalculation = stp.LimitTypeCalculation;
            LimitTypePriceStrartCalculation = stp.LimitTypePriceStrartCalculation;
            LimitPrice = stp.LimitPrice;
            LimitPriceType = stp.LimitPriceType;
            LimitFromEnterMoney = stp.LimitFromEnterMoney;

            IsCloseTimePozAfterOpen = stp.IsCloseTimePozAfterOpen;
            CloseTimePozAfterOpen = stp.CloseTimePozAfterOpen;
            CountIsNotCloseOneCandle = stp.CountIsNotCloseOneCandle;
        }

        /// <summary>
        /// Overwrites this instance in place with stp's saved properties, and keeps this instance's
        /// own subscribers. Because the setters compare first, only properties that really differ
        /// raise PropertyChanged. Calling Copy(this) changes nothing and raises nothing.
        /// Runtime-only properties keep their current values.
        /// </summary>
        public void Copy(StopOrdersForRobotModel stp)
        {
            // The order matches the copy constructor and GetObjectData. When a property is added,
            // it must be added to all four lists, or it will be silently dropped on copy or on
            // save.
            IsRealStop = stp.IsRealStop;
            IsUseStopsFromRobot = stp.IsUseStopsFromRobot;
            TypeStopLimit = stp.TypeStopLimit;
            TypeSingleOrMultiStopl = stp.TypeSingleOrMultiStopl;
            IsHandeMoveStop = stp.IsHandeMoveStop;

            SlTypeCalculation = stp.SlTypeCalculation;
            SlTypePriceStrartCalculation = stp.SlTypePriceStrartCalculation;

            SlOtstup = stp.SlOtstup;
            SlOtstupType = stp.SlOtstupType;
            SlOtstupFromEnterMoney = stp.SlOtstupFromEnterMoney;
            SlSpred = stp.SlSpred;
            SlSpredType = stp.SlSpredType;
            SlSperdIsMarketOrder = stp.SlSperdIsMarketOrder;
            SlBreakeven = stp.SlBreakeven;
            SlBreakevenType = stp.SlBreakevenType;
            SlBreakevenOtstup = stp.SlBreakevenOtstup;
            SlIsUseTrallingStop = stp.SlIsUseTrallingStop;
            SlActivation = stp.SlActivation;
            SlActivationType = stp.SlActivationType;
            SlStep = stp.SlStep;
            SlStepType = stp.SlStepType;
            SlOtstupMinMax = stp.SlOtstupMinMax;
            SlOtstupMinMaxType = stp.SlOtstupMinMaxType;

            TpTypeCalculation = stp.TpTypeCalculation;
            TpTypePriceStrartCalculation = stp.TpTypePriceStrartCalculation;

            TpIsActivationTpAtOnce = stp.TpIsActivationTpAtOnce;
            TpActivationPrice = stp.TpActivationPrice;
            TpActivationPriceType = stp.TpActivationPriceType;
            TpActivationFromEnterMoney = stp.TpActivationFromEnterMoney;
            TpOtstupFromMinMax = stp.TpOtstupFromMinMax;
            TpOtstupFromMinMaxType = stp.TpOtstupFromMinMaxType;
            TpSpred = stp.TpSpred;
            TpSpredType = stp.TpSpredType;
            TpSperdIsMarketOrder = stp.TpSperdIsMarketOrder;

            LimitTypeCalculation = stp.LimitTypeCalculation;
            LimitTypePriceStrartCalculation = stp.LimitTypePriceStrartCalculation;
            LimitPrice = stp.LimitPrice;
            LimitPriceType = stp.LimitPriceType;
            LimitFromEnterMoney = stp.LimitFromEnterMoney;

            IsCloseTimePozAfterOpen = stp.IsCloseTimePozAfterOpen;
            CloseTimePozAfterOpen = stp.CloseTimePozAfterOpen;
            CountIsNotCloseOneCandle = stp.CountIsNotCloseOneCandle;
        }

        // Конструктор считывающий из потока 
        public StopOrdersForRobotModel(SerializationInfo info, StreamingContext context)
        {
            // Reads every key that GetObjectData writes. A key missing from the stream makes
            // SerializationInfo throw SerializationException, so data saved before a key existed
            // cannot be loaded. The base class is built with its parameterless constructor first.
            IsRealStop = info.GetBoolean("IsRealStop");
            IsUseStopsFromRobot = info.GetBoolean("IsUseStopsFromRobot");
            // GetValue with the enum type returns a boxed value, and the cast unboxes it. The
            // stored type must be EnumStopOrders, or the cast fails.
            TypeStopLimit = (EnumStopOrders)info.GetValue("TypeStopLimit", typeof(EnumStopOrders));
            TypeSingleOrMultiStopl = info.GetBoolean("TypeSingleOrMultiStopl");
            IsHandeMoveStop = info.GetBoolean("IsHandeMoveStop");

            SlTypeCalculation = (EnumCalculationPrice)info.GetValue("SlTypeCalculation", typeof(EnumCalculationPrice));
            SlTypePriceStrartCalculation = (EnumStopsTypePriceStrartCalculationMiddle)info.GetValue("SlTypePriceStrartCalculation", typeof(EnumStopsTypePriceStrartCalculationMiddle));

            // Goes through the setter, so a saved value within MyEpsilon of 0 is read back as 0.
            SlOtstup = info.GetDouble("SlOtstup");
            SlOtstupType = (EnumTypeChange)info.GetValue("SlOtstupType", typeof(EnumTypeChange));
            SlOtstupFromEnterMoney = info.GetDouble("SlOtstupFromEnterMoney");
            SlSpred = info.GetDouble("SlSpred");
            SlSpredType = (EnumTypeChange)info.GetValue("SlSpredType", typeof(EnumTypeChange));
            SlSperdIsMarketOrder = info.GetBoolean("SlSperdIsMarketOrder");
            SlBreakeven = info.GetDouble("SlBreakeven");
            SlBreakevenType = (EnumTypeChange)info.GetValue("SlBreakevenType", typeof(EnumTypeChange));
            SlBreakevenOtstup = info.GetDouble("SlBreakevenOtstup");
            SlIsUseTrallingStop = info.GetBoolean("SlIsUseTrallingStop");
            SlActivation = info.GetDouble("SlActivation");
            SlActivationType = (EnumTypeChange)info.GetValue("SlActivationType", typeof(EnumTypeChange));
            SlStep = info.GetDouble("SlStep");
            SlStepType = (EnumTypeChange)info.GetValue("SlStepType", typeof(EnumTypeChange));
            SlOtstupMinMax = info.GetDouble("SlOtstupMinMax");
            SlOtstupMinMaxType = (EnumTypeChange)info.GetValue("SlOtstupMinMaxType", typeof(EnumTypeChange));

            TpTypeCalculation = (EnumCalculationPrice)info.GetValue("TpTypeCalculation", typeof(EnumCalculationPrice));
            TpTypePriceStrartCalculation = (EnumStopsTypePriceStrartCalculationMiddle)info.GetValue("TpTypePriceStrartCalculation", typeof(EnumStopsTypePriceStrartCalculationMiddle));

            TpIsActivationTpAtOnce = info.GetBoolean("TpIsActivationTpAtOnce");
            TpActivationPrice = info.GetDouble("TpActivationPrice");
            TpActivationPriceType = (EnumTypeChange)info.GetValue("TpActivationPriceType", typeof(EnumTypeChange));
            TpActivationFromEnterMoney = info.GetDouble("TpActivationFromEnterMoney");
            TpOtstupFromMinMax = info.GetDouble("TpOtstupFromMinMax");
            TpOtstupFromMinMaxType = (EnumTypeChange)info.GetValue("TpOtstupFromMinMaxType", typeof(EnumTypeChange));
            TpSpred = info.GetDouble("TpSpred");
            TpSpredType = (EnumTypeChange)info.GetValue("TpSpredType", typeof(EnumTypeChange));
            TpSperdIsMarketOrder = info.GetBoolean("TpSperdIsMarketOrder");

            LimitTypeCalculation = (EnumCalculationPrice)info.GetValue("LimitTypeCalculation", typeof(EnumCalculationPrice));
            LimitTypePriceStrartCalculation = (EnumStopsTypePriceStrartCalculationMiddle)info.GetValue("LimitTypePriceStrartCalculation", typeof(EnumStopsTypePriceStrartCalculationMiddle));
            LimitPrice = info.GetDouble("LimitPrice");
            LimitPriceType = (EnumTypeChange)info.GetValue("LimitPriceType", typeof(EnumTypeChange));
            LimitFromEnterMoney = info.GetDouble("LimitFromEnterMoney");

            IsCloseTimePozAfterOpen = info.GetBoolean("IsCloseTimePozAfterOpen");
            // GetInt32 converts the stored entry through the formatter's converter. The entries
            // were written as ints, so they come back unchanged.
            CloseTimePozAfterOpen = info.GetInt32("CloseTimePozAfterOpen");
            CountIsNotCloseOneCandle = info.GetInt32("CountIsNotCloseOneCandle");
        }
        #endregion Сериализация ISerializable
    }
}
