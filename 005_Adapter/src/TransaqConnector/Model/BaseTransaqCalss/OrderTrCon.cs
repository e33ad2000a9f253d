/*
 * Holds one order's fields as a bindable object with no logic of its own. Each property is backed
 * by a private field, and its setter stores the value and then calls RaisePropertyChanged.
 * Whatever fills the object from incoming data and whatever displays it therefore work through the
 * same properties.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// One order of the Transaq <orders> data (its <order> element). Setters notify the tables bound to it.
/// </summary>
public class OrderTrCon : ViewModelBase, IOrders
{
    // номер заявки (transactionid, затем orderno)
    private string _orderId;
    /// <summary>
    /// The setter does not compare the old and new values, so assigning an unchanged value still
    /// raises a change notification; code that refreshes many orders raises one notification per
    /// assignment.
    /// </summary>
    public string OrderId { get => _orderId; set { _orderId = value; RaisePropertyChanged(); } }
    private string _userId;
    public string UserId { get => _userId; set { _userId = value; RaisePropertyChanged(); } }
    // id бумаги
    private int _secid;
    public int Secid { get => _secid; set { _secid = value; RaisePropertyChanged(); } }
    private string _board;
    public string Board { get => _board; set { _board = value; RaisePropertyChanged(); } }
    private string _classCode;
    public string ClassCode { get => _classCode; set { _classCode = value; RaisePropertyChanged(); } }
    private string _symbol;
    public string Symbol { get => _symbol; set { _symbol = value; RaisePropertyChanged(); } }
    private string _clientCode;
    public string ClientCode { get => _clientCode; set { _clientCode = value; RaisePropertyChanged(); } }
    private string _account;
    public string Account { get => _account; set { _account = value; RaisePropertyChanged(); } }
    // примечание
    private string _brokerref;
    public string Brokerref { get => _brokerref; set { _brokerref = value; RaisePropertyChanged(); } }
    private string _comment;
    public string Comment { get => _comment; set { _comment = value; RaisePropertyChanged(); } }
    private string _robotName;
    public string RobotName { get => _robotName; set { _robotName = value; RaisePropertyChanged(); } }
    private EnumOperation _operation;
    public EnumOperation Operation { get => _operation; set { _operation = value; RaisePropertyChanged(); } }
    private EnumOrderStatus _status;
    public EnumOrderStatus Status { get => _status; set { _status = value; RaisePropertyChanged(); } }
    // сообщение сервера
    private string _result;
    /// <summary>
    /// Result is free text here, whereas StopOrderTrConModel types its Result as EnumOrderStatus,
    /// like Status.
    /// </summary>
    public string Result { get => _result; set { _result = value; RaisePropertyChanged(); } }
    private double _price;
    public double Price { get => _price; set { _price = value; RaisePropertyChanged(); } }
    private double _quantity;
    public double Quantity { get => _quantity; set { _quantity = value; RaisePropertyChanged(); } }
    private double _quantityRemaining;
    /// <summary>
    /// QuantityRemaining is set independently of Quantity; nothing here keeps it at or below
    /// Quantity.
    /// </summary>
    public double QuantityRemaining { get => _quantityRemaining; set { _quantityRemaining = value; RaisePropertyChanged(); } }
    // скрытое количество
    private int _hidden;
    public int Hidden { get => _hidden; set { _hidden = value; RaisePropertyChanged(); } }
    private DateTime _time;
    /// <summary>
    /// Until assigned, the time fields hold default(DateTime), that is DateTime.MinValue, and the
    /// strings hold null, so consumers must treat those values as not set rather than as real data.
    /// </summary>
    public DateTime Time { get => _time; set { _time = value; RaisePropertyChanged(); } }
    private DateTime _accepttime;
    public DateTime Accepttime { get => _accepttime; set { _accepttime = value; RaisePropertyChanged(); } }
    private DateTime _withdrawtime;
    public DateTime Withdrawtime { get => _withdrawtime; set { _withdrawtime = value; RaisePropertyChanged(); } }
    private DateTime _dateTimeKill;
    public DateTime DateTimeKill { get => _dateTimeKill; set { _dateTimeKill = value; RaisePropertyChanged(); } }
    private bool _anotherServer;
    /// <summary>
    /// AnotherServer starts as false and, like every field here, changes only through its setter.
    /// </summary>
    public bool AnotherServer { get => _anotherServer; set { _anotherServer = value; RaisePropertyChanged(); } }
}
