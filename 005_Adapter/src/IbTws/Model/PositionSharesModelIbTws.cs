/*
 * Holds one position in an instrument as a bindable object documented from IPositionSymbol: text
 * identifiers, two balances, a money balance and an average price. Each of these properties writes
 * its field and calls RaisePropertyChanged only when the value changes. Strings are compared
 * exactly, while the doubles use three tolerances: CfgBelbeNor.MyEpsilon for EnterBalance and
 * Balance, double.Epsilon for Avgprice and a fixed 1e-7 for BalanceMoney. LastTimeUpdate, PosLot
 * and Security are plain auto-properties, so writes to them raise no notification.
 */
namespace Adapter.IbTws.Model
{
    using System;
    using BelbeNor;
    using BelbeNor.Config;
    using BelbeNor.Table;

    /// <summary>
    /// Позиция по инструменту.
    /// </summary>
    public class PositionSharesModelIbTws : ViewModelBase, IPositionSymbol
    {
        /// <summary>
        /// Время последнего обновления.
        /// </summary>
        public DateTime LastTimeUpdate { get; set; }

        /// <inheritdoc cref="IPositionSymbol.PosLot" />
        public EnumPosLot PosLot { get; set; }

        /// <inheritdoc cref="IPositionSymbol.NameSymbol" />
        public string NameSymbol
        {
            get => _nameSymbol;
            set
            {
                // NameSymbol and Symbol have separate fields, and setting one never changes the
                // other.
                if (_nameSymbol != value)
                {
                    _nameSymbol = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _nameSymbol;

        /// <inheritdoc cref="IPositionSymbol.Symbol" />
        public string Symbol
        {
            get => _symbol;
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _symbol;

        /// <inheritdoc cref="IPositionSymbol.ClientCode" />
        public string ClientCode
        {
            get => _clientCode;
            set
            {
                if (_clientCode != value)
                {
                    _clientCode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _clientCode;

        /// <inheritdoc cref="IPositionSymbol.Account" />
        public string Account
        {
            get => _account;
            set
            {
                if (_account != value)
                {
                    _account = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _account;

        /// <inheritdoc cref="IPositionSymbol.EnterBalance" />
        public double EnterBalance
        {
            get => _enterBalance;
            set
            {
                // A change no larger than CfgBelbeNor.MyEpsilon is ignored, and a NaN write is
                // never stored.
                if (Math.Abs(_enterBalance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _enterBalance = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _enterBalance;

        /// <inheritdoc cref="IPositionSymbol.Balance" />
        public double Balance
        {
            get => _balance;
            set
            {
                // Balance and EnterBalance are independent. Writing Balance never updates
                // EnterBalance, and neither setter reads the other, although both use the same
                // MyEpsilon test.
                if (Math.Abs(_balance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _balance = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _balance;

        public string ClassCode
        {
            get => _classCode;
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _classCode;

        public string Currency
        {
            get => _currency;
            set
            {
                if (_currency != value)
                {
                    _currency = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _currency;

        public double Avgprice
        {
            get => _avgprice;
            set
            {
                // Avgprice compares against double.Epsilon, so almost any change is stored,
                // including differences far below the tolerance used for the balances.
                if (Math.Abs(_avgprice - value) > double.Epsilon)
                {
                    _avgprice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _avgprice;

        public double BalanceMoney
        {
            get => _balanceMoney;
            set
            {
                // A fixed tolerance of 1e-7. With a stored 250.0, an incoming 250.00000005 differs
                // by 5e-8 and is dropped, while 250.0000002 differs by 2e-7 and is stored with a
                // notification.
                if (Math.Abs(_balanceMoney - value) > 1e-7)
                {
                    _balanceMoney = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _balanceMoney;

        /// <inheritdoc />
        public ISecurity Security { get; set; }
    }
}
