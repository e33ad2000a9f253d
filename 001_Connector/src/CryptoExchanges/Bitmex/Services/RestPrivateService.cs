/*
 * Wraps an authenticated Bitmex.Net REST client and converts its balance, trade, order, placement
 * and cancel results into the connector's own BitmexResultRequest models. Quantities are scaled by
 * per-symbol or per-asset coefficients from a RestPublicService, whose ticker load starts in the
 * constructor. Every method that uses a coefficient first awaits EnsureTickersLoadedAsync. A
 * method reports success when the client returns non-null Data; otherwise it copies the client's
 * error message, or an empty string when there is none. The spot and future variants call the same
 * client methods and map their results the same way.
 */
using Bitmex.Net.Clients;
using Bitmex.Net.Objects;
using Connector.CryptoExchanges.Bitmex.Enums;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;
using CryptoExchange.Net.Authentication;

namespace Connector.CryptoExchanges.Bitmex.Services
{
    public class RestPrivateService : IRestPrivateService
    {
        /// <summary>
        /// Built once in the constructor from the key pair in BitmexSetting, so assigning a new
        /// BitmexSetting later does not change the credentials this client sends.
        /// </summary>
        private readonly BitmexRestClient _restClient;
        /// <summary>
        /// Holds the ticker data behind GetCoefficient and GetCoefficientBalance; each method here
        /// awaits the ticker load before it calls either of them.
        /// </summary>
        private RestPublicService _restPublicService;
        /// <summary>
        /// The current ticker load, shared by all methods; EnsureTickersLoadedAsync replaces it
        /// when the previous load did not succeed.
        /// </summary>
        private Task<BitmexResultRequest<IEnumerable<BitmexExchangeInfo>>> _tickersLoading;

        public BitmexSetting BitmexSetting { get; set; }

        public RestPrivateService(BitmexSetting bitmexSetting)
        {
            BitmexSetting = bitmexSetting;

            // OutputOriginalData asks the client library to keep the raw response text alongside
            // the parsed data.
            var options = new BitmexClientOptions()
            {
                OutputOriginalData = true,
                ApiCredentials = new ApiCredentials(BitmexSetting.Key, BitmexSetting.SecretKey),
            };

            _restClient = new BitmexRestClient(options);
            _restPublicService = new RestPublicService();
            // Starts loading tickers, which the coefficient lookups below read from. The call is
            // not awaited, so the constructor returns before loading finishes; lookups wait for it.
            _tickersLoading = _restPublicService.GetTickersAsync();
        }

        /// <summary>
        /// Awaits the shared ticker load, restarting it first when it has faulted, been canceled or
        /// finished with IsSuccess false. A load that is still running is awaited as it is, and one
        /// that finished successfully lets the caller go on at once.
        /// </summary>
        private async Task EnsureTickersLoadedAsync()
        {
            var loading = _tickersLoading;
            // A load that threw or came back failed is started again, so the tables fill once the
            // exchange answers.
            if (loading.IsFaulted || loading.IsCanceled || loading.Status == TaskStatus.RanToCompletion && !loading.Result.IsSuccess)
                _tickersLoading = loading = _restPublicService.GetTickersAsync();
            // If the load throws, await rethrows here, and the calling method fails before it
            // sends its own request.
            await loading;
        }

