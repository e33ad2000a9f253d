/*
 * Holds one FORTS contract position as plain properties with backing fields. Each setter stores
 * the value unchecked and then calls RaisePropertyChanged, even when the value has not changed. No
 * property is computed from another, so callers must set every related value themselves.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// Position of a client in one FORTS contract (Transaq <forts_position>). Setters notify the tables bound to it.
/// </summary>
public class FortsPosition : ViewModelBase, IPositionSymbol
{
    private string _clientCode;
    public string ClientCode { get => _clientCode; set { _clientCode = value; RaisePropertyChanged(); } }
    private string _account;
    public string Account { get => _account; set { _account = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Secid and Symbol are set separately; nothing here looks one up from the other.
    /// </summary>
    private int _secid;
    public int Secid { get => _secid; set { _secid = value; RaisePropertyChanged(); } }
    private string _symbol;
    public string Symbol { get => _symbol; set { _symbol = value; RaisePropertyChanged(); } }
    private string _nameSymbol;
    public string NameSymbol { get => _nameSymbol; set { _nameSymbol = value; RaisePropertyChanged(); } }
    private string _classCode;
    public string ClassCode { get => _classCode; set { _classCode = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Replacing the list raises a notification, while changing its contents in place does not.
    /// </summary>
    private List<int> _marketsList;
    public List<int> MarketsList { get => _marketsList; set { _marketsList = value; RaisePropertyChanged(); } }
    private double _enterBalance;
    public double EnterBalance { get => _enterBalance; set { _enterBalance = value; RaisePropertyChanged(); } }
    private double _balance;
    public double Balance { get => _balance; set { _balance = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Long, short and Netto are stored, not computed, so Netto does not follow when CurrentLongPos
    /// or CurrentShortPos changes.
    /// </summary>
    private double _currentLongPos;
    public double CurrentLongPos { get => _currentLongPos; set { _currentLongPos = value; RaisePropertyChanged(); } }
    private double _currentShortPos;
    public double CurrentShortPos { get => _currentShortPos; set { _currentShortPos = value; RaisePropertyChanged(); } }
    private double _activeBuy;
    public double ActiveBuy { get => _activeBuy; set { _activeBuy = value; RaisePropertyChanged(); } }
    private double _activeSell;
    public double ActiveSell { get => _activeSell; set { _activeSell = value; RaisePropertyChanged(); } }
    private double _netto;
    public double Netto { get => _netto; set { _netto = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Kgo, VariableMarga and Optmargin are held as given, with no sum or check between them.
    /// </summary>
    private double _kgo;
    public double Kgo { get => _kgo; set { _kgo = value; RaisePropertyChanged(); } }
    private double _variableMarga;
    public double VariableMarga { get => _variableMarga; set { _variableMarga = value; RaisePropertyChanged(); } }
    private double _optmargin;
    public double Optmargin { get => _optmargin; set { _optmargin = value; RaisePropertyChanged(); } }
    private double _expirationpos;
    public double Expirationpos { get => _expirationpos; set { _expirationpos = value; RaisePropertyChanged(); } }
    private double _sellspotlimit;
    public double Sellspotlimit { get => _sellspotlimit; set { _sellspotlimit = value; RaisePropertyChanged(); } }
    private double _usedsellspotlimit;
    public double Usedsellspotlimit { get => _usedsellspotlimit; set { _usedsellspotlimit = value; RaisePropertyChanged(); } }
    private EnumPosLot _posLot;
    public EnumPosLot PosLot { get => _posLot; set { _posLot = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Setting Security leaves Symbol, ClassCode and NameSymbol untouched, and the reverse also
    /// holds.
    /// </summary>
    private ISecurity _security;
    public ISecurity Security { get => _security; set { _security = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Stored apart from Balance; neither is converted from the other here.
    /// </summary>
    private double _balanceMoney;
    public double BalanceMoney { get => _balanceMoney; set { _balanceMoney = value; RaisePropertyChanged(); } }
}
