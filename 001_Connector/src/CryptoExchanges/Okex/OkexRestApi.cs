/*
 * Wraps an OKX REST client for one market type. Each public method makes a request, or a few, and
 * turns failures into text messages posted to a shared QueueMessage rather than throwing. An error
 * text is first looked up in ErrorOkxMessage.ErrorsTranslate and is passed on raw if absent; every
 * message is prefixed with the _classCode tag built in the constructor. Instrument-list requests
 * retry up to ten times with a half-second pause. Candle, order, balance and position requests try
 * once and return an empty collection on failure. _typeMarket, fixed at construction, picks which
 * OKX instrument type the balance, position and order queries target.
 */
using CryptoCon.Okex.Enums;
using CryptoCon.Okex.Models;
using Okex.Net;
using Okex.Net.Enums;
using Okex.Net.Objects.Account;
using Okex.Net.Objects.Core;
using Okex.Net.Objects.Market;
using Okex.Net.Objects.Public;
using Okex.Net.Objects.Trade;
using BelbeNor;
using PRIVALIN.Resources;
using Connector.Models;

namespace Connector.CryptoExchanges.Okex;

public class OkexRestApi
{
    /// <summary>
    /// Receives every error text this class produces: general errors go through PostMessage, and
    /// order failures also go through PostErrorOrderMessage.
    /// </summary>
    private QueueMessage _queueMessage;
    /// <summary>
    /// Shared by all requests; the credentialed constructor gives it rate limits and timestamp
    /// settings, while the other constructor creates it with default options.
    /// </summary>
    private OkexClient _okexClient { get; set; }

    /// <summary>
    /// Selects the OKX instrument type for the balance, position and order queries; the second
    /// constructor never assigns it, so there it keeps the enum's default value.
    /// </summary>
    private TypeMarket _typeMarket { get; set; }

    /// <summary>
    /// Класс идентификации отправки сообщения
    /// </summary>
    private string _classCode { get; set; }

    /// <summary>
    /// Builds a signed client: the key, secret and passphrase form the API credentials, and
    /// AutoTimestamp is enabled with its offset recalculated every minute.
    /// </summary>
    public OkexRestApi(string key, string secretKey, string apiPhrase, TypeMarket typeMarket, QueueMessage queueMessage)
    {
        // Each AddPartialEndpointLimit entry sets a request count per two-second window for the
        // given endpoint path, e.g. 40 candle requests but only 6 balance requests every 2 s.
        var options = new OkexClientOptions()
        {
            ApiCredentials = new OkexApiCredentials(key, secretKey, apiPhrase),
            UnifiedApiOptions = new OkexRestApiClientOptions()
            {
                AutoTimestamp = true,
                TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                RateLimiters = new List<CryptoExchange.Net.Interfaces.IRateLimiter>()
                {
                    new CryptoExchange.Net.Objects.RateLimiter()
                    // Свечи
                    .AddPartialEndpointLimit("/api/v5/market/candles", 40, TimeSpan.FromSeconds(2), null, true, true)
                    // Время
                    .AddPartialEndpointLimit("/api/v5/public/time", 10, TimeSpan.FromSeconds(2), null, true, true)
                    // имени инструментов
                    .AddPartialEndpointLimit("/api/v5/public/instruments", 20, TimeSpan.FromSeconds(2), null, true, true)

                    // размещении ордера
                    .AddPartialEndpointLimit("/api/v5/trade/order", 60, TimeSpan.FromSeconds(2), null, true, true)
                    // отмены ордера
                    .AddPartialEndpointLimit("/api/v5/trade/cancel-order", 60, TimeSpan.FromSeconds(2), null, true, true)
                    // Список открытых ордеров
                    .AddPartialEndpointLimit("/api/v5/trade/orders-pending", 60, TimeSpan.FromSeconds(2), null, true, true)
                    // История ордеров (закрытые)
                    .AddPartialEndpointLimit("/api/v5/trade/orders-history", 40, TimeSpan.FromSeconds(2), null, true, true)

                    // Баланс
                    .AddPartialEndpointLimit("/api/v5/account/balance", 6, TimeSpan.FromSeconds(2), null, true, true)
                }
            },

        };
        // One client instance, built with these options, serves every method of this object.
        _okexClient = new OkexClient(options);
        // Assigned before _classCode is built, because that tag interpolates it; with
        // TypeMarket.Futures the tag reads "Okx (Futures)".
        _typeMarket = typeMarket;
        // Класс сообщения
        _classCode = $"Okx ({_typeMarket})";
        _queueMessage = queueMessage;

    }

