/*
 * Streams Kucoin market and account data for one terminal through a single socket client. The
 * subscribe methods open per-symbol or account-wide streams. Each callback posts raw payloads into
 * public BufferBlocks, except tickers, which go into per-symbol blocks linked to ActionBlocks that
 * enqueue Securities on the terminal. Subscription ids are kept in per-kind ConcurrentDictionaries
 * keyed by symbol, so the matching UnSubcribe methods can close them. Connection events post
 * localized messages to the QueueMessage and, on loss, mark the terminal disconnected.
 * UnSubcribeAllAsync closes everything and wipes the symbol-keyed state.
 */
using CryptoCon.Kucoin.Models;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Kucoin.Net.Clients;
using Kucoin.Net.Enums;
using Kucoin.Net.Objects;
using System.Threading.Tasks.Dataflow;
using Kucoin.Net.Objects.Models.Spot.Socket;
using CryptoCon.Kucoin.Enums;
using PRIVALIN.Resources;
using System.Collections.Concurrent;
using Kucoin.Net.Objects.Models.Futures.Socket;
using Kucoin.Net.Objects.Models.Futures;
using Kucoin.Net.Objects.Models.Spot;
using CryptoCon.Bybit.Enums;
using BelbeNor;
using BelbeNor.Table.TableClass;
using Convert = System.Convert;
using Adapter;

namespace Connector.CryptoExchanges.Kucoin
{
    /// <summary>
    /// Built either with API credentials and a market type, or without credentials and with
    /// _typeMarket left at its enum default. Both constructors end in Init, whose collections every
    /// other member relies on.
    /// </summary>
    public class KucoinSocket
    {
        /// <summary>
        /// Every subscribe and unsubscribe goes through this one client. The ids stored in the
        /// dictionaries below come from it and are passed back to it to unsubscribe.
        /// </summary>
        private KucoinSocketClient _kucoinSocket;
        /// <summary>
        /// Receives converted ticks through QueueSecurities. Loss handlers clear its IsConnect flag
        /// and raise its BaseMon connection result event.
        /// </summary>
        private AbstractTerminal _abstractTerminal;
        private KucoinWrapper _kucoinWrapper;
        /// <summary>
        /// Decides which account streams SubscribeToAccountUpdateAsync opens and supplies the
        /// GetClassCode prefix of most messages.
        /// </summary>
        private TypeMarket _typeMarket;
        /// <summary>
        /// Holds "Kucoin (Spot)" or "Kucoin (Futures)" from the first constructor, or "Kucoin" from
        /// the second. The futures text is the same one SubscribeToFutureOrdersUpdatesAsync and
        /// SubscribeToFuturesPositionUpdatesAsync filter instruments by.
        /// </summary>
        private string _classCode;
        /// <summary>
        /// Guards SubscribeToPublicEvent so its handlers attach once per subscribe cycle.
        /// UnSubcribeAllAsync sets it back to false.
        /// </summary>
        private bool isSubscribed = false;
        private Dictionary<string, decimal> _symbolsData;
        /// <summary>
        /// Maps a raw library error message to replacement text for failure reports. In this class
        /// it is only ever created empty, so every report takes the branch that prints
        /// Error.Message as is.
        /// </summary>
        private Dictionary<string, string> _errors;

        /// <summary>
        /// Each field keeps only the most recent subscribe result of its kind and is overwritten on
        /// every symbol and every retry. Event hooks and the balance and funding unsubscribes
        /// therefore act on whichever result was stored last.
        /// </summary>
        private CallResult<UpdateSubscription>? _subscribeToAccountOrderUpdate;
        private CallResult<UpdateSubscription>? _subscribeToSpotBalanceUpdate;
        private CallResult<UpdateSubscription>? _subscribeToTickerUpdate;
        private CallResult<UpdateSubscription>? _subscribeToFundingUpdate;       
        private CallResult<UpdateSubscription>? _subscribeToOrderBookUpdate;
        private CallResult<UpdateSubscription>? _subscribeToTradesUpdate;

        /// <summary>
        /// These map a symbol to the subscription id the client returned. The key is ShortName for
        /// market streams and the plain symbol string for futures private streams. Entries are
        /// added on success and removed by the UnSubcribe methods after the unsubscribe call
        /// returns. They are concurrent because futures order and position subscribes for many
        /// symbols run in parallel through Task.WhenAll.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTickerUpdated;
        private ConcurrentDictionary<string, int> _dictionaryFuturesTickerUpdated;
        private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated;
        private ConcurrentDictionary<string, int> _dictionaryFuturesOrderBookUpdated;
        private ConcurrentDictionary<string, int> _dictionarySpotTradesUpdated;
        private ConcurrentDictionary<string, int> _dictionaryFuturesTradesUpdated;
        private ConcurrentDictionary<string, int> _dictionaryFuturesOrdersUpdated;
        private ConcurrentDictionary<string, int> _dictionaryFuturesPositionsUpdated;

        /// <summary>
        /// These collect symbols whose subscribe attempt failed. A bag allows duplicates, so a
        /// symbol gets one entry per failed attempt. A trade subscribe that fails nine times and
        /// then succeeds leaves nine entries.
        /// </summary>
        private ConcurrentBag<string> _spotFailedSymbols;
        private ConcurrentBag<string> _futuresFailedSymbols;
        private ConcurrentBag<string> _spotOrderBookFailedSymbols;
        private ConcurrentBag<string> _futuresOrderBookFailedSymbols;
        private ConcurrentBag<string> _spotTradesFailedSymbols;
        private ConcurrentBag<string> _futuresTradesFailedSymbols;
        private ConcurrentBag<string> _futuresOrdersFailedSymbols;
        private ConcurrentBag<string> _futuresPositionsFailedSymbols;
        /// <summary>
        /// Every status, error and recovery line the class reports goes through this queue.
        /// </summary>
        private QueueMessage _queueMessage;
        private CallResult<UpdateSubscription>? _subscribeToSpotTradesUpdate { get; set; }
        private CallResult<UpdateSubscription>? _subscribeToFuturesTradesUpdate { get; set; }

        /// <summary>
        /// Each concurrent per-symbol subscribe overwrites these, so the last call to store wins.
        /// SubscribeToPrivateEvents attaches handlers to whatever they hold when it runs.
        /// </summary>
        private CallResult<UpdateSubscription>? _subscribeToFuturesUserOrderUpdate { get; set; }
        private CallResult<UpdateSubscription>? _subscribeToFuturesUserPositionUpdate { get; set; }

        /// <summary>
        /// The order, balance and position handlers set this pair on loss and on restore. The
        /// ticker, trade and order book handlers set the *Public pair below instead. This class
        /// only ever sets them to true.
        /// </summary>
        public bool LostConnection = false;
        public bool ReconnectEnd = false;
        public bool LostConnectionPublic = false;
        public bool ReconnectEndPublic = false;

