/*
 * Holds one executed trade as a change-notifying object derived from ViewModelBase and exposed
 * through IDeals: ids, instrument, client and account, side, time, price, volume, commission,
 * quantity and position. Each setter stores a value and passes the property name to
 * RaisePropertyChanged only when the value counts as changed. Quantity uses the
 * CfgBelbeNor.MyEpsilon tolerance, while Volume, Comission and Price compare doubles exactly. No
 * property is derived from another, so each has to be assigned on its own.
 */
using System;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;

namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

public class DealTrCon : ViewModelBase, IDeals
{
    bool _isMaker = false;
    public bool IsMaker
    {
        get => _isMaker;
        set
        {
            if (_isMaker != value)
            {
                _isMaker = value;
                RaisePropertyChanged("IsMaker");
            }
        }
    }
    
    int _secid;
    //id бумаги.
    public int Secid
    {
        get => _secid;
        set
        {
            if (_secid != value)
            {
                _secid = value;
                RaisePropertyChanged("Secid");
            }
        }
    }

    string _numberTrade;
    public string TradeId
    {
        get => _numberTrade;
        set
        {
            // The backing field is _numberTrade, but the event carries "TradeId", because
            // listeners match on the property name, not the field. OrderId follows the same
            // pattern with _order.
            if (_numberTrade != value)
            {
                _numberTrade = value;
                RaisePropertyChanged("TradeId");
            }
        }
    }

    string _order;
    public string OrderId
    {
        get => _order;
        set
        {
            if (_order != value)
            {
                _order = value;
                RaisePropertyChanged("OrderId");
            }
        }
    }
    
    string _classCode;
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
    
    string _symbol;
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
    
    string _сlientCode;
    //Код клиента. Указывается в случае, если заявка не своя - поле 'union' является заполненным.
    public string ClientCode
    {
        get => _сlientCode;
        set
        {
            if (_сlientCode != value)
            {
                _сlientCode = value;
                RaisePropertyChanged("ClientCode");
            }
        }
    }
    
    string _account;
    public string Account
    {
        get => _account;
        set
        {
            if (_account != value)
            {
                _account = value;
                RaisePropertyChanged("Account");
            }
        }
    }
    
    EnumOperation _operation;
    public EnumOperation Operation
    {
        get => _operation;
        set
        {
            if (_operation != value)
            {
                _operation = value;
                // nameof keeps this event name in step with the property if it is renamed. The
                // setters that pass string literals need the literal edited by hand.
                RaisePropertyChanged(nameof(Operation));
            }
        }
    }
    
    string _comment;
    public string Comment
    {
        get => _comment;
        set
        {
            if (_comment != value)
            {
                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }
    }
    
    DateTime _dateTrade;
    public DateTime DateTrade
    {
        get => _dateTrade;
        set
        {
            // DateTime != compares ticks only, so the same instant with a different DateTimeKind
            // is treated as unchanged and raises nothing.
            if (_dateTrade != value)
            {
                _dateTrade = value;
                RaisePropertyChanged(nameof(DateTrade));
            }
        }
    }

    string _brokerref;
    public string Brokerref
    {
        get => _brokerref;
        set
        {
            if (_brokerref != value)
            {
                _brokerref = value;
                RaisePropertyChanged("Brokerref");
            }
        }
    }
    
    double _volume;
    //Фактический документарный объем.
    public double Volume
    {
        get => _volume;
        set
        {
            // This is an exact comparison. Since NaN != NaN is true, assigning NaN raises Volume
            // on every assignment, while Quantity drops NaN because its Math.Abs test is false for
            // NaN.
            if (_volume != value)
            {
                _volume = value;
                RaisePropertyChanged("Volume");
            }
        }
    }
    
    double _comission;
    public double Comission
    {
        get => _comission;
        set
        {
            if (_comission != value)
            {
                _comission = value;
                RaisePropertyChanged("Comission");
            }
        }
    }
    
    double _price;
    public double Price
    {
        get => _price;
        set
        {
            // Price has no tolerance, so even a rounding-level difference stores the new price and
            // notifies.
            if (_price != value)
            {
                _price = value;
                RaisePropertyChanged("Price");
            }
        }
    }
    
    double _quantity;
    public double Quantity
    {
        get => _quantity;
        set
        {
            // Quantity uses the CfgBelbeNor.MyEpsilon tolerance instead. A change no larger than
            // that leaves the old quantity stored and raises nothing.
            if (Math.Abs(_quantity - value) > CfgBelbeNor.MyEpsilon)
            {
                _quantity = value;
                RaisePropertyChanged("Quantity");
            }
        }
    }
    
    long _currentpos;
    public long Currentpos
    {
        get => _currentpos;
        set
        {
            // Currentpos is a long compared exactly. It is not updated from Quantity or Operation,
            // so it holds only what was last assigned.
            if (_currentpos != value)
            {
                _currentpos = value;
                RaisePropertyChanged("Currentpos");
            }
        }
    }
}
