/*
 * Holds one client position in one security as a bindable object. Every property wraps a private
 * field, and each setter stores the value and then calls RaisePropertyChanged without comparing it
 * to the old one.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// Position of a client in one security on the stock markets (Transaq <sec_position>). Setters notify the tables bound to it.
/// </summary>
public class SecPosition : ViewModelBase, IPositionSymbol
{
    private string _clientCode;
    public string ClientCode { get => _clientCode; set { _clientCode = value; RaisePropertyChanged(); } }
    private string _account;
    public string Account { get => _account; set { _account = value; RaisePropertyChanged(); } }
    private int _secid;
    public int Secid { get => _secid; set { _secid = value; RaisePropertyChanged(); } }
    private string _symbol;
    public string Symbol { get => _symbol; set { _symbol = value; RaisePropertyChanged(); } }
    private string _nameSymbol;
    public string NameSymbol { get => _nameSymbol; set { _nameSymbol = value; RaisePropertyChanged(); } }
    private string _classCode;
    public string ClassCode { get => _classCode; set { _classCode = value; RaisePropertyChanged(); } }
    private int _market;
    public int Market { get => _market; set { _market = value; RaisePropertyChanged(); } }
    private string _register;
    public string Register { get => _register; set { _register = value; RaisePropertyChanged(); } }
    /// <summary>
    /// The balance and order amounts are separate doubles and none is computed from the others
    /// here, so Balance is not derived from EnterBalance, Bought and Sold unless the caller sets it
    /// that way.
    /// </summary>
    private double _enterBalance;
    public double EnterBalance { get => _enterBalance; set { _enterBalance = value; RaisePropertyChanged(); } }
    private double _balance;
    public double Balance { get => _balance; set { _balance = value; RaisePropertyChanged(); } }
    private double _bought;
    public double Bought { get => _bought; set { _bought = value; RaisePropertyChanged(); } }
    private double _sold;
    public double Sold { get => _sold; set { _sold = value; RaisePropertyChanged(); } }
    private double _ordbuy;
    public double Ordbuy { get => _ordbuy; set { _ordbuy = value; RaisePropertyChanged(); } }
    private double _ordsell;
    public double Ordsell { get => _ordsell; set { _ordsell = value; RaisePropertyChanged(); } }
    private double _saldomin;
    public double Saldomin { get => _saldomin; set { _saldomin = value; RaisePropertyChanged(); } }
    private EnumPosLot _posLot;
    public EnumPosLot PosLot { get => _posLot; set { _posLot = value; RaisePropertyChanged(); } }
    /// <summary>
    /// Security holds a reference, and its setter raises a notification only when a different
    /// reference is assigned, not when members of the referenced object change.
    /// </summary>
    private ISecurity _security;
    public ISecurity Security { get => _security; set { _security = value; RaisePropertyChanged(); } }
    /// <summary>
    /// BalanceMoney, like the other doubles, starts at 0, and the strings start as null until set,
    /// so an unfilled position reads as zero rather than as missing.
    /// </summary>
    private double _balanceMoney;
    public double BalanceMoney { get => _balanceMoney; set { _balanceMoney = value; RaisePropertyChanged(); } }
}