        /// <summary>
        /// Output queues for consumers, fed by callbacks running on library threads. A BufferBlock
        /// holds each item until it is received or taken by a linked target, so items posted before
        /// a consumer attaches wait for it.
        /// </summary>
        public BufferBlock<KucoinStreamOrderMatchUpdate> BufferSpotTrades { get; set; }
        public BufferBlock<KucoinStreamMatch> BufferSpotTradesUpdate { get; set; }
        public BufferBlock<KucoinStreamFuturesMatch> BufferFuturesTrades { get; set; }
        public BufferBlock<KucoinStreamOrderBaseUpdate> BufferUpdateOrdersSpot { get; set; }
        public BufferBlock<KucoinStreamFuturesOrderUpdate> BufferUpdateOrdersFutures { get; set; }
        public BufferBlock<KucoinPositionUpdate> BufferUpdatePositionsFutures { get; set; }
        public BufferBlock<KucoinBalanceUpdate> BufferSpotBalanceUpdate { get; set; }
        public BufferBlock<KucoinStreamFuturesBalanceUpdate> BufferFuturesBalanceUpdate { get; set; }
        /// <summary>
        /// Holds one tick block per ShortName. The ticker callback indexes this map, so the entry
        /// must exist before the subscription starts. It is a plain Dictionary, written only from
        /// the calling code path.
        /// </summary>
        public Dictionary<string, BufferBlock<StreamTick>> BufferStreamTick { get; set; }
        public BufferBlock<KucoinContractAnnouncement> BufferStreamFunding { get; set; }
        /// <summary>
        /// Keyed by the instrument model object itself, so lookups follow that type's equality. The
        /// entry is added before the subscribe call because the callback indexes by the same item.
        /// </summary>
        public Dictionary<AvalibleInstrumentsModel, BufferBlock<KucoinStreamOrderBookChanged>> BufferOrderBookUpdate { get; set; }
        private CallResult<UpdateSubscription>? _subscribeToFuturesBalanceUpdate { get; set; }

        /// <summary>
        /// The credentials apply to both the spot and futures streams. With isTestServer both base
        /// addresses switch to the library's TestNet addresses. Any typeMarket other than Spot
        /// gives the futures class code.
        /// </summary>
        public KucoinSocket(TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal, KucoinWrapper kucoinWrapper, bool isTestServer, string key, string secretKey, string apiPassPhrase)
        {      
            _typeMarket = typeMarket;
            _abstractTerminal = abstractTerminal;
            _classCode = _typeMarket == TypeMarket.Spot ? "Kucoin (Spot)" : "Kucoin (Futures)";
            _kucoinWrapper = kucoinWrapper;
            _queueMessage = queueMessage;
            if (!isTestServer)
            {
                _kucoinSocket = new KucoinSocketClient(new KucoinSocketClientOptions
                {
                    ApiCredentials = new KucoinApiCredentials(key, secretKey, apiPassPhrase)
                });
            }
            else
            {
                _kucoinSocket = new KucoinSocketClient(new KucoinSocketClientOptions
                {
                    ApiCredentials = new KucoinApiCredentials(key, secretKey, apiPassPhrase),
                    SpotStreamsOptions = new KucoinSocketApiClientOptions()
                    {
                        BaseAddress = KucoinApiAddresses.TestNet.SpotAddress
                    },
                    FuturesStreamsOptions = new KucoinSocketApiClientOptions()
                    {
                        BaseAddress = KucoinApiAddresses.TestNet.FuturesAddress
                    }
                });
            }          
            // Creates all buffers, dictionaries and bags. No other member checks them for null.
            Init();
        }

        /// <summary>
        /// Has no credentials and never assigns _typeMarket, which keeps its enum default. The
        /// test-server switch works the same way as in the other constructor.
        /// </summary>
        public KucoinSocket(AbstractTerminal abstractTerminal, QueueMessage queueMessage, KucoinWrapper kucoinWrapper, bool isTestServer)
        {
            if (!isTestServer)
            {
                _kucoinSocket = new KucoinSocketClient();
            }
            else
            {
                _kucoinSocket = new KucoinSocketClient(new KucoinSocketClientOptions
                {
                    SpotStreamsOptions = new KucoinSocketApiClientOptions()
                    {
                        BaseAddress = KucoinApiAddresses.TestNet.SpotAddress
                    },
                    FuturesStreamsOptions = new KucoinSocketApiClientOptions()
                    {
                        BaseAddress = KucoinApiAddresses.TestNet.FuturesAddress
                    }
                });
            }           
            _abstractTerminal = abstractTerminal;
            _kucoinWrapper = kucoinWrapper;
            _queueMessage = queueMessage;
            
            _classCode = "Kucoin";
            Init();
        }

        private void FillErrorsDictionary()
        {
            _errors = new();
        }

        /// <summary>
        /// Allocates every collection once. ClearDictionaries later empties the symbol-keyed ones
        /// in place, so the output BufferBlocks that consumers hold stay the same objects for the
        /// life of the instance.
        /// </summary>
        private void Init()
        {
            FillErrorsDictionary();
            _symbolsData = new Dictionary<string, decimal>();
            BufferSpotTrades = new BufferBlock<KucoinStreamOrderMatchUpdate>();
            BufferSpotTradesUpdate = new BufferBlock<KucoinStreamMatch>();
            BufferFuturesTrades = new BufferBlock<KucoinStreamFuturesMatch>();
            BufferUpdateOrdersSpot = new BufferBlock<KucoinStreamOrderBaseUpdate>();
            BufferStreamTick = new Dictionary<string, BufferBlock<StreamTick>>();
            BufferStreamFunding = new BufferBlock<KucoinContractAnnouncement>();
            BufferSpotBalanceUpdate = new BufferBlock<KucoinBalanceUpdate>();
            BufferFuturesBalanceUpdate = new BufferBlock<KucoinStreamFuturesBalanceUpdate>();
            BufferOrderBookUpdate = new Dictionary<AvalibleInstrumentsModel, BufferBlock<KucoinStreamOrderBookChanged>>();
            BufferUpdateOrdersFutures = new BufferBlock<KucoinStreamFuturesOrderUpdate>();
            BufferUpdatePositionsFutures = new BufferBlock<KucoinPositionUpdate>();
            _dictionarySpotTickerUpdated = new();
            _dictionaryFuturesTickerUpdated = new();
            _dictionarySpotOrderBookUpdated = new();
            _dictionaryFuturesOrderBookUpdated = new();
            _dictionarySpotTradesUpdated = new();
            _dictionaryFuturesTradesUpdated = new();
            _dictionaryFuturesOrdersUpdated = new();
            _dictionaryFuturesPositionsUpdated = new();
            _spotFailedSymbols = new();
            _futuresFailedSymbols = new();
            _spotOrderBookFailedSymbols = new();
            _futuresOrderBookFailedSymbols = new();
            _spotTradesFailedSymbols = new();
            _futuresTradesFailedSymbols = new();
            _futuresOrdersFailedSymbols = new();
            _futuresPositionsFailedSymbols = new();
        }

