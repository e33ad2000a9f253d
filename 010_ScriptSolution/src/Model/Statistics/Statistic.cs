/*
 * Holds the results of a trading test as bindable properties and computes them from a list of
 * closed deals and a per-bar equity series. CalcStatistic walks TradeDealsList to fill counts,
 * sums, averages and ratios. CalcDd rebases the equity series to InitialCapital, appends it to
 * EquityPoint and records the deepest drawdowns. CalcCoefSharp turns EquityPoint into daily
 * percent returns and stores their mean-over-deviation ratio in KoefSharp. FactorRecovery reads
 * MaxDrownDown, which CalcDd sets, and CalcCoefSharp reads the points CalcDd appends, so CalcDd
 * has to run before either for those values to be filled.
 */
using BelbeNor.BaseClass;
using BelbeNor.Config;
using BelbeNor.Robot;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace ScriptSolution.Model.Statistics
{
  /// <summary>
  /// RaisePropertyChanged, which every hand-written setter below calls, comes from the
  /// ViewModelBase base class.
  /// </summary>
  public class Statistic : BelbeNor.ViewModelBase, BelbeNor.Robot.IStatistic
  {
    private double _equity;

    private double _equityPercents;

    /// <summary>
    /// The backing fields of the list properties stay null until the property getter first reads
    /// them, which then creates an empty list.
    /// </summary>
    private List<double> _equityPoint;

    private List<double> _moneyInPoz;

    private double _freeMoney;

    private double _capital;

    private bool _addCapital;

    private List<double> _maxDrownDownPoint;

    private List<double> _maxDrownDownPointPercents;

    private double _maxDrownDown;

    private double _maxDrownDownPercent;

    private DateTime _maxDrownDownDate;

    private double _maxAbsDrownDown;

    private double _maxAbsDrownDownPercent;

    private DateTime _maxAbsDrownDownDate;

    private double _initialCapital;

    private double _endingCapital;

    private DateTime _startTime;

    private DateTime _endTime;

    private double _netProfitLoss;

    private double _realNetProfitLoss;

    private double _grossFixProfitLoss;

    private double _realGrossFixProfitLoss;

    private double _netProfitLossPercent;

    private double _realNetProfitLossPercent;

    private double _grossFixProfitLossPercents;

    private double _realGrossFixProfitLossPercents;

    private double _yearProfitLossPercent;

    private double _sumMaePoint;

    private double _sumMfePoint;

    private int _countDeals;

    private double _avaregeProfitLoss;

    private double _avaregeProfitLossPercent;

    private int _profitDeals;

    private double _profitDealsPercents;

    private double _grossProfit;

    private double _avaregeProfit;

    private double _avaregeProfitPercent;

    private int _maxStreakProfit;

    private int _lossDeals;

    private double _lossDealsPercents;

    private double _grossLoss;

    private double _avaregeLoss;

    private double _avaregeLossPercent;

    private int _maxStreakLoss;

    private double _profitFactor;

    private double _factorRecovery;

    private double _koefWinning;

    private double _koefSharp;

    /// <summary>
    /// XmlIgnore leaves this list out of XML serialization of the object; it is separate from
    /// TradeDealsList, which is the list the calculations here read.
    /// </summary>
    [XmlIgnore]
    public List<IStatisticDeal> TradeDealsListEmulator = new List<IStatisticDeal>();

    private List<IStatisticDeal> _tradeDealsList;

    private int _lastCloseDeal;

    private int _lastAnalizeCloseDeal;

    public List<double> PointCountPosLong = new List<double>();

    public List<double> PointCountPosShort = new List<double>();

    private DateTime _lastDate;

    private double _profitLossDay;

    private double _profitLossFixDay;

    private int _countDealDay;

    private int _countLossDealDay;

    private int _countLossContractDealDay;

    private double _totalComission;

    private double _totalSlippage;

    private double _totalRepo;

    /// <summary>
    /// An auto-property, so unlike the hand-written properties it raises no change notification
    /// when set.
    /// </summary>
    public double SizePozBuyAndHold { get; set; }

    /// <summary>
    /// Int and DateTime properties compare exactly and notify only when the value really changes.
    /// </summary>
    public int CountLossContractDealDay
    {
      get => _countLossContractDealDay;
      set
      {
        if (_countLossContractDealDay != value)
        {
          _countLossContractDealDay = value;
          RaisePropertyChanged("CountLossContractDealDay");
        }
      }
    }

    public int CountLossDealDay
    {
      get => _countLossDealDay;
      set
      {
        if (_countLossDealDay != value)
        {
          _countLossDealDay = value;
          RaisePropertyChanged("CountLossDealDay");
        }
      }
    }

    public int CountDealDay
    {
      get => _countDealDay;
      set
      {
        if (_countDealDay != value)
        {
          _countDealDay = value;
          RaisePropertyChanged("CountDealDay");
        }
      }
    }

    /// <summary>
    /// Double properties like this one drop a new value that lies within CfgBelbeNor.MyEpsilon of
    /// the stored one, with no notification; this one also stores the value rounded to 12 decimals.
    /// </summary>
    public double ProfitLossDay
    {
      get => _profitLossDay;
      set
      {
        if (Math.Abs(_profitLossDay - value) > CfgBelbeNor.MyEpsilon)
        {
          _profitLossDay = Math.Round(value, 12);
          RaisePropertyChanged("ProfitLossDay");
        }
      }
    }

    public double ProfitLossFixDay
    {
      get => _profitLossFixDay;
      set
      {
        if (Math.Abs(_profitLossFixDay - value) > CfgBelbeNor.MyEpsilon)
        {
          _profitLossFixDay = Math.Round(value, 12);
          RaisePropertyChanged("ProfitLossFixDay");
        }
      }
    }

    public DateTime LastDate
    {
      get => _lastDate;
      set
      {
        if (_lastDate != value)
        {
          _lastDate = value;
          RaisePropertyChanged("LastDate");
        }
      }
    }

    /// <summary>
    /// Unlike the other setters, this one has no equality check and raises a notification on every
    /// assignment, even of the same value.
    /// </summary>
    public bool AddCapital
    {
      get => _addCapital;
      set
      {
        _addCapital = value;
        RaisePropertyChanged("AddCapital");
      }
    }

    public double Capital
    {
      get => _capital;
      set
      {
        if (Math.Abs(_capital - value) > CfgBelbeNor.MyEpsilon)
        {
          _capital = value;
          RaisePropertyChanged("Capital");
        }
      }
    }

    public double Equity
    {
      get => _equity;
      set
      {
        if (Math.Abs(_equity - value) > CfgBelbeNor.MyEpsilon)
        {
          _equity = value;
          RaisePropertyChanged("Equity");
        }
      }
    }

    public double EquityPercents
    {
      get => _equityPercents;
      set
      {
        if (Math.Abs(_equityPercents - value) > CfgBelbeNor.MyEpsilon)
        {
          _equityPercents = value;
          RaisePropertyChanged("EquityPercents");
        }
      }
    }

    /// <summary>
    /// The getter never returns null: a null backing field, including one assigned through the
    /// setter, is replaced by a new empty list on the next read. CalcDd appends to this list
    /// without clearing it.
    /// </summary>
    public List<double> EquityPoint
    {
      get => _equityPoint ?? (_equityPoint = new List<double>());
      set
      {
        _equityPoint = value;
        RaisePropertyChanged("EquityPoint");
      }
    }

    public double FreeMoney
    {
      get => _freeMoney;
      set
      {
        if (Math.Abs(_freeMoney - value) > CfgBelbeNor.MyEpsilon)
        {
          _freeMoney = value;
          RaisePropertyChanged("FreeMoney");
        }
      }
    }

    public List<double> MoneyInPoz
    {
      get => _moneyInPoz ?? (_moneyInPoz = new List<double>());
      set
      {
        _moneyInPoz = value;
        RaisePropertyChanged("MoneyInPoz");
      }
    }

    public List<double> MaxDrownDownPoint
    {
      get => _maxDrownDownPoint ?? (_maxDrownDownPoint = new List<double>());
      set
      {
        _maxDrownDownPoint = value;
        RaisePropertyChanged("MaxDrownDownPoint");
      }
    }

    public List<double> MaxDrownDownPointPercents
    {
      get => _maxDrownDownPointPercents ?? (_maxDrownDownPointPercents = new List<double>());
      set
      {
        _maxDrownDownPointPercents = value;
        RaisePropertyChanged("MaxDrownDownPointPercents");
      }
    }

    public double TotalComission
    {
      get => _totalComission;
      set
      {
        if (Math.Abs(_totalComission - value) > CfgBelbeNor.MyEpsilon)
        {
          _totalComission = value;
          RaisePropertyChanged("TotalComission");
        }
      }
    }

    public double TotalSlippage
    {
      get => _totalSlippage;
      set
      {
        if (Math.Abs(_totalSlippage - value) > CfgBelbeNor.MyEpsilon)
        {
          _totalSlippage = value;
          RaisePropertyChanged("TotalSlippage");
        }
      }
    }

    public double TotalRepo
    {
      get => _totalRepo;
      set
      {
        if (Math.Abs(_totalRepo - value) > CfgBelbeNor.MyEpsilon)
        {
          _totalRepo = value;
          RaisePropertyChanged("TotalRepo");
        }
      }
    }

    public double EndingCapital
    {
      get => _endingCapital;
      set
      {
        if (Math.Abs(_endingCapital - value) > CfgBelbeNor.MyEpsilon)
        {
          _endingCapital = value;
          RaisePropertyChanged("EndingCapital");
        }
      }
    }

    public double InitialCapital
    {
      get => _initialCapital;
      set
      {
        if (Math.Abs(_initialCapital - value) > CfgBelbeNor.MyEpsilon)
        {
          _initialCapital = value;
          RaisePropertyChanged("InitialCapital");
        }
      }
    }

    public DateTime StartTime
    {
      get => _startTime;
      set
      {
        if (_startTime != value)
        {
          _startTime = value;
          RaisePropertyChanged("StartTime");
        }
      }
    }

    public DateTime EndTime
    {
      get => _endTime;
      set
      {
        if (_endTime != value)
        {
          _endTime = value;
          RaisePropertyChanged("EndTime");
        }
      }
    }

    /// <summary>
    /// Percent setters that call Math.Round keep 4 decimals; because CalcStatistic builds some of
    /// them up with +=, every partial sum is rounded as well.
    /// </summary>
    public double YearProfitLossPercent
    {
      get => _yearProfitLossPercent;
      set
      {
        if (Math.Abs(_yearProfitLossPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _yearProfitLossPercent = Math.Round(value, 4);
          RaisePropertyChanged("YearProfitLossPercent");
        }
      }
    }

    /// <summary>
    /// Stored rounded to 8 decimals, so smaller differences are lost on assignment.
    /// </summary>
    public double SumMaePoint
    {
      get => _sumMaePoint;
      set
      {
        if (Math.Abs(_sumMaePoint - value) > CfgBelbeNor.MyEpsilon)
        {
          _sumMaePoint = Math.Round(value, 8);
          RaisePropertyChanged("SumMaePoint");
        }
      }
    }

    public double SumMfePoint
    {
      get => _sumMfePoint;
      set
      {
        if (Math.Abs(_sumMfePoint - value) > CfgBelbeNor.MyEpsilon)
        {
          _sumMfePoint = Math.Round(value, 8);
          RaisePropertyChanged("SumMfePoint");
        }
      }
    }

    public double NetProfitLoss
    {
      get => _netProfitLoss;
      set
      {
        if (Math.Abs(_netProfitLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _netProfitLoss = value;
          RaisePropertyChanged("NetProfitLoss");
        }
      }
    }

    public double RealNetProfitLoss
    {
      get => _realNetProfitLoss;
      set
      {
        if (Math.Abs(_realNetProfitLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _realNetProfitLoss = value;
          RaisePropertyChanged("RealNetProfitLoss");
        }
      }
    }

    public double GrossFixProfitLoss
    {
      get => _grossFixProfitLoss;
      set
      {
        if (Math.Abs(_grossFixProfitLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _grossFixProfitLoss = value;
          RaisePropertyChanged("GrossFixProfitLoss");
        }
      }
    }

    public double RealGrossFixProfitLoss
    {
      get => _realGrossFixProfitLoss;
      set
      {
        if (Math.Abs(_realGrossFixProfitLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _realGrossFixProfitLoss = value;
          RaisePropertyChanged("RealGrossFixProfitLoss");
        }
      }
    }

    public double NetProfitLossPercent
    {
      get => _netProfitLossPercent;
      set
      {
        if (Math.Abs(_netProfitLossPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _netProfitLossPercent = Math.Round(value, 4);
          RaisePropertyChanged("NetProfitLossPercent");
        }
      }
    }

    public double RealNetProfitLossPercent
    {
      get => _realNetProfitLossPercent;
      set
      {
        if (Math.Abs(_realNetProfitLossPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _realNetProfitLossPercent = Math.Round(value, 4);
          RaisePropertyChanged("RealNetProfitLossPercent");
        }
      }
    }

    /// <summary>
    /// Another auto-property, with no tolerance check and no change notification.
    /// </summary>
    public double CountLost { get; set; }

    public double GrossFixProfitLossPercents
    {
      get => _grossFixProfitLossPercents;
      set
      {
        if (Math.Abs(_grossFixProfitLossPercents - value) > CfgBelbeNor.MyEpsilon)
        {
          _grossFixProfitLossPercents = Math.Round(value, 4);
          RaisePropertyChanged("GrossFixProfitLossPercents");
        }
      }
    }

    public double RealGrossFixProfitLossPercents
    {
      get => _realGrossFixProfitLossPercents;
      set
      {
        if (Math.Abs(_realGrossFixProfitLossPercents - value) > CfgBelbeNor.MyEpsilon)
        {
          _realGrossFixProfitLossPercents = Math.Round(value, 4);
          RaisePropertyChanged("RealGrossFixProfitLossPercents");
        }
      }
    }

    public int CountDeals
    {
      get => _countDeals;
      set
      {
        if (_countDeals != value)
        {
          _countDeals = value;
          RaisePropertyChanged("CountDeals");
        }
      }
    }

    public double AvaregeProfitLoss
    {
      get => _avaregeProfitLoss;
      set
      {
        if (Math.Abs(_avaregeProfitLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _avaregeProfitLoss = value;
          RaisePropertyChanged("AvaregeProfitLoss");
        }
      }
    }

    public double AvaregeProfitLossPercent
    {
      get => _avaregeProfitLossPercent;
      set
      {
        if (Math.Abs(_avaregeProfitLossPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _avaregeProfitLossPercent = Math.Round(value, 4);
          RaisePropertyChanged("AvaregeProfitLossPercent");
        }
      }
    }

    public int ProfitDeals
    {
      get => _profitDeals;
      set
      {
        if (_profitDeals != value)
        {
          _profitDeals = value;
          RaisePropertyChanged("ProfitDeals");
        }
      }
    }

    public double ProfitDealsPercents
    {
      get => _profitDealsPercents;
      set
      {
        if (Math.Abs(_profitDealsPercents - value) > CfgBelbeNor.MyEpsilon)
        {
          _profitDealsPercents = value;
          RaisePropertyChanged("ProfitDealsPercents");
        }
      }
    }

    public double GrossProfit
    {
      get => _grossProfit;
      set
      {
        if (Math.Abs(_grossProfit - value) > CfgBelbeNor.MyEpsilon)
        {
          _grossProfit = value;
          RaisePropertyChanged("GrossProfit");
        }
      }
    }

    public double AvaregeProfit
    {
      get => _avaregeProfit;
      set
      {
        if (Math.Abs(_avaregeProfit - value) > CfgBelbeNor.MyEpsilon)
        {
          _avaregeProfit = value;
          RaisePropertyChanged("AvaregeProfit");
        }
      }
    }

    public double AvaregeProfitPercent
    {
      get => _avaregeProfitPercent;
      set
      {
        if (Math.Abs(_avaregeProfitPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _avaregeProfitPercent = Math.Round(value, 4);
          RaisePropertyChanged("AvaregeProfitPercent");
        }
      }
    }

    public int MaxStreakProfit
    {
      get => _maxStreakProfit;
      set
      {
        if (_maxStreakProfit != value)
        {
          _maxStreakProfit = value;
          RaisePropertyChanged("MaxStreakProfit");
        }
      }
    }

    public int LossDeals
    {
      get => _lossDeals;
      set
      {
        if (_lossDeals != value)
        {
          _lossDeals = value;
          RaisePropertyChanged("LossDeals");
        }
      }
    }

    public double LossDealsPercents
    {
      get => _lossDealsPercents;
      set
      {
        if (Math.Abs(_lossDealsPercents - value) > CfgBelbeNor.MyEpsilon)
        {
          _lossDealsPercents = value;
          RaisePropertyChanged("LossDealsPercents");
        }
      }
    }

    public double GrossLoss
    {
      get => _grossLoss;
      set
      {
        if (Math.Abs(_grossLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _grossLoss = value;
          RaisePropertyChanged("GrossLoss");
        }
      }
    }

    public double AvaregeLoss
    {
      get => _avaregeLoss;
      set
      {
        if (Math.Abs(_avaregeLoss - value) > CfgBelbeNor.MyEpsilon)
        {
          _avaregeLoss = value;
          RaisePropertyChanged("AvaregeLoss");
        }
      }
    }

    public double AvaregeLossPercent
    {
      get => _avaregeLossPercent;
      set
      {
        if (Math.Abs(_avaregeLossPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _avaregeLossPercent = Math.Round(value, 4);
          RaisePropertyChanged("AvaregeLossPercent");
        }
      }
    }

    public int MaxStreakLoss
    {
      get => _maxStreakLoss;
      set
      {
        if (_maxStreakLoss != value)
        {
          _maxStreakLoss = value;
          RaisePropertyChanged("MaxStreakLoss");
        }
      }
    }

    public double MaxDrownDown
    {
      get => _maxDrownDown;
      set
      {
        if (Math.Abs(_maxDrownDown - value) > CfgBelbeNor.MyEpsilon)
        {
          _maxDrownDown = value;
          RaisePropertyChanged("MaxDrownDown");
        }
      }
    }

    public double MaxDrownDownPercent
    {
      get => _maxDrownDownPercent;
      set
      {
        if (Math.Abs(_maxDrownDownPercent - value) > CfgBelbeNor.MyEpsilon)
        {
          _maxDrownDownPercent = Math.Round(value, 4);
          RaisePropertyChanged("MaxDrownDownPercent");
        }
      }
    }

    public DateTime MaxDrownDownDate
    {
      get => _maxDrownDownDate;
      set
      {
        if (_maxDrownDownDate != value)
        {
          _maxDrownDownDate = value;
          RaisePropertyChanged("MaxDrownDownDate");
        }
      }
    }

    /// <summary>
    /// Uses a fixed tolerance of 1E-07 instead of CfgBelbeNor.MyEpsilon, and stores the value
    /// without rounding.
    /// </summary>
    public double MaxAbsDrownDown
    {
      get => _maxAbsDrownDown;
      set
      {
        if (Math.Abs(_maxAbsDrownDown - value) > 1E-07)
        {
          _maxAbsDrownDown = value;
          RaisePropertyChanged("MaxAbsDrownDown");
        }
      }
    }

    public double MaxAbsDrownDownPercent
    {
      get => _maxAbsDrownDownPercent;
      set
      {
        if (Math.Abs(_maxAbsDrownDownPercent - value) > 1E-07)
        {
          _maxAbsDrownDownPercent = value;
          RaisePropertyChanged("MaxAbsDrownDownPercent");
        }
      }
    }

    public DateTime MaxAbsDrownDownDate
    {
      get => _maxAbsDrownDownDate;
      set
      {
        if (_maxAbsDrownDownDate != value)
        {
          _maxAbsDrownDownDate = value;
          RaisePropertyChanged("MaxAbsDrownDownDate");
        }
      }
    }

    public double ProfitFactor
    {
      get => _profitFactor;
      set
      {
        if (Math.Abs(_profitFactor - value) > CfgBelbeNor.MyEpsilon)
        {
          _profitFactor = value;
          RaisePropertyChanged("ProfitFactor");
        }
      }
    }

    public double FactorRecovery
    {
      get => _factorRecovery;
      set
      {
        if (Math.Abs(_factorRecovery - value) > CfgBelbeNor.MyEpsilon)
        {
          _factorRecovery = value;
          RaisePropertyChanged("FactorRecovery");
        }
      }
    }

    public double KoefWinning
    {
      get => _koefWinning;
      set
      {
        if (Math.Abs(_koefWinning - value) > CfgBelbeNor.MyEpsilon)
        {
          _koefWinning = value;
          RaisePropertyChanged("KoefWinning");
        }
      }
    }

    public double KoefSharp
    {
      get => _koefSharp;
      set
      {
        if (Math.Abs(_koefSharp - value) > CfgBelbeNor.MyEpsilon)
        {
          _koefSharp = value;
          RaisePropertyChanged("KoefSharp");
        }
      }
    }

    /// <summary>
    /// Equality here is by reference: assigning the same list instance does nothing, while a
    /// different list with the same contents still replaces it and notifies.
    /// </summary>
    public List<IStatisticDeal> TradeDealsList
    {
      get => _tradeDealsList ?? (_tradeDealsList = new List<IStatisticDeal>());
      set
      {
        if (_tradeDealsList == value)
          return;
        _tradeDealsList = value;
        RaisePropertyChanged("TradeDealsList");
      }
    }

    /// <summary>
    /// XmlIgnore keeps this index and LastAnalizeCloseDeal out of XML serialization, so a
    /// deserialized object holds their default of zero.
    /// </summary>
    [XmlIgnore]
    public int LastCloseDeal
    {
      get => _lastCloseDeal;
      set
      {
        if (_lastCloseDeal != value)
        {
          _lastCloseDeal = value;
          RaisePropertyChanged("LastCloseDeal");
        }
      }
    }

    [XmlIgnore]
    public int LastAnalizeCloseDeal
    {
      get => _lastAnalizeCloseDeal;
      set
      {
        if (_lastAnalizeCloseDeal != value)
        {
          _lastAnalizeCloseDeal = value;
          RaisePropertyChanged("LastAnalizeCloseDeal");
        }
      }
    }

    /// <summary>
    /// Sets the four profit totals back to zero; CalcStatistic adds to NetProfitLoss with +=, so
    /// without this reset an earlier total would carry into the next calculation.
    /// </summary>
    public void UpdateParamAfterPreTradeEmulation()
    {
      NetProfitLoss = 0.0;
      RealNetProfitLoss = 0.0;
      GrossFixProfitLoss = 0.0;
      RealGrossFixProfitLoss = 0.0;
    }

    /// <summary>
    /// Fills the deal statistics in one pass over TradeDealsList, then turns the sums into
    /// averages, shares and ratios. Counters and sums start from whatever the properties already
    /// hold, not from zero. round is the number of decimals for money values; percent values use
    /// fixed 2 or 4 decimals.
    /// </summary>
    public void CalcStatistic(DateTime startTimeTest, DateTime endTimeTest, int round)
    {
      CountDeals = TradeDealsList.Count;
      foreach (IStatisticDeal statisticDeal in TradeDealsList)
      {
        // A deal counts as profitable only when its percent result is above zero; a zero result
        // lands in the loss branch, while the money sums use ProfitLoss rather than the percent.
        if (statisticDeal.ProfitLossPercents > 0.0)
        {
          // ++ and += on properties go through the setters, so each step is subject to the epsilon
          // check and to any rounding the setter applies.
          ++ProfitDeals;
          AvaregeProfit += statisticDeal.ProfitLoss;
          AvaregeProfitPercent += statisticDeal.ProfitLossPercents;
          GrossProfit += statisticDeal.ProfitLoss;
        }
        else
        {
          AvaregeLossPercent += statisticDeal.ProfitLossPercents;
          AvaregeLoss += statisticDeal.ProfitLoss;
          GrossLoss += statisticDeal.ProfitLoss;
          ++LossDeals;
        }
        NetProfitLoss += statisticDeal.ProfitLoss;
        NetProfitLossPercent += statisticDeal.ProfitLossPercents;
      }
      // With a positive InitialCapital the summed per-deal percents are replaced by net profit
      // over initial capital: NetProfitLoss 250 and InitialCapital 10000 give 2.5. Otherwise the
      // sum of per-deal percents stays.
      if (InitialCapital > 0.0)
        NetProfitLossPercent = Math.Round(NetProfitLoss / InitialCapital * 100.0, 4);
      NetProfitLoss = Math.Round(NetProfitLoss, round);
      NetProfitLossPercent = Math.Round(NetProfitLossPercent, 2);
      // The averages are divided only when their group has deals; an empty group keeps its summed
      // value. AvaregeProfit is recomputed from GrossProfit. Example: 3 profitable deals out of 4
      // give ProfitDealsPercents 75.
      if (ProfitDeals > 0)
      {
        AvaregeProfit = Math.Round(GrossProfit / ProfitDeals, round);
        AvaregeProfitPercent = Math.Round(AvaregeProfitPercent / ProfitDeals, 4);
        ProfitDealsPercents = Math.Round(ProfitDeals * 1.0 / CountDeals * 100.0, 2);
      }
      if (LossDeals > 0)
      {
        AvaregeLoss = Math.Round(GrossLoss / LossDeals, round);
        AvaregeLossPercent = Math.Round(AvaregeLossPercent / LossDeals, 4);
        LossDealsPercents = Math.Round(LossDeals * 1.0 / CountDeals * 100.0, 2);
      }
      AvaregeProfitLoss = Math.Round(NetProfitLoss / CountDeals, round);
      AvaregeProfitLossPercent = Math.Round(NetProfitLossPercent / CountDeals, 4);
      // Annualises by calendar days, counting both ends of the span: a 72-day span counts as 73,
      // so 2.5 percent becomes 2.5 / 73 * 365 = 12.5.
      YearProfitLossPercent = Math.Round(NetProfitLossPercent / ((endTimeTest - startTimeTest).Days + 1) * 365.0, 4);
      // KoefWinning is the size of the average win over the average loss: 120 and -80 give 1.5. It
      // is left unchanged when either average is within 1E-06 of zero.
      if (Math.Abs(AvaregeProfit) > 1E-06 && Math.Abs(AvaregeLoss) > 1E-06)
        KoefWinning = Math.Abs(Math.Round(AvaregeProfit / AvaregeLoss, 2));
      // FactorRecovery reads MaxDrownDown as CalcDd left it; a net result of 200 against a
      // drawdown of -100 gives 2.
      if (Math.Abs(NetProfitLoss) > 1E-06 && Math.Abs(MaxDrownDown) > 1E-06)
        FactorRecovery = Math.Round(NetProfitLoss / Math.Abs(MaxDrownDown), 2);
      // ProfitFactor is skipped when either gross sum is within 1E-06 of zero, which also keeps
      // the division away from zero; gross profit 600 against gross loss -400 gives 1.5.
      if (Math.Abs(GrossProfit) <= 1E-06 || Math.Abs(GrossLoss) <= 1E-06)
        return;
      ProfitFactor = Math.Abs(Math.Round(GrossProfit / GrossLoss, 2));
    }

    /// <summary>
    /// Walks the per-bar equity series from the first deal's entry bar to the last deal's exit bar,
    /// rebasing it to InitialCapital, appending each point to EquityPoint and tracking the running
    /// peak. It relies on TradeDealsList being ordered so that its first deal enters earliest and
    /// its last deal exits latest, and on equity having an entry for every bar index in that range.
    /// </summary>
    public void CalcDd(
      List<double> equity,
      List<double> maxDd,
      List<double> maxDdPercents)
    {
      // With no deals nothing is appended and the drawdown properties keep their values.
      if (TradeDealsList.Count == 0)
        return;
      int barEnter = TradeDealsList[0].BarEnter;
      int barExit = TradeDealsList[TradeDealsList.Count - 1].BarExit;
      double drawDown = 0.0;
      double drawDownPercent = 0.0;
      // The running peak starts from InitialCapital, the same base the compared points are
      // rebased to.
      double peak = InitialCapital;
      for (int index = barEnter; index <= barExit; ++index)
      {
        // Rebases so the first bar equals InitialCapital: with InitialCapital 1000, equity 5000 at
        // barEnter and 5200 at a later bar, that later point is 1200.
        double val = InitialCapital + (equity[index] - equity[barEnter]);
        EquityPoint.Add(val);
        if (peak < val)
          peak = val;
        // drawDown is never positive, since peak is at least val at this point; it is the fall
        // from the highest point so far.
        drawDown = Math.Round(val - peak, 8);
        drawDownPercent = Math.Round((val - peak) / peak * 100.0, 2);
        // MaxDrownDownPercent is replaced only by a deeper percent fall, and MaxDrownDown takes
        // the money fall of that same bar, so the two describe one moment. Example: a peak of 1200
        // followed by a point of 1080 gives -120 and -10.
        if (drawDownPercent < MaxDrownDownPercent)
        {
          MaxDrownDown = drawDown;
          MaxDrownDownPercent = Math.Round(drawDownPercent, 2);
        }
        // The deepest money fall is tracked separately and may come from a different bar than the
        // deepest percent fall. Its percent is measured against InitialCapital, not the peak: -120
        // with InitialCapital 1000 gives 880 / 1000 * 100 - 100 = -12.
        if (drawDown < MaxAbsDrownDown)
        {
          MaxAbsDrownDown = drawDown;
          MaxAbsDrownDownPercent = Math.Round((InitialCapital + drawDown) / InitialCapital * 100.0 - 100.0, 2);
        }
      }
    }

    /// <summary>
    /// Computes the sample standard deviation in one pass with a running-mean update, which avoids
    /// subtracting two large sums. counter ends at the item count plus one, so counter - 2 is n -
    /// 1. Example: 0, 0, 1 gives a squared-deviation sum of 0.6667, which divided by 2 and rooted
    /// is 0.5774.
    /// </summary>
    public double StdDev(List<double> valueList)
    {
      double mean = 0.0;
      double sumSquaredDeviations = 0.0;
      int counter = 1;
      foreach (double x in valueList)
      {
        double previousMean = mean;
        double newMean = previousMean + (x - previousMean) / counter;
        // Multiplying the deviation from the old mean by the deviation from the new mean adds
        // exactly this item's share of the squared-deviation sum.
        sumSquaredDeviations += (x - previousMean) * (x - newMean);
        mean = newMean;
        ++counter;
      }
      return Math.Sqrt(sumSquaredDeviations / (counter - 2));
    }

    /// <summary>
    /// Builds a list of daily percent returns from EquityPoint and stores their ratio in KoefSharp.
    /// dates must line up with EquityPoint index by index, one date per point. A return is added
    /// only when the date changes, measuring the last point of the finished day against the last
    /// point of the day before, so the points of the final date produce no return.
    /// </summary>
    public void CalcCoefSharp(List<DateTime> dates, double RiskFreRate)
    {
      // At least two points are needed to form any return.
      if (EquityPoint.Count <= 1)
        return;
      List<double> dailyReturns = new List<double>();
      double baseValue = 0.0;
      for (int index = 1; index < EquityPoint.Count; ++index)
      {
        // On the first pass the list gets a leading zero return and the base becomes the first
        // point.
        if (dailyReturns.Count == 0)
        {
          dailyReturns.Add(0.0);
          baseValue = EquityPoint[0];
        }
        // Example: dates Mon, Mon, Wed with points 1000, 1010, 1020. At the Wed point the gap is 2
        // days, so one zero is added for Tuesday, then (1010 - 1000) / 1000 * 100 = 1.0, and the
        // base becomes 1010, giving 0, 0, 1.0.
        if (dates[index - 1].Date != dates[index].Date)
        {
          // Adds one zero return for each calendar day with no points between the two dates,
          // weekends included.
          for (int i = 0; i < (dates[index].Date - dates[index - 1].Date).Days - 1; ++i)
            dailyReturns.Add(0.0);
          double dailyReturn = 0.0;
          if (dailyReturns.Count > 0)
            dailyReturn = Math.Round((EquityPoint[index - 1] - baseValue) / baseValue * 100.0, 4);
          // A zero base makes the division give NaN or infinity, which is recorded as a zero
          // return.
          if (double.IsNaN(dailyReturn) || double.IsInfinity(dailyReturn))
            dailyReturn = 0.0;
          dailyReturns.Add(dailyReturn);
          baseValue = EquityPoint[index - 1];
        }
      }
      KoefSharp = GetKoefSharp(dailyReturns, RiskFreRate);
    }

    /// <summary>
    /// Returns the mean daily return minus the yearly rate spread over 365 days, divided by the
    /// sample standard deviation from StdDev, rounded to 4 decimals. The rate is subtracted
    /// directly from returns expressed in percent. Example: returns 0, 0, 1.0 with a rate of 0 give
    /// 0.3333 / 0.5774 = 0.5774.
    /// </summary>
    private double GetKoefSharp(List<double> list, double riskFeeRate)
    {
      double stdDev = StdDev(list);
      double sum = 0.0;
      foreach (double dailyReturn in list)
        sum += dailyReturn;
      double meanReturn = sum / list.Count;
      double dailyRiskFreeRate = riskFeeRate / 365.0;
      return Math.Round((meanReturn - dailyRiskFreeRate) / stdDev, 4);
    }
  }
}
