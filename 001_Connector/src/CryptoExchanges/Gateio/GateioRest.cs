/*
 * Wraps a Gate.io REST client for spot and perpetual futures trading. It covers market data
 * (symbol lists, order books, candles), account data (orders, trades, balances, positions, user
 * id) and order placement and cancellation. Most methods make one library call and return its data
 * on success. On failure they post localized text, prefixed with the market's class code, to the
 * shared QueueMessage, and return an empty object, an empty list or zero instead of throwing.
 * Order placement and cancellation failures also post an error-order message keyed by the order's
 * id, while the two candle methods return a ResultRequest carrying the error text instead.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Gateio.Models;
using Connector.Logger;
using Connector.Logger.Models;
using Connector.Models;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Interfaces;
using CryptoExchange.Net.Objects;
using PRIVALIN.Resources;
using GateIoConnector.Gateio.Net.Clients;
using GateIoConnector.Gateio.Net.Enums;
using GateIoConnector.Gateio.Net.Objects.Models.Rest;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.Spot;
using CryptoCon.Gateio.Gateio.Net.Enums;

#endregion

namespace Connector.CryptoExchanges.Gateio;

public class GateioRest
{
    /// <summary>
    /// Built by either constructor and used by every request method; the spot and futures sections
    /// of the client carry separate options.
    /// </summary>
    private GateioClient? _gateioClient;
    /// <summary>
    /// Supplies the class-code prefix for every posted error message; only the keyed constructor
    /// sets it.
    /// </summary>
    private readonly TypeMarket _typeMarket;
    /// <summary>
    /// Shared sink for user-facing error text and for per-order failure results; every non-candle
    /// method reports through it.
    /// </summary>
    private readonly QueueMessage _queueMessage;
    /// <summary>
    /// Maps exchange error message text to replacement text; when the raw message is a key, the
    /// mapped text is posted instead of the raw message. FillErrorsDictionary is the only place it
    /// is assigned.
    /// </summary>
    private Dictionary<string, string> _errors = null!;

    /// <summary>
    /// Builds an authenticated client for trading and account calls, with client-side rate limits
    /// on both the spot and the futures API.
    /// </summary>
    public GateioRest(string key, string secret, TypeMarket typeMarket, QueueMessage queueMessage)
    {
        _typeMarket = typeMarket;
        _queueMessage = queueMessage;
        // Fills the error map before the client exists, so every later request sees an initialized
        // dictionary.
        FillErrorsDictionary();
        // AutoTimestamp keeps a server-time offset for signed requests, and the offset is
        // recalculated each minute. Each AddPartialEndpointLimit rule caps requests whose path
        // contains the given fragment to a count per window. For example, "/spot/orders" allows 10
        // per second, while "/spot/my_trades" allows 200 per 11 seconds, about 18 per second.
        _gateioClient = new GateioClient(new GateioClientOptions
        {
            ApiCredentials = new ApiCredentials(key, secret),
            SpotApiOptions = new RestApiClientOptions
            {
                AutoTimestamp = true,
                TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                RateLimiters = new List<IRateLimiter>
                {
                    new RateLimiter()
                                  .AddPartialEndpointLimit("/spot/orders", 10, TimeSpan.FromSeconds(1))
                                  .AddPartialEndpointLimit("/spot/my_trades", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/wallet/total_balance", 80, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/spot/currency_pairs", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/spot/tickers", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/spot/candlesticks", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/spot/order_book", 200, TimeSpan.FromSeconds(11))
                }
            },
            PerpetualFuturesApiOptions = new RestApiClientOptions
            {
                AutoTimestamp = true,
                TimestampRecalculationInterval = TimeSpan.FromMinutes(1),
                RateLimiters = new List<IRateLimiter>
                {
                    new RateLimiter()
                                  .AddPartialEndpointLimit("/my_trades", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/positions", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/orders", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/wallet/fee", 80, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/contracts", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/candlesticks", 200, TimeSpan.FromSeconds(11))
                                  .AddPartialEndpointLimit("/order_book", 200, TimeSpan.FromSeconds(11))
                }
            }
        });
    }

    /// <summary>
    /// Builds a client without API credentials and with a two-minute request timeout, suited to
    /// public market-data calls. _typeMarket is not assigned here and keeps its default value, so
    /// error prefixes come from that default.
    /// </summary>
    public GateioRest(QueueMessage queueMessage)
    {
        _gateioClient = new GateioClient(new GateioClientOptions
        {
            RequestTimeout = TimeSpan.FromMinutes(2)
        });

        _queueMessage = queueMessage;
        FillErrorsDictionary();
    }

    /// <summary>
    /// Creates the error map with no entries, so posted messages carry the exchange's own error
    /// text unless entries are added here.
    /// </summary>
    private void FillErrorsDictionary()
    {
        _errors = new Dictionary<string, string>
        {
        };
    }

    /// <summary>
    /// Returns spot symbol details, trying up to 10 times with a 500 ms pause after each failure.
    /// At worst this means 10 requests plus 5 seconds of waiting before an empty list comes back.
    /// Callers cannot tell an empty list from repeated failure.
    /// </summary>
    public async Task<List<SymbolDetails>> GetSpotTickersAsync()
    {
        for (int i = 0; i < 10; i++)
        {
            WebCallResult<IEnumerable<SymbolDetails>> symbolResult = await _gateioClient.SpotApi.ExchangeData.GetSymbolsDetailsAsync();
            if (symbolResult.Success)
            {
                return symbolResult.Data.ToList();
            }

            // Each failed attempt is logged and posted separately, so 10 failures produce 10 log
            // entries and 10 queue messages.
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Symbols (Error)",
                ExchangeName = "Gateio (Spot)",
                ActionTime = DateTime.UtcNow,
                Message = "Gateio symbols"
            });
            _queueMessage.PostMessage(_errors.ContainsKey(symbolResult.Error?.Message)
                                          ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {_errors[symbolResult.Error?.Message]}"
                                          : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {symbolResult.Error?.Message}");
            // The pause also runs after the tenth failure, just before the loop ends.
            await Task.Delay(500);
        }

        // Reached only after all 10 attempts fail.
        return new List<SymbolDetails>();
    }

    /// <summary>
    /// Same retry scheme as GetSpotTickersAsync: 10 tries with a 500 ms pause after each failure.
    /// It lists every perpetual contract for the given settle currency.
    /// </summary>
    public async Task<List<PerpetualFuturesContract>> GetPerpetualFuturesTickersAsync(Settle settle)
    {
        for (int i = 0; i < 10; i++)
        {
            WebCallResult<IEnumerable<PerpetualFuturesContract>> symbolResult = await _gateioClient.PerpetualFuturesApi.ExchangeData.GetAllPerpetualFuturesContractsAsync(settle);
            if (symbolResult.Success)
            {
                return symbolResult.Data.ToList();
            }

            // The log entry names "Gateio (Future)" so futures failures can be told apart from
            // spot ones in the log.
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Symbols (Error)",
                ExchangeName = "Gateio (Future)",
                ActionTime = DateTime.UtcNow,
                Message = "Gateio symbols"
            });
            _queueMessage.PostMessage(_errors.ContainsKey(symbolResult.Error?.Message)
                                          ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {_errors[symbolResult.Error?.Message]}"
                                          : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveTickerKey)}, {symbolResult.Error?.Message}");
            await Task.Delay(500);
        }

        return new List<PerpetualFuturesContract>();
    }

    /// <summary>
    /// Requests a spot order book snapshot with depth 50 for the instrument's ShortName. Failure
    /// text shows the instrument's Symbol, so the two names may differ.
    /// </summary>
    public async Task<GateioOrderBookSpot> SpotOrderBookSnapshot(BelbeNor.AvalibleInstrumentsModel symbol)
    {
        WebCallResult<GateioOrderBookSpot> res =
            await _gateioClient.SpotApi.ExchangeData.GetOrderBookAsync(symbol.ShortName, 50);
        if (res.Success)
        {
            return res.Data;
        }

        _queueMessage.PostMessage(_errors.ContainsKey(res.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorOrderBookKey)} {symbol.Symbol}: {_errors[res.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorOrderBookKey)} {symbol.Symbol}: {res.Error?.Message}");
        // A new, empty book is returned on failure, so callers should check its contents rather
        // than expect null.
        return new GateioOrderBookSpot();
    }

    /// <summary>
    /// Requests the full-depth futures book (OrderBookLevel.All) for the instrument's ShortName
    /// under the given settle currency, with a single attempt and no retry.
    /// </summary>
    public async Task<PerpetualFuturesOrderBook> FuturesOrderBookSnapshot(BelbeNor.AvalibleInstrumentsModel symbol, Settle settle)
    {
        WebCallResult<PerpetualFuturesOrderBook> result =
            await _gateioClient.PerpetualFuturesApi.ExchangeData.GetPerpetualFuturesOrderBookAsync(symbol.ShortName, settle, null, OrderBookLevel.All);
        if (result.Success)
        {
            return result.Data;
        }

        _queueMessage.PostMessage(_errors.ContainsKey(result.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorOrderBookKey)} {symbol.Symbol}: {_errors[result.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorOrderBookKey)} {symbol.Symbol}: {result.Error?.Message}");
        // As with the spot book, failure yields a default-constructed book and never null.
        return new PerpetualFuturesOrderBook();
    }

    /// <summary>
    /// Lists spot orders filtered by status; the symbol may be null and is passed to the library as
    /// given.
    /// </summary>
    public async Task<List<GateioSpotOrder>> GetSpotOrdersAsync(string? symbol, OrderStatus status)
    {
        WebCallResult<IEnumerable<GateioSpotOrder>> ordersResult = await _gateioClient.SpotApi.Trading.GetOrdersAsync(symbol, status);

        if (ordersResult.Success)
        {
            return ordersResult.Data.ToList();
        }

        _queueMessage.PostMessage(_errors.ContainsKey(ordersResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveAllOrdersKey)} {symbol}, {_errors[ordersResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveAllOrdersKey)} {symbol}, {ordersResult.Error?.Message}");
        // Failure and "no orders" both come back as an empty list; only the queued message tells
        // them apart.
        return new List<GateioSpotOrder>();
    }

    /// <summary>
    /// Futures counterpart of GetSpotOrdersAsync, which also needs the settle currency to choose
    /// the futures account.
    /// </summary>
    public async Task<List<PerpetualFuturesOrder>> GetFuturesOrdersAsync(string? symbol, Settle settle, OrderStatus status)
    {
        WebCallResult<IEnumerable<PerpetualFuturesOrder>> ordersResult = await _gateioClient.PerpetualFuturesApi.Trading.GetUserOrdersAsync(symbol, settle, status);

        if (ordersResult.Success)
        {
            return ordersResult.Data.ToList();
        }

        _queueMessage.PostMessage(_errors.ContainsKey(ordersResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveAllOrdersKey)} {symbol}, {_errors[ordersResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveAllOrdersKey)} {symbol}, {ordersResult.Error?.Message}");
        return new List<PerpetualFuturesOrder>();
    }

    /// <summary>
    /// Fetches the user's spot trades, optionally limited to one symbol; with no symbol the error
    /// text ends with an empty symbol.
    /// </summary>
    public async Task<List<UserTrade>> GetSpotUserTradesAsync(string? symbol = null)
    {
        WebCallResult<IEnumerable<UserTrade>> dealsResult = await _gateioClient.SpotApi.Trading.GetUserTradesAsync(symbol);

        if (dealsResult.Success)
        {
            return dealsResult.Data.ToList();
        }

        _queueMessage.PostMessage(_errors.ContainsKey(dealsResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {symbol}, {_errors[dealsResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {symbol}, {dealsResult.Error?.Message}");
        return new List<UserTrade>();
    }

    /// <summary>
    /// Fetches futures trade history for one settle currency; the symbol filter is optional, as on
    /// the spot side.
    /// </summary>
    public async Task<List<PerpetualFuturesUserTrade>> GetFuturesUserTradesAsync(Settle settle, string? symbol = null)
    {
        WebCallResult<IEnumerable<PerpetualFuturesUserTrade>> dealsResult = await _gateioClient.PerpetualFuturesApi.Trading.GetUserTradesHistoryAsync(settle, symbol);

        if (dealsResult.Success)
        {
            return dealsResult.Data.ToList();
        }

        _queueMessage.PostMessage(_errors.ContainsKey(dealsResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {symbol}, {_errors[dealsResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveDealsKey)} {symbol}, {dealsResult.Error?.Message}");
        return new List<PerpetualFuturesUserTrade>();
    }

    /// <summary>
    /// Returns spot balances for the requested currencies, or a new empty SpotBalance when the call
    /// fails.
    /// </summary>
    public async Task<SpotBalance> GetSpotBalanceAsync(BalanceCurrencies currencies)
    {
        WebCallResult<SpotBalance> balanceResult = await _gateioClient.SpotApi.Account.GetBalancesAsync(currencies);

        if (balanceResult.Success)
        {
            return balanceResult.Data;
        }

        _queueMessage.PostMessage(_errors.ContainsKey(balanceResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errors[balanceResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {balanceResult.Error?.Message}");
        return new SpotBalance();
    }

    /// <summary>
    /// Takes the futures account object from the library's account-fee call for the given settle
    /// currency. Failure returns a default PerpetualFuturesAccount.
    /// </summary>
    public async Task<PerpetualFuturesAccount> GetFuturesBalanceAsync(Settle settle)
    {
        WebCallResult<PerpetualFuturesAccount> balanceResult = await _gateioClient.PerpetualFuturesApi.Account.GetFuturesAccountFeeAsync(settle);

        if (balanceResult.Success)
        {
            return balanceResult.Data;
        }

        _queueMessage.PostMessage(_errors.ContainsKey(balanceResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {_errors[balanceResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceiveBalanceKey)}, {balanceResult.Error?.Message}");
        return new PerpetualFuturesAccount();
    }

    /// <summary>
    /// Lists all open futures positions under one settle currency; failure returns an empty list.
    /// </summary>
    public async Task<List<PerpetualFuturesPosition>> GetFuturesPositionsAsync(Settle settle)
    {
        WebCallResult<IEnumerable<PerpetualFuturesPosition>> positionsResult = await _gateioClient.PerpetualFuturesApi.Trading.GetListAllUserPositionsAsync(settle);

        if (positionsResult.Success)
        {
            return positionsResult.Data.ToList();
        }

        _queueMessage.PostMessage(_errors.ContainsKey(positionsResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {_errors[positionsResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorReceivePositionsKey)}, {positionsResult.Error?.Message}");
        return new List<PerpetualFuturesPosition>();
    }

    /// <summary>
    /// Reads the account's user id from the personal trading fee response.
    /// </summary>
    public async Task<long> GetUserIdAsync()
    {
        WebCallResult<PersonalTradingFee> userIdResult = await _gateioClient.PerpetualFuturesApi.Account.GetPersonalTradingFeeAsync();

        if (userIdResult.Success)
        {
            // A missing UserId maps to 0, which is the same value returned on failure, so 0 means
            // "no id obtained" in both cases.
            return userIdResult.Data.UserId ?? 0;
        }

        _queueMessage.PostMessage(_errors.ContainsKey(userIdResult.Error?.Message)
                                      ? $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorUserIDKey)}, {_errors[userIdResult.Error?.Message]}"
                                      : $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorUserIDKey)}, {userIdResult.Error?.Message}");
        return 0;
    }

    /// <summary>
    /// Places a spot order and reports only failures; a successful order result is discarded and
    /// the caller learns nothing back. A null price is passed through to the library, as for market
    /// orders.
    /// </summary>
    public async Task PlaceSpotOrderAsync(string symbol, OrderSide orderside, OrderType orderType, TimeInForce timeInForce, decimal quantity, string clientId, decimal? price = null)
    {
        WebCallResult<GateioSpotOrder> orderResult = await _gateioClient.SpotApi.Trading.PlaceOrderAsync(symbol, orderside, quantity, orderType, timeInForce, clientId, price);

        if (!orderResult.Success)
        {
            // Both branches post the same two messages and differ only in whether the mapped or
            // the raw error text is used.
            if (_errors.ContainsKey(orderResult.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {symbol}, {_errors[orderResult.Error?.Message]}");
                // The error-order message carries clientId as its Id, so a listener can match the
                // failure to the order it submitted.
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {symbol}, {_errors[orderResult.Error?.Message]}",
                    Id = clientId
                });
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {symbol}, {orderResult.Error?.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {symbol}, {orderResult.Error?.Message}",
                    Id = clientId
                });
            }

            // Written after the queue messages. The log entry records symbol, client id and side
            // but not the error text, which goes only to the queue.
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Place Order (Error)",
                ActionTime = DateTime.UtcNow,
                ExchangeName = "Gateio (Spot)",
                Message = $"Symbol: {symbol}, " +
                          $"ClientOrderId: {clientId ?? string.Empty}, " +
                          $"Side: {orderside}"
            });
        }
    }

    /// <summary>
    /// Places a futures order whose settle currency is derived from the contract name by
    /// GateioWrapper.GetSettle, not passed in. The size is a signed long count and text carries the
    /// client order id. The nulls fill library parameters this method does not expose.
    /// </summary>
    public async Task PlaceFuturesOrderAsync(string contract, OrderSide side, long size, TimeInForce? timeInForce = null, string? text = null, decimal? price = null)
    {
        WebCallResult<PerpetualFuturesOrder> orderResult = await _gateioClient.PerpetualFuturesApi.Trading.PlaceOrderAsync(contract, side, size, GateioWrapper.GetSettle(contract), null, price, null, null, timeInForce, text);

        if (!orderResult.Success)
        {
            if (_errors.ContainsKey(orderResult.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {contract}, {_errors[orderResult.Error?.Message]}");
                // Id is set to text, so a failed order with no text produces an error-order
                // message with a null Id.
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {contract}, {_errors[orderResult.Error?.Message]}",
                    Id = text
                });
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {contract}, {orderResult.Error?.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorPlaceOrderKey)} {contract}, {orderResult.Error?.Message}",
                    Id = text
                });
            }

            // The log entry substitutes an empty string when text is null, unlike the queue
            // message above.
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Place Order (Error)",
                ActionTime = DateTime.UtcNow,
                ExchangeName = "Gateio (Futures)",
                Message = $"Symbol: {contract}, " +
                          $"ClientOrderId: {text ?? string.Empty}, " +
                          $"Side: {side}"
            });
        }
    }

    /// <summary>
    /// Cancels a spot order by exchange order id. Failures post a general message and an
    /// error-order message keyed by orderId; unlike placement, nothing is written to the connector
    /// log.
    /// </summary>
    public async Task CancelSpotOrderAsync(string? symbol, string orderId)
    {
        WebCallResult<GateioSpotOrder> orderResult = await _gateioClient.SpotApi.Trading.CancelOrderAsync(symbol, orderId);

        if (!orderResult.Success)
        {
            if (_errors.ContainsKey(orderResult.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[orderResult.Error?.Message]}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[orderResult.Error?.Message]}",
                    Id = orderId
                });
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {orderResult.Error?.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {orderResult.Error?.Message}",
                    Id = orderId
                });
            }
        }
    }

    /// <summary>
    /// Cancels a futures order by id within one settle currency, with the same reporting as the
    /// spot cancel.
    /// </summary>
    public async Task CancelFuturesOrderAsync(string orderId, Settle settle)
    {
        WebCallResult<PerpetualFuturesOrder> orderResult = await _gateioClient.PerpetualFuturesApi.Trading.CancelOrderAsync(orderId, settle);

        if (!orderResult.Success)
        {
            if (_errors.ContainsKey(orderResult.Error?.Message))
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[orderResult.Error?.Message]}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {_errors[orderResult.Error?.Message]}",
                    Id = orderId
                });
            }
            else
            {
                _queueMessage.PostMessage($"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {orderResult.Error?.Message}");
                _queueMessage.PostErrorOrderMessage(new TransactionOrderResultModel
                {
                    Message = $"{_typeMarket.GetClassCode()}: {LanguageModel.GetString(LanguageBaseKeys.ErrorCancelOrderKey)}, {orderResult.Error?.Message}",
                    Id = orderId
                });
            }
        }
    }

    /// <summary>
    /// Fetches spot candles between from and to and converts each kline to a CandleModel. Decimal
    /// prices and volume become doubles, which can lose precision on values with many digits. The
    /// library's third argument is passed as null.
    /// </summary>
    public async Task<ResultRequest<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>>> GetSpotKlinesAsync(string symbol, KlineInterval interval, DateTime? from = null, DateTime? to = null, int limit = 100)
    {
        WebCallResult<IEnumerable<GateioKline>> result = await _gateioClient.SpotApi.ExchangeData.GetKlinesAsync(symbol, interval, null, from, to);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>>
            {
                Success = true,
                Data = result.Data.Select(x =>
                {
                    return new BelbeNor.Models.TimeFrameTransformModel.CandleModel
                    {
                        Close = Convert.ToDouble(x.ClosePrice),
                        High = Convert.ToDouble(x.HighPrice),
                        Open = Convert.ToDouble(x.OpenPrice),
                        Low = Convert.ToDouble(x.LowPrice),
                        Volume = Convert.ToDouble(x.Volume),
                        TradeDateTime = x.OpenTime.GetValueOrDefault()
                    };
                }).ToList()
            };
        }

        // Unlike the other methods, no queue message is posted here. The caller receives Success =
        // false and the library error text, or an empty string when no error object is present.
        return new ResultRequest<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>>
        {
            Success = false,
            Message = result.Error != null ? result.Error.Message : string.Empty
        };
    }

    /// <summary>
    /// Futures counterpart of GetSpotKlinesAsync for one settle currency, returning the same
    /// success-or-message ResultRequest.
    /// </summary>
    public async Task<ResultRequest<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>>> GetFuturesKlinesAsync(string symbol,
                                                                                                                              Settle settle,
                                                                                                                              PerpetualFuturesKlineInterval interval,
                                                                                                                              DateTime? from = null,
                                                                                                                              DateTime? to = null,
                                                                                                                              int limit = 100)
    {
        // Arguments go in the library's order (symbol, settle, from, to, an unset parameter,
        // interval), which differs from this method's own parameter order.
        WebCallResult<IEnumerable<PerpetualFuturesKline>> result = await _gateioClient.PerpetualFuturesApi.ExchangeData.GetPerpetualFuturesCandlesticksAsync(symbol, settle, from, to, null, interval);
        if (result.Success)
        {
            return new ResultRequest<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>>
            {
                Success = true,
                Data = result.Data.Select(x =>
                {
                    return new BelbeNor.Models.TimeFrameTransformModel.CandleModel
                    {
                        Close = Convert.ToDouble(x.Close),
                        High = Convert.ToDouble(x.High),
                        Open = Convert.ToDouble(x.Open),
                        Low = Convert.ToDouble(x.Low),
                        Volume = Convert.ToDouble(x.Volume),
                        TradeDateTime = x.Time.GetValueOrDefault()
                    };
                }).ToList()
            };
        }

        // Failure is returned to the caller rather than posted to the queue, carrying the library
        // error text or an empty string.
        return new ResultRequest<IEnumerable<BelbeNor.Models.TimeFrameTransformModel.CandleModel>>
        {
            Success = false,
            Message = result.Error != null ? result.Error.Message : string.Empty
        };
    }
}
