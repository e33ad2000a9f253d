/*
 * Wraps a Bitget.Net socket client to open spot and futures market streams (trades, tickers, order
 * books) and account streams (orders, balances, positions). Each received payload is pushed into a
 * public BufferBlock for consumers to read. Per-symbol market subscriptions retry up to ten times
 * and record the returned subscription id in a dictionary keyed by symbol, so the matching
 * unsubscribe method can close exactly that stream. Account streams keep a single CallResult each
 * and are closed through its id. After subscribing, InitPublicEvent and InitPrivateEvent attach
 * connection handlers that post localized status text to the message queue and set the public
 * LostConnection and ReconnectEnd flags. Subscription failures are reported as queue messages.
 */
using Bitget.Net.Clients;
using Bitget.Net.Enums;
using Bitget.Net.Interfaces;
using Bitget.Net.Objects.Models;
using Bitget.Net.Objects.Options;
using Adapter;
using CryptoExchange.Net.Sockets;
using Connector.CryptoExchanges.Bitget.Enums;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Authentication;
using System.Net.WebSockets;
using System.Net.Sockets;
using PRIVALIN.Resources;
using System.Threading.Tasks.Dataflow;
using System.Collections.Generic;
using Bitget.Net.Objects;

namespace Connector.CryptoExchanges.Bitget
{
    /// <summary>
    /// One instance serves both spot and futures through the same client; callers choose which
    /// streams to open by calling the matching subscribe methods, and read the results from the
    /// buffer properties.
    /// </summary>
    public class BitgetSocket
    {
        /// <summary>
        /// The ConnectionLost handlers of the account streams (orders, balances, positions) set
        /// LostConnection to true, and their ConnectionRestored handlers set ReconnectEnd to true.
        /// This class only ever sets these two flags to true and never clears them.
        /// </summary>
        public bool LostConnection;
        public bool ReconnectEnd;

        /// <summary>
        /// Same pattern for the market-data streams: the trade and order-book handlers set
        /// LostConnectionPublic on loss and ReconnectEndPublic on restore, and nothing here sets
        /// them back to false.
        /// </summary>
        public bool LostConnectionPublic;
        public bool ReconnectEndPublic;

        private AbstractTerminal? _abstractTerminal { get; set; }

        /// <summary>
        /// Makes InitPublicEvent run at most once. It is set even when no subscription was
        /// available to wire.
        /// </summary>
        private bool _isInitPublicEvent;

        /// <summary>
        /// Maps a library error code to display text. A subscribe failure prints the mapped text
        /// when the code has an entry and the raw code otherwise. Only the two constructors that
        /// take a QueueMessage create this table.
        /// </summary>
        private ConcurrentDictionary<int, string> _errorsSocketTranslate { get; set; }

        private BitgetSocketClient _socketClient;

        private QueueMessage _queueMessage;

        /// <summary>
        /// Each field holds the result of the most recent subscribe attempt for its stream. After a
        /// multi-symbol call it therefore refers to the last symbol tried, and its Data is null
        /// when that attempt failed. The Init methods attach handlers to whatever these fields hold
        /// at the moment they run.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribeToSpotTradeUpdate;
        private CallResult<UpdateSubscription> _subscribeToFutureTradeUpdate;

        /// <summary>
        /// Ticker results are used only for the success check and id storage; neither Init method
        /// attaches connection handlers to them.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribeToSpotTickerUpdate;
        private CallResult<UpdateSubscription> _subscribeToFutureTickerUpdate;

        private CallResult<UpdateSubscription> _subscribeToSpotOrderBookUpdate;
        private CallResult<UpdateSubscription> _subscribeToFutureOrderBookUpdate;

        /// <summary>
        /// Account streams are not per symbol, so each has exactly one result field and no id
        /// dictionary; their unsubscribe methods read the id straight from Data.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribeToSpotUserOrderUpdate;
        private CallResult<UpdateSubscription> _subscribeToSpotBalanceUpdate;
        private CallResult<UpdateSubscription> _subscribeToFutureUserOrderUpdate;
        private CallResult<UpdateSubscription> _subscribeToFutureBalanceUpdate;
        private CallResult<UpdateSubscription> _subscribeToFuturePositionUpdate;


        /// <summary>
        /// BufferBlocks are unbounded by default, so Post accepts every item while the block is not
        /// completed, and items pile up if nothing drains them. Trade, order, balance and position
        /// buffers receive a whole batch (one IEnumerable) per socket message, while ticker and
        /// order-book buffers receive one object per message.
        /// </summary>
        public BufferBlock<IEnumerable<BitgetTradeUpdate>> BufferSpotTrades { get; set; }
        public BufferBlock<BitgetTickerUpdate> BufferSpotTickers { get; set; }
        public BufferBlock<BitgetOrderBookUpdate> BufferSpotOrderBook { get; set; }
        public BufferBlock<IEnumerable<BitgetOrderUpdate>> BufferSpotUserOrder { get; set; }
        public BufferBlock<IEnumerable<BitgetBalanceUpdate>> BufferSpotBalance { get; set; }


        public BufferBlock<IEnumerable<BitgetTradeUpdate>> BufferFutureTrades { get; set; }
        public BufferBlock<BitgetFuturesTickerUpdate> BufferFutureTickers { get; set; }
        public BufferBlock<BitgetOrderBookUpdate> BufferFutureOrderBook { get; set; }
        public BufferBlock<BitgetOrderBookUpdate> BufferFutureUserTrade { get; set; }
        public BufferBlock<IEnumerable<BitgetFuturesOrderUpdate>> BufferFutureUserOrder { get; set; }
        public BufferBlock<IEnumerable<BitgetFuturesBalanceUpdate>> BufferFutureBalance { get; set; }
        public BufferBlock<IEnumerable<BitgetPositionUpdate>> BufferFuturePosition { get; set; }

        /// <summary>
        /// Prefix for every futures message posted to the queue; SpotClassCode below plays the same
        /// role for spot messages.
        /// </summary>
        private readonly string FutureClassCode = $"Bitget ({BitgetTypeMarket.Future})";

