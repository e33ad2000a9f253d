/*
 * REST contract for the Invia connector. Every call returns an InviaAlgoResultRequest, so callers
 * check IsSuccess and read Message and Code before trusting Data. Instruments and candles are
 * market data; candles are asked for by symbol, InviaExchange, interval and a start and end time.
 * Balance, orders, user trades, positions and order cancelling are all scoped by an InviaExchange
 * value.
 */
using Invia.Net.Enums;
using Connector.Drateza.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.Drateza.Interfaces
{
    public interface IRestService
    {        
        Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoExchangeInfo>>> GetTickersAsync(int? limit = null, CancellationToken ct = default);
        Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoKline>>> GetCandlesAsync(string symbol, InviaExchange exchange, InviaKlineInterval interval, DateTime startTime, DateTime endTime, int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// Placing works by symbol and instrumentGroup strings rather than an InviaExchange value;
        /// price and clientOrderId are optional, and the result is only a bool, with no order id
        /// returned.
        /// </summary>
        Task<InviaAlgoResultRequest<bool>> PlaceOrderAsync(string symbol, string instrumentGroup, InviaSide side, InviaOrderType typeOrder, decimal quantity, InviaTimeInForce timeInForce, decimal? price = null, string clientOrderId = null, CancellationToken token = default);
        Task<InviaAlgoResultRequest<bool>> CancelOrderAsync(InviaExchange exchange, long orderId, CancellationToken token = default);
        
        Task<InviaAlgoResultRequest<InviaAlgoBalance>> GetBalanceAsync(InviaExchange exchange, CancellationToken token = default);
        Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoOrder>>> GetOrdersAsync(InviaExchange exchange, CancellationToken token = default);
        Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoUserTrade>>> GetUserTradesAsync(InviaExchange exchange, CancellationToken token = default);
        Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoPosition>>> GetPositionsAsync(InviaExchange exchange, CancellationToken token = default);

        string GetToken();
        string GetAccount();
    }
}
