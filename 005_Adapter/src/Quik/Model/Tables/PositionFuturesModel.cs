/*
 * Represents one futures position row: firm, client code and symbol, several position and money
 * figures, and a reference to an ISecurity. Backed properties store a new value and call
 * RaisePropertyChanged with their own name only when it differs from the stored one. Account,
 * NameSymbol, ClassCode, PosLot and Security are plain auto-properties that store any value
 * without a call. A new instance starts with every double at 0, so a first assignment close enough
 * to 0 leaves the field unchanged and raises nothing.
 */
using BelbeNor.Config;
using BelbeNor.Table;
using System;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Счет
    /// Клиентский код
    /// Код бумаги
    /// Начальная чистая позиция
    /// Текущая чистая позиция
    /// Планируемая чистая позиция
    /// Вариационная маржа
    /// Эффективная цена чистой позиции
    /// Стоимость позиции
    /// </summary>
    public class PositionFuturesModel : BelbeNor.ViewModelBase, IPositionSymbol
    {
        public BelbeNor.EnumPosLot PosLot { get; set; }

        /// <summary>
        /// Every double here except BalanceMoney uses CfgBelbeNor.MyEpsilon as its change
        /// threshold. Strings and enums change on any difference.
        /// </summary>
        private string _company;
        private string _clientCode;
        private string _symbol;
        private double _enterBalance;
        private double _balance;
        private double _planEmptyPos;
        private double _variableMarga;
        private double _effectPricePos;
        private double _costPos;
        private double _balanceMoney;

        /// <summary>
        /// Код фирмы
        /// </summary>
        public string Company
        {
            get { return _company; }

            set
            {
                // String != compares contents, so null and "" differ, and switching between them
                // calls RaisePropertyChanged.
                if (_company != value)
                {
                    _company = value;
                    RaisePropertyChanged(nameof(Company));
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
        /// Код бумаги
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }

            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged(nameof(Symbol));
                }
            }
        }

        /// <summary>
        /// Начальная чистая позиция
        /// </summary>
        public double EnterBalance
        {
            get { return _enterBalance; }
            set
            {
                // For NaN the difference is NaN and the comparison is false, so NaN is stored and
                // raised on every set. The same happens when an infinite value replaces an equal
                // infinite one, because infinity minus infinity is NaN.
                if (Math.Abs(_enterBalance - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _enterBalance = value;
                RaisePropertyChanged(nameof(EnterBalance));
            }
        }

        /// <summary>
        /// Текущая чистая позиция
        /// </summary>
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

        /// <summary>
        /// Планируемая чистая позиция
        /// </summary>
        public double PlanEmptyPos
        {
            get { return _planEmptyPos; }
            set
            {
                if (Math.Abs(_planEmptyPos - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _planEmptyPos = value;
                RaisePropertyChanged(nameof(PlanEmptyPos));
            }
        }

        /// <summary>
        /// Вариационная маржа
        /// </summary>
        public double VariableMarga
        {
            get { return _variableMarga; }
            set
            {
                // The guard measures the difference from the stored value, not from the previous
                // assignment. A run of small moves, each below MyEpsilon, is held back until
                // together they exceed it, so the getter can lag the incoming figure by up to
                // MyEpsilon.
                if (Math.Abs(_variableMarga - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _variableMarga = value;
                RaisePropertyChanged(nameof(VariableMarga));
            }
        }

        public double EffectPricePos
        {
            get { return _effectPricePos; }
            set
            {
                if (Math.Abs(_effectPricePos - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _effectPricePos = value;
                RaisePropertyChanged(nameof(EffectPricePos));
            }
        }

        public double CostPos
        {
            get { return _costPos; }
            set
            {
                if (Math.Abs(_costPos - value) <= CfgBelbeNor.MyEpsilon)
                    return;

                _costPos = value;
                RaisePropertyChanged(nameof(CostPos));
            }
        }

        public string Account { get; set;}

        public string NameSymbol { get; set;}

        public string ClassCode { get; set;}

        public double BalanceMoney
        {
            get { return _balanceMoney; }
            set
            {
                // Uses a fixed 1e-07 instead of CfgBelbeNor.MyEpsilon, so changing the config
                // value does not affect it. With 100.0 stored, assigning 100.00000005 differs by
                // 5e-08 and is dropped, while 100.0000002 differs by 2e-07 and is stored and
                // raised.
                if (Math.Abs(_balanceMoney - value) <= 1e-07)
                    return;

                _balanceMoney = value;
                RaisePropertyChanged(nameof(BalanceMoney));
            }
        }

        /// <summary>
        /// Holds a reference to an instrument object. Assigning it calls nothing, and nothing in
        /// this class reads from it.
        /// </summary>
        public ISecurity Security { get; set; }
    }
}