        private readonly string SpotClassCode = $"Bitget ({BitgetTypeMarket.Spot})";

        /// <summary>
        /// Symbol-to-subscription-id maps, one per market stream. A successful subscribe writes the
        /// id, and the matching unsubscribe reads it to close that stream and then removes the key,
        /// so a symbol that was never subscribed is skipped on unsubscribe.
        /// </summary>
        private ConcurrentDictionary<string, int> _dictionarySpotTradeUpdated = new ConcurrentDictionary<string, int>();
        private ConcurrentDictionary<string, int> _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
        private ConcurrentDictionary<string, int> _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();

        private ConcurrentDictionary<string, int> _dictionaryFutureTickerUpdated = new ConcurrentDictionary<string, int>();
        private ConcurrentDictionary<string, int> _dictionaryFutureTradeUpdated = new ConcurrentDictionary<string, int>();
        private ConcurrentDictionary<string, int> _dictionaryFutureOrderBookUpdated = new ConcurrentDictionary<string, int>();


        /// <summary>
        /// Only this constructor passes API credentials to the client; the other constructors
        /// create a client without them. The account streams (orders, balances, positions) are
        /// authenticated channels on Bitget.
        /// </summary>
        public BitgetSocket(string key, string secretKey, string passPhrase, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            // AutoReconnect makes the library reopen dropped sockets on its own. The
            // ConnectionLost and ConnectionRestored events wired in the Init methods report those
            // transitions.
            _socketClient = new BitgetSocketClient(new BitgetSocketOptions()
            {
                ApiCredentials = new BitgetApiCredentials(key, secretKey, passPhrase),
                AutoReconnect = true
            });

            // Buffers and id dictionaries must exist before any subscribe call, because the socket
            // callbacks post straight into the buffers and the success paths write into the
            // dictionaries.
            InitSafeThreadCollections();
            InitErrorsDictionary();
        }

        /// <summary>
        /// Same setup as the credential constructor, minus the credentials.
        /// </summary>
        public BitgetSocket(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _socketClient = new BitgetSocketClient(new BitgetSocketOptions()
            {
                AutoReconnect = true
            });

            _abstractTerminal = abstractTerminal;
            _queueMessage = queueMessage;

            InitSafeThreadCollections();
            InitErrorsDictionary();
        }

        /// <summary>
        /// Creates only the client without credentials and the buffers. The message queue, terminal
        /// and error table stay unassigned.
        /// </summary>
        public BitgetSocket()
        {
            _socketClient = new BitgetSocketClient(new BitgetSocketOptions()
            {
                AutoReconnect = true
            });

            InitSafeThreadCollections();
        }

        /// <summary>
        /// Creates fresh buffers and id dictionaries. Calling it again replaces the objects behind
        /// the public properties, so consumers still holding or linked to the old BufferBlocks stop
        /// receiving new data. Stored subscription ids are also forgotten, while the subscriptions
        /// themselves stay open on the client.
        /// </summary>
        public void InitSafeThreadCollections()
        {
            BufferSpotTrades = new BufferBlock<IEnumerable<BitgetTradeUpdate>>();
            BufferSpotTickers = new BufferBlock<BitgetTickerUpdate>();

            BufferFutureTrades = new BufferBlock<IEnumerable<BitgetTradeUpdate>>();
            BufferFutureTickers = new BufferBlock<BitgetFuturesTickerUpdate>();

            BufferSpotOrderBook = new BufferBlock<BitgetOrderBookUpdate>();
            BufferFutureOrderBook = new BufferBlock<BitgetOrderBookUpdate>();

            BufferSpotUserOrder = new BufferBlock<IEnumerable<BitgetOrderUpdate>>();
            BufferSpotBalance = new BufferBlock<IEnumerable<BitgetBalanceUpdate>>();

            BufferFutureUserOrder = new BufferBlock<IEnumerable<BitgetFuturesOrderUpdate>>();
            BufferFutureBalance = new BufferBlock<IEnumerable<BitgetFuturesBalanceUpdate>>();
            BufferFuturePosition = new BufferBlock<IEnumerable<BitgetPositionUpdate>>();

            // These repeat the field initializers; they only make a difference when this method is
            // called again after construction.
            _dictionarySpotTradeUpdated = new ConcurrentDictionary<string, int>();
            _dictionarySpotTickerUpdated = new ConcurrentDictionary<string, int>();

            _dictionaryFutureTradeUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFutureTickerUpdated = new ConcurrentDictionary<string, int>();

            _dictionarySpotOrderBookUpdated = new ConcurrentDictionary<string, int>();
            _dictionaryFutureOrderBookUpdated = new ConcurrentDictionary<string, int>();
        }

        /// <summary>
        /// Starts with an empty table. The subscribe methods fall back to the raw error code
        /// whenever a code has no entry.
        /// </summary>
        private void InitErrorsDictionary()
        {
            _errorsSocketTranslate = new ConcurrentDictionary<int, string>();
        }

