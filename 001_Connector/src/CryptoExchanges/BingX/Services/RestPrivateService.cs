/*
 * Wraps the BingX REST client's authenticated spot and futures endpoints and turns each library
 * result into the connector's own models: BingXResultRequest envelopes, orders, trades, balances
 * and positions. Every method sends its request through one shared client, built once in the
 * constructor from the key pair in the setting. A response counts as success only when the library
 * reports success and returns non-null data. Otherwise the error message and code are copied into
 * a failed envelope. The user-stream methods return a bare listen key or bool instead, and the two
 * start methods retry a fixed number of times before giving up.
 */
using BingX.Net.Clients;
using BingX.Net.Enums;
using BingX.Net.Objects;
using Connector.CryptoExchanges.BingX.Enums;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using Connector.Logger;
using Connector.Logger.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;

namespace Connector.CryptoExchanges.BingX.Services
{
    /// <summary>
    /// Each public method makes a single request, except the stream-start methods, which loop.
    /// Decimal amounts from the library are converted to double in the returned models, so callers
    /// get floating-point values.
    /// </summary>
    public class RestPrivateService : IRestPrivateService
    {
        /// <summary>
        /// The client below reads Key and SecretKey once, in the constructor. Assigning a new
        /// setting here later does not change the credentials used by already-built requests.
        /// </summary>
        public BingXSetting BingXSetting { get; set; }
        /// <summary>
        /// This is the only client instance; every spot and futures call in the class shares it and
        /// its credentials.
        /// </summary>
        private readonly BingXRestClient _restClient;
        public RestPrivateService(BingXSetting bingXSetting)
        {
            this.BingXSetting = bingXSetting;
            // OutputOriginalData asks the CryptoExchange.Net client to keep the raw response text
            // alongside the parsed data. ApiCredentials signs every private request with the
            // configured key pair.
            var bingXRestClientOptions = new BingXClientOptions() { ApiCredentials = new ApiCredentials(BingXSetting.Key, BingXSetting.SecretKey), OutputOriginalData = true };
            this._restClient = new BingXRestClient(bingXRestClientOptions);
        }

