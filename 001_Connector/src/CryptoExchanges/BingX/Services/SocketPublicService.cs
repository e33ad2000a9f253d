using BingX.Net.Clients;
using BingX.Net.Objects;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Connector.CryptoExchanges.BingX.Enums;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using System.Collections.Concurrent;
using System.Linq;

namespace Connector.CryptoExchanges.BingX.Services;

/// <summary>
/// Сервис подписок на события bingx по веб-сокету.
/// </summary>
public class SocketPublicService : ISocketPublicService
{
    /// <summary>
    /// Объект class-a BingXSocketClient.
    /// </summary>
    private readonly BingXSocketClient _socketClient;

    /// <summary>
    /// Информация о результате подписки на споттовые сделки.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToSpotTrade;

    /// <summary>
    /// Информация о результате подписки на фьючерсные сделки.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToFutureTrade;

    /// <summary>
    /// Информация о результате подписки на споттовый стакан.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToSpotOrderBook;

    /// <summary>
    /// Информация о результате подписки на фьючерсный стакан.
    /// </summary>
    private CallResult<UpdateSubscription> _subscribedToFutureOrderBook;

    /// <summary>
    /// Словарь подписок на таблицу "Все сделки" номер подписки присваевается при ее создании
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetSpotTradeSocketId;

    /// <summary>
    /// Словарь подписок на таблицу "Все сделки" номер подписки присваевается при ее создании
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetFutureTradeSocketId;

    /// <summary>
    /// Словарь подписок на таблицу "Стакан спот" номер подписки присваевается при ее создании
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetSpotOrderBookSocketId;

    /// <summary>
    /// Словарь подписок на таблицу "Стакан фьючерc" номер подписки присваевается при ее создании
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetFutureOrderBookSocketId;

    /// <summary>
    /// Событие, возникающее при потере соединения по сделкам.
    /// </summary>
    public event Action<bool> LostTradeConnection;

    /// <summary>
    /// Событие, возникающее при восстановлении соединения по сделкам.
    /// </summary>
    public event Action<TimeSpan> RestoredTradeConnection;

    /// <summary>
    /// Событие, возникающее при потере соединения по стакану.
    /// </summary>
    public event Action<bool> LostOrderBookConnection;

    /// <summary>
    /// Событие, возникающее при восстановлении соединения по стакану.
    /// </summary>
    public event Action<TimeSpan> RestoredOrderBookConnection;

    /// <summary>
    /// Creates one socket client with auto-reconnect and the four symbol-to-subscription-id maps;
    /// each map holds at most one id per symbol, the latest successful one.
    /// </summary>
    public SocketPublicService()
    {
        var socketClientOptions = new BingXSocketClientOptions()
        {
            AutoReconnect = true,
        };

        // Every subscription and unsubscription in this class goes through this single client, so
        // ids stored in the maps are only meaningful for it.
        _socketClient = new BingXSocketClient(socketClientOptions);

        _instrumnetSpotTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetSpotOrderBookSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureOrderBookSocketId = new ConcurrentDictionary<string, int>();
    }

