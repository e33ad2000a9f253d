/*
 * Main window of a desktop trading terminal built on WPF and DevExpress docking. On load it works
 * out the settings folder, restores the language, configures NLog file logging and creates the
 * license checker, the robot data and the table router. It then builds every terminal adapter,
 * wiring their events into the log and tables, and shares one settings object across them. It
 * reopens the tabs saved from the last session and starts a one-second timer. That timer refreshes
 * the clock, memory use, connection signal, license checks, periodic saves and log-file rotation.
 * Connect and Disconnect change the IsPushConnect flags that most of the other methods read, and
 * closing the window saves everything, prunes old logs and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Adapter;
using Adapter.Config;
using Adapter.IbTws;
using Adapter.Interfaces;
using Adapter.Quik;
using Adapter.TransaqConnector;
using Adapter.TransaqConnector.Model;
using Archive;
using Connector;
using Connector.Enums;
using ClassControlsAndStyle.Dialogs;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using PRIVALIN.Resources;
using PRIVALIN.Resources.Logs;
using Ex.UI.Kit;
using ModulRiskManager.View;
using ModulSolution.Logic;
using ModulSolution.Model;
using ModulSolution.View;
using ModulSolution.View.Settings;
using NLog;
using NLog.Config;
using NLog.Targets;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using BelbeNor.Terminals;
using DraroLia.Logik;
using DraroLia.Model;
using DraroLia.View.MainSettingWizard;
using TerminalZenravo.Config;
using TerminalZenravo.Logik;
using TerminalZenravo.Model;
using TerminalZenravo.View;
using TerminalZenravo.View.AboutForm;
using TerminalZenravo.View.Notice;
using TerminalZenravo.View.Registration;
using TerminalZenravo.View.Settings;
using TerminalZenravo.View.Table;
using Trans2QuikApi;
using SignalType = Ex.UI.Kit.SignalType;

namespace DraroLia.View
{
    /// <summary>
    /// Логика взаимодействия для MainView.xaml
    /// </summary>
    public partial class MainView
    {
        #region Parameters

        /// <summary>
        /// The default is the clock text formatted once, when the property is registered, so it
        /// only shows until the first timer tick. From then on SetTime writes server or local time
        /// as HH:mm:ss, for example 14:05:09.
        /// </summary>
        public static readonly DependencyProperty TimeStringProperty =
            DependencyProperty.Register("TimeString", typeof(string), typeof(MainView),
                new FrameworkPropertyMetadata(DateTime.Now.ToString("HH:mm:ss")));

        public string TimeString
        {
            get => (string) GetValue(TimeStringProperty);
            set => SetValue(TimeStringProperty, value);
        }

        /// <summary>
        /// Bound text for the running-time field, rewritten on every tick from CommonTimeJob in the
        /// main settings.
        /// </summary>
        public static readonly DependencyProperty TimeRunProperty =
            DependencyProperty.Register("TimeRun", typeof(string), typeof(MainView), new FrameworkPropertyMetadata());
        public string TimeRun
        {
            get => (string) GetValue(TimeRunProperty);
            set => SetValue(TimeRunProperty, value);
        }

        /// <summary>
        /// Memory suffix shown next to the clock, such as " (300 MB)". It stays empty once reading
        /// the performance counter has failed.
        /// </summary>
        public static readonly DependencyProperty LoadStringProperty =
            DependencyProperty.Register("LoadString", typeof(string), typeof(MainView), new FrameworkPropertyMetadata());
        public string LoadString
        {
            get => (string)GetValue(LoadStringProperty);
            set => SetValue(LoadStringProperty, value);
        }


        /// <summary>
        /// Registered under the name "SignalQualityString" so that it matches the CLR wrapper
        /// below. Its value comes from the connection state that SetEnableConnctBtn works out.
        /// </summary>
        public static readonly DependencyProperty SignalQualityProperty = DependencyProperty.Register(
            "SignalQualityString", typeof(SignalType), typeof(MainView), new FrameworkPropertyMetadata());
        public SignalType SignalQualityString
        {
            get => (SignalType)GetValue(SignalQualityProperty);
            set => SetValue(SignalQualityProperty, value);
        }

        /// <summary>
        /// Static and null until CreatLog assigns it, so Writing, OnUnhandledException, the
        /// disconnect error path and SaveAll's archive error path all depend on CreatLog having
        /// run.
        /// </summary>
        public static Logger Log;

        /// <summary>
        /// Коллекция терминалов
        /// </summary>
        public AllTerminals AllTerminal = new AllTerminals();

        /// <summary>
        /// Null until MainWindow_Loaded creates it, and almost every handler below reaches into
        /// _dataRobots.Logic, which is only assigned later in that same method.
        /// </summary>
        public DataRobots _dataRobots;

        /// <summary>
        /// Captured in the constructor, so it is the dispatcher of the thread that built the
        /// window. It is passed on to adapters and logic objects so they can marshal back to the
        /// UI.
        /// </summary>
        public Dispatcher dispatcher;

        /// <summary>
        /// Receives table, glass, alert and message events from every adapter. It must exist before
        /// CreatAllTerminals runs, because SetEvents builds delegates on its methods.
        /// </summary>
        public JobAtTable JobAtTable;

        /// <summary>
        /// License and authorization helper. It is rebuilt during load once the robot data exists,
        /// and it is also used by the timer, the menu items and the registration windows.
        /// </summary>
        internal CheckTypeLicenceAndCount CheckTypeLicence;

        /// <summary>
        /// Sender for the user notice channel, created only when a token is configured. JobAtTable
        /// receives it through CreateTelegramm.
        /// </summary>
        internal TelegramMethod Telegram;

        /// <summary>
        /// Sender for the admin notice channel, created the same way as Telegram but from
        /// TelegramAdminNoticeSet.
        /// </summary>
        internal TelegramMethod TelegramAdmin;

        /// <summary>
        /// Event hub that lets other windows add, close, find or check document tabs and update the
        /// title without holding a reference to this window.
        /// </summary>
        internal PanelClass _panelClass = new PanelClass();

        /// <summary>
        /// Notices collected by JobAtTable and shown in the NoticeBox window.
        /// </summary>
        internal ObservableCollection<NoticeModel> NoticeModelList = new ObservableCollection<NoticeModel>();

        private CurrentLanguageModel _currentLanguage = new CurrentLanguageModel();

        /// <summary>
        /// Ticks once a second on the UI dispatcher and drives SetTime.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Captions of the open tabs. The restore loop in MainWindow_Loaded iterates it, and
        /// SetWindow clears and refills it before writing it to XmlHistory.
        /// </summary>
        private List<string> _listWindow = new List<string>();

        /// <summary>
        /// Set when the settings folder looks new, so that the Terminals and Strategies tabs open
        /// on the first run.
        /// </summary>
        private bool _initialLoadEts;

        private string _machineName;

        /// <summary>
        /// Stays false while saved tabs are being restored, which keeps AddDockPanelModuls from
        /// calling SetWindow during the restore. Once true, CheckWindowForUserModul answers from
        /// the live layout instead of the saved list.
        /// </summary>
        private bool _isLoadWindow;

        private CfgCryptoCon _cfgCryptoCon;

        private FileTarget tar;

        private FileTarget tarInfo;

        /// <summary>
        /// Latches after the first failed performance-counter read, so the memory figure is not
        /// tried again on later ticks.
        /// </summary>
        private bool errorLoadMemory;

        #endregion

        #region Константы

        /// <summary>
        /// Journal entries shown in ListBoxLogs, kept newest first because Loging inserts at index
        /// 0.
        /// </summary>
        public ObservableCollection<PersonalLog> LogsCollection = new ObservableCollection<PersonalLog>();

        #endregion

        #region MainWindow

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public MainView()
        {
            this.InitializeComponent();
            this.ApplyTemplate();
            // Makes the window its own binding source, so the XAML binds directly to TimeString,
            // TimeRun, LoadString and SignalQualityString.
            this.DataContext = this;
            // The window is constructed on the UI thread, so this keeps that thread's dispatcher
            // for later cross-thread calls.
            dispatcher = Dispatcher.CurrentDispatcher;
            Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Событие окончания загрузки окна
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The load order matters: language before any localized text, logging before CreatLog,
            // JobAtTable before the adapters, _dataRobots.Logic before SetMainSetting, and tab
            // restore before _isLoadWindow is set. Any exception sets _error, which later makes
            // SaveAll skip saving.
            try
            {
                CheckTypeLicence = new CheckTypeLicenceAndCount(AllTerminal, _dataRobots, _panelClass);
                CheckTypeLicence.SetParamAuthorization(); // установка параметров
                // These subscriptions route tab requests from other modules through _panelClass to
                // this window's docking manager.
                _panelClass.OnAddPanel += AddDockPanelModuls;
                _panelClass.OnClosePanel += ClosePanel;
                _panelClass.OnFindPanel += FindPanel;
                _panelClass.OnCheckOpenPanel += CheckOpenDocumentBool;

                _initialLoadEts = false;

                // Settings, logs and saved state live in a folder named after the executable under
                // the user's roaming application data.
                Cfg.PathSaveSetting = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CfgBelbeNor.NameApplicationExe);
                // Restores the language saved by ChangeLanguage and applies it before any
                // localized string is read below.
                _currentLanguage = (CurrentLanguageModel)XmlHistory.GetXmlData(XmlHistory.FilenameLanguage);
                LanguageModel.SwitchLanguage(_currentLanguage.Language);
                CfgBelbeNor.SetValueChangeLanguage();

                // Создание настроек
                if (Directory.Exists(Cfg.PathSaveSetting))
                {
                    DirectoryInfo dir = new DirectoryInfo(Cfg.PathSaveSetting);
                    FileInfo[] allFoundFiles = dir.GetFiles();
                    DirectoryInfo[] subDirs = dir.GetDirectories();

                    // A folder holding at most two entries in total counts as a first run. For
                    // example, 1 file and 1 subfolder gives 2, so the first-run tabs open, while 2
                    // files and 1 subfolder gives 3, so they do not.
                    if (allFoundFiles.Count() + subDirs.Count() <= 2)
                        _initialLoadEts = true;
                }
                else
                {
                    _initialLoadEts = true;
                }

                // Fills AllTerminal.CryptoAdapters, which CreatAllTerminals later walks to
                // subscribe and start each crypto connector, so this call has to come first.
                LoadCryptoMarket();

                // Логирование
                LogManager.Configuration = new XmlLoggingConfiguration(AppDomain.CurrentDomain.BaseDirectory + "\\NLog.config");
                // Both targets are looked up by name in NLog.config and cast to FileTarget.
                // CreatLog and SetTime then change their file names and options directly.
                tar = (FileTarget)LogManager.Configuration.FindTargetByName("run_log");
                tarInfo = (FileTarget)LogManager.Configuration.FindTargetByName("info_log");
                CreatLog();

                // Shows the "not registered" title until SetTitle replaces it once registration
                // data arrives.
                _panelClass.Raise_UpdateTitile(" " + LanguageModel.GetString(LanguageLicenseKeys.DialogApplicationNotRegisteredKey));

                _dataRobots = new DataRobots();
                _dataRobots.LoadStrategyParam(Cfg.PathSaveSetting);
                // JobAtTable is created here, before CreatAllTerminals, because SetEvents
                // subscribes its methods to every adapter.
                JobAtTable = new JobAtTable(AllTerminal, _dataRobots, NoticeModelList);

                // Загрузка всех терминалов
                CreatAllTerminals();

                // Загрузка робота
                _dataRobots.StratetgyFolderList = (ObservableCollection<StratetgyListFolder>)XmlHistory.GetXmlData(XmlHistory.FilenameStrategyParam);
                // Loads the strategy folders saved in XmlHistory into the robot data, then
                // attaches the strategies found under the settings path.
                _dataRobots.SetRobotStratetgies(_dataRobots.StratetgyFolderList, Cfg.PathSaveSetting);
                _dataRobots.LoadTestStrategy(Cfg.PathSaveSetting);
                // Logic owns MainSettingProp, and SetMainSetting, the theme, the notices and the
                // timer all read it, so it has to exist before the lines below.
                _dataRobots.Logic = new LogicModuls(_dataRobots, AllTerminal, Cfg.PathSaveSetting, dispatcher);

                // Загрузка основных настроек
                SetMainSetting();

                ExThemeManager.Instance.CurentTheme = _dataRobots.Logic.MainSettingProp.ComSetting.Theme;
                // The checker is rebuilt now that _dataRobots exists, and only this instance gets
                // the license-result handler.
                CheckTypeLicence = new CheckTypeLicenceAndCount(AllTerminal, _dataRobots, _panelClass);

                CheckTypeLicence.OnCheckLicenseResult += CheckTypeLicence_OnCheckLicenseResult;
                CheckTypeLicence.SetParamAuthorization(); // установка параметров

                _dataRobots.Logic.MainSettingProp.OnOpenMenu += MenuMainSettingClick_OnClick;

                // At load a non-empty token is enough to create the user channel.
                // CreateTelegramNotice, used after the settings dialog, also requires a user name.
                if (!string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token))
                {
                    Telegram = new TelegramMethod(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token);
                    JobAtTable.CreateTelegramm(Telegram);
                }

                if (!string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet.Token))
                {
                    TelegramAdmin = new TelegramMethod(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet.Token);
                    JobAtTable.CreateTelegrammAdmin(TelegramAdmin);
                }

                // Seeds default notice rules only when the saved list is empty.
                SetNoticeLoadFirst(_dataRobots.Logic.MainSettingProp);

                // Инициализация иностранных инструментов
                SetForeignInstr();

                _dataRobots.Logic.MainSettingProp.PathSave = Cfg.PathSaveSetting;

                // The adapter collection gets the UI dispatcher before ConnectTable, so its table
                // updates can be marshalled.
                AllTerminal.MainDispatcher = dispatcher;
                AllTerminal.ConnectTable();

                // Устанавливаем сохраненные окна
                _listWindow = GetWindow();
                // Reopens each tab saved last session. _isLoadWindow is still false, so
                // AddDockPanelModuls does not call SetWindow, which would clear _listWindow while
                // this foreach is enumerating it.
                foreach (var win in _listWindow)
                    PublishNewDocument(win);

                // Привязка логов
                ListBoxLogs.ItemsSource = LogsCollection;

                //Обновление таймера
                _timer.Interval = TimeSpan.FromSeconds(1);
                // The handler is attached after Start, but the first tick only comes one second
                // later, so no tick is missed.
                _timer.Start();
                _timer.Tick += SetTime;

                // Opens the Terminals and Strategies tabs on a first run, after restore, so they
                // are not added twice.
                if (_initialLoadEts)
                    InititalLoadEts();

                _dataRobots.Logic.OnSaveStratetgy += SaveStratetgyParam;
                AllTerminal.MainSettings.OnSaveStratetgies += MainSettings_OnSaveStratetgies;

                // From here on, opening or closing tabs rewrites the saved window list.
                _isLoadWindow = true;

                // Runs the authorization step with the restored language once the rest of the
                // window is ready.
                CheckTypeLicence.Registration(_currentLanguage);

                DlmMain.DockItemClosing += DlmMain_DockItemClosing;
            }
            catch (Exception ex)
            {
                // Blocks SaveAll, so a half-loaded state is never written over the saved settings.
                _error = true;
                new DialogOkCancel($"{LanguageModel.GetString(LanguageCommonKeys.ErrorInitkey)} {ex.Source}", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// Seeds the ten default notice rules when none are stored. Only NewMessage and
        /// OpenPosition get IsByMessage set to true. A list that already holds any rule is left as
        /// is.
        /// </summary>
        private void SetNoticeLoadFirst(MainSettingsModel mainProp)
        {
            if (mainProp.NoticeSet.SettingNoticesModels.Count == 0)
            {
                foreach (EnumNotice enumNotice in new List<EnumNotice> { EnumNotice.SendCommand, EnumNotice.Execute, EnumNotice.Cancel, EnumNotice.Denie, EnumNotice.ConditionalExecute, EnumNotice.Profit, EnumNotice.Loss, EnumNotice.NewMessage, EnumNotice.Resume, EnumNotice.OpenPosition })
                {
                    SettingNoticesModel model = new SettingNoticesModel();
                    model.Name = enumNotice;
                    if (model.Name == EnumNotice.NewMessage || model.Name == EnumNotice.OpenPosition)
                        model.IsByMessage = true;
                    mainProp.NoticeSet.SettingNoticesModels.Add(model);
                }
            }
        }

        /// <summary>
        /// Returns the physical address of the first network interface that is up and not loopback.
        /// It falls back to Environment.MachineName only when no interface qualifies.
        /// </summary>
        private string GetMachineName()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                                        .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                                        .Select(nic => nic.GetPhysicalAddress().ToString())
                                        .FirstOrDefault() ?? Environment.MachineName;
        }

        /// <summary>
        /// Refuses to close a robots tab while any of its robots is running. With three robots of
        /// which two have IsRun set, the dialog reports 2 and e.Cancel keeps the tab open.
        /// </summary>
        private void DlmMain_DockItemClosing(object sender, ItemCancelEventArgs e)
        {
            if (e.Item is RobotsBaseView)
            {
                var item = (e.Item as RobotsBaseView).GetRobotsItem();

                int countRun = 0;
                for (int i = 0; i < item.BaseRobotModelList.Count; i++)
                {
                    if (item.BaseRobotModelList[i].IsRun)
                        countRun++;
                }

                if (countRun > 0)
                {
                    new DialogMessage($"{LanguageModel.GetString(LanguageCommonKeys.NotCloseTabkey)} {countRun}",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Вызывается если нажали сохранить в оббласти панелей
        /// </summary>
        private void MainSettings_OnSaveStratetgies()
        {
            // Persists the strategy folder list as a List copy made by ToList.
            XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam, _dataRobots.StratetgyFolderList.ToList());
        }

        /// <summary>
        /// При первом запуске программы
        /// </summary>
        private void InititalLoadEts()
        {
            // Первоначальная подгрузка
            CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));
            CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Strategies));
        }

        /// <summary>
        /// Подгрузка крипто адаптеров
        /// </summary>
        private void LoadCryptoMarket()
        {
            // Builds the crypto connector list from CfgCryptoCon and appends each connector to
            // AllTerminal.CryptoAdapters. Nothing else is set up on them here.
            _cfgCryptoCon = new CfgCryptoCon();
            _cfgCryptoCon.CreateListConnectors();
            foreach (var connector in _cfgCryptoCon.Connectors)
            {
                AllTerminal.CryptoAdapters.Add(connector);
            }
        }

        /// <summary>
        /// Загрузка всех терминалов
        /// </summary>
        private void CreatAllTerminals()
        {
            try
            {
                // Each built-in adapter is created with the settings path, reports connection
                // changes to SetEnableConnctBtn, and gets its table and log wiring from SetEvents.
                AllTerminal.Quik = new QuikClass(Cfg.PathSaveSetting);
                AllTerminal.Quik.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                SetEvents(AllTerminal.Quik);

                AllTerminal.TrCon = new TransaqConnectorClass(Cfg.PathSaveSetting);
                AllTerminal.TrCon.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                SetEvents(AllTerminal.TrCon);

                AllTerminal.IbTws = new IbTwsClass(Cfg.PathSaveSetting);
                // IbTws also gets PathSave set directly after construction, as the user and crypto
                // adapters do in their loops below.
                AllTerminal.IbTws.PathSave = Cfg.PathSaveSetting;
                AllTerminal.IbTws.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                SetEvents(AllTerminal.IbTws);


                // Create user connector
                foreach (Adapter.AbstractTerminal userCon in AllTerminal.UserAdapters)
                {
                    // User adapters get the same wiring as the built-in ones, plus the settings
                    // path and instrument links, before ExecuteUserConnector starts them.
                    userCon.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                    userCon.PathSave = Cfg.PathSaveSetting;
                    SetEvents(userCon);

                    foreach (BelbeNor.UserConnector.TerminalInfo ti in userCon.ListTerminalInfo)
                    {
                        // Each TerminalInfo points at its adapter's own symbol collections, so the
                        // settings views see the same instrument lists the adapter fills.
                        ti.AllInstruments = userCon.AllSymbols;
                        ti.AvalibleInstruments = userCon.AvalibleInstruments;
                    }

                    // Started with the settings path only after its events and instrument links
                    // are in place.
                    userCon.ExecuteUserConnector(Cfg.PathSaveSetting);
                }

                // Create crypto connector
                foreach (Adapter.AbstractTerminal userCon in AllTerminal.CryptoAdapters)
                {
                    // Crypto adapters are wired exactly like user adapters, using the list
                    // LoadCryptoMarket filled.
                    userCon.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                    userCon.PathSave = Cfg.PathSaveSetting;
                    SetEvents(userCon);

                    foreach (BelbeNor.UserConnector.TerminalInfo ti in userCon.ListTerminalInfo)
                    {
                        ti.AllInstruments = userCon.AllSymbols;
                        ti.AvalibleInstruments = userCon.AvalibleInstruments;
                    }

                    userCon.ExecuteUserConnector(Cfg.PathSaveSetting);
                }

                // Collection-level log, alert and message events go to the same handlers as the
                // per-adapter ones.
                AllTerminal.OnSomething += Loging;
                AllTerminal.OnWriteToLog += Writing;
                AllTerminal.OnAlertSignals += JobAtTable.Alert;
                AllTerminal.OnAddMessage += JobAtTable.Message;
            }
            catch (Exception ex)
            {
                // Only reports the failure in a dialog. Adapters created before the exception stay
                // wired, and MainWindow_Loaded carries on.
                new DialogOkCancel($"{LanguageModel.GetString(LanguageCommonKeys.ErrorCreateConnectorKey)} {ex.Source}",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// Routes one adapter's BaseMon events to the journal, the log file and the JobAtTable
        /// handlers. It then links the adapter to the shared collection and loads its settings.
        /// </summary>
        private void SetEvents(AbstractTerminal terminal)
        {
            terminal.BaseMon.OnSomething += Loging;
            terminal.BaseMon.OnWriteToLog += Writing;
            terminal.BaseMon.OnAddCurrentTable += JobAtTable.CurrentParamTable;
            terminal.BaseMon.OnAddPositionShares += JobAtTable.PositionSharesTable;
            terminal.BaseMon.OnAddDeals += JobAtTable.DealsTable;
            // Single and list events for deals share the DealsTable name, and so do orders below,
            // so JobAtTable provides one overload for each shape.
            terminal.BaseMon.OnAddDealsList += JobAtTable.DealsTable;
            terminal.BaseMon.OnAddOrders += JobAtTable.OrdersTable;
            terminal.BaseMon.OnAddOrdersList += JobAtTable.OrdersTable;
            terminal.BaseMon.OnAddStopOrders += JobAtTable.StopOrdersTable;
            terminal.BaseMon.OnAddStopsList += JobAtTable.StopsTable;
            terminal.BaseMon.OnAddLimitMoneyShares += JobAtTable.LimitMoneySharesTable;
            terminal.BaseMon.OnAddGlassQuote += JobAtTable.SetGlassQuote;
            terminal.BaseMon.OnAddGlass += JobAtTable.AddGlass;
            terminal.BaseMon.OnAlertSignals += JobAtTable.Alert;
            terminal.BaseMon.OnAddMessage += JobAtTable.Message;

            // Subscriptions are made before LoadSettings, so any event raised while settings load
            // already reaches the log and the tables.
            terminal.SetTableAllTerminals(AllTerminal, dispatcher);
            terminal.LoadSettings();
        }

        /// <summary>
        /// Gives every adapter and the collection the same MainSettingProp value, then seeds the
        /// TrCon instrument list when it is empty.
        /// </summary>
        private void SetMainSetting()
        {
            AllTerminal.Quik.MainSettings = _dataRobots.Logic.MainSettingProp;
            AllTerminal.TrCon.MainSettings = _dataRobots.Logic.MainSettingProp;
            AllTerminal.IbTws.MainSettings = _dataRobots.Logic.MainSettingProp;
            AllTerminal.MainSettings = _dataRobots.Logic.MainSettingProp;

            foreach (AbstractTerminal userConnector in AllTerminal.UserAdapters)
            {
                userConnector.MainSettings = _dataRobots.Logic.MainSettingProp;
            }

            foreach (AbstractTerminal cryptoConnector in AllTerminal.CryptoAdapters)
            {
                cryptoConnector.MainSettings = _dataRobots.Logic.MainSettingProp;
            }

            // On an empty list, eleven default symbols under class code TQBR are added. A
            // non-empty saved list is left untouched.
            if (AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Count == 0)
            {
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Clear();
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "GAZP" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "GMKN" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "HYDR" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "LKOH" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "NVTK" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "ROSN" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "SBER" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "SBERP" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "TATNP" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "TRNFP" });
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel() { ClassCodeVisible = "TQBR", ClassCode = "TQBR", Symbol = "VTBR" });
            }
        }
        
        /// <summary>
        /// Passes the foreign instrument list to IbTws only when both the robot data and the list
        /// exist.
        /// </summary>
        private void SetForeignInstr()
        {
            if (_dataRobots != null && _dataRobots.ForeignInstrumentModelList != null)
                AllTerminal.IbTws.SetForeignInstruments(_dataRobots.ForeignInstrumentModelList);
        }

        /// <summary>
        /// Зписывает в файл
        /// </summary>
        /// <param name="log"></param>
        public void Writing(string log)
        {
            // Writes to the NLog logger only. Unlike Loging, nothing is added to the on-screen
            // journal.
            Log.Info(log);
        }

        /// <summary>
        ///  Пишет в Journal и LogFile
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="isShowWinMessage"></param>
        public void Loging(string mes, bool isShowWinMessage = false)
        {
            // Adapters can call this from worker threads, so entries are marshalled with Invoke
            // before LogsCollection, which is bound to the UI, is touched.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The number is the count before insertion plus one, so the fifth message gets
                    // 5 and sits at the top of the list.
                    var mess = new PersonalLog { NumberMessage = LogsCollection.Count + 1, Message = mes, DateTimeMessage = DateTime.Now };
                    LogsCollection.Insert(0, mess);
                    if (isShowWinMessage)
                        new DialogMessage(mes, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
            else
            {
                var mess = new PersonalLog { NumberMessage = LogsCollection.Count + 1, Message = mes, DateTimeMessage = DateTime.Now };
                LogsCollection.Insert(0, mess);

                if (isShowWinMessage)
                    new DialogMessage(mes, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// Создание записи дебагга
        /// </summary>
        private void CreatLog()
        {
            try
            {
                // Fetches the class logger and traces the runtime version, the OS and the command
                // line. A failure here is only shown in a message box.
                Log = LogManager.GetCurrentClassLogger();
                Log.Trace("Version: {0}", Environment.Version.ToString());
                Log.Trace("OS: {0}", Environment.OSVersion.ToString());
                Log.Trace("Command: {0}", Environment.CommandLine.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(LanguageModel.GetString(LanguageCommonKeys.ErrorWorkLogKey) + "\n" + ex.Message);
            }

            // Any exception that reaches the AppDomain unhandled is logged as Fatal and flushed.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            LogManager.Flush();
            // Files are opened per write and kept on startup, so SetTime can switch the file names
            // at a date change without losing earlier files.
            tar.KeepFileOpen = false;
            tarInfo.KeepFileOpen = false;
            tar.DeleteOldFileOnStartup = false;
            tarInfo.DeleteOldFileOnStartup = false;
            // Creates the Logs folder under the settings path when it is missing, before file
            // names point into it.
            if (!Directory.Exists(Cfg.PathSaveSetting + "\\Logs"))
            {
                DirectoryInfo sw = new DirectoryInfo(Cfg.PathSaveSetting + "\\Logs");
                sw.Create();
            }

            // Each day gets its own pair of files, named "Info <short date>.log" and "Application
            // <short date>.log", with the date formatted by the current culture.
            tarInfo.FileName = Cfg.PathSaveSetting + "\\Logs\\Info " + DateTime.Now.ToShortDateString() + ".log";
            tar.FileName = Cfg.PathSaveSetting + "\\Logs\\Application " + DateTime.Now.ToShortDateString() + ".log";

            // Writes an info line with the localized text, the application name and the executing
            // assembly version.
            Log.Info(
                LanguageModel.GetString(LanguageCommonKeys.TurningOffTheApplicationKey) + " " + CfgBelbeNor.NameApplication
                + Assembly.GetExecutingAssembly().GetName().Version?.ToString());
        }

        /// <summary>
        /// Static because it is attached to the AppDomain. The flush pushes the Fatal entry out
        /// before the process ends.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal("Unhandled exception: {0}", e.ExceptionObject);
            LogManager.Flush();
        }

        /// <summary>
        /// Пользователь нажимает в меню на кнопку Риск- менеджера
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool CheckWindowForUserModul(string name)
        {
            // Before load completes, the answer comes from the saved window list. Afterwards it
            // comes from the live docking layout, which also activates the tab if it is found.
            if (!_isLoadWindow)
                return GetWindow().Contains(name);

            return CheckOpenDocumentBool(name);
        }

        /// <summary>
        /// Возвращает список сохранный окон которые открылись при прошлом запуске
        /// </summary>
        /// <returns></returns>
        public List<string> GetWindow()
        {
            // Returns whatever XmlHistory stored for the window file, cast to List<string>.
            return (List<string>)XmlHistory.GetXmlData(XmlHistory.FilenameWindow);
        }

        #endregion

        #region Управление открытием окон


        /// <summary>
        /// Пользователь нажимает в меню на кнопку
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenModuleView(object sender, RoutedEventArgs e)
        {
            // The clicked menu item's header text doubles as the tab caption that
            // CheckOpenDocument looks up.
            CheckOpenDocument(((MenuItem)sender).Header.ToString());
        }

        /// <summary>
        /// Проверка на сохранение окна
        /// </summary>
        /// <param name="namePanel"></param>
        public void CheckOpenDocument(string namePanel)
        {
            // If a tab with this caption exists it is activated. Otherwise PublishNewDocument
            // builds one.
            var docPanel = FindPanel(namePanel);
            if (docPanel != null)
            {
                docPanel.IsActive = true;
                return;
            }

            PublishNewDocument(namePanel);
        }

        /// <summary>
        /// Проверка на сохранение окна
        /// </summary>
        /// <param name="namePanel"></param>
        public bool CheckOpenDocumentBool(string namePanel)
        {
            // Same lookup as CheckOpenDocument but never creates a tab: it returns true and
            // activates the tab when found, and false otherwise.
            bool isOpen = false;
            var docPanel = FindPanel(namePanel);
            if (docPanel != null)
            {
                docPanel.IsActive = true;
                return true;
            }
            return isOpen;
        }

        /// <summary>
        /// Ищет по имени окно
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal DocumentPanel FindPanel(string name)
        {
            // Searches only DocumentGroups directly under LayoutRoot and compares caption text
            // exactly. It returns the first match, or null when there are no groups or no match.
            if (DlmMain.LayoutRoot.Items.Count > 0)
            {
                foreach (var groupLayout in DlmMain.LayoutRoot.Items)
                {
                    if (groupLayout is DocumentGroup group)
                    {
                        foreach (var doc in group.Items)
                        {
                            if (doc.Caption != null && doc.Caption.ToString() == name)
                                return doc as DocumentPanel;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Закрываем окно
        /// </summary>
        /// <param name="name"></param>
        internal void ClosePanel(string name)
        {
            // In each top-level group only the first matching tab is removed, then the saved
            // window list is rewritten at once.
            if (DlmMain.LayoutRoot.Items.Count > 0)
            {
                foreach (var groupLayout in DlmMain.LayoutRoot.Items)
                {
                    if (groupLayout is DocumentGroup group)
                    {
                        foreach (var doc in group.Items)
                        {
                            if (doc.Caption != null && doc.Caption.ToString() == name)
                            {
                                group.Remove(doc);
                                SetWindow();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливаем новое окно в вкладки
        /// </summary>
        /// <param name="panel"></param>
        public void AddDockPanelModuls(DocumentPanel panel)
        {
            // A panel without a caption is ignored, because captions are the keys for lookup and
            // saving.
            if (panel.Caption == null)
                return;

            if (FindPanel(panel.Caption.ToString()) == null)
            {
                if (DlmMain.LayoutRoot.Items.Count > 0)
                {
                    foreach (var groupLayout in DlmMain.LayoutRoot.Items)
                    {
                        if (groupLayout is DocumentGroup group)
                        {
                            group.Add(panel);
                        }
                    }
                }
                else
                {
                    // With an empty layout root, a DocumentGroup is created first so the panel has
                    // somewhere to go.
                    DlmMain.LayoutRoot.Items.Add(new DocumentGroup());
                    foreach (var groupLayout in DlmMain.LayoutRoot.Items)
                    {
                        if (groupLayout is DocumentGroup group)
                        {
                            group.Add(panel);
                        }
                    }
                }
            }

            panel.IsActive = true;

            // Saving is skipped during the startup restore. Afterwards a save failure only goes to
            // the journal.
            if (_isLoadWindow)
            {
                try
                {
                    SetWindow();
                }
                catch (Exception ex)
                {
                    AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.ErrorSaveOpeningWindowKey) + " " + ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Выводит окно на передний план
        /// Если его нет, то создает и выводит на передний план
        /// </summary>
        /// <param name="baseDocTitle"></param>
        private void PublishNewDocument(string baseDocTitle)
        {
            // Maps a caption to the view it opens. The Terminals and risk-manager branches return
            // straight away, and the table branches compare against their own localized menu
            // titles.
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.Terminals))
            {
                TerminalSettingNew terminalSettingNew = new TerminalSettingNew(AllTerminal, _dataRobots);
                AddDockPanelModuls(terminalSettingNew);
                return;
            }
            // This caption is a fixed Russian literal, not a localized key, and the view is built
            // from the first element of RobotsItemList, so that list must not be empty.
            if (baseDocTitle == "Риск менеджер")
            {
                RobotWindowRm rm = new RobotWindowRm(_dataRobots.Logic.RobotsItemList[0], AllTerminal, Cfg.PathSaveSetting, _dataRobots.Logic, dispatcher);
                AddDockPanelModuls(rm);
                return;
            }
            // Each table view is built on the shared terminal collection, so every table sees live
            // data from all adapters.
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableQuotes))
            {
                TableCurretnParam tableCurretnParam = new TableCurretnParam(AllTerminal);
                AddDockPanelModuls(tableCurretnParam);
            }
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TablePositions))
            {
                TablePositions tablePositions = new TablePositions(AllTerminal);
                AddDockPanelModuls(tablePositions);
            }
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableBalances))
            {
                TableBalances tableFirstLimits = new TableBalances(AllTerminal);
                AddDockPanelModuls(tableFirstLimits);
            }
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableDeals))
            {
                TableDeals deals = new TableDeals(AllTerminal);
                AddDockPanelModuls(deals);
            }
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableOrders))
            {
                TableOrders orders = new TableOrders(AllTerminal);
                AddDockPanelModuls(orders);
            }
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableStopOrders))
            {
                TableStopOrders stopOrders = new TableStopOrders(AllTerminal);
                AddDockPanelModuls(stopOrders);
            }
        }

        #endregion

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Запишем открывшиеся окна в коллекцию
        /// </summary>
        public void SetWindow()
        {
            // Rebuilds the list from every item the docking manager reports, skipping empty
            // captions, and persists it. On the next start GetWindow and the restore loop read
            // this list.
            _listWindow.Clear();
            foreach (var doc in DlmMain.GetItems())
            {
                if (doc.Caption != null && !string.IsNullOrEmpty(doc.Caption.ToString()))
                    _listWindow.Add(doc.Caption.ToString());
            }

            //Записываем окна в конфиг
            XmlHistory.SetXmlData(XmlHistory.FilenameWindow, _listWindow);
        }

        #region Управление кнопками терминалов

        /// <summary>
        /// Sets SignalQualityString from the in-use terminals: Gray maps to None when Connect has
        /// not been pressed, LimeGreen to Strong when any is connected, and Yellow to Fair when any
        /// is still disconnected. Yellow wins over green, so one connected and one pending terminal
        /// gives Fair. If Connect was pressed but nothing is connected and nothing is pending, the
        /// default DarkOrange gives Off.
        /// </summary>
        public void SetEnableConnctBtn()
        {
            SolidColorBrush color;

            try
            {
                bool isConnect = false;
                bool isButConnect = false;
                color = Brushes.DarkOrange;

                foreach (var info in AllTerminal.AllTerminalInfos)
                {
                    if(info.IsUse && !info.IsConnect)
                    {
                        isButConnect = true;
                    }

                    if (info.IsUse && info.IsConnect)
                    {
                        isConnect = true;
                    }

                    // если мы не подключены обнуляем комент
                    if (!AllTerminal.IsPushConnect)
                    {
                        // While not connecting, stale status comments on every terminal are
                        // cleared.
                        info.Comment = "";
                    }
                }

                if (AllTerminal.IsPushConnect)
                {
                    if (isConnect)
                        color = Brushes.LimeGreen;

                    if (isButConnect)
                        color = Brushes.Yellow;
                }

                if(!AllTerminal.IsPushConnect)
                {
                    color = Brushes.Gray;
                }

                // The colour is turned into a SignalType on the UI thread, either directly or
                // through Invoke, because adapters raise this handler from their own threads.
                if (Dispatcher.CheckAccess())
                {
                    if (color == Brushes.Gray)
                        SignalQualityString = SignalType.None;
                    if (color == Brushes.DarkOrange)
                        SignalQualityString = SignalType.Off;
                    if (color == Brushes.Yellow)
                        SignalQualityString = SignalType.Fair;
                    if (color == Brushes.LimeGreen)
                        SignalQualityString = SignalType.Strong;
                }
                else
                {
                    Dispatcher.Invoke(() =>
                    {
                        if (color == Brushes.Gray)
                            SignalQualityString = SignalType.None;
                        if (color == Brushes.DarkOrange)
                            SignalQualityString = SignalType.Off;
                        if (color == Brushes.Yellow)
                            SignalQualityString = SignalType.Fair;
                        if (color == Brushes.LimeGreen)
                            SignalQualityString = SignalType.Strong;
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Нажат на кнопку подключиться
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnConnect_Click(object sender, RoutedEventArgs e)
        {
            // есть подключения
            if(AllTerminal.IsPushConnect)
            {
                return;
            }

            // Counts the connection types taking part. It is raised below for each adapter kind
            // added to the summary string.
            int countCon = 0;

            // авторизовал ли пользователь
            if (!RegInfoModel.IsAuth)
            {
                // Show returns without waiting, so the IsAuth check just below sees the state at
                // that moment. If the user is not authenticated by then, the click ends here.
                var winReg = new WinRegAndLogin(AllTerminal, CheckTypeLicence, _panelClass, _currentLanguage);
                winReg.Show();

                if (!RegInfoModel.IsAuth)
                    return;
            }

            // Инициализация
            bool quik = false;
            bool trconnect = false;
            bool ibTws = false;
            bool iqFeed = false;
            bool userCon = false;
            // Every terminal entry of every adapter. Below, status comments and colours are reset,
            // and the signal is cleared before connecting.
            List<ITerminalInfo> terminalInfos = AllTerminal.GetAllTerminals();

            foreach (var info in terminalInfos)
            {
                info.Comment = "";
                if(!quik && info.Terminal == CfgBelbeNor.AdapterQuik)
                {
                    quik = true;
                }

                if (!trconnect && info.Terminal == CfgBelbeNor.AdapterTransaqConnector)
                {
                    trconnect = true;
                }

                if (!ibTws && info.Terminal == CfgBelbeNor.AdapterIbTws)
                {
                    ibTws = true;
                }

                if (!iqFeed && info.Terminal == CfgBelbeNor.AdapterIqFeed)
                {
                    iqFeed = true;
                }

                // Any terminal whose name is not one of the four built-in adapter names marks the
                // presence of other connections.
                if (info.Terminal != CfgBelbeNor.AdapterQuik
                    && info.Terminal != CfgBelbeNor.AdapterTransaqConnector
                    && info.Terminal != CfgBelbeNor.AdapterIbTws
                    && info.Terminal != CfgBelbeNor.AdapterIqFeed
                    && !userCon)
                {
                   userCon = true;                    
                }

                info.Comment = "";
                // Each entry starts the attempt with a white status colour and an empty comment.
                info.ColorStatusConnection = ConfigTermins.ColorStatusConnectionWhite;
                SignalQualityString = SignalType.None;
            }

            // Если есть коннекты
            string temp = "";
            // Builds a summary of the connections taking part. With two built-in kinds A and B
            // present, temp becomes "A; B; " and countCon becomes 2.
            if (quik)
            {
                temp = $"{temp}{CfgBelbeNor.AdapterQuik}; ";
                countCon++;
            }

            if (trconnect)
            {
                temp = $"{temp}{CfgBelbeNor.AdapterTransaqConnector}; ";
                countCon++;
            }

            if (ibTws)
            {
                temp = $"{temp}{CfgBelbeNor.AdapterIbTws}; ";
                countCon++;
            }

            if (iqFeed)
            {
                temp = $"{temp}{CfgBelbeNor.AdapterIqFeed}; ";
                countCon++;
            }

            // all user connect
            foreach (Adapter.AbstractTerminal userConnector in AllTerminal.UserAdapters)
            {
                // A user adapter adds its first in-use terminal name, once per adapter.
                foreach (var terminalInfo in userConnector.ListTerminalInfo)
                {
                    if (terminalInfo.IsUse)
                    {
                        temp = $"{temp}{terminalInfo.Terminal}; ";
                        countCon++;
                        break;
                    }
                }
            }
            // Only the crypto adapter type matched by the pattern below can set this false, when
            // its symbols are not yet downloaded. That aborts the whole connect with a notice to
            // retry later.
            bool cryptoDownload = true;
            foreach (Adapter.AbstractTerminal crypto in AllTerminal.CryptoAdapters)
            {
                foreach (var terminalInfo in crypto.ListTerminalInfo)
                {
                    // For that adapter type, an in-use entry takes its download flag. Every other
                    // crypto adapter adds its first in-use entry to the summary, as user adapters
                    // do.
                    if(crypto is  Connector.CryptoExchanges.Freedom.FreedomConnector freedomConnector && terminalInfo.IsUse)
                    {
                        cryptoDownload = freedomConnector.IsDownloadSymbols;
                        temp = $"{temp}{terminalInfo.Terminal}; ";
                        countCon++;
                        break;
                    }
                    else
                    {
                        if (terminalInfo.IsUse)
                        {
                            temp = $"{temp}{terminalInfo.Terminal}; ";
                            countCon++;
                            break;
                        }
                    }
                }
            }

            if(!cryptoDownload)
            {
                AllTerminal.Raise_OnSomething("Данные по Freedom Finance еще не загрузились, попробуйте через минуту", false);
                new DialogMessage("Данные по Freedom Finance еще не загрузились, попробуйте через минуту",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }


            // Если один коннект
            if (temp.Split(';').Count() == 1)
                temp = temp.Replace(";", "");

            // если нету не одного коннекта в менеджере
            if (terminalInfos.Count == 0)
            {
                // With no terminal configured at all, the user is prompted and the Terminals tab
                // opens.
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.NeedAddConnectionKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));
                return;
            }

            // Если ни одно галка не стоит
            if (string.IsNullOrEmpty(temp))
            {
                // An empty summary means terminals exist but none is ticked for use, so the user
                // is sent to the Terminals tab.
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.NeedSelectAnyConnectionKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));
                return;
            }

            // Проверка ТРа
            var trConitem = this.AllTerminal.TrCon.GetTerminalSetting();
            // At most ten in-use TrCon entries are allowed: eleven or more stops the connect with
            // a message.
            int countTrue = 0;
            foreach (var item in trConitem)
            {
                if (item.IsUse)
                    countTrue++;
            }
            if (countTrue > 10)
            {
                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.MaxIsUse10TrConKey), false);
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.MaxIsUse10TrConKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }

            // Each in-use TrCon entry must have login, password, IP and port. A missing login or
            // password opens AddNewTerminal for that entry.
            foreach (TrConItem item in trConitem)
            {
                if (item.IsUse)
                {
                    // Если не введен логин или пароль
                    if (string.IsNullOrEmpty(item.Login) || string.IsNullOrEmpty(item.Password))
                    {
                        // Запрашиваем в диалоговом окне логин / пароль
                        AddNewTerminal addNew = new AddNewTerminal(AllTerminal, _dataRobots, item, AllTerminal.TrCon);
                        // After OK, the entry is checked again. Still missing login, password, IP
                        // or port stops the whole connect.
                        if (addNew.ShowDialog() == true)
                        {
                            // Если все равно пустой выводим сообщение с просьбой ввести
                            if (string.IsNullOrEmpty(item.Login) || string.IsNullOrEmpty(item.Password))
                            {
                                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.TrConNeedLoginAndPasswordKey), false);
                                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.TrConNeedLoginAndPasswordKey),
                                       LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                                return;
                            }

                            if (string.IsNullOrEmpty(item.IpAdress))
                            {
                                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.TrConNeedIpKey), false);
                                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.TrConNeedIpKey), 
                                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                                return;
                            }

                            if (string.IsNullOrEmpty(item.Port))
                            {
                                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.TrConNeedPortKey), false);
                                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.TrConNeedPortKey),
                                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                                return;
                            }

                            // The entry is now complete, so checking moves on to the next TrCon
                            // entry.
                            continue;
                        }
                        // Cancelling the dialog abandons the connect.
                        return;
                    }
                }
            }

            // Проверка ТРа
            var ibTwsitem = this.AllTerminal.IbTws.GetTerminalSetting();
            // Only one in-use IbTws entry is allowed. Two or more open the Terminals tab instead
            // of connecting.
            countTrue = 0;
            foreach (var item in ibTwsitem)
            {
                if (item.IsUse)
                    countTrue++;
            }

            if (countTrue > 1)
            {
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.OnlyOneConnectionToIbTWSkey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));
                return;
            }

            // These flags mark the session as connecting. Crypto adapters are not flagged here,
            // because CheckActivateSymbolAsync sets each one after its symbols are activated.
            AllTerminal.Quik.IsPushBtnConnect = true;
            AllTerminal.TrCon.IsPushBtnConnect = true;
            AllTerminal.IbTws.IsPushBtnConnect = true;
            AllTerminal.IsPushConnect = true;

            foreach (Adapter.AbstractTerminal userConnector in AllTerminal.UserAdapters)
            {
                userConnector.IsPushBtnConnect = true;
            }

            // Disables Connect and enables Disconnect before any adapter actually connects.
            SetEnableControl(true);

            // The continuation runs once the crypto symbol check ends, however it ended, and
            // connects only if Disconnect has not cleared IsPushConnect in the meantime.
            CheckActivateSymbolAsync()
                .ContinueWith(x =>
                {
                    if (AllTerminal.IsPushConnect)
                       AllTerminal.Connect();
                });
        }

        /// <summary>
        /// Крипто аддаптеры
        /// </summary>
        /// <returns></returns>
        async Task CheckActivateSymbolAsync()
        {
            // Walks the crypto adapters in order and stops early once IsPushConnect is cleared by
            // Disconnect.
            for (int i = 0; i < AllTerminal.CryptoAdapters.Count; i++)
            {
                // пытались отключить процесс
                if (!AllTerminal.IsPushConnect)
                    break;

                var item = AllTerminal.CryptoAdapters[i];
                var first = item.ListTerminalInfo.FirstOrDefault(x => x.IsUse);

                // если есть использование
                if (first != null && first.IsUse)
                {
                    // An adapter whose first in-use entry carries the InteractiveBrokers exchange
                    // name is not activated or waited on, but it still gets IsPushBtnConnect
                    // below.
                    if (first.Terminal != ExchangeName.InteractiveBrokers.ToString())
                    {
                        if (item.AllSymbols.Count > 0)
                        {
                            // активируем выбранные инструменты
                            item.ActivateSymbol();
                        }
                        else
                        {
                            // устанавливаем цвет статуса
                            foreach (var info in item.ListTerminalInfo)
                            {
                                if (info.IsUse)
                                    item.SetColor(info);
                            }

                            // задержку в 1 секунду
                            i--;
                            // With no symbols yet, the status colour is set, i is stepped back and
                            // the loop waits one second. The same adapter is retried each second
                            // until symbols arrive or connecting is cancelled.
                            await Task.Delay(TimeSpan.FromSeconds(1));
                        }
                    }
                }

                // Разрешаем подключаться
                item.IsPushBtnConnect = true;
            }
        }

        /// <summary>
        /// Управление кнопками
        /// </summary>
        /// <param name="tmp"></param>
        private void SetEnableControl(bool tmp)
        {
            // Connect and Disconnect are always enabled opposite to each other.
            BtnConnect.IsEnabled = !tmp;
            BtnDisconnect.IsEnabled = tmp;
        }

        /// <summary>
        /// Отключиться нажали
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDisconnect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // если уже не разделючены
                if (!AllTerminal.IsPushConnect)
                    return;

                // Clearing IsPushConnect before Disconnect also stops a running
                // CheckActivateSymbolAsync loop and makes its continuation skip Connect.
                AllTerminal.Quik.IsPushBtnConnect = false;
                AllTerminal.TrCon.IsPushBtnConnect = false;
                AllTerminal.IbTws.IsPushBtnConnect = false;
                AllTerminal.IsPushConnect = false;

                foreach (Adapter.AbstractTerminal userConnector in AllTerminal.UserAdapters)
                {
                    userConnector.IsPushBtnConnect = false;
                }

                foreach (Adapter.AbstractTerminal userConnector in AllTerminal.CryptoAdapters)
                {
                    userConnector.IsPushBtnConnect = false;
                }

                // Disconnects all adapters, then re-enables Connect. Errors are only written to
                // the log file.
                AllTerminal.Disconnect();
                SetEnableControl(false);
            }
            catch (Exception ex)
            {
                Log.Error(LanguageModel.GetString(LanguageCommonKeys.ErrorTurningOffKey) + " " + ex.Message);
            }
        }

        #endregion

        #region Лицензия

        #region Открытие лицензии

        /// <summary>
        /// Открытие окна ввода ключа лицензии
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemLicense_OnClick(object sender, RoutedEventArgs e)
        {
            OpenLicenseWindow();
        }

        /// <summary>
        /// Проверка времени
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemCheckLicense_OnClick(object sender, RoutedEventArgs e)
        {
            // Triggers the server time check by hand from the menu.
            CheckTypeLicence.SetSeverTimeHand(true);
        }

        public void OpenLicenseWindow()
        {
            // If a window with the license-management title is already open it is activated, so
            // only one such window exists.
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Title == LanguageModel.GetString(LanguageMenuKeys.SettingsLicenseManagement))
                {
                    win.Activate();
                    return;
                }
            }
            WinCodeActivationLicense license = new WinCodeActivationLicense(AllTerminal, _dataRobots, CheckTypeLicence, _panelClass);
            license.ShowDialog();
        }

        #endregion

        #region Ответ от системы лицензии

        /// <summary>
        /// License results can arrive off the UI thread, so they are marshalled with Invoke before
        /// any window is touched.
        /// </summary>
        private void CheckTypeLicence_OnCheckLicenseResult(string mes)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    LicenceWindowResutl(mes);
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
            else
            {
                LicenceWindowResutl(mes);
            }

        }

        /// <summary>
        /// Обновление информации по в панели об авторизации
        /// </summary>
        /// <param name="mes"></param>
        private void LicenceWindowResutl(string mes)
        {
            bool isViewWindow = false;

            // If the authorization window is already open it is only activated. Otherwise the
            // message goes to the messages table and a new login window opens.
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Title == LanguageModel.GetString(LanguageMenuKeys.Authorization))
                {
                    isViewWindow = true;
                    win.Activate();
                    return;
                }
            }

            if (!isViewWindow)
            {
                AllTerminal.Raise_AddMessage(mes, "");
            }

            var winReg = new WinRegAndLogin(AllTerminal, CheckTypeLicence, _panelClass, _currentLanguage);
            winReg.Show();
        }
        #endregion

        #endregion

        #region Время

        /// <summary>
        /// Обновление времени в тулбаре
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetTime(object sender, EventArgs e)
        {
            // Runs every second on the UI thread. It shows server time while connected and local
            // time otherwise.
            DateTime date = AllTerminal.GetServerTime();
            if (AllTerminal.IsPushConnect)
                TimeString = date.ToString("HH:mm:ss");
            else
                TimeString = DateTime.Now.ToString("HH:mm:ss");
              
            string loadstring = "";
            try
            {
                if (!errorLoadMemory)
                {
                    // Reads the private working set of this process. Any failure latches
                    // errorLoadMemory and leaves the suffix empty.
                    string proces = Process.GetCurrentProcess().ProcessName;
                    PerformanceCounter perf = new PerformanceCounter("Process", "Working Set - Private", proces);
                    // RawValue is in bytes. For example 314572800 / 1024 / 1024 = 300, shown as "
                    // (300 MB)".
                    loadstring = " (" + (perf.RawValue / 1024 / 1024).ToString() + " MB)";
                }
            }
            catch (Exception ex)
            {
                errorLoadMemory = true;
            }

            // The repeat license check runs on the thread pool every second, so the timer tick
            // does not wait for it.
            Task.Run(() => 
            { 
                CheckTypeLicence.CheckReapetNewLicense();
            });

            // The title is rebuilt only when registration data has changed, and the flag is reset
            // first.
            if (RegInfoModel.IsUpdateData)
            {
                RegInfoModel.IsUpdateData = false;
                SetTitle();
            }

            TimeRun = _dataRobots.Logic.MainSettingProp.CommonTimeJob.ToString();
            LoadString = loadstring;
            // The order on each tick is reconnect check, then interval save, then log rotation,
            // then the day-change save.
            Reconnect();

            // Интервал сохранения стратегии
            IntervalSaveRobots();

            // запись логов
            var textInf = tarInfo.FileName.ToString().Replace("'", "");
            // The target's file-name text is compared, with single quotes removed, against today's
            // expected path. When the day changes, both log files switch to the new date.
            if (textInf  != Cfg.PathSaveSetting + "\\Logs\\Info " + DateTime.Now.ToShortDateString() + ".log")
            {
                tarInfo.FileName = Cfg.PathSaveSetting + "\\Logs\\Info " + DateTime.Now.ToShortDateString() + ".log";
                tar.FileName = Cfg.PathSaveSetting + "\\Logs\\Application " + DateTime.Now.ToShortDateString() + ".log";
            }

            // An unset DateTime has year 1, so the first tick takes the current UTC time as the
            // last save.
            if (_lastDateSave.Year == 1)
                _lastDateSave = DateTime.Now.ToUniversalTime();

            // The first tick after the UTC date changes logs the night save and saves everything,
            // without exiting.
            if (_lastDateSave.ToUniversalTime().Date != DateTime.Now.ToUniversalTime().Date)
            {
                AllTerminal.Raise_OnSomething(
                    LanguageModel.GetString(LanguageCommonKeys.NightSaveKey), false);
                AllTerminal.Raise_AddWriteToLog(LanguageModel.GetString(LanguageCommonKeys.NightSaveKey));

                _lastDateSave = DateTime.Now.ToUniversalTime();
                SaveAll(false);
            }
        }

        /// <summary>
        /// Builds a title suffix such as " (Plan to &lt;date&gt;) - login". The Demo plan gets " (
        /// Demo ) - login" with no expiry date.
        /// </summary>
        private void SetTitle()
        {
            var mes = string.Concat(" (", RegInfoModel.Plan.ToString(), " ", LanguageModel.GetString(LanguageLicenseKeys.DialogToKey), " ", RegInfoModel.DateExpire?.ToShortDateString(), ") - ", RegInfoModel.Login);
            if (RegInfoModel.Plan == EnumPlans.Demo)
                mes = " ( " + RegInfoModel.Plan.ToString() + " ) - " + RegInfoModel.Login;

            // BeginInvoke queues the update without blocking the caller when this runs off the UI
            // thread.
            if (this.Dispatcher.CheckAccess())
            {
                _panelClass.Raise_UpdateTitile(mes);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _panelClass.Raise_UpdateTitile(mes);
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Прошлая дата
        /// </summary>
        DateTime _lastDateSave { get; set; }

        /// <summary>
        /// Таймер на переподключение
        /// </summary>
        public DateTime LastConnectCgate { get; set; }
        /// <summary>
        /// While connected, TrCon.Reconnect runs every tick. LastConnectCgate is set one minute
        /// ahead the first time, and reset to year 1 on disconnect so the next session starts it
        /// again.
        /// </summary>
        private void Reconnect()
        {
            // Переподключаем трансак и выставляем таймер
            if (AllTerminal.IsPushConnect)
            {
                AllTerminal.TrCon.Reconnect();
            }

            if (AllTerminal.IsPushConnect)
            {
                if (LastConnectCgate.Year == 1)
                    LastConnectCgate = DateTime.Now.AddMinutes(1);
            }

            if (!AllTerminal.IsPushConnect)
                LastConnectCgate = new DateTime();
        }

        /// <summary>
        /// Сохраняем роботов
        /// </summary>
        private void IntervalSaveRobots()
        {
            // An unset last-save time starts the interval now, and an interval of 0 falls back to
            // 30 minutes.
            if(_dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave.Year <= 1)
            {
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave = DateTime.Now;
            }

            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.IntervalSave == 0)
            {
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.IntervalSave = 30;
            }

            // With the last save at 10:00 and an interval of 30, strategies, parameters and
            // folders are saved on the first tick after 10:30, and the clock restarts.
            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave.AddMinutes(_dataRobots.Logic.MainSettingProp.CommonTradingSet.IntervalSave) < DateTime.Now)
            {   
                _dataRobots.Logic.SaveStratety(Cfg.PathSaveSetting);
                _dataRobots.SaveStrategyParam(Cfg.PathSaveSetting);
                XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam, _dataRobots.StratetgyFolderList.ToList());
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave = DateTime.Now;
            }
        }

        #endregion  

        /// <summary>
        /// Сохранение параметров стратегий
        /// </summary>
        private void SaveStratetgyParam()
        {
            XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam, _dataRobots.StratetgyFolderList.ToList());
        }

        /// <summary>
        /// Открытие папки с логами
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_LogFolder_Click(object sender, RoutedEventArgs e)
        {
            // Opens the Logs folder in Explorer only if it exists. Otherwise nothing happens.
            string path = Cfg.PathSaveSetting + "\\Logs";
            if (Directory.Exists(path))
                Process.Start("explorer", path);
        }

        private WindowState fCurrentWindowState;

        public WindowState CurrentWindowState
        {
            get => fCurrentWindowState;
            set => fCurrentWindowState = value;
        }

        /// <summary>
        /// Asks for confirmation. On OK it closes every window whose title lacks the application
        /// name, disconnects if connected, logs shutdown, saves, prunes logs and ends the process.
        /// Any other answer cancels the close.
        /// </summary>
        internal void OnClosing(CancelEventArgs e)
        {
            if (new DialogOkCancel(LanguageModel.GetString(LanguageCommonKeys.AreYouExitKey),
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result == MessageBoxResult.OK)
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (!win.Title.Contains(CfgBelbeNor.NameApplication))
                    {
                        win.Close();
                    }
                }

                if (AllTerminal.IsPushConnect)
                {
                    AllTerminal.Disconnect();
                }

                Log.Info(LanguageModel.GetString(LanguageCommonKeys.TurningOffKey) + " " + CfgBelbeNor.NameApplication
                         + Assembly.GetExecutingAssembly().GetName().Version?.ToString());

                // SaveAll runs before ClearLogs, so a save error logged during shutdown lands in
                // files the pruning keeps if they are recent.
                SaveAll(true);
                ClearLogs();

                // Ends the process directly, so nothing after this point in the close path runs.
                Environment.Exit(9);
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void MenuItem_About(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.Show();
        }

        /// <summary>
        /// Открытие вкладки из контекстного меню
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuMainSettingClick_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the settings dialog modally, then rebuilds the notice senders in case tokens
            // or users changed.
            MainSettingNew setting = new MainSettingNew(AllTerminal, _dataRobots, _currentLanguage, DlmMain, false);
            setting.Owner = _dataRobots.Logic.MainSettingProp.Owner;
            setting.ShowDialog();
            CreateTelegramNotice();
        }

        /// <summary>
        /// Открытие вкладки из BtnSetting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            MainSettingNew setting = new MainSettingNew(AllTerminal, _dataRobots, _currentLanguage, DlmMain, false);
            setting.Owner = _dataRobots.Logic.MainSettingProp.Owner;
            setting.ShowDialog();
            CreateTelegramNotice();
        }

        /// <summary>
        /// Rebuilds a sender only when both the user name and the token are set. A channel that is
        /// not fully set keeps whatever sender it had.
        /// </summary>
        private void CreateTelegramNotice()
        {
            var tele = _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet;
            if (!string.IsNullOrEmpty(tele.NameUser) && !string.IsNullOrEmpty(tele.Token))
            {
                Telegram = new TelegramMethod(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token);
                JobAtTable.CreateTelegramm(Telegram);
            }

            tele = _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet;
            if (!string.IsNullOrEmpty(tele.NameUser) && !string.IsNullOrEmpty(tele.Token))
            {
                TelegramAdmin = new TelegramMethod(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet.Token);
                JobAtTable.CreateTelegrammAdmin(TelegramAdmin);
            }
        }

        /// <summary>
        /// Открытие вкладки
        /// Акк панели и торгового режима
        /// Переподключается к квику
        /// </summary>
        /// <param name="menuItem"></param>
        private void MenuMainSettingClick_OnClick(string menuItem)
        {
            // Opens the settings dialog at a given menu item. MainSettingProp's OnOpenMenu is
            // attached to this overload during load.
            MainSettingNew setting = new MainSettingNew(AllTerminal, _dataRobots, _currentLanguage, menuItem);
            setting.Owner = _dataRobots.Logic.MainSettingProp.Owner;
            setting.ShowDialog();
        }

        /// <summary>
        /// Открытие папки где лежат настройки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemsOpenFolderSetting_Click(object sender, RoutedEventArgs e)
        {
            string path = Cfg.PathSaveSetting;
            if (Directory.Exists(path))
                Process.Start("explorer", path);
        }

        /// <summary>
        /// Открыте клон стакана
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenDOM(object sender, RoutedEventArgs e)
        {
            // Opens the cloned order book window through the robot data, on the shared terminal
            // collection.
            _dataRobots.OpenStakan(AllTerminal);
        }
        
        private void MenuItemHelpOnline_OnClick(object sender, RoutedEventArgs e)
        {
            OpenInsructionOnline();
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            OpenInsructionOnline();
        }

        /// <summary>
        /// Opens the online help page in the default browser through shell execution. A failure is
        /// shown in a dialog and nothing else happens.
        /// </summary>
        private void OpenInsructionOnline()
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://trading-terminal.example/knowledge_base")
                {
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.ErrorOpenKey) + " " + ex.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        /// <summary>
        /// Обучающие видео
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemHelpVideo_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo("https://trading-terminal.example/video")
                {
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.ErrorOpenKey) + " " + ex.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        private void MnitNotice_OnClick(object sender, RoutedEventArgs e)
        {
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Title == LanguageModel.GetString(LanguageMenuKeys.Notifications))
                {
                    win.Activate();
                    return;
                }
            }
            // Only one notice window is kept: an open one is activated, otherwise a new one shows
            // the shared NoticeModelList.
            var notice = new NoticeBox(NoticeModelList);
            notice.Show();
        }

        /// <summary>
        /// Exit from the menu saves and prunes logs after confirmation, but unlike OnClosing it
        /// does not close other windows or disconnect before the process ends.
        /// </summary>
        private void MenuExitClick(object sender, RoutedEventArgs e)
        {
            if (new DialogOkCancel(LanguageModel.GetString(LanguageCommonKeys.AreYouExitKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result == MessageBoxResult.OK)
            {
                SaveAll(true);
                ClearLogs();
            }
            else
                return;

            Environment.Exit(9);
        }

        /// <summary>
        /// Очистка логов
        /// </summary>
        private void ClearLogs()
        {
            // Deletes log files created more than 20 days ago. A file created 21 days back is
            // removed, one created 19 days back is kept.
            if (!string.IsNullOrEmpty(Cfg.PathSaveSetting))
            {
                if (Directory.Exists(Cfg.PathSaveSetting + "\\Logs"))
                {
                    foreach (var file in Directory.GetFiles(Cfg.PathSaveSetting + "\\Logs"))
                    {
                        FileInfo fi = new FileInfo(file);
                        if (fi.CreationTime.AddDays(20) < DateTime.Now)
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// При ошибке не сохрагаенм
        /// </summary>
        bool _error = false;

        /// <summary>
        /// Сохранение всех данных
        /// </summary>
        public void SaveAll(bool isExit)
        {
            // Если при загрузке возникли ошибка то не сохраняем
            if (_error)
                return;

            try
            {
                // Saving the tab list comes first. Its failure only goes to the journal, and the
                // saves below still run.
                SetWindow();
            }
            catch (Exception ex)
            {
                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.ErrorSaveKey) + " " + ex.Message, false);
            }

            // The order is strategies, terminal settings, strategy parameters, main settings, then
            // the strategy folder list in XmlHistory.
            _dataRobots.Logic.SaveStratety(Cfg.PathSaveSetting);
            AllTerminal.SaveSetting();
            _dataRobots.SaveStrategyParam(Cfg.PathSaveSetting);
            _dataRobots.SaveMainSetting(Cfg.PathSaveSetting);
            XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam, _dataRobots.StratetgyFolderList.ToList());
            // Архив
            try
            {
                // Starts a backup of the settings folder. ArchiveAsync is not awaited, so this
                // catch only sees exceptions thrown before it returns.
                Archive.ArchiveSetting arch = new ArchiveSetting(Cfg.PathSaveSetting, 10);
                arch.ArchiveAsync();
            }
            catch (Exception ex)
            {
                Log.Error("Ошибка при создании резервной копии:  " + ex.Message);
            }
        }

        /// <summary>
        /// Нажали в меню на сохранить настройки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_SaveSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveAll(false);
        }

        private void LblAdapter_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));
        }

        private void DlmMain_DockItemClosed(object sender, DockItemClosedEventArgs e)
        {
            // Empties the docking manager's closed-panel list, walking from the end so each
            // RemoveAt leaves the indices still to visit unchanged.
            for (int i = DlmMain.ClosedPanels.Count - 1; i >= 0; i--)
            {
                DlmMain.ClosedPanels.RemoveAt(i);
            }
        }

        private void MenuItemLicenseNew_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                WinCodeActivationLicense license = new WinCodeActivationLicense(AllTerminal, _dataRobots, CheckTypeLicence, _panelClass);
                license.ShowDialog();
            }
            catch (Exception ex)
            {
                new DialogMessage(ex.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        private void MenuItemWinAutoReg_OnClick(object sender, RoutedEventArgs e)
        {
            var winReg = new WinRegAndLogin(AllTerminal, CheckTypeLicence, _panelClass, _currentLanguage);
            winReg.Show();
        }

        private void BtnRefreshDde_Click(object sender, RoutedEventArgs e)
        {
            // Asks the QuikClass adapter to refresh its DDE data.
            AllTerminal.Quik.RefreshDde();
        }

        public void ChangeLanguage()
        {
            // Toggles between Russian (0) and English (1), persists the choice for the next start,
            // and refreshes the language-dependent settings and robot data.
            if (_currentLanguage.Language == 0)
            {
                LanguageModel.SwitchLanguage(LanguageEnum.English);
                _currentLanguage.Language = 1; //LanguageEnum.English
            }
            else
            {
                LanguageModel.SwitchLanguage(LanguageEnum.Russian);
                _currentLanguage.Language = 0; //LanguageEnum.Russian
            }

            XmlHistory.SetXmlData(XmlHistory.FilenameLanguage, _currentLanguage);
            CfgBelbeNor.SetValueChangeLanguage();
            _dataRobots.ChangeLanguage();
        }

        private void MenuItem_TgSupport(object sender, RoutedEventArgs e)
        {
            try
            {
                string pathF = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                // Opens the support chat link in the default handler. A failure is shown in a
                // dialog.
                Process.Start(new ProcessStartInfo("https://t.me/terminal_support_example")
                {
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.ErrorOpenKey) + " " + ex.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }
    }
}
