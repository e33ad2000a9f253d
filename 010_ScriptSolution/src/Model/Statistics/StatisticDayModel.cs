/*
 * Holds one day's trading statistics as properties that call RaisePropertyChanged from the
 * ViewModelBase base when their value changes. The statistics come in two parallel sets: a plain
 * set and a set whose names start with Real, mostly paired as a currency value and a Point value.
 * Nothing here computes a statistic; outside code writes each value through its setter, and each
 * backed setter stores the value and notifies only when the value changes. Two IStatisticDeal
 * lists, one for closed deals and one for open deals, are created on first read. ClearStatistic
 * zeroes most values through the same setters, always empties the closed list and empties the open
 * list only on request.
 */
using BelbeNor.Config;
using BelbeNor.BaseClass;
using BelbeNor;
using System;
using System.Collections.Generic;

namespace ScriptSolution.Model.Statistics
{
    /// <summary>
    /// Статистика за день
    /// </summary>
    public class StatisticDayModel : ViewModelBase, IStatisticDay
    {
        /// <summary>
        /// These are the backing fields of the plain set, and they start at 0. Being private in a
        /// non-partial class, they are written only here, through their properties, so every change
        /// passes the same compare-then-notify step.
        /// </summary>
        private double _maxDrownDown;
        private double _maxDrownDownPoint;
        private double _maxProfit;
        private double _maxProfitPoint;
        private double _netProfitLoss;
        private double _netProfitLossPoint;
        /// <summary>
        /// _countDeals, _profitDeals, _lossDeals and the two maximum streak counters are compared
        /// exactly in their setters. The two current streak counters are also int, but their
        /// setters use the epsilon test.
        /// </summary>
        private int _countDeals;
        private double _avaregeProfitLoss;
        private double _avaregeProfitLossPoint;
        private double _avaregeProfitLossPercent;
        private int _profitDeals;
        private double _profitDealsPercents;
        private double _grossProfit;
        private double _grossProfitPoint;
        private double _avaregeProfit;
        private double _avaregeProfitPoint;
        private double _avaregeProfitPercent;
        private int _maxStreakDealProfit;
        private int _curStreakDealProfit;
        private double _curStreakProfit;
        private double _curStreakProfitPoint;
        private int _lossDeals;
        private double _lossDealsPercents;
        private double _grossLoss;
        private double _grossLossPoint;
        private double _avaregeLoss;
        private double _avaregeLossPoint;
        private double _avaregeLossPercent;
        private int _maxStreakDealLoss;
        private int _curStreakDealLoss;
        private double _curStreakLoss;
        private double _curStreakLossPoint;
        /// <summary>
        /// ClearStatistic never touches _profitFactor or _factorRecovery, so they keep their last
        /// value after a reset until outside code writes them again.
        /// </summary>
        private double _profitFactor;
        private double _factorRecovery;

        /// <summary>
        /// Both list fields start null and may become null again through the setters. The
        /// properties replace null with a new empty list on read, so callers never get null from
        /// them.
        /// </summary>
        private List<IStatisticDeal> _tradeDealsCloseList;
        private List<IStatisticDeal> _tradeDealsOpenList;

        /// <summary>
        /// In this group, ClearStatistic resets only the two slippage values. _moneyOnAccount,
        /// _moneyEnterOnAccount, _changeMoney and _changeMoneyPercent keep their values across a
        /// reset.
        /// </summary>
        private double _moneyOnAccount;
        private double _moneyEnterOnAccount;
        private double _changeMoney;
        private double _changeMoneyPercent;
        private double _slippageOpen;
        private double _slippageClose;

        #region Get-Set

        /// <summary>
        /// Траты на покупку
        /// </summary>
        public double ProfitPriceQty { get; set; }

        /// <summary>
        /// Траты на продажу
        /// </summary>
        public double LossPriceQty { get; set; }


        /// <summary>
        /// Проскальзывание при открытии (всего)
        /// </summary>
        public double GrossOpenSlippage { get; set; }

        /// <summary>
        /// Проскальзывание при закрытии (всего)
        /// </summary>
        public double GrossCloseSlippage { get; set; }


        /// <summary>
        /// This is the running currency result of the day, the pair of _curProfitLossDayPoint.
        /// ClearStatistic sets both back to 0.
        /// </summary>
        private double _curProfitLossDay;

