/*
 * Wraps one websocket client that streams market data and account data, turning each incoming
 * message into the connector's own model objects and handing it to a callback the caller supplies,
 * while a second callback reports whether the subscribe call succeeded. Order book, trade,
 * instrument and quote subscriptions are tracked per symbol in four maps of subscription ids,
 * which let repeat calls return early and let the unsubscribe methods close the right stream. The
 * latest result of each subscription kind is kept in a field, so SubscribeToPublicEvents and
 * SubscribeToPrivateEvents only attach connection handlers to streams that were opened before they
 * are called. A JWT from the shared JwtService is passed on each subscribe call and is also pushed
 * into the client whenever that service raises its token event.
 */
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using Invia.Net.Clients;
using System;
using System.Collections.Concurrent;
using Invia.Net.Enums;
using Invia.Net.Objects.Models.Socket;
using Invia.Net.Objects;
using Connector.Logger;
using CryptoExchange.Net.Sockets;
using Connector.Drateza.Enums;
using System.Threading;
using System.Threading.Tasks;
using Connector.Drateza.Models;
using Invia.Net.Objects.Models.Rest;
using System.Linq;
using Connector.Drateza.Interfaces;

namespace Connector.Drateza.Services
{
    public class SocketService: ISocketService
    {
        #region Declarations

        /// <summary>
        /// Created once in the constructor; every subscription and unsubscription in this class
        /// goes through this single client.
        /// </summary>
        private readonly InviaSocketClient _socketClient;
        private readonly JwtService _jwtService;

        /// <summary>
        /// Each holds the result of the most recent subscribe call of its kind and is overwritten
        /// by the next one, so the event-hookup methods only ever see the newest stream of each
        /// kind. All are null until the matching subscribe method has run.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToOrderBook;
        private CallResult<UpdateSubscription> _subscribedToTrade;
        private CallResult<UpdateSubscription> _subscribedToInstrument;
        private CallResult<UpdateSubscription> _subscribedToQuote;

        /// <summary>
        /// Account streams have no per-symbol map and no unsubscribe method here; only the last
        /// result of each is kept.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToUserTrade;
        private CallResult<UpdateSubscription> _subscribedToUserOrder;
        private CallResult<UpdateSubscription> _subscribedToUserBalance;
        private CallResult<UpdateSubscription> _subscribedToUserPosition;

        /// <summary>
        /// Each map links a symbol to the id the client returned for its stream. UnsubscribeAsync
        /// needs that id, and the early returns in the subscribe methods depend on the key being
        /// present. The maps are concurrent dictionaries, so they can be read and written from more
        /// than one thread.
        /// </summary>
        private ConcurrentDictionary<string, int> _instrumnetOrderBookSocketId; //OB - Order book
        private ConcurrentDictionary<string, int> _instrumnetTradeSocketId; //TRD - Trade
        private ConcurrentDictionary<string, int> _instrumnetInstrumentSocketId; //INFO - Instrument Info
        private ConcurrentDictionary<string, int> _instrumnetQuoteSocketId; //Q - Quotes
        #endregion

        #region Constructor

