/*
 * Wraps the exchange's spot REST client so callers get plain data instead of call outcomes. Each
 * query method awaits one client call and returns its data on success. On failure it posts a
 * localized message to the shared QueueMessage and returns an empty collection or object instead.
 * Both constructors fill the error dictionary before any call, because every failure path looks up
 * the exchange's error message in it. Placing and cancelling orders return nothing, and their
 * failures are posted twice: once as text, once as an order result that carries the client or
 * order id.
 */
using Bittrex.Net.Clients;
using Bittrex.Net.Objects.Models;
using PRIVALIN.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Bittrex.Net.Enums;
using BelbeNor.Models.TimeFrameTransformModel;
using Connector.Models;
using Bittrex.Net.Interfaces.Clients.SpotApi;
using CryptoExchange.Net.CommonObjects;
using CryptoCon.Bittrex.Enums;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Interfaces;
using Bittrex.Net.Objects;
using CryptoExchange.Net.Objects;
using TypeMarket = CryptoCon.Bittrex.Enums.TypeMarket;

namespace Connector.CryptoExchanges.Bittrex
{
    public class BittrexRestApi
    {
        /// <summary>
        /// Single client shared by every method; its SpotApi groups the calls into Account, Trading
        /// and ExchangeData.
        /// </summary>
        private BittrexClient _bittrexClient;
        /// <summary>
        /// Set only by the keyed constructor; its class code opens every posted message.
        /// </summary>
        private TypeMarket _typeMarket;
        /// <summary>
        /// Maps exchange error codes, compared with the failed result's error message, to localized
        /// text; a message not in the map is posted exactly as received.
        /// </summary>
        private Dictionary<string, string> _errors;
        /// <summary>
        /// Receiver of all user-facing error text; no method here throws on a failed call, so this
        /// queue is the only place failures show up.
        /// </summary>
        private QueueMessage _queueMessage;
        public BittrexRestApi(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage)
        {
            _typeMarket = typeMarket;
            _queueMessage = queueMessage;
            FillErrorsDictionary();

            // With AutoTimestamp on, the client re-syncs its clock offset with the server every
            // minute, so signed requests keep current timestamps. The single limiter counts every
            // request of this client against one total of 60 per minute, whatever the endpoint.
            _bittrexClient = new BittrexClient(new BittrexClientOptions()
            {
                ApiCredentials = new ApiCredentials(key, secretKey),
                SpotApiOptions = new RestApiClientOptions
                {
                    TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                    AutoTimestamp = true,
                    RateLimiters = new List<IRateLimiter>
                    {
                        new RateLimiter().AddTotalRateLimit(60, TimeSpan.FromMinutes(1))
                    }
                }
            });
        }

        /// <summary>
        /// Builds a client with default options and no API credentials, so neither the rate limiter
        /// nor the timestamp settings of the keyed constructor apply here.
        /// </summary>
        public BittrexRestApi(QueueMessage queueMessage)
        {
            _bittrexClient = new BittrexClient();
            _queueMessage = queueMessage;
            FillErrorsDictionary();
        }

        private void FillErrorsDictionary()
        {
            // Keys are matched exactly with the default string comparer. Each value falls back to
            // "" when the language resources lack the key, so a known code then posts a message
            // ending in an empty reason.
            _errors = new Dictionary<string, string>
            {
                { "INSUFFICIENT_FUNDS", LanguageModel.GetString(LanguageBittrexKeys.ErrorInsufficientFundsKey) ?? "" },
                { "NOT_ALLOWED", LanguageModel.GetString(LanguageBittrexKeys.ErrorNowAllowedKey) ?? "" },
                { "MAX_ORDERS_ALLOWED", LanguageModel.GetString(LanguageBittrexKeys.ErrorMaxOrdersAllowedKey) ?? "" },
                { "CURRENCY_OFFLINE", LanguageModel.GetString(LanguageBittrexKeys.ErrorCurrencyOfflineKey) ?? "" },
                { "POST_ONLY", LanguageModel.GetString(LanguageBittrexKeys.ErrorPostOnlyKey) ?? "" }
            };
        }

        #region Trading API

