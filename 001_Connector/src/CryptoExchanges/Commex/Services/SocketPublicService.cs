using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Commex.Net.Clients;
using Commex.Net.Objects;
using Commex.Net.Objects.Models.Futures;
using Commex.Net.Objects.Models.Socket;
using Connector.CryptoExchanges.Commex.Enums;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using System.Collections.Concurrent;

namespace Connector.CryptoExchanges.Commex.Services
{
    /// <summary>
    /// Streams public trades and order books over one shared socket client, keeping each symbol's
    /// subscription id so that one symbol can be unsubscribed without touching the others.
    /// </summary>
    public class SocketPublicService : ISocketPublicService
    {
        private readonly CommexSocketClient _socketClient;
        /// <summary>
        /// Each of these fields holds only the result of the latest subscribe call of its kind. A
        /// later call overwrites it, so SubscribeToPublicEvents only sees the most recent
        /// subscription.
        /// </summary>
        private CallResult<UpdateSubscription> _subscribedToSpotTrade;
        private CallResult<UpdateSubscription> _subscribedToFutureTrade;
        private CallResult<UpdateSubscription> _subscribedToSpotOrderBook;
        private CallResult<UpdateSubscription> _subscribedToFutureOrderBook;
        /// <summary>
        /// Maps a symbol, exactly as the caller passed it and compared case-sensitively, to the
        /// subscription id the Unsubscribe methods need.
        /// </summary>
        private ConcurrentDictionary<string, int> _instrumnetSpotTradeSocketId;
        private ConcurrentDictionary<string, int> _instrumnetFutureTradeSocketId;
        private ConcurrentDictionary<string, int> _instrumnetSpotOrderBookSocketId;
        private ConcurrentDictionary<string, int> _instrumnetFutureOrderBookSocketId;
        public event Action<bool> LostTradeConnection;
        public event Action<TimeSpan> RestoredTradeConnection;
        public event Action<bool> LostOrderBookConnection;
        public event Action<TimeSpan> RestoredOrderBookConnection;

        public SocketPublicService()
        {
            // AutoReconnect lets the library reopen dropped sockets itself; the ConnectionLost and
            // ConnectionRestored handlers below only report those transitions.
            _socketClient = new CommexSocketClient(new CommexSocketClientOptions()
            {
                AutoReconnect = true
            });

            _instrumnetSpotTradeSocketId = new ConcurrentDictionary<string, int>();
            _instrumnetFutureTradeSocketId = new ConcurrentDictionary<string, int>();
            _instrumnetSpotOrderBookSocketId = new ConcurrentDictionary<string, int>();
            _instrumnetFutureOrderBookSocketId = new ConcurrentDictionary<string, int>();
        }

        /// <summary>
        /// Asks for 20 levels at a 100 ms update interval. The result callback runs once, after the
        /// subscribe call completes; order book callbacks run for every update.
        /// </summary>
        public async Task SubscribeToFutureOrderBookAsync(string symbol, Action<CommexOrderBook> handleOrderBook, Action<ResultInfo> handleResultSubscribe, CancellationToken token = default)
        {
            _subscribedToFutureOrderBook = await _socketClient.SpotStreams.SubscribeToPartialOrderBookUpdatesAsync(symbol, 20, 100, data =>
            {
                // The symbol is upper-cased so consumers can match it whatever case the stream
                // uses. Decimal to double conversion can lose precision on long prices.
                var orderBook = new CommexOrderBook()
                {
                    Symbol = data.Data.Symbol.ToUpper(),
                    Asks = data.Data.Asks.Select(x => new CommexOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                    }).ToList(),
                    Bids = data.Data.Bids.Select(x => new CommexOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                    }).ToList()
                };

                handleOrderBook?.Invoke(orderBook);
            }, token);

