/*
 * Streams Bitfinex data over one socket client into TPL Dataflow buffers that the terminal
 * consumes. Account streams (balances, orders, user trades, positions) post straight into shared
 * BufferBlocks, while ticker, public trade and order-book streams post into per-symbol buffers.
 * Each successful subscription's integer Id is recorded per ShortName so the UnSubcribe methods
 * can cancel it, and ShortNames whose subscription failed go into bags for the reSubscribe paths.
 * Order-book deltas are applied to a REST snapshot kept in _orderBooks and published as Glass
 * objects, and ticker updates become Securities rows in the terminal's queue. The subscribe
 * methods must run before SubscribeToPublicEvent and before the UnSubcribe methods, which read the
 * stored subscriptions and Ids.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Bitfinex.Net.Clients;
using Bitfinex.Net.Enums;
using Bitfinex.Net.Objects;
using Bitfinex.Net.Objects.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using CryptoCon.Bitfinex.Models;
using CryptoCon.Kucoin.Models;
using BelbeNor;
using System;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter;
using PRIVALIN.Resources;
using BelbeNor.Table;
using CryptoCon.Bitfinex.Enums;

namespace Connector.CryptoExchanges.Bitfinex
{
    /// <summary>
    /// Holds one BitfinexSocketClient plus every buffer and bookkeeping collection. Init creates
    /// all of them, so both constructors call it before any subscribe method can run.
    /// </summary>
    public class BitfinexSocket
    {
        /// <summary>
        /// The order and balance stream handlers set these account flags to true when their
        /// connection drops or comes back; this class never sets them back to false.
        /// </summary>
        public bool LostConnection = false;//флаг для обработки потети подключения критично для тиков
        public bool ReconnectEnd = false;//флаг для обработки восстановления подключения критично для тиков
        /// <summary>
        /// Public-data counterparts of the flags above, set by the ticker, trade and order-book
        /// stream handlers.
        /// </summary>
        public bool LostConnectionPublic = false;//флаг для обработки потети подключения критично для тиков
        public bool ReconnectEndPublic = false;//флаг для обработки восстановления подключения критично для тиков
        
        private BitfinexSocketClient _bitfinexSocket;
        /// <summary>
        /// A BufferBlock keeps posted items until a linked target or a reader takes them, so data
        /// pushed by a stream callback waits while no consumer is attached yet.
        /// </summary>
        public BufferBlock<Glass> BufferGlass { get; set; }
        public BufferBlock<IEnumerable<BitfinexWallet>> BufferBalanceUpdate { get; set; }
        public BufferBlock<IEnumerable<BitfinexOrder>> BufferOrderUpdate { get; set; }
        public BufferBlock<IEnumerable<BitfinexTradeDetails>> BufferTradeUpdate { get; set; }
        public BufferBlock<IEnumerable<BitfinexPosition>> BufferPositionUpdate { get; set; }
        /// <summary>
        /// Keyed by instrument ShortName. An entry must exist before the matching stream callback
        /// fires, because the callback indexes the dictionary directly.
        /// </summary>
        public Dictionary<string, BufferBlock<StreamTick>> BufferStreamTick { get; set; }
        public Dictionary<string, BufferBlock<TradeEntity>> BufferSpotTradesUpdate { get; set; }
        /// <summary>
        /// Keyed by the instrument object rather than its ShortName, so lookups depend on
        /// AvalibleInstrumentsModel equality. SubcribeToGlasses passes the same list to both of its
        /// steps, so its lookups find the entries that were just added.
        /// </summary>
        public Dictionary<AvalibleInstrumentsModel, BufferBlock<IEnumerable<BitfinexOrderBookEntry>>> BufferOrderBookUpdate { get; set; }
        
        private readonly AbstractTerminal _abstractTerminal;
        private readonly BitfinexWrapper _wrapper;
        private TypeMarket _typeMarket;
        private string _classCode;
        private Dictionary<string, string> _errors;
        private List<AvalibleInstrumentsModel> _subcribesGlasses;
        private List<string> _subcribesGlassesSymbols;
        public static OrderBooks orderBook;
        public BufferBlock<BitfinexOrderBookRow> updateSubscribtion;

        /// <summary>
        /// Each field holds only the latest result of its subscribe call. The per-symbol methods
        /// overwrite it for every symbol, so after a loop it refers to the last instrument
        /// subscribed.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribeToTickerUpdate;
        private CallResult<UpdateSubscription> _subscribeToTradesUpdate;
        private CallResult<UpdateSubscription> _subscribeToOrderBookUpdate;
        private CallResult<UpdateSubscription> _subscribeToSpotBalanceUpdate;
        private CallResult<UpdateSubscription> _subscribeToAccountUpdate;

        /// <summary>
        /// Map a ShortName to the subscription Id returned by the library. The UnSubcribe methods
        /// read the Id from here and remove the entry afterwards.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTickerUpdated;
        private ConcurrentDictionary<string, int> _dictionarySpotTradesUpdated;
        private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated;
        /// <summary>
        /// Collect the ShortNames whose subscription failed; a successful reSubscribe takes one
        /// entry back out.
        /// </summary>
        private ConcurrentBag<string> _spotFailedSymbols;
        private ConcurrentBag<string> _spotTradesFailedSymbols;
        private ConcurrentBag<string> _spotOrderBookFailedSymbols;
        private QueueMessage _queueMessage;
        /// <summary>
        /// Current order book per ShortName. SubscribeToOrderBookUpdates loads it from a REST
        /// snapshot, and the ActionBlock built in SubcribeToGlasses then changes it in place.
        /// </summary>
        private ConcurrentDictionary<string, BitfinexGlass> _orderBooks;

        /// <summary>
        /// конструктор для торгового подключения
        /// </summary>
        public BitfinexSocket(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal, BitfinexWrapper wrapper)
        {
            // Trading connection: the API key pair is attached to the client so the private
            // account streams can authenticate.
            _typeMarket = typeMarket;
            _abstractTerminal = abstractTerminal;
            _wrapper = wrapper;
            _queueMessage = queueMessage;
            _bitfinexSocket = new BitfinexSocketClient(new BitfinexSocketClientOptions()
            {
                ApiCredentials = new ApiCredentials(key, secretKey)
            });

            // Init runs after _typeMarket is set, so _classCode reflects the requested market.
            Init(typeMarket);
        }
        
        /// <summary>
        /// конструктор для данных
        /// </summary>
        public BitfinexSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal, BitfinexWrapper wrapper)
        {
            _abstractTerminal = abstractTerminal;
            _wrapper = wrapper;
            _queueMessage = queueMessage;
            // Data connection: the client has no credentials, so only public streams are usable.
            // _typeMarket keeps its default enum value here, while Init labels _classCode as spot.
            _bitfinexSocket = new BitfinexSocketClient();
            Init(TypeMarket.Spot);
        }

        private void FillErrorsDictionary()
        {
            // Every failure branch looks up the library's error message here. A message found as a
            // key is replaced by its mapped text; any other message is posted as it is. The
            // dictionary starts empty.
            _errors = new Dictionary<string, string>();
        }

        private void Init(TypeMarket typeMarket = TypeMarket.Spot)
        {
            FillErrorsDictionary();
            // _classCode prefixes the public-stream messages, while the account handlers use
            // _typeMarket.GetClassCode() instead.
            _classCode = typeMarket == TypeMarket.Spot ? "Bitfinex (Spot)" : "Bitfinex (Futures)";
            _subcribesGlasses = new List<AvalibleInstrumentsModel>();
            _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTradesUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _spotFailedSymbols = new ConcurrentBag<string>();
            _spotTradesFailedSymbols = new ConcurrentBag<string>();
            _spotOrderBookFailedSymbols = new ConcurrentBag<string>();
            BufferStreamTick = new Dictionary<string, BufferBlock<StreamTick>>();
            updateSubscribtion = new BufferBlock<BitfinexOrderBookRow>();
            BufferSpotTradesUpdate = new Dictionary<string, BufferBlock<TradeEntity>>();
            BufferGlass = new BufferBlock<Glass>();
            BufferBalanceUpdate = new BufferBlock<IEnumerable<BitfinexWallet>>();
            BufferOrderUpdate = new BufferBlock<IEnumerable<BitfinexOrder>>();
            BufferTradeUpdate = new BufferBlock<IEnumerable<BitfinexTradeDetails>>();
            BufferPositionUpdate = new BufferBlock<IEnumerable<BitfinexPosition>>();
            orderBook = new OrderBooks() { Bids = new List<BidsAndAsks>(), Asks = new List<BidsAndAsks>() };
            BufferOrderBookUpdate =
                new Dictionary<AvalibleInstrumentsModel, BufferBlock<IEnumerable<BitfinexOrderBookEntry>>>();
            _orderBooks = new ConcurrentDictionary<string, BitfinexGlass>();
        }

        /// <summary>
        /// Reset point after UnsubscribeAllAsync. It drops every Id, buffer, snapshot and
        /// failed-symbol record, so a fresh set of subscribe calls can Add the same keys again
        /// without Dictionary.Add throwing ArgumentException.
        /// </summary>
        private void ClearDictionaries()
        {
            _dictionarySpotOrderBookUpdated.Clear();
            _dictionarySpotTickerUpdated.Clear();
            _dictionarySpotTradesUpdated.Clear();
            BufferSpotTradesUpdate.Clear();
            BufferOrderBookUpdate.Clear();
            BufferStreamTick.Clear();
            _orderBooks.Clear();
            _spotFailedSymbols.Clear();
            _spotTradesFailedSymbols.Clear();
            _spotOrderBookFailedSymbols.Clear();
        }

        /// <summary>
        /// отписка от всех подключений
        /// </summary>
        public async Task UnSubcribeAllAsync()
        {
            // Every socket subscription is cancelled first and local state is cleared afterwards,
            // so a later subscribe starts from empty collections.
            await _bitfinexSocket.UnsubscribeAllAsync();
            ClearDictionaries();
        }

        /// <summary>
        /// отписка от тиков конретного инструмента
        /// </summary>
        public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Symbols that were never subscribed, or whose subscription failed, have no Id entry
            // and are skipped silently.
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (_dictionarySpotTradesUpdated.ContainsKey(symbol.ShortName))
                {
                    await _bitfinexSocket.UnsubscribeAsync(_dictionarySpotTradesUpdated[symbol.ShortName]);
                    _dictionarySpotTradesUpdated.TryRemove(symbol.ShortName, out _);
                    // Removing the buffer lets SubscribeToTradesAsync Add a new one for this
                    // ShortName later.
                    BufferSpotTradesUpdate.Remove(symbol.ShortName);
                }
            }
        }

        /// <summary>
        /// отписка от тикера
        /// </summary>
        public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Same pattern as the trade unsubscribe above; symbols without a stored ticker Id are
            // skipped.
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (_dictionarySpotTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    await _bitfinexSocket.UnsubscribeAsync(_dictionarySpotTickerUpdated[symbol.ShortName]);
                    // The tick buffer is removed so a later SubscribeToInstrumentsAsync for the
                    // same ShortName can Add it again.
                    _dictionarySpotTickerUpdated.TryRemove(symbol.ShortName, out _);
                    BufferStreamTick.Remove(symbol.ShortName);
                }
            }
        }

        /// <summary>
        /// отписка от стакана
        /// </summary>
        public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Symbols without a stored order-book Id are skipped; only the socket subscription and
            // its Id are dropped.
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (_dictionarySpotOrderBookUpdated.ContainsKey(symbol.ShortName))
                {
                    await _bitfinexSocket.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol.ShortName]);
                    // The snapshot in _orderBooks and the buffer are kept; a later resubscribe
                    // replaces the snapshot with a fresh one.
                    _dictionarySpotOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                }
            }
        }

        /// <summary>
        /// отписка от баланса и сделок
        /// </summary>
        public async Task UnSubscribeToAccountUpdateAsync()
        {
            // Both account subscriptions must have been made first. Data is read here without a
            // null check, so calling this before SubscribeToAccountUpdateAsync finds null fields
            // and throws NullReferenceException.
            await _bitfinexSocket.UnsubscribeAsync(_subscribeToSpotBalanceUpdate.Data.Id);
            await _bitfinexSocket.UnsubscribeAsync(_subscribeToAccountUpdate.Data.Id);
        }
        

        /// <summary>
        /// Handlers for the order/trade/position subscription. Each one posts a message prefixed
        /// with the market's class code to the terminal's message queue.
        /// </summary>
        private void Trade_Exception(Exception obj)
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + obj.Message);
        }

        /// <summary>
        /// Losing the account stream marks the terminal disconnected and raises its connection
        /// event so listeners can react. ReconnectEnd is set separately, when the library reports
        /// that the connection is restored.
        /// </summary>
        private void Trade_ConnectionLost()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorOrdersConnectionLostKey));
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Only ReconnectEnd is set here. IsConnect is not set back to true by this handler, and
        /// LostConnection stays true.
        /// </summary>
        private void Trade_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBitfinexKeys.ErrorOrdersConnectionRestoredKey)} {obj}");
            ReconnectEnd = true;
        }

        private void Trade_ConnectionClosed()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorOrdersConnectionClosedKey));
        }

        private void Trade_ActivityPaused()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorOrdersActivityPausedKey));
        }

        private void Trade_ActivityUnpaused()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorOrdersActivityUnPausedKey));
        }

        /// <summary>
        /// The balance-stream handlers mirror the trade-stream ones and share the same
        /// LostConnection and ReconnectEnd flags, so either stream dropping sets them.
        /// </summary>
        private void Balance_ConnectionClosed()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorAccountBalanceConnectionClosedKey));
        }

        private void Balance_ActivityPaused()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorAccountBalanceActivityPausedKey));
        }

        private void Balance_ActivityUnpaused()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorAccountBalanceActivityUnPausedKey));
        }

        private void Balance_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBitfinexKeys.ErrorAccountBalanceConnectionRestoredKey)} {obj}");
            ReconnectEnd = true;
        }

        private void Balance_ConnectionLost()
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + LanguageModel.GetString(LanguageBitfinexKeys.ErrorAccountBalanceConnectionLostKey));
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void Balance_Exception(Exception obj)
        {
            _queueMessage.PostMessage(_typeMarket.GetClassCode() + ": " + obj.Message);
        }

        /// <summary>
        /// ПОДПИСКА НА СОБЫТИЯ, ЧТОБЫ БЫЛО ПРАВИЛЬНОЕ СООБЩЕНИЕ
        /// </summary>
        public void SubscribeToPublicEvent()
        {
            // Handlers attach only to the last stored subscription of each kind, and only if that
            // subscription has Data. Because they are added with +=, call this method after the
            // subscribe methods and once per set of subscriptions; each further call adds another
            // handler to every event.
            if (_subscribeToTickerUpdate?.Data != null)
            {
                _subscribeToTickerUpdate.Data.ConnectionLost += SubscribeToTickerUpdate_ConnectionLost;
                _subscribeToTickerUpdate.Data.ConnectionClosed += SubscribeToTickerUpdate_ConnectionClosed;
                _subscribeToTickerUpdate.Data.ConnectionRestored += SubscribeToTickerUpdate_ConnectionRestored;
            }
            if (_subscribeToOrderBookUpdate?.Data != null)
            {
                _subscribeToOrderBookUpdate.Data.ConnectionLost += SubscribeToOrderBookUpdate_ConnectionLost;
                _subscribeToOrderBookUpdate.Data.ConnectionClosed += SubscribeToOrderBookUpdate_ConnectionClosed;
                _subscribeToOrderBookUpdate.Data.ConnectionRestored += SubscribeToOrderBookUpdate_ConnectionRestored;
            }
            if (_subscribeToTradesUpdate?.Data != null)
            {
                _subscribeToTradesUpdate.Data.ConnectionLost += SubscribeToTradesUpdate_ConnectionLost;
                _subscribeToTradesUpdate.Data.ConnectionClosed += SubscribeToTradesUpdate_ConnectionClosed;
                _subscribeToTradesUpdate.Data.ConnectionRestored += SubscribeToTradesUpdate_ConnectionRestored;
            }
        }
        
        //тиковые данные

        private void SubscribeToTickerUpdate_ConnectionClosed()
        {
            // For the public-stream handlers, Closed only posts a message. Lost also clears
            // IsConnect and raises the connection event, and Restored sets ReconnectEndPublic. All
            // three prefix their messages with _classCode.
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTickerKey));
        }

        private void SubscribeToTickerUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey));
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }
        private void SubscribeToTradesUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey));
        }

        private void SubscribeToTradesUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey));
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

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
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey));
        }

        private void SubscribeToOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey));
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// подписка на балансы и сделки
        /// </summary>
        public async Task SubscribeToAccountUpdateAsync()
        {
            // Balances are subscribed before user trades. Each step retries on its own, and a
            // failure in the first step does not stop the second.
            await SubscribeToBalanceUpdatesAsync();
            await SubscribeToUserTradeUpdatesAsync();
        }

        /// <summary>
        /// подписка на торговые сделки
        /// </summary>
        public async Task SubscribeToUserTradeUpdatesAsync()
        {
            // Makes up to 10 attempts, with a 200 ms pause after each failure, including the last
            // one. A subscription that never succeeds therefore spends 10 × 200 = 2000 ms in
            // delays before the error is reported.
            for (int i = 0; i < 10; i++)
            {
                // One subscription delivers three kinds of updates. Each callback posts the inner
                // Data collection to its own buffer, so orders, fills and positions are consumed
                // separately.
                _subscribeToAccountUpdate = await _bitfinexSocket.SpotStreams.SubscribeToUserTradeUpdatesAsync(order =>
                {
                    BufferOrderUpdate.Post(order.Data.Data);
                }, trade =>
                {
                    BufferTradeUpdate.Post(trade.Data.Data);
                }, position =>
                {
                    BufferPositionUpdate.Post(position.Data.Data);
                });

                if (_subscribeToAccountUpdate.Success)
                    break;

                await Task.Delay(200);
            }
            
            // Event handlers are attached only on success, because only then does Data hold the
            // live subscription.
            if (_subscribeToAccountUpdate.Success)
            {
                _subscribeToAccountUpdate.Data.Exception += Trade_Exception;
                _subscribeToAccountUpdate.Data.ConnectionLost += Trade_ConnectionLost;
                _subscribeToAccountUpdate.Data.ConnectionRestored += Trade_ConnectionRestored;
                _subscribeToAccountUpdate.Data.ConnectionClosed += Trade_ConnectionClosed;
                _subscribeToAccountUpdate.Data.ActivityPaused += Trade_ActivityPaused;
                _subscribeToAccountUpdate.Data.ActivityUnpaused += Trade_ActivityUnpaused;
            }
            else
            {
                // The error from the last attempt is looked up in _errors. The message is posted
                // once, after all retries, not once per attempt.
                if(_errors.ContainsKey(_subscribeToAccountUpdate.Error?.Message))
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errors[_subscribeToAccountUpdate.Error?.Message]}");
            else _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_subscribeToAccountUpdate.Error?.Message}");
        }
        }

        /// <summary>
        /// подписка на обновления баланса
        /// </summary>
        public async Task SubscribeToBalanceUpdatesAsync()
        {
            // Uses the same retry scheme as SubscribeToUserTradeUpdatesAsync: at most 10 attempts,
            // 200 ms apart.
            for (int i = 0; i < 10; i++)
            {
                _subscribeToSpotBalanceUpdate = await _bitfinexSocket.SpotStreams.SubscribeToBalanceUpdatesAsync(balance =>
                {
                    BufferBalanceUpdate.Post(balance.Data.Data);
                });

                if (_subscribeToSpotBalanceUpdate.Success)
                    break;

                await Task.Delay(200);
            }
            
            if (_subscribeToSpotBalanceUpdate.Success)
            {
                _subscribeToSpotBalanceUpdate.Data.Exception += Balance_Exception;
                _subscribeToSpotBalanceUpdate.Data.ConnectionLost += Balance_ConnectionLost;
                _subscribeToSpotBalanceUpdate.Data.ConnectionRestored += Balance_ConnectionRestored;
                _subscribeToSpotBalanceUpdate.Data.ConnectionClosed += Balance_ConnectionClosed;
                _subscribeToSpotBalanceUpdate.Data.ActivityPaused += Balance_ActivityPaused;
                _subscribeToSpotBalanceUpdate.Data.ActivityUnpaused += Balance_ActivityUnpaused;
            }
            else
            {
                if (_errors.ContainsKey(_subscribeToSpotBalanceUpdate.Error?.Message))
                    _queueMessage.PostMessage(
                        $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_errors[_subscribeToSpotBalanceUpdate.Error?.Message]}");

                else _queueMessage.PostMessage(
                    $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_subscribeToSpotBalanceUpdate.Error?.Message}");
            }
        }

        /// <summary>
        /// подписка на стакан
        /// </summary>
        public async Task SubcribeToGlasses(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // The order-book subscription runs first, so every instrument already has its buffer
            // in BufferOrderBookUpdate and its snapshot in _orderBooks before an ActionBlock is
            // linked. Updates that arrive in the meantime wait in the buffer.
            await SubscribeToOrderBookUpdates(avalibleInstrumentsModel);
            foreach (var instrument in avalibleInstrumentsModel)
            {
                // By default an ActionBlock processes one batch at a time, so the updates for one
                // instrument are applied to its book in arrival order without overlapping.
                var update = new ActionBlock<IEnumerable<BitfinexOrderBookEntry>>(x =>
                {
                    foreach (var item in x)
                    {
                        // Count > 0 means a price level to insert or update, and the sign of
                        // Quantity picks the list: positive goes to asks, negative to bids. Count
                        // == 0 means a level to delete, and Quantity 1 or -1 chooses the list.
                        if (item.Count > 0)
                        {
                            // ToList copies only references, so setting val.Quantity changes the
                            // entry held in the book. For example, with asks at 101 and 100, an
                            // update with Price 100.5, Count 2 and Quantity 0.3 is not found. It
                            // is added, and the descending sort gives 101, 100.5, 100.
                            if (item.Quantity > 0)
                            {
                                var val = _orderBooks[instrument.ShortName].asks.ToList()
                                    .Find(y => y.Price == item.Price);
                                if (val != null)
                                {
                                    val.Quantity = item.Quantity; 
                                }
                                else
                                {
                                    _orderBooks[instrument.ShortName].asks.Add(item);
                                    _orderBooks[instrument.ShortName].asks =
                                        _orderBooks[instrument.ShortName].asks.OrderByDescending(by => by.Price).ToList();
                                }
                            }
                            else if (item.Quantity < 0)
                            {
                                // Bids are stored as positive magnitudes and kept in ascending
                                // price order. For example, an update with Price 99, Count 1 and
                                // Quantity -2 and no level at 99 is stored as 2 at 99.
                                var val = _orderBooks[instrument.ShortName].bids.ToList()
                                    .Find(ct => ct.Price == item.Price);
                                if (val != null)
                                {
                                    val.Quantity = Math.Abs(item.Quantity);
                                }
                                else
                                {

                                    // The incoming entry object itself goes into the list, so its
                                    // Quantity is rewritten to the absolute value before the Add.
                                    item.Quantity = Math.Abs(item.Quantity);
                                    _orderBooks[instrument.ShortName].bids.Add(item);
                                    _orderBooks[instrument.ShortName].bids =
                                        _orderBooks[instrument.ShortName].bids.OrderBy(@do => @do.Price).ToList();
                                }
                            }
                        }
                        else if (item.Count == 0)
                        {
                            // Deletion: Quantity 1 removes the ask level at that price, and -1
                            // removes the bid level. A price that is not in the list is ignored.
                            if (item.Quantity == 1)
                            {
                                var val = _orderBooks[instrument.ShortName].asks.ToList()
                                    .Find(ex => ex.Price == item.Price);
                                if (val != null)
                                {
                                    _orderBooks[instrument.ShortName].asks.Remove(val);
                                    _orderBooks[instrument.ShortName].asks =
                                        _orderBooks[instrument.ShortName].asks.OrderByDescending(id => id.Price).ToList();
                                }

                            }
                            else if (item.Quantity == -1)
                            {
                                var val = _orderBooks[instrument.ShortName].bids.ToList()
                                    .Find(@if => @if.Price == item.Price);
                                if (val != null)
                                {
                                    _orderBooks[instrument.ShortName].bids.Remove(val);
                                    _orderBooks[instrument.ShortName].bids =
                                        _orderBooks[instrument.ShortName].bids.OrderBy(@in => @in.Price).ToList();
                                }

                            }

                        }
                    }
                    // Quotations built from the asks list go to QuotationsBuy with IsBuy true, and
                    // those built from bids go to QuotationsSell. Decimal prices and quantities
                    // are converted to double.
                    var Bids = _orderBooks[instrument.ShortName].asks.Select(@is => new GlassQuotation()
                    {
                        Qty = Convert.ToDouble(@is.Quantity),
                        Price = Convert.ToDouble(@is.Price),
                        IsBuy = true
                    }).ToList();
                    var Asks = _orderBooks[instrument.ShortName].bids.Select(ms => new GlassQuotation()
                    {
                        Qty = Convert.ToDouble(ms.Quantity),
                        Price= Convert.ToDouble(ms.Price),
                    }).ToList();
                    // Both lists pass through FilterBookPrices before they are copied into the
                    // Glass, so whatever it does to them appears in the published quotes.
                    CryptoCon.Bitfinex.Extansions.FilterBookPrices(Asks, Bids);
                    
                    // Deep 25 matches the 25 levels requested in SubscribeToOrderBookUpdates. The
                    // publish step casts _abstractTerminal to BitfinexConnector, so it must be
                    // one.
                    Glass glass = new Glass()
                    {
                        ClassCode = instrument.ClassCode,
                        Symbol = instrument.Symbol,
                        Deep = 25
                    };
                    glass.QuotationsBuy.AddRange(Bids);
                    glass.QuotationsSell.AddRange(Asks);
                            
                    ((BitfinexConnector)_abstractTerminal).UpdateGlass(glass);
                });

                // The link makes the buffer hand each batch to this block. A BufferBlock gives
                // every message to just one target, and this block accepts them all, so a second
                // block linked to the same buffer would receive nothing.
                BufferOrderBookUpdate[instrument].LinkTo(update);
            }
        }

        /// <summary>
        /// подписка на обновление ордербука
        /// </summary>
        public async Task SubscribeToOrderBookUpdates(List<AvalibleInstrumentsModel> avalibleInstrumentsModel,
            bool reSubscribe = false)
        {
            foreach (var item in avalibleInstrumentsModel)
            {
                // The buffer is created once per instrument and reused on later calls, so an
                // ActionBlock linked earlier keeps receiving updates after a resubscribe.
                if (!BufferOrderBookUpdate.ContainsKey(item))
                {
                    var bufferUpdates = new BufferBlock<IEnumerable<BitfinexOrderBookEntry>>();
                    BufferOrderBookUpdate.Add(item, bufferUpdates);
                }

                // The REST snapshot is taken before the socket subscription, so incoming deltas
                // are applied on top of it. The snapshot is stored even if the subscription that
                // follows fails.
                var fir = await _wrapper.bitfinexRestApi.GetOrderBookAsync(item.ShortName);
                // An existing snapshot for the same ShortName is replaced, so a repeat call
                // refreshes the book.
                _orderBooks[item.ShortName] = CryptoCon.Bitfinex.Extansions.OrderBookFormat(fir);
                // Requests PrecisionLevel0 with Realtime frequency and 25 levels. The callback
                // posts each delivered batch of entries to the instrument's buffer.
                _subscribeToOrderBookUpdate = await _bitfinexSocket.SpotStreams.SubscribeToOrderBookUpdatesAsync(
                    item.ShortName, Precision.PrecisionLevel0, Frequency.Realtime, 25,
                    (data) =>
                    {
                        BufferOrderBookUpdate[item].Post(data.Data);
                    });

                if (_subscribeToOrderBookUpdate.Success)
                {
                    // Only the first successful Id per ShortName is stored. On reSubscribe, a
                    // success also takes one entry out of _spotOrderBookFailedSymbols, and the
                    // taken value is not used.
                    if (!_dictionarySpotOrderBookUpdated.ContainsKey(item.ShortName))
                    {
                        _dictionarySpotOrderBookUpdated.TryAdd(item.ShortName, _subscribeToOrderBookUpdate.Data.Id);
                        var tmpStringSymbol = item.ShortName;
                        if (reSubscribe)
                            _spotOrderBookFailedSymbols.TryTake(out tmpStringSymbol);
                    }
                }
                else
                {
                    // Failed ShortNames are recorded for a later reSubscribe pass, while the
                    // symbol's buffer and snapshot remain in place.
                    _spotOrderBookFailedSymbols.Add(item.ShortName);
                    if(_errors.ContainsKey(_subscribeToOrderBookUpdate.Error?.Message))
                        _queueMessage.PostMessage(
                            $"{_typeMarket.GetClassCode()} {_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {item.Symbol}, {_errors[_subscribeToOrderBookUpdate.Error?.Message]}");
                        
                    else  _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {item.Symbol}, {_subscribeToOrderBookUpdate.Error?.Message}");
                }
            }
        }

        /// <summary>
        /// подписка на торговые сделки
        /// </summary>
        public async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var item in avalibleInstrumentsModel)
            {
                // Dictionary.Add throws ArgumentException if the ShortName already has a trades
                // buffer. A symbol must therefore be unsubscribed, or everything cleared, before
                // it is subscribed again.
                var bufferTrades = new BufferBlock<TradeEntity>();
                BufferSpotTradesUpdate.Add(item.ShortName, bufferTrades);
                await SubcribeToSpotTradesAsync(item);
            }
        }

        private async Task SubcribeToSpotTradesAsync(AvalibleInstrumentsModel symbol, bool reSubscribe = false)
        {
            // Unlike the account streams, there is no retry loop here: one attempt is made, and
            // its result goes either to the Id dictionary or to the failed bag.
            _subscribeToTradesUpdate = await _bitfinexSocket.SpotStreams.SubscribeToTradeUpdatesAsync(symbol.ShortName,
                (trades) =>
                {
                    // Each batch is wrapped with its instrument, so consumers of the per-symbol
                    // buffer get the full model along with the trades.
                    BufferSpotTradesUpdate[symbol.ShortName].Post(new TradeEntity()
                        { Symbol = symbol, Trades = trades.Data });
                });

            if (_subscribeToTradesUpdate.Success)
            {
                // Same bookkeeping as the order book: the first Id per ShortName is kept, and a
                // successful reSubscribe takes one failed entry out.
                if (!_dictionarySpotTradesUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionarySpotTradesUpdated.TryAdd(symbol.ShortName, _subscribeToTradesUpdate.Data.Id);
                    var tmpStringSymbol = symbol.ShortName;
                    if (reSubscribe)
                        _spotTradesFailedSymbols.TryTake(out tmpStringSymbol);
                }
            }
            else
            {
                // The error posted here uses the ticks message key and the ShortName.
                _spotTradesFailedSymbols.Add(symbol.ShortName);
                if(_errors.ContainsKey(_subscribeToTradesUpdate.Error?.Message))
                    _queueMessage.PostMessage(
                        $"{_typeMarket.GetClassCode()} {_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.ShortName}, {_errors[_subscribeToTradesUpdate.Error?.Message]}");
            else  _queueMessage.PostMessage(
                    $"{_typeMarket.GetClassCode()} {_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.ShortName}, {_subscribeToTradesUpdate.Error?.Message}");
            }
        }

        /// <summary>
        /// подписка на инструмент
        /// </summary>
        public async Task SubscribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Buffers are created for all symbols before any stream starts, because ticker
            // callbacks index BufferStreamTick directly. Add throws for a ShortName that already
            // has a buffer.
            avalibleInstrumentsModel.ForEach(x =>
            {
                var bufferStream = new BufferBlock<StreamTick>();
                BufferStreamTick.Add(x.ShortName, bufferStream);
            });
            // One REST call returns details for all symbols. They seed QueueSecurities with
            // current prices, so rows exist before the first ticker update arrives.
            var symbols = await _wrapper.bitfinexRestApi.GetSymbolDetailsAsync();
            foreach (var instrument in avalibleInstrumentsModel)
            {
                // REST rows are matched on Symbol against the instrument's ShortName. An
                // instrument with no match gets no initial row and waits for its first tick.
                // ClosePrice and LastPrice both take LastPrice.
                var tik = symbols.Find(x => x.Symbol == instrument.ShortName);
                if (tik != null)
                {
                    var security = new BelbeNor.Table.TableClass.Securities()
                    {
                        ClassCode = instrument.ClassCode,
                        ClosePrice = Convert.ToDouble(tik.LastPrice),
                        LastPrice = Convert.ToDouble(tik.LastPrice),
                        Bid = Convert.ToDouble(tik.BestBidPrice),
                        Offer = Convert.ToDouble(tik.BestAskPrice),
                        Symbol = instrument.Symbol
                    };
                    _abstractTerminal.QueueSecurities.Enqueue(security);
                }
            }

            foreach (var symbol in avalibleInstrumentsModel)
            {
                // The ticker subscription starts before its ActionBlock is linked. Ticks that
                // arrive in between are held by the buffer and delivered once the link exists.
                await SubscribeToTickerAsync(symbol);
                var updates = new ActionBlock<StreamTick>(data =>
                {
                    // Live rows differ from the REST seed: they carry TimeLastChange from the tick
                    // and an upper-cased Symbol.
                    var security = new BelbeNor.Table.TableClass.Securities()
                    {
                        ClassCode = symbol.ClassCode,
                        ClosePrice = Convert.ToDouble(data.LastPrice),
                        LastPrice = Convert.ToDouble(data.LastPrice),
                        Bid = Convert.ToDouble(data.BestBidPrice),
                        Offer = Convert.ToDouble(data.BestAskPrice),
                        TimeLastChange = data.Timestamp,
                        Symbol = symbol.Symbol.ToUpper()
                    };
                    _abstractTerminal.QueueSecurities.Enqueue(security);
                });
                BufferStreamTick[symbol.ShortName].LinkTo(updates);
            }
        }

        /// <summary>
        /// подписка на тикер
        /// </summary>
        public async Task SubscribeToTickerAsync(AvalibleInstrumentsModel symbol, bool reSubscribe = false)
        {
            // The stored result is overwritten for each symbol, so SubscribeToPublicEvent later
            // sees only the last ticker subscription made.
            _subscribeToTickerUpdate =
                await _bitfinexSocket.SpotStreams.SubscribeToTickerUpdatesAsync(symbol.ShortName, tick =>
                {
                    // Only ask, bid, last price and the update timestamp are copied. Symbol takes
                    // the instrument's Symbol, while the buffer key is its ShortName.
                    BufferStreamTick[symbol.ShortName].Post(new StreamTick()
                    {
                        BestAskPrice = tick.Data.BestAskPrice,
                        BestBidPrice = tick.Data.BestBidPrice,
                        LastPrice = tick.Data.LastPrice,
                        Symbol = symbol.Symbol,
                        Timestamp = tick.Timestamp
                    });
                });

            // Bookkeeping matches the trade and order-book methods. The first Id per ShortName is
            // kept, and a successful reSubscribe takes one failed entry out. Failures are added to
            // _spotFailedSymbols and reported.
            if (_subscribeToTickerUpdate.Success)
            {
                if (!_dictionarySpotTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionarySpotTickerUpdated.TryAdd(symbol.ShortName, _subscribeToTickerUpdate.Data.Id);
                    var tmpStringSymbol = symbol.ShortName;
                    if (reSubscribe)
                        _spotFailedSymbols.TryTake(out tmpStringSymbol);
                }
            }
            else
            {
                _spotFailedSymbols.Add(symbol.ShortName);
                if (_errors.ContainsKey(_subscribeToTickerUpdate.Error?.Message))
                    _queueMessage.PostMessage(
                        $"{_typeMarket.GetClassCode()} {_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {_errors[_subscribeToTickerUpdate.Error?.Message]}");
                else
                    _queueMessage.PostMessage(
                        $"{_typeMarket.GetClassCode()} {_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeSymbolKey)} {symbol}, {_subscribeToTickerUpdate.Error?.Message}");
            }
        }
    }
}
