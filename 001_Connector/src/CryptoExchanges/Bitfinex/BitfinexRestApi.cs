/*
 * Wraps a Bitfinex.Net REST client to read candles, order books, balances, orders, trades,
 * positions and instrument lists, and to place and cancel orders. Most query methods follow one
 * pattern: on success they return the library data, and on failure they post a localized message,
 * prefixed with the market's class code, to the shared QueueMessage and return an empty
 * collection, so callers cannot tell a failure from an empty result. GetTickersAsync differs: it
 * retries, then throws. It builds instruments by matching tickers to V1 symbol details and first
 * calls GetAssetsAsync, which fills the asset list that GetShortName and GetAsset read, so that
 * list must be loaded before any name is split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CryptoCon.Bitfinex;

namespace Connector.CryptoExchanges.Bitfinex
{
    public class BitfinexRestApi
    {
        /// <summary>
        /// Shared by every method, so all calls go through the one client's credentials, timestamp
        /// sync and rate limiters.
        /// </summary>
        private readonly global::Bitfinex.Net.Clients.BitfinexClient _bitfinexClient;
        /// <summary>
        /// Only the credentialed constructor sets this; it supplies the class-code prefix of every
        /// posted message.
        /// </summary>
        private readonly CryptoCon.Bitfinex.Enums.TypeMarket _typeMarket;
        /// <summary>
        /// Lookup from raw exchange error text to a replacement message; when a key matches, the
        /// replacement is posted instead of the raw text.
        /// </summary>
        private Dictionary<string, string> _errors;
        /// <summary>
        /// Asset names loaded by GetAssetsAsync; GetAsset iterates this list, so it stays null
        /// until GetAssetsAsync has run at least once.
        /// </summary>
        private List<string> _assets;
        /// <summary>
        /// Sink for user-facing error messages and for per-order error results from PlaceOrderAsync
        /// and CancelOrderAsync.
        /// </summary>
        private readonly QueueMessage _queueMessage;
        /// <summary>
        /// Credentialed constructor used for trading and account calls; the isTestServer argument
        /// is not read here.
        /// </summary>
        public BitfinexRestApi(string key, string secretKey, CryptoCon.Bitfinex.Enums.TypeMarket typeMarket, QueueMessage queueMessage, bool isTestServer)
        {
            #region Creating REST API client connector

            _queueMessage = queueMessage;
            _typeMarket = typeMarket;
            // Filled before the client is built, so the dictionary exists before any call can fail
            // and consult it.
            FillErrorsDictionary();
            _bitfinexClient = new global::Bitfinex.Net.Clients.BitfinexClient(new global::Bitfinex.Net.Objects.BitfinexClientOptions()
            {
                // AutoTimestamp, refreshed every minute, keeps the signed requests' timestamps
                // aligned with server time. Each rate limit below caps POST requests whose
                // endpoint contains the given fragment at 90 per minute.
                ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(key, secretKey),
                SpotApiOptions = new CryptoExchange.Net.Objects.RestApiClientOptions()
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                    RateLimiters = new List<CryptoExchange.Net.Interfaces.IRateLimiter>()
                    {
                        new CryptoExchange.Net.Objects.RateLimiter()
                        .AddPartialEndpointLimit("/order/submit", 90, TimeSpan.FromMinutes(1), HttpMethod.Post)
                        .AddPartialEndpointLimit("/order/cancel", 90, TimeSpan.FromMinutes(1), HttpMethod.Post)
                        .AddPartialEndpointLimit("/orders/hist", 90, TimeSpan.FromMinutes(1), HttpMethod.Post)
                        .AddPartialEndpointLimit("/hist", 90, TimeSpan.FromMinutes(1), HttpMethod.Post)
                        .AddPartialEndpointLimit("/trades", 90, TimeSpan.FromMinutes(1), HttpMethod.Post)
                    },
                },

            });

            #endregion

        }

        /// <summary>
        /// Anonymous constructor with default client options and no credentials, so only public
        /// market-data calls can succeed; _typeMarket keeps its default value.
        /// </summary>
        public BitfinexRestApi(QueueMessage queueMessage)
        {
            _queueMessage = queueMessage;
            _bitfinexClient = new global::Bitfinex.Net.Clients.BitfinexClient();
            FillErrorsDictionary();
        }
        /// <summary>
        /// Creates the error lookup with no entries, so a failed call with an error message posts
        /// the exchange's own text.
        /// </summary>
        private void FillErrorsDictionary()
        {
            _errors = new Dictionary<string, string>()
            {
            };
        }

        /// <summary>
        /// Requests candles sorted oldest first and maps them to CandleModel, converting decimal
        /// prices and volume to double and stamping each candle with its open time. The third
        /// library argument is passed as null; limit, startTime and endTime pass through unchanged.
        /// </summary>
        public async Task<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>> GetKlinesAsync(string symbol, global::Bitfinex.Net.Enums.KlineInterval interval, int? limit = null, DateTime? startTime = null, DateTime? endTime = null)
        {
            var result = await _bitfinexClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval, null, limit, startTime, endTime,
                global::Bitfinex.Net.Enums.Sorting.OldFirst);

            if (result.Success)
            {
                // ToList materializes the projection, so the caller gets a finished list rather
                // than a deferred query over the library data.
                return result.Data.Select(x => new BelbeNor.Models.TimeFrameTransformModel.CandleModel()
                {
                    Close = Convert.ToDouble(x.ClosePrice),
                    High = Convert.ToDouble(x.HighPrice),
                    Open = Convert.ToDouble(x.OpenPrice),
                    Low = Convert.ToDouble(x.LowPrice),
                    Volume = Convert.ToDouble(x.Volume),
                    TradeDateTime = x.OpenTime,
                }).ToList();
            }
            else
            {
                if (_errors.ContainsKey(result.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}, {_errors[result.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}, {result.Error?.Message}");
                }
            }
            // Reached only on failure, after the message is posted; an empty list, not null,
            // signals that no candles arrived.
            return new List<BelbeNor.Models.TimeFrameTransformModel.CandleModel>();
        }

        /// <summary>
        /// Fetches 25 levels at precision level 0; on failure it posts nothing and returns a new,
        /// empty order book object.
        /// </summary>
        public async Task<global::Bitfinex.Net.Objects.Models.BitfinexOrderBook> GetOrderBookAsync(string symbol)
        {
            var depth = await _bitfinexClient.SpotApi.ExchangeData.GetOrderBookAsync(symbol, global::Bitfinex.Net.Enums.Precision.PrecisionLevel0, 25);
            if (depth.Success)
            {
                return depth.Data;
            }
            return new global::Bitfinex.Net.Objects.Models.BitfinexOrderBook();
        }

        /// <summary>
        /// Returns wallet balances; needs the credentialed constructor, since the request is
        /// signed.
        /// </summary>
        public async Task<IEnumerable<global::Bitfinex.Net.Objects.Models.BitfinexWallet>> GetBalancesAsync()
        {
            var result = await _bitfinexClient.SpotApi.Account.GetBalancesAsync();
            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {

                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}, {result.Error?.Message}");
            }

            return new List<global::Bitfinex.Net.Objects.Models.BitfinexWallet>();
        }

        /// <summary>
        /// Same failure pattern as the other queries, using the historical-orders message key.
        /// </summary>
        public async Task<IEnumerable<global::Bitfinex.Net.Objects.Models.BitfinexOrder>> GetClosedOrdersAsync()
        {
            var result = await _bitfinexClient.SpotApi.Trading.GetClosedOrdersAsync();
            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error?.Message}");
            }

            return new List<global::Bitfinex.Net.Objects.Models.BitfinexOrder>();
        }

        /// <summary>
        /// Returns the account's own trades; a failure posts the deals message key and yields an
        /// empty list.
        /// </summary>
        public async Task<IEnumerable<global::Bitfinex.Net.Objects.Models.BitfinexTradeDetails>> GetUserTradesAsync()
        {
            var result = await _bitfinexClient.SpotApi.Trading.GetUserTradesAsync();
            if (result.Success)
            {
                return result.Data;
            }
            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errors[result.Error?.Message]}");

            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error?.Message}");
            }
            return new List<global::Bitfinex.Net.Objects.Models.BitfinexTradeDetails>();
        }

        /// <summary>
        /// Open orders use their own message key; an empty result can mean either no open orders or
        /// a failed call.
        /// </summary>
        public async Task<IEnumerable<global::Bitfinex.Net.Objects.Models.BitfinexOrder>> GetOpenOrdersAsync()
        {
            var result = await _bitfinexClient.SpotApi.Trading.GetOpenOrdersAsync();
            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {_errors[result.Error?.Message]}");

            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {result.Error?.Message}");

            }

            return new List<global::Bitfinex.Net.Objects.Models.BitfinexOrder>() { };
        }

        /// <summary>
        /// Positions follow the same contract: data on success, a posted message and an empty list
        /// otherwise.
        /// </summary>
        public async Task<IEnumerable<global::Bitfinex.Net.Objects.Models.BitfinexPosition>> GetActivePositionsAsync()
        {
            var result = await _bitfinexClient.SpotApi.Trading.GetActivePositionsAsync();
            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceivePositionsKey)}, {_errors[result.Error?.Message]}");

            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceivePositionsKey)}, {result.Error?.Message}");

            }

            return new List<global::Bitfinex.Net.Objects.Models.BitfinexPosition>();
        }

        /// <summary>
        /// Builds the instrument list from three sources: the common ticker list, the V1 symbol
        /// details and the asset names. Tickers without a matching details entry are dropped.
        /// </summary>
        public async Task<List<CryptoCon.Bitfinex.Models.BitfinexSymbol>> GetTickersAsync()
        {

            var instruments = new List<CryptoCon.Bitfinex.Models.BitfinexSymbol>();

            // The loop below always runs at least once, so this is assigned before the success
            // check.
            CryptoExchange.Net.Objects.WebCallResult<IEnumerable<CryptoExchange.Net.CommonObjects.Ticker>> getTickers = null;

            // Retries the ticker request up to 20 times, 500 ms apart, which is about 10 s at
            // most. If all attempts fail, the failure is posted and thrown: an empty list would
            // delist every instrument, while the throw lets the connector retry on its next pass.
            for (var i = 0; i < 20; i++)
            {
                getTickers = await _bitfinexClient.SpotApi.CommonSpotClient.GetTickersAsync();
                if (getTickers.Success)
                    break;
                await Task.Delay(500);
            }

            if (!getTickers.Success)
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {getTickers.Error?.Message}");
                throw new InvalidOperationException(getTickers.Error?.Message);
            }

            // Spot tickers are those containing a lowercase 't' anywhere and no "F0"; futures are
            // picked by "F0" in the second loop.
            var spots = getTickers.Data.Where(x => x.Symbol.Contains('t') && !x.Symbol.Contains("F0")).ToList();

            // Unlike the tickers, the details request is not retried; one failure posts and
            // throws.
            var symbolDetails = await _bitfinexClient.SpotApi.ExchangeData.GetSymbolDetailsAsync();
            if (!symbolDetails.Success)
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {symbolDetails.Error?.Message}");
                throw new InvalidOperationException(symbolDetails.Error?.Message);
            }

            // Must run before GetShortName, since GetAsset splits symbols against the asset list
            // this loads.
            await GetAssetsAsync();

            global::Bitfinex.Net.Objects.Models.V1.BitfinexSymbolDetails? symbol = null;
            foreach (var spot in spots.ToList())
            {
                // Matching removes every lowercase 't' and lowercases the rest, so "tBTCUSD"
                // becomes "btcusd" and is compared with the details symbol.
                symbol = symbolDetails.Data.Where(x => x.Symbol == spot.Symbol.Replace("t", "").ToLower()).FirstOrDefault();
                if (symbol != null)
                {
                    // The details symbol is passed on, so the split works on the lowercase form
                    // that GetAsset expects.
                    var shortNameAndAsset = GetShortName(symbol.Symbol, CryptoCon.Bitfinex.Enums.TypeMarket.Spot);
                    // SecCode is the built short name, ShortName keeps the raw ticker symbol, and
                    // BaseAsset takes the second item of GetShortName, which is the quote part.
                    instruments.Add(new CryptoCon.Bitfinex.Models.BitfinexSymbol()
                    {
                        SecCode = shortNameAndAsset.Item1,
                        ClassCode = "Bitfinex (Spot)",
                        Details = symbol,
                        Ticker = spot,
                        ShortName = spot.Symbol,
                        BaseAsset = shortNameAndAsset.Item2,
                    });
                }
            }

            // Iterates the full ticker list, not the spot subset, so a symbol holding "F0" lands
            // here and never in the spot loop.
            foreach (var future in getTickers.Data.Where(x => x.Symbol.Contains("F0")).ToList())
            {
                // For example "tBTCF0:USTF0" becomes "btcf0:ustf0" before the lookup.
                symbol = symbolDetails.Data.Where(x => x.Symbol == future.Symbol.Replace("t", "").ToLower()).FirstOrDefault();
                if (symbol == null)
                    continue;
                var shortNameAndAsset = GetShortName(symbol.Symbol, CryptoCon.Bitfinex.Enums.TypeMarket.Futures);
                instruments.Add(new CryptoCon.Bitfinex.Models.BitfinexSymbol()
                {
                    SecCode = shortNameAndAsset.Item1,
                    ClassCode = "Bitfinex (Futures)",
                    Details = symbol,
                    Ticker = future,
                    ShortName = future.Symbol,
                    BaseAsset = shortNameAndAsset.Item2,
                });
            }

            // Returns a copy of the built list.
            return instruments.ToList();
        }

        /// <summary>
        /// Up to 10 attempts; each failure posts a message, resets the list to empty and waits 500
        /// ms, including after the last one. If all fail, _assets ends empty and GetAsset falls
        /// back to its tail rule or the whole symbol.
        /// </summary>
        public async Task GetAssetsAsync()
        {
            for (var i = 0; i < 10; i++)
            {
                var result = await _bitfinexClient.SpotApi.ExchangeData.GetAssetsAsync();
                if (result.Success)
                {
                    // Only asset names are kept; a success replaces any earlier list.
                    _assets = result.Data.Select(x => x.Name).ToList();
                    break;
                }

                if (_errors.ContainsKey(result.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {_errors[result.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {result.Error?.Message}");
                }
                _assets = new List<string>();
                await Task.Delay(500);
            }
        }

        /// <summary>
        /// Despite the name, this returns the exchange-data ticker overviews, not the V1 symbol
        /// details used by GetTickersAsync.
        /// </summary>
        public async Task<List<global::Bitfinex.Net.Objects.Models.BitfinexSymbolOverview>> GetSymbolDetailsAsync()
        {
            var result = await _bitfinexClient.SpotApi.ExchangeData.GetTickersAsync();
            if (result.Success)
            {

                return result.Data.ToList();

            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {_errors[result.Error?.Message]}");

            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {result.Error?.Message}");

            }

            return new List<global::Bitfinex.Net.Objects.Models.BitfinexSymbolOverview>() { };
        }

        /// <summary>
        /// Sends a limit or other order; postOnly defaults to true, which passes the PostOnly flag
        /// as an int, and false passes no flags. Success returns nothing, so the caller gets no
        /// exchange order id.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, global::Bitfinex.Net.Enums.OrderSide orderside, global::Bitfinex.Net.Enums.OrderType orderType,
            decimal quantity, int? clientId, decimal price, int? leverage = null, bool postOnly = true)
        {
            var result = await _bitfinexClient.SpotApi.Trading.PlaceOrderAsync(symbol, orderside, orderType,
                quantity, price, postOnly ? (int?)global::Bitfinex.Net.Enums.OrderFlags.PostOnly : null, leverage, null, clientId);
            if (!result.Success)
            {
                // On failure two messages go out: a general one naming the symbol and an order
                // error result keyed by clientId.
                if (_errors.ContainsKey(result.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {symbol}: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[result.Error?.Message]}");
                    _queueMessage.PostErrorOrderMessage(new Models.TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()} {symbol}: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[result.Error?.Message]}",
                        Id = clientId.ToString(),
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {symbol}: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {result.Error?.Message}");
                    _queueMessage.PostErrorOrderMessage(new Models.TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()} {symbol}: {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {result.Error?.Message}",
                        Id = clientId.ToString(),
                    });
                }
            }
        }

        /// <summary>
        /// Cancels by exchange order id; the error result below is keyed by that id, as an empty
        /// string when it is null.
        /// </summary>
        public async Task CancelOrderAsync(long? orderId = null)
        {
            var result = await _bitfinexClient.SpotApi.Trading.CancelOrderAsync(orderId);

            if (!result.Success)
            {
                if (_errors.ContainsKey(result.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[result.Error?.Message]}");

                    _queueMessage.PostErrorOrderMessage(new Models.TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[result.Error?.Message]}",
                        Id = orderId.ToString()
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {result.Error?.Message}");
                    _queueMessage.PostErrorOrderMessage(new Models.TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()} {PRIVALIN.Resources.LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {result.Error?.Message}",
                        Id = orderId.ToString()
                    });
                }

            }
        }
        /// <summary>
        /// Takes the part after the last colon in upper case and, when it holds "F0", drops its
        /// last two characters: "btcf0:ustf0" gives "USTF0", then "UST".
        /// </summary>
        private string ShortNameFormat(string symbol)
        {
            if (symbol.Split(":").Last().ToUpper().Contains("F0"))
            {
                var shortName = symbol.Split(":").Last().ToUpper();
                return shortName.Remove(shortName.Count() - 2, 2);

            }
            else
            {
                return symbol.Split(":").Last().ToUpper();
            }

        }

        /// <summary>
        /// Splits a lowercase symbol into base and quote and returns (short name, quote). It
        /// returns two empty strings when the type is neither Spot nor Futures or when the found
        /// asset is not a prefix of the symbol.
        /// </summary>
        public (string, string) GetShortName(string symbol, CryptoCon.Bitfinex.Enums.TypeMarket type)
        {
            if (type == CryptoCon.Bitfinex.Enums.TypeMarket.Spot)
            {
                // With assets "BTC" and "USD", "btcusd" yields "BTC"; the prefix check confirms
                // the symbol starts with it.
                var asset = GetAsset(symbol);
                var asset2 = symbol.Substring(0, asset.Length);

                // The prefix match is exact, so a symbol with upper-case letters never passes, and
                // the method returns empty strings.
                if (asset.ToLower() == asset2)
                {
                    // Splitting on ':' keeps only the text after the last colon, so "btcusd" gives
                    // "USD" and a colon form gives its right side.
                    var quote = symbol.Substring(asset.Length).ToUpper().Split(':').Last();
                    return (asset.ToUpper().FormatSymbol() + quote, quote);
                }

            }

            else if (type == CryptoCon.Bitfinex.Enums.TypeMarket.Futures)
            {
                var asset = GetAsset(symbol);
                var asset2 = symbol.Substring(0, asset.Length);

                if (asset.ToLower() == asset2)
                {
                    // Unlike the spot branch, the futures quote is also passed through
                    // FormatSymbol before it is compared.
                    var quote = symbol.Substring(asset.Length).ToUpper().Split(':').Last().FormatSymbol();
                    // A formatted quote of "UST" is written as "USDT" in both the short name and
                    // the returned quote.
                    return quote == "UST" ? (asset.ToUpper().FormatSymbol() + "USDT", "USDT") : (asset.ToUpper().FormatSymbol() + quote, quote);
                }

            }
            return (string.Empty, string.Empty);
        }

        /// <summary>
        /// Finds the base asset of a lowercase symbol. First rule: the longest asset name found in
        /// the symbol but not in its last five characters, where ties keep the first listed. For
        /// "btcusd" the tail is "tcusd", so "BTC" wins and "USD" is excluded.
        /// </summary>
        private string GetAsset(string symbol)
        {
            var asset = string.Empty;
            // Assumes at least five characters; a shorter symbol makes Substring throw.
            var cutedSymbol = symbol.Substring(symbol.Count() - 5, 5);
            foreach (var elem in _assets)
            {
                if (symbol.Contains(elem.ToLower()) && asset.Length < elem.ToLower().Length && !cutedSymbol.Contains(elem.ToLower()))
                {
                    asset = elem;
                }
            }

            // Fallback when every candidate sits in the tail: the text before the first occurrence
            // of an asset found in the tail is taken, and the last such asset in list order wins.
            if (string.IsNullOrEmpty(asset))
            {
                foreach (var elem in _assets)
                {
                    if (cutedSymbol.Contains(elem.ToLower()))
                    {
                        asset = symbol.Split($"{elem.ToLower()}").First();
                    }
                }
            }

            // With no match at all the whole symbol is returned; the caller's prefix check then
            // passes, and the quote is what follows the last colon, or empty if there is none.
            if (string.IsNullOrEmpty(asset))
            {
                return symbol;
            }
            return asset;

        }

    }
}
