/*
 * Main trading-terminal window: on load it restores language, logging, strategy data and shared
 * settings, builds the connector adapters and routes their monitor events into JobAtTable, then
 * reopens the tabs saved in XmlHistory. A one-second DispatcherTimer then drives the clock, memory
 * display, licence recheck, reconnect, interval and daily saves, and the daily log-file switch.
 * Tabs live in the DlmMain docking layout, and PanelClass events let other code add, find, check
 * and close them here. Connect and disconnect flip the IsPushConnect flags the timer and status
 * light read, and SaveAll writes everything back before exit.
 */
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;
using ClassControlsAndStyle.ExTools;
using Connector;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ModulSolution.Model;
using ModulSolution.View;
using ModulRiskManager.View;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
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
using TerminalZenravo.View.Table;
using DevExpress.Xpf.Docking.Base;
using NLog;
using NLog.Config;
using NLog.Targets;
using Color = System.Windows.Media.Color;
using DataGrid = System.Windows.Controls.DataGrid;
using FileTarget = NLog.Targets.FileTarget;
using BelbeNor.Config;
using TerminalZenravo.View.Update;

namespace DraroLia.View
{
    public partial class MainView
    {
        #region Property

        /// <summary>
        /// Set by CreatLog and read by Writing, OnUnhandledException and the shutdown paths; it
        /// stays null until CreatLog has run in MainWindow_Loaded.
        /// </summary>
        public static Logger Log;

        /// <summary>
        /// Messages shown in ListBoxLogs, newest first, because Loging always inserts at index 0.
        /// </summary>
        public ObservableCollection<PersonalLog> LogsCollection = new ObservableCollection<PersonalLog>();

        /// <summary>
        /// Ticks once a second into SetTime; it is started near the end of MainWindow_Loaded, so
        /// nothing periodic runs before startup has reached that point.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Tab captions: first the list read from XmlHistory at startup to reopen tabs, then
        /// rebuilt from the live layout by SetWindow each time it is saved.
        /// </summary>
        private List<string> _listWindow = new List<string>();

        /// <summary>
        /// Notification list shared by reference with JobAtTable, which fills it, and with
        /// NoticeBox, which shows it.
        /// </summary>
        internal ObservableCollection<NoticeModel> NoticeModelList =
            new ObservableCollection<NoticeModel>();

        //Переключатель терминалов - ВСЕКТЕРМИНАЛ
        public Adapter.AllTerminals AllTerminal = new Adapter.AllTerminals();

        /// <summary>
        /// Created in MainWindow_Loaded; most handlers read _dataRobots.Logic.MainSettingProp, so
        /// they need startup to have reached the LogicModuls assignment.
        /// </summary>
        public DataRobots _dataRobots;

        CurrentLanguageModel _currentLanguage = new CurrentLanguageModel();

        /// <summary>
        /// UI dispatcher taken in the constructor and handed to the adapters and LogicModuls so
        /// they can marshal work back to this thread.
        /// </summary>
        public Dispatcher dispatcher;

        /// <summary>
        /// Receives every table, glass, alert and message event that SetEvents and
        /// CreatAllTerminals subscribe; it must exist before CreatAllTerminals runs.
        /// </summary>
        public JobAtTable JobAtTable;

        /// <summary>
        /// Set when MainWindow_Loaded throws; SaveAll then returns at once so a half-initialised
        /// state is not written over saved settings.
        /// </summary>
        private bool _error;

        /// <summary>
        /// False while startup reopens saved tabs, so AddDockPanelModuls does not rewrite the saved
        /// tab list mid-restore; CheckWindowForUserModul also uses it to choose its source.
        /// </summary>
        private bool _isLoadWindow;

        /// <summary>
        /// Панели
        /// </summary>
        internal PanelClass _panelClass = new PanelClass();

        /// <summary>
        /// Крипто маркет
        /// </summary>
        private CfgCryptoCon _cfgCryptoCon;

        /// <summary>
        /// Licence and registration checker; MainWindow_Loaded replaces the first instance with a
        /// second one once _dataRobots exists and subscribes only the second.
        /// </summary>
        internal CheckTypeLicenceAndCount CheckTypeLicence;

        /// <summary>
        /// Телеграмм сообщения
        /// </summary>
        internal TelegramMethod Telegram;

        /// <summary>
        /// NLog file target named "run_log"; CreatLog and SetTime point it at the dated Application
        /// log file.
        /// </summary>
        private FileTarget tar;

        /// <summary>
        /// NLog file target named "info_log"; SetTime compares its file name with today's to detect
        /// a day change.
        /// </summary>
        private FileTarget tarInfo;

        /// <summary>
        /// Becomes true the first time reading the process memory counter throws, and from then on
        /// SetTime skips the counter and shows no memory figure.
        /// </summary>
        private bool errorLoadMemory;

        /// <summary>
        /// Backing field for CurrentWindowState.
        /// </summary>
        private WindowState fCurrentWindowState;

        /// <summary>
        /// The default is the time of day when the property is registered; SetTime overwrites it on
        /// every tick.
        /// </summary>
        public static readonly DependencyProperty TimeStringProperty =
            DependencyProperty.Register("TimeString", typeof(string), typeof(MainView),
                new FrameworkPropertyMetadata(DateTime.Now.ToString("HH:mm:ss")));

        /// <summary>
        /// Shows MainSettingProp.CommonTimeJob as text, refreshed each tick by SetTime.
        /// </summary>
        public static readonly DependencyProperty TimeRunProperty =
            DependencyProperty.Register("TimeRun", typeof(string), typeof(MainView),
                new FrameworkPropertyMetadata());

        /// <summary>
        /// Holds the memory text such as " (150 MB)", or an empty string once the counter has
        /// failed.
        /// </summary>
        public static readonly DependencyProperty LoadStringProperty =
            DependencyProperty.Register("LoadString", typeof(string), typeof(MainView),
                new FrameworkPropertyMetadata());

        /// <summary>
        /// The registered name matches the SignalQualityString wrapper, so XAML bindings to that
        /// name reach this property.
        /// </summary>
        public static readonly DependencyProperty SignalQualityProperty =
            DependencyProperty.Register("SignalQualityString", typeof(SignalType), typeof(MainView),
                new FrameworkPropertyMetadata());

        public string TimeString
        {
            get => (string)GetValue(TimeStringProperty);
            set => SetValue(TimeStringProperty, value);
        }

        public string TimeRun
        {
            get => (string)GetValue(TimeRunProperty);
            set => SetValue(TimeRunProperty, value);
        }

        public string LoadString
        {
            get => (string)GetValue(LoadStringProperty);
            set => SetValue(LoadStringProperty, value);
        }

        /// <summary>
        /// Written by SetEnableConnctBtn from the computed status colour and reset to Empty for
        /// each terminal in BtnConnect_Click.
        /// </summary>
        public SignalType SignalQualityString
        {
            get => (SignalType)GetValue(SignalQualityProperty);
            set => SetValue(SignalQualityProperty, value);
        }

        #endregion

        /// <summary>
        /// Setting DataContext to the window itself lets XAML bind to TimeString, TimeRun,
        /// LoadString and SignalQualityString; all heavier setup waits for the Loaded event.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            ApplyTemplate();
            DataContext = this;
            // Dispatcher.CurrentDispatcher here is the dispatcher of the thread building the
            // window, which is the UI thread.
            dispatcher = Dispatcher.CurrentDispatcher;
            Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Startup order matters: the settings path comes first because every load reads it, the
        /// NLog targets come before CreatLog, JobAtTable before CreatAllTerminals, and LogicModuls
        /// before SetMainSetting and the theme. A throw at any step skips all later steps and sets
        /// _error.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // This first checker is built while _dataRobots is still null; the second one
                // built below replaces it.
                CheckTypeLicence = new CheckTypeLicenceAndCount(AllTerminal, _dataRobots, _panelClass);
                CheckTypeLicence.SetParamAuthorization();

                // PanelClass events let other modules open, close, find or check tabs through this
                // window's docking methods.
                _panelClass.OnAddPanel += AddDockPanelModuls;
                _panelClass.OnClosePanel += ClosePanel;
                _panelClass.OnFindPanel += FindPanel;
                _panelClass.OnCheckOpenPanel += CheckOpenDocumentBool;

                // Every saved file, log folder and archive sits under this folder inside the
                // user's ApplicationData.
                Cfg.PathSaveSetting = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    CfgBelbeNor.NameApplicationExe);

                // The stored object is cast directly, so a different type throws
                // InvalidCastException and ends startup through the catch below.
                _currentLanguage = (CurrentLanguageModel)XmlHistory.GetXmlData(XmlHistory.FilenameLanguage);

                LanguageModel.SwitchLanguage(_currentLanguage.Language);
                CfgBelbeNor.SetValueChangeLanguage();

                LoadCryptoMarket();