        /// <summary>
        /// Attaches lost, restored and closed handlers to the spot and futures trade and order-book
        /// subscriptions; ticker subscriptions get none. Call it after those subscribe methods have
        /// completed, because it wires whatever result each field holds at that moment.
        /// </summary>
        public void InitPublicEvent()
        {
            if (_isInitPublicEvent)
            {
                return;
            }

            // A field is null before its first subscribe call, and Data is null when the last
            // attempt failed; in either case that stream is left unwired.
            if (_subscribeToSpotTradeUpdate != null && _subscribeToSpotTradeUpdate.Data != null)
            {
                _subscribeToSpotTradeUpdate.Data.ConnectionRestored += SubscribeToSpotTradeUpdate_ConnectionRestored;
                _subscribeToSpotTradeUpdate.Data.ConnectionLost += SubscribeToSpotTradeUpdate_ConnectionLost;
                _subscribeToSpotTradeUpdate.Data.ConnectionClosed += SubscribeToSpotTradeUpdate_ConnectionClosed;
            }

            if (_subscribeToSpotOrderBookUpdate != null && _subscribeToSpotOrderBookUpdate.Data != null)
            {
                _subscribeToSpotOrderBookUpdate.Data.ConnectionRestored += SubscribeToSpotOrderBookUpdate_ConnectionRestored;
                _subscribeToSpotOrderBookUpdate.Data.ConnectionLost += SubscribeToSpotOrderBookUpdate_ConnectionLost;
                _subscribeToSpotOrderBookUpdate.Data.ConnectionClosed += SubscribeToSpotOrderBookUpdate_ConnectionClosed;
            }

            if (_subscribeToFutureTradeUpdate != null && _subscribeToFutureTradeUpdate.Data != null)
            {
                _subscribeToFutureTradeUpdate.Data.ConnectionRestored += SubscribeToFutureTradeUpdate_ConnectionRestored;
                _subscribeToFutureTradeUpdate.Data.ConnectionLost += SubscribeToFutureTradeUpdate_ConnectionLost;
                _subscribeToFutureTradeUpdate.Data.ConnectionClosed += SubscribeToFutureTradeUpdate_ConnectionClosed;
            }

            if (_subscribeToFutureOrderBookUpdate != null && _subscribeToFutureOrderBookUpdate.Data != null)
            {
                _subscribeToFutureOrderBookUpdate.Data.ConnectionRestored += SubscribeToFutureOrderBookUpdate_ConnectionRestored;
                _subscribeToFutureOrderBookUpdate.Data.ConnectionLost += SubscribeToFutureOrderBookUpdate_ConnectionLost;
                _subscribeToFutureOrderBookUpdate.Data.ConnectionClosed += SubscribeToFutureOrderBookUpdate_ConnectionClosed;
            }

            // The flag is set even if every check above was skipped, so calling this before
            // subscribing means later calls wire nothing.
            _isInitPublicEvent = true;
        }

        /// <summary>
        /// Account-stream counterpart of InitPublicEvent, covering spot orders and balance plus
        /// futures orders, balance and positions. It has no once-only flag, so each call adds
        /// another copy of every handler to the current subscriptions, and later events then post
        /// their messages once per copy.
        /// </summary>
        public void InitPrivateEvent()
        {
            if (_subscribeToSpotUserOrderUpdate != null && _subscribeToSpotUserOrderUpdate.Data != null)
            {
                _subscribeToSpotUserOrderUpdate.Data.ConnectionRestored += SubscribeToSpotUserOrderUpdate_ConnectionRestored;
                _subscribeToSpotUserOrderUpdate.Data.ConnectionLost += SubscribeToSpotUserOrderUpdate_ConnectionLost;
                _subscribeToSpotUserOrderUpdate.Data.ConnectionClosed += SubscribeToSpotUserOrderUpdate_ConnectionClosed;
            }

            if (_subscribeToSpotBalanceUpdate != null && _subscribeToSpotBalanceUpdate.Data != null)
            {
                _subscribeToSpotBalanceUpdate.Data.ConnectionRestored += SubscribeToSpotBalanceUpdate_ConnectionRestored;
                _subscribeToSpotBalanceUpdate.Data.ConnectionLost += SubscribeToSpotBalanceUpdate_ConnectionLost;
                _subscribeToSpotBalanceUpdate.Data.ConnectionClosed += SubscribeToSpotBalanceUpdate_ConnectionClosed;
            }

            if (_subscribeToFutureUserOrderUpdate != null && _subscribeToFutureUserOrderUpdate.Data != null)
            {
                _subscribeToFutureUserOrderUpdate.Data.ConnectionRestored += SubscribeToFutureUserOrderUpdate_ConnectionRestored;
                _subscribeToFutureUserOrderUpdate.Data.ConnectionLost += SubscribeToFutureUserOrderUpdate_ConnectionLost;
                _subscribeToFutureUserOrderUpdate.Data.ConnectionClosed += SubscribeToFutureUserOrderUpdate_ConnectionClosed;
            }

            if (_subscribeToFutureBalanceUpdate != null && _subscribeToFutureBalanceUpdate.Data != null)
            {
                _subscribeToFutureBalanceUpdate.Data.ConnectionRestored += SubscribeToFutureBalanceUpdate_ConnectionRestored;
                _subscribeToFutureBalanceUpdate.Data.ConnectionLost += SubscribeToFutureBalanceUpdate_ConnectionLost;
                _subscribeToFutureBalanceUpdate.Data.ConnectionClosed += SubscribeToFutureBalanceUpdate_ConnectionClosed;
            }

            if (_subscribeToFuturePositionUpdate != null && _subscribeToFuturePositionUpdate.Data != null)
            {
                _subscribeToFuturePositionUpdate.Data.ConnectionRestored += SubscribeToFuturePositionUpdate_ConnectionRestored;
                _subscribeToFuturePositionUpdate.Data.ConnectionLost += SubscribeToFuturePositionUpdate_ConnectionLost;
                _subscribeToFuturePositionUpdate.Data.ConnectionClosed += SubscribeToFuturePositionUpdate_ConnectionClosed;
            }
        }

