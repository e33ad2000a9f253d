/*
 * Turns a BitMart spot socket client into four BufferBlock queues that callers read: public
 * trades, the public order book, private user orders and private balances. Each subscribe method
 * retries the library call up to 20 times. On success it stores the returned subscription id per
 * symbol in a concurrent map, and when every attempt fails it posts a localized message to the
 * message queue. The unsubscribe methods find ids through those maps, so they only reach symbols
 * subscribed through this instance. Connection event handlers set public flags, and the lost
 * handlers also mark the terminal disconnected.
 */
using System;
using System.Linq;
using Connector.CryptoExchanges.BitMart.Models;
using System.Collections.Concurrent;
using BitMart.BitMart.Net.Clients;
using BitMart.BitMart.Net.Objects;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter;
using BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models;
using CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models;
using Connector.CryptoExchanges.BitMart.Enums;
using CryptoCon.BitMart.BitMart.Net.Enums;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Streams;
using PRIVALIN.Resources;

namespace Connector.CryptoExchanges.BitMart
{
    /// <summary>
    /// Shares one socket client between public and private streams, so UnsubscribeAllAsync ends
    /// both kinds at once.
    /// </summary>
    public class BitMartSocket
    {
        /// <summary>
        /// Used only by the connection-lost handlers, which set its IsConnect to false and raise
        /// its connection result event.
        /// </summary>
        private AbstractTerminal _abstractTerminal { get; set; }

        /// <summary>
        /// Temporal store Errors BitMart
        /// </summary>
        private ConcurrentDictionary<int,string> _errorsSocketTranslate { get; set; }

        /// <summary>
        /// Link BitMart Socket
        /// </summary>
        private BitMartSocketClient _bitMartSocketClient { get; set; }

        /// <summary>
        /// Link BitMart Rest
        /// </summary>
        private BitMartRestClient _restApi;

        /// <summary>
        /// Holds only the result of the latest trade subscribe call; with several symbols each call
        /// overwrites it, so SubscribeToPublicEvents attaches handlers to the last symbol's
        /// subscription only.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToTradeUpdate { get; set; }
        /// <summary>
        /// Like the trade field, this is overwritten on each symbol, so it ends up holding the last
        /// symbol's order book result.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToOrderBookUpdate { get; set; }
        /// <summary>
        /// Also overwritten per symbol; SubscribeToEvents attaches handlers to whichever result it
        /// holds when called.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToUserOrderUpdate { get; set; }
        /// <summary>
        /// The balance subscription is not per symbol, and its id is kept only here, not in a map;
        /// UnSubscribeToBalanceAsync reads it from this field.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToBalanceUpdate { get; set; }
        private CallResult<UpdateSubscription> subscribeToLogin { get; set; }

        /// <summary>
        /// Link Queue Messages
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Socket callbacks read these properties each time they post, so after
        /// InitSafeThreadCollections replaces them, live streams write into the new blocks and
        /// readers of the old blocks get nothing more.
        /// </summary>
        public BufferBlock<BitMartTradeAlgo> BufferTrades { get; set; }
        public BufferBlock<BitMartOrderBookAlgo> BufferOrderBook { get; set; }
        public BufferBlock<BitMartOrder> BufferUserOrder { get; set; }
        public BufferBlock<IEnumerable<BitMartBalanceDetail>> BufferBalance { get; set; }

        /// <summary>
        /// Maps a symbol to the subscription id returned by the library; unsubscribing a symbol
        /// needs the id, and a symbol missing here is skipped.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTradeUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated { get; set; }
        private ConcurrentDictionary<string, int> _dictionarySpotUserOrderUpdated { get; set; }

        /// <summary>
        /// Set to true by the balance and user order handlers; this class never sets them back to
        /// false, so readers must reset them.
        /// </summary>
        public bool LostConnection;
        public bool ReconnectEnd;

        /// <summary>
        /// Set by the trade and order book handlers, which keeps public and private connection
        /// state apart.
        /// </summary>
        public bool LostConnectionPublic;
        public bool ReconnectEndPublic;

