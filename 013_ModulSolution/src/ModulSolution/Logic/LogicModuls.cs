/*
 * Runs a group of trading robots, grouped by strategy, on a timer and routes their orders and
 * order replies. The main constructor loads the main settings, attaches handlers to every robot,
 * subscribes to transaction replies from the terminal adapters and then starts a DispatcherTimer.
 * Each tick starts a BackgroundWorker pass, unless one is still running. A pass checks the plan
 * limit, refreshes position values and walks every robot through ScriptRun's connection, run-state
 * and trade-list checks before sending it on to MainLogikSetting. Signals raised by a robot's
 * script come back through RobotSignal to its terminal. Replies are matched by transaction id
 * against the robots' TradeList entries by MsgError or TransactionResult, which mark them as
 * answered and raise alerts.
 */
using Adapter;
using Adapter.Config;
using Adapter.Logic;
using ModulSolution.Config;
using ModulSolution.Model;
using ModulSolution.Robots;
using ScriptSolution;
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Logic;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.CommonSettings.Trading;
using BelbeNor.Config;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using PRIVALIN.Resources;
using static ScriptSolution.Config.Cfg;

namespace ModulSolution.Logic
{
    /// <summary>
    /// View model whose list and settings properties raise change notifications for bound views.
    /// RobotsItemList holds strategies with their robots, and BaseRobotModelList holds the same
    /// robots as one flat list.
    /// </summary>
    public class LogicModuls : ViewModelBase
    {
        /// <summary>
        /// Handler type for OnSaveStratetgy; it takes no arguments, so subscribers must read the
        /// state they need from this object.
        /// </summary>
        public delegate void SaveStratetgy();

        /// <summary>
        /// Both static fields take DataStorage.Instance. GetAllGlass reads glasses through storage,
        /// and the other members read positions, limits, orders and securities through dataStorage.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;
        private static readonly DataStorage storage = DataStorage.Instance;

        private int _countRobots;

        private MainSettingsModel _mainSettingProp;

        private ObservableCollection<RobotsItem> _robotsItemList;

        private ObservableCollection<BaseRobotModel> _baseRobotModelList;

        /// <summary>
        /// Base folder handed to the constructor. SaveStratety writes each strategy's robots here
        /// as "\\" plus the strategy name plus ".xml".
        /// </summary>
        internal readonly string _path;

        /// <summary>
        /// Set of connected terminals. GetTerminal picks the adapter for a robot or for an account
        /// and client code pair, and TimeServer supplies the server clock.
        /// </summary>
        private AllTerminals absTerminal;

        /// <summary>
        /// UI dispatcher given to the constructor. The worker thread uses it to marshal changes to
        /// bound collections and securities back to the UI thread.
        /// </summary>
        private Dispatcher _mainDispatcher;

        private DataRobots _dataRobots;

        public event SaveStratetgy OnSaveStratetgy;

        /// <summary>
        /// The null check lets this be called when nothing has subscribed; otherwise invoking the
        /// empty event would throw.
        /// </summary>
        public void Raise_SaveStratetgy() {
            if (OnSaveStratetgy != null) {
                OnSaveStratetgy();
            }
        }

        /// <summary>
        /// The getter lazily creates a default model, so reads never return null. The setter raises
        /// a notification only when a different instance is assigned, and Load replaces the
        /// instance with the loaded one.
        /// </summary>
        public MainSettingsModel MainSettingProp {
            get { return _mainSettingProp ?? (_mainSettingProp = new MainSettingsModel()); }
            set {
                if (!ReferenceEquals(_mainSettingProp, value)) {
                    _mainSettingProp = value;
                    RaisePropertyChanged("MainSettingProp");
                }
            }
        }

        /// <summary>
        /// Points at whatever collection the constructor takes from DataRobots. Every pass,
        /// callback scan and save iterates this list by index.
        /// </summary>
        public ObservableCollection<RobotsItem> RobotsItemList {
            get { return _robotsItemList ?? (_robotsItemList = new ObservableCollection<RobotsItem>()); }
            set {
                if (!ReferenceEquals(_robotsItemList, value)) {
                    _robotsItemList = value;
                    RaisePropertyChanged("RobotsItemList");
                }
            }
        }

        /// <summary>
        /// Flat list of every robot from every RobotsItem, filled once in the constructor after
        /// each robot's handlers are attached.
        /// </summary>
        public ObservableCollection<BaseRobotModel> BaseRobotModelList {
            get { return _baseRobotModelList ?? (_baseRobotModelList = new ObservableCollection<BaseRobotModel>()); }
            set {
                if (!ReferenceEquals(_baseRobotModelList, value)) {
                    _baseRobotModelList = value;
                    RaisePropertyChanged("BaseRobotModelList");
                }
            }
        }

        /// <summary>
        /// When non-null, each pass syncs this trade's DealsForRowDetails with its Deals before the
        /// strategies run.
        /// </summary>
        public TradesOpen SelectedTradesOpenByManagmentRobots { get; set; }

        /// <summary>
        /// Runs Work off the UI thread. The timer only starts it when IsBusy is false, so two
        /// passes never overlap.
        /// </summary>
        private BackgroundWorker woker = new BackgroundWorker();

        /// <summary>
        /// Queried at the start of each pass by CheckEtsLicense for the current plan, which sets
        /// how many robots may run.
        /// </summary>
        public Def DefSystem = new Def();

        /// <summary>
        /// Loads and saves the main settings model and writes the robot lists of each strategy.
        /// </summary>
        private History history = new History();

        private string _nameDebugRobot = "Тестовый робот";

        /// <summary>
        /// Replaced in the constructor by the dictionary taken from DataRobots.
        /// </summary>
        private Dictionary<string, string> _containerCodeDic = new Dictionary<string, string>();

        /// <summary>
        /// Ticks on the dispatcher thread that created it. The interval comes from
        /// FrequencyCheckStratetgy in milliseconds and is re-read on every tick.
        /// </summary>
        private readonly DispatcherTimer _dsTimer = new DispatcherTimer();

        /// <summary>
        /// Leaves the object without terminals, settings or timer. Only the four-argument
        /// constructor wires handlers and starts processing.
        /// </summary>
        public LogicModuls() {
        }

        /// <summary>
        /// Walks the shared positions from last to first. A position with no Security is given the
        /// one absTerminal returns for its symbol and class, but only when that result has a
        /// non-empty Symbol. Only positions with a Security get BalanceMoney = Balance * LastPrice;
        /// for example, a balance of 10 at a last price of 250.5 gives 2505.
        /// </summary>
        private void ClacMoneyPos() {
            for (int i = dataStorage.Positions.Count - 1; i >= 0; i--) {
                IPositionSymbol pos = dataStorage.Positions[i];
                if (pos.Security == null) {
                    ISecurity sec = absTerminal.GetSecurity(pos.Symbol, pos.ClassCode);
                    if (!string.IsNullOrEmpty(sec.Symbol)) {
                        pos.Security = sec;
                    }
                }

                if (pos.Security != null) {
                    pos.BalanceMoney = pos.Balance * pos.Security.LastPrice;
                }
            }
        }

        /// <summary>
        /// The order matters. Settings are loaded first, then the robots are wired and collected,
        /// then the transaction handlers are attached, and StartProcessing runs last. The first
        /// tick therefore reads the loaded FrequencyCheckStratetgy and sees every robot in
        /// BaseRobotModelList.
        /// </summary>
        public LogicModuls(DataRobots dataRobots, AllTerminals term, string path, Dispatcher dispatcher) {
            _dataRobots = dataRobots;
            RobotsItemList = dataRobots.RobotsItemList;
            _containerCodeDic = dataRobots.ContainerCodeDic;
            // DoWork is attached before the timer can fire, so the first RunWorkerAsync already
            // has Work to run.
            woker.DoWork += Work;
            woker.WorkerReportsProgress = true;
            absTerminal = term;
            _path = path;
            Load(path);
            _mainDispatcher = dispatcher;
            // Each robot gets its script and commission handlers, a new LogicRm instance and the
            // strategy's name and version, and is marked IsCompile. An exception inside one
            // RobotsItem is swallowed and skips that item's remaining robots, while later items
            // still load.
            foreach (RobotsItem item in RobotsItemList) {
                try {
                    foreach (BaseRobotModel robot in item.BaseRobotModelList) {
                        AddEvenForRobots(robot, item.Stratetgy, false, true);
                        robot.IsCompile = true;
                        BaseRobotModelList.Add(robot);
                    }
                }
                catch (Exception) {
                }
            }

            // The three fixed adapters report replies with an int transaction id and go to
            // ResultTransaction. Every crypto adapter reports through OnTransactionCallBackEvent
            // with a string id and goes to TransactionResult.
            term.Quik.BaseMon.OnTransactionResultEvent += ResultTransaction;
            term.TrCon.BaseMon.OnTransactionResultEvent += ResultTransaction;
            term.IbTws.BaseMon.OnTransactionResultEvent += ResultTransaction;
            foreach (AbstractTerminal adapter in absTerminal.CryptoAdapters) {
                adapter.BaseMon.OnTransactionCallBackEvent += TransactionResult;
            }

            StartProcessing();
        }

        /// <summary>
        /// Reattaches the handlers, then replaces ScriptRobot with a new LogicRm and copies
        /// NameStratetgy and Version from the strategy. Any script state the robot held before is
        /// dropped.
        /// </summary>
        public void AddEvenForRobots(BaseRobotModel item, StratetgyItem itemStratetgy, bool rebuild, bool oldScritp = false) {
            AddEvents(item, itemStratetgy);
            item.ScriptRobot = new LogicRm();
            item.NameScript = itemStratetgy.NameStratetgy;
            item.ScriptVersion = itemStratetgy.Version;
        }

