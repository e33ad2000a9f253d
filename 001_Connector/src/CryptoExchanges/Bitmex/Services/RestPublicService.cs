/*
 * Wraps a Bitmex REST client to fetch candles and the instrument list, and converts library
 * objects into the connector's own models. GetTickersAsync is the only method that fills the two
 * coefficient tables. GetCoefficient and GetCoefficientBalance only read those tables, so they
 * return 0 until a ticker load has finished. The symbol table holds the divisor that turns raw
 * exchange quantities into connector units. The balance table holds the same divisor keyed by the
 * base asset of perpetual instruments.
 */
using Bitmex.Net.Clients;
using Bitmex.Net.Enums;
using Bitmex.Net.Objects;
using Connector.CryptoExchanges.Bitmex.Interfaces;
using Connector.CryptoExchanges.Bitmex.Models;

namespace Connector.CryptoExchanges.Bitmex.Services;

public class RestPublicService : IRestPublicService
{
    /// <summary>
    /// Created once in the constructor; every request in this class goes through this client.
    /// </summary>
    public readonly BitmexRestClient _restClient;
    /// <summary>
    /// Symbol to quantity divisor, written by GetTickersAsync and read through GetCoefficient.
    /// </summary>
    private Dictionary<string, decimal> _coefficients;
    /// <summary>
    /// Base asset to divisor, taken only from perpetual instruments; when several perpetuals share
    /// a base asset, the last one enumerated wins.
    /// </summary>
    private Dictionary<string, decimal> _coefficientsBalance;

    public RestPublicService()
    {
        var options = new BitmexClientOptions
        {
            OutputOriginalData = true
        };

        _restClient = new BitmexRestClient(options);
        
        _coefficients = new Dictionary<string, decimal>();
        _coefficientsBalance = new Dictionary<string, decimal>();
    }

    public decimal GetCoefficient(string symbol)
    {
        // An unknown symbol gives 0, which the socket handlers treat as "leave the quantity
        // unscaled".
        return _coefficients.GetValueOrDefault(symbol);
    }
    
    public decimal GetCoefficientBalance(string currency)
    {
        return _coefficientsBalance.GetValueOrDefault(currency);
    }

    /// <summary>
    /// Converts the decimal prices and volume of each kline to double. When the response has null
    /// Data, the result is IsSuccess false with no Data, and the library's error is not passed on.
    /// </summary>
    public async Task<BitmexResultRequest<IEnumerable<BitmexAlgoKline>>> GetCandlesAsync(string symbol,
        BitmexKlineInterval interval, DateTime startTime, DateTime endTime, int limit = 1000,
        CancellationToken token = default)
    {
        var res = await _restClient.RestApi.ExchangeData.GetKlinesAsync(symbol, interval,
            startTime, endTime, limit, token);
        
        if (res.Data != null)
        {
            return new BitmexResultRequest<IEnumerable<BitmexAlgoKline>>
            {
                IsSuccess = true,
                Data = res.Data.Select(x => new BitmexAlgoKline
                {
                    Close = Convert.ToDouble(x.Close),
                    High = Convert.ToDouble(x.High),
                    Low = Convert.ToDouble(x.Low),
                    Open = Convert.ToDouble(x.Open),
                    Volume = Convert.ToDouble(x.Volume),
                    Time = x.Timestamp
                }).ToList()
            };
        }

        return new BitmexResultRequest<IEnumerable<BitmexAlgoKline>> { IsSuccess = false };
    }

    public async Task<BitmexResultRequest<IEnumerable<BitmexExchangeInfo>>> GetTickersAsync()
    {
        var res = await _restClient.RestApi.ExchangeData.GetExchangeInfoAsync();
        
        if (res.Data != null)
        {
            var list = new List<BitmexExchangeInfo>();

            // Instruments quoted in "XXX" or in state "Unlisted" are skipped before any table is
            // written, so they never get a coefficient.
            foreach (var tmpData in res.Data.Where(x => x.QuoteCurrency != "XXX" && x.State != "Unlisted"))
            {
                // Spot instruments quoted in USDT use UnderlyingToPositionMultiplier; other spot
                // instruments use LotSize. Non-spot instruments use the multiplier when it is
                // non-zero, else LotSize. Example: a perpetual with multiplier 100 and lot size
                // 100 gets 100, so the reported LotSize below is 1.
                var coefficient = tmpData.SymbolType == BitmexSymbolType.Spot
                    ? tmpData.QuoteCurrency == "USDT" ? tmpData.UnderlyingToPositionMultiplier : tmpData.LotSize
                    : tmpData.UnderlyingToPositionMultiplier != 0 ? tmpData.UnderlyingToPositionMultiplier : tmpData.LotSize ;

                // Check-then-add avoids the duplicate-key exception of Add, so a repeated load
                // overwrites the old values.
                if (!_coefficients.ContainsKey(tmpData.Symbol))
                {
                    _coefficients.Add(tmpData.Symbol, coefficient);
                }
                else
                {
                    _coefficients[tmpData.Symbol] = coefficient;
                }
                
                // Only perpetuals feed the balance table used for wallet amounts.
                if (tmpData.SymbolType == BitmexSymbolType.Perpetual)
                {
                    if (!_coefficientsBalance.ContainsKey(tmpData.BaseAsset))
                    {
                        _coefficientsBalance.Add(tmpData.BaseAsset, coefficient);
                    }
                    else
                    {
                        _coefficientsBalance[tmpData.BaseAsset] = coefficient;
                    }
                }

                // Both accuracy fields read the scale of a decimal: GetBits()[3] is the flags
                // word, and on little-endian hosts its byte 2 holds the count of decimal digits.
                // Example: TickSize 0.01m gives 2, 0.5m gives 1, 0.50m gives 2. For spot USDT
                // instruments the lot accuracy comes from 1/(LotSize/Multiplier); otherwise it
                // comes from the scale of LotSize or of LotSize/multiplier.
                list.Add(new BitmexExchangeInfo
                {
                    Symbol = tmpData.Symbol,
                    SymbolType = tmpData.SymbolType,
                    BaseAsset = tmpData.BaseAsset,
                    QuoteAsset = tmpData.QuoteCurrency,
                    LotSize = Convert.ToDouble(tmpData.LotSize / coefficient),
                    PriceStep = Convert.ToDouble(tmpData.TickSize),
                    AccuracyPrice = BitConverter.GetBytes(decimal.GetBits(tmpData.TickSize)[3])[2],
                    AccuracyLostSize = tmpData.SymbolType == BitmexSymbolType.Spot
                        ? tmpData.QuoteCurrency == "USDT"
                            ? BitConverter.GetBytes(decimal.GetBits(1.0m / (tmpData.LotSize / tmpData.Multiplier))[3])[2]
                            : BitConverter.GetBytes(decimal.GetBits(tmpData.LotSize)[3])[2]
                        : tmpData.UnderlyingToPositionMultiplier != 0
                            ? BitConverter.GetBytes(
                                decimal.GetBits(tmpData.LotSize / tmpData.UnderlyingToPositionMultiplier)[3])[2]
                            : BitConverter.GetBytes(decimal.GetBits(tmpData.LotSize)[3])[2],
                    MaxAmount = Convert.ToDouble(tmpData.MaxOrderQty)
                });
            }

            // Returns a new list built from the collected items.
            return new BitmexResultRequest<IEnumerable<BitmexExchangeInfo>>
            {
                IsSuccess = true,
                Data = new List<BitmexExchangeInfo>(list)
            };
        }

        return new BitmexResultRequest<IEnumerable<BitmexExchangeInfo>>
        {
            IsSuccess = false
        };
    }
}
