/*
 * Wraps the Commex REST client for the account's private, authenticated operations on both the
 * spot and futures APIs: trades, open and historical orders, balances, positions, order placement
 * and cancellation, and user-stream listen keys. Every call goes through the single `_restClient`,
 * which the constructor builds once from the key pair in `CommexSetting`. Each data method awaits
 * one library call and branches on `result.Success`. On success it maps the library models into
 * the connector's own `CommexUserTrade`, `CommexOrder`, `CommexBalance` or `CommexPosition`,
 * turning decimals into doubles. On failure it copies the error's message and code into a
 * `ResultRequest`. The listen-key methods return a raw key or a bool instead and drop the error
 * details.
 */
using System.Security;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using Commex.Net.Clients;
using Commex.Net.Enums;
using Commex.Net.Interfaces.Clients.FutureApi;
using Commex.Net.Interfaces.Clients.SpotApi;
using Commex.Net.Models.Socket;
using Commex.Net.Objects;
using Commex.Net.Objects.Models;
using Connector.CryptoExchanges.Commex.Enums;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using Connector.Logger;
using Connector.Logger.Models;
using CommexOrder = Connector.CryptoExchanges.Commex.Models.CommexOrder;
using CommexBalance = Connector.CryptoExchanges.Commex.Models.CommexBalance;

namespace Connector.CryptoExchanges.Commex.Services;

/// <summary>
/// Holds no state besides the setting and the client, so every method is independent and can be
/// called in any order. The one exception is the stream methods, which need a key returned by the
/// matching start call.
/// </summary>
public class RestPrivateService : IRestPrivateService
{
    /// <summary>
    /// The setter only replaces the stored object. The client below has already captured the
    /// credentials, so assigning a new setting after construction does not change which account the
    /// calls use.
    /// </summary>
    public CommexSetting CommexSetting { get; set; }
    private readonly CommexRestClient _restClient;
    public RestPrivateService(CommexSetting commexSetting)
    {
        CommexSetting = commexSetting;
        // The credentials are fixed here for the lifetime of this instance. Every request below,
        // including the listen-key calls, is signed with this key pair.
        var options = new CommexClientOptions
        {
            ApiCredentials = new ApiCredentials(CommexSetting.Key, CommexSetting.SecretKey)
        };
        _restClient = new CommexRestClient(options);
    }

