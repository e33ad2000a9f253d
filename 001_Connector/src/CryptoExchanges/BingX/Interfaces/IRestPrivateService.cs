/*
 * Contract for authenticated BingX REST calls, split into spot and futures variants of trades,
 * orders, balances, order placement, cancellation and user-stream keys. A settable BingXSetting
 * property is part of the contract, so settings can be replaced on a live instance. Results come
 * wrapped in BingXResultRequest, except for the user-stream methods, which return a bare key
 * string or bool.
 */
using BingX.Net.Enums;
using Connector.CryptoExchanges.BingX.Models;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.BingX.Interfaces
{
    public interface IRestPrivateService
    {
        BingXSetting BingXSetting { get; set; }

        #region METHOD USER INFO#

        /// <summary>
        /// Spot trades are queried by symbol only, while the futures trade query below also takes a
        /// start and end time.
        /// </summary>
        Task<BingXResultRequest<IEnumerable<BingXUserTrade>>> GetSpotUserTrades(string symbol, CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetSpotOpenOrders(string symbol, CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetSpotHistoryOrders(string symbol, CancellationToken token = default);
        /// <summary>
        /// Spot balance comes back as a collection, futures balance as a single object.
        /// </summary>
        Task<BingXResultRequest<IEnumerable<BingXBalance>>> GetSpotBalance(CancellationToken token = default);
        
        /// <summary>
        /// Takes no symbol argument, unlike the other futures queries.
        /// </summary>
        Task<BingXResultRequest<IEnumerable<BingXPosition>>> GetOpenPosition(CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXUserTrade>>> GetFutureUserTrades(string symbol, DateTime startTime, DateTime endTime, CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetFutureOpenOrders(string symbol, CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXOrder>>> GetFutureHistoryOrders(string symbol, CancellationToken token = default);
        Task<BingXResultRequest<BingXBalance>> GetFutureBalance(CancellationToken token = default);
        #endregion

        #region METHOD TRADE#

        /// <summary>
        /// Quantity, price, client id and time-in-force are all optional here; the result is only a
        /// success bool in Data, not an order id.
        /// </summary>
        Task<BingXResultRequest<bool>> PlaceSpotOrderAsync(string symbol,
            BingXOrderSide side, 
            BingXOrderType typeOrder,
            decimal? quantity = null,
            decimal? price = null,
            string clientOrderId = null,
            BingXTimeInForce? timeInForce = null,
            CancellationToken token = default);

        Task<BingXResultRequest<bool>> PlaceFutureOrderAsync(string symbol,
            BingXOrderSide side,
            BingXOrderType typeOrder,
            decimal? quantity = null,
            decimal? price = null,
            string clientOrderId = null,
            BingXTimeInForce? timeInForce = null,
            CancellationToken token = default);
        /// <summary>
        /// orderId and clientOrderId both default to null alongside the required symbol.
        /// </summary>
        Task<BingXResultRequest<bool>> CancelSpotOrderAsync(string symbol, long? orderId = null, string clientOrderId = null, CancellationToken token = default);
        Task<BingXResultRequest<bool>> CancelFutureOrderAsync(string symbol, long? orderId = null, string clientOrderId = null, CancellationToken token = default);

        /// <summary>
        /// The string returned by each Start method has the same form as the listenKey that the
        /// matching KeepAlive and Stop methods take.
        /// </summary>
        Task<string> StartSpotUserStreamAsync(CancellationToken token = default);
        Task<bool> KeepSpotAliveUserStreamAsync(string listenKey, CancellationToken token = default);
        Task<bool> StopSpotUserStreamAsync(string listenKey, CancellationToken token = default);

        Task<string> StartFutureUserStreamAsync(CancellationToken token = default);
        Task<bool> KeepFutureAliveUserStreamAsync(string listenKey, CancellationToken token = default);
        Task<bool> StopFutureUserStreamAsync(string listenKey, CancellationToken token = default);
        #endregion
    }
}
