/*
 * Wraps a Bitget.Net REST client so the connector can read symbol metadata, candles, orders,
 * trades and balances, and place or cancel orders, on spot and USDT futures markets, with a few
 * copy-trading calls alongside. Most methods make one library call, return the data on success and
 * otherwise return an empty collection or a result marked unsuccessful. Failures become text in
 * one way: a known exchange error code is looked up in the localized table filled by
 * InitErrorsDictionary, otherwise the raw code or message is used, and the text is posted to the
 * shared QueueMessage. Order placement also writes a log entry and, on error, posts an order-error
 * record keyed by client order id.
 */
#region

using System.Collections.Concurrent;
using Bitget.Net.Clients;
using Bitget.Net.Enums;
using Bitget.Net.Objects;
using Bitget.Net.Objects.Models.CopyTrading;
using Bitget.Net.Objects.Models;
using Bitget.Net.Objects.Options;
using Connector.CryptoExchanges.Bitget.Enums;
using Connector.CryptoExchanges.Bitget.Models;
using Connector.CryptoExchanges.BitMart.Models;
using Connector.Logger;
using Connector.Logger.Models;
using Connector.Models;
using CryptoExchange.Net.Authentication;
using PRIVALIN.Resources;

#endregion

namespace Connector.CryptoExchanges.Bitget;

/// <summary>
/// One instance owns one library client; the error table and message queue are set by the
/// constructors and read by every error path below.
/// </summary>
public class BitgetRestApi
{
    /// <summary>
    /// The enum value is interpolated by name, so these read like "Bitget (Future)" and "Bitget
    /// (Spot)" and prefix every message this class posts to the queue.
    /// </summary>
    private readonly string _futureClassCode =$"Bitget ({BitgetTypeMarket.Future})";
    private readonly string _spotClassCode = $"Bitget ({BitgetTypeMarket.Spot})";

    /// <summary>
    /// Authenticated constructor, needed for the order, balance, trade and copy-trading calls; the
    /// key, secret and memo go into the library credentials object together.
    /// </summary>
    public BitgetRestApi(string key, string secretKey, string memo, QueueMessage queueMessage,
        bool? isCopyTrading = false)
    {
        // OutputOriginalData asks the library to keep the raw response text alongside the parsed
        // data on each call result.
        var options = new BitgetRestOptions
            {OutputOriginalData = true, ApiCredentials = new BitgetApiCredentials(key, secretKey, memo)};

        _bitgetRest = new BitgetRestClient(options);
        _queueMessage = queueMessage;
        // Stored as passed (defaulting to false); nothing in this class reads it.
        _isCopyTrading = isCopyTrading;

        // Must run after the queue is set, since the error-posting paths use both the queue and
        // the table.
        InitErrorsDictionary();
    }

    /// <summary>
    /// Constructor without credentials, for calls that need no account, such as symbol lists and
    /// candles.
    /// </summary>
    public BitgetRestApi(QueueMessage queueMessage)
    {
        // The receive window is the time span the library sends to the exchange for accepting a
        // request; here it is five seconds.
        _bitgetRest = new BitgetRestClient(new BitgetRestOptions
        {
            ReceiveWindow = TimeSpan.FromSeconds(5)
        });

        _queueMessage = queueMessage;
        InitErrorsDictionary();
    }

    /// <summary>
    /// Builds a client with library defaults only; the queue and error table stay unset, so only
    /// calls whose paths reach neither of them fit this instance.
    /// </summary>
    public BitgetRestApi()
    {
        _bitgetRest = new BitgetRestClient();
    }

    private QueueMessage _queueMessage { get; }
    private bool? _isCopyTrading { get; }
    private BitgetRestClient _bitgetRest { get; set; }

    /// <summary>
    /// Maps exchange error codes to localized text; a code missing from the table makes callers
    /// fall back to the raw code or message.
    /// </summary>
    private ConcurrentDictionary<int, string> _errorsRestApiTranslate { get; set; }

