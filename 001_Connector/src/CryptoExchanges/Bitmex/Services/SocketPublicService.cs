/*
 * Wraps one Bitmex socket client to stream public order books, trades and funding rates for single
 * symbols. Each library update is converted into the connector's own models and passed to a
 * handler the caller supplies. Every subscribe method reports success or failure through a result
 * callback. On success it stores the subscription id under the symbol in a map for that stream
 * kind, and the trade and order book unsubscribe methods later look up and remove that id. The
 * latest result of each kind is also kept in a field, and SubscribeToPublicEvents reads the spot
 * and futures trade ones to relay connection lost and restored notices. It hooks only
 * subscriptions made before it is called.
 */
using Bitmex.Net.Clients;
using Bitmex.Net.Objects;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using PRIVALIN.Resources;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Connector.CryptoExchanges.Bitmex.Services;

/// <summary>
/// Сервис публичных веб сокетов Bitmex
/// </summary>
public class SocketPublicService : ISocketPublicService
{
    /// <summary>
    /// Вебсокет клиент
    /// </summary>
    private readonly BitmexSocketClient _socketClient;

    /// <summary>
    /// Result of the latest call of each subscribe method. Each new subscription of that kind
    /// overwrites it, whatever its symbol, and the field stays null until the first call.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToSpotTrade;
    private CallResult<UpdateSubscription> _subscribedToFutureTrade;
    private CallResult<UpdateSubscription> _subscribedToFutureFunding;
    private CallResult<UpdateSubscription> _subscribedToSpotOrderBook;
    private CallResult<UpdateSubscription> _subscribedToFutureOrderBook;

    /// <summary>
    /// Maps a symbol to its library subscription id, one map per stream kind. A symbol holds one id
    /// at a time, so after subscribing the same symbol twice, unsubscribing ends only the later
    /// subscription.
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetSpotTradeSocketId;
    private ConcurrentDictionary<string, int> _instrumnetFutureTradeSocketId;
    private ConcurrentDictionary<string, int> _instrumnetFutureFundingSocketId;
    private ConcurrentDictionary<string, int> _instrumnetSpotOrderBookSocketId;
    private ConcurrentDictionary<string, int> _instrumnetFutureOrderBookSocketId;

    /// <summary>
    /// Событие о потере соединения обменника
    /// </summary>
    public event Action<bool>? LostTradeConnection;

    /// <summary>
    /// Событие о восстановлении соединения обменника
    /// </summary>
    public event Action<TimeSpan>? RestoredTradeConnection;

    /// <summary>
    /// Событие о потере соединения обменника
    /// </summary>
    public event Action<bool>? LostOrderBookConnection;

    /// <summary>
    /// Событие о восстановлении соединения обменника
    /// </summary>
    public event Action<TimeSpan>? RestoredOrderBookConnection;
    #region ctor
    /// <summary>
    /// Конструктор
    /// </summary>
    public SocketPublicService()
    {
        // AutoReconnect makes the library reopen dropped sockets itself, and subscriptions report
        // this through their ConnectionLost and ConnectionRestored events. OutputOriginalData asks
        // the library to keep the raw message text alongside each parsed update.
        var options = new BitmexSocketClientOptions
        {

            OutputOriginalData = true,
            AutoReconnect = true
        };

        // A single client carries every subscription of this service, so every id stored in the
        // maps below belongs to this client.
        _socketClient = new BitmexSocketClient(options);

        _instrumnetSpotTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureFundingSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetSpotOrderBookSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureOrderBookSocketId = new ConcurrentDictionary<string, int>();
    }
    #endregion

    #region OrderBook