        /// <summary>
        /// Keeps SubscribeToPublicEvents from attaching the same handlers twice;
        /// UnsubscribeAllAsync resets it.
        /// </summary>
        private bool isSubscribedPublic;

        #region ctor

        /// <summary>
        /// With AutoReconnect the library reconnects by itself, and the lost and restored handlers
        /// only report this and set flags. Buffers, id maps and the error map are built here,
        /// before any subscribe call can post into them.
        /// </summary>
        public BitMartSocket(
        string key, string secretKey, string memo, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            _bitMartSocketClient = new BitMartSocketClient(new BitMartSocketClientOptions()
            {
                ApiCredentials = new BitMartApiCredentials(key, secretKey, memo),
                AutoReconnect = true,
            });

            InitSafeThreadCollections();

            InitErrorsDictionary();
        }

        /// <summary>
        /// Builds the client without ApiCredentials and leaves the rest of the setup the same as
        /// the other constructor.
        /// </summary>
        public BitMartSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            // без авторизации
            _bitMartSocketClient = new BitMartSocketClient(new BitMartSocketClientOptions()
            {
                AutoReconnect = true,
            });

            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            InitSafeThreadCollections();
            InitErrorsDictionary();
        }

        /// <summary>
        /// The private subscriptions are unsubscribed synchronously with Wait, which blocks the
        /// calling thread until both finish. Afterwards all buffers and the user order id map are
        /// replaced by new instances. Consumers that still hold the old BufferBlock objects receive
        /// nothing more, while the public trade and order book ids are kept for the live streams.
        /// </summary>
        public void ClearAllSubscriptions(IEnumerable<string> symbols)
        {
            // отписка от event'ов
            subscribeToLogin = null;
            // Balance is unsubscribed before user orders, and the fields are cleared only after
            // both finish, because UnSubscribeToBalanceAsync reads the id from the balance field.
            UnSubscribeToBalanceAsync().Wait();
            UnSubscribeToUserOrderAsync(symbols).Wait();
            subscribeToUserOrderUpdate = null;
            subscribeToBalanceUpdate = null;

            // InitSafeThreadCollections replaces every map, so the public maps are saved first and
            // put back afterwards. This lets the UnSubscribe public methods still find ids for
            // streams that are still live.
            var tradeIds = _dictionarySpotTradeUpdated;
            var orderBookIds = _dictionarySpotOrderBookUpdated;

            InitSafeThreadCollections();

            _dictionarySpotTradeUpdated = tradeIds;
            _dictionarySpotOrderBookUpdated = orderBookIds;

            // Rebuilding reloads each localized error text.
            InitErrorsDictionary();
        }

        /// <summary>
        /// Public, and it discards every id map. If it is called while subscriptions are live, the
        /// unsubscribe by symbol methods find nothing for those streams, and callbacks keep posting
        /// into the new buffers.
        /// </summary>
        public void InitSafeThreadCollections()
        {
            BufferTrades = new BufferBlock<BitMartTradeAlgo>();
            _dictionarySpotTradeUpdated = new ConcurrentDictionary<string, int>();

            BufferOrderBook = new BufferBlock<BitMartOrderBookAlgo>();
            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();

            BufferUserOrder = new BufferBlock<BitMartOrder>();
            _dictionarySpotUserOrderUpdated = new ConcurrentDictionary<string, int>();

            BufferBalance = new BufferBlock<IEnumerable<BitMartBalanceDetail>>();
        }

