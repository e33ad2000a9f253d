/*
 * Holds one stop order as a bindable object. Every property with a setter body compares the
 * incoming value with the stored one, writes the field only when they differ, and then calls
 * RaisePropertyChanged from ViewModelBase with that property's name. Strings, enums, ints, bools
 * and DateTime use exact equality. Doubles use a tolerance: CfgBelbeNor.MyEpsilon for the shared
 * order amounts and TpActivationPrice, and double.Epsilon for the remaining IB-specific values.
 * AnotherServer, DateTimeKill, KillCount, IsPercentOtstupMaxMin and IsPercentSpread are plain
 * auto-properties and raise no notice. No setter checks ranges or links one field to another, so
 * coded values such as OcaType or ShortSaleSlot are stored as given.
 */
using System;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;

namespace Adapter.IbTws.Model
{
    /// <summary>
    ///     Стоп-заявка
    /// </summary>
    public class StopOrderModelIbTws : ViewModelBase, IStop
    {
        #region -- Service properties --

        /// <summary>
        /// Флаг, информирующий робота о том, что предыдущая попытка поставить/снять заявку не удалась. (Например, робот не может убить заявку на другом сервере.)
        /// </summary>
        public bool AnotherServer { get; set; }

        /// <summary>
        /// Время, которое может стоять заявка на сервере (0 - нет ограничения).
        /// </summary>
        public DateTime DateTimeKill { get; set; }

        /// <summary>
        /// Количество попыток на перевыставление активной заявки, после чего заявка считается неактивной
        /// </summary>
        public int KillCount { get; set; }

        #endregion

        /// <inheritdoc cref="IStop.Number"/>
        private string _number;
        /// <summary>
        /// Strings compare with ==, which checks content for string. Writing an equal string from
        /// another source, for example a fresh "12345" over a stored "12345", changes nothing and
        /// raises no notice.
        /// </summary>
        public string Number
        {
            get { return _number; }
            set
            {
                // A new instance starts with null here, so setting null again returns at once.
                // Setting "" counts as a change because "" and null differ.
                if (_number == value)
                    return;
                _number = value;
                // The field is written before the notice, so any handler that reads Number back
                // sees the new value rather than the old one.
                RaisePropertyChanged(nameof (Number));
            }
        }

        /// <inheritdoc cref="IStop.Time"/>
        private DateTime _time;
        /// <summary>
        /// DateTime == compares ticks only and ignores Kind. A value with the same ticks but
        /// another Kind, such as Utc over Local, is treated as unchanged, and the stored Kind
        /// stays.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set
            {
                // A fresh instance holds default(DateTime), which is DateTime.MinValue, so
                // assigning MinValue first raises nothing.
                if (_time == value)
                    return;
                // Only a tick difference gets this far, so a notice for Time means the tick count
                // changed, not just the Kind.
                _time = value;
                RaisePropertyChanged(nameof (Time));
            }
        }
            
        /// <inheritdoc cref="IStop.TypeStop"/>
        private EnumStopOrders _typeStop;
        /// <summary>
        /// Enum values compare by their underlying number, so any cast integer, even one with no
        /// named member, is stored and notified if it differs.
        /// </summary>
        public EnumStopOrders TypeStop
        {
            get { return _typeStop; }
            set
            {
                // Two enum names that share one number count as equal here, so switching between
                // such aliases raises nothing.
                if (_typeStop == value)
                    return;
                _typeStop = value;
                RaisePropertyChanged(nameof (TypeStop));
            }
        }

