/*
 * Holds the settings for testing a trading robot over a history window followed by a forward
 * window: which assembly and script to run with their parameters, how long each window is, how
 * many results to keep, whether trades are saved, and a set of metric thresholds each paired with
 * a weight. Every setter stores a value only when it differs from the current one and then calls
 * RaisePropertyChanged with the property name, so bound views see each real edit. Persistence goes
 * through ISerializable: GetObjectData writes each property under its own name and the streaming
 * constructor reads the same names back. A fresh object gets its defaults from whichever plain
 * constructor is chosen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelbeNor.CommonSettings.Testing;

namespace BelbeNor.CommonSettings.Forvard;

/// <summary>
/// Настройки для анализа эффективности
/// </summary>
[Serializable]
public class ForvardSettingModel : ViewModelBase, ISerializable
{
    /// <summary>
    /// Имя сборки с роботом
    /// </summary>
    private string _nameStratetgy;

    /// <summary>
    /// Путь к файлу сборки с роботом
    /// </summary>
    private string _dirStratetgy;

    /// <summary>
    /// Колличество исторических данных для тестирования
    /// </summary>
    private int _historyTest;

    /// <summary>
    /// Тип времени исторических данных для тестирования
    /// </summary>
    private EnumTimeFrame _historyTestType;

    /// <summary>
    /// Колличество данных для форвардного тестирования
    /// </summary>
    private int _realTest;

    /// <summary>
    /// Тип времени данных для форвардного тестирования
    /// </summary>
    private EnumTimeFrame _realTestType;

    /// <summary>
    /// Колличество результатов
    /// </summary>
    private int _countResult;
    
    /// <summary>
    /// Признак сохранения отчётности по сделкам
    /// </summary>
    private bool _isSaveTrades;
    
    /// <summary>
    /// Коэффициент Шарпа
    /// </summary>
    private double _koefSharp;
    
    /// <summary>
    /// Weight paired with the Sharpe threshold. Neither plain constructor sets any of the *Weight
    /// fields, so each starts at 0 until it is edited or restored from stored data.
    /// </summary>
    private double _koefSharpWeight;

    /// <summary>
    /// Доходность годовая в процентах
    /// </summary>
    private double _yearProfitPercents;

    private double _yearProfitPercentsWeight;

    /// <summary>
    /// Колличество сделок
    /// </summary>
    private int _deals;

    private double _dealsWeight;

    /// <summary>
    /// Доходность от сделки в процентах
    /// </summary>
    private double _profitDealPercents;

    private double _profitDealPercentsWeight;
    
    /// <summary>
    /// Просадка капитала
    /// </summary>
    private double _drowDawn;

    private double _drowDawnWeight;

    /// <summary>
    /// Средняя прибыль/убыток
    /// </summary>
    private double _avgProfitLoss;

    private double _avgProfitLossWeight;
    
    /// <summary>
    /// Коэффициент восстановления
    /// </summary>
    private double _factorRecovery;

    private double _factorRecoveryWeight;
    
    /// <summary>
    /// Коэффициент прибыльности
    /// </summary>
    private double _profitFactor;

    private double _profitFactorWeight;
    
    /// <summary>
    /// Доходность тестов в процентах
    /// </summary>
    private double _profitTestsPercents;

    private double _profitTestsPercentsWeight;
    
    /// <summary>
    /// Коэффициент по модулю просадки
    /// </summary>
    private double _koefDd;

    private double _koefDdWeight;
    
    /// <summary>
    /// Средняя эффективность тестов робота в процентах
    /// </summary>
    private double _avgForvadreffectivity;

    private double _avgForvadreffectivityWeight;
    
    /// <summary>
    /// Прибыль по модулю просадки
    /// </summary>
    private double _ProfitDd;

    /// <summary>
    /// Weight paired with ProfitDd; like every weight it is persisted under its property name,
    /// which is the threshold name plus "Weight".
    /// </summary>
    private double _ProfitDdWeight;

    /// <summary>
    /// Признак определяющий что в качестве эталонной нормы берется максимальный вес среди результатов 
    /// </summary>
    private bool _isFinalResultNormaFromMaxweight;
    
    /// <summary>
    /// Имя класса скрипта для оптимизации 
    /// </summary>
    private string _nameScript;

    /// <summary>
    /// Параметры скрипта
    /// </summary>
    private List<UserParamModel> _userParam;

    /// <summary>
    /// String setters use ordinary string equality, so assigning an equal string, or null over
    /// null, raises no notification. Like DirStratetgy and NameScript, this value is null after
    /// either plain constructor and is written out as it is.
    /// </summary>
    public string NameStratetgy
    {
        get => _nameStratetgy;
        set
        {
            if (_nameStratetgy != value)
            {
                _nameStratetgy = value;
                // The name passed to RaisePropertyChanged is a literal, so renaming the property
                // without also changing this string leaves listeners waiting for the old name.
                RaisePropertyChanged("NameStratetgy");
            }
        }
    }

    public string DirStratetgy
    {
        get => _dirStratetgy;
        set
        {
            if (_dirStratetgy != value)
            {
                _dirStratetgy = value;
                RaisePropertyChanged("DirStratetgy");
            }
        }
    }

    /// <summary>
    /// Length of the history window, counted in units of HistoryTestType. The parameterless
    /// constructor sets 6 with Month, and the bool overload leaves it at 0.
    /// </summary>
    public int HistoryTest
    {
        get => _historyTest;
        set
        {
            if (_historyTest != value)
            {
                _historyTest = value;
                RaisePropertyChanged("HistoryTest");
            }
        }
    }

    /// <summary>
    /// Enum setters compare with exact equality. The value is persisted as a boxed EnumTimeFrame
    /// and read back with GetValue plus a cast.
    /// </summary>
    public EnumTimeFrame HistoryTestType
    {
        get => _historyTestType;
        set
        {
            if (_historyTestType != value)
            {
                _historyTestType = value;
                RaisePropertyChanged("HistoryTestType");
            }
        }
    }

    /// <summary>
    /// Length of the forward window, counted in units of RealTestType. The parameterless
    /// constructor sets 3 with Month, so by default six months of history are followed by three
    /// forward months.
    /// </summary>
    public int RealTest
    {
        get => _realTest;
        set
        {
            if (_realTest != value)
            {
                _realTest = value;
                RaisePropertyChanged("RealTest");
            }
        }
    }

    public EnumTimeFrame RealTestType
    {
        get => _realTestType;
        set
        {
            if (_realTestType != value)
            {
                _realTestType = value;
                RaisePropertyChanged("RealTestType");
            }
        }
    }
    
    /// <summary>
    /// Defaults to 10 only in the parameterless constructor; the bool overload leaves it at 0.
    /// </summary>
    public int CountResult
    {
        get => _countResult;
        set
        {
            if (_countResult != value)
            {
                _countResult = value;
                RaisePropertyChanged("CountResult");
            }
        }
    }
    
    /// <summary>
    /// Neither plain constructor sets this, so it starts false; only stored data or an edit turns
    /// it on.
    /// </summary>
    public bool IsSaveTrades 
    {
        get => _isSaveTrades;
        set
        {
            if (_isSaveTrades != value)
            {
                _isSaveTrades = value;
                RaisePropertyChanged("IsSaveTrades");
            }
        }
    }

    /// <summary>
    /// Defaults to true only through the parameterless constructor; the bool overload keeps the
    /// field's default of false.
    /// </summary>
    public bool IsFinalResultNormaFromMaxweight
    {
        get => _isFinalResultNormaFromMaxweight;
        set
        {
            if (_isFinalResultNormaFromMaxweight != value)
            {
                _isFinalResultNormaFromMaxweight = value;
                RaisePropertyChanged("IsFinalResultNormaFromMaxweight");
            }
        }
    }
    public double KoefSharp
    {
        get => _koefSharp;
        set
        {
            // Double setters ignore changes of 1e-07 or less. With 25 stored, assigning
            // 25.00000005 keeps 25 and raises nothing, while 25.0000002 is stored and raises the
            // event. NaN never passes this test, so assigning NaN leaves the old value in place.
            if (Math.Abs(_koefSharp - value) > 1e-07)
            {
                _koefSharp = value;
                RaisePropertyChanged("KoefSharp");
            }
        }
    }
    public double KoefSharpWeight
    {
        get => _koefSharpWeight;
        set
        {
            if (Math.Abs(_koefSharpWeight - value) > 1e-07)
            {
                _koefSharpWeight = value;
                RaisePropertyChanged("KoefSharpWeight");
            }
        }
    }

    public double YearProfitPercents
    {
        get => _yearProfitPercents;
        set
        {
            if (Math.Abs(_yearProfitPercents - value) > 1e-07)
            {
                _yearProfitPercents = value;
                RaisePropertyChanged("YearProfitPercents");
            }
        }
    }
    public double YearProfitPercentsWeight
    {
        get => _yearProfitPercentsWeight;
        set
        {
            if (Math.Abs(_yearProfitPercentsWeight - value) > 1e-07)
            {
                _yearProfitPercentsWeight = value;
                RaisePropertyChanged("YearProfitPercentsWeight");
            }
        }
    }

    /// <summary>
    /// Deals is the only threshold kept as int, so its setter compares exactly and the streaming
    /// constructor reads it with GetInt32, while DealsWeight stays a double.
    /// </summary>
    public int Deals
    {
        get => _deals;
        set
        {
            if (_deals != value)
            {
                _deals = value;
                RaisePropertyChanged("Deals");
            }
        }
    }
    public double DealsWeight
    {
        get => _dealsWeight;
        set
        {
            if (Math.Abs(_dealsWeight - value) > 1e-07)
            {
                _dealsWeight = value;
                RaisePropertyChanged("DealsWeight");
            }
        }
    }
    public double ProfitDealPercents
    {
        get => _profitDealPercents;
        set
        {
            if (Math.Abs(_profitDealPercents - value) > 1e-07)
            {
                _profitDealPercents = value;
                RaisePropertyChanged("ProfitDealPercents");
            }
        }
    }
    public double ProfitDealPercentsWeight
    {
        get => _profitDealPercentsWeight;
        set
        {
            if (Math.Abs(_profitDealPercentsWeight - value) > 1e-07)
            {
                _profitDealPercentsWeight = value;
                RaisePropertyChanged("ProfitDealPercentsWeight");
            }
        }
    }
    public double DrowDawn
    {
        get => _drowDawn;
        set
        {
            if (Math.Abs(_drowDawn - value) > 1e-07)
            {
                _drowDawn = value;
                RaisePropertyChanged("DrowDawn");
            }
        }
    }
    public double DrowDawnWeight
    {
        get => _drowDawnWeight;
        set
        {
            if (Math.Abs(_drowDawnWeight - value) > 1e-07)
            {
                _drowDawnWeight = value;
                RaisePropertyChanged("DrowDawnWeight");
            }
        }
    }

    public double AvgProfitLoss
    {
        get => _avgProfitLoss;
        set
        {
            if (Math.Abs(_avgProfitLoss - value) > 1e-07)
            {
                _avgProfitLoss = value;
                RaisePropertyChanged("AvgProfitLoss");
            }
        }
    }
    public double AvgProfitLossWeight
    {
        get => _avgProfitLossWeight;
        set
        {
            if (Math.Abs(_avgProfitLossWeight - value) > 1e-07)
            {
                _avgProfitLossWeight = value;
                RaisePropertyChanged("AvgProfitLossWeight");
            }
        }
    }
    
    public double FactorRecovery
    {
        get => _factorRecovery;
        set
        {
            if (Math.Abs(_factorRecovery - value) > 1e-07)
            {
                _factorRecovery = value;
                RaisePropertyChanged("FactorRecovery");
            }
        }
    }
    public double FactorRecoveryWeight
    {
        get => _factorRecoveryWeight;
        set
        {
            if (Math.Abs(_factorRecoveryWeight - value) > 1e-07)
            {
                _factorRecoveryWeight = value;
                RaisePropertyChanged("FactorRecoveryWeight");
            }
        }
    }
    
    public double ProfitFactor
    {
        get => _profitFactor;
        set
        {
            if (Math.Abs(_profitFactor - value) > 1e-07)
            {
                _profitFactor = value;
                RaisePropertyChanged("ProfitFactor");
            }
        }
    }
    public double ProfitFactorWeight
    {
        get => _profitFactorWeight;
        set
        {
            if (Math.Abs(_profitFactorWeight - value) > 1e-07)
            {
                _profitFactorWeight = value;
                RaisePropertyChanged("ProfitFactorWeight");
            }
        }
    }
    
    public double ProfitTestsPercents
    {
        get => _profitTestsPercents;
        set
        {
            if (Math.Abs(_profitTestsPercents - value) > 1e-07)
            {
                _profitTestsPercents = value;
                RaisePropertyChanged("ProfitTestsPercents");
            }
        }
    }
    public double ProfitTestsPercentsWeight
    {
        get => _profitTestsPercentsWeight;
        set
        {
            if (Math.Abs(_profitTestsPercentsWeight - value) > 1e-07)
            {
                _profitTestsPercentsWeight = value;
                RaisePropertyChanged("ProfitTestsPercentsWeight");
            }
        }
    }
    
    public double KoefDd
    {
        get => _koefDd;
        set
        {
            if (Math.Abs(_koefDd - value) > 1e-07)
            {
                _koefDd = value;
                RaisePropertyChanged("KoefDd");
            }
        }
    }
     public double KoefDdWeight
    {
        get => _koefDdWeight;
        set
        {
            if (Math.Abs(_koefDdWeight - value) > 1e-07)
            {
                _koefDdWeight = value;
                RaisePropertyChanged("KoefDdWeight");
            }
        }
    }
    
    public double AvgForvadreffectivity
    {
        get => _avgForvadreffectivity;
        set
        {
            if (Math.Abs(_avgForvadreffectivity - value) > 1e-07)
            {
                _avgForvadreffectivity = value;
                RaisePropertyChanged("AvgForvadreffectivity");
            }
        }
    }
    public double AvgForvadreffectivityWeight
    {
        get => _avgForvadreffectivityWeight;
        set
        {
            if (Math.Abs(_avgForvadreffectivityWeight - value) > 1e-07)
            {
                _avgForvadreffectivityWeight = value;
                RaisePropertyChanged("AvgForvadreffectivityWeight");
            }
        }
    }
    
    public double ProfitDd
    {
        get => _ProfitDd;
        set
        {
            if (Math.Abs(_ProfitDd - value) > 1e-07)
            {
                _ProfitDd = value;
                RaisePropertyChanged("ProfitDd");
            }
        }
    }
    public double ProfitDdWeight
    {
        get => _ProfitDdWeight;
        set
        {
            if (Math.Abs(_ProfitDdWeight - value) > 1e-07)
            {
                _ProfitDdWeight = value;
                RaisePropertyChanged("ProfitDdWeight");
            }
        }
    }
    
    public string NameScript
    {
        get => _nameScript;
        set
        {
            if (_nameScript != value)
            {
                _nameScript = value;
                RaisePropertyChanged("NameScript");
            }
        }
    }

    public List<UserParamModel> UserParam
    {
        // The getter creates an empty list on first read, so callers and GetObjectData never see
        // null, even after null has been assigned.
        get => _userParam ??= new List<UserParamModel>();
        set
        {
            // Only a different list reference counts as a change; adding to or removing from the
            // current list raises no UserParam notification.
            if (_userParam != value)
            {
                _userParam = value;
                RaisePropertyChanged("UserParam");
            }
        }
    }

    /// <summary>
    /// Runs only when a bool is passed explicitly, because a call with no arguments binds to the
    /// parameterless constructor, which C# prefers over one that needs a default argument. It fills
    /// the metric thresholds with the same numbers as that constructor but leaves the window
    /// lengths, window types, CountResult and the max-weight flag at their type defaults.
    /// </summary>
    public ForvardSettingModel(bool isDefault = false)
    {
        // Values are assigned through the setters, so each one that differs from the zeroed field
        // raises a notification during construction.
        YearProfitPercents = 25;
        KoefSharp = 1;
        Deals = 100;
        ProfitDealPercents = 60;
        DrowDawn = 15;
        AvgProfitLoss = 0.3;
        ProfitTestsPercents = 75;
        KoefDd = 1.5;
        AvgForvadreffectivity = 150;
        ProfitDd = 5;
    }
    /// <summary>
    /// Builds the defaults used by a plain new: six months of history, three forward months, ten
    /// results, the norm taken from the maximum weight, and the metric thresholds below. Names,
    /// script, parameters and all weights stay unset.
    /// </summary>
    public ForvardSettingModel()
    {
        // Each setter stands alone, so the order of these assignments changes only the order of
        // the notifications.
        HistoryTestType = EnumTimeFrame.Month;
        HistoryTest = 6;
        RealTestType = EnumTimeFrame.Month;
        IsFinalResultNormaFromMaxweight = true;
        RealTest = 3;
        CountResult = 10;
        YearProfitPercents = 25;
        KoefSharp = 1;
        Deals = 100;
        ProfitDealPercents = 60;
        DrowDawn = 15;
        AvgProfitLoss = 0.3;
        ProfitTestsPercents = 75;
        KoefDd = 1.5;
        AvgForvadreffectivity = 150;
        ProfitDd = 5;

    }

    /// <summary>
    /// The formatter calls this constructor in place of the plain constructors, so none of their
    /// defaults apply and every value comes from the stream. Each Get call needs its key to be
    /// present; if any key is absent from the data, SerializationInfo throws and the object is not
    /// built.
    /// </summary>
    public ForvardSettingModel(SerializationInfo info, StreamingContext context)
    {
        NameStratetgy = info.GetString("NameStratetgy");
        DirStratetgy = info.GetString("DirStratetgy");
        HistoryTest = info.GetInt32("HistoryTest");
        HistoryTestType = (EnumTimeFrame) info.GetValue("HistoryTestType", typeof(EnumTimeFrame));
        RealTest = info.GetInt32("RealTest");
        RealTestType = (EnumTimeFrame) info.GetValue("RealTestType", typeof(EnumTimeFrame));
        CountResult = info.GetInt32("CountResult"); 
        IsSaveTrades = info.GetBoolean("IsSaveTrades");
        IsFinalResultNormaFromMaxweight = info.GetBoolean("IsFinalResultNormaFromMaxweight");
        
        // Thresholds are read through the double setters, so a stored NaN is skipped and the field
        // keeps 0.
        KoefSharp = info.GetDouble("KoefSharp");
        KoefSharpWeight = info.GetDouble("KoefSharpWeight");
        YearProfitPercents = info.GetDouble("YearProfitPercents");
        YearProfitPercentsWeight = info.GetDouble("YearProfitPercentsWeight");
        Deals = info.GetInt32("Deals");
        DealsWeight = info.GetDouble("DealsWeight");
        ProfitDealPercents = info.GetDouble("ProfitDealPercents");
        ProfitDealPercentsWeight = info.GetDouble("ProfitDealPercentsWeight");
        DrowDawn = info.GetDouble("DrowDawn");
        DrowDawnWeight = info.GetDouble("DrowDawnWeight");
        AvgProfitLoss = info.GetDouble("AvgProfitLoss");
        AvgProfitLossWeight = info.GetDouble("AvgProfitLossWeight");
        FactorRecovery = info.GetDouble("FactorRecovery");
        FactorRecoveryWeight = info.GetDouble("FactorRecoveryWeight");
        ProfitFactor = info.GetDouble("ProfitFactor");
        ProfitFactorWeight = info.GetDouble("ProfitFactorWeight");
        ProfitTestsPercents = info.GetDouble("ProfitTestsPercents");
        ProfitTestsPercentsWeight = info.GetDouble("ProfitTestsPercentsWeight");
        KoefDd = info.GetDouble("KoefDd");
        KoefDdWeight = info.GetDouble("KoefDdWeight");
        AvgForvadreffectivity = info.GetDouble("AvgForvadreffectivity");
        AvgForvadreffectivityWeight = info.GetDouble("AvgForvadreffectivityWeight");
        ProfitDd = info.GetDouble("ProfitDd");
        ProfitDdWeight = info.GetDouble("ProfitDdWeight");
        NameScript = info.GetString("NameScript");
        UserParam = (List<UserParamModel>) info.GetValue("UserParam", typeof(List<UserParamModel>));
    }

    /// <summary>
    /// Writes the same keys that the streaming constructor reads. Keys are matched by string, not
    /// by position, so renaming a key on only one side breaks reading of saved settings.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("NameStratetgy", NameStratetgy);
        info.AddValue("DirStratetgy", DirStratetgy);
        info.AddValue("HistoryTest", HistoryTest);
        // Enum values are added as their EnumTimeFrame type, which matches the typed GetValue and
        // cast on the reading side.
        info.AddValue("HistoryTestType", HistoryTestType);
        info.AddValue("RealTest", RealTest);
        info.AddValue("RealTestType", RealTestType);
        info.AddValue("CountResult", CountResult);
        info.AddValue("IsSaveTrades", IsSaveTrades);       
        info.AddValue("IsFinalResultNormaFromMaxweight", IsFinalResultNormaFromMaxweight);
        
        info.AddValue("KoefSharp", KoefSharp);
        info.AddValue("KoefSharpWeight", KoefSharpWeight);
        info.AddValue("YearProfitPercents", YearProfitPercents);
        info.AddValue("YearProfitPercentsWeight", YearProfitPercentsWeight);
        info.AddValue("Deals", Deals);
        info.AddValue("DealsWeight", DealsWeight);
        info.AddValue("ProfitDealPercents", ProfitDealPercents);
        info.AddValue("ProfitDealPercentsWeight", ProfitDealPercentsWeight);
        info.AddValue("DrowDawn", DrowDawn);
        info.AddValue("DrowDawnWeight", DrowDawnWeight);
        info.AddValue("AvgProfitLoss", AvgProfitLoss);
        info.AddValue("AvgProfitLossWeight", AvgProfitLossWeight);
        info.AddValue("FactorRecovery", FactorRecovery);
        info.AddValue("FactorRecoveryWeight", FactorRecoveryWeight);
        info.AddValue("ProfitFactor", ProfitFactor);
        info.AddValue("ProfitFactorWeight", ProfitFactorWeight);
        info.AddValue("ProfitTestsPercents", ProfitTestsPercents);
        info.AddValue("ProfitTestsPercentsWeight", ProfitTestsPercentsWeight);
        info.AddValue("KoefDd", KoefDd);
        info.AddValue("KoefDdWeight", KoefDdWeight);
        info.AddValue("AvgForvadreffectivity", AvgForvadreffectivity);
        info.AddValue("AvgForvadreffectivityWeight", AvgForvadreffectivityWeight);
        info.AddValue("ProfitDd", ProfitDd);
        info.AddValue("ProfitDdWeight", ProfitDdWeight);
        info.AddValue("NameScript", NameScript);
        // UserParam goes through the lazy getter, so an empty list is written rather than null.
        // Reading it back requires UserParamModel to be serializable as well.
        info.AddValue("UserParam", UserParam);
    }
}
