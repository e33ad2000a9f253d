/*
 * Keeps OKX WebSocket subscriptions for one connector and turns each exchange callback into an
 * item posted to a BufferBlock for consumers to read. The key-based constructor prepares order,
 * position and balance streams for a single market type. The keyless constructor prepares ticker,
 * funding, trade and order-book streams for spot, futures and margin instruments. Subscription ids
 * are kept per symbol in concurrent dictionaries so the unsubscribe methods can find them. Failed
 * market-data subscriptions go into bags that are retried in up to ten rounds. Connection events
 * from the stored subscription results set public flags and mark the terminal disconnected.
 */
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Okex.Net;
using Okex.Net.Objects.Core;
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;
using Okex.Net.Objects.Market;
using Okex.Net.Enums;
using Okex.Net.Objects.Trade;
using Okex.Net.Objects.Account;
using CryptoCon.Okex.Models;
using CryptoCon.Okex.Enums;
using Connector.CryptoExchanges.Okex.Models;
using BelbeNor;
using PRIVALIN.Resources;
using Adapter;

namespace Connector.CryptoExchanges.Okex
{
    /// <summary>
    /// Класс для работы с API Okex через WebSocket
    /// </summary>
    public class OkexSocket
    {
        /// <summary>
        /// Свойство для определения потери соединения AccountBalance
        /// </summary>
        public bool LostConnectionAccountBalance;

        /// <summary>
        /// Свойство для определения пересоединения к потоку AccountBalance
        /// </summary>
        public bool ReconnectAccountBalance;

        /// <summary>
        /// Свойство для определения потери соединения Positions
        /// </summary>
        public bool LostConnectionPositions;

        /// <summary>
        /// Свойство для определения пересоединения к потоку Positions
        /// </summary>
        public bool ReconnectPositions;

        /// <summary>
        /// Set to true by the orders connection-lost handler, which also marks the terminal
        /// disconnected; nothing in this class sets it back to false.
        /// </summary>
        public bool LostConnectionOrders;

        /// <summary>
        /// Set to true when the orders stream reports ConnectionRestored; like the other flags it
        /// is only ever raised here, never cleared.
        /// </summary>
        public bool ReconnectOrders;

        /// <summary>
        /// Свойство для определения потери публичного соединения
        /// </summary>
        public bool LostConnectionPublic;

        /// <summary>
        /// Свойство для определения переподкючения к публичному потоку
        /// </summary>
        public bool ReconnectEndPublic;

        /// <summary>
        /// Очередь сообщений
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Тип рынка
        /// </summary>
        private TypeMarket _typeMarket { get; set; }

        /// <summary>
        /// Клиент Okex WebSocket для получения информации
        /// </summary>
        private OkexSocketClient _okexSocketClient { get; set; }

        /// <summary>
        /// Класс терминала
        /// </summary>
        private AbstractTerminal _abstractTerminal { get; set; }

        /// <summary>
        /// Буфер блок заявок
        /// </summary>
        public BufferBlock<OkexOrder> BufferOrders { get; set; }

        /// <summary>
        /// Буфер блок доступного баланса по валюте
        /// </summary>
        public BufferBlock<IEnumerable<CryptoCon.Okex.Models.AccountBalance>> BufferAccountBalance { get; set; }

        /// <summary>
        /// Буфер блок позиций
        /// </summary>
        public BufferBlock<OkexPosition> BufferPositions { get; set; }

        /// <summary>
        /// Словарь тикеров на спот
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTickerUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на фьючерсы
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesTickerUpdated { get; set; }

