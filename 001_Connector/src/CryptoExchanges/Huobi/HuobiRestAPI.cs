/*
 * Wraps a Huobi.Net HuobiClient so the connector can read symbols, candles, balances, orders,
 * positions and trades, and place or cancel orders on spot, USDT-margined futures or coin-margined
 * futures. The market fixed at construction (_typeMarket) decides which sub-API most methods call.
 * List-returning methods fall back to an empty list when no branch applies or a request fails.
 * Failures are reported rather than thrown: a localized text goes to the shared QueueMessage,
 * order failures also go through PostErrorOrderMessage, and some paths write to ConnectorLogger.
 * Spot trading calls need an account id that GetUserIdAsync fetches once and callers cache in
 * UserId.
 */
#nullable disable
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Interfaces;
using CryptoExchange.Net.Objects;
using CryptoCon.Huobi.Enums;
using CryptoCon.Huobi.Huobi.Net.Objects.Models;
using CryptoCon.Huobi.Models;
using Huobi.Net.Clients;
using Huobi.Net.Enums;
using Huobi.Net.Objects;
using Huobi.Net.Objects.Models;
using Huobi.Net.Objects.Models.Socket;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PRIVALIN.Resources;
using BelbeNor;
using Connector.Logger;
using Connector.Logger.Models;
using Connector.Models;

namespace Connector.CryptoExchanges.Huobi
{
    /// <summary>
    /// An instance serves one market: every market-dependent method except GetKlinesAsync reads the
    /// TypeMarket passed to the constructor.
    /// </summary>
    public class HuobiRestAPI
    {
        /// <summary>
        /// Shared sink for user-facing messages. Every failure branch posts its translated text
        /// here, and order failures also pass a TransactionOrderResultModel through
        /// PostErrorOrderMessage.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// The single library client used for every request. Which constructor runs decides whether
        /// it carries API credentials and the custom USD futures options.
        /// </summary>
        private HuobiClient _huobiClient { get; set; }
        /// <summary>
        /// Selects the branch in balances, open orders, order history, placing, cancelling by
        /// symbol, positions and trades. GetKlinesAsync instead branches on each instrument's
        /// ClassCode.
        /// </summary>
        private TypeMarket _typeMarket { get; set; }
        /// <summary>
        /// Message prefix of the form "Huobi (Futures)". GetOpenOrders rebuilds the same format to
        /// pick matching instruments, so the two must stay in step.
        /// </summary>
        private string _classCode { get; set; }
        /// <summary>
        /// Spot account id cached between calls. GetUserIdAsync returns it unchanged when it is
        /// non-zero, and GetOpenOrders and PlaceOrderAsync store its result here, so only the first
        /// spot call pays for the account lookup.
        /// </summary>
        public long UserId { get; set; }

        // замена ошибок
        private ConcurrentDictionary<string, string> _errorsRestApiTranslate { get; set; }

        /// <summary>
        /// Builds an authenticated client. Every request times out after one minute. Only the USD
        /// futures API gets its own options: timestamps are synced automatically and recalculated
        /// each minute, and a total rate limit of 36*2 = 72 requests per 4-second window is
        /// registered with the library.
        /// </summary>
        public HuobiRestAPI(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage)
        {
            HuobiClientOptions optionsAuth = new HuobiClientOptions();
            optionsAuth.ApiCredentials = new ApiCredentials(key, secretKey);
            optionsAuth.RequestTimeout = TimeSpan.FromMinutes(1);
            optionsAuth.UsdFuturesApiOptions = new RestApiClientOptions()
            {
                AutoTimestamp = true,
                TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                RateLimiters = new List<IRateLimiter>()
                {
                    new RateLimiter().AddTotalRateLimit(36*2, TimeSpan.FromSeconds(4))
                },
            };

            _huobiClient = new HuobiClient(optionsAuth);
            _typeMarket = typeMarket;
            // For example TypeMarket.Futures gives "Huobi (Futures)". This string prefixes each
            // posted message and is compared with instrument class codes in GetOpenOrders.
            _classCode = $"Huobi ({_typeMarket})";
            _queueMessage = queueMessage;
            // Must run before any failure path calls TranslateString, which enumerates this table.
            InitErrorsDictionary();
        }


        /// <summary>
        /// Creates a client with default options and no API credentials. _typeMarket is not
        /// assigned here, so it keeps the enum's default value, and _classCode is built from that
        /// value.
        /// </summary>
        public HuobiRestAPI(QueueMessage queueMessage)
        {
            _huobiClient = new HuobiClient();
            _classCode = $"Huobi ({_typeMarket})";
            _queueMessage = queueMessage;
            InitErrorsDictionary();

        }