    /// <summary>
    /// Creates a client without credentials or custom limits. _typeMarket is not assigned, so
    /// _classCode and the market-dependent branches use its default value.
    /// </summary>
    public OkexRestApi(QueueMessage queueMessage)
    {
        _okexClient = new OkexClient();
        // Класс сообщения
        _classCode = $"Okx ({_typeMarket})";
        _queueMessage = queueMessage;
    }

    #region Request - Получить информацию по спотовым торгуемым инструментам.

    /// <summary>
    /// Получить информацию по торгуемым инструментам. 
    /// Получить информацию по спотовым торгуемым инструментам.
    /// </summary>
    public async Task<IEnumerable<OkexInstrument>> GetSpotTickersAsync()
    {
        // Tries up to ten times. A success returns the data at once, and each failure posts a
        // message and waits 500 ms, including after the last attempt. A total failure therefore
        // costs ten messages and about 5 s of pauses before an empty list comes back.
        for (int i = 0; i < 10; i++)
        {
            var res = await _okexClient.GetInstrumentsAsync(OkexInstrumentType.Spot);
            if (res.Success)
            {
                return res.Data;
            }
            else
            {
                // A known error text is replaced by its entry in ErrorsTranslate; an unknown one
                // is posted exactly as the client reported it.
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {res.Error?.Message}");
                }
            }
            await Task.Delay(500);
        }
        return new List<OkexInstrument>();
    }

    #endregion

    #region Request - Получить информацию по марджин торгуемым инструментам.

    /// <summary>
    /// Получить информацию по торгуемым инструментам. 
    /// Получить информацию по марджин торгуемым инструментам.
    /// </summary>
    public async Task<IEnumerable<OkexInstrument>> GetMarginTickersAsync()
    {
        // Same retry scheme as the spot request, with the margin instrument type instead.
        for (int i = 0; i < 10; i++)
        {
            var res = await _okexClient.GetInstrumentsAsync(OkexInstrumentType.Margin);
            if (res.Success)
            {
                return res.Data;
            }
            else
            {
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {res.Error?.Message}");
                }
            }
            await Task.Delay(500);
        }
        return new List<OkexInstrument>();
    }

    #endregion

    #region Request - Получить информацию. По бессрочным и срочным торгуемым инструментам.

    /// <summary>
    /// Получить информацию по бессрочным и срочным фьючерсам.
    /// </summary>
    public async Task<IEnumerable<OkexInstrument>> GetFuturesTickersAsync()
    {
        // Collects perpetual swap and dated futures instruments into one list; the two retry loops
        // run one after the other and do not depend on each other.
        List<OkexInstrument> okexInstruments = new List<OkexInstrument>();

        // Получить информацию по бессрочным торгуемым фьюрчим.
        for (int i = 0; i < 10; i++)
        {
            var resSwap = await _okexClient.GetInstrumentsAsync(OkexInstrumentType.Swap);
            if (resSwap.Success)
            {
                okexInstruments.AddRange(resSwap.Data);
                // break leaves the loop without the 500 ms pause. If all ten swap attempts fail,
                // the futures loop still runs and the result holds only futures instruments.
                break;
            }
            else
            {
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(resSwap.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {ErrorOkxMessage.ErrorsTranslate[resSwap.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {resSwap.Error?.Message}");
                }
            }
            await Task.Delay(500);
        }
        // Получить информацию по срочным торгуемым фьюрчим.
        for (int i = 0; i < 10; i++)
        {
            var resFutures = await _okexClient.GetInstrumentsAsync(OkexInstrumentType.Futures);
            if (resFutures.Success)
            {
                okexInstruments.AddRange(resFutures.Data);
                // A successful futures page is appended after any swap instruments, so swaps come
                // first in the combined list.
                break;
            }
            else
            {
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(resFutures.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {ErrorOkxMessage.ErrorsTranslate[resFutures.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveSymbolsKey)}, {resFutures.Error?.Message}");
                }
            }
            await Task.Delay(500);
        }
        // Can be partial or empty: each half contributes only if one of its ten attempts
        // succeeded.
        return okexInstruments;
    }

    #endregion

    #region Request - OKX. Получить информацию по свечам.

    /// <summary>
    /// Fetches one page of candles in a single attempt, after mapping interval onto an OkexPeriod.
    /// Any interval value not tested below leaves the OneMinute default.
    /// </summary>
    public async Task<IEnumerable<OkexCandlestick>> GetKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad interval, DateTime startTime, DateTime endTime)

    {
        // Период
        var timeframe = OkexPeriod.OneMinute;
        // 1分钟
        if (interval.Equals(EnumTimeFrameDownLoad.Minutes1))
        {
            timeframe = OkexPeriod.OneMinute;
        }
        // 5分钟
        else if (interval.Equals(EnumTimeFrameDownLoad.Minutes5))
        {
            // Example: Minutes5 fails the first test, matches here and sets FiveMinutes; the later
            // branches are not evaluated.
            timeframe = OkexPeriod.FiveMinutes;
        }
        // 15分钟
        else if (interval.Equals(EnumTimeFrameDownLoad.Minutes15))
        {
            timeframe = OkexPeriod.FifteenMinutes;
        }
        // 30分钟
        else if (interval.Equals(EnumTimeFrameDownLoad.Minutes30))
        {
            timeframe = OkexPeriod.ThirtyMinutes;
        }
        // 1час
        else if (interval.Equals(EnumTimeFrameDownLoad.Hour1))
        {
            timeframe = OkexPeriod.OneHour;
        }
        // 2часа
        else if (interval.Equals(EnumTimeFrameDownLoad.Hour2))
        {
            timeframe = OkexPeriod.TwoHours;
        }
        // 4часа
        else if (interval.Equals(EnumTimeFrameDownLoad.Hour4))
        {
            timeframe = OkexPeriod.FourHours;
        }
        // 1день
        else if (interval.Equals(EnumTimeFrameDownLoad.Day))
        {
            timeframe = OkexPeriod.OneDay;
        }
        // 1неделя
        else if (interval.Equals(EnumTimeFrameDownLoad.Week))
        {
            timeframe = OkexPeriod.OneWeek;
        }
        // 1месяц
        else if (interval.Equals(EnumTimeFrameDownLoad.Month))
        {
            timeframe = OkexPeriod.OneMonth;
        }

        // endTime goes in the third argument and startTime in the fourth, both as Unix
        // milliseconds, with a fixed 100 last. new DateTimeOffset(DateTime) applies the local
        // offset for Local or Unspecified kinds and zero for Utc, so a UTC value of 1970-01-01
        // 00:01 becomes 60000.
        var res = await _okexClient.GetCandlesticksAsync(avalibleInstruments.ShortName, timeframe, new DateTimeOffset(endTime).ToUnixTimeMilliseconds(), new DateTimeOffset(startTime).ToUnixTimeMilliseconds(), 100);
        if (res.Success)
        {
            // The data is returned as the client delivered it, with no filtering or reordering
            // here.
            return res.Data;
        }
        else
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveCandlesKey)}, {res.Error?.Message}");
            }
        }

        // Reached only after a failure; an error and an empty range both give an empty list, and
        // only the posted message tells them apart.
        return new List<OkexCandlestick>();
    }

    #endregion

    #region Request - OKX. Выполнить ордер.

    /// <summary>
    /// Выполнить ордер.
    /// </summary>
    public async Task PlaceOrderAsync(string symbol, OkexTradeMode tradeMode, OkexOrderSide orderSide,
        OkexPositionSide positionSide, OkexOrderType orderType, decimal size, decimal? price = null, string currency = null,
        string clientOrderId = null, bool? reduceOnly = null, OkexQuantityType? quantityType = null)
    {
        // Single attempt with no return value. Success is silent, so callers learn about the
        // outcome only through the messages posted on failure.
        var res = await _okexClient.PlaceOrderAsync(symbol, tradeMode, orderSide, positionSide, orderType, size, price, currency, clientOrderId, reduceOnly, quantityType);
        if (!res.Success)
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, " +
                    $"{ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
                // The order-error record carries clientOrderId as its Id, which is null when the
                // caller did not pass one, so such a failure carries no identifier.
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                {
                    Message = $"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, " +
                    $"{ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}",
                    Id = clientOrderId
                });
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {res.Error?.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                {
                    Message = $"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)}, {res.Error?.Message}",
                    Id = clientOrderId
                });
            }
        }
    }

    #endregion

    #region Request - OKX. Отменить ордера.

    /// <summary>
    /// Отменить ордер.
    /// </summary>
    public async Task CancelOrderAsync(string symbol, long? orderId = null)
    {
        // orderId is optional and defaults to null; a failure is reported with the same
        // two-message pattern used for order placement.
        var res = await _okexClient.CancelOrderAsync(symbol, orderId);
        if (!res.Success)
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
                // ToString on a null long? yields an empty string, so a cancel without an id
                // reports Id as "".
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                {
                    Message = $"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}",
                    Id = orderId.ToString()
                });
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {res.Error?.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel()
                {
                    Message = $"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {res.Error?.Message}",
                    Id = orderId.ToString()
                });
            }
        }
    }

    #endregion

    #region Request - Баланс аккаунта

    /// <summary>
    /// Получить баланс аккаунта.
    /// </summary>
    public async Task<IEnumerable<AccountBalance>> GetBalanceAsync()
    {
        // Spot, Margin and Futures all get the same projection. For any other _typeMarket, even a
        // successful response falls through to the empty list.
        var res = await _okexClient.GetAccountBalance_Async();
        if (res.Success)
        {
            if (_typeMarket.Equals(TypeMarket.Spot))
            {
                // Keeps only currencies with AvailableEquity above zero and sets EnterBalance to
                // frozen plus available, e.g. 2 available and 0.5 frozen give 2.5. A currency with
                // zero available but nonzero frozen is dropped. The LINQ query is deferred, so it
                // runs each time the result is enumerated.
                return res.Data.Details.Where(x => x.AvailableEquity > 0)
                .Select(balance => new AccountBalance { AvailableBalance = balance.AvailableEquity, Currency = balance.Currency, EnterBalance = balance.FrozenBalance + balance.AvailableEquity });

            }
            if (_typeMarket.Equals(TypeMarket.Margin) || _typeMarket.Equals(TypeMarket.Futures))
            {
                return res.Data.Details.Where(x => x.AvailableEquity > 0)
                    .Select(balanceFutures => new AccountBalance { AvailableBalance = balanceFutures.AvailableEquity, Currency = balanceFutures.Currency, EnterBalance = balanceFutures.FrozenBalance + balanceFutures.AvailableEquity });
            }
        }
        else
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {res.Error?.Message}");
            }
        }
        // Also the result after a failed request, once the error has been posted to the queue.
        return new List<AccountBalance>();
    }

    #endregion

    #region Request - Открытые позиции

    /// <summary>
    /// Открытые позиции.
    /// </summary>
    public async Task<IEnumerable<OkexPosition>> GetOpenPositionAsync()
    {
        // Futures maps to Swap, Spot to Spot, and every other market value to Margin.
        OkexInstrumentType TypeMarketOkx = _typeMarket.Equals(TypeMarket.Futures) ? OkexInstrumentType.Swap :
            _typeMarket.Equals(TypeMarket.Spot) ? OkexInstrumentType.Spot : OkexInstrumentType.Margin;

        var res = await _okexClient.GetAccountPositions_Async(TypeMarketOkx);
        if (res.Success)
            return res.Data;
        else
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {res.Error?.Message}");
            }
        }
        return new List<OkexPosition>();
    }

    #endregion

    #region Request - Получить список заказов-Pending.

    /// <summary>
    /// Получить список заказов-Pending.
    /// </summary>
    public async Task<IEnumerable<OkexOrder>> GetOpenOrdersAsync(int limit = 100)
    {
        // Unlike the position mapping, a market other than Futures, Spot or Margin maps to Any
        // here.
        OkexInstrumentType TypeMarketOkx = _typeMarket.Equals(TypeMarket.Futures) ? OkexInstrumentType.Swap :
            _typeMarket.Equals(TypeMarket.Spot) ? OkexInstrumentType.Spot : _typeMarket.Equals(TypeMarket.Margin) ? OkexInstrumentType.Margin : OkexInstrumentType.Any;

        List<OkexOrder> okexOrders = new List<OkexOrder>();

        // limit applies to each request separately, so in Futures mode up to twice that many
        // orders can come back, e.g. 200 for the default 100.
        var res = await _okexClient.GetOrderListAsync(TypeMarketOkx, limit: limit);
        if (res.Success)
        {
            okexOrders.AddRange(res.Data);
        }
        else
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {res.Error?.Message}");
            }
        }
        // Если мы в фьючах для экономии запросов добавляем еще и срочные Futures, так как они не входят в Swap
        if (_typeMarket.Equals(TypeMarket.Futures))
        {
            // Runs even if the swap request failed, so the list may then contain only dated
            // futures orders.
            var resM = await _okexClient.GetOrderListAsync(OkexInstrumentType.Futures, limit: limit);
            if (resM.Success)
            {
                okexOrders.AddRange(resM.Data);
            }
            else
            {
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(resM.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {ErrorOkxMessage.ErrorsTranslate[resM.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {resM.Error?.Message}");
                }
            }
        }
        // Each request is tried once; a failed one is posted and simply leaves its part out of the
        // list.
        return okexOrders;
    }

    #endregion

    #region Request - Получение исторических заказов

    /// <summary>
    /// Получение исторических заказов,Колличество заказов 3 мес.
    /// </summary>
    public async Task<IEnumerable<OkexOrder>> GetHistoryOrdersAsync(int limit = 100)
    {
        // Same market mapping and two-request scheme as the pending-order query, but against the
        // order-history call.
        OkexInstrumentType TypeMarketOkx = _typeMarket.Equals(TypeMarket.Futures) ? OkexInstrumentType.Swap :
            _typeMarket.Equals(TypeMarket.Spot) ? OkexInstrumentType.Spot : _typeMarket.Equals(TypeMarket.Margin) ? OkexInstrumentType.Margin : OkexInstrumentType.Any;

        List<OkexOrder> okexOrders = new List<OkexOrder>();

        var res = await _okexClient.GetOrderHistoryAsync(TypeMarketOkx, limit: limit);
        if (res.Success)
        {
            okexOrders.AddRange(res.Data);
        }
        else
        {
            if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(res.Error?.Message))
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {ErrorOkxMessage.ErrorsTranslate[res.Error?.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {res.Error?.Message}");
            }
        }
        // Если мы в фьючах для экономии запросов добавляем еще и срочные Futures, так как они не входят в Swap
        if (_typeMarket.Equals(TypeMarket.Futures))
        {
            // As with pending orders, this second request does not depend on the first, and its
            // limit counts separately.
            var resM = await _okexClient.GetOrderHistoryAsync(OkexInstrumentType.Futures, limit: limit);
            if (resM.Success)
            {
                okexOrders.AddRange(resM.Data);
            }
            else
            {
                if (ErrorOkxMessage.ErrorsTranslate.ContainsKey(resM.Error?.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {ErrorOkxMessage.ErrorsTranslate[resM.Error?.Message]}");
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {resM.Error?.Message}");
                }
            }
        }
        // The combined list holds swap orders first, then futures orders, each in the order the
        // client returned them.
        return okexOrders;
    }

    #endregion
}
