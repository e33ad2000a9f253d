/*
 * Bindable row describing one option: its underlying asset, expiry, call or put type, strike,
 * volatility, rate, premium, theoretical price and sensitivity coefficients. The class only stores
 * what it is given; no property is computed from another. For example, OptionExpirDate is not
 * derived from OptionExpiry, and TheoreticalPrice is not recalculated when Strike or Volatility
 * changes. Every setter follows one pattern: compare with the stored value using !=, and only if
 * they differ, store the new value and raise PropertyChanged for that property.
 */
using System;
using BelbeNor;

namespace Adapter.Model.Tables
{
    public class OptionDataModel : ViewModelBase
    {
        private string _baseActiveName;
        /// <summary>
        /// Базовый актив
        /// </summary>
        public string BaseActiveName
        {
            get => _baseActiveName;
            set
            {
                // Strings compare by content, so assigning an equal string raises nothing, while
                // null and an empty string count as different values.
                if (_baseActiveName != value)
                {
                    _baseActiveName = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _baseActiveCode;
        /// <summary>
        /// Код базового актива
        /// </summary>
        public string BaseActiveCode
        {
            get =>
                _baseActiveCode;
            set
            {
                if (_baseActiveCode != value)
                {
                    _baseActiveCode = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _settlePrice;
        /// <summary> Цена последней сделки с базовым активом </summary>
        public double SettlePrice
        {
            get =>
                _settlePrice;
            set
            {
                // Doubles compare exactly, with no tolerance: 1.0000000001 after 1.0 still
                // notifies. NaN never equals itself, so assigning NaN again raises PropertyChanged
                // every time.
                if (_settlePrice != value)
                {
                    _settlePrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private DateTime _optionExpiry;
        /// <summary>
        /// Дата истечения.1
        /// </summary>
        public DateTime OptionExpiry
        {
            get =>
                _optionExpiry;
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind is
                // treated as unchanged and is not stored.
                if (_optionExpiry != value)
                {
                    _optionExpiry = value;
                    RaisePropertyChanged();
                }
            }
        }
        private int _optionExpirDate;
        /// <summary>
        /// Дней до истечения
        /// </summary>
        public int OptionExpirDate
        {
            get =>
                _optionExpirDate;
            set
            {
                // A day count that stays at whatever the caller last set, 0 by default,
                // independent of OptionExpiry.
                if (_optionExpirDate != value)
                {
                    _optionExpirDate = value;
                    RaisePropertyChanged();
                }
            }
        }
        private string _optionType;
        /// <summary>
        /// Тип опциона call or put.
        /// </summary>
        public string OptionType
        {
            get =>
                _optionType;
            set
            {
                // Accepts any string; nothing here checks that it names a call or a put.
                if (_optionType != value)
                {
                    _optionType = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _volatileValue;
        /// <summary>
        /// % Волатильности
        /// </summary>
        public double VolatileValue
        {
            get =>
                _volatileValue;
            set
            {
                if (_volatileValue != value)
                {
                    // VolatileValue and Volatility below are separate fields; setting one leaves
                    // the other untouched.
                    _volatileValue = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _rateValue;
        /// <summary>
        /// % ставка
        /// </summary>
        public double RateValue
        {
            get =>
                _rateValue;
            set
            {
                if (_rateValue != value)
                {
                    _rateValue = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _premiumValue;
        /// <summary>
        /// Активная котировка.
        /// </summary>
        public double PremiumValue
        {
            get =>
                _premiumValue;
            set
            {
                if (_premiumValue != value)
                {
                    // Stored independently of TheoreticalPrice; no difference between the two is
                    // computed here.
                    _premiumValue = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _strike;
        /// <summary>
        /// Страйк
        /// </summary>
        public double Strike
        {
            get =>
                _strike;
            set
            {
                if (_strike != value)
                {
                    _strike = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _volatility;
        /// <summary>
        /// Волатильность
        /// </summary>
        public double Volatility
        {
            get =>
                _volatility;
            set
            {
                if (_volatility != value)
                {
                    _volatility = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _theoreticalPrice;
        /// <summary> Теор цена </summary>
        public double TheoreticalPrice
        {
            get =>
                _theoreticalPrice;
            set
            {
                if (_theoreticalPrice != value)
                {
                    // Stored as given; changing Strike, Volatility or RateValue does not update
                    // it.
                    _theoreticalPrice = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _deltaCoeff;
        /// <summary>
        /// Коэф. Дельта
        /// </summary>
        public double DeltaCoeff
        {
            get =>
                _deltaCoeff;
            set
            {
                if (_deltaCoeff != value)
                {
                    _deltaCoeff = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// GammaCoef is decimal while the other coefficients are double, so moving values between
        /// them needs an explicit conversion. Decimal comparison is exact and has no NaN case.
        /// </summary>
        private decimal _gammaCoef;
        /// <summary>
        /// Коэф .Гамма
        /// </summary>
        public decimal GammaCoef
        {
            get =>
                _gammaCoef;
            set
            {
                if (_gammaCoef != value)
                {
                    _gammaCoef = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _thetaCoeff;
        ///<summary> Коэф Тета.</summary>
        public double ThetaCoeff
        {
            get =>
                _thetaCoeff;
            set
            {
                if (_thetaCoeff != value)
                {
                    _thetaCoeff = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _vegaCoef;
        /// <summary>
        /// Коэф Vega.
        /// </summary>
        public double VegaCoef
        {
            get =>
                _vegaCoef;
            set
            {
                if (_vegaCoef != value)
                {
                    _vegaCoef = value;
                    RaisePropertyChanged();
                }
            }
        }
        private double _rhoCoef;
        /// <summary>
        /// Коэф.Ро
        /// </summary>
        public double RhoCoef
        {
            get =>
                _rhoCoef;
            set
            {
                if (_rhoCoef != value)
                {
                    _rhoCoef = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