        public async Task<IEnumerable<BittrexBalance>> GetBalancesAsync()
        {
            // Every query method below follows this pattern: one awaited client call, its data on
            // success, otherwise a posted message and an empty result.
            var result = await _bittrexClient.SpotApi.Account.GetBalancesAsync();

            if (result.Success)
            {
                return result.Data;
            }

            // The lookup only decides the reason text; both branches post "<class code>:
            // <localized action error>, <reason>". For example, an error message of
            // "INSUFFICIENT_FUNDS" posts the translated insufficient-funds text, while any other
            // message is posted verbatim.
            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {result.Error?.Message}");
            }

            // An empty list on failure means callers can tell a failed request from an account
            // with no balances only through the posted message.
            return new List<BittrexBalance>();
        }

        public async Task<IEnumerable<BittrexUserTrade>> GetUserTradesAsync(string symbol = null)
        {
            // The symbol, null by default, is handed to the client unchanged.
            var result = await _bittrexClient.SpotApi.Trading.GetUserTradesAsync(symbol);

            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                // FormatSymbolName turns the raw symbol into its display form for the message.
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {symbol.FormatSymbolName()}: {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {symbol.FormatSymbolName()}: {result.Error?.Message}");
            }

            return new List<BittrexUserTrade>();
        }

        public async Task<IEnumerable<BittrexOrder>> GetOpenOrdersAsync(string symbol)
        {
            // Same pattern as the balance query; the symbol scopes the request and appears in any
            // error message.
            var result = await _bittrexClient.SpotApi.Trading.GetOpenOrdersAsync(symbol);

            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {symbol.FormatSymbolName()}: {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {symbol.FormatSymbolName()}: {result.Error?.Message}");
            }

            return new List<BittrexOrder>();
        }