        /// <summary>
        /// Removing the handlers before adding them keeps RobotSignal and the commission lookup from being subscribed twice when
        /// a robot is rebuilt.
        /// </summary>
        private void AddEvents(BaseRobotModel item, StratetgyItem itemStratetgy) {
            item.EventBaseScript.OnSomething -= RobotSignal;
            item.EventBaseScript.OnGetComission -= EventBaseScript_OnGetComission;
            item.EventBaseScript.OnSomething += RobotSignal;
            item.EventBaseScript.OnGetComission += EventBaseScript_OnGetComission;
        }

        /// <summary>
        /// Метод возвращает комиссию для инструмента с его классом
        /// </summary>
        /// <param name="symbol">Имя / Символ инструмента из квика</param>
        /// <param name="classcode">Класс инструмента</param>
        /// <returns></returns>
        private ComissionSettingModel EventBaseScript_OnGetComission(string symbol, string classcode) {
            // Picks the commission in three levels, with the more specific level winning. An
            // AllMarkets entry is the default, a class-wide entry (ClassCode matches, Symbol is
            // AllInsrumetns) overrides it, and an exact ClassCode and Symbol entry overrides both.
            // For entries [AllMarkets, (C1, AllInsrumetns), (C1, S1)], asking for S1 in C1 returns
            // the third entry, asking for S2 in C1 returns the second, and asking for any symbol
            // in C9 returns the first. With no match at all, a new empty ComissionSettingModel is
            // returned.
            ComissionSettingModel comis = new ComissionSettingModel();
            // The level string only moves forward, from "allMarket" to "Classcode" to "Symbol".
            // The checks below compare against it so that a broader entry cannot replace a
            // narrower one already chosen.
            string level = "allMarket";
            //Авторассчет
            for (int i = 0; i < MainSettingProp.CommonTradingSet.ComissionCommon.ComisModelList.Count; i++) {
                ComissionSettingModel comisModel = MainSettingProp.CommonTradingSet.ComissionCommon.ComisModelList[i];
                if (comisModel.ClassCode == EnumComissionLevel.AllMarkets.ToString() && level == "allMarket") {
                    comis = comisModel;
                }
            }
            ////Пользовательские
            for (int i = 0; i < MainSettingProp.CommonTradingSet.ComissionCommon.ComisModelList.Count; i++) {
                ComissionSettingModel comisModel = MainSettingProp.CommonTradingSet.ComissionCommon.ComisModelList[i];
                if (comisModel.ClassCode == classcode) {
                    if (level == "allMarket" || level == "Classcode") {
                        // A class-wide entry is taken only while no symbol entry has been found.
                        // Because the symbol branch breaks out of the loop, a later class-wide
                        // entry cannot replace a symbol match.
                        if (comisModel.Symbol == EnumComissionLevel.AllInsrumetns.ToString() && level != "Symbol") {
                            level = "Classcode";
                            comis = comisModel;
                        }
                    }
                }

                // The first exact symbol match ends the search. Class-wide entries that appear
                // before it were applied and are then overwritten here.
                if (comisModel.ClassCode == classcode && comisModel.Symbol == symbol) {
                    if (level == "allMarket" || level == "Classcode" || level == "Symbol") {
                        level = "Symbol";
                        comis = comisModel;
                        break;
                    }
                }
            }

            return comis;
        }

        /// <summary>
        /// Replaces the settings with the model loaded from path, hooks SaveMainSettingEvent to
        /// that new instance's OnSave and stores path as PathSave, so later saves go back to the
        /// same place.
        /// </summary>
        public void Load(string path) {
            MainSettingProp = history.LoadMainSetting(path);
            _mainSettingProp.OnSave += SaveMainSettingEvent;
            MainSettingProp.PathSave = path;
        }

        /// <summary>
        /// Runs on the settings model's OnSave and writes the model to its own PathSave, which Load
        /// set.
        /// </summary>
        public void SaveMainSettingEvent() {
            history.SaveMainSettingsModel(MainSettingProp, MainSettingProp.PathSave);
        }

        public void Save() {
        }

        #region ResultTransaction

