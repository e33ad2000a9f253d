/*
 * Wraps the Bybit.Net V5 REST client for account, market-data and trading calls, and passes every
 * result through Data or List. Data returns the payload on success; on failure it posts the
 * exchange name, the calling method's name and the error text to the shared QueueMessage, then
 * yields null. List goes one step further and turns a failed call or a missing page into an empty
 * sequence, so callers get empty results instead of exceptions. Spot methods use Category.Spot and
 * the futures methods use Category.Linear. No state is kept besides the client and the queue, so
 * no call depends on an earlier one.
 */
using Bybit.Net.Clients;
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;
using Bybit.Net.Objects;
using Bybit.Net.Objects.Internal;
using Bybit.Net.Objects.Models;
using Bybit.Net.Objects.Models.V5;
using Connector.CryptoExchanges.Bybit.Models;
using CryptoExchange.Net.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Bybit
{
    /// <summary>
    /// Bybit V5 REST calls of one account (or public, without credentials); errors go to the message queue.
    /// </summary>
    public class BybitRest
    {
        private readonly BybitRestClient _client;
        private readonly QueueMessage _queueMessage;

        /// <summary>
        /// Builds the client from the given options, which may carry the account credentials that
        /// private endpoints need.
        /// </summary>
        public BybitRest(BybitClientOptions options, QueueMessage queueMessage, string typeMarket)
        {
            _client = new BybitRestClient(options);
            _queueMessage = queueMessage;
        }

        /// <summary>
        /// Client with default options and no credentials, for public endpoints.
        /// </summary>
        public BybitRest(QueueMessage queueMessage)
        {
            _client = new BybitRestClient();
            _queueMessage = queueMessage;
        }

        /// <summary>
        /// Unwraps a call result: the payload on success, or null on failure after posting
        /// "exchange: method: error". A failure with no Error object posts an empty error text.
        /// </summary>
        private T Data<T>(WebCallResult<T> result, string name) where T : class
        {
            if (result.Success)
                return result.Data;
            _queueMessage.PostMessage(BybitWrapper.NameExchange + ": " + name + ": " + result.Error?.Message);
            return null;
        }

        /// <summary>
        /// V5 lists come wrapped in BybitResponse. A failed call and a null List both give an empty
        /// sequence, so callers can enumerate without null checks.
        /// </summary>
        private IEnumerable<T> List<T>(WebCallResult<BybitResponse<T>> result, string name) =>
            Data(result, name)?.List ?? Enumerable.Empty<T>();

        /// <summary>
        /// Returns the withdrawal id, or null when the request fails.
        /// </summary>
        public async Task<string> WithdrawAsync(string asset, string network, string address, decimal quantity, string memo = null, CancellationToken ct = default) =>
            Data(await _client.V5Api.Account.WithdrawAsync(asset, network, address, quantity, memo, ct), nameof(WithdrawAsync))?.Id;

        public async Task<IEnumerable<BybitDepositAddressV5>> GetDepositsAddressAsync(IEnumerable<string> assets)
        {
            // Starts the deposit-address request for every asset at once and waits for all of
            // them; results keep the order of the input assets.
            var results = await Task.WhenAll(assets.Select(a => _client.V5Api.Account.GetDepositAddressAsync(a)));
            // Each failed asset is reported on its own and dropped, so the result can hold fewer
            // entries than the number of assets asked for.
            return results.Select(r => Data(r, nameof(GetDepositsAddressAsync))).Where(x => x != null).ToList();
        }

        public async Task<IEnumerable<BybitWithdrawal>> GetWithdrawalsHistoryAsync(CancellationToken ct = default) =>
            List(await _client.V5Api.Account.GetWithdrawalsAsync(ct: ct), nameof(GetWithdrawalsHistoryAsync));

        public async Task<IEnumerable<BybitDeposit>> GetDepositsHistoryAsync(CancellationToken ct = default) =>
            List(await _client.V5Api.Account.GetDepositsAsync(ct: ct), nameof(GetDepositsHistoryAsync));

        /// <summary>
        /// Asset info is not a paged list, so it goes through Data and falls back to an empty
        /// sequence.
        /// </summary>
        public async Task<IEnumerable<BybitUserAssetInfo>> GetAssetInfoAsync(CancellationToken ct = default) =>
            Data(await _client.V5Api.Account.GetAssetInfoAsync(ct: ct), nameof(GetAssetInfoAsync)) ?? Enumerable.Empty<BybitUserAssetInfo>();

        /// <summary>
        /// The three balance calls differ only in account type: Unified, Spot and Contract.
        /// </summary>
        public async Task<IEnumerable<BybitBalanceV5>> GetBalanceUnifiedAsync() =>
            List(await _client.V5Api.Account.GetBalancesAsync(AccountTypeV5.Unified), nameof(GetBalanceUnifiedAsync));

        public async Task<IEnumerable<BybitBalanceV5>> GetBalancesAccountAsync() =>
            List(await _client.V5Api.Account.GetBalancesAsync(AccountTypeV5.Spot), nameof(GetBalancesAccountAsync));

        public async Task<IEnumerable<BybitBalanceV5>> GetBalancesUsdFuturesAccountAsync() =>
            List(await _client.V5Api.Account.GetBalancesAsync(AccountTypeV5.Contract), nameof(GetBalancesUsdFuturesAccountAsync));

        /// <summary>
        /// Positions of the Linear category for one symbol.
        /// </summary>
        public async Task<IEnumerable<BybitPositionV5>> GetUsdFuturesPositionsAsync(string symbol) =>
            List(await _client.V5Api.Trading.GetPositionsAsync(Category.Linear, symbol), nameof(GetUsdFuturesPositionsAsync));

        /// <summary>
        /// Spot instruments with their trading rules, read in one call.
        /// </summary>
        public async Task<IEnumerable<BybitSpotSymbol>> GetTickersAsync() =>
            List(await _client.V5Api.ExchangeData.GetSpotSymbolsAsync(), nameof(GetTickersAsync));

        public async Task<IEnumerable<BybitLinearInverseSymbol>> GetUsdFuturesTickersAsync() =>
            List(await _client.V5Api.ExchangeData.GetLinearInverseSymbolsAsync(Category.Linear), nameof(GetUsdFuturesTickersAsync));

        /// <summary>
        /// Spot order. The response is checked for errors only, and its order id is not returned to
        /// the caller.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, OrderSideV5 side, NewOrderTypeV5 type, decimal quantity, decimal? price = null, TimeInForce timeInForce = TimeInForce.GoodTillCanceled, string clientOrderId = null) =>
            Data(await _client.V5Api.Trading.PlaceOrderAsync(Category.Spot, symbol, side, type, quantity, price, timeInForce, clientOrderId), nameof(PlaceOrderAsync));

        /// <summary>
        /// Linear order. positionIdx selects the position slot on Bybit: one-way, or one side of
        /// hedge mode.
        /// </summary>
        public async Task PlaceUsdFuturesOrderAsync(string symbol, OrderSideV5 side, NewOrderTypeV5 type, decimal quantity, TimeInForce timeInForce, decimal? price, string clientOrderId, PositionIdxV5 positionIdx) =>
            Data(await _client.V5Api.Trading.PlaceOrderAsync(Category.Linear, symbol, side, type, quantity, price, timeInForce, clientOrderId, positionIdx), nameof(PlaceUsdFuturesOrderAsync));

        /// <summary>
        /// Either the exchange order id or the client order id can identify the order; both are
        /// passed as given.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId, string clientOrderId = null) =>
            Data(await _client.V5Api.Trading.CancelOrderAsync(Category.Spot, symbol, orderId, clientOrderId), nameof(CancelOrderAsync));

        public async Task CancelUsdFuturesOrderAsync(string symbol, string orderId, string clientOrderId = null) =>
            Data(await _client.V5Api.Trading.CancelOrderAsync(Category.Linear, symbol, orderId, clientOrderId), nameof(CancelUsdFuturesOrderAsync));

        /// <summary>
        /// Shared kline request for both categories. Success is true exactly when Data returned a
        /// response, and Data then holds the page's List.
        /// </summary>
        private async Task<ResultRequest<IEnumerable<BybitKlineV5>>> KlinesAsync(Category category, string symbol, KlineIntervalV5 interval, DateTime start, DateTime end, int limit)
        {
            var list = Data(await _client.V5Api.ExchangeData.GetKlinesAsync(category, symbol, interval, start, end, limit), "GetKlinesAsync");
            return new ResultRequest<IEnumerable<BybitKlineV5>> { Success = list != null, Data = list?.List };
        }

        public Task<ResultRequest<IEnumerable<BybitKlineV5>>> GetFuturesKlinesAsync(string symbol, KlineIntervalV5 interval, DateTime start, DateTime end, int limit) =>
            KlinesAsync(Category.Linear, symbol, interval, start, end, limit);

        public Task<ResultRequest<IEnumerable<BybitKlineV5>>> GetSpotKlinesAsync(string symbol, KlineIntervalV5 interval, DateTime start, DateTime end, int limit) =>
            KlinesAsync(Category.Spot, symbol, interval, start, end, limit);

        /// <summary>
        /// User trades, spot here and Linear in the next method, without a symbol filter.
        /// </summary>
        public async Task<IEnumerable<BybitUserTradeV5>> GetTradeHistoryAsync() =>
            List(await _client.V5Api.Trading.GetUserTradesAsync(Category.Spot), nameof(GetTradeHistoryAsync));

        public async Task<IEnumerable<BybitUserTradeV5>> GetUsdFuturesTradeHistoryAsync() =>
            List(await _client.V5Api.Trading.GetUserTradesAsync(Category.Linear), nameof(GetUsdFuturesTradeHistoryAsync));

        /// <summary>
        /// Order history of the spot category; the next method reads the Linear one.
        /// </summary>
        public async Task<IEnumerable<BybitOrderV5>> GetHistoryOrdersAsync() =>
            List(await _client.V5Api.Trading.GetOrderHistoryAsync(Category.Spot), nameof(GetHistoryOrdersAsync));

        public async Task<IEnumerable<BybitOrderV5>> GetFutureHistoryOrdersAsync() =>
            List(await _client.V5Api.Trading.GetOrderHistoryAsync(Category.Linear), nameof(GetFutureHistoryOrdersAsync));

        /// <summary>
        /// Spot orders from the same endpoint that the next method uses for Linear.
        /// </summary>
        public async Task<IEnumerable<BybitOrderV5>> GetOrdersAsync() =>
            List(await _client.V5Api.Trading.GetOrdersAsync(Category.Spot), nameof(GetOrdersAsync));

        /// <summary>
        /// Linear orders of one symbol, read through the same GetOrdersAsync endpoint that the spot
        /// version uses.
        /// </summary>
        public async Task<IEnumerable<BybitOrderV5>> GetOpenOrdersRealTimeAsync(string symbol) =>
            List(await _client.V5Api.Trading.GetOrdersAsync(Category.Linear, symbol), nameof(GetOpenOrdersRealTimeAsync));
    }
}
