/*
 * Holds one IOrderTrade record as a notifying model: instrument, times, operation, prices,
 * quantities, status, identifiers and several flags. Each backed property calls
 * RaisePropertyChanged only when its value really changes, and double properties treat differences
 * within CfgBelbeNor.MyEpsilon as no change. GetObjectData and the SerializationInfo constructor
 * form a write/read pair keyed by property name. The copy constructor duplicates the same set of
 * backed properties. The auto-properties and RefOnOrder stay outside all three.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    /// <summary>
    /// With [Serializable] and ISerializable, formatters such as BinaryFormatter call GetObjectData
    /// to write and the (SerializationInfo, StreamingContext) constructor to read, instead of
    /// walking the fields. A new field is therefore persisted only if it is added to both.
    /// </summary>
    [Serializable]
    public class OrderTradeModel : ViewModelBase, IOrderTrade, ISerializable
    {
        /// <summary>
        /// Backing fields of the notifying properties. Inside this class they are written only
        /// through those setters, including by both non-default constructors, so every assignment
        /// passes the no-change guard.
        /// </summary>
        private string _symbol;
        private string _classCode;
        private DateTime _date;
        private DateTime _signalDate;
        private BelbeNor.EnumOperation _operation;
        private double _quantity;
        private double _balance;
        private EnumOrderStatus _status;
        private string _id;
        private int _bar;
        private string _number;
        private double _price;
        private double _newPrice;
        private double _signalPrice;
        private string _signalName;
        private bool _kill;
        private DateTime _killDate;
        private bool _moveOrder;
        private bool _requestReapet; // запрос на перевыставление
        private int _moveCurCountOrder;
        private bool _deviationKillOrder;
        private bool _dontOrderInTerminal;
        private bool _isHande;
        private double _newQuantity;
        private int _newBar;
        private string _killComment;
        private bool _returnCallBack;


        /// <summary>
        /// Auto-properties without change notification. GetObjectData and both non-default
        /// constructors leave them out, so a copy or a deserialized instance has 0,
        /// DateTime.MinValue or the enum's zero value here.
        /// </summary>
        public double SignalPriceForPreTradeEmulation { get; set; }
        public DateTime DateLocal
        {
            get;
            set;
        }
        public EnumOrderStatus KillStatus { get; set; }

        /// <summary>
        /// XmlIgnore keeps this reference out of XmlSerializer output. GetObjectData and the copy
        /// constructor skip it too, so it is null after a copy, a binary round trip or XML loading.
        /// </summary>
        [XmlIgnore] public IOrders RefOnOrder { get; set; }
        public double KillBalance { get; set; }

        public bool ReturnCallBack
        {
            get => _returnCallBack;
            set
            {
                // Assigning the stored value returns before RaisePropertyChanged, so listeners
                // hear only real changes. Every notifying setter in this class starts with such a
                // guard.
                if (_returnCallBack == value) return;
                _returnCallBack = value;

                RaisePropertyChanged(nameof(ReturnCallBack));
            }
        }
        public string KillComment
        {
            get => _killComment;
            set
            {
                // String == compares contents ordinally, so an equal string held in another
                // instance counts as no change. Null and an empty string count as different
                // values.
                if (_killComment == value) return;
                _killComment = value;

                RaisePropertyChanged(nameof(KillComment));
            }
        }

        public double NewPrice
        {
            get => _newPrice;
            set
            {
                // Doubles count as equal within CfgBelbeNor.MyEpsilon, so a change smaller than
                // that is dropped and the old value is kept; for example, if the epsilon were
                // 0.001, setting 10.0005 over 10.0 would leave 10.0.
                if (Math.Abs(_newPrice - value) <= CfgBelbeNor.MyEpsilon) return;
                _newPrice = value;

                RaisePropertyChanged(nameof(NewPrice));
            }
        }

        public double NewQuantity
        {
            get => _newQuantity;
            set
            {
                // Same epsilon guard as NewPrice. The constructors assign through setters on a
                // fresh instance whose field is 0, so a source value within the epsilon of 0 is
                // not carried over and the result stays exactly 0.
                if (Math.Abs(_newQuantity - value) <= CfgBelbeNor.MyEpsilon) return;
                _newQuantity = value;

                RaisePropertyChanged(nameof(NewQuantity));
            }
        }

        public int NewBar
        {
            get => _newBar;
            set
            {
                // Integers compare exactly, so any different bar index is stored and announced.
                if (_newBar == value) return;
                _newBar = value;

                RaisePropertyChanged(nameof(NewBar));
            }
        }
        public bool DontOrderInTerminal
        {
            get => _dontOrderInTerminal;
            set
            {
                if (_dontOrderInTerminal == value) return;
                _dontOrderInTerminal = value;

                RaisePropertyChanged(nameof(DontOrderInTerminal));
            }
        }

        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol == value) return;
                _symbol = value;

                RaisePropertyChanged(nameof(Symbol));
            }
        }

        public string ClassCode
        {
            get => _classCode;
            set
            {
                if (_classCode == value) return;
                _classCode = value;

                RaisePropertyChanged(nameof(ClassCode));

            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                // DateTime == compares ticks only and ignores Kind. A value that differs only in
                // Kind (Local, Utc, Unspecified) is therefore dropped and the old Kind stays.
                if (_date == value) return;
                _date = value;

                RaisePropertyChanged(nameof(Date));
            }
        }

        public DateTime SignalDate
        {
            get => _signalDate;
            set
            {
                if (_signalDate == value) return;

                _signalDate = value;

                RaisePropertyChanged(nameof(SignalDate));
            }
        }

        public BelbeNor.EnumOperation Operation
        {
            get => _operation;
            set
            {
                if (_operation == value) return;
                _operation = value;

                RaisePropertyChanged(nameof(Operation));
            }
        }

        public double Quantity
        {
            get => _quantity;
            set
            {
                if (Math.Abs(_quantity - value) <= CfgBelbeNor.MyEpsilon) return;
                _quantity = value;

                RaisePropertyChanged(nameof(Quantity));
            }
        }

        public double Balance
        {
            get => _balance;
            set
            {
                if (Math.Abs(_balance - value) <= CfgBelbeNor.MyEpsilon) return;
                _balance = value;

                RaisePropertyChanged(nameof(Balance));
            }
        }

        public EnumOrderStatus Status
        {
            get => _status;
            set
            {
                if (_status == value) return;
                _status = value;

                RaisePropertyChanged(nameof(Status));
            }
        }

        public string Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;

                RaisePropertyChanged(nameof(Id));
            }
        }

        public int Bar
        {
            get => _bar;
            set
            {
                if (_bar == value) return;
                _bar = value;

                RaisePropertyChanged(nameof(Bar));
            }
        }

        public string Number
        {
            get { return _number; }
            set
            {
                if (_number == value) return;
                _number = value;

                RaisePropertyChanged(nameof(Number));
            }
        }

        public double Price
        {
            get => _price;
            set
            {
                // The guard compares with the stored value, not the last one assigned, so small
                // steps never add up. With an epsilon of 0.01 and a stored 100, assigning 100.004
                // and then 100.008 leaves 100 both times; 100.012 is the first value stored.
                if (Math.Abs(_price - value) <= CfgBelbeNor.MyEpsilon) return;
                _price = value;

                RaisePropertyChanged(nameof(Price));
            }
        }

        public double SignalPrice
        {
            get => _signalPrice;
            set
            {
                if (Math.Abs(_signalPrice - value) <= CfgBelbeNor.MyEpsilon) return;
                _signalPrice = value;

                RaisePropertyChanged(nameof(SignalPrice));
            }
        }

        public string SignalName
        {
            get => _signalName;
            set
            {
                if (_signalName == value) return;
                _signalName = value;

                RaisePropertyChanged(nameof(SignalName));
            }
        }

        public bool Kill
        {
            get => _kill;
            set
            {
                if (_kill == value) return;
                _kill = value;

                RaisePropertyChanged(nameof(Kill));
            }
        }

        public DateTime KillDate
        {
            get => _killDate;
            set
            {
                if (_killDate == value) return;

                _killDate = value;

                RaisePropertyChanged(nameof(KillDate));
            }
        }

        public bool MoveOrder
        {
            get => _moveOrder;
            set
            {
                if (_moveOrder == value) return;
                _moveOrder = value;

                RaisePropertyChanged(nameof(MoveOrder));
            }
        }

        public bool RequestReapet
        {
            get => _requestReapet;
            set
            {
                if (_requestReapet == value)
                    return;

                _requestReapet = value;

                RaisePropertyChanged(nameof(RequestReapet));
            }
        }

        public int MoveCurCountOrder
        {
            get => _moveCurCountOrder;
            set
            {
                if (_moveCurCountOrder == value) return;
                _moveCurCountOrder = value;

                RaisePropertyChanged(nameof(MoveCurCountOrder));
            }
        }

        public bool DeviationKillOrder
        {
            get => _deviationKillOrder;
            set
            {
                if (_deviationKillOrder == value) return;
                _deviationKillOrder = value;

                RaisePropertyChanged(nameof(DeviationKillOrder));
            }
        }


        public bool IsHande
        {
            get => _isHande;
            set
            {
                if (_isHande == value) return;
                _isHande = value;

                RaisePropertyChanged(nameof(IsHande));
            }
        }

        #region Binary


        /// <summary>
        /// Writes every backed property under its nameof name. The SerializationInfo constructor
        /// reads the same keys back as string literals, so renaming a property changes the key
        /// written here but not the key read there, and the two lists must be changed together. The
        /// auto-properties and RefOnOrder are not written. Operation and Status go in as boxed enum
        /// values.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Symbol), Symbol);
            info.AddValue(nameof(ClassCode), ClassCode);
            info.AddValue(nameof(Date), Date);
            info.AddValue(nameof(SignalDate), SignalDate);
            info.AddValue(nameof(Operation), Operation);
            info.AddValue(nameof(Quantity), Quantity);
            info.AddValue(nameof(Balance), Balance);
            info.AddValue(nameof(Status), Status);
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Bar), Bar);
            info.AddValue(nameof(Number), Number);
            info.AddValue(nameof(Price), Price);
            info.AddValue(nameof(NewPrice), NewPrice);
            info.AddValue(nameof(SignalPrice), SignalPrice);
            info.AddValue(nameof(SignalName), SignalName);
            info.AddValue(nameof(Kill), Kill);
            info.AddValue(nameof(KillDate), KillDate);
            info.AddValue(nameof(MoveOrder), MoveOrder);
            info.AddValue(nameof(RequestReapet), RequestReapet);
            info.AddValue(nameof(MoveCurCountOrder), MoveCurCountOrder);
            info.AddValue(nameof(DeviationKillOrder), DeviationKillOrder);
            info.AddValue(nameof(DontOrderInTerminal), DontOrderInTerminal);
            info.AddValue(nameof(IsHande), IsHande);
            info.AddValue(nameof(NewQuantity), NewQuantity);
            info.AddValue(nameof(NewBar), NewBar);
            info.AddValue(nameof(KillComment), KillComment);
            info.AddValue(nameof(ReturnCallBack), ReturnCallBack);
        }
        #endregion

        /// <summary>
        /// Leaves every field at its default: null strings, 0, false, DateTime.MinValue and the
        /// enums' zero value.
        /// </summary>
        public OrderTradeModel()
        {

        }
        /// <summary>
        /// Copies each backed property through its setter, so the copy raises PropertyChanged for
        /// every value that differs from the default and drops doubles within the epsilon of 0. No
        /// setter reads another property, so the order of assignments has no effect. A null
        /// argument throws NullReferenceException at the first read. The auto-properties and
        /// RefOnOrder are not copied.
        /// </summary>
        public OrderTradeModel(OrderTradeModel otm)
        {
            this.Symbol = otm.Symbol;
            this.ClassCode = otm.ClassCode;
            this.Date = otm.Date;
            this.SignalDate = otm.SignalDate;
            this.Operation = otm.Operation;
            this.Quantity = otm.Quantity;
            this.Balance = otm.Balance;
            this.Status = otm.Status;
            this.Id = otm.Id;
            this.Bar = otm.Bar;
            this.Number = otm.Number;
            this.Price = otm.Price;
            this.NewPrice = otm.NewPrice;
            this.SignalPrice = otm.SignalPrice;
            this.SignalName = otm.SignalName;
            this.Kill = otm.Kill;
            this.KillDate = otm.KillDate;
            this.MoveOrder = otm.MoveOrder;
            this.RequestReapet = otm.RequestReapet;
            this.IsHande = otm.IsHande;
            this.MoveCurCountOrder = otm.MoveCurCountOrder;
            this.DeviationKillOrder = otm.DeviationKillOrder;
            this.DontOrderInTerminal = otm.DontOrderInTerminal;
            this.ReturnCallBack = otm.ReturnCallBack;
            this.NewQuantity = otm.NewQuantity;
            this.NewBar = otm.NewBar;
            this.KillComment = otm.KillComment;
    }

        /// <summary>
        /// Rebuilds the instance by name lookup, so reading order need not match writing order.
        /// Each typed getter throws SerializationException when its key is absent, so data written
        /// without any one of these keys cannot be loaded. Values again pass through the setters
        /// and their epsilon guard.
        /// </summary>
        public OrderTradeModel(SerializationInfo info, StreamingContext context)
        {
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            Date = info.GetDateTime("Date");
            SignalDate = info.GetDateTime("SignalDate");
            // Enums were added as boxed objects, so they are read with GetValue and the enum type,
            // then cast, since SerializationInfo has no typed getter for enums.
            Operation = (EnumOperation)info.GetValue("Operation", typeof(EnumOperation));
            Quantity = info.GetDouble("Quantity");
            Balance = info.GetDouble("Balance");
            Status = (EnumOrderStatus)info.GetValue("Status", typeof(EnumOrderStatus));
            Id = info.GetString("Id");
            Bar = info.GetInt32("Bar");
            Number = info.GetString("Number");
            Price = info.GetDouble("Price");
            NewPrice = info.GetDouble("NewPrice");
            SignalPrice = info.GetDouble("SignalPrice");
            SignalName = info.GetString("SignalName");
            Kill = info.GetBoolean("Kill");
            KillDate = info.GetDateTime("KillDate");
            MoveOrder = info.GetBoolean("MoveOrder");
            RequestReapet = info.GetBoolean("RequestReapet");
            IsHande = info.GetBoolean("IsHande");
            MoveCurCountOrder = info.GetInt32("MoveCurCountOrder");
            DeviationKillOrder = info.GetBoolean("DeviationKillOrder");
            DontOrderInTerminal = info.GetBoolean("DontOrderInTerminal");
            ReturnCallBack = info.GetBoolean("ReturnCallBack");
            NewQuantity = info.GetDouble("NewQuantity");
            NewBar = info.GetInt32("NewBar");
            KillComment = info.GetString("KillComment");
        }
    }
}
