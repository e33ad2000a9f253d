/*
 * Holds one trade's statistics record: direction, instrument, quantities, entry and exit times,
 * bars and prices, profit figures and excursion values, with most measures kept twice, once for
 * the simulated fill and once under a Real name. Each property with a backing field raises
 * PropertyChanged through ViewModelBase only when its value changes, and doubles count as changed
 * only beyond CfgBelbeNor.MyEpsilon. GetObjectData and the SerializationInfo constructor form a
 * keyed round trip for binary serialization, and the copy constructor duplicates nearly the same
 * set of values through the setters. Values outside that set, such as the robot and strategy
 * names, signal times, Slippage and Repo, come back at their defaults after a binary round trip or
 * a copy.
 */
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;
using BelbeNor.Table;
using PRIVALIN.Resources;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
 
namespace ScriptSolution.Model.Statistics
{
    /// <summary>
    /// сериализуемый класс сделки
    /// </summary>
    [Serializable]
    public class StatisticDeals : ViewModelBase, IStatisticDeal, ISerializable
    {
        /// <summary>
        /// Явяется ли сделка открытой
        /// </summary>
        private bool _isDealOpen;
        /// <summary>
        /// Номер сделки
        /// </summary>
        private int _numberDeal;
        /// <summary>
        /// Тип направления торговли
        /// </summary>
        private EnumDirectionTrade _typeDirection;
        /// <summary>
        /// Покупка или продажа?
        /// </summary>
        private bool _isLong;
        /// <summary>
        /// Инструмент
        /// </summary>
        private string _symbol;
        /// <summary>
        /// Класс-код инструмента
        /// </summary>
        private string _classCode;
        /// <summary>
        /// Количество инструмента
        /// </summary>
        private double _quantity;
        /// <summary>
        /// Количество позиции на момент закрытия
        /// </summary>
        private double _quantityClose;
        /// <summary>
        /// Время входа
        /// </summary>
        private DateTime _dateTimeEnter;
        /// <summary>
        /// Сигнал входа
        /// </summary>
        private DateTime _signalDateTimeEnter;
        /// <summary>
        /// Сигнал входа
        /// </summary>
        private string _signalEnter;
        /// <summary>
        /// Время выхода
        /// </summary>
        private DateTime _dateTimeExit;
        /// <summary>
        /// Время выхода
        /// </summary>
        private DateTime _signalDateTimeExit;
        /// <summary>
        /// Сигнал выхода
        /// </summary>
        private string _signalExit;
        /// <summary>
        /// Признак закрытия сделки
        /// </summary>
        private bool _isDealClose;
        /// <summary>
        /// Дополнительная информаци
        /// </summary>
        private string _info;
        /// <summary>
        /// Комиссия в валюте
        /// </summary>
        private double _comission;
        /// <summary>
        /// Бар входа
        /// </summary>
        private int _barEnter;
        /// <summary>
        /// Бар выхода
        /// </summary>
        private int _barExit;
        /// <summary>
        /// Цена входа
        /// </summary>
        private double _priceEnter;
        /// <summary>
        /// Предварительная цена входа
        /// </summary>
        private double _signalPriceEnter;
        /// <summary>
        /// Цена выхода
        /// </summary>
        private double _priceExit;
        /// <summary>
        /// Цена входа текущая
        /// </summary>
        private double _priceEnterCurrent;
        /// <summary>
        /// Цена выхода текущая
        /// </summary>
        private double _priceExitCurrent;
        /// <summary>
        /// Прибыль в валюте инструмента
        /// </summary>
        private double _profitLoss;
        /// <summary>
        /// Прибыль в пунктах
        /// </summary>
        private double _profitLossPoint;
        /// <summary>
        /// Прибыль в процентах
        /// </summary>
        private double _profitLossPercents;
        /// <summary>
        /// Прибыль без учета комиссии
        /// </summary>
        private double _grossProfitLoss;
        /// <summary>
        /// Бар удержания позиции
        /// </summary>
        private int _barHoldPosition;
        /// <summary>
        /// Мах возможная прибыль в процентах
        /// </summary>
        private double _mfe;
        /// <summary>
        /// Max возможная прибыль в пунктах
        /// </summary>
        private double _mfePoint;
        /// <summary>
        /// Мax возможный убыток в процентах
        /// </summary>
        private double _mae;
        /// <summary>
        /// Мах возможный убыток в пунктах
        /// </summary>
        private double _maePoint;
        /// <summary>
        /// Реальная цена входа
        /// </summary>
        private double _realPriceEnter;
        /// <summary>
        /// Реальная цена выхода
        /// </summary>
        private double _realPriceExit;
        /// <summary>
        /// Реальная прибыль в валюте инструмента
        /// </summary>
        private double _realProfitLoss;
        /// <summary>
        /// Реальная прибыль в пунктах
        /// </summary>
        private double _realProfitLossPoint;
        /// <summary>
        /// Реальная прибыль в процентах
        /// </summary>
        private double _realProfitLossPercents;
        /// <summary>
        /// Реальная прибыль без учета комиссии
        /// </summary>
        private double _realGrossProfitLoss;
        /// <summary>
        /// Реальное проскальзывание на входе
        /// </summary>
        private double _realSlippageEnter;
        /// <summary>
        /// Реальное проскальзывание на выходе
        /// </summary>
        private double _realSlippageExit;
        /// <summary>
        /// Реальное проскальзывание на входе %
        /// </summary>
        private double _realSlippagePercentEnter;
        /// <summary>
        /// Реальное проскальзывание на выходе %
        /// </summary>
        private double _realSlippagePercentExit;
        /// <summary>
        /// Реальный Мах возможная прибыль в процентах
        /// </summary>
        private double _realMfe;
        /// <summary>
        /// Реальный Max возможная прибыль в пунктах
        /// </summary>
        private double _realMfePoint;
        /// <summary>
        /// Реальный Мax возможный убыток в процентах
        /// </summary>
        private double _realMae;
        /// <summary>
        /// Реальный Мах возможный убыток в пунктах
        /// </summary>
        private double _realMaePoint;
        /// <summary>
        /// Время  удержания позиции
        /// </summary>
        private int _timeHoldPosition;
        /// <summary>
        /// Комиссия
        /// </summary>
        private double _commission;
        /// <summary>
        /// Робот
        /// </summary>
        public string NameRobot { get; set; }

