/*
 * Wraps a BitMart REST client for spot trading: it lists tradable symbols, fetches klines, places
 * and cancels orders, and reads open orders, trades, order history and account balances. Each
 * method calls the client, returns the payload on success, and on failure posts a localized text
 * to the shared QueueMessage and returns an empty fallback instead of throwing. A failure's reason
 * is the translated text when its error code is in _errorsRestApiTranslate, otherwise the raw
 * code. Both constructors build that dictionary, because every failure path except the kline one
 * reads it. Order placement and cancellation failures also post an order error message keyed by
 * the order's id.
 */
using BitMart.BitMart.Net.Clients;
using BitMart.BitMart.Net.Objects;
using BitMart.BitMart.Net.Objects.Models.Spot.RestApi;
using Connector.CryptoExchanges.BitMart.Enums;
using Connector.CryptoExchanges.BitMart.Models;
using CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.RestApi;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using PRIVALIN.Resources;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BitMart.BitMart.Net.Enums;
using Connector.Models;
using Math = System.Math;

namespace Connector.CryptoExchanges.BitMart
{
    public class BitMartRestApi
    {
        /// <summary>
        /// Built once per instance by the constructor and shared by every request method, so all
        /// calls go through the same timestamp and rate-limit settings.
        /// </summary>
        private BitMartRestClient _bitMartClient { get; set; }
        /// <summary>
        /// Maps BitMart error codes to localized reasons. It is filled once at construction and
        /// only read afterwards. A language lookup that yields null is stored as an empty string,
        /// so a known code can still produce a message with an empty reason.
        /// </summary>
        private ConcurrentDictionary<int, string> _errorsRestApiTranslate { get; set; }

        /// <summary>
        /// Receives every user-facing error text. Order-related failures also get a
        /// TransactionOrderResultModel through PostErrorOrderMessage.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Constructor for signed account and trading calls. Each AddEndpointLimit entry gives a
        /// path, a request count, a period and an HTTP method. For example, submit_order allows up
        /// to 60 POST requests in 3 seconds, and the symbol details endpoint allows 12 GET requests
        /// in 3 seconds. Requests carry a 5000 ms receive window, and the server time offset is
        /// recalculated every minute.
        /// </summary>
        public BitMartRestApi(string key, string secretKey, string memo, QueueMessage queueMessage)
        {
            var optionsClient = new BitMartClientOptions
            {
                ApiCredentials = new BitMartApiCredentials(key, secretKey, memo),
                ReceiveWindow = TimeSpan.FromMilliseconds(5000),
                SpotApiOptions = new BitMartApiClientOptions
                {
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                    AutoTimestamp = true,
                    RateLimiters = new List<CryptoExchange.Net.Interfaces.IRateLimiter>
                    {
                        new RateLimiter()
                            .AddEndpointLimit("/spot/v1/symbols/details", 12, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Get, true)
                            .AddEndpointLimit("/system/time", 10, TimeSpan.FromSeconds(2), System.Net.Http.HttpMethod.Get, true)
                            .AddEndpointLimit("/spot/quotation/v3/klines", 10, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Get, true)
                            .AddEndpointLimit("/spot/quotation/v3/books", 15, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Get, true)
                            .AddEndpointLimit("/spot/v2/submit_order", 60, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Post, true)
                            .AddEndpointLimit("/spot/v3/cancel_order", 60, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Post, true)
                            .AddEndpointLimit("/spot/v4/query/open-orders", 12, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Post, true)
                            .AddEndpointLimit("/spot/v4/query/history-orders", 12, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Post, true)
                            .AddEndpointLimit("/spot/v4/query/trades", 12, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Post, true)
                            .AddEndpointLimit("/account/v1/wallet", 12, TimeSpan.FromSeconds(3), System.Net.Http.HttpMethod.Get, true)
                    }
                }
            };

            _bitMartClient = new BitMartRestClient(optionsClient);
            _queueMessage = queueMessage;

            // Must run before any request method is used, since the failure branches index into
            // the dictionary.
            InitErrorsDictionary();
        }

        /// <summary>
        /// Constructor without credentials, suitable only for public market data such as symbols
        /// and klines. It sets no per-endpoint limits. RateLimitingBehaviour.Wait makes the library
        /// delay a request that would exceed a limit instead of failing it. The time offset is
        /// recalculated every two minutes.
        /// </summary>
        public BitMartRestApi(QueueMessage queueMessage)
        {
            var optionsClient = new BitMartClientOptions
            {
                ReceiveWindow = TimeSpan.FromMilliseconds(5000),
                SpotApiOptions = new BitMartApiClientOptions
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(2),
                    RateLimitingBehaviour = RateLimitingBehaviour.Wait
                }
            };

