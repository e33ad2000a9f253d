/*
 * Relays everything an adapter reports (log text, messages, alerts, connection changes,
 * transaction results, table rows and candles) to whoever subscribed in the program. Each Raise_
 * method, and TransactionHandlerResult, invokes one event through ?.Invoke, so a call with no
 * subscribers does nothing. Handlers run synchronously on the caller's thread. An exception thrown
 * by a handler therefore comes back out of the Raise_ call.
 */
using System;
using System.Collections.Generic;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;

namespace Adapter
{
    /// <summary>
    /// Монитор терминала: события, через которые адаптер сообщает программе о данных, соединении,
    /// транзакциях и сообщениях. Raise_* вызывают событие, если на него кто-то подписан.
    /// </summary>
    public class BaseMonitor
    {
        /// <summary>
        /// The bool travels to subscribers unchanged and says whether the message should also be
        /// shown as a window; Raise_OnSomething passes false unless told otherwise.
        /// </summary>
        public event Action<string, bool> OnSomething;
        public event Action<string> OnWriteToLog;
        public event Action<string, string> OnAddMessage;
        public event Action<EnumNotice, NoticeModel> OnAlertSignals;
        public event Action OnConnectionResultEvent;
        /// <summary>
        /// Ответ на транзакцию с числовым id (Quik, Transaq, IB TWS).
        /// </summary>
        public event Action<object, int, double, string> OnTransactionResultEvent;
        /// <summary>
        /// Ответ на транзакцию со строковым id (пользовательские и крипто-адаптеры).
        /// </summary>
        public event Action<string, string, bool, string> OnTransactionCallBackEvent;
        /// <summary>
        /// Two lists of available instruments are delivered together in one notification.
        /// </summary>
        public event Action<List<AvalibleInstrumentsModel>, List<AvalibleInstrumentsModel>> OnChangeSymbols;

        public event Action<ISecurity, AbstractTerminal> OnAddCurrentTable;
        public event Action<IPositionSymbol, AbstractTerminal> OnAddPositionShares;
        public event Action<IMoneyLimit, AbstractTerminal> OnAddLimitMoneyShares;
        public event Action<IDeals, AbstractTerminal> OnAddDeals;
        public event Action<List<IDeals>> OnAddDealsList;
        public event Action<IOrders, AbstractTerminal> OnAddOrders;
        public event Action<List<IOrders>> OnAddOrdersList;
        public event Action<IStop, AbstractTerminal> OnAddStopOrders;
        public event Action<List<IStop>> OnAddStopsList;
        public event Action<ITick, AbstractTerminal> OnAddAllTradeDealsOrTick;
        public event Action<Glass> OnAddGlass;
        public event Action<Candles> OnHistoryCandleFromServer;
        public event Action<AbstractTerminal, ISecurity, string> OnAddSortInstr;

        /// <summary>
        /// ?.Invoke reads the delegate once before calling it, so a subscriber that detaches
        /// between the check and the call cannot cause a NullReferenceException.
        /// </summary>
        public void Raise_OnSomething(string message, bool isShowWinMessage = false) => OnSomething?.Invoke(message, isShowWinMessage);
        public void Raise_AddWriteToLog(string log) => OnWriteToLog?.Invoke(log);
        public void Raise_AddMessage(string message, string title) => OnAddMessage?.Invoke(message, title);
        public void Raise_AlertSignals(EnumNotice nameSignal, NoticeModel message) => OnAlertSignals?.Invoke(nameSignal, message);
        public void Raise_ConnectionResultEvent() => OnConnectionResultEvent?.Invoke();

        /// <summary>
        /// The numeric counterpart of TransactionHandlerResult: it carries an int transaction id
        /// and a double order id, while the other transaction event carries string ids.
        /// </summary>
        public void Raise_TransactionResultEvent(object error, int tid, double orderId, string msg) =>
            OnTransactionResultEvent?.Invoke(error, tid, orderId, msg);

        /// <summary>
        /// Результат транзакции из очереди сообщений пользовательского коннектора.
        /// </summary>
        public void TransactionHandlerResult(string message, string id, bool isError, string orderNumber) =>
            OnTransactionCallBackEvent?.Invoke(message, id, isError, orderNumber);

        /// <summary>
        /// Row-level events pass the terminal that produced the row, so one subscriber can serve
        /// several terminals and tell the sources apart.
        /// </summary>
        public void Raise_AddCurrentTable(ISecurity sec, AbstractTerminal terminal) => OnAddCurrentTable?.Invoke(sec, terminal);
        public void Raise_AddPositionShares(IPositionSymbol pos, AbstractTerminal terminal) => OnAddPositionShares?.Invoke(pos, terminal);
        public void Raise_AddLimitMoneyShares(IMoneyLimit money, AbstractTerminal terminal) => OnAddLimitMoneyShares?.Invoke(money, terminal);
        public void Raise_AddDeals(IDeals deal, AbstractTerminal terminal) => OnAddDeals?.Invoke(deal, terminal);
        /// <summary>
        /// The list variants pass the whole collection in a single call and carry no terminal, so
        /// subscribers get no source terminal for these.
        /// </summary>
        public void Raise_AddDealsList(List<IDeals> deals) => OnAddDealsList?.Invoke(deals);
        public void Raise_AddOrders(IOrders order, AbstractTerminal terminal) => OnAddOrders?.Invoke(order, terminal);
        public void Raise_AddOrdersList(List<IOrders> orders) => OnAddOrdersList?.Invoke(orders);
        public void Raise_AddStopOrders(IStop stop, AbstractTerminal terminal) => OnAddStopOrders?.Invoke(stop, terminal);
        public void Raise_AddStopList(List<IStop> stops) => OnAddStopsList?.Invoke(stops);
        public void Raise_AddAllTradeDealsOrTick(ITick tick, AbstractTerminal terminal) => OnAddAllTradeDealsOrTick?.Invoke(tick, terminal);
        public void Raise_HistoryCandleFromServer(Candles candles) => OnHistoryCandleFromServer?.Invoke(candles);
        public void Raise_AddSortInstr(AbstractTerminal terminal, ISecurity sec, string sortBy) => OnAddSortInstr?.Invoke(terminal, sec, sortBy);
    }
}
