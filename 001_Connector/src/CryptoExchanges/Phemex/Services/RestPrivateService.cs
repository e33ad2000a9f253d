/*
 * Wraps the authenticated Phemex spot and futures REST calls and turns each reply into a
 * PhemexResultRequest that carries either mapped data or an error message and code. The
 * constructor builds one PhemexRestClient with the account keys and a rate limit for each API. It
 * also creates a RestPublicService, which supplies the per-symbol and per-currency coefficients.
 * Spot prices, quantities and balances come back as scaled integers and are divided by 10 to the
 * power of those coefficients, and spot orders are scaled up the same way before sending. Futures
 * values pass through unscaled. Every method counts a call as successful only when the reply's
 * inner Data payload is present.
 */
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Interfaces;
using CryptoExchange.Net.Objects;
using Phemes.Net.Enums;
using Phemes.Net.Objects;
using Connector.CryptoExchanges.Phemex.Enums;
using Connector.CryptoExchanges.Phemex.Interfaces;
using Connector.CryptoExchanges.Phemex.Models;
using System.Linq;
using Phemes.Net.Clients;
using Connector.CryptoExchanges.Phemex;

namespace Connector.CryptoExchanges.Phemex.Services
{
    public class RestPrivateService : IRestPrivateService
    {
        /// <summary>
        /// Built once in the constructor with the account credentials and shared by every request
        /// method, so all calls draw on the same spot and futures rate limiters.
        /// </summary>
        private readonly PhemexRestClient _restClient;
        /// <summary>
        /// Source of the PriceCoefficient and VolumeCoefficient values that the spot methods use to
        /// convert between the exchange's integer values and decimal amounts.
        /// </summary>
        private RestPublicService _restPublicService;

        public PhemexSetting PhemexSetting { get; set; }

        public RestPrivateService(PhemexSetting phemexSetting)
        {
            PhemexSetting = phemexSetting;
            // Spot and futures each get their own limiter allowing 500 requests in total per
            // rolling minute, so heavy futures use does not consume the spot allowance.
            var options = new PhemexClientOptions()
            {
                ApiCredentials = new ApiCredentials(PhemexSetting.Key, PhemexSetting.SecretKey),
                SpotApiOptions = new PhemexApiClientOptions()
                {
                    RateLimiters = new List<IRateLimiter>()
                    {
                        new RateLimiter()
                            .AddTotalRateLimit(500, TimeSpan.FromMinutes(1)) // 500 request per minute Total
                    }
                },
                FuturesApiOptions = new PhemexApiClientOptions()
                {
                    RateLimiters = new List<IRateLimiter>()
                    {
                        new RateLimiter()
                            .AddTotalRateLimit(500, TimeSpan.FromMinutes(1)) // 500 request per minute Total
                    }
                }
            };

            _restClient = new PhemexRestClient(options);
            _restPublicService = new();
            // The returned task is discarded, so the constructor returns without waiting for it,
            // and any exception it raises is not observed here.
            _ = _restPublicService.GetSpotTickersAsync();
        }

