/*
 * Calls the HitBtc.Net REST client for one account and returns each answer as a
 * HitBtcResultRequest. Every public method awaits one client call and passes the response with a
 * mapper to ToResult. ToResult runs the mapper only on success. The mappers convert decimal
 * amounts to double and ids to strings. Order placement and cancellation map any successful
 * response to true, so callers only learn whether the call succeeded.
 */
using BelbeNor.Table.TableClass;
using Connector.CryptoExchanges.HitBtc.Enums;
using Connector.CryptoExchanges.HitBtc.Interfaces;
using Connector.CryptoExchanges.HitBtc.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using HitBtc.Net.Clients;
using HitBtc.Net.Enums;
using HitBtc.Net.Objects;

namespace Connector.CryptoExchanges.HitBtc.Services
{
    /// <summary>
    /// Wraps the HitBtc.Net REST client with the account's keys and maps its private spot and
    /// futures data into this connector's models.
    /// </summary>
    public class RestPrivateService : IRestPrivateService
    {
        /// <summary>
        /// Built once in the constructor with the account's key pair; every request from this
        /// instance is signed with those credentials.
        /// </summary>
        private readonly HitBtcRestClient _restClient;

        public HitBtcSetting HitBtcSetting { get; set; }

        public RestPrivateService(HitBtcSetting hitBtcSetting)
        {
            // The client takes the keys at construction, so assigning a new HitBtcSetting later
            // does not change the credentials it uses.
            HitBtcSetting = hitBtcSetting;
            _restClient = new HitBtcRestClient(new HitBtcClientOptions
            {
                ApiCredentials = new ApiCredentials(HitBtcSetting.Key, HitBtcSetting.SecretKey)
            });
        }

        /// <summary>
        /// A failed call leaves Data null and carries the exchange's message and code.
        /// </summary>
        private static HitBtcResultRequest<T> ToResult<TData, T>(WebCallResult<TData> response, Func<TData, T> map)
        {
            // Success needs both the Success flag and non-null Data; a successful call with null
            // Data is reported as a failure with an empty message.
            if (response.Success && response.Data != null)
                return new HitBtcResultRequest<T> { IsSuccess = true, Data = map(response.Data) };

            // Message falls back to an empty string when no error object is present, while Code
            // can stay null.
            return new HitBtcResultRequest<T>
            {
                IsSuccess = false,
                Message = response.Error?.Message ?? string.Empty,
                Code = response.Error?.Code
            };
        }

        /// <summary>
        /// QuantityRemaining is worked out in decimal before conversion, e.g. 1.5 ordered with 0.5
        /// cumulative gives 1.0. ToList materialises the projection so the result is enumerated
        /// once.
        /// </summary>
        private static IEnumerable<HitBtcOrder> ToOrders(IEnumerable<HitBtcOrderReport> orders) => orders.Select(x => new HitBtcOrder
        {
            Symbol = x.Symbol,
            OrderId = x.Id.ToString(),
            ClientOrderId = x.ClientOrderId,
            CreatedTime = x.CreatedAt,
            Price = Convert.ToDouble(x.Price),
            Quantity = Convert.ToDouble(x.Quantity),
            QuantityRemaining = Convert.ToDouble(x.Quantity - x.QuantityCumulative),
            Side = x.Side,
            Status = x.Status
        }).ToList();

        /// <summary>
        /// The report marks taker trades, so IsMaker is its negation; the buy or sell side becomes
        /// a trade direction.
        /// </summary>
        private static IEnumerable<HitBtcUserTrade> ToTrades(IEnumerable<HitBtcTradeReport> trades) => trades.Select(x => new HitBtcUserTrade
        {
            Symbol = x.Symbol,
            OrderId = x.OrderId.ToString(),
            TradeId = x.Id.ToString(),
            Price = Convert.ToDouble(x.Price),
            Quantity = Convert.ToDouble(x.Quantity),
            Side = x.Side == HitBtcSide.Buy ? HitBtcDirection.Buy : HitBtcDirection.Sell,
            Timestamp = x.Timestamp,
            IsMaker = !x.Taker
        }).ToList();

        /// <summary>
        /// Total is available plus reserved, e.g. 3 available and 2 reserved give 5.
        /// </summary>
        private static IEnumerable<Models.HitBtc> ToBalances(IEnumerable<HitBtcBalance> balances) => balances.Select(x => new Models.HitBtc
        {
            Asset = x.Currency,
            Available = Convert.ToDouble(x.Available),
            Total = Convert.ToDouble(x.Available + x.Reserved)
        }).ToList();