            // The result callback runs before the id is stored, so calling Unsubscribe for this
            // symbol from inside that callback finds nothing to remove.
            if (_subscribedToFutureOrderBook.Success)
            {
                handleResultSubscribe?.Invoke(new ResultInfo() { IsSuccess = true });

                // Subscribing the same symbol again replaces the stored id. The earlier
                // subscription is then no longer tracked and cannot be unsubscribed by symbol.
                if (!_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
                {
                    _instrumnetFutureOrderBookSocketId.TryAdd(symbol, _subscribedToFutureOrderBook.Data.Id);
                }
                else
                {
                    _instrumnetFutureOrderBookSocketId[symbol] = _subscribedToFutureOrderBook.Data.Id;
                }
            }
            else
            {
                // Message stays empty when the failed call carries no error object.
                handleResultSubscribe?.Invoke(new ResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToFutureOrderBook.Error != null ? _subscribedToFutureOrderBook.Error.Message : string.Empty,
                });
            }
        }

        /// <summary>
        /// Futures trades come from the aggregated trade stream, so one update can cover several
        /// fills at the same price.
        /// </summary>
        public async Task SubscribeToFutureTradeAsync(string symbol, Action<CommexTrade> handleTrade, Action<ResultInfo> handleResultSubscribe, CancellationToken token = default)
        {
            _subscribedToFutureTrade = await _socketClient.FutureStreams.SubscribeToAggregatedTradeUpdatesAsync(symbol, data =>
            {
                // BuyerIsMaker true means the seller hit the bid, so the trade is reported as
                // SELL; otherwise it is BUY.
                var trade = new CommexTrade()
                {
                    Symbol = data.Data.Symbol,
                    Amount = Convert.ToDouble(data.Data.Quantity),
                    Price = Convert.ToDouble(data.Data.Price),
                    TradeTime = data.Data.TradeTime,
                    Side = data.Data.BuyerIsMaker ? CommexDirection.Sell : CommexDirection.Buy,
                };

                handleTrade?.Invoke(trade);
            }, token);

            if (_subscribedToFutureTrade.Success)
            {
                handleResultSubscribe?.Invoke(new ResultInfo() { IsSuccess = true });

                if (!_instrumnetFutureTradeSocketId.ContainsKey(symbol))
                {
                    _instrumnetFutureTradeSocketId.TryAdd(symbol, _subscribedToFutureTrade.Data.Id);
                }
                else
                {
                    _instrumnetFutureTradeSocketId[symbol] = _subscribedToFutureTrade.Data.Id;
                }
            }
            else
            {
                handleResultSubscribe?.Invoke(new ResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToFutureTrade.Error != null ? _subscribedToFutureTrade.Error.Message : string.Empty,
                });
            }
        }

        public async Task SubscribeToSpotOrderBookAsync(string symbol, Action<CommexOrderBook> handleOrderBook, Action<ResultInfo> handleResultSubscribe, CancellationToken token = default)
        {
            _subscribedToSpotOrderBook = await _socketClient.SpotStreams.SubscribeToPartialOrderBookUpdatesAsync(symbol, 20, 100, data =>
            {
                var orderBook = new CommexOrderBook()
                {
                    Symbol = data.Data.Symbol.ToUpper(),
                    Asks = data.Data.Asks.Select(x => new CommexOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                    }).ToList(),
                    Bids = data.Data.Bids.Select(x => new CommexOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                    }).ToList()
                };

                handleOrderBook?.Invoke(orderBook);
            }, token);

            if (_subscribedToSpotOrderBook.Success)
            {
                handleResultSubscribe?.Invoke(new ResultInfo() { IsSuccess = true });

                if (!_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
                {
                    _instrumnetSpotOrderBookSocketId.TryAdd(symbol, _subscribedToSpotOrderBook.Data.Id);
                }
                else
                {
                    _instrumnetSpotOrderBookSocketId[symbol] = _subscribedToSpotOrderBook.Data.Id;
                }
            }
            else
            {
                handleResultSubscribe?.Invoke(new ResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToSpotOrderBook.Error != null ? _subscribedToSpotOrderBook.Error.Message : string.Empty,
                });
            }
        }

        /// <summary>
        /// Spot trades come from the raw trade stream, one update per trade; the side follows the
        /// same BuyerIsMaker rule as the futures stream.
        /// </summary>
        public async Task SubscribeToSpotTradeAsync(string symbol, Action<CommexTrade> handleMessage, Action<ResultInfo> handleResultSubscribe, CancellationToken token = default)
        {
            _subscribedToSpotTrade = await _socketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol, data =>
            {
                var trade = new CommexTrade()
                {
                    Symbol = data.Data.Symbol,
                    Amount = Convert.ToDouble(data.Data.Quantity),
                    Price = Convert.ToDouble(data.Data.Price),
                    TradeTime = data.Data.TradeTime,
                    Side = data.Data.BuyerIsMaker ? CommexDirection.Sell : CommexDirection.Buy,
                };

                handleMessage?.Invoke(trade);

            }, token);

            if (_subscribedToSpotTrade.Success)
            {
                handleResultSubscribe?.Invoke(new ResultInfo() { IsSuccess = true });

                if (!_instrumnetSpotTradeSocketId.ContainsKey(symbol))
                {
                    _instrumnetSpotTradeSocketId.TryAdd(symbol, _subscribedToSpotTrade.Data.Id);
                }
                else
                {
                    _instrumnetSpotTradeSocketId[symbol] = _subscribedToSpotTrade.Data.Id;
                }
            }
            else
            {
                handleResultSubscribe?.Invoke(new ResultInfo()
                {
                    IsSuccess = false,
                    Message = _subscribedToSpotTrade.Error != null ? _subscribedToSpotTrade.Error.Message : string.Empty,
                });
            }
        }

        /// <summary>
        /// Does nothing for a symbol that was never subscribed. The id is removed only after the
        /// unsubscribe call returns, so if that call throws, the entry stays.
        /// </summary>
        public async Task UnsubscribeFromSpotTradeAsync(string symbol)
        {
            if (_instrumnetSpotTradeSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetSpotTradeSocketId[symbol]);

                _instrumnetSpotTradeSocketId.TryRemove(symbol, out int id);
            }
        }

        public async Task UnsubscribeFromFutureTradeAsync(string symbol)
        {
            if (_instrumnetFutureTradeSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetFutureTradeSocketId[symbol]);

                _instrumnetFutureTradeSocketId.TryRemove(symbol, out int id);
            }
        }

        public async Task UnsubscribeFromSpotOrderBookAsync(string symbol)
        {
            if (_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetSpotOrderBookSocketId[symbol]);

                _instrumnetSpotOrderBookSocketId.TryRemove(symbol, out int id);
            }
        }

        public async Task UnsubscribeFromFutureOrderBookAsync(string symbol)
        {
            if (_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
            {
                await _socketClient.UnsubscribeAsync(_instrumnetFutureOrderBookSocketId[symbol]);

                _instrumnetFutureOrderBookSocketId.TryRemove(symbol, out int id);
            }
        }

        /// <summary>
        /// Must be called after the trade subscriptions succeed, because it attaches only to the
        /// latest spot and futures trade subscriptions. Calling it twice attaches the handlers
        /// twice, so each event is then raised twice.
        /// </summary>
        public void SubscribeToPublicEvents()
        {
            if (_subscribedToSpotTrade != null && _subscribedToSpotTrade.Data != null)
            {
                _subscribedToSpotTrade.Data.ConnectionLost += SubscribedToSpotTrade_ConnectionLost;
                _subscribedToSpotTrade.Data.ConnectionRestored += SubscribedToSpotTrade_ConnectionRestored;
            }

            if (_subscribedToFutureTrade != null && _subscribedToFutureTrade.Data != null)
            {
                _subscribedToFutureTrade.Data.ConnectionLost += SubscribedToFutureTrade_ConnectionLost;
                _subscribedToFutureTrade.Data.ConnectionRestored += SubscribedToFutureTrade_ConnectionRestored;
            }
        }

        /// <summary>
        /// Spot and futures share one pair of events, so listeners cannot tell which stream lost or
        /// regained its connection.
        /// </summary>
        private void SubscribedToFutureTrade_ConnectionRestored(TimeSpan obj)
        {
            RestoredTradeConnection?.Invoke(obj);
        }

        private void SubscribedToFutureTrade_ConnectionLost()
        {
            // Always passes true; the flag carries no further information.
            LostTradeConnection?.Invoke(true);
        }

        private void SubscribedToSpotTrade_ConnectionLost()
        {
            LostTradeConnection?.Invoke(true);
        }

        private void SubscribedToSpotTrade_ConnectionRestored(TimeSpan obj)
        {
            RestoredTradeConnection?.Invoke(obj);
        }
    }
}
