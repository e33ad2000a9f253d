/*
 * Stores one set of order-handling options as a bindable, serializable object. Every public
 * property except IsPhysicalOrderTmp is backed by a private field and calls RaisePropertyChanged
 * with its own name only when the new value differs; most compare exactly, while CryptoRemainLess
 * and the six activation/deactivation values ignore changes within a tolerance. GetObjectData, the
 * copy constructor, Copy and the deserialization constructor each handle all of those other
 * properties under the same names, so adding a property means editing all four. Values are only
 * held here; nothing in the class checks ranges or combinations of flags.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#nullable enable
using BelbeNor;
using BelbeNor.Robot;

namespace ScriptSolution.Model
{
    [Serializable]
    public class ManagmentOrders : ViewModelBase, ISerializable, IMoveOrder
    {
        /// <summary>
        /// A plain auto-property with no change notification. XmlIgnore keeps it out of
        /// XmlSerializer output, and it is absent from GetObjectData and both copy paths, so a
        /// copied or deserialized instance always has it false.
        /// </summary>
        [XmlIgnore]
        public bool IsPhysicalOrderTmp { get; set; }

        /// <summary>
        /// Same setter pattern as the rest of the class: the guard skips the assignment and the
        /// notification when the value is unchanged, so assigning an identical value, as Copy often
        /// does, raises nothing.
        /// </summary>
        public bool IsCandleWaitPerfomedForKillOrder
        {
            get => _isCandleWaitPerfomedForKillOrder;
            set
            {
                if ( _isCandleWaitPerfomedForKillOrder != value){
                    _isCandleWaitPerfomedForKillOrder = value;
                    RaisePropertyChanged("IsCandleWaitPerfomedForKillOrder");
                }
               
            }
        }
        /// <summary>
        /// An int with no range check; zero or negative counts are stored as given, and the flag
        /// above does not affect whether this value is kept.
        /// </summary>
        public int CandleWaitPerfomedForKillOrder
        {
            get => _candleWaitPerfomedForKillOrder;
            set
            {
                if(_candleWaitPerfomedForKillOrder!=value)
                {
                    _candleWaitPerfomedForKillOrder = value;
                    RaisePropertyChanged("CandleWaitPerfomedForKillOrder");
                }               
            }
        }

        /// <summary>
        /// Enum compared with !=; note that GetObjectData stores it boxed, and the deserialization
        /// constructor reads it back with GetValue and a cast rather than a typed getter.
        /// </summary>
        public EnumTypeOrder OrderType
        {
            get => _orderType;
            set
            {
                if (_orderType!=value)
                {
                    _orderType = value;
                    RaisePropertyChanged("OrderType");
                }
            }
        }
        /// <summary>
        /// Exact double comparison: any difference, even 1e-12, stores the value and notifies,
        /// unlike CryptoRemainLess and the activation values further down.
        /// </summary>
        public double SlippageInitialorder
        {
            get => _slippageInitialorder;
            set
            {
                if(_slippageInitialorder!=value)
                {
                    _slippageInitialorder = value;
                    RaisePropertyChanged("SlippageInitialorder");
                }               
            }
        }
        /// <summary>
        /// Read together with SlippageInitialorder by name only; nothing in this class ties the two
        /// values to each other or validates them.
        /// </summary>
        public EnumTypeChange TypeSlippageInitialorder
        {
            get => _typeSlippageInitialorder;
            set
            {
                if(_typeSlippageInitialorder!=value)
                {
                    _typeSlippageInitialorder = value;
                    RaisePropertyChanged("TypeSlippageInitialorder");
                }
            }
        }
        /// <summary>
        /// IsNotPerfomedOrder and PeriodWaitOrder are independent: clearing the flag leaves
        /// PeriodWaitOrder unchanged, and the period is kept even while the flag is false.
        /// </summary>
        public bool IsNotPerfomedOrder
        {
            get => _isNotPerfomedOrder;
            set
            {
                if(_isNotPerfomedOrder!=value)
                {
                    _isNotPerfomedOrder = value;
                    RaisePropertyChanged("IsNotPerfomedOrder");
                }
            }
        }
        public int PeriodWaitOrder
        {
            get => _periodWaitOrder;
            set
            {
                if(_periodWaitOrder!=value)
                {
                    _periodWaitOrder = value;
                    RaisePropertyChanged("PeriodWaitOrder");
                }              
            }
        }

        /// <summary>
        /// IsKillOrder, IsMoveOrder and IsMarketPerfomedOrder are separate booleans; nothing here
        /// keeps them mutually exclusive, so any combination, including all three true, can be
        /// stored and serialized.
        /// </summary>
        public bool IsKillOrder
        {
            get => _isKillOrder;
            set
            {
                if(_isKillOrder!=value)
                {
                    _isKillOrder = value;
                    RaisePropertyChanged("IsKillOrder");
                }
            }
        }
        public bool IsMoveOrder
        {
            get => _isMoveOrder;
            set
            {
                if(_isMoveOrder!=value)
                {
                    _isMoveOrder = value;
                    RaisePropertyChanged("IsMoveOrder");
                }
            }
        }

        public bool IsMarketPerfomedOrder
        {
            get => _isMarketPerfomedOrder;
            set
            {
                if(_isMarketPerfomedOrder!=value)
                {
                    _isMarketPerfomedOrder = value;
                    RaisePropertyChanged("IsMarketPerfomedOrder");
                }
            }
        }

        /// <summary>
        /// PriceMoveOrderType, SlippageSecondorder, TypeSlippageSecondorder, CountMoveOrder,
        /// PeriodMoveOrder and IsMarketOnLastMoveOrder are all stored regardless of IsMoveOrder;
        /// turning that flag off does not reset them.
        /// </summary>
        public EnumTypePriceForMove PriceMoveOrderType
        {
            get => _priceMoveOrderType;
            set
            {
                if(_priceMoveOrderType!=value)
                {
                    _priceMoveOrderType = value;
                    RaisePropertyChanged("PriceMoveOrderType");
                }
            }
        }
        public double SlippageSecondorder
        {
            get => _slippageSecondorder;
            set
            {
                if(_slippageSecondorder!=value)
                {
                    _slippageSecondorder = value;
                    RaisePropertyChanged("SlippageSecondorder");
                }
            }
        }

        public EnumTypeChange TypeSlippageSecondorder
        {
            get => _typeSlippageSecondorder;
            set
            {
                if(_typeSlippageSecondorder!=value)
                {
                    _typeSlippageSecondorder = value;
                    RaisePropertyChanged("TypeSlippageSecondorder");
                }
            }
        }

        /// <summary>
        /// No bounds: a count of 0 or a negative number is accepted and round-trips through
        /// GetInt32 unchanged.
        /// </summary>
        public int CountMoveOrder
        {
            get => _countMoveOrder;
            set
            {
                if(_countMoveOrder!=value)
                {
                     _countMoveOrder = value;
                    RaisePropertyChanged("CountMoveOrder");
                }
            }
        }

        public int PeriodMoveOrder
        {
            get => _periodMoveOrder;
            set
            {
                if(_periodMoveOrder!=value)
                {
                     _periodMoveOrder = value;
                    RaisePropertyChanged("PeriodMoveOrder");
                }
            }
        }

        public bool IsMarketOnLastMoveOrder
        {
            get => _isMarketOnLastMoveOrder;
            set
            {
                if(_isMarketOnLastMoveOrder!=value)
                {
                   _isMarketOnLastMoveOrder = value;
                    RaisePropertyChanged("IsMarketOnLastMoveOrder");
                }
            }
        }

        /// <summary>
        /// IsKillIfPriceOrder, MinStepForKillOrder and TypeMinStepForKillOrder are held separately;
        /// MinStepForKillOrder uses exact double comparison, like the slippage values.
        /// </summary>
        public bool IsKillIfPriceOrder
        {
            get => _isKillIfPriceOrder;
            set
            {
                if(_isKillIfPriceOrder!=value)
                {
                    _isKillIfPriceOrder = value;
                    RaisePropertyChanged("IsKillIfPriceOrder");
                }
            }
        }

        public double MinStepForKillOrder
        {
            get => _minStepForKillOrder;
            set
            {
                if (_minStepForKillOrder != value)
                {
                    _minStepForKillOrder = value;
                    RaisePropertyChanged("MinStepForKillOrder");
                }
            }
        }

        public EnumTypeChange TypeMinStepForKillOrder
        {
            get => _typeMinStepForKillOrder;
            set
            {
                if (_typeMinStepForKillOrder != value)
                {
                    _typeMinStepForKillOrder = value;
                    RaisePropertyChanged("TypeMinStepForKillOrder");
                }
            }
        }
        /// <summary>
        /// BeforeCloseCandleOrder and AfterCloseCandleOrder are plain ints kept even while
        /// IsOrderCloseCandleOrder is false; no ordering between the two is enforced.
        /// </summary>
        public bool IsOrderCloseCandleOrder
        {
            get => _isOrderCloseCandleOrder;
            set
            {
                if(_isOrderCloseCandleOrder!=value)
                {
                    _isOrderCloseCandleOrder = value;
                    RaisePropertyChanged("IsOrderCloseCandleOrder");
                }
            }
        }
        public int BeforeCloseCandleOrder
        {
            get => _beforeCloseCandleOrder;
            set
            {
                if(_beforeCloseCandleOrder!=value)
                {
                    _beforeCloseCandleOrder = value;
                    RaisePropertyChanged("BeforeCloseCandleOrder");
                }
            }
        }
        public int AfterCloseCandleOrder
        {
            get => _afterCloseCandleOrder;
            set
            {
                if(_afterCloseCandleOrder!=value)
                {
                    _afterCloseCandleOrder = value;
                    RaisePropertyChanged("AfterCloseCandleOrder");
                }
            }
        }
        /// <summary>
        /// Listed first in every save, copy and load sequence; the order has no effect on loading,
        /// since SerializationInfo is read by name.
        /// </summary>
        public bool IsPhysicalOrder
        {
            get => _isPhysicalOrder;
            set
            {
                if (_isPhysicalOrder != value)
                {
                    _isPhysicalOrder = value;
                    RaisePropertyChanged("IsPhysicalOrder");
                }
            }
        }

        /// <summary>
        /// IsLimitOrderOrder, IsStopLimiOrder and IsTrellingProfitOrder are independent flags;
        /// nothing here stops more than one being true at once.
        /// </summary>
        public bool IsLimitOrderOrder
        {
            get => _isLimitOrderOrder;
            set
            {
                if (_isLimitOrderOrder != value)
                {
                    _isLimitOrderOrder = value;
                    RaisePropertyChanged("IsLimitOrderOrder");
                }
            }
        }

        public bool IsStopLimiOrder
        {
            get => _isStopLimiOrder;
            set
            {
                if (_isStopLimiOrder != value)
                {
                    _isStopLimiOrder = value;
                    RaisePropertyChanged("IsStopLimiOrder");
                }
            }
        }

        public bool IsTrellingProfitOrder
        {
            get => _isTrellingProfitOrder;
            set
            {
                if (_isTrellingProfitOrder != value)
                {
                    _isTrellingProfitOrder = value;
                    RaisePropertyChanged("IsTrellingProfitOrder");
                }
            }
        }

        public double CryptoRemainLess
        {
            get => _cryptoRemainLess;
            set
            {
                // Changes of at most 1e-07 are ignored. With 0.5 stored, assigning 0.50000005
                // differs by 5e-08, so the field stays 0.5 and nothing is raised; 0.5000002
                // differs by 2e-07 and is stored. NaN is never stored, because NaN > 1e-07 is
                // false.
                if(Math.Abs(_cryptoRemainLess-value)>1e-07)
                {
                   _cryptoRemainLess = value;
                    RaisePropertyChanged("CryptoRemainLess");
                }
            }
        }
        public bool IsPostOnly
        {
            get => _isPostOnly;
            set
            {
                if(_isPostOnly!=value)
                {
                    _isPostOnly = value;
                    RaisePropertyChanged("IsPostOnly");
                }
            }
        }

        /// <summary>
        /// The six activation/deactivation flags are stored independently of the matching value
        /// properties; a value is kept and serialized even while its flag is false.
        /// </summary>
        public bool IsLimitActivation
        {
            get => _isLimitActivation;
            set
            {
                if (_isLimitActivation != value)
                {
                    _isLimitActivation = value;
                    RaisePropertyChanged("IsLimitActivation");
                }
            }
        }

        public bool IsLimitDeactivation
        {
            get => _isLimitDeactivation;
            set
            {
                if (_isLimitDeactivation != value)
                {
                    _isLimitDeactivation = value;
                    RaisePropertyChanged("IsLimitDeactivation");
                }
            }
        }

        public bool IsStopLimitActivation
        {
            get => _isStopLimitActivation;
            set
            {
                if (_isStopLimitActivation != value)
                {
                    _isStopLimitActivation = value;
                    RaisePropertyChanged("IsStopLimitActivation");
                }
            }
        }

        public bool IsStopLimitDeactivation
        {
            get => _isStopLimitDeactivation;
            set
            {
                if (_isStopLimitDeactivation != value)
                {
                    _isStopLimitDeactivation = value;
                    RaisePropertyChanged("IsStopLimitDeactivation");
                }
            }
        }

        public bool IsTrellingActivation
        {
            get => _isTrellingActivation;
            set
            {
                if (_isTrellingActivation != value)
                {
                    _isTrellingActivation = value;
                    RaisePropertyChanged("IsTrellingActivation");
                }
            }
        }

        public bool IsTrellingDeactivation
        {
            get => _isTrellingDeactivation;
            set
            {
                if (_isTrellingDeactivation != value)
                {
                    _isTrellingDeactivation = value;
                    RaisePropertyChanged("IsTrellingDeactivation");
                }
            }
        }

        /// <summary>
        /// The activation and deactivation values use the shared CfgBelbeNor.MyEpsilon tolerance
        /// instead of exact comparison.
        /// </summary>
        public double LimitValueActivation
        {
            get => _limitValueActivation;
            set
            {
                // With v stored, a new value within MyEpsilon of v is dropped without
                // notification, so repeated tiny nudges never accumulate. A NaN assignment is also
                // dropped, because the comparison is false for NaN.
                if(Math.Abs(_limitValueActivation-value)>BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                {
                   _limitValueActivation = value;
                    RaisePropertyChanged("LimitValueActivation");
                }
            }
        }

        public double LimitValueDeactivation
        {
            get => _limitValueDeactivation;
            set
            {
                if (Math.Abs(_limitValueDeactivation -value)> BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                {
                    _limitValueDeactivation = value;
                    RaisePropertyChanged("LimitValueDeactivation");
                }
            }
        }

        public double StopLimitValueActivation
        {
            get => _stopLimitValueActivation;
            set
            {
                if (Math.Abs(_stopLimitValueActivation - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                {
                    _stopLimitValueActivation = value;
                    RaisePropertyChanged("StopLimitValueActivation");
                }
            }
        }

        public double StopLimitValueDeactivation
        {
            get => _stopLimitValueDeactivation;
            set
            {
                if (Math.Abs(_stopLimitValueDeactivation - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                {
                    _stopLimitValueDeactivation = value;
                    RaisePropertyChanged("StopLimitValueDeactivation");
                }
            }
        }

        public double TrellingValueActivation
        {
            get => _trellingValueActivation;
            set
            {
                if (Math.Abs(_trellingValueActivation - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                {
                    _trellingValueActivation = value;
                    RaisePropertyChanged("TrellingValueActivation");
                }
            }
        }

        public double TrellingValueDeactivation
        {
            get => _trellingValueDeactivation;
            set
            {
                if (Math.Abs(_trellingValueDeactivation - value) > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                {
                    _trellingValueDeactivation = value;
                    RaisePropertyChanged("TrellingValueDeactivation");
                }
            }
        }

        /// <summary>
        /// Backing fields for the properties above. The explicit = false and = 0 initializers match
        /// the CLR defaults, and each enum field starts at its underlying value 0.
        /// </summary>
        private EnumTypeOrder _orderType;
        private double _slippageInitialorder = 0;
        private EnumTypeChange _typeSlippageInitialorder;
        private bool _isNotPerfomedOrder = false;
        private int _periodWaitOrder;
        private bool _isKillOrder = false;
        private bool _isMoveOrder = false;
        private bool _isMarketPerfomedOrder = false;
        private EnumTypePriceForMove _priceMoveOrderType;
        private double _slippageSecondorder = 0;
        private EnumTypeChange _typeSlippageSecondorder;
        private int _countMoveOrder;
        private int _periodMoveOrder;
        private bool _isMarketOnLastMoveOrder = false;
        private bool _isKillIfPriceOrder = false;
        private double _minStepForKillOrder;
        private EnumTypeChange _typeMinStepForKillOrder;
        private bool _isOrderCloseCandleOrder = false;
        private int _beforeCloseCandleOrder = 0;
        private int _afterCloseCandleOrder = 0;
        private int _candleWaitPerfomedForKillOrder = 0;
        private bool _isCandleWaitPerfomedForKillOrder = false;
        private double _cryptoRemainLess;
        private bool _isPostOnly = false;
        private bool _isPhysicalOrder = false;
        private bool _isLimitOrderOrder = false;
        private bool _isStopLimiOrder = false;
        private bool _isTrellingProfitOrder = false;
        private bool _isLimitActivation = false;
        private bool _isLimitDeactivation = false;

        private bool _isStopLimitActivation = false;
        private bool _isStopLimitDeactivation = false;

        private bool _isTrellingActivation = false;
        private bool _isTrellingDeactivation = false;

        private double _limitValueActivation = 0;
        private double _limitValueDeactivation = 0;

        private double _stopLimitValueActivation = 0;
        private double _stopLimitValueDeactivation = 0;

        private double _trellingValueActivation = 0;
        private double _trellingValueDeactivation = 0;

        /// <summary>
        /// Each AddValue name is the key the deserialization constructor looks up, so a renamed key
        /// must be changed in both places. Bools, ints and doubles are stored typed; the four enum
        /// values are stored as objects.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsPhysicalOrder", IsPhysicalOrder);
            info.AddValue("OrderType", OrderType);
            info.AddValue("SlippageInitialorder", SlippageInitialorder);
            info.AddValue("TypeSlippageInitialorder", TypeSlippageInitialorder);
            info.AddValue("IsNotPerfomedOrder", IsNotPerfomedOrder);
            info.AddValue("PeriodWaitOrder", PeriodWaitOrder);
            info.AddValue("IsKillOrder", IsKillOrder);
            info.AddValue("IsMoveOrder", IsMoveOrder);
            info.AddValue("IsMarketPerfomedOrder", IsMarketPerfomedOrder);
            info.AddValue("PriceMoveOrderType", PriceMoveOrderType);
            info.AddValue("SlippageSecondorder", SlippageSecondorder);
            info.AddValue("TypeSlippageSecondorder", TypeSlippageSecondorder);
            info.AddValue("CountMoveOrder", CountMoveOrder);
            info.AddValue("PeriodMoveOrder", PeriodMoveOrder);
            info.AddValue("IsMarketOnLastMoveOrder", IsMarketOnLastMoveOrder);
            info.AddValue("IsKillIfPriceOrder", IsKillIfPriceOrder);
            info.AddValue("MinStepForKillOrder", MinStepForKillOrder);
            info.AddValue("TypeMinStepForKillOrder", TypeMinStepForKillOrder);
            info.AddValue("IsOrderCloseCandleOrder", IsOrderCloseCandleOrder);
            info.AddValue("BeforeCloseCandleOrder", BeforeCloseCandleOrder);
            info.AddValue("AfterCloseCandleOrder", AfterCloseCandleOrder);
            info.AddValue("CandleWaitPerfomedForKillOrder", CandleWaitPerfomedForKillOrder);
            info.AddValue("IsCandleWaitPerfomedForKillOrder", IsCandleWaitPerfomedForKillOrder);
            info.AddValue("IsLimitOrderOrder", IsLimitOrderOrder);
            info.AddValue("IsStopLimiOrder", IsStopLimiOrder);
            info.AddValue("IsTrellingProfitOrder", IsTrellingProfitOrder);
            info.AddValue("CryptoRemainLess", CryptoRemainLess);
            info.AddValue("IsPostOnly", IsPostOnly);
            info.AddValue("IsLimitActivation", IsLimitActivation);
            info.AddValue("IsLimitDeactivation", IsLimitDeactivation);
            info.AddValue("IsStopLimitActivation", IsStopLimitActivation);
            info.AddValue("IsStopLimitDeactivation", IsStopLimitDeactivation);
            info.AddValue("IsTrellingActivation", IsTrellingActivation);
            info.AddValue("IsTrellingDeactivation", IsTrellingDeactivation);
            info.AddValue("LimitValueActivation", LimitValueActivation);
            info.AddValue("LimitValueDeactivation", LimitValueDeactivation);
            info.AddValue("StopLimitValueActivation", StopLimitValueActivation);
            info.AddValue("StopLimitValueDeactivation", StopLimitValueDeactivation);
            info.AddValue("TrellingValueActivation", TrellingValueActivation);
            info.AddValue("TrellingValueDeactivation", TrellingValueDeactivation);
        }

        /// <summary>
        /// Leaves every setting at its field default. A public parameterless constructor is also
        /// what XmlSerializer needs to create an instance.
        /// </summary>
        public ManagmentOrders()
        { }

        /// <summary>
        /// Assigns through the setters rather than the fields, so each value that differs from the
        /// default raises a notification, and the tolerance rules apply. Passing null throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public ManagmentOrders(ManagmentOrders manage)
        {
            IsPhysicalOrder = manage.IsPhysicalOrder;
            OrderType = manage.OrderType;
            SlippageInitialorder = manage.SlippageInitialorder;
            TypeSlippageInitialorder= manage.TypeSlippageInitialorder;
            IsNotPerfomedOrder = manage.IsNotPerfomedOrder;
            PeriodWaitOrder = manage.PeriodWaitOrder;
            IsKillOrder = manage.IsKillOrder;
            IsMoveOrder = manage.IsMoveOrder;
            IsMarketPerfomedOrder = manage.IsMarketPerfomedOrder;
            PriceMoveOrderType = manage.PriceMoveOrderType;
            SlippageSecondorder = manage.SlippageSecondorder;
            TypeSlippageSecondorder = manage.TypeSlippageSecondorder;
            CountMoveOrder = manage.CountMoveOrder;
            PeriodMoveOrder = manage.PeriodMoveOrder;
            IsMarketOnLastMoveOrder = manage.IsMarketOnLastMoveOrder;
            IsKillIfPriceOrder = manage.IsKillIfPriceOrder;
            MinStepForKillOrder= manage.MinStepForKillOrder;
            TypeMinStepForKillOrder = manage.TypeMinStepForKillOrder;
            IsOrderCloseCandleOrder = manage.IsOrderCloseCandleOrder;
            BeforeCloseCandleOrder = manage.BeforeCloseCandleOrder;
            AfterCloseCandleOrder = manage.AfterCloseCandleOrder;
            CandleWaitPerfomedForKillOrder = manage.CandleWaitPerfomedForKillOrder;
            IsCandleWaitPerfomedForKillOrder = manage.IsCandleWaitPerfomedForKillOrder;
            IsLimitOrderOrder = manage.IsLimitOrderOrder;
            IsStopLimiOrder = manage.IsStopLimiOrder;
            IsTrellingProfitOrder = manage.IsTrellingProfitOrder;
            CryptoRemainLess = manage.CryptoRemainLess;
            IsPostOnly = manage.IsPostOnly;

            IsLimitActivation = manage.IsLimitActivation;
            IsLimitDeactivation = manage.IsLimitDeactivation;

            IsStopLimitActivation = manage.IsStopLimitActivation;
            IsStopLimitDeactivation = manage.IsStopLimitDeactivation;
             
            IsTrellingActivation = manage.IsTrellingActivation;
            IsTrellingDeactivation = manage.IsTrellingDeactivation;

            // The new instance starts at 0, so a source activation value within MyEpsilon of 0 is
            // not carried over and stays 0; the same goes for CryptoRemainLess within 1e-07 of 0.
            LimitValueActivation= manage.LimitValueActivation;
            LimitValueDeactivation = manage.LimitValueDeactivation;

            StopLimitValueActivation = manage.StopLimitValueActivation;
            StopLimitValueDeactivation = manage.StopLimitValueDeactivation;

            TrellingValueActivation = manage.TrellingValueActivation;
            TrellingValueDeactivation= manage.TrellingValueDeactivation;
        }

        /// <summary>
        /// Overwrites an existing instance in place, through the setters, so only properties whose
        /// values actually change raise notifications. Calling it with this is harmless, since
        /// every guard sees an equal value. IsPhysicalOrderTmp is left as it was.
        /// </summary>
        public void Copy(ManagmentOrders manage)
        {
            IsPhysicalOrder = manage.IsPhysicalOrder;
            OrderType = manage.OrderType;
            SlippageInitialorder = manage.SlippageInitialorder;
            TypeSlippageInitialorder = manage.TypeSlippageInitialorder;
            IsNotPerfomedOrder = manage.IsNotPerfomedOrder;
            PeriodWaitOrder = manage.PeriodWaitOrder;
            IsKillOrder = manage.IsKillOrder;
            IsMoveOrder = manage.IsMoveOrder;
            IsMarketPerfomedOrder = manage.IsMarketPerfomedOrder;
            PriceMoveOrderType = manage.PriceMoveOrderType;
            SlippageSecondorder = manage.SlippageSecondorder;
            TypeSlippageSecondorder = manage.TypeSlippageSecondorder;
            CountMoveOrder = manage.CountMoveOrder;
            PeriodMoveOrder = manage.PeriodMoveOrder;
            IsMarketOnLastMoveOrder = manage.IsMarketOnLastMoveOrder;
            IsKillIfPriceOrder = manage.IsKillIfPriceOrder;
            MinStepForKillOrder = manage.MinStepForKillOrder;
            TypeMinStepForKillOrder = manage.TypeMinStepForKillOrder;
            IsOrderCloseCandleOrder = manage.IsOrderCloseCandleOrder;
            BeforeCloseCandleOrder = manage.BeforeCloseCandleOrder;
            AfterCloseCandleOrder = manage.AfterCloseCandleOrder;
            CandleWaitPerfomedForKillOrder = manage.CandleWaitPerfomedForKillOrder;
            IsCandleWaitPerfomedForKillOrder = manage.IsCandleWaitPerfomedForKillOrder;
            IsLimitOrderOrder = manage.IsLimitOrderOrder;
            IsStopLimiOrder = manage.IsStopLimiOrder;
            IsTrellingProfitOrder = manage.IsTrellingProfitOrder;
            CryptoRemainLess = manage.CryptoRemainLess;
            IsPostOnly = manage.IsPostOnly;
            IsLimitActivation = manage.IsLimitActivation;
            IsLimitDeactivation = manage.IsLimitDeactivation;

            IsStopLimitActivation = manage.IsStopLimitActivation;
            IsStopLimitDeactivation = manage.IsStopLimitDeactivation;

            IsTrellingActivation = manage.IsTrellingActivation;
            IsTrellingDeactivation = manage.IsTrellingDeactivation;

            // These setters compare against this instance's current values, not 0: if this already
            // holds v and the source differs from v by at most MyEpsilon, v is kept, so the two
            // objects can end up slightly different.
            LimitValueActivation = manage.LimitValueActivation;
            LimitValueDeactivation = manage.LimitValueDeactivation;

            StopLimitValueActivation = manage.StopLimitValueActivation;
            StopLimitValueDeactivation = manage.StopLimitValueDeactivation;

            TrellingValueActivation = manage.TrellingValueActivation;
            TrellingValueDeactivation = manage.TrellingValueDeactivation;
        }

        /// <summary>
        /// Called by the formatter for ISerializable types. Each Get call throws
        /// SerializationException if its name is not in info, so every key written by GetObjectData
        /// must be present. Values pass through the setters, so a saved CryptoRemainLess of 5e-08
        /// loads as 0.
        /// </summary>
        public ManagmentOrders(SerializationInfo info, StreamingContext context)
        {
            IsPhysicalOrder = info.GetBoolean("IsPhysicalOrder");
            // Enums come back through GetValue and a cast because GetObjectData stored them as
            // objects; the requested type must match the stored enum type.
            OrderType = (EnumTypeOrder)info.GetValue("OrderType", typeof(EnumTypeOrder));
            SlippageInitialorder = info.GetDouble("SlippageInitialorder");
            TypeSlippageInitialorder = (EnumTypeChange)info.GetValue("TypeSlippageInitialorder", typeof(EnumTypeChange));
            IsNotPerfomedOrder = info.GetBoolean("IsNotPerfomedOrder");
            PeriodWaitOrder = info.GetInt32("PeriodWaitOrder");
            IsKillOrder = info.GetBoolean("IsKillOrder");
            IsMoveOrder = info.GetBoolean("IsMoveOrder");
            IsMarketPerfomedOrder = info.GetBoolean("IsMarketPerfomedOrder");
            PriceMoveOrderType = (EnumTypePriceForMove)info.GetValue("PriceMoveOrderType", typeof(EnumTypePriceForMove));
            SlippageSecondorder = info.GetDouble("SlippageSecondorder");
            TypeSlippageSecondorder = (EnumTypeChange)info.GetValue("TypeSlippageSecondorder", typeof(EnumTypeChange));
            CountMoveOrder = info.GetInt32("CountMoveOrder");
            PeriodMoveOrder = info.GetInt32("PeriodMoveOrder");
            IsMarketOnLastMoveOrder = info.GetBoolean("IsMarketOnLastMoveOrder");
            IsKillIfPriceOrder = info.GetBoolean("IsKillIfPriceOrder");
            MinStepForKillOrder = info.GetDouble("MinStepForKillOrder");
            TypeMinStepForKillOrder = (EnumTypeChange)info.GetValue("TypeMinStepForKillOrder", typeof(EnumTypeChange));
            IsOrderCloseCandleOrder = info.GetBoolean("IsOrderCloseCandleOrder");
            BeforeCloseCandleOrder = info.GetInt32("BeforeCloseCandleOrder");
            AfterCloseCandleOrder = info.GetInt32("AfterCloseCandleOrder");
            CandleWaitPerfomedForKillOrder = info.GetInt32("CandleWaitPerfomedForKillOrder");
            IsCandleWaitPerfomedForKillOrder = info.GetBoolean("IsCandleWaitPerfomedForKillOrder");
            IsLimitOrderOrder = info.GetBoolean("IsLimitOrderOrder");
            IsStopLimiOrder = info.GetBoolean("IsStopLimiOrder");
            IsTrellingProfitOrder = info.GetBoolean("IsTrellingProfitOrder");
            CryptoRemainLess = info.GetDouble("CryptoRemainLess");
            IsPostOnly = info.GetBoolean("IsPostOnly");

            IsLimitActivation = info.GetBoolean("IsLimitActivation");
            IsLimitDeactivation = info.GetBoolean("IsLimitDeactivation");

            IsStopLimitActivation = info.GetBoolean("IsStopLimitActivation");
            IsStopLimitDeactivation = info.GetBoolean("IsStopLimitDeactivation");

            IsTrellingActivation = info.GetBoolean("IsTrellingActivation");
            IsTrellingDeactivation = info.GetBoolean("IsTrellingDeactivation");

            // Loaded after the activation flags; loading order does not matter here, since each
            // setter looks only at its own field.
            LimitValueActivation = info.GetDouble("LimitValueActivation");
            LimitValueDeactivation= info.GetDouble("LimitValueDeactivation");

            StopLimitValueActivation = info.GetDouble("StopLimitValueActivation");
            StopLimitValueDeactivation = info.GetDouble("StopLimitValueDeactivation");

            TrellingValueActivation = info.GetDouble("TrellingValueActivation");
            TrellingValueDeactivation = info.GetDouble("TrellingValueDeactivation");
        }
    }
}