    /// <summary>
    /// Метод подписки на получение спотового стакана котировок.
    /// </summary>
    /// <param name="symbol">Код инструмента или пары, по которым необходимо получить информацию.</param>
    /// <param name="handleOrderBook">Метод обработки полученного стакана котировок.</param>
    /// <param name="handleResultSubscribe">Метод обратного вызова с результатом подписки.</param>
    /// <param name="token">Токен, который необходимо использовать для запроса.</param>
    public async Task SubscribeToSpotOrderBookAsync(string symbol, Action<BingXOrderBook> handleOrderBook, Action<BingXResultInfo> handleResultSubscribe, CancellationToken token = default(CancellationToken))
    {
        // The depth argument 20 asks for twenty levels per side. Each call overwrites the shared
        // result field, so after several symbols only the latest result is kept for event wiring.
        _subscribedToSpotOrderBook = await _socketClient.SpotStreams.SubscribeToOrderBookUpdatesAsync(symbol, 20, (data) =>
        {
            // The symbol is taken from the stream's data type before the first "@" and passed
            // through the common formatter, so the handler may receive a symbol written
            // differently from the one subscribed with.
            handleOrderBook?.Invoke(new BingXOrderBook
            {
                Symbol = BingXHelpers.CommonFormatSymbol(data.Data.DataType.Split("@").First()),
                Asks = data.Data.Data.Asks.Select(x => new BingXOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                }).ToList(),
                Bids = data.Data.Data.Bids.Select(x => new BingXOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                }).ToList()
            });
        }, token);

        // The result callback fires before the id is stored, so a caller that unsubscribes from
        // inside the callback finds no entry and nothing is removed.
        if (_subscribedToSpotOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = true
            });

            // Resubscribing a symbol replaces its stored id with the new one; the previous
            // subscription's id is dropped from the map and can no longer be unsubscribed through
            // this class.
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
            // A missing error object yields an empty message rather than null, so callers can read
            // Message without a null check.
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToSpotOrderBook.Error != null ? _subscribedToSpotOrderBook.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Метод подписки на обезличенную историю заявок спот, которые привели к сделкам
    /// </summary>
    public async Task SubscribeToSpotTradeAsync(string symbol, Action<BingXTrade> handleTrade, Action<BingXResultInfo> handleResultSubscribe, CancellationToken token = default(CancellationToken))
    {
        // The spot trade stream delivers a single trade per update, unlike the futures stream,
        // which delivers a collection.
        _subscribedToSpotTrade = await _socketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol, (data) =>
        {
            // Updates without a trade payload are dropped silently and produce no handler call.
            if (data.Data.Data == null)
            {
                return;
            }

            // A maker flag of true is reported as a sell and false as a buy, so Side describes the
            // aggressor, not the maker.
            handleTrade?.Invoke(new BingXTrade
            {
                Symbol = data.Data.Data.Symbol,
                Amount = Convert.ToDouble(data.Data.Data.Quantity),
                Price = Convert.ToDouble(data.Data.Data.Price),
                TradeTime = data.Data.Data.Time,
                Side = data.Data.Data.Maker ? BingXDirection.Sell : BingXDirection.Buy,
            });
        }, token);

        if (_subscribedToSpotTrade.Success)
        {
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = true
            });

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
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToSpotTrade.Error != null ? _subscribedToSpotTrade.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Метод подписки на получение фьючерсного стакана котировок.
    /// </summary>
    /// <param name="symbol">Код инструмента или пары, по которым необходимо получить информацию.</param>
    /// <param name="handleOrderBook">Метод обработки полученного стакана котировок.</param>
    /// <param name="handleResultSubscribe">Метод обратного вызова с результатом подписки.</param>
    /// <param name="token">Токен, который необходимо использовать для запроса.</param>
    public async Task SubscribeToFutureOrderBookAsync(string symbol, Action<BingXOrderBook> handleOrderBook, Action<BingXResultInfo> handleResultSubscribe, CancellationToken token = default(CancellationToken))
    {
        // Same twenty-level depth and symbol formatting as the spot order book; this result also
        // overwrites the shared futures field on every call.
        _subscribedToFutureOrderBook = await _socketClient.FuturesStreams.SubscribeToOrderBookUpdatesAsync(symbol, 20, (data) =>
        {
            handleOrderBook?.Invoke(new BingXOrderBook
            {
                Symbol = BingXHelpers.CommonFormatSymbol(data.Data.DataType.Split("@").First()),
                Asks = data.Data.Data.Asks.Select(x => new BingXOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                }).ToList(),
                Bids = data.Data.Data.Bids.Select(x => new BingXOrderBookEntry()
                {
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                }).ToList()
            });
        }, token);

        if (_subscribedToFutureOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = true
            });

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
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToFutureOrderBook.Error != null ? _subscribedToFutureOrderBook.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Метод подписки на обезличенную историю заявок фьючерс, которые привели к сделкам
    /// </summary>
    public async Task SubscribeToFutureTradeAsync(string symbol, Action<BingXTrade> handleTrade, Action<BingXResultInfo> handleResultSubscribe, CancellationToken token = default(CancellationToken))
    {
        _subscribedToFutureTrade = await _socketClient.FuturesStreams.SubscribeToTradeUpdatesAsync(symbol, (data) =>
        {
            // Updates without a trade list are dropped; an empty list produces no handler calls.
            if (data.Data.Data == null)
            {
                return;
            }

            // Each trade in the batch becomes its own handler call, in the order received.
            foreach (var item in data.Data.Data)
            {
                handleTrade?.Invoke(new BingXTrade
                {
                    Symbol = item.Symbol,
                    Amount = Convert.ToDouble(item.Quantity),
                    Price = Convert.ToDouble(item.Price),
                    TradeTime = item.Time,
                    Side = item.Maker ? BingXDirection.Sell : BingXDirection.Buy,
                });
            }
        }, token);

        if (_subscribedToFutureTrade.Success)
        {
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = true
            });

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
            handleResultSubscribe?.Invoke(new BingXResultInfo
            {
                IsSuccess = false,
                Message = _subscribedToFutureTrade.Error != null ? _subscribedToFutureTrade.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Метод отписки от подписки спот сделок
    /// </summary>
    public async Task UnsubscribeFromSpotTradeAsync(string symbol)
    {
        // Unknown symbols are ignored, so unsubscribing twice or without a prior subscription does
        // nothing.
        if (_instrumnetSpotTradeSocketId.ContainsKey(symbol))
        {
            // The id is removed only after the unsubscribe call completes; if it throws, the entry
            // remains and a retry uses the same id.
            await _socketClient.UnsubscribeAsync(_instrumnetSpotTradeSocketId[symbol]);

            _instrumnetSpotTradeSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Метод отписки от подписки фьючерс сделок
    /// </summary>
    public async Task UnsubscribeFromFutureTradeAsync(string symbol)
    {
        if (_instrumnetFutureTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureTradeSocketId[symbol]);

            _instrumnetFutureTradeSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Метод отписки от подписки спот стакана
    /// </summary>
    public async Task UnsubscribeFromSpotOrderBookAsync(string symbol)
    {
        if (_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotOrderBookSocketId[symbol]);

            _instrumnetSpotOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Метод отписки от подписки фьючерс стакана
    /// </summary>
    public async Task UnsubscribeFromFutureOrderBookAsync(string symbol)
    {
        if (_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureOrderBookSocketId[symbol]);

            _instrumnetFutureOrderBookSocketId.TryRemove(symbol, out _);
        }
    }

    /// <summary>
    /// Метод подписки на события, связанные с текущим соединения веб-сокета.
    /// </summary>
    public void SubscribeToPublicEvents()
    {
        // Only the most recent spot and futures subscriptions of each kind get handlers, and only if they
        // exist at call time, so this must run after subscribing. Calling it again on the same
        // subscription adds the handlers a second time, and each event then fires twice.
        if (_subscribedToSpotTrade != null && _subscribedToSpotTrade.Data != null)
        {
            // Order book subscriptions are wired below and raise the order book lost and restored
            // events.
            _subscribedToSpotTrade.Data.ConnectionLost += SubscribedToSpotTrade_ConnectionLost;
            _subscribedToSpotTrade.Data.ConnectionRestored += SubscribedToSpotTrade_ConnectionRestored;
        }

        if (_subscribedToFutureTrade != null && _subscribedToFutureTrade.Data != null)
        {
            _subscribedToFutureTrade.Data.ConnectionLost += SubscribedToFutureTrade_ConnectionLost;
            _subscribedToFutureTrade.Data.ConnectionRestored += SubscribedToFutureTrade_ConnectionRestored;
        }

        if (_subscribedToSpotOrderBook != null && _subscribedToSpotOrderBook.Data != null)
        {
            _subscribedToSpotOrderBook.Data.ConnectionLost += SubscribedToOrderBook_ConnectionLost;
            _subscribedToSpotOrderBook.Data.ConnectionRestored += SubscribedToOrderBook_ConnectionRestored;
        }

        if (_subscribedToFutureOrderBook != null && _subscribedToFutureOrderBook.Data != null)
        {
            _subscribedToFutureOrderBook.Data.ConnectionLost += SubscribedToOrderBook_ConnectionLost;
            _subscribedToFutureOrderBook.Data.ConnectionRestored += SubscribedToOrderBook_ConnectionRestored;
        }
    }

    /// <summary>
    /// Метод-обработчик события после восстановления коннекта по фьючерс трейдам.
    /// </summary>
    /// <param name="obj">Объект, содержащий в себе информацию о времени, потребовавшемся для восстановления соединения.</param>
    private void SubscribedToFutureTrade_ConnectionRestored(TimeSpan obj)
    {
        // Spot and futures restorations both raise the same trade event, so a listener cannot tell
        // which market reconnected.
        RestoredTradeConnection?.Invoke(obj);
    }

    /// <summary>
    /// Метод-обработчик события при потере коннекта по фьючерс трейдам.
    /// </summary>
    private void SubscribedToFutureTrade_ConnectionLost()
    {
        // The argument is always true; the event carries no other information.
        LostTradeConnection?.Invoke(true);
    }

    /// <summary>
    /// Метод-обработчик события при потере коннекта по спот трейдам.
    /// </summary>
    private void SubscribedToSpotTrade_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }

    /// <summary>
    /// Метод-обработчик события после восстановления коннекта по спот трейдам.
    /// </summary>
    /// <param name="obj">Объект, содержащий в себе информацию о времени, потребовавшемся для восстановления соединения.</param>
    private void SubscribedToSpotTrade_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj);
    }

    /// <summary>
    /// Метод-обработчик события при потере коннекта по стакану.
    /// </summary>
    private void SubscribedToOrderBook_ConnectionLost()
    {
        LostOrderBookConnection?.Invoke(true);
    }

    /// <summary>
    /// Метод-обработчик события после восстановления коннекта по стакану.
    /// </summary>
    /// <param name="obj">Объект, содержащий в себе информацию о времени, потребовавшемся для восстановления соединения.</param>
    private void SubscribedToOrderBook_ConnectionRestored(TimeSpan obj)
    {
        RestoredOrderBookConnection?.Invoke(obj);
    }
}