        /// <summary>
        /// Holds the funding-rate subscription id for each futures symbol, keyed by ShortName. It
        /// is filled by SubscribeFuturesToFundingAsync. ClearDictionaries does not replace it, so
        /// its entries outlive UnSubcribeAllAsync.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesFundingUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на мардин
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryMarginTickerUpdated { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> spotFailedSymbols { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> futuresFailedSymbols { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> marginFailedSymbols { get; set; }

        /// <summary>
        /// Словарь Id заявок на спот
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotOrdersUpdated { get; set; }

        /// <summary>
        /// Словарь Id заявок на фьючерс
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesOrdersUpdated { get; set; }

        /// <summary>
        /// Словарь Id заявок на мардин
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryMarginOrdersUpdated { get; set; }

        /// <summary>
        /// Словарь Id позиций на спот
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotPositionsUpdated { get; set; }

        /// <summary>
        /// Словарь Id позиций на фьючсерсы
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesPositionsUpdated { get; set; }

        /// <summary>
        /// Словарь Id позиций на мардин
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryMarginPositionsUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на спот
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на фьючерсы
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesOrderBookUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на мардин
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryMarginOrderBookUpdated { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> spotOrderBookFailedSymbols { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> futuresOrderBookFailedSymbols { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> marginOrderBookFailedSymbols { get; set; }

        /// <summary>
        /// Словарь тикеров на спот
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTradesUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на фьючерсы
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesTradesUpdated { get; set; }

        /// <summary>
        /// Словарь тикеров на мардин
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryMarginTradesUpdated { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> spotTradesFailedSymbols { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> futuresTradesFailedSymbols { get; set; }

        /// <summary>
        /// Список потокобезопасный
        /// </summary>
        private ConcurrentBag<string> marginTradesFailedSymbols { get; set; }

        /// <summary>
        /// Result of the last account-update subscribe attempt. Both the connection-event wiring
        /// and UnSubscribeAccountBalanceAsync read it, so after ten failed attempts it holds the
        /// final failure.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeAccountBalance { get; set; }

        /// <summary>
        /// Overwritten on every per-symbol position subscription, so after
        /// SubscribeToPositionsAsync it holds the result for the last symbol in the list.
        /// Connection handlers are attached to that one result.
        /// </summary>
        private CallResult<UpdateSubscription> subscribePositions { get; set; }

        /// <summary>
        /// Overwritten on every per-symbol order subscription. The event handlers in
        /// SubscribeToOrdersAsync are attached only to whatever result was stored last.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeOrders { get; set; }

        /// <summary>
        /// Shared by the spot, futures and margin ticker methods. Because those run concurrently,
        /// it ends up holding whichever ticker result finished last, and SubscribeToPublicEvent
        /// wires events on that result only.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToTickerUpdate { get; set; }

        /// <summary>
        /// Overwritten by every funding subscription. The only reads are in
        /// SubscribeFuturesToFundingAsync, right after the assignment.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToFundingUpdate { get; set; }

        /// <summary>
        /// Written by all three trade subscribe methods. SubscribeToPublicEvent attaches the trades
        /// connection handlers to the last value stored here.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToTradesUpdate { get; set; }

        /// <summary>
        /// Written by all three order-book subscribe methods. SubscribeToPublicEvent attaches the
        /// order-book connection handlers to the last value stored here.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToOrderBookUpdate { get; set; }

        /// <summary>
        /// Буфер блок информации тиков
        /// </summary>
        public BufferBlock<OkexTickerETS> BufferTickers { get; set; }

        /// <summary>
        /// Receives one item per funding-rate push for a futures symbol. It is created only by the
        /// keyless constructor.
        /// </summary>
        public BufferBlock<global::Connector.CryptoExchanges.Okex.Models.OkexFunding> BufferFunding { get; set; }

        /// <summary>
        /// Буфер блок информации обезличенных сделок
        /// </summary>
        public BufferBlock<OkexTradeETS> BufferTrades { get; set; }

        /// <summary>
        /// Буфер блок информации стакана
        /// </summary>
        public BufferBlock<OkexOrderBookETS> BufferGlass { get; set; }

        /// <summary>
        /// Список безымянных инструметнов котоыре неужно подключить
        /// </summary>
        private List<AvalibleInstrumentsModel> failedSymbolOrders { get; set; }

        /// <summary>
        /// Created empty by the key-based constructor alongside failedSymbolOrders.
        /// </summary>
        private List<AvalibleInstrumentsModel> failedSymbolPositions { get; set; }

        /// <summary>
        /// Ключ
        /// </summary>
        public string Key { get; set; } = string.Empty;

        /// <summary>
        /// Секретный ключ
        /// </summary>
        public string SecretKey { get; set; } = string.Empty;

        /// <summary>
        /// Фраза
        /// </summary>
        public string ApiPhrase { get; set; } = string.Empty;

        /// <summary>
        /// Prefix for every queued message, built from the market type; for example
        /// TypeMarket.Futures gives "Okx (Futures)". Instrument ClassCode values are compared
        /// against the same "Okx (...)" pattern when lists are partitioned.
        /// </summary>
        private string _classCode { get; set; } = string.Empty;

        #region Initialize

        /// <summary>
        /// Инициализация подключения к Okex для торговых операторов
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <param name="secretKey">Секретный ключ</param>
        /// <param name="apiPhrase">Фраза</param>
        /// <param name="typeMarket">Тип рынка</param>
        /// <param name="queueMessage">Очередь сообщений</param>
        public OkexSocket(string key, string secretKey, string apiPhrase, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            // The credentials are stored and also passed into the client options below, so the
            // private account, order and position channels can authenticate.
            Key = key;
            SecretKey = secretKey;
            ApiPhrase = apiPhrase;
            _typeMarket = typeMarket;
            _abstractTerminal = abstractTerminal;
            _classCode = $"Okx ({_typeMarket})";
            _queueMessage = queueMessage;
            // This client sets only ApiCredentials in its options, while the keyless constructor
            // also sets AutoReconnect = true.
            _okexSocketClient = new OkexSocketClient(new OkexSocketClientOptions()
            {
                ApiCredentials = new OkexApiCredentials(key, secretKey, apiPhrase)
            });
            // Only the trading buffers and the order and position dictionaries are created here.
            // BufferTickers, BufferFunding, BufferTrades and BufferGlass stay null on an instance
            // built with keys.
            BufferOrders = new BufferBlock<OkexOrder>();
            BufferAccountBalance = new BufferBlock<IEnumerable<CryptoCon.Okex.Models.AccountBalance>>();
            BufferPositions = new BufferBlock<OkexPosition>();
            failedSymbolOrders = new List<AvalibleInstrumentsModel>();
            failedSymbolPositions = new List<AvalibleInstrumentsModel>();
            _dictionarySpotOrdersUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesOrdersUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginOrdersUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotPositionsUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesPositionsUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginPositionsUpdated = new ConcurrentDictionary<string, int>();
            InitSafeThreadCollections();
        }

        /// <summary>
        /// Инициализация подключения к Okex для информации без ключей
        /// </summary>
        /// <param name="queueMessage">Очередь сообщений</param>
        public OkexSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            // No credentials are supplied, so this client is meant for public channels: tickers,
            // funding, trades and order book.
            _okexSocketClient = new OkexSocketClient(new OkexSocketClientOptions() { AutoReconnect = true });
            _abstractTerminal = abstractTerminal;
            _classCode = $"Okx ({_typeMarket})";
            _queueMessage = queueMessage;
            // These four buffers are created only here; the ticker, trade, funding and order-book
            // callbacks post into them.
            BufferTickers = new BufferBlock<OkexTickerETS>();
            BufferFunding = new BufferBlock<global::Connector.CryptoExchanges.Okex.Models.OkexFunding>();
            BufferTrades = new BufferBlock<OkexTradeETS>();
            BufferGlass = new BufferBlock<OkexOrderBookETS>();
            // The market-data dictionaries and failed bags must exist before any Subscribe* method
            // runs, because each of those methods writes into them straight after the exchange
            // call returns.
            InitSafeThreadCollections();
        }

        /// <summary>
        /// Shared by both constructors. It builds the ten per-market dictionaries for ticker,
        /// funding, order-book and trade ids and the nine failed-symbol bags. It does not touch the
        /// order and position dictionaries, which only the key-based constructor creates.
        /// </summary>
        private void InitSafeThreadCollections()
        {
            _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesFundingUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginTradesUpdated = new ConcurrentDictionary<string, int>();
            spotFailedSymbols = new ConcurrentBag<string>();
            futuresFailedSymbols = new ConcurrentBag<string>();
            marginFailedSymbols = new ConcurrentBag<string>();
            spotOrderBookFailedSymbols = new ConcurrentBag<string>();
            futuresOrderBookFailedSymbols = new ConcurrentBag<string>();
            marginOrderBookFailedSymbols = new ConcurrentBag<string>();
            spotTradesFailedSymbols = new ConcurrentBag<string>();
            futuresTradesFailedSymbols = new ConcurrentBag<string>();
            marginTradesFailedSymbols = new ConcurrentBag<string>();

        }

        /// <summary>
        /// Removes one occurrence of the given symbol from a failed bag and keeps the others.
        /// </summary>
        private static void RemoveFailedSymbol(ConcurrentBag<string> bag, string symbol)
        {
            // Locking on the bag serializes concurrent removals that go through this helper.
            // Example with bag {A, B, A} and symbol A: if B is taken first it is kept, then an A
            // is taken and the loop stops. B is put back, so one A and B remain. If the symbol is
            // absent, the bag is drained completely and refilled.
            lock (bag)
            {
                var kept = new List<string>();
                // ConcurrentBag gives no ordering, so which copy of a duplicate symbol gets
                // removed is unspecified; only the count drops by one.
                while (bag.TryTake(out var taken))
                {
                    if (taken == symbol)
                    {
                        break;
                    }
                    kept.Add(taken);
                }
                // Items taken before the match are restored here. Add calls from other threads
                // that are not under this lock may interleave, but they are not lost.
                foreach (var item in kept)
                {
                    bag.Add(item);
                }
            }
        }

        #endregion

        #region PublicRegion

        /// <summary>
        /// Closed only reports to the queue; unlike ConnectionLost it leaves the flags and the
        /// terminal state unchanged.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTickerKey));
        }

        /// <summary>
        /// Marks the public stream as lost, sets the terminal to disconnected and raises its
        /// connection-result event. The ticker, trade and order-book lost handlers all do the same,
        /// sharing the single LostConnectionPublic flag.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey));
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// The TimeSpan the library passes is appended to the message as-is, and the shared
        /// ReconnectEndPublic flag is raised for whoever polls it.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToTradesUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey));
        }

        /// <summary>
        /// Has the same effect as the ticker lost handler; only the message key differs.
        /// </summary>
        private void SubscribeToTradesUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey));
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Raises the same shared ReconnectEndPublic flag as the ticker and order-book restore
        /// handlers, so a reader cannot tell which stream came back.
        /// </summary>
        private void SubscribeToTradesUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
            ReconnectEndPublic = true;
        }

        /// <summary>
        /// Order-book counterpart of the ticker and trade restore handlers: it queues the message
        /// with the elapsed time and raises ReconnectEndPublic.
        /// </summary>
        private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey));
        }