        /// <summary>
        /// Fills the lookup that TranslateString uses. Each key is an exact English fragment of an
        /// exchange error text. Each value is the localized text from LanguageModel, or an empty
        /// string when the resource lookup returns null.
        /// </summary>
        private void InitErrorsDictionary()
        {
            // Matching is a case-sensitive substring test, so "system error" and "System error."
            // are separate entries; both map to the internal-error text.
            _errorsRestApiTranslate = new ConcurrentDictionary<string, string>(
                new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("An unknown error occured while processing the request.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorUnknownErrorKey) ?? ""),
                    new KeyValuePair<string, string>("invalid symbol",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorSymbolKey) ?? ""),
                    new KeyValuePair<string, string>("system error",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorInternalErrorKey) ?? ""),
                    new KeyValuePair<string, string>("order-accountbalance-error",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorAccountBalanceKey) ?? ""),
                    new KeyValuePair<string, string>("invalid ID",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorInvalidIDKey) ?? ""),
                    new KeyValuePair<string, string>("System error.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorInternalErrorKey) ?? ""),
                    new KeyValuePair<string, string>("System busy. Please try again later.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorSystemBusyKey) ?? ""),
                    new KeyValuePair<string, string>("The user's account doesn't exist.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.ErrorUserAccountKey) ?? ""),
                    new KeyValuePair<string, string>("Insufficient margin available.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys
                            .ErrorInsufficientMarginAvailableKey) ?? ""),
                    new KeyValuePair<string, string>(
                        "Hedge mode currently: Unavailable to place orders in one-way mode.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.HedgeModeKey) ?? ""),
                    new KeyValuePair<string, string>(
                        "Leverage cannot be empty. Please choose leverage or contact customer service.",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.LeverageKey) ?? ""),
                    new KeyValuePair<string, string>("order-value-min-error, Order total cannot be lower than:",
                        PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.LeverageKey) ?? "")
                });
        }

        /// <summary>
        /// Получить все торгуемые символы
        /// </summary>
        /// <returns></returns>

        public async Task<IEnumerable<ExchangeInfo>> GetSpotTickersAsync()
        {
            // Up to 10 attempts, each failure followed by a log entry and a 500 ms pause. A
            // persistent outage therefore costs about 5 seconds of waiting before the empty list
            // is returned.
            for (int attempt = 0; attempt < 10; attempt++)
            {

                // Fetches the whole spot symbol list in one request; failure is read from Success,
                // and the loop tries again.
                var webCallResult = await _huobiClient.SpotApi.ExchangeData.GetSymbolsAsync();
                // Only symbols whose state is Online survive, and each is reported as Trading.
                // LotSize is 1 / 10^QuantityPrecision, so a precision of 4 gives 0.0001. TickSize
                // takes PricePrecision directly. The Select is not materialized, so the mapping,
                // including DateTime.UtcNow and each nullable .Value, runs when the caller
                // enumerates the result. A symbol missing one of those values throws at that
                // point, not inside this method.
                if (webCallResult.Success)
                    return webCallResult.Data.Where(x => x.State == SymbolState.Online).Select(x =>
                    new ExchangeInfo
                    {
                        Symbol = x.Name,
                        BaseAsset = x.BaseAsset,
                        QuoteAsset = x.QuoteAsset,
                        MinPrice = x.MinOrderValue!.Value,
                        MinQuantity = x.MinOrderQuantity!.Value,
                        TickSize = x.PricePrecision,
                        Status = SymbolStatus.Trading,
                        MaxAmount = x.MaxMarketBuyOrderValue!.Value,
                        MinAmount = x.MinOrderQuantity!.Value,
                        MinNational = x.MinLimitOrderQuantity!.Value,
                        TimeLastChange = DateTime.UtcNow,
                        LostSizeAccuracy = x.QuantityPrecision,
                        LotSize = Convert.ToDecimal(1.0 / Math.Pow(10.0, x.QuantityPrecision)),
                    });

                // The log entry carries no exchange error text, only fixed action and exchange
                // names.
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Symbols (Error)",
                    ExchangeName = "Huobi (Spot)",
                    ActionTime = DateTime.UtcNow,
                    Message = "Huobi symbols"
                });

                await Task.Delay(500);
            }

            // Reached only after all 10 attempts fail; callers get the same empty result as an
            // exchange with no online symbols.
            return new List<ExchangeInfo>();
        }

        public async Task<IEnumerable<ExchangeInfo>> GetFuturesTickersAsync()
        {
            // Used as a modulus to test whether the contract size is whole. A size of 10 gives 10
            // % 1 == 0 and an accuracy of 0. A size of 0.001 leaves a remainder, so its decimal
            // count comes from StepHelper.GetDecimalCount.
            const int value = 1;

            // Same retry scheme as the spot list: 10 attempts, with a log entry and a 500 ms pause
            // after each failure.
            for (int attempt = 0; attempt < 10; attempt++)
            {

                // One request returns every USDT-margined swap contract. There is no state filter
                // here, so each returned contract is reported as Trading.
                var webCallResult = await _huobiClient.UsdFuturesApi.ExchangeData.GetSwapInfoAsync();
                if (webCallResult.Success)
                {
                    var symbols = webCallResult.Data;
                    var symbolsExtended = new List<ExchangeInfo>();
                    foreach (var symbol in symbols)
                    {
                        // Quote asset is fixed to USDT, limits not read here are set to 0, and
                        // MinAmount holds the contract size. The list is built eagerly, so a
                        // missing Price_tick or Contract_size makes .Value throw out of this
                        // method instead of causing a retry.
                        symbolsExtended.Add(new ExchangeInfo
                        {
                            Symbol = symbol.Contract_code,
                            BaseAsset = symbol.Symbol,
                            QuoteAsset = "USDT",
                            MinPrice = 0,
                            MinQuantity = 0,
                            TickSize = symbol.Price_tick!.Value,
                            Status = SymbolStatus.Trading,
                            MaxAmount = 0,
                            MinAmount = symbol.Contract_size!.Value,
                            MinNational = 0,
                            TimeLastChange = DateTime.UtcNow,
                            LostSizeAccuracy =
                                symbol.Contract_size % value == 0
                                    ? 0
                                    : StepHelper.GetDecimalCount(Convert.ToDecimal(symbol.Contract_size)),
                        });
                    }

                    // The list is already materialized, so, unlike the spot result, its timestamps
                    // are taken now.
                    return symbolsExtended;
                }

                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionName = "Symbols (Error)",
                    ExchangeName = "Huobi (Futures)",
                    ActionTime = DateTime.UtcNow,
                    Message = "Huobi symbols"
                });

                await Task.Delay(500);
            }
            return new List<ExchangeInfo>();
        }


        public async Task<IEnumerable<ExchangeInfo>> GetCoinMTickersAsync()
        {
            // Threshold for the accuracy rule. Contract sizes below 1, such as 0.01, get their
            // decimal count from StepHelper.GetDecimalCount, while sizes of 1 or more get 0. So
            // 1.5 gets 0 here, although the USDT futures rule would count its decimals.
            const int reylKoeficient = 1;
            // A single attempt with empty strings for all three arguments, and no retry, message
            // or log on failure. The empty list at the end is the only sign of an error.
            var webCallResult = await _huobiClient.CoinFuturesApi.ExchangeData.GetContractInfoAsync("", "", "");
            if (webCallResult.Success)
            {
                var symbols = webCallResult.Data;
                var symbolsExtended = new List<ExchangeInfo>();
                foreach (var symbol in symbols)
                {
                    // Quote asset is fixed to USD; the remaining fields follow the USDT futures
                    // mapping.
                    symbolsExtended.Add(new ExchangeInfo
                    {
                        Symbol = symbol.Contract_code,
                        BaseAsset = symbol.Symbol,
                        QuoteAsset = "USD",
                        MinPrice = 0,
                        MinQuantity = 0,
                        TickSize = symbol.Price_tick!.Value,
                        Status = SymbolStatus.Trading,
                        MaxAmount = 0,
                        MinAmount = symbol.Contract_size!.Value,
                        MinNational = 0,
                        TimeLastChange = DateTime.UtcNow,
                        LostSizeAccuracy =
                            symbol.Contract_size < reylKoeficient
                                ? StepHelper.GetDecimalCount(Convert.ToDecimal(symbol.Contract_size))
                                : 0,
                    });
                }
                return symbolsExtended;
            }

            return new List<ExchangeInfo>();
        }

        /// <summary>
        /// Котировки инструмента
        /// </summary>
        public async Task<IEnumerable<HuobiKline>> GetKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad interval, DateTime? startTime = null, DateTime? endTime = null, int? size = null)
        {

            // Starts at one minute, and each matching if overrides it. An EnumTimeFrameDownLoad
            // value with no branch below keeps the one-minute interval.
            var klineInterval = KlineInterval.OneMinute;

            if (interval.Equals(EnumTimeFrameDownLoad.Minutes1))
                klineInterval = KlineInterval.OneMinute;
            if (interval.Equals(EnumTimeFrameDownLoad.Minutes5))
                klineInterval = KlineInterval.FiveMinutes;
            if (interval.Equals(EnumTimeFrameDownLoad.Minutes15))
                klineInterval = KlineInterval.FifteenMinutes;
            if (interval.Equals(EnumTimeFrameDownLoad.Hour1))
                klineInterval = KlineInterval.OneHour;
            if (interval.Equals(EnumTimeFrameDownLoad.Hour4))
                klineInterval = KlineInterval.FourHour;
            if (interval.Equals(EnumTimeFrameDownLoad.Day))
                klineInterval = KlineInterval.OneDay;
            if (interval.Equals(EnumTimeFrameDownLoad.Week))
                klineInterval = KlineInterval.OneWeek;
            if (interval.Equals(EnumTimeFrameDownLoad.Month))
                klineInterval = KlineInterval.OneMonth;

            // The market comes from the instrument's ClassCode, not from _typeMarket, so one
            // instance can fetch candles for any market. A code such as "Huobi (Spot)" contains
            // "(Spot)" and takes this branch.
            if (avalibleInstruments.ClassCode.Contains($"({TypeMarket.Spot})"))
            {
                // The spot request always asks for 2000 candles by Symbol. startTime, endTime and
                // size are not passed to it.
                var webCallResult = await _huobiClient.SpotApi.ExchangeData.GetKlinesAsync(avalibleInstruments.Symbol, klineInterval, 2000);
                if (webCallResult.Success)
                    return webCallResult.Data;

                // After a failure, execution falls through to the remaining checks. A class code
                // that matches only one market then ends at the empty list below.
                _queueMessage.PostMessage($"{_classCode}: {PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {TranslateString(webCallResult.Error?.Message)}");

            }

            if (avalibleInstruments.ClassCode.Contains($"({TypeMarket.Futures})"))
            {

                // The futures endpoints take the upper-cased ShortName as the contract code,
                // together with the caller's size and time range; any of these may be null.
                var webCallResult =
                    await _huobiClient.UsdFuturesApi.ExchangeData.GetKlinesAsync(avalibleInstruments.ShortName.ToUpper(), klineInterval,
                     size, startTime, endTime);
                if (webCallResult.Success)
                    return webCallResult.Data;

                _queueMessage.PostMessage($"{_classCode}: {PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {TranslateString(webCallResult.Error?.Message)}");


            }

            if (avalibleInstruments.ClassCode.Contains($"({TypeMarket.Coinm})"))
            {

                var webCallResult =
                    await _huobiClient.CoinFuturesApi.ExchangeData.GetKlinesAsync(avalibleInstruments.ShortName.ToUpper(), klineInterval,
                    endTime: endTime, startTime: startTime, limit: size);
                if (webCallResult.Success)
                    return webCallResult.Data;

                _queueMessage.PostMessage($"{_classCode}: {PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {TranslateString(webCallResult.Error?.Message)}");

            }

            // Returned when no branch matched, or when the matching request failed.
            return new List<HuobiKline>();
        }
        /// <summary>
        /// список балансов по акаунту
        /// </summary>
        public async Task<IEnumerable<HuobiBalance>> GetBalancesAccountAsync()
        {
            // The spot branch resolves the spot account id first, because the balance request is
            // made per account.
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                var accounts = await _huobiClient.SpotApi.Account.GetAccountsAsync();
                // Takes the id of the first account of type Spot. A failed request (Data null) or
                // no spot account gives 0, and the balance request is still sent with that id.
                var userId = accounts.Data?.Where(x => x.Type == AccountType.Spot).Select(x => x.Id).FirstOrDefault() ?? 0;

                var webCallResult = await _huobiClient.SpotApi.Account.GetBalancesAsync(userId);
                if (webCallResult.Success)
                {
                    // Keeps only balances above 0.000000000001, so zero entries and anything up to
                    // that amount are dropped. ToList makes the result eager.
                    return webCallResult.Data
                        .Where(x => x.Balance > Convert.ToDecimal(0.000000000001))
                        .Select(x => new HuobiBalance
                        {
                            Asset = x.Asset,
                            Balance = x.Balance
                        })
                        .ToList();
                }

                // A failed spot call falls through the remaining market checks, which do not
                // match, and reaches the empty list at the end.
                _queueMessage.PostMessage($"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {TranslateString(webCallResult.Error?.Message)}");


            }

            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                var webCallResult = await _huobiClient.UsdFuturesApi.Account.GetBalancesAsync();
                if (webCallResult != null)
                    if (webCallResult.Success)
                    {
                        // Futures balances are reported per margin asset using margin_balance, and
                        // only positive values are kept.
                        return webCallResult.Data
                            .Where(x => x.margin_balance > Convert.ToDecimal(0))
                            .Select(x => new HuobiBalance
                            {
                                Asset = x.margin_asset,
                                Balance = x.margin_balance
                            })
                            .ToList();
                    }
                    else
                    {

                        _queueMessage.PostMessage($"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {TranslateString(webCallResult.Error?.Message)}");

                    }

            }

            if (_typeMarket.Equals(TypeMarket.Coinm))
            {
                var webCallResult = await _huobiClient.CoinFuturesApi.Account.GetBalancesAsync();
                if (webCallResult != null)
                    if (webCallResult.Success)
                    {
                        // Coin-margined balances use margin_available rather than margin_balance,
                        // keyed by the symbol field, and only positive values are kept.
                        return webCallResult.Data
                            .Where(x => x.margin_available > Convert.ToDecimal(0))
                            .Select(x => new HuobiBalance
                            {
                                Asset = x.symbol,
                                Balance = x.margin_available,
                            })
                            .ToList();
                    }
                    else
                    {

                        _queueMessage.PostMessage($"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {TranslateString(webCallResult.Error?.Message)}");

                    }

                return new List<HuobiBalance>();


            }

            return new List<HuobiBalance>();
        }

        /// <summary>
        /// Получить ID
        /// </summary>
        public async Task<long> GetUserIdAsync()
        {
            // When UserId is already non-zero it is returned without a request. Otherwise the
            // accounts call repeats every 200 ms until one succeeds, with no message or log on
            // failure, so the await does not complete while requests keep failing. The id returned
            // is that of the first account in the list, whatever its type. An empty but successful
            // list makes First throw. This method does not store the id; the callers do.
            if (UserId == 0)
            {
                for (int i = 0; i < int.MaxValue; i++)
                {
                    var webCallResult = await _huobiClient.SpotApi.Account.GetAccountsAsync();
                    if (webCallResult.Success)
                    {
                        return webCallResult.Data.First().Id;
                    }

                    await Task.Delay(200);
                }


            }
            return UserId;
        }

        /// <summary>
        /// открытые заявки
        /// </summary>
        public async Task<IEnumerable<HuobiOpenOrder>> GetOpenOrders(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, string symbol = null, int? limit = null)
        {
            // Spot orders come from one account-wide request after the account id is ensured; only
            // the limit is passed on.
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                UserId = await GetUserIdAsync();

                var webCallResult = await _huobiClient.SpotApi.Trading.GetOpenOrdersAsync(UserId, limit: limit);
                if (webCallResult.Success)
                    return webCallResult.Data;

                _queueMessage.PostMessage($"{_classCode}: {PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {TranslateString(webCallResult.Error?.Message)}");



            }

            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                var res = new List<HuobiOpenOrder>();
                try
                {
                    // One request per instrument whose ClassCode equals "Huobi (Futures)", built
                    // from _typeMarket in the same way as _classCode. Each failed request posts
                    // its own message naming the instrument, and the loop goes on.
                    foreach (var avgTick in avalibleInstrumentsModels.Where(x => x.ClassCode == $"Huobi ({_typeMarket})"))
                    {
                        var param = await _huobiClient.UsdFuturesApi.Trading.GetOpenOrders2Async(avgTick.ShortName, null, null, null, 0);
                        if (param.Success && param.Data != null)
                        {
                            // This inner guard keeps a mapping exception in one contract's orders
                            // from ending the loop over the remaining instruments.
                            try
                            {
                                // Looks the instrument up again by Security.Symbol to read its lot
                                // settings. If none is found, that contract's orders are skipped
                                // without a message. Quantities are scaled from contract volume:
                                // with LotSizeAccuracy 2, a volume of 25 becomes 25 / 10^2 = 0.25.
                                // With accuracy 0, the volume is multiplied by LotSize instead.
                                var tick = avalibleInstrumentsModels.Find(find => find.Security.Symbol.Equals(avgTick.Symbol) && find.ClassCode.Equals($"Huobi ({TypeMarket.Futures})"));
                                if (tick != null)
                                    foreach (var parame in param.Data.Orders)
                                        res.Add(new HuobiOpenOrder
                                        {
                                            Price = parame.price,
                                            QuantityFilled = tick.Security.LotSizeAccuracy != 0
                                                ? (parame.trade_volume / Convert.ToDecimal(Math.Pow(10, avgTick.Security.LotSizeAccuracy)))  // возможна проблема с округленеием
                                                : parame.trade_volume * Convert.ToDecimal(tick.Security.LotSize),

                                            Quantity = tick.Security.LotSizeAccuracy != 0
                                                ? (parame.volume / Convert.ToDecimal(Math.Pow(10, avgTick.Security.LotSizeAccuracy)))   // возможна проблема с округленеием
                                                : parame.volume * Convert.ToDecimal(tick.Security.LotSize),
                                            ClientOrderId = parame.client_order_id.ToString(),
                                            TypeInternal = parame.direction,
                                            CreateTime = DateTimeOffset.FromUnixTimeMilliseconds(parame.created_at)
                                                .DateTime,
                                            Symbol = Regex.Replace(parame.contract_code, @"\W", ""),
                                            Id = parame.order_id,
                                        });
                            }
                            catch (Exception ex)
                            {
                                // Orders already added before the exception stay in the result.
                                _queueMessage.PostMessage("Huobi (null object): open orders, " + ex.Message);
                            }
                        }

                        else
                        {
                            _queueMessage.PostMessage(
                                $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)} [{avgTick}], {TranslateString(param.Error?.Message)}");
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception outside the per-contract guard is logged and posted, and the
                    // orders collected before it are still returned.
                    Connector.Logger.ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Error (GetOpenOrders future)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Huobi",
                        Message = e.Message
                    });
                    _queueMessage.PostMessage("Huobi (GetOpenOrders future): " + e.Message);
                }
                return res;

            }

            // Coin-margined instances and a failed spot request both end here with an empty list.
            return new List<HuobiOpenOrder>();
        }


        /// <summary>
        ///  получить историю заявок
        /// </summary>
        public async Task<IEnumerable<HuobiOrder>> GetHistoryOrdesAsync(string symbol = null, int? limit = null)
        {

            // Spot history is returned as the library delivers it, filtered by the optional symbol
            // and limit.
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                var webCallResult = await _huobiClient.SpotApi.Trading.GetHistoricalOrdersAsync(symbol, limit: limit);
                if (webCallResult.Success)
                    return webCallResult.Data;

                _queueMessage.PostMessage($"{_classCode}: {PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)},  {TranslateString(webCallResult.Error?.Message)}");

            }

            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                var res = new List<HuobiOrder>();
                try
                {
                    // Futures history is mapped to the spot order model. Status goes through
                    // convertState, ClientOrderId carries order_id as text, Id takes query_id, and
                    // both Volume and Quantity take volume.
                    var webCallResult =
                        await _huobiClient.UsdFuturesApi.Trading.GetHistoricalOrdersAsync(symbol, limit: limit);
                    if (webCallResult.Success)
                    {
                        // Regex.Replace with \W strips every non-word character from the contract
                        // code, so BTC-USDT becomes BTCUSDT. The position and trade mappings
                        // produce the same form.
                        res.AddRange(webCallResult.Data.Select(x => new HuobiOrder
                        {
                            State = this.convertState(x.status),
                            Price = x.price,
                            ClientOrderId = x.order_id.ToString(),
                            Id = x.query_id,
                            Volume = x.volume,
                            CreateTime = x.create_date,
                            Quantity = x.volume,
                            Symbol = Regex.Replace(x.contract_code, @"\W", ""),
                            TypeInternal = x.direction,
                            QuantityFilled = x.trade_volume,
                        }));

                        return res;
                    }

                    // A failed call posts a message and falls through to return the still-empty
                    // list. An exception is logged and posted, and also returns that list.
                    _queueMessage.PostMessage(
                        $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)},  {TranslateString(webCallResult.Error?.Message)}");
                }
                catch (Exception e)
                {
                    Connector.Logger.ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Error (GetHistoryOrdesAsync future)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Huobi",
                        Message = e.Message
                    });
                    _queueMessage.PostMessage("Huobi (GetHistoryOrdesAsync future): " + e.Message);
                }
                return res;
            }

            return new List<HuobiOrder>();
        }

        /// <summary>
        /// Maps the integer status of a futures order to OrderState. 1, 3 and 8 give Created; 2
        /// gives New; 4 PartiallyCanceled; 5 PartiallyFilled; 6 Filled; 7 Canceled. 11 and any
        /// other value give Pending.
        /// </summary>
        public OrderState convertState(int state)
        {
            switch (state)
            {
                case 1: return OrderState.Created;
                case 2: return OrderState.New;
                case 3: return OrderState.Created;
                case 4: return OrderState.PartiallyCanceled;
                case 5: return OrderState.PartiallyFilled;
                case 6: return OrderState.Filled;
                case 7: return OrderState.Canceled;
                case 8: return OrderState.Created;
                case 11: return OrderState.Pending;
                default: return OrderState.Pending;

            }
        }

        /// <summary>
        /// Размещение нового ордера
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, OrderSide orderSide, OrderType orderType, decimal quantity, decimal price, int leverage = 2, TimeInForce? timeInForce = null,
            string clientOrderId = null, long? ClientOrderIdLong = null)
        {
            // The spot path resolves and caches the account id before placing the order, and
            // passes clientOrderId through the library's instrumentId parameter.
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                UserId = await GetUserIdAsync();
                var webCallResult = await _huobiClient.SpotApi.Trading.PlaceOrderAsync(UserId, symbol, orderSide, orderType, quantity, price,
                    instrumentId: clientOrderId);
                if (webCallResult.Success)
                {
                    // On success, only a post-only order produces a message, carrying the returned
                    // data. Other successful orders post nothing.
                    if (orderType.Equals(OrderType.PostOnly)) // Maker Only (только мейкер)
                    {
                        _queueMessage.PostMessage(
                            $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageHuobiKeys.PostOnlyKey)} {webCallResult.Data}");
                    }
                }
                else
                {
                    // A failure is reported three ways: posted as text, posted as an error result
                    // whose Id is clientOrderId, and written to the log with symbol, id and side.
                    _queueMessage.PostMessage(
                        $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {TranslateString(webCallResult.Error?.Message)}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {TranslateString(webCallResult.Error?.Message)}",
                        Id = clientOrderId
                    });
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Place Order (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Huobi (Spot)",
                        Message =
                            $"Symbol: {symbol}, " +
                            $"ClientOrderId: {clientOrderId ?? String.Empty}, " +
                            $"Side: {orderSide}"
                    });
                }
            }


            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                if (orderType.Equals(OrderType.Limit))
                    orderType = OrderType.Limit;


                // Futures orders are sent in whole contracts. Convert.ToInt64 rounds the decimal
                // quantity to the nearest integer, with halves going to the even neighbour, so 2.5
                // becomes 2 and 3.7 becomes 4. The offset is always "both", and the order type is
                // sent as its enum name, such as "Limit". The order carries ClientOrderIdLong,
                // while the error result below uses the string clientOrderId.
                var webCallResult = await _huobiClient.UsdFuturesApi.Trading.PlaceOrderAsync(Convert.ToInt64(quantity), orderSide, "both",
                    leverage, orderType.ToString(), contractCode: symbol, price: price, clientOrderIdLong: ClientOrderIdLong);

                if (!webCallResult.Success)
                {
                    _queueMessage.PostMessage(
                        $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {TranslateString(webCallResult.Error?.Message)}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {TranslateString(webCallResult.Error?.Message)}",
                        Id = clientOrderId
                    });
                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Place Order (Error)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Huobi (Futures)",
                        Message =
                            $"Symbol: {symbol}, " +
                            $"ClientOrderId: {ClientOrderIdLong}, " +
                            $"Side: {orderSide}"
                    });
                }
            }

            if (_typeMarket.Equals(TypeMarket.Coinm))
            {
                // Coin-margined orders get their offset from the side: Sell becomes "close", and
                // every other side becomes "open".
                var sideNew = "open";
                if (orderSide.Equals(OrderSide.Sell))
                {
                    sideNew = "close";
                }
                else
                {
                    sideNew = "open";
                }

                if (orderType.Equals(OrderType.Limit))
                    orderType = OrderType.Limit;


                // Same whole-contract rounding as the USDT futures path. A failure here is posted
                // and reported as an order error but not written to the log.
                var webCallResult = await _huobiClient.CoinFuturesApi.Trading.PlaceOrderAsync(Convert.ToInt64(quantity), orderSide, sideNew,
                    leverage, orderType.ToString(), price: price, symbol: symbol, clientOrderIdLong: ClientOrderIdLong);

                if (!webCallResult.Success)
                {
                    _queueMessage.PostMessage(
                        $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {TranslateString(webCallResult.Error?.Message)}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {TranslateString(webCallResult.Error?.Message)}",
                        Id = clientOrderId
                    });
                }
            }
        }

        /// <summary>
        /// отменить операциию
        /// </summary>
        public async Task<long> CancelOrderAsync(long orderId)
        {
            // Always uses the spot API, whatever _typeMarket is, with an empty symbol. Returns the
            // exchange's value on success, or 0 on failure with no message.
            var webCallResult = await _huobiClient.SpotApi.Trading.CancelOrderAsync(orderId, "");
            if (webCallResult.Success)
                return webCallResult.Data;

            return 0;

        }

        /// <summary>
        /// Cancels through the sub-API of the instance's market; the futures APIs receive the order
        /// id as text. Nothing is returned, so a failure shows only through the posted message and
        /// the error result whose Id is the order id as text.
        /// </summary>
        public async Task CancelOrderAsync(string symbol, long orderId)
        {
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                var webCallResult = await _huobiClient.SpotApi.Trading.CancelOrderAsync(orderId, symbol
                );
                if (!webCallResult.Success)
                {
                    _queueMessage.PostMessage($"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {TranslateString(webCallResult.Error?.Message)}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {TranslateString(webCallResult.Error?.Message)}",
                        Id = orderId.ToString()
                    });
                }
            }

            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                var webCallResult = await _huobiClient.UsdFuturesApi.Trading.CancelOrder2Async(symbol, orderId.ToString());
                if (!webCallResult.Success)
                {
                    _queueMessage.PostMessage($"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {TranslateString(webCallResult.Error?.Message)}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {TranslateString(webCallResult.Error?.Message)}",
                        Id = orderId.ToString()
                    });
                }
            }

            if (_typeMarket.Equals(TypeMarket.Coinm))
            {
                var webCallResult = await _huobiClient.CoinFuturesApi.Trading.CancelOrderAsync(symbol, orderId.ToString());
                if (!webCallResult.Success)
                {
                    _queueMessage.PostMessage($"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {TranslateString(webCallResult.Error?.Message)}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message = $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {TranslateString(webCallResult.Error?.Message)}",
                        Id = orderId.ToString()
                    });
                }
            }
        }

        /// <summary>
        /// Only futures and coin-margined instances report positions; spot gets an empty list. A
        /// failed request posts a message and yields an empty list.
        /// </summary>
        public async Task<IEnumerable<Position>> GetCurrentOpenPositions(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            if (_typeMarket.Equals(TypeMarket.Futures))
            {
                var webCallResult = await _huobiClient.UsdFuturesApi.Account.GetPositionInformation2Async();

                var res = new List<Position>();
                if (webCallResult != null)
                    if (webCallResult.Success)
                    {
                        // Rows with available 0 are dropped, and the rest are grouped by contract
                        // code with their volumes summed. A group is kept only if an instrument
                        // has that ShortName and the futures class code. The sum is divided by
                        // 10^LotSizeAccuracy of the instrument found through Security.ShortName,
                        // or by 1 when none is found. For example, volumes 3 and 5 with accuracy 1
                        // give 8 / 10 = 0.8.
                        res = webCallResult.Data.Where(x => x.available != 0)
                            .GroupBy(x => x.contract_code, x => x.volume)
                            .Where(x =>
                                avalibleInstrumentsModels.Find(find =>
                                    find.ShortName.Equals(x.Key) && find.ClassCode ==
                                    $"Huobi ({TypeMarket.Futures})") != null).Select(x =>
                                new Position
                                {
                                    Quantity = x.Sum() / Convert.ToDecimal(Math.Pow(10, (avalibleInstrumentsModels.Find(find =>
                                            find.Security.ShortName.Equals(x.Key) &&
                                            find.Security.ClassCode.Equals($"Huobi ({TypeMarket.Futures})")) != null
                                        ? avalibleInstrumentsModels.Find(find =>
                                            find.Security.ShortName.Equals(x.Key) &&
                                            find.Security.ClassCode.Equals($"Huobi ({TypeMarket.Futures})")).Security
                                            .LotSizeAccuracy
                                        : 0))),
                                    Symbol = Regex.Replace(x.Key, @"\W", "")
                                }).ToList();
                    }

                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {TranslateString(webCallResult.Error?.Message)}");

                    }


                return res;
            }

            if (_typeMarket.Equals(TypeMarket.Coinm))
            {
                var webCallResult = await _huobiClient.CoinFuturesApi.Account.GetPositionInformationAsync();

                var res = new List<Position>();
                if (webCallResult != null)
                    if (webCallResult.Success)
                    {
                        // Same steps for coin-margined positions, except that the divisor lookup
                        // matches Security.Symbol against the contract code while the filter
                        // matches ShortName. When that lookup finds nothing, the exponent is 0 and
                        // the summed volume is returned unscaled.
                        res = webCallResult.Data.Where(x => x.available != 0)
                            .GroupBy(x => x.contract_code, x => x.volume)
                            .Where(x =>
                                avalibleInstrumentsModels.Find(find =>
                                    find.ShortName.Equals(x.Key) && find.ClassCode ==
                                    $"Huobi ({TypeMarket.Coinm})") != null).Select(x =>
                                new Position
                                {
                                    Quantity = x.Sum() / Convert.ToDecimal(Math.Pow(10, (avalibleInstrumentsModels.Find(find =>
                                            find.Security.Symbol.Equals(x.Key) &&
                                            find.Security.ClassCode.Equals($"Huobi ({TypeMarket.Coinm})")) != null
                                        ? avalibleInstrumentsModels.Find(find =>
                                            find.Security.Symbol.Equals(x.Key) &&
                                            find.Security.ClassCode.Equals($"Huobi ({TypeMarket.Coinm})")).Security
                                            .LotSizeAccuracy
                                        : 0))),
                                    Symbol = Regex.Replace(x.Key, @"\W", "")
                                }).ToList();
                    }

                    else
                    {
                        _queueMessage.PostMessage(
                            $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {TranslateString(webCallResult.Error?.Message)}");

                    }

                return res;
            }

            return new List<Position>();
        }

        #region услуги получения сделок

        /// <summary>
        /// Ged all users futures trades
        /// </summary>
        public async Task<IEnumerable<UserTrade>> GetAllUserTrades(string symbol, int limit = 300)
        {
            // Spot trades are mapped lazily. IsBestMatch is always true, QuoteQuantity is 0,
            // OrderListId repeats the trade Id, and IsMaker comes from the Maker role.
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                var webCallResult = await _huobiClient.SpotApi.Trading.GetUserTradesAsync(null, symbol, limit: limit);
                if (webCallResult.Success)
                {
                    return
                        webCallResult.Data.Select(x =>
                            new UserTrade
                            {
                                Fee = x.Fee,
                                FeeAsset = x.FeeAsset,
                                Id = x.Id,
                                IsBestMatch = true,
                                Side = x.Side,
                                OrderId = x.OrderId,
                                OrderListId = x.Id,
                                Price = x.Price,
                                Quantity = x.Quantity,
                                QuoteQuantity = 0,
                                Symbol = x.Symbol,
                                Timestamp = x.Timestamp,
                                IsMaker = x.Role.Equals(OrderRole.Maker) ? true : false,
                                TradeId =x.TradeId.ToString(),
                            });
                }

                _queueMessage.PostMessage(
                    $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {TranslateString(webCallResult.Error?.Message)}");
            }

            else if (_typeMarket.Equals(TypeMarket.Futures))
            {
                var res = new List<UserTrade>();
                try
                {
                    // Futures trades set Id and OrderId both to order_id, OrderListId to match_id
                    // converted to long, and TradeId to the trade's own Id. Side is Buy only for
                    // the exact text "buy"; any other direction becomes Sell. An exception during
                    // mapping is caught below, because ToList-style AddRange runs it here.
                    var webCallResult =
                        await _huobiClient.UsdFuturesApi.Trading.GetUserTradesAsync(null, symbol, limit: limit);
                    if (webCallResult.Success)
                    {
                        res.AddRange(
                            webCallResult.Data.Select(x => new UserTrade
                            {
                                Fee = x.trade_fee,
                                FeeAsset = x.fee_asset,
                                Id = x.order_id,
                                IsBestMatch = true,
                                Side = x.direction == "buy" ? OrderSide.Buy : OrderSide.Sell,
                                OrderId = x.order_id,
                                OrderListId = Convert.ToInt64(x.match_id), // совершенная сделка
                                TradeId = x.Id, // ID сделки
                                Price = x.trade_price,
                                Quantity = x.trade_volume,
                                QuoteQuantity = 0,
                                Symbol = Regex.Replace(x.contract_code, @"\W", ""),
                                Timestamp = x.create_date,
                                IsMaker = x.role.Equals("maker") ? true : false
                            }));

                        return res;
                    }

                    _queueMessage.PostMessage(
                        $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {TranslateString(webCallResult.Error?.Message)}");
                }
                catch (Exception e)
                {
                    Connector.Logger.ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Error (GetAllUserTrades future)",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = "Huobi",
                        Message = e.Message
                    });
                    _queueMessage.PostMessage("Huobi (GetAllUserTrades future): " + e.Message);
                }

                return res;
            }

            else if (_typeMarket.Equals(TypeMarket.Coinm))
            {
                // Coin-margined trades follow the futures mapping, but without TradeId and without
                // an exception guard. The Select is left lazy, so a failing conversion surfaces
                // only when the caller enumerates.
                var webCallResult =
                    await _huobiClient.CoinFuturesApi.Trading.GetUserTradesAsync(null, symbol, limit: limit);
                if (webCallResult.Success)
                {
                    return
                        webCallResult.Data.Select(x =>
                            new UserTrade
                            {
                                Fee = x.trade_fee,
                                FeeAsset = x.fee_asset,
                                Id = x.order_id,
                                IsBestMatch = true,
                                Side = x.direction == "buy" ? OrderSide.Buy : OrderSide.Sell,
                                OrderId = x.order_id,
                                OrderListId = Convert.ToInt64(x.match_id), // совершении сделки
                                Price = x.trade_price,
                                Quantity = x.trade_volume,
                                QuoteQuantity = 0,
                                Symbol = Regex.Replace(x.contract_code, @"\W", ""),
                                Timestamp = x.create_date,
                                IsMaker = x.role.Equals("maker") ? true : false,
                            });
                }

                _queueMessage.PostMessage(
                    $"{_classCode}: { PRIVALIN.Resources.LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {TranslateString(webCallResult.Error?.Message)}");
            }

            // Reached after a failed spot or coin-margined request, or when the market matches
            // none of the branches.
            return new List<UserTrade>();

        }
        #endregion

        /// <summary>
        /// Replaces each known English fragment found in the input with its localized text and
        /// keeps the rest. For example, "invalid symbol: X" becomes the localized symbol error
        /// followed by ": X". Callers pass Error?.Message, so a missing error gives null, which
        /// returns an empty string.
        /// </summary>
        public string TranslateString(string input)
        {
            var resultStr = input;

            if (input != null)
            {
                foreach (var pair in _errorsRestApiTranslate)
                {
                    // Each key is tested against the original input but replaced in the running
                    // result. Several fragments in one message are therefore all replaced.
                    if (input.Contains(pair.Key))
                    {
                        resultStr = resultStr.Replace(pair.Key, pair.Value);
                    }
                }

                return resultStr;
            }

            return "";
        }
    }
}
