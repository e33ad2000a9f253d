/*
 * Connects one program to the Binance exchange through the Binance.Net REST and socket clients,
 * and hands what arrives to TPL Dataflow BufferBlocks that other code reads. Private account data
 * flows like this: SubscribeToUserAccountUpdatesAsync gets a listen key and opens the user-data
 * socket, which pushes order and balance updates into the order and balance buffers. KeepAlive
 * extends that key and CloseStream ends it. Public market data flows like this: the batch
 * SubscribeTo... methods split instruments by class code, subscribe each symbol in parallel, store
 * each subscription id per market and retry failed symbols in rounds. The UnSubcribe... methods
 * use those stored ids to drop single symbols. Connection events set public flags, mark the
 * terminal disconnected, and post localized messages to the message queue.
 */
using Adapter;
using Binance.Net.Objects.Models.Futures.Socket;
using CryptoCon.Binance.Models;
using PRIVALIN.Resources;
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;
using Binance.Net.Clients;
using Binance.Net.Objects;
using Binance.Net.Interfaces;
using CryptoCon.Binance.Enums;
using Binance.Net.Enums;
using Binance.Net.Objects.Models.Spot.Socket;
using Binance.Net.Objects.Models.Spot;
using System;
using System.Threading.Tasks;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;
using BelbeNor;

