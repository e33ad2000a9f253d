/*
 * Holds one stop order as a bindable object with no logic of its own. Each property wraps a
 * private field, and each setter stores the value and then calls RaisePropertyChanged without
 * comparing it to the old one. Besides the common order fields, it keeps two groups of fields
 * prefixed Sl and Tp, so one object can carry values for both the stop-loss and the take-profit
 * part. Which group is meaningful is not decided here.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// One stop order of the Transaq <orders> data (its <stoporder> element with <stoploss>/<takeprofit>). Setters notify the tables bound to it.
/// </summary>
public class StopOrderTrConModel : ViewModelBase, IStop
{
    // transactionid
    private string _id;
    /// <summary>
    /// Id, Number and NumberOrder are three separate strings; setting one does not update the
    /// others.
    /// </summary>
    public string Id { get => _id; set { _id = value; RaisePropertyChanged(); } }
    private string _number;
    public string Number { get => _number; set { _number = value; RaisePropertyChanged(); } }
    // номер стоп-заявки на сервере
    private string _numberOrder;
    public string NumberOrder { get => _numberOrder; set { _numberOrder = value; RaisePropertyChanged(); } }
    private int _secid;
    public int Secid { get => _secid; set { _secid = value; RaisePropertyChanged(); } }
    private string _board;
    public string Board { get => _board; set { _board = value; RaisePropertyChanged(); } }
    private string _classCode;
    public string ClassCode { get => _classCode; set { _classCode = value; RaisePropertyChanged(); } }
    private string _symbol;
    public string Symbol { get => _symbol; set { _symbol = value; RaisePropertyChanged(); } }
    private string _client;
    public string Client { get => _client; set { _client = value; RaisePropertyChanged(); } }
    private string _clientCode;
    public string ClientCode { get => _clientCode; set { _clientCode = value; RaisePropertyChanged(); } }
    private string _account;
    public string Account { get => _account; set { _account = value; RaisePropertyChanged(); } }
    private string _comment;
    public string Comment { get => _comment; set { _comment = value; RaisePropertyChanged(); } }
    private EnumOperation _operation;
    public EnumOperation Operation { get => _operation; set { _operation = value; RaisePropertyChanged(); } }
    private EnumOrderStatus _status;
    public EnumOrderStatus Status { get => _status; set { _status = value; RaisePropertyChanged(); } }
    private EnumOrderStatus _result;
    /// <summary>
    /// Result has the same enum type as Status, unlike OrderTrCon, where Result is free text, so
    /// code copying between the two classes cannot assign one Result to the other directly.
    /// </summary>
    public EnumOrderStatus Result { get => _result; set { _result = value; RaisePropertyChanged(); } }
    private EnumStopOrders _typeStop;
    public EnumStopOrders TypeStop { get => _typeStop; set { _typeStop = value; RaisePropertyChanged(); } }
    private string _author;
    public string Author { get => _author; set { _author = value; RaisePropertyChanged(); } }
    private string _canceller;
    public string Canceller { get => _canceller; set { _canceller = value; RaisePropertyChanged(); } }
    // связанная заявка
    private long _linkedorderno;
    /// <summary>
    /// Linkedorderno is a long, while OrderTrCon keeps its number in the string OrderId, so
    /// relating a stop order to its order requires converting one side.
    /// </summary>
    public long Linkedorderno { get => _linkedorderno; set { _linkedorderno = value; RaisePropertyChanged(); } }
    private double _price;
    public double Price { get => _price; set { _price = value; RaisePropertyChanged(); } }
    private double _stopPrice;
    public double StopPrice { get => _stopPrice; set { _stopPrice = value; RaisePropertyChanged(); } }
    private double _quantity;
    public double Quantity { get => _quantity; set { _quantity = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Balance is a separate field from Quantity, and no code in this class keeps it within
    /// Quantity.
    /// </summary>
    private double _balance;
    public double Balance { get => _balance; set { _balance = value; RaisePropertyChanged(); } }
    private double _spread;
    public double Spread { get => _spread; set { _spread = value; RaisePropertyChanged(); } }
    private double _otstupMaxMin;
    public double OtstupMaxMin { get => _otstupMaxMin; set { _otstupMaxMin = value; RaisePropertyChanged(); } }
    private double _slActivationPrice;
    public double SlActivationPrice { get => _slActivationPrice; set { _slActivationPrice = value; RaisePropertyChanged(); } }
    private double _slOrderPrice;
    public double SlOrderPrice { get => _slOrderPrice; set { _slOrderPrice = value; RaisePropertyChanged(); } }
    private double _slQuantity;
    public double SlQuantity { get => _slQuantity; set { _slQuantity = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Slbymarket is kept as text rather than bool, so callers compare strings to read it.
    /// </summary>
    private string _slbymarket;
    public string Slbymarket { get => _slbymarket; set { _slbymarket = value; RaisePropertyChanged(); } }
    private string _slBrokerref;
    public string SlBrokerref { get => _slBrokerref; set { _slBrokerref = value; RaisePropertyChanged(); } }
    /// <summary>
    /// The Tp fields are independent of the Sl fields, so clearing one part means resetting its
    /// fields one by one, each raising its own notification.
    /// </summary>
    private double _tpActivationPrice;
    public double TpActivationPrice { get => _tpActivationPrice; set { _tpActivationPrice = value; RaisePropertyChanged(); } }
    private double _tpCorrection;
    public double TpCorrection { get => _tpCorrection; set { _tpCorrection = value; RaisePropertyChanged(); } }
    private double _tpExtremum;
    public double TpExtremum { get => _tpExtremum; set { _tpExtremum = value; RaisePropertyChanged(); } }
    private double _tpGuardSpread;
    public double TpGuardSpread { get => _tpGuardSpread; set { _tpGuardSpread = value; RaisePropertyChanged(); } }
    private double _tpLevel;
    public double TpLevel { get => _tpLevel; set { _tpLevel = value; RaisePropertyChanged(); } }
    private double _tpQuantity;
    public double TpQuantity { get => _tpQuantity; set { _tpQuantity = value; RaisePropertyChanged(); } }
    private string _tpBrokerref;
    public string TpBrokerref { get => _tpBrokerref; set { _tpBrokerref = value; RaisePropertyChanged(); } }
    /// <summary>
    /// KillCount starts at 0 and changes only by assignment; nothing here increments it.
    /// </summary>
    private int _killCount;
    public int KillCount { get => _killCount; set { _killCount = value; RaisePropertyChanged(); } }
    private DateTime _time;
    public DateTime Time { get => _time; set { _time = value; RaisePropertyChanged(); } }
    private DateTime _accepttime;
    public DateTime Accepttime { get => _accepttime; set { _accepttime = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Expdate, Validbefore and the other times hold DateTime.MinValue until set, so an order
    /// without an expiry reads as that value, not as null.
    /// </summary>
    private DateTime _expdate;
    public DateTime Expdate { get => _expdate; set { _expdate = value; RaisePropertyChanged(); } }
    private DateTime _validbefore;
    public DateTime Validbefore { get => _validbefore; set { _validbefore = value; RaisePropertyChanged(); } }
    private DateTime _dateTimeKill;
    public DateTime DateTimeKill { get => _dateTimeKill; set { _dateTimeKill = value; RaisePropertyChanged(); } }
    private bool _anotherServer;
    /// <summary>
    /// AnotherServer starts as false, and the doubles start at 0, so an unset SlQuantity or
    /// TpQuantity reads as zero.
    /// </summary>
    public bool AnotherServer { get => _anotherServer; set { _anotherServer = value; RaisePropertyChanged(); } }
}
