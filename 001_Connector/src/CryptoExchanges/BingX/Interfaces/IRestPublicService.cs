/*
 * Contract for public BingX market data: spot and futures instrument lists and candles, plus
 * futures funding.
 */
using BingX.Net.Enums;
using Connector.CryptoExchanges.BingX.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.BingX.Interfaces
{
    public interface IRestPublicService
    {
        /// <summary>
        /// Ticker lists return bare collections without the BingXResultRequest envelope, so no
        /// success flag or message reaches the caller.
        /// </summary>
        Task<IEnumerable<BingXExchangeInfo>> GetSpotTickersAsync();
        Task<IEnumerable<BingXExchangeInfo>> GetFutureTickersAsync();
        /// <summary>
        /// limit defaults to 1000 candles per request.
        /// </summary>
        Task<BingXResultRequest<IEnumerable<BingXKline>>> GetSpotCandlesAsync(string symbol, BingXKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1000, CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXKline>>> GetFutureCandlesAsync(string symbol, BingXKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1000, CancellationToken token = default);
        Task<BingXResultRequest<IEnumerable<BingXFunding>>> GetFutureFundingAsync(CancellationToken token = default);
    }
}