        public async Task<IEnumerable<BittrexOrder>> GetAllClosedOrdersAsync()
        {
            // Same client call as GetClosedOrdersAsync below, but with a null symbol so the
            // results span all markets; 200 goes in the page-size position.
            var result = await _bittrexClient.SpotApi.Trading.GetClosedOrdersAsync(null, null, null, 200);

            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                // Reports with the deals error key, not the historical-orders key that the
                // per-symbol variant uses.
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error?.Message}");
            }

            return new List<BittrexOrder>();
        }

        public async Task<IEnumerable<BittrexOrder>> GetClosedOrdersAsync(string symbol)
        {
            // Passes the symbol with the same page size of 200, so one call returns at most one
            // page of closed orders for that market.
            var result = await _bittrexClient.SpotApi.Trading.GetClosedOrdersAsync(symbol, null, null, 200);

            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {symbol.FormatSymbolName()}: {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {symbol.FormatSymbolName()}: {result.Error?.Message}");
            }

            return new List<BittrexOrder>();
        }

        /// <summary>
        /// Маркет цены
        /// </summary>
        public async Task<BittrexOrderBook> GetOrderBookAsync(string symbol, int limit = 25)
        {
            // The limit of 25 by default is passed as the requested book depth.
            var result = await _bittrexClient.SpotApi.ExchangeData.GetOrderBookAsync(symbol, limit);

            if (result.Success)
            {
                return result.Data;
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                // Unlike the other messages, no comma follows the localized action text here; the
                // symbol comes straight after it.
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorOrderBookKey)} {symbol.FormatSymbolName()}: {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorOrderBookKey)} {symbol.FormatSymbolName()}: {result.Error?.Message}");
            }

            // On failure this returns a new empty book rather than null, so callers must check its
            // contents, not its reference.
            return new BittrexOrderBook();
        }

        /// <summary>
        /// Получаем информацию по бирже: курсы, валюта и т. д.
        /// </summary>
        public async Task<List<BittrexSymbol>> GetSymbolsAsync()
        {
            // Same pattern; the symbol list describes the markets and their currencies.
            var result = await _bittrexClient.SpotApi.ExchangeData.GetSymbolsAsync();

            if (result.Success)
            {
                // ToList materializes the client's enumerable to match the List return type.
                return result.Data.ToList();
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {result.Error?.Message}");
            }

            return new List<BittrexSymbol>();
        }

        /// <summary>
        /// Получаем информацию о тикере
        /// </summary>
        public async Task<List<BittrexTick>> GetTickersAsync()
        {
            // Same pattern as GetSymbolsAsync, for ticker data of all markets.
            var result = await _bittrexClient.SpotApi.ExchangeData.GetTickersAsync();

            if (result.Success)
            {
                return result.Data.ToList();
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {result.Error?.Message}");
            }

            return new List<BittrexTick>();
        }

        public async Task<List<CandleModel>> GetHistoricalKlinesAsync(string symbol, KlineInterval interval, int year, int? month = null, int? day = null)
        {
            // Year is required while month and day are optional; all are passed unchanged, and the
            // client uses them to choose the historical period to fetch.
            var result = await _bittrexClient.SpotApi.ExchangeData.GetHistoricalKlinesAsync(symbol, interval, year, month, day);

            if (result.Success)
            {
                return result.Data.Select(x => new CandleModel
                {
                    Close = Convert.ToDouble(x.ClosePrice),
                    High = Convert.ToDouble(x.HighPrice),
                    Open = Convert.ToDouble(x.OpenPrice),
                    Low = Convert.ToDouble(x.LowPrice),
                    Volume = Convert.ToDouble(x.Volume),
                    TradeDateTime = x.OpenTime
                }).ToList();
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {result.Error?.Message}");
            }

            return new List<CandleModel>();
        }

        public async Task<List<CandleModel>> GetKlinesAsync(string symbol, KlineInterval interval)
        {
            // Fetches recent candles for the interval and maps them exactly as the historical
            // method does.
            var result = await _bittrexClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval);

            if (result.Success)
            {
                return result.Data.Select(x => new CandleModel
                {
                    Close = Convert.ToDouble(x.ClosePrice),
                    High = Convert.ToDouble(x.HighPrice),
                    Open = Convert.ToDouble(x.OpenPrice),
                    Low = Convert.ToDouble(x.LowPrice),
                    Volume = Convert.ToDouble(x.Volume),
                    TradeDateTime = x.OpenTime
                }).ToList();
            }

            if (_errors.ContainsKey(result.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {_errors[result.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {result.Error?.Message}");
            }

            return new List<CandleModel>();
        }

        public async Task PlaceOrderAsync(string symbol, OrderSide orderside, OrderType orderType, TimeInForce timeInForce,
            decimal quantity, string clientId, decimal? price = null)
        {
            // Price is optional and defaults to null; it is passed after quantity, and clientId is
            // passed last. A successful result is not returned or posted, so callers learn of
            // placed orders elsewhere.
            var result = await _bittrexClient.SpotApi.Trading.PlaceOrderAsync(symbol, orderside, orderType, timeInForce, quantity, price,
                null, clientId);
            
            // Only a failure does anything; a success ends the method silently.
            if (!result.Success)
            {
                if (_errors.ContainsKey(result.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {symbol.FormatSymbolName()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[result.Error?.Message]}");
                    // The second posting repeats the same text with clientId as Id, so order
                    // tracking can tie the failure to the order it sent.
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()} {symbol.FormatSymbolName()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errors[result.Error?.Message]}", Id = clientId
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()} {symbol.FormatSymbolName()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {result.Error?.Message}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()} {symbol.FormatSymbolName()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {result.Error?.Message}", Id = clientId
                    });
                }
            }
        }

        public async Task CancelOrderAsync(string orderId)
        {
            // The same orderId is passed to the client and, on failure, reused as the Id of the
            // posted order result.
            var result = await _bittrexClient.SpotApi.Trading.CancelOrderAsync(orderId);
            if (!result.Success)
            {
                if (_errors.ContainsKey(result.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[result.Error?.Message]}");
                    // As with placing, the failure goes out as plain text and as an order result,
                    // so both the message log and order tracking receive it.
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[result.Error?.Message]}", Id = orderId
                    });
                }
                else
                {
                    _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {result.Error?.Message}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {result.Error?.Message}", Id = orderId
                    });
                }
            }
        }
        #endregion
    }
}
