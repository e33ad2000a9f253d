/*
 * Wraps a Phemex REST client to load spot and futures instrument lists and candles, and converts
 * the library results into connector models. Loading spot tickers also fills two caches of price
 * and ratio scale coefficients, one keyed by symbol and one by base currency. GetInfoSymbol and
 * GetInfoCurrency read those caches. GetSpotCandlesAsync divides raw spot prices and volumes by
 * powers of ten taken from them, so GetSpotTickersAsync must finish first for spot values to be
 * scaled. Futures data is converted without any scaling. On a missing response, candle methods
 * return IsSuccess false and ticker methods return an empty sequence.
 */
using System.Globalization;
using Connector.CryptoExchanges.Phemex.Interfaces;
using Connector.CryptoExchanges.Phemex.Models;
using Phemes.Net.Clients;
using Phemes.Net.Enums;

namespace Connector.CryptoExchanges.Phemex.Services
{
    public class RestPublicService : IRestPublicService
    {
        /// <summary>
        /// One client instance serves every spot and futures request made by this service.
        /// </summary>
        public readonly PhemexRestClient _restClient;
        /// <summary>
        /// Filled only by GetSpotTickersAsync; an entry is added once per symbol and never
        /// overwritten by later loads.
        /// </summary>
        private Dictionary<string, PhemexSpotInfoSymbol> _infoSymbols;
        /// <summary>
        /// Keyed by base currency; when several spot symbols share a base currency, the
        /// coefficients of the first one met in the listing are kept.
        /// </summary>
        private Dictionary<string, PhemexSpotInfoSymbol> _infoCurrencies;

        public RestPublicService()
        {
            _restClient = new();
            _infoSymbols = new Dictionary<string, PhemexSpotInfoSymbol>();
            _infoCurrencies = new Dictionary<string, PhemexSpotInfoSymbol>();
        }

        /// <summary>
        /// Returns the cached coefficients, or a new default instance when the symbol was never
        /// loaded, so callers always get an object and need no null check.
        /// </summary>
        public PhemexSpotInfoSymbol GetInfoSymbol(string symbol)
        {
            if (_infoSymbols.ContainsKey(symbol))            
                return _infoSymbols[symbol];
            return new PhemexSpotInfoSymbol();
        }
        /// <summary>
        /// Same lookup as GetInfoSymbol, but by currency; only currencies that appear as a base
        /// currency of a listed spot symbol are ever found.
        /// </summary>
        public PhemexSpotInfoSymbol GetInfoCurrency(string symbol)
        {
            if (_infoCurrencies.ContainsKey(symbol))
                return _infoCurrencies[symbol];
            return new PhemexSpotInfoSymbol();
        }

        /// <summary>
        /// Futures candle values are converted as they arrive, with no coefficient scaling; a
        /// response without data yields IsSuccess false with no message.
        /// </summary>
        public async Task<PhemexResultRequest<IEnumerable<PhemexKline>>> GetFutureCandlesAsync(string symbol, PhemexKlineInterval interval,
            DateTime startTime, DateTime endTime, int limit = 1440, CancellationToken token = default)
        {
            var result = await _restClient.FutureApi.ExchangeData.GetKlinesAsync(symbol, interval,
                startTime, endTime, token);
            if (result.Data is not null && result.Data.Data is not null)
            {
                return new() { IsSuccess = true, Data = result.Data.Data.Klines.Select(x => new PhemexKline()
                    {
                        Close = Convert.ToDouble(x.Close),
                        High = Convert.ToDouble(x.High),
                        Low = Convert.ToDouble(x.Low),
                        Open = Convert.ToDouble(x.Open),
                        Volume = Convert.ToDouble(x.Volume),
                        Time = PhemexHelpers.UnixTimeToDateTime(x.Time)
                   }).ToList()
                };
            }
            return new() { IsSuccess = false };
        }