            _bitMartClient = new BitMartRestClient(optionsClient);
            _queueMessage = queueMessage;

            InitErrorsDictionary();
        }

        /// <summary>
        /// Localized strings are captured here, once per instance, so the message texts keep the
        /// language active at construction. Codes not listed fall through to printing the numeric
        /// code.
        /// </summary>
        private void InitErrorsDictionary()
        {
            _errorsRestApiTranslate = new ConcurrentDictionary<int, string>(
                new List<KeyValuePair<int, string>>
                {
                    new KeyValuePair<int, string>(70002,LanguageModel.GetString(LanguageBitMartKeys.SymbolIsInvalidKey) ?? ""),
                    new KeyValuePair<int, string>(71004,LanguageModel.GetString(LanguageBitMartKeys.KlineCountLimitKey) ?? ""),
                    new KeyValuePair<int, string>(50000,LanguageModel.GetString(LanguageBitMartKeys.BadRequestKey) ?? ""),
                    new KeyValuePair<int, string>(50001,LanguageModel.GetString(LanguageBitMartKeys.SymbolNotFoundKey) ?? ""),
                    new KeyValuePair<int, string>(50005,LanguageModel.GetString(LanguageBitMartKeys.OrderIdNotFoundKey) ?? ""),
                    new KeyValuePair<int, string>(50020,LanguageModel.GetString(LanguageBitMartKeys.BalanceNotEnoughKey) ?? ""),
                    new KeyValuePair<int, string>(50022,LanguageModel.GetString(LanguageBitMartKeys.ServiceUnavailableKey) ?? ""),
                    new KeyValuePair<int, string>(50023,LanguageModel.GetString(LanguageBitMartKeys.SymbolCantPlaceOrderApiKey) ?? ""),
                    new KeyValuePair<int, string>(50030,LanguageModel.GetString(LanguageBitMartKeys.OrderIsAlreadyCanceledKey) ?? ""),
                    new KeyValuePair<int, string>(50031,LanguageModel.GetString(LanguageBitMartKeys.OrderIsAlreadyCompletedKey) ?? ""),
                    new KeyValuePair<int, string>(50036,LanguageModel.GetString(LanguageBitMartKeys.CancelFailedKey) ?? ""),
                    new KeyValuePair<int, string>(50040,LanguageModel.GetString(LanguageBitMartKeys.SymbolNotAvailableKey) ?? ""),
                    new KeyValuePair<int, string>(50041,LanguageModel.GetString(LanguageBitMartKeys.OutOfQueryTimeRangeKey) ?? ""),
                    new KeyValuePair<int, string>(51003,LanguageModel.GetString(LanguageBitMartKeys.AccountLimitKey) ?? ""),
                    new KeyValuePair<int, string>(51015,LanguageModel.GetString(LanguageBitMartKeys.QuantityIsTooSmallKey) ?? ""),
                    new KeyValuePair<int, string>(53006,LanguageModel.GetString(LanguageBitMartKeys.CompleteVerificationKey) ?? ""),
                    new KeyValuePair<int, string>(53008,LanguageModel.GetString(LanguageBitMartKeys.NotAvailableCountryKey) ?? ""),
                    new KeyValuePair<int, string>(53009,LanguageModel.GetString(LanguageBitMartKeys.NotCompletedQrCodeCertificationKey) ?? ""),
                    new KeyValuePair<int, string>(59011,LanguageModel.GetString(LanguageBitMartKeys.WalletBalanceServiceCallFailKey) ?? "")
                });
        }

