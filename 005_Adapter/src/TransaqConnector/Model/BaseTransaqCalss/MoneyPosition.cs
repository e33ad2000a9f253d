/*
 * Holds one stock-market money record as plain properties with backing fields. Each setter stores
 * the value unchecked and then calls RaisePropertyChanged, even when the value is unchanged.
 * Totals and limits are kept exactly as set, and no property is derived from another.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// Money of a client on the stock markets (Transaq <money_position>, or the union part of <mc_portfolio>). Setters notify the tables bound to it.
/// </summary>
public class MoneyPosition : ViewModelBase, IMoneyLimit
{
    private string _clientCode;
    public string ClientCode { get => _clientCode; set { _clientCode = value; RaisePropertyChanged(); } }
    private string _account;
    public string Account { get => _account; set { _account = value; RaisePropertyChanged(); } }
    private string _union;
    public string Union { get => _union; set { _union = value; RaisePropertyChanged(); } }
    private string _market;
    public string Market { get => _market; set { _market = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Named MarketList here rather than MarketsList as in FortsMoney, so code that reaches either
    /// type by property name must use each spelling; only replacing the list notifies.
    /// </summary>
    private List<int> _marketList;
    public List<int> MarketList { get => _marketList; set { _marketList = value; RaisePropertyChanged(); } }
    private string _asset;
    public string Asset { get => _asset; set { _asset = value; RaisePropertyChanged(); } }
    private string _group;
    public string Group { get => _group; set { _group = value; RaisePropertyChanged(); } }
    private string _limitKind;
    public string LimitKind { get => _limitKind; set { _limitKind = value; RaisePropertyChanged(); } }
    private string _currency;
    public string Currency { get => _currency; set { _currency = value; RaisePropertyChanged(); } }
    private string _exchange;
    public string Exchange { get => _exchange; set { _exchange = value; RaisePropertyChanged(); } }
    /// <summary>
    /// EnterBalance, Balance and FreeMoney are set separately; nothing here derives one from
    /// another or from Bought, Sold and the order amounts.
    /// </summary>
    private double _enterBalance;
    public double EnterBalance { get => _enterBalance; set { _enterBalance = value; RaisePropertyChanged(); } }
    private double _balance;
    public double Balance { get => _balance; set { _balance = value; RaisePropertyChanged(); } }
    private double _freeMoney;
    public double FreeMoney { get => _freeMoney; set { _freeMoney = value; RaisePropertyChanged(); } }
    private double _bought;
    public double Bought { get => _bought; set { _bought = value; RaisePropertyChanged(); } }
    private double _sold;
    public double Sold { get => _sold; set { _sold = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Ordbuy and Ordbuycond are separate values; neither includes the other here.
    /// </summary>
    private double _ordbuy;
    public double Ordbuy { get => _ordbuy; set { _ordbuy = value; RaisePropertyChanged(); } }
    private double _ordbuycond;
    public double Ordbuycond { get => _ordbuycond; set { _ordbuycond = value; RaisePropertyChanged(); } }
    private double _comission;
    public double Comission { get => _comission; set { _comission = value; RaisePropertyChanged(); } }
}
