using System;
using BelbeNor.Config;
using BelbeNor.Table;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Фирма
    /// Код фирмы
    /// Клиентский код (список клиентских счетов)
    /// Доступные средства
    /// </summary>
    public class LimitMoneySharesModel : BelbeNor.ViewModelBase, IMoneyLimit
    {
        /// <summary>
        /// EbsFutureAccount and FundLevel are plain auto-properties. Assigning them raises no
        /// PropertyChanged, so a bound view keeps showing the old value until it is refreshed some
        /// other way.
        /// </summary>
        public string EbsFutureAccount { get; set; }
        public double FundLevel { get; set; }

        #region Property

        private string _exchange;

        /// <summary>
        /// Код фирмы
        /// </summary>
        public string Firm
        {
            get { return _firm; }

            set
            {
                // String comparison here is by value and ordinal. Null and an empty string count
                // as different, so replacing one with the other stores it and raises a notice.
                if (_firm != value)
                {
                    _firm = value;
                    RaisePropertyChanged(nameof(Firm));
                }
            }
        }

        /// <summary>
        /// Код биржи
        /// </summary>
        public string Exchange
        {
            get { return _exchange; }

            set
            {
                if (_exchange != value)
                {
                    _exchange = value;
                    RaisePropertyChanged(nameof(Exchange));
                }
            }
        }

        private string _firm;
        private string _currency;
        private string _group;
        private string _clientCode;
        private string _account;
        private string _limitKind;
        private double _openBalance;
        private double _openLimit;
        private double _currentBalance;
        private double _currentLimit;
        private double _locked;
        private double _total;
        private double _freeMoney;
        private double _balance;
        private double _leverage;

        /// <summary>
        /// Код валюты
        /// </summary>
        public string Currency
        {
            get { return _currency; }

            set
            {
                if (_currency != value)
                {
                    _currency = value;
                    RaisePropertyChanged(nameof(Currency));
                }
            }
        }

        /// <summary>
        /// Код группы
        /// </summary>
        public string Group
        {
            get { return _group; }

            set
            {
                if (_group != value)
                {
                    _group = value;
                    RaisePropertyChanged(nameof(Group));
                }
            }
        }

        /// <summary>
        /// Код клиента
        /// </summary>
        public string ClientCode
        {
            get { return _clientCode; }
            set
            {
                if (_clientCode != value)
                {
                    _clientCode = value;
                    RaisePropertyChanged(nameof(ClientCode));
                }
            }
        }

        /// <summary>
        /// Торговый счет
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                if (_account == value)
                    return;

                _account = value;
                RaisePropertyChanged(nameof(Account));
            }
        }

        /// <summary>
        /// Вид лимита
        /// </summary>
        public string LimitKind
        {
            get { return _limitKind; }

            set
            {
                if (_limitKind != value)
                {
                    _limitKind = value;
                    RaisePropertyChanged(nameof(LimitKind));
                }
            }
        }

        public double EnterBalance
        {
            get { return _openBalance; }
            set
            {
                // A new value within CfgBelbeNor.MyEpsilon of the stored one is dropped with no
                // notice, so the stored value can lag the last assigned one by up to MyEpsilon.
                // Because a new instance starts at 0, assigning 0 or anything that close raises
                // nothing. NaN never passes this test, since any comparison with NaN is false, so
                // assigning NaN stores it and raises a notice every time.
                if (Math.Abs(_openBalance - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _openBalance = value;
                RaisePropertyChanged(nameof(EnterBalance));
            }
        }

        public double OpenLimit
        {
            get { return _openLimit; }
            set
            {
                // The same tolerance rule as EnterBalance applies to every double below. The
                // tolerance is read from CfgBelbeNor.MyEpsilon on each set, so changing that
                // value changes when all of these setters fire.
                if (Math.Abs(_openLimit - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _openLimit = value;
                RaisePropertyChanged(nameof(OpenLimit));
            }
        }

        public double CurrentBalance
        {
            get { return _currentBalance; }
            set
            {
                if (Math.Abs(_currentBalance - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _currentBalance = value;
                RaisePropertyChanged(nameof(CurrentBalance));
            }
        }

        public double CurrentLimit
        {
            get { return _currentLimit; }
            set
            {
                if (Math.Abs(_currentLimit - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _currentLimit = value;
                RaisePropertyChanged(nameof(CurrentLimit));
            }
        }

        public double Locked
        {
            get { return _locked; }
            set
            {
                if (Math.Abs(_locked - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _locked = value;
                RaisePropertyChanged(nameof(Locked));
            }
        }

        public double Total
        {
            get { return _total; }
            set
            {
                if (Math.Abs(_total - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }

        public double FreeMoney
        {
            get { return _freeMoney; }
            set
            {
                if (Math.Abs(_freeMoney - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _freeMoney = value;
                RaisePropertyChanged(nameof(FreeMoney));
            }
        }

        public double Balance
        {
            get { return _balance; }
            set
            {
                if (Math.Abs(_balance - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _balance = value;
                RaisePropertyChanged(nameof(Balance));
            }
        }

        public double Leverage
        {
            get { return _leverage; }
            set
            {
                if (Math.Abs(_leverage - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _leverage = value;
                RaisePropertyChanged(nameof(Leverage));
            }
        }

        /// <summary>
        /// Longs and Shorts are plain auto-properties with no tolerance check and no change notice.
        /// </summary>
        public double Longs { get; set; }

        public double Shorts { get; set;}

        #endregion
    }
}