        /// <summary>
        /// Стратегия
        /// </summary>
        public string NameStratetgy { get; set; }

        /// <summary>
        /// Стратегия уже заврешила обработку сделки.
        /// Сделка может быть закрыта, но статистика в робота еще не записана.
        /// Для перехода сделки в архив
        /// </summary>
        [XmlIgnore]
        public bool IsClearDeal { get; set; }
        /// <summary>
        /// Флаг определяет добавлена ли сделка в общую статистику
        /// </summary>
        public bool IsDealAddToDayStatistic { get; set; }

        /// <summary>
        /// Оценочная цена входа - нужно для сиентиллятора 
        /// </summary>
        public double PriceEnterQoutation { get; set; }
        /// <summary>
        /// Оценочная цена выхода
        /// </summary>
        public double PriceExitQoutation { get; set; }

        /// <summary>
        /// Реальная оценочная цена входа
        /// </summary>
        public double RealPriceEnterQoutation { get; set; }
        /// <summary>
        /// Реальная оценочная цена выхода
        /// </summary>
        public double RealPriceExitQoutation { get; set; }

        /// <summary>
        /// Количество перестановок входной заявки для попадания в bidAsk
        /// </summary>
        public int CountMoveEnter { get { return _countMoveEnter; }
            // The setter pattern used throughout: the backing field is written and PropertyChanged
            // raised only when the new value differs, so assigning the same count again is silent
            // and bound views are not refreshed.
            set
            {
                if (_countMoveEnter != value)
                {
                    _countMoveEnter = value;
                    RaisePropertyChanged(nameof(CountMoveEnter));
                }
            }
        }
        /// <summary>
        /// Количество прерваний выставления входной заявки на вход BySellStop
        /// </summary>
        public int CountAbortPostOnlyEnter { get { return _countAbortPostOnlyEnter; }
            set
            {
                if (_countAbortPostOnlyEnter != value)
                {
                    _countAbortPostOnlyEnter = value;
                    RaisePropertyChanged(nameof(CountAbortPostOnlyEnter));
                }
            }
        }

        /// <summary>
        /// Backing fields for the two entry counters; the class writes them only through the
        /// setters above, including in both non-default constructors, so every change passes the
        /// equality check.
        /// </summary>
        private int _countMoveEnter;
        private int _countAbortPostOnlyEnter;

        /// <summary>
        /// Количество перестановок входной заявки для попадания в bidAsk
        /// </summary>
        public int CountMoveExit { get { return _countMoveExit; }
            set
            {
                if (_countMoveExit != value)
                {
                    _countMoveExit = value;
                    RaisePropertyChanged(nameof(CountMoveExit));
                }
            }
        }
        /// <summary>
        /// Количество прерваний выставления входной заявки на вход BySellStop
        /// </summary>
        public int CountAbortPostOnlyExit
        {
            // Exit counters mirror the entry pair and are serialized, deserialized and copied
            // under the keys CountMoveExit and CountAbortPostOnlyExit.
            get { return _countAbortPostOnlyExit; }
            set
            {
                if (_countAbortPostOnlyExit != value)
                {
                    _countAbortPostOnlyExit = value;
                    RaisePropertyChanged(nameof(CountAbortPostOnlyExit));
                }
            }
        }

        private int _countMoveExit;
        private int _countAbortPostOnlyExit;

        /// <summary>
        /// Комиссия
        /// </summary>
        public double Commission
        {
            // Commission has its own backing field, separate from Comission below; setting one
            // leaves the other unchanged, and only Comission is written by GetObjectData and
            // carried by the copy constructor.
            get { return _commission; }
            set
            {
                // Doubles are compared with a tolerance: when the new value lies within
                // CfgBelbeNor.MyEpsilon of the stored one, the assignment is dropped, the old
                // value stays and no event fires. A NaN value is dropped too, because a comparison
                // involving NaN is false.
                if (Math.Abs(_commission - value) > CfgBelbeNor.MyEpsilon)
                {
                    _commission = value;
                    RaisePropertyChanged(nameof(Commission));
                }
            }
        }