        /// <summary>
        /// Handles replies from the crypto adapters. It only looks at running robots that have a
        /// client code and a non-empty TradeList, and it finds the first TradesOpen in which any of
        /// the ten order models has the reply's id. That entry is marked, an alert is built from
        /// its direction and signal name, and the scan of that robot's list stops.
        /// </summary>
        private void TransactionResult(string message, string id, bool isError, string orderNumber) {
            bool exit = false;
            for (int i = 0; i < RobotsItemList.Count; i++) {
                try {
                    for (int j = 0; j < RobotsItemList[i].BaseRobotModelList.Count; j++) {
                        BaseRobotModel baseRobot = RobotsItemList[i].BaseRobotModelList[j];
                        if (baseRobot.IsRun && !string.IsNullOrEmpty(baseRobot.ClientCode) && baseRobot.TradeList.Count > 0) {
                            AbstractTerminal terminal = absTerminal.GetTerminal(baseRobot);
                            bool isBuy = false;
                            bool isOpen = false;
                            string luaSignalName = "";
                            for (int k = 0; k < baseRobot.TradeList.Count; k++) {
                                TradesOpen tr = baseRobot.TradeList[k];
                                // A TradesOpen carries ten order models (open and close, each as a
                                // plain order, a stop order, an order from a stop, a
                                // trailing-profit order and an order from a trailing profit). A
                                // reply matches the entry when its id equals any one of them.
                                if (tr.OpenTradeModel.Id == id || tr.OpenStopOrderTradeModel.Id == id
                                                               || tr.OpenOrderFromStopOrderTradeModel.Id == id
                                                               || tr.OpenTrallingProfitTradeModel.Id == id
                                                               || tr.OpenOrderFromTrallingProfitTradeModel.Id == id
                                                               || tr.CloseTradeModel.Id == id
                                                               || tr.CloseStopOrderTradeModel.Id == id
                                                               || tr.CloseOrderFromStopOrderTradeModel.Id == id
                                                               || tr.CloseTrallingProfitTradeModel.Id == id
                                                               || tr.CloseOrderFromTrallingProfitTradeModel.Id == id) {
                                    string symbol = "";
                                    // The matching entry is marked as answered and its direction,
                                    // side and signal name are filled in for both error and
                                    // success replies.
                                    {
                                        if (tr.OpenTradeModel.Id == id) {
                                            tr.OpenTradeModel.ReturnCallBack = true;
                                            symbol = tr.OpenTradeModel.Symbol;
                                            isOpen = true;
                                            isBuy = tr.OpenTradeModel.Operation == EnumOperation.Buy;
                                            luaSignalName = tr.OpenTradeModel.SignalName;
                                        }

                                        if (tr.OpenStopOrderTradeModel.Id == id) {
                                            tr.OpenStopOrderTradeModel.ReturnCallBack = true;
                                            symbol = tr.OpenStopOrderTradeModel.Symbol;
                                            isOpen = true;
                                            isBuy = tr.OpenStopOrderTradeModel.Operation == EnumOperation.Buy;
                                            luaSignalName = tr.OpenStopOrderTradeModel.SignalName;
                                        }

                                        if (tr.OpenOrderFromStopOrderTradeModel.Id == id) {
                                            tr.OpenOrderFromStopOrderTradeModel.ReturnCallBack = true;
                                            symbol = tr.OpenOrderFromStopOrderTradeModel.Symbol;
                                            isOpen = true;
                                            isBuy = tr.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy;
                                            luaSignalName = tr.OpenOrderFromStopOrderTradeModel.SignalName;
                                        }

                                        // The trailing-profit parent models and the close
                                        // stop-order model are only flagged as answered. Symbol,
                                        // direction and signal name come only from the models that
                                        // carry an order.
                                        if (tr.OpenTrallingProfitTradeModel.Id == id) {
                                            tr.OpenTrallingProfitTradeModel.ReturnCallBack = true;
                                        }

                                        if (tr.OpenOrderFromTrallingProfitTradeModel.Id == id) {
                                            tr.OpenOrderFromTrallingProfitTradeModel.ReturnCallBack = true;
                                            symbol = tr.OpenOrderFromTrallingProfitTradeModel.Symbol;
                                            isOpen = true;
                                            isBuy = tr.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy;
                                            luaSignalName = tr.OpenOrderFromTrallingProfitTradeModel.SignalName;
                                        }

                                        // For close models, isBuy is true when the closing
                                        // operation is a Sell. The message then says a long was
                                        // closed; for example, a Sell close gives "Закрытие лонг
                                        // ".
                                        if (tr.CloseTradeModel.Id == id) {
                                            tr.CloseTradeModel.ReturnCallBack = true;
                                            symbol = tr.CloseTradeModel.Symbol;
                                            isBuy = tr.CloseTradeModel.Operation == EnumOperation.Sell;
                                            luaSignalName = tr.CloseTradeModel.SignalName;
                                        }

                                        if (tr.CloseStopOrderTradeModel.Id == id) {
                                            tr.CloseStopOrderTradeModel.ReturnCallBack = true;
                                        }

                                        if (tr.CloseOrderFromStopOrderTradeModel.Id == id) {
                                            tr.CloseOrderFromStopOrderTradeModel.ReturnCallBack = true;
                                            symbol = tr.CloseOrderFromStopOrderTradeModel.Symbol;
                                            isBuy = tr.CloseOrderFromStopOrderTradeModel.Operation == EnumOperation.Sell;
                                            luaSignalName = tr.CloseOrderFromStopOrderTradeModel.SignalName;
                                        }

                                        if (tr.CloseTrallingProfitTradeModel.Id == id) {
                                            tr.CloseTrallingProfitTradeModel.ReturnCallBack = true;
                                        }

                                        if (tr.CloseOrderFromTrallingProfitTradeModel.Id == id) {
                                            tr.CloseOrderFromTrallingProfitTradeModel.ReturnCallBack = true;
                                            symbol = tr.CloseOrderFromTrallingProfitTradeModel.Symbol;
                                            isBuy = tr.CloseOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Sell;
                                            luaSignalName = tr.CloseOrderFromTrallingProfitTradeModel.SignalName;
                                        }
                                    }

                                    // Combines the two flags into the message prefix. An open Buy
                                    // gives "Открытие лонг ", an open Sell gives "Открытие шорт ",
                                    // and a close keeps the long or short meaning set above.
                                    string msg = "";
                                    if (isOpen) {
                                        msg = (isBuy ? "Открытие лонг " : "Открытие шорт ");
                                    }
                                    else {
                                        msg = (isBuy ? "Закрытие лонг " : "Закрытие шорт ");
                                    }

                                    string messageResult =
                                        msg + " по сигналу: " + luaSignalName + "; " + "" + LanguageModel.GetString(LanguageLogicKey.AccountKey) + ": " + baseRobot.ClientCode + "; " + "" + LanguageModel.GetString(LanguageLogicKey.StrategyKey) + ": " + baseRobot.NameScript + ";"
                                        + " " + "" + LanguageModel.GetString(LanguageLogicKey.RobotKey) + ": " + baseRobot.Name + ";  ID " + "" + LanguageModel.GetString(LanguageLogicKey.TransactionKey) + ":  " + id
                                        + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.CommentKey) + ":  " + message;
                                    // Ets robots also get a shorter personal log entry holding
                                    // only the transaction id and the adapter's comment. Every
                                    // matched robot gets the full alert below.
                                    if (baseRobot.TypeRobot ==
                                        EnumTradingMode.Ets) {
                                        terminal.CommonLogic._commonFunction.AddNewPersonalLog(baseRobot, terminal,
                                            "ID " + "" + LanguageModel.GetString(LanguageLogicKey.TransactionKey) + ":  " + id + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.CommentKey) + ":  " + message);
                                    }

                                    terminal.CommonLogic._commonFunction.Alert(EnumNotice.SignalFromScript,
                                        new NoticeModel {
                                            Account = baseRobot.ClientCode,
                                            Comment = messageResult,
                                            Time = absTerminal.TimeServer,
                                            NameRobot = baseRobot.Name,
                                            Version = baseRobot.ScriptVersion,
                                            NameStrategy = baseRobot.NameScript,
                                            Symbol = symbol
                                        });
                                    // Stops scanning this robot's trades after the first matching
                                    // TradesOpen, so one reply updates one entry.
                                    exit = true;
                                    break;
                                }
                            }
                        }

                        if (exit) {
                            break;
                        }
                    }
                }
                catch (Exception e) {
                    // An exception inside one RobotsItem is reported on the main message bar, and
                    // the loop moves on to the next item.
                    absTerminal.Raise_OnSomething("" + LanguageModel.GetString(LanguageLogicKey.ErrorCallbackKey) + " : " + e.Message, false);
                }
            }
        }

        /// <summary>
        ///     Метод записывает обратный вызов в торговом стакане
        /// </summary>
        /// <param name="error"></param>
        /// <param name="tid"></param>
        /// <param name="orderId"></param>
        /// <param name="msgError"></param>
        private void ResultTransaction(object error, int tid, double orderId, string msgError) {
            // очищаем флаг ожидания для ордера совершенной транзакции

            bool exit = false;
            // The int tid is turned into its decimal string so it can be compared with the string
            // Ids in the trade models. The first RobotsItem that claims the reply ends the search.
            for (int i = 0; i < RobotsItemList.Count; i++) {
                exit = MsgError(error, tid.ToString(), orderId, msgError, RobotsItemList[i]);
                if (exit) {
                    break;
                }
            }

            // No robot claimed the reply. It is still shown, logged and alerted without robot
            // details, through one fixed adapter's common function, since no robot's terminal is
            // known. A null error prints an empty status because concatenating a null string adds
            // nothing.
            if (!exit) {
                string message = " ID " + "" + LanguageModel.GetString(LanguageLogicKey.TransactionKey) + ":  " + tid.ToString() + ";  № " + "" + LanguageModel.GetString(LanguageLogicKey.TradeKey) + ":  " + orderId.ToString()
                                 + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.StatusKey) + ":  " + (error != null ? error.ToString() : null) + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.CommentKey) + ":  " + msgError;
                absTerminal.Quik.CommonLogic._commonFunction.Alert(EnumNotice.SignalFromScript, new NoticeModel {
                    Comment = message,
                    Time = absTerminal.TimeServer
                });
                absTerminal.Raise_OnSomething(message, false);
                absTerminal.Raise_AddWriteToLog(message);
            }
        }

        /// <summary>
        /// Handles replies from the three fixed adapters. Unlike TransactionResult it also decides
        /// whether the reply is a failure, and on failure it stops the robot and may update price
        /// limits. It returns true once a robot's TradesOpen matched, which tells ResultTransaction
        /// to stop looking.
        /// </summary>
        private bool MsgError(object error, string tid, double orderId, string msgError, RobotsItem robotsItemList) {
            bool exit = false;
            try {
                for (int j = 0; j < robotsItemList.BaseRobotModelList.Count; j++) {
                    BaseRobotModel baseRobot = robotsItemList.BaseRobotModelList[j];
                    if (baseRobot.IsRun && !string.IsNullOrEmpty(baseRobot.ClientCode)) {
                        AbstractTerminal terminal = absTerminal.GetTerminal(baseRobot);
                        bool isOpen = false;
                        bool isBuy = false;
                        string luaSignalName = "";
                        for (int k = 0; k < baseRobot.TradeList.Count; k++) {
                            TradesOpen tr = baseRobot.TradeList[k];
                            if (tr.OpenTradeModel.Id == tid || tr.OpenStopOrderTradeModel.Id == tid
                                                            || tr.OpenOrderFromStopOrderTradeModel.Id == tid
                                                            || tr.OpenTrallingProfitTradeModel.Id == tid
                                                            || tr.OpenOrderFromTrallingProfitTradeModel.Id == tid
                                                            || tr.CloseTradeModel.Id == tid || tr.CloseStopOrderTradeModel.Id == tid
                                                            || tr.CloseOrderFromStopOrderTradeModel.Id == tid
                                                            || tr.CloseTrallingProfitTradeModel.Id == tid
                                                            || tr.CloseOrderFromTrallingProfitTradeModel.Id == tid) {
                                string symbol = "";
                                // On this first pass, only the six models that carry an order are
                                // flagged, and they supply the symbol, direction and signal name.
                                // The stop-order and trailing-profit parent models are flagged
                                // only in the failure block below.
                                if (tr.OpenTradeModel.Id == tid) {
                                    symbol = tr.OpenTradeModel.Symbol;
                                    tr.OpenTradeModel.ReturnCallBack = true;
                                    isOpen = true;
                                    isBuy = tr.OpenTradeModel.Operation == EnumOperation.Buy;
                                    luaSignalName = tr.OpenTradeModel.SignalName;
                                }

                                if (tr.OpenOrderFromStopOrderTradeModel.Id == tid) {
                                    symbol = tr.OpenOrderFromStopOrderTradeModel.Symbol;
                                    tr.OpenOrderFromStopOrderTradeModel.ReturnCallBack = true;
                                    isOpen = true;
                                    isBuy = tr.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy;
                                    luaSignalName = tr.OpenOrderFromStopOrderTradeModel.SignalName;
                                }

                                if (tr.OpenOrderFromTrallingProfitTradeModel.Id == tid) {
                                    symbol = tr.OpenOrderFromTrallingProfitTradeModel.Symbol;
                                    tr.OpenOrderFromTrallingProfitTradeModel.ReturnCallBack = true;
                                    isOpen = true;
                                    isBuy = tr.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy;
                                    luaSignalName = tr.OpenOrderFromTrallingProfitTradeModel.SignalName;
                                }

                                if (tr.CloseTradeModel.Id == tid) {
                                    symbol = tr.CloseTradeModel.Symbol;
                                    tr.CloseTradeModel.ReturnCallBack = true;
                                    isBuy = tr.CloseTradeModel.Operation == EnumOperation.Sell;
                                    luaSignalName = tr.CloseTradeModel.SignalName;
                                }

                                if (tr.CloseOrderFromStopOrderTradeModel.Id == tid) {
                                    symbol = tr.CloseOrderFromStopOrderTradeModel.Symbol;
                                    tr.CloseOrderFromStopOrderTradeModel.ReturnCallBack = true;
                                    isBuy = tr.CloseOrderFromStopOrderTradeModel.Operation == EnumOperation.Sell;
                                    luaSignalName = tr.CloseOrderFromStopOrderTradeModel.SignalName;
                                }

                                if (tr.CloseOrderFromTrallingProfitTradeModel.Id == tid) {
                                    symbol = tr.CloseOrderFromTrallingProfitTradeModel.Symbol;
                                    tr.CloseOrderFromTrallingProfitTradeModel.ReturnCallBack = true;
                                    isBuy = tr.CloseOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Sell;
                                    luaSignalName = tr.CloseOrderFromTrallingProfitTradeModel.SignalName;
                                }


                                // A reply counts as failed when the order number is effectively
                                // zero (|orderId| < 0.001), the status is null or is not "SUCCESS"
                                // in any letter case, or the comment contains one of the listed
                                // phrases. For example, status "success" with order 12345 passes,
                                // while the same status with order 0 fails.
                                if (Math.Abs(orderId) < 0.001
                                    || msgError.Contains("Ошибка создания")
                                    || msgError.Contains("ошибка создания")
                                    || msgError.Contains("Неверно")
                                    || msgError.Contains("кросс-заявок")
                                    || msgError.Contains("блокирована")
                                    || msgError.Contains("Цена заявки")
                                    || error == null
                                    || error.ToString().ToUpper() != "SUCCESS"
                                    || msgError.Contains("запрещена")) {
                                    // On failure, all ten models with this id are flagged as
                                    // answered, so nothing waits for this reply again. The symbol
                                    // is set from whichever model carries an order.
                                    if (tr.OpenTradeModel.Id == tid) {
                                        tr.OpenTradeModel.ReturnCallBack = true;
                                        symbol = tr.OpenTradeModel.Symbol;
                                    }

                                    if (tr.OpenStopOrderTradeModel.Id == tid) {
                                        tr.OpenStopOrderTradeModel.ReturnCallBack = true;
                                    }

                                    if (tr.OpenOrderFromStopOrderTradeModel.Id == tid) {
                                        tr.OpenOrderFromStopOrderTradeModel.ReturnCallBack = true;
                                        symbol = tr.OpenOrderFromStopOrderTradeModel.Symbol;
                                    }

                                    if (tr.OpenTrallingProfitTradeModel.Id == tid) {
                                        tr.OpenTrallingProfitTradeModel.ReturnCallBack = true;
                                    }

                                    if (tr.OpenOrderFromTrallingProfitTradeModel.Id == tid) {
                                        tr.OpenOrderFromTrallingProfitTradeModel.ReturnCallBack = true;
                                        symbol = tr.OpenOrderFromTrallingProfitTradeModel.Symbol;
                                    }

                                    if (tr.CloseTradeModel.Id == tid) {
                                        tr.CloseTradeModel.ReturnCallBack = true;
                                        symbol = tr.CloseTradeModel.Symbol;
                                    }

                                    if (tr.CloseStopOrderTradeModel.Id == tid) {
                                        tr.CloseStopOrderTradeModel.ReturnCallBack = true;
                                    }

                                    if (tr.CloseOrderFromStopOrderTradeModel.Id == tid) {
                                        tr.CloseOrderFromStopOrderTradeModel.ReturnCallBack = true;
                                        symbol = tr.CloseOrderFromStopOrderTradeModel.Symbol;
                                    }

                                    if (tr.CloseTrallingProfitTradeModel.Id == tid) {
                                        tr.CloseTrallingProfitTradeModel.ReturnCallBack = true;
                                    }

                                    if (tr.CloseOrderFromTrallingProfitTradeModel.Id == tid) {
                                        tr.CloseOrderFromTrallingProfitTradeModel.ReturnCallBack = true;
                                        symbol = tr.CloseOrderFromTrallingProfitTradeModel.Symbol;
                                    }

                                    // Raises the robot's own script event with SetStopRobot.
                                    // AddEvents routed that event to RobotSignal, where
                                    // SetStopRobot counts as a transaction, so the robot's
                                    // terminal receives a stop command carrying the reply text.
                                    baseRobot.EventBaseScript.Raise_OnSomething(new InnerClassForTranslateParam {
                                        Signal = "ID " + "" + LanguageModel.GetString(LanguageLogicKey.TransactionKey) + ":  " + tid + ";  № " + "" + LanguageModel.GetString(LanguageLogicKey.TradeKey) + ":  " + orderId.ToString() + ";  " +
                                                 "" + LanguageModel.GetString(LanguageLogicKey.StatusKey) + ":  " + (error != null ? error.ToString() : null) + ""
                                                 + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.CommentKey) + ":  " + msgError,
                                        IsImportantMessage = true,
                                        TypeCommand = EnumTypeCommand.SetStopRobot
                                    }, baseRobot);
                                    // Lets a range in the error text update the allowed price band
                                    // of the instrument.
                                    SetLimitMaxMinForStock(msgError, symbol, baseRobot);
                                }

                                string msg = "";
                                if (isOpen) {
                                    msg = (isBuy ? "Открытие лонг " : "Открытие шорт ");
                                }
                                else {
                                    msg = (isBuy ? "Закрытие лонг " : "Закрытие шорт ");
                                }

                                string messageResult =
                                    msg + " по сигналу: " + luaSignalName + "; " + "" + LanguageModel.GetString(LanguageLogicKey.AccountKey) + ": " + baseRobot.ClientCode + "; " + "" + LanguageModel.GetString(LanguageLogicKey.StrategyKey) + ": " + baseRobot.NameScript + "; " + "" + LanguageModel.GetString(LanguageLogicKey.RobotKey) + ": " + baseRobot.Name +
                                    ";  ID " + "" + LanguageModel.GetString(LanguageLogicKey.TransactionKey) + ":  " + tid + ";  № " + "" + LanguageModel.GetString(LanguageLogicKey.TradeKey) + ":  " + orderId.ToString() + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.StatusKey) + ":  " + (error != null ? error.ToString() : null)
                                    + ";  " + "" + LanguageModel.GetString(LanguageLogicKey.CommentKey) + ":  " + msgError;

                                // Evaluator robots get the full message at the top of their
                                // PersonalLogs, and Ets robots get it through the terminal's
                                // personal-log function. Both then go to the main bar, the write
                                // log and an alert.
                                if (baseRobot.TypeRobot ==
                                    EnumTradingMode.Evaluator) {
                                    baseRobot.PersonalLogs.Insert(0, new PersonalLog {
                                        Message = messageResult
                                    });
                                }

                                if (baseRobot.TypeRobot ==
                                    EnumTradingMode.Ets) {
                                    terminal.CommonLogic._commonFunction.AddNewPersonalLog(baseRobot, terminal, messageResult);
                                }

                                absTerminal.Raise_OnSomething(messageResult, false);
                                absTerminal.Raise_AddWriteToLog(messageResult);
                                terminal.CommonLogic._commonFunction.Alert(EnumNotice.SignalFromScript, new NoticeModel {
                                    Account = baseRobot.ClientCode,
                                    Comment = messageResult,
                                    Time = absTerminal.TimeServer,
                                    NameRobot = baseRobot.Name,
                                    Version = baseRobot.ScriptVersion,
                                    NameStrategy = baseRobot.NameScript,
                                    Symbol = symbol
                                });

                                exit = true;
                                break;
                            }
                        }
                    }

                    if (exit) {
                        break;
                    }
                }
            }
            catch (Exception e) {
                // An exception is reported on the main bar, and the current exit value is
                // returned, so a reply that fails before a match counts as unclaimed.
                absTerminal.Raise_OnSomething("" + LanguageModel.GetString(LanguageLogicKey.ErrorCallbackKey) + ": " + e.Message, false);
            }

            return exit;
        }

        /// <summary>
        ///     Метод отправляет сообщения на нижней панели
        /// </summary>
        /// <param name="msg"></param>
        public void SendMessageMainWindow(string msg) {
            // Passes false as the second argument, the same value used for every status message in
            // this class.
            absTerminal.Raise_OnSomething(msg, false);
        }

        /// <summary>
        ///     Метод получает сообщения об ошибке из обратного вызова для границ на покупку и продажу
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="symbol"></param>
        /// <param name="item"></param>
        private void SetLimitMaxMinForStock(string mes, string symbol, BaseRobotModel item) {
            // Splits the comment on single spaces. The token after "от" becomes the minimum and
            // the token after "до" the maximum; if either word appears more than once, the last
            // one wins. For "... диапазон от 95.5 до 110 ..." that gives 95.5 and 110, provided
            // ConvertToDoubleMy reads them as numbers. Both values must be above MyEpsilon, or
            // nothing changes.
            if (mes.Contains("диапазон")) {
                try {
                    string[] ms = mes.Split(' ');
                    double min = 0;
                    double max = 0;
                    for (int j = 0; j < ms.Count(); j++) {
                        if (j > 0) {
                            if (ms[j - 1] == "от") {
                                min = ms[j].ConvertToDoubleMy();
                            }
                        }

                        if (j > 0) {
                            if (ms[j - 1] == "до") {
                                max = ms[j].ConvertToDoubleMy();
                            }
                        }
                    }

                    if (min > CfgBelbeNor.MyEpsilon && max > CfgBelbeNor.MyEpsilon) {
                        ObservableList<ISecurity> secList = absTerminal.CurrentList;
                        //Если вызывающий поток и поток dispatcher'а это один и тот же поток
                        //то объект создававшийся в потоке-1 можно использовать в потоке-2
                        if (_mainDispatcher.CheckAccess()) {
                            // Only the first security in CurrentList with the same Symbol gets the
                            // band; ClassCode is not compared. Off the UI thread the update is
                            // queued with BeginInvoke and runs after this method has returned.
                            foreach (ISecurity security in secList) {
                                if (symbol == security.Symbol) {
                                    security.MinPrice = min;
                                    security.MaxPrice = max;
                                    break;
                                }
                            }
                        }
                        else {
                            _mainDispatcher.BeginInvoke(
                                new Action(() => {
                                    foreach (ISecurity security in secList) {
                                        if (symbol == security.Symbol) {
                                            security.MinPrice = min;
                                            security.MaxPrice = max;
                                            break;
                                        }
                                    }
                                }),
                                DispatcherPriority.Normal);
                        }
                    }
                }
                catch (Exception) {
                    // A parse failure does not stop the callback handling; it only adds a personal
                    // log line to the robot.
                    absTerminal.AddNewPersonalLog(item, "" + LanguageModel.GetString(LanguageLogicKey.ErrorRangesKey));
                }
            }
        }

        #endregion

        #region отправка транзакции

        /// <summary>
        /// Вызывается при выполнении из скрипта и возвращает инструкцию для интерактива и в зависимости от инструкции
        /// вызывает метод сделки, стоп сделки или удаления заявки, стоп заявки в дочернем классе для соответствующего
        /// робота и его терминала
        /// </summary>
        /// <param name="inner">класс с инструкцией</param>
        /// <param name="robot">робот</param>
        private void RobotSignal(InnerClassForTranslateParam inner, BaseRobotModel robot) {
            // The robot's own terminal is the default. An Account and ClientCode on the
            // instruction override it, and for robots with IsManyConnectors a position's account
            // overrides it again and is copied into the instruction, so the terminal sees the
            // account it was sent to.
            AbstractTerminal terminal = absTerminal.GetTerminal(robot);
            if (!string.IsNullOrEmpty(inner.Account) && !string.IsNullOrEmpty(inner.ClientCode)) {
                terminal = absTerminal.GetTerminal(inner.Account, inner.ClientCode);
            }

            if (robot.IsManyConnectors && inner.Pos != null && !string.IsNullOrEmpty(inner.Pos.Account)) {
                terminal = absTerminal.GetTerminal(inner.Pos.Account, inner.Pos.ClientCode);
                inner.Account = inner.Pos.Account;
                inner.ClientCode = inner.Pos.ClientCode;
            }
            else if (inner.TypeCommand == EnumTypeCommand.SetConnectTerminal) {
                terminal.SendTransaction(robot, inner);
                return;
            }

            //SetTradeBySignalIsTradingNowTrue-сигнал на флаг IsTradingNow,если сразу его нельзя выставить за 
            //предточкой входа и сигнал приходит уже за этой точкой
            if (inner.TypeCommand == EnumTypeCommand.SetTradeBySignalIsTradingNowTrue) {
                terminal.SendTransaction(robot, inner);
                return;
            }

            // Client-code changes are dropped for robots using StopLimit stops unless
            // IsCloseTimePozAfterOpen is set.
            if (inner.TypeCommand == EnumTypeCommand.SetClientCode
                || inner.TypeCommand == EnumTypeCommand.ResetClientCode) {
                if (robot.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopLimit && !robot.StopOrdersForRobot.IsCloseTimePozAfterOpen) {
                    return;
                }
            }

            if (inner.TypeCommand != EnumTypeCommand.SetParameters) {
                // Because && binds tighter than ||, this is true for the four listed commands, for
                // any non-empty Symbol, or for any Pos with a non-empty Symbol. The clause with
                // Pos.Pos > 0 is covered by the last one. For example, a ClosePosition with no
                // symbol still counts as a transaction.
                bool isTransaction = inner.TypeCommand == EnumTypeCommand.CloseAllPositions || inner.TypeCommand == EnumTypeCommand.SetStartRobot
                                     || inner.TypeCommand == EnumTypeCommand.SetStopRobot || inner.TypeCommand == EnumTypeCommand.ClosePosition
                                     || !string.IsNullOrEmpty(inner.Symbol) || inner.Pos != null
                                     && !string.IsNullOrEmpty(inner.Pos.Symbol)
                                     && inner.Pos.Pos > 0
                                     || inner.Pos != null && !string.IsNullOrEmpty(inner.Pos.Symbol);
                if (isTransaction && inner.TypeCommand != EnumTypeCommand.SetTrallingStop) {
                    terminal.SendTransaction(robot, inner);
                }
            }

            //какие то параметры, например статус сделки, изменения для слежения  цены открытия сделки для стопов
            if (inner.TypeCommand == EnumTypeCommand.SetParameters) {
                terminal.SendTransaction(robot, inner);
            }

            // Moving an order back to the order book or the stop-order book cancels it through
            // CommonLogic. If the instruction also carried a Symbol, it was already passed to
            // SendTransaction above.
            if (inner.TypeCommand == EnumTypeCommand.MoveToOrderBook || inner.TypeCommand == EnumTypeCommand.MoveToStopOrderBook) {
                if (inner.TypeCommand == EnumTypeCommand.MoveToOrderBook) {
                    terminal.CommonLogic.KillOrderRm(robot, inner.Order);
                }

                if (inner.TypeCommand == EnumTypeCommand.MoveToStopOrderBook) {
                    terminal.CommonLogic.KillStopOrderRm(robot, inner.StopOrder);
                }
            }
        }

        #endregion

        /// <summary>
        /// The interval is read from the settings in milliseconds. The Tick handler is attached
        /// right after Start, and this still catches the first tick because that tick comes only
        /// after one full interval.
        /// </summary>
        private void StartProcessing() {
            _dsTimer.Interval = TimeSpan.FromMilliseconds(MainSettingProp.CommonTradingSet.FrequencyCheckStratetgy);
            _dsTimer.Start();
            _dsTimer.Tick += _dsTimer_Tick;
        }

        /// <summary>
        /// Re-reading the interval lets a changed FrequencyCheckStratetgy take effect on the next
        /// tick. Ticks that arrive while the worker is busy are skipped; with a 500 ms interval and
        /// a 1200 ms pass, two ticks are dropped.
        /// </summary>
        public void _dsTimer_Tick(object sender, EventArgs args) {
            _dsTimer.Interval = TimeSpan.FromMilliseconds(MainSettingProp.CommonTradingSet.FrequencyCheckStratetgy);
            if (!woker.IsBusy) {
                woker.RunWorkerAsync();
            }
        }

        /// <summary>
        ///     Метод выполняет скрипты
        /// </summary>
        private void Work(object sender, DoWorkEventArgs e) {
            // Runs on a thread-pool thread, which is why the pass marshals UI-bound collection and
            // security changes through _mainDispatcher.
            ExecuteAllStratetgies();
        }

        /// <summary>
        /// Reset for each RobotsItem in a pass, and gives that strategy's ProcessingTime.
        /// </summary>
        private Stopwatch sWatch;

        /// <summary>
        /// Times the whole pass; its result becomes CommonTimeJob.
        /// </summary>
        private Stopwatch sWatchAll;

        private int _countRobotsTmp;

        /// <summary>
        /// Time the plan-limit warning was last shown. The check allows one warning per 60 seconds,
        /// and the default value lets the first one through at once.
        /// </summary>
        private DateTime _lastTimeInform;

        /// <summary>
        /// Count of running robots met so far in the current pass. It spans all strategies, so the
        /// limit applies to the whole program rather than to one strategy.
        /// </summary>
        private int _сountRunsRobot;

        private int _сountMaxRunsRobot;

        /// <summary>
        /// Plan read at the start of each pass, used for the limit and for CheckLicenseScaners.
        /// </summary>
        private EnumPlans _curDef;

        private bool _isUpdateSymbolsOrAccountForGroups;

        /// <summary>
        /// Value of UseComisForProfitLoss at the end of the previous pass.
        /// SetParamForBaseRobotModel compares it with the current setting to spot a toggle and
        /// reapply commissions.
        /// </summary>
        private bool _isChangeCommision;

        /// <summary>
        /// One pass in order: read the plan and limit, sync the selected trade's details, refresh
        /// position money, then run each strategy with its own timing and error report. After that
        /// it warns if too many robots ran and records the total time and the commission flag.
        /// </summary>
        public void ExecuteAllStratetgies() {
            sWatchAll = new Stopwatch();
            sWatchAll.Start();
            _сountRunsRobot = 0;
            // Must come before the strategy loop, because ScriptRun compares _сountRunsRobot with
            // the limit set here.
            CheckEtsLicense();
            sWatchAll.Elapsed.TotalMilliseconds.ToString();
            if (SelectedTradesOpenByManagmentRobots != null) {
                AddObservCollDealForDetailsDtgd(SelectedTradesOpenByManagmentRobots);
            }

            sWatchAll.Elapsed.TotalMilliseconds.ToString();

            sWatchAll.Elapsed.TotalMilliseconds.ToString();
            ClacMoneyPos();
            _countRobotsTmp = 0;
            for (int i = 0; i < RobotsItemList.Count; i++) {
                _countRobotsTmp += RobotsItemList[i].BaseRobotModelList.Count;
                sWatch = new Stopwatch();
                sWatch.Start();
                try {
                    AddObservCollDealForDetailsDtgd(RobotsItemList[i].Stratetgy.TradeSelectedByStratetgy);
                    // An exception in one strategy is reported with its name, and the loop
                    // continues with the next strategy. Its ProcessingTime is still recorded.
                    ScriptRun(RobotsItemList[i]);
                }
                catch (Exception e) {
                    absTerminal.Raise_OnSomething("" + LanguageModel.GetString(LanguageLogicKey.ErrorScriptRobotKey) + " " + RobotsItemList[i].Stratetgy.NameStratetgy + e.Message, false);
                }

                sWatch.Stop();
                RobotsItemList[i].Stratetgy.ProcessingTime = sWatch.Elapsed.TotalMilliseconds.ToString();
            }

            sWatchAll.Elapsed.TotalMilliseconds.ToString();
            // Shown when more robots were running than the plan allows. For example, six running
            // robots on MonthDemo (limit 5) trigger the message, at most once a minute.
            if (_сountRunsRobot > _сountMaxRunsRobot && _lastTimeInform.AddSeconds(60) <= DateTime.Now) {
                _lastTimeInform = DateTime.Now;
                string messageToTescTarif = "" + LanguageModel.GetString(LanguageLogicKey.TariffPlanKey) + " " + _curDef.ToString() + ", " + "" + LanguageModel.GetString(LanguageLogicKey.MaxQtyRobotsKey) + " " + _сountMaxRunsRobot.ToString();
                absTerminal.Raise_AddMessage(messageToTescTarif, "");
                absTerminal.Raise_OnSomething(messageToTescTarif, false);
            }

            sWatchAll.Elapsed.TotalMilliseconds.ToString();
            sWatchAll.Stop();
            MainSettingProp.CommonTimeJob = sWatchAll.Elapsed.TotalMilliseconds.ToString();
            // Taken after all robots were processed, so a change made during this pass is seen as
            // a toggle in the next one.
            _isChangeCommision = MainSettingProp.CommonTradingSet.ComissionCommon.UseComisForProfitLoss;
        }

        /// <summary>
        /// Returns false for the Trial and MonthDemo plans and true for every other plan.
        /// </summary>
        private bool CheckLicenseScaners() {
            if (_curDef == EnumPlans.Trial || _curDef == EnumPlans.MonthDemo) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resyncs only when the two lists differ in length; lists of equal length with different
        /// items are left as they are. Off the UI thread the update is queued on the dispatcher.
        /// </summary>
        private void AddObservCollDealForDetailsDtgd(TradesOpen tradesOpen) {
            if (tradesOpen != null && tradesOpen.Deals.Count != tradesOpen.DealsForRowDetails.Count) {
                if (_mainDispatcher.CheckAccess()) {
                    UpdateInfo(tradesOpen);
                }
                else {
                    _mainDispatcher.BeginInvoke(
                        new Action(() => { UpdateInfo(tradesOpen); }),
                        DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// Two-pass sync using Equals. First it appends deals missing from DealsForRowDetails, then
        /// it walks backwards removing detail rows that are no longer in Deals, which keeps the
        /// indexes valid. With Deals [A,B,C] and details [A,D], the list becomes [A,D,B,C] and then
        /// [A,B,C]. Exceptions are swallowed.
        /// </summary>
        private static void UpdateInfo(TradesOpen tradesOpen) {
            try {
                TradesOpen tr = tradesOpen;
                for (int i = 0; i < tr.Deals.Count; i++) {
                    bool add = true;
                    for (int j = 0; j < tr.DealsForRowDetails.Count; j++) {
                        if (tr.DealsForRowDetails[j].Equals(tr.Deals[i])) {
                            add = false;
                        }
                    }

                    if (add) {
                        tr.DealsForRowDetails.Add(tr.Deals[i]);
                    }
                }

                for (int i = tr.DealsForRowDetails.Count - 1; i >= 0; i--) {
                    bool delete = true;
                    for (int j = 0; j < tr.Deals.Count; j++) {
                        if (tr.Deals[j].Equals(tr.DealsForRowDetails[i])) {
                            delete = false;
                        }
                    }

                    if (delete) {
                        tr.DealsForRowDetails.Remove(tr.DealsForRowDetails[i]);
                    }
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        ///     Метод определяет текущий тарифный план и максимальное количество роботов,
        ///     которые пользователь может запустить.
        /// </summary>
        private void CheckEtsLicense() {
            // Maps the plan to the number of robots that may run: Trial 0, MonthDemo 5,
            // MonthComplete 50, Unlimited and VIP 1000000. Any other plan keeps the reset value of
            // 0, so every running robot then exceeds the limit.
            _curDef = DefSystem.GetDef();
            _сountMaxRunsRobot = 0;
            if (_curDef == EnumPlans.Trial) {
                _сountMaxRunsRobot = 0;
            }

            if (_curDef == EnumPlans.MonthDemo) {
                _сountMaxRunsRobot = 5;
            }

            if (_curDef == EnumPlans.MonthComplete) {
                _сountMaxRunsRobot = 50;
            }

            if (_curDef == EnumPlans.Unlimited || _curDef == EnumPlans.VIP) {
                _сountMaxRunsRobot = 1000000;
            }
        }

        #region Сохранить стратегию

        /// <summary>
        ///     Метод сохраняет стратегии
        /// </summary>
        /// <param name="path">путь для сохранения</param>
        public void SaveStratety(string path) {
            // For each strategy, it takes the copy from RemoveVirtualDealsFromTradeListBeforeSave,
            // gives each copied robot an empty Statistic and an empty TradeList, and writes the
            // copies to _path. The file name uses the original item's Stratetgy, because the copy
            // has none set.
            for (int i = 0; i < RobotsItemList.Count; i++) {
                RobotsItem rob = RobotsItemList[i];
                RobotsItem item = RemoveVirtualDealsFromTradeListBeforeSave(rob);

                if (item.BaseRobotModelList != null) {
                    for (int j = 0; j < item.BaseRobotModelList.Count; j++) {
                        item.BaseRobotModelList[j].StatisticRobot = new Statistic();
                        item.BaseRobotModelList[j].TradeList.Clear();
                    }

                    history.SaveBaseRobotModel(item.BaseRobotModelList, _path, "\\" + rob.Stratetgy.NameStratetgy + ".xml");
                }
            }
        }

        /// <summary>
        ///     Метод копирует трейдлист и удаляет из него виртуальные сделки
        /// </summary>
        /// <param name="item">Объект стратегия</param>
        public RobotsItem RemoveVirtualDealsFromTradeListBeforeSave(RobotsItem item) {
            // Builds a new RobotsItem holding robots made by the BaseRobotModel copy constructor.
            // It then removes null entries and pretrade-emulation deals from each copy's
            // TradeList, walking backwards so RemoveAt does not shift entries still to be checked.
            RobotsItem robotsItem = new RobotsItem();

            for (int i = 0; i < item.BaseRobotModelList.Count; i++) {
                BaseRobotModel robot = new BaseRobotModel(item.BaseRobotModelList[i]);
                robotsItem.BaseRobotModelList.Add(robot);
            }

            if (robotsItem.BaseRobotModelList != null) {
                for (int i = 0; i < robotsItem.BaseRobotModelList.Count; i++) {
                    BaseRobotModel brm = robotsItem.BaseRobotModelList[i];
                    for (int j = brm.TradeList.Count - 1; j >= 0; j--) {
                        if (brm.TradeList[j] == null || brm.TradeList[j].IsPretradeEmulationDeal) {
                            brm.TradeList.RemoveAt(j);
                        }
                    }
                }
            }

            return robotsItem;
        }

        #endregion

        public void ScriptRun(RobotsItem robotItem) {
            ObservableCollection<BaseRobotModel> observableCollection = robotItem.BaseRobotModelList;

            // Without a push connection, no robot is processed. Every robot in the strategy is
            // marked not subscribed and not loaded, with the not-connected status, in the else
            // branch.
            if (absTerminal.IsPushConnect) {
                StatisticRobotsModel statRobots = new StatisticRobotsModel();
                int row = 0;
                for (int i = 0; i < observableCollection.Count; i++) {
                    BaseRobotModel robot = observableCollection[i];
                    try {
                        // A running robot with three or more unanswered transactions is stopped.
                        // It gets a personal log entry and an important alert, its counter is
                        // reset, and nothing more is done for it in this pass.
                        if (robot.IsRun && robot.CountUnknow >= 3) {
                            PersonalLog personalLog = new PersonalLog();
                            personalLog.ClientCode = robot.ClientCode;
                            personalLog.DateTimeMessage = absTerminal.TimeServer;
                            personalLog.NameStatetgy = robot.NameScript;
                            personalLog.NameRobot = robot.Name;
                            personalLog.NumberMessage = robot.PersonalLogs.Count + 1;
                            personalLog.Message = "" + LanguageModel.GetString(LanguageLogicKey.QtyTradesWithoutResponseKey);
                            robot.PersonalLogs.Insert(0, personalLog);
                            robot.Raise_OnAddPersonalLog(personalLog);
                            robot.CountUnknow = 0;
                            robot.IsRun = false;
                            absTerminal.Raise_OnSomething("" + LanguageModel.GetString(LanguageLogicKey.StopRobotKey), false);
                            absTerminal.Raise_AlertSignals(EnumNotice.SignalFromScript, new NoticeModel {
                                Account = robot.ClientCode,
                                Comment = "" + LanguageModel.GetString(LanguageLogicKey.StopRobotKey),
                                Time = absTerminal.TimeServer,
                                NameRobot = robot.Name,
                                Version = robot.ScriptVersion,
                                NameStrategy = robot.NameScript,
                                IsImportantMessage = true
                            });
                            continue;
                        }

                        //запущен ли терминал
                        AbstractTerminal terminal =
                            absTerminal.GetTerminal(robot);
                        // A terminal that is not connected or not loaded resets the robot's
                        // subscription, tick and emulation flags and skips the robot. Multi-run
                        // scripts also drop their accepted parameters so they start fresh after
                        // the terminal reconnects.
                        if (!terminal.IsConnect || !terminal.IsLoad) {
                            robot.ExceptionJob = CfgBelbeNor.ExceptionJobNotConnect;
                            robot.IsSubscibeQuote = false;
                            robot.IsTickLoad = false;
                            robot.IsPretradeEmulationEnd = false;
                            //сбросить мультиплей
                            if (robot.IsNotCalculationScript) {
                                robot.IsAcceptNewParamScript = false;
                            }

                            continue;
                        }

                        // A server time in year 1 or earlier means no exchange time has arrived.
                        // The robot is skipped unless it ignores exchange time and has at least
                        // one time window of its own.
                        if (absTerminal.TimeServer.Year <= 1) {
                            //если биржа не торгует, то мы ничего не пересчитываем               
                            if (!robot.TimeTradeModel.IgnorTimeExchange || robot.TimeTradeModel.TimeOpenPozModelslist.Count == 0) {
                                robot.ExceptionJob = CfgBelbeNor.ExceptionJobNotConnectTime;
                                continue;
                            }
                        }

                        //подключилась, ставим текущую позу
                        if (!robot.IsRun) {
                            robot.ExceptionJob = CfgBelbeNor.ExceptionJobIsNotRun;
                            terminal.CommonLogic.GetCurPosition(robot);
                            //сбросить мультиплей
                            if (robot.IsNotCalculationScript && !robot.IsCreateNewInstanceScriptAfterStop) {
                                robot.IsCreateNewInstanceScriptAfterStop = true;
                                robot.ScriptRobot = new LogicRm();
                                robot.ScriptRobot.GetType().GetFields();
                                robot.IsAcceptNewParamScript = false;
                                robot.RiskRobotModel.ClearCopyParam();
                            }
                        }

                        //запущен
                        if (robot.IsRun) {
                            robot.Raise_UpdateChart(_mainDispatcher);
                            robot.IsCreateNewInstanceScriptAfterStop = false;
                            _сountRunsRobot++;
                            row++;
                            if (_сountRunsRobot > _сountMaxRunsRobot) {
                                robot.ExceptionJob = CfgBelbeNor.ExceptionJobAnotherTarif;
                                continue;
                            }
                        }

                        if (robot.IsRun && !string.IsNullOrEmpty(robot.ClientCode) && terminal.IsConnect) {
                            // The no-callback status is cleared only when none of the robot's
                            // trades still has an Active open or close status.
                            if (robot.ExceptionJob == CfgBelbeNor.ExceptionJobNoCallBack) {
                                bool clear = false;
                                for (int j = robot.TradeList.Count - 1; j >= 0; j--) {
                                    if (robot.TradeList[j].StatusOpen ==
                                        EnumOrderStatus.Active || robot.TradeList[j].StatusClose ==
                                        EnumOrderStatus.Active) {
                                        clear = true;
                                    }
                                }

                                if (!clear) {
                                    robot.ExceptionJob = "";
                                }
                            }

                            //робот запущен
                            terminal.SubScribeTickAndQuote(robot);
                            if (robot.IsTickLoad) {
                                //массив с данными по заявкам
                                //список баз. инструментов менялся только здесь. Если паника-то закрыть всю позу.
                                terminal.GetStatusAndBalanceOrder(robot);
                                //базовые инструменты и соответственно позы могут меняться только здесь. Через журнал сделок
                                //еще раз перепроигрываем заявки, стопы. Результат список инструментов
                                if (robot.TradeList.Count > 0 && (IsTradeInstrument(robot) || robot.TimeTradeModel.IgnorTimeExchange &&
                                    robot.TimeTradeModel.TimeOpenPozModelslist.Count > 0)) {
                                    terminal.CommonLogic.GetCurPosition(robot);
                                    if (robot.TypeRobot != EnumTradingMode.Paper) {
                                        terminal.ExecutePartialOrders(robot);
                                    }

                                    terminal.SetDealTradeList(robot);
                                    terminal.GetPositionFromTradeList(robot);
                                    terminal.CommonLogic.DeactivationLogic(robot);
                                }
                                else {
                                    //если трейдлист есть, а позы нетм то считаем что поза равна трейд листу
                                    robot.FinInfoBaseInstruments.Positions.Clear();
                                    terminal.CommonLogic.GetCurPosition(robot);
                                    terminal.GetPositionFromTradeList(robot);
                                    if (robot.TradeList.Count == 0) {
                                        robot.TypeOpenPos = EnumTypeOpenPos.IsClose;
                                    }
                                }

                                //стакан котировок для каждого инструмента мы обновляем только здесь. 
                                //Количество инструментов отработанных= количество обновленных стаканов
                                //цена стопов открытия, канал и тд для каждого инструмента. считается только в процессе обработки скрипта(выше),
                                //остальное за рамками. Например, гэп.
                                //остальные параметры, особенно канал прикидочный для каждого инструмента обновляется перед расчетом
                                //количество стопов равно количеству инструментов.Передвижения стопов. Для трейлинга суммарно 
                                // триггер и цена. 

                                // текущая поза, а точнее количество лотов 
                                // каждый отработанный инструмент формирует сигналы. Выход из продолжительного не рассчитанного состояния, 
                                //не рассчитанного состояния: (1) ошибка пересчета; (2) запущена в спящем режиме
                                CheckInfoFromTableToRobot(robot);
                                // если трейдлист пустой или если все сделки закрыты, то как только отработаны днем контрольные параметры, то перемещ стопов не трогаем
                                //не открываемся. Ночью как обычно


                                if (!terminal.CommonLogic.JobWithTradeList(robot)) {
                                    if (!robot.IsPretradeEmulationEnd && !robot.IsNotCalculationScript) {
                                        robot.ScriptRobot = new LogicRm();
                                        robot.ScriptRobot.GetType().GetFields();
                                        robot.IsAcceptNewParamScript = false;
                                        robot.RiskRobotModel.ClearCopyParam();
                                        robot.TmpCol.Clear();
                                    }

                                    //очищаем статистику дневную, если небольшой набор
                                    if (!robot.IsNotCalculationScript && !robot.IsPretradeEmulationEnd && robot.StatisticDay is StatisticDayModel) {
                                        ((StatisticDayModel) robot.StatisticDay).ClearStatistic(true);
                                    }

                                    //запускаем логику модификации стопов и экзит
                                    if (robot.ExceptionJob != CfgBelbeNor.ExceptionJobSelectNotActiveAccount
                                        && robot.ExceptionJob != CfgBelbeNor.ExceptionJobNotTick
                                        && robot.ExceptionJob != CfgBelbeNor.ExceptionJobNoCallBack
                                        && robot.ExceptionJob != CfgBelbeNor.ExceptionJobTime
                                        && !string.IsNullOrEmpty(robot.RiskRobotModel.Status)
                                        && !string.IsNullOrEmpty(robot.RiskRobotModel.Status)) {
                                        // The risk status is copied into ExceptionJob unless one
                                        // of the four blocking statuses is already set. It is
                                        // cleared when the stop time has passed with no StopBar,
                                        // or when StopBar is below IndexBar + 1; StopBar 10 at
                                        // IndexBar 10 clears it.
                                        robot.ExceptionJob = robot.RiskRobotModel.Status;
                                        if (robot.RiskRobotModel.StopRobotDateTime < absTerminal.TimeServer && robot.RiskRobotModel.StopBar == 0
                                            || robot.RiskRobotModel.StopBar > 0 && robot.RiskRobotModel.StopBar < robot.ScriptRobot.IndexBar + 1) {
                                            robot.RiskRobotModel.Status = "";
                                        }
                                    }

                                    if (robot.ExceptionJob == CfgBelbeNor.ExceptionJobTime) {
                                        new CommonTimeWork().CheckJobTime(robot, terminal.TimeServer);
                                    }

                                    // The robot is handed on, with the settings, its service
                                    // properties and the dispatcher, to a new MainLogikSetting.
                                    new MainLogikSetting(_mainSettingProp, robot, SetServiceProperties(robot), _mainDispatcher);
                                }
                                else {
                                    // When the trade list is still being processed, a robot whose
                                    // instrument is not trading gets a status only if it has none
                                    // yet.
                                    if (!IsTradeInstrument(robot) && string.IsNullOrEmpty(robot.ExceptionJob)) {
                                        robot.ExceptionJob = CfgBelbeNor.ExceptionJobNotTradeInstr;
                                    }
                                }
                            }
                            else {
                                // Without tick data, pretrade emulation is reset so it runs again
                                // once data arrives.
                                robot.IsPretradeEmulationEnd = false;
                                robot.ExceptionJob = CfgBelbeNor.ExceptionJobNotData;
                            }
                        }
                        else {
                            robot.IsPretradeEmulationEnd = false;
                        }

                        //добавляем в статистику
                        if (robot.TypeRobot == EnumTradingMode.Ets) {
                            statRobots.RealStatistic.CountRobots += 1;
                            statRobots.RealStatistic.ProfitLossReal += robot.StatisticRobot.RealNetProfitLoss;
                            statRobots.RealStatistic.ProfitLoss += robot.StatisticRobot.NetProfitLoss;
                            if (robot.IsRun) {
                                statRobots.RealStatistic.UseRobots += 1;
                            }

                            statRobots.RealStatistic.Trades += robot.StatisticRobot.CountDeals;
                            statRobots.RealStatistic.ProfitTrades += robot.StatisticRobot.ProfitDeals;
                        }

                        if (robot.TypeRobot == EnumTradingMode.Paper) {
                            statRobots.PaperStatistic.CountRobots += 1;
                            statRobots.PaperStatistic.ProfitLossReal += robot.StatisticRobot.RealNetProfitLoss;
                            statRobots.PaperStatistic.ProfitLoss += robot.StatisticRobot.NetProfitLoss;
                            if (robot.IsRun) {
                                statRobots.PaperStatistic.UseRobots += 1;
                            }

                            statRobots.PaperStatistic.Trades += robot.StatisticRobot.TradeDealsList.Count;
                            statRobots.PaperStatistic.ProfitTrades += robot.StatisticRobot.ProfitDeals;
                        }
                    }
                    catch (Exception e) {
                        absTerminal.Raise_OnSomething(
                            "" + LanguageModel.GetString(LanguageLogicKey.ErrorCalcRobotKey) + " " + robot.Name + " (" + robotItem.Stratetgy.NameStratetgy + "): " + e.Message, false);
                    }
                }

                // The totals are copied into the strategy's statistics, with profit and loss
                // rounded to 8 decimals. Robots skipped earlier by continue do not appear in these
                // counts.
                robotItem.StatistcRobots.RealStatistic.CountRobots = statRobots.RealStatistic.CountRobots;
                robotItem.StatistcRobots.RealStatistic.ProfitLossReal = Math.Round(statRobots.RealStatistic.ProfitLossReal, 8);
                robotItem.StatistcRobots.RealStatistic.ProfitLoss = Math.Round(statRobots.RealStatistic.ProfitLoss, 8);
                robotItem.StatistcRobots.RealStatistic.UseRobots = statRobots.RealStatistic.UseRobots;
                robotItem.StatistcRobots.RealStatistic.Trades = statRobots.RealStatistic.Trades;
                robotItem.StatistcRobots.RealStatistic.ProfitTrades = statRobots.RealStatistic.ProfitTrades;

                robotItem.StatistcRobots.PaperStatistic.CountRobots = statRobots.PaperStatistic.CountRobots;
                robotItem.StatistcRobots.PaperStatistic.ProfitLossReal = Math.Round(statRobots.PaperStatistic.ProfitLossReal, 8);
                robotItem.StatistcRobots.PaperStatistic.ProfitLoss = Math.Round(statRobots.PaperStatistic.ProfitLoss, 8);
                robotItem.StatistcRobots.PaperStatistic.UseRobots = statRobots.PaperStatistic.UseRobots;
                robotItem.StatistcRobots.PaperStatistic.Trades = statRobots.PaperStatistic.Trades;
                robotItem.StatistcRobots.PaperStatistic.ProfitTrades = statRobots.PaperStatistic.ProfitTrades;
            }
            else {
                if (!absTerminal.IsPushConnect) {
                    foreach (BaseRobotModel robot in observableCollection) {
                        robot.IsSubscibeQuote = false;
                        robot.IsTickLoad = false;
                        robot.IsPretradeEmulationEnd = false;
                        robot.ExceptionJob = CfgBelbeNor.ExceptionJobNotPushConnect;
                    }
                }
            }
        }

        /// <summary>
        /// Before pretrade emulation ends, this returns true. After it, it returns false when the
        /// security is not trading or its last price is below 1e-10 in absolute value, which treats
        /// a zero price as no market.
        /// </summary>
        public bool IsTradeInstrument(BaseRobotModel brm) {
            //у нас не мертвая позиция.
            //не учитываем ночью, виртуальную позицию
            if (brm.IsPretradeEmulationEnd) {
                if (!brm.FinInfoBaseInstruments.FinInfo.Security.IsTrade || Math.Abs(brm.FinInfoBaseInstruments.FinInfo.Security.LastPrice) < 0.0000000001) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Re-fetches money limits when the client code changed and positions when the client code
        /// or instrument changed. It sets the securities once, fills each module table list from
        /// storage only while it is empty, and replaces the module securities when the counts
        /// differ. Any exception is swallowed, so a failure leaves the earlier references in place.
        /// </summary>
        public void CheckInfoFromTableToRobot(BaseRobotModel brm) {
            try {
                if (brm.TableData.MoneyLimits == null || brm.TableData.MoneyLimits.ClientCode != brm.ClientCode) {
                    brm.TableData.MoneyLimits = absTerminal.GetImoneyItem(brm.ClientCode, brm.Account, false);
                }

                if (brm.TableData.Positions == null || brm.TableData.Positions.ClientCode != brm.ClientCode
                    || brm.TableData.Positions.Symbol != brm.Instrument) {
                    brm.TableData.Positions = absTerminal.GetPositionItem(brm.ClientCode, brm.Account, brm.Instrument,
                        brm.TypeClassCode);
                }

                if (brm.TableData.Securuties == null) {
                    brm.TableData.AllCryptoSymbols = dataStorage.AllCryptoSymbols;
                    brm.TableData.Securuties = dataStorage.CurrentParamModelList;
                    brm.TableDataForModul.AllCryptoSymbols = dataStorage.AllCryptoSymbols;
                }

                if (brm.TableDataForModul.MoneyLimits.Count == 0) {
                    brm.TableDataForModul.MoneyLimits = dataStorage.MoneyLimits;
                }

                if (brm.TableDataForModul.Positions.Count == 0) {
                    brm.TableDataForModul.Positions = dataStorage.Positions;
                }

                if (brm.TableDataForModul.Stops.Count == 0) {
                    brm.TableDataForModul.Stops = dataStorage.StopOrderList;
                }

                if (brm.TableDataForModul.Orders.Count == 0) {
                    brm.TableDataForModul.Orders = dataStorage.OrdersList;
                }

                if (brm.TableDataForModul.Deals.Count == 0) {
                    brm.TableDataForModul.Deals = dataStorage.DealsList;
                }

                if (brm.TableDataForModul.Securuties.Count != dataStorage.CurrentParamModelList.Count) {
                    brm.TableDataForModul.Securuties = dataStorage.CurrentParamModelList;
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Sets IsRealAction to true and copies the server time and the robot's trading type,
        /// account and client code.
        /// </summary>
        private ServicePropertiesModel SetServiceProperties(BaseRobotModel brm) {
            return new ServicePropertiesModel {
                ServerTime = absTerminal.TimeServer,
                IsRealAction = true,
                TypeTorg = brm.TypeTorg,
                Account = brm.Account,
                ClientCode = brm.ClientCode
            };
        }

        /// <summary>
        /// Security, glass, commission and candle window are reloaded only when the security is
        /// missing or its symbol or class no longer matches the robot. This also clears
        /// IsManySymbols and sets the group-update flag once a class code is known.
        /// </summary>
        public void SetParamForBaseRobotModel(BaseRobotModel brm) {
            //устанавливаем данные об инструменте
            //Если значения все точно не тронуты
            if (brm.FinInfoBaseInstruments.FinInfo.Security == null ||
                (brm.FinInfoBaseInstruments.FinInfo.Security.Symbol != brm.Instrument || brm.FinInfoBaseInstruments.FinInfo.Security.ClassCode !=
                 brm.TypeClassCode)) {
                brm.IsManySymbols = false;

                //информация по инструменту
                ISecurity security = absTerminal.GetSecurity(brm.Instrument, brm.TypeClassCode);
                brm.FinInfoBaseInstruments.FinInfo.Security = security;
                //параметры по инструменту
                Glass glass = GetAllGlass(brm.Instrument, brm.TypeClassCode);
                if (glass != null) {
                    //котировки (стакан) по инструментам и нужно дополнять стакан
                    brm.FinInfoBaseInstruments.FinInfo.GlassFull = glass.QuotationsFull;
                    brm.FinInfoBaseInstruments.FinInfo.QuotationsBuy = glass.QuotationsBuy;
                    brm.FinInfoBaseInstruments.FinInfo.QuotationsSell = glass.QuotationsSell;
                }


                SetParamSecurity(brm.FinInfoBaseInstruments.FinInfo);
                brm.FinInfoBaseInstruments.FinInfo.SetComissionOnConatract(brm, MainSettingProp);
                //используем временной диапазон для свечек
                if (brm.OrderOpenCloseType.ChartService.IsUseTimePeriodForDataCandle) {
                    brm.FinInfoBaseInstruments.FinInfo.TimeStartData = brm.OrderOpenCloseType.ChartService.StartTimePeriodForDataCandle;
                    brm.FinInfoBaseInstruments.FinInfo.TimeEndData = brm.OrderOpenCloseType.ChartService.EndTimePeriodForDataCandle;
                }
                else {
                    brm.FinInfoBaseInstruments.FinInfo.TimeStartData = default(DateTime);
                    brm.FinInfoBaseInstruments.FinInfo.TimeEndData = default(DateTime);
                }

                if (brm.FinInfoBaseInstruments.FinInfo.Security?.ClassCode != null) {
                    _isUpdateSymbolsOrAccountForGroups = true;
                }
            }

            // A commission mode toggled since the last pass reapplies the contract commission even
            // when the security did not change.
            if (_isChangeCommision != MainSettingProp.CommonTradingSet.ComissionCommon.UseComisForProfitLoss) {
                brm.FinInfoBaseInstruments.FinInfo.SetComissionOnConatract(brm, MainSettingProp);
            }

            brm.FinInfoBaseInstruments.FinInfo.Account = brm.Account;
            brm.FinInfoBaseInstruments.FinInfo.ClientCode = brm.ClientCode;
            // Fills the glass later if it was still empty when the security was set.
            if (brm.FinInfoBaseInstruments.FinInfo.GlassFull == null || brm.FinInfoBaseInstruments.FinInfo.GlassFull.Count == 0) {
                Glass glass = GetAllGlass(brm.Instrument, brm.TypeClassCode);
                if (glass != null) {
                    //котировки (стакан) по инструментам и нужно дополнять стакан
                    brm.FinInfoBaseInstruments.FinInfo.GlassFull = glass.QuotationsFull;
                    brm.FinInfoBaseInstruments.FinInfo.QuotationsBuy = glass.QuotationsBuy;
                    brm.FinInfoBaseInstruments.FinInfo.QuotationsSell = glass.QuotationsSell;
                }
            }

            // With the candle window switched off, a window left over from before (year above 1)
            // is cleared back to default dates.
            if (!brm.OrderOpenCloseType.ChartService.IsUseTimePeriodForDataCandle) {
                if ((brm.FinInfoBaseInstruments.FinInfo.TimeStartData).Year > 1) {
                    brm.FinInfoBaseInstruments.FinInfo.TimeStartData = default(DateTime);
                    brm.FinInfoBaseInstruments.FinInfo.TimeEndData = default(DateTime);
                }
            }

            SetParamSecurity(brm.FinInfoBaseInstruments.FinInfo);

            //если робот не мультиконнектор, то помечаем так
            brm.IsManyConnectors = false;
        }

        /// <summary>
        ///     Метод выдает объект с скриптом 
        /// </summary>
        /// <param name="stratetgy">Стратегия</param>
        /// <returns>Объект скрипта</returns>
        public Script GetScriptFromInstance(StratetgyItem stratetgy) {
            // Returns a new LogicRm no matter which strategy is passed.
            return new LogicRm();
        }

        /// <summary>
        ///     Метод добавляет к инструментам Стаканы
        /// </summary>
        private Glass GetAllGlass(string symbol, string classCode) {
            // Linear search over the shared glasses that skips null entries and blank symbols or
            // classes. It returns the first match on both symbol and class, or null, which callers
            // check.
            foreach (Glass glass in storage.Glasses) {
                if (glass != null && !string.IsNullOrEmpty(glass.Symbol) && !string.IsNullOrEmpty(glass.ClassCode)
                    && glass.Symbol == symbol && glass.ClassCode == classCode) {
                    return glass;
                }
            }

            return null;
        }

        /// <summary>
        ///     Метод устанавливает информацию о финансовом инструменте
        /// </summary>
        /// <param name="finInfo"></param>
        private void SetParamSecurity(FinInfoInstrument finInfo) {
            // With no security, finInfo keeps its previous Symbol and ClassCode.
            if (finInfo.Security != null) {
                ISecurity security = finInfo.Security;
                finInfo.Symbol = security.Symbol;
                finInfo.ClassCode = security.ClassCode;
            }
        }

        /// <summary>
        ///     Метод записывает сообщение в личный журнал робота и оповещает об этом.
        /// </summary>
        /// <param name="message">Сообщение </param>
        /// <param name="robot">Объект скрипта</param>
        /// <param name="isOnlyPersonal"></param>
        public void SetLogRobotOnandOff(string message, BaseRobotModel robot, bool isOnlyPersonal = false) {
            // The entry number is the log count plus one, taken before the insert, and the newest
            // entry goes first. For four existing entries the new one is number 5, and
            // CountPersonalLogs becomes 5.
            PersonalLog personalLog = new PersonalLog();
            personalLog.ClientCode = robot.ClientCode;
            personalLog.DateTimeMessage = absTerminal.TimeServer;
            personalLog.NameStatetgy = robot.NameScript;
            personalLog.NameRobot = robot.Name;
            personalLog.NumberMessage = robot.PersonalLogs.Count + 1;
            personalLog.Message = message;
            robot.PersonalLogs.Insert(0, personalLog);
            robot.CountPersonalLogs = robot.PersonalLogs.Count;
            robot.Raise_OnAddPersonalLog(personalLog);
        }
    }
}