        /// <summary>
        /// Trades, open orders and order history are read per symbol for both spot and futures
        /// through the same mappers.
        /// </summary>
        public async Task<HitBtcResultRequest<IEnumerable<HitBtcUserTrade>>> GetSpotUserTrades(string symbol, CancellationToken token = default) =>
            ToResult(await _restClient.SpotApi.Trading.GetUserTradesAsync(symbol, token), ToTrades);

        public async Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetSpotOpenOrders(string symbol, CancellationToken token = default) =>
            ToResult(await _restClient.SpotApi.Trading.GetOpenOrdersAsync(symbol, token), ToOrders);

        public async Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetSpotHistoryOrders(string symbol, CancellationToken token = default) =>
            ToResult(await _restClient.SpotApi.Trading.GetOrderHistoryAsync(symbol, token), ToOrders);

        public async Task<HitBtcResultRequest<IEnumerable<HitBtcUserTrade>>> GetFutureUserTrades(string symbol, CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Trading.GetUserTradesAsync(symbol, token), ToTrades);

        public async Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetFutureOpenOrders(string symbol, CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Trading.GetOpenOrdersAsync(symbol, token), ToOrders);

        public async Task<HitBtcResultRequest<IEnumerable<HitBtcOrder>>> GetFutureHistoryOrders(string symbol, CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Trading.GetOrderHistoryAsync(symbol, token), ToOrders);

        /// <summary>
        /// Spot and futures balances share ToBalances, differing only in which API section is
        /// called.
        /// </summary>
        public async Task<HitBtcResultRequest<IEnumerable<Models.HitBtc>>> GetSpotBalance(CancellationToken token = default) =>
            ToResult(await _restClient.SpotApi.Account.GetBalancesAsync(token), ToBalances);

        public async Task<HitBtcResultRequest<IEnumerable<Models.HitBtc>>> GetFutureBalance(CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Account.GetBalancesAsync(token), ToBalances);

        /// <summary>
        /// Short positions come with a negative quantity.
        /// </summary>
        public async Task<HitBtcResultRequest<IEnumerable<HitBtcPosition>>> GetOpenPositions(CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Account.GetPositionsAsync(token),
                positions => (IEnumerable<HitBtcPosition>)positions.Select(x => new HitBtcPosition { Symbol = x.Symbol, Quantity = Convert.ToDouble(x.Quantity) }).ToList());

        /// <summary>
        /// The client call takes price before clientOrderId, so the arguments are passed in a
        /// different order than this method declares them.
        /// </summary>
        public async Task<HitBtcResultRequest<bool>> PlaceSpotOrderAsync(string symbol, HitBtcSide side, HitBtcOrderType typeOrder, decimal quantity,
            string clientOrderId, decimal? price = null, HitBtcTimeInForce? timeInForce = null, bool isPostOnly = false, CancellationToken token = default) =>
            ToResult(await _restClient.SpotApi.Trading.PlaceOrderAsync(symbol, side, typeOrder, quantity, price, clientOrderId, timeInForce, isPostOnly, token), _ => true);

        public async Task<HitBtcResultRequest<bool>> PlaceFutureOrderAsync(string symbol, HitBtcSide side, HitBtcOrderType typeOrder, decimal quantity,
            string clientOrderId, decimal? price = null, HitBtcTimeInForce? timeInForce = null, bool isPostOnly = false, CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Trading.PlaceOrderAsync(symbol, side, typeOrder, quantity, price, clientOrderId, timeInForce, isPostOnly, token), _ => true);

        /// <summary>
        /// Cancellation is by exchange order id; Data is true only when ToResult reports success.
        /// </summary>
        public async Task<HitBtcResultRequest<bool>> CancelSpotOrderAsync(string orderId, CancellationToken token = default) =>
            ToResult(await _restClient.SpotApi.Trading.CancelOrderAsync(orderId, token), _ => true);

        public async Task<HitBtcResultRequest<bool>> CancelFutureOrderAsync(string orderId, CancellationToken token = default) =>
            ToResult(await _restClient.FutureApi.Trading.CancelOrderAsync(orderId, token), _ => true);
    }
}
