/*
 * Streams MEXC spot and futures market data, and the spot account's own orders, deals and
 * balances, from a socket client into TPL Dataflow buffers that other code reads from. Market
 * subscriptions take a list of symbols and record each symbol's subscription id in a per-stream
 * dictionary, which the matching unsubscribe method uses to close that symbol later. Private
 * streams need a listen key from the REST client first: call GetListenKeyAsync, then the three
 * SubscribeToSpot* methods, keep the key alive with KeepAliveUserStreamAsync, and finish with
 * UnsubscribePrivateSocketAsync and CloseStreamAsync. Connection-lost, closed and restored events
 * post user messages, set the public flags and mark the terminal as disconnected.
 */
using Adapter;
using Connector.CryptoExchanges.Mexc.Enums;
using Connector.CryptoExchanges.Mexc.Models;
using Connector.Logger;
using Connector.Logger.Models;
using CryptoExchange.Net.Sockets;
using PRIVALIN.Resources;
using Mexc.Mexc.Net.Clients;
using Mexc.Mexc.Net.Objects;
using Mexc.Mexc.Net.Objects.Models.Spot;
using Mexc.Net.Mexc.Mexc.Net.Objects;
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Mexc;

/// <summary>
/// Socket callbacks run on the client library's threads and only post into the buffers, so readers
/// of the buffers decide the pace of processing.
/// </summary>
public class MexcSocket
{
    #region *** Fields ***

    /// <summary>
    /// Set to true by the ConnectionLost handler of any private stream (orders, deals, balance);
    /// this class only ever sets it to true, so the reader must reset it.
    /// </summary>
    public bool LostConnection;
    /// <summary>
    /// Set to true when a private stream reports ConnectionRestored; like LostConnection it is
    /// never set back to false in this class.
    /// </summary>
    public bool ReconnectEnd;

    /// <summary>
    /// Same flag pair as above, but for the spot public streams: only the spot trade and spot order
    /// book handlers set these two.
    /// </summary>
    public bool LostConnectionPublic;
    public bool ReconnectEndPublic;
    private bool isPing;
    /// <summary>
    /// Receives every user-facing status and error message this class produces.
    /// </summary>
    private QueueMessage _queueMessage;
    private string Key { get; set; }

    private string SecretKey { get; set; }
    private MexcTypeMarket _typeMarket { get; set; }
    private AbstractTerminal _abstractTerminal { get; set; }
    /// <summary>
    /// Maps numeric error codes from failed private subscriptions to localized text; read only by
    /// the three SubscribeToSpot* methods.
    /// </summary>
    private ConcurrentDictionary<int, string> _errorsSocketTranslate { get; set; }
    /// <summary>
    /// Holds a text such as "Mexc (Spot)" built from the market type.
    /// </summary>
    private string _classCode { get; set; }
    private MexcSocketClient _mexcSocketClient { get; set; }
    private MexcClient _mexcClient { get; set; }
    /// <summary>
    /// Listen key for the private streams; empty until GetListenKeyAsync succeeds and reset to
    /// empty after CloseStreamAsync succeeds.
    /// </summary>
    private string _listenKey { get; set; } = string.Empty;
    /// <summary>
    /// Market data buffers are filled by socket callbacks; a callback that finds its buffer
    /// unassigned would fail, so each must exist before its subscription starts.
    /// </summary>
    public BufferBlock<MexcTradeAlgo> BufferTrades { get; set; }
    public BufferBlock<MexcTradeAlgo> BufferFutureTrades { get; set; }
    public BufferBlock<MexcFundingAlgo> BufferFutureFunding { get; set; }
    public BufferBlock<MexcOrderBookAlgo> BufferOrderBook { get; set; }
    public BufferBlock<MexcOrderBookAlgo> BufferFutureOrderBook { get; set; }
    public BufferBlock<MexcFutureTickerAlgo> BufferFutureTicker { get; set; }
    /// <summary>
    /// The private-stream buffers receive the library's update objects unchanged, with no
    /// conversion into the algo models.
    /// </summary>
    public BufferBlock<MexcOrderUpdateStream> BufferSpotOrders { get; set; }
    public BufferBlock<MexcDealsUpdateStream> BufferSpotDeals { get; set; }
    public BufferBlock<MexcAccountUpdateStream> BufferSpotAccount { get; set; }
    /// <summary>
    /// Each dictionary maps a symbol to the socket subscription id of its first successful
    /// subscription; unsubscribe methods look ids up here and remove them.
    /// </summary>
    private ConcurrentDictionary<string, int> _dictionaryFutureTradeUpdated { get; set; }
    private ConcurrentDictionary<string, int> _dictionaryFutureFundingUpdated { get; set; }
    private ConcurrentDictionary<string, int> _dictionarySpotTradeUpdated { get; set; }
    private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated { get; set; }
    private ConcurrentDictionary<string, int> _dictionaryFutureOrderBookUpdated { get; set; }