        /// <summary>
        /// Closed handlers only post a message; they leave the flags and the terminal state
        /// untouched.
        /// </summary>
        private void SubscribeToSpotBalanceUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedBalanceKey)}");
        }

        /// <summary>
        /// On loss, the queue gets a message, the account-level LostConnection flag is raised, the
        /// terminal is marked disconnected, and its connection-result event fires last, so
        /// listeners see IsConnect already false.
        /// </summary>
        private void SubscribeToSpotBalanceUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");

            LostConnection = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// The TimeSpan is the value the library passes with ConnectionRestored and is appended to
        /// the message. Only ReconnectEnd is set; LostConnection and the terminal's IsConnect are
        /// not changed here.
        /// </summary>
        private void SubscribeToSpotBalanceUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");

            ReconnectEnd = true;
        }

        private void SubscribeToSpotUserOrderUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionnClosedUserOrdersKey)}");
        }

        /// <summary>
        /// The spot order stream follows the same loss sequence as the balance stream and feeds the
        /// same account-level LostConnection flag.
        /// </summary>
        private void SubscribeToSpotUserOrderUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{SpotClassCode} : {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");

            LostConnection = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToSpotUserOrderUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");

            ReconnectEnd = true;
        }

        private void SubscribeToSpotOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
        }

        /// <summary>
        /// Market-data loss sets LostConnectionPublic instead of LostConnection, so the two kinds
        /// of drop can be told apart. It still marks the whole terminal disconnected.
        /// </summary>
        private void SubscribeToSpotOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");

            LostConnectionPublic = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Sets only the public restore flag.
        /// </summary>
        private void SubscribeToSpotOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");

            ReconnectEndPublic = true;
        }

        private void SubscribeToSpotTradeUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
        }

        private void SubscribeToSpotTradeUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");

            LostConnectionPublic = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToSpotTradeUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");

            ReconnectEndPublic = true;
        }

        /// <summary>
        /// Futures handlers mirror the spot ones but prefix messages with FutureClassCode; the
        /// localized keys are shared between the two markets.
        /// </summary>
        private void SubscribeToFuturePositionUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedPositionKey)}");
        }


        private void SubscribeToFuturePositionUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostPositionKey)}");

            LostConnection = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToFuturePositionUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredPositionKey)} {obj}");

            ReconnectEnd = true;
        }

        private void SubscribeToFutureBalanceUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedBalanceKey)}");
        }

        private void SubscribeToFutureBalanceUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostBalanceKey)}");

            LostConnection = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToFutureBalanceUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredBalanceKey)} {obj}");

            ReconnectEnd = true;
        }

        private void SubscribeToFutureUserOrderUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionnClosedUserOrdersKey)}");
        }

        /// <summary>
        /// Futures order loss counts as an account-stream event, so it sets LostConnection just
        /// like the spot order handler.
        /// </summary>
        private void SubscribeToFutureUserOrderUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostUserOrdersKey)}");

            LostConnection = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToFutureUserOrderUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredUserOrdersKey)} {obj}");

            ReconnectEnd = true;
        }

        private void SubscribeToFutureOrderBookUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedOrderBookKey)}");
        }

        /// <summary>
        /// Futures book loss is a market-data event and sets the public flag.
        /// </summary>
        private void SubscribeToFutureOrderBookUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostOrderBookKey)}");

            LostConnectionPublic = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        private void SubscribeToFutureOrderBookUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredOrderBookKey)} {obj}");

            ReconnectEndPublic = true;
        }

        private void SubscribeToFutureTradeUpdate_ConnectionClosed()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionClosedTradeKey)}");
        }

        private void SubscribeToFutureTradeUpdate_ConnectionLost()
        {
            _queueMessage.PostMessage($"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionLostTradeKey)}");

            LostConnectionPublic = true;

            _abstractTerminal.IsConnect = false;

            _abstractTerminal.BaseMon.Raise_ConnectionResultEvent();
        }

        /// <summary>
        /// Like every restore handler here, this one does not reset LostConnectionPublic or the
        /// terminal's IsConnect.
        /// </summary>
        private void SubscribeToFutureTradeUpdate_ConnectionRestored(TimeSpan obj)
        {
            _queueMessage.PostMessage(
                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorConnectionRestoredTradeKey)} {obj}");

            ReconnectEndPublic = true;
        }

        /// <summary>
        /// Closes every subscription on the client at once. The per-symbol id dictionaries and the
        /// result fields are not cleared, so they still hold the old ids afterwards.
        /// </summary>
        public async Task UnSubscribeAllAsync()
        {
            await _socketClient.UnsubscribeAllAsync();
        }

        /// <summary>
        /// Closes the five account streams one after another; each call skips a stream whose result
        /// field is null or failed. The fields keep their values, so a repeat call sends the same
        /// ids again.
        /// </summary>
        public async Task UnSubscriveToPrivateSocketAsync()
        {
            await UnSubscribeToSpotUserOrderUpdateAsync();
            await UnSubscribeToSpotBalanceUpdateAsync();

            await UnSubscribeToFutureUserOrderUpdateAsync();
            await UnSubscribeToFutureBalanceUpdateAsync();
            await UnSubscribeToFuturePositionUpdateAsync();
        }

        #region spot socket

        /// <summary>
        /// Subscribes to public spot trades one symbol at a time and posts every update batch to
        /// BufferSpotTrades. Symbols are processed sequentially, so a symbol that keeps failing
        /// delays the remaining symbols by its retries.
        /// </summary>
        public async Task SubsribeToSpotTradeUpdateAsync(IEnumerable<string> spotSymbols)
        {
            if (!spotSymbols.Any())
            {
                return;
            }

            // Example: for ["BTCUSDT", "ETHUSDT"] where only the second keeps failing, BTCUSDT
            // gets its id stored, ETHUSDT is tried ten times and reported, and the field ends
            // holding the ETHUSDT failure. A later InitPublicEvent would then wire nothing for
            // spot trades.
            foreach (var symbol in spotSymbols)
            {
                // The retry loop stops at the first success and otherwise waits 200 ms after each
                // failure. A symbol that fails all ten times costs ten attempts plus 10 x 200 ms =
                // 2 s of waiting, including a wait after the last attempt.
                for (var i = 0; i < 10; i++)
                {
                    // The field is overwritten on every attempt, so after the loop it holds either
                    // the success or the last failure for this symbol.
                    _subscribeToSpotTradeUpdate = await _socketClient.SpotApi.SubscribeToTradeUpdatesAsync(symbol, data =>
                    {
                        // Messages not flagged as updates are dropped, so only update pushes reach
                        // the buffer.
                        if (!data.IsUpdate.Value)
                        {
                            return;
                        }

                        // Select is lazy: the buffer receives a deferred query over data.Data, and
                        // the BitgetTradeUpdate objects are created anew each time a consumer
                        // enumerates it. The futures trade method calls ToList instead. Symbol
                        // comes from the message topic, or an empty string when the topic is null,
                        // not from the requested symbol.
                        var tradesData = data.Data.Select(s =>
                    new BitgetTradeUpdate
                    {
                        Price = s.Price,
                        Quantity = s.Quantity,
                        Side = s.Side,
                        Symbol = data.Topic ?? string.Empty,
                        Timestamp = s.Timestamp,
                    });

                        BufferSpotTrades.Post(tradesData);
                    });

                    // On success the subscription id is stored under the symbol. A repeat
                    // subscribe for the same symbol replaces the earlier id, so only the newest id
                    // remains recorded.
                    if (_subscribeToSpotTradeUpdate.Success)
                    {
                        if (!_dictionarySpotTradeUpdated.ContainsKey(symbol))
                        {
                            // TryAdd after the ContainsKey check, together with the indexer in the
                            // else branch, amounts to storing the newest id under the symbol.
                            _dictionarySpotTradeUpdated.TryAdd(symbol, _subscribeToSpotTradeUpdate.Data.Id);
                        }
                        else
                        {
                            _dictionarySpotTradeUpdated[symbol] = _subscribeToSpotTradeUpdate.Data.Id;
                        }
                        break;

                    }

                    await Task.Delay(200);
                }

                // Reached either after a success, where nothing happens, or after ten failures.
                // The failure text uses the translated message when the error code is in
                // _errorsSocketTranslate, and otherwise the raw code, which interpolates as empty
                // text when it is null.
                if (!_subscribeToSpotTradeUpdate.Success)
                {
                    if (_subscribeToSpotTradeUpdate.Error.Code != null &&
                        _errorsSocketTranslate.ContainsKey(_subscribeToSpotTradeUpdate.Error.Code.Value))
                    {
                        _queueMessage
                            .PostMessage(
                                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errorsSocketTranslate[_subscribeToSpotTradeUpdate.Error.Code.Value]} {symbol}");

                        // continue only skips the raw-code message below. Either way the loop
                        // moves on to the next symbol, so one failed symbol does not stop the
                        // others.
                        continue;
                    }

                    _queueMessage
                        .PostMessage(
                            $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_subscribeToSpotTradeUpdate.Error.Code} {symbol}");
                }
            }
        }

        /// <summary>
        /// Closes the stored subscription for each listed symbol and forgets its id; unknown
        /// symbols are ignored. The key is removed only after UnsubscribeAsync returns, so if that
        /// call throws, the id stays recorded.
        /// </summary>
        public async Task UnSubsribeToSpotTradeUpdateAsync(IEnumerable<string> spotSymbols)
        {
            foreach (var symbol in spotSymbols)
            {
                if (_dictionarySpotTradeUpdated.ContainsKey(symbol))
                {
                    await _socketClient.UnsubscribeAsync(_dictionarySpotTradeUpdated[symbol]);

                    _dictionarySpotTradeUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Same retry, id-tracking and reporting scheme as the trade method, but every ticker
        /// message is posted with no update filter.
        /// </summary>
        public async Task SubsribeToSpotTickerUpdateAsync(IEnumerable<string> spotSymbols)
        {
            if (!spotSymbols.Any())
            {
                return;
            }

            foreach (var symbol in spotSymbols)
            {
                for (var i = 0; i < 10; i++)
                {
                    _subscribeToSpotTickerUpdate = await _socketClient.SpotApi.SubscribeToTickerUpdatesAsync(symbol,
                        data =>
                        {
                            // Posts data.Data itself, one BitgetTickerUpdate per message.
                            BufferSpotTickers.Post(data.Data);
                        });

                    if (_subscribeToSpotTickerUpdate.Success)
                    {
                        if (!_dictionarySpotTickerUpdated.ContainsKey(symbol))
                        {
                            _dictionarySpotTickerUpdated.TryAdd(symbol, _subscribeToSpotTickerUpdate.Data.Id);
                        }
                        else
                        {
                            _dictionarySpotTickerUpdated[symbol] = _subscribeToSpotTickerUpdate.Data.Id;
                        }
                        break;

                    }

                    await Task.Delay(200);
                }

                if (!_subscribeToSpotTickerUpdate.Success)
                {
                    if (_subscribeToSpotTickerUpdate.Error.Code != null &&
                        _errorsSocketTranslate.ContainsKey(_subscribeToSpotTickerUpdate.Error.Code.Value))
                    {
                        _queueMessage
                            .PostMessage(
                                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errorsSocketTranslate[_subscribeToSpotTickerUpdate.Error.Code.Value]} {symbol}");

                        continue;
                    }

                    _queueMessage
                        .PostMessage(
                            $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_subscribeToSpotTickerUpdate.Error.Code} {symbol}");
                }
            }
        }

        /// <summary>
        /// Mirror of the trade unsubscribe, reading and pruning _dictionarySpotTickerUpdated.
        /// </summary>
        public async Task UnSubsribeToSpotTickerUpdateAsync(IEnumerable<string> spotSymbols)
        {
            foreach (var symbol in spotSymbols)
            {
                if (_dictionarySpotTickerUpdated.ContainsKey(symbol))
                {
                    await _socketClient.UnsubscribeAsync(_dictionarySpotTickerUpdated[symbol]);

                    _dictionarySpotTickerUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Order-book subscription per symbol, with 15 passed to the library along with the symbol.
        /// Retry, id storage and failure reporting match the trade method.
        /// </summary>
        public async Task SubscribeToSpotOrderBookUpdateAsync(IEnumerable<string> spotSymbols)
        {
            if (!spotSymbols.Any())
            {
                return;
            }

            foreach (var symbol in spotSymbols)
            {
                for (var i = 0; i < 10; i++)
                {
                    _subscribeToSpotOrderBookUpdate = await _socketClient.SpotApi.SubscribeToOrderBookUpdatesAsync(
                        symbol, 15,
                        data =>
                        {
                            // The library payload is copied into a BitgetOrderBookUpdate carrying
                            // asks, bids, timestamp and the message topic as the symbol. Spot and
                            // futures books therefore share one type in their buffers.
                            BufferSpotOrderBook.Post(new BitgetOrderBookUpdate
                            {
                                Asks = data.Data.Asks,
                                Bids = data.Data.Bids,
                                Timestamp = data.Data.Timestamp,
                                Symbol = data.Topic ?? string.Empty
                            });
                        });

                    if (_subscribeToSpotOrderBookUpdate.Success)
                    {
                        if (!_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                        {
                            _dictionarySpotOrderBookUpdated.TryAdd(symbol,
                                _subscribeToSpotOrderBookUpdate.Data.Id);
                        }
                        else
                        {
                            _dictionarySpotOrderBookUpdated[symbol] =
                                _subscribeToSpotOrderBookUpdate.Data.Id;
                        }
                        break;
                    }

                    await Task.Delay(200);
                }

                if (!_subscribeToSpotOrderBookUpdate.Success)
                {
                    if (_subscribeToSpotOrderBookUpdate.Error.Code != null &&
                        _errorsSocketTranslate.ContainsKey(_subscribeToSpotOrderBookUpdate.Error.Code.Value))
                    {
                        _queueMessage
                            .PostMessage(
                                $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}, {_errorsSocketTranslate[_subscribeToSpotOrderBookUpdate.Error.Code.Value]} {symbol}");

                        continue;
                    }

                    _queueMessage
                        .PostMessage(
                            $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}, {_subscribeToSpotOrderBookUpdate.Error.Code} {symbol}");
                }
            }
        }

        public async Task UnSubscribeToSpotOrderBookUpdateAsync(IEnumerable<string> spotSymbols)
        {
            foreach (var symbol in spotSymbols)
            {
                if (_dictionarySpotOrderBookUpdated.ContainsKey(symbol))
                {
                    await _socketClient.UnsubscribeAsync(_dictionarySpotOrderBookUpdated[symbol]);

                    _dictionarySpotOrderBookUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Spot account order stream: a single subscription with no symbol list, retried like the
        /// market streams, posting each batch of order updates to BufferSpotUserOrder. The result
        /// stays in _subscribeToSpotUserOrderUpdate for InitPrivateEvent and for unsubscribing.
        /// </summary>
        public async Task SubscribeToSpotUserOrderUpdateAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToSpotUserOrderUpdate =
                    await _socketClient.SpotApi.SubscribeToOrderUpdatesAsync(data =>
                    {
                        BufferSpotUserOrder.Post(data.Data);
                    });

                if (_subscribeToSpotUserOrderUpdate.Success)
                {
                    break;
                }

                await Task.Delay(200);
            }

            // The return after the translated message is what keeps the raw-code message from also
            // being posted.
            if (!_subscribeToSpotUserOrderUpdate.Success)
            {
                if (_subscribeToSpotUserOrderUpdate.Error.Code != null &&
                    _errorsSocketTranslate.ContainsKey(_subscribeToSpotUserOrderUpdate.Error.Code.Value))
                {
                    _queueMessage
                        .PostMessage(
                            $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_errorsSocketTranslate[_subscribeToSpotUserOrderUpdate.Error.Code.Value]}");

                    return;
                }

                _queueMessage
                    .PostMessage(
                        $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_subscribeToSpotUserOrderUpdate.Error.Code}");

            }
        }

        /// <summary>
        /// Unsubscribes by the id in the stored result; nothing happens if subscribe was never
        /// called or never succeeded. The field is not cleared afterwards.
        /// </summary>
        public async Task UnSubscribeToSpotUserOrderUpdateAsync()
        {
            if (_subscribeToSpotUserOrderUpdate != null && _subscribeToSpotUserOrderUpdate.Data != null)
            {
                await _socketClient.UnsubscribeAsync(_subscribeToSpotUserOrderUpdate.Data.Id);
            }
        }

        /// <summary>
        /// Spot balance stream, using the same single-subscription pattern as spot orders; every
        /// balance batch goes to BufferSpotBalance.
        /// </summary>
        public async Task SubscribeToSpotBalanceUpdateAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToSpotBalanceUpdate = await _socketClient.SpotApi.SubscribeToBalanceUpdatesAsync(
                    data =>
                    {
                        BufferSpotBalance.Post(data.Data);
                    });

                if (_subscribeToSpotBalanceUpdate.Success)
                {
                    // break leaves the loop with the successful result in the field, so the
                    // failure block below is skipped.
                    break;
                }

                await Task.Delay(200);
            }

            if (!_subscribeToSpotBalanceUpdate.Success)
            {
                if (_subscribeToSpotBalanceUpdate.Error.Code != null &&
                    _errorsSocketTranslate.ContainsKey(_subscribeToSpotBalanceUpdate.Error.Code.Value))
                {
                    _queueMessage
                        .PostMessage(
                            $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_errorsSocketTranslate[_subscribeToSpotBalanceUpdate.Error.Code.Value]}");

                    return;
                }

                _queueMessage
                    .PostMessage(
                        $"{SpotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_subscribeToSpotBalanceUpdate.Error.Code}");

            }
        }

        public async Task UnSubscribeToSpotBalanceUpdateAsync()
        {
            if (_subscribeToSpotBalanceUpdate != null && _subscribeToSpotBalanceUpdate.Data != null)
            {
                await _socketClient.UnsubscribeAsync(_subscribeToSpotBalanceUpdate.Data.Id);
            }
        }
        #endregion


        #region future socket
        /// <summary>
        /// Futures account orders are requested for BitgetInstrumentType.Mix and posted as batches
        /// to BufferFutureUserOrder. Retry and reporting match the spot account streams.
        /// </summary>
        public async Task SubscribeToFutureUserOrderUpdateAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToFutureUserOrderUpdate = await _socketClient.FuturesApi.SubscribeToOrderUpdatesAsync(
                    BitgetInstrumentType.Mix,
                    data =>
                    {
                        BufferFutureUserOrder.Post(data.Data);
                    });

                if (_subscribeToFutureUserOrderUpdate.Success)
                {
                    break;
                }

                await Task.Delay(200);
            }

            if (!_subscribeToFutureUserOrderUpdate.Success)
            {
                if (_subscribeToFutureUserOrderUpdate.Error.Code != null &&
                    _errorsSocketTranslate.ContainsKey(_subscribeToFutureUserOrderUpdate.Error.Code.Value))
                {
                    _queueMessage
                        .PostMessage(
                            $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_errorsSocketTranslate[_subscribeToFutureUserOrderUpdate.Error.Code.Value]}");

                    return;
                }

                _queueMessage
                    .PostMessage(
                        $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrdersKey)}, {_subscribeToFutureUserOrderUpdate.Error.Code}");
            }
        }

        /// <summary>
        /// Same guard as the spot account unsubscribes: a missing or failed result means there is
        /// no id to close.
        /// </summary>
        public async Task UnSubscribeToFutureUserOrderUpdateAsync()
        {
            if (_subscribeToFutureUserOrderUpdate != null && _subscribeToFutureUserOrderUpdate.Data != null)
            {
                await _socketClient.UnsubscribeAsync(_subscribeToFutureUserOrderUpdate.Data.Id);
            }
        }

        /// <summary>
        /// Futures balances use the same Mix instrument type and retry scheme and feed
        /// BufferFutureBalance.
        /// </summary>
        public async Task SubscribeToFutureBalanceUpdateAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToFutureBalanceUpdate = await _socketClient.FuturesApi.SubscribeToBalanceUpdatesAsync(
                    BitgetInstrumentType.Mix,
                    data =>
                    {
                        BufferFutureBalance.Post(data.Data);
                    });

                if (_subscribeToFutureBalanceUpdate.Success)
                {
                    break;
                }

                await Task.Delay(200);
            }

            if (!_subscribeToFutureBalanceUpdate.Success)
            {
                if (_subscribeToFutureBalanceUpdate.Error.Code != null &&
                    _errorsSocketTranslate.ContainsKey(_subscribeToFutureBalanceUpdate.Error.Code.Value))
                {
                    _queueMessage
                        .PostMessage(
                            $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_errorsSocketTranslate[_subscribeToFutureBalanceUpdate.Error.Code.Value]}");

                    return;
                }

                _queueMessage
                    .PostMessage(
                        $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeBalanceKey)}, {_subscribeToFutureBalanceUpdate.Error.Code}");

            }
        }

        public async Task UnSubscribeToFutureBalanceUpdateAsync()
        {
            if (_subscribeToFutureBalanceUpdate != null && _subscribeToFutureBalanceUpdate.Data != null)
            {
                await _socketClient.UnsubscribeAsync(_subscribeToFutureBalanceUpdate.Data.Id);
            }
        }

        /// <summary>
        /// Futures positions use the Mix instrument type and feed BufferFuturePosition; failures
        /// are reported with the position error key.
        /// </summary>
        public async Task SubscribeToFuturePositionUpdateAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                _subscribeToFuturePositionUpdate = await _socketClient.FuturesApi.SubscribeToPositionUpdatesAsync(
                    BitgetInstrumentType.Mix,
                    data =>
                    {
                        BufferFuturePosition.Post(data.Data);
                    });

                if (_subscribeToFuturePositionUpdate.Success)
                {
                    break;
                }

                await Task.Delay(200);
            }

            if (!_subscribeToFuturePositionUpdate.Success)
            {
                if (_subscribeToFuturePositionUpdate.Error.Code != null &&
                    _errorsSocketTranslate.ContainsKey(_subscribeToFuturePositionUpdate.Error.Code.Value))
                {
                    _queueMessage
                        .PostMessage(
                            $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)}, {_errorsSocketTranslate[_subscribeToFuturePositionUpdate.Error.Code.Value]}");

                    return;
                }

                _queueMessage
                    .PostMessage(
                        $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribePositionKey)}, {_subscribeToFuturePositionUpdate.Error.Code}");

            }
        }

        public async Task UnSubscribeToFuturePositionUpdateAsync()
        {
            if (_subscribeToFuturePositionUpdate != null && _subscribeToFuturePositionUpdate.Data != null)
            {
                await _socketClient.UnsubscribeAsync(_subscribeToFuturePositionUpdate.Data.Id);
            }
        }

        /// <summary>
        /// Futures trade stream per symbol, following the same flow as the spot trade method,
        /// including the update-only filter and topic-based symbol.
        /// </summary>
        public async Task SubsribeToFutureTradeUpdateAsync(IEnumerable<string> futureSymbols)
        {
            if (!futureSymbols.Any())
            {
                return;
            }

            foreach (var symbol in futureSymbols)
            {
                for (var i = 0; i < 10; i++)
                {
                    _subscribeToFutureTradeUpdate = await _socketClient.FuturesApi.SubscribeToTradeUpdatesAsync(symbol, data =>
                    {
                        if (!data.IsUpdate.Value)
                        {
                            return;
                        }

                        // ToList materializes the batch before posting, so consumers get a fixed
                        // list built once per message, unlike the spot trade buffer's deferred
                        // query.
                        BufferFutureTrades.Post(data.Data
                            .Select(x => new BitgetTradeUpdate
                            {
                                Price = x.Price,
                                Quantity = x.Quantity,
                                Side = x.Side,
                                Symbol = data.Topic ?? string.Empty,
                                Timestamp = x.Timestamp,
                            }).ToList()
                        );
                    });

                    // Id handling matches the spot trade method: add on the first success,
                    // overwrite on a later one.
                    if (_subscribeToFutureTradeUpdate.Success)
                    {
                        if (!_dictionaryFutureTradeUpdated.ContainsKey(symbol))
                        {
                            _dictionaryFutureTradeUpdated.TryAdd(symbol, _subscribeToFutureTradeUpdate.Data.Id);
                        }
                        else
                        {
                            _dictionaryFutureTradeUpdated[symbol] = _subscribeToFutureTradeUpdate.Data.Id;
                        }

                        break;
                    }

                    await Task.Delay(200);
                }

                if (!_subscribeToFutureTradeUpdate.Success)
                {
                    if (_subscribeToFutureTradeUpdate.Error.Code != null &&
                        _errorsSocketTranslate.ContainsKey(_subscribeToFutureTradeUpdate.Error.Code.Value))
                    {
                        _queueMessage
                            .PostMessage(
                                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errorsSocketTranslate[_subscribeToFutureTradeUpdate.Error.Code.Value]} {symbol}");

                        continue;
                    }

                    _queueMessage
                        .PostMessage(
                            $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_subscribeToFutureTradeUpdate.Error.Code} {symbol}");
                }
            }
        }

        /// <summary>
        /// Closes each recorded futures trade subscription and removes its key; symbols without a
        /// stored id are skipped.
        /// </summary>
        public async Task UnSubsribeToFutureTradeUpdateAsync(IEnumerable<string> futureSymbols)
        {
            foreach (var symbol in futureSymbols)
            {
                if (_dictionaryFutureTradeUpdated.ContainsKey(symbol))
                {
                    await _socketClient.UnsubscribeAsync(_dictionaryFutureTradeUpdated[symbol]);

                    _dictionaryFutureTradeUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Futures ticker per symbol; each BitgetFuturesTickerUpdate is posted unchanged to
        /// BufferFutureTickers.
        /// </summary>
        public async Task SubsribeToFutureTickerUpdateAsync(IEnumerable<string> futureSymbols)
        {
            if (!futureSymbols.Any())
            {
                return;
            }

            foreach (var symbol in futureSymbols)
            {
                for (var i = 0; i < 10; i++)
                {
                    _subscribeToFutureTickerUpdate = await _socketClient.FuturesApi.SubscribeToTickerUpdatesAsync(symbol,
                        data =>
                        {
                            BufferFutureTickers.Post(data.Data);
                        });

                    if (_subscribeToFutureTickerUpdate.Success)
                    {
                        if (!_dictionaryFutureTickerUpdated.ContainsKey(symbol))
                        {
                            _dictionaryFutureTickerUpdated.TryAdd(symbol, _subscribeToFutureTickerUpdate.Data.Id);
                        }
                        else
                        {
                            _dictionaryFutureTickerUpdated[symbol] = _subscribeToFutureTickerUpdate.Data.Id;
                        }
                        break;

                    }

                    await Task.Delay(200);
                }

                if (!_subscribeToFutureTickerUpdate.Success)
                {
                    if (_subscribeToFutureTickerUpdate.Error.Code != null &&
                        _errorsSocketTranslate.ContainsKey(_subscribeToFutureTickerUpdate.Error.Code.Value))
                    {
                        _queueMessage
                            .PostMessage(
                                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_errorsSocketTranslate[_subscribeToFutureTickerUpdate.Error.Code.Value]} {symbol}");

                        continue;
                    }

                    _queueMessage
                        .PostMessage(
                            $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeDealsKey)}, {_subscribeToFutureTickerUpdate.Error.Code} {symbol}");
                }
            }
        }

        public async Task UnSubsribeToFutureTickerUpdateAsync(IEnumerable<string> futureSymbols)
        {
            foreach (var symbol in futureSymbols)
            {
                if (_dictionaryFutureTickerUpdated.ContainsKey(symbol))
                {
                    await _socketClient.UnsubscribeAsync(_dictionaryFutureTickerUpdated[symbol]);

                    _dictionaryFutureTickerUpdated.TryRemove(symbol, out _);
                }
            }
        }

        /// <summary>
        /// Futures order book per symbol, converted to the shared BitgetOrderBookUpdate type and
        /// posted to BufferFutureOrderBook.
        /// </summary>
        public async Task SubscribeToFutureOrderBookUpdateAsync(IEnumerable<string> futureSymbols)
        {
            if (!futureSymbols.Any())
            {
                return;
            }

            foreach (var symbol in futureSymbols)
            {
                for (var i = 0; i < 10; i++)
                {
                    _subscribeToFutureOrderBookUpdate = await _socketClient.FuturesApi.SubscribeToOrderBookUpdatesAsync(
                        symbol, 15,
                        data =>
                        {
                            BufferFutureOrderBook.Post(new BitgetOrderBookUpdate
                            {
                                Asks = data.Data.Asks,
                                Bids = data.Data.Bids,
                                Timestamp = data.Data.Timestamp,
                                Symbol = data.Topic ?? string.Empty
                            });
                        });

                    if (_subscribeToFutureOrderBookUpdate.Success)
                    {
                        if (!_dictionaryFutureOrderBookUpdated.ContainsKey(symbol))
                        {
                            _dictionaryFutureOrderBookUpdated.TryAdd(symbol,
                                _subscribeToFutureOrderBookUpdate.Data.Id);
                        }
                        else
                        {
                            _dictionaryFutureOrderBookUpdated[symbol] =
                                _subscribeToFutureOrderBookUpdate.Data.Id;
                        }
                        break;

                    }

                    await Task.Delay(200);
                }

                // Failure text for futures books uses the order-book key with the futures prefix.
                // As elsewhere, continue moves on to the next symbol.
                if (!_subscribeToFutureOrderBookUpdate.Success)
                {
                    if (_subscribeToFutureOrderBookUpdate.Error.Code != null &&
                        _errorsSocketTranslate.ContainsKey(_subscribeToFutureOrderBookUpdate.Error.Code.Value))
                    {
                        _queueMessage
                            .PostMessage(
                                $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}, {_errorsSocketTranslate[_subscribeToFutureOrderBookUpdate.Error.Code.Value]} {symbol}");

                        continue;
                    }

                    _queueMessage
                        .PostMessage(
                            $"{FutureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorSubscribeOrderBookKey)}, {_subscribeToFutureOrderBookUpdate.Error.Code} {symbol}");
                }
            }
        }

        /// <summary>
        /// Closes the recorded futures book subscription for each listed symbol and drops its id,
        /// leaving the other symbols' book streams running.
        /// </summary>
        public async Task UnSubscribeToFutureOrderBookUpdateAsync(IEnumerable<string> futureSymbols)
        {
            foreach (var symbol in futureSymbols)
            {
                if (_dictionaryFutureOrderBookUpdated.ContainsKey(symbol))
                {
                    await _socketClient.UnsubscribeAsync(_dictionaryFutureOrderBookUpdated[symbol]);

                    _dictionaryFutureOrderBookUpdated.TryRemove(symbol, out _);
                }
            }
        }

        #endregion
    }
}
