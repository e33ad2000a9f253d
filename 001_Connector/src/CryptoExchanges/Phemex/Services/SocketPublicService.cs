/*
 * Streams public Phemex spot and futures data (order books, trades and funding rates) by
 * converting each library update into the connector's own models and passing it to caller
 * callbacks. Spot streams first wait for a ticker load from RestPublicService, whose per-symbol
 * coefficients rescale raw spot integers into prices and quantities; futures values are passed on
 * unscaled. Each subscribe method reports its outcome through a result callback. On success, most
 * of them record the subscription id per symbol so the matching unsubscribe method can close it.
 * SubscribeToPublicEvents, called after the trade subscriptions, relays their connection-lost and
 * connection-restored events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Phemex.Models;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Phemes.Net.Clients;
using Phemes.Net.Objects;

namespace Connector.CryptoExchanges.Phemex.Services;

/// <summary>
/// A single socket client carries every stream opened here, and the ids needed to unsubscribe live
/// only in this instance, so a stream can be closed only through the instance that opened it.
/// </summary>
public class SocketPublicService : Interfaces.ISocketPublicService
{
    private readonly PhemexSocketClient _socketClient;
    /// <summary>
    /// Each of these fields holds only the most recent result of its kind: a later subscribe call
    /// of the same kind overwrites it. SubscribeToPublicEvents reads the two trade fields.
    /// </summary>
    private CallResult<UpdateSubscription>? _subscribedToSpotTrade;
    private CallResult<UpdateSubscription>? _subscribedToFutureTrade;
    private CallResult<UpdateSubscription>? _subscribedToFutureFunding;
    private CallResult<UpdateSubscription>? _subscribedToSpotOrderBook;
    private CallResult<UpdateSubscription>? _subscribedToFutureOrderBook;

    /// <summary>
    /// Maps each symbol to its subscription id. An entry is added on a successful subscribe and
    /// removed by the matching unsubscribe method. Spot and futures keep separate maps, so the same
    /// symbol can hold one id in each.
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetSpotTradeSocketId = new();
    private ConcurrentDictionary<string, int> _instrumnetFutureTradeSocketId = new();

    private ConcurrentDictionary<string, int> _instrumnetSpotOrderBookSocketId = new();
    private ConcurrentDictionary<string, int> _instrumnetFutureOrderBookSocketId = new();

    private RestPublicService _restPublicService;
    /// <summary>
    /// Started once in the constructor and shared by both spot subscribe methods. Awaiting a
    /// finished task returns at once, while a faulted load rethrows its exception in every spot
    /// subscribe call.
    /// </summary>
    private readonly Task _spotTickersTask;
    /// <summary>
    /// Spot and futures trade streams both feed these events, so a handler cannot tell which market
    /// dropped or recovered; the relays below always pass true as the lost flag.
    /// </summary>
    public event Action<bool> LostTradeConnection;
    public event Action<TimeSpan> RestoredTradeConnection;
    public event Action<bool> LostOrderBookConnection;
    public event Action<TimeSpan> RestoredOrderBookConnection;

    public SocketPublicService()
    {
        // AutoReconnect makes the client reopen dropped sockets by itself; callers hear about
        // drops and reconnections only through the relayed events.
        _socketClient = new PhemexSocketClient(new PhemexSocketClientOptions
        {
            AutoReconnect = true
        });
        _restPublicService = new RestPublicService();
        // The ticker load is awaited before a spot stream is subscribed, so spot updates are
        // scaled with loaded coefficients.
        _spotTickersTask = _restPublicService.GetSpotTickersAsync();

    }
    
    public async Task SubscribeToSpotOrderBookAsync(string symbol,
        Action<PhemexOrderBook> handleOrderBook,
        Action<PhemexResultInfo> handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        await _spotTickersTask;
        _subscribedToSpotOrderBook = await _socketClient.SpotStreams.SubscribeToOrderBookUpdatesAsync(symbol,
            test =>
            {
                // Coefficients are looked up by the symbol carried in the update. An update for a
                // symbol absent from the loaded tickers is dropped without notice, so the caller
                // never receives unscaled values.
                var infoSymbol = _restPublicService.GetInfoSymbol(test.Data.Symbol);
                if (infoSymbol == null)
                    return;

                // Raw integers are divided by 10 raised to the symbol's coefficient. With
                // PriceCoefficient 4, a raw price of 2500000 becomes 250; with VolumeCoefficient
                // 2, a raw quantity of 150 becomes 1.5. Asks and bids are turned into lists in the
                // order they arrive.
                handleOrderBook?.Invoke(
                    new PhemexOrderBook()
                    {
                        Symbol =test.Data.Symbol, 
                        Asks = test.Data.OrderBook.Asks.Select(x => new PhemexOrderBookEntry()
                        {
                            Price =Convert.ToDouble(x.Price)/Math.Pow(10,infoSymbol.PriceCoefficient),
                            Quantity =Convert.ToDouble(x.Quantity)/Math.Pow(10,infoSymbol.VolumeCoefficient)
                        }).ToList(),
                        Bids =test.Data.OrderBook.Bids.Select(x => new PhemexOrderBookEntry()
                        {
                            Price =Convert.ToDouble(x.Price)/Math.Pow(10,infoSymbol.PriceCoefficient),
                            Quantity = Convert.ToDouble(x.Quantity)/Math.Pow(10,infoSymbol.VolumeCoefficient)
                        }).ToList()
                    });
            }, token);
        
        // The result callback runs before the id is stored, so an unsubscribe called from inside
        // that callback finds no id and does nothing. On failure the callback gets IsSuccess false
        // and the error message, or an empty message when the result has no error.
        if (_subscribedToSpotOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = true
            });

            // The check and the indexer together act as add-or-replace. Resubscribing a symbol
            // overwrites its stored id, so only the newest subscription for that symbol can be
            // closed through the unsubscribe method.
            if (!_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
            {
                _instrumnetSpotOrderBookSocketId.TryAdd(symbol, _subscribedToSpotOrderBook.Data.Id);
            }
            else
                _instrumnetSpotOrderBookSocketId[symbol] = _subscribedToSpotOrderBook.Data.Id;
        }
        else
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToSpotOrderBook.Error != null
                    ? _subscribedToSpotOrderBook.Error.Message 
                    : string.Empty
            });
    }

    public async Task SubscribeToSpotTradeAsync(string symbol, Action<PhemexTrade> handleTrade,
        Action<PhemexResultInfo> handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        await _spotTickersTask;
        _subscribedToSpotTrade = await _socketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol,
            test =>
            {
                // A snapshot that carries trades is skipped, so the handler only receives trades
                // that happen after subscribing. An empty snapshot gets past this check, but the
                // loop below then emits nothing.
                if (test.Data.EventType == "snapshot" && test.Data.Trades.Any())
                    return;

                // Unlike the order book handler, this looks up coefficients by the symbol passed
                // to the method, not by the symbol in the update.
                var infoSymbol = _restPublicService.GetInfoSymbol(symbol);
                if (infoSymbol == null)
                    return;
                    
                foreach (var trade in test.Data.Trades)
                {
                    // The first character of the update's symbol is removed, so an update symbol
                    // "XABC" is reported as "ABC". Amount and price use the same power-of-ten
                    // scaling as the order book, and any side other than Buy is mapped to Sell.
                    handleTrade?.Invoke(new PhemexTrade()
                    {
                        Symbol = test.Data.Symbol.Remove(0,1),
                        Amount = Convert.ToDouble(trade.Quantity)/Math.Pow(10,infoSymbol.VolumeCoefficient),
                        Price = Convert.ToDouble(trade.Price)/Math.Pow(10,infoSymbol.PriceCoefficient),
                        TradeTime = trade.Time,
                        Side = trade.Side == Phemes.Net.Enums.PhemexSide.Buy
                            ? Enums.PhemexDirection.Buy
                            : Enums.PhemexDirection.Sell
                    });
                }
            }, token);

        if (_subscribedToSpotTrade.Success)
        {
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = true
            });

            if (!_instrumnetSpotTradeSocketId.ContainsKey(symbol))
            {
                _instrumnetSpotTradeSocketId.TryAdd(symbol, _subscribedToSpotTrade.Data.Id);
            }
            else
                _instrumnetSpotTradeSocketId[symbol] = _subscribedToSpotTrade.Data.Id;
        }
        else
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToSpotTrade.Error != null
                    ? _subscribedToSpotTrade.Error.Message 
                    : string.Empty
            });
    }

    public async Task SubscribeToFutureOrderBookAsync(string symbol,
        Action<PhemexOrderBook> handleOrderBook,
        Action<PhemexResultInfo> handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // Futures streams do not wait for the ticker load: prices and quantities are only
        // converted to double, with no coefficient scaling.
        _subscribedToFutureOrderBook = await _socketClient.FuturesStreams.SubscribeToOrderBookUpdatesAsync(symbol,
            test =>
            {
                // Asks are reordered with the highest price first, while bids keep the order the
                // update gives them. Asks arriving at 101, 99, 100 are delivered as 101, 100, 99.
                handleOrderBook?.Invoke(
                    new PhemexOrderBook()
                    {
                        Symbol =test.Data.Symbol, 
                        Asks = test.Data.OrderBook.Asks.OrderByDescending(x=>x.Price).Select(x => new PhemexOrderBookEntry()
                        {
                            Price =Convert.ToDouble(x.Price),
                            Quantity = Convert.ToDouble(x.Quantity)
                        }).ToList(),
                        Bids =test.Data.OrderBook.Bids.Select(x => new PhemexOrderBookEntry()
                        {
                            Price =Convert.ToDouble(x.Price),
                            Quantity = Convert.ToDouble(x.Quantity)
                        }).ToList()
                    });
            }, token);
        
        if (_subscribedToFutureOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = true
            });

            if (!_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
            {
                _instrumnetFutureOrderBookSocketId.TryAdd(symbol, _subscribedToFutureOrderBook.Data.Id);
            }
            else
                _instrumnetFutureOrderBookSocketId[symbol] = _subscribedToFutureOrderBook.Data.Id;
        }
        else
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToFutureOrderBook.Error != null
                    ? _subscribedToFutureOrderBook.Error.Message 
                    : string.Empty
            });
    }

    public async Task SubscribeToFutureTradeAsync(string symbol, Action<PhemexTrade> handleTrade,
        Action<PhemexResultInfo> handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        _subscribedToFutureTrade = await _socketClient.FuturesStreams.SubscribeToTradeUpdatesAsync(symbol,
            test =>
            {
                // Uses the same snapshot rule as the spot trade stream, but keeps the symbol whole
                // and leaves the values unscaled.
                if (test.Data.EventType == "snapshot" && test.Data.Trades.Any())
                    return;

                foreach (var trade in test.Data.Trades)
                {
                    handleTrade?.Invoke(new PhemexTrade()
                    {
                        Symbol = test.Data.Symbol,
                        Amount = Convert.ToDouble(trade.Quantity),
                        Price = Convert.ToDouble(trade.Price),
                        TradeTime = trade.Time,
                        Side = trade.Side == Phemes.Net.Enums.PhemexSide.Buy
                            ? Enums.PhemexDirection.Buy
                            : Enums.PhemexDirection.Sell
                    });
                }
            }, token);

        if (_subscribedToFutureTrade.Success)
        {
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = true
            });

            if (!_instrumnetFutureTradeSocketId.ContainsKey(symbol))
            {
                _instrumnetFutureTradeSocketId.TryAdd(symbol, _subscribedToFutureTrade.Data.Id);
            }
            else
                _instrumnetFutureTradeSocketId[symbol] = _subscribedToFutureTrade.Data.Id;
        }
        else
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToFutureTrade.Error != null
                    ? _subscribedToFutureTrade.Error.Message 
                    : string.Empty
            });
    }

    public async Task SubscribeToFutureFundingAsync(Action<PhemexFunding> handleTrade,
        Action<PhemexResultInfo> handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // One ticker stream covers all futures symbols, so this subscription takes no symbol and
        // stores no id, and none of the unsubscribe methods can close it.
        _subscribedToFutureFunding = await _socketClient.FuturesStreams.SubscribeToTickerAsync(
            test =>
            {
                if (!test.Data.Tickers.Any())
                    return;

                // Each ticker produces one funding callback; a ticker with no funding rate is
                // reported as 0 instead of being skipped.
                foreach (var ticker in test.Data.Tickers)
                {
                    handleTrade?.Invoke(new PhemexFunding
                    {
                        Symbol = ticker.Symbol,
                        Funding = Convert.ToDouble(ticker.FundingRate.GetValueOrDefault()),
                    });
                }
            }, token);

        if (_subscribedToFutureFunding.Success)
        {
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = true
            });
        }
        else
            handleResultSubscribe?.Invoke(new PhemexResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToFutureFunding.Error != null
                    ? _subscribedToFutureFunding.Error.Message 
                    : string.Empty
            });
    }

    /// <summary>
    /// The client unsubscribe is awaited before the id is removed, so if that call throws, the
    /// entry stays and a later call retries with the same id. A symbol with no stored id is
    /// ignored. The three methods below follow the same pattern for their own maps.
    /// </summary>
    public async Task UnsubscribeFromSpotTradeAsync(string symbol)
    {
        if (_instrumnetSpotTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotTradeSocketId[symbol]);
            _instrumnetSpotTradeSocketId.TryRemove(symbol, out _);
        }
    }

    public async Task UnsubscribeFromFutureTradeAsync(string symbol)
    {
        if (_instrumnetFutureTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureTradeSocketId[symbol]);
            _instrumnetFutureTradeSocketId.TryRemove(symbol, out _);
        }
    }

    public async Task UnsubscribeFromSpotOrderBookAsync(string symbol)
    {
        if (_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotOrderBookSocketId[symbol]);
            _instrumnetSpotOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    public async Task UnsubscribeFromFutureOrderBookAsync(string symbol)
    {
        if (_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureOrderBookSocketId[symbol]);
            _instrumnetFutureOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Attaches relays only to the trade subscriptions held at the time of the call, so it has to
    /// run after the trade subscribe calls. Order book subscriptions get no relay here.
    /// </summary>
    public void SubscribeToPublicEvents()
    {
        if (_subscribedToSpotTrade is {Data: { }})
        {
            _subscribedToSpotTrade.Data.ConnectionLost += SubscribedToSpotTrade_ConnectionLost;
            _subscribedToSpotTrade.Data.ConnectionRestored += SubscribedToSpotTrade_ConnectionRestored;
        }

        if (_subscribedToFutureTrade is {Data: { }})
        {
            _subscribedToFutureTrade.Data.ConnectionLost += SubscribedToFutureTrade_ConnectionLost;
            _subscribedToFutureTrade.Data.ConnectionRestored += SubscribedToFutureTrade_ConnectionRestored;
        }
    }

    /// <summary>
    /// Passes the library's TimeSpan unchanged to RestoredTradeConnection subscribers.
    /// </summary>
    private void SubscribedToFutureTrade_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj);
    }

    private void SubscribedToFutureTrade_ConnectionLost()
    {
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