        /// <summary>
        /// Auto-properties such as Slippage and Repo raise no PropertyChanged and are absent from
        /// GetObjectData and the copy constructor, so a binary round trip or a copy leaves them at
        /// 0.
        /// </summary>
        public double Slippage { get; set; }
        /// <summary>
        /// Доходность операций РЕПО (Только для фьючерсов в пунктах цены)
        /// </summary>
        public double Repo { get; set; }

        /// <summary>
        /// Явяется ли сделка открытой
        /// </summary>
        public bool IsDealOpen
        {
            get { return _isDealOpen; }
            set
            {
                // IsDealOpen and IsDealClose are independent flags; no setter keeps them opposite,
                // so a record can hold both true or both false, depending on what callers assign.
                if (_isDealOpen != value)
                {
                    _isDealOpen = value;
                    RaisePropertyChanged(nameof(IsDealOpen));
                }
            }
        }

        /// <summary>
        /// Мax возможный убыток в пунктах
        /// </summary>
        public double MaePoint
        {
            get { return _maePoint; }
            set
            {
                // Point-based excursions pass the same epsilon check as the percent values Mae and
                // Mfe; the two are stored separately and no setter derives one from the other.
                if (Math.Abs(_maePoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _maePoint = value;
                    RaisePropertyChanged(nameof(MaePoint));
                }
            }
        }
        /// <summary>
        /// Max возможная прибыль в пунктах
        /// </summary>
        public double MfePoint
        {
            get { return _mfePoint; }
            set
            {
                if (Math.Abs(_mfePoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _mfePoint = value;
                    RaisePropertyChanged(nameof(MfePoint));
                }
            }
        }
        /// <summary>
        /// комиссия
        /// </summary>
        public double Comission
        {
            get { return _comission; }
            set
            {
                // Comission is the commission value that is serialized and copied; a change
                // smaller than MyEpsilon, such as the same fee recomputed with rounding noise, is
                // ignored.
                if (Math.Abs(_comission - value) > CfgBelbeNor.MyEpsilon)
                {
                    _comission = value;
                    RaisePropertyChanged(nameof(Comission));
                }
            }
        }

        /// <summary>
        /// Бар входа
        /// </summary>
        public int BarEnter
        {
            get { return _barEnter; }
            set
            {
                // Bar indexes are plain ints taken as given; no range check is made, so zero or
                // negative values are stored like any other.
                if (_barEnter != value)
                {
                    _barEnter = value;
                    RaisePropertyChanged(nameof(BarEnter));
                }
            }
        }

        /// <summary>
        /// Бар выхода
        /// </summary>
        public int BarExit
        {
            get { return _barExit; }
            set
            {
                if (_barExit != value)
                {
                    _barExit = value;
                    RaisePropertyChanged(nameof(BarExit));
                }
            }
        }

        /// <summary>
        /// Бар удержания позиции
        /// </summary>
        public int BarHoldPosition
        {
            get
            {
                return _barHoldPosition;
            }
            set
            {
                // BarHoldPosition is stored as given rather than computed, so BarEnter 10 and
                // BarExit 15 do not set it to 5; callers must keep it consistent themselves.
                if (_barHoldPosition != value)
                {
                    _barHoldPosition = value;
                    RaisePropertyChanged(nameof(BarHoldPosition));
                }
            }
        }

        /// <summary>
        /// Признак закрытия сделки
        /// </summary>
        public bool IsDealClose { get { return _isDealClose; }
            set
            {
                if (_isDealClose != value)
                {
                    _isDealClose = value;
                    RaisePropertyChanged(nameof(IsDealClose));
                }
            }
        }

        /// <summary>
        /// Номер сделки
        /// </summary>
        public int NumberDeal { get { return _numberDeal; }
            set
            {
                // NumberDeal is not checked for uniqueness here; two records may carry the same
                // number.
                if (_numberDeal != value)
                {
                    _numberDeal = value;
                    RaisePropertyChanged(nameof(NumberDeal));
                }
            }
        }

        /// <summary>
        /// Тип направления торговли
        /// </summary>
        public EnumDirectionTrade TypeDirection
        {
            get { return _typeDirection; }
            set
            {
                // Enum values compare by their underlying number, so reassigning the same
                // EnumDirectionTrade member raises nothing.
                if (_typeDirection != value)
                {
                    _typeDirection = value;
                    RaisePropertyChanged(nameof(TypeDirection));
                }
            }
        }

        /// <summary>
        /// Покупка или продажа?
        /// </summary>
        public bool IsLong
        {
            get { return _isLong; }
            set
            {
                // IsLong is kept apart from TypeDirection and nothing in this class checks that
                // the two agree.
                if (_isLong != value)
                {
                    _isLong = value;
                    RaisePropertyChanged(nameof(IsLong));
                }
            }
        }

        /// <summary>
        /// Инструмент
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                // The != test on strings compares text, so an equal string from another source
                // raises nothing, while null and an empty string count as different values.
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged(nameof(Symbol));
                }
            }
        }

