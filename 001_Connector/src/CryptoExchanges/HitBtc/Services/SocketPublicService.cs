/*
 * Wraps one auto-reconnecting HitBtc socket client to subscribe to public spot and futures
 * streams: trades, order books and futures funding. Each pushed item is converted into the
 * connector's own models and passed to a caller callback. Every subscribe method awaits the
 * library call and stores its result in a field for that stream. It then reports success or the
 * error message through a second callback, and on success records the subscription id under the
 * caller's symbol in that stream's concurrent dictionary. The unsubscribe methods look up the id
 * by the same symbol string, close it and drop the entry. SubscribeToPublicEvents works only after
 * trade subscriptions have returned, because it hooks connection events on the trade results
 * already stored.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.HitBtc.Enums;
using Connector.CryptoExchanges.HitBtc.Interfaces;
using Connector.CryptoExchanges.HitBtc.Models;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using HitBtc.Net;
using HitBtc.Net.Clients;
using HitBtc.Net.Enums;
using HitBtc.Net.Interfaces.Clients;
using HitBtc.Net.Objects;
using HitBtc.Net.Objects.CommonModels;
using HitBtc.Net.Objects.FuturesModels;
using CallResult = CryptoExchange.Net.Objects.CallResult<CryptoExchange.Net.Sockets.UpdateSubscription>;
using HitbtcResult = CryptoExchange.Net.Objects.CallResult;

namespace Connector.CryptoExchanges.HitBtc.Services;

/// <summary>Сервис для работы с НЕприватными стримами</summary>
public class SocketPublicService : ISocketPublicService
{
    /// <summary>
    /// Each field holds the result of the most recent subscribe call of its kind, whether it
    /// succeeded or failed. A later call for another symbol replaces the earlier result, and the
    /// two trade fields are what SubscribeToPublicEvents reads.
    /// </summary>
    private CallResult _subscribedToSpotTrade;
    private CallResult _subscribedToFutureTrade;
    private CallResult _subscribedToFutureFunding;
    private CallResult _subscribedToSpotOrderBook;
    private CallResult _subscribedToFutureOrderBook;
    /// <summary>
    /// A single client serves every subscribe and unsubscribe call; AutoReconnect asks the library
    /// to reopen dropped connections.
    /// </summary>
    private readonly HitBtcSocketClient _socketClient;
    /// <summary>
    /// Each dictionary maps the symbol string passed by the caller to the library subscription id.
    /// The key is the raw argument, not the formatted symbol handed to handlers, so unsubscribe
    /// must receive the same string that was used to subscribe.
    /// </summary>
    private ConcurrentDictionary<string, int> _instrumnetSpotTradeSocketId;
    private ConcurrentDictionary<string, int> _instrumnetFutureTradeSocketId;
    private ConcurrentDictionary<string, int> _instrumnetFutureFundingSocketId;
    private ConcurrentDictionary<string, int> _instrumnetSpotOrderBookSocketId;
    private ConcurrentDictionary<string, int> _instrumnetFutureOrderBookSocketId;

    public SocketPublicService()
    {
        _socketClient = new HitBtcSocketClient(new HitBtcSocketClientOptions() { AutoReconnect = true});
        _instrumnetSpotTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureTradeSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureFundingSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetSpotOrderBookSocketId = new ConcurrentDictionary<string, int>();
        _instrumnetFutureOrderBookSocketId = new ConcurrentDictionary<string, int>();
    }

    public async Task SubscribeToSpotOrderBookAsync(string symbol, Action<HitBtcOrderBook> handleOrderBook, 
        Action<HitBtcResultInfo> handleResultSubscribe, CancellationToken token = default)
    {
        // The token is passed only to the subscribe request. The field is overwritten even when
        // the request fails.
        _subscribedToSpotOrderBook = await _socketClient.SpotStreams.SubscribeToOrderBookUpdatesAsync(symbol, (data) =>
        {
            foreach (HitBtcOrderBookStream item in data.Data)
            {
                handleOrderBook?.Invoke(new HitBtcOrderBook()
                {
                    Symbol = item.Symbol,
                    Asks = item.Asks.Select(x => new Models.HitBtcOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity)
                    }).ToList(),
                    Bids = item.Bids.Select(x => new Models.HitBtcOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity)
                    }).ToList()
                });
            }
                
        }, token);
            
        // On success, IsSuccess is true, Message stays empty and Code stays null. Ids are saved
        // only on this branch, so a failed attempt leaves any earlier id for the symbol in place.
        if (_subscribedToSpotOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = true
            });

            //if the tool was attempted to subscribe earlier, it is necessary to overwrite the value of _subscribedToOrderBook
            if (!_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
            {
                // Example: subscribing BTCUSDT twice stores the first id and then replaces it with
                // the second, so a later unsubscribe closes the subscription from the latest
                // successful call.
                _instrumnetSpotOrderBookSocketId.TryAdd(symbol, _subscribedToSpotOrderBook.Data.Id);
            }
            else
            {
                _instrumnetSpotOrderBookSocketId[symbol] = _subscribedToSpotOrderBook.Data.Id;
            }
        }
        else
        {
            // On failure, Message carries the library error text, or an empty string when the
            // result has no Error.
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToSpotOrderBook.Error is not null ? _subscribedToSpotOrderBook.Error.Message : string.Empty
            });
        }
    }
    /// <summary>
    /// Each trade in a batch becomes one HitBtcTrade. Quantity maps to Amount, and any side other
    /// than HitBtcSide.Buy becomes HitBtcDirection.Sell.
    /// </summary>
    public async Task SubscribeToSpotTradeAsync(string symbol, Action<HitBtcTrade> handleTrade, 
        Action<HitBtcResultInfo> handleResultSubscribe, CancellationToken token = default)
    {
        _subscribedToSpotTrade = await _socketClient.SpotStreams.SubscribeToTradeUpdatesAsync(symbol, (data) =>
        {
            foreach (HitBtcTradeStream item in data.Data)
            {
                handleTrade?.Invoke(new HitBtcTrade()
                {
                    Symbol = item.Symbol,
                    Amount = Convert.ToDouble(item.Quantity),
                    Price = Convert.ToDouble(item.Price),
                    TradeTime = item.Time,
                    Side = item.Side == HitBtcSide.Buy ? HitBtcDirection.Buy : HitBtcDirection.Sell
                }); 
            }
                
        }, token);
        
        // Same bookkeeping as the order book: report success first, then add or replace the id
        // under the caller's symbol.
        if (_subscribedToSpotTrade.Success)
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = true
            });

            //if the tool was attempted to subscribe earlier, it is necessary to overwrite the value of _subscribedToTrade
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
            // The failure result holds only the error message, and the id dictionary is not
            // touched.
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToSpotTrade.Error is not null ? _subscribedToSpotTrade.Error.Message : string.Empty
            });
        }

    }


    /// <summary>
    /// Follows the spot order-book flow, but uses FuturesStreams and passes each item's symbol
    /// through HitBtcHelpers.CommonFormatSymbol before it reaches the handler. The id dictionary
    /// still uses the unformatted argument.
    /// </summary>
    public async Task SubscribeToFutureOrderBookAsync(string symbol, Action<HitBtcOrderBook> handleOrderBook, 
        Action<HitBtcResultInfo> handleResultSubscribe, CancellationToken token = default)
    {
        _subscribedToFutureOrderBook = await _socketClient.FuturesStreams.SubscribeToOrderBookUpdatesAsync(symbol, (data) =>
        {
            foreach (HitBtcOrderBookStream item in data.Data)
            {
                handleOrderBook?.Invoke(new HitBtcOrderBook()
                {
                    Symbol = HitBtcHelpers.CommonFormatSymbol(item.Symbol),
                    Asks = item.Asks.Select(x => new Models.HitBtcOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity)
                    }).ToList(),
                    Bids = item.Bids.Select(x => new Models.HitBtcOrderBookEntry()
                    {
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity)
                    }).ToList()
                });
            }

        }, token);
        
        if (_subscribedToFutureOrderBook.Success)
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = true
            });

            //if the tool was attempted to subscribe earlier, it is necessary to overwrite the value of _subscribedToOrderBook
            if (!_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
            {
                // The key is the caller's symbol, so it can differ from the formatted Symbol the
                // handler sees.
                _instrumnetFutureOrderBookSocketId.TryAdd(symbol, _subscribedToFutureOrderBook.Data.Id);
            }
            else
            {
                _instrumnetFutureOrderBookSocketId[symbol] = _subscribedToFutureOrderBook.Data.Id;
            }
        }
        else
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToFutureOrderBook.Error is not null ? _subscribedToFutureOrderBook.Error.Message : string.Empty
            });
        }
    }

    /// <summary>
    /// Follows the spot trade flow on FuturesStreams. Symbols are formatted with
    /// HitBtcHelpers.CommonFormatSymbol, and the same Buy-or-else-Sell side mapping applies.
    /// </summary>
    public async Task SubscribeToFutureTradeAsync(string symbol, Action<HitBtcTrade> handleTrade,
        Action<HitBtcResultInfo> handleResultSubscribe, CancellationToken token = default)
    {
        _subscribedToFutureTrade = await _socketClient.FuturesStreams.SubscribeToTradeUpdatesAsync(symbol, (data) =>
        {
            foreach (HitBtcTradeStream item in data.Data)
            {
                handleTrade?.Invoke(new HitBtcTrade()
                {
                    Symbol = HitBtcHelpers.CommonFormatSymbol(item.Symbol),
                    Amount = Convert.ToDouble(item.Quantity),
                    Price = Convert.ToDouble(item.Price),
                    TradeTime = item.Time,
                    Side = item.Side == HitBtcSide.Buy ? HitBtcDirection.Buy : HitBtcDirection.Sell
                });
            }

        }, token);
        
        if (_subscribedToFutureTrade.Success)
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = true

            });
                
            //if the tool was attempted to subscribe earlier, it is necessary to overwrite the value of _subscribedToTrade
            if (!_instrumnetFutureTradeSocketId.ContainsKey(symbol))
            {
                // The latest successful futures trade subscription for the symbol wins, matching
                // the existing-key overwrite below.
                _instrumnetFutureTradeSocketId.TryAdd(symbol, _subscribedToFutureTrade.Data.Id);
            }
            else
            {
                _instrumnetFutureTradeSocketId[symbol] = _subscribedToFutureTrade.Data.Id;
            }
                    
        }
        else
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = false,
                Message =_subscribedToFutureTrade.Error is not null ? _subscribedToFutureTrade.Error.Message : string.Empty
            });
        }

    }

    /// <summary>
    /// Each funding item yields one HitBtcFunding. A null FundingRate becomes 0 through
    /// GetValueOrDefault, so the handler receives 0 both for a missing rate and for a real zero
    /// rate.
    /// </summary>
    public async Task SubscribeToFutureFundingAsync(string symbol, Action<HitBtcFunding> handleTrade, 
        Action<HitBtcResultInfo> handleResultSubscribe, CancellationToken token = default)
    {
        _subscribedToFutureFunding = await _socketClient.FuturesStreams.SubscribeToTradeFundingAsync(symbol, (data) =>
        {
            foreach (HitBtcFundingStream item in data.Data)
            {
                handleTrade?.Invoke(new HitBtcFunding()
                {
                    Symbol = HitBtcHelpers.CommonFormatSymbol(item.Symbol),
                    FundingRate = Convert.ToDouble(item.FundingRate.GetValueOrDefault())
                });
            }

        }, token);
        
        if (_subscribedToFutureFunding.Success)
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = true

            });
                
            //if the tool was attempted to subscribe earlier, it is necessary to overwrite the value of _subscribedToFunding
            if (!_instrumnetFutureFundingSocketId.ContainsKey(symbol))
            {
                // The id is stored under the raw symbol argument, like the other streams.
                _instrumnetFutureFundingSocketId.TryAdd(symbol, _subscribedToFutureFunding.Data.Id);
            }
            else
            {
                _instrumnetFutureFundingSocketId[symbol] = _subscribedToFutureFunding.Data.Id;
            }                    
        }
        else
        {
            handleResultSubscribe?.Invoke(new HitBtcResultInfo()
            {
                IsSuccess = false,
                Message = _subscribedToFutureFunding.Error is not null ? _subscribedToFutureFunding.Error.Message : string.Empty
            });
        }
    }
        
        
    /// <summary>
    /// Does nothing when the symbol has no stored id. Otherwise it waits for the client to close
    /// that id and then removes the entry, so a later subscribe adds a fresh one.
    /// </summary>
    public async Task UnsubscribeFromSpotTradeAsync(string symbol)
    {
        if (_instrumnetSpotTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotTradeSocketId[symbol]);
            _instrumnetSpotTradeSocketId.TryRemove(symbol, out var _);
        }
    }
        
    /// <summary>
    /// Same lookup and removal as the spot trade version, working on the futures trade dictionary.
    /// </summary>
    public async Task UnsubscribeFromFutureTradeAsync(string symbol)
    {
        if (_instrumnetFutureTradeSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureTradeSocketId[symbol]);
            _instrumnetFutureTradeSocketId.TryRemove(symbol, out var _);
        }
    }    
        
        
    /// <summary>
    /// Closes the spot order-book subscription recorded for this exact symbol string, then forgets
    /// its id.
    /// </summary>
    public async Task UnsubscribeFromSpotOrderBookAsync(string symbol)
    {
        if (_instrumnetSpotOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetSpotOrderBookSocketId[symbol]);
            _instrumnetSpotOrderBookSocketId.TryRemove(symbol, out var _);
        }
    }
        
    /// <summary>
    /// Closes the futures order-book subscription recorded under the caller's original symbol, then
    /// removes that key.
    /// </summary>
    public async Task UnsubscribeFromFutureOrderBookAsync(string symbol)
    {
        if (_instrumnetFutureOrderBookSocketId.ContainsKey(symbol))
        {
            await _socketClient.UnsubscribeAsync(_instrumnetFutureOrderBookSocketId[symbol]);
            _instrumnetFutureOrderBookSocketId.TryRemove(symbol, out var _);
        }
    }        

    /// <summary>
    /// Both spot and futures trade subscriptions raise these events, so a listener cannot tell
    /// which market dropped or recovered. The lost event is always raised with true.
    /// </summary>
    public event Action<bool> LostTradeConnection;
    public event Action<TimeSpan> RestoredTradeConnection;
    public event Action<bool>? LostOrderBookConnection;
    public event Action<TimeSpan>? RestoredOrderBookConnection;
    /// <summary>
    /// Attaches handlers only to trade results already stored that hold Data, so calling it before
    /// any trade subscription returns has no effect. Each call adds another set of handlers to the
    /// same subscriptions.
    /// </summary>
    public void SubscribeToPublicEvents()
    {
        // The check covers both a subscription that was never run and a stored result without
        // Data.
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
    /// Forwards the TimeSpan received from the library unchanged to RestoredTradeConnection
    /// listeners.
    /// </summary>
    private void SubscribedToFutureTrade_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj); 
    }

    /// <summary>
    /// A futures trade drop is reported through the same LostTradeConnection event used for spot.
    /// </summary>
    private void SubscribedToFutureTrade_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }

    /// <summary>
    /// Spot trade drop, reported with true like the futures one.
    /// </summary>
    private void SubscribedToSpotTrade_ConnectionLost()
    {
        LostTradeConnection?.Invoke(true);
    }

    /// <summary>
    /// Passes the spot restore TimeSpan straight to the shared restored event.
    /// </summary>
    private void SubscribedToSpotTrade_ConnectionRestored(TimeSpan obj)
    {
        RestoredTradeConnection?.Invoke(obj);
    }
}
