/*
 * Base for terminal adapters: subclasses supply connecting, transactions and history, while this
 * class keeps the terminal's own tables and mirrors their rows into the program-wide tables of
 * AllTerminals. Connector threads put orders, deals, securities and ticks into concurrent queues;
 * once SetTableAllTerminals has run, a timer drains them every 100 ms into BaseTable, copies each
 * row into the shared tables on the main dispatcher thread and raises BaseMonitor events. Rows are
 * matched by key and replaced in place, so a repeated record updates its row instead of adding
 * one. Robot commands are forwarded to CommonLogic together with this terminal.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Adapter.Config;
using Adapter.Logic;
using Adapter.Logic.LogicServerHistory;
using Adapter.Model;
using BelbeNor;
using BelbeNor.CommonSettings;
using BelbeNor.Models.CryptoWallet;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Terminals;
using BelbeNor.UserConnector;
using ScriptSolution.Model;

namespace Adapter
{
    /// <summary>
    /// Базовый класс терминала (Quik, Transaq, IB TWS и пользовательские/крипто коннекторы).
    /// Держит состояние соединения, таблицы терминала, монитор событий и очереди, из которых
    /// данные коннекторов попадают в таблицы; команды роботов передает общей логике.
    /// </summary>
    public abstract class AbstractTerminal
    {
        /// <summary>
        /// Set by SetTableAllTerminals; while it is null, ToCommon does nothing and rows stay only
        /// in this terminal's tables.
        /// </summary>
        private AllTerminals _allTerminals;
        /// <summary>
        /// Created on the first SetTableAllTerminals call and reused by later calls, so one timer
        /// drains the queues.
        /// </summary>
        private Timer _queueTimer;
        /// <summary>
        /// 1 while a ProcessQueues pass runs, 0 otherwise; it is swapped with Interlocked so
        /// overlapping timer callbacks skip instead of running side by side.
        /// </summary>
        private int _isProcessQueues;
        /// <summary>
        /// Start of the current one-second window of CalcTransaction; its default value makes the
        /// first call open a new window.
        /// </summary>
        private DateTime _startSecondTransaction;

        public BaseMonitor BaseMon { get; } = new BaseMonitor();
        public BaseTableTerminal BaseTable { get; } = new BaseTableTerminal();
        public CommonLogic CommonLogic { get; set; }
        public QouteSubscribe QouteSubscribeClass { get; } = new QouteSubscribe();

        public bool IsConnect { get; set; }
        public bool IsLoad { get; set; }
        /// <summary>
        /// Пользователь нажал "Подключить" и еще не нажал "Отключить".
        /// </summary>
        public bool IsPushBtnConnect { get; set; }
        /// <summary>
        /// Терминал может быть поставщиком исторических данных.
        /// </summary>
        public bool IsSupplyData { get; set; }
        public bool IsUseSuppliesData { get; set; }
        public bool IsCommonTerminl { get; set; }
        public bool NotCalcPing { get; set; }
        public DateTime TimeServer { get; set; }
        public string NameUserAdapter { get; set; }
        public string PathSave { get; set; }
        public Dispatcher MainDispatcher { get; set; }
        public MainSettingsModel MainSettings { get; set; }

        public List<ITerminalInfo> ListTerminalInfo { get; set; } = new List<ITerminalInfo>();
        public List<SettingUserCon> UserConSetting { get; set; } = new List<SettingUserCon>();
        public List<SettingUserCon> CommonConSetting { get; set; } = new List<SettingUserCon>();
        /// <summary>
        /// Инструменты, выбранные пользователем для работы.
        /// </summary>
        public List<AvalibleInstrumentsModel> AvalibleInstruments { get; set; } = new List<AvalibleInstrumentsModel>();
        /// <summary>
        /// Все инструменты, которые дает терминал.
        /// </summary>
        public List<AvalibleInstrumentsModel> AllSymbols { get; set; } = new List<AvalibleInstrumentsModel>();
        public List<AllInstrForTrwModel> AllInstrForTrwModelList { get; set; } = new List<AllInstrForTrwModel>();

        /// <summary>
        /// Producers on any thread enqueue here while the timer thread dequeues; nothing reaches
        /// BaseTable until SetTableAllTerminals has started the timer.
        /// </summary>
        public ConcurrentQueue<IOrders> QueueOrders { get; } = new ConcurrentQueue<IOrders>();
        public ConcurrentQueue<IDeals> QueueDeals { get; } = new ConcurrentQueue<IDeals>();
        public ConcurrentQueue<ISecurity> QueueSecurities { get; } = new ConcurrentQueue<ISecurity>();
        public ConcurrentQueue<ITick> QueueTicks { get; } = new ConcurrentQueue<ITick>();

        #region Методы терминала

        public abstract bool Connect();
        public abstract void Disconnect();
        /// <summary>
        /// Отправка транзакции в терминал; возвращает id транзакции, "0" - не отправлена.
        /// </summary>
        public abstract string TransactionOrder(ParamOfTransactionModel paramOfTransaction);
        public abstract void ExecuteUserConnector(string path);
        public abstract void GetSymbolsSupplyData();
        public abstract List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData();
        public abstract Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart,
            DateTime dateEnd, int deep, ForeignInstrumentModel instr = null);

        public virtual List<SettingUserCon> GetUserConSetting() => UserConSetting;
        public virtual DateTime GetServerTime() => TimeServer;
        public virtual List<ITerminalInfo> GetTerminalSetting() => ListTerminalInfo;
        public virtual void AddTerminalSetting(ITerminalInfo setiing) => ListTerminalInfo.Add(setiing);
        public virtual void DelTerminalSetting(ITerminalInfo setiing) => ListTerminalInfo.Remove(setiing);
        public virtual void SaveSettings() { }
        public virtual void LoadSettings() { }
        /// <summary>
        /// The default ignores the robot and reports only this terminal's connection flag.
        /// </summary>
        public virtual bool GetConnecTerminalToServer(BaseRobotModel brm) => IsConnect;

        /// <summary>
        /// Терминал без своей подписки получает тики и котировки по общему потоку, поэтому
        /// данные для робота считаются загруженными.
        /// </summary>
        public virtual bool SubScribeTickAndQuote(BaseRobotModel brm)
        {
            brm.IsTickLoad = true;
            return true;
        }

        /// <summary>
        /// Unless a subclass overrides them, these return a faulted task, so awaiting them throws
        /// NotSupportedException whose message is the adapter name.
        /// </summary>
        public virtual Task<Result> WtihdrawWallet(WithdrawalModel withdrawalModel) =>
            Task.FromException<Result>(new NotSupportedException(NameUserAdapter));
        public virtual Task<Result<List<DepositAddress>>> GetDepositAddressWallet(UserWallet userWallet) =>
            Task.FromException<Result<List<DepositAddress>>>(new NotSupportedException(NameUserAdapter));
        public virtual Task<Result<List<AssetInfo>>> GetCryptoWallet(UserWallet userWallet) =>
            Task.FromException<Result<List<AssetInfo>>>(new NotSupportedException(NameUserAdapter));

        #endregion

        #region Команды роботов

        /// <summary>
        /// Все транзакции логики идут через этот метод; ошибка терминала пишется в журнал и дает "0".
        /// </summary>
        public string PreTransactionOrder(ParamOfTransactionModel par)
        {
            try
            {
                // Catching here keeps a subclass exception from reaching the caller; the monitor
                // message is sent with false as its second argument, and the result is the same
                // "0" as an unsent transaction.
                return TransactionOrder(par);
            }
            catch (Exception ex)
            {
                BaseMon.Raise_OnSomething(NameUserAdapter + ": ошибка отправки транзакции. " + ex.Message, false);
                return "0";
            }
        }

        public void SendTransaction(BaseRobotModel brm, InnerClassForTranslateParam inner) => CommonLogic.Execute(brm, inner, this);

        public void GetStatusAndBalanceOrder(BaseRobotModel brm)
        {
            // Refreshes orders, then stop orders, then the trade list, always in this order and
            // for this terminal.
            CommonLogic.GetStatusAndBalance(brm, this);
            CommonLogic.GetStatusAndBalanceStopsNew(brm, this);
            CommonLogic.WorkwithTradeList(brm, this);
        }

        public void ExecutePartialOrders(BaseRobotModel brm) => CommonLogic.ExecutePartialOrders(brm, this);
        public void SetDealTradeList(BaseRobotModel brm) => CommonLogic.SetDeals(brm);
        public void GetPositionFromTradeList(BaseRobotModel brm) => CommonLogic.GetPositionFromTradeList(brm);

        #endregion

        #region Таблицы

        public List<ISecurity> GetTableCurrentParam() => BaseTable.CurrentParamModelList;
        public List<IOrders> GetTableOrders() => BaseTable.OrdersList;
        public List<IStop> GetTableStopOrders() => BaseTable.StopsList;
        public List<IDeals> GetTableDeals() => BaseTable.DealsList;
        public List<IPositionSymbol> GetTablePositions() => BaseTable.Positions;
        public List<IMoneyLimit> GetTableMoneyLimits() => BaseTable.MoneyLimits;

        public ISecurity GetSecurity(string symbol, string classCode) =>
            BaseTable.CurrentParamModelList.FirstOrDefault(s => s != null && s.Symbol == symbol && s.ClassCode == classCode);

        /// <summary>
        /// Returns a new list, so a caller may change it without touching StopsList.
        /// </summary>
        public IList<IStop> GetStops(string clientCode, string account) =>
            BaseTable.StopsList.Where(s => s != null && s.ClientCode == clientCode && s.Account == account).ToList();

        /// <summary>
        /// Позиция Quik, принятая в общую таблицу позиций.
        /// </summary>
        public void SetPosIn(IPositionSymbol pos) => Replace(BaseTable.Positions, pos, p => SameAccount(p.Account, p.ClientCode, pos.Account, pos.ClientCode) && p.Symbol == pos.Symbol);

        /// <summary>
        /// Связывает таблицы терминала с общими таблицами программы и запускает разбор очередей.
        /// </summary>
        public void SetTableAllTerminals(AllTerminals allTerminals, Dispatcher dispatcher)
        {
            // Both are stored before the timer is created, so the first pass can already copy rows
            // into the shared tables on the right thread.
            _allTerminals = allTerminals;
            MainDispatcher = dispatcher;
            // ??= keeps the first timer on repeat calls; the first pass runs after 100 ms and then
            // every 100 ms on a thread-pool thread.
            _queueTimer ??= new Timer(_ => ProcessQueues(), null, 100, 100);
        }

        /// <summary>
        /// Переносит накопленные заявки, сделки, инструменты и тики из очередей в таблицы.
        /// Проход не начинается, пока не закончен предыдущий.
        /// </summary>
        private void ProcessQueues()
        {
            // Exchange returns the old flag: 1 means a pass is still running, so this tick returns
            // at once and the queued items wait for the next pass.
            if (Interlocked.Exchange(ref _isProcessQueues, 1) == 1)
                return;
            try
            {
                // Queues are drained in the order securities, orders, deals, ticks; each loop runs
                // until its queue is empty, so items added during the pass are taken as well.
                while (QueueSecurities.TryDequeue(out ISecurity sec))
                    AddSecurity(sec);
                while (QueueOrders.TryDequeue(out IOrders order))
                    AddOrder(order);
                while (QueueDeals.TryDequeue(out IDeals deal))
                {
                    // Deals are never replaced: one whose TradeId and ClassCode are already in
                    // DealsList is dropped, so its event is raised only once.
                    if (BaseTable.DealsList.Any(d => d.TradeId == deal.TradeId && d.ClassCode == deal.ClassCode))
                        continue;
                    BaseTable.DealsList.Add(deal);
                    // The shared table uses the same key with Replace, so a deal already there is
                    // overwritten rather than added twice.
                    ToCommon(all => all.DealList, deal, d => d.TradeId == deal.TradeId && d.ClassCode == deal.ClassCode);
                    BaseMon.Raise_AddDeals(deal, this);
                }
                while (QueueTicks.TryDequeue(out ITick tick))
                    BaseMon.Raise_AddAllTradeDealsOrTick(tick, this);
            }
            catch (Exception ex)
            {
                // An exception ends the pass: the item being handled is already dequeued and lost,
                // while items still queued wait for the next pass.
                BaseMon.Raise_OnSomething(NameUserAdapter + ": ошибка обработки данных. " + ex.Message, false);
            }
            finally
            {
                // Reset in finally so a failed pass does not block every later one.
                Interlocked.Exchange(ref _isProcessQueues, 0);
            }
        }

        public void AddSecurity(ISecurity sec)
        {
            // The key is Symbol plus ClassCode; a matching row is swapped for the new object, not
            // merged field by field.
            Replace(BaseTable.CurrentParamModelList, sec, s => s.Symbol == sec.Symbol && s.ClassCode == sec.ClassCode);
            ToCommon(all => all.CurrentList, sec, s => s.Symbol == sec.Symbol && s.ClassCode == sec.ClassCode);
        }

        public void AddOrder(IOrders order)
        {
            // The event is raised for replacements too, so listeners see every status change of an
            // order.
            Replace(BaseTable.OrdersList, order, o => o.OrderId == order.OrderId && o.ClassCode == order.ClassCode);
            ToCommon(all => all.OrdersList, order, o => o.OrderId == order.OrderId && o.ClassCode == order.ClassCode);
            BaseMon.Raise_AddOrders(order, this);
        }

        public void AddMoneyLimit(IMoneyLimit money)
        {
            // One predicate serves both tables so the local and shared rows are matched by the
            // same key: account, client code and currency.
            Func<IMoneyLimit, bool> same = m => SameAccount(m.Account, m.ClientCode, money.Account, money.ClientCode) && m.Currency == money.Currency;
            Replace(BaseTable.MoneyLimits, money, same);
            ToCommon(all => all.MoneyLimits, money, same);
        }

        public void AddPosition(IPositionSymbol pos)
        {
            // Unlike SetPosIn, the class code is part of the key, so one symbol in two classes
            // gives two rows.
            Func<IPositionSymbol, bool> same = p => SameAccount(p.Account, p.ClientCode, pos.Account, pos.ClientCode) && p.Symbol == pos.Symbol && p.ClassCode == pos.ClassCode;
            Replace(BaseTable.Positions, pos, same);
            ToCommon(all => all.Positions, pos, same);
        }

        /// <summary>
        /// Пара счет/код клиента терминала; повтор не добавляется.
        /// </summary>
        public void AddAccountPair(ITerminalInfo terminalInfo, string clientCode, string account)
        {
            // The collection is created on first use, so an info without pairs can still receive
            // one.
            terminalInfo.AccountsPairs ??= new System.Collections.ObjectModel.ObservableCollection<AccountsPair>();
            if (terminalInfo.AccountsPairs.Any(a => a.ClientCode == clientCode && a.Account == account))
                return;
            terminalInfo.AccountsPairs.Add(new AccountsPair
            {
                ClientCode = clientCode,
                Account = account,
                AccountClientCode = string.IsNullOrEmpty(account) ? clientCode : clientCode + " (" + account + ")"
            });
        }

        /// <summary>
        /// Инструмент от терминала: запоминается в списке всех инструментов, привязывается к
        /// выбранному пользователем инструменту; при isSort дерево инструментов группы sortBy
        /// обновляется через монитор.
        /// </summary>
        public void AddSortInst(ISecurity sec, string sortBy, bool isSort = true)
        {
            // Every instrument from the terminal is recorded, selected or not; an existing entry
            // keeps its ClassCodeVisible and only gets the new name and security.
            var symbol = AllSymbols.FirstOrDefault(a => a.Symbol == sec.Symbol && a.ClassCode == sec.ClassCode);
            if (symbol == null)
            {
                AllSymbols.Add(new AvalibleInstrumentsModel
                {
                    Symbol = sec.Symbol,
                    ShortName = sec.ShortName,
                    ClassCode = sec.ClassCode,
                    ClassCodeVisible = sortBy,
                    Security = sec
                });
            }
            else
            {
                symbol.ShortName = sec.ShortName;
                symbol.Security = sec;
            }

            // Only instruments the user selected reach the current-parameters table and, through
            // it, the shared table.
            if (AvalibleInstruments.Any(a => a.Symbol == sec.Symbol && a.ClassCode == sec.ClassCode))
                AddSecurity(sec);

            if (isSort)
                BaseMon.Raise_AddSortInstr(this, sec, sortBy);
        }

        /// <summary>
        /// Выбранные пользователем инструменты получают свои данные из списка всех инструментов
        /// и попадают в таблицу текущих параметров.
        /// </summary>
        public void ActivateSymbol()
        {
            foreach (var avalible in AvalibleInstruments.ToList())
            {
                var symbol = AllSymbols.FirstOrDefault(a => a.Symbol == avalible.Symbol && a.ClassCode == avalible.ClassCode);
                // Instruments the terminal has not reported yet, with no entry or no Security, are
                // skipped; a later call or AddSortInst picks them up.
                if (symbol?.Security == null)
                    continue;
                avalible.ShortName = symbol.Security.ShortName;
                avalible.Security = symbol.Security;
                AddSecurity(symbol.Security);
            }
        }

        #endregion

        #region Состояние

        /// <summary>
        /// Зеленый - подключен, желтый - подключение потеряно при нажатой кнопке подключения,
        /// белый - отключен.
        /// </summary>
        public void SetColor(ITerminalInfo terminalInfo)
        {
            // Green follows the info's own IsConnect, while yellow or white depends on this
            // terminal's IsPushBtnConnect.
            terminalInfo.ColorStatusConnection = terminalInfo.IsConnect
                ? ConfigTermins.ColorStatusConnectionGreen
                : IsPushBtnConnect ? ConfigTermins.ColorStatusConnectionYellow : ConfigTermins.ColorStatusConnectionWhite;
        }

        /// <summary>
        /// Счетчик транзакций терминала за текущую секунду.
        /// </summary>
        public void CalcTransaction(ITerminalInfo terminalInfo)
        {
            if (terminalInfo == null)
                return;
            DateTime now = DateTime.Now;
            // The window start is one field for the whole terminal while the count lives on each
            // info. Example: a call at 10:00:00.2 opens a window with count 1; one at 10:00:00.9
            // gives 2 with TotalSecond 0.7; one at 10:00:01.3 opens a new window with count 1.
            if ((now - _startSecondTransaction).TotalSeconds >= 1)
            {
                _startSecondTransaction = now;
                terminalInfo.CurCounTransaction = 0;
            }

            terminalInfo.CurCounTransaction++;
            terminalInfo.TotalSecond = (now - _startSecondTransaction).TotalSeconds;
        }

        public DateTime nowTime() => DateTime.Now;

        /// <summary>
        /// Сбрасывает учет подписок и запросов истории, чтобы после переподключения они были
        /// запрошены заново.
        /// </summary>
        public void RepeatRequestHistory()
        {
            // Emptying all four collections makes the terminal treat every timeframe, candle,
            // quote and tick subscription as not yet made.
            QouteSubscribeClass.ColInstrumentTimeFrame.Clear();
            QouteSubscribeClass.CandlesItems.Clear();
            QouteSubscribeClass.ColSubscribeQuote.Clear();
            QouteSubscribeClass.ColInstrumentTick.Clear();
        }

        /// <summary>
        /// Тики по инструменту, который есть в таблице подключенного терминала, считаются загруженными.
        /// </summary>
        public void CheckLoadCandleForRobot()
        {
            if (!IsConnect)
                return;
            foreach (var tick in QouteSubscribeClass.ColInstrumentTick.ToList())
            {
                if (tick.IsLoad)
                    continue;
                // Matched by Symbol alone, so the first row with that symbol is used whatever its
                // class code; a tick with no row stays unloaded and is tried again on the next
                // call.
                tick.Sec ??= BaseTable.CurrentParamModelList.FirstOrDefault(s => s.Symbol == tick.Symbol);
                tick.IsLoad = tick.Sec != null;
            }
        }

        public void SaveTerminalInfo()
        {
            string file = GetTerminalInfoFile();
            if (file == null)
                return;
            // File.Create overwrites an earlier file; the whole ListTerminalInfo list is written
            // as one object graph.
            using (var stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, ListTerminalInfo);
        }

        public void LoadTerminalInfo()
        {
            string file = GetTerminalInfoFile();
            if (file == null || !File.Exists(file))
                return;
            // The list object is replaced, not filled, so references to the old list held
            // elsewhere do not see the loaded settings.
            using (var stream = File.OpenRead(file))
                ListTerminalInfo = (List<ITerminalInfo>)new BinaryFormatter().Deserialize(stream);
        }

        /// <summary>
        /// Example: PathSave "data" and NameUserAdapter "Quik" give data\QuikTerminalInfo.dat;
        /// without an adapter name the runtime type name is used, and without PathSave saving and
        /// loading do nothing.
        /// </summary>
        private string GetTerminalInfoFile() =>
            string.IsNullOrEmpty(PathSave) ? null : Path.Combine(PathSave, (NameUserAdapter ?? GetType().Name) + "TerminalInfo.dat");

        #endregion

        /// <summary>
        /// Plain string equality: null matches only null, and an empty string does not match null.
        /// </summary>
        private static bool SameAccount(string account, string clientCode, string account2, string clientCode2) =>
            account == account2 && clientCode == clientCode2;

        /// <summary>
        /// Swaps the first non-null element that matches with item and stops; if none matches, item
        /// is appended.
        /// </summary>
        private static void Replace<T>(IList<T> list, T item, Func<T, bool> same)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && same(list[i]))
                {
                    list[i] = item;
                    return;
                }
            }

            list.Add(item);
        }

        /// <summary>
        /// Запись в общую таблицу программы выполняется в потоке главного окна.
        /// </summary>
        private void ToCommon<T>(Func<AllTerminals, IList<T>> table, T item, Func<T, bool> same)
        {
            // Without shared tables only the local table is updated.
            if (_allTerminals == null)
                return;
            Action add = () => Replace(table(_allTerminals), item, same);
            // With no dispatcher, or when already on its thread, the update runs at once;
            // otherwise BeginInvoke queues it, so the shared table can lag the local one for a
            // moment.
            if (MainDispatcher == null || MainDispatcher.CheckAccess())
                add();
            else
                MainDispatcher.BeginInvoke(add);
        }
    }
}
