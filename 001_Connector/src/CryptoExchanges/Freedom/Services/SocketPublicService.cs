/*
 * Opens public trade and order-book streams for a list of symbols on a Freedom socket client that
 * has no credentials. Each message is converted into a FreedomTrade or a FreedomOrderBook and
 * passed to a caller callback. The outcome of each subscription is reported through a
 * FreedomResultInfo callback rather than an exception. Trade messages can omit price or time, so a
 * per-symbol FreedomLastTrade cache fills those gaps from earlier messages. Connection events are
 * wired only when SubscribeToPublicEvents runs after the subscriptions exist, and
 * CloseConnectionsAsync closes whichever subscriptions were opened.
 */
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Interfaces;
using Connector.CryptoExchanges.Freedom.Models;
using Freedom.Net.Clients;
using Freedom.Net.Objects;
using Freedom.Net.Objects.Models;

namespace Connector.CryptoExchanges.Freedom.Services
{
    /// <inheritdoc cref="ISocketPublicService"/>
    public class SocketPublicService : ISocketPublicService
    {
        private readonly FreedomSocketClient _socketClient;

        private readonly FreedomUserSetting? _setting;

        private CallResult<UpdateSubscription>? _subscribedToTrade;

        private CallResult<UpdateSubscription>? _subscribedToOrderBook;

        /// <summary>
        /// Holds, for each symbol, the latest non-zero trade price and quantity and the last set
        /// trade time. The trade handler fills it and reads it back when a message lacks those
        /// values. Entries are added on first sight and never removed.
        /// </summary>
        private Dictionary<string, FreedomLastTrade> _lastTrades;

        public event Action<bool>? LostTradeConnection;

        public event Action<bool>? LostOrderBookConnection;

        public event Action<bool>? ClosedTradeConnection;

        public event Action<bool>? ClosedOrderBookConnection;

        public event Action<TimeSpan>? RestoredTradeConnection;

        public event Action<TimeSpan>? RestoredOrderBookConnection;

        public SocketPublicService(FreedomUserSetting? setting)
        {
            _setting = setting;

            // No ApiCredentials are given, so this client carries only public streams. The sid
            // argument of each subscribe call is passed straight to the library.
            _socketClient = new FreedomSocketClient(new FreedomSocketClientOptions
            {
                AutoReconnect = true,
            });

            _lastTrades = new Dictionary<string, FreedomLastTrade>();
        }

        /// <inheritdoc />
        public async Task SubscribeToOrderBookAsync(IEnumerable<string> symbols, string? sid, Action<FreedomOrderBook>? handleOrderBook, Action<FreedomResultInfo>? handleResultSubscribe, CancellationToken token = default)
        {
            // A second call overwrites _subscribedToOrderBook. After that, only the newest
            // subscription can be reached by CloseConnectionsAsync and by the event wiring
            // methods.
            _subscribedToOrderBook = await _socketClient.Streams.SubscribeToOrderBookUpdatesAsync(symbols, sid, data =>
            {
                // Inserted, Deleted and Updated are deferred Select queries over the library's
                // lists, so each enumeration builds new entries. Deleted levels carry only a
                // price, with Quantity 0 and Side left at its default. Library Buy maps to
                // FreedomSideAlgo.Buy and every other operation maps to Sell.
                handleOrderBook?.Invoke(new FreedomOrderBook()
                {
                    Symbol = data.Data.Symbol,
                    Inserted = data.Data.Inserted.Select(x => new FreedomOrderBookEntry()
                    {
                        Price = x.Price,
                        Quantity = x.Quantity,
                        Side = x.Side == global::Freedom.Net.Enums.FreedomOperation.Buy ? FreedomSideAlgo.Buy : FreedomSideAlgo.Sell,
                    }),
                    Deleted = data.Data.Deleted.Select(x => new FreedomOrderBookEntry()
                    {
                        Price = x.Price,
                        Quantity = 0,
                    }),
                    Updated = data.Data.Updated.Select(x => new FreedomOrderBookEntry()
                    {
                        Price = x.Price,
                        Quantity = x.Quantity,
                        Side = x.Side == global::Freedom.Net.Enums.FreedomOperation.Buy ? FreedomSideAlgo.Buy : FreedomSideAlgo.Sell,
                    })
                });
            }, token);

            // Success is reported with an empty message. On failure the library's error text is
            // passed on, or an empty string if there is no error object.
            if (_subscribedToOrderBook.Success)
            {
                handleResultSubscribe?.Invoke(new FreedomResultInfo()
                {
                    IsSuccess = true,
                });
            }
            else
            {
                handleResultSubscribe?.Invoke(new FreedomResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToOrderBook.Error != null ? _subscribedToOrderBook.Error.Message : string.Empty,
                });
            }
        }

