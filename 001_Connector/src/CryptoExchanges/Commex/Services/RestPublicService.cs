/*
 * Wraps one Commex REST client to fetch public market data for spot and futures and convert it
 * into the connector's own models. The two ticker methods read exchange info, keep only symbols in
 * Trading status, and map each symbol's lot-size and price filters to doubles, with a missing
 * filter value becoming 0. The two candle methods request klines for a symbol, interval and time
 * window, and wrap the result in a ResultRequest whose IsSuccess mirrors the client call. Spot and
 * futures variants differ only in which API section of the client they call.
 */
using Commex.Net.Clients;
using Commex.Net.Enums;
using Commex.Net.Interfaces;
using Commex.Net.Objects.Models.Futures;
using Connector.CryptoExchanges.Commex.Interfaces;
using Connector.CryptoExchanges.Commex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Connector.CryptoExchanges.Commex.Services
{
    public class RestPublicService : IRestPublicService
    {
        /// <summary>
        /// Created once in the constructor with the client's default options and shared by every
        /// call on this instance.
        /// </summary>
        private readonly CommexRestClient _restClient;

        public RestPublicService() : base() 
        {
            _restClient = new ();            
        }

        public async Task<IEnumerable<ExchangeInfo>> GetFutureTickersAsync()
        {
            // As in the spot variant, a failed request yields an empty list.
            var exchangeResult = await _restClient.FutureApi.ExchangeData.GetExchangeInfoAsync();
            if (!exchangeResult.Success)
            {
                return Enumerable.Empty<ExchangeInfo>();
            }

            // Only symbols whose status is Trading are kept; any other status is dropped. LotSize
            // and MinAmount both come from the lot filter's minimum quantity, so they always hold
            // the same value, and a null minimum gives 0 for both and also passes 0 to the decimal
            // counter. ToList builds the result at once rather than deferring the mapping.
            return exchangeResult
                .Data
                .Symbols
                .Where(x => x.Status == SymbolStatus.Trading)
                .Select(x => new ExchangeInfo()
                {
                    Symbol = x.Name,
                    BaseAsset = x.BaseAsset,
                    QuoteAsset = x.QuoteAsset,
                    LotSize = x.LotSizeFilter.MinQuantity == null ? 0 : Convert.ToDouble(x.LotSizeFilter.MinQuantity.Value),
                    PriceStep = x.PriceFilter.TickSize == null ? 0 : Convert.ToDouble(x.PriceFilter.TickSize.Value),
                    AccuracyPrice = StepHelper.GetDecimalCount(x.PriceFilter.TickSize ?? 0),
                    AccuracyLostSize = StepHelper.GetDecimalCount(x.LotSizeFilter.MinQuantity ?? 0),
                    MinAmount = x.LotSizeFilter.MinQuantity == null ? 0 : Convert.ToDouble(x.LotSizeFilter.MinQuantity.Value),
                    MaxAmount = x.LotSizeFilter.MaxQuantity == null ? 0 : Convert.ToDouble(x.LotSizeFilter.MaxQuantity.Value),
                })
                .ToList();
        }

        public async Task<IEnumerable<ExchangeInfo>> GetSpotTickersAsync()
        {
            var exchangeResult = await _restClient.SpotApi.ExchangeData.GetExchangeInfoAsync();
            // The caller gets no error detail here, so an empty result looks the same as an
            // exchange with no trading symbols.
            if (!exchangeResult.Success)
            {
                return Enumerable.Empty<ExchangeInfo>();
            }

            // AccuracyPrice and AccuracyLostSize are decimal-place counts taken from the step: a
            // tick of 0.001 gives 3, 0.5 gives 1, and a whole or missing step gives 0.
            return exchangeResult
                .Data
                .Symbols
                .Where(x => x.Status == SymbolStatus.Trading)
                .Select(x => new ExchangeInfo()
                {
                    Symbol = x.Name,
                    BaseAsset = x.BaseAsset,
                    QuoteAsset = x.QuoteAsset,
                    LotSize = x.LotSizeFilter.MinQuantity == null ? 0 : Convert.ToDouble(x.LotSizeFilter.MinQuantity.Value),
                    PriceStep = x.PriceFilter.TickSize == null ? 0 : Convert.ToDouble(x.PriceFilter.TickSize.Value),
                    AccuracyPrice = StepHelper.GetDecimalCount(x.PriceFilter.TickSize ?? 0),
                    AccuracyLostSize = StepHelper.GetDecimalCount(x.LotSizeFilter.MinQuantity ?? 0),
                    MinAmount = x.LotSizeFilter.MinQuantity == null ? 0 : Convert.ToDouble(x.LotSizeFilter.MinQuantity.Value),
                    MaxAmount = x.LotSizeFilter.MaxQuantity == null ? 0 : Convert.ToDouble(x.LotSizeFilter.MaxQuantity.Value),
                })
                .ToList();
        }

        /// <summary>
        /// The window, limit (1000 unless given) and token go straight to the client. On success
        /// each kline becomes a CommexKline with prices and volume converted to double and Time set
        /// to the candle's open time.
        /// </summary>
        public async Task<ResultRequest<IEnumerable<CommexKline>>> GetSpotCandlesAsync(
            string symbol, 
            CommexKlineInterval interval, 
            DateTime startTime, 
            DateTime endTime, 
            int limit = 1000,
            CancellationToken token = default)
        {
            var candlesResult = await _restClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval, startTime, endTime, limit, token);
            if (candlesResult.Success)
            {
                return new ResultRequest<IEnumerable<CommexKline>>()
                {
                    IsSuccess = true,
                    Data = candlesResult.Data.Select(x => new CommexKline()
                    {
                        Close = Convert.ToDouble(x.ClosePrice),
                        High = Convert.ToDouble(x.HighPrice),
                        Low = Convert.ToDouble(x.LowPrice),
                        Open = Convert.ToDouble(x.OpenPrice),
                        Volume = Convert.ToDouble(x.Volume),
                        Time = x.OpenTime,
                    })
                    .ToList()
                };
            }

            // Data is left unset on failure, so callers must check IsSuccess before reading it;
            // the client's error is not passed on.
            return new ResultRequest<IEnumerable<CommexKline>>()
            {
                IsSuccess = false,
            };
        }

        /// <summary>
        /// Same mapping and failure handling as the spot version, against the futures section of
        /// the client.
        /// </summary>
        public async Task<ResultRequest<IEnumerable<CommexKline>>> GetFutureCandlesAsync(
            string symbol, 
            CommexKlineInterval interval, 
            DateTime startTime, 
            DateTime endTime, 
            int limit = 1000,
            CancellationToken token = default)
        {
            var candlesResult = await _restClient.FutureApi.ExchangeData.GetKlinesAsync(symbol, interval, startTime, endTime, limit, token);
            if (candlesResult.Success)
            {
                return new ResultRequest<IEnumerable<CommexKline>>()
                {
                    IsSuccess = true,
                    Data = candlesResult.Data.Select(x => new CommexKline()
                    {
                        Close = Convert.ToDouble(x.ClosePrice),
                        High = Convert.ToDouble(x.HighPrice),
                        Low = Convert.ToDouble(x.LowPrice),
                        Open = Convert.ToDouble(x.OpenPrice),
                        Volume = Convert.ToDouble(x.Volume),
                        Time = x.OpenTime,
                    })
                    .ToList()
                };
            }

            return new ResultRequest<IEnumerable<CommexKline>>()
            {
                IsSuccess = false,
            };
        }
    }
}
