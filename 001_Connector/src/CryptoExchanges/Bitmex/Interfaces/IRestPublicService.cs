/*
 * Contract for public Bitmex data: the instrument list, candles, and coefficients looked up by
 * symbol or currency.
 */
using Bitmex.Net.Enums;
using Connector.CryptoExchanges.Bitmex.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Connector.CryptoExchanges.Bitmex.Interfaces
{
    public interface IRestPublicService
    {
        /// <summary>
        /// Coefficient lookups are synchronous and return a plain decimal, with no result envelope.
        /// </summary>
        decimal GetCoefficient(string symbol);
        decimal GetCoefficientBalance(string currency);
        Task<BitmexResultRequest<IEnumerable<BitmexExchangeInfo>>> GetTickersAsync();
        /// <summary>
        /// limit defaults to 1000.
        /// </summary>
        Task<BitmexResultRequest<IEnumerable<BitmexAlgoKline>>> GetCandlesAsync(string symbol,
            BitmexKlineInterval interval,
            DateTime startTime,
            DateTime endTime,
            int limit = 1000,
            CancellationToken token = default);
    }
}
