using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BingX.Net.Clients;
using BingX.Net.Enums;
using Connector.CryptoExchanges.BingX.Interfaces;
using Connector.CryptoExchanges.BingX.Models;
using CryptoExchange.Net.Objects;

namespace Connector.CryptoExchanges.BingX.Services
{
    /// <summary>
    /// Rest public service
    /// </summary>
    public class RestPublicService : IRestPublicService
    {
        /// <summary>
        /// Rest client
        /// </summary>
        public readonly BingXRestClient _restClient;

        public RestPublicService()
        {
            // The client is built with its default options, and every request made by this class
            // goes through this one instance.
            _restClient = new BingXRestClient();
        }

        /// <inheritdoc cref="IRestPublicService.GetFutureCandlesAsync"/>
        public async Task<BingXResultRequest<IEnumerable<BingXKline>>> GetFutureCandlesAsync(string symbol, BingXKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1440, CancellationToken token = default)
        {
            // Futures candles default to a limit of 1440 per request, against 1000 for spot. The
            // start and end times are passed through unchanged.
            var response = await _restClient.FutureApi.ExchangeData.GetKlinesAsync(symbol, interval, startTime, endTime, limit, token);
            // On success each kline is copied field by field, with the candle time taken from the
            // futures kline's Time property. On failure Data stays null, so callers must check
            // IsSuccess before reading it.
            if (response.Success)
                return new BingXResultRequest<IEnumerable<BingXKline>>() { IsSuccess = true, Data = response.Data.Select(x => new BingXKline() { Close = Convert.ToDouble(x.Close), High = Convert.ToDouble(x.High), Low = Convert.ToDouble(x.Low), Open = Convert.ToDouble(x.Open), Volume = Convert.ToDouble(x.Volume), Time = x.Time }).ToList() };
            return new BingXResultRequest<IEnumerable<BingXKline>>() { IsSuccess = false };
        }

        /// <inheritdoc cref="IRestPublicService.GetSpotTickersAsync"/>
        public async Task<IEnumerable<BingXExchangeInfo>> GetSpotTickersAsync()
        {
            // A failed call gives an empty list rather than an exception on Data.
            var response = await _restClient.SpotApi.ExchangeData.GetExchangeInfoAsync();
            if (!response.Success)
                return Enumerable.Empty<BingXExchangeInfo>();
            var tickers = response.Data;
            // Only symbols in Trading status are kept, so other statuses never reach callers. The
            // two accuracy values are decimal counts of TickSize and StepSize, worked out by
            // StepHelper.
            return tickers.Symbols.Where(x => x.Status == BingXSymbolStatus.Trading)
            .Select(x => new BingXExchangeInfo
            {
                Symbol = x.Symbol,
                LotSize = Convert.ToDouble(x.StepSize),
                PriceStep = Convert.ToDouble(x.TickSize),
                AccuracyPrice = StepHelper.GetDecimalCount(Convert.ToDecimal(x.TickSize)),
                AccuracyLostSize = StepHelper.GetDecimalCount(Convert.ToDecimal(x.StepSize)),
                MinAmount = Convert.ToDouble(x.MinQty)
            }).ToList();
        }

        /// <inheritdoc cref="IRestPublicService.GetFutureTickersAsync"/>
        public async Task<IEnumerable<BingXExchangeInfo>> GetFutureTickersAsync()
        {
            var response = await _restClient.FutureApi.ExchangeData.GetExchangeInfoAsync();
            if (!response.Success)
                return Enumerable.Empty<BingXExchangeInfo>();
            var tickers = response.Data;
            // The futures info used here gives no tick size, so PriceStep is derived from
            // PricePrecision: a precision of 2 gives 1 / 10^2 = 0.01, and a precision of 0 gives
            // 1.
            return tickers.Where(x => x.Status == BingXSymbolStatus.Trading).Select(x => new BingXExchangeInfo { Symbol = x.Symbol, BaseAsset = x.Asset, QuoteAsset = x.Currency, LotSize = Convert.ToDouble(x.Size), PriceStep = 1 / Math.Pow(10, x.PricePrecision), AccuracyPrice = x.PricePrecision, AccuracyLostSize = x.QuantityPrecision }).ToList();
        }

        /// <inheritdoc cref="IRestPublicService.GetSpotCandlesAsync"/>
        public async Task<BingXResultRequest<IEnumerable<BingXKline>>> GetSpotCandlesAsync(string symbol, BingXKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1000, CancellationToken token = default)
        {
            var response = await _restClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval, startTime, endTime, limit, token);
            // This uses the same mapping as the futures candles, except that the time comes from
            // the spot kline's OpenTime.
            if (response.Success)
                return new BingXResultRequest<IEnumerable<BingXKline>>() { IsSuccess = true, Data = response.Data.Select(x => new BingXKline() { Close = Convert.ToDouble(x.Close), High = Convert.ToDouble(x.High), Low = Convert.ToDouble(x.Low), Open = Convert.ToDouble(x.Open), Volume = Convert.ToDouble(x.Volume), Time = x.OpenTime }).ToList() };
            return new BingXResultRequest<IEnumerable<BingXKline>>() { IsSuccess = false };
        }

        /// <inheritdoc cref="IRestPublicService.GetFutureFundingAsync"/>
        public async Task<BingXResultRequest<IEnumerable<BingXFunding>>> GetFutureFundingAsync(CancellationToken token = default)
        {
            var response = await _restClient.FutureApi.ExchangeData.GetCurrentFundingAsync(token);
            // A funding rate with no value becomes 0 through GetValueOrDefault, so that symbol is
            // still listed rather than dropped.
            if (response.Success)
                return new BingXResultRequest<IEnumerable<BingXFunding>>() { IsSuccess = true, Data = response.Data.Select(x => new BingXFunding() { Symbol = x.Symbol, Funding = Convert.ToDouble(x.Funding.GetValueOrDefault()) }).ToList() };
            return new BingXResultRequest<IEnumerable<BingXFunding>>() { IsSuccess = false };
        }
    }
}
