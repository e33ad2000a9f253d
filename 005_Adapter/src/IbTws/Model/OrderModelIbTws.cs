/*
 * Holds one order as a bindable object: a group of descriptive properties documented from IOrders,
 * followed by a long block of extra order parameters, each kept in its own private field. Every
 * property that has a backing field uses the same setter path. The setter compares the incoming
 * value with the stored one, and only on a change writes the field and then calls
 * RaisePropertyChanged from ViewModelBase, so repeated writes of an equal value stay silent.
 * Strings, ints, bools, enums and DateTime are compared exactly, while doubles are compared
 * against a tolerance that differs from one property to the next. The three auto-properties at the
 * top store values without any notification, and no member requires any order of calls.
 */
namespace Adapter.IbTws.Model
{
    using BelbeNor;
    using BelbeNor.Config;
    using BelbeNor.Table;
    using System;
    using System.Windows;
    using System.Xml.Serialization;

    /// <summary>
    /// OrderId, QuantityRemaining and UserId do not report under their own names: their setters
    /// pass "Number", "Balance" and "Id" to RaisePropertyChanged, so listeners must watch those
    /// names to see these three change.
    /// </summary>
    public class OrderModelIbTws : ViewModelBase, IOrders
    {
        /// <summary>
        /// Признак того что ордер выставлен на другом сервере.
        /// </summary>
        public bool AnotherServer { get; set; }

        /// <summary>
        /// Время автоматического снятия ордера.
        /// </summary>
        public DateTime DateTimeKill { set; get; }

        /// <summary>
        /// Название робота.
        /// </summary>
        public string RobotName { set; get; }

        /// <inheritdoc cref="IOrders.Ping" />
        public int Ping
        {
            get => _ping;
            set
            {
                // Writing the current value returns without notifying anyone, and this includes a
                // first write of 0 to a fresh instance, because _ping already starts at 0.
                if (_ping != value)
                {
                    // The field is written before the notification is raised, so a handler that
                    // reads Ping back during the change event already sees the new value.
                    _ping = value;
                    // No name is passed here, so the property name reported is whatever
                    // ViewModelBase supplies when the argument is omitted. OrderId,
                    // QuantityRemaining and UserId instead pass a name explicitly.
                    RaisePropertyChanged();
                }
            }
        }
        private int _ping;