                // Loads NLog.config from the application base directory; the two targets are cast
                // to FileTarget because CreatLog and SetTime change their file names.
                LogManager.Configuration = new XmlLoggingConfiguration(AppDomain.CurrentDomain.BaseDirectory + "\\NLog.config");
                tar = (FileTarget)LogManager.Configuration.FindTargetByName("run_log");
                tarInfo = (FileTarget)LogManager.Configuration.FindTargetByName("info_log");

                CreatLog();

                // Starts the title with the not-registered text; SetTime switches it to the plan
                // and login once RegInfoModel.IsUpdateData is raised.
                _panelClass.Raise_UpdateTitile($" {LanguageModel.GetString(LanguageLicenseKeys.DialogApplicationNotRegisteredKey)}");

                // JobAtTable is built here, before CreatAllTerminals, because SetEvents subscribes
                // its methods as event handlers.
                _dataRobots = new DataRobots();
                _dataRobots.LoadStrategyParam(Cfg.PathSaveSetting);
                JobAtTable = new JobAtTable(AllTerminal, _dataRobots, NoticeModelList);

                CreatAllTerminals();

                // Replaces the folder list with the saved one before SetRobotStratetgies applies
                // it.
                _dataRobots.StratetgyFolderList = (ObservableCollection<StratetgyListFolder>)XmlHistory.GetXmlData(XmlHistory.FilenameStrategyParam);
                _dataRobots.SetRobotStratetgies(_dataRobots.StratetgyFolderList, Cfg.PathSaveSetting);
                _dataRobots.LoadTestStrategy(Cfg.PathSaveSetting);
                // MainSettingProp comes from this LogicModuls; SetMainSetting and the theme line
                // below read it, so they must follow.
                _dataRobots.Logic = new ModulSolution.Logic.LogicModuls(_dataRobots, AllTerminal, Cfg.PathSaveSetting, dispatcher);

                SetMainSetting();

                ExThemeManager.Instance.CurentTheme = _dataRobots.Logic.MainSettingProp.
                    ComSetting.Theme;

                // Rebuilt now that _dataRobots exists, and only this instance gets the
                // licence-result handler.
                CheckTypeLicence = new CheckTypeLicenceAndCount(AllTerminal, _dataRobots, _panelClass);
                CheckTypeLicence.OnCheckLicenseResult += CheckTypeLicence_OnCheckLicenseResult;
                
                CheckTypeLicence.SetParamAuthorization();

                // Lets the settings object ask this window to open the settings dialog at a named
                // menu item.
                _dataRobots.Logic.MainSettingProp.OnOpenMenu += MenuMainSettingClick_OnClick;