    /// <summary>
    /// These CallResult fields keep only the most recent result of each stream kind; the market
    /// ones are overwritten once per symbol.
    /// </summary>
    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeToTradeUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeToFutureTradeUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeToFutureFundingUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeToOrderBookUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeToFutureOrderBookUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeFutureToTickerUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeSpotOrderUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeSpotDealUpdate { get; set; }

    private CryptoExchange.Net.Objects.CallResult<UpdateSubscription> subscribeSpotAccountUpdate { get; set; }

    #endregion *** Fields ***

    #region *** Initialization AbstractClient abstract terminal ***

    /// <summary>
    /// Builds both the socket client and an authenticated REST client, so only this constructor
    /// supports the listen-key and private-stream methods.
    /// </summary>
    public MexcSocket(string key, string secretKey, MexcTypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        Key = key;
        SecretKey = secretKey;
        _typeMarket = typeMarket;
        _abstractTerminal = abstractTerminal;
        _classCode = $"Mexc ({_typeMarket})";
        _queueMessage = queueMessage;
        // With AutoReconnect the library reconnects dropped sockets itself and raises the
        // ConnectionLost and ConnectionRestored events handled further down.
        _mexcSocketClient = new MexcSocketClient(new MexcSocketClientOptions
        {
            AutoReconnect = true,
        });
        // AutoTimestamp lets the library align request timestamps with the server clock,
        // rechecking every five minutes, so signed REST calls stay inside the server's time
        // window.
        _mexcClient = new MexcClient(new MexcClientOptions
        {
            ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(key, secretKey),
            SpotApiOptions = new MexcApiClientOptions
            {
                AutoTimestamp = true,
                TimestampRecalculationInterval = TimeSpan.FromMinutes(5)
            }
        });
        // Creates only the symbol dictionaries and the private buffers; the market data buffers
        // are not created by this constructor and must be assigned before any market subscription
        // posts into them.
        InitSafeThreadCollections();
        InitErrorsDictionary();
    }

    /// <summary>
    /// Warning! When use this ctor - need initialize bufferblocks from Client!
    /// </summary>
    /// <param name="queueMessage"></param>
    /// <param name="abstractTerminal"></param>
    public MexcSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
    {
        // No REST client is built here, so _mexcClient stays null and the listen-key methods
        // cannot be used after this constructor.
        _mexcSocketClient = new MexcSocketClient(new MexcSocketClientOptions
        {
            AutoReconnect = true,
        });
        _abstractTerminal = abstractTerminal;
        _classCode = $"Mexc ({_typeMarket})";
        _queueMessage = queueMessage;
        // Creates the spot and futures trade, funding and order book buffers; BufferFutureTicker
        // is not created here.
        BufferTrades = new BufferBlock<MexcTradeAlgo>();
        BufferFutureFunding = new BufferBlock<MexcFundingAlgo>();
        BufferFutureTrades = new BufferBlock<MexcTradeAlgo>();
        BufferOrderBook = new BufferBlock<MexcOrderBookAlgo>();
        BufferFutureOrderBook = new BufferBlock<MexcOrderBookAlgo>();
        _dictionaryFutureOrderBookUpdated = new ConcurrentDictionary<string, int>();
        // Runs after the assignments above, so it replaces _dictionaryFutureOrderBookUpdated with
        // a new empty dictionary and adds the private buffers.
        InitSafeThreadCollections();
        InitErrorsDictionary();
    }

