/*
 * Gathers the program's terminals, Quik, Transaq, IB TWS and the lists of user and crypto
 * adapters, and offers lookups over the shared tables they write into. Terminals is rebuilt on
 * each access from the three properties and both lists, skipping nulls, so Connect, Disconnect and
 * account lookups see the current set. ConnectTable swaps the table references for the DataStorage
 * collections; rows written before that stay in the replaced lists. Messages reach the UI only
 * through the events raised by the Raise_ methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Adapter.IbTws;
using Adapter.Quik;
using Adapter.TransaqConnector;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Table;
using BelbeNor.Terminals;
using ScriptSolution.Model;

namespace Adapter
{
    /// <summary>
    /// Все терминалы программы и общие таблицы (текущие параметры, заявки, стоп-заявки, сделки,
    /// позиции, лимиты), в которые пишут все терминалы.
    /// </summary>
    public class AllTerminals
    {
        /// <summary>
        /// Taken once for the type from DataStorage.Instance; ConnectTable reads its collections.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        public QuikClass Quik { get; set; }
        public TransaqConnectorClass TrCon { get; set; }
        public IbTwsClass IbTws { get; set; }
        public List<AbstractTerminal> UserAdapters { get; set; } = new List<AbstractTerminal>();
        public List<AbstractTerminal> CryptoAdapters { get; set; } = new List<AbstractTerminal>();

        public MainSettingsModel MainSettings { get; set; }
        public Dispatcher MainDispatcher { get; set; }
        /// <summary>
        /// Нажата кнопка "Подключить".
        /// </summary>
        public bool IsPushConnect { get; set; }

        public ObservableList<ISecurity> CurrentList { get; set; } = new ObservableList<ISecurity>();
        public ObservableList<IOrders> OrdersList { get; set; } = new ObservableList<IOrders>();
        public ObservableList<IStop> StopOrderList { get; set; } = new ObservableList<IStop>();
        public ObservableList<IDeals> DealList { get; set; } = new ObservableList<IDeals>();
        public ObservableCollection<IPositionSymbol> Positions { get; set; } = new ObservableCollection<IPositionSymbol>();
        public ObservableCollection<IMoneyLimit> MoneyLimits { get; set; } = new ObservableCollection<IMoneyLimit>();

        public event Action<string, bool> OnSomething;
        public event Action<string> OnWriteToLog;
        public event Action<string, string> OnAddMessage;
        public event Action<EnumNotice, NoticeModel> OnAlertSignals;

        /// <summary>
        /// Все созданные терминалы.
        /// </summary>
        private IEnumerable<AbstractTerminal> Terminals =>
            new AbstractTerminal[] { Quik, TrCon, IbTws }.Concat(UserAdapters).Concat(CryptoAdapters).Where(t => t != null);

        /// <summary>
        /// Built anew by GetAllTerminals on each read, so every read returns a fresh list.
        /// </summary>
        public IEnumerable<ITerminalInfo> AllTerminalInfos => GetAllTerminals();

        /// <summary>
        /// Время сервера: самое позднее из времен терминалов.
        /// </summary>
        public DateTime TimeServer => Terminals.Select(t => t.TimeServer).DefaultIfEmpty().Max();

        public DateTime GetServerTime() => TimeServer;

        /// <summary>
        /// Общие таблицы программы становятся таблицами хранилища данных, которые читает логика роботов.
        /// </summary>
        public void ConnectTable()
        {
            // References are replaced, not rows copied: rows already in the old lists do not move
            // into storage, and holders of the old list objects stop seeing new rows.
            CurrentList = dataStorage.CurrentParamModelList;
            OrdersList = dataStorage.OrdersList;
            StopOrderList = dataStorage.StopOrderList;
            DealList = dataStorage.DealsList;
            Positions = dataStorage.Positions;
            MoneyLimits = dataStorage.MoneyLimits;
        }

        /// <summary>
        /// A terminal that returns null settings adds nothing instead of failing the call.
        /// </summary>
        public List<ITerminalInfo> GetAllTerminals() =>
            Terminals.SelectMany(t => t.GetTerminalSetting() ?? new List<ITerminalInfo>()).ToList();

        /// <summary>
        /// Подключает терминалы, у которых есть используемые подключения.
        /// </summary>
        public void Connect()
        {
            // IsPushConnect is checked before each terminal, so clearing it while the loop runs
            // stops the remaining terminals from connecting.
            foreach (var terminal in Terminals.ToList())
            {
                if (!IsPushConnect)
                    return;
                // Terminals with no info marked IsUse are skipped; the bool returned by Connect is
                // not used here.
                if (terminal.GetTerminalSetting()?.Any(t => t.IsUse) == true)
                {
                    try
                    {
                        terminal.Connect();
                    }
                    catch (Exception ex)
                    {
                        // A failing terminal is reported and the loop goes on with the next one.
                        Raise_OnSomething(terminal.NameUserAdapter + ": " + ex.Message, false);
                    }
                }
            }
        }

        public void Disconnect()
        {
            foreach (var terminal in Terminals.ToList())
            {
                // A terminal is told to disconnect if it is connected or has an info in use, so
                // one in use but not connected gets the call as well.
                if (terminal.IsConnect || terminal.GetTerminalSetting()?.Any(t => t.IsUse) == true)
                {
                    try
                    {
                        terminal.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        Raise_OnSomething(terminal.NameUserAdapter + ": " + ex.Message, false);
                    }
                }
            }
        }

        public void SaveSetting()
        {
            foreach (var terminal in Terminals)
                terminal.SaveSettings();
        }

        /// <summary>
        /// Терминал, у которого есть пара счет/код клиента; если такой нет - Quik.
        /// </summary>
        public AbstractTerminal GetTerminal(BaseRobotModel robot) => GetTerminal(robot, robot.Account, robot.ClientCode);

        public AbstractTerminal GetTerminal(string account, string clientCode) => GetTerminal(null, account, clientCode);

        /// <summary>
        /// The robot argument takes no part in matching; terminals are tried in the order Quik,
        /// Transaq, IB TWS, user adapters, crypto adapters, and the first that holds the exact
        /// account and client-code pair wins.
        /// </summary>
        public AbstractTerminal GetTerminal(BaseRobotModel robot, string account, string clientCode)
        {
            foreach (var terminal in Terminals)
            {
                var infos = terminal.GetTerminalSetting();
                if (infos != null && infos.Any(i => i.AccountsPairs != null &&
                                                    i.AccountsPairs.Any(p => p.Account == account && p.ClientCode == clientCode)))
                    return terminal;
            }

            // Quik is returned even when it is null, so with no match a caller can get null.
            return Quik;
        }

        public List<AccountsPair> GetPairClienCodesAccount()
        {
            var pairs = new List<AccountsPair>();
            foreach (var info in GetAllTerminals())
            {
                if (info.AccountsPairs == null)
                    continue;
                foreach (var pair in info.AccountsPairs)
                {
                    // Pairs are deduplicated across terminals by account and client code; the
                    // first pair object seen is kept.
                    if (!pairs.Any(p => p.Account == pair.Account && p.ClientCode == pair.ClientCode))
                        pairs.Add(pair);
                }
            }

            return pairs;
        }

        public ISecurity GetSecurity(string symbol, string classCode) =>
            CurrentList.FirstOrDefault(s => s != null && s.Symbol == symbol && s.ClassCode == classCode);

        /// <summary>
        /// Distinct across all classes, so a symbol listed in two classes appears once.
        /// </summary>
        public IList<string> GetSeccodeList() => CurrentList.Where(s => s != null).Select(s => s.Symbol).Distinct().ToList();

        public IList<string> GetSeccodeList(string classCode) =>
            CurrentList.Where(s => s != null && s.ClassCode == classCode).Select(s => s.Symbol).Distinct().ToList();

        public IList<string> GetClasscodeList() => CurrentList.Where(s => s != null).Select(s => s.ClassCode).Distinct().ToList();

        /// <summary>
        /// The class code acts as a wildcard when either side has none: classCode "A" matches rows
        /// with "A" or an empty ClassCode, and an empty classCode matches any row.
        /// </summary>
        public IPositionSymbol GetPositionItem(string clientCode, string account, string symbol, string classCode) =>
            Positions.FirstOrDefault(p => p != null && p.ClientCode == clientCode && p.Account == account && p.Symbol == symbol &&
                                          (string.IsNullOrEmpty(classCode) || string.IsNullOrEmpty(p.ClassCode) || p.ClassCode == classCode));

        /// <summary>
        /// Денежный лимит клиента; счет сравнивается, если он есть у лимита и не задан isOnlyClientCode.
        /// </summary>
        public IMoneyLimit GetImoneyItem(string clientCode, string account, bool isOnlyClientCode) =>
            MoneyLimits.FirstOrDefault(m => m != null && m.ClientCode == clientCode &&
                                            (isOnlyClientCode || string.IsNullOrEmpty(m.Account) || m.Account == account));

        /// <summary>
        /// GetTerminal reads the robot's account, so brm must not be null; nothing is logged when
        /// the terminal found or its CommonLogic is null.
        /// </summary>
        public void AddNewPersonalLog(BaseRobotModel brm, string message) =>
            GetTerminal(brm)?.CommonLogic?._commonFunction.AddNewPersonalLog(brm, message);

        /// <summary>
        /// Each event is raised only when a handler is attached; otherwise the message is dropped.
        /// </summary>
        public void Raise_OnSomething(string message, bool isShowWinMessage = false) => OnSomething?.Invoke(message, isShowWinMessage);
        public void Raise_AddWriteToLog(string log) => OnWriteToLog?.Invoke(log);
        public void Raise_AddMessage(string message, string title) => OnAddMessage?.Invoke(message, title);
        public void Raise_AlertSignals(EnumNotice nameSignal, NoticeModel message) => OnAlertSignals?.Invoke(nameSignal, message);
    }
}