        private void InitErrorsDictionary()
        {
            // Maps socket error codes to localized text, grouped as the inline comments show; ??
            // "" stores an empty string instead of null when a translation is missing.
            _errorsSocketTranslate = new ConcurrentDictionary<int, string>(
                 new List<KeyValuePair<int, string>>
                {
                    // Format Error
                    new KeyValuePair<int, string>(90001, LanguageModel.GetString(LanguageBitMartKeys.InvalidMessageFormatKey) ?? ""),

                    new KeyValuePair<int, string>(90002, LanguageModel.GetString(LanguageBitMartKeys.InvalidOpParamKey) ?? ""),

                    new KeyValuePair<int, string>(90003, LanguageModel.GetString(LanguageBitMartKeys.InvalidArgsParamKey) ?? ""),

                    new KeyValuePair<int, string>(90004, LanguageModel.GetString(LanguageBitMartKeys.InvalidChannelParamKey) ?? ""),

                    // Login Error
                    new KeyValuePair<int, string>(91001, LanguageModel.GetString(LanguageBitMartKeys.ApiKeyIsEmptyKey) ?? ""),

                    new KeyValuePair<int, string>(91002, LanguageModel.GetString(LanguageBitMartKeys.ApiKeyNotFoundKey) ?? ""),

                    new KeyValuePair<int, string>(91003, LanguageModel.GetString(LanguageBitMartKeys.ApiKeyHasFrozenKey) ?? ""),

                    new KeyValuePair<int, string>(91004, LanguageModel.GetString(LanguageBitMartKeys.ApiKeyOverExpireTimeKey) ?? ""),

                    new KeyValuePair<int, string>(91005, LanguageModel.GetString(LanguageBitMartKeys.AlreadyLoggedInKey) ?? ""),

                    new KeyValuePair<int, string>(91006, LanguageModel.GetString(LanguageBitMartKeys.UserNotLoggedKey) ?? ""),

                    new KeyValuePair<int, string>(91010, LanguageModel.GetString(LanguageBitMartKeys.ParamSignIsEmptyKey) ?? ""),

                    new KeyValuePair<int, string>(91011, LanguageModel.GetString(LanguageBitMartKeys.ParamSignIsWrongKey) ?? ""),

                    new KeyValuePair<int, string>(91021, LanguageModel.GetString(LanguageBitMartKeys.ParamTimestampIsEmptyKey) ?? ""),

                    new KeyValuePair<int, string>(91022, LanguageModel.GetString(LanguageBitMartKeys.ParamTimestampRangeKey) ?? ""),

                    new KeyValuePair<int, string>(91023, LanguageModel.GetString(LanguageBitMartKeys.ParamTimestampInvalidFormatKey) ?? ""),

                    new KeyValuePair<int, string>(92001, LanguageModel.GetString(LanguageBitMartKeys.InvalidSymbolParamKey) ?? ""),

                    new KeyValuePair<int, string>(94001, LanguageModel.GetString(LanguageBitMartKeys.RequestFrequencyExceedsLimitKey) ?? ""),

                    // Server Error
                    new KeyValuePair<int, string>(95000, LanguageModel.GetString(LanguageBitMartKeys.InternalSystemErrorKey) ?? "")
                }
                );
        }

        #endregion

        #region ws public spot update

        private async Task SubscribeTradeAsync(string symbol)
        {
            // Up to 20 attempts, with a 200 ms pause after each failure, including the last one. A
            // symbol that always fails costs at least 20 × 200 = 4000 ms, and because symbols are
            // awaited one by one, five such symbols take at least 20 s.
            for (var i = 0; i < 20; i++)
            {
                subscribeToTradeUpdate = await _bitMartSocketClient.SpotPublicStreams.SubscribeToTradeUpdatesAsync(symbol,
                (trade) =>
                {
                    // One message can carry several trades; each is posted on its own but shares
                    // the message timestamp set below.
                    foreach (var t in trade.Data.Data)
                    {
                        // BufferTrades.Post on an unbounded BufferBlock returns false only once
                        // the block has been completed, and the result is ignored here.
                        BufferTrades.Post(new BitMartTradeAlgo()
                        {
                            Symbol = t.Symbol.ToFormSymbol(),
                            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
                            IsBuy = t.Side == BitMartSideTrade.Buy,
                            Price = Convert.ToDouble(t.Price),
                            Volume = Convert.ToDouble(t.Price * t.Size),
                            Qty = Convert.ToDouble(t.Size),
                            // для BitMart сделка не имеет id, только deal
                            TradeNum = -1,
                            TradeTime = trade.Timestamp,
                        });
                    }
                });

                // Success ends the loop early; otherwise the field keeps the last failed result
                // for the check below.
                if (subscribeToTradeUpdate.Success)
                {
                    break;
                }

                await Task.Delay(200);
            }

            if (subscribeToTradeUpdate.Success)
            {
                // A symbol that is already mapped keeps its first id. A second subscribe for the
                // same symbol opens another stream, but its id is not recorded, so unsubscribing
                // by symbol reaches only the first.
                if (!_dictionarySpotTradeUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTradeUpdated.TryAdd(symbol, subscribeToTradeUpdate.Data.Id);
                }
            }
            else
            {
                // Reached only after all 20 attempts fail; the caller gets no exception and
                // continues with the next symbol.
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {symbol}");
            }
        }