        /// <summary>
        ///  Get spot symbols information
        /// </summary>
        public async Task<IEnumerable<PhemexExchangeInfo>> GetSpotTickersAsync()
        {
            // With ConfigureAwait(false) the continuation, including the cache updates below, may
            // run on a thread-pool thread rather than the caller's context.
            var result = await _restClient.SpotApi.ExchangeData.GetExchangeInfoAsync().ConfigureAwait(false);
            if (result.Data is not null && result.Data.Data is not null)
            {
                // Keeps only instruments that are both Listed and of Spot type; all others are
                // left out of the result and the caches.
                var marketsWithExpectedStatusAndType = result.Data.Data.Symbols.Where(x =>
                   x.Status == PhemexStatusInstrument.Listed && x.Type == PhemexSymbolType.Spot).ToList();
                // PriceStep is derived as 10 to the power of minus PricePrecision, so a precision
                // of 4 gives 0.0001.
                var lst = new List<PhemexExchangeInfo>();
                marketsWithExpectedStatusAndType.ForEach(x =>
                {
                    // The ContainsKey check stops Dictionary.Add from throwing on a duplicate key
                    // when tickers are loaded more than once.
                    if (!_infoSymbols.ContainsKey(x.Symbol))
                        _infoSymbols.Add(x.Symbol, new PhemexSpotInfoSymbol()
                        {
                            PriceCoefficient = x.PriceScale,
                            VolumeCoefficient = x.RatioScale
                        });


                    // The currency cache takes the coefficients of the symbol being processed, so
                    // its value depends on the order of the listing.
                    if (!_infoCurrencies.ContainsKey(x.BaseCurrency))
                        _infoCurrencies.Add(x.BaseCurrency, new PhemexSpotInfoSymbol()
                        { PriceCoefficient = x.PriceScale, VolumeCoefficient = x.RatioScale });

                    // Tick and max quantity strings are cut at the first space and parsed with
                    // the invariant culture; if parsing fails the value becomes 0.
                    lst.Add(new PhemexExchangeInfo
                    {
                        Symbol = x.Symbol,
                        LotSize = Double.TryParse(x.BaseTickSize.Split(' ').FirstOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lotSize) ? lotSize : 0,
                        PriceStep = Convert.ToDouble(1 / Math.Pow(10, x.PricePrecision)),
                        AccuracyPrice = x.PricePrecision,
                        AccuracyLostSize = x.BaseQuantityPrecision,
                        MaxAmount = Double.TryParse(x.MaxQuantity.Split(' ').FirstOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out var maxAmount) ? maxAmount : 0,
                        BaseAsset = x.BaseCurrency,
                        QuoteAsset = x.QuoteCurrency
                    });
                });
                // The list holds one entry per kept symbol, in listing order.
                return lst;
            }
            // An empty array rather than null is returned when the response has no data.
            return Array.Empty<PhemexExchangeInfo>();
        }
        /// <summary>
        /// Lists Listed futures and converts step, tick and max quantity directly; the coefficient
        /// caches are not touched, so GetInfoSymbol returns defaults for futures symbols.
        /// </summary>
        public async Task<IEnumerable<PhemexExchangeInfo>> GetFutureTickersAsync()
        {
            var result = await _restClient.FutureApi.ExchangeData.GetExchangeInfoAsync();
            if (result.Data is not null && result.Data.Data is not null)
            {
                return result.Data.Data.Futures.Where(x => x.Status == PhemexStatusInstrument.Listed)
                    .Select(x => new PhemexExchangeInfo
                    {
                        Symbol = x.Symbol,
                        BaseAsset = x.BaseCurrency,
                        QuoteAsset = x.QuoteCurrency,
                        LotSize = Convert.ToDouble(x.QuantityStepSize),
                        PriceStep = Convert.ToDouble(x.TickSize),
                        AccuracyPrice = x.PricePrecision,
                        AccuracyLostSize = x.QuantityPrecision,
                        MaxAmount = Convert.ToDouble(x.MaxQuantity)
                    }).ToList();
            }
            return Array.Empty<PhemexExchangeInfo>();
        }

        /// <summary>
        /// Spot candles arrive as integers scaled by powers of ten and are divided back using the
        /// symbol's cached coefficients.
        /// </summary>
        public async Task<PhemexResultRequest<IEnumerable<PhemexKline>>> GetSpotCandlesAsync(string symbol, PhemexKlineInterval interval,
            DateTime startTime, DateTime endTime, int limit = 1000, CancellationToken token = default)
        {
            var result = await _restClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval,
                startTime, endTime, token);
            if (result.Data is not null && result.Data.Data is not null)
            {
                PhemexSpotInfoSymbol infoSymbol = new PhemexSpotInfoSymbol();
                // An uncached symbol keeps the default instance, so its coefficients come from
                // that type's defaults instead of the exchange listing.
                if (_infoSymbols.ContainsKey(symbol)) infoSymbol = _infoSymbols[symbol];
                // Worked example: with PriceCoefficient 8, a raw close of 2500000000000 becomes
                // 2500000000000 / 10^8 = 25000.
                return new()
                {
                    IsSuccess = true,
                    Data = result.Data.Data.Klines.Select(x => new PhemexKline()
                    {
                        Close = (Convert.ToDouble(x.Close) / Math.Pow(10, infoSymbol.PriceCoefficient)),
                        High = (Convert.ToDouble(x.High) / Math.Pow(10, infoSymbol.PriceCoefficient)),
                        Low = (Convert.ToDouble(x.Low) / Math.Pow(10, infoSymbol.PriceCoefficient)),
                        Open = (Convert.ToDouble(x.Open) / Math.Pow(10, infoSymbol.PriceCoefficient)),
                        Volume = (Convert.ToDouble(x.Volume) / Math.Pow(10, infoSymbol.VolumeCoefficient)),
                        Time = PhemexHelpers.UnixTimeToDateTime(x.Time)
                    }).ToList()
                };
            }
            // Unlike the futures candle path, this failure result carries the client's error
            // message.
            return new() { IsSuccess = false, Message = result.Error.Message };
        }

    }
}