    /// <summary>
    /// Подписаться на стакан
    /// </summary>
    public async Task SubscribeToSpotOrderBookAsync(string symbol,
        Action<BitmexOrderBook>? handleOrderBook,
        Action<BitmexResultInfo>? handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // Spot order books use the same futures order book stream call as
        // SubscribeToFutureOrderBookAsync. The two methods differ only in the underscore test
        // inside the update handler.
        _subscribedToSpotOrderBook = await _socketClient.Streams.SubscribeToFuturesOrderBookUpdatesAsync(symbol, data =>
        {
            // Keeps only updates whose symbol contains an underscore, for example "A_B". Only the
            // first entry's symbol is tested, so an update is passed on or dropped as a whole.
            if (!data.Data.OrderBook.First().Symbol.Contains("_"))
                return;
            // Builds the book from the first entry only. Asks and bids are converted to double and
            // copied into lists, so the handler gets fixed values rather than lazy queries over
            // library data. When the handler is null, nothing is built.
            handleOrderBook?.Invoke(new BitmexOrderBook()
            {
                Symbol = data.Data.OrderBook.First().Symbol,
                Asks = data.Data.OrderBook.First().Asks.Select(x=> new BitmexOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity)
                }).ToList(),
                Bids = data.Data.OrderBook.First().Bids.Select(x => new BitmexOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity)
                }).ToList()
            });
        }, token);
        // Success is known only after the await. The result callback therefore runs at most once
        // per call, from here and never from the update handler.
        if (_subscribedToSpotOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new BitmexResultInfo { IsSuccess = true });

            // Add or replace: a new symbol is added, and a symbol already present gets the new id,
            // which drops its previous id from tracking.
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
            // Code is never set here. Callers get the flag and the library's error message, or an
            // empty string when the result carries no error object.
            handleResultSubscribe?.Invoke(new BitmexResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToSpotOrderBook.Error != null ? _subscribedToSpotOrderBook.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Подписаться на сделки
    /// </summary>
    public async Task SubscribeToSpotTradeAsync(string symbol,
        Action<BitmexTrade>? handleTrade,
        Action<BitmexResultInfo>? handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // Spot trades come from the library's spot trade stream. The underscore test below still
        // drops any update whose first trade symbol has no underscore.
        _subscribedToSpotTrade = await _socketClient.Streams.SubscribeToSpotTradeUpdatesAsync(symbol, data =>
        {
            if (!data.Data.Trades.First().Symbol.Contains("_"))
                return;
            // Each trade in a batch becomes its own BitmexTrade and its own handler call, in the
            // order the library delivers them.
            foreach (var item in data.Data.Trades)
            {
                // Size becomes Amount, and Side keeps the library's own enum value unchanged.
                handleTrade?.Invoke(new BitmexTrade()
                {
                    Symbol = item.Symbol,
                    Amount = Convert.ToDouble(item.Size),
                    Price = Convert.ToDouble(item.Price),
                    TradeTime = item.Timestamp,
                    Side = item.Side,
                });
            }

        }, token);
        // Same outcome handling as the order book methods: the result callback runs first, then
        // the id is stored under the symbol.
        if (_subscribedToSpotTrade.Success)
        {
            handleResultSubscribe?.Invoke(new BitmexResultInfo { IsSuccess = true });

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
            handleResultSubscribe?.Invoke(new BitmexResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToSpotTrade.Error != null ? _subscribedToSpotTrade.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Подписаться на стакан
    /// </summary>
    public async Task SubscribeToFutureOrderBookAsync(string symbol,
        Action<BitmexOrderBook>? handleOrderBook,
        Action<BitmexResultInfo>? handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // Uses the same stream call as the spot order book. Here updates whose first symbol
        // contains an underscore are dropped, so only symbols without one reach the handler.
        _subscribedToFutureOrderBook = await _socketClient.Streams.SubscribeToFuturesOrderBookUpdatesAsync(symbol, data =>
        {
            if (data.Data.OrderBook.First().Symbol.Contains("_"))
                return;
            // The book is built exactly as in the spot method: first entry only, with values
            // converted to double and copied into lists.
            handleOrderBook?.Invoke(new BitmexOrderBook()
            {
                Symbol = data.Data.OrderBook.First().Symbol,
                Asks = data.Data.OrderBook.First().Asks.Select(x => new BitmexOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity)
                }).ToList(),
                Bids = data.Data.OrderBook.First().Bids.Select(x => new BitmexOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity)
                }).ToList()
            });
        }, token);
        // Ids land in the futures order book map, which is separate from the spot one, so the same
        // symbol can be tracked in both.
        if (_subscribedToFutureOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new BitmexResultInfo { IsSuccess = true });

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
            handleResultSubscribe?.Invoke(new BitmexResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToFutureOrderBook.Error != null ? _subscribedToFutureOrderBook.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Подписаться на сделки
    /// </summary>
    public async Task SubscribeToFutureTradeAsync(string symbol,
        Action<BitmexTrade>? handleTrade,
        Action<BitmexResultInfo>? handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // Futures trades use the futures trade stream. Unlike spot trades, they drop updates whose
        // first trade symbol contains an underscore.
        _subscribedToFutureTrade = await _socketClient.Streams.SubscribeToFuturesTradeUpdatesAsync(symbol, data =>
        {
            if (data.Data.Trades.First().Symbol.Contains("_"))
                return;
            // As with spot trades, every trade of an accepted batch is forwarded separately.
            foreach (var item in data.Data.Trades)
            {
                handleTrade?.Invoke(new BitmexTrade()
                {
                    Symbol = item.Symbol,
                    Amount = Convert.ToDouble(item.Size),
                    Price = Convert.ToDouble(item.Price),
                    TradeTime = item.Timestamp,
                    Side = item.Side,
                });
            }

        }, token);
        // The stored field feeds SubscribeToPublicEvents, which reads only this latest futures
        // trade result.
        if (_subscribedToFutureTrade.Success)
        {
            handleResultSubscribe?.Invoke(new BitmexResultInfo { IsSuccess = true });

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
            handleResultSubscribe?.Invoke(new BitmexResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToFutureTrade.Error != null ? _subscribedToFutureTrade.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Подписаться на фандинг
    /// </summary>
    public async Task SubscribeToFutureFundingAsync(string symbol,
        Action<BitmexFunding>? handleTrade,
        Action<BitmexResultInfo>? handleResultSubscribe,
        CancellationToken token = default(CancellationToken))
    {
        // Funding updates are filtered like futures trades, so symbols containing an underscore
        // are ignored.
        _subscribedToFutureFunding = await _socketClient.Streams.SubscribeToFuturesFundingUpdatesAsync(symbol, data =>
        {
            if (data.Data.Fundings.First().Symbol.Contains("_"))
                return;
            // One BitmexFunding is produced for each funding record in the update.
            foreach (var item in data.Data.Fundings)
            {
                // The handler parameter is named handleTrade but receives BitmexFunding values. A
                // missing funding rate becomes 0 through GetValueOrDefault, so a handler sees the
                // same value for an absent rate and a zero rate.
                handleTrade?.Invoke(new BitmexFunding()
                {
                    Symbol = item.Symbol,
                    Funding = Convert.ToDouble(item.FundingRate.GetValueOrDefault())
                });
            }

        }, token);
        if (_subscribedToFutureFunding.Success)
        {
            handleResultSubscribe?.Invoke(new BitmexResultInfo { IsSuccess = true });

            if (!_instrumnetFutureFundingSocketId.ContainsKey(symbol))
            {
                _instrumnetFutureFundingSocketId.TryAdd(symbol, _subscribedToFutureFunding.Data.Id);
            }
            else
            {
                _instrumnetFutureFundingSocketId[symbol] = _subscribedToFutureFunding.Data.Id;
            }
        }
        else
        {
            handleResultSubscribe?.Invoke(new BitmexResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToFutureFunding.Error != null ? _subscribedToFutureFunding.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Отписаться от спотовых сделок инструмента
    /// </summary>
    /// <param name="symbol">Название инструмента</param>
    public async Task UnsubscribeFromSpotTradeAsync(string symbol)
    {
        // An unknown symbol is ignored, so calling this before subscribing or twice in a row does
        // nothing. The entry is removed only after UnsubscribeAsync returns; if that call throws,
        // the id stays and a later call tries the same id again.
        if (_instrumnetSpotTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotTradeSocketId[symbol]);
            _instrumnetSpotTradeSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Отписаться от фьючерсных сделок инструмента
    /// </summary>
    /// <param name="symbol">Название инструмента</param>
    public async Task UnsubscribeFromFutureTradeAsync(string symbol)
    {
        // Works on the futures trade map only, so a spot trade subscription for the same symbol
        // keeps running.
        if (_instrumnetFutureTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureTradeSocketId[symbol]);
            _instrumnetFutureTradeSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Отписаться от спотового стакана инструмента
    /// </summary>
    /// <param name="symbol">Название инструмента</param>
    public async Task UnsubscribeFromSpotOrderBookAsync(string symbol)
    {
        // Order book maps are separate from trade maps, so this leaves any trade subscription of
        // the same symbol untouched.
        if (_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotOrderBookSocketId[symbol]);
            _instrumnetSpotOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Отписаться от фьючерсного стакана инструмента
    /// </summary>
    /// <param name="symbol">Название инструмента</param>
    public async Task UnsubscribeFromFutureOrderBookAsync(string symbol)
    {
        // Only the futures order book id is removed; the spot order book entry for the symbol, if
        // any, stays.
        if (_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureOrderBookSocketId[symbol]);
            _instrumnetFutureOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Подписаться на события потери и восстановления соединения сделок
    /// </summary>
    public void SubscribeToPublicEvents()
    {
        // Reads the fields set by the latest spot and futures trade subscribe calls. A field is
        // null before its first subscribe call, and both null checks skip a subscription with no
        // result or no data. Order book and funding subscriptions are not hooked here.
        if (_subscribedToSpotTrade != null)
        {
            if (_subscribedToSpotTrade.Data != null)
            {
                // Handlers are added with += and never removed in this class, so each extra call
                // on the same subscription adds one more notice per event.
                _subscribedToSpotTrade.Data.ConnectionLost += SubscribedToSpotTrade_ConnectionLost;
                _subscribedToSpotTrade.Data.ConnectionRestored += SubscribedToSpotTrade_ConnectionRestored;
            }
        }

        // Hooking the futures subscription is independent of the spot one, so either can be
        // attached while the other is skipped.
        if (_subscribedToFutureTrade != null)
        {
            if (_subscribedToFutureTrade.Data != null)
            {
                _subscribedToFutureTrade.Data.ConnectionLost += SubscribedToFutureTrade_ConnectionLost;
                _subscribedToFutureTrade.Data.ConnectionRestored += SubscribedToFutureTrade_ConnectionRestored;
            }
        }
    }

    /// <summary>
    /// Spot and futures trade sockets feed the same two public events, so a subscriber cannot tell
    /// which market regained its connection.
    /// </summary>
    private void SubscribedToFutureTrade_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj);
    }

    /// <summary>
    /// The argument is always true, so a lost notice carries no detail about which socket dropped.
    /// </summary>
    private void SubscribedToFutureTrade_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }
    
    /// <summary>
    /// Same relay as the futures handler; a spot drop raises the identical LostTradeConnection
    /// notice.
    /// </summary>
    private void SubscribedToSpotTrade_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }

    /// <summary>
    /// Passes on, unchanged, the TimeSpan the library supplies with its ConnectionRestored event.
    /// </summary>
    private void SubscribedToSpotTrade_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj);
    }
    #endregion
}