        public async Task SubscribeSpotToTradeUpdatesAsync(IEnumerable<string> symbols)
        {
            // An empty sequence returns at once; otherwise the sequence is enumerated again by the
            // loop, so it should not be one that can only be read once.
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
                await SubscribeTradeAsync(symbol);
        }

        private async Task SubscribeOrderBookAsync(string symbol)
        {
            for (var i = 0; i < 20; i++)
            {
                // Asks for 20 depth levels per side and retries in the same way as trades, 200 ms
                // apart.
                subscribeToOrderBookUpdate = await _bitMartSocketClient.SpotPublicStreams.SubscribePartialBookDepthAsync(
                    symbol, 20,
                (orderBook) =>
                {
                    foreach (var o in orderBook.Data.Data)
                    {
                        BufferOrderBook.Post(new BitMartOrderBookAlgo()
                        {
                            Symbol = o.Symbol.ToFormSymbol(),
                            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
                            Asks = o.Asks.Select(x => new BitMartOrderBookEntryAlgo()
                            {
                                Price = Convert.ToDouble(x.Price),
                                SellQuantity = Convert.ToDouble(x.Quantity)
                            }),
                            Bids = o.Bids.Select(x => new BitMartOrderBookEntryAlgo()
                            {
                                Price = Convert.ToDouble(x.Price),
                                BuyQuantity = Convert.ToDouble(x.Quantity)
                            }),
                        });
                    }
                });

                if (subscribeToOrderBookUpdate.Success)
                {
                    break;
                }

                await Task.Delay(200);
            }

            if (subscribeToOrderBookUpdate.Success)
            {
                if (!_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                {
                    // First id wins here too, as in the trade map.
                    _dictionarySpotOrderBookUpdated.TryAdd(symbol, subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                // Posted only after all 20 attempts fail, naming the symbol.
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}, {symbol}");
            }
        }

        public async Task SubscribeSpotToOrderBookUpdatesAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
                await SubscribeOrderBookAsync(symbol);
        }

        #endregion

        #region UnSubscribe public 

        public async Task UnSubscribeToSpotOrderBookAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
            {
                if (_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                {
                    // Removal happens only after the unsubscribe call returns, so if that call
                    // throws, the id stays in the map and a later call can try again.
                    await _bitMartSocketClient.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol]);
                    _dictionarySpotOrderBookUpdated.Remove(symbol, out int id);
                }
            }
        }
         
        public async Task UnSubscribeToSpotTradeAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
            {
                if (_dictionarySpotTradeUpdated.ContainsKey(symbol))
                {
                    // Symbols that were never subscribed, or were already removed, are skipped
                    // without a message.
                    await _bitMartSocketClient.UnsubscribeAsync(_dictionarySpotTradeUpdated[symbol]);
                    _dictionarySpotTradeUpdated.Remove(symbol, out int id);
                }
            }
        }

        #endregion

        #region ws User update

        private async Task SubscribeUserOrderAsync(string symbol)
        {
            for (int i = 0; i < 20; i++)
            {
                // Library order objects are posted unchanged; no conversion to an algo model is
                // done, unlike the public streams.
                subscribeToUserOrderUpdate = await _bitMartSocketClient.SpotPrivateStreams.SubscribeToOrderUpdateAsync(symbol, (data) =>
                {
                    foreach (var d in data.Data.Data)
                    {
                        BufferUserOrder.Post(d);
                    }
                });

                if (subscribeToUserOrderUpdate.Success)
                {
                    break;
                }

                // Shorter pause than the public loops: 20 failures cost at least 20 × 100 = 2000
                // ms per symbol.
                await Task.Delay(TimeSpan.FromMilliseconds(100));
            }

            if (subscribeToUserOrderUpdate.Success)
            {              
                if (!_dictionarySpotUserOrderUpdated.ContainsKey(symbol))
                {
                    // First id wins; UnSubscribeToUserOrderAsync and ClearAllSubscriptions rely on
                    // this map.
                    _dictionarySpotUserOrderUpdated.TryAdd(symbol, subscribeToUserOrderUpdate.Data.Id);
                }
            }
            else
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {symbol}");
            }
        }

        public async Task SubscribeSpotToUserOrderUpdatesAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
                await SubscribeUserOrderAsync(symbol);
        }

        public async Task SubscribeSpotToBalanceUpdatesAsync()
        {     
            // Attempts follow each other with no pause, unlike the other subscribe loops, and
            // there is no symbol loop.
            for (int i = 0; i < 20; i++)
            {
                subscribeToBalanceUpdate = await _bitMartSocketClient.SpotPrivateStreams.SubscribeToBalanceUpdateAsync((data) =>
                {
                    foreach (var d in data.Data.Data)
                    {
                        // Posts each entry's whole BalanceDetails collection as one item, so a
                        // consumer receives a batch per update entry.
                        BufferBalance.Post(d.BalanceDetails);
                    }
                });

                if (subscribeToBalanceUpdate.Success)
                {
                    break;
                }
            }

            if (!subscribeToBalanceUpdate.Success)
            {
                // On failure no connection handlers are attached, because the method returns
                // before that step.
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}");
                return;
            }

            if (subscribeToBalanceUpdate != null && subscribeToBalanceUpdate.Data != null)
            {
                // Balance handlers are attached here, right after a successful subscribe, and not
                // by SubscribeToEvents.
                subscribeToBalanceUpdate.Data.ConnectionLost += () => this.SubscribeToBalanceUpdate_ConnectionLost();
                subscribeToBalanceUpdate.Data.ConnectionClosed += () => this.SubscribeToBalanceUpdate_ConnectionClosed();
                subscribeToBalanceUpdate.Data.ConnectionRestored += (time) => this.SubscribeToBalanceUpdate_ConnectionRestored(time);
            }
        }

        #endregion

        #region UnSubscribe user

        public async Task UnSubscribeToBalanceAsync()
        {
            // Returns when balance was never subscribed or the field has been cleared, so a
            // repeated call after ClearAllSubscriptions does nothing.
            if (subscribeToBalanceUpdate?.Data == null)
                return;

            await _bitMartSocketClient.UnsubscribeAsync(subscribeToBalanceUpdate.Data.Id);
        }

        public async Task UnSubscribeToUserOrderAsync(IEnumerable<string> symbols)
        {
            if (!symbols.Any())
                return;

            foreach (var symbol in symbols)
            {
                if (_dictionarySpotUserOrderUpdated.ContainsKey(symbol))
                {
                    await _bitMartSocketClient.UnsubscribeAsync(_dictionarySpotUserOrderUpdated[symbol]);
                    _dictionarySpotUserOrderUpdated.Remove(symbol, out int id);
                }
            }
        }

        #endregion

        #region  events

        /// <summary>
        /// Subscribe public events
        /// </summary>
        public void SubscribeToPublicEvents()
        {
            // Later calls return at once until UnsubscribeAllAsync resets the flag, even if new
            // subscriptions were made in between.
            if (isSubscribedPublic)
                return;

            // Handlers go onto the subscription objects held in the fields, which are the results
            // of the last symbol subscribed.
            if (subscribeToTradeUpdate != null && subscribeToTradeUpdate.Data != null)
            {
                subscribeToTradeUpdate.Data.ConnectionLost += () => SubscribeToTradeUpdate_ConnectionLost();
                subscribeToTradeUpdate.Data.ConnectionClosed += () => SubscribeToTradeUpdate_ConnectionClosed();
                subscribeToTradeUpdate.Data.ConnectionRestored += (time) => SubscribeToTradeUpdate_ConnectionRestored(time);
            }

            if (subscribeToOrderBookUpdate != null && subscribeToOrderBookUpdate.Data != null)
            {
                subscribeToOrderBookUpdate.Data.ConnectionLost += () => SubscribeToOrderBookUpdate_ConnectionLost();
                subscribeToOrderBookUpdate.Data.ConnectionClosed += () => SubscribeToOrderBookUpdate_ConnectionClosed();
                subscribeToOrderBookUpdate.Data.ConnectionRestored += (time) => SubscribeToOrderBookUpdate_ConnectionRestored(time);
            }

            // Set even when both fields are null, so a call made before any subscription blocks
            // later attachment until UnsubscribeAllAsync.
            isSubscribedPublic = true;
        }

        /// <summary>
        /// Subscribe user order events
        /// </summary>
        public void SubscribeToEvents()
        {
            // No guard flag here, so each call adds another set of handlers to the current
            // subscription object.
            if (subscribeToUserOrderUpdate != null && subscribeToUserOrderUpdate.Data != null)
            {
                subscribeToUserOrderUpdate.Data.ConnectionLost += () => SubscribeToUserOrderUpdate_ConnectionLost();
                subscribeToUserOrderUpdate.Data.ConnectionClosed += () => SubscribeToUserOrderUpdate_ConnectionClosed();
                subscribeToUserOrderUpdate.Data.ConnectionRestored += (time) => SubscribeToUserOrderUpdate_ConnectionRestored(time);
            }
        }

        // UserBalance
        private void SubscribeToBalanceUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");
            // Balance and user order restores share this flag, so it cannot tell which private
            // stream came back.
            ReconnectEnd = true;
        }

        private void SubscribeToBalanceUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedBalanceKey)}");
        }

        /// <summary>
        /// Lost handlers set a flag, mark the terminal disconnected and raise its event; closed
        /// handlers only post a message.
        /// </summary>
        private void SubscribeToBalanceUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        // UserOrder
        private void SubscribeToUserOrderUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
            ReconnectEnd = true;
        }

        private void SubscribeToUserOrderUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionnClosedUserOrdersKey)}");
        }

        private void SubscribeToUserOrderUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
            // Same flag as the balance handler, so either private stream going down sets it.
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        // Trade
        private void SubscribeToTradeUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
            // Trade and order book restores share this flag, like the private pair.
            ReconnectEndPublic = true;
        }

        private void SubscribeToTradeUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
        }

        private void SubscribeToTradeUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");
            // Public loss sets LostConnectionPublic, but it marks the same terminal disconnected
            // as a private loss does.
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        // OrderBook
        private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
            // The restored time span is only added to the message text.
            ReconnectEndPublic = true;
        }

        private void SubscribeToOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
        }

        private void SubscribeToOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(
                $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");
            // Also raises the terminal's connection event, as the other lost handlers do.
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        #endregion

        /// <summary>
        /// Unsubscribe all and close connection websockets
        /// </summary>
        public async Task UnsubscribeAllAsync()
        {
            // The id maps are cleared here, so a new subscribe for a symbol records its new id.
            await _bitMartSocketClient.UnsubscribeAllAsync();
            // Buffers are left in place, so consumers holding them stay attached but receive
            // nothing until new subscriptions post.
            _dictionarySpotTradeUpdated.Clear();
            _dictionarySpotOrderBookUpdated.Clear();
            _dictionarySpotUserOrderUpdated.Clear();
            // Lets SubscribeToPublicEvents attach handlers to the subscriptions made after this
            // call.
            isSubscribedPublic = false;
        }
    }
}
