/*
 * Wraps a Deribit socket client so the terminal can subscribe to tickers, trades and order books
 * per instrument for futures and options, and to account-level balance and order, position and
 * trade changes. Each exchange callback becomes a typed record, or is passed through unchanged for
 * the private streams, and is pushed into one of the public BufferBlock queues that other code
 * reads from. Each successful per-symbol subscription is recorded in a symbol-to-subscription-id
 * map, and the unsubscribe methods look ids up there. Symbols that fail go into bags, and the
 * trade and order-book paths retry them. Connection handlers for the public streams attach only
 * when SubscribeToPublicEvent is called after subscribing, while the private streams attach theirs
 * at subscribe time.
 */
#nullable enable

using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;
using Adapter;
using Connector.Logger;
using CryptoCon.Deribit.Enum;
using CryptoCon.Deribit.Models;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Deribit.Deribit.Net;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects;
using Deribit.Deribit.Net.Ojects.Core;
using Deribit.Deribit.Net.Ojects.Market;
using Deribit.Deribit.Net.Ojects.SocketReponses.Private;
using Deribit.Deribit.Net.Ojects.SocketReponses.Public;
using PRIVALIN.Resources;
using BelbeNor;


namespace Connector.CryptoExchanges.Derebit;

public class DeribitSocket
{
    #region - - - - - Private - - - - -

    /// <summary>
    /// Market passed to the credentialed constructor. It is used only to build _classCode, which
    /// prefixes most of the messages posted from this class.
    /// </summary>
    private           DeribitTypeMarket                                 _typeMarket { get; set; }
    /// <summary>
    /// Stored copies of the key pair. The socket client gets its own credentials object built from
    /// the same constructor arguments, and nothing else in the class reads these properties.
    /// </summary>
    private           string                                            Key { get; set; } = string.Empty;
    private           string                                            SecretKey { get; set; } = string.Empty;
    private readonly  AbstractTerminal                                  _abstractTerminal;
    /// <summary>
    /// Maps raw Deribit error messages to localized text. Lookups use Error.Message as the key, so
    /// a message is translated only if it matches a key exactly; anything else is posted as
    /// received.
    /// </summary>
    private           ConcurrentDictionary<string, string>              _errorsSocketTranslate;
    private           DeribitClient                                     _deribitClient;
    private           DeribitSocketClient                               _deribitSocketClient;
    /// <summary>
    /// Each holds only the latest result of its per-symbol subscribe method, because every symbol's
    /// call overwrites it. SubscribeToPublicEvent attaches connection handlers to whatever these
    /// hold when it runs.
    /// </summary>
    private           CallResult<UpdateSubscription>?                   subscribeToTickerUpdate;
    private           CallResult<UpdateSubscription>?                   subscribeToTradesUpdate;
    private           CallResult<UpdateSubscription>?                   subscribeToOrderBookUpdate;
    /// <summary>
    /// Output queues for ticker, trade and order-book records. Consumers receive from them, and
    /// InitBuffers replaces them with new, empty instances.
    /// </summary>
    public            BufferBlock<DeribitTickerETS>                     BufferTickers { get; set; }
    public            BufferBlock<DeribitTradeETS>                      BufferTrades { get; set; }
    public            BufferBlock<DeribitOrderBookETS>                  BufferGlass { get; set; }
    /// <summary>
    /// Symbol to subscription id for each successful ticker subscription, kept separately for
    /// futures and options. UnSubcribeToTickerAsync uses these ids and then removes the entries.
    /// </summary>
    private           ConcurrentDictionary<string, int>                 _dictionaryFuturesTickerUpdated;
    private           ConcurrentDictionary<string, int>                 _dictionaryOptionTickerUpdated;
    /// <summary>
    /// Symbols whose ticker subscription failed. Every failure adds the symbol again, so a bag can
    /// hold the same name more than once.
    /// </summary>
    private           ConcurrentBag<string>                             futuresFailedSymbols;
    private           ConcurrentBag<string>                             optionFailedSymbols;
    /// <summary>
    /// Symbol to subscription id for trade streams. UnSubcribeToTradesTickerAsync reads these ids
    /// and removes the entries.
    /// </summary>
    private           ConcurrentDictionary<string, int>                 _dictionaryFuturesTradesUpdated;
    private           ConcurrentDictionary<string, int>                 _dictionaryOptionTradesUpdated;
    /// <summary>
    /// Trade symbols waiting for a retry. Only first attempts add to these bags, and successful
    /// retries remove from them through RemoveFailedSymbol.
    /// </summary>
    private           ConcurrentBag<string>                             futuresTradesFailedSymbols;
    private           ConcurrentBag<string>                             optionTradesFailedSymbols;
    /// <summary>
    /// Symbol to subscription id for order-book streams, consulted and pruned by
    /// UnSubcribeToOrderBookAsync.
    /// </summary>
    private           ConcurrentDictionary<string, int>                 _dictionaryFuturesOrderBookUpdated;
    private           ConcurrentDictionary<string, int>                 _dictionaryOptionOrderBookUpdated;
    /// <summary>
    /// Order-book symbols waiting for a retry, filled and drained on the same rules as the trade
    /// bags.
    /// </summary>
    private           ConcurrentBag<string>                             futuresOrderBookFailedSymbols;
    private           ConcurrentBag<string>                             optionOrderBookFailedSymbols;
    /// <summary>
    /// Message prefix built from the enum name, for example "Deribit (Futures)". The same pattern
    /// filters instruments by ClassCode in the subscribe and unsubscribe methods.
    /// </summary>
    private           string                                            _classCode =string.Empty;
    /// <summary>
    /// Result of the last portfolio subscribe attempt. Once it succeeds, its Data carries the
    /// balance connection handlers.
    /// </summary>
    private            CallResult<UpdateSubscription>?                   subscribeAccountBalance;
    private           CallResult<UpdateSubscription>?                   subscribeUserTrades;
    /// <summary>
    /// Holds the changes subscription, which covers orders, positions and trades. Its Data carries
    /// the SubscribeToOrders_* handlers.
    /// </summary>
    private           CallResult<UpdateSubscription>?                   subscribeUserOrders;
    /// <summary>
    /// Receive the change and portfolio payloads exactly as the client delivers them, with no
    /// mapping.
    /// </summary>
    public            BufferBlock<ChangeData>                           BufferUserChanges { get; set; }
    public            BufferBlock<DeribitSocketUserPortfolio>           BufferAccountBalance { get; set; }
    private           QueueMessage                                      _queueMessage;
    /// <summary>
    /// Status flags that the connection handlers below set to true. Nothing inside this class
    /// resets them, so the code that reads them decides when to clear them.
    /// </summary>
    public bool LostConnectionAccountBalance;
    public bool ReconnectAccountBalance;
    public bool LostConnectionOrders;
    public bool ReconnectOrders;
    public bool LostConnection;
    public bool LostConnectionPublic;
    public bool ReconnectEndPublic;