        /// <summary>
        /// Runs after UnsubscribeAllAsync so that no stale id stays behind for an UnSubcribe call.
        /// The shared output BufferBlocks are not emptied, so items already posted stay readable.
        /// Clearing BufferStreamTick drops the per-symbol blocks together with their ActionBlock
        /// links, and a later SubscribeToInstrumentsAsync builds new ones.
        /// </summary>
        private void ClearDictionaries()
        {
            _symbolsData.Clear();
            _dictionaryFuturesOrderBookUpdated.Clear();
            _dictionaryFuturesTickerUpdated.Clear();
            _dictionaryFuturesTradesUpdated.Clear();
            _dictionaryFuturesOrdersUpdated.Clear();
            _dictionaryFuturesPositionsUpdated.Clear();
            _dictionarySpotOrderBookUpdated.Clear();
            _dictionarySpotTickerUpdated.Clear();
            _dictionarySpotTradesUpdated.Clear();
            BufferStreamTick.Clear();
            BufferOrderBookUpdate.Clear();
            _spotFailedSymbols.Clear();
            _futuresFailedSymbols.Clear();
            _spotOrderBookFailedSymbols.Clear();
            _futuresOrderBookFailedSymbols.Clear();
            _spotTradesFailedSymbols.Clear();
            _futuresTradesFailedSymbols.Clear();
            _futuresOrdersFailedSymbols.Clear();
            _futuresPositionsFailedSymbols.Clear();
        }

        /// <summary>
        /// A Closed handler only reports. The Lost handler also flips the flags, and the Restored
        /// handler marks the end of the outage.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTickerKey)}");
        }