        /// <inheritdoc cref="IOrders.Comment" />
        public string Comment
        {
            get => _comment;
            set
            {
                // String inequality compares contents, not references, so an equal string built
                // elsewhere raises nothing. Null and the empty string do count as different
                // values, so going from null to "" stores the new value and raises a notification.
                if (_comment != value)
                {
                    _comment = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Starts as null, so reading Comment before any write yields null, and a first write of
        /// null is treated as no change.
        /// </summary>
        private string _comment;

        /// <inheritdoc cref="IOrders.Account" />
        public string Account
        {
            get => _account;
            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _account;

        /// <inheritdoc cref="IOrders.Symbol" />
        public string Symbol
        {
            get => _symbol;
            set
            {
                // Comparison is exact and case-sensitive, so changing only the letter case of the
                // symbol counts as a change and raises a notification.
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _symbol;

        /// <inheritdoc cref="IOrders.ClassCode" />
        public string ClassCode
        {
            get => _classCode;
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _classCode;

        /// <inheritdoc cref="IOrders.Number" />
        public string OrderId
        {
            // The getter and setter both work on _number; OrderId keeps no other storage of its
            // own.
            get => _number;
            set
            {
                if (_number != value)
                {
                    _number = value;
                    // The notification goes out under "Number", the IOrders member named in the
                    // doc comment above, and not under "OrderId".
                    RaisePropertyChanged("Number");
                }
            }
        }
        private string _number;

        /// <inheritdoc cref="IOrders.Operation" />
        public EnumOperation Operation
        {
            get => _operation;
            set
            {
                // Enum values are compared by their underlying numbers. The field starts at
                // default(EnumOperation), the value 0, so assigning whatever carries 0 to a fresh
                // instance raises nothing.
                if (_operation != value)
                {
                    _operation = value;
                    RaisePropertyChanged();
                }
            }
        }
        private EnumOperation _operation;

        /// <inheritdoc />
        /// <summary>
        /// Оставшийся объем.
        /// </summary>
        public double QuantityRemaining
        {
            // Reads _balance, the same field the setter below guards with the shared tolerance.
            get => _balance;
            set
            {
                // Changes no larger than CfgBelbeNor.MyEpsilon are treated as equal, and nothing
                // is stored. For example, with a tolerance of 1e-9, going from 10 to 10.0000000005
                // keeps 10 and raises nothing. If value is NaN, Math.Abs returns NaN and the
                // comparison is false, so NaN is never stored.
                if (Math.Abs(_balance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _balance = value;
                    // Reported as "Balance", so bindings on that name are the ones told that
                    // QuantityRemaining changed.
                    RaisePropertyChanged("Balance");
                }
            }
        }
        private double _balance;

        /// <inheritdoc cref="IOrders.Price" />
        public double Price
        {
            get => _price;
            set
            {
                // Each write is compared only with the stored value, not with the previous write,
                // so drift can still get through. With tolerance t and a stored 100, writing 100 +
                // 0.6t is ignored, but a later write of 100 + 1.2t differs from the stored 100 by
                // 1.2t and is stored.
                if (Math.Abs(_price - value) > CfgBelbeNor.MyEpsilon)
                {
                    _price = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Starts at 0.0, so a fresh order reports a price of 0 until a value differing from 0 by
        /// more than the tolerance is written.
        /// </summary>
        private double _price;

        /// <inheritdoc cref="IOrders.Quantity" />
        public double Quantity
        {
            get => _quantity;
            set
            {
                // A sign change is always large enough to store when the magnitude exceeds half
                // the tolerance. For example, going from 5 to -5 differs by 10 and raises a
                // notification.
                if (Math.Abs(_quantity - value) > CfgBelbeNor.MyEpsilon)
                {
                    _quantity = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _quantity;

        /// <inheritdoc cref="IOrders.Status" />
        public EnumOrderStatus Status
        {
            get => _status;
            set
            {
                // The same rule as Operation applies: a fresh instance already holds
                // default(EnumOrderStatus), so writing the status with value 0 raises nothing.
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged();
                }
            }
        }
        private EnumOrderStatus _status;

        /// <inheritdoc cref="IOrders.Time" />
        public DateTime Time
        {
            get => _time;
            set
            {
                // DateTime equality compares ticks only. Two values with equal ticks but a
                // different Kind therefore count as equal, and the Kind of the stored value is
                // kept.
                if (_time != value)
                {
                    _time = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Starts at DateTime.MinValue, which is default(DateTime), until the first differing
        /// write.
        /// </summary>
        private DateTime _time;

        /// <inheritdoc cref="IOrders.ClientCode" />
        public string ClientCode
        {
            get => _clientCode;
            set
            {
                // Exact text comparison, with null and empty treated as distinct. A client code
                // that arrives padded with spaces is therefore stored as a new value.
                if (_clientCode != value)
                {
                    _clientCode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _clientCode;

        /// <inheritdoc cref="IOrders.Id" />
        public string UserId
        {
            get => _id;
            set
            {
                // The getter and setter work on _id. The change check is the plain string
                // comparison used by the other text properties.
                if (_id != value)
                {
                    _id = value;
                    // Reported under "Id" rather than "UserId", in line with the IOrders member
                    // named in the doc comment.
                    RaisePropertyChanged("Id");
                }
            }
        }
        private string _id;

        #region PropertyOrder

        /// <summary>
        /// This property and all the ones after it, through SettlingFirm, have no doc comments and
        /// store the order parameters exactly as given. None of these setters validates or
        /// normalizes its input, so any string, null included, and any number, negatives included,
        /// is kept whenever it differs from the stored value.
        /// </summary>
        public string Currency
        {
            get => _currency;
            set
            {
                if (_currency != value)
                {
                    _currency = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _currency;

        public string Exchange
        {
            get => _exchange;
            set
            {
                // Exchange is compared as plain text like Currency, so "" and null are separate
                // states and switching between them raises a notification.
                if (_exchange != value)
                {
                    _exchange = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _exchange;

        public string SecType
        {
            get => _secType;
            set
            {
                if (_secType != value)
                {
                    _secType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _secType;

        /// <summary>
        /// Exact int comparison. The default 0 cannot be told apart from an explicit 0, so writing
        /// 0 to a fresh instance raises nothing.
        /// </summary>
        public int ClientId
        {
            get => _clientId;
            set
            {
                if (_clientId != value)
                {
                    _clientId = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _clientId;

        public string OrderType
        {
            get => _orderType;
            set
            {
                // Order type is free text here, so any string is accepted and no check ties it to
                // the price fields.
                if (_orderType != value)
                {
                    _orderType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _orderType;

        public double AuxPrice
        {
            get => _auxPrice;
            set
            {
                // Unlike Price, this compares against double.Epsilon, the smallest positive
                // double, so almost any real difference is stored. With a stored 1.0 and an
                // incoming 1.0000000001, the difference of about 1e-10 exceeds double.Epsilon and
                // a notification is raised. NaN is still never stored, because a comparison
                // involving NaN is false.
                if (Math.Abs(_auxPrice - value) > double.Epsilon)
                {
                    _auxPrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _auxPrice;

        public string Tif
        {
            get => _tif;
            set
            {
                // Tif is kept as raw text, with no mapping to an enum, and is compared character
                // by character.
                if (_tif != value)
                {
                    _tif = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _tif;

        /// <summary>
        /// Kept as a string with no parsing to DateTime. Its format is whatever the writer
        /// supplies, and two spellings of the same moment count as different values, so switching
        /// between them raises a notification.
        /// </summary>
        public string ActiveStartTime
        {
            get => _activeStartTime;
            set
            {
                if (_activeStartTime != value)
                {
                    _activeStartTime = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _activeStartTime;

        public string ActiveStopTime
        {
            get => _activeStopTime;
            set
            {
                if (_activeStopTime != value)
                {
                    _activeStopTime = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _activeStopTime;

        public string OcaGroup
        {
            get => _ocaGroup;
            set
            {
                // OcaGroup and OcaType are independent fields, and setting one neither reads nor
                // changes the other.
                if (_ocaGroup != value)
                {
                    _ocaGroup = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _ocaGroup;

        public int OcaType
        {
            get => _ocaType;
            set
            {
                if (_ocaType != value)
                {
                    // Any int is stored as given, with no range check against known type codes.
                    _ocaType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _ocaType;

        public string OrderRef
        {
            get => _orderRef;
            set
            {
                if (_orderRef != value)
                {
                    _orderRef = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _orderRef;

        /// <summary>
        /// A bool starts as false, so on a fresh instance only a write of true raises a
        /// notification.
        /// </summary>
        public bool Transmit
        {
            get => _transmit;
            set
            {
                if (_transmit != value)
                {
                    _transmit = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _transmit;

        public int ParentId
        {
            get => _parentId;
            set
            {
                // ParentId starts at 0, and nothing here checks that a nonzero value refers to an
                // existing order.
                if (_parentId != value)
                {
                    _parentId = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _parentId;

        public bool BlockOrder
        {
            get => _blockOrder;
            set
            {
                if (_blockOrder != value)
                {
                    _blockOrder = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _blockOrder;

        public bool SweepToFill
        {
            get => _sweepToFill;
            set
            {
                if (_sweepToFill != value)
                {
                    _sweepToFill = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _sweepToFill;

        public int DisplaySize
        {
            get => _displaySize;
            set
            {
                if (_displaySize != value)
                {
                    // Negative or zero sizes are stored like any other int, since the only test is
                    // inequality.
                    _displaySize = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _displaySize;

        public int TriggerMethod
        {
            get => _triggerMethod;
            set
            {
                if (_triggerMethod != value)
                {
                    _triggerMethod = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _triggerMethod;

        public bool OutsideRth
        {
            get => _outsideRth;
            set
            {
                if (_outsideRth != value)
                {
                    // Each of the bool flags in this block changes and notifies on its own, with
                    // no rule linking one flag to another.
                    _outsideRth = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _outsideRth;

        public bool Hidden
        {
            get => _hidden;
            set
            {
                if (_hidden != value)
                {
                    _hidden = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _hidden;

        public string GoodAfterTime
        {
            get => _goodAfterTime;
            set
            {
                // Like ActiveStartTime, this is stored as text with exact comparison, so
                // reformatting an equal time counts as a change.
                if (_goodAfterTime != value)
                {
                    _goodAfterTime = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _goodAfterTime;

        public string GoodTillDate
        {
            get => _goodTillDate;
            set
            {
                // GoodTillDate is independent of GoodAfterTime. No ordering between the two
                // strings is enforced, and they are not compared.
                if (_goodTillDate != value)
                {
                    _goodTillDate = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _goodTillDate;

        public bool OverridePercentageConstraints
        {
            get => _overridePercentageConstraints;
            set
            {
                if (_overridePercentageConstraints != value)
                {
                    _overridePercentageConstraints = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _overridePercentageConstraints;

        public string Rule80A
        {
            get => _rule80A;
            set
            {
                // Rule80A follows the same plain string pattern: null, empty and any other text
                // are distinct states.
                if (_rule80A != value)
                {
                    _rule80A = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _rule80A;

        public bool AllOrNone
        {
            get => _allOrNone;
            set
            {
                if (_allOrNone != value)
                {
                    _allOrNone = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _allOrNone;

        public int MinQty
        {
            get => _minQty;
            set
            {
                // MinQty is not checked against Quantity or DisplaySize, so any int is accepted.
                if (_minQty != value)
                {
                    _minQty = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _minQty;

        public double PercentOffset
        {
            get => _percentOffset;
            set
            {
                // The stored value is subtracted first. If both the stored and the incoming value
                // are +Infinity, the difference is NaN and nothing happens. Going from 0 to
                // Infinity, or back, gives an infinite difference and is stored.
                if (Math.Abs(_percentOffset - value) > double.Epsilon)
                {
                    _percentOffset = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _percentOffset;

        public double TrailStopPrice
        {
            get => _trailStopPrice;
            set
            {
                // TrailStopPrice uses double.Epsilon rather than MyEpsilon, so changes far smaller
                // than those Price ignores are stored here.
                if (Math.Abs(_trailStopPrice - value) > double.Epsilon)
                {
                    _trailStopPrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _trailStopPrice;

        public double TrailingPercent
        {
            get => _trailingPercent;
            set
            {
                // A percentage is stored as a raw double with no range check, so values above 100
                // or below 0 are kept.
                if (Math.Abs(_trailingPercent - value) > double.Epsilon)
                {
                    _trailingPercent = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _trailingPercent;

        public string FaGroup
        {
            get => _faGroup;
            set
            {
                // The Fa* strings are stored independently, and none of their setters inspects the
                // others.
                if (_faGroup != value)
                {
                    _faGroup = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _faGroup;

        public string FaProfile
        {
            get => _faProfile;
            set
            {
                if (_faProfile != value)
                {
                    _faProfile = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _faProfile;

        public string FaMethod
        {
            get => _faMethod;
            set
            {
                if (_faMethod != value)
                {
                    _faMethod = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _faMethod;

        public string FaPercentage
        {
            get => _faPercentage;
            set
            {
                // Typed as a string, so the value is compared as text. "5" and "5.0" are different
                // values, and switching between them raises a notification.
                if (_faPercentage != value)
                {
                    _faPercentage = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _faPercentage;

        public string OpenClose
        {
            get => _openClose;
            set
            {
                if (_openClose != value)
                {
                    _openClose = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _openClose;

        public int Origin
        {
            get => _origin;
            set
            {
                // Origin is a plain int with the usual equality test and a default of 0.
                if (_origin != value)
                {
                    _origin = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _origin;

        public int ShortSaleSlot
        {
            get => _shortSaleSlot;
            set
            {
                if (_shortSaleSlot != value)
                {
                    _shortSaleSlot = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _shortSaleSlot;

        public string DesignatedLocation
        {
            get => _designatedLocation;
            set
            {
                if (_designatedLocation != value)
                {
                    // DesignatedLocation is kept as text with exact comparison, like the other
                    // string parameters in this block.
                    _designatedLocation = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _designatedLocation;

        public int ExemptCode
        {
            get => _exemptCode;
            set
            {
                if (_exemptCode != value)
                {
                    _exemptCode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _exemptCode;

        public double DiscretionaryAmt
        {
            get => _discretionaryAmt;
            set
            {
                // Negative zero is treated as equal to zero. Math.Abs(0.0 - (-0.0)) is 0, which is
                // not greater than double.Epsilon, so writing -0.0 over 0.0 keeps 0.0 and raises
                // nothing.
                if (Math.Abs(_discretionaryAmt - value) > double.Epsilon)
                {
                    _discretionaryAmt = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _discretionaryAmt;

        public bool ETradeOnly
        {
            get => _eTradeOnly;
            set
            {
                if (_eTradeOnly != value)
                {
                    _eTradeOnly = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _eTradeOnly;

        public bool FirmQuoteOnly
        {
            get => _firmQuoteOnly;
            set
            {
                if (_firmQuoteOnly != value)
                {
                    _firmQuoteOnly = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _firmQuoteOnly;

        public double NbboPriceCap
        {
            get => _nbboPriceCap;
            set
            {
                // NbboPriceCap starts at 0.0, so writing 0.0 to a fresh instance raises nothing,
                // while any nonzero value, however small, is stored.
                if (Math.Abs(_nbboPriceCap - value) > double.Epsilon)
                {
                    _nbboPriceCap = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _nbboPriceCap;

        public bool OptOutSmartRouting
        {
            get => _optOutSmartRouting;
            set
            {
                if (_optOutSmartRouting != value)
                {
                    _optOutSmartRouting = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _optOutSmartRouting;

        public int AuctionStrategy
        {
            get => _auctionStrategy;
            set
            {
                if (_auctionStrategy != value)
                {
                    _auctionStrategy = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _auctionStrategy;

        public double StartingPrice
        {
            get => _startingPrice;
            set
            {
                // StartingPrice and StockRefPrice are separate fields, and neither setter reads
                // the other.
                if (Math.Abs(_startingPrice - value) > double.Epsilon)
                {
                    _startingPrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _startingPrice;

        public double StockRefPrice
        {
            get => _stockRefPrice;
            set
            {
                if (Math.Abs(_stockRefPrice - value) > double.Epsilon)
                {
                    _stockRefPrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _stockRefPrice;

        public double Delta
        {
            get => _delta;
            set
            {
                if (Math.Abs(_delta - value) > double.Epsilon)
                {
                    _delta = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _delta;

        public double StockRangeLower
        {
            get => _stockRangeLower;
            set
            {
                // StockRangeLower and StockRangeUpper are stored independently. Nothing ensures
                // that the lower bound stays below the upper one.
                if (Math.Abs(_stockRangeLower - value) > double.Epsilon)
                {
                    _stockRangeLower = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _stockRangeLower;

        public double StockRangeUpper
        {
            get => _stockRangeUpper;
            set
            {
                if (Math.Abs(_stockRangeUpper - value) > double.Epsilon)
                {
                    _stockRangeUpper = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _stockRangeUpper;

        public double Volatility
        {
            get => _volatility;
            set
            {
                // Volatility is stored without a range check. Any finite or infinite difference
                // from the stored value is kept, and NaN is not.
                if (Math.Abs(_volatility - value) > double.Epsilon)
                {
                    _volatility = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _volatility;

        public int VolatilityType
        {
            get => _volatilityType;
            set
            {
                if (_volatilityType != value)
                {
                    _volatilityType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _volatilityType;

        public int ContinuousUpdate
        {
            get => _continuousUpdate;
            set
            {
                // ContinuousUpdate is an int, not a bool, so any integer, not only 0 or 1, is
                // stored as given.
                if (_continuousUpdate != value)
                {
                    _continuousUpdate = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _continuousUpdate;

        public int ReferencePriceType
        {
            get => _referencePriceType;
            set
            {
                if (_referencePriceType != value)
                {
                    _referencePriceType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _referencePriceType;

        public string DeltaNeutralOrderType
        {
            get => _deltaNeutralOrderType;
            set
            {
                if (_deltaNeutralOrderType != value)
                {
                    _deltaNeutralOrderType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _deltaNeutralOrderType;

        public double DeltaNeutralAuxPrice
        {
            get => _deltaNeutralAuxPrice;
            set
            {
                // The DeltaNeutral* properties mirror the top-level order fields but keep their
                // own storage. Setting AuxPrice does not change DeltaNeutralAuxPrice, and the
                // reverse is also true.
                if (Math.Abs(_deltaNeutralAuxPrice - value) > double.Epsilon)
                {
                    _deltaNeutralAuxPrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _deltaNeutralAuxPrice;

        public int DeltaNeutralConId
        {
            get => _deltaNeutralConId;
            set
            {
                // The int id starts at 0, and writing 0 to a fresh instance raises nothing.
                if (_deltaNeutralConId != value)
                {
                    _deltaNeutralConId = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _deltaNeutralConId;

        public string DeltaNeutralSettlingFirm
        {
            get => _deltaNeutralSettlingFirm;
            set
            {
                if (_deltaNeutralSettlingFirm != value)
                {
                    _deltaNeutralSettlingFirm = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _deltaNeutralSettlingFirm;

        public string DeltaNeutralClearingAccount
        {
            get => _deltaNeutralClearingAccount;
            set
            {
                if (_deltaNeutralClearingAccount != value)
                {
                    _deltaNeutralClearingAccount = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _deltaNeutralClearingAccount;

        public string DeltaNeutralClearingIntent
        {
            get => _deltaNeutralClearingIntent;
            set
            {
                if (_deltaNeutralClearingIntent != value)
                {
                    _deltaNeutralClearingIntent = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _deltaNeutralClearingIntent;

        public string DeltaNeutralOpenClose
        {
            get => _deltaNeutralOpenClose;
            set
            {
                if (_deltaNeutralOpenClose != value)
                {
                    _deltaNeutralOpenClose = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _deltaNeutralOpenClose;

        public bool DeltaNeutralShortSale
        {
            get => _deltaNeutralShortSale;
            set
            {
                // DeltaNeutralShortSale and DeltaNeutralShortSaleSlot are set independently, so a
                // slot can be stored while the flag is false.
                if (_deltaNeutralShortSale != value)
                {
                    _deltaNeutralShortSale = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _deltaNeutralShortSale;

        public int DeltaNeutralShortSaleSlot
        {
            get => _deltaNeutralShortSaleSlot;
            set
            {
                if (_deltaNeutralShortSaleSlot != value)
                {
                    _deltaNeutralShortSaleSlot = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _deltaNeutralShortSaleSlot;

        public string DeltaNeutralDesignatedLocation
        {
            get => _deltaNeutralDesignatedLocation;
            set
            {
                if (_deltaNeutralDesignatedLocation != value)
                {
                    _deltaNeutralDesignatedLocation = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _deltaNeutralDesignatedLocation;

        public double BasisPoints
        {
            get => _basisPoints;
            set
            {
                // BasisPoints uses the double.Epsilon test, while BasisPointsType below is
                // compared as an exact int.
                if (Math.Abs(_basisPoints - value) > double.Epsilon)
                {
                    _basisPoints = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _basisPoints;

        public int BasisPointsType
        {
            get => _basisPointsType;
            set
            {
                if (_basisPointsType != value)
                {
                    _basisPointsType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _basisPointsType;

        public int ScaleInitLevelSize
        {
            get => _scaleInitLevelSize;
            set
            {
                // The Scale* int properties accept any int, including negatives, and are checked
                // only for inequality with the stored value.
                if (_scaleInitLevelSize != value)
                {
                    _scaleInitLevelSize = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _scaleInitLevelSize;

        public int ScaleSubsLevelSize
        {
            get => _scaleSubsLevelSize;
            set
            {
                if (_scaleSubsLevelSize != value)
                {
                    _scaleSubsLevelSize = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _scaleSubsLevelSize;

        public double ScalePriceIncrement
        {
            get => _scalePriceIncrement;
            set
            {
                if (Math.Abs(_scalePriceIncrement - value) > double.Epsilon)
                {
                    _scalePriceIncrement = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _scalePriceIncrement;

        public double ScalePriceAdjustValue
        {
            get => _scalePriceAdjustValue;
            set
            {
                // Like the other Scale* doubles, this uses double.Epsilon, so even rounding-level
                // differences in a computed adjustment raise a notification.
                if (Math.Abs(_scalePriceAdjustValue - value) > double.Epsilon)
                {
                    _scalePriceAdjustValue = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _scalePriceAdjustValue;

        public int ScalePriceAdjustInterval
        {
            get => _scalePriceAdjustInterval;
            set
            {
                if (_scalePriceAdjustInterval != value)
                {
                    _scalePriceAdjustInterval = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _scalePriceAdjustInterval;

        public double ScaleProfitOffset
        {
            get => _scaleProfitOffset;
            set
            {
                if (Math.Abs(_scaleProfitOffset - value) > double.Epsilon)
                {
                    _scaleProfitOffset = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _scaleProfitOffset;

        public bool ScaleAutoReset
        {
            get => _scaleAutoReset;
            set
            {
                if (_scaleAutoReset != value)
                {
                    _scaleAutoReset = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _scaleAutoReset;

        public int ScaleInitPosition
        {
            get => _scaleInitPosition;
            set
            {
                if (_scaleInitPosition != value)
                {
                    _scaleInitPosition = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _scaleInitPosition;

        public int ScaleInitFillQty
        {
            get => _scaleInitFillQty;
            set
            {
                if (_scaleInitFillQty != value)
                {
                    _scaleInitFillQty = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _scaleInitFillQty;

        public bool ScaleRandomPercent
        {
            get => _scaleRandomPercent;
            set
            {
                if (_scaleRandomPercent != value)
                {
                    _scaleRandomPercent = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _scaleRandomPercent;

        public string ScaleTable
        {
            get => _scaleTable;
            set
            {
                // ScaleTable is held as one string and is not split or parsed here.
                if (_scaleTable != value)
                {
                    _scaleTable = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _scaleTable;

        public string HedgeType
        {
            get => _hedgeType;
            set
            {
                if (_hedgeType != value)
                {
                    _hedgeType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _hedgeType;

        public string HedgeParam
        {
            get => _hedgeParam;
            set
            {
                if (_hedgeParam != value)
                {
                    _hedgeParam = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _hedgeParam;

        public string ClearingAccount
        {
            get => _clearingAccount;
            set
            {
                if (_clearingAccount != value)
                {
                    _clearingAccount = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _clearingAccount;

        public string ClearingIntent
        {
            get => _clearingIntent;
            set
            {
                if (_clearingIntent != value)
                {
                    _clearingIntent = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _clearingIntent;

        public bool WhatIf
        {
            get => _whatIf;
            set
            {
                // WhatIf is a plain flag. Setting it does not change any other property of this
                // object.
                if (_whatIf != value)
                {
                    _whatIf = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _whatIf;

        public string AlgoId
        {
            get => _algoId;
            set
            {
                if (_algoId != value)
                {
                    _algoId = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _algoId;

        public bool NotHeld
        {
            get => _notHeld;
            set
            {
                if (_notHeld != value)
                {
                    _notHeld = value;
                    RaisePropertyChanged();
                }
            }
        }
        private bool _notHeld;

        public string SettlingFirm
        {
            get => _settlingFirm;
            set
            {
                // SettlingFirm, the last parameter, follows the same string pattern as the rest,
                // with null and empty string treated as different values.
                if (_settlingFirm != value)
                {
                    _settlingFirm = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _settlingFirm;
        #endregion
        
    }
}
