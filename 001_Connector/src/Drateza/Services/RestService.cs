/*
 * Wraps an Invia REST client so that account, market-data and trading calls all return a common
 * `InviaAlgoResultRequest` shape. Each method sends one request, passing the account and a JWT
 * taken from the shared `JwtService`. It then checks `Success`: on success it maps the response,
 * mostly decimals converted to doubles, into connector models; on failure it returns `IsSuccess =
 * false` with the client's error message. The service's client and its credentials are set up only
 * in the constructor.
 */
using Invia.Net.Clients;
using Invia.Net.Enums;
using Invia.Net.Objects;
using Invia.Net.Objects.Models.Rest;
using Connector.Drateza.Enums;
using Connector.Drateza.Interfaces;
using Connector.Drateza.Models;

namespace Connector.Drateza.Services;

public class RestService : IRestService
{
    /// <summary>
    /// Created once per service, so every call goes through the same client and its configured
    /// credentials.
    /// </summary>
    private readonly InviaRestClient _restClient;
    private readonly JwtService _jwtService;

    public RestService(JwtService jwtService)
    {
        _jwtService = jwtService;
        // Credentials take the token and account as they stand at construction time, while each
        // request also receives `GetJwtToken()` separately. `OutputOriginalData` asks the client
        // to keep the raw response text alongside the parsed data.
        var inviaOption = new InviaClientOptions
        {
            ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(_jwtService.Token, _jwtService.Account),
            OutputOriginalData = true
        };
        _restClient = new InviaRestClient(inviaOption);
    }

    public async Task<InviaAlgoResultRequest<InviaAlgoBalance>> GetBalanceAsync(InviaExchange exchange, CancellationToken token = default)
    {
        // The balance returned reads `All` from portfolio evaluation, `Available` from buying
        // power and `Frozen` from initial margin. Per-currency `Available` and `Total` both come
        // from the same `Quantity`, so they are always equal.
        var result = await _restClient.Api.Account.GetBalancesAsync(exchange, _jwtService.Account, _jwtService.GetJwtToken(), ct: token);
        if (result.Success)
        {
            return new InviaAlgoResultRequest<InviaAlgoBalance>
            {
                IsSuccess = true,
                Data = new InviaAlgoBalance
                {
                    All = (double) result.Data.PortfolioEvaluation,
                    Available = (double) result.Data.BuyingPower,
                    Frozen = (double) result.Data.InitialMargin,
                    Currencies = result.Data.Currencies.Select(x => new InviaAlgoBalanceCurrency
                    {
                        Asset = x.Currency,
                        Available = (double) x.Quantity,
                        Total = (double) x.Quantity
                    }).ToList()
                }
            };
        }
        return new InviaAlgoResultRequest<InviaAlgoBalance>
        {
            IsSuccess = false,
            Message = result.Error?.Message ?? string.Empty
        };
    }

    public async Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoKline>>> GetCandlesAsync(string symbol,
        InviaExchange exchange,
        InviaKlineInterval interval,
        DateTime startTime,
        DateTime endTime,
        int? limit = null,
        CancellationToken ct = default)
    {
        // `limit` and the time window pass through unchanged, so the server decides how an absent
        // limit is treated.
        var result = await _restClient.Api.ExchangeData.GetKlinesAsync(symbol, exchange, interval, startTime,
            endTime, _jwtService.GetJwtToken(), limit, ct);
        if (result.Success)
        {
            return new InviaAlgoResultRequest<IEnumerable<InviaAlgoKline>>
            {
                IsSuccess = true,
                Data = result.Data.Klines.Select(x => new InviaAlgoKline
                {
                    Close = (double)x.Close,
                    High = (double)x.High,
                    Low = (double)x.Low,
                    Open = (double)x.Open,
                    Volume = (double)x.Volume!.Value,
                    Time = x.Time
                }).ToList()
            };
        }
        // Unlike the other methods, the failure `Message` here is not defaulted to an empty string
        // and can be null.
        return new InviaAlgoResultRequest<IEnumerable<InviaAlgoKline>> { IsSuccess = false, Message = result.Error?.Message };
    }

