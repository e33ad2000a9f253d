/*
 * Holds the state of one trailing profit order and exposes it as ITrallingProfitTrade: the
 * instrument, side, quantities, the order, signal, fill and activation prices, kill details and
 * several flags. Each setter stores a new value and raises a change notification only when it
 * differs from the current one. The copy constructor copies every serialized property through
 * these setters. GetObjectData and the serialization constructor store and restore the same
 * thirty-three values by name. DateLocal and RefOnStopOrder take part in neither copying nor
 * serialization.
 */
using System;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;
using Math = System.Math;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    [Serializable]
    public class TrallingProfitTradeModel : ViewModelBase, ISerializable, ITrallingProfitTrade
    {
        #region Fields

        /// <summary>
        /// These are backing fields for the notifying properties below. The copy and serialization
        /// code reads and writes them only through those properties, so the change checks apply
        /// there too.
        /// </summary>
        private string _symbol;
        private string _classCode;
        private DateTime _date;
        private DateTime _signalDate;
        private EnumOperation _operation;
        private double _quantity;
        private double _balance;
        private EnumOrderStatus _status;
        private string _id;
        private int _bar;
        private string _number;
        private double _price;
        private double _signalPrice;
        private string _signalName;

        private bool _kill;
        private DateTime _killDate;
        private EnumOrderStatus _statusResult;
        private string _numberLinkedOrder;
        private double _priceFilled;
        private double _priceActivation;
        private double _newPriceActivation;
        private double _priceMinMax;
        private double _priceOtstup;
        private double _priceSpred;
        private bool _isAcitve;
        private bool _isHande;
        private EnumTypeChange _typeOtstup;
        private EnumTypeChange _typeSpred;
        private bool _dontOrderInTerminal;
        private bool _returnCallBack;
        private double _newQuantity;
        private int _newBar;
        private string _killComment;
        #endregion

        /// <summary>
        /// Plain auto-property with no change notification. GetObjectData does not write it and
        /// neither constructor sets it, so copies and restored objects hold DateTime.MinValue here
        /// until it is assigned.
        /// </summary>
        public DateTime DateLocal { get; set; }
        
        
        #region Properties

        /// <summary>
        /// XmlIgnore keeps this reference out of XML serialization. GetObjectData does not store it
        /// and the copy constructor does not copy it either, so it is null after either path until
        /// set again.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IStop RefOnStopOrder { get; set; }
        /// <summary>
        /// Flag that is stored, restored and copied like the others; it notifies only on a real
        /// change.
        /// </summary>
        public bool ReturnCallBack
        {
            get => _returnCallBack;
            set
            {
                if (_returnCallBack != value)
                {
                    _returnCallBack = value;
                    RaisePropertyChanged("ReturnCallBack");
                }
            }
        }
        public double PriceOtstup
        {
            get => _priceOtstup;
            set
            {
                // Double-valued setters compare with the CfgBelbeNor.MyEpsilon tolerance instead
                // of exact equality. A change no larger than that epsilon is dropped: the field
                // keeps its old value and no notification is raised.
                if (Math.Abs(_priceOtstup - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceOtstup = value;
                    RaisePropertyChanged("PriceOtstup");
                }
            }
        }
        /// <summary>
        /// String inequality compares contents, so assigning an equal string raises no
        /// notification.
        /// </summary>
        public string KillComment
        {
            get => _killComment;
            set
            {
                if (_killComment != value)
                {
                    _killComment = value;
                    RaisePropertyChanged("KillComment");
                }
            }
        }
        public double NewPriceActivation
        {
            get => _newPriceActivation;
            set
            {
                // Uses the same tolerance rule as PriceOtstup, so a very small move of this price
                // is ignored.
                if (Math.Abs(_newPriceActivation - value) > CfgBelbeNor.MyEpsilon)
                {
                    _newPriceActivation = value;
                    RaisePropertyChanged("NewPriceActivation");
                }
            }
        }
        public double NewQuantity
        {
            get => _newQuantity;
            set
            {
                // Unlike the other double properties, this one compares exactly, so even a change
                // smaller than CfgBelbeNor.MyEpsilon is stored and notified.
                if (_newQuantity != value)
                {
                    _newQuantity = value;
                    RaisePropertyChanged("NewQuantity");
                }
            }
        }
        public int NewBar
        {
            get => _newBar;
            set
            {
                // Integer comparison is exact; every different value is stored.
                if (_newBar != value)
                {
                    _newBar = value;
                    RaisePropertyChanged("NewBar");
                }
            }
        }
        public bool DontOrderInTerminal
        {
            get => _dontOrderInTerminal;
            set
            {

                if (_dontOrderInTerminal != value)
                {
                    _dontOrderInTerminal = value;
                    RaisePropertyChanged("DontOrderInTerminal");
                }
            }
        }
        public string Symbol
        {
            get => _symbol;

            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged("Symbol");
                }
            }
        }
        public string ClassCode
        {
            get => _classCode;
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged("ClassCode");
                }
            }
        }

        public DateTime Date
        {
            get => _date;

            set
            {
                // DateTime inequality compares ticks only, so a value that differs only in Kind is
                // ignored and keeps the old Kind.
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                }
            }
        }

        public DateTime SignalDate
        {
            get => _signalDate;

            set
            {
                if (_signalDate != value)
                {
                    _signalDate = value;
                    RaisePropertyChanged("SignalDate");
                }
            }
        }

        public EnumOperation Operation
        {
            get => _operation;

            set
            {
                // Enum values compare by their underlying number, so assigning the same member
                // again raises nothing.
                if (_operation != value)
                {
                    _operation = value;
                    RaisePropertyChanged("Operation");
                }
            }
        }

        public double Quantity
        {
            get => _quantity;

            set
            {
                // Worked case: if Quantity is 10 and is assigned 10 plus half of MyEpsilon, it
                // stays 10 with no notification, while 10 plus twice MyEpsilon is stored. A NaN is
                // never stored, because its difference is NaN and fails the comparison.
                if (Math.Abs(_quantity - value) > CfgBelbeNor.MyEpsilon)
                {
                    _quantity = value;
                    RaisePropertyChanged("Quantity");
                }
            }
        }
        public double Balance
        {
            get => _balance;

            set
            {
                // Same tolerance rule: a balance change within MyEpsilon is ignored, and so is a
                // NaN.
                if (Math.Abs(_balance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _balance = value;
                    RaisePropertyChanged("Balance");
                }
            }
        }

        public EnumOrderStatus Status
        {
            get => _status;

            set
            {
                // Assigning the current status again raises no notification, so listeners see only
                // real transitions.
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        public string Id
        {
            get => _id;
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        public int Bar
        {
            get => _bar;

            set
            {
                if (_bar != value)
                {
                    _bar = value;
                    RaisePropertyChanged("Bar");
                }
            }
        }
        public string Number
        {
            get => _number;

            set
            {
                if (_number != value)
                {
                    _number = value;
                    RaisePropertyChanged("Number");
                }
            }
        }
        public double Price
        {
            get => _price;

            set
            {
                // A price move of at most MyEpsilon is dropped, so repeated tiny adjustments can
                // leave the stored price unchanged.
                if (Math.Abs(_price - value) > CfgBelbeNor.MyEpsilon)
                {
                    _price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }
        public double SignalPrice
        {
            get => _signalPrice;

            set
            {
                if (Math.Abs(_signalPrice - value) > CfgBelbeNor.MyEpsilon)
                {
                    _signalPrice = value;
                    RaisePropertyChanged("SignalPrice");
                }
            }
        }
        public string SignalName
        {
            get => _signalName;

            set
            {
                if (_signalName != value)
                {
                    _signalName = value;
                    RaisePropertyChanged("SignalName");
                }
            }
        }

        public bool Kill
        {
            get => _kill;
            set
            {
                // Only a real change of the flag is stored and notified.
                if (_kill != value)
                {
                    _kill = value;
                    RaisePropertyChanged("Kill");
                }
            }
        }
        public DateTime KillDate
        {
            get => _killDate;
            set
            {
                if (_killDate != value)
                {
                    _killDate = value;
                    RaisePropertyChanged("KillDate");
                }
            }
        }

        public EnumOrderStatus StatusResult
        {
            get => _statusResult;
            set
            {
                if (_statusResult != value)
                {
                    _statusResult = value;
                    RaisePropertyChanged("StatusResult");
                }
            }
        }
        public string NumberLinkedOrder
        {
            get => _numberLinkedOrder;
            set
            {
                if (_numberLinkedOrder != value)
                {
                    _numberLinkedOrder = value;
                    RaisePropertyChanged("NumberLinkedOrder");
                }
            }
        }
        public double PriceFilled
        {
            get => _priceFilled;

            set
            {
                // Tolerance rule again: a fill price within MyEpsilon of the current value is
                // ignored.
                if (Math.Abs(_priceFilled - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceFilled = value;
                    RaisePropertyChanged("PriceFilled");
                }
            }
        }
        public double PriceActivation
        {
            get => _priceActivation;

            set
            {

                // A new activation price is stored only when it moves by more than MyEpsilon.
                if (Math.Abs(_priceActivation - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceActivation = value;
                    RaisePropertyChanged("PriceActivation");
                }
            }
        }
        public double PriceMinMax
        {
            get => _priceMinMax;

            set
            {
                // Follows the same tolerance rule as the other prices.
                if (Math.Abs(_priceMinMax - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceMinMax = value;
                    RaisePropertyChanged("PriceMinMax");
                }
            }
        }



        public bool IsAcitve
        {
            get => _isAcitve;

            set
            {

                // Only a real change of the flag is stored and notified.
                if (_isAcitve != value)
                {
                    _isAcitve = value;
                    RaisePropertyChanged("IsAcitve");
                }
            }
        }
        public bool IsHande
        {
            get => _isHande;

            set
            {

                if (_isHande != value)
                {
                    _isHande = value;
                    RaisePropertyChanged("IsHande");
                }
            }
        }
        public EnumTypeChange TypeOtstup
        {
            get => _typeOtstup;
            set
            {
                if (_typeOtstup != value)
                {
                    _typeOtstup = value;
                    RaisePropertyChanged("TypeOtstup");
                }
            }
        }
        public double PriceSpred
        {
            get => _priceSpred;

            set
            {
                // Follows the same tolerance rule as PriceOtstup.
                if (Math.Abs(_priceSpred - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceSpred = value;
                    RaisePropertyChanged("PriceSpred");
                }
            }
        }
        public EnumTypeChange TypeSpred
        {
            get => _typeSpred;
            set
            {
                if (_typeSpred != value)
                {
                    _typeSpred = value;
                    RaisePropertyChanged("TypeSpred");
                }
            }
        }

        #endregion

        #region ISerializable implemintation

        /// <summary>
        /// Writes thirty-three values under their property names, and the serialization constructor
        /// reads the same key set back, so the two lists must stay identical. Enums are added
        /// boxed, and strings may be null.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Symbol", Symbol);
            info.AddValue("ClassCode", ClassCode);
            info.AddValue("Date", Date);
            info.AddValue("SignalDate", SignalDate);
            info.AddValue("Operation", Operation);
            info.AddValue("Quantity", Quantity);
            info.AddValue("Balance", Balance);
            info.AddValue("Status", Status);
            info.AddValue("Id", Id);
            info.AddValue("Bar", Bar);
            info.AddValue("Number", Number);
            info.AddValue("Price", Price);
            info.AddValue("SignalPrice", SignalPrice);
            info.AddValue("SignalName", SignalName);
            info.AddValue("Kill", Kill);
            info.AddValue("KillDate", KillDate);
            info.AddValue("StatusResult", StatusResult);
            info.AddValue("NumberLinkedOrder", NumberLinkedOrder);
            info.AddValue("PriceFilled", PriceFilled);
            info.AddValue("PriceActivation", PriceActivation);
            info.AddValue("NewPriceActivation", NewPriceActivation);
            info.AddValue("PriceMinMax", PriceMinMax);
            info.AddValue("PriceOtstup", PriceOtstup);
            info.AddValue("PriceSpred", PriceSpred);
            info.AddValue("IsAcitve", IsAcitve);
            info.AddValue("TypeOtstup", TypeOtstup);
            info.AddValue("TypeSpred", TypeSpred);
            info.AddValue("DontOrderInTerminal", DontOrderInTerminal);
            info.AddValue("NewQuantity", NewQuantity);
            info.AddValue("NewBar", NewBar);
            info.AddValue("KillComment", KillComment);
            info.AddValue("IsHande", IsHande);
            info.AddValue("ReturnCallBack", ReturnCallBack);

        }
        #endregion

        #region Создание,сериализация,копия

        /// <summary>
        /// Leaves every value at its default: zero prices, quantities and bars, false flags, null
        /// strings, DateTime.MinValue dates and the zero value of each enum.
        /// </summary>
        public TrallingProfitTradeModel() { }

        /// <summary>
        /// копия.
        /// </summary>
        /// <param name="tptm"></param>
        public TrallingProfitTradeModel(TrallingProfitTradeModel tptm)
        {
            // Each value goes through its setter on a fresh object, so the tolerance rule applies.
            // A source double within CfgBelbeNor.MyEpsilon of zero leaves the copy at zero, except
            // NewQuantity, which compares exactly. tptm must not be null.
            Symbol = tptm.Symbol;
            ClassCode = tptm.ClassCode;
            Date = tptm.Date;
            SignalDate = tptm.SignalDate;
            Operation = tptm.Operation;
            Quantity = tptm.Quantity;
            Balance = tptm.Balance;
            Status = tptm.Status;
            Id = tptm.Id;
            Bar = tptm.Bar;
            Number = tptm.Number;
            Price = tptm.Price;
            SignalPrice = tptm.SignalPrice;
            SignalName = tptm.SignalName;

            // The kill details are copied along with the order data, so a copy of a cancelled
            // order keeps its kill state.
            Kill = tptm.Kill;
            KillDate = tptm.KillDate;
            StatusResult = tptm.StatusResult;
            NumberLinkedOrder = tptm.NumberLinkedOrder;
            PriceFilled = tptm.PriceFilled;

            PriceActivation = tptm.PriceActivation;
            NewPriceActivation = tptm.NewPriceActivation;
            PriceMinMax = tptm.PriceMinMax;
            PriceOtstup = tptm.PriceOtstup;
            PriceSpred = tptm.PriceSpred;
            IsAcitve = tptm.IsAcitve;
            TypeOtstup = tptm.TypeOtstup;
            TypeSpred = tptm.TypeSpred;
            // These fields are copied in a different order from the one GetObjectData uses; each
            // is an independent assignment, so the order does not matter.
            DontOrderInTerminal = tptm.DontOrderInTerminal;
            ReturnCallBack = tptm.ReturnCallBack;
            NewQuantity = tptm.NewQuantity;
            NewBar = tptm.NewBar;
            IsHande = tptm.IsHande;
            KillComment = tptm.KillComment;
        }
        /// <summary>
        /// Конструтор сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public TrallingProfitTradeModel(SerializationInfo info, StreamingContext context)
        {

            // Reads back every key that GetObjectData writes. A missing key makes the Get call
            // throw a SerializationException, so a property added to one method must also be added
            // to the other and to the copy constructor.
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            Date = info.GetDateTime("Date");
            SignalDate = info.GetDateTime("SignalDate");
            // Enums come back boxed from GetValue and are cast to their types.
            Operation = (EnumOperation)info.GetValue("Operation", typeof(EnumOperation));
            Quantity = info.GetDouble("Quantity");
            Balance = info.GetDouble("Balance");
            Status = (EnumOrderStatus)info.GetValue("Status", typeof(EnumOrderStatus));
            Id = info.GetString("Id");
            Bar = info.GetInt32("Bar");
            Number = info.GetString("Number");
            Price = info.GetDouble("Price");
            SignalPrice = info.GetDouble("SignalPrice");
            SignalName = info.GetString("SignalName");

            Kill = info.GetBoolean("Kill");
            KillDate = info.GetDateTime("KillDate");
            StatusResult = (EnumOrderStatus)info.GetValue("StatusResult", typeof(EnumOrderStatus));
            NumberLinkedOrder = info.GetString("NumberLinkedOrder");
            PriceFilled = info.GetDouble("PriceFilled");

            PriceActivation = info.GetDouble("PriceActivation");
            NewPriceActivation = info.GetDouble("NewPriceActivation");
            PriceMinMax = info.GetDouble("PriceMinMax");


            // Restored doubles pass through the tolerance check too, so a stored value within
            // MyEpsilon of zero stays at the default zero.
            PriceOtstup = info.GetDouble("PriceOtstup");
            PriceSpred = info.GetDouble("PriceSpred");
            IsAcitve = info.GetBoolean("IsAcitve");
            TypeOtstup = (EnumTypeChange)info.GetValue("TypeOtstup", typeof(EnumTypeChange));
            TypeSpred = (EnumTypeChange)info.GetValue("TypeSpred", typeof(EnumTypeChange));
            DontOrderInTerminal = info.GetBoolean("DontOrderInTerminal");
            IsHande = info.GetBoolean("IsHande");
            ReturnCallBack = info.GetBoolean("ReturnCallBack");
            // NewQuantity is read with GetDouble to match the double value that GetObjectData
            // wrote.
            NewQuantity = info.GetDouble("NewQuantity");
            NewBar = info.GetInt32("NewBar");
            // KillComment may come back null if it was null when saved.
            KillComment = info.GetString("KillComment");


        }
        #endregion
    }
}