        public async Task<PhemexResultRequest<bool>> CancelFutureOrderAsync(string symbol, PhemexPositionSide positionSide, string orderId, CancellationToken token = default)
        {
            // The positionSide argument is passed through unchanged, so the caller must match the
            // side the order was placed with; PlaceFutureOrderAsync always uses OneWay.
            var response = await _restClient.FutureApi.Trading.CancelOrderAsync(symbol, positionSide, orderId, ct: token);
            // Success depends only on the inner payload being present, not on any status code;
            // when the outer Data is null as well, the failure result below carries an empty
            // message and code 0.
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new PhemexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        /// <summary>
        /// Cancels an active order
        /// </summary>
        /// <param name="symbol">The Phemex symbol</param>
        /// <param name="orderId">The order id to cancel</param>
        public async Task<PhemexResultRequest<bool>> CancelSpotOrderAsync(string symbol, string orderId, CancellationToken token = default)
        {
            // Same success and failure rules as the futures cancel; a null inner payload is
            // treated as a failed cancel even if the HTTP call itself went through.
            var response = await _restClient.SpotApi.Trading.CancelOrderAsync(symbol, orderId, ct: token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new PhemexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetFutureHistoryOrders(string symbol, CancellationToken token = default)
        {
            // Asks only for orders in the two days up to now; older futures orders are not
            // returned. DateTime.UtcNow is read twice, so the window ends a moment after it starts
            // being measured.
            var response = await _restClient.FutureApi.Trading.GetOrdersAsync(symbol, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow, ct: token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
                {
                    IsSuccess = true,
                    Data = response.Data.Data.Orders.Select(x => new PhemexOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.TransactionTime,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.CumulativeQuantity),
                        Side = x.Side,
                        Status = x.OrderStatus,
                    }).ToList()
                };
            }

            // On failure Data is left unset rather than an empty list, so callers must check
            // IsSuccess before enumerating.
            return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
            {
                IsSuccess = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetFutureOpenOrders(string symbol, CancellationToken token = default)
        {
            var response = await _restClient.FutureApi.Trading.GetOpenOrdersAsync(symbol, ct: token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
                {
                    IsSuccess = true,
                    Data = response.Data.Data.Orders.Select(x => new PhemexOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.TransactionTime,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble(x.Quantity - x.CumulativeQuantity),
                        Side = x.Side,
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
            {
                IsSuccess = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexUserTrade>>> GetFutureUserTrades(string symbol, CancellationToken token = default)
        {
            // Like the futures order history, this only covers trades from the last two days.
            var response = await _restClient.FutureApi.Trading.GetUserTradesAsync(symbol, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow, ct: token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexUserTrade>>()
                {
                    IsSuccess = true,
                    Data = response.Data.Data.UserTrades.Select(x => new PhemexUserTrade()
                    {
                        OrderId = x.OrderId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        Symbol = PhemexHelpers.CommonFormatSymbol(x.Symbol),
                        Timestamp = x.TransactionTime,
                        TradeId = x.TradeId,
                        Side = x.Side == Phemes.Net.Enums.PhemexSide.Buy ? PhemexDirection.Buy : PhemexDirection.Sell,
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexUserTrade>>()
            {
                IsSuccess = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexBalance>>> GetSpotBalance(CancellationToken token = default)
        {
            // The first argument is null, so the request is not narrowed to a particular currency.
            var resp = await _restClient.SpotApi.Account.GetAccountInfoAsync(null, token);
            if (resp.Data != null && resp.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexBalance>>()
                {
                    IsSuccess = true,
                    Data = resp.Data.Data.Select(x => new PhemexBalance()
                    {
                        Asset = x.Currency,
                        Available = Convert.ToDouble((x.Balance - x.LockedTradingBalance - x.LockedWithdraw) / Math.Pow(10, _restPublicService.GetInfoCurrency(x.Currency).VolumeCoefficient)),
                        Total = Convert.ToDouble(x.Balance / Math.Pow(10, _restPublicService.GetInfoCurrency(x.Currency).VolumeCoefficient))
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexBalance>>()
            {
                IsSuccess = false,
                Message = resp.Data != null ? !string.IsNullOrEmpty(resp.Data.Message) ? resp.Data.Message : string.Empty : string.Empty,
                Code = resp.Data != null ? resp.Data.Code : 0
            };
        }

        /// <summary>
        /// Short positions come with a negative quantity.
        /// </summary>
        public async Task<PhemexResultRequest<IEnumerable<PhemexPosition>>> GetFuturePositions(CancellationToken token = default)
        {
            var resp = await _restClient.FutureApi.Account.GetPositionsAsync(token);
            if (resp.Data != null && resp.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexPosition>>()
                {
                    IsSuccess = true,
                    Data = resp.Data.Data.Positions.Select(x => new PhemexPosition()
                    {
                        Symbol = x.Symbol,
                        Quantity = Convert.ToDouble(x.Side == PhemexSide.Sell ? -x.Size : x.Size)
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexPosition>>()
            {
                IsSuccess = false,
                Message = resp.Data != null ? !string.IsNullOrEmpty(resp.Data.Message) ? resp.Data.Message : string.Empty : string.Empty,
                Code = resp.Data != null ? resp.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetSpotHistoryOrders(string symbol, CancellationToken token = default)
        {
            // Unlike the futures history, no time window is passed, so the range depends on the
            // client's defaults.
            var response = await _restClient.SpotApi.Trading.GetOrdersAsync(symbol, ct: token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
                {
                    IsSuccess = true,
                    Data = response.Data.Data.Orders.Select(x => new PhemexOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderId,
                        OrderId = x.OrderId,
                        CreatedTime = x.TransactionTime,
                        Price = Convert.ToDouble(x.Price / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).PriceCoefficient)),
                        Quantity = Convert.ToDouble(x.BaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).VolumeCoefficient)),
                        QuantityRemaining = Convert.ToDouble((x.BaseQuantity - x.CumulativeBaseQuantity) / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).VolumeCoefficient)),
                        Side = x.Side,
                        Status = x.OrderStatus,
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
            {
                IsSuccess = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexOrder>>> GetSpotOpenOrders(string symbol, CancellationToken token = default)
        {
            // Here the inner Data is itself the order sequence, while the spot history reply wraps
            // orders in an Orders property.
            var response = await _restClient.SpotApi.Trading.GetOpenOrdersAsync(symbol, token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
                {
                    IsSuccess = true,
                    Data = response.Data.Data.Select(x => new PhemexOrder()
                    {
                        Symbol = x.Symbol,
                        ClientOrderId = x.ClientOrderId,
                        OrderId = x.OrderId.ToString(),
                        CreatedTime = x.TransactionTime,
                        Price = Convert.ToDouble(x.Price / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).PriceCoefficient)),
                        Quantity = Convert.ToDouble(x.BaseQuantity) / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).VolumeCoefficient),
                        QuantityRemaining = Convert.ToDouble((x.BaseQuantity - x.CumulativeBaseQuantity) / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).VolumeCoefficient)),
                        Side = x.Side,
                        Status = x.OrderStatus
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexOrder>>()
            {
                IsSuccess = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<IEnumerable<PhemexUserTrade>>> GetSpotUserTrades(string symbol, CancellationToken token = default)
        {
            // As with spot history, no time window is given and the requested symbol's
            // coefficients scale every trade.
            var response = await _restClient.SpotApi.Trading.GetUserTradesAsync(symbol, ct: token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<IEnumerable<PhemexUserTrade>>()
                {
                    IsSuccess = true,
                    Data = response.Data.Data.UserTrades.Select(x => new PhemexUserTrade()
                    {
                        OrderId = x.OrderId,
                        TradeId = x.TradeId,
                        Price = Convert.ToDouble(x.Price / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).PriceCoefficient)),
                        Quantity = Convert.ToDouble(x.BaseQuantity / Math.Pow(10, _restPublicService.GetInfoSymbol(symbol).VolumeCoefficient)),
                        Symbol = PhemexHelpers.CommonFormatSymbol(x.Symbol),
                        Timestamp = x.TransactionTime,
                        Side = x.Side == Phemes.Net.Enums.PhemexSide.Buy ? PhemexDirection.Buy : PhemexDirection.Sell,
                    }).ToList()
                };
            }

            return new PhemexResultRequest<IEnumerable<PhemexUserTrade>>()
            {
                IsSuccess = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<bool>> PlaceSpotOrderAsync(string symbol, PhemexSide side, PhemexOrderType typeOrder, decimal? quantity = null, decimal? price = null, string clientOrderId = null,
            PhemexTimeInForce? timeInForce = null, CancellationToken token = default)
        {
            double convertedPrice = 0;
            double convertedQuantity = 0;
            // Spot orders must be sent as scaled integers, so the symbol's coefficients are needed
            // before the request is built.
            var symbolInfo = _restPublicService.GetInfoSymbol(symbol);
            if (symbolInfo != null)
            {
                convertedPrice = Convert.ToDouble(price) * Math.Pow(10, symbolInfo.PriceCoefficient);
                // If symbolInfo is null, this block is skipped, so both values stay 0 and zero
                // price and quantity are sent.
                convertedQuantity = Convert.ToDouble(quantity) * Math.Pow(10, symbolInfo.VolumeCoefficient);
            }

            // Convert.ToInt64 rounds the double to the nearest integer, which absorbs small
            // floating-point errors from the multiplication. The quantity is given in base-asset
            // units because of PhemexQuantityType.ASSET.
            var response = await _restClient.SpotApi.Trading.PlaceOrderAsync(symbol, side, PhemexQuantityType.ASSET, typeOrder, Convert.ToInt64(convertedPrice), timeInForce,
                Convert.ToInt64(convertedQuantity), null, clientOrderId, token);
            // A true result only means the exchange returned an order payload; the order's id and
            // status are not passed back to the caller.
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new PhemexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }

        public async Task<PhemexResultRequest<bool>> PlaceFutureOrderAsync(string symbol, PhemexSide side, PhemexOrderType typeOrder, decimal quantity, string clientOrderId,
            decimal? price = null, PhemexTimeInForce? timeInForce = null, CancellationToken token = default)
        {
            // Price and quantity go to the exchange as given, with no coefficient scaling, and the
            // position side is always OneWay.
            var response = await _restClient.FutureApi.Trading.PlaceOrderAsync(symbol, clientOrderId, side, quantity, typeOrder, price, PhemexPositionSide.OneWay, timeInForce, token);
            if (response.Data != null && response.Data.Data != null)
            {
                return new PhemexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            // The failure result follows the same rules as the other methods: an empty message and
            // code 0 when the reply carries no Data at all.
            return new PhemexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = response.Data != null ? !string.IsNullOrEmpty(response.Data.Message) ? response.Data.Message : string.Empty : string.Empty,
                Code = response.Data != null ? response.Data.Code : 0
            };
        }
    }
}
