/*
 * Contract for authenticated Bitmex REST calls: spot and futures trades, orders, balances, order
 * placement and cancellation, all wrapped in BitmexResultRequest, with a settable BitmexSetting on
 * each instance.
 */
using Connector.CryptoExchanges.Bitmex.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;
using Bitmex.Net.Enums;

namespace Connector.CryptoExchanges.Bitmex.Interfaces
{
    public interface IRestPrivateService
    {
        BitmexSetting BitmexSetting { get; set; }      
        
        #region METHOD USER INFO#
        /// <summary>
        /// User trades are fetched for one symbol and one day, given as currentDay, rather than for
        /// a start and end range.
        /// </summary>
        Task<BitmexResultRequest<IEnumerable<BitmexUserTrade>>> GetSpotUserTrades(string symbol, DateTime currentDay, CancellationToken token = default);
        /// <summary>
        /// limit is optional and defaults to null.
        /// </summary>
        Task<BitmexResultRequest<IEnumerable<BitmexOrder>>> GetSpotOrders(string symbol, int? limit = null, CancellationToken token = default);
        Task<BitmexResultRequest<IEnumerable<BitmexBalance>>> GetSpotBalance(CancellationToken token = default);
        
        Task<BitmexResultRequest<IEnumerable<BitmexUserTrade>>> GetFutureUserTrades(string symbol, DateTime currentDay, CancellationToken token = default);
        Task<BitmexResultRequest<IEnumerable<BitmexOrder>>> GetFutureOrders(string symbol, int? limit = null, CancellationToken token = default);
        /// <summary>
        /// Futures balance is a single object, while spot balance is a collection.
        /// </summary>
        Task<BitmexResultRequest<BitmexBalance>> GetFutureBalance(CancellationToken token = default);
        #endregion

        #region METHOD TRADE#
        /// <summary>
        /// Unlike BingX, quantity and clientOrderId are required here; only price and time-in-force
        /// are optional, and the result is a success bool.
        /// </summary>
        Task<BitmexResultRequest<bool>> PlaceSpotOrderAsync(string symbol,
            BitmexSide side,
            BitmexOrderType typeOrder,
            decimal quantity,
            string clientOrderId,
            decimal? price = null,
            BitmexTimeInforce? timeInForce = null,
            CancellationToken token = default);
        Task<BitmexResultRequest<bool>> PlaceFutureOrderAsync(string symbol,
            BitmexSide side,
            BitmexOrderType typeOrder,
            decimal quantity,
            string clientOrderId,
            decimal? price = null,
            BitmexTimeInforce? timeInForce = null, 
            CancellationToken token = default);

        /// <summary>
        /// Cancellation takes only the order id, as a string, with no symbol.
        /// </summary>
        Task<BitmexResultRequest<bool>> CancelSpotOrderAsync(string orderId, CancellationToken token = default);
        Task<BitmexResultRequest<bool>> CancelFutureOrderAsync(string orderId, CancellationToken token = default);
        #endregion
    }
}