    /// <summary>
    /// The texts are read from LanguageModel once, when the instance is built, so they stay in the
    /// language active at that moment; a missing text is stored as an empty string rather than
    /// null.
    /// </summary>
    private void InitErrorsDictionary()
    {
        _errorsRestApiTranslate = new ConcurrentDictionary<int, string>(new List<KeyValuePair<int, string>>
        {
            new(40004, LanguageModel.GetString(LanguageBitgetKeys.RequestTimestampExpiredKey) ?? string.Empty),
            new(40005, LanguageModel.GetString(LanguageBitgetKeys.InvalidACCESSTIMESTAMPKey) ?? string.Empty),
            new(40011, LanguageModel.GetString(LanguageBitgetKeys.ACCESSPASSPHRASEEmptyKey) ?? string.Empty),
            new(40018, LanguageModel.GetString(LanguageBitgetKeys.InvalidIPKey) ?? string.Empty),
            new(40024, LanguageModel.GetString(LanguageBitgetKeys.AccountHasBeenFrozenKey) ?? string.Empty),
            new(40036, LanguageModel.GetString(LanguageBitgetKeys.PassphraseIsErrorKey) ?? string.Empty),
            new(40038, LanguageModel.GetString(LanguageBitgetKeys.ApiKeyIsNotWhiteListKey) ?? string.Empty),
            new(40040, LanguageModel.GetString(LanguageBitgetKeys.ApiKeyPermissionKey) ?? string.Empty),
            new(40711, LanguageModel.GetString(LanguageBitgetKeys.InsufficientContractAccountBalanceKey) ?? string.Empty),
            new(40712, LanguageModel.GetString(LanguageBitgetKeys.InsufficientMarginKey) ?? string.Empty),
            new(40725, LanguageModel.GetString(LanguageBitgetKeys.ServiceReturnAnErrorKey) ?? string.Empty),
            new(40768, LanguageModel.GetString(LanguageBitgetKeys.OrderDoesNotExistKey) ?? string.Empty),
            new(40786, LanguageModel.GetString(LanguageBitgetKeys.DuplicateClientOidKey) ?? string.Empty),
            new(40816, LanguageModel.GetString(LanguageBitgetKeys.OrderPriceIsLowerKey) ?? string.Empty),
            new(40817, LanguageModel.GetString(LanguageBitgetKeys.CurrentOrderStatusCannotBeСancelledKey) ?? string.Empty),
            new(40820, LanguageModel.GetString(LanguageBitgetKeys.LongPositionNotAllowedLowerKey) ?? string.Empty),
            new(40821, LanguageModel.GetString(LanguageBitgetKeys.ClosingOrderPriceCannotBeHigherKey) ?? string.Empty),
            new(40845, LanguageModel.GetString(LanguageBitgetKeys.ContractHasBeenRemovedKey) ?? string.Empty),
            new(40892, LanguageModel.GetString(LanguageBitgetKeys.MinQtyOrderKey) ?? string.Empty),
            new(43012, LanguageModel.GetString(LanguageBitgetKeys.InsufficientBalanceKey) ?? string.Empty)
        });
    }