    #endregion

    #region - - - - - Constructor - - - - -

    /// <summary>
    /// Builds an authenticated client from the key pair, so the private balance and change
    /// subscriptions can be made. The buffers and tracking collections are created before any
    /// subscribe method can route data into them.
    /// </summary>
    public DeribitSocket(string key, string secretKey, DeribitTypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        Key = key;
        SecretKey = secretKey;
        _typeMarket = typeMarket;
        _abstractTerminal = abstractTerminal;
        _classCode = $"Deribit ({_typeMarket})";

        _deribitSocketClient = new DeribitSocketClient(new DeribitSocketClientOptions
        {
            ApiCredentials = new DeribitApiCredentials(key, secretKey)
        });

        // Placeholder value; InitDictionary, called at the end of the constructor, replaces it
        // with the filled map.
        _errorsSocketTranslate = new ConcurrentDictionary<string, string>();

        BufferAccountBalance = new BufferBlock<DeribitSocketUserPortfolio>();
        BufferUserChanges = new BufferBlock<ChangeData>();
        _queueMessage = queueMessage;

        // Creates the three market-data buffers, the per-symbol id maps and failed bags, and the
        // error translation map, in that order.
        InitBuffers();
        InitSafeThreadCollections();
        InitDictionary();
    }

    public DeribitSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        // Builds a client without API credentials and with AutoReconnect enabled. Unlike the other
        // constructor, this one does not take a key pair or a market type.
        _deribitSocketClient = new DeribitSocketClient(new DeribitSocketClientOptions
        {
            AutoReconnect = true,
        });
    
        _abstractTerminal = abstractTerminal;
        _classCode = $"Deribit ({_typeMarket})";
        _errorsSocketTranslate = new ConcurrentDictionary<string, string>();
    
        _queueMessage = queueMessage;
    
