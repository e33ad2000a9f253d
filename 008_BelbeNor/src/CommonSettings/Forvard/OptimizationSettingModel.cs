/*
 * Holds the optimisation settings and saves them through ISerializable. They cover a thread count
 * and results path, a target value (norma) and a weight for eight trading statistics, OptimPro
 * timeframe and instrument-class lists, a user script name with its parameters, and in-sample and
 * out-of-sample day ranges for a forward test. Setters notify only on change, and double
 * properties treat differences up to 1e-7 as no change. Setting NameScript also fires
 * OnChangeScript with the new name. IsStopOtimization is a run-time flag that is neither
 * XML-serialized nor written by GetObjectData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelbeNor.CommonSettings.Testing;
using BelbeNor.CommonSettings.Testing.OptimizationPro;

namespace BelbeNor.CommonSettings.Forvard
{
    /// <summary>
    /// настройки оптимизации
    /// </summary>
    [Serializable]
    public class OptimizationSettingModel : ViewModelBase, ISerializable
    {
        /// <summary>
        /// остановить оптимизацию
        /// </summary>
        private bool _isStopOtimization;
        /// <summary>
        /// остановить оптимизацию
        /// </summary>
        [XmlIgnore]
        public bool IsStopOtimization
        {
            get { return _isStopOtimization; }
            set
            {
                // Changing the flag raises PropertyChanged. A deserialized instance always starts
                // with false, because no serialized entry holds this value.
                if (_isStopOtimization != value)
                {
                    _isStopOtimization = value;
                    RaisePropertyChanged("IsStopOtimization");
                }
            }
        }

        /// <summary>
        /// делегат события изменения названия стат скрипта
        /// </summary>
        /// <param name="nameStatisticScript"></param>
        public delegate void ChangeScript(string nameStatisticScript);

        /// <summary>
        /// событие изменения названия скрипта
        /// </summary>
        public event ChangeScript OnChangeScript;

        /// <summary>
        /// вызов события изменения названия скрипта
        /// </summary>
        /// <param name="nameStatisticScript"></param>
        public void Raise_ChangeScript(string nameStatisticScript)
        {
            // The null check skips the call when nothing is subscribed. Otherwise each handler
            // runs synchronously on the caller's thread, in subscription order, and receives the
            // new script name.
            if (OnChangeScript != null)
            {
                OnChangeScript(nameStatisticScript);
            }
        }

        /// <summary>
        /// кол-во потоков
        /// </summary>
        private int _countThreads;
        /// <summary>
        /// кол-во потоков
        /// </summary>
        public int CountThreads
        {
            get { return _countThreads; }
            set
            {
                // No bounds are applied, so zero or a negative thread count is stored as given.
                if (_countThreads != value)
                {
                    _countThreads = value;
                    RaisePropertyChanged("CountThreads");
                }
            }
        }

        /// <summary>
        /// путь сохранения результатов
        /// </summary>
        private string _pathSaveResults;
        /// <summary>
        /// путь сохранения результатов
        /// </summary>
        public string PathSaveResults
        {
            get { return _pathSaveResults; }
            set
            {
                // String inequality compares contents, so assigning an equal path is silent.
                if (_pathSaveResults != value)
                {
                    _pathSaveResults = value;
                    RaisePropertyChanged("PathSaveResults");
                }
            }
        }

        /// <summary>
        /// коэф. Шарпа норма
        /// </summary>
        private double _koefSharp;
        /// <summary>
        /// коэф. Шарпа норма
        /// </summary>
        public double KoefSharp
        {
            get { return _koefSharp; }
            set
            {
                // Doubles are compared with a tolerance of 1e-7. Setting 2.00000005 over a current
                // 2 changes nothing and raises no notification, while 2.0000002 (difference 2e-7)
                // is stored. A NaN value makes the comparison false and is never stored. Every
                // double target and weight below follows the same rule.
                if (Math.Abs(_koefSharp - value) > 0.0000001)
                {
                    _koefSharp = value;
                    RaisePropertyChanged("KoefSharp");
                }
            }
        }

        /// <summary>
        /// коэф. Шарпа вес
        /// </summary>
        private double _koefSharpWeight;
        /// <summary>
        /// коэф. Шарпа вес
        /// </summary>
        public double KoefSharpWeight
        {
            get { return _koefSharpWeight; }
            set
            {
                if (Math.Abs(_koefSharpWeight - value) > 0.0000001)
                {
                    _koefSharpWeight = value;
                    RaisePropertyChanged("KoefSharpWeight");
                }
            }
        }

        /// <summary>
        /// % прибыли в год норма
        /// </summary>
        private double _yearProfitPercents;
        /// <summary>
        /// % прибыли в год норма
        /// </summary>
        public double YearProfitPercents
        {
            get { return _yearProfitPercents; }
            set
            {
                if (Math.Abs(_yearProfitPercents - value) > 0.0000001)
                {
                    _yearProfitPercents = value;
                    RaisePropertyChanged("YearProfitPercents");
                }
            }
        }

        /// <summary>
        /// % прибыли в год вес
        /// </summary>
        private double _yearProfitPercentsWeight;
        /// <summary>
        /// % прибыли в год вес
        /// </summary>
        public double YearProfitPercentsWeight
        {
            get { return _yearProfitPercentsWeight; }
            set
            {
                if (Math.Abs(_yearProfitPercentsWeight - value) > 0.0000001)
                {
                    _yearProfitPercentsWeight = value;
                    RaisePropertyChanged("YearProfitPercentsWeight");
                }
            }
        }

        /// <summary>
        /// кол-во сделок норма
        /// </summary>
        private int _deals;
        /// <summary>
        /// кол-во сделок норма
        /// </summary>
        public int Deals
        {
            get { return _deals; }
            set
            {
                // Deals is the only integer target, so it is compared exactly, while its weight
                // DealsWeight is a double under the tolerance rule.
                if (_deals != value)
                {
                    _deals = value;
                    RaisePropertyChanged("Deals");
                }
            }
        }

        /// <summary>
        /// кол-во сделок вес
        /// </summary>
        private double _dealsWeight;
        /// <summary>
        /// кол-во сделок вес
        /// </summary>
        public double DealsWeight
        {
            get { return _dealsWeight; }
            set
            {
                if (Math.Abs(_dealsWeight - value) > 0.0000001)
                {
                    _dealsWeight = value;
                    RaisePropertyChanged("DealsWeight");
                }
            }
        }

        /// <summary>
        /// % прибыльных сделок норма
        /// </summary>
        private double _profitDealPercents;
        /// <summary>
        /// % прибыльных сделок норма
        /// </summary>
        public double ProfitDealPercents
        {
            get { return _profitDealPercents; }
            set
            {
                if (Math.Abs(_profitDealPercents - value) > 0.0000001)
                {
                    _profitDealPercents = value;
                    RaisePropertyChanged("ProfitDealPercents");
                }
            }
        }

        /// <summary>
        /// % прибыльных сделок вес
        /// </summary>
        private double _profitDealPercentsWeight;
        /// <summary>
        /// % прибыльных сделок вес
        /// </summary>
        public double ProfitDealPercentsWeight
        {
            get { return _profitDealPercentsWeight; }
            set
            {
                if (Math.Abs(_profitDealPercentsWeight - value) > 0.0000001)
                {
                    _profitDealPercentsWeight = value;
                    RaisePropertyChanged("ProfitDealPercentsWeight");
                }
            }
        }

        /// <summary>
        /// просадка норма
        /// </summary>
        private double _drowDawn;
        /// <summary>
        /// просадка норма
        /// </summary>
        public double DrowDawn
        {
            get { return _drowDawn; }
            set
            {
                if (Math.Abs(_drowDawn - value) > 0.0000001)
                {
                    _drowDawn = value;
                    RaisePropertyChanged("DrowDawn");
                }
            }
        }

        /// <summary>
        /// просадка вес
        /// </summary>
        private double _drowDawnWeight;
        /// <summary>
        /// просадка вес
        /// </summary>
        public double DrowDawnWeight
        {
            get { return _drowDawnWeight; }
            set
            {
                if (Math.Abs(_drowDawnWeight - value) > 0.0000001)
                {
                    _drowDawnWeight = value;
                    RaisePropertyChanged("DrowDawnWeight");
                }
            }
        }

        /// <summary>
        /// средняя прибыль/убыток норма
        /// </summary>
        private double _avgProfitLoss;
        /// <summary>
        /// средняя прибыль/убыток норма
        /// </summary>
        public double AvgProfitLoss
        {
            get { return _avgProfitLoss; }
            set
            {
                if (Math.Abs(_avgProfitLoss - value) > 0.0000001)
                {
                    _avgProfitLoss = value;
                    RaisePropertyChanged("AvgProfitLoss");
                }
            }
        }

        /// <summary>
        /// средняя прибыль/убыток вес
        /// </summary>
        private double _avgProfitLossWeight;
        /// <summary>
        /// средняя прибыль/убыток вес
        /// </summary>
        public double AvgProfitLossWeight
        {
            get { return _avgProfitLossWeight; }
            set
            {
                if (Math.Abs(_avgProfitLossWeight - value) > 0.0000001)
                {
                    _avgProfitLossWeight = value;
                    RaisePropertyChanged("AvgProfitLossWeight");
                }
            }
        }

        /// <summary>
        /// фактор восстановления норма
        /// </summary>
        private double _factorRecovery;
        /// <summary>
        /// фактор восстановления норма
        /// </summary>
        public double FactorRecovery
        {
            get { return _factorRecovery; }
            set
            {
                if (Math.Abs(_factorRecovery - value) > 0.0000001)
                {
                    _factorRecovery = value;
                    RaisePropertyChanged("FactorRecovery");
                }
            }
        }

        /// <summary>
        /// фактор восстановления вес
        /// </summary>
        private double _factorRecoveryWeight;
        /// <summary>
        /// фактор восстановления вес
        /// </summary>
        public double FactorRecoveryWeight
        {
            get { return _factorRecoveryWeight; }
            set
            {
                if (Math.Abs(_factorRecoveryWeight - value) > 0.0000001)
                {
                    _factorRecoveryWeight = value;
                    RaisePropertyChanged("FactorRecoveryWeight");
                }
            }
        }

        /// <summary>
        /// профит фактор норма
        /// </summary>
        private double _profitFactor;
        /// <summary>
        /// профит фактор норма
        /// </summary>
        public double ProfitFactor
        {
            get { return _profitFactor; }
            set
            {
                if (Math.Abs(_profitFactor - value) > 0.0000001)
                {
                    _profitFactor = value;
                    RaisePropertyChanged("ProfitFactor");
                }
            }
        }

        /// <summary>
        /// профит фактор вес
        /// </summary>
        private double _profitFactorWeight;
        /// <summary>
        /// профит фактор вес
        /// </summary>
        public double ProfitFactorWeight
        {
            get { return _profitFactorWeight; }
            set
            {
                if (Math.Abs(_profitFactorWeight - value) > 0.0000001)
                {
                    _profitFactorWeight = value;
                    RaisePropertyChanged("ProfitFactorWeight");
                }
            }
        }

        /// <summary>
        /// использовать вес в итоговом рез-те оптимизации (в норме)
        /// </summary>
        private bool _isFinalResultNormaFromMaxweight;
        /// <summary>
        /// использовать вес в итоговом рез-те оптимизации (в норме)
        /// </summary>
        public bool IsFinalResultNormaFromMaxweight
        {
            get { return _isFinalResultNormaFromMaxweight; }
            set
            {
                // Notification is raised only when the flag actually changes. The same pattern
                // holds for IsUseOptimPro, IsUseUserScript and UseForvard.
                if (_isFinalResultNormaFromMaxweight != value)
                {
                    _isFinalResultNormaFromMaxweight = value;
                    RaisePropertyChanged("IsFinalResultNormaFromMaxweight");
                }
            }
        }

        /// <summary>
        /// использовать доп. параметр для оптимизации OptimPro
        /// </summary>
        private bool _isUseOptimPro;
        /// <summary>
        /// использовать доп. параметр для оптимизации OptimPro
        /// </summary>
        public bool IsUseOptimPro
        {
            get { return _isUseOptimPro; }
            set
            {
                if (_isUseOptimPro != value)
                {
                    _isUseOptimPro = value;
                    RaisePropertyChanged("IsUseOptimPro");
                }
            }
        }

        /// <summary>
        /// таймфреймы для параметра OptimPro
        /// </summary>
        private ObservableCollection<TimeFrameOptPro> _timeFramesOptPro;
        /// <summary>
        /// таймфреймы для параметра OptimPro
        /// </summary>
        public ObservableCollection<TimeFrameOptPro> TimeFramesOptPro
        {
            // The getter creates an empty collection on first read when the field is null, so
            // readers, including GetObjectData, never get null. After null is assigned, the next
            // read makes a new empty collection without raising PropertyChanged again.
            get { return _timeFramesOptPro ?? (_timeFramesOptPro = new ObservableCollection<TimeFrameOptPro>()); }
            set
            {
                if (_timeFramesOptPro != value)
                {
                    // Replacing the collection raises PropertyChanged for this property. Adding or
                    // removing items inside the ObservableCollection is reported by the collection
                    // itself through CollectionChanged, not by this model.
                    _timeFramesOptPro = value;
                    RaisePropertyChanged("TimeFramesOptPro");
                }
            }
        }

        /// <summary>
        /// классы инструментов для параметра OptimPro
        /// </summary>
        private ObservableCollection<ClassCodeOptPro> _classCodesOptPro;
        /// <summary>
        /// классы инструментов для параметра OptimPro
        /// </summary>
        public ObservableCollection<ClassCodeOptPro> ClassCodesOptPro
        {
            // Same lazy creation as TimeFramesOptPro, so this list is never null when read.
            get { return _classCodesOptPro ?? (_classCodesOptPro = new ObservableCollection<ClassCodeOptPro>()); }
            set
            {
                if (_classCodesOptPro != value)
                {
                    _classCodesOptPro = value;
                    RaisePropertyChanged("ClassCodesOptPro");
                }
            }
        }

        /// <summary>
        /// использовать user скрипт
        /// </summary>
        private bool _isUseUserScript;
        /// <summary>
        /// использовать user скрипт
        /// </summary>
        public bool IsUseUserScript
        {
            get { return _isUseUserScript; }
            set
            {
                if (_isUseUserScript != value)
                {
                    _isUseUserScript = value;
                    RaisePropertyChanged("IsUseUserScript");
                }
            }
        }

        /// <summary>
        /// имя user скрипта
        /// </summary>
        private string _nameScript;
        /// <summary>
        /// имя user скрипта
        /// </summary>
        public string NameScript
        {
            get { return _nameScript; }
            set
            {
                if (_nameScript != value)
                {
                    _nameScript = value;
                    // PropertyChanged is raised first, then OnChangeScript with the new name. Both
                    // fire only when the name actually changes, so reassigning the same name does
                    // not reach script-change subscribers.
                    RaisePropertyChanged("NameScript");
                    //вызываем событие изменения названия скрипта
                    Raise_ChangeScript(value);
                }
            }
        }

        /// <summary>
        /// параметры user скрипта
        /// </summary>
        private List<UserParamModel> _userParam;
        /// <summary>
        /// параметры user скрипта
        /// </summary>
        public List<UserParamModel> UserParam
        {
            // Lazily created like the OptimPro lists, but this is a plain List, so edits to its
            // items or membership raise no notification; only replacing the whole list does.
            get { return _userParam ?? (_userParam = new List<UserParamModel>()); }
            set
            {
                if (_userParam != value)
                {
                    _userParam = value;
                    RaisePropertyChanged("UserParam");
                }
            }
        }

        /// <summary>
        /// используем форвард тест
        /// </summary>
        private bool _useForvard;
        /// <summary>
        /// используем форвард тест
        /// </summary>
        public bool UseForvard
        {
            get { return _useForvard; }
            set
            {
                if (_useForvard != value)
                {
                    _useForvard = value;
                    RaisePropertyChanged("UseForvard");
                }
            }
        }

        /// <summary>
        /// мин дней in-sample
        /// </summary>
        private int _minInSample;
        /// <summary>
        /// мин дней in-sample
        /// </summary>
        public int MinInSample
        {
            get { return _minInSample; }
            set
            {
                // The minimum, maximum and step are stored independently, and nothing here keeps
                // the minimum at or below the maximum or the step above zero.
                if (_minInSample != value)
                {
                    _minInSample = value;
                    RaisePropertyChanged("MinInSample");
                }
            }
        }

        /// <summary>
        /// макс дней in-sample
        /// </summary>
        private int _maxInSample;
        /// <summary>
        /// макс дней in-sample
        /// </summary>
        public int MaxInSample
        {
            get { return _maxInSample; }
            set
            {
                if (_maxInSample != value)
                {
                    _maxInSample = value;
                    RaisePropertyChanged("MaxInSample");
                }
            }
        }

        /// <summary>
        /// шаг in-sample
        /// </summary>
        private int _stepInSample;
        /// <summary>
        /// шаг in-sample
        /// </summary>
        public int StepInSample
        {
            get { return _stepInSample; }
            set
            {
                if (_stepInSample != value)
                {
                    _stepInSample = value;
                    RaisePropertyChanged("StepInSample");
                }
            }
        }

        /// <summary>
        /// мин дней out-of-sample
        /// </summary>
        private int _minOutOfSample;
        /// <summary>
        /// мин дней out-of-sample
        /// </summary>
        public int MinOutOfSample
        {
            get { return _minOutOfSample; }
            set
            {
                // The out-of-sample bounds follow the same rule as the in-sample ones, and each is
                // checked only for change before it is stored.
                if (_minOutOfSample != value)
                {
                    _minOutOfSample = value;
                    RaisePropertyChanged("MinOutOfSample");
                }
            }
        }

        /// <summary>
        /// макс дней out-of-sample
        /// </summary>
        private int _maxOutOfSample;
        /// <summary>
        /// макс дней out-of-sample
        /// </summary>
        public int MaxOutOfSample
        {
            get { return _maxOutOfSample; }
            set
            {
                if (_maxOutOfSample != value)
                {
                    _maxOutOfSample = value;
                    RaisePropertyChanged("MaxOutOfSample");
                }
            }
        }

        /// <summary>
        /// шаг out-of-sample
        /// </summary>
        private int _stepOutOfSample;
        /// <summary>
        /// шаг out-of-sample
        /// </summary>
        public int StepOutOfSample
        {
            get { return _stepOutOfSample; }
            set
            {
                if (_stepOutOfSample != value)
                {
                    _stepOutOfSample = value;
                    RaisePropertyChanged("StepOutOfSample");
                }
            }
        }

        /// <summary>
        /// конструктор
        /// </summary>
        public OptimizationSettingModel()
        {
            // Integer division halves the logical processor count: 8 gives 4, 3 gives 1, and a
            // single-processor machine gives 0.
            CountThreads = Environment.ProcessorCount / 2;

            // These are the values for a new instance with no saved settings.
            // ProfitDealPercentsWeight, DrowDawnWeight, ProfitFactor and ProfitFactorWeight are
            // not assigned and stay 0. PathSaveResults and NameScript stay null, and UseForvard
            // and IsUseOptimPro stay false.
            YearProfitPercents = 20;
            YearProfitPercentsWeight = 1;
            KoefSharp = 2;
            KoefSharpWeight = 1;
            Deals = 100;
            DealsWeight = 0.5;
            ProfitDealPercents = 60;
            // The drawdown target is held as a negative number.
            DrowDawn = -15;
            AvgProfitLoss = 0.3;
            FactorRecovery = 2;
            FactorRecoveryWeight = 0.8;
            // The later assignment is the one kept, so a new instance starts with AvgProfitLoss at
            // 0.2 and its weight at 0.9.
            AvgProfitLoss = 0.2;
            AvgProfitLossWeight = 0.9;
            IsFinalResultNormaFromMaxweight = true;

            // These are forward-test day ranges. Stepping 90 by 30 gives 90, 120 and so on up to
            // 360, which is the last value not above 365. Stepping 25 by 5 reaches 50 exactly.
            MinInSample = 90;
            MaxInSample = 365;
            StepInSample = 30;
            MinOutOfSample = 25;
            MaxOutOfSample = 50;
            StepOutOfSample = 5;
        }

        /// <summary>
        /// конструктор десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public OptimizationSettingModel(SerializationInfo info, StreamingContext context)
        {
            // Each entry is read by name, so the reading order here may differ from the writing
            // order in GetObjectData. A stream lacking any of these keys makes SerializationInfo
            // throw, and loading fails.
            CountThreads = info.GetInt32("CountThreads");
            PathSaveResults = info.GetString("PathSaveResults");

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

            IsFinalResultNormaFromMaxweight = info.GetBoolean("IsFinalResultNormaFromMaxweight");

            IsUseOptimPro = info.GetBoolean("IsUseOptimPro");
            IsUseUserScript = info.GetBoolean("IsUseUserScript");
            // NameScript goes through its setter, but no handler can be attached to OnChangeScript
            // before this constructor finishes, so loading never delivers a script-change event.
            NameScript = info.GetString("NameScript");
            // The lists are restored as whole objects and cast back to their declared types. They
            // were written through the lazy getters, so they hold collections rather than null.
            UserParam = (List<UserParamModel>)info.GetValue("UserParam", typeof(List<UserParamModel>));
            TimeFramesOptPro = (ObservableCollection<TimeFrameOptPro>)info.GetValue("TimeFramesOptPro", typeof(ObservableCollection<TimeFrameOptPro>));
            ClassCodesOptPro = (ObservableCollection<ClassCodeOptPro>)info.GetValue("ClassCodesOptPro", typeof(ObservableCollection<ClassCodeOptPro>));

            UseForvard = info.GetBoolean("UseForvard");
            MinInSample = info.GetInt32("MinInSample");
            MaxInSample = info.GetInt32("MaxInSample");
            StepInSample = info.GetInt32("StepInSample");
            MinOutOfSample = info.GetInt32("MinOutOfSample");
            MaxOutOfSample = info.GetInt32("MaxOutOfSample");
            StepOutOfSample = info.GetInt32("StepOutOfSample");
        }

        /// <summary>
        /// сериализация
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Every key written here is read back under the same name by the deserialization
            // constructor. IsStopOtimization and any OnChangeScript handlers are not written, so
            // they do not survive a save and load.
            info.AddValue("CountThreads", CountThreads);
            info.AddValue("PathSaveResults", PathSaveResults);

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

            info.AddValue("IsFinalResultNormaFromMaxweight", IsFinalResultNormaFromMaxweight);
            // Reading through the lazy getters means an unused OptimPro list is written as an
            // empty collection, not null.
            info.AddValue("TimeFramesOptPro", TimeFramesOptPro);
            info.AddValue("ClassCodesOptPro", ClassCodesOptPro);

            info.AddValue("IsUseUserScript", IsUseUserScript);
            info.AddValue("NameScript", NameScript);
            // UserParam is also read through its lazy getter, so an empty parameter list is
            // written rather than null.
            info.AddValue("UserParam", UserParam);
            info.AddValue("IsUseOptimPro", IsUseOptimPro);

            info.AddValue("UseForvard", UseForvard);
            info.AddValue("MinInSample", MinInSample);
            info.AddValue("MaxInSample", MaxInSample);
            info.AddValue("StepInSample", StepInSample);
            info.AddValue("MinOutOfSample", MinOutOfSample);
            info.AddValue("MaxOutOfSample", MaxOutOfSample);
            info.AddValue("StepOutOfSample", StepOutOfSample);
        }
    }
}