        /// <inheritdoc cref="IStop.Symbol"/>
        private string _symbol;
        /// <summary>
        /// Symbol uses the same string rule as Number: content equality, with null and "" treated
        /// as different values.
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol == value)
                    return;
                _symbol = value;
                RaisePropertyChanged(nameof (Symbol));
            }
        }

        /// <inheritdoc cref="IStop.ClassCode"/>
        private string _classCode;
        /// <summary>
        /// ClassCode follows the string rule, and case matters: changing "abc" to "ABC" counts as a
        /// change and raises a notice.
        /// </summary>
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode == value)
                    return;
                _classCode = value;
                RaisePropertyChanged(nameof (ClassCode));
            }
        }

        /// <inheritdoc cref="IStop.Operation"/>
        private EnumOperation _operation;
        /// <summary>
        /// Operation is an enum compared with ==. Sending the side it already holds raises nothing,
        /// so bound views refresh only on a real change.
        /// </summary>
        public EnumOperation Operation
        {
            get { return _operation; }
            set
            {
                if (_operation == value)
                    return;
                _operation = value;
                RaisePropertyChanged(nameof (Operation));
            }
        }

        /// <inheritdoc cref="IStop.Account"/>
        private string _account;
        /// <summary>
        /// Account compares by content and trailing spaces count: "A1" and "A1 " are different, so
        /// the second write is stored.
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                if (_account == value)
                    return;
                _account = value;
                RaisePropertyChanged(nameof (Account));
            }
        }

        /// <inheritdoc cref="IStop.ClientCode"/>
        private string _clientCode;
        /// <summary>
        /// ClientCode uses the same exact string comparison, with no trimming or case folding
        /// before the value is stored.
        /// </summary>
        public string ClientCode
        {
            get { return _clientCode; }
            set
            {
                if (_clientCode == value)
                    return;
                _clientCode = value;
                RaisePropertyChanged(nameof (ClientCode));
            }
        }

        /// <inheritdoc cref="IStop.StopPrice"/>
        private double _stopPrice;
        /// <summary>
        /// Prices and sizes compare within CfgBelbeNor.MyEpsilon rather than exactly. A difference
        /// smaller than that tolerance is dropped: the field keeps its old value and no notice is
        /// raised. For example, with a tolerance of 0.0000001, writing 100.00000005 over 100 leaves
        /// 100 stored. A new value must therefore differ by more than the tolerance to be kept.
        /// </summary>
        public double StopPrice
        {
            get { return _stopPrice; }
            set
            {
                // If value is NaN, the difference is NaN and this test is false, so NaN is always
                // stored and notified, even over an existing NaN. The same happens for an infinity
                // written over the same infinity, since inf minus inf is NaN.
                if (Math.Abs(_stopPrice - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                // Writes are compared with the stored value, not with the last one sent. With a
                // tolerance of 1e-7 over 50, writing 50.00000005 is skipped, but a later
                // 50.00000015 is stored.
                _stopPrice = value;
                // The notice comes only after the field holds the new stop price, so handlers
                // reading StopPrice get the updated number.
                RaisePropertyChanged(nameof (StopPrice));
            }
        }

        /// <inheritdoc cref="IStop.Price"/>
        private double _price;
        /// <summary>
        /// Same tolerance rule as StopPrice. A step in price no larger than CfgBelbeNor.MyEpsilon
        /// is ignored and the old value stays.
        /// </summary>
        public double Price
        {
            get { return _price; }
            set
            {
                // The test uses the absolute difference, so a drop within the tolerance is ignored
                // just like a rise. With a tolerance of 1e-7, writing 49.99999995 over 50 keeps
                // 50.
                if (Math.Abs(_price - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                // Skipped writes leave the field as it was, so Price can differ from the last
                // value sent by up to the tolerance.
                _price = value;
                RaisePropertyChanged(nameof (Price));
            }
        }

        /// <inheritdoc cref="IStop.Quantity"/>
        private double _quantity;
        /// <summary>
        /// Same tolerance rule. A change in quantity no larger than CfgBelbeNor.MyEpsilon is not
        /// stored and raises no notice.
        /// </summary>
        public double Quantity
        {
            get { return _quantity; }
            set
            {
                // Quantity is a double, so fractional amounts are kept. Zero and negative values
                // pass this test like any other number.
                if (Math.Abs(_quantity - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                // A fresh instance holds 0, so a first quantity within the tolerance of zero is
                // dropped and Quantity stays 0 with no notice.
                _quantity = value;
                RaisePropertyChanged(nameof (Quantity));
            }
        }

        /// <inheritdoc cref="IStop.Balance"/>
        private double _balance;
        /// <summary>
        /// Balance uses CfgBelbeNor.MyEpsilon like the other order amounts. A new value is kept
        /// only when it differs from the stored one by more than that tolerance, so a change of
        /// exactly the tolerance is also dropped.
        /// </summary>
        public double Balance
        {
            get { return _balance; }
            set
            {
                // Because the test is <=, a difference equal to the tolerance returns early. With
                // 1e-7, writing 10.0000001 over 10 leaves 10 stored, floating rounding aside.
                if (Math.Abs(_balance - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                _balance = value;
                // The notice carries nameof(Balance), so renaming the property keeps the name
                // passed to RaisePropertyChanged in step.
                RaisePropertyChanged(nameof (Balance));
            }
        }

        /// <inheritdoc cref="IStop.FilledQuantity"/>
        private double _filledQuantity;
        /// <summary>
        /// Same tolerance rule. The filled amount keeps its old value when the change is within
        /// CfgBelbeNor.MyEpsilon.
        /// </summary>
        public double FilledQuantity
        {
            get { return _filledQuantity; }
            set
            {
                // Lowering FilledQuantity is accepted the same way as raising it, and nothing here
                // ties it to Quantity or Balance.
                if (Math.Abs(_filledQuantity - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                _filledQuantity = value;
                // After this notice FilledQuantity reads the new amount, while Quantity and
                // Balance keep whatever they held.
                RaisePropertyChanged(nameof (FilledQuantity));
            }
        }

        /// <inheritdoc cref="IStop.Comment"/>
        private string _comment;
        /// <summary>
        /// Comment compares by string content, so a long text equal to the stored one is not
        /// rewritten and raises no notice.
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set
            {
                // Null over null also returns here, since == on two null strings is true.
                if (_comment == value)
                    return;
                _comment = value;
                RaisePropertyChanged(nameof (Comment));
            }
        }

        /// <inheritdoc cref="IStop.NumberOrder"/>
        private string _numberOrder;
        /// <summary>
        /// NumberOrder is separate from Number. Each has its own field and notice, and setting one
        /// leaves the other as it was.
        /// </summary>
        public string NumberOrder
        {
            get { return _numberOrder; }
            set
            {
                if (_numberOrder == value)
                    return;
                _numberOrder = value;
                RaisePropertyChanged(nameof (NumberOrder));
            }
        }

        /// <inheritdoc cref="IStop.Status"/>
        private EnumOrderStatus _status;
        /// <summary>
        /// Status holds an EnumOrderStatus compared exactly. A fresh instance holds the enum's zero
        /// value until it is first set.
        /// </summary>
        public EnumOrderStatus Status
        {
            get { return _status; }
            set
            {
                // A repeated status with the same value stops here, so views bound to Status are
                // not refreshed for it.
                if (_status == value)
                    return;
                _status = value;
                RaisePropertyChanged(nameof (Status));
            }
        }

        /// <inheritdoc cref="IStop.Result"/>
        private EnumOrderStatus _result;
        /// <summary>
        /// Result uses the same enum type as Status but has its own field, so the two can differ
        /// and notify independently.
        /// </summary>
        public EnumOrderStatus Result
        {
            get { return _result; }
            set
            {
                if (_result == value)
                    return;
                _result = value;
                RaisePropertyChanged(nameof (Result));
            }
        }

        /// <inheritdoc cref="IStop.Id"/>
        private string _id;
        /// <summary>
        /// Id is a string compared by content. It is separate from the int ClientId and ParentId,
        /// and nothing converts between them.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                RaisePropertyChanged(nameof (Id));
            }
        }

        /// <inheritdoc cref="IStop.Spread"/>
        private double _spread;
        /// <summary>
        /// Same tolerance rule as the prices. The stored spread does not change when the difference
        /// is within CfgBelbeNor.MyEpsilon.
        /// </summary>
        public double Spread
        {
            get { return _spread; }
            set
            {
                // Spread goes through the same absolute-difference test. Whether IsPercentSpread
                // marks it as a percent or not, the tolerance used does not change.
                if (Math.Abs(_spread - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                _spread = value;
                RaisePropertyChanged(nameof (Spread));
            }
        }

        /// <inheritdoc cref="IStop.OtstupMaxMin"/>
        private double _otstupMaxMin;
        /// <summary>
        /// Same tolerance rule as the prices. The stored value does not change when the difference
        /// is within CfgBelbeNor.MyEpsilon.
        /// </summary>
        public double OtstupMaxMin
        {
            get { return _otstupMaxMin; }
            set
            {
                // OtstupMaxMin uses the same absolute tolerance whatever IsPercentOtstupMaxMin
                // says, so percent and non-percent values are treated alike.
                if (Math.Abs(_otstupMaxMin - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                _otstupMaxMin = value;
                RaisePropertyChanged(nameof (OtstupMaxMin));
            }
        }

        /// <inheritdoc cref="IStop.IsPercentOtstupMaxMin"/>
        public bool IsPercentOtstupMaxMin { get; set; }

        /// <inheritdoc cref="IStop.IsPercentSpread"/>
        public bool IsPercentSpread { get; set; }

        /// <inheritdoc cref="IStop.ClientId"/>
        private int _clientId;
        /// <summary>
        /// ClientId is an int compared exactly. A fresh instance holds 0, so assigning 0 first
        /// raises nothing.
        /// </summary>
        public int ClientId
        {
            get { return _clientId; }
            set
            {
                // Ints have no tolerance, so writing 8 over 7 is always a change and always
                // notified.
                if (_clientId == value)
                    return;
                _clientId = value;
                RaisePropertyChanged(nameof (ClientId));
            }
        }

        #region -- Специфические поля IB-TWS --
        /// <summary>
        /// Тип лимитки: LMT - лимитка, MOC - по окончании торгов...
        /// </summary>
        private string _orderType;
        /// <summary>
        /// OrderType is stored as free text and compared exactly, so "lmt" and "LMT" are different
        /// values here.
        /// </summary>
        public string OrderType
        {
            get { return _orderType; }
            set
            {
                // Leading or trailing spaces make the strings differ, so "LMT " written over "LMT"
                // is stored.
                if (_orderType == value)
                    return;
                _orderType = value;
                RaisePropertyChanged(nameof(OrderType));
            }
        }

        /// <summary>
        /// вторая цена заявки
        /// </summary>
        private double _auxPrice;
        /// <summary>
        /// This group of IB-specific double fields compares against double.Epsilon, the smallest
        /// positive double, rather than CfgBelbeNor.MyEpsilon. In practice this means almost any
        /// difference counts as a change. A shift such as 100 to 100.00000005, which the price
        /// fields above would ignore, is stored here and raises a notice.
        /// </summary>
        public double AuxPrice
        {
            get { return _auxPrice; }
            set
            {
                // With double.Epsilon the early return fires only for equal values or a gap of one
                // smallest subnormal. Writing 4.9E-324 over 0 is dropped, while 1E-300 over 0 is
                // stored.
                if (Math.Abs(_auxPrice - value) <= double.Epsilon)
                    return;
                _auxPrice = value;
                // The notice follows the write, so a handler reading AuxPrice sees the new value.
                RaisePropertyChanged(nameof(AuxPrice));
            }
        }

        /// <summary>
        /// валюта
        /// </summary>
        private string _currency;
        /// <summary>
        /// Currency is compared as exact text with no case folding, so "usd" over "USD" counts as a
        /// change.
        /// </summary>
        public string Currency
        {
            get { return _currency; }
            set
            {
                if (_currency == value)
                    return;
                _currency = value;
                RaisePropertyChanged(nameof(Currency));
            }
        }

        /// <summary>
        /// биржа
        /// </summary>
        private string _exchange;
        /// <summary>
        /// Exchange follows the exact string rule. Null, "" and a single space are three distinct
        /// values for this check.
        /// </summary>
        public string Exchange
        {
            get { return _exchange; }
            set
            {
                if (_exchange == value)
                    return;
                _exchange = value;
                RaisePropertyChanged(nameof(Exchange));
            }
        }

        /// <summary>
        /// тип бумаги
        /// </summary>
        private string _secType;
        /// <summary>
        /// SecType accepts any string, including an empty one, and stores it if it differs from the
        /// current text.
        /// </summary>
        public string SecType
        {
            get { return _secType; }
            set
            {
                if (_secType == value)
                    return;
                _secType = value;
                RaisePropertyChanged(nameof(SecType));
            }
        }


        /// <summary>
        /// Время действия заявки
        /// </summary>
        private string _tif;
        /// <summary>
        /// Tif is stored as given. No check ties it to ActiveStartTime, ActiveStopTime,
        /// GoodAfterTime or GoodTillDate.
        /// </summary>
        public string Tif
        {
            get { return _tif; }
            set
            {
                if (_tif == value)
                    return;
                _tif = value;
                RaisePropertyChanged(nameof(Tif));
            }
        }

        /// <summary>
        /// Время начала действия заявки
        /// </summary>
        private string _activeStartTime;
        /// <summary>
        /// ActiveStartTime is a string, not a DateTime, so values compare as text. Two strings for
        /// the same moment in different formats count as a change.
        /// </summary>
        public string ActiveStartTime
        {
            get { return _activeStartTime; }
            set
            {
                if (_activeStartTime == value)
                    return;
                _activeStartTime = value;
                RaisePropertyChanged(nameof(ActiveStartTime));
            }
        }

        /// <summary>
        /// Окончание действия заявки
        /// </summary>
        private string _activeStopTime;
        /// <summary>
        /// ActiveStopTime uses the same text comparison and is not checked against ActiveStartTime,
        /// so a stop earlier than the start is stored as given.
        /// </summary>
        public string ActiveStopTime
        {
            get { return _activeStopTime; }
            set
            {
                if (_activeStopTime == value)
                    return;
                _activeStopTime = value;
                RaisePropertyChanged(nameof(ActiveStopTime));
            }
        }

        /// <summary>
        /// Код группы. при отмене всей группы
        /// </summary>
        private string _ocaGroup;
        /// <summary>
        /// OcaGroup compares by content. Orders sharing a group would carry equal strings, but this
        /// class never looks at other orders.
        /// </summary>
        public string OcaGroup
        {
            get { return _ocaGroup; }
            set
            {
                if (_ocaGroup == value)
                    return;
                _ocaGroup = value;
                RaisePropertyChanged(nameof(OcaGroup));
            }
        }

        /// <summary>
        /// OCA тип (1, 2 или 3).
        /// 1 - с блокировкой пока не исполнится - блокировка - просто отмена первой заявки из группы/
        /// 2 - без блокировки, оставляет др. заявки из группы в неизменном виде
        /// 3 - OCA с частичной блокировкой
        /// </summary>
        private int _ocaType;
        /// <summary>
        /// OcaType accepts any int. Keeping it to the listed values is left to whoever sets it, and
        /// 0, the default, stays until then.
        /// </summary>
        public int OcaType
        {
            get { return _ocaType; }
            set
            {
                // Exact int comparison: writing 3 over 3 stops here and raises nothing.
                if (_ocaType == value)
                    return;
                _ocaType = value;
                RaisePropertyChanged(nameof(OcaType));
            }
        }

        /// <summary>
        /// ссылка на заявку - собственный комментарий или код. С ним можно потом найти свою заявку среди всех заявок для других целей
        /// </summary>
        private string _orderRef;
        /// <summary>
        /// OrderRef is free text compared exactly, so setting the same reference again raises
        /// nothing.
        /// </summary>
        public string OrderRef
        {
            get { return _orderRef; }
            set
            {
                if (_orderRef == value)
                    return;
                _orderRef = value;
                RaisePropertyChanged(nameof(OrderRef));
            }
        }

        /// <summary>
        /// if false, заявка создается в ТВС, а не рисываетсяна сервер. в это случае она платная до того момента пока не будет передана вручную
        /// </summary>
        private bool _transmit;
        /// <summary>
        /// Transmit starts false on a new instance, so setting false first raises nothing. Only a
        /// switch to true is notified.
        /// </summary>
        public bool Transmit
        {
            get { return _transmit; }
            set
            {
                if (_transmit == value)
                    return;
                _transmit = value;
                RaisePropertyChanged(nameof(Transmit));
            }
        }

        /// <summary>
        /// id основной заявки (тейкпрофита по отношению к стоплоссу) (выставляемой первой)
        /// </summary>
        private int _parentId;
        /// <summary>
        /// ParentId defaults to 0, so assigning 0 raises nothing. No check confirms that the id
        /// refers to an existing order.
        /// </summary>
        public int ParentId
        {
            get { return _parentId; }
            set
            {
                if (_parentId == value)
                    return;
                _parentId = value;
                RaisePropertyChanged(nameof(ParentId));
            }
        }

        /// <summary>
        /// Backing field for BlockOrder. Like the other bool fields, it starts false.
        /// </summary>
        private bool _blockOrder;
        /// <summary>
        /// BlockOrder notifies only when the flag flips; writing true over true returns at once.
        /// </summary>
        public bool BlockOrder
        {
            get { return _blockOrder; }
            set
            {
                if (_blockOrder == value)
                    return;
                _blockOrder = value;
                RaisePropertyChanged(nameof(BlockOrder));
            }
        }

        /// <summary>
        /// true - sweep to fill
        /// </summary>
        private bool _sweepToFill;
        /// <summary>
        /// SweepToFill is a plain flag with the exact bool comparison, so repeated writes of the
        /// same value raise nothing.
        /// </summary>
        public bool SweepToFill
        {
            get { return _sweepToFill; }
            set
            {
                if (_sweepToFill == value)
                    return;
                _sweepToFill = value;
                RaisePropertyChanged(nameof(SweepToFill));
            }
        }

        /// <summary>
        /// написаться только часть заявки в стакане, это размер
        /// </summary>
        private int _displaySize;
        /// <summary>
        /// DisplaySize is an int stored as given. Zero, a negative value or a size above Quantity
        /// is not rejected here.
        /// </summary>
        public int DisplaySize
        {
            get { return _displaySize; }
            set
            {
                if (_displaySize == value)
                    return;
                _displaySize = value;
                RaisePropertyChanged(nameof(DisplaySize));
            }
        }

        /// <summary>
        /// активизация стоп-заявки: 0 - default, 1 - double bid/ask, 2 - last, 3 - double last, 4 - bid/lask 7 - last or bid/ask
        /// </summary>
        private int _triggerMethod;
        /// <summary>
        /// TriggerMethod accepts any int. Values outside the listed codes, such as 5 or 6, are
        /// stored without complaint.
        /// </summary>
        public int TriggerMethod
        {
            get { return _triggerMethod; }
            set
            {
                if (_triggerMethod == value)
                    return;
                _triggerMethod = value;
                RaisePropertyChanged(nameof(TriggerMethod));
            }
        }

        /// <summary>
        /// Может ли заявка выполниться в трейдинге вне основных торгов
        /// </summary>
        private bool _outsideRth;
        /// <summary>
        /// OutsideRth starts false. Flipping it to true and back raises two notices, one per
        /// change.
        /// </summary>
        public bool OutsideRth
        {
            get { return _outsideRth; }
            set
            {
                if (_outsideRth == value)
                    return;
                _outsideRth = value;
                RaisePropertyChanged(nameof(OutsideRth));
            }
        }

        /// <summary>
        /// Должна ли заявка отразиться в стакане торгов
        /// </summary>
        private bool _hidden;
        /// <summary>
        /// Hidden flips with the same exact bool test, and nothing links it to DisplaySize.
        /// </summary>
        public bool Hidden
        {
            get { return _hidden; }
            set
            {
                if (_hidden == value)
                    return;
                _hidden = value;
                RaisePropertyChanged(nameof(Hidden));
            }
        }

        /// <summary>
        /// Время незабывания заявки
        /// </summary>
        private string _goodAfterTime;
        /// <summary>
        /// GoodAfterTime is text compared exactly. The setter does not parse it, so any format is
        /// kept as written.
        /// </summary>
        public string GoodAfterTime
        {
            get { return _goodAfterTime; }
            set
            {
                if (_goodAfterTime == value)
                    return;
                _goodAfterTime = value;
                RaisePropertyChanged(nameof(GoodAfterTime));
            }
        }

        /// <summary>
        /// Дата незабывания заявки
        /// </summary>
        private string _goodTillDate;
        /// <summary>
        /// GoodTillDate follows the same rule as GoodAfterTime and is not compared with it, so
        /// their order is not checked here.
        /// </summary>
        public string GoodTillDate
        {
            get { return _goodTillDate; }
            set
            {
                if (_goodTillDate == value)
                    return;
                _goodTillDate = value;
                RaisePropertyChanged(nameof(GoodTillDate));
            }
        }

        /// <summary>
        /// возможность выставления заявки меньше максимально близкого возможного для съема
        /// </summary>
        private bool _overridePercentageConstraints;
        /// <summary>
        /// OverridePercentageConstraints is a bool with the exact test and defaults to false.
        /// </summary>
        public bool OverridePercentageConstraints
        {
            get { return _overridePercentageConstraints; }
            set
            {
                if (_overridePercentageConstraints == value)
                    return;
                _overridePercentageConstraints = value;
                RaisePropertyChanged(nameof(OverridePercentageConstraints));
            }
        }

        /// <summary>
        /// Backing field for Rule80A, null until first set.
        /// </summary>
        private string _rule80A;
        /// <summary>
        /// Rule80A compares by string content, so setting "" over the initial null counts as a
        /// change and raises a notice.
        /// </summary>
        public string Rule80A
        {
            get { return _rule80A; }
            set
            {
                if (_rule80A == value)
                    return;
                _rule80A = value;
                RaisePropertyChanged(nameof(Rule80A));
            }
        }

        /// <summary>
        /// должна ли заявка автоматом уйти в плохие если не исполнится часть
        /// </summary>
        private bool _allOrNone;
        /// <summary>
        /// AllOrNone is not cross-checked with MinQty, so the two can be set independently.
        /// </summary>
        public bool AllOrNone
        {
            get { return _allOrNone; }
            set
            {
                if (_allOrNone == value)
                    return;
                _allOrNone = value;
                RaisePropertyChanged(nameof(AllOrNone));
            }
        }

        /// <summary>
        /// ограничение на количество лотов в заявке
        /// </summary>
        private int _minQty;
        /// <summary>
        /// MinQty is an int while Quantity is a double, and the setter does not compare them, so a
        /// MinQty above Quantity is stored.
        /// </summary>
        public int MinQty
        {
            get { return _minQty; }
            set
            {
                if (_minQty == value)
                    return;
                _minQty = value;
                RaisePropertyChanged(nameof(MinQty));
            }
        }

        /// <summary>
        /// процентное ограничение изменения цены заявки относительно более выгодной доступной, тоже само есть в рессурсе
        /// </summary>
        private double _percentOffset;
        /// <summary>
        /// PercentOffset uses the double.Epsilon test, so tiny float noise counts as a change.
        /// Writing 0.1 + 0.2 over 0.3 is stored, because the sum is 0.30000000000000004.
        /// </summary>
        public double PercentOffset
        {
            get { return _percentOffset; }
            set
            {
                if (Math.Abs(_percentOffset - value) <= double.Epsilon)
                    return;
                _percentOffset = value;
                RaisePropertyChanged(nameof(PercentOffset));
            }
        }

        /// <summary>
        /// Установка стоп-цены в trail- заявке
        /// </summary>
        private double _trailStopPrice;
        /// <summary>
        /// TrailStopPrice uses the near-exact double.Epsilon test instead of CfgBelbeNor.MyEpsilon,
        /// so it reacts to price moves that StopPrice would ignore.
        /// </summary>
        public double TrailStopPrice
        {
            get { return _trailStopPrice; }
            set
            {
                if (Math.Abs(_trailStopPrice - value) <= double.Epsilon)
                    return;
                _trailStopPrice = value;
                RaisePropertyChanged(nameof(TrailStopPrice));
            }
        }

        /// <summary>
        /// процент трейлинга
        /// </summary>
        private double _trailingPercent;
        /// <summary>
        /// TrailingPercent is stored as a raw double, and no check keeps it within 0 to 100.
        /// </summary>
        public double TrailingPercent
        {
            get { return _trailingPercent; }
            set
            {
                if (Math.Abs(_trailingPercent - value) <= double.Epsilon)
                    return;
                _trailingPercent = value;
                RaisePropertyChanged(nameof(TrailingPercent));
            }
        }

        /// <summary>
        /// FA-поля. выставление от имени других лиц
        /// </summary>
        private String _faGroup;
        /// <summary>
        /// The field is declared String and the property string. Both name System.String, so the
        /// check is the usual content comparison.
        /// </summary>
        public string FaGroup
        {
            get { return _faGroup; }
            set
            {
                if (_faGroup == value)
                    return;
                _faGroup = value;
                RaisePropertyChanged(nameof(FaGroup));
            }
        }

        /// <summary>
        /// FA-поля. выставление от имени других лиц
        /// </summary>
        private String _faProfile;
        /// <summary>
        /// FaProfile follows the same content rule; null and "" are distinct.
        /// </summary>
        public string FaProfile
        {
            get { return _faProfile; }
            set
            {
                if (_faProfile == value)
                    return;
                _faProfile = value;
                RaisePropertyChanged(nameof(FaProfile));
            }
        }

        /// <summary>
        /// FA-поля. выставление от имени других лиц
        /// </summary>
        private String _faMethod;
        /// <summary>
        /// FaMethod is stored as free text with exact comparison, so case and spaces count.
        /// </summary>
        public string FaMethod
        {
            get { return _faMethod; }
            set
            {
                if (_faMethod == value)
                    return;
                _faMethod = value;
                RaisePropertyChanged(nameof(FaMethod));
            }
        }

        /// <summary>
        /// FA-поля. выставление от имени других лиц
        /// </summary>
        private String _faPercentage;
        /// <summary>
        /// FaPercentage is held as a string, not a number, so "10" and "10.0" differ and a change
        /// between them is notified.
        /// </summary>
        public string FaPercentage
        {
            get { return _faPercentage; }
            set
            {
                if (_faPercentage == value)
                    return;
                _faPercentage = value;
                RaisePropertyChanged(nameof(FaPercentage));
            }
        }

        /// <summary>
        /// OPEN/CLOSE - открытие или закрытие позиции
        /// </summary>
        private string _openClose;
        /// <summary>
        /// OpenClose is free text, and the setter does not restrict it to the two words in the
        /// comment above.
        /// </summary>
        public string OpenClose
        {
            get { return _openClose; }
            set
            {
                if (_openClose == value)
                    return;
                _openClose = value;
                RaisePropertyChanged(nameof(OpenClose));
            }
        }

        /// <summary>
        /// кем является клиент или в с чертой ему брокер.
        /// 0 - customer, 1 - firm.
        /// </summary>
        private int _origin;
        /// <summary>
        /// Origin accepts any int. Since 0 is both the default and a listed value, an unset Origin
        /// reads the same as one set to 0.
        /// </summary>
        public int Origin
        {
            get { return _origin; }
            set
            {
                if (_origin == value)
                    return;
                _origin = value;
                RaisePropertyChanged(nameof(Origin));
            }
        }

        /// <summary>
        /// для шорт-заявок: 0 - ритейл-коннект, 1 - брокер отдал на продажу, 2 - продажа без передачи акций.
        /// </summary>
        private int _shortSaleSlot;
        /// <summary>
        /// ShortSaleSlot defaults to 0. DesignatedLocation is neither cleared nor required when
        /// this value changes.
        /// </summary>
        public int ShortSaleSlot
        {
            get { return _shortSaleSlot; }
            set
            {
                if (_shortSaleSlot == value)
                    return;
                _shortSaleSlot = value;
                RaisePropertyChanged(nameof(ShortSaleSlot));
            }
        }

        /// <summary>
        /// имя биржи куда нужно перенаправить заявку при shortSaleSlot = 2
        /// </summary>
        private string _designatedLocation;
        /// <summary>
        /// DesignatedLocation is stored whatever ShortSaleSlot holds; the setter checks nothing but
        /// equality.
        /// </summary>
        public string DesignatedLocation
        {
            get { return _designatedLocation; }
            set
            {
                if (_designatedLocation == value)
                    return;
                _designatedLocation = value;
                RaisePropertyChanged(nameof(DesignatedLocation));
            }
        }

        /// <summary>
        /// поле exemtCode для заявок, которые выставляются другими лицами (секции 16)
        /// </summary>
        private int _exemptCode;
        /// <summary>
        /// ExemptCode accepts any int, including negative numbers, and starts at 0.
        /// </summary>
        public int ExemptCode
        {
            get { return _exemptCode; }
            set
            {
                if (_exemptCode == value)
                    return;
                _exemptCode = value;
                RaisePropertyChanged(nameof(ExemptCode));
            }
        }

        /// <summary>
        /// для дискретных заявок - специальный лимит, который выше заявленного докупается, ниже - доспускается
        /// </summary>
        private double _discretionaryAmt;
        /// <summary>
        /// DiscretionaryAmt uses the double.Epsilon test, so only an equal value, or one a single
        /// subnormal step away, is skipped.
        /// </summary>
        public double DiscretionaryAmt
        {
            get { return _discretionaryAmt; }
            set
            {
                // Negative amounts pass like positive ones, since only the size of the difference
                // is tested.
                if (Math.Abs(_discretionaryAmt - value) <= double.Epsilon)
                    return;
                _discretionaryAmt = value;
                RaisePropertyChanged(nameof(DiscretionaryAmt));
            }
        }

        /// <summary>
        /// Флаг - только пересылать заявку на дочернюю фирму
        /// </summary>
        private bool _eTradeOnly;
        /// <summary>
        /// ETradeOnly is a bool with the exact test and defaults to false.
        /// </summary>
        public bool ETradeOnly
        {
            get { return _eTradeOnly; }
            set
            {
                if (_eTradeOnly == value)
                    return;
                _eTradeOnly = value;
                RaisePropertyChanged(nameof(ETradeOnly));
            }
        }

        /// <summary>
        /// Флаг - только пересылать заявку на дочернюю фирму
        /// </summary>
        private bool _firmQuoteOnly;
        /// <summary>
        /// FirmQuoteOnly is a separate flag from ETradeOnly, with its own field and notice.
        /// </summary>
        public bool FirmQuoteOnly
        {
            get { return _firmQuoteOnly; }
            set
            {
                if (_firmQuoteOnly == value)
                    return;
                _firmQuoteOnly = value;
                RaisePropertyChanged(nameof(FirmQuoteOnly));
            }
        }

        /// <summary>
        /// ограничение: цна не может быть ниже (выше) того, что записано в этом поле
        /// </summary>
        private double _nbboPriceCap;
        /// <summary>
        /// NbboPriceCap is not compared with Price or StopPrice; the setter only runs the
        /// near-exact double.Epsilon equality test.
        /// </summary>
        public double NbboPriceCap
        {
            get { return _nbboPriceCap; }
            set
            {
                // NaN never satisfies <=, so writing NaN stores it and raises a notice every time.
                if (Math.Abs(_nbboPriceCap - value) <= double.Epsilon)
                    return;
                _nbboPriceCap = value;
                RaisePropertyChanged(nameof(NbboPriceCap));
            }
        }

        /// <summary>
        /// Backing field for OptOutSmartRouting, false until set.
        /// </summary>
        private bool _optOutSmartRouting;
        /// <summary>
        /// OptOutSmartRouting raises a notice only when the flag changes.
        /// </summary>
        public bool OptOutSmartRouting
        {
            get { return _optOutSmartRouting; }
            set
            {
                if (_optOutSmartRouting == value)
                    return;
                _optOutSmartRouting = value;
                RaisePropertyChanged(nameof(OptOutSmartRouting));
            }
        }

        /// <summary>
        /// стратегия аукционной заявки (открытия и закрытия биржи)
        /// 1 - match, 2 - improvement, 3 - transparent
        /// </summary>
        private int _auctionStrategy;
        /// <summary>
        /// AuctionStrategy defaults to 0, which is not among the listed 1 to 3, and any int can be
        /// stored.
        /// </summary>
        public int AuctionStrategy
        {
            get { return _auctionStrategy; }
            set
            {
                if (_auctionStrategy == value)
                    return;
                _auctionStrategy = value;
                RaisePropertyChanged(nameof(AuctionStrategy));
            }
        }

        /// <summary>
        /// стартовая цена заявки
        /// </summary>
        private double _startingPrice;
        /// <summary>
        /// StartingPrice uses the double.Epsilon test, and 0 stays as the value of a fresh instance
        /// until a different number is set.
        /// </summary>
        public double StartingPrice
        {
            get { return _startingPrice; }
            set
            {
                if (Math.Abs(_startingPrice - value) <= double.Epsilon)
                    return;
                _startingPrice = value;
                RaisePropertyChanged(nameof(StartingPrice));
            }
        }

        /// <summary>
        /// Цена позиции отсчета переноса цен в Vola-заявках
        /// </summary>
        private double _stockRefPrice;
        /// <summary>
        /// StockRefPrice uses the near-exact test, so a move from 100 to 100.0000001 is stored and
        /// notified.
        /// </summary>
        public double StockRefPrice
        {
            get { return _stockRefPrice; }
            set
            {
                if (Math.Abs(_stockRefPrice - value) <= double.Epsilon)
                    return;
                _stockRefPrice = value;
                RaisePropertyChanged(nameof(StockRefPrice));
            }
        }

        /// <summary>
        /// вола
        /// </summary>
        private double _delta;
        /// <summary>
        /// Delta uses the same near-exact test, and a negative value is stored like any other.
        /// </summary>
        public double Delta
        {
            get { return _delta; }
            set
            {
                if (Math.Abs(_delta - value) <= double.Epsilon)
                    return;
                _delta = value;
                RaisePropertyChanged(nameof(Delta));
            }
        }

        /// <summary>
        /// вола
        /// </summary>
        private double _stockRangeLower;
        /// <summary>
        /// StockRangeLower is not checked against StockRangeUpper, so a lower bound above the upper
        /// one is stored as given.
        /// </summary>
        public double StockRangeLower
        {
            get { return _stockRangeLower; }
            set
            {
                if (Math.Abs(_stockRangeLower - value) <= double.Epsilon)
                    return;
                _stockRangeLower = value;
                RaisePropertyChanged(nameof(StockRangeLower));
            }
        }

        /// <summary>
        /// вола
        /// </summary>
        private double _stockRangeUpper;
        /// <summary>
        /// StockRangeUpper uses the double.Epsilon test and is set independently of
        /// StockRangeLower.
        /// </summary>
        public double StockRangeUpper
        {
            get { return _stockRangeUpper; }
            set
            {
                if (Math.Abs(_stockRangeUpper - value) <= double.Epsilon)
                    return;
                _stockRangeUpper = value;
                RaisePropertyChanged(nameof(StockRangeUpper));
            }
        }

        /// <summary>
        /// вола
        /// </summary>
        private double _volatility;
        /// <summary>
        /// Volatility is compared near-exactly. Whether it is daily or annual is held in
        /// VolatilityType and does not affect the test.
        /// </summary>
        public double Volatility
        {
            get { return _volatility; }
            set
            {
                if (Math.Abs(_volatility - value) <= double.Epsilon)
                    return;
                _volatility = value;
                RaisePropertyChanged(nameof(Volatility));
            }
        }

        /// <summary>
        /// 1 - daily, 2 - annual
        /// </summary>
        private int _volatilityType;
        /// <summary>
        /// VolatilityType accepts any int, and its default 0 is not one of the two listed codes.
        /// </summary>
        public int VolatilityType
        {
            get { return _volatilityType; }
            set
            {
                if (_volatilityType == value)
                    return;
                _volatilityType = value;
                RaisePropertyChanged(nameof(VolatilityType));
            }
        }

        /// <summary>
        /// Backing field for ContinuousUpdate, 0 until set.
        /// </summary>
        private int _continuousUpdate;
        /// <summary>
        /// ContinuousUpdate is an int compared exactly, so any value is stored, not only 0 or 1.
        /// </summary>
        public int ContinuousUpdate
        {
            get { return _continuousUpdate; }
            set
            {
                if (_continuousUpdate == value)
                    return;
                _continuousUpdate = value;
                RaisePropertyChanged(nameof(ContinuousUpdate));
            }
        }

        /// <summary>
        /// 1 - средняя, 2 - aggressive (NBBO) average
        /// </summary>
        private int _referencePriceType;
        /// <summary>
        /// ReferencePriceType starts at 0, outside the listed 1 and 2, and the setter takes any
        /// int.
        /// </summary>
        public int ReferencePriceType
        {
            get { return _referencePriceType; }
            set
            {
                if (_referencePriceType == value)
                    return;
                _referencePriceType = value;
                RaisePropertyChanged(nameof(ReferencePriceType));
            }
        }

        /// <summary>
        /// тип заявки для выравнивания базового актива в options.
        /// </summary>
        private string _deltaNeutralOrderType;
        /// <summary>
        /// DeltaNeutralOrderType is text compared exactly. The other DeltaNeutral fields are not
        /// cleared when it is set to null or "".
        /// </summary>
        public string DeltaNeutralOrderType
        {
            get { return _deltaNeutralOrderType; }
            set
            {
                if (_deltaNeutralOrderType == value)
                    return;
                _deltaNeutralOrderType = value;
                RaisePropertyChanged(nameof(DeltaNeutralOrderType));
            }
        }

        /// <summary>
        /// цена на будущее, (эта заявка выставляется при получении цены базового актива)
        /// </summary>
        private double _deltaNeutralAuxPrice;
        /// <summary>
        /// DeltaNeutralAuxPrice uses the near-exact double.Epsilon test, unlike Price and
        /// StopPrice.
        /// </summary>
        public double DeltaNeutralAuxPrice
        {
            get { return _deltaNeutralAuxPrice; }
            set
            {
                if (Math.Abs(_deltaNeutralAuxPrice - value) <= double.Epsilon)
                    return;
                _deltaNeutralAuxPrice = value;
                RaisePropertyChanged(nameof(DeltaNeutralAuxPrice));
            }
        }

        /// <summary>
        /// id контракта
        /// </summary>
        private int _deltaNeutralConId;
        /// <summary>
        /// DeltaNeutralConId is an int compared exactly, and 0 stays until another id is set.
        /// </summary>
        public int DeltaNeutralConId
        {
            get { return _deltaNeutralConId; }
            set
            {
                if (_deltaNeutralConId == value)
                    return;
                _deltaNeutralConId = value;
                RaisePropertyChanged(nameof(DeltaNeutralConId));
            }
        }

        /// <summary>
        /// SettlingFirm для этой заявки
        /// </summary>
        private string _deltaNeutralSettlingFirm;
        /// <summary>
        /// DeltaNeutralSettlingFirm is free text with content comparison, independent of
        /// SettlingFirm.
        /// </summary>
        public string DeltaNeutralSettlingFirm
        {
            get { return _deltaNeutralSettlingFirm; }
            set
            {
                if (_deltaNeutralSettlingFirm == value)
                    return;
                _deltaNeutralSettlingFirm = value;
                RaisePropertyChanged(nameof(DeltaNeutralSettlingFirm));
            }
        }

        /// <summary>
        /// ClearingAccount для этой заявки
        /// </summary>
        private string _deltaNeutralClearingAccount;
        /// <summary>
        /// DeltaNeutralClearingAccount has its own field, separate from ClearingAccount, so setting
        /// one leaves the other unchanged.
        /// </summary>
        public string DeltaNeutralClearingAccount
        {
            get { return _deltaNeutralClearingAccount; }
            set
            {
                if (_deltaNeutralClearingAccount == value)
                    return;
                _deltaNeutralClearingAccount = value;
                RaisePropertyChanged(nameof(DeltaNeutralClearingAccount));
            }
        }

        /// <summary>
        /// ClearingIntent для этой заявки
        /// </summary>
        private string _deltaNeutralClearingIntent;
        /// <summary>
        /// DeltaNeutralClearingIntent likewise has its own field, apart from ClearingIntent.
        /// </summary>
        public string DeltaNeutralClearingIntent
        {
            get { return _deltaNeutralClearingIntent; }
            set
            {
                if (_deltaNeutralClearingIntent == value)
                    return;
                _deltaNeutralClearingIntent = value;
                RaisePropertyChanged(nameof(DeltaNeutralClearingIntent));
            }
        }

        /// <summary>
        /// OPEN/CLOSE - открывается/закрывается позиция этой заявки
        /// </summary>
        private string _deltaNeutralOpenClose;
        /// <summary>
        /// DeltaNeutralOpenClose is text kept separate from OpenClose, so the two can hold
        /// different values.
        /// </summary>
        public string DeltaNeutralOpenClose
        {
            get { return _deltaNeutralOpenClose; }
            set
            {
                if (_deltaNeutralOpenClose == value)
                    return;
                _deltaNeutralOpenClose = value;
                RaisePropertyChanged(nameof(DeltaNeutralOpenClose));
            }
        }

        /// <summary>
        /// флаг шортовости заявки
        /// </summary>
        private bool _deltaNeutralShortSale;
        /// <summary>
        /// DeltaNeutralShortSale is a flag that no check ties to DeltaNeutralShortSaleSlot.
        /// </summary>
        public bool DeltaNeutralShortSale
        {
            get { return _deltaNeutralShortSale; }
            set
            {
                if (_deltaNeutralShortSale == value)
                    return;
                _deltaNeutralShortSale = value;
                RaisePropertyChanged(nameof(DeltaNeutralShortSale));
            }
        }

        /// <summary>
        /// ShortSaleSlot: 0 - не должна быть шортовой, 1 - ритейл-коннект, 2 - дилерский коннект
        /// </summary>
        private int _deltaNeutralShortSaleSlot;
        /// <summary>
        /// DeltaNeutralShortSaleSlot accepts any int, and its default 0 matches the first listed
        /// code.
        /// </summary>
        public int DeltaNeutralShortSaleSlot
        {
            get { return _deltaNeutralShortSaleSlot; }
            set
            {
                if (_deltaNeutralShortSaleSlot == value)
                    return;
                _deltaNeutralShortSaleSlot = value;
                RaisePropertyChanged(nameof(DeltaNeutralShortSaleSlot));
            }
        }

        /// <summary>
        /// куда перенвправлять шортовую заявку, если дилерский коннект. только для IB
        /// </summary>
        private string _deltaNeutralDesignatedLocation;
        /// <summary>
        /// DeltaNeutralDesignatedLocation is stored whatever DeltaNeutralShortSaleSlot holds.
        /// </summary>
        public string DeltaNeutralDesignatedLocation
        {
            get { return _deltaNeutralDesignatedLocation; }
            set
            {
                if (_deltaNeutralDesignatedLocation == value)
                    return;
                _deltaNeutralDesignatedLocation = value;
                RaisePropertyChanged(nameof(DeltaNeutralDesignatedLocation));
            }
        }

        /// <summary>
        /// Backing field for BasisPoints, 0.0 on a fresh instance.
        /// </summary>
        private double _basisPoints;
        /// <summary>
        /// BasisPoints uses the near-exact double.Epsilon test. Writing -0.0 over 0.0 is skipped,
        /// since their difference is zero.
        /// </summary>
        public double BasisPoints
        {
            get { return _basisPoints; }
            set
            {
                if (Math.Abs(_basisPoints - value) <= double.Epsilon)
                    return;
                _basisPoints = value;
                RaisePropertyChanged(nameof(BasisPoints));
            }
        }

        /// <summary>
        /// BasisPointsType is an int compared exactly, and any value is stored.
        /// </summary>
        private int _basisPointsType;
        public int BasisPointsType
        {
            get { return _basisPointsType; }
            set
            {
                if (_basisPointsType == value)
                    return;
                _basisPointsType = value;
                RaisePropertyChanged(nameof(BasisPointsType));
            }
        }

        /// <summary>
        /// ScaleInitLevelSize accepts any int and is not checked against ScaleSubsLevelSize or
        /// Quantity.
        /// </summary>
        private int _scaleInitLevelSize;
        public int ScaleInitLevelSize
        {
            get { return _scaleInitLevelSize; }
            set
            {
                if (_scaleInitLevelSize == value)
                    return;
                _scaleInitLevelSize = value;
                RaisePropertyChanged(nameof(ScaleInitLevelSize));
            }
        }

        /// <summary>
        /// ScaleSubsLevelSize is independent of ScaleInitLevelSize, and each has its own notice.
        /// </summary>
        private int _scaleSubsLevelSize;
        public int ScaleSubsLevelSize
        {
            get { return _scaleSubsLevelSize; }
            set
            {
                if (_scaleSubsLevelSize == value)
                    return;
                _scaleSubsLevelSize = value;
                RaisePropertyChanged(nameof(ScaleSubsLevelSize));
            }
        }

        /// <summary>
        /// ScalePriceIncrement uses the near-exact double.Epsilon test, and zero or negative steps
        /// are stored as given.
        /// </summary>
        private double _scalePriceIncrement;
        public double ScalePriceIncrement
        {
            get { return _scalePriceIncrement; }
            set
            {
                if (Math.Abs(_scalePriceIncrement - value) <= double.Epsilon)
                    return;
                _scalePriceIncrement = value;
                RaisePropertyChanged(nameof(ScalePriceIncrement));
            }
        }

        /// <summary>
        /// ScalePriceAdjustValue follows the same near-exact double test as the other scale
        /// doubles.
        /// </summary>
        private double _scalePriceAdjustValue;
        public double ScalePriceAdjustValue
        {
            get { return _scalePriceAdjustValue; }
            set
            {
                if (Math.Abs(_scalePriceAdjustValue - value) <= double.Epsilon)
                    return;
                _scalePriceAdjustValue = value;
                RaisePropertyChanged(nameof(ScalePriceAdjustValue));
            }
        }

        /// <summary>
        /// ScalePriceAdjustInterval is an int compared exactly, and the setter applies no unit
        /// conversion.
        /// </summary>
        private int _scalePriceAdjustInterval;
        public int ScalePriceAdjustInterval
        {
            get { return _scalePriceAdjustInterval; }
            set
            {
                if (_scalePriceAdjustInterval == value)
                    return;
                _scalePriceAdjustInterval = value;
                RaisePropertyChanged(nameof(ScalePriceAdjustInterval));
            }
        }

        /// <summary>
        /// ScaleProfitOffset uses the double.Epsilon test like the other scale doubles.
        /// </summary>
        private double _scaleProfitOffset;
        public double ScaleProfitOffset
        {
            get { return _scaleProfitOffset; }
            set
            {
                if (Math.Abs(_scaleProfitOffset - value) <= double.Epsilon)
                    return;
                _scaleProfitOffset = value;
                RaisePropertyChanged(nameof(ScaleProfitOffset));
            }
        }

        /// <summary>
        /// ScaleAutoReset is a flag compared exactly and defaults to false.
        /// </summary>
        private bool _scaleAutoReset;
        public bool ScaleAutoReset
        {
            get { return _scaleAutoReset; }
            set
            {
                if (_scaleAutoReset == value)
                    return;
                _scaleAutoReset = value;
                RaisePropertyChanged(nameof(ScaleAutoReset));
            }
        }

        /// <summary>
        /// ScaleInitPosition is an int that can hold negative values, and it is not compared with
        /// ScaleInitFillQty.
        /// </summary>
        private int _scaleInitPosition;
        public int ScaleInitPosition
        {
            get { return _scaleInitPosition; }
            set
            {
                if (_scaleInitPosition == value)
                    return;
                _scaleInitPosition = value;
                RaisePropertyChanged(nameof(ScaleInitPosition));
            }
        }

        /// <summary>
        /// ScaleInitFillQty is stored as an int, and 0 stays until a different number is set.
        /// </summary>
        private int _scaleInitFillQty;
        public int ScaleInitFillQty
        {
            get { return _scaleInitFillQty; }
            set
            {
                if (_scaleInitFillQty == value)
                    return;
                _scaleInitFillQty = value;
                RaisePropertyChanged(nameof(ScaleInitFillQty));
            }
        }

        /// <summary>
        /// ScaleRandomPercent is a bool with the exact test.
        /// </summary>
        private bool _scaleRandomPercent;
        public bool ScaleRandomPercent
        {
            get { return _scaleRandomPercent; }
            set
            {
                if (_scaleRandomPercent == value)
                    return;
                _scaleRandomPercent = value;
                RaisePropertyChanged(nameof(ScaleRandomPercent));
            }
        }

        /// <summary>
        /// ScaleTable is held as one string. The setter compares the whole text and does not parse
        /// it.
        /// </summary>
        private string _scaleTable;
        public string ScaleTable
        {
            get { return _scaleTable; }
            set
            {
                if (_scaleTable == value)
                    return;
                _scaleTable = value;
                RaisePropertyChanged(nameof(ScaleTable));
            }
        }

        /// <summary>
        /// HedgeType is free text, and HedgeParam is not cleared when it changes.
        /// </summary>
        private string _hedgeType;
        public string HedgeType
        {
            get { return _hedgeType; }
            set
            {
                if (_hedgeType == value)
                    return;
                _hedgeType = value;
                RaisePropertyChanged(nameof(HedgeType));
            }
        }

        /// <summary>
        /// HedgeParam compares by content and is set independently of HedgeType.
        /// </summary>
        private string _hedgeParam;
        public string HedgeParam
        {
            get { return _hedgeParam; }
            set
            {
                if (_hedgeParam == value)
                    return;
                _hedgeParam = value;
                RaisePropertyChanged(nameof(HedgeParam));
            }
        }

        /// <summary>
        /// ClearingAccount is text compared exactly, separate from DeltaNeutralClearingAccount.
        /// </summary>
        private string _clearingAccount;
        public string ClearingAccount
        {
            get { return _clearingAccount; }
            set
            {
                if (_clearingAccount == value)
                    return;
                _clearingAccount = value;
                RaisePropertyChanged(nameof(ClearingAccount));
            }
        }

        /// <summary>
        /// ClearingIntent likewise has its own field, apart from DeltaNeutralClearingIntent.
        /// </summary>
        private string _clearingIntent;
        public string ClearingIntent
        {
            get { return _clearingIntent; }
            set
            {
                if (_clearingIntent == value)
                    return;
                _clearingIntent = value;
                RaisePropertyChanged(nameof(ClearingIntent));
            }
        }

        /// <summary>
        /// WhatIf is a plain flag here; the setter only stores it and raises a notice on change.
        /// </summary>
        private bool _whatIf;
        public bool WhatIf
        {
            get { return _whatIf; }
            set
            {
                if (_whatIf == value)
                    return;
                _whatIf = value;
                RaisePropertyChanged(nameof(WhatIf));
            }
        }

        /// <summary>
        /// AlgoId is free text with content comparison, so null and "" differ.
        /// </summary>
        private string _algoId;
        public string AlgoId
        {
            get { return _algoId; }
            set
            {
                if (_algoId == value)
                    return;
                _algoId = value;
                RaisePropertyChanged(nameof(AlgoId));
            }
        }

        /// <summary>
        /// NotHeld is a bool with the exact test and defaults to false.
        /// </summary>
        private bool _notHeld;
        public bool NotHeld
        {
            get { return _notHeld; }
            set
            {
                if (_notHeld == value)
                    return;
                _notHeld = value;
                RaisePropertyChanged(nameof(NotHeld));
            }
        }

        /// <summary>
        /// SettlingFirm compares by content and is independent of DeltaNeutralSettlingFirm.
        /// </summary>
        private string _settlingFirm;
        public string SettlingFirm
        {
            get { return _settlingFirm; }
            set
            {
                if (_settlingFirm == value)
                    return;
                _settlingFirm = value;
                RaisePropertyChanged(nameof(SettlingFirm));
            }
        }

        /// <summary>
        /// цена, при которой активизируется тейк-профит
        /// </summary>
        private double _tpActivationPrice;
        /// <summary>
        /// Unlike the other IB-specific doubles, this field uses CfgBelbeNor.MyEpsilon, so a
        /// change in the activation price no larger than that tolerance is ignored.
        /// </summary>
        public double TpActivationPrice
        {
            get { return _tpActivationPrice; }
            set
            {
                // With a tolerance of 1e-7, writing 20.00000004 over 20 returns here and keeps 20.
                // NaN never passes this test, so it is always stored.
                if (Math.Abs(_tpActivationPrice - value) <= CfgBelbeNor.MyEpsilon)
                    return;
                _tpActivationPrice = value;
                // Handlers see TpActivationPrice already updated when this notice arrives, as with
                // every other setter body in the class.
                RaisePropertyChanged(nameof(TpActivationPrice));
            }
        }
        #endregion
    }
}