        /// <summary>
        /// Sets LostConnectionPublic, clears the terminal's IsConnect and raises BaseMon's
        /// connection result event so listeners see the drop at once. The trade and order book loss
        /// handlers below repeat the same three steps.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// obj is the TimeSpan the library passes with ConnectionRestored, appended to the message
        /// unformatted. Only ReconnectEndPublic is set here; IsConnect is left as the loss handler
        /// set it.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToTradesUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
        }

        private void SubscribeToTradesUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToTradesUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
        }

        private void SubscribeToOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Hooks only the subscription each field holds now. Because every symbol overwrites the
        /// field, that is the last ticker, trade and order book result stored. Called before any
        /// subscribe, all three fields are null and nothing is hooked, yet isSubscribed still
        /// becomes true. Later calls then return at once until UnSubcribeAllAsync resets the flag.
        /// </summary>
        public void SubscribeToPublicEvent()
        {
            if (isSubscribed)
            {
                return;
            }

            if (_subscribeToTickerUpdate != null && _subscribeToTickerUpdate.Data != null)
            {
                _subscribeToTickerUpdate.Data.ConnectionLost += SubscribeToTickerUpdate_ConnectionLost;
                _subscribeToTickerUpdate.Data.ConnectionClosed += SubscribeToTickerUpdate_ConnectionClosed;
                _subscribeToTickerUpdate.Data.ConnectionRestored += SubscribeToTickerUpdate_ConnectionRestored;
            }

            if (_subscribeToTradesUpdate != null && _subscribeToTradesUpdate.Data != null)
            {
                _subscribeToTradesUpdate.Data.ConnectionLost += SubscribeToTradesUpdate_ConnectionLost;
                _subscribeToTradesUpdate.Data.ConnectionClosed += SubscribeToTradesUpdate_ConnectionClosed;
                _subscribeToTradesUpdate.Data.ConnectionRestored += SubscribeToTradesUpdate_ConnectionRestored;
            }

            if (_subscribeToOrderBookUpdate != null && _subscribeToOrderBookUpdate.Data != null)
            {
                _subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
                _subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
                _subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
            }
            isSubscribed = true;
        }

        /// <summary>
        /// Closes every subscription the client holds, then empties the local maps and bags.
        /// Resetting isSubscribed lets SubscribeToPublicEvent hook the next round of subscriptions.
        /// </summary>
        public async Task UnSubcribeAllAsync()
        {
            await _kucoinSocket.UnsubscribeAllAsync();
            ClearDictionaries();
            isSubscribed = false;
        }

        /// <summary>
        /// Symbols with no recorded position id are skipped, and an empty sequence does nothing.
        /// Each unsubscribe is awaited before the next symbol.
        /// </summary>
        public async Task UnSubscribeToFuturesPositionUpdatesAsync(IEnumerable<string> symbols)
        {
            if (symbols.Any())
            {
                foreach (var symbol in symbols)
                {
                    if (_dictionaryFuturesPositionsUpdated.ContainsKey(symbol))
                    {
                        await _kucoinSocket.UnsubscribeAsync(_dictionaryFuturesPositionsUpdated[symbol]);
                        _dictionaryFuturesPositionsUpdated.Remove(symbol, out _);
                    }
                }
            }
        }

        /// <summary>
        /// Needs both the spot and the futures balance subscriptions to have been made and to have
        /// succeeded, since Data.Id is read from each. The two unsubscribes run concurrently.
        /// </summary>
        public async Task UnSubscribeToBalanceUpdatesAsync()
        {
            var tasks = new List<Task>
            {
                _kucoinSocket.UnsubscribeAsync(_subscribeToSpotBalanceUpdate.Data.Id),
                _kucoinSocket.UnsubscribeAsync(_subscribeToFuturesBalanceUpdate.Data.Id)
            };
            await Task.WhenAll(tasks.ToArray());
        }

        /// <summary>
        /// Instruments are split by CheckMarketType, and any that are neither spot nor futures are
        /// ignored. Each remaining symbol must have a recorded ticker id. The indexer throws
        /// KeyNotFoundException for a missing key, which ends the loop and leaves later symbols
        /// subscribed.
        /// </summary>
        public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var subTickers = avalibleInstrumentsModel.Where(x => KucoinWrapper.CheckMarketType(x) == MarketType.Spot).ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => KucoinWrapper.CheckMarketType(x) == MarketType.Futures).ToList();
            if (subTickers.Any())
            {
                foreach (var symbol in subTickers)
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionarySpotTickerUpdated[symbol.ShortName]);
                    _dictionarySpotTickerUpdated.TryRemove(symbol.ShortName, out _);
                }
            }

            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionaryFuturesTickerUpdated[symbol.ShortName]);
                    _dictionaryFuturesTickerUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
        }

        /// <summary>
        /// Follows the same split and the same recorded-id precondition as UnSubcribeToTickerAsync,
        /// using the order book id maps.
        /// </summary>
        public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var subTickers = avalibleInstrumentsModel.Where(x => KucoinWrapper.CheckMarketType(x) == MarketType.Spot).ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => KucoinWrapper.CheckMarketType(x) == MarketType.Futures).ToList();
            if (subTickers.Any())
            {
                foreach (var symbol in subTickers)
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol.ShortName]);
                    _dictionarySpotOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                }
            }

            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionaryFuturesOrderBookUpdated[symbol.ShortName]);
                    _dictionaryFuturesOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
        }

        /// <summary>
        /// Passes the stored UpdateSubscription object instead of an id. SubscribeToFundingAsync
        /// must have run and succeeded first.
        /// </summary>
        public async Task UnSubcribeToFundingAsync()
        {
            await _kucoinSocket.UnsubscribeAsync(_subscribeToFundingUpdate.Data);
        }

        /// <summary>
        /// Each symbol needs an id in its trade map. The retry loops record one id per symbol, so
        /// one unsubscribe per symbol is enough here.
        /// </summary>
        public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var subTickers = avalibleInstrumentsModel.Where(x => KucoinWrapper.CheckMarketType(x) == MarketType.Spot
                                   ).ToList();
            var futuresSubTickers = avalibleInstrumentsModel.Where(x => KucoinWrapper.CheckMarketType(x) == MarketType.Futures
                       ).ToList();
            if (subTickers.Any())
            {
                foreach (var symbol in subTickers)
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionarySpotTradesUpdated[symbol.ShortName]);
                    _dictionarySpotTradesUpdated.TryRemove(symbol.ShortName, out _);
                }
            }

            if (futuresSubTickers.Any())
            {
                foreach (var symbol in futuresSubTickers)
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionaryFuturesTradesUpdated[symbol.ShortName]);
                    _dictionaryFuturesTradesUpdated.TryRemove(symbol.ShortName, out _);
                }
            }          
        }

        private void AccountOrderUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionnClosedUserOrdersKey)}");
        }

        private void AccountOrderUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
            ReconnectEnd = true;
        }

        /// <summary>
        /// The Exception handler only forwards the exception message, and no flag changes. It is
        /// shared by the spot order stream and the futures order streams.
        /// </summary>
        private void AccountOrderUpdate_Exception(Exception obj)
        {
            _queueMessage.PostMessage($"Kucoin: {obj.Message}");
        }

        /// <summary>
        /// Sets the private LostConnection flag, not the public one, then marks the terminal
        /// disconnected. SubscribeToOrderUpdates attaches it to the spot order stream, and
        /// SubscribeToPrivateEvents attaches it to the futures order stream.
        /// </summary>
        private void AccountOrderUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void Balance_Exception(Exception obj)
        {
            _queueMessage.PostMessage($"Kucoin: {obj.Message}");
        }

        /// <summary>
        /// Spot balance handlers are attached right after a successful subscribe. The futures
        /// balance stream gets the same handlers only through SubscribeToPrivateEvents.
        /// </summary>
        private void Balance_ConnectionLost()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void Balance_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");
            ReconnectEnd = true;
        }

        private void Balance_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedBalanceKey)}");
        }

        private void FuturesPosition_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedPositionKey)}");
        }

        private void FuturesPosition_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredPositionKey)} {obj}");
            ReconnectEnd = true;
        }

        /// <summary>
        /// The position stream reports loss through the private flag pair, the same as orders and
        /// balance.
        /// </summary>
        private void FuturesPosition_ConnectionLost()
        {
            _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostPositionKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void FuturesPosition_Exception(Exception obj)
        {
            _queueMessage.PostMessage($"Kucoin: {obj.Message}");
        }

        /// <summary>
        /// Spot runs the order and spot balance subscribes concurrently. Futures runs orders,
        /// futures balance and positions concurrently. The futures calls attach no event handlers,
        /// so SubscribeToPrivateEvents should follow them. Any other market type opens nothing.
        /// </summary>
        public async Task SubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            if(_typeMarket == TypeMarket.Spot)
            {
                var tasks = new List<Task>
                {
                    SubscribeToOrderUpdates(),
                    SubscribeToSpotBalanceUpdatesAsync()
                };
                await Task.WhenAll(tasks.ToArray());
            }
            else if(_typeMarket == TypeMarket.Futures)
            {
                var tasks = new List<Task>
                {
                    SubscribeToFutureOrdersUpdatesAsync(avalibleInstrumentsModel),
                    SubscribeToFuturesBalanceUpdatesAsync(),
                    SubscribeToFuturesPositionUpdatesAsync(avalibleInstrumentsModel)
                };
                await Task.WhenAll(tasks.ToArray());
            }
        }

        /// <summary>
        /// Makes up to 10 attempts and reports each failure at once, then waits 200 ms. For fail,
        /// fail, succeed: two error messages, 400 ms of waiting, then the success message because i
        /// is 2. After ten failures the loop just ends. One subscription feeds order changes to
        /// BufferUpdateOrdersSpot and matches to BufferSpotTrades.
        /// </summary>
        public async Task SubscribeToOrderUpdates()
        {
            for (var i = 0; i < 10; i++)
            {
                var subscribeToAccountOrderUpdate = await _kucoinSocket.SpotStreams.SubscribeToOrderUpdatesAsync(order =>
                {
                    BufferUpdateOrdersSpot.Post(order.Data);
                },
                    trade =>
                    {
                        BufferSpotTrades.Post(trade.Data);
                    }
                );
                _subscribeToAccountOrderUpdate = subscribeToAccountOrderUpdate;
                // Handlers are attached only to the result that succeeded, so failed attempts
                // leave nothing hooked.
                if (_subscribeToAccountOrderUpdate.Success)
                {
                    _subscribeToAccountOrderUpdate.Data.Exception += AccountOrderUpdate_Exception;
                    _subscribeToAccountOrderUpdate.Data.ConnectionLost += AccountOrderUpdate_ConnectionLost;
                    _subscribeToAccountOrderUpdate.Data.ConnectionRestored += AccountOrderUpdate_ConnectionRestored;
                    _subscribeToAccountOrderUpdate.Data.ConnectionClosed += AccountOrderUpdate_ConnectionClosed;
                    if (i > 0)
                    {
                        _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.SuccessfullySubscribeOrdersKey)}");
                    }
                    break;
                }

                if (_errors.ContainsKey(_subscribeToAccountOrderUpdate.Error.Message))
                {
                    _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}" +
                        $", {_errors[_subscribeToAccountOrderUpdate.Error.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"Kucoin: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}" +
                        $", {_subscribeToAccountOrderUpdate.Error.Message}");
                }
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// The first pass gives every ShortName a tick block; when the list has duplicates, the
        /// first block is kept. The second pass subscribes the symbols one after another and links
        /// a converter ActionBlock after each subscribe. Ticks that arrive between subscribe and
        /// link wait in the BufferBlock and flow once linked.
        /// </summary>
        public async Task SubscribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {          
            avalibleInstrumentsModel.ForEach(x =>
            {
                var block = new BufferBlock<StreamTick>();
                if (!BufferStreamTick.ContainsKey(x.ShortName))
                {
                    BufferStreamTick.TryAdd(x.ShortName, block);
                }
            });

            foreach (var symbol in avalibleInstrumentsModel)
            {
                await SubscribeToTickerAsync(symbol);
                if (KucoinWrapper.CheckMarketType(symbol) == MarketType.Futures)
                {
                    // Futures ticks fill only Bid and Offer. The symbol is upper-cased, and
                    // ClassCode comes from the instrument model rather than the tick.
                    var actionBlockFut = new ActionBlock<StreamTick>((data) =>
                    {
                        var t = new Securities()
                        {
                            ClassCode = symbol.ClassCode,
                            Bid = Convert.ToDouble(data.BestBidPrice),
                            Offer = Convert.ToDouble(data.BestAskPrice),
                            Symbol = data.Symbol.ToUpper()
                        };
                        _abstractTerminal.QueueSecurities.Enqueue(t);
                    });
                    BufferStreamTick[symbol.ShortName].LinkTo(actionBlockFut);
                }
                else if (KucoinWrapper.CheckMarketType(symbol) == MarketType.Spot)
                {
                    // Spot ticks fill both ClosePrice and LastPrice from the tick's last price.
                    // The symbol goes through FormatSpotSymbol again after upper-casing, having
                    // already passed through it in the ticker callback.
                    var actionBlockSpot = new ActionBlock<StreamTick>((data) =>
                    {
                        var t = new Securities()
                        {
                            ClassCode = symbol.ClassCode,
                            ClosePrice = Convert.ToDouble(data.LastPrice),
                            LastPrice = Convert.ToDouble(data.LastPrice),
                            Bid = Convert.ToDouble(data.BestBidPrice),
                            Offer = Convert.ToDouble(data.BestAskPrice),
                            TimeLastChange = data.Timestamp,
                            Symbol = KucoinWrapper.FormatSpotSymbol(data.Symbol.ToUpper())
                        };
                        _abstractTerminal.QueueSecurities.Enqueue(t);

                    });
                    BufferStreamTick[symbol.ShortName].LinkTo(actionBlockSpot);
                }
            }
        }

        /// <summary>
        /// Makes a single attempt with no retry. On success the id is recorded only when the symbol
        /// has none yet, so the first id for a symbol wins. With reSubscribe, one item is taken
        /// from the failed bag; ConcurrentBag.TryTake returns whichever item it yields, not a
        /// chosen one.
        /// </summary>
        public async Task SubscribeToTickerAsync(AvalibleInstrumentsModel symbol, bool reSubscribe = false)
        {
            if (KucoinWrapper.CheckMarketType(symbol) == MarketType.Spot)
            {               
                var subscribeToTickerUpdate = await _kucoinSocket.SpotStreams.SubscribeToTickerUpdatesAsync(symbol.ShortName, tick =>
                {
                    // Runs on a library thread and indexes BufferStreamTick without a check.
                    // SubscribeToInstrumentsAsync creates the key beforehand, so a direct caller
                    // must do the same.
                    BufferStreamTick[symbol.ShortName].Post(new StreamTick()
                    {
                        BestAskPrice = tick.Data.BestAskPrice,
                        BestBidPrice = tick.Data.BestBidPrice,
                        LastPrice = tick.Data.LastPrice,
                        Symbol = KucoinWrapper.FormatSpotSymbol(tick.Data.Symbol),
                        Timestamp = tick.Data.Timestamp
                    });
                });
                _subscribeToTickerUpdate = subscribeToTickerUpdate;
                if (_subscribeToTickerUpdate.Success)
                {
                    if (!_dictionarySpotTickerUpdated.ContainsKey(symbol.ShortName))
                    {
                        _dictionarySpotTickerUpdated.TryAdd(symbol.ShortName, _subscribeToTickerUpdate.Data.Id);

                        var s = symbol.ShortName;
                        if (reSubscribe)
                        {
                            _spotFailedSymbols.TryTake(out s);
                        }
                    }
                }
                else
                {
                    // The symbol goes into the spot failed bag before the report, once per failed
                    // call.
                    _spotFailedSymbols.Add(symbol.ShortName);
                    if (_errors.ContainsKey(_subscribeToTickerUpdate.Error?.Message))
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)}" +
                        $" {symbol}, {_errors[_subscribeToTickerUpdate.Error?.Message]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)}" +
                        $" {symbol} {_subscribeToTickerUpdate.Error?.Message}");
                    }
                }
            }
            else if (KucoinWrapper.CheckMarketType(symbol) == MarketType.Futures)
            {
                // Futures ticker data carries no last price, so only ask, bid, symbol and
                // timestamp are set.
                var subscribeToTickerUpdate = await _kucoinSocket.FuturesStreams.SubscribeToTickerUpdatesAsync(symbol.ShortName, tick =>
                {
                    BufferStreamTick[symbol.ShortName].Post(new StreamTick()
                    {
                        BestAskPrice = tick.Data.BestAskPrice,
                        BestBidPrice = tick.Data.BestBidPrice,
                        Symbol = KucoinWrapper.FormatSpotSymbol(tick.Data.Symbol),
                        Timestamp = tick.Data.Timestamp
                    });
                });
                _subscribeToTickerUpdate = subscribeToTickerUpdate;
                if (_subscribeToTickerUpdate.Success)
                {
                    if (!_dictionaryFuturesTickerUpdated.ContainsKey(symbol.ShortName))
                    {
                        _dictionaryFuturesTickerUpdated.TryAdd(symbol.ShortName, _subscribeToTickerUpdate.Data.Id);

                        var s = symbol.ShortName;
                        if (reSubscribe)
                        {
                            _futuresFailedSymbols.TryTake(out s);
                        }
                    }
                }
                else if (_errors.ContainsKey(_subscribeToTickerUpdate.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)}" +
                        $" {symbol}, {_errors[_subscribeToTickerUpdate.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)}" +
                        $" {symbol}, {_subscribeToTickerUpdate.Error?.Message}");
                }
            }           
        }

        /// <summary>
        /// Makes no retry and no success check. The result is stored only so
        /// UnSubcribeToFundingAsync can close it, and announcements go to BufferStreamFunding
        /// unchanged.
        /// </summary>
        public async Task SubscribeToFundingAsync()
        {
            var subscribeToTickerUpdate = await _kucoinSocket.FuturesStreams.SubscribeToSystemAnnouncementsAsync(funding =>
            {
                BufferStreamFunding.Post(funding.Data);
            });
            _subscribeToFundingUpdate = subscribeToTickerUpdate;
        }

        /// <summary>
        /// Handles instruments one at a time, with one attempt each and a requested depth of 50.
        /// Spot uses order book updates and futures uses partial order book updates. The block is
        /// added before the subscribe because the callback indexes it, and the first recorded id
        /// for a symbol is kept.
        /// </summary>
        public async Task SubscribeToOrderBookUpdates(List<AvalibleInstrumentsModel> avalibleInstrumentsModel, bool reSubscribe = false)
        {
            foreach (var item in avalibleInstrumentsModel)
            {
                if (KucoinWrapper.CheckMarketType(item) == MarketType.Spot)
                {
                    if (!BufferOrderBookUpdate.ContainsKey(item))
                    {
                        var block = new BufferBlock<KucoinStreamOrderBookChanged>();
                        BufferOrderBookUpdate.Add(item, block);
                    }

                    var subscribeToOrderBookUpdate = await _kucoinSocket.SpotStreams.SubscribeToOrderBookUpdatesAsync(item.ShortName
                        , 50, data =>
                    {
                        BufferOrderBookUpdate[item].Post(data.Data);
                    });

                    _subscribeToOrderBookUpdate = subscribeToOrderBookUpdate;
                    if (_subscribeToOrderBookUpdate.Success)
                    {
                        if (!_dictionarySpotOrderBookUpdated.ContainsKey(item.ShortName))
                        {
                            _dictionarySpotOrderBookUpdated.TryAdd(item.ShortName, _subscribeToOrderBookUpdate.Data.Id);

                            var s = item.ShortName;
                            if (reSubscribe)
                            {
                                _spotOrderBookFailedSymbols.TryTake(out s);
                            }
                        }
                    }
                    else
                    {
                        // Each failed call adds the symbol to the order book failed bag for its
                        // market before the report.
                        _spotOrderBookFailedSymbols.Add(item.ShortName);
                        if (_errors.ContainsKey(_subscribeToOrderBookUpdate.Error?.Message))
                        {
                            _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}" +
                                $" {item.ShortName}, {_errors[_subscribeToOrderBookUpdate.Error?.Message]}");
                        }
                        else
                        {
                            _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}" +
                                $" {item.ShortName}, {_subscribeToOrderBookUpdate.Error?.Message}");
                        }
                    }
                }
                else if (KucoinWrapper.CheckMarketType(item) == MarketType.Futures)
                {
                    if (!BufferOrderBookUpdate.ContainsKey(item))
                    {
                        var block = new BufferBlock<KucoinStreamOrderBookChanged>();
                        BufferOrderBookUpdate.Add(item, block);
                    }

                    var subscribeToOrderBookUpdate = await _kucoinSocket.FuturesStreams.SubscribeToPartialOrderBookUpdatesAsync(item.ShortName
                        , 50, data =>
                    {
                        BufferOrderBookUpdate[item].Post(data.Data);
                    });

                    _subscribeToOrderBookUpdate = subscribeToOrderBookUpdate;
                    if (_subscribeToOrderBookUpdate.Success)
                    {
                        if (!_dictionaryFuturesOrderBookUpdated.ContainsKey(item.ShortName))
                        {
                            _dictionaryFuturesOrderBookUpdated.TryAdd(item.ShortName, _subscribeToOrderBookUpdate.Data.Id);

                            var s = item.ShortName;
                            if (reSubscribe)
                            {
                                _futuresOrderBookFailedSymbols.TryTake(out s);
                            }
                        }
                    }
                    else
                    {
                        _futuresOrderBookFailedSymbols.Add(item.ShortName);
                        if (_errors.ContainsKey(_subscribeToOrderBookUpdate.Error?.Message))
                        {
                            _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}" +
                                $" {item.ShortName}, {_errors[_subscribeToOrderBookUpdate.Error?.Message]}");
                        }
                        else
                        {
                            _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}" +
                                $" {item.ShortName}, {_subscribeToOrderBookUpdate.Error?.Message}");
                        }
                    }
                }             
            }           
        }

        /// <summary>
        /// Each symbol is retried up to 10 times and awaited before the next. Every failed attempt
        /// costs 200 ms, so three symbols that always fail take about 6 s of waiting on top of the
        /// calls.
        /// </summary>
        public async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (KucoinWrapper.CheckMarketType(symbol) == MarketType.Spot)
                {
                    await SubcribeToSpotTradesAsync(symbol.ShortName);
                }
                else if (KucoinWrapper.CheckMarketType(symbol) == MarketType.Futures)
                {
                    await SubcribeToFuturesTradesAsync(symbol.ShortName);
                }
            }           
        }

        /// <summary>
        /// Follows the retry pattern of SubscribeToOrderUpdates, with the Balance_* handlers and
        /// the market class code as message prefix.
        /// </summary>
        public async Task SubscribeToSpotBalanceUpdatesAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                var subscribeToSpotBalanceUpdate = await _kucoinSocket.SpotStreams.SubscribeToBalanceUpdatesAsync(balance =>
                {
                    BufferSpotBalanceUpdate.Post(balance.Data);
                });
                _subscribeToSpotBalanceUpdate = subscribeToSpotBalanceUpdate;
                if (_subscribeToSpotBalanceUpdate.Success)
                {
                    _subscribeToSpotBalanceUpdate.Data.Exception += Balance_Exception;
                    _subscribeToSpotBalanceUpdate.Data.ConnectionLost += Balance_ConnectionLost;
                    _subscribeToSpotBalanceUpdate.Data.ConnectionRestored += Balance_ConnectionRestored;
                    _subscribeToSpotBalanceUpdate.Data.ConnectionClosed += Balance_ConnectionClosed;
                    if (i > 0)
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                            $"{LanguageModel.GetString(LanguageBaseKeys.SuccessfullySubscribeBalanceKey)}");
                    }
                    break;
                }

                if (_errors.ContainsKey(_subscribeToSpotBalanceUpdate.Error.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}" +
                        $", {_errors[_subscribeToSpotBalanceUpdate.Error.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}" +
                        $", {_subscribeToSpotBalanceUpdate.Error?.Message}");
                }
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Every failed attempt adds the symbol to the spot trade failed bag and posts a message.
        /// The success message appears only after at least one earlier failure, at i greater than
        /// 0.
        /// </summary>
        private async Task SubcribeToSpotTradesAsync(string symbol, bool reSubscribe = false)
        {
            for (var i = 0; i < 10; i++)
            {
                var subscribeToTradesUpdate = await _kucoinSocket.SpotStreams.SubscribeToTradeUpdatesAsync(symbol,
                    trades =>
                    {
                        BufferSpotTradesUpdate.Post(trades.Data);
                    });
                _subscribeToTradesUpdate = subscribeToTradesUpdate;
                if (_subscribeToTradesUpdate.Success)
                {
                    if (!_dictionarySpotTradesUpdated.ContainsKey(symbol))
                    {
                        _dictionarySpotTradesUpdated.TryAdd(symbol, _subscribeToTradesUpdate.Data.Id);

                        if (reSubscribe)
                        {
                            _spotTradesFailedSymbols.TryTake(out symbol);
                        }
                    }
                    if (i > 0)
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.SuccessfullySubscribeTicksKey)} {symbol}");
                    }
                    break;
                }
                else
                {
                    _spotTradesFailedSymbols.Add(symbol);
                    if (_errors.ContainsKey(_subscribeToTradesUpdate.Error?.Message))
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)}" +
                        $" {symbol}, {_errors[_subscribeToTradesUpdate.Error?.Message]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)}" +
                        $" {symbol}, {_subscribeToTradesUpdate.Error?.Message}");
                    }                   
                }
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Attaches the private handlers to whatever futures order, balance and position results
        /// are stored now; with parallel per-symbol subscribes, that is whichever finished last. No
        /// flag guards this method, so each call adds another set of handlers, and each event then
        /// posts once per set.
        /// </summary>
        public void SubscribeToPrivateEvents()
        {
            if (_subscribeToFuturesUserOrderUpdate != null && _subscribeToFuturesUserOrderUpdate.Data != null)
            {
                _subscribeToFuturesUserOrderUpdate.Data.Exception += AccountOrderUpdate_Exception;
                _subscribeToFuturesUserOrderUpdate.Data.ConnectionLost += AccountOrderUpdate_ConnectionLost;
                _subscribeToFuturesUserOrderUpdate.Data.ConnectionRestored += AccountOrderUpdate_ConnectionRestored;
                _subscribeToFuturesUserOrderUpdate.Data.ConnectionClosed += AccountOrderUpdate_ConnectionClosed;
            }

            if (_subscribeToFuturesBalanceUpdate != null && _subscribeToFuturesBalanceUpdate.Data != null)
            {
                _subscribeToFuturesBalanceUpdate.Data.Exception += Balance_Exception;
                _subscribeToFuturesBalanceUpdate.Data.ConnectionLost += Balance_ConnectionLost;
                _subscribeToFuturesBalanceUpdate.Data.ConnectionRestored += Balance_ConnectionRestored;
                _subscribeToFuturesBalanceUpdate.Data.ConnectionClosed += Balance_ConnectionClosed;
            }

            if (_subscribeToFuturesUserPositionUpdate != null && _subscribeToFuturesUserPositionUpdate.Data != null)
            {
                _subscribeToFuturesUserPositionUpdate.Data.Exception += FuturesPosition_Exception;
                _subscribeToFuturesUserPositionUpdate.Data.ConnectionLost += FuturesPosition_ConnectionLost;
                _subscribeToFuturesUserPositionUpdate.Data.ConnectionRestored += FuturesPosition_ConnectionRestored;
                _subscribeToFuturesUserPositionUpdate.Data.ConnectionClosed += FuturesPosition_ConnectionClosed;
            }
        }

        /// <summary>
        /// Handles symbols one at a time, subscribing orders and then positions for each, both with
        /// their own retries. The futures balance stream is left as it is. An empty sequence
        /// returns at once.
        /// </summary>
        public async Task SubscribeToFuturesNewSymbol(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
            {
                return;
            }

            foreach (string symbol in symbols)
            {
                await SubscribeToFuturesUserOrderUpdatesAsync(symbol);
                await SubscribeToFuturePositionUpdateAsync(symbol);
            }
        }

        /// <summary>
        /// The three unsubscribes run concurrently. The balance part needs a stored futures balance
        /// result.
        /// </summary>
        public async Task UnsubscribeFromAllFuturePrivate(IEnumerable<string> symbols)
        {
            var tasks = new List<Task>
            {
                UnSubcribeFromFutureUserOrderAsync(symbols),
                UnSubcribeFromFutureUserPositionAsync(symbols),
                UnsubscribeFromFuturesBalanceUpdatesAsync()
            };
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Each id is removed from _dictionaryFuturesOrdersUpdated after its unsubscribe call
        /// returns, so a later subscribe for the same symbol records its new id.
        /// </summary>
        public async Task UnSubcribeFromFutureUserOrderAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
            {
                return;
            }

            foreach (var symbol in symbols)
            {
                if (_dictionaryFuturesOrdersUpdated.ContainsKey(symbol))
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionaryFuturesOrdersUpdated[symbol]);
                    _dictionaryFuturesOrdersUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Reads Data.Id from the stored result, so SubscribeToFuturesBalanceUpdatesAsync must have
        /// succeeded first.
        /// </summary>
        public async Task UnsubscribeFromFuturesBalanceUpdatesAsync()
        {
            await _kucoinSocket.UnsubscribeAsync(_subscribeToFuturesBalanceUpdate.Data.Id);
        }

        /// <summary>
        /// Mirrors UnSubcribeFromFutureUserOrderAsync for position ids. Symbols without a recorded
        /// id are skipped.
        /// </summary>
        public async Task UnSubcribeFromFutureUserPositionAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
            {
                return;
            }

            foreach (var symbol in symbols)
            {
                if (_dictionaryFuturesPositionsUpdated.ContainsKey(symbol))
                {
                    await _kucoinSocket.UnsubscribeAsync(_dictionaryFuturesPositionsUpdated[symbol]);
                    _dictionaryFuturesPositionsUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Retries silently for up to 10 attempts with 200 ms after each failure. Only the final
        /// failure is reported. Other symbols subscribing concurrently also write
        /// _subscribeToFuturesUserOrderUpdate, so the checks here read this call's own result.
        /// </summary>
        private async Task SubscribeToFuturesUserOrderUpdatesAsync(string symbol)
        {
            CallResult<UpdateSubscription>? subscribeToFuturesUserOrderUpdate = null;
            for (var i = 0; i < 10; i++)
            {
                subscribeToFuturesUserOrderUpdate = await _kucoinSocket.FuturesStreams.SubscribeToOrderUpdatesAsync(symbol,
                    order =>
                    {
                        BufferUpdateOrdersFutures.Post(order.Data);
                    });
                _subscribeToFuturesUserOrderUpdate = subscribeToFuturesUserOrderUpdate;
                if (subscribeToFuturesUserOrderUpdate.Success)
                {
                    // TryAdd keeps an existing id. If the same symbol is subscribed again without
                    // unsubscribing, the newer subscription's id is not recorded.
                    _dictionaryFuturesOrdersUpdated.TryAdd(symbol, subscribeToFuturesUserOrderUpdate.Data.Id);
                    break;
                }
                await Task.Delay(200);
            }

            // The loop always runs at least once, so the local is set by the time it is read here.
            if (!subscribeToFuturesUserOrderUpdate!.Success)
            {
                if (_errors.ContainsKey(subscribeToFuturesUserOrderUpdate.Error.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}" +
                        $" {symbol}, {_errors[subscribeToFuturesUserOrderUpdate.Error.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}" +
                        $" {symbol}, {subscribeToFuturesUserOrderUpdate.Error?.Message}");
                }
            }
        }

        /// <summary>
        /// Selects futures symbols by comparing ClassCode with "Kucoin (Futures)" rather than
        /// calling CheckMarketType. All selected symbols subscribe concurrently, each retrying on
        /// its own.
        /// </summary>
        public async Task SubscribeToFutureOrdersUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var symbols = avalibleInstrumentsModel.Where(x => x.ClassCode == "Kucoin (Futures)")
                                                    .Select(x => x.ShortName).ToList();
            if (!symbols.Any())
            {
                return;
            }

            await Task.WhenAll(symbols.Select(async symbol =>
            {
                await SubscribeToFuturesUserOrderUpdatesAsync(symbol);
            })
            .ToArray());
        }

        /// <summary>
        /// The stream has three callbacks; margin and withdrawable updates are discarded and only
        /// balance changes are posted. No handlers are attached here. Up to 10 attempts are made
        /// with 200 ms after each failure, and only the final failure is reported.
        /// </summary>
        public async Task SubscribeToFuturesBalanceUpdatesAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                var subscribeToFuturesBalanceUpdate = await _kucoinSocket.FuturesStreams.SubscribeToBalanceUpdatesAsync(margine =>
                {

                },
                    balance =>
                    {
                        BufferFuturesBalanceUpdate.Post(balance.Data);
                    },
                    withdrawable =>
                    {

                    });
                _subscribeToFuturesBalanceUpdate = subscribeToFuturesBalanceUpdate;
                if (_subscribeToFuturesBalanceUpdate.Success)
                {
                    break;
                }
                await Task.Delay(200);
            }

            // The loop assigns the field at least once before this check, so it is set.
            if (!_subscribeToFuturesBalanceUpdate.Success)
            {
                if (_errors.ContainsKey(_subscribeToFuturesBalanceUpdate.Error.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}" +
                        $", {_errors[_subscribeToFuturesBalanceUpdate.Error.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}" +
                        $", {_subscribeToFuturesBalanceUpdate.Error.Message}");
                }
            }
        }

        /// <summary>
        /// Posts only position changes; mark price, funding and risk updates are received and
        /// dropped. Retries and reporting follow SubscribeToFuturesUserOrderUpdatesAsync, and a
        /// successful id goes into _dictionaryFuturesPositionsUpdated.
        /// </summary>
        private async Task SubscribeToFuturePositionUpdateAsync(string symbol)
        {
            CallResult<UpdateSubscription>? subscribeToFuturesUserPositionUpdate = null;
            for (var i = 0; i < 10; i++)
            {
                subscribeToFuturesUserPositionUpdate = await _kucoinSocket.FuturesStreams.SubscribeToPositionUpdatesAsync(symbol,
                    position =>
                    {
                        BufferUpdatePositionsFutures.Post(position.Data);
                    },
                    mark =>
                    {

                    },
                    funding =>
                    {

                    },
                    risk =>
                    {

                    });
                _subscribeToFuturesUserPositionUpdate = subscribeToFuturesUserPositionUpdate;
                if (subscribeToFuturesUserPositionUpdate.Success)
                {
                    _dictionaryFuturesPositionsUpdated.TryAdd(symbol, subscribeToFuturesUserPositionUpdate.Data.Id);
                    break;
                }
                await Task.Delay(200);
            }

            if (!subscribeToFuturesUserPositionUpdate!.Success)
            {
                if (_errors.ContainsKey(subscribeToFuturesUserPositionUpdate.Error.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)}" +
                        $" {symbol}, {_errors[subscribeToFuturesUserPositionUpdate.Error.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)}" +
                        $" {symbol} {subscribeToFuturesUserPositionUpdate.Error.Message}");
                }
            }
        }

        /// <summary>
        /// Uses the same class code filter and the same concurrent per-symbol pattern as
        /// SubscribeToFutureOrdersUpdatesAsync, applied to position streams.
        /// </summary>
        public async Task SubscribeToFuturesPositionUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            var symbols = avalibleInstrumentsModel.Where(x => x.ClassCode == "Kucoin (Futures)").Select(x => x.ShortName).ToList();
            if (!symbols.Any())
            {
                return;
            }

            await Task.WhenAll(symbols.Select(async symbol =>
            {
                await SubscribeToFuturePositionUpdateAsync(symbol);
            })
            .ToArray());
        }

        /// <summary>
        /// Mirrors SubcribeToSpotTradesAsync for futures trades: up to 10 attempts, one failed bag
        /// entry per failure, and a success message only after an earlier failure.
        /// </summary>
        private async Task SubcribeToFuturesTradesAsync(string symbol, bool reSubscribe = false)
        {
            for (var i = 0; i < 10; i++)
            {
                var subscribeToTradesUpdate = await _kucoinSocket.FuturesStreams.SubscribeToTradeUpdatesAsync(symbol, trades =>
                {
                    BufferFuturesTrades.Post(trades.Data);
                });
                _subscribeToTradesUpdate = subscribeToTradesUpdate;
                if (_subscribeToTradesUpdate.Success)
                {
                    if (!_dictionaryFuturesTradesUpdated.ContainsKey(symbol))
                    {
                        _dictionaryFuturesTradesUpdated.TryAdd(symbol, _subscribeToTradesUpdate.Data.Id);

                        if (reSubscribe)
                        {
                            _futuresTradesFailedSymbols.TryTake(out symbol);
                        }
                    }
                    if (i > 0)
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.SuccessfullySubscribeTicksKey)} {symbol}");
                    }
                    break;
                }
                else
                {
                    _futuresTradesFailedSymbols.Add(symbol);
                    if (_errors.ContainsKey(_subscribeToTradesUpdate.Error?.Message))
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)}" +
                        $" {symbol}, {_errors[_subscribeToTradesUpdate.Error?.Message]}");
                    }
                    else
                    {
                        _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: " +
                        $"{LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)}" +
                        $" {symbol}, {_subscribeToTradesUpdate.Error?.Message}");
                    }                    
                }
                await Task.Delay(200);
            }
        }
    }
}