    #region SpotMethod
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexUserTrade>>> GetSpotUserTrades(string symbol, CancellationToken token = default)
    {
        // `ConfigureAwait(false)` lets the continuation run without returning to the caller's
        // synchronization context; only the mapping below depends on the result.
        var result = await _restClient.SpotApi.Trading.GetUserTradesAsync(symbol, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            // On success the mapped data is materialised with `ToList`, so the returned sequence
            // does not re-run the projection each time it is enumerated.
            return new ResultRequest<IEnumerable<CommexUserTrade>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexUserTrade
                {
                    Fee = Convert.ToDouble(x.Fee),
                    Id = x.Id,
                    IsBestMatch = x.IsBestMatch,
                    Side = x.IsBuyer ? CommexDirection.Buy : CommexDirection.Sell,
                    OrderId = x.OrderId,
                    OrderListId = x.OrderListId,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuoteQuantity = Convert.ToDouble(x.QuoteQuantity),
                    Symbol = x.Symbol,
                    Timestamp = x.Timestamp,
                    IsMaker = x.IsMaker
                }).ToList(),
            };
        }

        // The failure shape used by every data method in this class: `IsSuccess` is false and
        // `Data` is left unset. `Message` is an empty string and `Code` is null when the library
        // supplied no error object.
        return new ResultRequest<IEnumerable<CommexUserTrade>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexUserTrade>>> GetFutureUserTrades(string symbol, CancellationToken token = default)
    {
        // Futures trades are mapped differently from spot ones, so the two lists are not
        // field-for-field identical.
        var result = await _restClient.FutureApi.Trading.GetUserTradesAsync(symbol, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexUserTrade>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexUserTrade
                {
                    Fee = Convert.ToDouble(x.Fee),
                    Id = x.Id,
                    IsBuyer = x.Buyer,
                    OrderId = x.OrderId,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuoteQuantity = Convert.ToDouble(x.QuoteQuantity ?? 0),
                    Symbol = x.Symbol.ToUpper(),
                    Timestamp = x.Timestamp,
                    Side = x.Side == CommexOrderSide.BUY ? CommexDirection.Buy : CommexDirection.Sell,
                    IsMaker = x.Maker,
                }).ToList(),
            };
        }

        return new ResultRequest<IEnumerable<CommexUserTrade>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexOrder>>> GetSpotOpenOrders(string symbol, CancellationToken token = default)
    {
        // Returns only the orders still open for the given symbol; `Status` is not mapped for open
        // orders.
        var result = await _restClient.SpotApi.Trading.GetOpenOrdersAsync(symbol, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexOrder>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexOrder
                {
                    Symbol = x.Symbol,
                    ClientOrderId = x.ClientOrderId,
                    OrderId = x.Id.ToString(),
                    CreatedTime = x.CreateTime,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuantityRemaining = Convert.ToDouble(x.QuantityRemaining),
                    Side = x.Side == CommexOrderSide.BUY ? CommexDirection.Buy : CommexDirection.Sell,
                }).ToList(),
            };
        }

        return new ResultRequest<IEnumerable<CommexOrder>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexOrder>>> GetFutureOpenOrders(string symbol, CancellationToken token = default)
    {
        // Same mapping as the spot variant, except the remaining quantity is computed here rather
        // than read from the library.
        var result = await _restClient.FutureApi.Trading.GetOpenOrdersAsync(symbol, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexOrder>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexOrder
                {
                    Symbol = x.Symbol,
                    ClientOrderId = x.ClientOrderId,
                    OrderId = x.Id.ToString(),
                    CreatedTime = x.CreateTime,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                    Side = x.Side == CommexOrderSide.BUY ? CommexDirection.Buy : CommexDirection.Sell,
                }).ToList(),
            };
        }

        return new ResultRequest<IEnumerable<CommexOrder>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexOrder>>> GetSpotHistoryOrders(string symbol, CancellationToken token = default)
    {
        // Historical orders differ from the open-order mapping only in also carrying `Status`. The
        // remaining quantity is computed as quantity minus filled, as in the futures open-order
        // method.
        var result = await _restClient.SpotApi.Trading.GetOrdersAsync(symbol, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexOrder>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexOrder
                {
                    Symbol = x.Symbol,
                    ClientOrderId = x.ClientOrderId,
                    OrderId = x.Id.ToString(),
                    CreatedTime = x.CreateTime,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                    Side = x.Side == CommexOrderSide.BUY ? CommexDirection.Buy : CommexDirection.Sell,
                    Status = x.Status
                }).ToList(),
            };
        }

        return new ResultRequest<IEnumerable<CommexOrder>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexOrder>>> GetFutureHistoryOrders(string symbol, CancellationToken token = default)
    {
        // Mirrors the spot history mapping field for field, using the futures trading endpoints.
        var result = await _restClient.FutureApi.Trading.GetOrdersAsync(symbol, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexOrder>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexOrder
                {
                    Symbol = x.Symbol,
                    ClientOrderId = x.ClientOrderId,
                    OrderId = x.Id.ToString(),
                    CreatedTime = x.CreateTime,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityFilled),
                    Side = x.Side == CommexOrderSide.BUY ? CommexDirection.Buy : CommexDirection.Sell,
                    Status = x.Status
                }).ToList(),
            };
        }

        return new ResultRequest<IEnumerable<CommexOrder>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexBalance>>> GetSpotBalance(CancellationToken token = default)
    {
        // Spot balances come from the `Balances` list inside the account information, with one
        // `CommexBalance` per listed asset.
        var result = await _restClient.SpotApi.Account.GetAccountInfoAsync(ct: token);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexBalance>>
            {
                IsSuccess = true,
                Data = result.Data.Balances.Select(x => new CommexBalance
                {
                    Asset = x.Asset,
                    Available = Convert.ToDouble(x.Available),
                    Total = Convert.ToDouble(x.Total)
                }).ToList()
            };
        }

        return new ResultRequest<IEnumerable<CommexBalance>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexBalance>>> GetFutureBalance(CancellationToken token = default)
    {
        var result = await _restClient.FutureApi.Account.GetAccountInfoAsync(ct: token);
        if (result.Success)
        {
            // Futures balances map `AvailableBalance` to `Available` and `WalletBalance` to
            // `Total`, so `Total` here is the wallet balance and not a figure that includes other
            // amounts.
            return new ResultRequest<IEnumerable<CommexBalance>>
            {
                IsSuccess = true,
                Data = result.Data.Assets.Select(x => new CommexBalance
                {
                    Asset = x.Asset,
                    Available = Convert.ToDouble(x.AvailableBalance),
                    Total = Convert.ToDouble(x.WalletBalance)
                }).ToList()
            };
        }

        return new ResultRequest<IEnumerable<CommexBalance>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<IEnumerable<CommexPosition>>> GetOpenPosition(CancellationToken token)
    {
        // Positions are read from the futures account only, and every entry the library returns is
        // kept, not just non-zero ones.
        var result = await _restClient.FutureApi.Account.GetPositionInformationAsync(ct: token);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<CommexPosition>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new CommexPosition
                {
                    Symbol = x.Symbol,
                    Quantity = Convert.ToDouble(x.Quantity),
                }).ToList()
            };
        }
        return new ResultRequest<IEnumerable<CommexPosition>>
        {
            IsSuccess = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<bool>> PlaceSpotOrderAsync
    (
        string symbol,
        CommexOrderSide side,
        CommexSpotOrderType typeOrder,
        double? quantity = null,
        double? price = null,
        string? clientOrderId = null,
        CommexTimeInForce? timeInForce = null,
        CancellationToken token = default
    )
    {
        // A null quantity is passed through Convert.ToDecimal, which turns null into 0
        // rather than omitting the value. A null price is omitted.
        var result = await _restClient.SpotApi.Trading.PlaceOrderAsync
        (
            symbol,
            side,
            typeOrder,
            quantity: Convert.ToDecimal(quantity),
            newClientOrderId: clientOrderId ?? default,
            price: price.HasValue ? Convert.ToDecimal(price.Value) : null,
            timeInForce: timeInForce,
            ct: token
        );

        // The result only says whether the exchange accepted the order. The order id the exchange
        // assigned is not returned, so callers that need to track or cancel it should supply their
        // own `clientOrderId`.
        if (result.Success)
        {
            return new ResultRequest<bool>
            {
                IsSuccess = true,
                Data = true,
            };
        }

        // Unlike the list methods, a failed placement also sets `Data` to false explicitly, so
        // `Data` and `IsSuccess` always agree.
        return new ResultRequest<bool>
        {
            IsSuccess = false,
            Data = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<bool>> PlaceFutureOrderAsync
    (
        string symbol,
        CommexOrderSide side,
        CommexFuturesOrderType typeOrder,
        double? quantity = null,
        double? price = null,
        string? clientOrderId = null,
        CommexTimeInForce? timeInForce = null,
        CancellationToken token = default
    )
    {
        // The quantity follows the same rule as in the spot method: a null quantity is sent as 0.
        var result = await _restClient.FutureApi.Trading.PlaceOrderAsync
        (
            symbol,
            side,
            typeOrder,
            quantity: Convert.ToDecimal(quantity),
            price: typeOrder == CommexFuturesOrderType.MARKET ? null : Convert.ToDecimal(price),
            newClientOrderId: clientOrderId ?? default,
            timeInForce: timeInForce,
            ct: token
        );

        if (result.Success)
        {
            return new ResultRequest<bool>
            {
                IsSuccess = true,
                Data = true,
            };
        }

        return new ResultRequest<bool>
        {
            IsSuccess = false,
            Data = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<bool>> CancelSpotOrderAsync(string symbol, long? orderId = null, string? clientOrderId = null, CancellationToken token = default)
    {
        // Both identifiers are forwarded exactly as given, and neither is checked here. Passing
        // both as null still issues the request and leaves the outcome to the exchange's response.
        var result = await _restClient.SpotApi.Trading.CancelOrderAsync(symbol, orderId, clientOrderId, null, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<bool>
            {
                IsSuccess = true,
                Data = true
            };
        }

        return new ResultRequest<bool>
        {
            IsSuccess = false,
            Data = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    /// <inheritdoc />
    public async Task<ResultRequest<bool>> CancelFutureOrderAsync(string symbol, long? orderId = null, string? clientOrderId = null, CancellationToken token = default)
    {
        // Same contract as the spot cancel, against the futures endpoint; the fourth argument is
        // passed as null in both.
        var result = await _restClient.FutureApi.Trading.CancelOrderAsync(symbol, orderId, clientOrderId, null, ct: token).ConfigureAwait(false);
        if (result.Success)
        {
            return new ResultRequest<bool>
            {
                IsSuccess = true,
                Data = true
            };
        }

        return new ResultRequest<bool>
        {
            IsSuccess = false,
            Data = false,
            Message = result.Error != null ? result.Error.Message : string.Empty,
            Code = result.Error?.Code
        };
    }
    #endregion
    #region ListenKey

    /// <inheritdoc />
    public async Task<string> StartSpotUserStreamAsync(CancellationToken token = default)
    {
        // Tries up to 10 times and returns the first listen key obtained. The exchange's error is
        // discarded on each failed attempt.
        for (var i = 0; i < 10; i++)
        {
            var result = await _restClient.SpotApi.Account.StartUserStreamAsync(token);
            if (result.Success)
            {
                return result.Data;
            }

            // The pause also follows the last failure, so a run where all 10 attempts fail waits
            // about 10 × 200 = 2000 ms in total before giving up. `Task.Delay` with a cancelled
            // token throws, so cancellation ends the loop with an exception rather than an empty
            // key.
            await Task.Delay(200, token);
        }

        // An empty string is the only failure signal, and callers must check for it before opening
        // a user stream.
        return string.Empty;
    }
    /// <inheritdoc />
    public async Task<string> StartFutureUserStreamAsync(CancellationToken token = default)
    {
        // Same retry schedule as the spot variant: 10 attempts with a 200 ms pause after each
        // failure.
        for (var i = 0; i < 10; i++)
        {
            var result = await _restClient.FutureApi.Account.StartUserStreamAsync(token);
            if (result.Success)
            {
                return result.Data;
            }
            
            // Only the futures variant logs each failed attempt under its own method name, so a
            // full failure leaves up to 10 log entries.
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = nameof(StartFutureUserStreamAsync),
                Message = result.Error.Message ?? ""
            });

            await Task.Delay(200, token);
        }

        return string.Empty;
    }
    /// <inheritdoc />
    public async Task<bool> KeepSpotAliveUserStreamAsync(string listenKey, CancellationToken token = default)
    {
        // Success is reported as a plain bool. The error message and code are not kept, so a
        // failure here cannot be told apart by cause.
        var result = await _restClient.SpotApi.Account.KeepAliveUserStreamAsync(listenKey, token);
        if (result.Success)
        {
            return true;
        }

        return false;
    }
    /// <inheritdoc />
    public async Task<bool> KeepFutureAliveUserStreamAsync(string listenKey, CancellationToken token = default)
    {
        // Works like the spot keep-alive but on the futures endpoint; a spot key should not be
        // passed here or the other way round.
        var result = await _restClient.FutureApi.Account.KeepAliveUserStreamAsync(listenKey, token);
        if (result.Success)
        {
            return true;
        }

        return false;
    }
    /// <inheritdoc />
    public async Task<bool> StopSpotUserStreamAsync(string listenKey, CancellationToken token = default)
    {
        // Returns true only when the exchange confirmed the stop, and any error detail is dropped.
        var result = await _restClient.SpotApi.Account.StopUserStreamAsync(listenKey, token);
        if (result.Success)
        {
            return true;
        }

        return false;
    }
    /// <inheritdoc />
    public async Task<bool> StopFutureUserStreamAsync(string listenKey, CancellationToken token = default)
    {
        // Futures counterpart of the stop call above; the key should come from
        // `StartFutureUserStreamAsync`.
        var result = await _restClient.FutureApi.Account.StopUserStreamAsync(listenKey, token);
        if (result.Success)
        {
            return true;
        }

        return false;
    }
    #endregion
}
