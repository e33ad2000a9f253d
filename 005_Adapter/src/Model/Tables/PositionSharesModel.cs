using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;
using System;

namespace Adapter.Model.Tables
{
    /// <summary>
    /// Bindable security position row. Double setters ignore changes within an epsilon, while int
    /// and string setters compare exactly.
    /// </summary>
    public class PositionSharesModel : ViewModelBase, IPositionSymbol
    {

        /// <summary>
        /// LastTimeUpdate and TypeLimit are plain auto-properties, so changing them does not notify
        /// bindings.
        /// </summary>
        public DateTime LastTimeUpdate { get; set; }

        public string TypeLimit { get; set; }

        public EnumPosLot PosLot { get; set; }

        #region Поля модели

        ///<summary> Код фирмы</summary>
        private string _firm;
        ///<summary> Код фирмы</summary>
        public string Firm
        {
            get => _firm;
            set
            {
                if (_firm != value)
                {
                    _firm = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary>Название инструмента.||||</summary>
        private string _nameSymbol;
        ///<summary>Название инструмента.||||</summary>
        public string NameSymbol
        {
            get => _nameSymbol;
            set
            {
                if (_nameSymbol != value)
                {
                    _nameSymbol = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary>Тикер инструмента.||||</summary>
        private string _symbol;
        ///<summary>Тикер инструмента.||||</summary>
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
        ///<summary>Код торговой площадки.||||</summary>
        private string _classCode;
        ///<summary>Код торговой площадки.||||</summary>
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
        ///<summary>Торговый счёт.||||</summary>
        private string _account;
        ///<summary>Торговый счёт.||||</summary>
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
        ///<summary>Код торгового Торговый счет(счёт этой строки).||||</summary>
        private string _clientCode;
        ///<summary>Код торгового Торговый счет(счёт этой строки).||||</summary>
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
        ///<summary>Входящий остаток.||||</summary>
        private double _enterBalance;
        ///<summary>Входящий остаток.||||</summary>
        public double EnterBalance
        {
            get => _enterBalance;
            set
            {
                // A change no larger than CfgBelbeNor.MyEpsilon is dropped: it is neither stored
                // nor notified. Repeated tiny adjustments therefore never add up, because each one
                // is compared against the old stored value.
                if (Math.Abs(_enterBalance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _enterBalance = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Входящий лимит(Открытые позиции по бумагам на начало сессии).||||</summary>
        private double _enterLimit;
        ///<summary> Входящий лимит(Открытые позиции по бумагам на начало сессии).||||</summary>
        public double EnterLimit
        {
            get => _enterLimit;
            set
            {
                if (Math.Abs(_enterLimit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _enterLimit = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Текущий остаток по счёту <i>AccountID_int</i>; для инструментов, по которым ведется безадрес (например, инструменты класса TQBR) учитывается сумма остатков по всем счетам клиента.||||</summary>
        private double _currentOst;
        ///<summary> Текущий остаток по счёту <i>AccountID_int</i>; для инструментов, по которым ведется безадрес (например, инструменты класса TQBR) учитывается сумма остатков по всем счетам клиента.||||</summary>
        public double CurrentOst
        {
            get => _currentOst;
            set
            {
                if (Math.Abs(_currentOst - value) > CfgBelbeNor.MyEpsilon)
                {
                    _currentOst = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary>Текущий лимит (текущий остаток + сальдо сделок).||||</summary>
        private double _currentLimit;
        ///<summary>Текущий лимит (текущий остаток + сальдо сделок).||||</summary>
        public double CurrentLimit
        {
            get => _currentLimit; set
            {
                if (Math.Abs(_currentLimit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _currentLimit = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Заблокированное для исполнения кол-во. <i>Для некоторых срочных контрактов (GBR, GBM, SVM, SRM, SPY) объёмы могут быть уменьшены (если есть лонг по базовому активу)</i>.||||</summary>
        private int _block;
        ///<summary> Заблокированное для исполнения кол-во. <i>Для некоторых срочных контрактов (GBR, GBM, SVM, SRM, SPY) объёмы могут быть уменьшены (если есть лонг по базовому активу)</i>.||||</summary>
        public int Block
        {
            // Block, Full and Available are set separately, so the relation Full = Block +
            // Available is not enforced here.
            get => _block;
            set
            {
                if (_block != value)
                {
                    _block = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Полный объём ([заблокированное для исполнения] + [доступное для исполнения] = [полный]).||||</summary>
        private int _full;
        ///<summary> Полный объём ([заблокированное для исполнения] + [доступное для исполнения] = [полный]).||||</summary>
        public int Full
        {
            get => _full;
            set
            {
                if (_full != value)
                {
                    _full = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Доступный объём, [доступное для исполнения] = [полный] - [заблокированное для исполнения].||||</summary>
        private int _available;
        ///<summary> Доступный объём, [доступное для исполнения] = [полный] - [заблокированное для исполнения].||||</summary>
        public int Available
        {
            get => _available;
            set
            {
                if (_available != value)
                {
                    _available = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Остаток средств(Количество открытых позиций на текущую дату).||||</summary>
        private double _balance;
        ///<summary> Остаток средств(Количество открытых позиций на текущую дату).||||</summary>
        public double Balance
        {
            get => _balance;
            set
            {
                if (Math.Abs(_balance - value) > CfgBelbeNor.MyEpsilon)
                {
                    _balance = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Цена приобретения позиции.||||</summary>
        private double _priceAcquisition;
        ///<summary> Цена приобретения позиции.||||</summary>
        public double PriceAcquisition
        {
            get => _priceAcquisition;
            set
            {
                if (Math.Abs(_priceAcquisition - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceAcquisition = value;
                    RaisePropertyChanged();
                }
            }
        }
        ///<summary> Стоимость позиции.||||</summary>
        private double _balanceMoney;
        ///<summary> Стоимость позиции.||||</summary>
        public double BalanceMoney
        {
            get => _balanceMoney;
            set
            {
                // Uses a fixed threshold of 1e-07 instead of CfgBelbeNor.MyEpsilon, so it can
                // react differently from the other double setters.
                if (Math.Abs(_balanceMoney - value) > 1e-07)
                {
                    _balanceMoney = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion
        /// <summary>
        /// Security does not notify on change, so bindings on it do not refresh when it is
        /// reassigned.
        /// </summary>
        public ISecurity Security { get; set; }
    }

}