        /// <summary>
        /// Класс-код инструмента
        /// </summary>
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged(nameof(ClassCode));
                }
            }
        }

        /// <summary>
        /// Количество инструмента
        /// </summary>
        public double Quantity
        {
            get { return _quantity; }
            set
            {
                // Quantity and QuantityClose are doubles, so fractional amounts are kept; a change
                // smaller than MyEpsilon is lost instead of being stored.
                if (Math.Abs(_quantity - value) > CfgBelbeNor.MyEpsilon)
                {
                    _quantity = value;
                    RaisePropertyChanged(nameof(Quantity));
                }
            }
        }

        /// <summary>
        /// Количество позиции на момент закрытия
        /// </summary>
        public double QuantityClose
        {
            get { return _quantityClose; }
            set
            {
                if (Math.Abs(_quantityClose - value) > CfgBelbeNor.MyEpsilon)
                {
                    _quantityClose = value;
                    RaisePropertyChanged(nameof(QuantityClose));
                }
            }
        }

        /// <summary>
        /// Время входа
        /// </summary>
        public DateTime DateTimeEnter
        {
            get { return _dateTimeEnter; }
            set
            {
                // DateTime inequality compares ticks only, so a value with the same ticks but a
                // different Kind is treated as unchanged and the stored Kind remains.
                if (_dateTimeEnter != value)
                {
                    _dateTimeEnter = value;
                    RaisePropertyChanged(nameof(DateTimeEnter));
                }
            }
        }

        /// <summary>
        /// Сигнал входа
        /// </summary>
        public DateTime SignalDateTimeEnter
        {
            // SignalDateTimeEnter, SignalDateTimeExit and SignalPriceEnter are neither written by
            // GetObjectData nor copied, so they return to DateTime.MinValue or 0 after a binary
            // round trip or a copy.
            get { return _signalDateTimeEnter; }
            set
            {
                if (_signalDateTimeEnter != value)
                {
                    _signalDateTimeEnter = value;
                    RaisePropertyChanged(nameof(SignalDateTimeEnter));
                }
            }
        }

        /// <summary>
        /// Сигнал входа
        /// </summary>
        public string SignalEnter
        {
            get { return _signalEnter; }
            set
            {
                if (_signalEnter != value)
                {
                    _signalEnter = value;
                    RaisePropertyChanged(nameof(SignalEnter));
                }
            }
        }

        /// <summary>
        /// Время выхода
        /// </summary>
        public DateTime DateTimeExit
        {
            get { return _dateTimeExit; }
            set
            {
                if (_dateTimeExit != value)
                {
                    _dateTimeExit = value;
                    RaisePropertyChanged(nameof(DateTimeExit));
                }
            }
        }
        /// <summary>
        /// Время выхода
        /// </summary>
        public DateTime SignalDateTimeExit
        {
            get { return _signalDateTimeExit; }
            set
            {
                if (_signalDateTimeExit != value)
                {
                    _signalDateTimeExit = value;
                    RaisePropertyChanged(nameof(SignalDateTimeExit));
                }
            }
        }

        /// <summary>
        /// Дополнительная информаци
        /// </summary>
        public string Info
        {
            get { return _info; }
            set
            {
                // Info is serialized and deserialized but is the one serialized value that the
                // copy constructor leaves out, so a copy starts with Info null.
                if (_info != value)
                {
                    _info = value;
                    RaisePropertyChanged(nameof(Info));
                }
            }
        }

        /// <summary>
        /// Сигнал выхода
        /// </summary>
        public string SignalExit
        {
            get { return _signalExit; }
            set
            {
                if (_signalExit != value)
                {
                    _signalExit = value;
                    RaisePropertyChanged(nameof(SignalExit));
                }
            }
        }

        /// <summary>
        /// Цена входа
        /// </summary>
        public double PriceEnter
        {
            get { return _priceEnter; }
            set
            {
                // Simulated entry and exit prices are stored without rounding, unlike
                // RealPriceEnter and RealPriceExit, which are rounded to 10 decimal places.
                if (Math.Abs(_priceEnter - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceEnter = value;
                    RaisePropertyChanged(nameof(PriceEnter));
                }
            }
        }

        /// <summary>
        /// Предварительная цена входа
        /// </summary>
        public double SignalPriceEnter
        {
            get { return _signalPriceEnter; }
            set
            {
                if (Math.Abs(_signalPriceEnter - value) > CfgBelbeNor.MyEpsilon)
                {
                    _signalPriceEnter = value;
                    RaisePropertyChanged(nameof(SignalPriceEnter));
                }
            }
        }

        /// <summary>
        /// Цена выхода
        /// </summary>
        public double PriceExit
        {
            get { return _priceExit; }
            set
            {
                if (Math.Abs(_priceExit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceExit = value;
                    RaisePropertyChanged(nameof(PriceExit));
                }
            }
        }

        /// <summary>
        /// Прибыль в валюте инструмента
        /// </summary>
        public double ProfitLoss
        {
            get { return _profitLoss; }
            set
            {
                // ProfitLoss, GrossProfitLoss and the point and percent variants are stored values
                // only; none is recalculated here when prices, quantity or Comission change.
                if (Math.Abs(_profitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _profitLoss = value;
                    RaisePropertyChanged(nameof(ProfitLoss));
                }
            }
        }

        /// <summary>
        /// Прибыль в пунктах
        /// </summary>
        public double ProfitLossPoint
        {
            get { return _profitLossPoint; }
            set
            {
                if (Math.Abs(_profitLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _profitLossPoint = value;
                    RaisePropertyChanged(nameof(ProfitLossPoint));
                }
            }
        }

        /// <summary>
        /// Прибыль в процентах
        /// </summary>
        public double ProfitLossPercents
        {
            get { return _profitLossPercents; }
            set
            {
                // Percent values are stored in whatever scale the caller uses; the setter only
                // applies the epsilon test and does not convert between fraction and percent.
                if (Math.Abs(_profitLossPercents - value) > CfgBelbeNor.MyEpsilon)
                {
                    _profitLossPercents = value;
                    RaisePropertyChanged(nameof(ProfitLossPercents));
                }
            }
        }

        /// <summary>
        /// Прибыль без учета комиссии
        /// </summary>
        public double GrossProfitLoss
        {
            get { return _grossProfitLoss; }
            set
            {
                if (Math.Abs(_grossProfitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _grossProfitLoss = value;
                    RaisePropertyChanged(nameof(GrossProfitLoss));
                }
            }
        }

        /// <summary>
        /// Мах возможная прибыль в процентах
        /// </summary>
        public double Mfe
        {
            get { return _mfe; }
            set
            {
                if (Math.Abs(_mfe - value) > CfgBelbeNor.MyEpsilon)
                {
                    _mfe = value;
                    RaisePropertyChanged(nameof(Mfe));
                }
            }
        }

        /// <summary>
        /// Мax возможный убыток в процентах
        /// </summary>
        public double Mae
        {
            get { return _mae; }
            set
            {
                if (Math.Abs(_mae - value) > CfgBelbeNor.MyEpsilon)
                {
                    _mae = value;
                    RaisePropertyChanged(nameof(Mae));
                }
            }
        }

        /// <summary>
        /// Цена выхода текущая
        /// </summary>
        public double PriceExitCurrent { get { return _priceExitCurrent; }
            set
            {
                // The current entry and exit prices are serialized and copied alongside the fixed
                // PriceEnter and PriceExit, so a restored deal keeps both values.
                if (Math.Abs(_priceExitCurrent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceExitCurrent = value;
                    RaisePropertyChanged(nameof(PriceExitCurrent));
                }
            }
        }
        /// <summary>
        /// Цена входа текущая
        /// </summary>
        public double PriceEnterCurrent
        {
            get { return _priceEnterCurrent; }
            set
            {
                if (Math.Abs(_priceEnterCurrent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _priceEnterCurrent = value;
                    RaisePropertyChanged(nameof(PriceEnterCurrent));
                }
            }
        }

        /// <summary>
        /// Реальное проскальзывание на входе
        /// </summary>
        public double RealSlippageEnter
        {
            get { return _realSlippageEnter; }
            set
            {
                // RealSlippageEnter is serialized and copied, but RealSlippageExit and both
                // percent slippage values are not, so those three reset to 0 on a binary round
                // trip or a copy.
                if ((Math.Abs(_realSlippageEnter - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realSlippageEnter = value;
                    RaisePropertyChanged(nameof(RealSlippageEnter));
                }
            }
        }

        /// <summary>
        /// Реальное проскальзывание на выходе
        /// </summary>
        public double RealSlippageExit
        {
            get { return _realSlippageExit; }
            set
            {
                if ((Math.Abs(_realSlippageExit - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realSlippageExit = value;
                    RaisePropertyChanged(nameof(RealSlippageExit));
                }
            }
        }
        /// <summary>
        /// Реальное проскальзывание на входе в процентах
        /// </summary>
        public double RealSlippagePercentEnter
        {
            get { return _realSlippagePercentEnter; }
            set
            {
                if ((Math.Abs(_realSlippagePercentEnter - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realSlippagePercentEnter = value;
                    RaisePropertyChanged(nameof(RealSlippagePercentEnter));
                }
            }
        }

        /// <summary>
        /// Реальное проскальзывание на выходе в процентах
        /// </summary>
        public double RealSlippagePercentExit
        {
            get { return _realSlippagePercentExit; }
            set
            {
                if ((Math.Abs(_realSlippagePercentExit - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realSlippagePercentExit = value;
                    RaisePropertyChanged(nameof(RealSlippagePercentExit));
                }
            }
        }

        /// <summary>
        /// Реальная цена входа
        /// </summary>
        public double RealPriceEnter
        {
            get { return _realPriceEnter; }
            set
            {
                // The epsilon test uses the raw value and then the rounded value is stored, e.g.
                // 101.123456789049 becomes 101.1234567890; Math.Round with no mode argument rounds
                // an exact midpoint to the even digit.
                if ((Math.Abs(_realPriceEnter - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realPriceEnter = Math.Round(value, 10);
                    RaisePropertyChanged(nameof(RealPriceEnter));
                }
            }
        }

        /// <summary>
        /// Реальная цена выхода
        /// </summary>
        public double RealPriceExit
        {
            get { return _realPriceExit; }
            set
            {
                if ((Math.Abs(_realPriceExit - value) > CfgBelbeNor.MyEpsilon))
                {
                    // Same rounding for the exit price; the copy and deserialization constructors
                    // also assign through this setter, which leaves an already rounded value
                    // unchanged.
                    _realPriceExit = Math.Round(value, 10);
                    RaisePropertyChanged(nameof(RealPriceExit));
                }
            }
        }

        /// <summary>
        /// Реальная прибыль в валюте инструмента
        /// </summary>
        public double RealProfitLoss
        {
            get { return _realProfitLoss; }
            set
            {
                if ((Math.Abs(_realProfitLoss - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realProfitLoss = value;
                    RaisePropertyChanged(nameof(RealProfitLoss));
                }
            }
        }

        /// <summary>
        /// Реальная грязная прибыль в пунктах
        /// </summary>
        public double RealProfitLossPoint
        {
            get { return _realProfitLossPoint; }
            set
            {
                // The Real profit values follow the same epsilon rule as their simulated twins and
                // are also stored as given, with no link to RealPriceEnter or RealPriceExit.
                if ((Math.Abs(_realProfitLossPoint - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realProfitLossPoint = value;
                    RaisePropertyChanged(nameof(RealProfitLossPoint));
                }
            }
        }

        /// <summary>
        /// Реальная грязная прибыль в процентах
        /// </summary>
        public double RealProfitLossPercents
        {
            get { return _realProfitLossPercents; }
            set
            {
                if ((Math.Abs(_realProfitLossPercents - value) > CfgBelbeNor.MyEpsilon))
                {
                    _realProfitLossPercents = value;
                    RaisePropertyChanged(nameof(RealProfitLossPercents));
                }
            }
        }

        /// <summary>
        /// Реальная Прибыль без учета комиссии
        /// </summary>
        public double RealGrossProfitLoss
        {
            get { return _realGrossProfitLoss; }
            set
            {
                if (Math.Abs(_realGrossProfitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realGrossProfitLoss = value;
                    RaisePropertyChanged(nameof(RealGrossProfitLoss));
                }
            }
        }

        /// <summary>
        /// Реальная Мах возможная прибыль в процентах
        /// </summary>
        public double RealMfe
        {
            get { return _realMfe; }
            set
            {
                if (Math.Abs(_realMfe - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMfe = value;
                    RaisePropertyChanged(nameof(RealMfe));
                }
            }
        }

        /// <summary>
        /// Реальная Max возможная прибыль в пунктах
        /// </summary>
        public double RealMfePoint
        {
            get { return _realMfePoint; }
            set
            {
                if (Math.Abs(_realMfePoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMfePoint = value;
                    RaisePropertyChanged(nameof(RealMfePoint));
                }
            }
        }

        /// <summary>
        /// Реальная Мax возможный убыток в процентах
        /// </summary>
        public double RealMae
        {
            get { return _realMae; }
            set
            {
                if (Math.Abs(_realMae - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMae = value;
                    RaisePropertyChanged(nameof(RealMae));
                }
            }
        }

        /// <summary>
        /// Реальная Мax возможный убыток в пунктах
        /// </summary>
        public double RealMaePoint
        {
            get { return _realMaePoint; }
            set
            {
                if (Math.Abs(_realMaePoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMaePoint = value;
                    RaisePropertyChanged(nameof(RealMaePoint));
                }
            }
        }

        /// <summary>
        /// Время  удержания позиции
        /// </summary>
        public int TimeHoldPosition
        {
            get { return _timeHoldPosition; }
            set
            {
                // TimeHoldPosition is stored as given, with no conversion from DateTimeEnter and
                // DateTimeExit; it is serialized and copied like the bar count.
                if (_timeHoldPosition != value)
                {
                    _timeHoldPosition = value;
                    RaisePropertyChanged(nameof(TimeHoldPosition));
                }
            }
        }
        /// <summary>
        /// Сделка является историческими. Для перехода на новый день необходимо 
        /// перенести в текущую позицию
        /// </summary>
        [XmlIgnore]
        public bool IsHistoricalDeal { get { return _isHistoricalDeal; } set { if (_isHistoricalDeal != value) { _isHistoricalDeal = value; RaisePropertyChanged("IsHistoricalDeal"); } } }
        /// <summary>
        /// Backing field for IsHistoricalDeal; that property carries XmlIgnore and is absent from
        /// GetObjectData and the copy constructor, so after XML or binary serialization, or a copy,
        /// it is false.
        /// </summary>
        private bool _isHistoricalDeal;

        /// <summary>
        /// Метод сохранения данных при сериализации - используем для бинарной сериализации datagridview
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each value is written under a key equal to its property name, and the
            // deserialization constructor reads by the same strings, so renaming a key here
            // without changing the reader makes loading throw. AddValue throws
            // SerializationException if the same key is added twice.
            info.AddValue("Info", Info);
            info.AddValue("IsDealOpen", IsDealOpen);
            info.AddValue("NumberDeal", NumberDeal);
            // The enum goes through the object overload of AddValue, so the reader must use
            // GetValue with typeof(EnumDirectionTrade) and cast, as the constructor does.
            info.AddValue("TypeDirection", TypeDirection);
            info.AddValue("IsLong", IsLong);
            info.AddValue("Symbol", Symbol);
            info.AddValue("ClassCode", ClassCode);
            info.AddValue("Quantity", Quantity);
            info.AddValue("QuantityClose", QuantityClose);
            info.AddValue("DateTimeEnter", DateTimeEnter);
            info.AddValue("SignalEnter", SignalEnter);
            info.AddValue("DateTimeExit", DateTimeExit);
            info.AddValue("SignalExit", SignalExit);
            info.AddValue("IsDealClose", IsDealClose);
            // Only the Comission key is written; the separate Commission value is not among the 46
            // keys this method stores.
            info.AddValue("Comission", Comission);
            info.AddValue("BarEnter", BarEnter);
            info.AddValue("BarExit", BarExit);
            info.AddValue("PriceEnter", PriceEnter);
            info.AddValue("PriceEnterCurrent", PriceEnterCurrent);
            info.AddValue("PriceExit", PriceExit);
            info.AddValue("PriceExitCurrent", PriceExitCurrent);
            info.AddValue("ProfitLoss", ProfitLoss);
            info.AddValue("ProfitLossPoint", ProfitLossPoint);
            info.AddValue("ProfitLossPercents", ProfitLossPercents);
            info.AddValue("GrossProfitLoss", GrossProfitLoss);
            info.AddValue("BarHoldPosition", BarHoldPosition);
            info.AddValue("Mfe", Mfe);
            info.AddValue("MfePoint", MfePoint);
            info.AddValue("Mae", Mae);
            info.AddValue("MaePoint", MaePoint);
            info.AddValue("CountMoveEnter", CountMoveEnter);
            info.AddValue("CountAbortPostOnlyEnter", CountAbortPostOnlyEnter);
            info.AddValue("CountMoveExit", CountMoveExit);
            info.AddValue("CountAbortPostOnlyExit", CountAbortPostOnlyExit);

            //-------------------Реальные данные------------------------------------
            info.AddValue("RealPriceEnter", RealPriceEnter);
            info.AddValue("RealPriceExit", RealPriceExit);
            info.AddValue("RealProfitLoss", RealProfitLoss);
            info.AddValue("RealProfitLossPoint", RealProfitLossPoint);
            info.AddValue("RealProfitLossPercents", RealProfitLossPercents);
            info.AddValue("RealGrossProfitLoss", RealGrossProfitLoss);
            // Of the four slippage values only the entry one is written here.
            info.AddValue("RealSlippageEnter", RealSlippageEnter);
            info.AddValue("RealMfe", RealMfe);
            info.AddValue("RealMfePoint", RealMfePoint);
            info.AddValue("RealMae", RealMae);
            info.AddValue("RealMaePoint", RealMaePoint);
            // This is the last key; a new key added here needs a matching read in the constructor
            // below, through GetDoubleOrDefault when older streams may lack it.
            info.AddValue("TimeHoldPosition", TimeHoldPosition);
        }

        /// <summary>
        /// Конструктор по умолчанию - нужен для сериализации 
        /// </summary>
        public StatisticDeals()
        {
        }

        /// <summary>
        /// Конструктор копии
        /// </summary>
        /// <param name="sd"></param>
        public StatisticDeals(StatisticDeals sd)
        {
            // Copies through the public setters, so each value that differs from the fresh
            // defaults raises PropertyChanged on the new instance and real prices pass through
            // rounding again; a null sd throws NullReferenceException on this first access.
            IsDealOpen = sd.IsDealOpen;
            NumberDeal = sd.NumberDeal;
            TypeDirection = sd.TypeDirection;
            IsLong = sd.IsLong;
            Symbol = sd.Symbol;
            ClassCode = sd.ClassCode;
            Quantity = sd.Quantity;
            QuantityClose = sd.QuantityClose;
            DateTimeEnter = sd.DateTimeEnter;
            SignalEnter = sd.SignalEnter;
            DateTimeExit = sd.DateTimeExit;
            SignalExit = sd.SignalExit;
            IsDealClose = sd.IsDealClose;
            // Only Comission is copied; Commission, Slippage, Repo, the names, IsClearDeal,
            // IsDealAddToDayStatistic and the quotation prices keep their defaults in the copy.
            Comission = sd.Comission;
            BarEnter = sd.BarEnter;
            BarExit = sd.BarExit;
            PriceEnter = sd.PriceEnter;
            PriceEnterCurrent = sd.PriceEnterCurrent;
            PriceExit = sd.PriceExit;
            PriceExitCurrent = sd.PriceExitCurrent;
            ProfitLoss = sd.ProfitLoss;
            ProfitLossPoint = sd.ProfitLossPoint;
            ProfitLossPercents = sd.ProfitLossPercents;
            GrossProfitLoss = sd.GrossProfitLoss;
            BarHoldPosition = sd.BarHoldPosition;
            Mfe = sd.Mfe;
            MfePoint = sd.MfePoint;
            Mae = sd.Mae;
            MaePoint = sd.MaePoint;
            CountMoveEnter = sd.CountMoveEnter;
            CountAbortPostOnlyEnter = sd.CountAbortPostOnlyEnter;
            CountMoveExit = sd.CountMoveExit;
            CountAbortPostOnlyExit = sd.CountAbortPostOnlyExit;

            //-------------------Реальные данные------------------------------------
            RealPriceEnter = sd.RealPriceEnter;
            RealPriceExit = sd.RealPriceExit;
            RealProfitLoss = sd.RealProfitLoss;
            RealProfitLossPoint = sd.RealProfitLossPoint;
            RealProfitLossPercents = sd.RealProfitLossPercents;
            RealGrossProfitLoss = sd.RealGrossProfitLoss;
            RealSlippageEnter = sd.RealSlippageEnter;
            RealMfe = sd.RealMfe;
            RealMfePoint = sd.RealMfePoint;
            RealMae = sd.RealMae;
            RealMaePoint = sd.RealMaePoint;
            TimeHoldPosition = sd.TimeHoldPosition;
        }

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public StatisticDeals(SerializationInfo info, StreamingContext context)
        {
            // Each key is read with a typed getter, and a key missing from the stream makes that
            // getter throw SerializationException; only ProfitLossPoint and RealProfitLossPoint
            // accept streams written without them.
            IsDealOpen = info.GetBoolean("IsDealOpen");
            NumberDeal = info.GetInt32("NumberDeal");
            // The enum was stored as an object, so it is fetched with GetValue and its type and
            // then cast back.
            TypeDirection = (EnumDirectionTrade)info.GetValue("TypeDirection", typeof(EnumDirectionTrade));
            IsLong = info.GetBoolean("IsLong");
            Symbol = info.GetString("Symbol");
            // Reading order need not match writing order because keys are looked up by name; Info
            // is read here, between Symbol and ClassCode.
            Info = info.GetString("Info");
            ClassCode = info.GetString("ClassCode");
            Quantity = info.GetDouble("Quantity");
            QuantityClose = info.GetDouble("QuantityClose");
            DateTimeEnter = info.GetDateTime("DateTimeEnter");
            SignalEnter = info.GetString("SignalEnter");
            DateTimeExit = info.GetDateTime("DateTimeExit");
            SignalExit = info.GetString("SignalExit");
            IsDealClose = info.GetBoolean("IsDealClose");
            Comission = info.GetDouble("Comission");
            BarEnter = info.GetInt32("BarEnter");
            BarExit = info.GetInt32("BarExit");
            PriceEnter = info.GetDouble("PriceEnter");
            PriceEnterCurrent = info.GetDouble("PriceEnterCurrent");
            PriceExit = info.GetDouble("PriceExit");
            PriceExitCurrent = info.GetDouble("PriceExitCurrent");
            ProfitLoss = info.GetDouble("ProfitLoss");
            // Read through GetDoubleOrDefault, so a stream without ProfitLossPoint loads with 0
            // instead of failing.
            ProfitLossPoint = GetDoubleOrDefault(info, "ProfitLossPoint");
            ProfitLossPercents = info.GetDouble("ProfitLossPercents");
            GrossProfitLoss = info.GetDouble("GrossProfitLoss");
            BarHoldPosition = info.GetInt32("BarHoldPosition");
            Mfe = info.GetDouble("Mfe");
            MfePoint = info.GetDouble("MfePoint");
            Mae = info.GetDouble("Mae");
            MaePoint = info.GetDouble("MaePoint");
            CountMoveEnter = info.GetInt32("CountMoveEnter");
            CountAbortPostOnlyEnter = info.GetInt32("CountAbortPostOnlyEnter");
            CountMoveExit = info.GetInt32("CountMoveExit");
            CountAbortPostOnlyExit = info.GetInt32("CountAbortPostOnlyExit");

            //-------------------Реальные данные------------------------------------
            RealPriceEnter = info.GetDouble("RealPriceEnter");
            RealPriceExit = info.GetDouble("RealPriceExit");
            RealProfitLoss = info.GetDouble("RealProfitLoss");
            // RealProfitLossPoint is optional in the same way: 0 when its key is absent.
            RealProfitLossPoint = GetDoubleOrDefault(info, "RealProfitLossPoint");
            RealProfitLossPercents = info.GetDouble("RealProfitLossPercents");
            RealGrossProfitLoss = info.GetDouble("RealGrossProfitLoss");
            RealSlippageEnter = info.GetDouble("RealSlippageEnter");
            RealMfe = info.GetDouble("RealMfe");
            RealMfePoint = info.GetDouble("RealMfePoint");
            RealMae = info.GetDouble("RealMae");
            RealMaePoint = info.GetDouble("RealMaePoint");
            // Values assigned here pass through the setters, so RealPriceEnter and RealPriceExit
            // are rounded to 10 decimals as they are restored.
            TimeHoldPosition = info.GetInt32("TimeHoldPosition");
        }

        /// <summary>
        /// Чтение необязательного значения: если ключа нет в потоке, возвращается 0
        /// </summary>
        private static double GetDoubleOrDefault(SerializationInfo info, string name)
        {
            // The method enumerates every entry and compares names, so each call scans up to all
            // 46 values written by GetObjectData.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                    return Convert.ToDouble(entry.Value);
            }
            // Key absent: 0 is returned, which is the value a newly constructed deal holds.
            return 0;
        }
    }
}