        /// <inheritdoc />
        public async Task SubscribeToTradeAsync(IEnumerable<string> symbols, string? sid, Action<FreedomTrade>? handleTrade, Action<FreedomResultInfo>? handleResultSubscribe, CancellationToken token = default)
        {
            // Each message first refreshes the symbol's cache entry, creating the entry on the
            // first message for that symbol. It then builds the trade from the message values and
            // falls back to the cache where a value is missing.
            _subscribedToTrade = await _socketClient.Streams.SubscribeToTradeUpdatesAsync(symbols, sid, data =>
            {
                if (!_lastTrades.ContainsKey(data.Data.Symbol))
                {
                    _lastTrades.Add(data.Data.Symbol, new FreedomLastTrade());
                }

                // Zero and DateTime.MinValue mark absent fields, so they never overwrite a cached
                // value. Example: a message with TradePride 0 that follows one with 101.5 reports
                // Price 101.5.
                if (data.Data.TradePride != 0)
                {
                    _lastTrades[data.Data.Symbol].Price = Convert.ToDouble(data.Data.TradePride);
                }

                if (data.Data.QuantityTrade != 0)
                {
                    _lastTrades[data.Data.Symbol].Volume = Convert.ToDouble(data.Data.QuantityTrade);
                }

                if (data.Data.TradeTime != DateTime.MinValue)
                {
                    _lastTrades[data.Data.Symbol].TimeTrade = data.Data.TradeTime;
                }

                // Price and TradeTime fall back to the cache, but Amount always comes from the
                // message as sent. The best and weighted prices are copied unchanged.
                handleTrade?.Invoke(new FreedomTrade()
                {
                    Symbol = data.Data.Symbol,
                    Price = data.Data.TradePride == 0 ? _lastTrades[data.Data.Symbol].Price : Convert.ToDouble(data.Data.TradePride),
                    Amount = Convert.ToDouble(data.Data.QuantityTrade),
                    TradeTime = data.Data.TradeTime == DateTime.MinValue ? _lastTrades[data.Data.Symbol].TimeTrade : data.Data.TradeTime,
                    BestAsk = Convert.ToDouble(data.Data.BestAsk),
                    BestBid = Convert.ToDouble(data.Data.BestBid),
                    WpBuy = Convert.ToDouble(data.Data.WpBuy),
                    WpSell = Convert.ToDouble(data.Data.WpSell),
                });
            }, token);

            // Same reporting rule as the order book: with a null callback the outcome is simply
            // not reported.
            if (_subscribedToTrade.Success)
            {
                handleResultSubscribe?.Invoke(new FreedomResultInfo()
                {
                    IsSuccess = true,
                });
            }
            else
            {
                handleResultSubscribe?.Invoke(new FreedomResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToTrade.Error != null ? _subscribedToTrade.Error.Message : string.Empty,
                });
            }
        }

        /// <inheritdoc />
        public async Task CloseConnectionsAsync()
        {
            // Each subscription is closed only if its call returned a subscription object; trade
            // is closed first, then order book.
            if (_subscribedToTrade != null && _subscribedToTrade.Data != null)
            {
                await _subscribedToTrade.Data.CloseAsync();
            }

            if (_subscribedToOrderBook != null && _subscribedToOrderBook.Data != null)
            {
                await _subscribedToOrderBook.Data.CloseAsync();
            }
        }

        /// <inheritdoc />
        public void SubscribeToPublicEvents()
        {
            // Must run after the subscribe calls, because it attaches handlers only to
            // subscription objects that already exist. Calling it twice attaches every handler
            // twice.
            if (_subscribedToTrade != null && _subscribedToTrade.Data != null)
            {
                _subscribedToTrade.Data.ConnectionLost += SubscribedToTrade_ConnectionLost;
                _subscribedToTrade.Data.ConnectionClosed += SubscribedToTrade_ConnectionClosed;
                _subscribedToTrade.Data.ConnectionRestored += SubscribedToTrade_ConnectionRestored;
            }

            if (_subscribedToOrderBook != null && _subscribedToOrderBook.Data != null)
            {
                _subscribedToOrderBook.Data.ConnectionLost += SubscribedToOrderBook_ConnectionLost;
                _subscribedToOrderBook.Data.ConnectionClosed += SubscribedToOrderBook_ConnectionClosed;
                _subscribedToOrderBook.Data.ConnectionRestored += SubscribedToOrderBook_ConnectionRestored;
            }
        }

        /// <inheritdoc />
        public void UnSubscribeFromPublicEvents()
        {
            // Detaches the same handlers. Each call removes one attachment, matching one
            // SubscribeToPublicEvents call.
            if (_subscribedToTrade != null && _subscribedToTrade.Data != null)
            {
                _subscribedToTrade.Data.ConnectionLost -= SubscribedToTrade_ConnectionLost;
                _subscribedToTrade.Data.ConnectionClosed -= SubscribedToTrade_ConnectionClosed;
                _subscribedToTrade.Data.ConnectionRestored -= SubscribedToTrade_ConnectionRestored;
            }

            if (_subscribedToOrderBook != null && _subscribedToOrderBook.Data != null)
            {
                _subscribedToOrderBook.Data.ConnectionLost -= SubscribedToOrderBook_ConnectionLost;
                _subscribedToOrderBook.Data.ConnectionClosed -= SubscribedToOrderBook_ConnectionClosed;
                _subscribedToOrderBook.Data.ConnectionRestored -= SubscribedToOrderBook_ConnectionRestored;
            }
        }

        /// <summary>
        /// Each private handler re-raises one library event as the matching public event. The lost
        /// and closed events always pass true.
        /// </summary>
        private void SubscribedToOrderBook_ConnectionRestored(TimeSpan obj)
        {
            RestoredOrderBookConnection?.Invoke(obj);
        }

        private void SubscribedToTrade_ConnectionRestored(TimeSpan obj)
        {
            RestoredTradeConnection?.Invoke(obj);
        }

        private void SubscribedToOrderBook_ConnectionClosed()
        {
            ClosedOrderBookConnection?.Invoke(true);
        }

        private void SubscribedToTrade_ConnectionClosed()
        {
            ClosedTradeConnection?.Invoke(true);
        }
        private void SubscribedToOrderBook_ConnectionLost()
        {
            LostOrderBookConnection?.Invoke(true);
        }
        private void SubscribedToTrade_ConnectionLost()
        {
            LostTradeConnection?.Invoke(true);
        }
    }
}