        /// <summary>
        /// Like the other public lost handlers, it flips LostConnectionPublic and notifies the
        /// terminal that it is disconnected.
        /// </summary>
        private void SubscribeToOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey));
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Подписка и переподписка на публичный поток
        /// </summary>
        public void SubscribeToPublicEvent()
        {
            // Call this after the subscribe methods. It attaches handlers only to the last stored
            // ticker, trade and order-book results, and it skips any kind whose result is missing
            // or failed. Calling it again adds the handlers a second time, so each event would
            // then post twice.
            if (subscribeToTickerUpdate != null && subscribeToTickerUpdate.Data != null)
            {
                subscribeToTickerUpdate.Data.ConnectionLost += SubscribeToTickerUpdate_ConnectionLost;
                subscribeToTickerUpdate.Data.ConnectionClosed += SubscribeToTickerUpdate_ConnectionClosed;
                subscribeToTickerUpdate.Data.ConnectionRestored += SubscribeToTickerUpdate_ConnectionRestored;
            }
            if (subscribeToTradesUpdate != null && subscribeToTradesUpdate.Data != null)
            {
                subscribeToTradesUpdate.Data.ConnectionLost += SubscribeToTradesUpdate_ConnectionLost;
                subscribeToTradesUpdate.Data.ConnectionClosed += SubscribeToTradesUpdate_ConnectionClosed;
                subscribeToTradesUpdate.Data.ConnectionRestored += SubscribeToTradesUpdate_ConnectionRestored;
            }
            if (subscribeToOrderBookUpdate != null && subscribeToOrderBookUpdate.Data != null)
            {
                subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
                subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
                subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
            }
        }

        #region ForTickersPublic
        /// <summary>
        /// Метод подключения к тикеру на обновление тиков по валютным парам
        /// </summary>
        public async Task SubscribeToTickerUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // tasksSubscribe holds the first-pass subscriptions and tasks holds the retry loops.
            // The first pass must finish before the failed bags are checked, because it is the
            // pass that fills them.
            var tasks = new List<Task>();
            var tasksSubscribe = new List<Task>();
            // Instruments are split by exact ClassCode text. An entry whose ClassCode is not "Okx
            // (Spot)", "Okx (Futures)" or "Okx (Margin)" is ignored, and an empty list subscribes
            // nothing.
            var spotInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotInstruments.Any())
            {
                // Select with an async lambda starts every symbol's subscription at once; the
                // tasks run concurrently on the one client.
                tasksSubscribe.AddRange(spotInstruments.Select(async x => await SubscribeSpotToTickerUpdatesAsync(x.ShortName)));
            }
            if (futuresInstruments.Any())
            {
                tasksSubscribe.AddRange(futuresInstruments.Select(async x => await SubscribeFuturesToTickerUpdatesAsync(x.ShortName)));
                // Each futures instrument gets two subscriptions, ticker and funding. Funding has
                // no failed bag, so it is not retried below.
                tasksSubscribe.AddRange(futuresInstruments.Select(async x => await SubscribeFuturesToFundingAsync(x.ShortName)));
            }
            if (marginInstruments.Any())
            {
                tasksSubscribe.AddRange(marginInstruments.Select(async x => await SubscribeMarginToTickerUpdatesAsync(x.ShortName)));
            }
            if (tasksSubscribe.Any())
            {
                // This blocks the calling thread until every first-pass subscription completes.
                // Failures are already recorded in the bags by then.
                Task.WaitAll(tasksSubscribe.ToArray());
            }

            // Each bag that is not empty gets its own Task.Run retry loop, so spot, futures and
            // margin retries run side by side.
            if (spotFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    // At most ten rounds, with no delay between them. Each round re-subscribes
                    // every symbol left in the bag at once, and the loop stops as soon as the bag
                    // is empty. Example: bag {"BTC-USDT"}; round 1 succeeds, the symbol is
                    // removed, Count is 0, and the loop breaks.
                    for (int i = 0; i < 10; i++)
                    {
                        // Passing reSubscribe = true stops a symbol that fails again from being
                        // added to the bag a second time. On success, the symbol is taken out of
                        // the bag.
                        Task.WaitAll(spotFailedSymbols.Select(async x => await SubscribeSpotToTickerUpdatesAsync(x, true)).ToArray());
                        if (spotFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            if (futuresFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(futuresFailedSymbols.Select(async x => await SubscribeFuturesToTickerUpdatesAsync(x, true)).ToArray());
                        if (futuresFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            if (marginFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(marginFailedSymbols.Select(async x => await SubscribeMarginToTickerUpdatesAsync(x, true)).ToArray());
                        if (marginFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            // Waits for the retry loops to finish. Symbols still failing after ten rounds stay in
            // their bags, and the next call's retry phase includes them again because the bags are
            // never reset.
            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Метод подключения к тикерам на спот
        /// </summary>
        /// <param name="symbol">Символ</param>
        private async Task SubscribeSpotToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // The callback runs on every ticker push. It normalizes the instrument with
            // ToSameFormatSymbol and tags the item Spot, so consumers can tell it from futures and
            // margin items that come through the same buffer.
            var tickerResult = await _okexSocketClient.SubscribeToTickersAsync(symbol, async (ticker) =>
            {
                // With the default unbounded BufferBlock, SendAsync completes at once; awaiting it
                // only matters if the buffer gets bounded.
                await BufferTickers.SendAsync(new OkexTickerETS()
                {
                    Symbol = ticker.Instrument.ToSameFormatSymbol(),
                    OpenPrice = ticker.Open,
                    HighPrice = ticker.High,
                    LowPrice = ticker.Low,
                    Ask = ticker.AskPrice,
                    Bid = ticker.BidPrice,
                    LastPrice = ticker.LastPrice,
                    LastTimeChange = ticker.Time,
                    TypeMarket = TypeMarket.Spot
                });
            });
            // Stored before the success check so SubscribeToPublicEvent can wire events even when
            // the latest result is a failure; its Data null check skips such results.
            subscribeToTickerUpdate = tickerResult;
            if (tickerResult.Success)
            {
                // The first id recorded for a symbol is kept. A later successful subscription for
                // the same symbol does not overwrite it, so UnSubcribeToTickerAsync unsubscribes
                // only that first id.
                if (!_dictionarySpotTickerUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTickerUpdated.TryAdd(symbol, tickerResult.Data.Id);
                    if (reSubscribe)
                    {
                        RemoveFailedSymbol(spotFailedSymbols, symbol);
                    }
                }
            }
            else
            {
                // Only the first-pass failure adds the symbol; retries leave the single existing
                // bag entry in place so the bag does not grow each round.
                if (!reSubscribe)
                {
                    spotFailedSymbols.Add(symbol);
                }
                // If the error text is a key in ErrorOkxMessage.ErrorsTranslate, the translated
                // text is queued; otherwise the raw exchange message is used.
                var errorMessage = tickerResult.Error?.Message;
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(errorMessage))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {ErrorOkxMessage.ErrorsTranslate[errorMessage]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {errorMessage}");
                }
            }
        }

        private async Task SubscribeFuturesToFundingAsync(string symbol)
        {
                // Funding updates go straight to BufferFunding with Post. Symbol is the raw
                // instrument string, not normalized with ToSameFormatSymbol like tickers.
                subscribeToFundingUpdate = await _okexSocketClient.SubscribeToFundingRatesAsync(symbol, (data) =>
            {
                BufferFunding.Post(new global::Connector.CryptoExchanges.Okex.Models.OkexFunding()
                {
                    // A missing funding rate becomes 0 through GetValueOrDefault before conversion
                    // to double.
                    FundingRate = Convert.ToDouble(data.FundingRate.GetValueOrDefault()),
                    Symbol = data.Instrument,
                });
            });
            // A failed funding subscription leaves no trace: there is no bag entry and no queued
            // message. Only successes record an id.
            if (subscribeToFundingUpdate.Success)
            {
                if (!_dictionaryFuturesFundingUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesFundingUpdated.TryAdd(symbol, subscribeToFundingUpdate.Data.Id);
                }
            }
        }

        /// <summary>
        /// Метод подключения к тикерам на фьючерсы
        /// </summary>
        /// <param name="symbol">Символ</param>
        private async Task SubscribeFuturesToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // Same flow as the spot ticker method, except items are tagged Futures and the id goes
            // into the futures dictionary.
            var tickerResult = await _okexSocketClient.SubscribeToTickersAsync(symbol, async (ticker) =>
            {
                await BufferTickers.SendAsync(new OkexTickerETS()
                {
                    Symbol = ticker.Instrument.ToSameFormatSymbol(),
                    OpenPrice = ticker.Open,
                    HighPrice = ticker.High,
                    LowPrice = ticker.Low,
                    Ask = ticker.AskPrice,
                    Bid = ticker.BidPrice,
                    LastPrice = ticker.LastPrice,
                    LastTimeChange = ticker.Time,
                    TypeMarket = TypeMarket.Futures
                });
            });
            subscribeToTickerUpdate = tickerResult;
            // This follows the same rules as the spot variant: the first id per symbol wins, and a
            // successful retry takes that symbol out of the futures bag.
            if (tickerResult.Success)
            {
                if (!_dictionaryFuturesTickerUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesTickerUpdated.TryAdd(symbol, tickerResult.Data.Id);
                    if (reSubscribe)
                    {
                        RemoveFailedSymbol(futuresFailedSymbols, symbol);
                    }
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    futuresFailedSymbols.Add(symbol);
                }
                var errorMessage = tickerResult.Error?.Message;
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(errorMessage))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {ErrorOkxMessage.ErrorsTranslate[errorMessage]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {errorMessage}");
                }
            }
        }

        /// <summary>
        /// Метод подключения к тикерам на мардин
        /// </summary>
        /// <param name="symbol">Символ</param>
        private async Task SubscribeMarginToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // Margin twin of the spot ticker method: tagged Margin, with its id and failures
            // tracked in the margin dictionary and bag.
            var tickerResult = await _okexSocketClient.SubscribeToTickersAsync(symbol, async (ticker) =>
            {
                await BufferTickers.SendAsync(new OkexTickerETS()
                {
                    Symbol = ticker.Instrument.ToSameFormatSymbol(),
                    OpenPrice = ticker.Open,
                    HighPrice = ticker.High,
                    LowPrice = ticker.Low,
                    Ask = ticker.AskPrice,
                    Bid = ticker.BidPrice,
                    LastPrice = ticker.LastPrice,
                    LastTimeChange = ticker.Time,
                    TypeMarket = TypeMarket.Margin
                });
            });
            subscribeToTickerUpdate = tickerResult;
            if (tickerResult.Success)
            {
                if (!_dictionaryMarginTickerUpdated.ContainsKey(symbol))
                {
                    _dictionaryMarginTickerUpdated.TryAdd(symbol, tickerResult.Data.Id);
                    if (reSubscribe)
                    {
                        RemoveFailedSymbol(marginFailedSymbols, symbol);
                    }
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    marginFailedSymbols.Add(symbol);
                }
                var errorMessage = tickerResult.Error?.Message;
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(errorMessage))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {ErrorOkxMessage.ErrorsTranslate[errorMessage]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {errorMessage}");
                }
            }
        }
        #endregion

        #region ForTradesPublic
        /// <summary>
        /// Метод подключения к потоку сделок
        /// </summary>
        public async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Same two-phase pattern as the ticker method: a concurrent first pass fills the trade
            // bags, then up to ten retry rounds per market. There is no funding leg here.
            var tasks = new List<Task>();
            var tasksSubscribe = new List<Task>();
            var spotInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList(); 
            var maeginInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotInstruments.Any())
            {
                tasksSubscribe.AddRange(spotInstruments.Select(async x => await SubcribeToTradeSpotAsync(x.ShortName)));
            }
            if (futuresInstruments.Any())
            {
                tasksSubscribe.AddRange(futuresInstruments.Select(async x => await SubcribeToTradeFuturesAsync(x.ShortName)));
            }
            if (maeginInstruments.Any())
            {
                tasksSubscribe.AddRange(maeginInstruments.Select(async x => await SubcribeToTradeMarginAsync(x.ShortName)));
            }
            // Unlike the ticker method, this waits even on an empty array; Task.WaitAll returns at
            // once in that case.
            Task.WaitAll(tasksSubscribe.ToArray());

            if (spotTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    // Each round re-subscribes the whole current bag at once; the Count check ends
                    // the loop early once every symbol has been removed.
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(spotTradesFailedSymbols.Select(async x => await SubcribeToTradeSpotAsync(x, true)).ToArray());
                        if (spotTradesFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            if (futuresTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(futuresTradesFailedSymbols.Select(async x => await SubcribeToTradeFuturesAsync(x, true)).ToArray());
                        if (futuresTradesFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            if (marginTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(marginTradesFailedSymbols.Select(async x => await SubcribeToTradeMarginAsync(x, true)).ToArray());
                        if (marginTradesFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Метод подключения к потоку сделок по спот рынку
        /// </summary>
        /// <param name="symbol">Символ</param>
        private async Task SubcribeToTradeSpotAsync(string symbol, bool reSubscribe = false)
        {
            // Every trade push becomes an OkexTradeETS with the normalized instrument, price,
            // quantity, side, time and trade id, tagged Spot.
            var tradesResult = await _okexSocketClient.SubscribeToTradesAsync(symbol, async (trades) =>
            {
                await BufferTrades.SendAsync(new OkexTradeETS()
                {
                    Instrument = trades.Instrument.ToSameFormatSymbol(),
                    Price = trades.Price,
                    Quantity = trades.Quantity,
                    Side = trades.Side,
                    Time = trades.Time,
                    TradeId = trades.TradeId,
                    TypeMarket = TypeMarket.Spot
                });
            });
            // All three trade methods write this field, so its final value depends on which
            // concurrent subscription finished last.
            subscribeToTradesUpdate = tradesResult;
            if (tradesResult.Success)
            {
                if (!_dictionarySpotTradesUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTradesUpdated.TryAdd(symbol, tradesResult.Data.Id);
                    if (reSubscribe)
                    {
                        RemoveFailedSymbol(spotTradesFailedSymbols, symbol);
                    }
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    spotTradesFailedSymbols.Add(symbol);
                }
                // Trade failures are queued under ErrorSubscribeTicksKey, not
                // ErrorSubscribeSymbolKey as ticker failures are; translation lookup works the
                // same way.
                var errorMessage = tradesResult.Error?.Message;
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(errorMessage))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {ErrorOkxMessage.ErrorsTranslate[errorMessage]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {errorMessage}");
                }
            }
        }

        /// <summary>
        /// Метод подключения к потоку сделок по фьючерсному рынку
        /// </summary>
        /// <param name="symbol">Символ</param>
        private async Task SubcribeToTradeFuturesAsync(string symbol, bool reSubscribe = false)
        {
            // Futures counterpart of the spot trade method. Only the TypeMarket tag, dictionary
            // and bag differ.
            var tradesResult = await _okexSocketClient.SubscribeToTradesAsync(symbol, async (trades) =>
            {
                await BufferTrades.SendAsync(new OkexTradeETS()
                {
                    Instrument = trades.Instrument.ToSameFormatSymbol(),
                    Price = trades.Price,
                    Quantity = trades.Quantity,
                    Side = trades.Side,
                    Time = trades.Time,
                    TradeId = trades.TradeId,
                    TypeMarket = TypeMarket.Futures
                });
            });
            subscribeToTradesUpdate = tradesResult;
            if (tradesResult.Success)
            {
                if (!_dictionaryFuturesTradesUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesTradesUpdated.TryAdd(symbol, tradesResult.Data.Id);
                    if (reSubscribe)
                    {
                        RemoveFailedSymbol(futuresTradesFailedSymbols, symbol);
                    }
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    futuresTradesFailedSymbols.Add(symbol);
                }
                var errorMessage = tradesResult.Error?.Message;
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(errorMessage))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {ErrorOkxMessage.ErrorsTranslate[errorMessage]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {errorMessage}");
                }
            }
        }

        /// <summary>
        /// Margin counterpart of the spot trade method. Only the TypeMarket tag, dictionary and bag
        /// differ.
        /// </summary>
        private async Task SubcribeToTradeMarginAsync(string symbol, bool reSubscribe = false)
        {
            var tradesResult = await _okexSocketClient.SubscribeToTradesAsync(symbol, async (trades) =>
            {
                await BufferTrades.SendAsync(new OkexTradeETS()
                {
                    Instrument = trades.Instrument.ToSameFormatSymbol(),
                    Price = trades.Price,
                    Quantity = trades.Quantity,
                    Side = trades.Side,
                    Time = trades.Time,
                    TradeId = trades.TradeId,
                    TypeMarket = TypeMarket.Margin
                });
            });
            subscribeToTradesUpdate = tradesResult;
            if (tradesResult.Success)
            {
                if (!_dictionaryMarginTradesUpdated.ContainsKey(symbol))
                {
                    _dictionaryMarginTradesUpdated.TryAdd(symbol, tradesResult.Data.Id);
                    if (reSubscribe)
                    {
                        RemoveFailedSymbol(marginTradesFailedSymbols, symbol);
                    }
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    marginTradesFailedSymbols.Add(symbol);
                }
                var errorMessage = tradesResult.Error?.Message;
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(errorMessage))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {ErrorOkxMessage.ErrorsTranslate[errorMessage]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {errorMessage}");
                }
            }
        }

        #endregion

        #region ForOrderBookPublic
        /// <summary>
        /// Метод подписки на обновление тиков ордербука
        /// </summary>
        public async Task SubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Order-book version of the two-phase subscribe. The per-symbol methods record
            // failures in the order-book bags but queue no error message for them.
            var tasks = new List<Task>();
            var tasksSubscribe = new List<Task>();
            var spotInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginInstruments = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotInstruments.Any())
            {
                tasksSubscribe.AddRange(spotInstruments.Select(async x => await OrderBookSpotAsync(x.ShortName)));
            }
            if (futuresInstruments.Any())
            {
                tasksSubscribe.AddRange(futuresInstruments.Select(async x => await OrderBookFuturesAsync(x.ShortName)));
            }
            if (marginInstruments.Any())
            {
                tasksSubscribe.AddRange(marginInstruments.Select(async x => await OrderBookMarginAsync(x.ShortName)));
            }
            Task.WaitAll(tasksSubscribe.ToArray());

            // Up to ten retry rounds per market, each in its own Task.Run, all awaited together at
            // the end.
            if (spotOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(spotOrderBookFailedSymbols.Select(async x => await OrderBookSpotAsync(x, true)).ToArray());
                        if (spotOrderBookFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            if (futuresOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(futuresOrderBookFailedSymbols.Select(async x => await OrderBookFuturesAsync(x, true)).ToArray());
                        if (futuresOrderBookFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            if (marginOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Task.WaitAll(marginOrderBookFailedSymbols.Select(async x => await OrderBookMarginAsync(x, true)).ToArray());
                        if (marginOrderBookFailedSymbols.Count == 0) { break; }
                    }
                }));
            }
            Task.WaitAll(tasks.ToArray());
        }

        private async Task OrderBookSpotAsync(string symbol, bool reSubscribe = false)
        {
            // Subscribes with OkexOrderBookType.OrderBook; each push carries an Action plus ask
            // and bid levels that are copied into one OkexOrderBookETS.
            var bookResult = await _okexSocketClient.SubscribeToOrderBookAsync(symbol, OkexOrderBookType.OrderBook, (updateGlass) =>
            {
                // Symbol comes from the subscribed symbol, normalized, not from the update itself,
                // and Action is passed through so consumers know how to apply the levels.
                OkexOrderBookETS priceGlass = new OkexOrderBookETS() { Symbol = symbol.ToSameFormatSymbol(), Time = updateGlass.Time, Action = updateGlass.Action, TypeMarket = TypeMarket.Spot };
                // Each level is added keyed by its price, with quantity as the value, once for
                // asks and once for bids.
                foreach (var ask in updateGlass.Asks)
                {
                    priceGlass.DictionaryUpdateAskGlass.Add(ask.Price, ask.Quantity);
                }
                foreach (var bid in updateGlass.Bids)
                {
                    priceGlass.DictionaryUpdateBidGlass.Add(bid.Price, bid.Quantity);
                }
                BufferGlass.Post(priceGlass);
            });
            // Stored for SubscribeToPublicEvent; like the trade and ticker fields it ends up
            // holding the last result of any market.
            subscribeToOrderBookUpdate = bookResult;
            if (bookResult.Success)
            {
                // There is no ContainsKey check, but TryAdd does not overwrite, so the first id
                // per symbol still wins. Unlike the ticker path, a successful retry removes the
                // symbol from the bag even if an id was already recorded.
                _dictionarySpotOrderBookUpdated.TryAdd(symbol, bookResult.Data.Id);
                if (reSubscribe)
                {
                    RemoveFailedSymbol(spotOrderBookFailedSymbols, symbol);
                }
            }
            else
            {
                // First-pass failures are bagged for the retry rounds, and no message is queued
                // for them.
                if (!reSubscribe)
                {
                    spotOrderBookFailedSymbols.Add(symbol);
                }
            }
        }

        private async Task OrderBookFuturesAsync(string symbol, bool reSubscribe = false)
        {
            // Same as the spot order-book method, but tagged Futures and tracked in the futures
            // dictionary and bag.
            var bookResult = await _okexSocketClient.SubscribeToOrderBookAsync(symbol, OkexOrderBookType.OrderBook, (updateGlass) =>
            {
                OkexOrderBookETS priceGlass = new OkexOrderBookETS() { Symbol = symbol.ToSameFormatSymbol(), Time = updateGlass.Time, Action = updateGlass.Action, TypeMarket = TypeMarket.Futures };
                foreach (var ask in updateGlass.Asks)
                {
                    priceGlass.DictionaryUpdateAskGlass.Add(ask.Price, ask.Quantity);
                }
                foreach (var bid in updateGlass.Bids)
                {
                    priceGlass.DictionaryUpdateBidGlass.Add(bid.Price, bid.Quantity);
                }
                BufferGlass.Post(priceGlass);
            });
            subscribeToOrderBookUpdate = bookResult;
            if (bookResult.Success)
            {
                _dictionaryFuturesOrderBookUpdated.TryAdd(symbol, bookResult.Data.Id);
                if (reSubscribe)
                {
                    RemoveFailedSymbol(futuresOrderBookFailedSymbols, symbol);
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    futuresOrderBookFailedSymbols.Add(symbol);
                }
            }
        }

        private async Task OrderBookMarginAsync(string symbol, bool reSubscribe = false)
        {
            // Same as the spot order-book method, but tagged Margin and tracked in the margin
            // dictionary and bag.
            var bookResult = await _okexSocketClient.SubscribeToOrderBookAsync(symbol, OkexOrderBookType.OrderBook, (updateGlass) =>
            {
                OkexOrderBookETS priceGlass = new OkexOrderBookETS() { Symbol = symbol.ToSameFormatSymbol(), Time = updateGlass.Time, Action = updateGlass.Action, TypeMarket = TypeMarket.Margin };
                foreach (var ask in updateGlass.Asks)
                {
                    priceGlass.DictionaryUpdateAskGlass.Add(ask.Price, ask.Quantity);
                }
                foreach (var bid in updateGlass.Bids)
                {
                    priceGlass.DictionaryUpdateBidGlass.Add(bid.Price, bid.Quantity);
                }
                BufferGlass.Post(priceGlass);
            });
            subscribeToOrderBookUpdate = bookResult;
            if (bookResult.Success)
            {
                _dictionaryMarginOrderBookUpdated.TryAdd(symbol, bookResult.Data.Id);
                if (reSubscribe)
                {
                    RemoveFailedSymbol(marginOrderBookFailedSymbols, symbol);
                }
            }
            else
            {
                if (!reSubscribe)
                {
                    marginOrderBookFailedSymbols.Add(symbol);
                }
            }
        }
        #endregion

        #endregion

        #region Для торговых операций

        /// <summary>
        /// Метод получения InstrumentType для подписки на заявки и позиции
        /// </summary>
        /// <param name="typeMarket">Тип рынка</param>
        /// <returns>InstrumentType</returns>
        private global::Okex.Net.Enums.OkexInstrumentType GetTypeInstrument(TypeMarket typeMarket)
        {
            // Maps the connector's market type to the library enum. It also selects which order or
            // position dictionary stores an id.
            switch (typeMarket)
            {
                case TypeMarket.Spot:
                    return global::Okex.Net.Enums.OkexInstrumentType.Spot;

                case TypeMarket.Margin:
                    return global::Okex.Net.Enums.OkexInstrumentType.Margin;
                
                case TypeMarket.Futures:
                    return global::Okex.Net.Enums.OkexInstrumentType.Futures;

                // Any market type other than Spot, Margin or Futures becomes Swap. Swap matches
                // none of the branches in SubscribeToOrdersAsync or SubscribeToPositionsAsync, so
                // such ids are not recorded.
                default:
                    return global::Okex.Net.Enums.OkexInstrumentType.Swap;
            }
        }

        /// <summary>
        /// Метод подключения к AccountBalance
        /// </summary>
        public async Task SubscribeToAccountBalanceAsync()
        {
            // Up to ten attempts, 200 ms apart. The loop ends on the first success, and a message
            // is queued for each failure.
            for (int i = 0; i < 10; i++)
            {
                // The callback maps every currency detail of an account update to an
                // AccountBalance and posts the whole sequence as one buffer item.
                subscribeAccountBalance = await _okexSocketClient.SubscribeToAccountUpdatesAsync((account) =>
                {
                    if (_typeMarket.Equals(TypeMarket.Spot))
                    {
                        // EnterBalance is frozen plus available equity; for example, 2 frozen and
                        // 8 available gives 10. The projection is lazy, so it runs when a consumer
                        // enumerates the item.
                        BufferAccountBalance.Post(account.Details.Select(x => new CryptoCon.Okex.Models.AccountBalance() { AvailableBalance = x.AvailableEquity, Currency = x.Currency, EnterBalance = x.FrozenBalance + x.AvailableEquity }));
                    }

                    else if (_typeMarket.Equals(TypeMarket.Futures) || _typeMarket.Equals(TypeMarket.Margin))
                    {
                        BufferAccountBalance.Post(account.Details.Select(x => new CryptoCon.Okex.Models.AccountBalance() { AvailableBalance = x.AvailableEquity, Currency = x.Currency, EnterBalance = x.FrozenBalance + x.AvailableEquity }));
                    }
                });
                // On success the loop exits, leaving the successful result in
                // subscribeAccountBalance for the event wiring below.
                if (subscribeAccountBalance.Success)
                {
                    // A message is queued only when success came after at least one failure, that
                    // is from the second attempt on.
                    if (i > 0)
                    {
                        _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey));
                    }
                    break;
                }
                else
                {
                    // The 200 ms delay also runs after the tenth failure, before the loop ends.
                    _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey));
                    await Task.Delay(200);
                }
            }

            // Handlers are attached only if some attempt produced subscription data. After ten
            // failures nothing is wired and no connection flags can be raised for balance.
            if (subscribeAccountBalance != null && subscribeAccountBalance.Data != null)
            {
                subscribeAccountBalance.Data.Exception += SubscribeToAccountBalanceAsync_Exception;
                subscribeAccountBalance.Data.ConnectionLost += SubscribeToAccountBalanceAsync_ConnectionLost;
                subscribeAccountBalance.Data.ConnectionRestored += SubscribeToAccountBalanceAsync_ConnectionRestored;
                subscribeAccountBalance.Data.ConnectionClosed += SubscribeToAccountBalanceAsync_ConnectionClosed;
                subscribeAccountBalance.Data.ActivityPaused += SubscribeToAccountBalanceAsync_ActivityPaused;
                subscribeAccountBalance.Data.ActivityUnpaused += SubscribeToAccountBalanceAsync_ActivityUnpaused;
            }
        }

        /// <summary>
        /// Метод подключения к Orders
        /// </summary>
        public async Task SubscribeToOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Only instruments whose ClassCode matches this instance's market type are subscribed.
            // For example, a "Futures" instance ignores "Okx (Spot)" entries.
            var listSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({_typeMarket})").ToList();
            if (listSymbols.Any())
            {
                // Computed once and used only to choose the id dictionary. The subscription itself
                // is made with InstrumentType.Any plus the symbol and its GetUnderlying value.
                var instrumentType = GetTypeInstrument(_typeMarket);
                foreach (var symbol in listSymbols)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Symbols are subscribed one after another, each with up to ten attempts.
                        // Every order update is posted unchanged to BufferOrders.
                        subscribeOrders = await _okexSocketClient.SubscribeToOrderUpdatesAsync(global::Okex.Net.Enums.OkexInstrumentType.Any, symbol.ShortName, symbol.ShortName.GetUnderlying(), (orderUpdate) =>
                        {
                            BufferOrders.Post(orderUpdate);
                        });
                        if (subscribeOrders.Success)
                        {
                            // The dictionary is chosen by the instance's market type, not by the
                            // instrument. An existing key keeps its first id.
                            if (instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Spot))
                            {
                                if (!_dictionarySpotOrdersUpdated.ContainsKey(symbol.ShortName))
                                {
                                    _dictionarySpotOrdersUpdated.TryAdd(symbol.ShortName, subscribeOrders.Data.Id);
                                }
                            }
                            else if (instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Futures))
                            {
                                if (!_dictionaryFuturesOrdersUpdated.ContainsKey(symbol.ShortName))
                                {
                                    _dictionaryFuturesOrdersUpdated.TryAdd(symbol.ShortName, subscribeOrders.Data.Id);
                                }
                            }
                            else if (instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Margin))
                            {
                                if (!_dictionaryMarginOrdersUpdated.ContainsKey(symbol.ShortName))
                                {
                                    _dictionaryMarginOrdersUpdated.TryAdd(symbol.ShortName, subscribeOrders.Data.Id);
                                }
                            }
                            // A success message is queued only when the symbol needed more than
                            // one attempt.
                            if (i > 0)
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.SuccessfullySubscribeOrdersKey)} {symbol.Symbol}");
                            }
                            break;
                        }
                        else
                        {
                            // Each failed attempt queues a message and waits 200 ms before the
                            // next one. After ten failures the loop moves on to the next symbol
                            // without bagging it.
                            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)} {symbol.Symbol}");
                            await Task.Delay(200);
                        }
                    }

                }
                // Handlers go onto the result of the last symbol only. Connection events from
                // earlier symbols' subscriptions are not observed here.
                if (subscribeOrders != null && subscribeOrders.Data != null)
                {
                    subscribeOrders.Data.Exception += SubscribeToOrders_Exception;
                    subscribeOrders.Data.ConnectionLost += SubscribeToOrders_ConnectionLost;
                    subscribeOrders.Data.ConnectionRestored += SubscribeToOrders_ConnectionRestored;
                    subscribeOrders.Data.ConnectionClosed += SubscribeToOrders_ConnectionClosed;
                    subscribeOrders.Data.ActivityPaused += SubscribeToOrders_ActivityPaused;
                    subscribeOrders.Data.ActivityUnpaused += SubscribeToOrders_ActivityUnpaused;
                }
            }
        }

        /// <summary>
        /// Метод подключения к потоку позиций
        /// </summary>
        public async Task SubscribeToPositionsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // The filter keeps nothing when this instance is Spot, so a spot instance never
            // subscribes to positions.
            var listSymbols = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({_typeMarket})" && !_typeMarket.Equals(TypeMarket.Spot)).ToList();
            var instrumentType = GetTypeInstrument(_typeMarket);
            // GetTypeInstrument returns Spot only for TypeMarket.Spot, so this check repeats the
            // filter above.
            if (listSymbols.Any() && !instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Spot))
            {
                foreach (var symbol in listSymbols)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Like orders, positions are subscribed per symbol with
                        // InstrumentType.Any, and each update is posted unchanged to
                        // BufferPositions.
                        subscribePositions = await _okexSocketClient.SubscribeToPositionUpdatesAsync(global::Okex.Net.Enums.OkexInstrumentType.Any, symbol.ShortName, symbol.ShortName.GetUnderlying(), (positionUpdate) =>
                        {
                            BufferPositions.Post(positionUpdate);
                        });
                        if (subscribePositions.Success)
                        {
                            // Because the filter already drops the spot market, only the futures
                            // and margin branches can record an id here.
                            if (instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Spot))
                            {
                                if (!_dictionarySpotPositionsUpdated.ContainsKey(symbol.ShortName))
                                {
                                    _dictionarySpotPositionsUpdated.TryAdd(symbol.ShortName, subscribePositions.Data.Id);
                                }
                            }
                            else if (instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Futures))
                            {
                                if (!_dictionaryFuturesPositionsUpdated.ContainsKey(symbol.ShortName))
                                {
                                    _dictionaryFuturesPositionsUpdated.TryAdd(symbol.ShortName, subscribePositions.Data.Id);
                                }
                            }
                            else if (instrumentType.Equals(global::Okex.Net.Enums.OkexInstrumentType.Margin))
                            {
                                if (!_dictionaryMarginPositionsUpdated.ContainsKey(symbol.ShortName))
                                {
                                    _dictionaryMarginPositionsUpdated.TryAdd(symbol.ShortName, subscribePositions.Data.Id);
                                }
                            }
                            if (i > 0)
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.SuccessfullySubscribePositionKey)} {symbol.Symbol}");
                            }
                            break;
                        }
                        else
                        {
                            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)} {symbol.Symbol}");
                            await Task.Delay(200);
                        }
                    }
                }
                // As with orders, the connection and activity handlers are attached to the last
                // symbol's result only.
                if (subscribePositions != null && subscribePositions.Data != null)
                {
                    subscribePositions.Data.Exception += SubscribeToPositions_Exception;
                    subscribePositions.Data.ConnectionLost += SubscribeToPositions_ConnectionLost;
                    subscribePositions.Data.ConnectionRestored += SubscribeToPositions_ConnectionRestored;
                    subscribePositions.Data.ConnectionClosed += SubscribeToPositions_ConnectionClosed;
                    subscribePositions.Data.ActivityPaused += SubscribeToPositions_ActivityPaused;
                    subscribePositions.Data.ActivityUnpaused += SubscribeToPositions_ActivityUnpaused;
                }
            }
        }

        #endregion

        #region UnSubs

        /// <summary>
        /// This drops every subscription on the client, account streams included. Afterwards the
        /// market-data, order and position dictionaries are reset.
        /// </summary>
        public async Task UnSubcribeAllAsync()
        {
            // Once the dictionaries are replaced, the per-symbol unsubscribe methods find no ids
            // and do nothing until new subscriptions are made.
            await _okexSocketClient.UnsubscribeAllAsync();
            ClearDictionaries();
        }

        /// <summary>
        /// New instances replace the old ones rather than clearing them. The funding dictionary
        /// and the failed bags keep their contents.
        /// </summary>
        private void ClearDictionaries()
        {
            _dictionaryMarginOrderBookUpdated = new();
            _dictionaryMarginTickerUpdated = new();
            _dictionaryMarginTradesUpdated = new();
            _dictionaryFuturesOrderBookUpdated = new();
            _dictionaryFuturesTickerUpdated = new();
            _dictionaryFuturesTradesUpdated = new();
            _dictionarySpotOrderBookUpdated = new();
            _dictionarySpotTickerUpdated = new();
            _dictionarySpotTradesUpdated = new();
            _dictionarySpotOrdersUpdated = new();
            _dictionaryFuturesOrdersUpdated = new();
            _dictionaryMarginOrdersUpdated = new();
            _dictionarySpotPositionsUpdated = new();
            _dictionaryFuturesPositionsUpdated = new();
            _dictionaryMarginPositionsUpdated = new();
        }

        /// <summary>
        /// Looks up each instrument's recorded ticker id by ShortName in the dictionary for its
        /// market. Instruments without an id are skipped, and each id is removed after its
        /// unsubscribe call. Funding subscriptions are not touched.
        /// </summary>
        public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    // The dictionary is keyed by ShortName, the same value used when subscribing,
                    // so this lookup matches the first id recorded for that symbol.
                    if (_dictionarySpotTickerUpdated.ContainsKey(symbol.ShortName))
                    {
                        // The unsubscribe result is not checked; the entry is removed from the
                        // dictionary whatever the outcome.
                        await _okexSocketClient.UnsubscribeAsync(_dictionarySpotTickerUpdated[symbol.ShortName]);
                        _dictionarySpotTickerUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesTickerUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryFuturesTickerUpdated[symbol.ShortName]);
                        _dictionaryFuturesTickerUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (marginSubTickers.Any())
            {
                foreach (var symbol in marginSubTickers)
                {
                    if (_dictionaryMarginTickerUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryMarginTickerUpdated[symbol.ShortName]);
                        _dictionaryMarginTickerUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for trade subscriptions: per market, each recorded id is unsubscribed and
        /// then removed, and symbols without an id are skipped.
        /// </summary>
        public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    if (_dictionarySpotTradesUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionarySpotTradesUpdated[symbol.ShortName]);
                        _dictionarySpotTradesUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesTradesUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryFuturesTradesUpdated[symbol.ShortName]);
                        _dictionaryFuturesTradesUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (marginSubTickers.Any())
            {
                foreach (var symbol in marginSubTickers)
                {
                    if (_dictionaryMarginTradesUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryMarginTradesUpdated[symbol.ShortName]);
                        _dictionaryMarginTradesUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for order-book ids, using the three order-book dictionaries.
        /// </summary>
        public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    if (_dictionarySpotOrderBookUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol.ShortName]);
                        _dictionarySpotOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesOrderBookUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryFuturesOrderBookUpdated[symbol.ShortName]);
                        _dictionaryFuturesOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (marginSubTickers.Any())
            {
                foreach (var symbol in marginSubTickers)
                {
                    if (_dictionaryMarginOrderBookUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryMarginOrderBookUpdated[symbol.ShortName]);
                        _dictionaryMarginOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
        }

        /// <summary>
        /// The order dictionaries are filled by market type of the instance, so only the partition
        /// matching that type can find ids here.
        /// </summary>
        public async Task UnSubcribeOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    if (_dictionarySpotOrdersUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionarySpotOrdersUpdated[symbol.ShortName]);
                        _dictionarySpotOrdersUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesOrdersUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryFuturesOrdersUpdated[symbol.ShortName]);
                        _dictionaryFuturesOrdersUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (marginSubTickers.Any())
            {
                foreach (var symbol in marginSubTickers)
                {
                    if (_dictionaryMarginOrdersUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryMarginOrdersUpdated[symbol.ShortName]);
                        _dictionaryMarginOrdersUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
        }

        /// <summary>
        /// The spot position dictionary never receives ids in the shown code, so the spot partition
        /// finds nothing here.
        /// </summary>
        public async Task UnSubcribePositionsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Futures})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Okx ({TypeMarket.Margin})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    if (_dictionarySpotPositionsUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionarySpotPositionsUpdated[symbol.ShortName]);
                        _dictionarySpotPositionsUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesPositionsUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryFuturesPositionsUpdated[symbol.ShortName]);
                        _dictionaryFuturesPositionsUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
            if (marginSubTickers.Any())
            {
                foreach (var symbol in marginSubTickers)
                {
                    if (_dictionaryMarginPositionsUpdated.ContainsKey(symbol.ShortName))
                    {
                        await _okexSocketClient.UnsubscribeAsync(_dictionaryMarginPositionsUpdated[symbol.ShortName]);
                        _dictionaryMarginPositionsUpdated.TryRemove(symbol.ShortName, out _);
                    }
                }
            }
        }

        public async Task UnSubscribeAccountBalanceAsync()
        {
            // Only the stored result is checked for null, not its Data. After ten failed attempts
            // the last failed result is what gets passed on.
            if (subscribeAccountBalance != null)
            {
                await _okexSocketClient.UnsubscribeAsync(subscribeAccountBalance.Data);
            }
        }

        #endregion

        #region Для понимания потери связи Positions
        /// <summary>
        /// Событие активации потока обновлении позиций
        /// </summary>
        private void SubscribeToPositions_ActivityUnpaused()
        {
            // Activity handlers only queue text; they change no flags and do not touch the
            // terminal.
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorPositionActivityUnPausedKey));
        }

        /// <summary>
        /// Событие деактивации потока обновлении позиций
        /// </summary>
        private void SubscribeToPositions_ActivityPaused()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorPositionActivityPausedKey));
        }

        /// <summary>
        /// Событие закрытия потока обновлении позиций
        /// </summary>
        private void SubscribeToPositions_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorPositionConnectionClosedKey));
        }

        /// <summary>
        /// Событие при успешном востоновлении потока обновлении позиций
        /// </summary>
        private void SubscribeToPositions_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode} {LanguageModel.GetString(LanguageOkxKeys.ErrorPositionConnectionRestoredKey)} {obj}");
            // Raises ReconnectPositions with the elapsed time queued; LostConnectionPositions
            // stays true, since this class never clears it.
            ReconnectPositions = true;
        }

        /// <summary>
        /// Событие при потере потока обновлении позиций
        /// </summary>
        private void SubscribeToPositions_ConnectionLost()
        {
            // Along with the flag, the terminal is marked disconnected and its connection-result
            // event is raised, the same steps as for orders and balance.
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorPositionConnectionLostKey));
            LostConnectionPositions = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// The exception's message is queued with a colon after the prefix; the stack trace is not
        /// kept.
        /// </summary>
        private void SubscribeToPositions_Exception(Exception obj)
        {
            _queueMessage.PostMessage(_classCode + ": " + obj.Message);
        }
        #endregion

        #region Для понимания потери связи Orders
        /// <summary>
        /// Событие активации потока обновлении заявок
        /// </summary>
        private void SubscribeToOrders_ActivityUnpaused()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorOrdersActivityUnPausedKey));
        }

        /// <summary>
        /// Событие деактивации потока обновлении заявок
        /// </summary>
        private void SubscribeToOrders_ActivityPaused()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorOrdersActivityPausedKey));
        }

        /// <summary>
        /// Событие закрытия потока обновлении заявок
        /// </summary>
        private void SubscribeToOrders_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorOrdersConnectionClosedKey));
        }

        /// <summary>
        /// Событие при успешном востоновлении потока обновлении заявок
        /// </summary>
        private void SubscribeToOrders_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode} {LanguageModel.GetString(LanguageOkxKeys.ErrorOrdersConnectionRestoredKey)} {obj}");
            // ReconnectOrders is raised only by this handler, which is attached to the last
            // symbol's order subscription.
            ReconnectOrders = true;
        }

        /// <summary>
        /// Событие при потере потока обновлении заявок
        /// </summary>
        private void SubscribeToOrders_ConnectionLost()
        {
            // Marks the orders stream as lost and the terminal as disconnected, then raises the
            // connection-result event.
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorOrdersConnectionLostKey));
            LostConnectionOrders = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToOrders_Exception(Exception obj)
        {
            _queueMessage.PostMessage(_classCode + ": " + obj.Message);
        }
        #endregion


        #region Для понимания потери связи AccountBalance
        /// <summary>
        /// Событие активации потока AccountBalance
        /// </summary>
        private void SubscribeToAccountBalanceAsync_ActivityUnpaused()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBalanceActivityUnPausedKey));
        }

        /// <summary>
        /// Событие деактивации потока AccountBalance
        /// </summary>
        private void SubscribeToAccountBalanceAsync_ActivityPaused()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBalanceActivityPausedKey));
        }

        /// <summary>
        /// Событие закрытия потока AccountBalance
        /// </summary>
        private void SubscribeToAccountBalanceAsync_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBalanceConnectionClosedKey));
        }

        /// <summary>
        /// Событие при успешном востоновлении потока AccountBalance
        /// </summary>
        private void SubscribeToAccountBalanceAsync_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode} {LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBalanceConnectionRestoredKey)} {obj}");
            // Raises ReconnectAccountBalance and queues the elapsed time; the lost flag stays set.
            ReconnectAccountBalance = true;
        }

        /// <summary>
        /// Событие при потере потока AccountBalance
        /// </summary>
        private void SubscribeToAccountBalanceAsync_ConnectionLost()
        {
            // Marks the balance stream lost, sets the terminal disconnected and raises its
            // connection-result event, matching the orders and positions handlers.
            _queueMessage.PostMessage(_classCode + " " + LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBalanceConnectionLostKey));
            LostConnectionAccountBalance = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToAccountBalanceAsync_Exception(Exception obj)
        {
            _queueMessage.PostMessage(_classCode + ": " + obj.Message);
        }
        #endregion
    }
}