    public async Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoOrder>>> GetOrdersAsync(InviaExchange exchange, CancellationToken token = default)
    {
        var result =
            await _restClient.Api.Account.GetUserOrdersAsync(exchange, _jwtService.Account, _jwtService.GetJwtToken(), ct: token);
        if (result.Success)
        {
            return new InviaAlgoResultRequest<IEnumerable<InviaAlgoOrder>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new InviaAlgoOrder
                {
                    Board = x.Board,
                    Portfolio = x.Portfolio,
                    Symbol = x.Symbol,
                    ClientOrderId = x.Comment,
                    OrderId = x.Id,
                    CreatedTime = x.TransactionTime,
                    Price = x.OrderType == InviaOrderType.Limit
                        ? Convert.ToDouble(x.Price)
                        : Convert.ToDouble(x.Price / x.QuantityUnits),
                    Quantity = Convert.ToDouble(x.Quantity),
                    QuantityRemaining = Convert.ToDouble(x.Quantity - x.Filled),
                    Side = x.Side,
                    Status = x.Status
                }).ToList()
            };
        }
        return new InviaAlgoResultRequest<IEnumerable<InviaAlgoOrder>>
        {
            IsSuccess = false,
            Message = result.Error?.Message ?? string.Empty
        };
    }

    public async Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoPosition>>> GetPositionsAsync(InviaExchange exchange,
        CancellationToken token = default)
    {
        var result =
            await _restClient.Api.Account.GetPositionsAsync(exchange, _jwtService.Account,
                _jwtService.GetJwtToken(), ct: token);
        if (result.Success)
        {
            return new InviaAlgoResultRequest<IEnumerable<InviaAlgoPosition>>
            {
                IsSuccess = true,
                Data = result.Data.Where(x => x.Symbol != "RUB").Select(x => new InviaAlgoPosition
                {
                    Quantity = Convert.ToDouble(x.Quantity),
                    Symbol = x.Symbol,
                    Portfolio = x.Portfolio,
                }).ToList()
            };
        }
        return new InviaAlgoResultRequest<IEnumerable<InviaAlgoPosition>>
        {
            IsSuccess = false,
            Message = result.Error?.Message ?? string.Empty
        };
    }

    public async Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoExchangeInfo>>> GetTickersAsync(
        int? limit = null,
        CancellationToken ct = default)
    {
        var result = await _restClient.Api.ExchangeData.GetExchangeInfoAsync(_jwtService.GetJwtToken(), limit:limit, ct: ct);
        // On failure this returns early, before any mapping.
        if(!result.Success)
            return new InviaAlgoResultRequest<IEnumerable<InviaAlgoExchangeInfo>>
            {
                IsSuccess = false,
                Message = result.Error?.Message ?? string.Empty
            };
        var exchangeInfos = new List<InviaAlgoExchangeInfo>();

        exchangeInfos.AddRange(result.Data.Select(x => new InviaAlgoExchangeInfo
        {
            BaseAsset = x.Symbol,
            QuoteAsset = x.Currency,
            Symbol = x.Symbol,
            LotSize = (double)x.LotSize,
            AccuracyLostSize = BitConverter.GetBytes(decimal.GetBits((decimal)Convert.ToDouble(x.LotSize))[3])[2],
            PriceStep = (double)x.PriceStep,
            AccuracyPrice = BitConverter.GetBytes(decimal.GetBits((decimal)Convert.ToDouble(x.MinStep))[3])[2],
            MinStep = (double)x.MinStep,
            Isin = x.Isin,
            Board = x.Board,
            MarginBuy = (double)x.MarginBuy,
            MarginSell = (double)x.MarginSell,
            PriceMax = (double)x.PriceMax,
            PriceMin = (double)x.PriceMin,
            PriceMultiplier = (double)x.PriceMultiplier,
            Volatility = (double)x.Volatility,
            TradingStatus = x.TradingStatus,
            Exchange = x.Exchange.ToString(),
            IsTrade = x.TradingStatus == InviaTradingStatus.TradingNormal,
            DateExpire = x.Cancellation
        }));

        return new InviaAlgoResultRequest<IEnumerable<InviaAlgoExchangeInfo>>
        {
            IsSuccess = true,
            Data = exchangeInfos
        };
    }

    public async Task<InviaAlgoResultRequest<IEnumerable<InviaAlgoUserTrade>>> GetUserTradesAsync(InviaExchange exchange,
        CancellationToken token = default)
    {
        var result =
            await _restClient.Api.Account.GetUserTradesAsync(exchange, _jwtService.Account,
                _jwtService.GetJwtToken(), ct: token);
        if (result.Success)
        {
            return new InviaAlgoResultRequest<IEnumerable<InviaAlgoUserTrade>>
            {
                IsSuccess = true,
                Data = result.Data.Select(x => new InviaAlgoUserTrade
                {
                    Board = x.Board,
                    OrderId = x.OrderId,
                    TradeId = x.Id,
                    Price = Convert.ToDouble(x.Price),
                    Quantity = Convert.ToDouble(x.Quantity),
                    Portfolio = GetAccount(),
                    Symbol = x.Symbol,
                    Timestamp = x.Date,
                    Side = x.Side == InviaSide.Buy ? InviaDirection.Buy : InviaDirection.Sell
                }).ToList()
            };
        }
        return new InviaAlgoResultRequest<IEnumerable<InviaAlgoUserTrade>>
        {
            IsSuccess = false,
            Message = result.Error?.Message ?? string.Empty
        };
    }

    public async Task<InviaAlgoResultRequest<bool>> PlaceOrderAsync(string symbol,
        string instrumentGroup,
        InviaSide side,
        InviaOrderType typeOrder,
        decimal quantity,
        InviaTimeInForce timeInForce,
        decimal? price = null,
        string? clientOrderId = null,
        CancellationToken token = default)
    {
        // Only `Limit` takes this branch; every other order type is sent as a market order below.
        if (typeOrder == InviaOrderType.Limit)
        {
            // The instrument is always sent with exchange MCX, whatever exchange the other methods
            // were given. When `clientOrderId` is null, each `??` expression calls
            // `Guid.NewGuid()` on its own.
            var result = await _restClient.Api.Trading.PlaceLimitOrderAsync(_jwtService.GetJwtToken(), clientOrderId ?? Guid.NewGuid().ToString(), new InviaLimitOrderRequest
            {
                Instrument = new InviaOrderInstrument
                {
                    Symbol = symbol,
                    Exchange = InviaExchange.MCX,
                    InstrumentGroup = instrumentGroup
                },
                User = new InviaOrderUser { Portfolio = _jwtService.Account },
                Side = side,
                Price = price.GetValueOrDefault(),
                Quantity = quantity,
                TimeInForce = timeInForce,
                Comment = clientOrderId ?? Guid.NewGuid().ToString()
            }, token);
            // A successful call with null data is still reported as a failure.
            if (!result.Success || result.Data == null)
            {
                return new InviaAlgoResultRequest<bool>
                {
                    IsSuccess = false,
                    Data = false,
                    Message = result.Error?.Message ?? string.Empty
                };
            }

            return new InviaAlgoResultRequest<bool>
            {
                IsSuccess = true,
                Data = true
            };
        }

        // Market orders carry no price; the request otherwise mirrors the limit branch.
        var resultMarket = await _restClient.Api.Trading.PlaceMarketOrderAsync(_jwtService.GetJwtToken(),
            clientOrderId ?? Guid.NewGuid().ToString(), new InviaMarketOrderRequest
            {
                Instrument = new InviaOrderInstrument
                {
                    Symbol = symbol,
                    Exchange = InviaExchange.MCX,
                    InstrumentGroup = instrumentGroup
                },
                User = new InviaOrderUser { Portfolio = _jwtService.Account },
                Side = side,
                Quantity = quantity,
                TimeInForce = timeInForce,
                Comment = clientOrderId ?? Guid.NewGuid().ToString()
            }, token);
        // The same rule as the limit branch applies: success needs both `Success` and non-null
        // data.
        if (!resultMarket.Success || resultMarket.Data == null)
        {
            return new InviaAlgoResultRequest<bool>
            {
                IsSuccess = false,
                Data = false,
                Message = resultMarket.Error?.Message ?? string.Empty
            };
        }

        return new InviaAlgoResultRequest<bool>
        {
            IsSuccess = true,
            Data = true
        };
    }

    public async Task<InviaAlgoResultRequest<bool>> CancelOrderAsync(InviaExchange exchange, long orderId,
        CancellationToken token = default)
    {
        // The order is cancelled in the service's own account on the given exchange. The `false`
        // argument is passed unchanged on every call.
        var result =
            await _restClient.Api.Trading.CancleOrderAsync(orderId, _jwtService.Account, exchange, false, _jwtService.GetJwtToken(),
                token);
        if (result.Success)
        {
            return new InviaAlgoResultRequest<bool>
            {
                IsSuccess = true,
                Data = true
            };
        }
        return new InviaAlgoResultRequest<bool>
        {
            IsSuccess = false,
            Message = result.Error?.Message ?? string.Empty
        };
    }
    
    public string GetToken()
    {
        // Returns the `JwtService`'s current `Token`, not the result of `GetJwtToken()`.
        return _jwtService.Token;
    }

    public string GetAccount()
    {
        // This value is also used as the portfolio in `GetUserTradesAsync`.
        return _jwtService.Account;
    }
}
