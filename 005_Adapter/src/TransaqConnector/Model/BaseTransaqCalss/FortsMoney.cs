/*
 * Holds one FORTS money record as plain properties with backing fields. Each setter stores the
 * value as given, with no validation, conversion or equality check, and then calls
 * RaisePropertyChanged. Assigning the value a property already has therefore still raises a
 * notification.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// Money of a client on FORTS (Transaq <forts_money>, or the union part of <mc_portfolio>). Setters notify the tables bound to it.
/// </summary>
public class FortsMoney : ViewModelBase, IMoneyLimit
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
    /// Setting this replaces the list reference; adding or removing items in place calls no setter
    /// and raises no notification.
    /// </summary>
    private List<int> _marketsList;
    public List<int> MarketsList { get => _marketsList; set { _marketsList = value; RaisePropertyChanged(); } }
    private string _typeLimit;
    public string TypeLimit { get => _typeLimit; set { _typeLimit = value; RaisePropertyChanged(); } }
    private string _currency;
    public string Currency { get => _currency; set { _currency = value; RaisePropertyChanged(); } }
    private string _exchange;
    public string Exchange { get => _exchange; set { _exchange = value; RaisePropertyChanged(); } }
    /// <summary>
    /// The balances and margin are stored independently; nothing here derives FreeMoney or Balance
    /// from the other amounts.
    /// </summary>
    private double _enterBalance;
    public double EnterBalance { get => _enterBalance; set { _enterBalance = value; RaisePropertyChanged(); } }
    private double _balance;
    public double Balance { get => _balance; set { _balance = value; RaisePropertyChanged(); } }
    private double _freeMoney;
    public double FreeMoney { get => _freeMoney; set { _freeMoney = value; RaisePropertyChanged(); } }
    private double _variableMarga;
    public double VariableMarga { get => _variableMarga; set { _variableMarga = value; RaisePropertyChanged(); } }
    private double _currentEmptyPosition;
    public double CurrentEmptyPosition { get => _currentEmptyPosition; set { _currentEmptyPosition = value; RaisePropertyChanged(); } }
}