namespace Connector.CryptoExchanges.Binance
{
    /// <summary>
    /// An instance is set up for one of two roles, depending on the constructor. The keyed
    /// constructor prepares the private account stream for one market type. The keyless constructor
    /// prepares public market data for all four market types at once. Most fields below belong to
    /// only one of these roles.
    /// </summary>
    public class BinanceSocket
    {
        /// <summary>
        /// Credentials kept from the keyed constructor. The same two strings are also given to the
        /// REST client's ApiCredentials there.
        /// </summary>
        private string Key { get; set; }
        private string SecretKey { get; set; }
        /// <summary>
        /// Set to true by the user-stream ConnectionLost handler. Nothing in this class sets it
        /// back to false, so the code that reads it decides when to reset it.
        /// </summary>
        public bool LostConnection = false;
        /// <summary>
        /// Set to true by the user-stream ConnectionRestored handler. Like LostConnection, it is
        /// only ever set to true here.
        /// </summary>
        public bool ReconnectEnd = false;
        /// <summary>
        /// Public-data counterpart of LostConnection. It is set by the ConnectionLost handlers of
        /// the ticker, trade and order book subscriptions.
        /// </summary>
        public bool LostConnectionPublic = false;
        /// <summary>
        /// Public-data counterpart of ReconnectEnd. It is set by the ticker, trade and order book
        /// ConnectionRestored handlers.
        /// </summary>
        public bool ReconnectEndPublic = false;
        /// <summary>
        /// Empty until a user stream has been started. Every successful start overwrites it. While
        /// it is empty, KeepAlive and CloseStream send nothing to the exchange.
        /// </summary>
        private string listenKey = string.Empty;
        /// <summary>
        /// Sink for every user-facing status and error text this class produces. Each text is
        /// prefixed with _classCode.
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        /// Picks which REST and socket endpoints the private-stream methods use. It is assigned
        /// only by the keyed constructor.
        /// </summary>
        TypeMarket _typeMarket { get; set; }
        AbstractTerminal _abstractTerminal { get; set; }
        /// <summary>
        /// Exact error text mapped to localized text. It is built by InitDictionaryErrors and read
        /// by every failure branch and by TranslateString.
        /// </summary>
        ConcurrentDictionary<string, string> _errorsSocketTranslate { get; set; }
        /// <summary>
        /// Result of the most recent user-data subscribe attempt. It stays null until
        /// SubscribeToUserAccountUpdatesAsync has run a subscribe call at least once.
        /// </summary>
        CallResult<UpdateSubscription> subscribeUserUpdate;
        /// <summary>
        /// Prefix of posted messages, in the same "Binance (market)" form that the batch methods
        /// compare against an instrument's ClassCode.
        /// </summary>
        private string _classCode { get; set; }
        /// <summary>
        /// REST client used only for listen-key start, keep-alive and close. Only the keyed
        /// constructor creates it.
        /// </summary>
        BinanceClient _binanceClient { get; set; }
        /// <summary>
        /// Single socket client that carries every subscription of this instance. Unsubscribing by
        /// id, or all at once, goes through this same client.
        /// </summary>
        BinanceSocketClient _binanceSocketClient { get; set; }
        /// <summary>
        /// Outlets of the private user stream. Margin user data goes through the spot stream, so it
        /// also lands in the spot order and balance buffers.
        /// </summary>
        public BufferBlock<BinanceStreamOrderUpdate> BufferUpdateOrdersSpot { get; set; }
        public BufferBlock<BinanceFuturesStreamOrderUpdate> BufferUpdateOrdersUsdFutures { get; set; }
        public BufferBlock<BinanceFuturesStreamOrderUpdate> BufferUpdateOrdersCoinM { get; set; }
        public BufferBlock<BinanceStreamPositionsUpdate> BufferBalanceUpdateSpot { get; set; }
        public BufferBlock<BinanceFuturesStreamAccountUpdate> BufferBalanceUpdateUsdFutures { get; set; }
        public BufferBlock<BinanceFuturesStreamAccountUpdate> BufferBalanceUpdateCoinM { get; set; }
        /// <summary>
        /// Outlets of the public market streams. Each item carries a TypeMarket value, so one
        /// buffer of each kind serves all four markets.
        /// </summary>
        public BufferBlock<BinanceTick> BufferTickers { get; set; }
        public BufferBlock<BinanceFuturesUsdtStreamMarkPrice> BufferFunding { get; set; }
        public BufferBlock<MyBinanceStreamBookPrice> BufferBookTickers { get; set; }
        public BufferBlock<Trades> BufferTrades { get; set; }
        public BufferBlock<OrderBook> BufferGlass { get; set; }
        public BufferBlock<OrderBookSnapShot> BufferGlassSnapShot { get; set; }
        /// <summary>
        /// Each of these fields holds the result of the most recent per-symbol subscribe of its
        /// kind. Every call overwrites it, so after a batch it holds only one symbol's result.
        /// SubscribeToPublicEvent reads the ticker, trades and order book fields.
        /// </summary>
        CallResult<UpdateSubscription> subscribeToTickerUpdate { get; set; }
        CallResult<UpdateSubscription> subscribeToFundingUpdate { get; set; }
        CallResult<UpdateSubscription> subscribeToBookTickerUpdate { get; set; }
        CallResult<UpdateSubscription> subscribeToTradesUpdate { get; set; }
        CallResult<UpdateSubscription> subscribeToOrderBookUpdate { get; set; }
        /// <summary>
        /// Symbol to socket subscription id, kept per market and per data kind. The Unsubscribe
        /// methods need these ids to close the stream of one symbol without touching the others.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTickerUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryMarginTickerUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryFuturesTickerUpdated { get; set; }
        /// <summary>
        /// Funding (mark price) subscription ids for USD-M futures. They are kept apart from the
        /// futures ticker ids.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionaryFuturesFundingUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryCoinMTickerUpdated { get; set; }
        /// <summary>
        /// Symbols whose latest ticker subscribe attempt failed. The batch method swaps these bags
        /// out during its retry rounds. Later groups of bags do the same for book tickers, trades
        /// and order books.
        /// </summary>
        private ConcurrentBag<string> spotFailedSymbols { get; set; }
        private ConcurrentBag<string> marginFailedSymbols { get; set; }
        private ConcurrentBag<string> futuresFailedSymbols { get; set; }
        private ConcurrentBag<string> coinMFailedSymbols { get; set; }
        private ConcurrentDictionary<string, int> _dictionarySpotBookTickerUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryMarginBookTickerUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryFuturesBookTickerUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryCoinMBookTickerUpdated { get; set; }
        private ConcurrentBag<string> spotBookFailedSymbols { get; set; }
        private ConcurrentBag<string> marginBookFailedSymbols { get; set; }
        private ConcurrentBag<string> futuresBookFailedSymbols { get; set; }
        private ConcurrentBag<string> coinMBookFailedSymbols { get; set; }
        private ConcurrentDictionary<string, int> _dictionarySpotTradesUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryMarginTradesUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryFuturesTradesUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryCoinMTradesUpdated { get; set; }
        private ConcurrentBag<string> spotTradesFailedSymbols { get; set; }
        private ConcurrentBag<string> marginTradesFailedSymbols { get; set; }
        private ConcurrentBag<string> futuresTradesFailedSymbols { get; set; }
        private ConcurrentBag<string> coinMTradesFailedSymbols { get; set; }
        private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryMarginOrderBookUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryFuturesOrderBookUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionaryCoinMOrderBookUpdated { get; set; }
        private ConcurrentBag<string> spotOrderBookFailedSymbols { get; set; }
        private ConcurrentBag<string> marginOrderBookFailedSymbols { get; set; }
        private ConcurrentBag<string> futuresOrderBookFailedSymbols { get; set; }
        private ConcurrentBag<string> coinMOrderBookFailedSymbols { get; set; }
        /// <summary>
        /// Keyed constructor for the private stream. It builds the REST client that listen keys
        /// need, plus the order and balance buffers. It does not create the public buffers or the
        /// per-symbol collections, so the market-data methods are meant for instances made with the
        /// keyless constructor.
        /// </summary>
        public BinanceSocket(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            Key = key;
            SecretKey = secretKey;
            _typeMarket = typeMarket;
            _abstractTerminal = abstractTerminal;
            // Prefix such as "Binance (Spot)". It is built from the market type, which is already
            // assigned at this point.
            _classCode = $"Binance ({_typeMarket})";
            _queueMessage = queueMessage;
            // Every API section (spot, USD-M futures, coin-M futures) is set to sync its clock
            // with the server and recheck every five minutes. This keeps the timestamps on signed
            // calls valid, such as starting or extending a user stream.
            var binanceClientOptions = new BinanceClientOptions()
            {
                ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(key, secretKey),
                SpotApiOptions = new BinanceApiClientOptions()
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(5),
                },
                UsdFuturesApiOptions = new BinanceApiClientOptions()
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(5),
                },
                CoinFuturesApiOptions = new BinanceApiClientOptions()
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(5)
                }
            };
            _binanceClient = new BinanceClient(binanceClientOptions);
            // AutoReconnect lets the socket client reconnect by itself. The ConnectionLost and
            // ConnectionRestored events that get wired later report the two halves of such a
            // reconnect.
            var optionsSocket = new BinanceSocketClientOptions()
            {
                AutoReconnect = true,
            };
            _binanceSocketClient = new BinanceSocketClient(optionsSocket);

            BufferUpdateOrdersSpot = new BufferBlock<BinanceStreamOrderUpdate>();
            BufferUpdateOrdersUsdFutures = new BufferBlock<BinanceFuturesStreamOrderUpdate>();
            BufferUpdateOrdersCoinM = new BufferBlock<BinanceFuturesStreamOrderUpdate>();
            BufferBalanceUpdateSpot = new BufferBlock<BinanceStreamPositionsUpdate>();
            BufferBalanceUpdateUsdFutures = new BufferBlock<BinanceFuturesStreamAccountUpdate>();
            BufferBalanceUpdateCoinM = new BufferBlock<BinanceFuturesStreamAccountUpdate>();
            // The error map must exist before any failure branch looks up an exchange message in
            // it.
            InitDictionaryErrors();
        }
        /// <summary>
        /// Keyless constructor for public market data. It creates only the socket client, the six
        /// market-data buffers and the per-symbol collections, so the REST-based methods
        /// CloseStream and KeepAlive are not served by such an instance.
        /// </summary>
        public BinanceSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            var optionsSocket = new BinanceSocketClientOptions()
            {
                AutoReconnect = true,
            };
            _binanceSocketClient = new BinanceSocketClient(optionsSocket);
            _abstractTerminal = abstractTerminal;
            // _typeMarket is not assigned in this constructor, so this prefix is built from the
            // field's default value.
            _classCode = $"Binance ({_typeMarket})";
            _queueMessage = queueMessage;
            BufferTickers = new BufferBlock<BinanceTick>();
            BufferFunding = new BufferBlock<BinanceFuturesUsdtStreamMarkPrice>();
            BufferGlass = new BufferBlock<OrderBook>();
            BufferGlassSnapShot = new BufferBlock<OrderBookSnapShot>();
            BufferTrades = new BufferBlock<Trades>();
            BufferBookTickers = new BufferBlock<MyBinanceStreamBookPrice>();
            // Must run before any batch subscribe, because the subscribe methods read and write
            // these dictionaries and bags.
            InitSafeThreadCollections();
            InitDictionaryErrors();
        }
        /// <summary>
        /// Ends the current user data stream through the REST endpoint that matches _typeMarket.
        /// Margin uses the margin variant on the spot API. A failed close is only reported as a
        /// message; nothing is retried and no exception is thrown.
        /// </summary>
        public async Task CloseStream()
        {
            if (!string.IsNullOrEmpty(listenKey))
            {
                // Only these four market values are handled. Any other value sends nothing and
                // posts nothing.
                switch (_typeMarket)
                {
                    case TypeMarket.Futures:
                        WebCallResult<object> resultCloseFutures = await _binanceClient.UsdFuturesApi.Account.StopUserStreamAsync(listenKey);
                        if (!resultCloseFutures.Success)
                        {
                            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorCloseDataStreamKey)}, {resultCloseFutures.Error?.Message}");
                        }
                        break;
                    case TypeMarket.Spot:
                        WebCallResult<object> resultCloseSpot = await _binanceClient.SpotApi.Account.StopUserStreamAsync(listenKey);
                        if (!resultCloseSpot.Success)
                        {
                            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorCloseDataStreamKey)}, {resultCloseSpot.Error?.Message}");
                        }
                        break;
                    case TypeMarket.CoinM:
                        WebCallResult<object> resultCloseCoinM = await _binanceClient.CoinFuturesApi.Account.StopUserStreamAsync(listenKey);
                        if (!resultCloseCoinM.Success)
                        {
                            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorCloseDataStreamKey)}, {resultCloseCoinM.Error?.Message}");
                        }
                        break;
                    case TypeMarket.Margin:
                        WebCallResult<object> resultCloseMargin = await _binanceClient.SpotApi.Account.StopMarginUserStreamAsync(listenKey);
                        if (!resultCloseMargin.Success)
                        {
                            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorCloseDataStreamKey)}, {resultCloseMargin.Error?.Message}");
                        }
                        break;
                }
            }
            else
            {
                // Without a listen key there is nothing to close, so only a message is posted. It
                // uses the fixed "Binance" prefix instead of _classCode.
                _queueMessage.PostMessage($"Binance: {LanguageModel.GetString(LanguageBinanceKeys.ErrorListenKey)}");
            }
        }
        /// <summary>
        /// Builds the map from English error texts, which come from the exchange or the HTTP layer,
        /// to localized messages. The failure branches elsewhere call ContainsKey with the whole
        /// error message, so only an exact match is translated there. TranslateString, in contrast,
        /// replaces matching substrings.
        /// </summary>
        private void InitDictionaryErrors()
        {
            // The ?? "" fallback means a missing localization yields an empty piece of text
            // instead of null. Several English texts share one localized message: the API-format
            // message is used for three different keys.
            _errorsSocketTranslate = new ConcurrentDictionary<string, string>(new List<KeyValuePair<string, string>>
            {
            new KeyValuePair<string, string>("Can't connect to the server", LanguageModel.GetString(LanguageBinanceKeys.ErrorConnectServerKey) ?? ""),
            new KeyValuePair<string, string>("API-key format invalid.", LanguageModel.GetString(LanguageBinanceKeys.ErrorApiFormatKey) ?? ""),
            new KeyValuePair<string, string>("Invalid symbol.", LanguageModel.GetString(LanguageBinanceKeys.ErrorApiFormatKey) ?? ""),
            new KeyValuePair<string, string>("<TITLE>ERROR: The request could not be satisfied</TITLE>", LanguageModel.GetString(LanguageBinanceKeys.ErrorApiFormatKey) ?? ""),
            new KeyValuePair<string, string>("This listenKey does not exist.", LanguageModel.GetString(LanguageBinanceKeys.ErrorListenKey) ?? ""),
            new KeyValuePair<string, string>("Isolated margin account does not exist.", LanguageModel.GetString(LanguageBinanceKeys.ErrorIsolatedMarginAccountKey) ?? ""),
            new KeyValuePair<string, string>("Signature for this request is not valid.", LanguageModel.GetString(LanguageBinanceKeys.ErrorSignatureRequestKey) ?? ""),
            new KeyValuePair<string, string>("HttpRequestException - An error occurred while sending the request", LanguageModel.GetString(LanguageBinanceKeys.ErrorRequestKey) ?? ""),
            new KeyValuePair<string, string>("The SSL connection could not be established, see inner exception", LanguageModel.GetString(LanguageBinanceKeys.ErrorSSLConnectionKey) ?? ""),
            new KeyValuePair<string, string>("HttpRequestException - A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond", LanguageModel.GetString(LanguageBinanceKeys.ErrorConnectionFailedKey) ?? "")
            }
            );
        }
        /// <summary>
        /// Creates all 17 id dictionaries and 16 failed-symbol bags. Calling it again after
        /// subscribing would drop every stored id, and the Unsubscribe methods could then no longer
        /// find the old subscriptions to close them.
        /// </summary>
        public void InitSafeThreadCollections()
        {
            _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTickerUpdated = new ConcurrentDictionary<string, int>();
            // Funding gets its own dictionary. This is because each futures symbol holds two
            // subscriptions at once: a ticker and a mark price.
            _dictionaryFuturesFundingUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMOrderBookUpdated = new ConcurrentDictionary<string, int>();
            spotFailedSymbols = new ConcurrentBag<string>();
            marginFailedSymbols = new ConcurrentBag<string>();
            futuresFailedSymbols = new ConcurrentBag<string>();
            coinMFailedSymbols = new ConcurrentBag<string>();
            spotBookFailedSymbols = new ConcurrentBag<string>();
            marginBookFailedSymbols = new ConcurrentBag<string>();
            futuresBookFailedSymbols = new ConcurrentBag<string>();
            coinMBookFailedSymbols = new ConcurrentBag<string>();
            spotTradesFailedSymbols = new ConcurrentBag<string>();
            marginTradesFailedSymbols = new ConcurrentBag<string>();
            futuresTradesFailedSymbols = new ConcurrentBag<string>();
            coinMTradesFailedSymbols = new ConcurrentBag<string>();
            spotOrderBookFailedSymbols = new ConcurrentBag<string>();
            marginOrderBookFailedSymbols = new ConcurrentBag<string>();
            futuresOrderBookFailedSymbols = new ConcurrentBag<string>();
            coinMOrderBookFailedSymbols = new ConcurrentBag<string>();
        }
        /// <summary>
        /// Extends the current listen key so the user data stream stays open. Returns true as soon
        /// as one keep-alive call succeeds. Only the branch that matches _typeMarket makes calls.
        /// </summary>
        public async Task<bool> KeepAlive()
        {
            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                // Up to 10 attempts with 200 ms between them. The worst case is 10 failures, which
                // is about 2 s of waiting plus the time of the requests. With an empty key the
                // loop makes its 10 passes with no request and no delay.
                for (int i = 0; i < 10; i++)
                {
                    if (!string.IsNullOrEmpty(listenKey))
                    {
                        var resultKeepAliveSpot = await _binanceClient.UsdFuturesApi.Account.KeepAliveUserStreamAsync(listenKey);
                        if (resultKeepAliveSpot.Success)
                        {
                            return true;
                        }
                        else
                        {
                            await Task.Delay(200);
                        }
                    }

                }
            }
            // Spot and margin both go through the spot API. Margin uses the separate margin
            // keep-alive call, because its listen key came from the margin start call.
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                for (int i = 0; i < 10; i++)
                {
                    if (!string.IsNullOrEmpty(listenKey))
                    {
                        var resultKeepAliveSpot = await _binanceClient.SpotApi.Account.KeepAliveUserStreamAsync(listenKey);
                        if (resultKeepAliveSpot.Success)
                        {
                            return true;
                        }
                        else
                        {
                            await Task.Delay(200);
                        }
                    }

                }
            }
            if (_typeMarket.Equals(TypeMarket.Margin))
            {
                for (int i = 0; i < 10; i++)
                {
                    if (!string.IsNullOrEmpty(listenKey))
                    {
                        var resultKeepAliveSpot = await _binanceClient.SpotApi.Account.KeepAliveMarginUserStreamAsync(listenKey);
                        if (resultKeepAliveSpot.Success)
                        {
                            return true;
                        }
                        else
                        {
                            await Task.Delay(200);
                        }
                    }

                }
            }
            // Coin-M keys are extended through the coin futures API, matching the endpoint used to
            // start them.
            if (_typeMarket.Equals(TypeMarket.CoinM))
            {
                for (int i = 0; i < 10; i++)
                {
                    if (!string.IsNullOrEmpty(listenKey))
                    {
                        var resultKeepAliveSpot = await _binanceClient.CoinFuturesApi.Account.KeepAliveUserStreamAsync(listenKey);
                        if (resultKeepAliveSpot.Success)
                        {
                            return true;
                        }
                        else
                        {
                            await Task.Delay(200);
                        }
                    }

                }
            }
            // Reached when every attempt failed, when the key is empty, or when _typeMarket
            // matches none of the four markets.
            return false;
        }
        /// <summary>
        /// Closes every socket subscription on this client, private and public alike. It then
        /// resets the id dictionaries, because the ids they hold no longer point to live
        /// subscriptions.
        /// </summary>
        public async Task UnSubcribeAllAsync()
        {
            await _binanceSocketClient.UnsubscribeAllAsync();
            ClearDictionaries();
        }
        /// <summary>
        /// Replaces the 16 per-market dictionaries with new empty ones instead of clearing them in
        /// place. The funding dictionary and the failed-symbol bags are left as they are.
        /// </summary>
        private void ClearDictionaries()
        {
            _dictionaryCoinMBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryCoinMTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginBookTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryMarginTradesUpdated = new ConcurrentDictionary<string, int>();
        }
        /// <summary>
        /// Activity pause and unpause handlers for the user stream. They are attached at the end of
        /// SubscribeToUserAccountUpdatesAsync and only post a message.
        /// </summary>
        private void Data_ActivityUnpaused()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorActivityUnPausedKey)}");
        }

        private void Data_ActivityPaused()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorActivityPausedKey)}");
        }

        /// <summary>
        /// Closing the user stream only posts a message. It changes no flag and no terminal state.
        /// </summary>
        private void SubscribeToUserAccountUpdatesAsync_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedKey)}");
        }

        /// <summary>
        /// Posts the TimeSpan that the event passes in, as it is, and sets ReconnectEnd for
        /// whichever code polls that flag.
        /// </summary>
        private void SubscribeToUserAccountUpdatesAsync_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredKey)} {obj}");
            ReconnectEnd = true;
        }

        /// <summary>
        /// Unlike the other user-stream handlers, this one changes shared state. It sets
        /// LostConnection, marks the terminal disconnected and raises the terminal's
        /// connection-result event, so listeners learn about the drop at once rather than by
        /// polling.
        /// </summary>
        private void SubscribeToUserAccountUpdatesAsync_ConnectionLost()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Socket exceptions are reported by their message text only. They are not passed through
        /// the error map.
        /// </summary>
        private void SubscribeToUserAccountUpdatesAsync_Exception(Exception obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {obj.Message}");
        }

        /// <summary>
        /// Closes only the user-data subscription and leaves every market-data socket open. It
        /// reads subscribeUserUpdate.Data, so SubscribeToUserAccountUpdatesAsync must have run
        /// first.
        /// </summary>
        public async Task UnSubscribeToAccountUpdatesAsync()
        {
            if (subscribeUserUpdate.Data != null)
            {
                await _binanceSocketClient.UnsubscribeAsync(subscribeUserUpdate.Data);
            }
        }
        /// <summary>
        /// Starts a listen key for _typeMarket and opens the user data socket with it. Order and
        /// balance callbacks go into the buffers of that market. isIsolated matters only for
        /// Margin: false uses a cross-margin key, true uses an isolated one, and null subscribes to
        /// nothing.
        /// </summary>
        public async Task SubscribeToUserAccountUpdatesAsync(bool? isIsolated = false)
        {
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                // The outer loop retries starting the listen key up to 10 times, 200 ms apart.
                // Once a key has been obtained, the outer loop ends after the inner loop whether
                // or not the subscription succeeded, so a subscribe failure never fetches a new
                // key.
                for (int i = 0; i < 10; i++)
                {
                    var resultDataStreamSpot = await _binanceClient.SpotApi.Account.StartUserStreamAsync();
                    if (resultDataStreamSpot.Success)
                    {
                        // Stored before subscribing, so KeepAlive and CloseStream see the new key
                        // even if the socket subscription then fails.
                        listenKey = resultDataStreamSpot.Data;
                        // The inner loop tries the socket subscription up to 10 times with the
                        // same key, 200 ms apart. This adds at most about 2 s of waiting before
                        // the failure is reported.
                        for (int j = 0; j < 10; j++)
                        {

                            // Only the order-update and account-position callbacks forward data.
                            // The second and fourth callbacks are empty, so those message kinds
                            // are dropped.
                            subscribeUserUpdate = await _binanceSocketClient.SpotStreams.SubscribeToUserDataUpdatesAsync(listenKey,
                                onOrderUpdateMessage =>
                                {
                                    BufferUpdateOrdersSpot.Post(onOrderUpdateMessage.Data);
                                },
                                data => { },
                                onAccountPositionMessage =>
                                {
                                    BufferBalanceUpdateSpot.Post(onAccountPositionMessage.Data);
                                },
                                data => { });
                            if (subscribeUserUpdate.Success)
                            {
                                break;
                            }
                            else
                            {
                                await Task.Delay(200);
                            }
                        }

                        // After the inner loop, the outcome is checked once more so that a success
                        // or a failure ends the outer loop at the same point.
                        if (subscribeUserUpdate.Success)
                        {
                            break;
                        }
                        else
                        {
                            // The error text is translated only on an exact match with a map key.
                            // Otherwise the raw text is posted. Both branches break, so the outer
                            // loop stops here.
                            if (_errorsSocketTranslate.ContainsKey(subscribeUserUpdate.Error?.Message))
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {_errorsSocketTranslate[subscribeUserUpdate.Error?.Message]}");
                                break;
                            }
                            else
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {subscribeUserUpdate.Error?.Message}");
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The delay happens only after a failed key start. A started key never
                        // waits here.
                        await Task.Delay(200);
                    }
                }
            }

            if (_typeMarket.Equals(TypeMarket.Margin))
            {
                // Cross-margin: the key comes from the margin start call on the spot API, but data
                // still arrives through SpotStreams. It uses the same callback layout and the same
                // spot buffers as the spot branch.
                if ((isIsolated != null) && (isIsolated == false))
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Same retry scheme as spot: up to 10 key starts, each followed by up to
                        // 10 subscribe attempts.
                        var resultDataStream = await _binanceClient.SpotApi.Account.StartMarginUserStreamAsync();
                        if (resultDataStream.Success)
                        {
                            listenKey = resultDataStream.Data;


                            for (int j = 0; j < 10; j++)
                            {
                                subscribeUserUpdate = await _binanceSocketClient.SpotStreams.SubscribeToUserDataUpdatesAsync(listenKey,
                                    onOrderUpdateMessage =>
                                    {
                                        BufferUpdateOrdersSpot.Post(onOrderUpdateMessage.Data);
                                    },
                                    data => { },
                                    onAccountPositionMessage =>
                                    {
                                        BufferBalanceUpdateSpot.Post(onAccountPositionMessage.Data);
                                    },
                                    data => { });
                                if (subscribeUserUpdate.Success)
                                {
                                    break;

                                }
                                else
                                {
                                    await Task.Delay(200);
                                }
                            }
                            if (subscribeUserUpdate.Success)
                            {
                                break;
                            }
                            else
                            {
                                if (_errorsSocketTranslate.ContainsKey(subscribeUserUpdate.Error?.Message))
                                {
                                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {_errorsSocketTranslate[subscribeUserUpdate.Error?.Message]}");
                                    break;
                                }
                                else
                                {
                                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {subscribeUserUpdate.Error?.Message}");
                                    break;
                                }
                            }
                        }
                        else
                        {
                            await Task.Delay(200);
                        }
                    }

                }
                else if ((isIsolated != null) && ((bool)isIsolated))
                {
                    // Isolated margin: the key is started for the one symbol written into the
                    // call, not for a symbol from the caller.
                    for (int i = 0; i < 10; i++)
                    {
                        var resultDataStream = await _binanceClient.SpotApi.Account.StartIsolatedMarginUserStreamAsync("1INCHBTC");
                        if (resultDataStream.Success)
                        {
                            listenKey = resultDataStream.Data;

                            for (int j = 0; j < 10; j++)
                            {
                                subscribeUserUpdate = await _binanceSocketClient.SpotStreams.SubscribeToUserDataUpdatesAsync(listenKey,
                                          onOrderUpdateMessage =>
                                          {
                                              // Isolated margin updates also go into the spot
                                              // buffers, so readers cannot tell them apart by
                                              // buffer alone.
                                              BufferUpdateOrdersSpot.Post(onOrderUpdateMessage.Data);
                                          },
                                          b => { },
                                          onAccountPositionMessage =>
                                          {
                                              BufferBalanceUpdateSpot.Post(onAccountPositionMessage.Data);
                                          },
                                          b => { });

                                if (subscribeUserUpdate.Success)
                                {
                                    break;
                                }
                                else
                                {
                                    await Task.Delay(200);
                                }
                            }
                            if (subscribeUserUpdate.Success)
                            {
                                break;
                            }
                            else
                            {
                                if (_errorsSocketTranslate.ContainsKey(subscribeUserUpdate.Error?.Message))
                                {
                                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {_errorsSocketTranslate[subscribeUserUpdate.Error?.Message]}");
                                    break;
                                }
                                else
                                {
                                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {subscribeUserUpdate.Error?.Message}");
                                    break;
                                }
                            }
                        }
                        else
                        {
                            await Task.Delay(200);
                        }
                    }

                }
            }
            // USD-M futures: leverage updates, margin updates and the last callback are ignored.
            // Account updates feed the futures balance buffer and order updates feed the futures
            // order buffer.
            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                for (int i = 0; i < 10; i++)
                {
                    var resultStream = await _binanceClient.UsdFuturesApi.Account.StartUserStreamAsync();
                    if (resultStream.Success)
                    {
                        listenKey = resultStream.Data;


                        for (int j = 0; j < 10; j++)
                        {
                            subscribeUserUpdate = await _binanceSocketClient.UsdFuturesStreams.SubscribeToUserDataUpdatesAsync(listenKey,
                            onLeverageUpdate =>
                            {
                            },
                            onMarginUpdate =>
                            {
                            },
                            onAccountUpdate =>
                            {
                                // The account update is posted whole, so balances and positions
                                // arrive together in one item.
                                BufferBalanceUpdateUsdFutures.Post(onAccountUpdate.Data);
                            },
                            onOrderUpdateMessage =>
                            {
                                BufferUpdateOrdersUsdFutures.Post(onOrderUpdateMessage.Data);
                            },
                            data => { }
                            );
                            if (subscribeUserUpdate.Success)
                            {
                                break;
                            }
                            else
                            {
                                await Task.Delay(200);
                            }
                        }

                        if (subscribeUserUpdate.Success)
                        {
                            break;
                        }
                        else
                        {
                            if (_errorsSocketTranslate.ContainsKey(subscribeUserUpdate.Error?.Message))
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {_errorsSocketTranslate[subscribeUserUpdate.Error?.Message]}");
                                break;
                            }
                            else
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {subscribeUserUpdate.Error?.Message}");
                                break;
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(200);
                    }
                }

            }
            // Coin-M follows the same callback layout as USD-M and feeds the two coin-M buffers.
            if (_typeMarket.Equals(TypeMarket.CoinM))
            {
                for (int i = 0; i < 10; i++)
                {
                    var resultDataStreamCoinM = await _binanceClient.CoinFuturesApi.Account.StartUserStreamAsync();
                    if (resultDataStreamCoinM.Success)
                    {
                        listenKey = resultDataStreamCoinM.Data;
                        for (int j = 0; j < 10; j++)
                        {


                            subscribeUserUpdate = await _binanceSocketClient.CoinFuturesStreams.SubscribeToUserDataUpdatesAsync(listenKey,
                               onLeverageUpdate =>
                               {
                               },
                               onMarginUpdate =>
                               {
                               },
                               data =>
                               {
                                   BufferBalanceUpdateCoinM.Post(data.Data);
                               },
                              onOrderUpdateMessage =>
                              {
                                  BufferUpdateOrdersCoinM.Post(onOrderUpdateMessage.Data);
                              },
                              data => { });
                            if (subscribeUserUpdate.Success)
                            {
                                break;
                            }
                            else
                            {
                                await Task.Delay(200);
                            }
                        }
                        if (subscribeUserUpdate.Success)
                        {
                            break;
                        }
                        else
                        {
                            if (_errorsSocketTranslate.ContainsKey(subscribeUserUpdate.Error?.Message))
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {_errorsSocketTranslate[subscribeUserUpdate.Error?.Message]}");
                                break;
                            }
                            else
                            {
                                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBinanceKeys.ErrorSubscribePrivateDataKey)}, {subscribeUserUpdate.Error?.Message}");
                                break;
                            }
                        }
                    }
                    else
                    {
                        await Task.Delay(200);
                    }

                }
            }
            // Events are attached only when a subscription object exists. If every attempt failed,
            // nothing is wired. Each call adds the handlers again to whichever subscription object
            // is current, so repeated calls add handlers again.
            if ((subscribeUserUpdate != null) && (subscribeUserUpdate.Data != null))
            {
                subscribeUserUpdate.Data.Exception += SubscribeToUserAccountUpdatesAsync_Exception;
                subscribeUserUpdate.Data.ConnectionLost += SubscribeToUserAccountUpdatesAsync_ConnectionLost;
                subscribeUserUpdate.Data.ConnectionRestored += SubscribeToUserAccountUpdatesAsync_ConnectionRestored;
                subscribeUserUpdate.Data.ConnectionClosed += SubscribeToUserAccountUpdatesAsync_ConnectionClosed;
                subscribeUserUpdate.Data.ActivityPaused += Data_ActivityPaused;
                subscribeUserUpdate.Data.ActivityUnpaused += Data_ActivityUnpaused;
            }
        }
        /// <summary>
        /// Unsubscribes tickers only for symbols that have a stored id.
        /// </summary>
        public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Instruments are split by ClassCode. The margin group is filtered inline further
            // down, and instruments with any other class code are skipped.
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    // Spot, futures and coin-M look up the id first, then unsubscribe, then
                    // remove. Margin removes first and unsubscribes with the id it removed. In
                    // both orders, a symbol with no stored id is skipped.
                    if (_dictionarySpotTickerUpdated.ContainsKey(symbol.Symbol))
                    {
                        // UnsubscribeAsync closes only the stream with this id. The id is the one
                        // the ticker subscribe method stored for this symbol.
                        await _binanceSocketClient.UnsubscribeAsync(_dictionarySpotTickerUpdated[symbol.Symbol]);
                        _dictionarySpotTickerUpdated.TryRemove(symbol.Symbol, out _);
                    }
                }
            }
            foreach (var symbol in avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})"))
            {
                // TryRemove returns the id and deletes the entry in one atomic step, so two
                // concurrent calls cannot both unsubscribe the same symbol.
                if (_dictionaryMarginTickerUpdated.TryRemove(symbol.Symbol, out var id))
                {
                    await _binanceSocketClient.UnsubscribeAsync(id);
                }
            }
            // Funding subscriptions of futures symbols are in a separate dictionary and stay open
            // here.
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesTickerUpdated.ContainsKey(symbol.Symbol))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(_dictionaryFuturesTickerUpdated[symbol.Symbol]);
                        _dictionaryFuturesTickerUpdated.TryRemove(symbol.Symbol, out _);
                    }
                }
            }
            if (coinMSubTickers.Any())
            {
                foreach (var symbol in coinMSubTickers)
                {
                    if (_dictionaryCoinMTickerUpdated.ContainsKey(symbol.Symbol))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(_dictionaryCoinMTickerUpdated[symbol.Symbol]);
                        _dictionaryCoinMTickerUpdated.TryRemove(symbol.Symbol, out _);
                    }
                }
            }
        }
        /// <summary>
        /// A symbol that was never subscribed, or that was already removed, is skipped, so the
        /// other symbols are still unsubscribed.
        /// </summary>
        public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Same three-way split as the ticker version, but every market here uses TryRemove
            // before UnsubscribeAsync.
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    // For the same symbol, only one of two concurrent calls gets true from
                    // TryRemove, so the id is unsubscribed at most once.
                    if (_dictionarySpotTradesUpdated.TryRemove(symbol.Symbol, out var id))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(id);
                    }
                }
            }
            foreach (var symbol in avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})"))
            {
                if (_dictionaryMarginTradesUpdated.TryRemove(symbol.Symbol, out var id))
                {
                    await _binanceSocketClient.UnsubscribeAsync(id);
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    // Futures and coin-M trade ids come from the aggregated-trade subscriptions.
                    if (_dictionaryFuturesTradesUpdated.TryRemove(symbol.Symbol, out var id))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(id);
                    }
                }
            }
            if (coinMSubTickers.Any())
            {
                foreach (var symbol in coinMSubTickers)
                {
                    if (_dictionaryCoinMTradesUpdated.TryRemove(symbol.Symbol, out var id))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(id);
                    }
                }
            }
        }
        /// <summary>
        /// Drops order book subscriptions by stored id. The diff streams opened for snapshots
        /// record into the same spot and futures dictionaries, so this method closes those streams
        /// too.
        /// </summary>
        public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                foreach (var symbol in spotSubTickers)
                {
                    // Look up, then unsubscribe, then remove, in that order. A symbol stays in the
                    // dictionary until UnsubscribeAsync returns.
                    if (_dictionarySpotOrderBookUpdated.ContainsKey(symbol.Symbol))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol.Symbol]);
                        _dictionarySpotOrderBookUpdated.TryRemove(symbol.Symbol, out _);
                    }
                }
            }
            foreach (var symbol in avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})"))
            {
                if (_dictionaryMarginOrderBookUpdated.TryRemove(symbol.Symbol, out var id))
                {
                    await _binanceSocketClient.UnsubscribeAsync(id);
                }
            }
            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    if (_dictionaryFuturesOrderBookUpdated.ContainsKey(symbol.Symbol))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(_dictionaryFuturesOrderBookUpdated[symbol.Symbol]);
                        _dictionaryFuturesOrderBookUpdated.TryRemove(symbol.Symbol, out _);
                    }
                }
            }
            if (coinMSubTickers.Any())
            {
                foreach (var symbol in coinMSubTickers)
                {
                    if (_dictionaryCoinMOrderBookUpdated.ContainsKey(symbol.Symbol))
                    {
                        await _binanceSocketClient.UnsubscribeAsync(_dictionaryCoinMOrderBookUpdated[symbol.Symbol]);
                        _dictionaryCoinMOrderBookUpdated.TryRemove(symbol.Symbol, out _);
                    }
                }
            }
        }
        /// <summary>
        /// Subscribes tickers for every instrument in two phases. First, all symbols of all markets
        /// are tried in parallel. Then, for each market that had failures, a separate task retries
        /// the failed symbols in rounds.
        /// </summary>
        public async Task SubscribeToTickerUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // taskList holds the first-pass calls, and tasks holds the per-market retry loops.
            var tasks = new List<Task>();
            var taskList = new List<Task>();
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                // AddRange enumerates the Select right away, so the subscribe call of every symbol
                // has started before WaitAll below.
                taskList.AddRange(spotSubTickers.Select(async x =>
                {
                    await SubscribeSpotToTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            if (marginSubTickers.Any())
            {
                taskList.AddRange(marginSubTickers.Select(async x =>
                {
                    await SubscribeMarginToTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            if (futuresSubTickers.Any())
            {
                taskList.AddRange(futuresSubTickers.Select(async x =>
                {
                    await SubscribeFuturesToTickerUpdatesAsync(x.Symbol, false);
                }));
                // Futures symbols also get a mark price subscription for funding rates, started
                // next to their ticker. A funding failure adds nothing to any bag, so funding is
                // not part of the retry rounds below.
                taskList.AddRange(futuresSubTickers.Select(async x =>
                {
                    await SubscribeFuturesToFundingUpdatesAsync(x.Symbol, false);
                }));
            }
            if (coinMSubTickers.Any())
            {
                taskList.AddRange(coinMSubTickers.Select(async x =>
                {
                    await SubscribeCoinMToTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            // WaitAll blocks the current thread until every first-pass call has ended, so the
            // failed bags are complete before they are read.
            Task.WaitAll(taskList.ToArray());
            // Up to 10 retry rounds per market, with no pause between rounds. Example: 5 spot
            // symbols fail in the first pass, round 1 retries all 5, and 2 fail again. Round 2
            // retries those 2, and if both succeed the bag is empty and the loop stops. Symbols
            // still failing after round 10 remain in the bag.
            if (spotFailedSymbols.Any())
            {
                // Each market's retry rounds run in their own Task.Run, so spot, margin, futures
                // and coin-M retry in parallel.
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Each round takes the whole bag and leaves an empty one, so only the
                        // symbols that fail again in the round are in the bag for the next round.
                        var failedSymbols = spotFailedSymbols;
                        spotFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeSpotToTickerUpdatesAsync(x, true);
                        }).ToArray());
                        // Count is read after WaitAll, so every retry of this round has already
                        // added its failure, if it had one.
                        if (spotFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (marginFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = marginFailedSymbols;
                        marginFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeMarginToTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (marginFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (futuresFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = futuresFailedSymbols;
                        futuresFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeFuturesToTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (futuresFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (coinMFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = coinMFailedSymbols;
                        coinMFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeCoinMToTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (coinMFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            // Returns only after every market's retry loop has finished or used up its 10 rounds.
            Task.WaitAll(tasks.ToArray());
        }
        /// <summary>
        /// Subscribes one spot ticker and reports failure by adding the symbol to
        /// spotFailedSymbols. A retry that succeeds adds nothing, as the retry round has already
        /// taken the symbol out of the bag.
        /// </summary>
        private async Task SubscribeSpotToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // The callback turns each ticker message into a BinanceTick marked Spot, and waits
            // inside the handler for the buffer to accept it.
            var resultSubTickerSpot = await _binanceSocketClient.SpotStreams.SubscribeToTickerUpdatesAsync(symbol, async ticker =>
            {
                await BufferTickers.SendAsync(new BinanceTick()
                {
                    Symbol = ticker.Data.Symbol,
                    LastPrice = ticker.Data.LastPrice,
                    CloseTime = ticker.Data.CloseTime,
                    OpenPrice = ticker.Data.OpenPrice,
                    HighPrice = ticker.Data.HighPrice,
                    LowPrice = ticker.Data.LowPrice,
                    TypeMarket = TypeMarket.Spot
                });
            });
            // Also stored in the shared field, so that SubscribeToPublicEvent can later attach
            // connection handlers to a ticker subscription.
            subscribeToTickerUpdate = resultSubTickerSpot;
            if (subscribeToTickerUpdate.Success)
            {
                // A duplicate success for a symbol already in the dictionary is not recorded, so
                // its new subscription id is lost.
                if (!_dictionarySpotTickerUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTickerUpdated.TryAdd(symbol, subscribeToTickerUpdate.Data.Id);
                }
            }
            else
            {
                // Adding the symbol to the bag is how the batch method learns about the failure. A
                // message is posted on every failed attempt, so a symbol that fails the first pass
                // and all 10 rounds posts 11 messages.
                spotFailedSymbols.Add(symbol);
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
        private void SubscribeToTickerUpdate_ConnectionClosed()
        {
        }

        /// <summary>
        /// Ticker connection loss takes the same path as the user stream, but it sets the public
        /// flag instead of the private one.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Sets the shared public flag. Ticker, trade and order book restores all set this same
        /// flag, so a reader cannot tell which stream came back.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        /// <summary>
        /// Closing a trade connection only posts a message, as the order book version does.
        /// </summary>
        private void SubscribeToTradesUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
        }

        /// <summary>
        /// A trade connection loss marks the terminal disconnected and raises its event, the same
        /// as a ticker loss.
        /// </summary>
        private void SubscribeToTradesUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToTradesUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
            ReconnectEndPublic = true;
        }

        /// <summary>
        /// Order book restore messages add the TimeSpan from the event, as the other restore
        /// handlers do.
        /// </summary>
        private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
        }

        /// <summary>
        /// An order book connection loss also disconnects the terminal and sets
        /// LostConnectionPublic.
        /// </summary>
        private void SubscribeToOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Call after the batch subscribe methods. It attaches connection handlers to the single
        /// subscription that was last stored in each of the three fields (ticker, trades, order
        /// book), not to every symbol. Book ticker and funding subscriptions are not wired. Calling
        /// it twice adds each handler twice.
        /// </summary>
        public void SubscribeToPublicEvent()
        {
            if ((subscribeToTickerUpdate != null) && (subscribeToTickerUpdate.Data != null))
            {
                subscribeToTickerUpdate.Data.ConnectionLost += SubscribeToTickerUpdate_ConnectionLost;
                subscribeToTickerUpdate.Data.ConnectionClosed += SubscribeToTickerUpdate_ConnectionClosed;
                subscribeToTickerUpdate.Data.ConnectionRestored += SubscribeToTickerUpdate_ConnectionRestored;
            }
            if ((subscribeToTradesUpdate != null) && (subscribeToTradesUpdate.Data != null))
            {
                subscribeToTradesUpdate.Data.ConnectionLost += SubscribeToTradesUpdate_ConnectionLost;
                subscribeToTradesUpdate.Data.ConnectionClosed += SubscribeToTradesUpdate_ConnectionClosed;
                subscribeToTradesUpdate.Data.ConnectionRestored += SubscribeToTradesUpdate_ConnectionRestored;
            }
            if ((subscribeToOrderBookUpdate != null) && (subscribeToOrderBookUpdate.Data != null))
            {
                subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
                subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
                subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
            }
        }
        /// <summary>
        /// Same as the spot version, except that items are marked Margin and margin's own
        /// dictionary and bag are used. Margin symbols are served by the spot streams.
        /// </summary>
        private async Task SubscribeMarginToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubTicker = await _binanceSocketClient.SpotStreams.SubscribeToTickerUpdatesAsync(symbol, async ticker =>
            {
                await BufferTickers.SendAsync(new BinanceTick()
                {
                    Symbol = ticker.Data.Symbol,
                    LastPrice = ticker.Data.LastPrice,
                    CloseTime = ticker.Data.CloseTime,
                    OpenPrice = ticker.Data.OpenPrice,
                    HighPrice = ticker.Data.HighPrice,
                    LowPrice = ticker.Data.LowPrice,
                    TypeMarket = TypeMarket.Margin
                });
            });
            subscribeToTickerUpdate = resultSubTicker;
            if (subscribeToTickerUpdate.Success)
            {
                if (!_dictionaryMarginTickerUpdated.ContainsKey(symbol))
                {
                    _dictionaryMarginTickerUpdated.TryAdd(symbol, subscribeToTickerUpdate.Data.Id);
                }
            }
            else
            {
                marginFailedSymbols.Add(symbol);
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
        /// USD-M futures ticker. Post hands the item over without waiting. Because the buffer was
        /// created with default, unbounded options, it accepts the item at once, just as SendAsync
        /// would.
        /// </summary>
        private async Task SubscribeFuturesToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubTicker = await _binanceSocketClient.UsdFuturesStreams.SubscribeToTickerUpdatesAsync(symbol, (ticker) =>
            {
                BufferTickers.Post(new BinanceTick()
                {
                    Symbol = ticker.Data.Symbol,
                    LastPrice = ticker.Data.LastPrice,
                    CloseTime = ticker.Data.CloseTime,
                    OpenPrice = ticker.Data.OpenPrice,
                    HighPrice = ticker.Data.HighPrice,
                    LowPrice = ticker.Data.LowPrice,
                    TypeMarket = TypeMarket.Futures
                });
            });

            subscribeToTickerUpdate = resultSubTicker;
            if (subscribeToTickerUpdate.Success)
            {
                if (!_dictionaryFuturesTickerUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesTickerUpdated.TryAdd(symbol, subscribeToTickerUpdate.Data.Id);
                }
            }
            else
            {
                futuresFailedSymbols.Add(symbol);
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
        /// Mark price stream, with 3000 passed as its update interval. Only the symbol and the
        /// funding rate are copied into the output item, and its other properties keep their
        /// default values.
        /// </summary>
        private async Task SubscribeFuturesToFundingUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubFunding = await _binanceSocketClient.UsdFuturesStreams.SubscribeToMarkPriceUpdatesAsync(symbol, 3000, (ticker) =>
            {
                BufferFunding.Post(new BinanceFuturesUsdtStreamMarkPrice()
                {
                    Symbol = ticker.Data.Symbol,
                    FundingRate = ticker.Data.FundingRate,
                });
            });

            subscribeToFundingUpdate = resultSubFunding;
            if (subscribeToFundingUpdate.Success)
            {
                if (!_dictionaryFuturesFundingUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesFundingUpdated.TryAdd(symbol, subscribeToFundingUpdate.Data.Id);
                    if (reSubscribe)
                    {
                        futuresFailedSymbols.TryTake(out symbol);
                    }
                }
            }
            else
            {
                // A funding failure only posts a message. Nothing is added to a failed bag.
                if (_errorsSocketTranslate.ContainsKey(subscribeToFundingUpdate.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {_errorsSocketTranslate[subscribeToFundingUpdate.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol} {subscribeToFundingUpdate.Error?.Message}");
                }

            }
        }
        /// <summary>
        /// Coin-M ticker, marked CoinM. The result goes through a local variable into the shared
        /// field, then follows the same success and failure steps as the spot version.
        /// </summary>
        private async Task SubscribeCoinMToTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubTicker = await _binanceSocketClient.CoinFuturesStreams.SubscribeToTickerUpdatesAsync(symbol, async (ticker) =>
            {
                await BufferTickers.SendAsync(new BinanceTick()
                {
                    Symbol = ticker.Data.Symbol,
                    LastPrice = ticker.Data.LastPrice,
                    CloseTime = ticker.Data.CloseTime,
                    OpenPrice = ticker.Data.OpenPrice,
                    HighPrice = ticker.Data.HighPrice,
                    LowPrice = ticker.Data.LowPrice,
                    TypeMarket = TypeMarket.CoinM
                });
            });
            var sub = resultSubTicker;

            subscribeToTickerUpdate = sub;
            if (subscribeToTickerUpdate.Success)
            {

                if (!_dictionaryCoinMTickerUpdated.ContainsKey(symbol))
                {
                    _dictionaryCoinMTickerUpdated.TryAdd(symbol, subscribeToTickerUpdate.Data.Id);
                }

            }
            else
            {
                coinMFailedSymbols.Add(symbol);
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
        /// Same two-phase scheme as SubscribeToTickerUpdatesAsync, applied to best bid and ask
        /// streams. It uses its own four failed bags, so a failed ticker and a failed book ticker
        /// for the same symbol are retried separately.
        /// </summary>
        public async Task SubscribeToBookTickerUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var tasks = new List<Task>();
            var taskList = new List<Task>();
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                taskList.AddRange(spotSubTickers.Select(async x =>
                {
                    await SubscribeSpotToBookTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            if (marginSubTickers.Any())
            {
                taskList.AddRange(marginSubTickers.Select(async x =>
                {
                    await SubscribeMarginToBookTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            if (futuresSubTickers.Any())
            {
                taskList.AddRange(futuresSubTickers.Select(async x =>
                {
                    // The futures book ticker helper is called with the same false first-pass flag
                    // as the others.
                    await SubscribeFutuersToBookTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            if (coinMSubTickers.Any())
            {
                taskList.AddRange(coinMSubTickers.Select(async x =>
                {
                    await SubscribeCoinMToBookTickerUpdatesAsync(x.Symbol, false);
                }));
            }
            // Blocks until the first pass is complete, so that the book-ticker bags hold every
            // failure of that pass.
            Task.WaitAll(taskList.ToArray());
            // Up to 10 rounds, each taking the whole bag and leaving an empty one, then retrying
            // what it took.
            if (spotBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = spotBookFailedSymbols;
                        spotBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeSpotToBookTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (spotBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            // Margin book tickers retry in their own task, in parallel with the other markets.
            if (marginBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = marginBookFailedSymbols;
                        marginBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeMarginToBookTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (marginBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (futuresBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = futuresBookFailedSymbols;
                        futuresBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeFutuersToBookTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (futuresBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (coinMBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = coinMBookFailedSymbols;
                        coinMBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubscribeCoinMToBookTickerUpdatesAsync(x, true);
                        }).ToArray());
                        if (coinMBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            // Waits for every book-ticker retry loop before returning.
            Task.WaitAll(tasks.ToArray());
        }
        /// <summary>
        /// The best bid and ask of each message are copied into a MyBinanceStreamBookPrice marked
        /// Spot. A failure adds the symbol to the bag but posts no message, unlike the ticker and
        /// trade methods.
        /// </summary>
        private async Task SubscribeSpotToBookTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubTicker = await _binanceSocketClient.SpotStreams.SubscribeToBookTickerUpdatesAsync(symbol, async bookTicker =>
            {
                var outData = new MyBinanceStreamBookPrice()
                {
                    Symbol = bookTicker.Data.Symbol,
                    BestAskPrice = bookTicker.Data.BestAskPrice,
                    BestBidPrice = bookTicker.Data.BestBidPrice,
                    TypeMarket = TypeMarket.Spot
                };
                await BufferBookTickers.SendAsync(outData);
            });
            subscribeToBookTickerUpdate = resultSubTicker;
            if (subscribeToBookTickerUpdate.Success)
            {
                // TryAdd without a prior check keeps the first id when the same symbol succeeds
                // twice. The second subscription's id is not stored.
                _dictionarySpotBookTickerUpdated.TryAdd(symbol, subscribeToBookTickerUpdate.Data.Id);
            }
            else
            {
                spotBookFailedSymbols.Add(symbol);
            }
        }
        private async Task SubscribeMarginToBookTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // Margin book tickers use the spot streams and are marked Margin.
            var resultSubTicker = await _binanceSocketClient.SpotStreams.SubscribeToBookTickerUpdatesAsync(symbol, async bookTicker =>
            {
                var outData = new MyBinanceStreamBookPrice()
                {
                    Symbol = bookTicker.Data.Symbol,
                    BestAskPrice = bookTicker.Data.BestAskPrice,
                    BestBidPrice = bookTicker.Data.BestBidPrice,
                    TypeMarket = TypeMarket.Margin
                };
                await BufferBookTickers.SendAsync(outData);
            });
            subscribeToBookTickerUpdate = resultSubTicker;
            if (subscribeToBookTickerUpdate.Success)
            {
                _dictionaryMarginBookTickerUpdated.TryAdd(symbol, subscribeToBookTickerUpdate.Data.Id);
            }
            else
            {
                marginBookFailedSymbols.Add(symbol);
            }
        }
        private async Task SubscribeFutuersToBookTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // USD-M futures book tickers are marked Futures and recorded in the futures book
            // dictionary.
            var resultSubTicker = await _binanceSocketClient.UsdFuturesStreams.SubscribeToBookTickerUpdatesAsync(symbol,
                async bookTicker =>
            {
                var outData = new MyBinanceStreamBookPrice()
                {
                    Symbol = bookTicker.Data.Symbol,
                    BestAskPrice = bookTicker.Data.BestAskPrice,
                    BestBidPrice = bookTicker.Data.BestBidPrice,
                    TypeMarket = TypeMarket.Futures
                };
                await BufferBookTickers.SendAsync(outData);
            });
            subscribeToBookTickerUpdate = resultSubTicker;
            if (subscribeToBookTickerUpdate.Success)
            {
                _dictionaryFuturesBookTickerUpdated.TryAdd(symbol, subscribeToBookTickerUpdate.Data.Id);
            }
            else
            {
                futuresBookFailedSymbols.Add(symbol);
            }
        }
        private async Task SubscribeCoinMToBookTickerUpdatesAsync(string symbol, bool reSubscribe = false)
        {
            // Coin-M book tickers come from the coin futures streams.
            var resultSubTicker = await _binanceSocketClient.CoinFuturesStreams.SubscribeToBookTickerUpdatesAsync(symbol,
                async bookTicker =>
            {
                var outData = new MyBinanceStreamBookPrice()
                {
                    Symbol = bookTicker.Data.Symbol,
                    BestAskPrice = bookTicker.Data.BestAskPrice,
                    BestBidPrice = bookTicker.Data.BestBidPrice,
                    TypeMarket = TypeMarket.CoinM
                };
                await BufferBookTickers.SendAsync(outData);
            });
            subscribeToBookTickerUpdate = resultSubTicker;
            if (subscribeToBookTickerUpdate.Success)
            {
                _dictionaryCoinMBookTickerUpdated.TryAdd(symbol, subscribeToBookTickerUpdate.Data.Id);
            }
            else
            {
                coinMBookFailedSymbols.Add(symbol);
            }
        }
        /// <summary>
        /// For each spot and futures instrument, opens a diff-depth stream and then asks the
        /// BinanceOrderBook for a REST snapshot. Margin and coin-M instruments are ignored.
        /// AddRange enumerates the Select, so each subscription call starts here.
        /// </summary>
        public async Task SubcribeToSnapShotOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, BinanceOrderBook snapShotOrderBook)
        {
            var tasks = new List<Task>();
            var spotSubInstrument = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var futuresSubInstrument = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            if (spotSubInstrument.Any())
            {
                tasks.AddRange(spotSubInstrument.Select(async x =>
                {
                    await OrderBookSnapShotSpotAsync(x.Symbol, snapShotOrderBook, false);
                }));
            }
            if (futuresSubInstrument.Any())
            {
                tasks.AddRange(futuresSubInstrument.Select(async x =>
                {
                    await OrderBookSnapFuturesSpotAsync(x.Symbol, snapShotOrderBook, false);
                }));
            }
        }
        /// <summary>
        /// Subscribing before the snapshot is requested means the pipeline already receives diff
        /// events when the snapshot arrives, so it can join the two. A failed subscribe records
        /// nothing, retries nothing and posts no message.
        /// </summary>
        private async Task OrderBookSnapShotSpotAsync(string symbol, BinanceOrderBook snapShotOrderBook, bool reSubscribe = false)
        {
            // 100 is passed as the update interval. Each message with non-null data goes to the
            // spot pipeline of the shared BinanceOrderBook.
            var resultSubTicker = await _binanceSocketClient.SpotStreams.SubscribeToOrderBookUpdatesAsync(symbol, 100, orderBook =>
            {
                if (orderBook.Data != null)
                {
                    snapShotOrderBook.SendOrderBookSpotToPipeLine(orderBook.Data);
                }
            });
            subscribeToOrderBookUpdate = resultSubTicker;
            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                    if (reSubscribe)
                    {
                        spotOrderBookFailedSymbols.TryTake(out symbol);
                    }
                }
                // The snapshot is requested after every successful subscribe, including for a
                // symbol that was already in the dictionary.
                await snapShotOrderBook.GetSpotSnapShot(symbol);
            }
        }
        private async Task OrderBookSnapFuturesSpotAsync(string symbol, BinanceOrderBook snapShotOrderBook, bool reSubscribe = false)
        {
            // The futures diff stream feeds the futures pipeline, and its snapshot comes from the
            // futures call.
            var resultSubTicker = await _binanceSocketClient.UsdFuturesStreams.SubscribeToOrderBookUpdatesAsync(symbol, 100, orderBook =>
            {
                if (orderBook.Data != null)
                {
                    snapShotOrderBook.SendOrderBookFuturesToPipeLine(orderBook.Data);
                }
            });
            subscribeToOrderBookUpdate = resultSubTicker;
            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionaryFuturesOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                    if (reSubscribe)
                    {
                        futuresOrderBookFailedSymbols.TryTake(out symbol);
                    }
                }
                await snapShotOrderBook.GetFuturesSnapShot(symbol);
            }
        }
        /// <summary>
        /// Subscribes to partial order books, each limited to the given number of levels, using the
        /// same two-phase parallel scheme with retry rounds as the ticker method. levels is passed
        /// on unchanged, so only depths that the exchange accepts will subscribe.
        /// </summary>
        public async Task SubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, int levels = 20)
        {
            var tasks = new List<Task>();
            var taskList = new List<Task>();
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                taskList.AddRange(spotSubTickers.Select(async x =>
                {
                    await OrderBookSpotAsync(x.Symbol, levels, false);
                }));
            }
            if (marginSubTickers.Any())
            {
                taskList.AddRange(marginSubTickers.Select(async x =>
                {
                    await OrderBookMarginAsync(x.Symbol, levels, false);
                }));
            }
            if (futuresSubTickers.Any())
            {
                taskList.AddRange(futuresSubTickers.Select(async x =>
                {
                    await OrderBookFuturesAsync(x.Symbol, levels, false);
                }));
            }
            if (coinMSubTickers.Any())
            {
                taskList.AddRange(coinMSubTickers.Select(async x =>
                {
                    await OrderBookCoinMAsync(x.Symbol, levels, false);
                }));
            }
            // The first pass must finish before the bags are checked. Otherwise a symbol could
            // fail after its market's check and miss every retry round.
            Task.WaitAll(taskList.ToArray());
            // Each round swaps in an empty bag, so only the symbols that fail again in the round
            // are retried in the next one. The limit is 10 rounds.
            if (spotOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = spotOrderBookFailedSymbols;
                        spotOrderBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await OrderBookSpotAsync(x, levels, true);
                        }).ToArray());
                        if (spotOrderBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (marginOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = marginOrderBookFailedSymbols;
                        marginOrderBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await OrderBookMarginAsync(x, levels, true);
                        }).ToArray());
                        if (marginOrderBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            // Futures order book retries use the same levels value as the first pass.
            if (futuresOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = futuresOrderBookFailedSymbols;
                        futuresOrderBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await OrderBookFuturesAsync(x, levels, true);
                        }).ToArray());
                        if (futuresOrderBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (coinMOrderBookFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = coinMOrderBookFailedSymbols;
                        coinMOrderBookFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await OrderBookCoinMAsync(x, levels, true);
                        }).ToArray());
                        if (coinMOrderBookFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            // Returns once all four markets have either subscribed every symbol or used up their
            // rounds.
            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// USD-M futures partial book, with 500 passed as the update interval. Asks and bids are
        /// passed on as the library delivered them, with Futures and the last update id added.
        /// </summary>
        private async Task OrderBookFuturesAsync(string symbol, int levels = 20, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.UsdFuturesStreams.SubscribeToPartialOrderBookUpdatesAsync(symbol, levels, 500, (orderBook) =>
            {
                BufferGlass.Post(new OrderBook()
                {
                    Asks = orderBook.Data.Asks,
                    Bids = orderBook.Data.Bids,
                    Symbol = orderBook.Data.Symbol,
                    LastUpdateId = orderBook.Data.LastUpdateId,
                    TypeMarket = TypeMarket.Futures,
                });
            });
            subscribeToOrderBookUpdate = resultSubOrderBook;
            if (subscribeToOrderBookUpdate.Success)
            {
                // Only the first id per symbol is kept. The order book unsubscribe method closes
                // that one.
                if (!_dictionaryFuturesOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                // The symbol goes back into the bag for the next retry round, and a message naming
                // the symbol is posted.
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
        /// Spot partial book, with 1000 passed as the update interval. The handler waits until the
        /// buffer has accepted each book.
        /// </summary>
        private async Task OrderBookSpotAsync(string symbol, int levels = 20, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.SpotStreams.SubscribeToPartialOrderBookUpdatesAsync(symbol, levels, 1000, async (orderBook) =>
            {
                await BufferGlass.SendAsync(new OrderBook()
                {
                    Asks = orderBook.Data.Asks,
                    Bids = orderBook.Data.Bids,
                    Symbol = orderBook.Data.Symbol,
                    LastUpdateId = orderBook.Data.LastUpdateId,
                    TypeMarket = TypeMarket.Spot,
                });
            });
            subscribeToOrderBookUpdate = resultSubOrderBook;
            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                spotOrderBookFailedSymbols.Add(symbol);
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
        /// Margin partial books use the spot streams with the same interval as spot, and are marked
        /// Margin.
        /// </summary>
        private async Task OrderBookMarginAsync(string symbol, int levels = 20, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.SpotStreams.SubscribeToPartialOrderBookUpdatesAsync(symbol, levels, 1000, async (orderBook) =>
            {
                await BufferGlass.SendAsync(new OrderBook()
                {
                    Asks = orderBook.Data.Asks,
                    Bids = orderBook.Data.Bids,
                    Symbol = orderBook.Data.Symbol,
                    LastUpdateId = orderBook.Data.LastUpdateId,
                    TypeMarket = TypeMarket.Margin,
                });
            });
            subscribeToOrderBookUpdate = resultSubOrderBook;
            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionaryMarginOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionaryMarginOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                marginOrderBookFailedSymbols.Add(symbol);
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
        /// Coin-M partial book, with 500 passed as the update interval, fed from the coin futures
        /// streams.
        /// </summary>
        private async Task OrderBookCoinMAsync(string symbol, int levels = 20, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.CoinFuturesStreams.SubscribeToPartialOrderBookUpdatesAsync(symbol, levels, 500, async (orderBook) =>
            {
                await BufferGlass.SendAsync(new OrderBook()
                {
                    Asks = orderBook.Data.Asks,
                    Bids = orderBook.Data.Bids,
                    Symbol = orderBook.Data.Symbol,
                    LastUpdateId = orderBook.Data.LastUpdateId,
                    TypeMarket = TypeMarket.CoinM,
                });
            });
            subscribeToOrderBookUpdate = resultSubOrderBook;
            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionaryCoinMOrderBookUpdated.ContainsKey(symbol))
                {
                    _dictionaryCoinMOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                coinMOrderBookFailedSymbols.Add(symbol);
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
        /// Subscribes public trades with the same two-phase scheme as the ticker method. Spot and
        /// margin use the raw trade stream, while futures and coin-M use aggregated trades.
        /// </summary>
        public async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var tasks = new List<Task>();
            var taskList = new List<Task>();
            var spotSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Spot})").ToList();
            var marginSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Margin})").ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.Futures})").ToList();
            var coinMSubTickers = avalibleInstrumentsModel.Where(x => x.ClassCode == $"Binance ({TypeMarket.CoinM})").ToList();
            if (spotSubTickers.Any())
            {
                taskList.AddRange(spotSubTickers.Select(async x =>
                {
                    await SubcribeToTradeSpotAsync(x.Symbol, false);
                }));
            }
            if (marginSubTickers.Any())
            {
                taskList.AddRange(marginSubTickers.Select(async x =>
                {
                    await SubcribeToTradeMarginAsync(x.Symbol, false);
                }));
            }
            if (futuresSubTickers.Any())
            {
                taskList.AddRange(futuresSubTickers.Select(async x =>
                {
                    await SubcribeToTradeFuturesAsync(x.Symbol, false);
                }));
            }
            if (coinMSubTickers.Any())
            {
                taskList.AddRange(coinMSubTickers.Select(async x =>
                {
                    await SubcribeToTradeCoinMAsync(x.Symbol, false);
                }));
            }
            // Blocks until every first-pass trade subscription has ended.
            Task.WaitAll(taskList.ToArray());
            // Retry rounds for spot trades: at most 10, and each round retries only what failed in
            // the round before.
            if (spotTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = spotTradesFailedSymbols;
                        spotTradesFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubcribeToTradeSpotAsync(x, true);
                        }).ToArray());
                        if (spotTradesFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (marginTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = marginTradesFailedSymbols;
                        marginTradesFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubcribeToTradeMarginAsync(x, true);
                        }).ToArray());
                        if (marginTradesFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (futuresTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = futuresTradesFailedSymbols;
                        futuresTradesFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubcribeToTradeFuturesAsync(x, true);
                        }).ToArray());
                        if (futuresTradesFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            if (coinMTradesFailedSymbols.Any())
            {
                tasks.Add(Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var failedSymbols = coinMTradesFailedSymbols;
                        coinMTradesFailedSymbols = new ConcurrentBag<string>();
                        Task.WaitAll(failedSymbols.Select(async x =>
                        {
                            await SubcribeToTradeCoinMAsync(x, true);
                        }).ToArray());
                        if (coinMTradesFailedSymbols.Count == 0)
                        {
                            break;
                        }
                    }
                }));
            }
            // Waits for all trade retry loops to finish.
            Task.WaitAll(tasks.ToArray());
        }
        /// <summary>
        /// Spot trades are marked Spot. IsSell takes BuyerIsMaker: when the buyer's order was
        /// resting in the book, the taker that traded against it was a seller.
        /// </summary>
        private async Task SubcribeToTradeSpotAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol, async (trades) =>
            {
                await BufferTrades.SendAsync(new Trades()
                {
                    Id = trades.Data.Id,
                    IsSell = trades.Data.BuyerIsMaker,
                    Price = trades.Data.Price,
                    Quantity = trades.Data.Quantity,
                    Symbol = trades.Data.Symbol,
                    TradeTime = trades.Data.TradeTime,
                    TypeMarket = TypeMarket.Spot
                });
            });
            subscribeToTradesUpdate = resultSubOrderBook;
            if (subscribeToTradesUpdate.Success)
            {
                if (!_dictionarySpotTradesUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTradesUpdated.TryAdd(symbol, subscribeToTradesUpdate.Data.Id);
                }
            }
            else
            {
                // The symbol is added to the bag first, then the message is posted. Every failed
                // attempt posts one message.
                spotTradesFailedSymbols.Add(symbol);
                if (_errorsSocketTranslate.ContainsKey(subscribeToTradesUpdate.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {_errorsSocketTranslate[subscribeToTradesUpdate.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {subscribeToTradesUpdate.Error?.Message}");
                }
            }
        }
        /// <summary>
        /// Margin trades come from the spot trade stream and are marked Margin.
        /// </summary>
        private async Task SubcribeToTradeMarginAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol, async (trades) =>
            {
                await BufferTrades.SendAsync(new Trades()
                {
                    Id = trades.Data.Id,
                    IsSell = trades.Data.BuyerIsMaker,
                    Price = trades.Data.Price,
                    Quantity = trades.Data.Quantity,
                    Symbol = trades.Data.Symbol,
                    TradeTime = trades.Data.TradeTime,
                    TypeMarket = TypeMarket.Margin
                });
            });
            subscribeToTradesUpdate = resultSubOrderBook;
            if (subscribeToTradesUpdate.Success)
            {
                if (!_dictionaryMarginTradesUpdated.ContainsKey(symbol))
                {
                    _dictionaryMarginTradesUpdated.TryAdd(symbol, subscribeToTradesUpdate.Data.Id);
                }
            }
            else
            {
                marginTradesFailedSymbols.Add(symbol);
                if (_errorsSocketTranslate.ContainsKey(subscribeToTradesUpdate.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {_errorsSocketTranslate[subscribeToTradesUpdate.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {subscribeToTradesUpdate.Error?.Message}");
                }
            }
        }
        /// <summary>
        /// USD-M futures use aggregated trades, so Id is an aggregate id and Quantity may combine
        /// several fills at one price. Post is used without awaiting.
        /// </summary>
        private async Task SubcribeToTradeFuturesAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.UsdFuturesStreams.SubscribeToAggregatedTradeUpdatesAsync(symbol, (trades) =>
            {
                BufferTrades.Post(new Trades()
                {
                    Id = trades.Data.Id,
                    IsSell = trades.Data.BuyerIsMaker,
                    Price = trades.Data.Price,
                    Quantity = trades.Data.Quantity,
                    Symbol = trades.Data.Symbol,
                    TradeTime = trades.Data.TradeTime,
                    TypeMarket = TypeMarket.Futures
                });
            });
            subscribeToTradesUpdate = resultSubOrderBook;
            if (subscribeToTradesUpdate.Success)
            {
                if (!_dictionaryFuturesTradesUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesTradesUpdated.TryAdd(symbol, subscribeToTradesUpdate.Data.Id);
                }
            }
            else
            {
                futuresTradesFailedSymbols.Add(symbol);
                if (_errorsSocketTranslate.ContainsKey(subscribeToTradesUpdate.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {_errorsSocketTranslate[subscribeToTradesUpdate.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {subscribeToTradesUpdate.Error?.Message}");
                }
            }
        }
        /// <summary>
        /// Coin-M aggregated trades, marked CoinM. The handler waits for the buffer to accept each
        /// trade.
        /// </summary>
        private async Task SubcribeToTradeCoinMAsync(string symbol, bool reSubscribe = false)
        {
            var resultSubOrderBook = await _binanceSocketClient.CoinFuturesStreams.SubscribeToAggregatedTradeUpdatesAsync(symbol,
                async (trades) =>
            {
                await BufferTrades.SendAsync(new Trades()
                {
                    Id = trades.Data.Id,
                    IsSell = trades.Data.BuyerIsMaker,
                    Price = trades.Data.Price,
                    Quantity = trades.Data.Quantity,
                    Symbol = trades.Data.Symbol,
                    TradeTime = trades.Data.TradeTime,
                    TypeMarket = TypeMarket.CoinM
                });
            });
            subscribeToTradesUpdate = resultSubOrderBook;
            if (subscribeToTradesUpdate.Success)
            {
                if (!_dictionaryCoinMTradesUpdated.ContainsKey(symbol))
                {
                    _dictionaryCoinMTradesUpdated.TryAdd(symbol, subscribeToTradesUpdate.Data.Id);
                }
            }
            else
            {
                coinMTradesFailedSymbols.Add(symbol);
                if (_errorsSocketTranslate.ContainsKey(subscribeToTradesUpdate.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {_errorsSocketTranslate[subscribeToTradesUpdate.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)} {symbol}, {subscribeToTradesUpdate.Error?.Message}");
                }
            }
        }

        /// <summary>
        /// Перевод сообщений об ошибках
        /// </summary>
        /// <param name="input">Сообщение об ошибке</param>
        private string TranslateString(string input)
        {
            // Replaces each known English error fragment in the text with its localized message,
            // and turns null into an empty string. Example: "Request failed: Invalid symbol."
            // becomes "Request failed: " followed by the localized API-format message.
            var message = input;
            if (message == null)
            {
                return "";
            }
            foreach (var translate in _errorsSocketTranslate)
            {
                // The Contains test checks the original input, while Replace works on the running
                // result. So every key found in the input is replaced, in the order the dictionary
                // enumerates them.
                if (input.Contains(translate.Key))
                {
                    message = message.Replace(translate.Key, translate.Value);
                }
            }
            // Returns the input unchanged when no key occurs in it.
            return message;
        }
    }
}