        InitBuffers();
        InitSafeThreadCollections();
        InitDictionary();
    }

    #endregion

    #region - - - - - Methods - - - - -

    /// <summary>
    /// Словарь ошибок между ответами сокета и нашими
    /// </summary>
    private void InitDictionary()
    {
        // Each key is a raw error message from the socket. A missing translation falls back to an
        // empty string, so the posted text then ends with the symbol, a comma and nothing else.
        _errorsSocketTranslate = new(new List<KeyValuePair<string, string>>()
        {
            new("too_many_requests", LanguageModel.GetString(LanguageDeribitKeys.ErrorManyRequestsKey) ?? ""),
            new("not_on_this_server", LanguageModel.GetString(LanguageDeribitKeys.ErrorNotOnServerKey) ?? ""), // находимся на бэкупном сервере
            new("system_maintenance", LanguageModel.GetString(LanguageDeribitKeys.ErrorSystemMaintenanceKey) ?? ""),
            new("internal_server_error", LanguageModel.GetString(LanguageDeribitKeys.ErrorInternalServerKey) ?? ""),
            new("account_locked", LanguageModel.GetString(LanguageDeribitKeys.ErrorAccountLockedKey) ?? ""),
            new("country_is_banned", LanguageModel.GetString(LanguageDeribitKeys.ErrorCountryBannedKey) ?? ""),
            new("invalid_credentials", LanguageModel.GetString(LanguageDeribitKeys.ErrorInvalidCredentialsKey) ?? ""),
            new("user_not_found", LanguageModel.GetString(LanguageDeribitKeys.ErrorUserNotFoundsKey) ?? ""),
            new("security_error", LanguageModel.GetString(LanguageDeribitKeys.ErrorSecurityErrorKey) ?? ""),
            new("unauthorized", LanguageModel.GetString(LanguageDeribitKeys.ErrorUnauthorizedKey) ?? ""),
            new("not_found", LanguageModel.GetString(LanguageDeribitKeys.ErrorNotFoundKey) ?? ""),
            new("not_enough_funds", LanguageModel.GetString(LanguageDeribitKeys.ErrorNotEnoughFundsKey) ?? ""),
            new("timed_out", LanguageModel.GetString(LanguageDeribitKeys.ErrorTimedOutKey) ?? ""),
        });
    }

    /// <summary>
    /// Инициализация колекций для предотвращения дублирования
    /// </summary>
    public void InitSafeThreadCollections()
    {
        // Calling this again after subscribing swaps in empty maps and bags. The recorded
        // subscription ids are then lost, and the unsubscribe methods no longer find those
        // symbols.
        _dictionaryFuturesTickerUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryOptionTickerUpdated = new ConcurrentDictionary<string, int>();
        futuresFailedSymbols = new ConcurrentBag<string>();
        optionFailedSymbols = new ConcurrentBag<string>();
        _dictionaryFuturesTradesUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryOptionTradesUpdated = new ConcurrentDictionary<string, int>();
        futuresTradesFailedSymbols = new ConcurrentBag<string>();
        optionTradesFailedSymbols = new ConcurrentBag<string>();
        _dictionaryFuturesOrderBookUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryOptionOrderBookUpdated = new ConcurrentDictionary<string, int>();
        futuresOrderBookFailedSymbols = new ConcurrentBag<string>();
        optionOrderBookFailedSymbols = new ConcurrentBag<string>();
    }

    /// <summary>
    /// Инициализация буферных блоков сообщений
    /// </summary>
    private void InitBuffers()
    {
        // A BufferBlock created without options is unbounded, so SendAsync and Post in the
        // callbacks are accepted at once and records pile up until a consumer takes them.
        BufferTickers = new BufferBlock<DeribitTickerETS>();
        BufferTrades = new BufferBlock<DeribitTradeETS>();
        BufferGlass = new BufferBlock<DeribitOrderBookETS>();
    }

    #region - - - - - SocketEvents - - - - -

    /// <summary>
    /// A closed connection is only reported. Unlike a lost connection, it does not mark the
    /// terminal as disconnected.
    /// </summary>
    private void SubscribeToTickerUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTickerKey)}");
    }

    /// <summary>
    /// Marks the public streams as lost, clears the terminal's IsConnect and raises its connection
    /// event so listeners can react. The trade and order-book versions do exactly the same.
    /// </summary>
    private void SubscribeToTickerUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
        LostConnectionPublic = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// The TimeSpan from the library is appended to the message as given. The handler sets
    /// ReconnectEndPublic but leaves LostConnectionPublic untouched.
    /// </summary>
    private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
        ReconnectEndPublic = true;
    }

    private void SubscribeToTradesUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
    }

    private void SubscribeToTradesUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");
        LostConnectionPublic = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Same as the ticker version. A reader of ReconnectEndPublic cannot tell which of the three
    /// public streams set it.
    /// </summary>
    private void SubscribeToTradesUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
        ReconnectEndPublic = true;
    }

    private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
        ReconnectEndPublic = true;
    }

    private void SubscribeToOrderBookUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
    }

    private void SubscribeToOrderBookUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");
        LostConnectionPublic = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Методы вешаем после того как убедились в подпичке
    /// </summary>
    public void SubscribeToPublicEvent()
    {
        // Handlers attach only to the subscription each per-symbol method stored last, not to
        // every symbol's subscription. A failed or never-made subscription fails the pattern check
        // and is skipped. Each call adds another set of handlers, so calling twice makes every
        // event post twice.
        if (subscribeToTickerUpdate is { Data: not null })
        {
            subscribeToTickerUpdate.Data.ConnectionLost += SubscribeToTickerUpdate_ConnectionLost;
            subscribeToTickerUpdate.Data.ConnectionClosed += SubscribeToTickerUpdate_ConnectionClosed;
            subscribeToTickerUpdate.Data.ConnectionRestored += SubscribeToTickerUpdate_ConnectionRestored;
        }
        
        if (subscribeToTradesUpdate is { Data: not null })
        {
            subscribeToTradesUpdate.Data.ConnectionLost += SubscribeToTradesUpdate_ConnectionLost;
            subscribeToTradesUpdate.Data.ConnectionClosed += SubscribeToTradesUpdate_ConnectionClosed;
            subscribeToTradesUpdate.Data.ConnectionRestored += SubscribeToTradesUpdate_ConnectionRestored;
        }

        if (subscribeToOrderBookUpdate is { Data: not null })
        {
            subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
            subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
            subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
        }
    }
    
    /// <summary>
    /// Подписка на heartbeat
    /// </summary>
    public async Task SubscribeToHeartBeatAsync()
    {
        // Up to 10 attempts, with a 200 ms pause after each failure. The tenth failure also waits,
        // so a complete failure costs 10 × 200 ms = 2 s of delay on top of the call time.
        CallResult<UpdateSubscription>? heartBeat = null;
      
        for (int i = 0; i < 10; i++)
        {
            // The 10-second interval is passed to the client, and the callback discards every
            // heartbeat it receives.
            heartBeat = await _deribitSocketClient
                .SubscribeToHeartBeatAsync(TimeSpan.FromSeconds(10),
                    (DeribitHeartBeat data) => {});

            if (heartBeat.Success)
            {
                break;
            }
            
            await Task.Delay(200);
        }
      
        // After all 10 attempts fail, a message is posted and the method returns normally without
        // throwing.
        if (heartBeat is { Success: false })
        {
            _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(LanguageDeribitKeys.ErrorSubscribeHeartBeatKey)} heart beat");
        }
    }

    /// <summary>
    /// По тикерам фьючерсов/опционов
    /// </summary>
    public async Task SubscribeToTickerUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        List<Task> tasks = new();
        
        // Splits instruments by ClassCode. An instrument with "Deribit (Futures)" takes the
        // futures path, one with "Deribit (Option)" the option path, and any other code is
        // ignored.
        var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").ToList();
        var optionSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").ToList();

        if (futuresSubTickers.Any())
        {
            // Select with an async lambda starts every symbol's subscription at once, so all
            // requests for both markets run concurrently.
            tasks.AddRange(futuresSubTickers.Select(async x =>
            {
                await SubscribeFuturesToTickerUpdatesAsync(x.ShortName);
            }));
        }

        if (optionSubTickers.Any())
        {
            tasks.AddRange(optionSubTickers.Select(async x =>
            {
                await SubscribeOptionToTickerUpdatesAsync(x.ShortName);
            }));
        }

        // Task.WaitAll blocks the calling thread until every attempt ends, rather than awaiting.
        // If any attempt throws, the exception surfaces here as an AggregateException.
        Task.WaitAll(tasks.ToArray());
    }

    /// <summary>
    /// Подписка на тикера фьючерсов
    /// </summary>
    private async Task SubscribeFuturesToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
    {
        // Every update, delivered at the 100 ms interval, is copied field by field into a
        // DeribitTickerETS tagged as futures. InstrumentName is passed through FormatSpotSymbol,
        // and the record is sent into BufferTickers with an awaited SendAsync.
        var subscribeToTickerUpdate = await _deribitSocketClient
            .SubscribeToTickerAsync(symbol, IntervalUpdate.Interval100Ms, async ticker =>
            {
                await BufferTickers.SendAsync(new DeribitTickerETS
                {
                    DeribitTypeMarket = DeribitTypeMarket.Futures,
                    Timestamp = ticker.Timestamp,
                    BestAskAmount = ticker.BestAskAmount,
                    BestAskPrice = ticker.BestAskPrice,
                    BestBidAmount = ticker.BestBidAmount,
                    BestBidPrice = ticker.BestBidPrice,
                    EstimatedDeliveryPrice = ticker.EstimatedDeliveryPrice,
                    IndexPrice = ticker.IndexPrice,
                    InstrumentName = DeribitExtensions.FormatSpotSymbol(ticker.InstrumentName),
                    LastPrice = ticker.LastPrice,
                    MarkPrice = ticker.MarkPrice,
                    MaxPrice = ticker.MaxPrice,
                    MinPrice = ticker.MinPrice,
                    OpenInterest = ticker.OpenInterest,
                    SettlementPrice = ticker.SettlementPrice,
                    State = ticker.State,
                    Stats = ticker.Stats
                });
            });


        // Overwrites the shared field. After concurrent calls it holds whichever symbol's result
        // arrived last, and that is the subscription SubscribeToPublicEvent will use.
        this.subscribeToTickerUpdate = subscribeToTickerUpdate;

        if (subscribeToTickerUpdate.Success)
        {
            // Only the first success for a symbol records its id. A repeat success for the same
            // symbol stores nothing and skips the reSubscribe branch.
            if (!_dictionaryFuturesTickerUpdated.ContainsKey(symbol))
            {
                _dictionaryFuturesTickerUpdated.TryAdd(symbol, subscribeToTickerUpdate.Data.Id);
                if (reSubscribe)
                {
                    futuresFailedSymbols.TryTake(out symbol);
                }
            }
            
        }
        else
        {
            // Every failure adds the symbol, so repeated failures leave duplicates in the bag.
            futuresFailedSymbols.Add(symbol);
            // The raw error message is the lookup key. A known message gets the localized text
            // after a comma, and anything else is posted verbatim.
            if (_errorsSocketTranslate.ContainsKey(subscribeToTickerUpdate.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {_errorsSocketTranslate[subscribeToTickerUpdate.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol} {subscribeToTickerUpdate.Error?.Message}");
            }
        }
    }
    
    /// <summary>
    /// Подписка на тикера опционов
    /// </summary>
    private async Task SubscribeOptionToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
    {
        // Same flow as the futures ticker method, but records are tagged as options and tracked in
        // the option map and bag.
        var subscribeToTickerUpdate = await _deribitSocketClient
            .SubscribeToTickerAsync(symbol, IntervalUpdate.Interval100Ms, async ticker =>
            {
                await BufferTickers.SendAsync(new DeribitTickerETS
                {
                    DeribitTypeMarket = DeribitTypeMarket.Option,
                    Timestamp = ticker.Timestamp,
                    BestAskAmount = ticker.BestAskAmount,
                    BestAskPrice = ticker.BestAskPrice,
                    BestBidAmount = ticker.BestBidAmount,
                    BestBidPrice = ticker.BestBidPrice,
                    EstimatedDeliveryPrice = ticker.EstimatedDeliveryPrice,
                    IndexPrice = ticker.IndexPrice,
                    InstrumentName = DeribitExtensions.FormatSpotSymbol(ticker.InstrumentName),
                    LastPrice = ticker.LastPrice,
                    MarkPrice = ticker.MarkPrice,
                    MaxPrice = ticker.MaxPrice,
                    MinPrice = ticker.MinPrice,
                    OpenInterest = ticker.OpenInterest,
                    SettlementPrice = ticker.SettlementPrice,
                    State = ticker.State,
                    Stats = ticker.Stats
                });
            });

        this.subscribeToTickerUpdate = subscribeToTickerUpdate;

        if (subscribeToTickerUpdate.Success)
        {
            if (!_dictionaryOptionTickerUpdated.ContainsKey(symbol))
            {
                _dictionaryOptionTickerUpdated.TryAdd(symbol, subscribeToTickerUpdate.Data.Id);
                if (reSubscribe)
                {
                    optionFailedSymbols.TryTake(out symbol);
                }
            }
        }
        else
        {
            optionFailedSymbols.Add(symbol);
            if (_errorsSocketTranslate.ContainsKey(subscribeToTickerUpdate.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {_errorsSocketTranslate[subscribeToTickerUpdate.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol} {subscribeToTickerUpdate.Error?.Message}");
            }
        }
    }

    /// <summary>
    /// Подписка на трейды по инструментам
    /// </summary>
    public async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        // Works in two phases. Every symbol is tried once concurrently, then failed symbols get up
        // to five retry rounds per market.
        List<Task> reSubscribeTradesTasks = new();
        List<Task> tradesByInstrumentTask = new();
        
        var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").ToList();
        var optionSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").ToList();

        if (futuresSubTickers.Any())
        {
            tradesByInstrumentTask.AddRange(futuresSubTickers.Select(async x => await SubcribeToTradeFuturesAsync(x.ShortName)));
        }

        if (optionSubTickers.Any())
        {
            tradesByInstrumentTask.AddRange(optionSubTickers.Select(async x => await SubcribeToTradeOptionAsync(x.ShortName)));
        }
        
        // Phase one must finish before the bags are checked, because the failing tasks are what
        // fill them.
        Task.WaitAll(tradesByInstrumentTask.ToArray());

        if (futuresTradesFailedSymbols.Any())
        {
            // Futures and option retries run in parallel on the thread pool, with no delay between
            // rounds. Example: three futures fail; round one clears two, round two clears the
            // last, Count reaches 0 and the loop stops. A symbol that fails all five rounds stays
            // in the bag.
            reSubscribeTradesTasks.Add(Task.Run(() =>
            {
                for (int i = 0; i < 5; i++)
                {
                    // Select over a ConcurrentBag iterates a snapshot. A symbol failing again
                    // stays in the bag once, and a symbol that succeeds is removed from it.
                    Task.WaitAll(futuresTradesFailedSymbols.Select(async x => await SubcribeToTradeFuturesAsync(x, true)).ToArray());

                    if (futuresTradesFailedSymbols.Count == 0)
                    {
                        break;
                    }
                }
            }));
        }

        // Option retries follow the same five-round rule, independently of the futures loop.
        if (optionTradesFailedSymbols.Any())
        {
            reSubscribeTradesTasks.Add(Task.Run(() =>
            {
                for (int i = 0; i < 5; i++)
                {
                    Task.WaitAll(optionTradesFailedSymbols.Select(async x => await SubcribeToTradeOptionAsync(x, true)).ToArray());

                    if (optionTradesFailedSymbols.Count == 0)
                    {
                        break;
                    }
                }
            }));
        }

        // Blocks until both retry loops have ended, whether they emptied their bags or used up all
        // five rounds.
        Task.WaitAll(reSubscribeTradesTasks.ToArray());
    }

    /// <summary>
    /// Подписка на трейды фьючерсов по инструменту
    /// </summary>
    private async Task SubcribeToTradeFuturesAsync(string symbol, bool reSubscribe = false)
    {
        // Each trade is copied into a DeribitTradeETS tagged as futures. InstrumentName goes
        // through FormatSpotSymbol, the other fields are copied as is, and the record is sent into
        // BufferTrades.
        var subscribeToTradesUpdate = await _deribitSocketClient
            .SubscribeToTradesAsync(symbol, IntervalUpdate.Interval100Ms, async trades =>
            {
                await BufferTrades.SendAsync(new DeribitTradeETS()
                {
                    DeribitTypeMarket = DeribitTypeMarket.Futures,
                    TradeId = trades.TradeId,
                    InstrumentName = DeribitExtensions.FormatSpotSymbol(trades.InstrumentName),
                    Amount = trades.Amount,
                    Direction = trades.Direction,
                    IndexPrice = trades.IndexPrice,
                    MarkPrice = trades.MarkPrice,
                    Price = trades.Price,
                    TickDirection = trades.TickDirection,
                    Timestamp = trades.Timestamp,
                    TradeSeq = trades.TradeSeq
                });
            });

        this.subscribeToTradesUpdate = subscribeToTradesUpdate;

        if (subscribeToTradesUpdate.Success)
        {
            // Only the first success for a symbol records its id and, on a retry, removes the
            // symbol from the failed bag. If the symbol is already recorded, the bag is left
            // unchanged.
            if (!_dictionaryFuturesTradesUpdated.ContainsKey(symbol))
            {
                _dictionaryFuturesTradesUpdated.TryAdd(symbol, subscribeToTradesUpdate.Data.Id);
                if (reSubscribe)
                {
                    RemoveFailedSymbol(futuresTradesFailedSymbols, symbol);
                }
            }
        }
        else
        {
            // Only first attempts add to the bag; retries do not. A symbol that fails initially
            // therefore appears in the bag once, however many retry rounds also fail.
            if (!reSubscribe)
                futuresTradesFailedSymbols.Add(symbol);
            if (_errorsSocketTranslate.ContainsKey(subscribeToTradesUpdate.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {_errorsSocketTranslate[subscribeToTradesUpdate.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {subscribeToTradesUpdate.Error?.Message}");
            }
        }
    }

    /// <summary>
    /// Подписка на трейды опционов по инструменту
    /// </summary>
    private async Task SubcribeToTradeOptionAsync(string symbol, bool reSubscribe = false)
    {
        // Mirror of the futures trade method, with option tagging and the option map and bag.
        var subscribeToTradesUpdate = await _deribitSocketClient
            .SubscribeToTradesAsync(symbol, IntervalUpdate.Interval100Ms, async trades =>
            {
                await BufferTrades.SendAsync(new DeribitTradeETS()
                {
                    DeribitTypeMarket = DeribitTypeMarket.Option,
                    TradeId = trades.TradeId,
                    InstrumentName = DeribitExtensions.FormatSpotSymbol(trades.InstrumentName),
                    Amount = trades.Amount,
                    Direction = trades.Direction,
                    IndexPrice = trades.IndexPrice,
                    MarkPrice = trades.MarkPrice,
                    Price = trades.Price,
                    TickDirection = trades.TickDirection,
                    Timestamp = trades.Timestamp,
                    TradeSeq = trades.TradeSeq
                });
            });

        this.subscribeToTradesUpdate = subscribeToTradesUpdate;

        if (subscribeToTradesUpdate.Success)
        {
            if (!_dictionaryOptionTradesUpdated.ContainsKey(symbol))
            {
                _dictionaryOptionTradesUpdated.TryAdd(symbol, subscribeToTradesUpdate.Data.Id);
                if (reSubscribe)
                {
                    RemoveFailedSymbol(optionTradesFailedSymbols, symbol);
                }
            }
        }
        else
        {
            if (!reSubscribe)
                optionTradesFailedSymbols.Add(symbol);
            if (_errorsSocketTranslate.ContainsKey(subscribeToTradesUpdate.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {_errorsSocketTranslate[subscribeToTradesUpdate.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {subscribeToTradesUpdate.Error?.Message}");
            }
        }
    }

    /// <summary>
    /// Подписка на стаканы по инструментам
    /// </summary>
    public async Task SubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        // Same two-phase scheme as trades: one concurrent pass, then up to five retry rounds per
        // market on the thread pool.
        List<Task> reSubscribeOrderBookTasks = new();
        List<Task> orderBookTasks = new();
        
        var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").ToList();
        var optionSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").ToList();

        if (futuresSubTickers.Any())
        {
            orderBookTasks.AddRange(futuresSubTickers.Select(async x => await OrderBookFuturesAsync(x.ShortName)));
        }

        if (optionSubTickers.Any())
        {
            orderBookTasks.AddRange(optionSubTickers.Select(async x => await OrderBookOptionAsync(x.ShortName)));
        }
        
        Task.WaitAll(orderBookTasks.ToArray());

        if (futuresOrderBookFailedSymbols.Any())
        {
            reSubscribeOrderBookTasks.Add(Task.Run(() =>
            {
                for (int i = 0; i < 5; i++)
                {
                    // Each round resubscribes everything still in the bag. Successes remove
                    // themselves through RemoveFailedSymbol, and failures are not re-added.
                    Task.WaitAll(futuresOrderBookFailedSymbols.Select(async x => await OrderBookFuturesAsync(x, true)).ToArray());

                    if (futuresOrderBookFailedSymbols.Count == 0)
                    {
                        break;
                    }
                }
            }));
        }

        if (optionOrderBookFailedSymbols.Any())
        {
            reSubscribeOrderBookTasks.Add(Task.Run(() =>
            {
                for (int i = 0; i < 5; i++)
                {
                    Task.WaitAll(optionOrderBookFailedSymbols.Select(async x => await OrderBookOptionAsync(x, true)).ToArray());

                    if (optionOrderBookFailedSymbols.Count == 0)
                    {
                        break;
                    }
                }
            }));
        }

        Task.WaitAll(reSubscribeOrderBookTasks.ToArray());
    }

    /// <summary>
    /// Подписка на стакан по инструменту фьючерса
    /// </summary>
    private async Task OrderBookFuturesAsync(string symbol, bool reSubscribe = false)
    {
        // The callback stores the requested symbol as Symbol next to the formatted InstrumentName.
        // It copies the change ids and type, then adds each ask and bid level as price to
        // quantity.
        var subscribeToOrderBookUpdate = await _deribitSocketClient
            .SubscribeToOrderBookAsync(symbol, IntervalUpdate.Interval100Ms,
                updateGlass =>
                {
                    var updateGlassTyped = new DeribitOrderBookETS()
                    {
                        Symbol = symbol,
                        Timestamp = updateGlass.Timestamp,
                        InstrumentName = DeribitExtensions.FormatSpotSymbol(updateGlass.InstrumentName),
                        ChangeId = updateGlass.ChangeId,
                        Type = updateGlass.Type,
                        PrevChangeId = updateGlass.PrevChangeId,
                        TypeMarket = DeribitTypeMarket.Futures
                    };

                    foreach (var ask in updateGlass.Asks)
                    {
                        updateGlassTyped.DictionaryUpdateAskGlass.Add(ask.Price, ask.Quantity);
                    }

                    foreach (var bids in updateGlass.Bids)
                    {
                        updateGlassTyped.DictionaryUpdateBidGlass.Add(bids.Price, bids.Quantity);
                    }

                    // Post is synchronous and returns at once; an unbounded BufferBlock accepts
                    // the item. The ticker and trade paths use an awaited SendAsync instead.
                    BufferGlass.Post(updateGlassTyped);
                });

        this.subscribeToOrderBookUpdate = subscribeToOrderBookUpdate;

        if (subscribeToOrderBookUpdate.Success)
        {
            // There is no ContainsKey guard here. TryAdd keeps the first recorded id, and a
            // successful retry removes the symbol from the failed bag either way.
            _dictionaryFuturesOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
            
            if (reSubscribe)
            {
                RemoveFailedSymbol(futuresOrderBookFailedSymbols, symbol);
            }
        }
        else
        {
            // As with trades, only a first failure adds the symbol, so retry rounds never create
            // duplicates.
            if (!reSubscribe)
                futuresOrderBookFailedSymbols.Add(symbol);
            if (_errorsSocketTranslate.ContainsKey(subscribeToOrderBookUpdate.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {symbol}, {_errorsSocketTranslate[subscribeToOrderBookUpdate.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {symbol}, {subscribeToOrderBookUpdate.Error?.Message}");
            }
        }
    }

    /// <summary>
    /// Подписка на стакан по инструменту опциона
    /// </summary>
    private async Task OrderBookOptionAsync(string symbol, bool reSubscribe = false)
    {
        // Mirror of the futures order-book method, with option tagging and the option map and bag.
        var subscribeToOrderBookUpdate = await _deribitSocketClient
            .SubscribeToOrderBookAsync(symbol, IntervalUpdate.Interval100Ms,
                updateGlass =>
                {
                    var updateGlassTyped = new DeribitOrderBookETS()
                    {
                        Symbol = symbol,
                        Timestamp = updateGlass.Timestamp,
                        InstrumentName = DeribitExtensions.FormatSpotSymbol(updateGlass.InstrumentName),
                        ChangeId = updateGlass.ChangeId,
                        Type = updateGlass.Type,
                        PrevChangeId = updateGlass.PrevChangeId,
                        TypeMarket = DeribitTypeMarket.Option
                    };

                    foreach (var ask in updateGlass.Asks)
                    {
                        updateGlassTyped.DictionaryUpdateAskGlass.Add(ask.Price, ask.Quantity);
                    }

                    foreach (var bids in updateGlass.Bids)
                    {
                        updateGlassTyped.DictionaryUpdateBidGlass.Add(bids.Price, bids.Quantity);
                    }

                    BufferGlass.Post(updateGlassTyped);
                });

        this.subscribeToOrderBookUpdate = subscribeToOrderBookUpdate;

        if (subscribeToOrderBookUpdate.Success)
        {
            _dictionaryOptionOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
            
            if (reSubscribe)
            {
                RemoveFailedSymbol(optionOrderBookFailedSymbols, symbol);
            }
        }
        else
        {
            if (!reSubscribe)
                optionOrderBookFailedSymbols.Add(symbol);
            if (_errorsSocketTranslate.ContainsKey(subscribeToOrderBookUpdate.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {symbol}, {_errorsSocketTranslate[subscribeToOrderBookUpdate.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {symbol}, {subscribeToOrderBookUpdate.Error?.Message}");
            }
        }
    }

    /// <summary>
    /// Отписаться от тиков по тикеру
    /// </summary>
    public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        // Each listed symbol with a recorded id is unsubscribed by that id and then dropped from
        // the map. Symbols never subscribed, or recorded only in the other market's map, are
        // skipped. Calls run one after another, and the failed-symbol bags are not touched.
        var optionSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").ToList();
        var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").ToList();

        if (futuresSubTickers.Any())
        {
            foreach (var symbol in futuresSubTickers)
            {
                if (_dictionaryFuturesTradesUpdated.ContainsKey(symbol.ShortName))
                {
                    // If UnsubscribeAsync throws, the entry stays in the map and the remaining
                    // symbols in the list are not processed.
                    await _deribitSocketClient.UnsubscribeAsync(_dictionaryFuturesTradesUpdated[symbol.ShortName]);
                    _dictionaryFuturesTradesUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
            
        }

        if (optionSubTickers.Any())
        {
            foreach (var symbol in optionSubTickers)
            {
                if (_dictionaryOptionTradesUpdated.ContainsKey(symbol.ShortName))
                {
                    await _deribitSocketClient.UnsubscribeAsync(_dictionaryOptionTradesUpdated[symbol.ShortName]);
                    _dictionaryOptionTradesUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
        }
    }
    
    /// <summary>
    /// Отписаться от стаканов по тикеру
    /// </summary>
    public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        // Same lookup-unsubscribe-remove sequence as for trades, applied to the order-book id
        // maps.
        var optionSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").ToList();
        var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").ToList();

        if (futuresSubTickers.Any())
        {
            foreach (var symbol in futuresSubTickers)
            {
                if (_dictionaryFuturesOrderBookUpdated.ContainsKey(symbol.ShortName))
                {
                    await _deribitSocketClient.UnsubscribeAsync(_dictionaryFuturesOrderBookUpdated[symbol.ShortName]);
                    _dictionaryFuturesOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
            
        }

        if (optionSubTickers.Any())
        {
            foreach (var symbol in optionSubTickers)
            {
                if (_dictionaryOptionOrderBookUpdated.ContainsKey(symbol.ShortName))
                {
                    await _deribitSocketClient.UnsubscribeAsync(_dictionaryOptionOrderBookUpdated[symbol.ShortName]);
                    _dictionaryOptionOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
        }
    }

    public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {
        // Same sequence again, applied to the ticker id maps filled by the ticker subscribe
        // methods.
        var optionSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Option})").ToList();
        var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Deribit ({DeribitTypeMarket.Futures})").ToList();

        if (futuresSubTickers.Any())
        {
            foreach (var symbol in futuresSubTickers)
            {
                if (_dictionaryFuturesTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    await _deribitSocketClient.UnsubscribeAsync(_dictionaryFuturesTickerUpdated[symbol.ShortName]);
                    _dictionaryFuturesTickerUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
            
        }

        if (optionSubTickers.Any())
        {
            foreach (var symbol in optionSubTickers)
            {
                if (_dictionaryOptionTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    await _deribitSocketClient.UnsubscribeAsync(_dictionaryOptionTickerUpdated[symbol.ShortName]);
                    _dictionaryOptionTickerUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
        }

    }

    /// <summary>
    /// Подписка на баланс счёта
    /// </summary>
    public async Task SubscribeToAccountBalanceAsync()
    {
        // Makes the same 10 attempts with 200 ms pauses as the heartbeat. Every portfolio update
        // is sent unchanged into BufferAccountBalance.
        for (int i = 0; i < 10; i++)
        {
            subscribeAccountBalance = await _deribitSocketClient.SubscribeToAllPortfolioAsync(IntervalUpdate.Interval100Ms, async accountUpdate =>
            {
                await BufferAccountBalance.SendAsync(accountUpdate);
            });

            if (subscribeAccountBalance.Success)
            {
                break;
            }
            
            await Task.Delay(200);
        }
        
        // The loop always runs at least once, so the field is non-null here and the else branch
        // means the last attempt succeeded.
        if (subscribeAccountBalance is { Success: false })
        {
            if (_errorsSocketTranslate.ContainsKey(subscribeAccountBalance.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_errorsSocketTranslate[subscribeAccountBalance.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {subscribeAccountBalance.Error?.Message}");
            }
        }
        else
        {
            // Handlers attach only after a success, to the single portfolio subscription. Each
            // further call of this method adds another subscription with its own handlers.
            subscribeAccountBalance.Data.Exception += SubscribeToAccountBalanceAsync_Exception_Exception;
            subscribeAccountBalance.Data.ConnectionLost += SubscribeToAccountBalanceAsync_ConnectionLost;
            subscribeAccountBalance.Data.ConnectionRestored += SubscribeToAccountBalanceAsync_ConnectionRestored;
            subscribeAccountBalance.Data.ConnectionClosed += SubscribeToAccountBalanceAsync_ConnectionClosed;
            subscribeAccountBalance.Data.ActivityPaused +=  SubscribeToAccountBalanceAsync_ActivityPaused;
            subscribeAccountBalance.Data.ActivityUnpaused +=  SubscribeToAccountBalanceAsync_ActivityUnpaused;
        }
    }

    /// <summary>
    /// Подписка на изменение всех ордеров/позиций/сделок
    /// </summary>
    public async Task SubscribeToChangesAsync()
    {
        for (int i = 0; i < 10; i++)
        {
            // Subscribes to changes for any instrument type and any currency, retrying up to 10
            // times with 200 ms pauses. Each payload goes unchanged into BufferUserChanges.
            subscribeUserOrders = await _deribitSocketClient.SubscribeToChangesAsync(DeribitInstrumentType.Any, DeribitCurrency.Any, IntervalUpdate.Interval100Ms, async orders =>
            {
                await BufferUserChanges.SendAsync(orders);
            });

            if (subscribeUserOrders.Success)
            {
                break;
            }
            
            await Task.Delay(200);
        }
        
        // Success and failure are tested separately. Because the loop always runs, the field is
        // set and exactly one of the two branches applies.
        if (subscribeUserOrders is { Success: true })
        {
            subscribeUserOrders.Data.Exception += SubscribeToOrders_Exception;
            subscribeUserOrders.Data.ConnectionLost += SubscribeToOrders_ConnectionLost;
            subscribeUserOrders.Data.ConnectionRestored += SubscribeToOrders_ConnectionRestored;
            subscribeUserOrders.Data.ConnectionClosed += SubscribeToOrders_ConnectionClosed;
            subscribeUserOrders.Data.ActivityPaused +=  SubscribeToOrders_ActivityPaused;
            subscribeUserOrders.Data.ActivityUnpaused +=  SubscribeToOrders_ActivityUnpaused;
        }
        if (subscribeUserOrders is { Success: false })
        {
            if (_errorsSocketTranslate.ContainsKey(subscribeUserOrders.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageDeribitKeys.ErrorSubscribeOrderDealPositionKey)}, {_errorsSocketTranslate[subscribeUserOrders.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageDeribitKeys.ErrorSubscribeOrderDealPositionKey)}, {subscribeUserOrders.Error?.Message}");
            }
        }
    }

    /// <summary>
    /// Отписка от всех подписок
    /// </summary>
    public async Task UnSubcribeAllAsync()
    {
        // The client drops every subscription it holds, public and private alike, and then the id
        // maps are reset so later unsubscribe calls find nothing stale.
        await _deribitSocketClient.UnsubscribeAllAsync();
        ClearDictionaries();
    }
    
    /// <summary>
    /// Очищаем все хранилища подписок
    /// </summary>
    private void ClearDictionaries()
    {
        // The maps are replaced with new ones, not cleared in place. The failed-symbol bags and
        // the stored CallResult fields keep their contents.
        _dictionaryOptionOrderBookUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryOptionTickerUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryOptionTradesUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryFuturesOrderBookUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryFuturesTickerUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryFuturesTradesUpdated = new ConcurrentDictionary<string, int>();
    }

    /// <summary>
    /// Убирает символ из набора неудачных подписок
    /// </summary>
    private static void RemoveFailedSymbol(ConcurrentBag<string> failedSymbols, string symbol)
    {
        // ConcurrentBag cannot remove by value, so the bag is drained and every other item is
        // added back. Locking on the bag serializes concurrent removals from the parallel retry
        // tasks, so one drain cannot take items another is re-adding; it does not block plain Add
        // calls. Example: removing A from {A, B, A, C} leaves {B, C}, dropping every copy of A.
        lock (failedSymbols)
        {
            var kept = new List<string>();
            while (failedSymbols.TryTake(out var item))
            {
                if (item != symbol)
                {
                    kept.Add(item);
                }
            }

            foreach (var item in kept)
            {
                failedSymbols.Add(item);
            }
        }
    }

    #endregion

    #endregion

    #region - - - - - Sockets Events - - - - -

    /// <summary>
    /// Pause and unpause of the balance stream are only reported and change no state.
    /// </summary>
    private void SubscribeToAccountBalanceAsync_ActivityUnpaused()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorAccountBalanceActivityUnPausedKey)}");
    }

    private void SubscribeToAccountBalanceAsync_ActivityPaused()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorAccountBalanceActivityPausedKey)}");
    }

    private void SubscribeToAccountBalanceAsync_ConnectionClosed()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorAccountBalanceConnectionClosedKey)}");
    }

    /// <summary>
    /// Sets ReconnectAccountBalance; LostConnectionAccountBalance keeps the value the lost handler
    /// gave it.
    /// </summary>
    private void SubscribeToAccountBalanceAsync_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorAccountBalanceConnectionRestoredKey)} {obj}");
        ReconnectAccountBalance = true;
    }

    /// <summary>
    /// Affects the terminal the same way a lost public stream does: IsConnect becomes false and the
    /// connection event is raised.
    /// </summary>
    private void SubscribeToAccountBalanceAsync_ConnectionLost()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorAccountBalanceConnectionLostKey)}");
        LostConnectionAccountBalance = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Posts only the exception message and leaves the subscription as it is.
    /// </summary>
    private void SubscribeToAccountBalanceAsync_Exception_Exception(Exception obj)
    {
        _queueMessage.PostMessage($"Deribit {obj.Message}");
    }

    private void SubscribeToOrders_ActivityUnpaused()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorOrdersActivityUnPausedKey)}");
    }

    private void SubscribeToOrders_ActivityPaused()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorOrdersActivityPausedKey)}");
    }

    private void SubscribeToOrders_ConnectionClosed()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorOrdersConnectionClosedKey)}");
    }

    /// <summary>
    /// Sets ReconnectOrders; LostConnectionOrders is left as the lost handler set it.
    /// </summary>
    private void SubscribeToOrders_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorOrdersConnectionRestoredKey)} {obj}");
        ReconnectOrders = true;
    }

    /// <summary>
    /// Same terminal effect as the balance and public lost handlers, recorded in
    /// LostConnectionOrders.
    /// </summary>
    private void SubscribeToOrders_ConnectionLost()
    {
        _queueMessage.PostMessage($"Deribit {LanguageModel.GetString(LanguageDeribitKeys.ErrorOrdersConnectionLostKey)}");
        LostConnectionOrders = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Posts only the exception message; the changes subscription is left running.
    /// </summary>
    private void SubscribeToOrders_Exception(Exception obj)
    {
        _queueMessage.PostMessage($"Deribit {obj.Message}");
    }

    #endregion
}