        /// <summary>
        /// Tries up to 10 times, waiting 500 ms after each failure. Every failed attempt posts its
        /// own message. After the tenth failure the method returns an empty sequence, so callers
        /// cannot tell a persistent failure from an exchange with no trading symbols.
        /// </summary>
        public async Task<IEnumerable<BitMartExchangeInfoAlgo>> GetExchangeInfoAsync()
        {
            for (int j = 0; j < 10; j++)
            {
                var exchangeInfo = await _bitMartClient.SpotApi.ExchangeData.GetExchangeInfoAsync();

                if (exchangeInfo.Success)
                {
                    // Keeps only symbols whose status is Trading. The result is a deferred LINQ
                    // query: the objects, including TimeLastChange from DateTime.Now, are created
                    // each time the caller enumerates it, not when this method returns.
                    return from x in exchangeInfo.Data.Data.Symbols
                        where x.TradeStatus == BitMartStatusTrade.Trading
                        select new BitMartExchangeInfoAlgo
                        {
                            // BaseActive takes the quote currency and ShortName takes the base
                            // currency. MinStep and PointCost are both 1/10^PriceMaxPrecision, so
                            // a precision of 4 gives 0.0001. LotSize is BaseMinSize converted to
                            // double, and LotSizeAccuracy is derived from the same value through
                            // StepHelper.
                            Symbol = x.Symbol,
                            ClassCode = $"BitMart ({BitMartTypeMarket.Spot})",
                            BaseActive = x.QuoteCurrency,
                            ShortName = x.BaseCurrency,
                            Accuracy = x.PriceMaxPrecision,
                            MinStep = 1 / Math.Pow(10, x.PriceMaxPrecision),
                            PointCost = 1 / Math.Pow(10, x.PriceMaxPrecision),
                            LotSizeAccuracy = StepHelper.GetDecimalCount(Convert.ToDecimal(x.BaseMinSize)),
                            LotSize = Convert.ToDouble(x.BaseMinSize),
                            IsCrypto = true,
                            IsTrade = true,
                            TimeLastChange = DateTime.Now,
                        };
                }

                // The code can be absent when the call failed without an exchange response. It is
                // then neither looked up nor printed, because a null nullable int interpolates as
                // an empty string.
                if (exchangeInfo.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(exchangeInfo.Error.Code.Value))
                {
                    _queueMessage.PostMessage(
                        $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {_errorsRestApiTranslate[exchangeInfo.Error.Code.Value]}");
                }
                else
                {
                    _queueMessage.PostMessage(
                        $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {exchangeInfo.Error.Code}");
                }

                // Pause before the next attempt. It also runs after the last failed attempt, so
                // the worst case adds about 5 seconds of delay on top of the request times.
                await Task.Delay(500);
            }
            return Array.Empty<BitMartExchangeInfoAlgo>();
        }

        /// <summary>
        /// Unlike the other methods, this one posts no message on failure. The caller must check
        /// Success, because a failed request returns an empty BitMartSpotKline rather than null.
        /// The request asks for at most 200 candles between startTime and endTime unless limit says
        /// otherwise.
        /// </summary>
        public async Task<ResultKlineRequest<BitMartSpotKline>> GetSpotKlinesAsync(string symbol, BitMartKlineInterval bitMartKlineInterval, DateTime startTime, DateTime endTime, int limit = 200)
        {
            var klines =
                await _bitMartClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, bitMartKlineInterval, startTime, endTime, limit);

            if (klines.Success)
            {
                return new ResultKlineRequest<BitMartSpotKline>
                {
                    Success = true,
                    Data = klines.Data
                };
            }
            else
            {
                return new ResultKlineRequest<BitMartSpotKline>
                {
                    Success = false,
                    Data = new BitMartSpotKline()
                };
            }
        }

        /// <summary>
        /// Returns nothing on success, so the caller learns the outcome only from the absence of an
        /// error message. A failure is reported twice: as a general message and as an order error
        /// whose Id is clientOrderId, which is null when the caller did not supply one.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, BitMartSide side, BitMartTypeOrder typeOrder,
            decimal quantity, decimal? price = null, string clientOrderId = null)
        {
            // Price and clientOrderId are passed by name because they are optional. A null price
            // is forwarded as is, for example for order types that need no limit price.
            var placeOrder =
                await _bitMartClient.SpotApi.Trading.PlaceOrderAsync(symbol, side, typeOrder, quantity,
                    price: price, clientOrderId: clientOrderId);

            if (!placeOrder.Success)
            {
                if (placeOrder.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(placeOrder.Error.Code.Value))
                {
                    _queueMessage.PostMessage(
                        $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errorsRestApiTranslate[placeOrder.Error.Code.Value]}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Id = clientOrderId,
                        Message = $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}" +
                                  $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                  $"{_errorsRestApiTranslate[placeOrder.Error.Code.Value]}"
                    });
                }
                else
                {
                    _queueMessage.PostMessage(
                            $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}" +
                            $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                            $"{placeOrder.Error.Code}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Id = clientOrderId,
                        Message = $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}" +
                                  $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                  $"{placeOrder.Error.Code}"
                    });
                }
            }
        }

        /// <summary>
        /// Cancels by the exchange order id. A failure produces both a general message and an order
        /// error keyed by that same orderId, mirroring PlaceOrderAsync.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId)
        {
            // Only orderId is named here, so the client's remaining optional cancel parameters
            // keep their defaults.
            var cancelResult = await _bitMartClient.SpotApi.Trading.CancelOrderAsync(symbol, orderId: orderId);

            if (!cancelResult.Success)
            {
                if (cancelResult.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(cancelResult.Error.Code.Value))
                {
                    _queueMessage.PostMessage(
                        $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}" +
                        $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                        $"{_errorsRestApiTranslate[cancelResult.Error.Code.Value]}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Id = orderId,
                        Message = $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}" +
                                  $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                  $"{_errorsRestApiTranslate[cancelResult.Error.Code.Value]}"
                    });
                }
                else
                {
                    _queueMessage.PostMessage(
                              $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}" +
                              $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                              $"{cancelResult.Error.Code}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Id = orderId,
                        Message = $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}" +
                                  $" [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], " +
                                  $"{cancelResult.Error.Code}"
                    });
                }
            }
        }

        /// <summary>
        /// Returns the inner Data list of the response on success. On failure it posts a message
        /// and returns an empty sequence, so to the caller a failed request looks the same as
        /// having no open orders.
        /// </summary>
        public async Task<IEnumerable<BitMartOpenOrder>?> GetOpenSpotOrdersAsync(string symbol)
        {
            var result = await _bitMartClient.SpotApi.Account.GetOpenOrdersAsync(symbol);

            if (result.Success)
            {
                return result.Data.Data;
            }

            // Same code-to-text lookup as every other failure branch: a translated reason when the
            // code is known, otherwise the raw code.
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, " +
                    $"{_errorsRestApiTranslate[result.Error.Code.Value]}");
            }
            else
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, " +
                    $"{result.Error.Code}");
            }

            return Array.Empty<BitMartOpenOrder>();
        }

        /// <summary>
        /// Fetches the account's trade fills for one symbol. On failure it reports through the
        /// queue and returns an empty sequence instead of null.
        /// </summary>
        public async Task<IEnumerable<BitMartUserTradeData>?> GetUserSpotTradesAsync(string symbol)
        {
            var result = await _bitMartClient.SpotApi.Account.GetUserTradesAsync(symbol);

            if (result.Success)
            {
                return result.Data.Data;
            }

            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, " +
                    $"{_errorsRestApiTranslate[result.Error.Code.Value]}");
            }
            else
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, " +
                    $"{result.Error.Code}");
            }

            return Array.Empty<BitMartUserTradeData>();
        }

        /// <summary>
        /// Fetches past orders for one symbol. Like the other readers, it never throws on an
        /// exchange error and returns an empty sequence on failure.
        /// </summary>
        public async Task<IEnumerable<BitMartHistoryOrderData>> GetSpotHistoryOrdersAsync(string symbol)
        {
            var result = await _bitMartClient.SpotApi.Account.GetHistoryOrdersAsync(symbol);

            if (result.Success)
            {
                return result.Data.Data;
            }

            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, " +
                    $"{_errorsRestApiTranslate[result.Error.Code.Value]}");
            }
            else
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, " +
                    $"{result.Error.Code}");
            }

            return Array.Empty<BitMartHistoryOrderData>();
        }

        /// <summary>
        /// Returns the whole account response on success. On failure it returns a freshly
        /// constructed BitMartAccountResponse with default fields, so callers should not read its
        /// contents as real zero balances.
        /// </summary>
        public async Task<BitMartAccountResponse> GetSpotAccountInformationAsync()
        {
            var result = await _bitMartClient.SpotApi.Account.GetAccountInformationAsync();

            if (result.Success)
            {
                return result.Data;
            }

            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, " +
                    $"{_errorsRestApiTranslate[result.Error.Code.Value]}");
            }
            else
            {
                _queueMessage.PostMessage(
                    $"BitMart ({BitMartTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, " +
                    $"{result.Error.Code}");
            }

            // Fallback instance, so callers receive an object rather than null.
            return new BitMartAccountResponse();
        }
    }
}
