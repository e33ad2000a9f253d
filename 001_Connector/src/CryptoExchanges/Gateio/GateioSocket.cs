/*
 * Keeps Gate.io websocket subscriptions for spot and perpetual futures markets and hands each
 * stream on through TPL Dataflow buffers. Each subscribe method first creates a per-symbol
 * BufferBlock, because the stream callback looks its buffer up by the instrument's ShortName. It
 * then calls the shared socket client up to ten times and records the returned subscription id
 * under that ShortName. The unsubscribe methods use those ids with UnsubscribeAsync and then drop
 * the id and the buffer. Instrument tickers and bid/ask updates flow through linked ActionBlocks
 * into the terminal as Securities, while trades, order books, balances, positions, orders and user
 * trades stay in public buffers for other readers. Connection events on the most recent
 * subscription results set public flags and mark the terminal disconnected, and every failed
 * subscription is reported as text through the message queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter;
using BelbeNor.Table.TableClass;
using Connector.Logger;
using Connector.CryptoExchanges.Gateio.Models;
using CryptoCon.Gateio.Gateio.Net.Enums;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using PRIVALIN.Resources;
using GateIoConnector.Gateio.Net.Clients;
using GateIoConnector.Gateio.Net.Enums;
using GateIoConnector.Gateio.Net.Objects.Core;
using GateIoConnector.Gateio.Net.Objects.Models.Socket;
using GateIoConnector.Gateio.Net.Objects.Models.Socket.PerpetualFutures;
using GateIoConnector.Gateio.Net.Objects.Models.Socket.Spot;
using BelbeNor;

namespace Connector.CryptoExchanges.Gateio
{
    /// <summary>
    /// The account methods choose spot or futures by _typeMarket, but the public market data
    /// methods choose by each instrument's ClassCode. One instance can therefore stream market data
    /// for both spot and futures instruments while handling the account of only one market type.
    /// </summary>
    public class GateioSocket
    {
        /// <summary>
        /// The Order, UserTrade and Balance connection-lost handlers set LostConnection, and their
        /// restored handlers set ReconnectEnd. Within this class these two flags are only ever set
        /// to true, never back to false.
        /// </summary>
        public bool LostConnection;
        public bool ReconnectEnd;
        /// <summary>
        /// This is the public-stream pair, set by the ticker, trade and order book handlers
        /// attached in SubscribeToPublicEvent. Like the private pair, this class only ever sets
        /// them to true.
        /// </summary>
        public bool LostConnectionPublic;
        public bool ReconnectEndPublic;

        /// <summary>
        /// A single client carries every subscription this class makes. UnsubscribeAsync takes the
        /// int ids stored below, and UnsubscribeAllAsync drops everything the client holds.
        /// </summary>
        private readonly GateioSocketClient _gateioSocket;

        private readonly GateioRest _gateioRest;

        private readonly AbstractTerminal _abstractTerminal;

        private readonly TypeMarket _typeMarket;

        /// <summary>
        /// FillErrorsDictionary fills this map, and it is passed to Extansions.CheckError together
        /// with the error text of every failed subscription.
        /// </summary>
        private Dictionary<string, string> _errors;
        /// <summary>
        /// This flag becomes true only when a balance subscription succeeds, so a failed attempt is
        /// tried again on the next SubscribeToAccountUpdateAsync. UnSubscribeToAccountAsync and
        /// UnSubcribeAllAsync set it back to false.
        /// </summary>
        private bool _isBalanceSubscribed;

        /// <summary>
        /// These flags make SubscribeToPublicEvent and SubscribeToPrivateEvent attach their
        /// handlers at most once. Only UnSubcribeAllAsync clears them again.
        /// </summary>
        private bool isSubscribed, isSubscribedPrivateEvent;

        private string _classCode { get; set; }

        /// <summary>
        /// Every per-instrument method compares AvalibleInstrumentsModel.ClassCode with these exact
        /// strings to pick the spot or futures path. An instrument whose ClassCode matches neither
        /// string is skipped. The same strings also prefix the error messages.
        /// </summary>
        private string _spot = "Gateio (Spot)";
        private string _futures = "Gateio (Futures)";

        /// <summary>
        /// Each map links a symbol's ShortName to the int id of its subscription. An entry is
        /// written only after a successful subscribe and is read by the UnSubcribe methods. Because
        /// of the ContainsKey check before TryAdd, a symbol keeps the first id stored, and a later
        /// successful subscribe for it does not replace that id.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTradeUpdated,
            _dictionaryFuturesTradeUpdated,
            _dictionarySpotTickerUpdated,
            _dictionaryFuturesTickerUpdated,
            _dictionarySpotOrderBookUpdated,
            _dictionaryFuturesOrderBookUpdated,
            _dictionarySpotOrderUpdated,
            _dictionaryFuturesOrderUpdated,
            _dictionarySpotUserTradeUpdated,
            _dictionaryFuturesUserTradeUpdated,
            _dictionaryFuturesCandlesticksUpdated,
            _dictionaryFuturesBidAskUpdated;

        /// <summary>
        /// Each of these fields holds the most recent CallResult of its kind and is overwritten on
        /// every attempt, for every symbol. The event-attach methods hook connection handlers onto
        /// whatever result these fields hold when they run.
        /// </summary>
        private CallResult<UpdateSubscription> subscribeToTickerUpdate { get; set; }
        private CallResult<UpdateSubscription> subscribeToTradesUpdate { get; set; }
        private CallResult<UpdateSubscription> subscribeToOrderBookUpdate { get; set; }
        private CallResult<UpdateSubscription> subscribeOrderUpdates { get; set; }
        private CallResult<UpdateSubscription> subscribeUserTradeUpdates { get; set; }

        /// <summary>
        /// These subscriptions cover the whole account rather than one symbol, so their ids are
        /// read straight from Data.Id when unsubscribing instead of from a map.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribeToSpotBalanceUpdate
            , _subscribeToFuturesBalanceUpdate
            , _subscribeToFuturesPositionsUpdate;


        /// <summary>
        /// Both the spot and the futures trade callbacks post into this one buffer. The ClassCode
        /// on each GateioTick tells the two markets apart.
        /// </summary>
        public BufferBlock<GateioTick> BufferTrades { get; set; } = new();


        /// <summary>
        /// The stream callbacks fetch the buffer for a symbol with the dictionary indexer. The
        /// entry must therefore exist before the first message arrives, which is why the subscribe
        /// paths add the buffer before they subscribe.
        /// </summary>
        public ConcurrentDictionary<string, BufferBlock<TickEntity>> BufferSpotStreamTrade { get; set; }
        public ConcurrentDictionary<string, BufferBlock<List<PerpetualFuturesTickUpdate>>> BufferFuturesStreamTrade { get; set; }
        public ConcurrentDictionary<string, BufferBlock<TickerEntity>> BufferSpotStreamTicker { get; set; }
        public ConcurrentDictionary<string, BufferBlock<PerpetualFuturesTickerEntity>> BufferFuturesStreamTicker { get; set; }

        public ConcurrentDictionary<string, BufferBlock<OrderBookUpdate>> BufferSpotStreamOrderBook { get; set; }

        public ConcurrentDictionary<string, BufferBlock<PerpetualFuturesOrderBookUpdate>>
            BufferFuturesStreamOrderBook { get; set; }

        /// <summary>
        /// The balance buffers and the positions buffer below are created once in Init and posted
        /// to directly by the account-wide callbacks. ClearAllDictionaries does not touch them.
        /// </summary>
        public BufferBlock<IEnumerable<SpotBalanceUpdate>> BufferSpotBalanceUpdate { get; set; }

        public BufferBlock<IEnumerable<PerpetualFuturesBalance>> BufferFuturesBalanceUpdate { get; set; }

        public ConcurrentDictionary<string, BufferBlock<IEnumerable<OrderUpdate>>> BufferSpotOrderUpdate { get; set; }

        public ConcurrentDictionary<string, BufferBlock<IEnumerable<PerpetualFuturesOrderUpdate>>>
            BufferFuturesOrderUpdate { get; set; }

        public ConcurrentDictionary<string, BufferBlock<IEnumerable<UserTradeUpdate>>> BufferSpotUserTradeUpdate { get; set; }

        public ConcurrentDictionary<string, BufferBlock<IEnumerable<PerpetualFuturesUserTradeUpdate>>>
            BufferFuturesUserTradeUpdate { get; set; }

        public ConcurrentDictionary<string, BufferBlock<IEnumerable<PerpetualFuturesKlineUpdate>>>
            BufferFuturesCandlesticksUpdate { get; set; }

        /// <summary>
        /// Unlike the other per-symbol buffers, an entry here is added by
        /// SubscribeToFuturesBidAskUpdatesAsync itself when the entry is missing.
        /// </summary>
        public ConcurrentDictionary<string, BufferBlock<PerpetualFuturesBidAsk>> BufferFuturesBidAskUpdate { get; set; }

        public BufferBlock<IEnumerable<PerpetualFuturesPositionUpdate>> BufferFuturesPositionsUpdate { get; set; }

        private readonly QueueMessage _queueMessage;

        /// <summary>
        /// This constructor gives the client the API key pair. Init creates every dictionary and
        /// buffer, and it must run before any subscribe method, which is why the constructor calls
        /// it last. With TypeMarket.Spot, _classCode becomes "Gateio (Spot)", the same text as
        /// _spot.
        /// </summary>
        public GateioSocket(string key, string secret, TypeMarket typeMarket,
            QueueMessage queueMessage,
            AbstractTerminal abstractTerminal, GateioRest gateioRest)
        {
            _typeMarket = typeMarket;
            _abstractTerminal = abstractTerminal;
            _gateioRest = gateioRest;
            _queueMessage = queueMessage;
            _gateioSocket = new GateioSocketClient(new()
            {
                ApiCredentials = new(key, secret),
                SocketNoDataTimeout = TimeSpan.Zero
            });
            _classCode = $"Gateio ({_typeMarket})";
            Init();
        }

        /// <summary>
        /// This constructor sets no ApiCredentials on the client options and does not assign
        /// _typeMarket or _gateioRest. _typeMarket therefore keeps its enum default value, and that
        /// default decides both the _classCode text and which branch the account methods take.
        /// </summary>
        public GateioSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;
            _gateioSocket = new GateioSocketClient(new()
            {
                SocketNoDataTimeout = TimeSpan.Zero
            });
            _classCode = $"Gateio ({_typeMarket})";
            Init();
        }

        private void FillErrorsDictionary()
        {
            // Projecting an empty list produces a dictionary with no entries, so CheckError
            // receives an empty map for every error.
            _errors = new List<KeyValuePair<string, string>>().ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Both constructors reach this method. The subscribe and unsubscribe methods use the
        /// dictionaries it creates without checking them for null.
        /// </summary>
        private void Init()
        {
            FillErrorsDictionary();
            BufferSpotStreamTrade = new ConcurrentDictionary<string, BufferBlock<TickEntity>>();
            BufferFuturesStreamTrade = new ConcurrentDictionary<string, BufferBlock<List<PerpetualFuturesTickUpdate>>>();
            BufferSpotStreamTicker = new ConcurrentDictionary<string, BufferBlock<TickerEntity>>();
            BufferFuturesStreamTicker = new ConcurrentDictionary<string, BufferBlock<PerpetualFuturesTickerEntity>>();
            BufferSpotStreamOrderBook = new ConcurrentDictionary<string, BufferBlock<OrderBookUpdate>>();
            BufferFuturesStreamOrderBook = new ConcurrentDictionary<string, BufferBlock<PerpetualFuturesOrderBookUpdate>>();

            BufferSpotOrderUpdate = new ConcurrentDictionary<string, BufferBlock<IEnumerable<OrderUpdate>>>();
            BufferFuturesOrderUpdate = new ConcurrentDictionary<string, BufferBlock<IEnumerable<PerpetualFuturesOrderUpdate>>>();

            BufferSpotUserTradeUpdate = new ConcurrentDictionary<string, BufferBlock<IEnumerable<UserTradeUpdate>>>();
            BufferFuturesUserTradeUpdate =
                new ConcurrentDictionary<string, BufferBlock<IEnumerable<PerpetualFuturesUserTradeUpdate>>>();

            BufferFuturesCandlesticksUpdate = new ConcurrentDictionary<string, BufferBlock<IEnumerable<PerpetualFuturesKlineUpdate>>>();
            BufferFuturesBidAskUpdate = new ConcurrentDictionary<string, BufferBlock<PerpetualFuturesBidAsk>>();

            BufferSpotBalanceUpdate = new BufferBlock<IEnumerable<SpotBalanceUpdate>>();
            BufferFuturesBalanceUpdate = new BufferBlock<IEnumerable<PerpetualFuturesBalance>>();

            BufferFuturesPositionsUpdate = new BufferBlock<IEnumerable<PerpetualFuturesPositionUpdate>>();

            _dictionarySpotTradeUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTradeUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesTickerUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesOrderBookUpdated = new ConcurrentDictionary<string, int>();

            _dictionarySpotOrderUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesOrderUpdated = new ConcurrentDictionary<string, int>();

            _dictionarySpotUserTradeUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesUserTradeUpdated = new ConcurrentDictionary<string, int>();

            _dictionaryFuturesCandlesticksUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFuturesBidAskUpdated = new ConcurrentDictionary<string, int>();
        }

        /// <summary>
        /// UnSubcribeAllAsync calls this after the client has dropped every subscription. Once the
        /// ids are removed, no stored id points at a closed subscription, and once the buffers are
        /// removed, the ContainsKey guards in the subscribe methods let every symbol be subscribed
        /// again.
        /// </summary>
        private void ClearAllDictionaries()
        {
            BufferSpotStreamTrade.Clear();
            BufferFuturesStreamTrade.Clear();
            BufferSpotStreamTicker.Clear();
            BufferFuturesStreamTicker.Clear();
            BufferSpotStreamOrderBook.Clear();
            BufferFuturesStreamOrderBook.Clear();

            BufferSpotOrderUpdate.Clear();
            BufferFuturesOrderUpdate.Clear();

            BufferSpotUserTradeUpdate.Clear();
            BufferFuturesUserTradeUpdate.Clear();

            BufferFuturesCandlesticksUpdate.Clear();
            BufferFuturesBidAskUpdate.Clear();

            _dictionarySpotTradeUpdated.Clear();
            _dictionaryFuturesTradeUpdated.Clear();
            _dictionarySpotTickerUpdated.Clear();
            _dictionaryFuturesTickerUpdated.Clear();
            _dictionarySpotOrderBookUpdated.Clear();
            _dictionaryFuturesOrderBookUpdated.Clear();
            _dictionarySpotOrderUpdated.Clear();
            _dictionaryFuturesOrderUpdated.Clear();
            _dictionarySpotUserTradeUpdated.Clear();
            _dictionaryFuturesUserTradeUpdated.Clear();
            _dictionaryFuturesCandlesticksUpdated.Clear();
            _dictionaryFuturesBidAskUpdated.Clear();
        }

        #region Events

        /// <summary>
        /// A closed connection only produces a message. The flags and the terminal state are left
        /// as they are.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTickerKey)}");
        }

        /// <summary>
        /// Unlike the Closed handler, a lost connection sets LostConnectionPublic, sets the
        /// terminal's IsConnect to false and raises its connection result event, so the terminal
        /// learns of the drop at once.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTickerKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// The TimeSpan passed by the event is added to the end of the message. This handler sets
        /// ReconnectEndPublic but does not set IsConnect back to true.
        /// </summary>
        private void SubscribeToTickerUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTickerKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToTradesUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
        }

        /// <summary>
        /// This handler does the same work as the ticker lost handler, but with the trade text, so
        /// a drop seen on either stream marks the terminal disconnected.
        /// </summary>
        private void SubscribeToTradesUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToTradesUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");
            ReconnectEndPublic = true;
        }

        /// <summary>
        /// The order book handlers follow the same pattern as the ticker and trade handlers: a
        /// message only on close, the public flags plus the terminal state on loss, and
        /// ReconnectEndPublic on restore.
        /// </summary>
        private void SubscribeToOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");
            ReconnectEndPublic = true;
        }

        private void SubscribeToOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
        }

        private void SubscribeToOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");
            LostConnectionPublic = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Call this after the ticker, trade and order book subscriptions, because it attaches
        /// handlers only to the results held in those fields right now. isSubscribed becomes true
        /// even when all three fields are null. A call made too early therefore attaches nothing,
        /// and later calls return at once until UnSubcribeAllAsync clears the flag.
        /// </summary>
        public void SubscribeToPublicEvent()
        {
            if (isSubscribed)
            {
                return;
            }

            // The property pattern skips both a null field and a result that holds no subscription
            // object, so only a result with a live subscription gets handlers.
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

            isSubscribed = true;
        }

        #endregion

        /// <summary>
        /// For each spot or futures instrument that has a stored id, this awaits UnsubscribeAsync
        /// with that id and then removes the id and the buffer. An instrument that was never
        /// subscribed, or that has another class code, is passed over, and an empty list does
        /// nothing.
        /// </summary>
        public async Task UnSubcribeToTradesTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (symbol.ClassCode == _spot && _dictionarySpotTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    // The buffer is removed only after UnsubscribeAsync has returned, so the
                    // callback, which looks the buffer up by ShortName, still finds it while the
                    // subscription is being taken down.
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotTradeUpdated[symbol.ShortName]);
                    _dictionarySpotTradeUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotStreamTrade.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesTradeUpdated[symbol.ShortName]);
                    _dictionaryFuturesTradeUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesStreamTrade.TryRemove(symbol.ShortName, out _);
                }
            }
        }

        /// <summary>
        /// Tickers and bid/ask updates are removed together because SubscribeToInstrumentsAsync
        /// opens both streams for a futures instrument. The final call handles the bid/ask side for
        /// the same list.
        /// </summary>
        public async Task UnSubcribeToTickerAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (symbol.ClassCode == _spot && _dictionarySpotTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotTickerUpdated[symbol.ShortName]);
                    _dictionarySpotTickerUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotStreamTicker.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesTickerUpdated[symbol.ShortName]);
                    _dictionaryFuturesTickerUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesStreamTicker.TryRemove(symbol.ShortName, out _);
                }
            }
            // The bid/ask call runs after the ticker loop has finished and uses the same list.
            // Spot instruments in that list are ignored there.
            await UnSubcribeToBidAskAsync(avalibleInstrumentsModel);
        }

        /// <summary>
        /// Only futures instruments have a bid/ask stream, so the spot class code never matches
        /// here.
        /// </summary>
        public async Task UnSubcribeToBidAskAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (symbol.ClassCode == _futures && _dictionaryFuturesBidAskUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesBidAskUpdated[symbol.ShortName]);
                    _dictionaryFuturesBidAskUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesBidAskUpdate.TryRemove(symbol.ShortName, out _);
                }
            }
        }

        /// <summary>
        /// This follows the ticker pattern, using the order book maps filled by
        /// SubscribeToSpotOrderBookUpdates and SubscribeToFuturesOrderBookUpdates.
        /// </summary>
        public async Task UnSubcribeToOrderBookAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (symbol.ClassCode == _spot && _dictionarySpotOrderBookUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol.ShortName]);
                    _dictionarySpotOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotStreamOrderBook.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesOrderBookUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesOrderBookUpdated[symbol.ShortName]);
                    _dictionaryFuturesOrderBookUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesStreamOrderBook.TryRemove(symbol.ShortName, out _);
                }
            }
        }

        /// <summary>
        /// This first drops the account-wide subscriptions for the current market type: balance for
        /// spot, or balance and positions for futures. It then drops the per-symbol order and
        /// user-trade subscriptions, doing the same work as UnSubscribeToOrdersAndTradesAsync.
        /// </summary>
        public async Task UnSubscribeToAccountAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            if (_typeMarket == TypeMarket.Spot)
            {
                // The balance subscription is removed only when its result holds a subscription.
                if (_subscribeToSpotBalanceUpdate is { Data: not null })
                    await _gateioSocket.UnsubscribeAsync(_subscribeToSpotBalanceUpdate.Data.Id);
            }
            else if (_typeMarket == TypeMarket.Futures)
            {
                // The futures balance and the positions subscriptions are checked separately,
                // because each one can have failed on its own.
                if (_subscribeToFuturesBalanceUpdate is { Data: not null })
                    await _gateioSocket.UnsubscribeAsync(_subscribeToFuturesBalanceUpdate.Data.Id);
                if (_subscribeToFuturesPositionsUpdate is { Data: not null })
                    await _gateioSocket.UnsubscribeAsync(_subscribeToFuturesPositionsUpdate.Data.Id);
            }

            // This flag is cleared even when no balance subscription existed. The next
            // SubscribeToAccountUpdateAsync therefore always subscribes the balance again, and for
            // futures it also subscribes the positions again.
            _isBalanceSubscribed = false;

            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (symbol.ClassCode == _spot && _dictionarySpotOrderUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotOrderUpdated[symbol.ShortName]);
                    _dictionarySpotOrderUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotOrderUpdate.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesOrderUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesOrderUpdated[symbol.ShortName]);
                    _dictionaryFuturesOrderUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesOrderUpdate.TryRemove(symbol.ShortName, out _);
                }

                // This is a separate if chain rather than an else branch, because one symbol
                // usually has both an order subscription and a user-trade subscription that need
                // removing.
                if (symbol.ClassCode == _spot && _dictionarySpotUserTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotUserTradeUpdated[symbol.ShortName]);
                    _dictionarySpotUserTradeUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotUserTradeUpdate.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesUserTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesUserTradeUpdated[symbol.ShortName]);
                    _dictionaryFuturesUserTradeUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesUserTradeUpdate.TryRemove(symbol.ShortName, out _);
                }
            }
        }


        /// <summary>
        /// This drops the per-symbol order and user-trade subscriptions but leaves the balance and
        /// positions subscriptions and _isBalanceSubscribed as they are.
        /// </summary>
        public async Task UnSubscribeToOrdersAndTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            foreach (var symbol in avalibleInstrumentsModel)
            {
                if (symbol.ClassCode == _spot && _dictionarySpotOrderUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotOrderUpdated[symbol.ShortName]);
                    _dictionarySpotOrderUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotOrderUpdate.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesOrderUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesOrderUpdated[symbol.ShortName]);
                    _dictionaryFuturesOrderUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesOrderUpdate.TryRemove(symbol.ShortName, out _);
                }

                if (symbol.ClassCode == _spot && _dictionarySpotUserTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionarySpotUserTradeUpdated[symbol.ShortName]);
                    _dictionarySpotUserTradeUpdated.TryRemove(symbol.ShortName, out _);
                    BufferSpotUserTradeUpdate.TryRemove(symbol.ShortName, out _);
                }
                else if (symbol.ClassCode == _futures && _dictionaryFuturesUserTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    await _gateioSocket.UnsubscribeAsync(_dictionaryFuturesUserTradeUpdated[symbol.ShortName]);
                    _dictionaryFuturesUserTradeUpdated.TryRemove(symbol.ShortName, out _);
                    BufferFuturesUserTradeUpdate.TryRemove(symbol.ShortName, out _);
                }
            }
        }


        /// <summary>
        /// This drops every subscription on the client with one call and then resets the
        /// bookkeeping, so each subscribe method afterwards behaves as on a fresh instance for the
        /// per-symbol streams.
        /// </summary>
        public async Task UnSubcribeAllAsync()
        {
            await _gateioSocket.UnsubscribeAllAsync();
            // The balance, position and trade BufferBlocks are not per-symbol, so they are not
            // cleared here. _isBalanceSubscribed is reset, so a later
            // SubscribeToAccountUpdateAsync subscribes the balance again.
            ClearAllDictionaries();
            _isBalanceSubscribed = false;
            // Clearing these flags lets the next event-attach calls hook handlers onto the new
            // subscription results. Handlers attached to the old results are not removed.
            isSubscribed = false;
            isSubscribedPrivateEvent = false;
        }

        #region Private Event

        /// <summary>
        /// This works like the public lost handlers but sets LostConnection, so private-stream
        /// drops can be told apart from public ones.
        /// </summary>
        private void UserTrade_ConnectionLost()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserTradeKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Restores of the order, user-trade and balance streams all set the same ReconnectEnd flag
        /// and append the TimeSpan the event passes.
        /// </summary>
        private void UserTrade_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserTradeKey)} {obj}");
            ReconnectEnd = true;
        }

        private void UserTrade_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedUserTradeKey)}");
        }

        private void Order_ConnectionLost()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void Order_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");
            ReconnectEnd = true;
        }

        private void Order_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionnClosedUserOrdersKey)}");
        }

        /// <summary>
        /// The balance handlers follow the same pattern as the order and user-trade handlers.
        /// </summary>
        private void Balance_ConnectionClosed()
        {
            _queueMessage.PostMessage(
                $"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedBalanceKey)}");
        }

        private void Balance_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");
            ReconnectEnd = true;
        }

        private void Balance_ConnectionLost()
        {
            _queueMessage.PostMessage($"Gate: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");
            LostConnection = true;
            _abstractTerminal.IsConnect = false;
            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Only the balance subscriptions get an exception handler. It posts the exception's
        /// Message with the "Gate:" prefix and changes no flag.
        /// </summary>
        private void Balance_Exception(Exception obj)
        {
            _queueMessage.PostMessage($"Gate: {obj.Message}");
        }

        #endregion

        #region SubscribeMethods

        /// <summary>
        /// The instruments are split by class code, and one subscription task is started per
        /// instrument, all running together. For 3 spot and 2 futures instruments, five tasks start
        /// and WhenAll finishes when all five are done. Each task reports its own failure as a
        /// message instead of throwing, and an empty list returns before any work.
        /// </summary>
        public async Task SubscribeToTradeUpdatesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            if (!avalibleInstrumentsModel.Any())
                return;

            var tasks = new List<Task>();

            // Where is lazy. ToList below runs each filter once, so the Any check and Select read
            // the same materialized list.
            var spotTask =
                avalibleInstrumentsModel.Where(x => x.ClassCode == _spot);

            var futuresTask =
                avalibleInstrumentsModel.Where(x => x.ClassCode == _futures);

            var instrumentsModels = spotTask.ToList();
            if (instrumentsModels.Any())
            {
                // AddRange enumerates the Select, which calls each async lambda and so starts each
                // subscription right away. The later WhenAll only waits for them.
                tasks.AddRange(instrumentsModels.Select(async x => { await SubscribeToSpotTradeUpdatesAsync(x.ShortName); }));
            }
            
            var instrumentsModels1 = futuresTask.ToList();
            if (instrumentsModels1.Any())
            {
                tasks.AddRange(instrumentsModels1.Select(async x => { await SubscribeToFuturesTradeUpdatesAsync(x.ShortName); }));
            }

            await Task.WhenAll(tasks);
        }

        #region ToTrade

        /// <summary>
        /// This retries up to ten times back to back with no delay between attempts, unlike the
        /// other subscribe methods, which wait 200 ms after each failure.
        /// </summary>
        public async Task SubscribeToSpotTradeUpdatesAsync(string symbol)
        {
            CallResult<UpdateSubscription> tradesUpdate = null;
            for (var i = 0; i < 10; i++)
            {
                // The field assigned below is shared by spot and futures trade subscriptions and is overwritten
                // on every call, so after several symbols it refers to whichever subscription
                // finished last; SubscribeToPublicEvent attaches its handlers only to that one.
                tradesUpdate = await _gateioSocket.SpotStreams.SubscribeToTradeUpdatesAsync(symbol,
                    tick =>
                    {
                        // An update without data is ignored. A trade whose Side is null is
                        // dropped, because the buy/sell mapping below needs a side.
                        if (tick.Data != null)
                        {
                            // Underscores are removed from the symbol, so "BTC_USDT" becomes
                            // "BTCUSDT". Any side other than Buy maps to Sell. Price and amount
                            // are converted to double for GateioTick.
                            if (tick.Data.Data.Side != null)
                                BufferTrades.Post(new GateioTick
                                {
                                    Price = Convert.ToDouble(tick.Data.Data.Price),
                                    Volume = Convert.ToDouble(tick.Data.Data.Amount),
                                    Symbol = tick.Data.Data.Symbol.Replace("_", string.Empty),
                                    Time = tick.Data.Data.CreateTime,
                                    OrderSide = tick.Data.Data.Side.Equals(OrderSide.Buy)
                                        ? GateioOrderSide.Buy
                                        : GateioOrderSide.Sell,
                                    ClassCode = _spot
                                });
                        }
                    });
                // The field is updated on every attempt, whether it failed or not, so it always
                // holds the most recent result.
                subscribeToTradesUpdate = tradesUpdate;
                if (tradesUpdate.Success)
                    break;
            }

            // After the loop the local result holds only the last attempt's result, so success here means
            // some attempt within the ten succeeded and stopped the loop.
            if (tradesUpdate!.Success)
            {
                // A duplicate subscribe for the same symbol leaves the first stored id in place.
                if (!_dictionarySpotTradeUpdated.ContainsKey(symbol))
                {
                    _dictionarySpotTradeUpdated.TryAdd(symbol, tradesUpdate.Data.Id);
                }
            }
            else
            {
                // When CheckError returns non-empty text for the error, that text replaces the raw
                // error message after a comma. Otherwise the raw message, which may be null, is
                // appended.
                var result = Extansions.CheckError(_errors, tradesUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol} {tradesUpdate.Error?.Message}");
            }
        }

        /// <summary>
        /// One futures trade message can carry several trades. Each trade is posted to BufferTrades
        /// as its own GateioTick.
        /// </summary>
        public async Task SubscribeToFuturesTradeUpdatesAsync(string symbol)
        {
            CallResult<UpdateSubscription> tradesUpdate = null;
            for (var i = 0; i < 10; i++)
            {
                tradesUpdate = await _gateioSocket.PerpetualFuturesStreams.SubscribeTradesUpdatesAsync(
                    symbol,
                    ticks =>
                    {
                        if (ticks.Data != null)
                        {
                            // The sign of Size gives the side and its absolute value gives the
                            // volume. Size -3 becomes Sell with volume 3, and Size 5 becomes Buy
                            // with volume 5. Size 0 counts as Buy.
                            foreach (var tick in ticks.Data.Data)
                            {
                                BufferTrades.Post(new GateioTick
                                {
                                    Price = Convert.ToDouble(tick.Price),
                                    Volume = Convert.ToDouble(Math.Abs(tick.Size)),
                                    Symbol = tick.Contract.Replace("_", string.Empty),
                                    Time = tick.CreateTime,
                                    OrderSide = tick.Size < 0 ? GateioOrderSide.Sell : GateioOrderSide.Buy,
                                    ClassCode = _futures
                                });
                            }
                        }
                    });
                subscribeToTradesUpdate = tradesUpdate;
                if (tradesUpdate.Success)
                    break;
            }

            if (tradesUpdate!.Success)
            {
                if (!_dictionaryFuturesTradeUpdated.ContainsKey(symbol))
                {
                    _dictionaryFuturesTradeUpdated.TryAdd(symbol, tradesUpdate.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, tradesUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol} {tradesUpdate.Error?.Message}");
            }
        }

        #endregion

        #region ToDailyCandles

        /// <summary>
        /// The whole loop runs inside Task.Run and handles instruments one after another, awaiting
        /// each subscription before moving on. Ten instruments therefore mean ten sequential
        /// subscribe sequences, plus a bid/ask subscription for each futures instrument.
        /// </summary>
        public async Task SubscribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await Task.Run(async () =>
            {
                foreach (var item in avalibleInstrumentsModel)
                {
                    if (item.ClassCode == _spot)
                    {
                        // The buffer's existence is the guard: a second call for the same symbol
                        // does nothing until UnSubcribeToTickerAsync or ClearAllDictionaries
                        // removes the entry.
                        if (!BufferSpotStreamTicker.ContainsKey(item.ShortName))
                        {
                            var bufferTickerSpot = new BufferBlock<TickerEntity>();
                            // The buffer is added before subscribing because the ticker callback
                            // looks it up by ShortName and would find no entry otherwise.
                            BufferSpotStreamTicker.TryAdd(item.ShortName, bufferTickerSpot);
                            await SubscribeToSpotTickerAsync(item);
                            // The ActionBlock is linked only after the subscription is in place. A
                            // BufferBlock keeps posted items until a target is linked, so updates
                            // that arrive early are still delivered once LinkTo runs.
                            var block = new ActionBlock<TickerEntity>(data =>
                            {
                                if (data.TickerUpdate == null)
                                    return;
                                
                                // The last price fills both LastPrice and ClosePrice, and the
                                // highest bid and lowest ask fill Bid and Offer. A missing
                                // UpdateTime becomes the default value of its type.
                                var tempSec = new Securities
                                {
                                    ClassCode = item.ClassCode,
                                    LastPrice = Convert.ToDouble(data.TickerUpdate.Last),
                                    ClosePrice = Convert.ToDouble(data.TickerUpdate.Last),
                                    Bid = Convert.ToDouble(data.TickerUpdate.HighestBid),
                                    Offer = Convert.ToDouble(data.TickerUpdate.LowestAsk),
                                    TimeLastChange = data.UpdateTime.GetValueOrDefault(),
                                    Symbol = item.Symbol
                                };
                                // Each ticker update pushes a new Securities object to the
                                // terminal, carrying the instrument's Symbol rather than its
                                // ShortName.
                                _abstractTerminal.AddSecurity(tempSec);
                            });
                            BufferSpotStreamTicker[item.ShortName].LinkTo(block);
                        }
                    }
                    else if (item.ClassCode == _futures)
                    {
                        if (!BufferFuturesStreamTicker.ContainsKey(item.ShortName))
                        {
                            var bufferTickerFutures = new BufferBlock<PerpetualFuturesTickerEntity>();
                            BufferFuturesStreamTicker.TryAdd(item.ShortName, bufferTickerFutures);
                            // For futures, last prices and bid/ask arrive on two separate streams.
                            // Each stream feeds the terminal a Securities object that fills only
                            // its own fields.
                            await SubscribeToFuturesTickerAsync(item);
                            await SubscribeToFuturesBidAskUpdatesAsync(item);

                            var action = new ActionBlock<PerpetualFuturesBidAsk>(data =>
                            {
                                var tempSec = new Securities
                                {
                                    ClassCode = item.ClassCode,
                                    Bid = Convert.ToDouble(data.BidPrice),
                                    Offer = Convert.ToDouble(data.AskPrice),
                                    TimeLastChange = data.Time.GetValueOrDefault(),
                                    Symbol = item.Symbol
                                };
                                _abstractTerminal.AddSecurity(tempSec);
                            });

                            // The indexer lookup succeeds because
                            // SubscribeToFuturesBidAskUpdatesAsync adds the buffer entry before it
                            // subscribes, even when that subscription then fails.
                            BufferFuturesBidAskUpdate[item.ShortName].LinkTo(action);

                            var block = new ActionBlock<PerpetualFuturesTickerEntity>(data =>
                            {
                                // One ticker message can hold several updates. Each update becomes
                                // its own Securities object, and all of them share the message's
                                // UpdateTime.
                                foreach (var ticker in data.Updates)
                                {
                                    var tempSec = new Securities
                                    {
                                        ClassCode = item.ClassCode,
                                        LastPrice = Convert.ToDouble(ticker.Last),
                                        ClosePrice = Convert.ToDouble(ticker.Last),
                                        TimeLastChange = data.UpdateTime.GetValueOrDefault(),
                                        Symbol = item.Symbol
                                    };
                                    _abstractTerminal.AddSecurity(tempSec);
                                }
                            });
                            BufferFuturesStreamTicker[item.ShortName].LinkTo(block);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Call this only after adding the symbol's entry to BufferSpotStreamTicker, because the
        /// callback reads it with the indexer, which throws KeyNotFoundException for a missing key.
        /// The ! only silences the nullable warning.
        /// </summary>
        public async Task SubscribeToSpotTickerAsync(AvalibleInstrumentsModel symbol)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeToTickerUpdate = await _gateioSocket.SpotStreams.SubscribeToTickerUpdatesAsync(
                    symbol.ShortName,
                    tick =>
                    {
                        BufferSpotStreamTicker[symbol.ShortName]!.Post(new TickerEntity
                        {
                            UpdateTime = tick.Data.Time,
                            TickerUpdate = tick.Data.Data
                        });
                    });
                if (subscribeToTickerUpdate!.Success)
                    break;
                // The delay also runs after the tenth failure. Ten failed attempts therefore add
                // 10 × 200 ms = 2 s of waiting on top of the time the calls themselves take.
                await Task.Delay(200);
            }

            if (subscribeToTickerUpdate!.Success)
            {
                if (!_dictionarySpotTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionarySpotTickerUpdated.TryAdd(symbol.ShortName, subscribeToTickerUpdate.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeToTickerUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.Symbol}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.Symbol}, {subscribeToTickerUpdate.Error?.Message}");
            }
        }

        /// <summary>
        /// This uses the same retry, record and report steps as the spot ticker. The callback
        /// copies the update sequence into a list on the PerpetualFuturesTickerEntity.
        /// </summary>
        public async Task SubscribeToFuturesTickerAsync(AvalibleInstrumentsModel symbol)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeToTickerUpdate = await _gateioSocket.PerpetualFuturesStreams.SubscribeTickerUpdatesAsync(
                    symbol.ShortName,
                    tick =>
                    {
                        if (tick.Data != null)
                        {
                            BufferFuturesStreamTicker[symbol.ShortName].Post(new PerpetualFuturesTickerEntity
                            {
                                UpdateTime = tick.Data.Time,
                                Updates = tick.Data.Data.ToList()
                            });
                        }
                    });
                if (subscribeToTickerUpdate!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeToTickerUpdate!.Success)
            {
                if (!_dictionaryFuturesTickerUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionaryFuturesTickerUpdated.TryAdd(symbol.ShortName, subscribeToTickerUpdate.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeToTickerUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.Symbol}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeTicksKey)} {symbol.Symbol} {subscribeToTickerUpdate.Error?.Message}");
            }
        }

        #endregion

        #region ToOrderBook

        /// <summary>
        /// The method adds the symbol's order book buffer, then subscribes, and then returns from
        /// the branch that matched. A symbol whose buffer already exists is left alone. Nothing is
        /// linked to these buffers here; their updates wait in the buffer for other readers.
        /// </summary>
        public async Task SubscribeToOrderBookUpdates(AvalibleInstrumentsModel avalibleInstrumentsModel, bool reSubscribe = false)
        {
            if (avalibleInstrumentsModel.ClassCode == _spot)
            {
                if (!BufferSpotStreamOrderBook.ContainsKey(avalibleInstrumentsModel.ShortName))
                {
                    var bufferSpotStreamOrderBook = new BufferBlock<OrderBookUpdate>();
                    BufferSpotStreamOrderBook.TryAdd(avalibleInstrumentsModel.ShortName, bufferSpotStreamOrderBook);
                    await SubscribeToSpotOrderBookUpdates(avalibleInstrumentsModel);
                }

                return;
            }

            if (avalibleInstrumentsModel.ClassCode == _futures)
            {
                if (!BufferFuturesStreamOrderBook.ContainsKey(avalibleInstrumentsModel.ShortName))
                {
                    var bufferFuturesStreamOrderBook = new BufferBlock<PerpetualFuturesOrderBookUpdate>();
                    BufferFuturesStreamOrderBook.TryAdd(avalibleInstrumentsModel.ShortName,
                        bufferFuturesStreamOrderBook);
                    await SubscribeToFuturesOrderBookUpdates(avalibleInstrumentsModel);
                }

                return;
            }
        }

        /// <summary>
        /// Call this only after the symbol has an entry in BufferSpotStreamOrderBook, because the
        /// callback indexes that dictionary. The inner Data of each update is posted as it arrives.
        /// </summary>
        public async Task SubscribeToSpotOrderBookUpdates(AvalibleInstrumentsModel avalibleInstrumentsModel)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeToOrderBookUpdate = await _gateioSocket.SpotStreams.SubscribeToOrderBookUpdatesAsync(
                    avalibleInstrumentsModel.ShortName,
                    data =>
                    {
                        if (data.Data != null)
                        {
                            BufferSpotStreamOrderBook[avalibleInstrumentsModel.ShortName].Post(data.Data.Data);
                        }
                    });
                if (subscribeToOrderBookUpdate!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeToOrderBookUpdate!.Success)
            {
                if (!_dictionarySpotOrderBookUpdated.ContainsKey(avalibleInstrumentsModel.ShortName))
                {
                    _dictionarySpotOrderBookUpdated.TryAdd(avalibleInstrumentsModel.ShortName,
                        subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeToOrderBookUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {avalibleInstrumentsModel.Symbol}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {avalibleInstrumentsModel.Symbol}, {subscribeToOrderBookUpdate.Error?.Message}");
            }
        }

        /// <summary>
        /// The futures book is requested at the FiftyUpdatesWithin1Second level. The callback posts
        /// only when both the outer data and the inner data are non-null.
        /// </summary>
        public async Task SubscribeToFuturesOrderBookUpdates(AvalibleInstrumentsModel avalibleInstrumentsModel, bool reSubscribe = false)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeToOrderBookUpdate = await _gateioSocket.PerpetualFuturesStreams.SubscribeOrderBookUpdatesAsync(
                    avalibleInstrumentsModel.ShortName, OrderBookLevel.FiftyUpdatesWithin1Second,
                    data =>
                    {
                        if (data.Data != null && data.Data.Data != null)
                        {
                            BufferFuturesStreamOrderBook[avalibleInstrumentsModel.ShortName].Post(data.Data.Data);
                        }
                    });
                if (subscribeToOrderBookUpdate!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeToOrderBookUpdate!.Success)
            {
                if (!_dictionaryFuturesOrderBookUpdated.ContainsKey(avalibleInstrumentsModel.ShortName))
                {
                    _dictionaryFuturesOrderBookUpdated.TryAdd(avalibleInstrumentsModel.ShortName,
                        subscribeToOrderBookUpdate.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeToOrderBookUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {avalibleInstrumentsModel.Symbol}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)} {avalibleInstrumentsModel.Symbol}, {subscribeToOrderBookUpdate.Error?.Message}");
            }
        }

        #endregion


        #region Balance

        /// <summary>
        /// The spot path subscribes the balance once and then subscribes orders and user trades for
        /// every spot instrument. The futures path does the same with the futures streams and a
        /// user id. Both paths finish by attaching the private connection handlers.
        /// </summary>
        public async Task SubscribeToAccountUpdateAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            if (_typeMarket == TypeMarket.Spot)
            {
                if (!_isBalanceSubscribed)
                {
                    await SubscribeToSpotBalanceUpdatesAsync();
                }

                foreach (var x in avalibleInstrumentsModel)
                {
                    if (x.ClassCode == _spot)
                    {
                        if (!BufferSpotOrderUpdate.ContainsKey(x.ShortName))
                        {
                            var orderSpotBuffer = new BufferBlock<IEnumerable<OrderUpdate>>();

                            BufferSpotOrderUpdate.TryAdd(x.ShortName, orderSpotBuffer);
                        }
                        
                        // This runs on every call for every spot instrument, even when the symbol
                        // is already subscribed. Only the buffer creation is guarded, and the id
                        // map keeps the first id.
                        await SubscribeToSpotOrderUpdatesAsync(x);
                        
                        if (!BufferSpotUserTradeUpdate.ContainsKey(x.ShortName))
                        {
                            var dealsBufferSpot = new BufferBlock<IEnumerable<UserTradeUpdate>>();
                            BufferSpotUserTradeUpdate.TryAdd(x.ShortName, dealsBufferSpot);
                        }

                        await SubscribeToSpotUserTradeUpdatesAsync(x);
                    }
                }
            }
            else if (_typeMarket == TypeMarket.Futures)
            {
                // The futures private streams need the numeric user id, so it is fetched from the
                // REST client on every call, even when the list holds no futures instruments.
                var userId = await _gateioRest.GetUserIdAsync();
                if (!_isBalanceSubscribed)
                {
                    // The positions subscription runs even when the balance subscription failed.
                    // Only a successful balance subscription sets _isBalanceSubscribed.
                    await SubscribeToFuturesBalanceUpdatesAsync(userId);
                    await SubscribeToUserPositionsUpdatesAsync(userId);
                }

                foreach (var x in avalibleInstrumentsModel)
                {
                    if (x.ClassCode == _futures)
                    {
                        if (!BufferFuturesOrderUpdate.ContainsKey(x.ShortName))
                        {
                            var orderFuturesBuffer = new BufferBlock<IEnumerable<PerpetualFuturesOrderUpdate>>();

                            BufferFuturesOrderUpdate.TryAdd(x.ShortName, orderFuturesBuffer);
                        }
                        
                        await SubscribeToFuturesOrderUpdatesAsync(userId, x);

                        if (!BufferFuturesUserTradeUpdate.ContainsKey(x.ShortName))
                        {
                            var dealsBufferFuture = new BufferBlock<IEnumerable<PerpetualFuturesUserTradeUpdate>>();
                            BufferFuturesUserTradeUpdate.TryAdd(x.ShortName, dealsBufferFuture);
                        }

                        await SubscribeToFuturesUserTradeUpdatesAsync(userId, x);
                    }
                }
            }

            // By this point the order and user-trade fields hold the results for the last
            // instrument handled, so those are the subscriptions that receive the private
            // connection handlers.
            SubscribeToPrivateEvent();
        }

        /// <summary>
        /// On success this sets _isBalanceSubscribed and attaches the exception and connection
        /// handlers to the subscription. The guard in SubscribeToAccountUpdateAsync keeps them from
        /// being attached twice.
        /// </summary>
        public async Task SubscribeToSpotBalanceUpdatesAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToSpotBalanceUpdate = await _gateioSocket.SpotStreams.SubscribeToBalanceUpdatesAsync(
                    balance =>
                    {
                        if (balance.Data != null)
                        {
                            BufferSpotBalanceUpdate.Post(balance.Data.Data);
                        }
                    });

                if (_subscribeToSpotBalanceUpdate!.Success)
                    break;
                await Task.Delay(200);
            }

            if (_subscribeToSpotBalanceUpdate!.Success)
            {
                _isBalanceSubscribed = true;

                _subscribeToSpotBalanceUpdate.Data.Exception += Balance_Exception;
                _subscribeToSpotBalanceUpdate.Data.ConnectionLost += Balance_ConnectionLost;
                _subscribeToSpotBalanceUpdate.Data.ConnectionRestored += Balance_ConnectionRestored;
                _subscribeToSpotBalanceUpdate.Data.ConnectionClosed += Balance_ConnectionClosed;
            }
            else
            {
                var result = Extansions.CheckError(_errors, _subscribeToSpotBalanceUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_subscribeToSpotBalanceUpdate.Error?.Message}");
            }
        }

        /// <summary>
        /// The futures balance stream is tied to the user id. Success and failure are handled as in
        /// the spot version.
        /// </summary>
        public async Task SubscribeToFuturesBalanceUpdatesAsync(long userId)
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToFuturesBalanceUpdate =
                    await _gateioSocket.PerpetualFuturesStreams.SubscribeToBalanceUpdatesAsync(userId,
                        balance =>
                        {
                            if (balance.Data != null)
                            {
                                BufferFuturesBalanceUpdate.Post(balance.Data.Data);
                            }
                        });

                if (_subscribeToFuturesBalanceUpdate!.Success)
                    break;
                await Task.Delay(200);
            }

            if (_subscribeToFuturesBalanceUpdate!.Success)
            {
                _isBalanceSubscribed = true;

                _subscribeToFuturesBalanceUpdate.Data.Exception += Balance_Exception;
                _subscribeToFuturesBalanceUpdate.Data.ConnectionLost += Balance_ConnectionLost;
                _subscribeToFuturesBalanceUpdate.Data.ConnectionRestored += Balance_ConnectionRestored;
                _subscribeToFuturesBalanceUpdate.Data.ConnectionClosed += Balance_ConnectionClosed;
            }
            else
            {
                var result = Extansions.CheckError(_errors, _subscribeToFuturesBalanceUpdate.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_subscribeToFuturesBalanceUpdate.Error?.Message}");
            }
        }

        #endregion

        /// <summary>
        /// The same rule as SubscribeToPublicEvent applies: the handlers go only onto the current
        /// results, and the flag is set even when both results are null.
        /// </summary>
        private void SubscribeToPrivateEvent()
        {
            if (isSubscribedPrivateEvent)
            {
                return;
            }

            if (subscribeOrderUpdates is { Data: not null })
            {
                subscribeOrderUpdates.Data.ConnectionLost += Order_ConnectionLost;
                subscribeOrderUpdates.Data.ConnectionRestored += Order_ConnectionRestored;
                subscribeOrderUpdates.Data.ConnectionClosed += Order_ConnectionClosed;
            }

            if (subscribeUserTradeUpdates is { Data: not null })
            {
                subscribeUserTradeUpdates.Data.ConnectionLost += UserTrade_ConnectionLost;
                subscribeUserTradeUpdates.Data.ConnectionRestored += UserTrade_ConnectionRestored;
                subscribeUserTradeUpdates.Data.ConnectionClosed += UserTrade_ConnectionClosed;
            }

            isSubscribedPrivateEvent = true;
        }

        /// <summary>
        /// The symbol's entry in BufferSpotOrderUpdate must exist first, because the callback
        /// indexes it. SubscribeToAccountUpdateAsync adds the entry just before calling this.
        /// </summary>
        public async Task SubscribeToSpotOrderUpdatesAsync(AvalibleInstrumentsModel symbol)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeOrderUpdates = await _gateioSocket.SpotStreams.SubscribeToUserOrdersUpdatesAsync(
                    symbol.ShortName,
                    data =>
                    {
                        if (data.Data != null)
                        {
                            BufferSpotOrderUpdate[symbol.ShortName].Post(data.Data.Data);
                        }
                    });

                if (subscribeOrderUpdates!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeOrderUpdates!.Success)
            {
                if (!_dictionarySpotOrderUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionarySpotOrderUpdated.TryAdd(symbol.ShortName, subscribeOrderUpdates.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeOrderUpdates.Error.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {subscribeOrderUpdates.Error?.Message}");
            }
        }

        /// <summary>
        /// Futures order updates are scoped by both the user id and the contract. The callback
        /// posts into that contract's order buffer.
        /// </summary>
        public async Task SubscribeToFuturesOrderUpdatesAsync(long userId, AvalibleInstrumentsModel symbol)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeOrderUpdates = await _gateioSocket.PerpetualFuturesStreams.SubscribeToUserOrdersUpdatesAsync(
                    userId, symbol.ShortName,
                    data =>
                    {
                        if (data.Data != null)
                        {
                            BufferFuturesOrderUpdate[symbol.ShortName].Post(data.Data.Data);
                        }
                    });
                if (subscribeOrderUpdates!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeOrderUpdates!.Success)
            {
                if (!_dictionaryFuturesOrderUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionaryFuturesOrderUpdated.TryAdd(symbol.ShortName, subscribeOrderUpdates.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeOrderUpdates.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {subscribeOrderUpdates.Error?.Message}");
            }
        }
        
        /// <summary>
        /// The symbol's user-trade buffer must exist before this runs, because the callback looks
        /// it up with the indexer.
        /// </summary>
        public async Task SubscribeToSpotUserTradeUpdatesAsync(AvalibleInstrumentsModel symbol)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeUserTradeUpdates = await _gateioSocket.SpotStreams.SubscribeToUserTradesUpdatesAsync(
                    symbol.ShortName,
                    data =>
                    {
                        if (data.Data != null)
                        {
                            BufferSpotUserTradeUpdate[symbol.ShortName].Post(data.Data.Data);
                        }
                    });
                if (subscribeUserTradeUpdates!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeUserTradeUpdates!.Success)
            {
                if (!_dictionarySpotUserTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionarySpotUserTradeUpdated.TryAdd(symbol.ShortName, subscribeUserTradeUpdates.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeUserTradeUpdates.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_spot}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {subscribeUserTradeUpdates.Error?.Message}");
            }
        }


        /// <summary>
        /// This works like the spot version, but the stream is scoped by the user id as well as the
        /// contract.
        /// </summary>
        public async Task SubscribeToFuturesUserTradeUpdatesAsync(long userId, AvalibleInstrumentsModel symbol)
        {
            for (var i = 0; i < 10; i++)
            {
                subscribeUserTradeUpdates = await _gateioSocket.PerpetualFuturesStreams.SubscribeToUserTradesUpdatesAsync(
                    userId, symbol.ShortName,
                    data =>
                    {
                        if (data.Data != null)
                        {
                            BufferFuturesUserTradeUpdate[symbol.ShortName].Post(data.Data.Data);
                        }
                    });
                if (subscribeUserTradeUpdates!.Success)
                    break;
                await Task.Delay(200);
            }

            if (subscribeUserTradeUpdates!.Success)
            {
                if (!_dictionaryFuturesUserTradeUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionaryFuturesUserTradeUpdated.TryAdd(symbol.ShortName, subscribeUserTradeUpdates.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, subscribeUserTradeUpdates.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {subscribeUserTradeUpdates.Error?.Message}");
            }
        }

        /// <summary>
        /// The bid/ask stream is subscribed once, with no retry loop or delay. A failure is
        /// reported at once.
        /// </summary>
        public async Task SubscribeToFuturesBidAskUpdatesAsync(AvalibleInstrumentsModel symbol)
        {
            // The buffer entry is created here if it is missing, before subscribing, so both the
            // callback and the LinkTo in SubscribeToInstrumentsAsync can rely on it.
            if (!BufferFuturesBidAskUpdate.ContainsKey(symbol.ShortName))
            {
                var bufferFuturesBidAskUpdate = new BufferBlock<PerpetualFuturesBidAsk>();
                BufferFuturesBidAskUpdate.TryAdd(symbol.ShortName, bufferFuturesBidAskUpdate);
            }

            var beginPort =
                await _gateioSocket.PerpetualFuturesStreams.SubscribeBidAskUpdatesAsync(symbol.ShortName, data =>
                {
                    if (data.Data != null)
                    {
                        BufferFuturesBidAskUpdate[symbol.ShortName].Post(data.Data.Data);
                    }
                });

            if (beginPort!.Success)
            {
                if (!_dictionaryFuturesBidAskUpdated.ContainsKey(symbol.ShortName))
                {
                    _dictionaryFuturesBidAskUpdated.TryAdd(symbol.ShortName, beginPort.Data.Id);
                }
            }
            else
            {
                var result = Extansions.CheckError(_errors, beginPort.Error?.Message);
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeAskBidKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_futures}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeAskBidKey)}, {beginPort.Error?.Message}");
            }
        }

        /// <summary>
        /// A successful positions subscription is kept only in _subscribeToFuturesPositionsUpdate,
        /// which UnSubscribeToAccountAsync uses to unsubscribe. It sets no flag and goes into no id
        /// map, and only a failure is reported.
        /// </summary>
        public async Task SubscribeToUserPositionsUpdatesAsync(long id)
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToFuturesPositionsUpdate =
                    await _gateioSocket.PerpetualFuturesStreams.SubscribeToUserPositionsUpdatesAsync(id, data =>
                    {
                        if (data.Data != null && data.Data.Data != null)
                        {
                            BufferFuturesPositionsUpdate.Post(data.Data.Data);
                        }
                    });

                if (_subscribeToFuturesPositionsUpdate!.Success)
                    break;
                await Task.Delay(200);
            }

            if (!_subscribeToFuturesPositionsUpdate!.Success)
            {
                var result = Extansions.CheckError(_errors, _subscribeToFuturesPositionsUpdate.Error?.Message);
                // The message prefix comes from _typeMarket.GetClassCode() instead of the _futures
                // string used by the other futures methods.
                if (!string.IsNullOrEmpty(result))
                    _queueMessage.PostMessage(
                        $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)}, {result}");
                else
                    _queueMessage.PostMessage(
                        $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)}, {_subscribeToFuturesPositionsUpdate.Error?.Message}");
            }
        }
        

        #endregion
    }
}