        /// <summary>
        /// The constructor wires the token event before building the client, so a token raised
        /// later reaches the client's streams.
        /// </summary>
        public SocketService(JwtService jwtService)
        {
            _jwtService = jwtService;
            // From here on, every token the JwtService raises is forwarded to the streams through
            // HandleJwtToken.
            _jwtService.HandleJwtToken += HandleJwtToken;

            // The credentials take Token and Account as they are at this moment. AutoReconnect
            // lets the client restore dropped connections itself, and the ConnectionLost and
            // ConnectionRestored events forwarded below come from that behaviour.
            var options = new InviaSocketClientOptions
            {
                ApiCredentials  = new ApiCredentials(_jwtService.Token, _jwtService.Account),
                AutoReconnect = true,

            };

            _socketClient = new InviaSocketClient(options);

            // All four maps start empty, so the first subscribe call for any symbol always reaches
            // the client.
            _instrumnetOrderBookSocketId = new ConcurrentDictionary<string, int>();
            _instrumnetTradeSocketId = new ConcurrentDictionary<string, int>();
            _instrumnetQuoteSocketId = new ConcurrentDictionary<string, int>();
            _instrumnetInstrumentSocketId = new ConcurrentDictionary<string, int>();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Called only by the JwtService event. It replaces the token the streams use and does not
        /// change the ApiCredentials set in the constructor.
        /// </summary>
        private void HandleJwtToken(string jwtToken)
        {
            _socketClient.Streams.SetJwtToken(jwtToken);
        }
        #endregion
#nullable enable

        #region public events

        /// <summary>
        /// Every Lost and Activity event in this class is raised with true. The Restored events
        /// carry the TimeSpan the client reported with the restore.
        /// </summary>
        public event Action<bool>? LostTradeConnection;
        public event Action<TimeSpan>? RestoredTradeConnection;
        public event Action<bool>? LostOrderBookConnection;
        public event Action<TimeSpan>? RestoredOrderBookConnection;
        public event Action<bool>? LostUserAccountConnection;
        public event Action<TimeSpan>? RestoredUserAccountConnection;
        /// <summary>
        /// Only the trade stream feeds the two activity events; no other subscription raises them.
        /// </summary>
        public event Action<bool>? ActivityPaused;
        public event Action<bool>? ActivityUnPaused;
        public event Action<bool>? LostInstrumentConnection;
        public event Action<TimeSpan>? RestoredInstrumentConnection;

        #endregion

        #region socket methods

        /// <summary>
        /// Opens one order book stream per symbol. Each message is turned into an
        /// InviaAlgoOrderBook whose Symbol comes from the message topic, and the result is reported
        /// through handleResultSubscribe.
        /// </summary>
        public async Task SubscribeToOrderBookAsync(
            string symbol,
            string exchange,
            Action<InviaAlgoOrderBook> handleOrderBook,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            // A symbol that already has an order book stream is skipped, and in that case
            // handleResultSubscribe is not called at all.
            if (_instrumnetOrderBookSocketId.ContainsKey(symbol))
                return;

            _subscribedToOrderBook = await _socketClient.Streams.SubscribeToOrderBookAsync(
                symbol,
                InviaExchange.InnerMarket,
                20,
                _jwtService.GetJwtToken(),
                (data) =>
                {
                    // Messages without a payload are dropped, and neither callback is told about
                    // them.
                    if (data.Data.Data == null)
                    { return; }

                    // Prices and quantities are cast to double, and both sides keep the order they
                    // arrive in. A null topic becomes an empty symbol.
                    handleOrderBook?.Invoke(new InviaAlgoOrderBook
                    {
                        Symbol = data.Topic ?? string.Empty,
                        Asks = data.Data.Data.Asks.Select(x => new InviaOrderBookEntry
                        {
                            Price = (double)x.Price,
                            Quantity = (double)x.Quantity
                        }).ToList(),
                        Bids = data.Data.Data.Bids.Select(x => new InviaOrderBookEntry
                        {
                            Price = (double)x.Price,
                            Quantity = (double)x.Quantity
                        }).ToList(),
                    });
                },
                token);

            // The id is recorded only on success, so a failed call leaves the symbol free for a
            // later attempt.
            if (_subscribedToOrderBook.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo
                {
                    IsSuccess = true
                });

                // Storing the id lets UnsubscribeFromOrderBookAsync close this stream and makes
                // later calls for the same symbol return early.
                if (!_instrumnetOrderBookSocketId.ContainsKey(symbol))
                    _instrumnetOrderBookSocketId.TryAdd(symbol, _subscribedToOrderBook.Data.Id);
                else
                    _instrumnetOrderBookSocketId[symbol] = _subscribedToOrderBook.Data.Id;
            }
            else
            {
                // A failure with no Error object is reported with an empty message rather than a
                // null one.
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToOrderBook.Error != null ? _subscribedToOrderBook.Error.Message : string.Empty
                });
            }
        }

        /// <summary>
        /// Unlike the other market-data methods, this has no early return for an already subscribed
        /// symbol, so each call makes a new subscription, the map keeps only the newest id and the
        /// earlier stream is closed.
        /// </summary>
        public async Task SubscribeToInstrumentsUpdatesAsync(
            string symbol,
            string exchange,
            string instrumentGroup,
            Action<InviaAlgoInstrument> handleTrade,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            _subscribedToInstrument = await _socketClient.Streams.SubscribeToInstrumentsUpdatesAsync(symbol,
                InviaExchange.InnerMarket,
                instrumentGroup,
                _jwtService.GetJwtToken(),
                (data) =>
                {
                    if (data.Data.Data == null)
                    { return; }

                    // Missing price limits and margins become 0, so a 0 here can mean either an
                    // actual zero or no value at all. A status of Unknown is reported as Trading.
                    handleTrade?.Invoke(new InviaAlgoInstrument
                    {
                        Symbol = data.Data.Data.Symbol,
                        MinPrice = Convert.ToDouble(data.Data.Data.PriceMin ?? 0),
                        MaxPrice = Convert.ToDouble(data.Data.Data.PriceMax ?? 0),
                        Board = data.Data.Data.Board,
                        TradingStatus = data.Data.Data.TradingStatus == InviaTradingStatus.Unknown ? InviaTradingStatus.Trading : data.Data.Data.TradingStatus,
                        MarginBuy = Convert.ToDouble(data.Data.Data.MarginBuy ?? 0),
                        MarginSell = Convert.ToDouble(data.Data.Data.MarginSell ?? 0)
                    });
                },
                token);

            if (_subscribedToInstrument.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo
                {
                    IsSuccess = true
                });

                // On the first success the id is added. On a repeat success the new id is stored
                // before the old stream is closed, so the map points at the live stream even if
                // UnsubscribeAsync throws.
                if (!_instrumnetInstrumentSocketId.ContainsKey(symbol))
                    _instrumnetInstrumentSocketId.TryAdd(symbol, _subscribedToInstrument.Data.Id);
                else
                {
                    var previousId = _instrumnetInstrumentSocketId[symbol];
                    _instrumnetInstrumentSocketId[symbol] = _subscribedToInstrument.Data.Id;
                    await _socketClient.UnsubscribeAsync(previousId);
                }
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo
                {
                    IsSuccess = false,
                    Message = _subscribedToInstrument.Error != null ? _subscribedToInstrument.Error.Message : string.Empty
                });
            }
        }

        public async Task SubscribeToTradeAsync(
            string symbol,
            string exchange,
            string instrumentGroup,
            Action<InviaAlgoTrade> handleTrade,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            // As with the order book, a symbol that already has a trade stream returns at once
            // without calling either callback.
            if (_instrumnetTradeSocketId.ContainsKey(symbol))
                return;

            _subscribedToTrade = await _socketClient.Streams.SubscribeToTradeUpdatesAsync(
                symbol,
                InviaExchange.InnerMarket,
                instrumentGroup,
                false,
                _jwtService.GetJwtToken(),
                (data) =>
                {
                    if (data.Data.Data == null)
                    { return; }

                    // Any side other than Buy is mapped to Sell. Quantity becomes Amount, and the
                    // trade timestamp is passed through unchanged.
                    handleTrade?.Invoke(new InviaAlgoTrade()
                    {
                        Symbol = data.Data.Data.Symbol,
                        Amount = (double)data.Data.Data.Quantity,
                        Price = (double)data.Data.Data.Price,
                        TradeTime = data.Data.Data.Timestamp,
                        Board = data.Data.Data.Board,
                        Side = data.Data.Data.Side == InviaSide.Buy ? InviaDirection.Buy : InviaDirection.Sell
                    });
                },
                token);

            // After success the id is kept under the symbol, and UnsubscribeFromTradeAsync later
            // uses it.
            if (_subscribedToTrade.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = true
                });

                if (!_instrumnetTradeSocketId.ContainsKey(symbol))
                    _instrumnetTradeSocketId.TryAdd(symbol, _subscribedToTrade.Data.Id);
                else
                    _instrumnetTradeSocketId[symbol] = _subscribedToTrade.Data.Id;
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToTrade.Error != null ? _subscribedToTrade.Error.Message : string.Empty
                });
            }
        }

        public async Task SubscribeToQuoteAsync(
            string symbol,
            string exchange,
            string instrumentGroup,
            Action<InviaAlgoQuote> handleQuote,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            // A repeat call for a symbol that already has a quote stream does nothing and reports
            // nothing.
            if (_instrumnetQuoteSocketId.ContainsKey(symbol))
                return;

            _subscribedToQuote = await _socketClient.Streams.SubscribeToQuotesUpdatesAsync(
                symbol,
                InviaExchange.InnerMarket,
                instrumentGroup,
                _jwtService.GetJwtToken(),
                (data) =>
                {
                    if (data.Data.Data == null)
                    { return; }

                    // LastPrice is converted as it arrives, while a missing best ask or best bid
                    // becomes 0. For example, a book with bids but no asks gives BestAsk = 0.
                    handleQuote?.Invoke(new InviaAlgoQuote
                    {
                        Symbol = data.Data.Data.Symbol,
                        LastPrice = Convert.ToDouble(data.Data.Data.LastPrice),
                        BestAsk = Convert.ToDouble(data.Data.Data.BestAsk ?? 0),
                        BestBid = Convert.ToDouble(data.Data.Data.BestBid ?? 0),
                        Time = data.Data.Data.LastPriceTimestamp
                    });
                },
                token);

            if (_subscribedToQuote.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = true
                });

                if (!_instrumnetQuoteSocketId.ContainsKey(symbol))
                    _instrumnetQuoteSocketId.TryAdd(symbol, _subscribedToQuote.Data.Id);
                else
                    _instrumnetQuoteSocketId[symbol] = _subscribedToQuote.Data.Id;
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToQuote.Error != null ? _subscribedToQuote.Error.Message : string.Empty
                });
            }
        }

        /// <summary>
        /// Must be called after the market-data subscribe methods. It attaches handlers only to the
        /// trade, order book and instrument streams that exist at call time, and quote streams get
        /// none. Each call adds another set of handlers.
        /// </summary>
        public void SubscribeToPublicEvents()
        {
            // The Data check covers failed subscriptions, whose result has no UpdateSubscription
            // to attach to.
            if (_subscribedToTrade != null && _subscribedToTrade.Data != null)
            {
                _subscribedToTrade.Data.ConnectionLost += SubscribedToTrade_ConnectionLost;
                _subscribedToTrade.Data.ConnectionRestored += SubscribedToTrade_ConnectionRestored;
                // Pause and unpause notices are taken only from the trade stream.
                _subscribedToTrade.Data.ActivityPaused += SubscribeToTrade_ActivityPaused;
                _subscribedToTrade.Data.ActivityUnpaused += SubscribeToTrade_ActivityUnPaused;
            }

            if (_subscribedToOrderBook != null && _subscribedToOrderBook.Data != null)
            {
                _subscribedToOrderBook.Data.ConnectionLost += SubscribedToOrderBook_ConnectionLost;
                _subscribedToOrderBook.Data.ConnectionRestored += SubscribedToOrderBook_ConnectionRestored;
            }

            if (_subscribedToInstrument != null && _subscribedToInstrument.Data != null)
            {
                _subscribedToInstrument.Data.ConnectionLost += SubscribedToInstrument_ConnectionLost;
                _subscribedToInstrument.Data.ConnectionRestored += SubscribedToInstrument_ConnectionRestored;
            }
        }

        /// <summary>
        /// Only the user order stream is watched, so LostUserAccountConnection and
        /// RestoredUserAccountConnection follow that stream alone, not trades, balance or
        /// positions.
        /// </summary>
        public void SubscribeToPrivateEvents()
        {
            if (_subscribedToUserOrder != null && _subscribedToUserOrder.Data != null)
            {
                _subscribedToUserOrder.Data.ConnectionLost += SubscribedToUserOrder_ConnectionLost;
                _subscribedToUserOrder.Data.ConnectionRestored += SubscribedToUserOrder_ConnectionRestored;
            }
        }

        /// <summary>
        /// The private handlers below only relay the client's notice to the matching public event.
        /// A lost connection is reported as true, and a restore passes on the client's TimeSpan
        /// unchanged.
        /// </summary>
        private void SubscribedToUserOrder_ConnectionRestored(TimeSpan obj)
        {
            RestoredUserAccountConnection?.Invoke(obj);
        }

        private void SubscribedToUserOrder_ConnectionLost()
        {
            LostUserAccountConnection?.Invoke(true);
        }

        private void SubscribedToOrderBook_ConnectionRestored(TimeSpan span)
        {
            RestoredOrderBookConnection?.Invoke(span);
        }

        private void SubscribedToTrade_ConnectionRestored(TimeSpan span)
        {
            RestoredTradeConnection?.Invoke(span);
        }

        private void SubscribedToInstrument_ConnectionRestored(TimeSpan span)
        {
            RestoredInstrumentConnection?.Invoke(span);
        }

        private void SubscribedToInstrument_ConnectionLost()
        {
            LostInstrumentConnection?.Invoke(true);
        }

        private void SubscribedToOrderBook_ConnectionLost()
        {
            LostOrderBookConnection?.Invoke(true);
        }

        private void SubscribedToTrade_ConnectionLost()
        {
            LostTradeConnection?.Invoke(true);
        }

        private void SubscribeToTrade_ActivityPaused()
        {
            ActivityPaused?.Invoke(true);
        }

        private void SubscribeToTrade_ActivityUnPaused()
        {
            ActivityUnPaused?.Invoke(true);
        }

        /// <summary>
        /// Does nothing when the symbol has no quote stream recorded.
        /// </summary>
        public async Task UnsubscribeFromQuotesAsync(string symbol)
        {
            if (_instrumnetQuoteSocketId.ContainsKey(symbol))
            {
                // The entry is removed only after the awaited unsubscribe finishes, so if the call
                // throws the id stays in the map.
                await _socketClient.UnsubscribeAsync(_instrumnetQuoteSocketId[symbol]);
                _instrumnetQuoteSocketId.TryRemove(symbol, out int _);
            }
        }

        /// <summary>
        /// Same pattern for instruments: close the recorded stream, then forget its id so the next
        /// subscribe call for the symbol opens a fresh one.
        /// </summary>
        public async Task UnsubscribeFromInstrumentAsync(string symbol)
        {
            if (_instrumnetInstrumentSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetInstrumentSocketId[symbol]);
                _instrumnetInstrumentSocketId.TryRemove(symbol, out int _);
            }
        }

        /// <summary>
        /// Removing the trade id here is what lets SubscribeToTradeAsync get past its early return
        /// for this symbol again.
        /// </summary>
        public async Task UnsubscribeFromTradeAsync(string symbol)
        {
            if (_instrumnetTradeSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetTradeSocketId[symbol]);
                _instrumnetTradeSocketId.TryRemove(symbol, out int _);
            }
        }

        /// <summary>
        /// Order book streams are closed the same way, by the id stored in
        /// SubscribeToOrderBookAsync.
        /// </summary>
        public async Task UnsubscribeFromOrderBookAsync(string symbol)
        {
            if (_instrumnetOrderBookSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetOrderBookSocketId[symbol]);
                _instrumnetOrderBookSocketId.TryRemove(symbol, out int _);
            }
        }

        /// <summary>
        /// The token is not passed (default is used).
        /// </summary>
        public async Task SubscribeToUserTradesAsync(
            InviaExchange exchange,
            bool skipHistory,
            Action<InviaAlgoUserTrade> handleTrade,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            // There is no early return and no map here, so each call opens another user-trade
            // stream and overwrites the stored result with the newest one. The account comes from
            // the JwtService.
            _subscribedToUserTrade = await _socketClient.Streams.SubscribeToUserTradesAsync(
                exchange,
                _jwtService.GetJwtToken(),
                _jwtService.Account,
                skipHistory,
                (userTrades) =>
                {
                    if (userTrades.Data.Data == null)
                        return;

                    // Any side other than Buy becomes Sell. The exchange's trade id and order id
                    // are carried over, so fills can be matched to orders.
                    handleTrade?.Invoke(new InviaAlgoUserTrade()
                    {
                        Symbol = userTrades.Data.Data.Symbol,
                        Price = (double)userTrades.Data.Data.Price,
                        Quantity = (double)userTrades.Data.Data.Quantity,
                        Side = userTrades.Data.Data.Side == InviaSide.Buy ? InviaDirection.Buy : InviaDirection.Sell,
                        OrderId = userTrades.Data.Data.OrderId,
                        TradeId = userTrades.Data.Data.Id,
                        Timestamp = userTrades.Data.Data.Date,
                        Board = userTrades.Data.Data.Board
                    });
                },
                default);

            // Success or failure is reported the same way as for market data, but no id is kept
            // for a later unsubscribe.
            if (_subscribedToUserTrade.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = true
                });
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToUserTrade.Error != null ? _subscribedToUserTrade.Error.Message : string.Empty
                });
            }
        }

        /// <summary>
        /// As with user trades, the cancellation token is replaced by default.
        /// </summary>
        public async Task SubscribeToUserOrdersAsync(
            InviaExchange exchange,
            bool skipHistory,
            Action<InviaAlgoOrder> handleOrder,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            // The stored result is the one SubscribeToPrivateEvents attaches to, so calling that
            // method before this one attaches nothing.
            _subscribedToUserOrder = await _socketClient.Streams.SubscribeToUserOrdersAsync(
                exchange,
                _jwtService.GetJwtToken(),
                _jwtService.Account,
                skipHistory,
                (userOrder) =>
                {
                    if (userOrder.Data.Data == null)
                        return;

                    // Limit orders keep their own price. Other order types get Price /
                    // (QuantityUnits / Quantity): with Price 1000, QuantityUnits 20 and Quantity
                    // 10 this is 1000 / 2 = 500. QuantityRemaining is Quantity minus Filled, for
                    // example 10 - 4 = 6. The order's Comment field becomes ClientOrderId.
                    handleOrder?.Invoke(new InviaAlgoOrder()
                    {
                        Symbol = userOrder.Data.Data.Symbol,
                        ClientOrderId = userOrder.Data.Data.Comment,
                        Price = userOrder.Data.Data.OrderType == InviaOrderType.Limit
                                ? (double)userOrder.Data.Data.Price
                                : Convert.ToDouble(userOrder.Data.Data.Price / (userOrder.Data.Data.QuantityUnits / userOrder.Data.Data.Quantity)),
                        Quantity = (double)userOrder.Data.Data.Quantity,
                        QuantityRemaining = Convert.ToDouble(userOrder.Data.Data.Quantity - userOrder.Data.Data.Filled),
                        Side = userOrder.Data.Data.Side,
                        Status = userOrder.Data.Data.OrderStatus,
                        OrderId = userOrder.Data.Data.Id,
                        Board = userOrder.Data.Data.Board,
                        Portfolio = userOrder.Data.Data.Portfolio,
                        CreatedTime = userOrder.Data.Data.TransactionTime
                    });
                },
                default);

            if (_subscribedToUserOrder.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = true
                });
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToUserOrder.Error != null ? _subscribedToUserOrder.Error.Message : string.Empty
                });
            }
        }

        /// <summary>
        /// Streams portfolio-level balance figures and reports the outcome through
        /// handleResultSubscribe, as the other account streams do.
        /// </summary>
        public async Task SubscribeToBalanceAsync(
            InviaExchange exchange,
            bool skipHistory,
            Action<InviaAlgoBalance> handleBalance,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            _subscribedToUserBalance = await _socketClient.Streams.SubscribeToUserBalanceAsync(
                exchange,
                _jwtService.GetJwtToken(),
                _jwtService.Account,
                false,
                (balance) =>
                {
                    if (balance.Data.Data == null)
                        return;

                    // All takes the portfolio liquidation value, Available takes buying power and
                    // Frozen takes initial margin. For each currency both Available and Total are
                    // set to the same Quantity, so a holding of 150 gives 150 and 150.
                    handleBalance?.Invoke(new InviaAlgoBalance()
                    {
                        All = (double)balance.Data.Data.PortfolioLiquidationValue,
                        Available = (double)balance.Data.Data.BuyingPower,
                        Frozen = (double)balance.Data.Data.InitialMargin,
                        Currencies = balance.Data.Data.Currencies.Select(x => new InviaAlgoBalanceCurrency
                        {
                            Asset = x.Currency,
                            Available = (double)x.Quantity,
                            Total = (double)x.Quantity
                        }).ToList()
                    });
                },
                token);

            if (_subscribedToUserBalance.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = true
                });
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToUserBalance.Error != null ? _subscribedToUserBalance.Error.Message : string.Empty
                });
            }
        }

        /// <summary>
        /// Streams position updates for the JwtService account and turns each one into an
        /// InviaAlgoPosition with quantity, symbol and portfolio.
        /// </summary>
        public async Task SubscribeToPositionsAsync(
            InviaExchange exchange,
            bool skipHistory,
            Action<InviaAlgoPosition> handlePosition,
            Action<InviaAlgoResultInfo> handleResultSubscribe,
            CancellationToken token = default)
        {
            _subscribedToUserPosition = await _socketClient.Streams.SubscribeToUserPositionAsync(
                exchange,
                _jwtService.GetJwtToken(),
                _jwtService.Account,
                skipHistory,
                (position) =>
                {
                    if (position.Data.Data == null)
                        return;

                    // Position updates whose symbol is exactly "RUB" are dropped, so they never
                    // reach handlePosition.
                    if (position.Data.Data.Symbol == "RUB")
                        return;

                    handlePosition?.Invoke(new InviaAlgoPosition()
                    {
                        Quantity = Convert.ToDouble(position.Data.Data.Quantity),
                        Symbol = position.Data.Data.Symbol,
                        Portfolio = position.Data.Data.Portfolio
                    });
                },
                token);

            // Like the other account streams, the outcome is reported but no id is recorded for a
            // later unsubscribe.
            if (_subscribedToUserPosition.Success)
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = true
                });
            }
            else
            {
                handleResultSubscribe?.Invoke(new InviaAlgoResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToUserPosition.Error != null ? _subscribedToUserPosition.Error.Message : string.Empty
                });
            }
        }

        /// <summary>
        /// Returns the JwtService's Token property as it is at the time of the call, not a copy
        /// taken at construction.
        /// </summary>
        public string GetToken()
        {
            return _jwtService.Token;
        }

        public string GetAccount()
        {
            return _jwtService.Account;
        }

        #endregion
    }
}