        /// <summary>
        /// Reads the USDt futures balance. It uses a fixed divisor instead of a coefficient, so it
        /// does not wait for tickers, and the token parameter is not passed to the client.
        /// </summary>
        public async Task<BitmexResultRequest<BitmexBalance>> GetFutureBalance(CancellationToken token = new CancellationToken())
        {
            var res = await _restClient.RestApi.Account.GetFuturesBalanceAsync("USDt");

            if (res.Data != null)
            {
                return new BitmexResultRequest<BitmexBalance>()
                {
                    IsSuccess = true,
                    Data = new BitmexBalance()
                    {
                        Asset = res.Data.Currency.ToUpper(),
                        Available = Convert.ToDouble(res.Data.Amount / 1_000_000.0m),
                        Total = Convert.ToDouble(res.Data.Amount / 1_000_000.0m)
                    }
                };
            }

            // Failure path: Data is null, so the client's error message is copied, or an empty
            // string if Error is also null.
            return new BitmexResultRequest<BitmexBalance>()
            {
                IsSuccess = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Returns every asset the exchange lists. USDt uses a fixed divisor, and every other asset
        /// is scaled by its balance coefficient.
        /// </summary>
        public async Task<BitmexResultRequest<IEnumerable<BitmexBalance>>> GetSpotBalance(CancellationToken token = new CancellationToken())
        {
            await EnsureTickersLoadedAsync();
            var res = await _restClient.RestApi.Account.GetSpotBalanceAsync("all");

            if (res.Data != null)
            {
                var assets = new List<BitmexBalance>();

                foreach (var item in res.Data)
                {
                    // A Gwei entry is renamed ETH and then falls through to the coefficient lookup
                    // below, so it is scaled by the ETH balance coefficient.
                    if (item.Currency == "Gwei") // ETH
                        item.Currency = "ETH";
                    else if (item.Currency == "USDt")
                    {
                        assets.Add(new BitmexBalance()
                        {
                            Asset = item.Currency.ToUpper(),
                            Available = Convert.ToDouble(item.Amount / 1_000_000.0m),
                            Total = Convert.ToDouble(item.Amount / 1_000_000.0m)
                        });

                        continue;
                    }

                    // Looked up by the upper-cased asset name. A zero coefficient leaves Amount
                    // unscaled: an amount of 300 with coefficient 100 gives 3, and with
                    // coefficient 0 it stays 300.
                    var baseSize = _restPublicService.GetCoefficientBalance(item.Currency.ToUpper());

                    assets.Add(new BitmexBalance()
                    {
                        Asset = item.Currency.ToUpper(),
                        Available = baseSize != 0 ? Convert.ToDouble(item.Amount / baseSize) : Convert.ToDouble(item.Amount),
                        Total = baseSize != 0 ? Convert.ToDouble(item.Amount / baseSize) : Convert.ToDouble(item.Amount)
                    });
                }

                return new BitmexResultRequest<IEnumerable<BitmexBalance>>()
                {
                    IsSuccess = true,
                    Data = new List<BitmexBalance>(assets)
                };
            }

            return new BitmexResultRequest<IEnumerable<BitmexBalance>>()
            {
                IsSuccess = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Fetches the user's trades for the symbol and day, and reports each quantity in the
        /// connector's units by dividing by the symbol coefficient.
        /// </summary>
        public async Task<BitmexResultRequest<IEnumerable<BitmexUserTrade>>> GetSpotUserTrades(string symbol, DateTime currentDay, CancellationToken token = new CancellationToken())
        {
            await EnsureTickersLoadedAsync();
            var res = await _restClient.RestApi.Trading.GetUserTradesAsync(symbol, currentDay, token);

            if (res.Data != null)
            {
                // Looked up once per call, after the response arrives, and applied to every trade
                // in it.
                var coefficient = _restPublicService.GetCoefficient(symbol);

                return new BitmexResultRequest<IEnumerable<BitmexUserTrade>>()
                {
                    IsSuccess = true,
                    Data = res.Data.Select(x => new BitmexUserTrade()
                    {
                        OrderId = x.OrderId,
                        TradeId = x.TradeId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = coefficient != 0 ? Convert.ToDouble(x.CurrentQuantity / coefficient) : Convert.ToDouble(x.CurrentQuantity),
                        Symbol = x.Symbol.Replace("_", string.Empty),
                        Timestamp = x.TransactTime,
                        Side = x.Side == global::Bitmex.Net.Enums.BitmexSide.Buy ? BitmexDirection.Buy : BitmexDirection.Sell
                    }).ToList()
                };
            }

            return new BitmexResultRequest<IEnumerable<BitmexUserTrade>>()
            {
                IsSuccess = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Same request and mapping as GetSpotUserTrades: the quantity is divided by the symbol
        /// coefficient, underscores are removed from the symbol, and any non-Buy side becomes Sell.
        /// </summary>
        public async Task<BitmexResultRequest<IEnumerable<BitmexUserTrade>>> GetFutureUserTrades(string symbol, DateTime currentDay, CancellationToken token = default)
        {
            await EnsureTickersLoadedAsync();
            var res = await _restClient.RestApi.Trading.GetUserTradesAsync(symbol, currentDay, token);

            if (res.Data != null)
            {
                var coefficient = _restPublicService.GetCoefficient(symbol);

                return new BitmexResultRequest<IEnumerable<BitmexUserTrade>>()
                {
                    IsSuccess = true,
                    Data = res.Data.Select(x => new BitmexUserTrade()
                    {
                        OrderId = x.OrderId,
                        TradeId = x.TradeId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = coefficient != 0 ? Convert.ToDouble(x.CurrentQuantity / coefficient) : Convert.ToDouble(x.CurrentQuantity),
                        Symbol = x.Symbol.Replace("_", string.Empty),
                        Timestamp = x.TransactTime,
                        Side = x.Side == global::Bitmex.Net.Enums.BitmexSide.Buy ? BitmexDirection.Buy : BitmexDirection.Sell
                    }).ToList()
                };
            }

            return new BitmexResultRequest<IEnumerable<BitmexUserTrade>>()
            {
                IsSuccess = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Fetches orders for the symbol, up to limit when one is given, and converts the
        /// quantities with the symbol coefficient.
        /// </summary>
        public async Task<BitmexResultRequest<IEnumerable<BitmexOrder>>> GetFutureOrders(string symbol, int? limit = null, CancellationToken token = default)
        {
            await EnsureTickersLoadedAsync();
            var res = await _restClient.RestApi.Trading.GetOrdersAsync(symbol, limit, token);

            if (res.Data != null)
            {
                // Looked up once per call and shared by every order in the response.
                var coefficient = _restPublicService.GetCoefficient(symbol);

                return new BitmexResultRequest<IEnumerable<BitmexOrder>>()
                {
                    IsSuccess = true,
                    Data = res.Data.Select(x => new BitmexOrder()
                    {
                        ClientOrderId = x.ClientOrderId,
                        CreatedTime = x.TransactTime,
                        OrderId = x.OrderId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = coefficient != 0 ? Convert.ToDouble(x.Quantity / coefficient) : Convert.ToDouble(x.Quantity),
                        QuantityRemaining = coefficient !=0 ? Convert.ToDouble((x.Quantity - x.CumulativeQuantity) / coefficient) : Convert.ToDouble(x.Quantity - x.CumulativeQuantity),
                        Side = x.Side,
                        Status = x.OrderStatus,
                        Symbol = x.Symbol.Replace("_", string.Empty),
                    }).ToList()
                };
            }

            return new BitmexResultRequest<IEnumerable<BitmexOrder>>()
            {
                IsSuccess = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Same request and mapping as GetFutureOrders, including the remaining-quantity arithmetic
        /// and the removal of underscores from the symbol.
        /// </summary>
        public async Task<BitmexResultRequest<IEnumerable<BitmexOrder>>> GetSpotOrders(string symbol, int? limit = null, CancellationToken token = default)
        {
            await EnsureTickersLoadedAsync();
            var res = await _restClient.RestApi.Trading.GetOrdersAsync(symbol, limit, token);

            if (res.Data != null)
            {
                var coefficient = _restPublicService.GetCoefficient(symbol);

                return new BitmexResultRequest<IEnumerable<BitmexOrder>>()
                {
                    IsSuccess = true,
                    Data = res.Data.Select(x => new BitmexOrder()
                    {
                        ClientOrderId = x.ClientOrderId,
                        CreatedTime = x.TransactTime,
                        OrderId = x.OrderId,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = coefficient != 0 ? Convert.ToDouble(x.Quantity / coefficient) : Convert.ToDouble(x.Quantity),
                        QuantityRemaining = coefficient != 0 ? Convert.ToDouble((x.Quantity - x.CumulativeQuantity) / coefficient) : Convert.ToDouble(x.Quantity - x.CumulativeQuantity),
                        Side = x.Side,
                        Status = x.OrderStatus,
                        Symbol = x.Symbol.Replace("_", string.Empty),
                    }).ToList()
                };
            }

            return new BitmexResultRequest<IEnumerable<BitmexOrder>>()
            {
                IsSuccess = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Sends a new order and reduces the response to true or false plus an error message; the
        /// order details in the response are not returned.
        /// </summary>
        public async Task<BitmexResultRequest<bool>> PlaceSpotOrderAsync(string symbol, global::Bitmex.Net.Enums.BitmexSide side, global::Bitmex.Net.Enums.BitmexOrderType typeOrder, decimal quantity, string clientOrderId, decimal? price = null, global::Bitmex.Net.Enums.BitmexTimeInforce? timeInForce = null, CancellationToken token = default)
        {
            await EnsureTickersLoadedAsync();
            // The coefficient is needed before the request, because the outgoing quantity is
            // scaled with it.
            var coefficient = _restPublicService.GetCoefficient(symbol);

            // The quantity is multiplied by the coefficient, the inverse of the division applied
            // when orders and trades are read back: 5 with coefficient 100 is sent as 500, and a
            // zero coefficient sends 5 as it is.
            var res = await _restClient.RestApi.Trading.PlaceOrderAsync(symbol, side, coefficient != 0 ? quantity * coefficient : quantity, typeOrder, price, clientOrderId, timeInForce, token);

            if (res.Data != null)
            {
                return new BitmexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new BitmexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Same steps as PlaceSpotOrderAsync: it awaits the tickers, multiplies the quantity by the
        /// symbol coefficient and returns only success or failure.
        /// </summary>
        public async Task<BitmexResultRequest<bool>> PlaceFutureOrderAsync(string symbol, global::Bitmex.Net.Enums.BitmexSide side, global::Bitmex.Net.Enums.BitmexOrderType typeOrder, decimal quantity, string clientOrderId, decimal? price = null, global::Bitmex.Net.Enums.BitmexTimeInforce? timeInForce = null, CancellationToken token = default)
        {
            await EnsureTickersLoadedAsync();
            var coefficient = _restPublicService.GetCoefficient(symbol);

            var res = await _restClient.RestApi.Trading.PlaceOrderAsync(symbol, side, coefficient != 0 ? quantity * coefficient : quantity , typeOrder, price, clientOrderId, timeInForce, token);

            if (res.Data != null)
            {
                return new BitmexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new BitmexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Cancels by exchange order id. No quantity is involved, so it does not wait for tickers.
        /// </summary>
        public async Task<BitmexResultRequest<bool>> CancelSpotOrderAsync(string orderId, CancellationToken token = default)
        {
            var res = await _restClient.RestApi.Trading.CancelOrderAsync(orderId, null, token);

            if (res.Data != null)
            {
                return new BitmexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new BitmexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }

        /// <summary>
        /// Same request and result handling as CancelSpotOrderAsync.
        /// </summary>
        public async Task<BitmexResultRequest<bool>> CancelFutureOrderAsync(string orderId, CancellationToken token = default)
        {
            var res = await _restClient.RestApi.Trading.CancelOrderAsync(orderId, null, token);

            if (res.Data != null)
            {
                return new BitmexResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new BitmexResultRequest<bool>()
            {
                IsSuccess = false,
                Data = false,
                Message = res.Error == null ? string.Empty : res.Error.Message
            };
        }
    }
}
