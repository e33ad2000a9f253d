/*
 * Holds the application's whole settings tree as one bindable object: a set of section objects, a
 * save path, and a few members that exist only at run time. Each section getter creates a default
 * instance on first read, so neither callers nor GetObjectData ever get a null section.
 * Persistence goes through ISerializable. GetObjectData writes every section and PathSave under
 * its property name, and the SerializationInfo constructor reads the same names back, so the two
 * lists must be edited together. Three events let other code be told to open a menu, to save
 * settings, or to save strategies; this class only raises them.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.CommonSettings.Common;
using BelbeNor.CommonSettings.Chart;
using BelbeNor.CommonSettings.Trading;
using BelbeNor.CommonSettings.Testing;
using BelbeNor.CommonSettings.Forvard;
using BelbeNor.CommonSettings.Storages;
using BelbeNor.CommonSettings.PortfelTest;
using BelbeNor.CommonSettings.Terminals;
using BelbeNor.CommonSettings.Proxy;
using BelbeNor.CommonSettings.DataSource;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings
{
    /// <summary>
    /// Because the class implements ISerializable, a runtime formatter stores it through
    /// GetObjectData and rebuilds it through the SerializationInfo constructor. The XmlIgnore marks
    /// matter only to XmlSerializer, which works from public read/write properties instead.
    /// </summary>
    [Serializable]
    public class MainSettingsModel : ViewModelBase, ISerializable
    {
        private string _pathSave;

        /// <summary>
        /// IsUpdateForeignInst, Owner and ScanerInstruments are XmlIgnore and are not written by
        /// GetObjectData. They live only in memory and are at their defaults (false and null) after
        /// any load.
        /// </summary>
        [XmlIgnore]
        public bool IsUpdateForeignInst { get; set; }

        [XmlIgnore]
        public Window Owner { get; set; }

        [XmlIgnore]
        public ObservableCollection<AllInstrForTrwModel> ScanerInstruments { get; set; }

        /// <summary>
        /// PathSave is XmlIgnore, but GetObjectData writes it. It therefore survives the
        /// ISerializable path but not an XML round trip.
        /// </summary>
        [XmlIgnore]
        public string PathSave
        {
            get => _pathSave;
            set
            {
                // Strings compare by value, so assigning an equal string raises no
                // PropertyChanged.
                if (_pathSave != value)
                {
                    _pathSave = value;
                    RaisePropertyChanged(nameof(PathSave));
                }
            }
        }
        /// <summary>
        /// Handlers receive whatever menu name the caller passes to Raise_OnOpenMenu; this class
        /// does not check it.
        /// </summary>
        public delegate void OpenMenu(string nameOpenMenu);

        public event OpenMenu OnOpenMenu;
        public void Raise_OnOpenMenu(string nameOpenMenu)
        {
            // With no subscribers the raise does nothing. Otherwise every handler runs
            // synchronously on the caller's thread, in subscription order.
            if (OnOpenMenu != null)
                OnOpenMenu(nameOpenMenu);
        }

        public delegate void Save();

        public event Save OnSave;
        public void Raise_OnSave()
        {
            // Same pattern as Raise_OnOpenMenu, with no argument. Saving itself is left to whoever
            // subscribes.
            if (OnSave != null)
                OnSave();
        }
        public delegate void SaveStratetgies();

        public event SaveStratetgies OnSaveStratetgies;
        public void Raise_SaveStratetgies()
        {
            // Like the other raisers, this is a no-op when nothing is subscribed.
            if (OnSaveStratetgies != null)
                OnSaveStratetgies();
        }

        private string _commonTimeJob;

        [XmlIgnore]
        public string CommonTimeJob
        {
            // The getter never returns null: the first read with no value stores "" and returns
            // it. The property is XmlIgnore and absent from GetObjectData, so after a load it
            // starts empty again.
            get => _commonTimeJob ?? (_commonTimeJob = "");
            set
            {
                if (_commonTimeJob != value)
                {
                    _commonTimeJob = value;
                    RaisePropertyChanged(nameof(CommonTimeJob));
                }
            }
        }

        private CommonSetting _comSetting;
        public CommonSetting ComSetting
        {
            // The first read on a new object creates a CommonSetting and keeps it, so later reads
            // return that same instance. Every other section getter below follows this pattern.
            get => _comSetting ?? (_comSetting = new CommonSetting());
            set
            {
                // Reassigning the instance already held raises nothing. Assigning null is accepted
                // and raises PropertyChanged, but the next read replaces the null with a fresh
                // default section.
                if (_comSetting != value)
                {
                    _comSetting = value;
                    RaisePropertyChanged(nameof(ComSetting));
                }
            }
        }

        private StoragesSettingModel _storagesSetting;
        public StoragesSettingModel StoragesSetting
        {
            get => _storagesSetting ?? (_storagesSetting = new StoragesSettingModel());
            set
            {
                if (_storagesSetting != value)
                {
                    _storagesSetting = value;
                    RaisePropertyChanged(nameof(StoragesSetting));
                }
            }
        }

        private TestSetting _testingSetting;
        public TestSetting TestingSetting
        {
            get => _testingSetting ?? (_testingSetting = new TestSetting());
            set
            {
                if (_testingSetting != value)
                {
                    _testingSetting = value;
                    RaisePropertyChanged(nameof(TestingSetting));
                }
            }
        }

        private ForvardSettingModel _forvardSetting;
        public ForvardSettingModel ForvardSetting
        {
            get => _forvardSetting ?? (_forvardSetting = new ForvardSettingModel());
            set
            {
                if (_forvardSetting != value)
                {
                    _forvardSetting = value;
                    RaisePropertyChanged(nameof(ForvardSetting));
                }
            }
        }

        private OptimizationSettingModel _optimizationSetting;
        public OptimizationSettingModel OptimizationSetting
        {
            get => _optimizationSetting ?? (_optimizationSetting = new OptimizationSettingModel());
            set
            {
                if (_optimizationSetting != value)
                {
                    _optimizationSetting = value;
                    RaisePropertyChanged(nameof(OptimizationSetting));
                }
            }
        }
			
        private PortfelTestSettingModel _portfelTestSetting;
        public PortfelTestSettingModel PortfelTestSetting
        {
            get => _portfelTestSetting ?? (_portfelTestSetting = new PortfelTestSettingModel());
            set
            {
                if (_portfelTestSetting != value)
                {
                    _portfelTestSetting = value;
                    RaisePropertyChanged(nameof(PortfelTestSetting));
                }
            }
        }

        private TestComisSetting _comisTestSetting;
        public TestComisSetting ComisTestSetting
        {
            get => _comisTestSetting ?? (_comisTestSetting = new TestComisSetting());
            set
            {
                if (_comisTestSetting != value)
                {
                    _comisTestSetting = value;
                    RaisePropertyChanged(nameof(ComisTestSetting));
                }
            }
        }

        private CommonTradingSetting _commonTradingSet;
        public CommonTradingSetting CommonTradingSet
        {
            get => _commonTradingSet ?? (_commonTradingSet = new CommonTradingSetting());
            set
            {
                if (_commonTradingSet != value)
                {
                    _commonTradingSet = value;
                    RaisePropertyChanged(nameof(CommonTradingSet));
                }
            }
        }

        private SettingChartModel _chartModelSet;
        public SettingChartModel ChartModelSet
        {
            get => _chartModelSet ?? (_chartModelSet = new SettingChartModel());
            set
            {
                if (_chartModelSet != value)
                {
                    _chartModelSet = value;
                    RaisePropertyChanged(nameof(ChartModelSet));
                }
            }
        }

        private NoticeSetting _noticeSet;
        public NoticeSetting NoticeSet
        {
            get => _noticeSet ?? (_noticeSet = new NoticeSetting());
            set
            {
                if (_noticeSet != value)
                {
                    _noticeSet = value;
                    RaisePropertyChanged(nameof(NoticeSet));
                }
            }
        }

        private TerminalSettngModel _terminalSettng;
        public TerminalSettngModel TerminalSettng
        {
            get => _terminalSettng ?? (_terminalSettng = new TerminalSettngModel());
            set
            {
                if (_terminalSettng != value)
                {
                    _terminalSettng = value;
                    RaisePropertyChanged(nameof(TerminalSettng));
                }
            }
        }

        private ProxySettingModel _proxySettings;
        public ProxySettingModel ProxySettings
        {
            get => _proxySettings ?? (_proxySettings = new ProxySettingModel());
            set
            {
                if ((_proxySettings != value))
                {
                    _proxySettings = value;
                    RaisePropertyChanged(nameof(ProxySettings));
                }
            }
        }

        private DataSourceSettingModel _dataSourceSetting;
        public DataSourceSettingModel DataSourceSetting
        {
            get => _dataSourceSetting ?? (_dataSourceSetting = new DataSourceSettingModel());
            set
            {
                if (_dataSourceSetting != value)
                {
                    _dataSourceSetting = value;
                    RaisePropertyChanged(nameof(DataSourceSetting));
                }
            }
        }

        /// <summary>
        /// Leaves every section null. Each one appears only when its getter is first read.
        /// </summary>
        public MainSettingsModel()
        {

        }

        /// <summary>
        /// Each value is looked up by the name GetObjectData wrote. SerializationInfo throws
        /// SerializationException when a name is missing, so a stream saved before a section
        /// existed will not load. Every assignment goes through a setter and raises
        /// PropertyChanged.
        /// </summary>
        public MainSettingsModel(SerializationInfo info, StreamingContext context)
        {
            // Order of reads is free: values are found by key, not position.
            NoticeSet = (NoticeSetting)info.GetValue(nameof(NoticeSet), typeof(NoticeSetting));
            CommonTradingSet = (CommonTradingSetting)info.GetValue(nameof(CommonTradingSet), typeof(CommonTradingSetting));
            ChartModelSet = (SettingChartModel)info.GetValue(nameof(ChartModelSet), typeof(SettingChartModel));
            ComisTestSetting = (TestComisSetting)info.GetValue(nameof(ComisTestSetting), typeof(TestComisSetting));
            TestingSetting = (TestSetting)info.GetValue(nameof(TestingSetting), typeof(TestSetting));
            ForvardSetting = (ForvardSettingModel)info.GetValue(nameof(ForvardSetting), typeof(ForvardSettingModel));
            OptimizationSetting = (OptimizationSettingModel)info.GetValue(nameof(OptimizationSetting), typeof(OptimizationSettingModel));
            PortfelTestSetting = (PortfelTestSettingModel)info.GetValue(nameof(PortfelTestSetting), typeof(PortfelTestSettingModel));
            StoragesSetting = (StoragesSettingModel)info.GetValue(nameof(StoragesSetting), typeof(StoragesSettingModel));
            ComSetting = (CommonSetting)info.GetValue(nameof(ComSetting), typeof(CommonSetting));
            TerminalSettng = (TerminalSettngModel)info.GetValue(nameof(TerminalSettng), typeof(TerminalSettngModel));
            ProxySettings = (ProxySettingModel)info.GetValue(nameof(ProxySettings), typeof(ProxySettingModel));
            DataSourceSetting = (DataSourceSettingModel)info.GetValue(nameof(DataSourceSetting), typeof(DataSourceSettingModel));
            // If PathSave was saved as null, GetString returns null here.
            PathSave = info.GetString(nameof(PathSave));
        }

        /// <summary>
        /// Reading through the getters means a section never touched is written as a freshly
        /// created default, not null. Each section then serializes itself through its own
        /// GetObjectData where it implements ISerializable.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(NoticeSet), NoticeSet);
            info.AddValue(nameof(CommonTradingSet), CommonTradingSet);
            info.AddValue(nameof(ChartModelSet), ChartModelSet);
            info.AddValue(nameof(ComisTestSetting), ComisTestSetting);
            info.AddValue(nameof(TestingSetting), TestingSetting);
            info.AddValue(nameof(ForvardSetting), ForvardSetting);
            info.AddValue(nameof(OptimizationSetting), OptimizationSetting);
            info.AddValue(nameof(PortfelTestSetting), PortfelTestSetting);
            info.AddValue(nameof(StoragesSetting), StoragesSetting);
            info.AddValue(nameof(ComSetting), ComSetting);
            info.AddValue(nameof(TerminalSettng), TerminalSettng);
            info.AddValue(nameof(ProxySettings), ProxySettings);
            info.AddValue(nameof(DataSourceSetting), DataSourceSetting);
            info.AddValue(nameof(PathSave), PathSave);
        }
    }
}