    /// <summary>
    /// Returns online spot symbols converted to the connector's instrument model, trying up to ten
    /// times before giving up with an empty sequence.
    /// </summary>
    public async Task<IEnumerable<BitgetExchangeInfoAlgo>> GetSpotExchangeInfoAsync()
    {
        // At most ten attempts with a 500 ms pause after each failure, so a fully failing run
        // waits about five seconds and may post up to ten messages.
        for (var i = 0; i < 10; i++)
        {
            var exchangeInfo = await _bitgetRest.SpotApi.ExchangeData.GetSymbolsAsync();
            // Only symbols with Online status are kept; step and lot size come from decimal
            // counts, e.g. PriceDecimals 4 gives MinStep and PointCost 1/10^4 = 0.0001, and
            // QuantityDecimals 3 gives LotSize 0.001.
            if (exchangeInfo.Success)
                return exchangeInfo.Data.Where(x => x.Status == BitgetSymbolStatus.Online)
                    .Select(x => new BitgetExchangeInfoAlgo
                    {
                        Symbol = x.Name,
                        ShortName = x.Id,
                        ClassCode = _spotClassCode,
                        BaseActive = x.QuoteAsset,
                        Accuracy = x.PriceDecimals,
                        MinStep = 1 / Math.Pow(10, x.PriceDecimals),
                        PointCost = 1 / Math.Pow(10, x.PriceDecimals),
                        LotSizeAccuracy = x.QuantityDecimals,
                        LotSize = 1 / Math.Pow(10, Convert.ToDouble(x.QuantityDecimals)),
                        IsCrypto = true,
                        IsTrade = true
                    }).ToList();
            // A failed result with no error object posts nothing and simply goes on to the next
            // attempt.
            if (exchangeInfo.Error != null)
                if (exchangeInfo.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(exchangeInfo.Error.Code.Value))
                    _queueMessage.PostMessage(
                        $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {_errorsRestApiTranslate[exchangeInfo.Error.Code!.Value]}");
                else
                    _queueMessage.PostMessage(
                        $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {exchangeInfo.Error.Code}");

            // Runs after every failed attempt, including the tenth, before the empty result is
            // returned.
            await Task.Delay(500);
        }

        return Array.Empty<BitgetExchangeInfoAlgo>();
    }

    /// <summary>
    /// Passes the arguments straight to the library; on failure it returns an empty sequence and
    /// posts nothing, so callers cannot tell an error from a range without candles.
    /// </summary>
    public async Task<IEnumerable<BitgetKline>> GetSpotKlinesAsync(string symbol, BitgetKlineInterval klineInterval,
        DateTime endTime, int? limit = null)
    {
        var result =
            await _bitgetRest.SpotApi.ExchangeData.GetHistoricalKlinesAsync(symbol, klineInterval, endTime, limit);

        if (result.Success) return result.Data;

        return Array.Empty<BitgetKline>();
    }

    /// <summary>
    /// Fire-and-report order placement: returns nothing, and the outcome is seen only through the
    /// log entry and queued messages.
    /// </summary>
    public async Task PlaceSpotOrderAsync(string symbol, BitgetOrderSide side, BitgetOrderType type,
        decimal quantity, BitgetTimeInForce timeInForce, decimal? price = null, string? clientOrderId = null)
    {
        var result =
            await _bitgetRest.SpotApi.Trading.PlaceOrderAsync(symbol, side, type, quantity, timeInForce, price,
                clientOrderId);

        // The else branch below is taken whenever this test fails, which includes a failed result
        // that carries no error object.
        if (!result.Success && result.Error != null)
        {
            // Stays empty unless the translated text needs the exchange's own trailing value
            // appended.
            var errorHelp = string.Empty;
            // The log entry records the numeric code, or -1 when the exchange gave none, not the
            // error message text.
            var ms = new MessageModel
            {
                ActionName = "Place Order (Error)", ActionTime = DateTime.UtcNow,
                ExchangeName = "Bitget (Spot)",
                Message = $@"Symbol: {symbol}, Side: {side}, " +
                          $@"Qty: {quantity}, ClientId: {clientOrderId}, " +
                          $@"ErrorMessage: {(result.Error.Code.HasValue ? result.Error.Code.Value : -1)}"
            };
            
            ConnectorLogger.WriteLog(ms);
            // Known codes use the localized text; unknown ones fall back to the exchange message
            // followed by the code in parentheses.
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
            {
                // Takes the last word of the translated text to see whether it ends as an open
                // phrase waiting for a value.
                var errSubMessage = _errorsRestApiTranslate[result.Error.Code.Value].Split(' ').Last();
                // When the English or Russian text ends in "is" or "равно", the last word of the
                // exchange's message is appended, e.g. a translation ending "... is" and an
                // exchange message ending "5" post the translation followed by " 5".
                if (errSubMessage is "is" or "равно")
                    errorHelp = _errorsRestApiTranslate[result.Error.Code.Value] + " " +
                                result.Error.Message!.Split(' ').Last();

                // The user-facing message uses the extended text when one was built, and the plain
                // translation otherwise.
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {(errorHelp == string.Empty ? _errorsRestApiTranslate[result.Error.Code.Value] : errorHelp)}");
                // The order-error record always carries the plain translation, without the
                // appended value, and uses an empty id when no client order id was given.
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message =
                        $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {_errorsRestApiTranslate[result.Error.Code.Value]}",
                    Id = clientOrderId ?? string.Empty
                });
            }
            else
            {
                // For unknown codes both the message and the order-error record show the exchange
                // message and code in the same format.
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {result.Error.Message} ({result.Error.Code})");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message =
                        $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {result.Error.Message} ({result.Error.Code})",
                    Id = clientOrderId ?? string.Empty
                });
            }
        }
        else
        {
            // Success is logged with symbol, side, quantity and client id; nothing is posted to
            // the queue on success.
            var piq = new MessageModel
            {
                ActionName = "Place Order (Success)", ActionTime = DateTime.UtcNow,
                ExchangeName = "Bitget (Spot)",
                Message = $@"Symbol: {symbol}, Side: {side}, " +
                          $@"Qty: {quantity}, ClientId: {clientOrderId}"
            };
            ConnectorLogger.WriteLog(piq);
        }
    }

    /// <summary>
    /// Cancels by client order id; success is silent, and only a failure with an error object
    /// produces messages.
    /// </summary>
    public async Task CancelSpotOrderAsync(string symbol, string clientOrderId)
    {
        // The order id argument is null, so the exchange has to match the order by the client id
        // alone.
        var result = await _bitgetRest.SpotApi.Trading.CancelOrderAsync(symbol, null, clientOrderId);

        // For unknown codes the cancel messages show only the numeric code, not the exchange
        // message, unlike order placement.
        if (!result.Success)
        {
            if (result.Error != null)
            {
                if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                {
                    _queueMessage.PostMessage(
                        $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Error.Code.Value]}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message =
                            $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Error.Code.Value]}",
                        Id = clientOrderId
                    });
                }
                else
                {
                    _queueMessage.PostMessage(
                        $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message =
                            $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}",
                        Id = clientOrderId
                    });
                }
            }
        }
    }

    /// <summary>
    /// Open-order query for one symbol; on failure it posts a message when an error object exists
    /// and returns an empty sequence.
    /// </summary>
    public async Task<IEnumerable<BitgetOrder>> GetOpenSpotOrdersAsync(string symbol)
    {
        var result = await _bitgetRest.SpotApi.Trading.GetOrdersAsync(symbol);

        if (result.Success) return result.Data;

        if (result.Error != null)
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {_errorsRestApiTranslate[result.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {result.Error.Code}");

        return Array.Empty<BitgetOrder>();
    }

    /// <summary>
    /// Returns the account's trades for one symbol with the library's default range, or an empty
    /// sequence after posting the error.
    /// </summary>
    public async Task<IEnumerable<BitgetUserTrade>> GetUserSpotTradesAsync(string symbol)
    {
        var result = await _bitgetRest.SpotApi.Trading.GetUserTradesAsync(symbol);

        if (result.Success) return result.Data;

        if (result.Error != null)
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errorsRestApiTranslate[result.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error.Code}");

        return Array.Empty<BitgetUserTrade>();
    }

    /// <summary>
    /// Order history for one symbol with library defaults for time range and count; failures follow
    /// the same post-then-empty pattern.
    /// </summary>
    public async Task<IEnumerable<BitgetOrder>> GetSpotHistoryOrdersAsync(string symbol)
    {
        var result = await _bitgetRest.SpotApi.Trading.GetOrderHistoryAsync(symbol);

        if (result.Success) return result.Data;

        if (result.Error != null)
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errorsRestApiTranslate[result.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error.Code}");

        return Array.Empty<BitgetOrder>();
    }

    /// <summary>
    /// Fetches all spot balances in one call; a failure yields an empty sequence, the same as an
    /// account with no balances.
    /// </summary>
    public async Task<IEnumerable<BitgetBalance>> GetSpotBalanceAsync()
    {
        var balances = await _bitgetRest.SpotApi.Account.GetBalancesAsync();
        if (balances.Success) return balances.Data;
        if (balances.Error != null)
            if (balances.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(balances.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errorsRestApiTranslate[balances.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_spotClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {balances.Error.Code}");
        return Array.Empty<BitgetBalance>();
    }

    #region Future

    /// <summary>
    /// Futures counterpart of the spot symbol loader, limited to USDT futures and to symbols whose
    /// status is Normal, with the same ten-attempt retry.
    /// </summary>
    public async Task<IEnumerable<BitgetExchangeInfoAlgo>> GetFutureExchangeInfoAsync()
    {
        for (var i = 0; i < 10; i++)
        {
            // The product type fixes the request to USDT-margined contracts; other futures product
            // types are never loaded here.
            var exchangeInfo = await _bitgetRest.FuturesApi.ExchangeData.GetSymbolsAsync(BitgetProductType.UsdtFutures);
            // Decimal counts may be null here: a null PriceDecimals becomes 0, giving Accuracy 0
            // and MinStep 1, and a null QuantityDecimals converts to 0.0, giving LotSize 1.
            if (exchangeInfo.Success)
                return exchangeInfo.Data.Where(x => x.Status == BitgetFuturesSymbolStatus.Normal)
                    .Select(x => new BitgetExchangeInfoAlgo
                    {
                        Symbol = x.Name,
                        ShortName = x.Id,
                        ClassCode = _futureClassCode,
                        BaseActive = x.QuoteAsset,
                        Accuracy = x.PriceDecimals ?? 0,
                        MinStep = 1 / Math.Pow(10, x.PriceDecimals ?? 0),
                        PointCost = 1 / Math.Pow(10, x.PriceDecimals ?? 0),
                        LotSizeAccuracy = x.QuantityDecimals ?? 0,
                        LotSize = 1 / Math.Pow(10, Convert.ToDouble(x.QuantityDecimals)),
                        IsCrypto = true,
                        IsTrade = true
                    }).ToList();
            if (exchangeInfo.Error != null)
                if (exchangeInfo.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(exchangeInfo.Error.Code.Value))
                    _queueMessage.PostMessage(
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {_errorsRestApiTranslate[exchangeInfo.Error.Code!.Value]}");
                else
                    _queueMessage.PostMessage(
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {exchangeInfo.Error.Code}");

            // Same 500 ms pause after each failure as the spot loader, so the worst case is again
            // about five seconds.
            await Task.Delay(500);
        }

        return Array.Empty<BitgetExchangeInfoAlgo>();
    }

    /// <summary>
    /// Unlike the spot candle method, this wraps the outcome in ResultRequest, so callers can tell
    /// a failed request from an empty range.
    /// </summary>
    public async Task<ResultRequest<IEnumerable<BitgetFuturesKline>>> GetFutureKlinesAsync(string symbol,
        BitgetFuturesKlineInterval klineInterval, DateTime startTime, DateTime endTime, int? limit = null)
    {
        var result = await _bitgetRest.FuturesApi.ExchangeData.GetKlinesAsync(symbol, klineInterval, startTime,
            endTime, limit: limit);

        // Success carries the library data; failure carries only Success = false with no error
        // detail and nothing posted.
        if (result.Success) return new ResultRequest<IEnumerable<BitgetFuturesKline>> {Success = true, Data = result.Data};

        return new ResultRequest<IEnumerable<BitgetFuturesKline>> { Success = false };
    }

    /// <summary>
    /// Copy-trading query for the current tracked positions of one symbol; the extra fixed
    /// arguments are passed unchanged to the library.
    /// </summary>
    public async Task<IEnumerable<BitgetFuturesTrackModel>> GetCurrentTrackAsync(string symbol)
    {
        // A failure returns an empty sequence with no message posted.
        var result = await _bitgetRest.CopyTradingApi.Trading.GetCurrentTrackAsync(symbol, "umcbl", 20, 1);
        if (result.Success)
            return result.Data;
        return Array.Empty<BitgetFuturesTrackModel>();
    }

    /// <summary>
    /// Closes one copy-trading position by its track number; the result is discarded, so failures
    /// are silent.
    /// </summary>
    public async Task CloseUserPositionAsync(string symbol, long trackNumber)
    {
        await _bitgetRest.CopyTradingApi.Trading.CloseTraderPositionAsync(symbol, trackNumber);
    }

    /// <summary>
    /// Spot copy-trading track query; the two nulls and 30 are passed to the library unchanged.
    /// </summary>
    public async Task<IEnumerable<BitgetSpotTrackModelData>> GetSpotCurrentTrackAsync()
    {
        var result = await _bitgetRest.CopyTradingApi.Trading.GetSpotCurrentTrackAsync(null, null, 30);
        // The list sits one level down, in Data.Result, unlike the futures track call.
        if (result.Success)
            return result.Data.Result;
        return Array.Empty<BitgetSpotTrackModelData>();
    }

    /// <summary>
    /// Wraps the single track number in a list because the library call takes a collection of them;
    /// the result is discarded.
    /// </summary>
    public async Task CloseSpotUserPositionAsync(string symbol, long trackNumber)
    {
        await _bitgetRest.CopyTradingApi.Trading.CloseSpotTraderPositionAsync(symbol, new List<long> { trackNumber });
    }

    /// <summary>
    /// Same reporting as the spot placement, but it also returns the library's order result, which
    /// is null-bearing when the call failed.
    /// </summary>
    public async Task<BitgetOrderResult?> PlaceFutureOrderAsync(string symbol, BitgetFuturesOrderSide side,
        BitgetOrderType type, decimal quantity, BitgetTimeInForce timeInForce, decimal? price = null,
        string? clientOrderId = null)
    {
        // The margin asset is fixed to USDT, matching the USDT futures symbols loaded above.
        var result = await _bitgetRest.FuturesApi.Trading.PlaceOrderAsync(symbol, "USDT", side, type, quantity, price,
            timeInForce,
            clientOrderId: clientOrderId);

        // As in the spot version, a failed result without an error object falls into the success
        // logging branch.
        if (!result.Success && result.Error != null)
        {
            var errorHelp = string.Empty;
            var ms = new MessageModel
            {
                ActionName = "Place Order (Error)", ActionTime = DateTime.UtcNow,
                ExchangeName = "Bitget (Future)",
                Message = $@"Symbol: {symbol}, Side: {side}, " +
                          $@"Qty: {quantity}, ClientId: {clientOrderId}, " +
                          $@"ErrorMessage: {(result.Error.Code.HasValue ? result.Error.Code.Value : -1)}"
            };
            
            ConnectorLogger.WriteLog(ms);
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
            {
                var errSubMessage = _errorsRestApiTranslate[result.Error.Code.Value].Split(' ').Last();
                // Same rule as spot placement: translations ending in "is" or "равно" get the
                // exchange message's last word appended in the queued message only.
                if (errSubMessage is "is" or "равно")
                    errorHelp = _errorsRestApiTranslate[result.Error.Code.Value] + " " +
                                result.Error.Message!.Split(' ').Last();

                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {(errorHelp == string.Empty ? _errorsRestApiTranslate[result.Error.Code.Value] : errorHelp)}");
                // The order-error record uses the plain translation, and an empty id when no
                // client order id was supplied.
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message =
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {_errorsRestApiTranslate[result.Error.Code.Value]}",
                    Id = clientOrderId ?? string.Empty
                });
            }
            else
            {
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {result.Error.Message} ({result.Error.Code})");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message =
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {BitgetHelper.ToFormatSymbol(symbol)}], {result.Error.Message} ({result.Error.Code})",
                    Id = clientOrderId ?? string.Empty
                });
            }
        }
        else
        {
            var piq = new MessageModel
            {
                ActionName = "Place Order (Success)", ActionTime = DateTime.UtcNow,
                ExchangeName = "Bitget (Future)",
                Message = $@"Symbol: {symbol}, Side: {side}, " +
                          $@"Qty: {quantity}, ClientId: {clientOrderId}"
            };
            ConnectorLogger.WriteLog(piq);
        }

        // Returned in both branches; callers should check for null before using it.
        return result.Data;
    }

    /// <summary>
    /// Futures cancel by client order id with USDT as margin asset; success is silent and failures
    /// post a message plus an order-error record.
    /// </summary>
    public async Task CancelFutureOrderAsync(string symbol, string clientOrderId)
    {
        // Passes only the client id by name, leaving the exchange order id at the library default.
        var result = await _bitgetRest.FuturesApi.Trading.CancelOrderAsync(symbol, "USDT", clientOrderId: clientOrderId);
        
        if (!result.Success)
        {
            if (result.Error != null)
            {
                if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                {
                    _queueMessage.PostMessage(
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Error.Code.Value]}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message =
                            $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {_errorsRestApiTranslate[result.Error.Code.Value]}",
                        Id = clientOrderId
                    });
                }
                else
                {
                    _queueMessage.PostMessage(
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}");
                    _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                    {
                        Message =
                            $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)} [{LanguageModel.GetString(LanguageBinanceKeys.ErrorSymbolNameKey)}: {symbol}], {result.Error.Code}",
                        Id = clientOrderId
                    });
                }
            }
        }
    }

    /// <summary>
    /// Open futures orders for one symbol, or an empty sequence after posting any error.
    /// </summary>
    public async Task<IEnumerable<BitgetFuturesOrder>> GetOpenFutureOrdersAsync(string symbol)
    {
        var result = await _bitgetRest.FuturesApi.Trading.GetOpenOrdersAsync(symbol);

        if (result.Success) return result.Data;

        if (result.Error != null)
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {_errorsRestApiTranslate[result.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}, {result.Error.Code}");

        return Array.Empty<BitgetFuturesOrder>();
    }

    /// <summary>
    /// Trades for one symbol in the last 24 hours, measured from the current UTC time at the call.
    /// </summary>
    public async Task<IEnumerable<BitgetFuturesUserTrade>> GetUserFutureTradesAsync(string symbol)
    {
        // Start and end each read DateTime.UtcNow separately, so the window is about one day
        // ending now.
        var result = await _bitgetRest.FuturesApi.Trading.GetUserTradesAsync(symbol, startTime: DateTime.UtcNow.AddDays(-1), endTime: DateTime.UtcNow);

        if (result.Success) return result.Data;

        if (result.Error != null)
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {_errorsRestApiTranslate[result.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)}, {result.Error.Code}");

        return Array.Empty<BitgetFuturesUserTrade>();
    }

    /// <summary>
    /// Futures order history limited to the last day and a count of 20, as passed here.
    /// </summary>
    public async Task<IEnumerable<BitgetFuturesOrder>> GetFutureHistoryOrdersAsync(string symbol)
    {
        // The library wraps the list in another object, so the orders are read from Data.Data.
        var result = await _bitgetRest.FuturesApi.Trading.GetOrderHistoryAsync(symbol, DateTime.UtcNow.AddDays(-1),
            DateTime.UtcNow, 20);

        // A successful call whose inner list is null falls through; with no error object it
        // returns an empty sequence without posting.
        if (result.Success && result.Data.Data != null) return result.Data.Data;

        if (result.Error != null)
            if (result.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(result.Error.Code.Value))
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {_errorsRestApiTranslate[result.Error.Code.Value]}");
            else
                _queueMessage.PostMessage(
                    $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}, {result.Error.Code}");

        return Array.Empty<BitgetFuturesOrder>();
    }

    /// <summary>
    /// Queries the futures account once per symbol and margin asset pair, in input order, and
    /// collects the successes.
    /// </summary>
    public async Task<IEnumerable<BitgetFuturesAccountInfo?>> GetFutureBalanceAsync(
        IEnumerable<BalanceFutureModel> symbols)
    {
        var balanceList = new List<BitgetFuturesAccountInfo>();
        // Calls run one after another and are awaited in turn; an empty input returns an empty
        // list with no requests.
        foreach (var item in symbols)
        {
            // Each pair names the symbol and the asset its margin is held in, and both are sent
            // with the request.
            var balance =
                await _bitgetRest.FuturesApi.Account.GetAccountAsync(item.Symbol, item.MarginAsset);

            // A failed pair is skipped, so the result can be shorter than the input and its
            // positions do not line up with the input items.
            if (balance.Success)
            {
                balanceList.Add(balance.Data);
            }
            else if (balance.Error != null)
            {
                if (balance.Error.Code.HasValue && _errorsRestApiTranslate.ContainsKey(balance.Error.Code.Value))
                    _queueMessage.PostMessage(
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)} {item.Symbol}, {_errorsRestApiTranslate[balance.Error.Code.Value]}");
                else
                    _queueMessage.PostMessage(
                        $"{_futureClassCode}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)} {item.Symbol}, {balance.Error.Code}");
            }
        }

        // Returns the accumulated list even when every request failed, in which case it is empty.
        return balanceList;
    }

    #endregion
}