    /// <summary>
    /// Builds the error-code lookup once per instance, reading the localized texts at construction
    /// time, so a later language change does not update them.
    /// </summary>
    private void InitErrorsDictionary()
    {
        // The ConcurrentDictionary constructor throws on a repeated key, so each code may appear
        // only once; "?? """ keeps a missing translation from storing null.
        _errorsSocketTranslate = new(new List<KeyValuePair<int, string>>
        {
            // WebSocket
            new(-2011, LanguageModel.GetString(LanguageMexcKeys.UnknownOrderSentKey) ?? ""),
            // REST
            new(26, LanguageModel.GetString(LanguageMexcKeys.OperationNotAllowedKey) ?? ""),
            new(400, LanguageModel.GetString(LanguageMexcKeys.ApiKeyRequiredKey) ?? ""),
            new(401, LanguageModel.GetString(LanguageMexcKeys.NoAuthorityKey) ?? ""),
            new(403, LanguageModel.GetString(LanguageMexcKeys.AccessDeniedKey) ?? ""),
            new(429, LanguageModel.GetString(LanguageMexcKeys.TooManyRequestsKey) ?? ""),
            new(500, LanguageModel.GetString(LanguageMexcKeys.InternalErrorKey) ?? ""),
            new(503, LanguageModel.GetString(LanguageMexcKeys.ServiceNotAvailableKey) ?? ""),
            new(504, LanguageModel.GetString(LanguageMexcKeys.GatewayTimeOutKey) ?? ""),
            new(602, LanguageModel.GetString(LanguageMexcKeys.SignatureVerificationFailedKey) ?? ""),
            new(10001, LanguageModel.GetString(LanguageMexcKeys.UserDoesNotExistKey) ?? ""),
            new(10007, LanguageModel.GetString(LanguageMexcKeys.BadSymbolKey) ?? ""),
            new(100015, LanguageModel.GetString(LanguageMexcKeys.UserIdCannotBeNullKey) ?? ""),
            new(100072, LanguageModel.GetString(LanguageMexcKeys.InvalidAccessKey) ?? ""),
            new(100073, LanguageModel.GetString(LanguageMexcKeys.InvalidRequestTimeKey) ?? ""),
            new(100095, LanguageModel.GetString(LanguageMexcKeys.AmountCannotBeNullKey) ?? ""),
            new(100096, LanguageModel.GetString(LanguageMexcKeys.AmountDecimalPlacesIsTooLongKey) ?? ""),
            new(100097, LanguageModel.GetString(LanguageMexcKeys.AmountIsErrorKey) ?? ""),
            new(10101, LanguageModel.GetString(LanguageMexcKeys.InsufficientBalanceKey) ?? ""),
            new(10102, LanguageModel.GetString(LanguageMexcKeys.AmountCannotBeZeroOrNegativeKey) ?? ""),
            new(10222, LanguageModel.GetString(LanguageMexcKeys.CurrencyCannotBeNullKey) ?? ""),
            new(10232, LanguageModel.GetString(LanguageMexcKeys.CurrencyDoesNotExistKey) ?? ""),
            new(20002, LanguageModel.GetString(LanguageMexcKeys.InternalSystemErrorKey) ?? ""),
            new(30002, LanguageModel.GetString(LanguageMexcKeys.MinimumTransactionVolumeKey) ?? ""),
            new(30003, LanguageModel.GetString(LanguageMexcKeys.MaximumTransactionVolumeKey) ?? ""),
            new(30014, LanguageModel.GetString(LanguageMexcKeys.InvalidSymbolKey) ?? ""),
            new(30016, LanguageModel.GetString(LanguageMexcKeys.TradingDisabledKey) ?? ""),
            new(30018, LanguageModel.GetString(LanguageMexcKeys.MarketOrderIsDisabledKey) ?? ""),
            new(30019, LanguageModel.GetString(LanguageMexcKeys.ApiMarketOrderIsDisabledKey) ?? ""),
            new(30020, LanguageModel.GetString(LanguageMexcKeys.NoPermissionForTheSymbolKey) ?? ""),
            new(700001, LanguageModel.GetString(LanguageMexcKeys.APIKeyFormatInvalidKey) ?? ""),
            new(700003, LanguageModel.GetString(LanguageMexcKeys.TimestampOutsideRecvWindowKey) ?? ""),
            new(700006, LanguageModel.GetString(LanguageMexcKeys.IPNonWhiteListKey) ?? "")
        });
    }

    /// <summary>
    /// Public and callable again: a second call swaps in fresh dictionaries and private buffers, so
    /// ids recorded earlier can no longer be unsubscribed per symbol, and readers holding the old
    /// buffers stop getting data.
    /// </summary>
    public void InitSafeThreadCollections()
    {
        _dictionaryFutureTradeUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryFutureFundingUpdated = new ConcurrentDictionary<string, int>();
        _dictionarySpotTradeUpdated = new ConcurrentDictionary<string, int>();
        _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
        _dictionaryFutureOrderBookUpdated = new ConcurrentDictionary<string, int>();

        BufferSpotOrders = new BufferBlock<MexcOrderUpdateStream>();
        BufferSpotDeals = new BufferBlock<MexcDealsUpdateStream>();
        BufferSpotAccount = new BufferBlock<MexcAccountUpdateStream>();
    }

    #endregion *** Initialization AbstractClient abstract terminal ***

    #region *** Unsubscribes ***

    /// <summary>
    /// Unsubscribe all alive ws streams
    /// </summary>
    /// <returns></returns>
    public async Task UnsubscribeAllAsync()
    {
        // Closes every subscription held by the socket client; the per-symbol dictionaries are not
        // cleared, so they still hold the closed ids afterwards.
        await _mexcSocketClient.UnsubscribeAllAsync();
    }

