/*
 * Wraps a Freedom REST client for market data and login calls, converting library results into
 * connector models with doubles in place of decimals. Candles are rebuilt from price, volume and
 * time lists that the response keeps by symbol. Ticker lists are fetched with repeated tries until
 * data arrives. A sid can be fetched by login, reusing one the client already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Freedom.Net.Clients;
using Freedom.Net.Enums;
using Freedom.Net.Objects;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Interfaces;
using Connector.CryptoExchanges.Freedom.Models;

namespace Connector.CryptoExchanges.Freedom.Services
{
    public class RestPublicService : IRestPublicService
    {
        /// <summary>
        /// Public so that callers can reach the underlying client directly.
        /// </summary>
        public readonly FreedomRestClient _restClient;
        private readonly FreedomUserSetting _setting;

        public RestPublicService(FreedomUserSetting setting)
        {
            var coptions = new FreedomClientOptions
            {
                ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(setting.PublicKey, setting.SecretKey),
                RequestTimeout = TimeSpan.FromSeconds(60)
            };

            _restClient = new FreedomRestClient(coptions);
            _setting = setting;
        }
        /// <summary>
        /// Builds a client without credentials; _setting stays null in this case.
        /// </summary>
        public RestPublicService()
        {
            var coptions = new FreedomClientOptions
            {
                RequestTimeout = TimeSpan.FromSeconds(60)
            };

            _restClient = new FreedomRestClient(coptions);
        }
        
        public async Task<FreedomResultRequest<IEnumerable<FreedomKline>>> GetCandlesAsync(
            string symbol,
            FreedomKlineInterval interval,
            DateTime startTime, DateTime endTime,
            CancellationToken token = default)
        {
            var result = await _restClient.Api.ExchangeData.GetKlinesASync(symbol, interval, startTime, endTime, token);
            // Success is judged only by Data being present, not by the result's Success flag.
            if (result.Data != null)
            {
                var data = new List<FreedomKline>();
                // The response holds price, volume and time lists under each symbol; entries at
                // the same index belong to the same candle.
                var prices = result.Data.Prices[symbol];
                var volumes = result.Data.Volumes[symbol];
                var times = result.Data.Times[symbol];

                // The price list sets the count, so volumes and times need at least as many
                // entries.
                for (int i = 0; i < prices.Count; i++)
                {
                    data.Add(new FreedomKline
                    {
                        Close = Convert.ToDouble(prices[i].Close),
                        High = Convert.ToDouble(prices[i].High),
                        Low = Convert.ToDouble(prices[i].Low),
                        Open = Convert.ToDouble(prices[i].Open),
                        Volume = Convert.ToDouble(volumes[i]),
                        Time = times[i].ConvertFromSeconds()
                    });
                }
                return new FreedomResultRequest<IEnumerable<FreedomKline>>
                {
                    IsSuccess = true,
                    Data = data
                };
            }
            // The failure result carries no message.
            return new FreedomResultRequest<IEnumerable<FreedomKline>>
            {
                IsSuccess = false
            };
        }
        public async Task<FreedomResultRequest<string>> GetSidAsync(
             string login,
             string password)
        {
            // A sid already held by the client's account API is returned without logging in again.
            if (!string.IsNullOrEmpty(_restClient.Api.Account.SID))
            {
                return new FreedomResultRequest<string>(){ IsSuccess = true, Data = _restClient.Api.Account.SID};
            }
            // No cancellation token is passed, so this login cannot be cancelled.
            var result = await _restClient.Api.Account.AuthByLoginAsync(login, password);

            if (result.Success)
            {
                return new FreedomResultRequest<string>(){ IsSuccess = true, Data = result.Data.Sid};
            }

            return new FreedomResultRequest<string> { IsSuccess = false, Data = string.Empty,
                Message = result.Error != null? result.Error.Message : string.Empty};
        }
        
        /// <summary>
        /// Tries up to 20 times, with no wait between tries, and returns the first response that
        /// has data; if all 20 have none, an empty sequence is returned.
        /// </summary>
        public async Task<IEnumerable<FreedomExchangeInfo>> GetTickersAsync(int? quantity = null)
        { 
            for (int i = 0; i < 20; i++)
            {
                var result = await _restClient.Api.ExchangeData.GetTickersAsync(quantity);
                if (result.Data != null)
                {
                    // The accuracy fields read the decimal scale: byte 2 of the flags word from
                    // decimal.GetBits, taken on a little-endian host. Example: a StepPrice of 0.01
                    // gives scale 2, so AccuracyPrice is 2; a LotSize of 1 gives scale 0.
                    return result.Data.Symbols.Select(x => new FreedomExchangeInfo
                    {
                        Symbol = x.Symbol,
                        BaseAsset = x.BaseAsset,
                        QuoteAsset = x.QuoteAsset,
                        LotSize = Convert.ToDouble(x.LotSize),
                        PriceStep = Convert.ToDouble(x.StepPrice),
                        AccuracyPrice = BitConverter.GetBytes(decimal.GetBits((decimal)Convert.ToDouble(x.StepPrice))[3])[2],
                        AccuracyLostSize = BitConverter.GetBytes(decimal.GetBits((decimal)Convert.ToDouble(x.LotSize))[3])[2]
                    }).ToList();
                }
            }

            return Array.Empty<FreedomExchangeInfo>();
        }
        /// <summary>
        /// Same retry and conversion as the overload above, with skip also passed to the client to
        /// page through the list.
        /// </summary>
        public async Task<IEnumerable<FreedomExchangeInfo>> GetTickersAsync(
            int? quantity = null, int? skip = null)
        {
            for (int i = 0; i < 20; i++)
            {
                var result = await _restClient.Api.ExchangeData.GetTickersAsync(quantity, skip);
                if (result.Data != null)
                {
                    return result.Data.Symbols.Select(x => new FreedomExchangeInfo
                    {
                        Symbol = x.Symbol,
                        BaseAsset = x.BaseAsset,
                        QuoteAsset = x.QuoteAsset,
                        LotSize = Convert.ToDouble(x.LotSize),
                        PriceStep = Convert.ToDouble(x.StepPrice),
                        AccuracyPrice = BitConverter.GetBytes(decimal.GetBits((decimal)Convert.ToDouble(x.StepPrice))[3])[2],
                        AccuracyLostSize = BitConverter.GetBytes(decimal.GetBits((decimal)Convert.ToDouble(x.LotSize))[3])[2]
                    }).ToList();
                }
            }

            return Array.Empty<FreedomExchangeInfo>();
        }
    }
}
