/*
 * Hosts the grid of risk-manager robot models that belong to one strategy (a RobotsItem). From it
 * the user can add, edit, copy, delete, start, stop and reset those models, and the whole list is
 * saved to an XML file. TableItems is the very collection held in robotItem.BaseRobotModelList, so
 * grid edits change the strategy's list directly. Every robot forwards its log entries into the
 * common log. Only the robot selected in the grid feeds the personal-log, orders and deals tabs,
 * and that wiring is rebuilt on each selection change. Robot events may arrive off the UI thread,
 * so each handler checks the stored Dispatcher and queues the update with BeginInvoke when needed.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Adapter;
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;
using DevExpress.Xpf.Docking;
using PRIVALIN.Resources;
using ModulRiskManager.UserControls;
using Ex.UI.Kit;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ModulSolution.Config;
using ModulSolution.Logic;
using ModulSolution.Model;
using ModulSolution.Rm;
using ModulSolution.Robots;
using ModulSolution.View;
using ModulSolution.View.UC;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using ModulSolution.View.UC.UcForRmModul;
using BelbeNor.BaseClass;

namespace ModulRiskManager.View
{
    public partial class RobotWindowRm : ExDockDocumentPanel
    {
        #region  Список  роботов

        /// <summary>
        /// Rows of the robot grid. The parameterized constructor replaces this initial collection
        /// with the strategy's own BaseRobotModelList. Adding or removing rows therefore also
        /// changes the list that RunStop walks and Save writes.
        /// </summary>
        internal ObservableCollection<BaseRobotModel> TableItems = new ObservableCollection<BaseRobotModel>();

        #endregion

        #region Объекты для работы с вкладками

        /// <summary>
        /// Passed to the AddNewRobot dialog. It also supplies the server time for manual blocking,
        /// and NewDataSourceForTabItem reports errors through it.
        /// </summary>
        private AllTerminals absTerminal;
        /// <summary>
        /// Folder for the saved list; Save passes it together with a file name made of a backslash,
        /// the strategy name and ".xml".
        /// </summary>
        private readonly string _path;
        /// <summary>
        /// Dispatcher of the UI thread. Each Set...ToForm handler compares against it with
        /// CheckAccess before it touches a bound collection.
        /// </summary>
        private Dispatcher _dispatcher;
        /// <summary>
        /// Robot chosen in the grid. ClearTable keeps it so it can rebuild the tabs for that robot
        /// when its emulation-update event fires; it is null when nothing is selected.
        /// </summary>
        private BaseRobotModel _lastActiveRobot;
        /// <summary>
        /// Overwritten by the parameterized constructor; the parameterless constructor keeps this
        /// empty instance.
        /// </summary>
        private RobotsItem _robotsItem = new RobotsItem();
        /// <summary>
        /// Shared logic object that logs start/stop events, wires robot events and strips virtual
        /// deals before saving; the constructor replaces this default.
        /// </summary>
        private LogicModuls _logicModuls = new LogicModuls();
        /// <summary>
        /// Writes the robot list to disk in Save; it is the only field here that no constructor
        /// replaces.
        /// </summary>
        private History _history = new History();

        #endregion

        #region Binding Вкладок - Лог, Сделки, Ордера

        /// <summary>
        /// Backing list for the personal-log tab of the selected robot; NewDataSourceForTabItem
        /// swaps in a new instance on every selection.
        /// </summary>
        private ObservableCollection<PersonalLog> _personalLogs;

        /// <summary>
        /// Change notification raised by the four collection setters below, and only when the
        /// stored reference actually changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChangedInfo;

        /// <summary>
        /// Copies the delegate to a local before the null-conditional call, so a handler removed on
        /// another thread between the check and the call cannot cause a null dereference.
        /// </summary>
        protected void RaisePropertyChangedInfo(string propertyName)
        {
            var handler = PropertyChangedInfo;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<PersonalLog> PersonalLogs
        {
            get
            {
                // Lazy creation means the getter never returns null, so callers can Add or Insert
                // without checking.
                return _personalLogs ??
                       (_personalLogs = new ObservableCollection<PersonalLog>());
            }
            set
            {
                // Compares references: assigning the same instance again raises no notification.
                if (_personalLogs != value)
                {
                    _personalLogs = value;
                    RaisePropertyChangedInfo("PersonalLogs");
                }
            }
        }

        /// <summary>
        /// Log entries from all robots of the strategy. It is seeded in the constructor and later
        /// grows at index 0, so new entries appear on top.
        /// </summary>
        private ObservableCollection<PersonalLog> _commonLogs;

        public ObservableCollection<PersonalLog> CommonLogs
        {
            get
            {
                return _commonLogs ??
                       (_commonLogs = new ObservableCollection<PersonalLog>());
            }
            set
            {
                if (_commonLogs != value)
                {
                    _commonLogs = value;
                    RaisePropertyChangedInfo("CommonLogs");
                }
            }
        }

        /// <summary>
        /// Deals of the selected robot; AddDeals adds to it only after its SignalEnter filter
        /// passes.
        /// </summary>
        private ObservableCollection<IStatisticDeal> _deals;

        public ObservableCollection<IStatisticDeal> Deals
        {
            get
            {
                return _deals ??
                       (_deals = new ObservableCollection<IStatisticDeal>());
            }
            set
            {
                if (_deals != value)
                {
                    _deals = value;
                    RaisePropertyChangedInfo("Deals");
                }
            }
        }

        /// <summary>
        /// Orders of the selected robot; AddOrders replaces its whole content on each update.
        /// </summary>
        private ObservableCollection<TradesOpen> _orders;

        public ObservableCollection<TradesOpen> Orders
        {
            get
            {
                return _orders ??
                       (_orders = new ObservableCollection<TradesOpen>());
            }
            set
            {
                if (_orders != value)
                {
                    _orders = value;
                    RaisePropertyChangedInfo("Orders");
                }
            }
        }

        #endregion

        /// <summary>
        /// Does not call InitializeComponent, so named controls such as DtgdRobot are never created
        /// and only the field initializers apply.
        /// </summary>
        public RobotWindowRm()
        {
        }

        /// <summary>
        /// The order matters: controls must exist (InitializeComponent) before DtgdRobot and the
        /// info controls are used, and TableItems must be set before it becomes the grid source and
        /// the event loop runs over it.
        /// </summary>
        public RobotWindowRm(RobotsItem robotItem, AllTerminals term, string path, LogicModuls logicModul, Dispatcher dispatcher)
        {
            InitializeComponent();
            _dispatcher = dispatcher;
            _logicModuls = logicModul;
            _robotsItem = robotItem;
            // Reference assignment, not a copy: both names now point to the same
            // ObservableCollection.
            TableItems = robotItem.BaseRobotModelList;
            absTerminal = term;
            Caption = robotItem.Stratetgy.NameStratetgy;
            _path = path;
            DtgdRobot.ItemsSource = TableItems;
            // Saves the list whenever the application exits, in addition to the saves after each
            // edit.
            Application.Current.Exit += CloseAppliaction;
            DataContext = _robotsItem.Stratetgy;
            foreach (var item in TableItems)
            {
                // Detaching first has no effect when the handler is not yet attached, and it keeps
                // this window subscribed once per robot. Each new personal-log entry of any robot
                // is then added to the common log.
                item.OnAddPersonalLog -= SetCommonLogToForm;
                item.OnAddPersonalLog += SetCommonLogToForm;
            }

            // Fills the common log robot by robot in list order. For example, robots with 3 and 2
            // log entries give 5 rows, with the first robot's entries first.
            if (CommonLogs.Count == 0)
            {
                for (int i = 0; i < robotItem.BaseRobotModelList.Count; i++)
                {
                    for (int j = 0; j < robotItem.BaseRobotModelList[i].PersonalLogs.Count; j++)
                    {
                        CommonLogs.Add(robotItem.BaseRobotModelList[i].PersonalLogs[j]);
                    }
                }
            }

            // Hands the same collection to the common-log control, so the later Insert calls in
            // AddCommonLog show up there.
            UcInfoCommonLogs.SetParam(CommonLogs);
        }

        public void Load()
        {
        }

        /// <summary>
        /// Attached to Application.Exit in the constructor.
        /// </summary>
        private void CloseAppliaction(object sender, ExitEventArgs e)
        {
            Save();
        }

        public void Save()
        {
            // Virtual deals are stripped by the logic object first, and only the
            // BaseRobotModelList of the returned item is written.
            var robotModelSave = _logicModuls.RemoveVirtualDealsFromTradeListBeforeSave(_robotsItem);
            _history.SaveBaseRobotModel(robotModelSave.BaseRobotModelList, _path, "\\" + _robotsItem.Stratetgy.NameStratetgy + ".xml");
        }

        /// <summary>
        /// Handler for the on/off checkbox in a row. The code reads robotModel.IsRun as the state
        /// the click just produced and uses it to choose the log text.
        /// </summary>
        private void ChbxOnOff_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdRobot.SelectedIndex >= 0)
            {
                // Saves the current list before the conflict check below.
                Save();
                var robotModel = DtgdRobot.SelectedItem as BaseRobotModel;
                if (robotModel != null)
                {
                    foreach (var item in TableItems)
                    {
                        if (robotModel != item)
                        {
                            // Conflict rule: another robot that is running on the same ClientCode
                            // and Account forces this one back off, records the reason in
                            // ExceptionJob, logs it and leaves the handler. For example, if row A
                            // is running on client C1, account 1, switching on row B with C1 and
                            // account 1 turns B off again.
                            if (item.IsRun && (item.ClientCode == robotModel.ClientCode && item.Account == robotModel.Account))
                            {
                                robotModel.IsRun = false;
                                robotModel.ExceptionJob = "По данному счету уже запущен РМ";
                                _logicModuls.SetLogRobotOnandOff("По данному счету уже запущен РМ", robotModel, false);
                                return;
                            }
                        }
                    }

                    if (robotModel.IsRun)
                    {
                        // Only the conflict text set above is cleared on a successful start; any
                        // other ExceptionJob text stays.
                        if (robotModel.ExceptionJob == "По данному счету уже запущен РМ")
                        {
                            robotModel.ExceptionJob = "";
                        }
                        _logicModuls.SetLogRobotOnandOff("РМ запущен пользователем", robotModel, false);
                    }
                    else
                    {
                        _logicModuls.SetLogRobotOnandOff("РМ остановлен пользователем", robotModel, false);
                    }
                }
            }
        }

        private void Button_AddRow_Click(object sender, RoutedEventArgs e)
        {
            // A blank model is filled in by the modal AddNewRobot dialog below; its events are
            // wired to the strategy before the dialog opens.
            var robotModel = new BaseRobotModel();

            ScriptSolution.Script scriptRobot;
            scriptRobot = new LogicRm();

            _logicModuls.AddEvenForRobots(robotModel, _robotsItem.Stratetgy, false, false);

            var wind = new ModulSolution.Rm.AddNewRobot(robotModel, absTerminal, _robotsItem.Stratetgy, scriptRobot);
            wind.ShowDialog();

            // A null ClientCode after the dialog is treated as "no robot created", so nothing is
            // added or saved.
            if (robotModel.ClientCode != null)
            {
                TableItems.Add(robotModel);
                // New rows feed the common log just like the rows wired in the constructor.
                robotModel.OnAddPersonalLog += SetCommonLogToForm;
                DtgdRobot.ItemsSource = TableItems;
                Save();
            }
        }

        /// <summary>
        /// Sets the Check flag of every row to the clicked checkbox's state; an indeterminate
        /// (null) state leaves all rows unchanged.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            for (var i = 0; i < TableItems.Count; i++)
            {
                var box = sender as CheckBox;
                if (box != null)
                {
                    var check = box.IsChecked;
                    if (check != null)
                    {
                        TableItems[i].Check = (bool)check;
                    }
                }
            }
        }

        /// <summary>
        /// Acts on every row regardless of its Check flag. The log entry is written before RunStop
        /// decides, and each blocked row opens its own message dialog.
        /// </summary>
        private void BtnOn_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in TableItems)
            {
                _logicModuls.SetLogRobotOnandOff("Робот запущен пользователем.", item, false);
                if (RunStop(item))
                    item.IsRun = true;
                else
                {
                    new DialogMessage("По данному счету уже запущен риск-менеджер", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }

            }
        }

        /// <summary>
        /// Returns true when no other robot in the strategy's list is running on the same Account.
        /// ClientCode is not compared here, unlike in ChbxOnOff_OnClick. On false it also sets
        /// brm.IsRun to false; for example, with robot X running on account 1, RunStop(Y on account
        /// 1) returns false.
        /// </summary>
        private bool RunStop(BaseRobotModel brm)
        {
            foreach (var item in _robotsItem.BaseRobotModelList)
            {
                if (brm != item)
                {
                    if (item.IsRun && item.Account == brm.Account)
                    {
                        brm.IsRun = false;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Stops every row. The stop is logged only for robots that were running and not stopped
        /// automatically (IsAutomatStop).
        /// </summary>
        private void BtnOff_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in TableItems)
            {
                if (item.IsRun && !item.IsAutomatStop)
                    _logicModuls.SetLogRobotOnandOff("Робот остановлен пользователем.", item, false);
                item.IsRun = false;
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        { }

        /// <summary>
        /// Deletes rows whose Check flag is set, after confirmation. The StringBuilder of 1-based
        /// row numbers is used only to test whether any row is checked.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var check = new StringBuilder();
                for (var i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        check.Append(i + 1);
                        if (i < TableItems.Count - 1)
                        {
                            check.Append(", ");
                        }
                    }
                }
                if (check.Length != 0)
                {
                    if (new DialogOkCancel("Вы действительно хотите УДАЛИТЬ отмеченного робота(роботов)?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                        MessageBoxResult.OK)
                    {
                        // After RemoveAt(i) the next row shifts into index i, so i-- makes the
                        // loop test it. For example, with rows 0 and 1 both checked: row 0 is
                        // removed, i returns to 0, and the former row 1 is removed next.
                        for (var i = 0; i < TableItems.Count; i++)
                        {
                            if (TableItems[i].Check)
                            {
                                // The robot is removed from the logic object's list before its
                                // grid row, so it is dropped from both.
                                _logicModuls.BaseRobotModelList.Remove(TableItems[i]);
                                TableItems.RemoveAt(i);
                                i--;
                            }
                        }
                        Save();
                    }
                }
                else
                {
                    new DialogMessage("Нет отмеченных роботов для удаления", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Copies every checked row after confirmation; the non-empty StringBuilder only signals
        /// that at least one row is checked.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var check = new StringBuilder();
                for (var i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        check.Append(i + 1);
                        if (i < TableItems.Count - 1)
                        {
                            check.Append(", ");
                        }
                    }
                }
                if (check.Length != 0)
                {
                    if (new DialogOkCancel("Вы действительно хотите скопировать отмеченого робота(роботов) ?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                        MessageBoxResult.OK)
                    {
                        // Copies are appended during the same loop. Their Check flag is cleared,
                        // so rows added this way are reached again but not copied in turn.
                        for (var i = 0; i < TableItems.Count; i++)
                        {
                            if (TableItems[i].Check)
                            {
                                // The deep clone is reset so it starts as a separate, stopped,
                                // flat robot. It gets a new event script and Guid, position 0,
                                // cleared risk copy parameters and an empty trade list.
                                var newRobot = (BaseRobotModel)ConfigTermins.DeepClone(TableItems[i]);
                                newRobot.EventBaseScript = new BaseEventScript();
                                newRobot.IsRun = false;
                                newRobot.GuidRobotItem = Guid.NewGuid();
                                newRobot.Check = false;
                                newRobot.OnAddPersonalLog += SetCommonLogToForm;
                                newRobot.CurPosition = 0;
                                newRobot.RiskRobotModel.ClearCopyParam();
                                newRobot.TradeList.Clear();
                                TableItems.Add(newRobot);
                                // Wires the copy's events to the strategy, as is done for robots
                                // added through the dialog.
                                _logicModuls.AddEvenForRobots(newRobot, _robotsItem.Stratetgy, false, false);
                            }
                        }
                    }
                    // Runs once, after the copy loop.
                    Save();
                }
                else
                {
                    new DialogMessage("Нет отмеченных роботов для копирования", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Edits the double-clicked robot in place. DialogResult is a nullable bool and
        /// Convert.ToBoolean turns null into false, so only an explicit true logs the change and
        /// saves.
        /// </summary>
        private void DtgdRobot_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DtgdRobot.SelectedIndex >= 0)
            {
                var brm = ((DataGrid)sender).SelectedItem as BaseRobotModel;
                if (brm != null)
                {
                    ScriptSolution.Script scriptRobot;
                    scriptRobot = new LogicRm();
                    var wind = new ModulSolution.Rm.AddNewRobot(brm, absTerminal, _robotsItem.Stratetgy, scriptRobot);
                    wind.ShowDialog();
                    if (Convert.ToBoolean(wind.DialogResult))
                    {
                        _logicModuls.SetLogRobotOnandOff("Торговые настройки робота изменены.", brm, false);
                        Save();
                    }
                }
            }
        }

        private void MniCopyRobots_Click(object sender, RoutedEventArgs e)
        { }


        /// <summary>
        /// Detaches the tab handlers from every grid item first, so only the newly selected robot
        /// feeds the personal-log, deals and orders tabs. A null selection leaves the tabs empty
        /// and stores null as the last active robot.
        /// </summary>
        private void DtgdRobot_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            for (int i = 0; i < DtgdRobot.Items.Count; i++)
            {
                var robot = DtgdRobot.Items[i] as BaseRobotModel;
                if (robot != null)
                {
                    robot.OnAddPersonalLog -= SetPersonalLogToForm;
                    robot.OnAddNewDeal -= SetDealsToForm;
                    robot.OnAddTradesOpen -= SetOrdersToForm;
                    robot.OnUpdateTableInfoAftePreTradeEmulation -= ClearTable;
                }
            }
            var dg = sender as DataGrid;
            if (dg != null)
            {
                var currentBaseRobotModel = dg.SelectedItem as BaseRobotModel;
                _lastActiveRobot = currentBaseRobotModel;
                NewDataSourceForTabItem(currentBaseRobotModel);
                if (currentBaseRobotModel != null)
                {
                    currentBaseRobotModel.OnAddPersonalLog += SetPersonalLogToForm;
                    currentBaseRobotModel.OnAddNewDeal += SetDealsToForm;
                    currentBaseRobotModel.OnAddTradesOpen += SetOrdersToForm;
                    currentBaseRobotModel.OnUpdateTableInfoAftePreTradeEmulation += ClearTable;
                }
            }

        }

        /// <summary>
        /// Rebuilds the tabs from the last active robot's current data, on the UI thread directly
        /// or queued through the dispatcher.
        /// </summary>
        private void ClearTable()
        {
            if (_lastActiveRobot != null)
            {
                if (_dispatcher.CheckAccess())
                {
                    NewDataSourceForTabItem(_lastActiveRobot);
                }
                else
                {
                    _dispatcher.BeginInvoke(new Action(() =>
                    {
                        NewDataSourceForTabItem(_lastActiveRobot);
                    }), DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// Resets every checked robot, running or not: it clears trades, position, trade count and
        /// base-instrument positions. Raising AddTradesOpen with the now empty list makes a
        /// subscribed Orders tab empty itself through AddOrders.
        /// </summary>
        private void btnClearData_Click(object sender, RoutedEventArgs e)
        {
            if (new DialogOkCancel("Вы действительно хотите сбросить данные по отмеченому роботу(роботам)?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
            {
                for (var i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        TableItems[i].TradeList.Clear();
                        TableItems[i].CurPosition = 0;
                        TableItems[i].CountTradeList = 0;
                        TableItems[i].FinInfoBaseInstruments.Positions.Clear();
                        TableItems[i].Raise_AddTradesOpen(TableItems[i].TradeList);
                        _logicModuls.SetLogRobotOnandOff("Данные сброшены.", TableItems[i], false);
                    }
                }
            }
        }

        /// <summary>
        /// Same reset as btnClearData_Click, and afterwards each checked robot is also stopped by
        /// setting IsRun to false.
        /// </summary>
        private void MnitClearDataAndStopAll_OnClick(object sender, RoutedEventArgs e)
        {
            if (new DialogOkCancel("Вы действительно хотите  сбросить данные и остановить отмеченого робота(роботов) ?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
            {
                for (var i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        TableItems[i].TradeList.Clear();
                        TableItems[i].CurPosition = 0;
                        TableItems[i].CountTradeList = 0;
                        TableItems[i].FinInfoBaseInstruments.Positions.Clear();
                        TableItems[i].Raise_AddTradesOpen(TableItems[i].TradeList);
                        _logicModuls.SetLogRobotOnandOff("Данные сброшены и остановлен.", TableItems[i], false);
                        TableItems[i].IsRun = false;
                    }
                }
            }
        }

        /// <summary>
        /// Context-menu version of the double-click edit; it reads the selection from DtgdRobot
        /// instead of from the event sender.
        /// </summary>
        private void MnitEditRobot_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdRobot.SelectedIndex >= 0)
            {
                var brm = DtgdRobot.SelectedItem as BaseRobotModel;
                if (brm != null)
                {
                    ScriptSolution.Script scriptRobot;
                    scriptRobot = new LogicRm();
                    var wind = new ModulSolution.Rm.AddNewRobot(brm, absTerminal, _robotsItem.Stratetgy, scriptRobot);
                    wind.ShowDialog();
                    if (Convert.ToBoolean(wind.DialogResult))
                    {
                        _logicModuls.SetLogRobotOnandOff("Торговые настройки робота изменены.", brm, false);
                        Save();
                    }
                }
            }
        }

        /// <summary>
        /// Copies only the selected row and resets the same per-copy state as btnCopy_Click. The
        /// copy is also added to the logic object's BaseRobotModelList and the list is saved at
        /// once.
        /// </summary>
        private void MnitCopyRobot_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdRobot.SelectedIndex >= 0)
            {
                // SelectedIndex >= 0 above means SelectedItem is set when the clone is taken.
                var newRobot = (BaseRobotModel)ConfigTermins.DeepClone(DtgdRobot.SelectedItem as BaseRobotModel);
                newRobot.EventBaseScript = new BaseEventScript();
                newRobot.IsRun = false;
                newRobot.CurPosition = 0;
                newRobot.GuidRobotItem = Guid.NewGuid();
                newRobot.TradeList.Clear();

                newRobot.OnAddPersonalLog += SetCommonLogToForm;
                TableItems.Add(newRobot);
                newRobot.RiskRobotModel.ClearCopyParam();
                _logicModuls.BaseRobotModelList.Add(newRobot);
                _logicModuls.AddEvenForRobots(newRobot, _robotsItem.Stratetgy, false, false);
                Save();
            }
        }

        /// <summary>
        /// Removes the selected robot from both lists after confirmation. It does not call Save
        /// itself, so the removal is written by a later Save, for example on application exit.
        /// </summary>
        private void MnitDelRobot_OnClick(object sender, RoutedEventArgs e)
        {
            if ((DtgdRobot.SelectedIndex >= 0) && new DialogOkCancel("Вы действительно хотите УДАЛИТЬ робота?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
            {
                var brm = DtgdRobot.SelectedItem as BaseRobotModel;
                _logicModuls.BaseRobotModelList.Remove(brm);
                TableItems.Remove(brm);
            }
        }

        private void MnitClearData_OnClick(object sender, RoutedEventArgs e)
        {
            if (new DialogOkCancel("Вы действительно хотите  сбросить данные по  роботу?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
            {
                var brm = DtgdRobot.SelectedItem as BaseRobotModel;
                if (brm != null)
                {
                    // Sets IsClearData on the robot, and the log entry is written before the data
                    // is reset.
                    brm.IsClearData = true;
                    _logicModuls.SetLogRobotOnandOff("Данные сброшены.", brm, false);
                    brm.TradeList.Clear();
                    brm.CurPosition = 0;
                    brm.CountTradeList = 0;
                    brm.FinInfoBaseInstruments.Positions.Clear();
                    brm.Raise_AddTradesOpen(brm.TradeList);
                }
            }
        }

        /// <summary>
        /// Performs the same steps as MnitClearData_OnClick, then sets IsRun to false to stop the
        /// robot.
        /// </summary>
        private void MnitClearDataAndStop_OnClick(object sender, RoutedEventArgs e)
        {
            if (new DialogOkCancel("Вы действительно хотите  сбросить данные по  роботу и остановить его?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
            {
                var brm = DtgdRobot.SelectedItem as BaseRobotModel;
                if (brm != null)
                {
                    brm.IsClearData = true;
                    _logicModuls.SetLogRobotOnandOff("Данные сброшены, робот остановлен.", brm, false);
                    brm.TradeList.Clear();
                    brm.CurPosition = 0;
                    brm.CountTradeList = 0;
                    brm.FinInfoBaseInstruments.Positions.Clear();
                    brm.Raise_AddTradesOpen(brm.TradeList);
                    brm.IsRun = false;
                }
            }
        }

        /// <summary>
        /// Receives the robot's full order list, so AddOrders replaces the tab's content rather
        /// than appending to it.
        /// </summary>
        private void SetOrdersToForm(List<TradesOpen> order)
        {
            if (_dispatcher.CheckAccess())
            {
                AddOrders(order);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    AddOrders(order);
                }), DispatcherPriority.Normal);
            }
        }

        private void AddOrders(List<TradesOpen> order)
        {
            // Clears and refills the existing Orders instance instead of assigning a new one, so
            // the collection already passed to UcInfoOrders keeps showing the current orders.
            Orders.Clear();
            for (int i = 0; i < order.Count; i++)
            {
                Orders.Add(order[i]);
            }
        }

        private void SetDealsToForm(IStatisticDeal deal)
        {
            if (_dispatcher.CheckAccess())
            {
                AddDeals(deal);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    AddDeals(deal);
                }), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Adds a deal only when SignalEnter is the position-opened text or is null or empty. A
        /// deal with any other SignalEnter value is ignored, for example one whose SignalEnter
        /// reports a closed position.
        /// </summary>
        private void AddDeals(IStatisticDeal deal)
        {
            if (deal.SignalEnter == "Позиция открыта" || string.IsNullOrEmpty(deal.SignalEnter))
            {
                Deals.Add(deal);
            }
        }

        private void SetPersonalLogToForm(PersonalLog log)
        {
            if (_dispatcher.CheckAccess())
            {
                AddPersonalLog(log);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    AddPersonalLog(log);
                }), DispatcherPriority.Normal);
            }
        }

        private void AddPersonalLog(PersonalLog log)
        {
            // Inserted at index 0, so the newest personal-log entry is at the top.
            PersonalLogs.Insert(0, log);
        }

        private void SetCommonLogToForm(PersonalLog log)
        {
            if (_dispatcher.CheckAccess())
            {
                AddCommonLog(log);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    AddCommonLog(log);
                }), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Called from SetCommonLogToForm, which has already moved to the UI thread, so here
        /// CheckAccess normally takes the direct branch.
        /// </summary>
        private void AddCommonLog(PersonalLog log)
        {
            if (_dispatcher.CheckAccess())
            {
                CommonLogs.Insert(0, log);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    CommonLogs.Insert(0, log);
                }), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Builds new collections for the three tabs from the robot's current data; each setter
        /// raises PropertyChangedInfo. The collections are then handed to the info controls, and
        /// the shown counts are stored back on the robot. With a null robot the three tabs get
        /// empty lists and the day-statistics control is left as it was.
        /// </summary>
        private void NewDataSourceForTabItem(BaseRobotModel brm)
        {
            try
            {
                var robot = brm;
                PersonalLogs = new ObservableCollection<PersonalLog>();
                if (robot != null)
                {
                    for (int i = 0; i < robot.PersonalLogs.Count; i++)
                    {
                        PersonalLogs.Add(robot.PersonalLogs[i]);
                    }
                }
                UcInfoPersonalLogs.SetParam(PersonalLogs);

                if (robot != null)
                {
                    // Records how many log entries are shown now; the trade and deal counts below
                    // are stored the same way.
                    robot.CountPersonalLogs = robot.PersonalLogs.Count;
                }

                Orders = new ObservableCollection<TradesOpen>();
                if (robot != null)
                {
                    for (int i = 0; i < robot.TradeList.Count; i++)
                    {
                        Orders.Add(robot.TradeList[i]);
                    }
                }
                UcInfoOrders.SetParam(Orders, _robotsItem.Stratetgy);

                if (robot != null)
                {
                    robot.CountTradeList = robot.TradeList.Count;
                }

                Deals = new ObservableCollection<IStatisticDeal>();
                if (robot != null)
                {
                    for (int i = 0; i < robot.StatisticRobot.TradeDealsList.Count; i++)
                    {
                        Deals.Add(robot.StatisticRobot.TradeDealsList[i]);
                    }
                }
                UcInfoDeals.SetParam(Deals);
                if (robot != null)
                {
                    robot.CountDeals = robot.StatisticRobot.TradeDealsList.Count;
                }

                if (robot != null)
                {
                    UcDaytatisticView.SetParam(robot);
                }

            }
            catch (Exception ex)
            {
                // Any exception while rebuilding is reported through the terminal's message event
                // with the exception text, not thrown further.
                absTerminal.Raise_OnSomething("Ошибка в обновлении данных таблицы в роботе. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Resets the selected robot's active risks through ClearCopyParam after confirmation;
        /// trades and run state are not touched.
        /// </summary>
        private void MnitClearRisk_OnClick(object sender, RoutedEventArgs e)
        {
            if ((DtgdRobot.SelectedIndex >= 0) && new DialogOkCancel("Вы действительно хотите сбросить активные риски?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
            {
                var brm = DtgdRobot.SelectedItem as BaseRobotModel;
                if (brm != null)
                {
                    brm.RiskRobotModel.ClearCopyParam();
                }
            }
        }

        private void MnitHandBlocking_Click(object sender, RoutedEventArgs e)
        {
            if (DtgdRobot.SelectedIndex >= 0)
            {
                var brm = DtgdRobot.SelectedItem as BaseRobotModel;
                if (brm != null && new DialogOkCancel("Вы действительно хотите остановить торговлю трейдера?", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey)).Result ==
                MessageBoxResult.OK)
                {
                    brm.RiskRobotModel.Status = "Ручная блокировка";
                    brm.RiskRobotModel.IsCloseAndKillOrdersOnRobot = true;
                    // Blocks until the start of the next server day. For example, a server time of
                    // 14:30 gives 00:00 of the following date, because AddDays(1).Date drops the
                    // time of day.
                    brm.RiskRobotModel.StopRobotDateTime = absTerminal.TimeServer.AddDays(1).Date;
                    // The same text, with status and end time, goes both to the robot's log and
                    // out as an alert.
                    brm.ScriptRobot.AddLogRobot("Торговля запрещена. " + brm.RiskRobotModel.Status + ". Торговля запрещена до " + brm.RiskRobotModel.StopRobotDateTime);
                    brm.ScriptRobot.SendAlert("Торговля запрещена. " + brm.RiskRobotModel.Status + ". Торговля запрещена до " + brm.RiskRobotModel.StopRobotDateTime);
                }
            }
        }
    }
}