        public double CurProfitLossDay
        {
            get { return _curProfitLossDay; }

            set
            {
                // A new value is stored only if it differs from the current one by more than
                // CfgBelbeNor.MyEpsilon. A smaller change is dropped and raises no notification,
                // so the stored value can trail tiny increments. Assigning NaN is also never
                // stored, because a comparison with NaN is always false. Every double property
                // below follows this same rule.
                if (Math.Abs(_curProfitLossDay - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curProfitLossDay = value;
                    // The field is written before the notification call, so code that reads
                    // CurProfitLossDay while the notification runs already sees the new value. The
                    // string literal must be kept equal to the property name when renaming,
                    // because nothing checks it at compile time.
                    RaisePropertyChanged("CurProfitLossDay");
                }
            }
        }

        /// <summary>
        /// This is the point counterpart of _curProfitLossDay. The two are set separately, so
        /// nothing here keeps them in step.
        /// </summary>
        private double _curProfitLossDayPoint;

        public double CurProfitLossDayPoint
        {
            get { return _curProfitLossDayPoint; }

            set
            {
                if (Math.Abs(_curProfitLossDayPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curProfitLossDayPoint = value;
                    RaisePropertyChanged("CurProfitLossDayPoint");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double MaxDrownDown
        {
            get { return _maxDrownDown; }

            set
            {
                // The setter accepts any sign and any size. How a drawdown is signed is up to the
                // writer, and ClearStatistic brings it back to 0.
                if (Math.Abs(_maxDrownDown - value) > CfgBelbeNor.MyEpsilon)
                {
                    _maxDrownDown = value;
                    RaisePropertyChanged("MaxDrownDown");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double MaxDrownDownPoint
        {
            get { return _maxDrownDownPoint; }

            set
            {
                // The point form is stored separately from MaxDrownDown, so writing one leaves the
                // other as it was.
                if (Math.Abs(_maxDrownDownPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _maxDrownDownPoint = value;
                    RaisePropertyChanged("MaxDrownDownPoint");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double MaxProfit
        {
            get { return _maxProfit; }
            set
            {
                // The setter replaces rather than keeps a maximum: writing 40 over a stored 60
                // leaves 40. Any code that wants a true maximum must compare before it assigns.
                if (Math.Abs(_maxProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _maxProfit = value;
                    RaisePropertyChanged("MaxProfit");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double MaxProfitPoint
        {
            get { return _maxProfitPoint; }
            set
            {
                // This follows the same replace rule as MaxProfit. MaxProfit and MaxProfitPoint
                // are never compared or synced with each other here.
                if (Math.Abs(_maxProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _maxProfitPoint = value;
                    RaisePropertyChanged("MaxProfitPoint");
                }
            }
        }

        /// <summary>
        /// Чистая прибыль
        /// </summary>
        public double NetProfitLoss
        {
            get { return _netProfitLoss; }
            set
            {
                // NetProfitLoss is a stored value, not a value derived from GrossProfit and
                // GrossLoss. If the writer updates the gross values without this one, the three
                // disagree.
                if (Math.Abs(_netProfitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _netProfitLoss = value;
                    RaisePropertyChanged("NetProfitLoss");
                }
            }
        }

        /// <summary>
        /// Чистая прибыль
        /// </summary>
        public double NetProfitLossPoint
        {
            get { return _netProfitLossPoint; }
            set
            {
                // The point form of the net result is set on its own, so it can differ from
                // NetProfitLoss in sign or staleness if only one is written.
                if (Math.Abs(_netProfitLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _netProfitLossPoint = value;
                    RaisePropertyChanged("NetProfitLossPoint");
                }
            }
        }

        /// <summary>
        /// Количество завершеных сделок
        /// </summary>
        public int CountDeals
        {
            get { return _countDeals; }
            set
            {
                // Counts are compared exactly with no epsilon. Moving from 4 to 5 deals notifies,
                // while writing 5 again notifies nothing.
                if (_countDeals != value)
                {
                    _countDeals = value;
                    RaisePropertyChanged("CountDeals");
                }
            }
        }

        /// <summary>
        /// Средний результат сделки
        /// </summary>
        public double AvaregeProfitLoss
        {
            get { return _avaregeProfitLoss; }
            set
            {
                // Averages are stored, not computed from NetProfitLoss and CountDeals. Nothing
                // here divides, so a zero-deal day can't fail in this class, and the writer
                // decides what the average is with no deals.
                if (Math.Abs(_avaregeProfitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeProfitLoss = value;
                    RaisePropertyChanged("AvaregeProfitLoss");
                }
            }
        }

        /// <summary>
        /// Средний результат сделки
        /// </summary>
        public double AvaregeProfitLossPoint
        {
            get { return _avaregeProfitLossPoint; }
            set
            {
                // The point average is independent of the currency average above and of
                // CountDeals, and it is zeroed with them by ClearStatistic.
                if (Math.Abs(_avaregeProfitLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeProfitLossPoint = value;
                    RaisePropertyChanged("AvaregeProfitLossPoint");
                }
            }
        }

        /// <summary>
        /// This is the percent form of the average result. The base it is taken from is chosen by
        /// whoever writes it, because this class never converts.
        /// </summary>
        public double AvaregeProfitLossPercent
        {
            get { return _avaregeProfitLossPercent; }
            set
            {
                if (Math.Abs(_avaregeProfitLossPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeProfitLossPercent = value;
                    RaisePropertyChanged("AvaregeProfitLossPercent");
                }
            }
        }

        /// <summary>
        /// Количество прибыльных сделок
        /// </summary>
        public int ProfitDeals
        {
            get { return _profitDeals; }
            set
            {
                // This count is compared exactly, like CountDeals. Nothing enforces that
                // ProfitDeals plus LossDeals equals CountDeals.
                if (_profitDeals != value)
                {
                    _profitDeals = value;
                    RaisePropertyChanged("ProfitDeals");
                }
            }
        }

        /// <summary>
        /// Количество прибыльных сделок (%)
        /// </summary>
        public double ProfitDealsPercents
        {
            get { return _profitDealsPercents; }
            set
            {
                // This percent isn't recomputed when ProfitDeals or CountDeals change. After a
                // count changes, the writer must also set this value, or it keeps the old percent.
                if (Math.Abs(_profitDealsPercents - value) > CfgBelbeNor.MyEpsilon)
                {
                    _profitDealsPercents = value;
                    RaisePropertyChanged("ProfitDealsPercents");
                }
            }
        }

        /// <summary>
        /// Доход (всего)
        /// </summary>
        public double GrossProfit
        {
            get { return _grossProfit; }
            set
            {
                // The gross total is overwritten, not accumulated: the setter stores exactly what
                // it is given. Summing deal results is done by the writer.
                if (Math.Abs(_grossProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _grossProfit = value;
                    RaisePropertyChanged("GrossProfit");
                }
            }
        }

        /// <summary>
        /// Доход (всего)
        /// </summary>
        public double GrossProfitPoint
        {
            get { return _grossProfitPoint; }
            set
            {
                // GrossProfitPoint is set apart from GrossProfit and follows no link to it.
                if (Math.Abs(_grossProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _grossProfitPoint = value;
                    RaisePropertyChanged("GrossProfitPoint");
                }
            }
        }


        /// <summary>
        /// Средний доход
        /// </summary>
        public double AvaregeProfit
        {
            get { return _avaregeProfit; }
            set
            {
                // The average profit is not derived from GrossProfit and ProfitDeals here. With
                // zero profitable deals it stays whatever was last written, or 0 after a clear.
                if (Math.Abs(_avaregeProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeProfit = value;
                    RaisePropertyChanged("AvaregeProfit");
                }
            }
        }

        /// <summary>
        /// Средний доход
        /// </summary>
        public double AvaregeProfitPoint
        {
            get { return _avaregeProfitPoint; }
            set
            {
                if (Math.Abs(_avaregeProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeProfitPoint = value;
                    RaisePropertyChanged("AvaregeProfitPoint");
                }
            }
        }

        /// <summary>
        /// Средний доход
        /// </summary>
        public double AvaregeProfitPercent
        {
            get { return _avaregeProfitPercent; }
            set
            {
                // This is the percent form of the average profit. ClearStatistic resets it
                // together with ProfitPriceQty, which sits next to it in that method.
                if (Math.Abs(_avaregeProfitPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeProfitPercent = value;
                    RaisePropertyChanged("AvaregeProfitPercent");
                }
            }
        }

        /// <summary>
        /// Наибольшая серия прибыльных сделок
        /// </summary>
        public int MaxStreakDealProfit
        {
            get { return _maxStreakDealProfit; }
            set
            {
                // This is an exact int compare. Like MaxProfit, the setter doesn't keep a maximum:
                // writing a smaller streak replaces a larger one.
                if (_maxStreakDealProfit != value)
                {
                    _maxStreakDealProfit = value;
                    RaisePropertyChanged("MaxStreakDealProfit");
                }
            }
        }


        /// <summary>
        /// Серия прибыльных сделок
        /// </summary>
        public int CurStreakDealProfit
        {
            get { return _curStreakDealProfit; }
            set
            {
                // This int property uses the epsilon test instead of an exact one: the int
                // difference is converted to double and compared with CfgBelbeNor.MyEpsilon. A
                // change of one deal is therefore stored only when that epsilon is below 1.
                if (Math.Abs(_curStreakDealProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curStreakDealProfit = value;
                    RaisePropertyChanged("CurStreakDealProfit");
                }
            }
        }

        /// <summary>
        /// Серия прибыли
        /// </summary>
        public double CurStreakProfit
        {
            get { return _curStreakProfit; }
            set
            {
                // The current streak sum and its point form are zeroed by ClearStatistic together
                // with the streak deal counter and the maximum streak, so no streak carries over a
                // clear.
                if (Math.Abs(_curStreakProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curStreakProfit = value;
                    RaisePropertyChanged("CurStreakProfit");
                }
            }
        }

        /// <summary>
        /// Серия прибыли
        /// </summary>
        public double CurStreakProfitPoint
        {
            get { return _curStreakProfitPoint; }
            set
            {
                if (Math.Abs(_curStreakProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curStreakProfitPoint = value;
                    RaisePropertyChanged("CurStreakProfitPoint");
                }
            }
        }

        /// <summary>
        /// Количество убыточных сделок
        /// </summary>
        public int LossDeals
        {
            get { return _lossDeals; }
            set
            {
                // This is an exact count compare, the same as ProfitDeals.
                if (_lossDeals != value)
                {
                    _lossDeals = value;
                    RaisePropertyChanged("LossDeals");
                }
            }
        }

        /// <summary>
        /// Количество убыточных сделок (%)
        /// </summary>
        public double LossDealsPercents
        {
            get { return _lossDealsPercents; }
            set
            {
                // LossDealsPercents and ProfitDealsPercents are separate fields. Nothing makes
                // them add up to a whole or keeps either one in line with the counts.
                if (Math.Abs(_lossDealsPercents - value) > CfgBelbeNor.MyEpsilon)
                {
                    _lossDealsPercents = value;
                    RaisePropertyChanged("LossDealsPercents");
                }
            }
        }

        /// <summary>
        /// Потери (всего)
        /// </summary>
        public double GrossLoss
        {
            get { return _grossLoss; }
            set
            {
                // Any sign is stored as given, so whether losses are kept as positive or negative
                // totals depends on the writer. GrossLoss isn't checked against GrossProfit.
                if (Math.Abs(_grossLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _grossLoss = value;
                    RaisePropertyChanged("GrossLoss");
                }
            }
        }

        /// <summary>
        /// Потери (всего)
        /// </summary>
        public double GrossLossPoint
        {
            get { return _grossLossPoint; }
            set
            {
                if (Math.Abs(_grossLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _grossLossPoint = value;
                    RaisePropertyChanged("GrossLossPoint");
                }
            }
        }


        /// <summary>
        /// Средний убыток
        /// </summary>
        public double AvaregeLoss
        {
            get { return _avaregeLoss; }
            set
            {
                // The average loss is a stored value, not derived from GrossLoss and LossDeals, so
                // a zero LossDeals count causes no division here.
                if (Math.Abs(_avaregeLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeLoss = value;
                    RaisePropertyChanged("AvaregeLoss");
                }
            }
        }

        /// <summary>
        /// Средний убыток
        /// </summary>
        public double AvaregeLossPoint
        {
            get { return _avaregeLossPoint; }
            set
            {
                if (Math.Abs(_avaregeLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeLossPoint = value;
                    RaisePropertyChanged("AvaregeLossPoint");
                }
            }
        }

        /// <summary>
        /// Средний убыток
        /// </summary>
        public double AvaregeLossPercent
        {
            get { return _avaregeLossPercent; }
            set
            {
                // This is the percent form of the average loss, reset by ClearStatistic right
                // after LossPriceQty.
                if (Math.Abs(_avaregeLossPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _avaregeLossPercent = value;
                    RaisePropertyChanged("AvaregeLossPercent");
                }
            }
        }

        /// <summary>
        /// Наибольшая серия убыточных сделок
        /// </summary>
        public int MaxStreakDealLoss
        {
            get { return _maxStreakDealLoss; }
            set
            {
                // This is an exact compare with no maximum kept in the setter, mirroring
                // MaxStreakDealProfit.
                if (_maxStreakDealLoss != value)
                {
                    _maxStreakDealLoss = value;
                    RaisePropertyChanged("MaxStreakDealLoss");
                }
            }
        }


        /// <summary>
        /// Серия убыточных сделок
        /// </summary>
        public int CurStreakDealLoss
        {
            get { return _curStreakDealLoss; }
            set
            {
                // This uses the same double-based epsilon test on an int as CurStreakDealProfit.
                if (Math.Abs(_curStreakDealLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curStreakDealLoss = value;
                    RaisePropertyChanged("CurStreakDealLoss");
                }
            }
        }

        /// <summary>
        /// Серия убытка
        /// </summary>
        public double CurStreakLoss
        {
            get { return _curStreakLoss; }
            set
            {
                // The loss streak sum and its point form are written separately from
                // CurStreakDealLoss, so a counter and its sum can disagree if only one is updated.
                if (Math.Abs(_curStreakLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curStreakLoss = value;
                    RaisePropertyChanged("CurStreakLoss");
                }
            }
        }

        /// <summary>
        /// Серия убытка
        /// </summary>
        public double CurStreakLossPoint
        {
            get { return _curStreakLossPoint; }
            set
            {
                if (Math.Abs(_curStreakLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _curStreakLossPoint = value;
                    RaisePropertyChanged("CurStreakLossPoint");
                }
            }
        }

        /// <summary>
        /// Профит фактор
        /// </summary>
        public double ProfitFactor
        {
            get { return _profitFactor; }
            set
            {
                // ProfitFactor is stored, not computed from GrossProfit and GrossLoss, so a zero
                // GrossLoss causes no division here.
                if (Math.Abs(_profitFactor - value) > CfgBelbeNor.MyEpsilon)
                {
                    _profitFactor = value;
                    RaisePropertyChanged("ProfitFactor");
                }
            }
        }

        /// <summary>
        /// Профакт восстановления
        /// </summary>
        public double FactorRecovery
        {
            get { return _factorRecovery; }
            set
            {
                // Like ProfitFactor, this is written only from outside and keeps its value through
                // ClearStatistic.
                if (Math.Abs(_factorRecovery - value) > CfgBelbeNor.MyEpsilon)
                {
                    _factorRecovery = value;
                    RaisePropertyChanged("FactorRecovery");
                }
            }
        }

        public List<IStatisticDeal> TradeDealsCloseList
        {
            // The null-coalescing assignment stores a new empty list the first time the field is
            // read as null. That replacement happens without calling RaisePropertyChanged.
            get => _tradeDealsCloseList ?? (_tradeDealsCloseList = new List<IStatisticDeal>());

            set
            {
                // The compare is by reference: assigning the same list instance notifies nothing,
                // while a different list with equal contents still notifies. Null is accepted, and
                // the next read swaps in a fresh empty list without notifying.
                if (_tradeDealsCloseList != value)
                {
                    _tradeDealsCloseList = value;
                    RaisePropertyChanged("TradeDealsCloseList");
                }
            }
        }

        public List<IStatisticDeal> TradeDealsOpenList
        {
            // This uses the same lazy creation as the closed list. The two lists are separate
            // instances unless a caller assigns the same list to both.
            get => _tradeDealsOpenList ?? (_tradeDealsOpenList = new List<IStatisticDeal>());

            set
            {
                if (_tradeDealsOpenList != value)
                {
                    _tradeDealsOpenList = value;
                    RaisePropertyChanged("TradeDealsOpenList");
                }
            }
        }

        public double MoneyOnAccount
        {
            // The account value is kept across ClearStatistic and is changed only by outside
            // writes.
            get { return _moneyOnAccount; }
            set
            {
                if (Math.Abs(_moneyOnAccount - value) > CfgBelbeNor.MyEpsilon)
                {
                    _moneyOnAccount = value;
                    RaisePropertyChanged("MoneyOnAccount");
                }
            }
        }

        public double MoneyEnterOnAccount
        {
            // This is not reset by ClearStatistic, and nothing here reads it to derive any
            // percent.
            get { return _moneyEnterOnAccount; }
            set
            {
                if (Math.Abs(_moneyEnterOnAccount - value) > CfgBelbeNor.MyEpsilon)
                {
                    _moneyEnterOnAccount = value;
                    RaisePropertyChanged("MoneyEnterOnAccount");
                }
            }
        }

        public double ChangeMoney
        {
            get { return _changeMoney; }
            set
            {
                // ChangeMoney and ChangeMoneyPercent are stored separately. Neither is recomputed
                // when MoneyOnAccount or MoneyEnterOnAccount change, and ClearStatistic leaves
                // both as they were.
                if (Math.Abs(_changeMoney - value) > CfgBelbeNor.MyEpsilon)
                {
                    _changeMoney = value;
                    RaisePropertyChanged("ChangeMoney");
                }
            }
        }

        public double ChangeMoneyPercent
        {
            get { return _changeMoneyPercent; }
            set
            {
                if (Math.Abs(_changeMoneyPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _changeMoneyPercent = value;
                    RaisePropertyChanged("ChangeMoneyPercent");
                }
            }
        }

        public double SlippageOpen
        {
            get { return _slippageOpen; }
            set
            {
                // SlippageOpen and SlippageClose notify on change, unlike the GrossOpenSlippage
                // and GrossCloseSlippage auto-properties, which call nothing when set.
                // ClearStatistic zeroes all four.
                if (Math.Abs(_slippageOpen - value) > CfgBelbeNor.MyEpsilon)
                {
                    _slippageOpen = value;
                    RaisePropertyChanged("SlippageOpen");
                }
            }
        }

        public double SlippageClose
        {
            get { return _slippageClose; }
            set
            {
                if (Math.Abs(_slippageClose - value) > CfgBelbeNor.MyEpsilon)
                {
                    _slippageClose = value;
                    RaisePropertyChanged("SlippageClose");
                }
            }
        }

        #endregion

        #region RealData

        /// <summary>
        /// The Real set starts here. It covers only money and point values, and the counts, deal
        /// percentages, streak deal counters, factors, lists, account and slippage values have no
        /// Real form. The two sets are written separately and never copied into each other here.
        /// </summary>
        private double _realCurProfitLossDay;

        public double RealCurProfitLossDay
        {
            get { return _realCurProfitLossDay; }

            set
            {
                if (Math.Abs(_realCurProfitLossDay - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurProfitLossDay = value;
                    RaisePropertyChanged("RealCurProfitLossDay");
                }
            }
        }

        /// <summary>
        /// This value has no plain counterpart. It is a stored percent, not computed from
        /// MoneyEnterOnAccount here, and ClearStatistic zeroes it.
        /// </summary>
        private double _realCurProfitLossDayPercentFromEnterMoney;

        public double RealCurProfitLossDayPercentFromEnterMoney
        {
            get { return _realCurProfitLossDayPercentFromEnterMoney; }

            set
            {
                if (Math.Abs(_realCurProfitLossDayPercentFromEnterMoney - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurProfitLossDayPercentFromEnterMoney = value;
                    RaisePropertyChanged("RealCurProfitLossDayPercentFromEnterMoney");
                }
            }
        }


        /// <summary>
        /// This is the point form of RealCurProfitLossDay, set independently of it and of
        /// CurProfitLossDayPoint.
        /// </summary>
        private double _realCurProfitLossDayPoint;

        public double RealCurProfitLossDayPoint
        {
            get { return _realCurProfitLossDayPoint; }

            set
            {
                if (Math.Abs(_realCurProfitLossDayPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurProfitLossDayPoint = value;
                    RaisePropertyChanged("RealCurProfitLossDayPoint");
                }
            }
        }

        /// <summary>
        /// These are the backing fields of the Real set. ClearStatistic resets each of them to 0
        /// through its property, so each reset notifies only when the value was not already near 0.
        /// </summary>
        private double _realMaxDrownDown;
        private double _realMaxDrownDownPoint;
        private double _realMaxProfit;
        private double _realMaxProfitPoint;
        private double _realNetProfitLoss;
        private double _realNetProfitLossPoint;
        private double _realAvaregeProfitLoss;
        private double _realAvaregeProfitLossPoint;
        private double _realAvaregeProfitLossPercent;
        private double _realGrossProfit;
        private double _realGrossProfitPoint;
        private double _realAvaregeProfit;
        private double _realAvaregeProfitPoint;
        private double _realAvaregeProfitPercent;
        private double _realCurStreakProfit;
        private double _realCurStreakProfitPoint;
        private double _realGrossLoss;
        private double _realGrossLossPoint;
        private double _realAvaregeLoss;
        private double _realAvaregeLossPoint;
        private double _realAvaregeLossPercent;
        private double _realCurStreakLoss;
        private double _realCurStreakLossPoint;

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double RealMaxDrownDown
        {
            get { return _realMaxDrownDown; }

            set
            {
                // RealMaxDrownDown and MaxDrownDown are independent, so setting one leaves the
                // other unchanged.
                if (Math.Abs(_realMaxDrownDown - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMaxDrownDown = value;
                    RaisePropertyChanged("RealMaxDrownDown");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double RealMaxDrownDownPoint
        {
            get { return _realMaxDrownDownPoint; }

            set
            {
                if (Math.Abs(_realMaxDrownDownPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMaxDrownDownPoint = value;
                    RaisePropertyChanged("RealMaxDrownDownPoint");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double RealMaxProfit
        {
            get { return _realMaxProfit; }
            set
            {
                // This follows the same replace-not-maximum rule as MaxProfit: a lower value
                // written later overwrites a higher stored one.
                if (Math.Abs(_realMaxProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMaxProfit = value;
                    RaisePropertyChanged("RealMaxProfit");
                }
            }
        }

        /// <summary>
        /// Временная прибыль/проигрыш (ед. валюты)
        /// </summary>
        public double RealMaxProfitPoint
        {
            get { return _realMaxProfitPoint; }
            set
            {
                if (Math.Abs(_realMaxProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realMaxProfitPoint = value;
                    RaisePropertyChanged("RealMaxProfitPoint");
                }
            }
        }

        /// <summary>
        /// Чистая прибыль
        /// </summary>
        public double RealNetProfitLoss
        {
            get { return _realNetProfitLoss; }
            set
            {
                // RealNetProfitLoss is stored, not the sum of RealGrossProfit and RealGrossLoss,
                // and it is not tied to NetProfitLoss.
                if (Math.Abs(_realNetProfitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realNetProfitLoss = value;
                    RaisePropertyChanged("RealNetProfitLoss");
                }
            }
        }

        /// <summary>
        /// Чистая прибыль
        /// </summary>
        public double RealNetProfitLossPoint
        {
            get { return _realNetProfitLossPoint; }
            set
            {
                if (Math.Abs(_realNetProfitLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realNetProfitLossPoint = value;
                    RaisePropertyChanged("RealNetProfitLossPoint");
                }
            }
        }

        /// <summary>
        /// Средний результат сделки
        /// </summary>
        public double RealAvaregeProfitLoss
        {
            get { return _realAvaregeProfitLoss; }
            set
            {
                // The Real average result is stored and has no Real deal count to divide by, so
                // the writer supplies it already averaged.
                if (Math.Abs(_realAvaregeProfitLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeProfitLoss = value;
                    RaisePropertyChanged("RealAvaregeProfitLoss");
                }
            }
        }

        /// <summary>
        /// Средний результат сделки
        /// </summary>
        public double RealAvaregeProfitLossPoint
        {
            get { return _realAvaregeProfitLossPoint; }
            set
            {
                if (Math.Abs(_realAvaregeProfitLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeProfitLossPoint = value;
                    RaisePropertyChanged("RealAvaregeProfitLossPoint");
                }
            }
        }

        public double RealAvaregeProfitLossPercent
        {
            get { return _realAvaregeProfitLossPercent; }
            set
            {
                // This is the percent form of the Real average result, zeroed by ClearStatistic
                // together with its currency and point forms.
                if (Math.Abs(_realAvaregeProfitLossPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeProfitLossPercent = value;
                    RaisePropertyChanged("RealAvaregeProfitLossPercent");
                }
            }
        }

        /// <summary>
        /// Доход (всего)
        /// </summary>
        public double RealGrossProfit
        {
            get { return _realGrossProfit; }
            set
            {
                // The Real gross profit is overwritten on each write, not accumulated, the same as
                // GrossProfit.
                if (Math.Abs(_realGrossProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realGrossProfit = value;
                    RaisePropertyChanged("RealGrossProfit");
                }
            }
        }

        /// <summary>
        /// Доход (всего)
        /// </summary>
        public double RealGrossProfitPoint
        {
            get { return _realGrossProfitPoint; }
            set
            {
                if (Math.Abs(_realGrossProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realGrossProfitPoint = value;
                    RaisePropertyChanged("RealGrossProfitPoint");
                }
            }
        }


        /// <summary>
        /// Средний доход
        /// </summary>
        public double RealAvaregeProfit
        {
            get { return _realAvaregeProfit; }
            set
            {
                // This is a stored Real average profit. The writer chooses the deal count behind
                // it, because the Real set has no counters of its own.
                if (Math.Abs(_realAvaregeProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeProfit = value;
                    RaisePropertyChanged("RealAvaregeProfit");
                }
            }
        }

        /// <summary>
        /// Средний доход
        /// </summary>
        public double RealAvaregeProfitPoint
        {
            get { return _realAvaregeProfitPoint; }
            set
            {
                if (Math.Abs(_realAvaregeProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeProfitPoint = value;
                    RaisePropertyChanged("RealAvaregeProfitPoint");
                }
            }
        }

        /// <summary>
        /// Средний доход
        /// </summary>
        public double RealAvaregeProfitPercent
        {
            get { return _realAvaregeProfitPercent; }
            set
            {
                if (Math.Abs(_realAvaregeProfitPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeProfitPercent = value;
                    RaisePropertyChanged("RealAvaregeProfitPercent");
                }
            }
        }

        /// <summary>
        /// Серия прибыли
        /// </summary>
        public double RealCurStreakProfit
        {
            get { return _realCurStreakProfit; }
            set
            {
                // The Real streak sum has no Real deal counter beside it; CurStreakDealProfit is
                // the only streak counter, and it is shared by meaning only.
                if (Math.Abs(_realCurStreakProfit - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurStreakProfit = value;
                    RaisePropertyChanged("RealCurStreakProfit");
                }
            }
        }

        /// <summary>
        /// Серия прибыли
        /// </summary>
        public double RealCurStreakProfitPoint
        {
            get { return _realCurStreakProfitPoint; }
            set
            {
                if (Math.Abs(_realCurStreakProfitPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurStreakProfitPoint = value;
                    RaisePropertyChanged("RealCurStreakProfitPoint");
                }
            }
        }

        /// <summary>
        /// Потери (всего)
        /// </summary>
        public double RealGrossLoss
        {
            get { return _realGrossLoss; }
            set
            {
                // Any sign is stored as given, the same as GrossLoss.
                if (Math.Abs(_realGrossLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realGrossLoss = value;
                    RaisePropertyChanged("RealGrossLoss");
                }
            }
        }

        /// <summary>
        /// Потери (всего)
        /// </summary>
        public double RealGrossLossPoint
        {
            get { return _realGrossLossPoint; }
            set
            {
                if (Math.Abs(_realGrossLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realGrossLossPoint = value;
                    RaisePropertyChanged("RealGrossLossPoint");
                }
            }
        }


        /// <summary>
        /// Средний убыток
        /// </summary>
        public double RealAvaregeLoss
        {
            get { return _realAvaregeLoss; }
            set
            {
                // This is a stored Real average loss. Nothing here divides, so there is no
                // zero-count case to handle in this class.
                if (Math.Abs(_realAvaregeLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeLoss = value;
                    RaisePropertyChanged("RealAvaregeLoss");
                }
            }
        }

        /// <summary>
        /// Средний убыток
        /// </summary>
        public double RealAvaregeLossPoint
        {
            get { return _realAvaregeLossPoint; }
            set
            {
                if (Math.Abs(_realAvaregeLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeLossPoint = value;
                    RaisePropertyChanged("RealAvaregeLossPoint");
                }
            }
        }

        /// <summary>
        /// Средний убыток
        /// </summary>
        public double RealAvaregeLossPercent
        {
            get { return _realAvaregeLossPercent; }
            set
            {
                if (Math.Abs(_realAvaregeLossPercent - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realAvaregeLossPercent = value;
                    RaisePropertyChanged("RealAvaregeLossPercent");
                }
            }
        }

        /// <summary>
        /// Серия убытка
        /// </summary>
        public double RealCurStreakLoss
        {
            get { return _realCurStreakLoss; }
            set
            {
                // The Real loss streak sum is reset with the plain streak values by ClearStatistic
                // and is otherwise written only from outside.
                if (Math.Abs(_realCurStreakLoss - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurStreakLoss = value;
                    RaisePropertyChanged("RealCurStreakLoss");
                }
            }
        }

        /// <summary>
        /// Серия убытка
        /// </summary>
        public double RealCurStreakLossPoint
        {
            get { return _realCurStreakLossPoint; }
            set
            {
                // This is the point form of RealCurStreakLoss and the last Real value that
                // ClearStatistic resets.
                if (Math.Abs(_realCurStreakLossPoint - value) > CfgBelbeNor.MyEpsilon)
                {
                    _realCurStreakLossPoint = value;
                    RaisePropertyChanged("RealCurStreakLossPoint");
                }
            }
        }

        #endregion

        /// <summary>
        /// DateStatistic is a plain auto-property: setting it calls nothing, and ClearStatistic
        /// does not reset it, so the date survives a clear.
        /// </summary>
        public DateTime DateStatistic { get; set; }

        /// <summary>
        /// This resets the day to zero. Every notifying statistic in both sets, both slippage
        /// values and the price quantity totals are set to 0 through their properties; then the
        /// closed deal list is emptied, and the open deal list too when clearTradeList is true.
        /// DateStatistic, the account money values, ChangeMoney, ChangeMoneyPercent, ProfitFactor
        /// and FactorRecovery keep their values.
        /// </summary>
        public void ClearStatistic(bool clearTradeList = false)
        {
            // The resets go through the properties, not the fields, so each change is announced. A
            // field within MyEpsilon of zero keeps its small value instead of becoming exactly 0,
            // and it notifies nothing.
            SlippageOpen = 0;
            SlippageClose = 0;

            // These auto-properties are written directly and call no notification.
            GrossOpenSlippage = 0;
            GrossCloseSlippage = 0;

            CurProfitLossDay = 0;
            CurProfitLossDayPoint = 0;

            RealCurProfitLossDay = 0;
            RealCurProfitLossDayPercentFromEnterMoney = 0;
            RealCurProfitLossDayPoint = 0;

            NetProfitLoss = 0;
            NetProfitLossPoint = 0;
            RealNetProfitLoss = 0;
            RealNetProfitLossPoint = 0;

            // The count resets to exactly 0 and notifies only if it was not already 0.
            CountDeals = 0;

            MaxProfit = 0;
            MaxProfitPoint = 0;

            RealMaxProfit = 0;
            RealMaxProfitPoint = 0;

            MaxDrownDown = 0;
            MaxDrownDownPoint = 0;

            RealMaxDrownDown = 0;
            RealMaxDrownDownPoint = 0;

            // The current streak counter resets through the same double-based epsilon test its
            // setter always uses.
            CurStreakDealProfit = 0;
            CurStreakProfit = 0;
            CurStreakProfitPoint = 0;

            RealCurStreakProfit = 0;
            RealCurStreakProfitPoint = 0;

            // The maximum streak is cleared together with the current streak, so a new run after a
            // clear starts from 0 on both.
            MaxStreakDealProfit = 0;

            ProfitDeals = 0;
            GrossProfit = 0;
            GrossProfitPoint = 0;

            RealGrossProfit = 0;
            RealGrossProfitPoint = 0;

            AvaregeProfit = 0;
            AvaregeProfitPoint = 0;

            RealAvaregeProfit = 0;
            RealAvaregeProfitPoint = 0;

            // ProfitPriceQty and LossPriceQty are plain auto-properties, so resetting them calls
            // no notification.
            ProfitPriceQty = 0;
            AvaregeProfitPercent = 0;
            RealAvaregeProfitPercent = 0;

            CurStreakDealLoss = 0;
            CurStreakLoss = 0;
            CurStreakLossPoint = 0;

            RealCurStreakLoss = 0;
            RealCurStreakLossPoint = 0;

            MaxStreakDealLoss = 0;

            LossDeals = 0;
            GrossLoss = 0;
            GrossLossPoint = 0;

            RealGrossLoss = 0;
            RealGrossLossPoint = 0;

            AvaregeLoss = 0;
            AvaregeLossPoint = 0;

            RealAvaregeLoss = 0;
            RealAvaregeLossPoint = 0;

            LossPriceQty = 0;

            AvaregeLossPercent = 0;
            RealAvaregeLossPercent = 0;

            // The deal percentages are cleared after the counts. Because nothing derives one from
            // the other, the order here changes only the order of notifications, not the stored
            // values.
            ProfitDealsPercents = 0;
            LossDealsPercents = 0;

            AvaregeProfitLoss = 0;
            AvaregeProfitLossPoint = 0;
            AvaregeProfitLossPercent = 0;

            RealAvaregeProfitLoss = 0;
            RealAvaregeProfitLossPoint = 0;
            RealAvaregeProfitLossPercent = 0;

            // Clear empties the list in place rather than replacing it, so any other holder of the
            // same List reference sees it empty. No notification is raised for
            // TradeDealsCloseList, and reading the property first creates the list if the field
            // was null.
            TradeDealsCloseList.Clear();
            // With the default false, open deals stay in TradeDealsOpenList after the clear while
            // everything else about the day is reset.
            if(clearTradeList) TradeDealsOpenList.Clear();
        }
    }
}
