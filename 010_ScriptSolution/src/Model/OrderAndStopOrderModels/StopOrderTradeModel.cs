/*
 * Holds one IStopOrderTrade record as a notifying model. It carries the same core fields as
 * OrderTradeModel plus a result status, a linked order number, filled prices, breakeven and
 * tralling flags, and a tralling extreme price. Each backed setter returns early on an unchanged
 * value, with doubles within CfgBelbeNor.MyEpsilon counting as unchanged, and otherwise calls
 * RaisePropertyChanged. GetObjectData writes all 30 backed properties by name and the
 * SerializationInfo constructor reads the same names back. The copy constructor copies that set
 * through the setters, while the auto-properties and the two XmlIgnore members sit outside all
 * three.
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
    /// With [Serializable] and ISerializable, binary serialization goes through GetObjectData and
    /// the SerializationInfo constructor, so a new field survives a round trip only if it is added
    /// to both.
    /// </summary>
    [Serializable]
    public class StopOrderTradeModel : ViewModelBase, IStopOrderTrade, ISerializable
    {
        /// <summary>
        /// Backing fields of the notifying properties. Within this class only the setters write
        /// them, so each assignment, including the ones in the constructors, passes the no-change
        /// guard.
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
        private EnumOrderStatus _statusResult;
        private string _numberLinkedOrder;
        private double _priceFilled;
        private double _newPriceFilled;
        private bool _isBreakevenActive;
        private bool _isActiveTralling;
        private double _maxMinPriceTralling;
        private bool _isHande;
        private bool _dontOrderInTerminal;
        private bool _returnCallBack;
        private double _newQuantity;
        private int _newBar;
        private string _killComment;











        /// <summary>
        /// DateLocal and CalcPriceActiveTrallingStop are plain auto-properties: they raise no
        /// notification and are neither serialized nor copied. They read DateTime.MinValue and 0 on
        /// any copy or deserialized instance.
        /// </summary>
        public DateTime DateLocal
        {
            get;
            set;
        }
        public double CalcPriceActiveTrallingStop { get; set; }

        /// <summary>
        /// XmlIgnore keeps both members out of XmlSerializer output, and neither appears in
        /// GetObjectData or the copy constructor. After any of these paths RefOnStopOrder is null
        /// and LastCheckRefOnStopOrder is DateTime.MinValue.
        /// </summary>
        [XmlIgnore] public IStop RefOnStopOrder { get; set; }
        [XmlIgnore] public DateTime LastCheckRefOnStopOrder { get; set; }

        public bool ReturnCallBack
        {
            get => _returnCallBack;
            set
            {
                // Same-value assignment returns before RaisePropertyChanged. Every notifying
                // setter here starts with this check, so listeners hear only real changes.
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
                // String == compares contents ordinally. Null and an empty string are different
                // values, and each is stored as given.
                if (_killComment == value) return;
                _killComment = value;

                RaisePropertyChanged(nameof(KillComment));
            }
        }

        public double NewQuantity
        {
            get => _newQuantity;
            set
            {
                // Doubles within CfgBelbeNor.MyEpsilon of the stored value count as equal and are
                // dropped. For example, with an epsilon of 0.001, setting 5.0004 over 5.0 keeps
                // 5.0 and raises nothing.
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
                // DateTime == compares ticks and ignores Kind, so a value that differs only in
                // Kind is dropped and the stored Kind is kept.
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
            get => _id;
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
            get => _number;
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
                if (Math.Abs(_price - value) <= CfgBelbeNor.MyEpsilon) return;
                _price = value;

                RaisePropertyChanged(nameof(Price));
            }
        }

        public double NewPrice
        {
            get => _newPrice;
            set
            {
                if (Math.Abs(_newPrice - value) <= CfgBelbeNor.MyEpsilon) return;
                _newPrice = value;

                RaisePropertyChanged(nameof(NewPrice));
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

        public EnumOrderStatus StatusResult
        {
            get => _statusResult;
            set
            {
                // StatusResult uses the same enum as Status but has its own field, so setting one
                // never changes the other.
                if (_statusResult == value) return;

                _statusResult = value;

                RaisePropertyChanged(nameof(StatusResult));
            }
        }

        public string NumberLinkedOrder
        {
            get => _numberLinkedOrder;
            set
            {
                // NumberLinkedOrder is a free string; this class does not check it against Number
                // or any order.
                if (_numberLinkedOrder == value) return;

                _numberLinkedOrder = value;

                RaisePropertyChanged(nameof(NumberLinkedOrder));
            }
        }

        public double PriceFilled
        {
            get => _priceFilled;
            set
            {
                // PriceFilled and NewPriceFilled are independent fields. Each applies the epsilon
                // guard on its own, so changing one neither updates nor notifies the other.
                if (Math.Abs(_priceFilled - value) <= CfgBelbeNor.MyEpsilon) return;
                _priceFilled = value;

                RaisePropertyChanged(nameof(PriceFilled));
            }
        }

        public double NewPriceFilled
        {
            get => _newPriceFilled;
            set
            {
                if (Math.Abs(_newPriceFilled - value) <= CfgBelbeNor.MyEpsilon) return;
                _newPriceFilled = value;

                RaisePropertyChanged(nameof(NewPriceFilled));
            }
        }

        public bool IsBreakevenActive
        {
            get => _isBreakevenActive;
            set
            {
                // IsBreakevenActive and IsActiveTralling are independent booleans. This class
                // neither keeps them exclusive nor ties them to MaxMinPriceTralling.
                if (_isBreakevenActive == value) return;
                _isBreakevenActive = value;

                RaisePropertyChanged(nameof(IsBreakevenActive));
            }
        }

        public bool IsActiveTralling
        {
            get => _isActiveTralling;
            set
            {
                if (_isActiveTralling == value) return;
                _isActiveTralling = value;

                RaisePropertyChanged(nameof(IsActiveTralling));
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

        public double MaxMinPriceTralling
        {
            get => _maxMinPriceTralling;
            set
            {
                // The comparison is against the stored value, not the last value assigned, so a
                // price updated in small steps does not creep. With an epsilon of 0.01 and a
                // stored 100, assigning 100.004 and then 100.008 leaves 100 both times; 100.012 is
                // the first value to be stored and announced.
                if (Math.Abs(_maxMinPriceTralling - value) <= CfgBelbeNor.MyEpsilon) return;
                _maxMinPriceTralling = value;

                RaisePropertyChanged(nameof(MaxMinPriceTralling));
            }
        }

        /// <summary>
        /// Plain auto-properties with no notification. GetObjectData does not write them and the
        /// copy constructor does not copy them, so a copy or a deserialized instance reads 0 here.
        /// </summary>
        public double PrevBreakevenPrice { get; set; }
        public double PrevTrallingPrice { get; set; }

        #region Binary


        /// <summary>
        /// Writes every backed property under its nameof name. The SerializationInfo constructor
        /// reads them with string literals, so renaming a property changes the key written here but
        /// not the one read there, and both lists must change together. Operation, Status and
        /// StatusResult go in as boxed enum values.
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
            info.AddValue(nameof(StatusResult), StatusResult);
            info.AddValue(nameof(NumberLinkedOrder), NumberLinkedOrder);
            info.AddValue(nameof(PriceFilled), PriceFilled);
            info.AddValue(nameof(NewPriceFilled), NewPriceFilled);
            info.AddValue(nameof(IsBreakevenActive), IsBreakevenActive);
            info.AddValue(nameof(IsActiveTralling), IsActiveTralling);
            info.AddValue(nameof(IsHande), IsHande);
            info.AddValue(nameof(MaxMinPriceTralling), MaxMinPriceTralling);
            info.AddValue(nameof(DontOrderInTerminal), DontOrderInTerminal);
            info.AddValue(nameof(NewQuantity), NewQuantity);
            info.AddValue(nameof(NewBar), NewBar);
            info.AddValue(nameof(KillComment), KillComment);
            info.AddValue(nameof(ReturnCallBack), ReturnCallBack);
        }
        #endregion

        /// <summary>
        /// Leaves all fields at their defaults: null strings, 0, false, DateTime.MinValue and the
        /// enums' zero values.
        /// </summary>
        public StopOrderTradeModel()
        {
        }
        /// <summary>
        /// Copies each backed property through its setter, so doubles within the epsilon of 0 stay
        /// 0 and PropertyChanged fires for each non-default value. No setter reads another
        /// property, so assignment order has no effect. A null argument throws
        /// NullReferenceException on the first read. The auto-properties and the two XmlIgnore
        /// members are not copied.
        /// </summary>
        public StopOrderTradeModel(StopOrderTradeModel sotm)
        {
            this.Symbol = sotm.Symbol;
            this.ClassCode = sotm.ClassCode;
            this.Date = sotm.Date;
            this.SignalDate = sotm.SignalDate;
            this.Operation = sotm.Operation;
            this.Quantity = sotm.Quantity;
            this.Balance = sotm.Balance;
            this.Status = sotm.Status;
            this.Id = sotm.Id;
            this.Bar = sotm.Bar;
            this.Number = sotm.Number;
            this.Price = sotm.Price;
            this.NewPrice = sotm.NewPrice;
            this.SignalPrice = sotm.SignalPrice;
            this.SignalName = sotm.SignalName;
            this.Kill = sotm.Kill;
            this.KillDate = sotm.KillDate;
            this.StatusResult = sotm.StatusResult;
            this.NumberLinkedOrder = sotm.NumberLinkedOrder;
            this.PriceFilled = sotm.PriceFilled;
            this.NewPriceFilled = sotm.NewPriceFilled;
            this.IsBreakevenActive = sotm.IsBreakevenActive;
            this.IsActiveTralling = sotm.IsActiveTralling;
            this.IsHande = sotm.IsHande;
            this.MaxMinPriceTralling = sotm.MaxMinPriceTralling;
            this.DontOrderInTerminal = sotm.DontOrderInTerminal;
            this.ReturnCallBack = sotm.ReturnCallBack;
            this.NewQuantity = sotm.NewQuantity;
            this.NewBar = sotm.NewBar;
            this.KillComment = sotm.KillComment;
    }
        /// <summary>
        /// Restores the instance by key lookup, so read order need not match write order. Each
        /// typed getter throws SerializationException when its key is missing, so data lacking any
        /// of these 30 names cannot be loaded. Values go through the setters and their guards.
        /// </summary>
        public StopOrderTradeModel(SerializationInfo info, StreamingContext context)
        {
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            Date = info.GetDateTime("Date");
            SignalDate = info.GetDateTime("SignalDate");
            // Enums are stored boxed, so they come back through GetValue with the enum type and a
            // cast; StatusResult below is read the same way.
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
            StatusResult = (EnumOrderStatus)info.GetValue("StatusResult", typeof(EnumOrderStatus));
            NumberLinkedOrder = info.GetString("NumberLinkedOrder");
            PriceFilled = info.GetDouble("PriceFilled");
            NewPriceFilled = info.GetDouble("NewPriceFilled");
            IsBreakevenActive = info.GetBoolean("IsBreakevenActive");
            IsActiveTralling = info.GetBoolean("IsActiveTralling");
            IsHande = info.GetBoolean("IsHande");
            MaxMinPriceTralling = info.GetDouble("MaxMinPriceTralling");
            DontOrderInTerminal = info.GetBoolean("DontOrderInTerminal");
            ReturnCallBack = info.GetBoolean("ReturnCallBack");
            NewQuantity = info.GetDouble("NewQuantity");
            NewBar = info.GetInt32("NewBar");
            KillComment = info.GetString("KillComment");
        }
    }
}