        /// <summary>
        /// Either orderId or clientOrderId identifies the futures order; both are passed through
        /// unchanged, and the exchange decides which one applies. The caller gets only a yes or no,
        /// not the cancelled order's details.
        /// </summary>
        public async Task<BingXResultRequest<bool>> CancelFutureOrderAsync(string symbol, long? orderId = null, string? clientOrderId = null, CancellationToken token = default)
        {
            var resultRequest = await _restClient.FutureApi.Trading.CancelOrderAsync(symbol, orderId, clientOrderId, token: token);
            // Both checks are needed: a call flagged successful but with null Data is still
            // treated as a failure and falls through to the error envelope.
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true,
                };
            }
            // When the library gives no Error object, Message becomes an empty string and Code
            // stays null, so callers should test IsSuccess rather than rely on either field being
            // filled.
            return new BingXResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                Code = resultRequest.Error?.Code
            };
        }

        /// <summary>
        /// Same contract as the futures cancel, but sent to the spot trading endpoint with the same
        /// symbol and id arguments.
        /// </summary>
        public async Task<BingXResultRequest<bool>> CancelSpotOrderAsync(string symbol, long? orderId = null, string? clientOrderId = null, CancellationToken token = default)
        {
            var resultRequest = await _restClient.SpotApi.Trading.CancelOrderAsync(symbol, orderId, clientOrderId, token: token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true,
                };
            }
            return new BingXResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                Code = resultRequest.Error?.Code
            };
        }

        /// <summary>
        /// Futures account info holds one balance record. AvailableMargin becomes Available and
        /// Balance becomes Total, so Total can exceed Available by the margin currently in use.
        /// </summary>
        public async Task<BingXResultRequest<BingXBalance>> GetFutureBalance(CancellationToken token = default)
        {
            var resultRequest = await this._restClient.FutureApi.Account.GetAccountInfoAsync(null, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<BingXBalance>()
                {
                    IsSuccess = true,
                    Data = new BingXBalance()
                    {
                        Asset = resultRequest.Data.Balance.Asset,
                        Available = Convert.ToDouble(resultRequest.Data.Balance.AvailableMargin),
                        Total = Convert.ToDouble(resultRequest.Data.Balance.Balance)
                    }
                };
            }
            else
            {
                // On failure Data is left unset, so a caller that skips the IsSuccess check will
                // read a null balance.
                return new BingXResultRequest<BingXBalance>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }
        /// <summary>
        /// Builds order models from the futures order history for one symbol, including each
        /// order's status and its side: Buy stays Buy and any other side becomes Sell.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetFutureHistoryOrders(string symbol, CancellationToken token = default)
        {
            // The limit argument caps the history at 300 orders per call; older orders beyond that
            // are not fetched.
            var resultRequest = await this._restClient.FutureApi.Trading.GetOrdersAsync(limit: 300, symbol: symbol, token: token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.Orders.Select(x => new BingXOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderID,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.Time,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.ExecutedQty),
                        Side = x.Side == BingXOrderSide.Buy ? BingXDirection.Buy : BingXDirection.Sell,
                        Status = x.Status
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }
        /// <summary>
        /// Open futures orders are mapped like history orders. The side test is reversed here: only
        /// Sell maps to Sell and every other value becomes Buy.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetFutureOpenOrders(string symbol, CancellationToken token = default)
        {
            // Only the symbol filter is given, so every open futures order for that symbol is
            // returned in a single response.
            var resultRequest = await this._restClient.FutureApi.Trading.GetOpenOrdersAsync(symbol: symbol, token: token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.Orders.Select(x => new BingXOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderID,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.Time,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.ExecutedQty),
                        Side = x.Side == BingXOrderSide.Sell ? BingXDirection.Sell : BingXDirection.Buy
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }
        /// <summary>
        /// Returns futures fills between startTime and endTime for one symbol, with the symbol
        /// passed through BingXHelpers.CommonFormatSymbol.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXUserTrade>>> GetFutureUserTrades(string symbol, DateTime startTime, DateTime endTime, CancellationToken token = default)
        {
            // The fixed "CONT" argument and the two trailing nulls are passed to the library
            // as-is; the two nulls leave those optional filters unset.
            var resultRequest = await _restClient.FutureApi.Trading.GetUserTradesAsync(symbol, startTime, endTime, "CONT", null, null, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                // Side is not read from the fill. A client order id starting with "s_" marks the
                // trade as Sell and any other id as Buy. For example, "s_123" gives Sell and
                // "b_123" gives Buy, so ids must follow that prefix scheme to be classified
                // correctly.
                return new BingXResultRequest<IEnumerable<BingXUserTrade>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.UserTrades.Select(x => new BingXUserTrade()
                    {
                        OrderId = x.OrderId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Volume),
                        Symbol = BingXHelpers.CommonFormatSymbol(x.Symbol),
                        Timestamp = x.FilledTime,
                        Side = x.ClientOrderID.StartsWith("s_") == true ? BingXDirection.Sell : BingXDirection.Buy
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXUserTrade>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }

        /// <summary>
        /// Returns every futures position as a signed quantity: longs positive, shorts negative.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXPosition>>> GetOpenPosition(CancellationToken token = default)
        {
            // Both filter arguments are null, so positions for all symbols come back. A Short with
            // quantity 2.5 becomes -2.5, a Long with 2.5 stays 2.5, and zero is left unchanged
            // rather than negated.
            var resultRequest = await this._restClient.FutureApi.Account.GetPositionInformationAsync(null, null, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<IEnumerable<BingXPosition>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.Select(position => new BingXPosition()
                    {
                        Symbol = position.Symbol,
                        Quantity = Convert.ToDouble(position.PositionSide == BingXTypePosition.Short && position.PositionQuantity != 0 ? position.PositionQuantity * -1 : position.PositionQuantity)
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXPosition>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }

        /// <summary>
        /// Spot balances come back one entry per asset.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXBalance>>> GetSpotBalance(CancellationToken token = default)
        {
            var resultRequest = await this._restClient.SpotApi.Account.GetSpotBalanceAsync(null, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                // Total is computed as Available plus Locked. For example, 7.5 available and 2.5
                // locked give Total 10, and the addition happens before conversion to double.
                return new BingXResultRequest<IEnumerable<BingXBalance>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.Balances.Select(x => new BingXBalance()
                    {
                        Asset = x.Asset,
                        Available = Convert.ToDouble(x.Available),
                        Total = Convert.ToDouble(x.Available + x.Locked)
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXBalance>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }
        /// <summary>
        /// Every optional filter after the symbol is null, so the request uses the library's
        /// defaults for time range and page size.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetSpotHistoryOrders(string symbol, CancellationToken token = default)
        {
            var resultRequest = await this._restClient.SpotApi.Trading.GetOrdersAsync(symbol, null, null, null, null, null, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                // QuantityRemaining is the ordered quantity minus the executed quantity,
                // subtracted before conversion. An order for 1.0 with 0.4 filled reports 0.6
                // remaining.
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.Orders.Select(x => new BingXOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.Time,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.ExecutedQuantity),
                        Side = x.Side == BingXOrderSide.Buy ? BingXDirection.Buy : BingXDirection.Sell,
                        Status = x.Status
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }

        /// <summary>
        /// Open spot orders get ClientOrderId set to String.Empty rather than copied from the
        /// exchange data. Side is Sell only for a Sell order and Buy otherwise.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetSpotOpenOrders(string symbol, CancellationToken token = default)
        {
            var resultRequest = await this._restClient.SpotApi.Trading.GetOpenOrdersAsync(symbol, null, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.Orders.Select(x => new BingXOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = String.Empty,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.Time,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.ExecutedQuantity),
                        Side = x.Side == BingXOrderSide.Sell ? BingXDirection.Sell : BingXDirection.Buy
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXOrder>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }
        /// <summary>
        /// Spot fills carry a TradeId as well as the OrderId. Side comes from the IsBuyer flag
        /// rather than from a client order id prefix as in the futures variant.
        /// </summary>
        public async Task<BingXResultRequest<IEnumerable<BingXUserTrade>>> GetSpotUserTrades(string symbol, CancellationToken token = default)
        {
            // No time window is passed, so the range of returned fills is whatever the library and
            // exchange default to for this symbol.
            var resultRequest = await this._restClient.SpotApi.Trading.GetUserTradesAsync(symbol, token: token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<IEnumerable<BingXUserTrade>>()
                {
                    IsSuccess = true,
                    Data = resultRequest.Data.UserTrades.Select(x => new BingXUserTrade()
                    {
                        OrderId = x.OrderId,
                        TradeId = x.TradeId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        Symbol = BingXHelpers.CommonFormatSymbol(x.Symbol),
                        Timestamp = x.Time,
                        Side = x.IsBuyer == true ? BingXDirection.Buy : BingXDirection.Sell
                    }).ToList()
                };
            }
            else
            {
                return new BingXResultRequest<IEnumerable<BingXUserTrade>>()
                {
                    IsSuccess = false,
                    Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                    Code = resultRequest.Error?.Code
                };
            }
        }

        /// <summary>
        /// Extends the lifetime of a futures listen key. Any failure, including null Data,
        /// collapses to false with no error detail, so callers cannot tell why it failed.
        /// </summary>
        public async Task<bool> KeepFutureAliveUserStreamAsync(string listenKey, CancellationToken token = default)
        {
            var resultRequest = await this._restClient.FutureApi.Account.KeepAliveUserStreamAsync(listenKey, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Spot counterpart of the futures keep-alive: true only when the call succeeds with
        /// non-null data.
        /// </summary>
        public async Task<bool> KeepSpotAliveUserStreamAsync(string listenKey, CancellationToken token = default)
        {
            var resultRequest = await this._restClient.SpotApi.Account.KeepAliveUserStreamAsync(listenKey, token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Forwards the spot order parameters to the library unchanged. Quantity, price, client id
        /// and time in force are optional and sent only if supplied, so the caller must give the
        /// combination the chosen order type needs.
        /// </summary>
        public async Task<BingXResultRequest<bool>> PlaceSpotOrderAsync(string symbol, BingXOrderSide side, BingXOrderType typeOrder, decimal? quantity = null, decimal? price = null, string? clientOrderId = null, BingXTimeInForce? timeInForce = null, CancellationToken token = default)
        {
            var resultRequest = await this._restClient.SpotApi.Trading.PlaceOrderAsync(symbol, side, typeOrder, quantity, price, clientOrderId: clientOrderId, timeInForce: timeInForce, token: token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true,
                };
            }
            return new BingXResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                Code = resultRequest.Error?.Code
            };
        }

        /// <summary>
        /// Places a futures order and reports only success or failure, not the created order's id.
        /// </summary>
        public async Task<BingXResultRequest<bool>> PlaceFutureOrderAsync(string symbol, BingXOrderSide side, BingXOrderType typeOrder, decimal? quantity = null, decimal? price = null, string? clientOrderId = null, BingXTimeInForce? timeInForce = null, CancellationToken token = default)
        {
            // Position side is always Both and reduceOnly is null, so orders are sent without a
            // long or short leg and without a reduce-only flag.
            var resultRequest = await this._restClient.FutureApi.Trading.PlaceOrderAsync(symbol, side, typeOrder, quantity, BingXPositionSide.Both, price, timeInForce, reduceOnly: null, clientOrderId: clientOrderId, token: token);
            if (resultRequest.Success && resultRequest.Data != null)
            {
                return new BingXResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true,
                };
            }
            return new BingXResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = resultRequest.Error != null ? resultRequest.Error.Message : string.Empty,
                Code = resultRequest.Error?.Code
            };
        }

        /// <summary>
        /// Asks for a futures listen key, making up to 10 attempts.
        /// </summary>
        public async Task<string> StartFutureUserStreamAsync(CancellationToken token = default)
        {
            // Each failed attempt is logged and then waits 200 ms, so a run of failures spends
            // about 10 x 200 = 2000 ms in delays plus the request time.
            for (int i = 0; i < 10; i++)
            {
                var resultRequest = await this._restClient.FutureApi.Account.StartUserStreamAsync(token);
                if (resultRequest.Success && resultRequest.Data != null)
                {
                    return resultRequest.Data;
                }
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = nameof(StartFutureUserStreamAsync),
                    Message = resultRequest.Error.Message ?? string.Empty,
                });
                // Task.Delay observes the token, so cancelling during a wait ends the loop with an
                // OperationCanceledException instead of another attempt.
                await Task.Delay(200, token);
            }
            // Reached only after all 10 attempts fail. The empty string stands for no key, so
            // callers must check for it before opening a stream.
            return string.Empty;
        }

        /// <summary>
        /// Same retry loop as the futures version, but requesting a spot listen key from the spot
        /// account endpoint.
        /// </summary>
        public async Task<string> StartSpotUserStreamAsync(CancellationToken token = default)
        {
            for (int i = 0; i < 10; i++)
            {
                // A successful response returns its Data directly as the listen key string, ending
                // the loop early.
                var resultRequest = await this._restClient.SpotApi.Account.StartUserStreamAsync(token);
                if (resultRequest.Success && resultRequest.Data != null)
                {
                    return resultRequest.Data;
                }
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = nameof(StartSpotUserStreamAsync),
                    Message = resultRequest.Error.Message ?? string.Empty,
                });
                await Task.Delay(200, token);
            }
            // All attempts failed; an empty string is returned rather than an exception, so the
            // caller must test for it.
            return string.Empty;
        }

        public async Task<bool> StopFutureUserStreamAsync(string listenKey, CancellationToken token = default)
        {
            return true;
        }

        public async Task<bool> StopSpotUserStreamAsync(string listenKey, CancellationToken token = default)
        {
            return true;
        }
    }
}
