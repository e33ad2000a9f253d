/*
 * Contract for Alor REST calls covering instruments, candles, order placement and cancellation,
 * and account data. Every data call returns an AlorAlgoResultRequest envelope, so callers must
 * check IsSuccess before reading Data, which can be left unset.
 */
using Alor.Net.Enums;
using Connector.Alor.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.Alor.Interfaces
{
    public interface IRestService
    {        
        Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoExchangeInfo>>> GetTickersAsync(int? limit = null, CancellationToken ct = default);
        Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoKline>>> GetCandlesAsync(string symbol, AlorExchange exchange, AlorKlineInterval interval, DateTime startTime, DateTime endTime, int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// price and clientOrderId are optional; the outcome is the bool in Data, not a returned
        /// order.
        /// </summary>
        Task<AlorAlgoResultRequest<bool>> PlaceOrderAsync(string symbol, string instrumentGroup, AlorSide side, AlorOrderType typeOrder, decimal quantity, AlorTimeInForce timeInForce, decimal? price = null, string clientOrderId = null, CancellationToken token = default);
        /// <summary>
        /// Cancels by numeric order id, while AlorAlgoOrder stores OrderId as text, so it must be
        /// parsed first.
        /// </summary>
        Task<AlorAlgoResultRequest<bool>> CancelOrderAsync(AlorExchange exchange, long orderId, CancellationToken token = default);
        
        Task<AlorAlgoResultRequest<AlorAlgoBalance>> GetBalanceAsync(AlorExchange exchange, CancellationToken token = default);
        Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoOrder>>> GetOrdersAsync(AlorExchange exchange, CancellationToken token = default);
        Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoUserTrade>>> GetUserTradesAsync(AlorExchange exchange, CancellationToken token = default);
        Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoPosition>>> GetPositionsAsync(AlorExchange exchange, CancellationToken token = default);

        /// <summary>
        /// Read synchronously, unlike the asynchronous calls above.
        /// </summary>
        string GetToken();
        string GetAccount();
    }
}