    /// <summary>
    /// Unsubscribes the with symbols provided
    /// </summary>
    /// <param name="symbols">The symbols.</param>
    /// <returns></returns>
    public async Task UnSubscribeToSpotOrderBookAsync(IEnumerable<string> symbols)
    {
        // The sequence is enumerated twice, once by Any and again by foreach, so a lazy query
        // passed in runs twice.
        if (!symbols.Any())
        {
            return;
        }

        foreach (var symbol in symbols)
        {
            // Symbols never subscribed, or already removed, are skipped quietly; a repeated symbol
            // in the input is unsubscribed only once because its entry is removed on the first
            // pass.
            if (_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
            {
                await _mexcSocketClient.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol]);

                _dictionarySpotOrderBookUpdated.Remove(symbol, out _);

                // The 10 ms pause spaces out unsubscribe requests; unsubscribing 50 symbols adds
                // about half a second.
                await Task.Delay(TimeSpan.FromMilliseconds(10));
            }
        }
    }

    /// <summary>
    /// Unsubscribes to spot trades
    /// </summary>
    /// <param name="symbols">The symbols to unsubscribe from.</param>
    /// <returns></returns>
    public async Task UnSubscribeToSpotTradeAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (string symbol in symbols)
        {
            // Same lookup, unsubscribe, remove and pause sequence as the order book version,
            // applied to the spot trade ids.
            if (_dictionarySpotTradeUpdated.ContainsKey(symbol))
            {
                await _mexcSocketClient.UnsubscribeAsync(_dictionarySpotTradeUpdated[symbol]);
                _dictionarySpotTradeUpdated.Remove(symbol, out _);
                await Task.Delay(TimeSpan.FromMilliseconds(10));
            }
        }
    }

    /// <summary>
    /// Unsubscribe to futures order books async
    /// </summary>
    /// <param name="symbols"></param>
    /// <returns></returns>
    public async Task UnSubscribeToFutureOrderBookAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (var symbol in symbols)
        {
            // Futures order book ids come from SubscribeToFutureOrderBookUpdatesAsync; the removal
            // happens only after the awaited unsubscribe returns.
            if (_dictionaryFutureOrderBookUpdated.ContainsKey(symbol))
            {
                await _mexcSocketClient.UnsubscribeAsync(_dictionaryFutureOrderBookUpdated[symbol]);

                _dictionaryFutureOrderBookUpdated.Remove(symbol, out _);

                await Task.Delay(TimeSpan.FromMilliseconds(10));
            }
        }
    }

    /// <summary>
    /// Unsubscribes to future trades
    /// </summary>
    /// <param name="symbols">The symbols to unsubscribe from.</param>
    /// <returns></returns>
    public async Task UnSubscribeToFutureTradeAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (string symbol in symbols)
        {
            // Removes futures trade ids recorded by SubscribeToFutureTradeUpdatesAsync; the
            // funding ids in _dictionaryFutureFundingUpdated are not touched by any unsubscribe
            // method here.
            if (_dictionaryFutureTradeUpdated.ContainsKey(symbol))
            {
                await _mexcSocketClient.UnsubscribeAsync(_dictionaryFutureTradeUpdated[symbol]);
                _dictionaryFutureTradeUpdated.Remove(symbol, out _);
                await Task.Delay(TimeSpan.FromMilliseconds(10));
            }
        }
    }
    #endregion *** Unsubscribes ***

    #region *** Spot connection status (Socket) ***

    /// <summary>
    /// The nine handlers below form three per-stream sets; Restored posts the outage length passed
    /// in as a TimeSpan and sets a ReconnectEnd flag, Closed only posts a message, and Lost also
    /// marks the terminal as disconnected.
    /// </summary>
    private void SubscribeSpotAccountUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");
        ReconnectEnd = true;
    }

    private void SubscribeSpotAccountUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedBalanceKey)}");
    }

    /// <summary>
    /// Besides the message, a lost connection sets IsConnect to false and raises the connection
    /// event, so code listening on BaseMon sees the disconnect.
    /// </summary>
    private void SubscribeSpotAccountUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");
        LostConnection = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    private void SubscribeSpotDealUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserTradeKey)} {obj}");
        ReconnectEnd = true;
    }

    private void SubscribeSpotDealUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedUserTradeKey)}");
    }

    private void SubscribeSpotDealUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserTradeKey)}");
        LostConnection = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    private void SubscribeSpotOrderUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
        ReconnectEnd = true;
    }

    private void SubscribeSpotOrderUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionnClosedUserOrdersKey)}");
    }

    private void SubscribeSpotOrderUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
        LostConnection = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    /// <summary>
    /// Order book and trade handlers set the *Public flags, keeping public-stream outages apart
    /// from private-stream outages.
    /// </summary>
    private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
        ReconnectEndPublic = true;
    }

    private void SubscribeToOrderBookUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
    }

    private void SubscribeToOrderBookUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");
        LostConnectionPublic = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }

    private void SubscribeToTradeUpdate_ConnectionRestored(TimeSpan obj)
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
        ReconnectEndPublic = true;
    }

    private void SubscribeToTradeUpdate_ConnectionClosed()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
    }

    private void SubscribeToTradeUpdate_ConnectionLost()
    {
        _queueMessage.PostMessage($"(Mexc {MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");
        LostConnectionPublic = true;
        _abstractTerminal.IsConnect = false;
        _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
    }
    #endregion *** Spot connection status (Socket) ***

    #region *** Future socket methods ***

    #region *** Methods (public, private, protected) ***

    /// <summary>
    /// Opens one funding subscription per symbol; a failed subscription is neither recorded nor
    /// reported, and the loop moves on to the next symbol.
    /// </summary>
    public async Task SubscribeToFutureFundingUpdatesAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (var symbol in symbols)
        {
            // The callback turns each funding update into a MexcFundingAlgo, converting the
            // funding value to double, and posts it to BufferFutureFunding.
            subscribeToFutureFundingUpdate = await _mexcSocketClient.FuturesStreams.SubscribeToFundingAsync(symbol, (funding) =>
            {
                BufferFutureFunding.Post(new MexcFundingAlgo
                {
                    Symbol = funding.Data.Funding.Symbol,
                    ClassCode = $"Mexc ({MexcTypeMarket.Future})",
                    Funding = Convert.ToDouble(funding.Data.Funding.Funding),
                });
            });

            if (subscribeToFutureFundingUpdate.Success)
            {
                // If a symbol is already recorded, the new subscription stays open but its id is
                // not stored, so the unsubscribe path can reach only the first one.
                if (!_dictionaryFutureFundingUpdated.ContainsKey(symbol))
                {
                    _dictionaryFutureFundingUpdated.TryAdd(symbol, subscribeToFutureFundingUpdate.Data.Id);
                }
            }

            // A 200 ms pause after every symbol, successful or not; subscribing 10 symbols adds
            // about 2 seconds.
            await Task.Delay(TimeSpan.FromMilliseconds(200));
        }
    }

    public async Task SubscribeToFutureTradeUpdatesAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (var symbol in symbols)
        {
            // Each futures trade message becomes one MexcTradeAlgo; Price and Volume are converted
            // from the library's values to double.
            subscribeToFutureTradeUpdate = await _mexcSocketClient.FuturesStreams.SubscribeToTradeAsync(symbol, (trade) =>
            {
                BufferFutureTrades.Post(new MexcTradeAlgo
                {
                    Symbol = trade.Data.Symbol,
                    ClassCode = $"Mexc ({MexcTypeMarket.Future})",
                    IsBuy = trade.Data.Data.Direction == global::Mexc.Mexc.Net.Enums.MexcDirection.PlusBuyMinusDealOpen,
                    Price = Convert.ToDouble(trade.Data.Data.Price),
                    Volume = Convert.ToDouble(trade.Data.Data.Volume),
                    Qty = Convert.ToDouble(trade.Data.Data.Price * trade.Data.Data.Volume),
                    TradeNum = -1,
                    TradeTime = trade.Data.Time,
                });
            });

            if (subscribeToFutureTradeUpdate.Success)
            {
                if (!_dictionaryFutureTradeUpdated.ContainsKey(symbol))
                {
                    _dictionaryFutureTradeUpdated.TryAdd(symbol, subscribeToFutureTradeUpdate.Data.Id);
                }
            }
            else
            {
                // The failure message names the symbol; the loop still pauses and continues with
                // the rest.
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Future}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}");
            }

            await Task.Delay(TimeSpan.FromMilliseconds(200));
        }
    }

    #endregion *** Methods (public, private, protected) ***
    #endregion *** Future socket methods ***

    #region *** Spot socket methods ***

    #region *** Methods (public, private, protected) ***

    /// <summary>
    /// Sunscribe spot trades update
    /// </summary>
    /// <param name="symbols"></param>
    /// <returns></returns>
    public async Task SubscribeSpotToTradeUpdatesAsync(IEnumerable<string> symbols)
    {
        // Spot trades are subscribed without a pause between symbols, unlike the futures methods.
        if (!symbols.Any())
        {
            return;
        }

        foreach (string symbol in symbols)
        {
            subscribeToTradeUpdate = await _mexcSocketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol, (trade) =>
            {
                // One spot message may carry several deals; each deal becomes its own
                // MexcTradeAlgo, all stamped with the message's EventTime, and a message without
                // data posts nothing.
                if (trade.Data.Data != null)
                {
                    foreach (global::Mexc.Net.Objects.Models.Spot.MexcDealData mexcDealData in trade.Data.Data.Deals)
                    {
                        BufferTrades.Post(new MexcTradeAlgo
                        {
                            Symbol = trade.Data.Symbol,
                            ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                            IsBuy = mexcDealData.TradeType == 1 ? true : false,
                            Price = Convert.ToDouble(mexcDealData.Price),
                            Volume = Convert.ToDouble(mexcDealData.Volume),
                            Qty = Convert.ToDouble(mexcDealData.Price * mexcDealData.Volume),
                            TradeNum = -1,
                            TradeTime = trade.Data.EventTime,
                        });
                    }
                }
            });

            if (subscribeToTradeUpdate.Success)
            {
                if (!_dictionarySpotTradeUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTradeUpdated.TryAdd(symbol, subscribeToTradeUpdate.Data.Id);
                }
            }
            else
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}");
            }
        }

        // Only the result of the last symbol in the list gets the connection handlers; if that
        // last subscription failed, Data is null and no handlers are attached at all.
        if (subscribeToTradeUpdate != null && subscribeToTradeUpdate.Data != null)
        {
            subscribeToTradeUpdate.Data.ConnectionLost += SubscribeToTradeUpdate_ConnectionLost;
            subscribeToTradeUpdate.Data.ConnectionClosed += SubscribeToTradeUpdate_ConnectionClosed;
            subscribeToTradeUpdate.Data.ConnectionRestored += SubscribeToTradeUpdate_ConnectionRestored;
        }
    }

    public async Task SubscribeToFutureOrderBookUpdatesAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (var symbol in symbols)
        {
            // Each depth message becomes one MexcOrderBookAlgo carrying the symbol's ask and bid
            // levels.
            subscribeToFutureOrderBookUpdate = await _mexcSocketClient.FuturesStreams.SubscribePartialBookDepthAsync(symbol, (orderBook) =>
            {
                BufferFutureOrderBook.Post(new MexcOrderBookAlgo
                {
                    Symbol = orderBook.Data.Symbol,
                    ClassCode = $"Mexc ({MexcTypeMarket.Future})",
                    Asks = orderBook.Data.Data.Asks.Select(x => new MexcOrderBookEntryAlgo
                    {
                        Price = Convert.ToDouble(x.Price),
                        SellQuantity = Convert.ToDouble(x.Quantity),
                    }),
                    Bids = orderBook.Data.Data.Bids.Select(x => new MexcOrderBookEntryAlgo
                    {
                        Price = Convert.ToDouble(x.Price),
                        BuyQuantity = Convert.ToDouble(x.Quantity),
                    }),
                });
            });
            if (subscribeToFutureOrderBookUpdate.Success)
            {
                if (!_dictionaryFutureOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionaryFutureOrderBookUpdated.TryAdd(symbol, subscribeToFutureOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Future}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {symbol}");
            }

            // Same 200 ms per-symbol spacing as the other futures subscriptions; no connection
            // handlers are attached for futures streams.
            await Task.Delay(TimeSpan.FromMilliseconds(200));
        }
    }

    /// <summary>
    /// Subscribe to spot order blook update
    /// </summary>
    /// <param name="symbols"></param>
    /// <returns></returns>
    public async Task SubscribeSpotToOrderBookUpdatesAsync(IEnumerable<string> symbols)
    {
        if (!symbols.Any())
        {
            return;
        }

        foreach (var symbol in symbols)
        {
            // Requests partial depth of 20 levels per side; a message whose Data is null is
            // dropped instead of posted.
            subscribeToOrderBookUpdate = await _mexcSocketClient.SpotStreams.SubscribePartialBookDepthAsync(symbol, 20, (orderBook) =>
            {
                if (orderBook.Data.Data != null)
                {
                    BufferOrderBook.Post(new MexcOrderBookAlgo
                    {
                        Symbol = orderBook.Data.Symbol,
                        ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                        Asks = orderBook.Data.Data.Asks.Select(x => new MexcOrderBookEntryAlgo
                        {
                            Price = Convert.ToDouble(x.Price),
                            SellQuantity = Convert.ToDouble(x.Volume),
                        }),
                        Bids = orderBook.Data.Data.Bids.Select(x => new MexcOrderBookEntryAlgo
                        {
                            Price = Convert.ToDouble(x.Price),
                            BuyQuantity = Convert.ToDouble(x.Volume),
                        }),
                    });
                }
            });
            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {symbol}");
            }
        }

        // As with spot trades, the handlers attach only to the subscription of the final symbol
        // processed.
        if (subscribeToOrderBookUpdate != null && subscribeToOrderBookUpdate.Data != null)
        {
            subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
            subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
            subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
        }
    }

    /// <summary>
    /// Get key listen
    /// </summary>
    /// <returns>True if get key success or not</returns>
    public async Task<bool> GetListenKeyAsync()
    {
        // Tries at most 20 times to get a listen key, waiting 200 ms after each failure, so a full
        // failure costs about 4 seconds plus the request time before it returns false.
        int numberOfTry = 0;
        while (true)
        {
            if (numberOfTry == 20)
            {
                return false;
            }

            var key = await _mexcClient.SpotApi.Account.StartUserStreamAsync();
            if (!key.Success)
            {
                await Task.Delay(200);
            }
            else
            {
                // Stores the key for the private subscriptions; a new key replaces any earlier one
                // without closing it.
                _listenKey = key.Data.ListenKey;
                return true;
            }

            numberOfTry++;
        }
    }

    public async Task<bool> KeepAliveUserStreamAsync(CancellationToken token = default)
    {
        // Without a key nothing is sent; the empty case is logged and the method falls through to
        // return false.
        if (!string.IsNullOrEmpty(_listenKey))
        {
            int numberOfTry = 0;
            while (true)
            {
                if (numberOfTry == 10)
                {
                    return false;
                }

                // Up to 10 attempts; the token is passed to both the request and the delay, so
                // cancelling ends the method with an exception instead of returning false.
                var aliveKey = await _mexcClient.SpotApi.Account.KeepAliveUserStreamAsync(_listenKey, token);
                if (!aliveKey.Success)
                {
                    // The logged attempt number is 1-based: the third failed call logs "Number of
                    // try: 3", along with the library's error text when there is one.
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Keep stream (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Mexc (Spot)",
                        Message = $"Number of try: {numberOfTry + 1}, error: {aliveKey.Error?.Message ?? "Error is null"}"
                    });
                    await Task.Delay(200, token);
                }
                else
                {
                    return true;
                }

                numberOfTry++;
            }
        }
        else
        {
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Keep stream (Error)",
                ActionTime = DateTime.UtcNow,
                ExchangeName = "Mexc (Spot)",
                Message = $"Key is null or emty!"
            });
        }

        return false;
    }

    /// <summary>
    /// Close listen key
    /// </summary>
    /// <returns></returns>
    public async Task CloseStreamAsync()
    {
        // Up to 10 attempts to close the key with 200 ms between failures; giving up is not
        // reported, and the key is left in place so a later call can retry.
        int numberOfTry = 0;
        while (true)
        {
            if (numberOfTry == 10)
            {
                break;
            }
            var deleteKey = await _mexcClient.SpotApi.Account.StopUserStreamAsync(_listenKey!);
            if (!deleteKey.Success)
            {
                await Task.Delay(200);
            }
            else
            {
                // Clearing the key only after the server accepted the stop keeps
                // KeepAliveUserStreamAsync from renewing a key that was already closed.
                _listenKey = string.Empty;
                break;
            }

            numberOfTry++;
        }
    }

    /// <summary>
    /// Subscribe spot orders update
    /// </summary>
    public async Task SubscribeToSpotOrdersUpdateAsync()
    {
        // Up to 10 attempts with 200 ms after each failure, including the last one; _listenKey
        // must already be set by GetListenKeyAsync.
        for (int i = 0; i < 10; i++)
        {
            subscribeSpotOrderUpdate = await _mexcSocketClient.SpotStreams.SubscribeOrderUpdateAsync(_listenKey, (order) =>
            {
                if (order.Data != null && order.Data.OrderUpdate != null)
                {
                    // Only updates that carry an OrderUpdate payload are posted; other messages on
                    // this stream are ignored.
                    BufferSpotOrders.Post(order.Data);
                }
            });

            if (subscribeSpotOrderUpdate.Success)
            {
                break;
            }

            await Task.Delay(200);
        }

        // The failure message reads Error.Code, which a failed result may leave empty. A known
        // code is shown with its translated text; any other code is shown as the bare number.
        if (!subscribeSpotOrderUpdate.Success)
        {
            if (subscribeSpotOrderUpdate.Error?.Code is int code && _errorsSocketTranslate.ContainsKey(code))
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_errorsSocketTranslate[code]}");
            }
            else
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {subscribeSpotOrderUpdate.Error?.Code}");
            }
        }

        // Handlers attach only when a subscription object exists, so after all ten attempts fail
        // there is only the message above and no reconnect monitoring.
        if (subscribeSpotOrderUpdate != null && subscribeSpotOrderUpdate.Data != null)
        {
            subscribeSpotOrderUpdate.Data.ConnectionLost += SubscribeSpotOrderUpdate_ConnectionLost;
            subscribeSpotOrderUpdate.Data.ConnectionClosed += SubscribeSpotOrderUpdate_ConnectionClosed;
            subscribeSpotOrderUpdate.Data.ConnectionRestored += SubscribeSpotOrderUpdate_ConnectionRestored;
        }
    }

    /// <summary>
    /// Subscribe spot deals (user trade) update
    /// </summary>
    public async Task SubscribeToSpotDealUpdateAsync()
    {
        // Same retry pattern as the order stream, using the same listen key; each message with a
        // DealUpdate is posted whole to BufferSpotDeals.
        for (int i = 0; i < 10; i++)
        {
            subscribeSpotDealUpdate = await _mexcSocketClient.SpotStreams.SubscribeAccountDealsUpdateAsync(_listenKey, (deal) =>
            {
                if (deal.Data != null && deal.Data.DealUpdate != null)
                {
                    BufferSpotDeals.Post(deal.Data);
                }
            });

            if (subscribeSpotDealUpdate.Success)
            {
                break;
            }

            await Task.Delay(200);
        }

        // Failure reporting mirrors the order stream, with the deals message key in place of the
        // orders one.
        if (!subscribeSpotDealUpdate.Success)
        {
            if (subscribeSpotDealUpdate.Error?.Code is int code && _errorsSocketTranslate.ContainsKey(code))
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errorsSocketTranslate[code]}");
            }
            else
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {subscribeSpotDealUpdate.Error?.Code}");
            }
        }

        if (subscribeSpotDealUpdate != null && subscribeSpotDealUpdate.Data != null)
        {
            subscribeSpotDealUpdate.Data.ConnectionLost += SubscribeSpotDealUpdate_ConnectionLost;
            subscribeSpotDealUpdate.Data.ConnectionClosed += SubscribeSpotDealUpdate_ConnectionClosed;
            subscribeSpotDealUpdate.Data.ConnectionRestored += SubscribeSpotDealUpdate_ConnectionRestored;
        }
    }

    /// <summary>
    /// Subscribe spot balance update
    /// </summary>
    public async Task SubscribeToSpotBalanceUpdateAsync()
    {
        // Balance updates follow the same ten-attempt pattern; messages with an AccountUpdate go
        // to BufferSpotAccount unchanged.
        for (int i = 0; i < 10; i++)
        {
            subscribeSpotAccountUpdate = await _mexcSocketClient.SpotStreams.SubscribeAccountUpdateAsync(_listenKey, (account) =>
            {
                if (account.Data != null && account.Data.AccountUpdate != null)
                {
                    BufferSpotAccount.Post(account.Data);
                }
            });

            if (subscribeSpotAccountUpdate.Success)
            {
                break;
            }

            await Task.Delay(200);
        }

        // Same translated-or-bare-code reporting, with the balance message key.
        if (!subscribeSpotAccountUpdate.Success)
        {
            if (subscribeSpotAccountUpdate.Error?.Code is int code && _errorsSocketTranslate.ContainsKey(code))
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_errorsSocketTranslate[code]}");
            }
            else
            {
                _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {subscribeSpotAccountUpdate.Error?.Code}");
            }
        }

        if (subscribeSpotAccountUpdate != null && subscribeSpotAccountUpdate.Data != null)
        {
            subscribeSpotAccountUpdate.Data.ConnectionLost += SubscribeSpotAccountUpdate_ConnectionLost;
            subscribeSpotAccountUpdate.Data.ConnectionClosed += SubscribeSpotAccountUpdate_ConnectionClosed;
            subscribeSpotAccountUpdate.Data.ConnectionRestored += SubscribeSpotAccountUpdate_ConnectionRestored;
        }
    }

    /// <summary>
    /// Closes the balance, deal and order subscriptions in that order; the CallResult fields keep
    /// their old values and the listen key stays open until CloseStreamAsync runs.
    /// </summary>
    public async Task UnsubscribePrivateSocketAsync()
    {
        if (subscribeSpotAccountUpdate != null && subscribeSpotAccountUpdate.Data != null)
        {
            await _mexcSocketClient.UnsubscribeAsync(subscribeSpotAccountUpdate.Data.Id);
        }

        if (subscribeSpotDealUpdate != null && subscribeSpotDealUpdate.Data != null)
        {
            await _mexcSocketClient.UnsubscribeAsync(subscribeSpotDealUpdate.Data.Id);
        }

        if (subscribeSpotOrderUpdate != null && subscribeSpotOrderUpdate.Data != null)
        {
            await _mexcSocketClient.UnsubscribeAsync(subscribeSpotOrderUpdate.Data.Id);
        }
    }
    #endregion *** Methods (public, private, protected) ***
    #endregion *** Spot socket methods ***
}
