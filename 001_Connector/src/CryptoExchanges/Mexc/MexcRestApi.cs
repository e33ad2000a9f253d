/*
 * Wraps a Mexc client for spot and futures REST calls: symbol lists, candles, deposits,
 * withdrawals, balances, and placing or cancelling spot orders. Each method makes one library
 * call, or a short retry or per-item loop, and checks the result's Success flag. On success it
 * returns the data, sometimes mapped to MexcExchangeInfoAlgo. On failure it returns an empty
 * value, and several methods also post a localized message through the shared QueueMessage. All
 * methods share one error-code table, which either constructor fills before any call can be made.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Newtonsoft.Json;
using Connector.CryptoExchanges.Mexc.Models;
using Connector.CryptoExchanges.Mexc.Enums;

//Import inner reference
using Connector.Models;

//Import logger
using Connector.Logger;
using Connector.Logger.Models;

//Import Mexc
using Mexc.Net;
using Mexc.Net.Clients;
using Mexc.Net.Objects;
using Mexc.Net.Objects.Models.Spot;
using Mexc.Net.Objects.Models.Futures;
using Mexc.Net.Objects.Models.Spot.Socket;
using Mexc.Net.Mexc.Mexc.Net.Objects;
using CryptoExchange.Net.Objects;
using Mexc.Mexc.Net.Clients;
using Mexc.Mexc.Net.Objects.Models.Spot;
using Mexc.Mexc.Net.Objects.Models.Futures;
using Mexc.Mexc.Net.Enums;
using CryptoExchange.Net.Authentication;
using Mexc.Net.Mexc.Mexc.Net.Objects;
using CryptoExchange.Net.Interfaces;
using Mexc.Mexc.Net.Interfaces.Clients.SpotApi;
using PRIVALIN.Resources;

namespace Connector.CryptoExchanges.Mexc
{
    /// <summary>
    /// Each instance owns one MexcClient for its whole lifetime. The credentialed constructor gives
    /// access to account and trading endpoints. The parameterless-credential constructor only sets
    /// up public market-data access, plus waiting behaviour for the spot and futures rate limits.
    /// </summary>
    public class MexcRestApi
    {
        /// <summary>
        /// Receives user-facing error text from the order, balance and ticker methods. It is used
        /// without a null check, so a null queue throws on the first failed call that posts a
        /// message.
        /// </summary>
        private QueueMessage _queueMessage = null;
        private MexcClient _mexcClient { get; set; } = null;
        private MexcTypeMarket _typeMarket { get; set; } = MexcTypeMarket.Empty;
        /// <summary>
        /// Maps numeric error codes from failed calls to localized text. It is built once per
        /// instance and only read afterwards.
        /// </summary>
        private ConcurrentDictionary<int, string> _errorsRestApiTranslate { get; set; } = null;
        /// <summary>
        /// Composed from the market type at construction. The second constructor does not set
        /// _typeMarket, so it yields "Mexc (Empty)".
        /// </summary>
        private string _classCode { get; set; } = null;

        public MexcRestApi(string key, string secretKey, MexcTypeMarket typeMarket, QueueMessage queueMessage)
        {
            // The receive window lets the server accept a signed request whose timestamp is up to
            // 5000 ms off. AutoTimestamp re-measures the clock offset to the server every minute,
            // so the timestamps stay inside that window.
            MexcClientOptions mexcClientOptions = new()
            {
                ApiCredentials = new ApiCredentials(key, secretKey),
                ReceiveWindow = TimeSpan.FromMilliseconds(5000),
                SpotApiOptions = new MexcApiClientOptions()
                {
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                    AutoTimestamp = true,
                    RateLimiters = new List<IRateLimiter>
                    {
                        new RateLimiter()
                        .AddApiKeyLimit(20000, TimeSpan.FromMinutes(1), false,true)
                    }
                }
            };

            _mexcClient = new MexcClient(mexcClientOptions);
            // The market type is only used to build _classCode. The methods below hard-code Spot
            // or Future in their messages instead of reading this field.
            _typeMarket = typeMarket;
            _classCode = $"Mexc ({_typeMarket})";
            _queueMessage = queueMessage;

            // Must run before any public method, because every failure branch indexes
            // _errorsRestApiTranslate.
            InitErrorsDictionary();
        }

        public MexcRestApi(QueueMessage queueMessage)
        {
            // No ApiCredentials are given, so signed endpoints cannot be called through this
            // instance. With RateLimitingBehaviour.Wait, a request that would exceed a limit is
            // delayed rather than failed. The clock offset is re-measured every two minutes for
            // both APIs.
            _mexcClient = new MexcClient(new MexcClientOptions
            {
                ReceiveWindow = TimeSpan.FromMilliseconds(5000),
                SpotApiOptions = new MexcApiClientOptions()
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(2),
                    RateLimitingBehaviour = CryptoExchange.Net.Objects.RateLimitingBehaviour.Wait
                },
                FutureApiOptions = new MexcApiClientOptions()
                {
                    AutoTimestamp = true,
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(2),
                    RateLimitingBehaviour = CryptoExchange.Net.Objects.RateLimitingBehaviour.Wait
                }
            });
            _classCode = $"Mexc ({_typeMarket})";
            _queueMessage = queueMessage;

            InitErrorsDictionary();
        }

        /// <summary>
        /// Builds the code-to-text table from the language resources. A missing translation becomes
        /// an empty string, but its code stays in the table. As a result, a known code can produce
        /// a message with no reason text, and the unknown-code branch is not taken.
        /// </summary>
        private void InitErrorsDictionary()
        {
            {
                // The ConcurrentDictionary constructor throws ArgumentException on a duplicate
                // key. Adding a code that is already listed would therefore make both constructors
                // throw.
                _errorsRestApiTranslate = new ConcurrentDictionary<int, string>(new List<KeyValuePair<int, string>>()
                {
                    new (-2011, LanguageModel.GetString(LanguageMexcKeys.UnknownOrderSentKey) ?? ""),
                    new (26, LanguageModel.GetString(LanguageMexcKeys.OperationNotAllowedKey) ?? ""),
                    new (400, LanguageModel.GetString(LanguageMexcKeys.ApiKeyRequiredKey) ?? ""),
                    new (401, LanguageModel.GetString(LanguageMexcKeys.NoAuthorityKey) ?? ""),
                    new (403, LanguageModel.GetString(LanguageMexcKeys.AccessDeniedKey) ?? ""),
                    new (429, LanguageModel.GetString(LanguageMexcKeys.TooManyRequestsKey) ?? ""),
                    new (500, LanguageModel.GetString(LanguageMexcKeys.InternalErrorKey) ?? ""),
                    new (503, LanguageModel.GetString(LanguageMexcKeys.ServiceNotAvailableKey) ?? ""),
                    new (504, LanguageModel.GetString(LanguageMexcKeys.GatewayTimeOutKey) ?? ""),
                    new (602, LanguageModel.GetString(LanguageMexcKeys.SignatureVerificationFailedKey) ?? ""),
                    new (10001, LanguageModel.GetString(LanguageMexcKeys.UserDoesNotExistKey) ?? ""),
                    new (10007, LanguageModel.GetString(LanguageMexcKeys.BadSymbolKey) ?? ""),
                    new (100015, LanguageModel.GetString(LanguageMexcKeys.UserIdCannotBeNullKey) ?? ""),
                    new (100072, LanguageModel.GetString(LanguageMexcKeys.InvalidAccessKey) ?? ""),
                    new (100073, LanguageModel.GetString(LanguageMexcKeys.InvalidRequestTimeKey) ?? ""),
                    new (100095, LanguageModel.GetString(LanguageMexcKeys.AmountCannotBeNullKey) ?? ""),
                    new (100096, LanguageModel.GetString(LanguageMexcKeys.AmountDecimalPlacesIsTooLongKey) ?? ""),
                    new (100097, LanguageModel.GetString(LanguageMexcKeys.AmountIsErrorKey) ?? ""),
                    new (10101, LanguageModel.GetString(LanguageMexcKeys.InsufficientBalanceKey) ?? ""),
                    new (10102, LanguageModel.GetString(LanguageMexcKeys.AmountCannotBeZeroOrNegativeKey) ?? ""),
                    new (10222, LanguageModel.GetString(LanguageMexcKeys.CurrencyCannotBeNullKey) ?? ""),
                    new (10232, LanguageModel.GetString(LanguageMexcKeys.CurrencyDoesNotExistKey) ?? ""),
                    new (20002, LanguageModel.GetString(LanguageMexcKeys.InternalSystemErrorKey) ?? ""),
                    new (30002, LanguageModel.GetString(LanguageMexcKeys.MinimumTransactionVolumeKey) ?? ""),
                    new (30003, LanguageModel.GetString(LanguageMexcKeys.MaximumTransactionVolumeKey) ?? ""),
                    new (30004, LanguageModel.GetString(LanguageMexcKeys.InsufficientPositionKey) ?? ""),
                    new (30014, LanguageModel.GetString(LanguageMexcKeys.InvalidSymbolKey) ?? ""),
                    new (30016, LanguageModel.GetString(LanguageMexcKeys.TradingDisabledKey) ?? ""),
                    new (30018, LanguageModel.GetString(LanguageMexcKeys.MarketOrderIsDisabledKey) ?? ""),
                    new (30019, LanguageModel.GetString(LanguageMexcKeys.ApiMarketOrderIsDisabledKey) ?? ""),
                    new (30020, LanguageModel.GetString(LanguageMexcKeys.NoPermissionForTheSymbolKey) ?? ""),
                    new (700001, LanguageModel.GetString(LanguageMexcKeys.APIKeyFormatInvalidKey) ?? ""),
                    new (700003, LanguageModel.GetString(LanguageMexcKeys.TimestampOutsideRecvWindowKey) ?? ""),
                    new (700006, LanguageModel.GetString(LanguageMexcKeys.IPNonWhiteListKey) ?? ""),
                });
            }
        }

        /// <summary>
        /// Returns the spot symbols that allow spot trading, converted to the connector's
        /// instrument model. A failed request is logged and retried after 500 ms, up to 10
        /// attempts, which adds at most about 5 s of waiting. If all attempts fail, the method
        /// returns an empty array and posts no queue message.
        /// </summary>
        public async Task<IEnumerable<MexcExchangeInfoAlgo>> GetSpotTickersAsync()
        {
            int countRepeat = 0;
            while (countRepeat < 10)
            {
                CallResult<MexcExchangeInfo> requestResult = await _mexcClient.SpotApi.ExchangeData.GetExchangeInfoAsync();
                if (requestResult.Success)
                {
                    // Where and Select are deferred. Each enumeration by the caller rebuilds the
                    // objects and re-reads DateTime.Now for TimeLastChange, so materialize the
                    // result if a stable snapshot is needed.
                    return requestResult.Data.Symbols
                        .Where(x => x.IsSpotTradingAllowed == true)
                        .Select(x => new MexcExchangeInfoAlgo()
                        {
                            Symbol = x.Symbol,
                            ClassCode = $"Mexc ({MexcTypeMarket.Spot})",
                            BaseActive = x.QuoteAsset,
                            ShortName = x.BaseAsset,
                            Accuracy = x.QuotePrecision,
                            MinStep = 1d / Math.Pow(10, x.QuotePrecision),
                            PointCost = 1d / Math.Pow(10, x.QuotePrecision),
                            LotSizeAccuracy = x.BaseAssetPrecision,
                            LotSize = 1d / Math.Pow(10, x.BaseAssetPrecision),
                            IsCrypto = true,
                            IsTrade = true,
                            TimeLastChange = DateTime.Now
                        });
                }

                // The log entry carries no error code or detail from requestResult, only a fixed
                // action name and text.
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Symbols (Error)",
                    ExchangeName = "Mexc (Spot)",
                    ActionTime = DateTime.UtcNow,
                    Message = "Mexc symbols"
                });
                await Task.Delay(500);

                countRepeat += 1;
            }

            // Reached only after ten consecutive failures. Callers cannot tell this case from an
            // exchange that lists no tradable symbols.
            return Array.Empty<MexcExchangeInfoAlgo>();
        }

        /// <summary>
        /// Passes the arguments straight to the library, with limit defaulting to 1000 candles.
        /// Null start and end times are passed as null.
        /// </summary>
        public async Task<ResultRequest<IEnumerable<MexcSpotKline>>> GetSpotKlinesAsync(string symbol, MexcKlineInterval mexcKlineInterval, DateTime? startTime = null, DateTime? endTime = null, int limit = 1000)
        {
            CallResult<IEnumerable<MexcSpotKline>> callResult = await _mexcClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, mexcKlineInterval, startTime, endTime, limit);
            if (callResult.Success)
            {
                return new ResultRequest<IEnumerable<MexcSpotKline>>()
                {
                    Success = true,
                    Data = callResult.Data
                };
            }

            // On failure Data stays at its default and no message is posted or logged. Callers
            // must check Success before reading Data.
            return new ResultRequest<IEnumerable<MexcSpotKline>>()
            {
                Success = false
            };
        }

        /// <summary>
        /// Returns the exchange's withdrawal id on success and an empty string on failure. The
        /// error itself is not reported anywhere, so an empty result is the only signal that the
        /// withdrawal was not created.
        /// </summary>
        public async Task<string> WithdrawAsync(string asset, string network, string address, decimal quantity, string? memo = null, CancellationToken ct = default)
        {
            // Arguments are passed partly by position. The coin, withdrawOrderId and remark names
            // pin those three to null, and network and memo fill the following positional slots.
            var result = await _mexcClient.SpotApi.Account.WithdrawAsync(
                asset,
                address,
                quantity,
                coin: null,
                network,
                memo,
                withdrawOrderId: null,
                remark: null);

            if (result.Success)
            {
                return result.Data.Id;
            }

            return string.Empty;
        }

        /// <summary>
        /// Issues one request per asset, one after another, stopping early only if ct cancels. A
        /// failed asset is skipped silently, so the result can hold fewer assets than requested. An
        /// empty input gives an empty list.
        /// </summary>
        public async Task<IEnumerable<MexcDepositAddress>> GetDepositsAddressAsync(IEnumerable<string> assets, CancellationToken ct = default)
        {
            List<MexcDepositAddress> results = new();
            foreach (var item in assets)
            {
                var result = await _mexcClient.SpotApi.Account.GetDepositAddressesAsync(item, ct: ct);
                if (result.Success)
                {
                    // A single asset can return several addresses, so the results are appended
                    // rather than mapped one per asset.
                    results.AddRange(result.Data);
                }
            }

            return results;
        }

        /// <summary>
        /// A null first argument is passed, so no filter from this method's parameters is applied.
        /// Failure returns an empty array, which looks the same as having no deposits.
        /// </summary>
        public async Task<IEnumerable<MexcDeposit>> GetDepositsHistoryAsync(CancellationToken ct = default)
        {
            var result = await _mexcClient.SpotApi.Account.GetDepositHistoryAsync(null, ct: ct);
            if (result.Success)
            {
                return result.Data;
            }

            return Array.Empty<MexcDeposit>();
        }

        /// <summary>
        /// Mirrors GetDepositsHistoryAsync for withdrawals. Failure is silent and returns an empty
        /// array.
        /// </summary>
        public async Task<IEnumerable<MexcWithdrawal>> GetWithdrawalsHistoryAsync(CancellationToken ct = default)
        {
            var result = await _mexcClient.SpotApi.Account.GetWithdrawHistoryAsync(null, ct: ct);
            if (result.Success)
            {
                return result.Data;
            }

            return Array.Empty<MexcWithdrawal>();
        }

        /// <summary>
        /// Returns the user's asset list, or an empty array on any failure, without posting a
        /// message.
        /// </summary>
        public async Task<IEnumerable<MexcUserAsset>> GetAssetInfoAsync(CancellationToken ct = default)
        {
            var result = await _mexcClient.SpotApi.Account.GetUserAssetsAsync(ct);
            if (result.Success)
            {
                return result.Data;
            }

            return Array.Empty<MexcUserAsset>();
        }

        /// <summary>
        /// Fire-and-report: success returns nothing to the caller. Failure is reported through two
        /// queue messages and one log entry. The order is sized by quantity only, since
        /// quoteQuantity is null. The price is only needed for order types that take one.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, MexcDirection mexcDirection, MexcOrderType mexcOrderType, decimal quantity, decimal? price = null, string? clientOrderId = null)
        {
            CallResult<MexcPlaceOrder> result = await _mexcClient.SpotApi.Trading.PlaceOrderAsync(symbol, mexcDirection, mexcOrderType, quantity, quoteQuantity: null, price, clientOrderId);
            if (!result.Success)
            {
                // A null error code is looked up as 0, which is not in the table, so it falls to
                // the else branch. The cast below is reached only for codes present in the table,
                // so it never sees null. For example, code 10101 prints the insufficient-balance
                // text followed by any Error.Data.
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[(int)result.Error.Code]} {result.Error.Data ?? string.Empty}");
                    // The error-order message carries clientOrderId as its Id, so a listener can
                    // match the failure to the order it submitted. With no clientOrderId, the Id
                    // is null.
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                    {
                        Message = $"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[(int)result.Error.Code]} {result.Error.Data ?? string.Empty}",
                        Id = clientOrderId
                    });
                }
                else
                {
                    // For an unmapped code, only the raw number is shown, and Error.Data is not
                    // included.
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}");

                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                    {
                        Message = $"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}",
                        Id = clientOrderId
                    });
                }

                // The log records the symbol, client id and side, but not the error code. The code
                // appears only in the queue messages above.
                ConnectorLogger.WriteLog(new MessageModel()
                {
                    ActionName = "Place Order (Error)",
                    ActionTime = DateTime.UtcNow,
                    ExchangeName = "Mexc (Spot)",
                    Message = $"Symbol: {symbol}, " +
                    $"ClientOrderId: {clientOrderId ?? string.Empty}, " +
                    $"Side: {mexcDirection}"
                });
            }
        }

        /// <summary>
        /// Cancels by the exchange order id, passed as the third argument with null before it.
        /// Failures post the same pair of queue messages as PlaceOrderAsync, with orderId as the
        /// Id, but no log entry is written.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, string orderId)
        {
            CallResult<MexcCancelOrder> result = await _mexcClient.SpotApi.Trading.CancelOrderAsync(symbol, null, orderId);
            if (!result.Success)
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    // Unlike order placement, the translated branch does not append Error.Data.
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[(int)result.Error.Code]}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                    {
                        Message = $"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[(int)result.Error.Code]}",
                        Id = orderId
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                    {
                        Message = $"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}",
                        Id = orderId
                    });
                }
            }
        }

        /// <summary>
        /// Returns open orders for one symbol. On failure it posts a translated or raw-code message
        /// and falls through to an empty array, so an empty result can mean either no open orders
        /// or a failed call.
        /// </summary>
        public async Task<IEnumerable<MexcOrder>> GetOpenSpotOrdersAsync(string symbol)
        {
            CallResult<IEnumerable<MexcOrder>> result = await _mexcClient.SpotApi.Account.GetOpenOrdersAsync(symbol);
            if (result.Success)
            {
                return result.Data;
            }
            else
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {_errorsRestApiTranslate[(int)result.Error.Code]}");
                }
                else
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {result.Error.Code}");
                }
            }

            return Array.Empty<MexcOrder>();
        }

        public async Task<IEnumerable<MexcDeal>> GetUserSpotTradesAsync(string symbol)
        {
            // All filters are null, so only the symbol restricts the query. The row count depends
            // on the server's default limit.
            CallResult<IEnumerable<MexcDeal>> result = await _mexcClient.SpotApi.Account.GetUserTradesAsync(symbol, orderId: null, null, null, fromId: null, limit: null);
            if (result.Success)
            {
                return result.Data;
            }
            else
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errorsRestApiTranslate[(int)result.Error.Code]}");
                }
                else
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error.Code}");
                }
            }

            return Array.Empty<MexcDeal>();
        }

        /// <summary>
        /// Same success and failure shape as GetOpenSpotOrdersAsync, but it asks for all orders of
        /// the symbol, including historical ones.
        /// </summary>
        public async Task<IEnumerable<MexcOrder>> GetSpotAllOrdersAsync(string symbol)
        {
            CallResult<IEnumerable<MexcOrder>> result = await _mexcClient.SpotApi.Account.GetAllOrdersAsync(symbol);
            if (result.Success)
            {
                return result.Data;
            }
            else
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errorsRestApiTranslate[(int)result.Error.Code]}");
                }
                else
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error.Code}");
                }
            }

            return Array.Empty<MexcOrder>();
        }

        /// <summary>
        /// Never returns null. Failure yields a freshly constructed MexcAccountInformation, whose
        /// balances are whatever that type defaults to, after posting a balance error message.
        /// </summary>
        public async Task<MexcAccountInformation> GetSpotAccountInformationAsync()
        {
            CallResult<MexcAccountInformation> result = await _mexcClient.SpotApi.Account.GetAccountInformationAsync();
            if (result.Success)
            {
                return result.Data;
            }
            else
            {
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errorsRestApiTranslate[(int)result.Error.Code]}");
                }
                else
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Spot}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {result.Error.Code}");
                }
            }

            return new MexcAccountInformation();
        }

        /// <summary>
        /// Maps futures contracts to the same instrument model as spot, but takes the price step
        /// directly from PriceUnit instead of deriving it from a precision. For example, a
        /// PriceUnit of 0.5 gives MinStep 0.5. There is no retry loop: one failed call posts a
        /// message and returns an empty array.
        /// </summary>
        public async Task<IEnumerable<MexcExchangeInfoAlgo>> GetFutureTickersAsync()
        {
            CallResult<MexcFutureExchangeInfo> result = await _mexcClient.FutureApi.ExchangeData.GetExchangeInfoAsync();
            if (result.Success)
            {
                return result.Data.Data
                    .Select(x => new MexcExchangeInfoAlgo()
                    {
                        Symbol = x.Symbol,
                        ClassCode = $"Mexc ({MexcTypeMarket.Future})",
                        BaseActive = x.QuoteCoin,
                        ShortName = x.BaseCoin,
                        Accuracy = x.PriceScale,
                        MinStep = Convert.ToDouble(x.PriceUnit),
                        PointCost = Convert.ToDouble(x.PriceUnit),
                        LotSizeAccuracy = x.AmountScale,
                        IsCrypto = true,
                        IsTrade = true,
                        TimeLastChange = DateTime.Now
                    });
            }
            else
            {
                // A known code only posts the generic ticker-error text, without the translated
                // reason. An unknown code posts the bare code with no descriptive text.
                if (_errorsRestApiTranslate.ContainsKey(result.Error.Code ?? 0))
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Future}): {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}");
                }
                else
                {
                    _queueMessage.PostMessage($"Mexc ({MexcTypeMarket.Future}): {result.Error.Code}");
                }
            }

            // Reached only on failure, because the success branch always returns.
            return Array.Empty<MexcExchangeInfoAlgo>();
        }
    }
}