                // Only a non-empty token is needed here; CreateTelegramNotice, used after the
                // settings dialog, also needs a non-empty user name.
                if (!string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token))
                {
                    Telegram = new TelegramMethod(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token);
                    JobAtTable.CreateTelegramm(Telegram);
                }

                SetForeignInstr();

                _dataRobots.Logic.MainSettingProp.PathSave = Cfg.PathSaveSetting;

                AllTerminal.MainDispatcher = dispatcher;
                // Tables are connected only after every adapter has received the shared settings
                // in SetMainSetting.
                AllTerminal.ConnectTable();

                // _isLoadWindow is still false, so each reopened tab is added without rewriting
                // the saved list it comes from.
                _listWindow = GetWindow();

                foreach (var itemPu in _listWindow)
                {
                    PublishNewDocument(itemPu);
                }

                ListBoxLogs.ItemsSource = LogsCollection;

                // Tick is subscribed just after Start; the first tick comes one interval later, so
                // no tick is lost.
                _timer.Interval = TimeSpan.FromSeconds(1);
                _timer.Start();
                _timer.Tick += SetTime;

                _dataRobots.Logic.OnSaveStratetgy += SaveStratetgyParam;
                AllTerminal.MainSettings.OnSaveStratetgies += MainSettings_OnSaveStratetgies;
                // From here on each added or closed tab saves the tab list.
                _isLoadWindow = true;

                CheckTypeLicence.Registration(_currentLanguage);

                DlmMain.DockItemClosing += DlmMain_DockItemClosing;

                // Reads RobotsItemList[0], so at least one robots item must exist after loading.
                UcRobotBase.LoadSetting(_dataRobots.RobotsItemList[0], AllTerminal, Cfg.PathSaveSetting, _dataRobots.Logic);

                // Activates the first panel, on the premise that the first root item is a
                // DocumentGroup holding at least one panel.
                if (DlmMain.LayoutRoot.Items.Count > 0)
                {
                    (DlmMain.LayoutRoot.Items[0] as DocumentGroup)[0].IsActive = true;
                }
            }
            catch (Exception exception)
            {
                // Only exception.Source goes into the dialog; the object is created without a
                // stored result, and startup stops with _error set.
                _error = true;
                DialogOkCancel dialog = new DialogOkCancel($"{LanguageModel.GetString(LanguageCommonKeys.ErrorInitkey)} {exception.Source}",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// Закрытие вкладки
        /// </summary>
        private void DlmMain_DockItemClosing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Only RobotsBaseView tabs are guarded; any other tab closes freely.
            if (e.Item is RobotsBaseView)
            {
                RobotsItem robots = ((RobotsBaseView)e.Item).GetRobotsItem();

                // Counts running robots in this tab; with two running, the dialog shows 2 and the
                // close is cancelled, while zero lets it close.
                int cnt = 0;
                for (int i = 0; i < robots.BaseRobotModelList.Count; i++)
                {
                    if (robots.BaseRobotModelList[i].IsRun)
                    {
                        cnt++;
                    }
                }

                if (cnt > 0)
                {
                    DialogMessage dialog = new DialogMessage($"{LanguageModel.GetString(LanguageCommonKeys.NotCloseTabkey)} {cnt}",
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Handler for AllTerminal.MainSettings.OnSaveStratetgies; writes the current strategy
        /// folder list to its XML file.
        /// </summary>
        private void MainSettings_OnSaveStratetgies()
        {
            XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam,
                _dataRobots.StratetgyFolderList.ToList());
        }
        
        /// <summary>
        /// Keeps a list of runtime versions seen (Environment.Version) in ComSetting.ListUpdate,
        /// saving main settings whenever it changes.
        /// </summary>
        private void SetVerstionUse()
        {
            var curretVersion = Environment.Version.ToString();
            var listVersion = _dataRobots.Logic.MainSettingProp.ComSetting.ListUpdate;

            // First run: the list only gets the current version and is saved.
            if (listVersion.Count == 0)
            {
                listVersion.Add(curretVersion.ToString());
                _dataRobots.SaveMainSetting(Cfg.PathSaveSetting);
                return;
            }

            // Nothing changes when the current version equals the first entry. Otherwise a
            // matching later entry is removed and the version appended: [A, C] with C current
            // becomes [A, C] again. [A, B] with C becomes [A, B, C].
            if (listVersion[0] != curretVersion.ToString())
            {
                foreach (var itemString in listVersion)
                {
                    if (itemString == curretVersion.ToString())
                    {
                        listVersion.Remove(itemString);
                        break;
                    }
                }

                listVersion.Add(curretVersion.ToString());

                // The removed entry is the last one, the version just appended: [A, B, C, D] with
                // E becomes five items and then [A, B, C, D] again.
                if (listVersion.Count > 4)
                {
                    listVersion.RemoveAt(listVersion.Count - 1);
                }

                _dataRobots.SaveMainSetting(Cfg.PathSaveSetting);
            }
        }

        /// <summary>
        /// Shows the update window for a non-empty list, or activates one already open by its fixed
        /// title and returns before the process step. Then it ends running processes whose name
        /// contains "UpdateEts", ignoring failures there.
        /// </summary>
        private void Update(List<UpdateInfoModel> update)
        {
            try
            {
                if (update.Count > 0)
                {
                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win.Title == "Обновления")
                        {
                            win.Activate();
                            return;
                        }
                    }

                    var ew = new UpdateWin(update);
                    ew.Show();
                }

                // Failures while listing or ending processes are swallowed so they do not reach
                // the outer catch.
                try
                {
                    Process[] processeList = Process.GetProcesses();

                    foreach (Process item in processeList)
                    {
                        if (item.ProcessName.Contains("UpdateEts"))
                        {
                            item.Kill();
                        }
                    }
                }
                catch (Exception e)
                {
                }
            }
            catch (Exception e)
            {
                // Any other failure is reported as an update-check error in the message log,
                // without a dialog.
                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.ErrorCheckUpdateRepeatKey), false);
            }
        }

        /// <summary>
        /// Does nothing when CheckAutoUpdate is off; otherwise fetches the available updates, with
        /// CheckDebugUpdate passed along, and shows them or a no-updates dialog.
        /// </summary>
        private void MenuItem_CheckUpdate(object sender, RoutedEventArgs e)
        {
            if (_dataRobots.Logic.MainSettingProp.ComSetting.CheckAutoUpdate)
            {
                List<UpdateInfoModel> list =
                    UpdateLogic.GetAvalibleUpdate(UpdateLogic.GetUpdate(),
                        _dataRobots.Logic.MainSettingProp.ComSetting.CheckDebugUpdate);

                if (list.Count == 0)
                {
                    new DialogMessage(
                        LanguageModel.GetString(LanguageCommonKeys.
                            NewUpdateNoKey),
                        LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                    return;
                }

                Update(list);
            }
        }

        /// <summary>
        /// Заполнение крипто маркеты
        /// </summary>
        private void LoadCryptoMarket()
        {
            // The connectors are copied into AllTerminal.CryptoAdapters, which CreatAllTerminals,
            // SetMainSetting and the connect logic all iterate, so this must run before them.
            _cfgCryptoCon = new CfgCryptoCon();
            _cfgCryptoCon.CreateListConnectors();

            foreach (var item in _cfgCryptoCon.Connectors)
            {
                AllTerminal.CryptoAdapters.Add(item);
            }
        }

        /// <summary>
        /// Добавление таблиц и событий терминалов
        /// </summary>
        private void CreatAllTerminals()
        {
            // Builds the three fixed adapters, then prepares each crypto adapter; a throw anywhere
            // stops the rest, including the AllTerminal event subscriptions at the end, and shows
            // an error dialog.
            try
            {
                //Создение коннекторов и таблиц
                AllTerminal.Quik = new Adapter.Quik.QuikClass(Cfg.PathSaveSetting);
                // Each connection result recomputes the status light through SetEnableConnctBtn.
                AllTerminal.Quik.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                SetEvents(AllTerminal.Quik);

                AllTerminal.TrCon = new Adapter.TransaqConnector.TransaqConnectorClass(Cfg.PathSaveSetting);
                AllTerminal.TrCon.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                SetEvents(AllTerminal.TrCon);

                AllTerminal.IbTws = new Adapter.IbTws.IbTwsClass(Cfg.PathSaveSetting);
                // PathSave is set here in addition to the constructor argument.
                AllTerminal.IbTws.PathSave = Cfg.PathSaveSetting;
                AllTerminal.IbTws.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                SetEvents(AllTerminal.IbTws);

                foreach (var item in AllTerminal.CryptoAdapters)
                {
                    item.BaseMon.OnConnectionResultEvent += SetEnableConnctBtn;
                    item.PathSave = Cfg.PathSaveSetting;

                    SetEvents(item);

                    // Each entry of ListTerminalInfo is cast to
                    // BelbeNor.UserConnector.TerminalInfo and given the adapter's instrument lists
                    // by reference; an entry of another type throws and ends this method.
                    foreach (var itemInfo in item.ListTerminalInfo)
                    {
                        ((BelbeNor.UserConnector.TerminalInfo)itemInfo).AllInstruments = item.AllInstrForTrwModelList;
                        ((BelbeNor.UserConnector.TerminalInfo)itemInfo).AvalibleInstruments = item.AvalibleInstruments;
                    }

                    // Runs after the events are wired, so anything the connector raises while
                    // starting reaches the handlers.
                    item.ExecuteUserConnector(Cfg.PathSaveSetting);
                }

                // AllTerminal-level events are wired after all adapters, so an earlier throw
                // leaves these unsubscribed.
                AllTerminal.OnSomething += Loging;
                AllTerminal.OnWriteToLog += Writing;

                AllTerminal.OnAlertSignals += JobAtTable.Alert;
                AllTerminal.OnAddMessage += JobAtTable.Message;
            }
            catch (Exception exception)
            {
                DialogOkCancel dialog = new DialogOkCancel($"{LanguageModel.GetString(LanguageCommonKeys.ErrorCreateConnectorKey)} {exception.Source}",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// События терминалов из базового монитора
        /// </summary>
        private void SetEvents(Adapter.AbstractTerminal terminal)
        {
            // Connects one adapter's BaseMon events to logging and to the JobAtTable handlers; the
            // list and array variants of deals and orders both go to the same handlers.
            terminal.BaseMon.OnSomething += Loging;
            terminal.BaseMon.OnWriteToLog += Writing;

            terminal.BaseMon.OnAddCurrentTable += JobAtTable.CurrentParamTable;
            terminal.BaseMon.OnAddPositionShares += JobAtTable.PositionSharesTable;

            terminal.BaseMon.OnAddDeals += JobAtTable.DealsTable;
            terminal.BaseMon.OnAddDealsList += JobAtTable.DealsTable;

            terminal.BaseMon.OnAddOrders += JobAtTable.OrdersTable;
            terminal.BaseMon.OnAddOrdersList += JobAtTable.OrdersTable;

            terminal.BaseMon.OnAddStopOrders += JobAtTable.StopOrdersTable;
            terminal.BaseMon.OnAddStopsList += JobAtTable.StopsTable;

            terminal.BaseMon.OnAddLimitMoneyShares += JobAtTable.LimitMoneySharesTable;
            terminal.BaseMon.OnAddGlass += JobAtTable.AddGlass;

            terminal.BaseMon.OnAlertSignals += JobAtTable.Alert;
            terminal.BaseMon.OnAddMessage += JobAtTable.Message;

            terminal.BaseMon.OnAddSortInstr += JobAtTable.AddSortInst;

            //Разная инфо
            terminal.SetTableAllTerminals(AllTerminal, dispatcher);

            // LoadSettings comes after SetTableAllTerminals, so the loaded settings are applied to
            // an adapter that already has its table and dispatcher.
            terminal.LoadSettings(); //Обязательно!!! Загрузить настройки из локального файла
        }

        /// <summary>
        /// Сохраняем настройки и подключаем настройки
        /// </summary>
        private void SetMainSetting()
        {
            // Every adapter and AllTerminal get the same MainSettingProp object, so a settings
            // change made through any of them is seen by all.
            AllTerminal.Quik.MainSettings = _dataRobots.Logic.MainSettingProp;
            AllTerminal.TrCon.MainSettings = _dataRobots.Logic.MainSettingProp;
            AllTerminal.IbTws.MainSettings = _dataRobots.Logic.MainSettingProp;
            AllTerminal.MainSettings = _dataRobots.Logic.MainSettingProp;

            foreach (var item in AllTerminal.CryptoAdapters)
            {
                item.MainSettings = _dataRobots.Logic.MainSettingProp;
            }

            // When no instruments are configured, eleven default symbols on class code TQBR are
            // seeded into the shared list.
            if (AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Count == 0)
            {
                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Clear();

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "GAZP"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "GMKN"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "HYDR"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "LKOH"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "NVTK"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "ROSN"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "SBER"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "SBERP"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "TATNP"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "TRNFP"
                });

                AllTerminal.MainSettings.TerminalSettng.TrConSetting.AvalibleInstruments.Add(new AvalibleInstrumentsModel()
                {
                    ClassCodeVisible = "TQBR",
                    ClassCode = "TQBR",
                    Symbol = "VTBR"
                });
            }
        }

        private void SetForeignInstr()
        {
            // Both checks guard the call, so a missing model list leaves the foreign instruments
            // unset.
            if (_dataRobots != null && _dataRobots.ForeignInstrumentModelList != null)
                AllTerminal.IbTws.SetForeignInstruments(_dataRobots.ForeignInstrumentModelList);
        }

        /// <summary>
        /// Handler for OnWriteToLog events; writes straight to the NLog info level without touching
        /// the on-screen list.
        /// </summary>
        public void Writing(string log)
        {
            Log.Info(log);
        }

        /// <summary>
        /// Handler for OnSomething events from any thread; off the UI thread it runs the same
        /// insert through Dispatcher.Invoke, blocking the caller until it is done.
        /// </summary>
        public void Loging(string mes, bool isShowWinMessage = false)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    // NumberMessage is the count before inserting plus one, so the third message
                    // gets 3 and sits at index 0 above messages 2 and 1.
                    LogsCollection.Insert(0, new PersonalLog()
                    {
                        NumberMessage = LogsCollection.Count + 1,
                        Message = mes,
                        DateTimeMessage = DateTime.Now
                    });

                    // When requested, the text is also shown in a dialog with the error caption.
                    if (isShowWinMessage)
                    {
                        DialogMessage dialog = new DialogMessage(mes,
                            LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
                    }
                }), DispatcherPriority.Normal, null);

                return;
            }

            LogsCollection.Insert(0, new PersonalLog()
            {
                NumberMessage = LogsCollection.Count + 1,
                Message = mes,
                DateTimeMessage = DateTime.Now
            });

            if (isShowWinMessage)
            {
                DialogMessage dialog = new DialogMessage(mes,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }
        
        /// <summary>
        /// Создаем файл лога
        /// </summary>
        private void CreatLog()
        {
            // Must run after tar and tarInfo are read from the configuration, since it sets their
            // file names.
            try
            {
                Log = LogManager.GetCurrentClassLogger();

                Log.Trace("Version: {0}", Environment.Version.ToString());
                Log.Trace("OS: {0}", Environment.OSVersion.ToString());
                Log.Trace("Command: {0}", Environment.CommandLine.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show(LanguageModel.GetString(LanguageCommonKeys.ErrorWorkLogKey) +
                                "\n" + e.Message);
            }

            // Subscribed even when logger setup failed above.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            LogManager.Flush();
            // With KeepFileOpen off, NLog opens and closes the file per write, which lets SetTime
            // change FileName at a day change.
            tar.KeepFileOpen = false;
            tarInfo.KeepFileOpen = false;
            tar.DeleteOldFileOnStartup = false;
            tarInfo.DeleteOldFileOnStartup = false;

            // Creates the Logs folder under the settings path if it is missing.
            if(!Directory.Exists(Cfg.PathSaveSetting + "\\Logs"))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(Cfg.PathSaveSetting + "\\Logs");
                dirInfo.Create();
            }

            // File names carry the date as dd.MM.yyyy; SetTime compares against the same pattern
            // to detect a new day.
            tarInfo.FileName = Cfg.PathSaveSetting + "\\Logs\\Info " +
                               System.DateTime.Now.ToString("dd.MM.yyyy") + ".log";

            tar.FileName = Cfg.PathSaveSetting + "\\Logs\\Application " +
                           System.DateTime.Now.ToString("dd.MM.yyyy") + ".log";

            // The startup log line carries the application name and the executing assembly's
            // version, if any.
            Log.Info(LanguageModel.GetString(LanguageCommonKeys.TurningOffTheApplicationKey) + " " + CfgBelbeNor.NameApplication + Assembly.GetExecutingAssembly().GetName().Version?.ToString());
        }

        /// <summary>
        /// Static so it can be subscribed to AppDomain.UnhandledException; the Flush writes the
        /// fatal entry out before the process ends.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal("Unhandled exception: {0}", e.ExceptionObject);
            LogManager.Flush();
        }

        #region Модули

        /// <summary>
        /// Проверяет, открыта ли вкладка
        /// </summary>
        public bool CheckWindowForUserModul(string name)
        {
            // Before startup completes, the saved tab list is the source; afterwards the live
            // layout is.
            if (!_isLoadWindow)
            {
                return GetWindow().Contains(name);
            }

            return CheckOpenDocumentBool(name);
        }

        /// <summary>
        /// Открытые вкладки
        /// </summary>
        public List<string> GetWindow()
        {
            // The stored object is cast to List<string>; it feeds both the startup restore loop
            // and CheckWindowForUserModul before load completes.
            return (List<string>)XmlHistory.GetXmlData(XmlHistory.
                FilenameWindow);
        }

        /// <summary>
        /// The menu item's header text is used as the tab caption, so it has to match the captions
        /// PublishNewDocument compares against.
        /// </summary>
        private void OpenModuleView(object sender, RoutedEventArgs e)
        {
            CheckOpenDocument(((MenuItem)sender).Header.ToString());
        }

        /// <summary>
        /// Проверяем открываем ли вкладки и откываем
        /// </summary>
        public void CheckOpenDocument(string namePanel)
        {
            // An open tab with this caption is only activated; otherwise PublishNewDocument tries
            // to create it.
            DevExpress.Xpf.Docking.DocumentPanel panel = FindPanel(namePanel);
            if (panel != null)
            {
                panel.IsActive = true;
                return;
            }

            PublishNewDocument(namePanel);
        }

        /// <summary>
        /// Returns true when a tab has that caption and false when none was found; a found tab is
        /// also activated as a side effect.
        /// </summary>
        public bool CheckOpenDocumentBool(string namePanel)
        {
            // Unlike CheckOpenDocument, a missing tab is not created.
            bool value = false;

            DevExpress.Xpf.Docking.DocumentPanel panel = FindPanel(namePanel);
            if (panel != null)
            {
                panel.IsActive = true;
                value = true;
            }

            return value;
        }

        /// <summary>
        /// Поиск открытой показали уже такую закладку или нет
        /// </summary>
        internal DevExpress.Xpf.Docking.DocumentPanel FindPanel(string name)
        {
            // Searches only DocumentGroup items at the layout root, comparing Caption.ToString()
            // with the name; the first match is returned, and a match that is not a DocumentPanel
            // yields null.
            if (DlmMain.LayoutRoot.Items.Count > 0)
            {
                foreach (var item in DlmMain.LayoutRoot.Items)
                {
                    DocumentGroup group = item as DocumentGroup;
                    if (group != null)
                    {
                        foreach (var itempanel in group.Items)
                        {
                            if (itempanel.Caption != null && itempanel.Caption.ToString() == name)
                            {
                                return itempanel as DevExpress.Xpf.Docking.DocumentPanel;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Закрытие панели
        /// </summary>
        internal void ClosePanel(string name)
        {
            // Removes the first panel with this caption in each root DocumentGroup and saves the
            // tab list after every removal; break leaves only the inner loop, the group's item
            // list having changed.
            if (DlmMain.LayoutRoot.Items.Count > 0)
            {
                foreach (var item in DlmMain.LayoutRoot.Items)
                {
                    DocumentGroup group = item as DocumentGroup;
                    if (group != null)
                    {
                        foreach (var itempanel in group.Items)
                        {
                            if (itempanel.Caption != null && itempanel.Caption.ToString() == name)
                            {
                                group.Remove(itempanel);
                                SetWindow();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет модули в окно
        /// </summary>
        public void AddDockPanelModuls(DevExpress.Xpf.Docking.DocumentPanel panel)
        {
            // Panels without a caption are ignored, since captions are the key for finding and
            // saving tabs.
            if (panel.Caption == null)
            {
                return;
            }

            // A panel whose caption is already open is not added again.
            var panelFound = FindPanel(panel.Caption.ToString());

            if (panelFound == null)
            {
                // A new panel goes into each DocumentGroup at the root; when the root is empty a
                // DocumentGroup is created first and the panel goes into it.
                if (DlmMain.LayoutRoot.Items.Count > 0)
                {
                    foreach (var item in DlmMain.LayoutRoot.Items)
                    {
                        DocumentGroup group = item as DocumentGroup;
                        if (group != null)
                        {
                            group.Add(panel);
                        }
                    }
                }
                else
                {
                    DlmMain.LayoutRoot.Items.Add(new DocumentGroup());
                    foreach (var item in DlmMain.LayoutRoot.Items)
                    {
                        DocumentGroup group = item as DocumentGroup;
                        if (group != null)
                        {
                            group.Add(panel);
                        }
                    }
                }
            }

            // IsActive is set on the passed panel whether or not it was added above.
            panel.IsActive = true;

            // Only after startup: during the restore the list being read must not be overwritten.
            // A save failure is reported in the message log and the tab stays open.
            if (_isLoadWindow)
            {
                try
                {
                    SetWindow();
                }
                catch (Exception e)
                {
                    AllTerminal.Raise_OnSomething($"{LanguageModel.GetString(LanguageCommonKeys.ErrorSaveOpeningWindowKey)} {e.Message}",
                        false);
                }
            }
        }

        /// <summary>
        /// Открывает новую вкладку по её заголовку
        /// </summary>
        private void PublishNewDocument(string baseDocTitle)
        {
            // Captions are compared against localized menu strings, so a saved tab reopens only
            // when its caption matches the current language; an unknown caption opens nothing.
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.Terminals))
            {
                TerminalSettingNew terminalView = new TerminalSettingNew(AllTerminal, _dataRobots);
                terminalView.Caption = baseDocTitle;
                AddDockPanelModuls(terminalView);
                return;
            }

            // The risk manager's caption is its strategy's fixed name, so the title is a fixed
            // string, not a localized one.
            if (baseDocTitle == "Риск менеджер")
            {
                // Uses RobotsItemList[0] of the logic, so at least one robots item must exist; no
                // Caption is set on this panel here.
                RobotWindowRm rm = new RobotWindowRm(_dataRobots.Logic.RobotsItemList[0], AllTerminal, Cfg.PathSaveSetting, _dataRobots.Logic, dispatcher);
                AddDockPanelModuls(rm);
                return;
            }

            // The table branches do not return, but one caption can match only one of them when
            // the localized strings differ.
            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableQuotes))
            {
                TableCurretnParam table = new TableCurretnParam(AllTerminal);
                table.Caption = baseDocTitle;
                AddDockPanelModuls(table);
            }

            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TablePositions))
            {
                TablePositions table = new TablePositions(AllTerminal);
                table.Caption = baseDocTitle;
                AddDockPanelModuls(table);
            }

            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableBalances))
            {
                TableBalances table = new TableBalances(AllTerminal);
                table.Caption = baseDocTitle;
                AddDockPanelModuls(table);
            }

            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableDeals))
            {
                TableDeals table = new TableDeals(AllTerminal);
                table.Caption = baseDocTitle;
                AddDockPanelModuls(table);
            }

            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableOrders))
            {
                TableOrders table = new TableOrders(AllTerminal);
                table.Caption = baseDocTitle;
                AddDockPanelModuls(table);
            }

            if (baseDocTitle == LanguageModel.GetString(LanguageMenuKeys.TableStopOrders))
            {
                TableStopOrders table = new TableStopOrders(AllTerminal);
                table.Caption = baseDocTitle;
                AddDockPanelModuls(table);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Clears and rebuilds the caption list from every item DockLayoutManagerExtension.GetItems
        /// reports for DlmMain, skipping items with a null or empty caption, then writes it to the
        /// window XML file read at startup.
        /// </summary>
        public void SetWindow()
        {
            _listWindow.Clear();

            foreach (var baseLayoutItem in DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItems(DlmMain))
            {
                if (baseLayoutItem.Caption != null && !string.IsNullOrEmpty(baseLayoutItem.Caption.ToString()))
                {
                    _listWindow.Add(baseLayoutItem.Caption.ToString());
                }
            }

            XmlHistory.SetXmlData(XmlHistory.FilenameWindow, _listWindow);
        }
        
        #endregion

        /// <summary>
        /// Chooses the status colour from AllTerminal.AllTerminalInfos and maps it to a SignalType
        /// on the UI thread; exceptions are swallowed.
        /// </summary>
        public void SetEnableConnctBtn()
        {
            SolidColorBrush color;
            try
            {
                bool isConnect = false;
                bool isNotConnect = false;

                // DarkOrange stays when connection was requested but no terminal in use reports
                // either state, for example when none is marked IsUse.
                color = Brushes.DarkOrange;

                foreach (var itemInfo in AllTerminal.AllTerminalInfos)
                {
                    // Any used terminal not connected sets isNotConnect; any used and connected
                    // sets isConnect; both can be true.
                    if (itemInfo.IsUse && !itemInfo.IsConnect)
                    {
                        isNotConnect = true;
                    }

                    if (itemInfo.IsUse && itemInfo.IsConnect)
                    {
                        isConnect = true;
                    }

                    // Without a connect request every terminal's Comment is cleared.
                    if (!AllTerminal.IsPushConnect)
                    {
                        itemInfo.Comment = "";
                    }
                }

                // Yellow is checked last, so a mix wins over green: one used terminal connected
                // and one not gives Yellow, all used connected give LimeGreen.
                if (AllTerminal.IsPushConnect)
                {
                    if (isConnect)
                    {
                        color = Brushes.LimeGreen;
                    }

                    if (isNotConnect)
                    {
                        color = Brushes.Yellow;
                    }
                }

                // No connect request always ends in Gray, which maps to SignalType.Empty.
                if (!AllTerminal.IsPushConnect)
                {
                    color = Brushes.Gray;
                }

                // Connection callbacks can arrive on other threads, and the dependency property
                // must be set on its own thread, hence Dispatcher.Invoke in the else branch.
                if (Dispatcher.CheckAccess())
                {
                    // The colour holds one of the values assigned from the same Brushes properties
                    // above, and each is compared against those properties.
                    if (color == Brushes.Gray)
                    {
                        SignalQualityString = SignalType.Empty;
                    }
                    if (color == Brushes.DarkOrange)
                    {
                        SignalQualityString = SignalType.Orange;
                    }

                    if (color == Brushes.Yellow)
                    {
                        SignalQualityString = SignalType.Yelow;
                    }

                    if (color == Brushes.LimeGreen)
                    {
                        SignalQualityString = SignalType.Green;
                    }
                }
                else
                {
                    Dispatcher.Invoke(() =>
                    {
                        if (color == Brushes.Gray)
                        {
                            SignalQualityString = SignalType.Empty;
                        }
                        if (color == Brushes.DarkOrange)
                        {
                            SignalQualityString = SignalType.Orange;
                        }

                        if (color == Brushes.Yellow)
                        {
                            SignalQualityString = SignalType.Yelow;
                        }

                        if (color == Brushes.LimeGreen)
                        {
                            SignalQualityString = SignalType.Green;
                        }
                    });
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Runs the checks in order (already connected, registration, terminal list, selection,
        /// symbol download, TrCon limit and credentials); any failing check returns before
        /// IsPushConnect is set.
        /// </summary>
        public void BtnConnect_Click(object sender, RoutedEventArgs e)
        {
            if (AllTerminal.IsPushConnect)
            {
                return;
            }

            int countTerminal = 0;

            //Регистрация
            if (!RegInfoModel.IsAuth)
            {
                // WinRegAndLogin is opened with Show, which does not wait, so the check just after
                // sees IsAuth before the user has acted and normally returns.
                WinRegAndLogin reg = new WinRegAndLogin(AllTerminal, CheckTypeLicence, _panelClass, _currentLanguage);
                reg.Show();

                if (!RegInfoModel.IsAuth)
                {
                    return;
                }
            }

            bool isQuik = false;
            bool isTrCon = false;
            bool isCryptoMarket = false;

            // Walks every known terminal, resets its comment, status colour and the signal, and
            // notes whether any Quik or TransaqConnector entry exists.
            List<BelbeNor.Terminals.ITerminalInfo> terminalInfoList = AllTerminal.GetAllTerminals();

            foreach (BelbeNor.Terminals.ITerminalInfo item in terminalInfoList)
            {
                item.Comment = "";

                if (!isQuik)
                {
                    if (item.Terminal == CfgBelbeNor.AdapterQuik)
                    {
                        isQuik = true;
                    }
                }

                if (!isTrCon)
                {
                    if (item.Terminal == CfgBelbeNor.AdapterTransaqConnector)
                    {
                        isTrCon = true;
                    }
                }

                if (item.Terminal != CfgBelbeNor.AdapterQuik && item.Terminal != CfgBelbeNor.AdapterTransaqConnector)
                {
                    if (!isCryptoMarket)
                    {
                        isCryptoMarket = true;
                    }
                }

                item.Comment = "";
                item.ColorStatusConnection = ConfigTermins.ColorStatusConnectionWhite;
                SignalQualityString = SignalType.Empty;
            }

            // Quik and TransaqConnector are listed when any entry of that type exists, used or
            // not; each crypto adapter adds at most its first used terminal.
            string usedTerminalNames = "";
            if (isQuik)
            {
                usedTerminalNames += CfgBelbeNor.AdapterQuik + "; ";
                countTerminal++;
            }

            if (isTrCon)
            {
                usedTerminalNames += CfgBelbeNor.AdapterTransaqConnector + "; ";
                countTerminal++;
            }

            bool isFreedomSymbolsLoaded = true;
            foreach (var item in AllTerminal.CryptoAdapters)
            {
                foreach (var itemTerminalInfo in item.ListTerminalInfo)
                {
                    // For a FreedomConnector with a used terminal, the flag takes that connector's
                    // IsDownloadSymbols; when several qualify, the last one checked decides.
                    if (item is Connector.CryptoExchanges.Freedom.FreedomConnector)
                    {
                        if(itemTerminalInfo.IsUse)
                        {
                            isFreedomSymbolsLoaded = ((Connector.CryptoExchanges.Freedom.FreedomConnector)item).IsDownloadSymbols;

                            usedTerminalNames += itemTerminalInfo.Terminal + "; ";
                            countTerminal++;
                            break;
                        }
                    }
                    else
                    {
                        if (itemTerminalInfo.IsUse)
                        {
                            usedTerminalNames += itemTerminalInfo.Terminal + "; ";
                            countTerminal++;
                            break;
                        }
                    }
                }
            }

            // Connecting is refused while the symbol list of a used FreedomConnector is still
            // downloading; a fixed message is logged and shown.
            if (!isFreedomSymbolsLoaded)
            {
                AllTerminal.Raise_OnSomething("Данные по Freedom Finance еще не загрузились, попробуйте через минуту", false);
                DialogMessage dialog = new DialogMessage(
                    "Данные по Freedom Finance еще не загрузились, попробуйте через минуту",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                return;
            }

            // With a single "X; " entry, the split gives two parts, not one, so this branch runs
            // only when usedTerminalNames has no ';' at all.
            if (usedTerminalNames.Split(';').Count() == 1)
            {
                usedTerminalNames = usedTerminalNames.Replace(";", "");
            }

            // No terminals configured at all: the user is asked to add one and the Terminals tab
            // is opened.
            if (terminalInfoList.Count == 0)
            {
                new DialogMessage(
                    LanguageModel.GetString(LanguageCommonKeys.NeedAddConnectionKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));

                return;
            }

            // Terminals exist but none is selected: the user is asked to pick one and the
            // Terminals tab is opened.
            if (string.IsNullOrEmpty(usedTerminalNames))
            {
                new DialogMessage(LanguageModel.GetString(LanguageCommonKeys.NeedSelectAnyConnectionKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                CheckOpenDocument(LanguageModel.GetString(LanguageMenuKeys.Terminals));

                return;
            }

            // Counts used TransaqConnector entries; eleven or more are refused with a message that
            // states the limit of ten.
            var terminalTrConList = AllTerminal.TrCon.GetTerminalSetting();

            int cntTrCon = 0;
            foreach (BelbeNor.Terminals.ITerminalInfo itemInfo in terminalTrConList)
            {
                if (itemInfo.IsUse)
                {
                    cntTrCon++;
                }
            }

            if (cntTrCon > 10)
            {
                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.MaxIsUse10TrConKey),
                    false);

                DialogMessage dialog = new DialogMessage(
                    LanguageModel.GetString(LanguageCommonKeys.MaxIsUse10TrConKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                return;
            }

            // Each entry is read as a TrConItem. A used entry missing login or password opens
            // AddNewTerminal modally; only when that dialog returns true with login, password, IP
            // address and port all filled does the loop go on to the next entry.
            foreach (BelbeNor.Terminals.ITerminalInfo itemInfo in terminalTrConList)
            {
                Adapter.TransaqConnector.Model.TrConItem item = itemInfo as Adapter.TransaqConnector.Model.TrConItem;

                if (itemInfo.IsUse)
                {
                    if (string.IsNullOrEmpty(item.Login) || string.IsNullOrEmpty(item.Password))
                    {
                        AddNewTerminal add = new AddNewTerminal(AllTerminal, _dataRobots, item,
                            AllTerminal.TrCon);

                        // A cancelled dialog skips the checks and falls through to the return
                        // below, so no connection starts.
                        if (add.ShowDialog().GetValueOrDefault())
                        {
                            if (string.IsNullOrEmpty(item.Login) ||
                                string.IsNullOrEmpty(item.Password))
                            {
                                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.TrConNeedLoginAndPasswordKey),
                                    false);

                                new DialogMessage(
                                    LanguageModel.GetString(LanguageCommonKeys.TrConNeedLoginAndPasswordKey),
                                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                                return;
                            }

                            if (string.IsNullOrEmpty(item.IpAdress))
                            {
                                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.TrConNeedIpKey),
                                    false);

                                new DialogMessage(
                                    LanguageModel.GetString(LanguageCommonKeys.TrConNeedIpKey),
                                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

                                return;
                            }

                            // With a port present, continue moves on to the next entry instead of
                            // the return below.
                            if (!string.IsNullOrEmpty(item.Port))
                            {
                                continue;
                            }

                            AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.TrConNeedPortKey),
                                false);

                            new DialogMessage(
                                LanguageModel.GetString(LanguageCommonKeys.TrConNeedPortKey),
                                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                        }

                        return;
                    }
                }
            }

            // Flags go up before symbol activation, because CheckActivateSymbolAsync stops as soon
            // as IsPushConnect is cleared.
            AllTerminal.Quik.IsPushBtnConnect = true;
            AllTerminal.TrCon.IsPushBtnConnect = true;
            AllTerminal.IsPushConnect = true;

            // Disables Connect and enables Disconnect so the click cannot be repeated while
            // activation runs.
            SetEnableControl(true);

            // AllTerminal.Connect runs only when activation finishes and the connect request is
            // still standing; pressing Disconnect in between clears IsPushConnect and skips it.
            CheckActivateSymbolAsync().ContinueWith(obj =>
            {
                if (AllTerminal.IsPushConnect)
                {
                    AllTerminal.Connect();
                }
            });
        }

        /// <summary>
        /// Проверка доступности инструментов
        /// </summary>
        private async Task CheckActivateSymbolAsync()
        {
            //Ждем когда все инструменты по символьно активируются
            for (int i = 0; i < AllTerminal.CryptoAdapters.Count; i++)
            {
                // Stops early once Disconnect has cleared IsPushConnect, leaving later adapters
                // untouched.
                if (!AllTerminal.IsPushConnect)
                {
                    break;
                }

                var client = AllTerminal.CryptoAdapters[i];
                // Only an adapter with a used terminal activates symbols; every adapter still gets
                // IsPushBtnConnect set at the end of its pass.
                var isUse = client.ListTerminalInfo.FirstOrDefault(x => x.IsUse);

                if (isUse != null && isUse.IsUse)
                {
                    // With symbols loaded, ActivateSymbol runs once. Without them the used
                    // terminals get their status colour, i is stepped back, and after a one-second
                    // delay the same adapter is checked again until symbols arrive or the request
                    // is withdrawn.
                    if (client.AllSymbols.Count > 0)
                    {
                        client.ActivateSymbol();
                    }
                    else
                    {
                        foreach (var item in client.ListTerminalInfo)
                        {
                            if (item.IsUse)
                            {
                                client.SetColor(item);
                            }
                        }

                        i--;
                        await Task.Delay(TimeSpan.FromSeconds(1));
                    }
                }

                client.IsPushBtnConnect = true;
            }
        }

        private void SetEnableControl(bool tmp)
        {
            ((Control)BtnConnect).IsEnabled = !tmp;
            ((Control)BtnDisconnect).IsEnabled = tmp;
        }

        /// <summary>
        /// Отключиться
        /// </summary>
        private void BtnDisconnect_Click(object sender, RoutedEventArgs e)
        {
            // Clears each adapter's request flag before AllTerminal.Disconnect, and IsPushConnect
            // only after the buttons are reset; an exception here is logged at error level.
            try
            {
                if (!AllTerminal.IsPushConnect)
                {
                    return;
                }

                AllTerminal.Quik.IsPushBtnConnect = false;
                AllTerminal.TrCon.IsPushBtnConnect = false;

                foreach (var item in AllTerminal.CryptoAdapters)
                {
                    item.IsPushBtnConnect = false;
                }

                AllTerminal.Disconnect();

                SetEnableControl(false);

                AllTerminal.IsPushConnect = false;
            }
            catch (Exception exception)
            {
                Log.Error(LanguageModel.GetString(LanguageCommonKeys.ErrorTurningOffKey) + " " + exception.Message);
            }
        }

        private void MenuItemLicense_OnClick(object sender, RoutedEventArgs e)
        {
            OpenLicenseWindow();
        }

        private void MenuItemCheckLicense_OnClick(object sender, RoutedEventArgs e)
        {
            // Starts a manual licence check through CheckTypeLicence.SetSeverTimeHand with true.
            CheckTypeLicence.SetSeverTimeHand(true);
        }

        /// <summary>
        /// Открывает окно лицензии
        /// </summary>
        public void OpenLicenseWindow()
        {
            // Keeps a single licence window by activating one whose title matches the localized
            // licence-management text; otherwise a new one opens modally.
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Title == LanguageModel.GetString(LanguageMenuKeys.SettingsLicenseManagement))
                {
                    win.Activate();
                    return;
                }
            }

            WinCodeActivationLicense license = new WinCodeActivationLicense(AllTerminal, _dataRobots,
                CheckTypeLicence, _panelClass);

            license.ShowDialog();
        }

        /// <summary>
        /// Licence results can arrive off the UI thread; Dispatcher.Invoke runs the window handling
        /// on it synchronously.
        /// </summary>
        private void CheckTypeLicence_OnCheckLicenseResult(string mes)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    LicenceWindowResutl(mes);
                }), DispatcherPriority.Normal, null);

                return;
            }
            
            LicenceWindowResutl(mes);
        }

        private void LicenceWindowResutl(string mes)
        {
            bool isEx = false;

            // An open authorization window is activated and nothing else happens; reaching the
            // code below means none was found, so isEx is false there.
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Title == LanguageModel.GetString(LanguageMenuKeys.Authorization))
                {
                    isEx = true;
                    win.Activate();
                    return;
                }
            }

            if (!isEx)
            {
                // The result text goes to the message list before a new registration window opens
                // without blocking.
                AllTerminal.Raise_AddMessage(mes, "");
            }

            WinRegAndLogin reg = new WinRegAndLogin(AllTerminal, CheckTypeLicence, _panelClass, _currentLanguage);
            reg.Show();
        }

        /// <summary>
        /// Обновление каждую секунду
        /// </summary>
        private void SetTime(object sender, EventArgs e)
        {
            // The clock shows server time while connected and local time otherwise.
            DateTime time = AllTerminal.GetServerTime();

            if (AllTerminal.IsPushConnect)
            {
                TimeString = time.ToString("HH:mm:ss");
            }
            else
            {
                TimeString = DateTime.Now.ToString("HH:mm:ss");
            }

            string memory = "";
            try
            {
                // Reads the process private working set in bytes and shows it in whole megabytes
                // by integer division: 157286400 bytes gives " (150 MB)".
                if (!errorLoadMemory)
                {
                    string processName = Process.GetCurrentProcess().ProcessName;
                    PerformanceCounter ramCounter = new PerformanceCounter("Process", "Working Set - Private", processName);

                    memory = " (" + (ramCounter.RawValue / 1024 / 1024) + " MB)";
                }
            }
            catch (Exception exception)
            {
                errorLoadMemory = true;
            }

            // The licence recheck runs on the thread pool every tick so it does not hold up the
            // timer.
            Task.Run(() =>
            {
                CheckTypeLicence.CheckReapetNewLicense();
            });

            // The flag is cleared before SetTitle, so a title refresh happens once per change.
            if (RegInfoModel.IsUpdateData)
            {
                RegInfoModel.IsUpdateData = false;
                SetTitle();
            }

            TimeRun = _dataRobots.Logic.MainSettingProp.CommonTimeJob.ToString();
            LoadString = memory;

            // Reconnect and the interval save run on every tick, after the display values are
            // updated.
            Reconnect();
            IntervalSaveRobots();

            // Single quotes are removed from the target's file name text before comparing it with
            // today's expected path; on a mismatch both targets move to files named for the new
            // day.
            var fileLog = tarInfo.FileName.ToString().Replace("'", "");
            if (fileLog != Cfg.PathSaveSetting + "\\Logs\\Info " +
                DateTime.Now.ToString("dd.MM.yyyy") + ".log")
            {
                tarInfo.FileName = Cfg.PathSaveSetting + "\\Logs\\Info " +
                                   DateTime.Now.ToString("dd.MM.yyyy") + ".log";
                tar.FileName = Cfg.PathSaveSetting + "\\Logs\\Application " +
                               DateTime.Now.ToString("dd.MM.yyyy") + ".log";
            }

            // Year 1 is the unset DateTime default; the first tick records the current time, so no
            // save happens on the first day.
            if (_lastDateSave.Year == 1)
            {
                _lastDateSave = DateTime.Now.ToUniversalTime();
            }

            // Dates are compared in UTC, so the nightly save fires at UTC midnight: for a local
            // offset of +3 hours it runs at 03:00 local time, and only once per UTC day.
            if (_lastDateSave.ToUniversalTime().Date != DateTime.Now.ToUniversalTime().Date)
            {
                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.NightSaveKey), false);
                AllTerminal.Raise_AddWriteToLog(LanguageModel.GetString(LanguageCommonKeys.NightSaveKey));

                _lastDateSave = DateTime.Now.ToUniversalTime();
                SaveAll(false);
            }
        }

        /// <summary>
        /// Builds the title suffix from plan, expiry date and login; a Lifelong plan leaves out the
        /// date, giving " ( Lifelong ) - login". Off the UI thread the update is queued with
        /// BeginInvoke and not waited for.
        /// </summary>
        private void SetTitle()
        {
            string mes = " (" + RegInfoModel.Plan.ToString() + " " +
                         LanguageModel.GetString(LanguageLicenseKeys.DialogToKey) + " " +
                         RegInfoModel.DateExpire?.ToShortDateString() + ") - " + RegInfoModel.Login;

            if (RegInfoModel.Plan == EnumPlans.Lifelong)
            {
                mes = " ( " + RegInfoModel.Plan.ToString() + " ) - " + RegInfoModel.Login;
            }

            if (Dispatcher.CheckAccess())
            {
                _panelClass.Raise_UpdateTitile(mes);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _panelClass.Raise_UpdateTitile(mes);
                }));
            }
        }

        /// <summary>
        /// A Year of 1 means not set yet; SetTime uses that for its first-tick initialisation.
        /// </summary>
        private DateTime _lastDateSave { get; set; }
        /// <summary>
        /// Set one minute ahead on the first tick after connecting and reset to the default
        /// DateTime when not connected.
        /// </summary>
        public DateTime LastConnectCgate { get; set; }

        private void Reconnect()
        {
            if (AllTerminal.IsPushConnect)
            {
                // While connection is requested, TrCon.Reconnect is called on every one-second
                // tick.
                AllTerminal.TrCon.Reconnect();

                if (LastConnectCgate.Year == 1)
                {
                    LastConnectCgate = DateTime.Now.AddMinutes(1);
                }
            }

            if (!AllTerminal.IsPushConnect)
            {
                LastConnectCgate = new DateTime();
            }
        }

        /// <summary>
        /// Сохранение всех роботов
        /// </summary>
        private void IntervalSaveRobots()
        {
            // Fills defaults first: an unset last-save time becomes now and an interval of 0
            // becomes 30 minutes, so a zero interval cannot save on every tick.
            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave.Year <= 1)
            {
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave = DateTime.Now;
            }

            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.IntervalSave == 0)
            {
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.IntervalSave = 30;
            }

            // Saves strategies, their parameters and the folder list once the interval has passed:
            // last save at 10:00 with 30 minutes saves on the first tick after 10:30, then
            // restarts the interval.
            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.
                    TimeLastSave.AddMinutes(_dataRobots.Logic.MainSettingProp.CommonTradingSet.IntervalSave) <
                DateTime.Now)
            {
                _dataRobots.Logic.SaveStratety(Cfg.PathSaveSetting);
                _dataRobots.SaveStrategyParam(Cfg.PathSaveSetting);

                XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam,
                    _dataRobots.StratetgyFolderList.ToList());

                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeLastSave = DateTime.Now;
            }

            // A zero value is treated as unset: it becomes 7200, and CheckAutoUpdate is switched
            // on at the same moment.
            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeVisibleSignalNoticeRobSov == 0)
            {
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeVisibleSignalNoticeRobSov = 7200;
                _dataRobots.Logic.MainSettingProp.ComSetting.CheckAutoUpdate = true;
            }

            // An empty optimisation time-frame list gets nine defaults: 1, 5, 10, 15, 30, 60, 120
            // and 240 minutes plus 1 day, all enabled.
            if (_dataRobots.Logic.MainSettingProp.OptimizationSetting.TimeFramesOptPro.Count == 0)
            {
                var timeFrames =
                    _dataRobots.Logic.MainSettingProp.OptimizationSetting.TimeFramesOptPro;

                if (timeFrames.Count == 0)
                {
                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 1,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 5,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 10,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 15,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 30,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 60,
                        TimeFrameType = EnumTimeFrame.Minute
                    });
                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 120,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 240,
                        TimeFrameType = EnumTimeFrame.Minute
                    });

                    timeFrames.Add(new BelbeNor.CommonSettings.Testing.OptimizationPro.TimeFrameOptPro()
                    {
                        IsUse = true,
                        TimeFramePeriod = 1,
                        TimeFrameType = EnumTimeFrame.Day
                    });
                }
            }
        }

        /// <summary>
        /// Сохранение настроек роботов
        /// </summary>
        private void SaveStratetgyParam()
        {
            // Handler for Logic.OnSaveStratetgy; writes the folder list to the same file SaveAll
            // and the interval save use.
            XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam,
                _dataRobots.StratetgyFolderList.ToList());
        }

        private void MenuItem_LogFolder_Click(object sender, RoutedEventArgs e)
        {
            // Opens the Logs folder in Explorer only when it exists; nothing happens otherwise.
            var path = Cfg.PathSaveSetting + "\\Logs";

            if (Directory.Exists(path))
            {
                Process.Start("explorer", path);
            }
        }

        /// <summary>
        /// Вывод закладки сообщений на передний план
        /// </summary>
        private void BtnTopMost_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Bool variant, so the messages tab is only brought forward when already open
            // and is never created.
            CheckOpenDocumentBool(LanguageModel.GetString(LanguageCommonKeys.CaptionMessage));
        }

        public WindowState CurrentWindowState
        {
            get => fCurrentWindowState;
            set => fCurrentWindowState = value;
        }

        /// <summary>
        /// On OK, closes every window whose title lacks the application name, disconnects if
        /// connected, logs, saves with a synchronous archive, deletes old logs and ends the process
        /// with exit code 9; otherwise the close is cancelled.
        /// </summary>
        internal void OnClosing(CancelEventArgs e)
        {
            DialogOkCancel endDialog = new DialogOkCancel(
                LanguageModel.GetString(LanguageCommonKeys.AreYouExitKey),
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

            if (endDialog.Result == MessageBoxResult.OK)
            {
                foreach (Window windows in Application.Current.Windows)
                {
                    if (!windows.Title.Contains(CfgBelbeNor.NameApplication))
                    {
                        windows.Close();
                    }
                }

                if (AllTerminal.IsPushConnect)
                {
                    AllTerminal.Disconnect();
                }

                Log.Info(LanguageModel.GetString(LanguageCommonKeys.TurningOffKey) + " " + CfgBelbeNor.NameApplication + Assembly.GetExecutingAssembly().GetName().Version?.ToString());

                SaveAll(true);
                ClearLogs();

                Environment.Exit(9);
                return;
            }

            e.Cancel = true;
        }

        private void MenuItem_About(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.Show();
        }

        private void MenuMainSettingClick_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens settings modally with the docking manager; afterwards the notifier is rebuilt
            // and the lite/full layout refreshed from whatever was saved.
            MainSettingNew setting = new MainSettingNew(AllTerminal, _dataRobots, _currentLanguage, DlmMain, false);
            setting.Owner = _dataRobots.Logic.MainSettingProp.Owner;
            setting.ShowDialog();

            CreateTelegramNotice();
            CheckIsLiteVersion();
        }

        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            MainSettingNew setting = new MainSettingNew(AllTerminal, _dataRobots, _currentLanguage, DlmMain, false);
            setting.Owner = _dataRobots.Logic.MainSettingProp.Owner; 
            setting.ShowDialog();

            CreateTelegramNotice();
            CheckIsLiteVersion();
        }

        private void CheckIsLiteVersion()
        {
            // Exactly one of the two layouts is visible, chosen by ComSetting.IsLiteVersion.
            if (_dataRobots.Logic.MainSettingProp.ComSetting.IsLiteVersion)
            {
                LiteVersion.Visibility = Visibility.Visible;
                FullVersion.Visibility = Visibility.Collapsed;
            }
            else
            {
                LiteVersion.Visibility = Visibility.Collapsed;
                FullVersion.Visibility = Visibility.Visible;
            }
        }

        private void CreateTelegramNotice()
        {
            // A new TelegramMethod is made only when both user name and token are set; otherwise
            // the existing notifier, if any, is kept.
            TelegramNotice tmp = _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet;
            if (!string.IsNullOrEmpty(tmp.NameUser) && !string.IsNullOrEmpty(tmp.Token))
            {
                Telegram = new TelegramMethod(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token);
                JobAtTable.CreateTelegramm(Telegram);
            }
        }

        /// <summary>
        /// Handler for MainSettingProp.OnOpenMenu: opens settings at the named menu item; unlike
        /// the button handlers it does not rebuild the notifier.
        /// </summary>
        private void MenuMainSettingClick_OnClick(string menuItem)
        {
            MainSettingNew setting = new MainSettingNew(AllTerminal, _dataRobots, _currentLanguage, menuItem);
            setting.Owner = _dataRobots.Logic.MainSettingProp.Owner;
            setting.ShowDialog();

            CheckIsLiteVersion();
        }

        private void MenuItemsOpenFolderSetting_Click(object sender, RoutedEventArgs e)
        {
            var path = Cfg.PathSaveSetting;

            if (Directory.Exists(path))
            {
                Process.Start("explorer", path);
            }
        }

        private void OpenDOM(object sender, RoutedEventArgs e)
        {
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

        private void OpenInsructionOnline()
        {
            try
            {
                // UseShellExecute lets the shell open the address with the default handler; a
                // failure is shown in a dialog.
                var psi = new ProcessStartInfo
                {
                    FileName = "https://help.example/knowledge_base",
                    UseShellExecute = true
                };
                Process.Start(psi);
            }
            catch (Exception exception)
            {
                DialogMessage dialog = new DialogMessage(
                    LanguageModel.GetString(LanguageCommonKeys.ErrorOpenKey) + " " + exception.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        private void MenuItemHelpVideo_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var psi = new ProcessStartInfo
                {
                    FileName = "https://help.example/video",
                    UseShellExecute = true
                };
                Process.Start(psi);
            }
            catch (Exception exception)
            {
                DialogMessage dialog = new DialogMessage(
                    LanguageModel.GetString(LanguageCommonKeys.ErrorOpenKey) + " " + exception.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }
        }

        private void MnitNotice_OnClick(object sender, RoutedEventArgs e)
        {
            // Keeps one notifications window: an open one with the localized title is activated,
            // otherwise a NoticeBox over the shared list is shown.
            foreach (Window win in Application.Current.Windows)
            {
                if (win.Title == LanguageModel.GetString(LanguageMenuKeys.Notifications))
                {
                    win.Activate();
                    return;
                }
            }

            NoticeBox box = new NoticeBox(NoticeModelList);
            box.Show();
        }

        private void MenuExitClick(object sender, RoutedEventArgs e)
        {
            // Unlike OnClosing, this exit path neither closes other windows nor disconnects before
            // saving; a cancel returns before Environment.Exit.
            DialogOkCancel endDialog = new DialogOkCancel(
                LanguageModel.GetString(LanguageCommonKeys.AreYouExitKey),
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

            if (endDialog.Result == MessageBoxResult.OK)
            {
                SaveAll(true);
                ClearLogs();
            }
            else
            {
                return;
            }

            Environment.Exit(9);
        }

        private void ClearLogs()
        {
            // Deletes files directly inside Logs whose creation time is more than 20 days ago; a
            // file created 21 days ago is removed, one from 19 days ago kept.
            if (string.IsNullOrEmpty(Cfg.PathSaveSetting) ||
                !Directory.Exists(Cfg.PathSaveSetting + "\\Logs"))
            {
                return;
            }

            var list = Directory.GetFiles(Cfg.PathSaveSetting + "\\Logs");
            foreach (string p in list)
            {
                FileInfo file = new FileInfo(p);

                if (file.CreationTime.AddDays(20) < DateTime.Now)
                {
                    File.Delete(p);
                }
            }
        }

        /// <summary>
        /// Does nothing after a startup failure. Tab-list errors are logged and saving continues;
        /// later errors are not caught here. The archive call starts asynchronously (on exit it runs
        /// to the end first, before Environment.Exit), with a limit of 10 passed to ArchiveSetting;
        /// its failures are not caught by this try.
        /// </summary>
        public void SaveAll(bool isExit)
        {
            if (_error)
            {
                return;
            }

            try
            {
                SetWindow();
            }
            catch (Exception e)
            {
                AllTerminal.Raise_OnSomething(LanguageModel.GetString(LanguageCommonKeys.ErrorSaveKey) +
                                              " " + e.Message,
                    false);
            }

            // The saves run in this order; an exception in any of them stops the remaining saves
            // and the archive and reaches the caller.
            _dataRobots.Logic.SaveStratety(Cfg.PathSaveSetting);
            AllTerminal.SaveSetting();
            _dataRobots.SaveStrategyParam(Cfg.PathSaveSetting);
            _dataRobots.SaveMainSetting(Cfg.PathSaveSetting);

            XmlHistory.SetXmlData(XmlHistory.FilenameStrategyParam,
                _dataRobots.StratetgyFolderList.ToList());

            try
            {
                Archive.ArchiveSetting archiveSetting = new Archive.ArchiveSetting(Cfg.PathSaveSetting, 10);
                if (isExit)
                    archiveSetting.Archive();
                else
                    archiveSetting.ArchiveAsync();
            }
            catch (Exception e)
            {
                Log.Error("Ошибка при создании резервной копии:  " + e.Message);
            }
        }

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
            // Removes entries from the end so the indexes left to visit stay valid, leaving
            // ClosedPanels empty after each close.
            for (int i = DlmMain.ClosedPanels.Count - 1; 0 <= i; i--)
            {
                DlmMain.ClosedPanels.RemoveAt(i);
            }
        }

        private void MenuItemLicenseNew_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the licence window modally without the single-instance check used by
                // OpenLicenseWindow; errors are shown in a dialog.
                WinCodeActivationLicense license = new WinCodeActivationLicense(AllTerminal, _dataRobots,
                    CheckTypeLicence, _panelClass);

                license.ShowDialog();
            }
            catch (Exception exception)
            {
                DialogMessage dialog = new DialogMessage(exception.Message,
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        private void MenuItemWinAutoReg_OnClick(object sender, RoutedEventArgs e)
        {
            WinRegAndLogin reg = new WinRegAndLogin(AllTerminal, CheckTypeLicence, _panelClass, _currentLanguage);
            reg.Show();
        }

        /// <summary>
        /// Меняет язык в программе.
        /// </summary>
        public void ChangeLanguage()
        {
            // Toggles between Russian and English; any stored value other than Russian switches to
            // Russian.
            if (_currentLanguage.Language == (int)ViewsModel.Russian)
            {
                LanguageModel.SwitchLanguage(ViewsModel.English);
                _currentLanguage.Language = (int)ViewsModel.English;
            }
            else
            {
                LanguageModel.SwitchLanguage(ViewsModel.Russian);
                _currentLanguage.Language = (int)ViewsModel.Russian;
            }

            // The new choice is saved before the config strings and the data models are refreshed.
            XmlHistory.SetXmlData(XmlHistory.FilenameLanguage, _currentLanguage);

            CfgBelbeNor.SetValueChangeLanguage();
            _dataRobots.ChangeLanguage();
        }

        private void MenuItem_SavSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveAll(false);
        }
    }
}
