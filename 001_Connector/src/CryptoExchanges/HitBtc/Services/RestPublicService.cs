/*
 * Fetches public HitBtc market data over REST through one HitBtcRestClient that the constructor
 * creates and every method shares. The candle methods call the spot or futures kline endpoint and
 * copy each kline's open, high, low, close, volume and time into a new kline object. They wrap
 * that list in a HitBtcResultRequest whose IsSuccess depends only on whether data came back. The
 * ticker methods pull exchange info, keep only working symbols of the matching type and map each
 * one to HitBtcExchangeInfo. When no data arrives they return an empty array.
 */
namespace Connector.CryptoExchanges.HitBtc.Services;

using System;

using Interfaces;

using global::HitBtc.Net.Clients;
using global::HitBtc.Net.Enums;

using Models;


public class RestPublicService : IRestPublicService
{
    /// <summary>
    /// Assigned once in the constructor; spot calls go through its SpotApi section and futures
    /// calls through FutureApi.
    /// </summary>
    public readonly HitBtcRestClient _restClient;

    public RestPublicService()
    {
        _restClient = new HitBtcRestClient();
    }

    /// <summary>
    /// Success is judged only by Data being non-null, so an empty kline list still yields IsSuccess
    /// true with an empty Data; the failure result here sets only IsSuccess.
    /// </summary>
    public async Task<HitBtcResultRequest<IEnumerable<global::HitBtc.Net.Objects.CommonModels.HitBtcKline>>> GetFutureCandlesAsync(string symbol, HitBtcKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1000, CancellationToken token = default)
    {
        var result = await _restClient.FutureApi.ExchangeData
            .GetKlinesAsync(symbol, interval, startTime, endTime, limit, token);

        if (result.Data is not null)
        {
            // ToList runs the copy now, so the returned Data is a finished list rather than a
            // query over the client's result.
            var data = result.Data.Select(x => new global::HitBtc.Net.Objects.CommonModels.HitBtcKline()
            {
                Close = x.Close,
                High = x.High,
                Low = x.Low,
                Open = x.Open,
                Volume = x.Volume,
                Time = x.Time
            }).ToList();

            var response = new HitBtcResultRequest<IEnumerable<global::HitBtc.Net.Objects.CommonModels.HitBtcKline>>()
            {
                IsSuccess = true,
                Data = data
            };

            return response;
        }
        else
        {
            return new HitBtcResultRequest<IEnumerable<global::HitBtc.Net.Objects.CommonModels.HitBtcKline>>()
            {
                IsSuccess = false,
            };
        }
    }

    public async Task<IEnumerable<HitBtcExchangeInfo>> GetSpotTickersAsync()
    {
        var response = await _restClient.SpotApi.ExchangeData
            .GetExchangeInfoAsync(default);

        // Null or empty data falls through to the empty array below, so this method returns either
        // a list or an empty array, never null.
        if (response.Data is not null && response.Data.Any())
        {
            // Only symbols whose status is Working and whose type is Spot are kept; each step size
            // is converted to double for LotSize and PriceStep and to decimal for the StepHelper
            // accuracy values.
            return response.Data.Where(x => x.Status == HitBtcSymbolStatus.Working
            && x.SymbolType == CryptoCon.HitBtc.HitBtc.Net.Enums.HitBtcTypeSymbol.Spot).Select(x => new HitBtcExchangeInfo()
            {
                Symbol = x.Symbol,
                BaseAsset = x.BaseCurrency,
                QuoteAsset = x.QuoteCurrency,
                LotSize = Convert.ToDouble(x.QuantityIncrement),
                PriceStep = Convert.ToDouble(x.TickSize),
                AccuracyPrice = StepHelper.GetDecimalCount(Convert.ToDecimal(x.TickSize)),
                AccuracyLostSize = StepHelper.GetDecimalCount(Convert.ToDecimal(x.QuantityIncrement))
            }).ToList();
        }
        return Array.Empty<HitBtcExchangeInfo>();
    }

    public async Task<IEnumerable<HitBtcExchangeInfo>> GetFutureTickersAsync()
    {
        var response = await _restClient.FutureApi.ExchangeData
            .GetExchangeInfoAsync(default);

        if (response.Data is not null && response.Data.Any())
        {
            // Futures keep only Working symbols of type Futures, and the base asset is cut from
            // the symbol rather than read from a field: for "BTCUSDT_PERP" with quote "USDT" the
            // separator is "USDT_PERP", Split gives ["BTC", ""] and the first piece "BTC" is kept;
            // if the separator does not occur, the whole symbol is kept.
            return response.Data.Where(x => x.Status == HitBtcSymbolStatus.Working
            && x.SymbolType == CryptoCon.HitBtc.HitBtc.Net.Enums.HitBtcTypeSymbol.Futures).Select(x => new HitBtcExchangeInfo()
            {
                Symbol = x.Symbol,
                BaseAsset = x.Symbol.Split(x.QuoteCurrency + "_PERP").FirstOrDefault() ?? string.Empty,
                QuoteAsset = x.QuoteCurrency,
                LotSize = Convert.ToDouble(x.QuantityIncrement),
                PriceStep = Convert.ToDouble(x.TickSize),
                AccuracyPrice = StepHelper.GetDecimalCount(Convert.ToDecimal(x.TickSize)),
                AccuracyLostSize = StepHelper.GetDecimalCount(Convert.ToDecimal(x.QuantityIncrement))
            }).ToList();
        }
        return Array.Empty<HitBtcExchangeInfo>();
    }

    /// <summary>
    /// Same flow as the futures candle method but against SpotApi; on failure the error text is
    /// copied into Message, which relies on Error being set whenever Data is null.
    /// </summary>
    public async Task<HitBtcResultRequest<IEnumerable<global::HitBtc.Net.Objects.CommonModels.HitBtcKline>>> GetSpotCandlesAsync(string symbol, HitBtcKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1000, CancellationToken token = default)
    {
        var result = await _restClient.SpotApi.ExchangeData
            .GetKlinesAsync(symbol, interval, startTime, endTime, limit, token);

        if (result.Data is not null)
        {
            var data = result.Data.Select(x => new global::HitBtc.Net.Objects.CommonModels.HitBtcKline()
            {
                Close = x.Close,
                High = x.High,
                Low = x.Low,
                Open = x.Open,
                Volume = x.Volume,
                Time = x.Time
            }).ToList();

            var response = new HitBtcResultRequest<IEnumerable<global::HitBtc.Net.Objects.CommonModels.HitBtcKline>>()
            {
                IsSuccess = true,
                Data = data
            };

            return response;
        }
        else
        {
            return new HitBtcResultRequest<IEnumerable<global::HitBtc.Net.Objects.CommonModels.HitBtcKline>>()
            {
                IsSuccess = false,
                Message = result.Error!.Message
            };
        }
    }
}
