/*
 * Wraps an AlorRestClient so that callers get account, market-data and trading results as
 * AlorAlgoResultRequest objects with plain double fields, rather than library response types.
 * Every public method follows one path: it calls one endpoint (GetTickersAsync calls three in
 * turn), passes the account and a JWT fetched from the shared JwtService, and checks Success. On
 * success it maps the data into the connector's own models and materialises it with ToList. On
 * failure it returns IsSuccess false with the error text. The JwtService given to the constructor
 * is the only shared state, and it supplies both the credentials and the per-call tokens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Alor.Net.Clients;
using Alor.Net.Enums;
using Alor.Net.Objects;
using Alor.Net.Objects.Models.Rest;
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using Connector.Alor.Interfaces;
using Connector.Alor.Models;
using System.Collections.Generic;
using System.Linq;
using Connector.Alor.Enums;

namespace Connector.Alor.Services
{
    /// <summary>
    /// Implements IRestService. It keeps no state of its own beyond the client and the JwtService,
    /// so it can serve concurrent calls as far as those two allow.
    /// </summary>
    public class RestService: IRestService
    {
        private readonly AlorRestClient _restClient;
        private readonly JwtService _jwtService;

        /// <summary>
        /// Builds the client once, with credentials from the service's Token and Account. The
        /// two-minute timeout applies to every request. OutputOriginalData asks the library to keep
        /// the raw response text alongside the parsed data.
        /// </summary>
        public RestService(JwtService jwtService)
        {
            _jwtService = jwtService;

            var options = new AlorClientOptions();
            options.ApiCredentials = new ApiCredentials(_jwtService.Token, _jwtService.Account);
            options.RequestTimeout = TimeSpan.FromMinutes(2);
            options.OutputOriginalData = true;

            _restClient = new AlorRestClient(options);
        }

        /// <summary>
        /// Maps the portfolio summary. All comes from PortfolioEvaluation, Available from
        /// BuyingPower and Frozen from InitialMargin. Each currency gets its Quantity as both
        /// Available and Total, so the two are always equal here.
        /// </summary>
        public async Task<AlorAlgoResultRequest<AlorAlgoBalance>> GetBalanceAsync(AlorExchange exchange, CancellationToken token = default)
        {
            // Every request in this class calls GetJwtToken when it is made, instead of reusing
            // the Token value read in the constructor.
            var response = await _restClient.Api.Account.GetBalancesAsync(exchange, _jwtService.Account, _jwtService.GetJwtToken(), null, token);

            if (response.Success)
            {
                var data = new AlorAlgoBalance()
                {
                    All = (double)response.Data.PortfolioEvaluation,
                    Available = (double)response.Data.BuyingPower,
                    Frozen = (double)response.Data.InitialMargin,
                    Currencies = response.Data.Currencies.Select(x => new AlorAlgoBalanceCurrency()
                    {
                        Asset = x.Currency,
                        Available = (double)x.Quantity,
                        Total = (double)x.Quantity
                    }).ToList()
                };

                return new AlorAlgoResultRequest<AlorAlgoBalance>()
                {
                    IsSuccess = true,
                    Data = data
                };
            }

            return new AlorAlgoResultRequest<AlorAlgoBalance>()
            {
                IsSuccess = false,
                Message = response.Error?.Message ?? string.Empty
            };
        }

        /// <summary>
        /// Converts each decimal OHLC value to double. Volume is read through .Value, so every
        /// returned kline is expected to carry a volume.
        /// </summary>
        public async Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoKline>>> GetCandlesAsync(string symbol, AlorExchange exchange, AlorKlineInterval interval, DateTime startTime, DateTime endTime, int? limit = null, CancellationToken ct = default)
        {
            var response = await _restClient.Api.ExchangeData.GetKlinesAsync(symbol, exchange, interval, startTime, endTime, _jwtService.GetJwtToken(), limit, ct);

            if (response.Success)
            {
                // Select is lazy; the ToList in the success result runs the mapping before the
                // method returns.
                var data = response.Data.Klines.Select(x => new AlorAlgoKline()
                {
                    Close = (double)x.Close,
                    High = (double)x.High,
                    Low = (double)x.Low,
                    Open = (double)x.Open,
                    Volume = (double)x.Volume.Value,
                    Time = x.Time
                });

                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoKline>>()
                {
                    IsSuccess = true,
                    Data = data.ToList()
                };
            }

            // Unlike the other methods, Message here is null when no error object is present,
            // rather than an empty string.
            return new AlorAlgoResultRequest<IEnumerable<AlorAlgoKline>>()
            {
                IsSuccess = false,
                Message = response.Error?.Message
            };
        }

        /// <summary>
        /// Lists the account's orders for one exchange. The stored Comment is exposed as
        /// ClientOrderId, which ties back to the Comment set in PlaceOrderAsync.
        /// </summary>
        public async Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoOrder>>> GetOrdersAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var response = await _restClient.Api.Account.GetUserOrdersAsync(exchange, _jwtService.Account, _jwtService.GetJwtToken(), null, token);

            if (response.Success)
            {
                var data = response.Data.Select(x =>
                {
                    // For non-limit orders, Price is divided by QuantityUnits. For example, a
                    // Price of 1500 with QuantityUnits 10 gives 150. QuantityRemaining is Quantity
                    // minus Filled, so 10 ordered with 4 filled gives 6.
                    return new AlorAlgoOrder()
                    {
                        Board = x.Board,
                        Portfolio = x.Portfolio,
                        Symbol = x.Symbol,
                        ClientOrderId = x.Comment,
                        OrderId = x.Id,
                        CreatedTime = x.TransactionTime,
                        Price = x.OrderType == AlorOrderType.Limit ? Convert.ToDouble(x.Price) : Convert.ToDouble(x.Price / x.QuantityUnits),
                        Quantity = Convert.ToDouble(x.Quantity),
                        QuantityRemaining = Convert.ToDouble((x.Quantity - x.Filled)),
                        Side = x.Side,
                        Status = x.Status
                    };
                });


                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoOrder>>()
                {
                    IsSuccess = true,
                    Data = data.ToList()
                };
            }

            return new AlorAlgoResultRequest<IEnumerable<AlorAlgoOrder>>()
            {
                IsSuccess = false,
                Message = response.Error?.Message ?? string.Empty
            };
        }

        /// <summary>
        /// Returns positions as symbol, portfolio and quantity only.
        /// </summary>
        public async Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoPosition>>> GetPositionsAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var response = await _restClient.Api.Account.GetPositionsAsync(exchange, _jwtService.Account, _jwtService.GetJwtToken(), null, ct: token);

            if (response.Success)
            {
                // Entries whose Symbol is "RUB" are left out, so the list holds only non-RUB
                // positions.
                var data = response.Data.Where(x => x.Symbol != "RUB").Select(x =>
                {
                    return new AlorAlgoPosition()
                    {
                        Quantity = Convert.ToDouble(x.Quantity),
                        Symbol = x.Symbol,
                        Portfolio = x.Portfolio
                    };
                });


                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoPosition>>()
                {
                    IsSuccess = true,
                    Data = data.ToList()
                };
            }

            return new AlorAlgoResultRequest<IEnumerable<AlorAlgoPosition>>()
            {
                IsSuccess = false,
                Message = response.Error?.Message ?? string.Empty
            };
        }

        /// <summary>
        /// Queries the TQBR, CETS and RFUD boards on MOEX one after another. The first failure
        /// returns at once with that board's error, and nothing from the boards already fetched is
        /// returned. The same limit is applied to each board separately, so up to three times limit
        /// entries can come back.
        /// </summary>
        public async Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoExchangeInfo>>> GetTickersAsync(int? limit = default, CancellationToken ct = default)
        {
            var moex = await _restClient.Api.ExchangeData.GetExchangeInfoAsync(_jwtService.GetJwtToken(), limit: limit, exchange: AlorExchange.MOEX, board: "TQBR", showStatus: true, highPrecision: true, ct: ct);
            if (!moex.Success)
            {
                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoExchangeInfo>>()
                {
                    IsSuccess = false,
                    Message = moex.Error?.Message ?? string.Empty
                };
            }

            var cets = await _restClient.Api.ExchangeData.GetExchangeInfoAsync(_jwtService.GetJwtToken(), limit: limit, exchange: AlorExchange.MOEX, board: "CETS", showStatus: true, highPrecision: true, ct: ct);
            if (!cets.Success)
            {
                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoExchangeInfo>>()
                {
                    IsSuccess = false,
                    Message = cets.Error?.Message ?? string.Empty
                };
            }

            var rf = await _restClient.Api.ExchangeData.GetExchangeInfoAsync(_jwtService.GetJwtToken(), limit: limit, exchange: AlorExchange.MOEX, board: "RFUD", showStatus: true, highPrecision: true, ct: ct);
            if (!rf.Success)
            {
                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoExchangeInfo>>()
                {
                    IsSuccess = false,
                    Message = rf.Error?.Message ?? string.Empty
                };
            }

            // The result keeps board order: all TQBR entries first, then CETS, then RFUD.
            var result = new List<AlorAlgoExchangeInfo>();

            AddList(result, moex);
            AddList(result, cets);
            AddList(result, rf);

            return new AlorAlgoResultRequest<IEnumerable<AlorAlgoExchangeInfo>>()
            {
                IsSuccess = true,
                Data = result
            };
        }

        /// <summary>
        /// Appends the mapped instruments of one board response to lst, skipping any entry on board
        /// ROPD. The parameter is named moex, but it receives all three board responses.
        /// </summary>
        private void AddList(List<AlorAlgoExchangeInfo> lst, WebCallResult<IEnumerable<AlorExchangeInfo>> moex)
        {
            lst.AddRange(moex.Data
                .Where(x => x.Board != "ROPD")
                .Select(x =>
            {
                // BaseAsset and Symbol both take the instrument symbol, and QuoteAsset takes its
                // currency.
                return new AlorAlgoExchangeInfo()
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
                    IsTrade = x.TradingStatus == AlorTradingStatus.Normal,
                    DateExpire = x.Board == "RFUD" ? x.Cancellation : DateTime.MinValue
                };
            }));
        }

        /// <summary>
        /// Maps the account's trades. Portfolio is filled from the configured account, not from the
        /// trade record. Side Buy stays Buy, and any other side becomes Sell.
        /// </summary>
        public async Task<AlorAlgoResultRequest<IEnumerable<AlorAlgoUserTrade>>> GetUserTradesAsync(AlorExchange exchange, CancellationToken token = default)
        {
            var response = await _restClient.Api.Account.GetUserTradesAsync(exchange, _jwtService.Account, _jwtService.GetJwtToken(), null, ct: token);

            if (response.Success)
            {
                var data = response.Data.Select(x =>
                {
                    return new AlorAlgoUserTrade()
                    {
                        Board = x.Board,
                        OrderId = x.OrderId,
                        TradeId = x.Id,
                        Price = Convert.ToDouble(x.Price),
                        Quantity = Convert.ToDouble(x.Quantity),
                        Portfolio = GetAccount(),
                        Symbol = x.Symbol,
                        Timestamp = x.Date,
                        Side = x.Side == AlorSide.Buy ? AlorDirection.Buy : AlorDirection.Sell
                    };
                });

                return new AlorAlgoResultRequest<IEnumerable<AlorAlgoUserTrade>>()
                {
                    IsSuccess = true,
                    Data = data.ToList()
                };
            }

            return new AlorAlgoResultRequest<IEnumerable<AlorAlgoUserTrade>>()
            {
                IsSuccess = false,
                Message = response.Error?.Message ?? string.Empty
            };
        }

        /// <summary>
        /// Sends a limit order when typeOrder is Limit and a market order for any other type,
        /// always on MOEX and for the configured portfolio. Success needs both a successful call
        /// and non-null data; the returned bool only says that the order was accepted.
        /// </summary>
        public async Task<AlorAlgoResultRequest<bool>> PlaceOrderAsync(string symbol, string instrumentGroup, AlorSide side, AlorOrderType typeOrder, decimal quantity, AlorTimeInForce timeInForce, decimal? price = null, string clientOrderId = null, CancellationToken token = default)
        {
            if (typeOrder == AlorOrderType.Limit)
            {

                // When clientOrderId is null, each ?? expression creates its own GUID. The Comment
                // field, which GetOrdersAsync reads back as ClientOrderId, therefore holds a
                // different value from the id argument passed to the call.
                var result = await _restClient.Api.Trading.PlaceLimitOrderAsync(_jwtService.GetJwtToken(), clientOrderId ?? Guid.NewGuid().ToString(), new AlorLimitOrderRequest()
                {
                    Instrument = new AlorOrderInstrument()
                    {
                        Symbol = symbol,
                        Exchange = AlorExchange.MOEX,
                        InstrumentGroup = instrumentGroup
                    },
                    User = new AlorOrderUser()
                    {
                        Portfolio = _jwtService.Account
                    },
                    Side = side,
                    Price = price ?? 0,
                    Quantity = quantity,
                    TimeInForce = timeInForce,
                    Comment = clientOrderId ?? Guid.NewGuid().ToString()
                }, token);

                if (result.Success && result.Data != null)
                {
                    return new AlorAlgoResultRequest<bool>()
                    {
                        IsSuccess = true,
                        Data = true
                    };
                }

                return new AlorAlgoResultRequest<bool>()
                {
                    IsSuccess = false,
                    Data = false,
                    Message = result.Error?.Message ?? string.Empty
                };

            }
            else
            {
                // The market request has no Price field, so any price passed in is ignored on this
                // path.
                var result = await _restClient.Api.Trading.PlaceMarketOrderAsync(_jwtService.GetJwtToken(), clientOrderId ?? Guid.NewGuid().ToString(), new AlorMarketOrderRequest()
                {
                    Instrument = new AlorOrderInstrument()
                    {
                        Symbol = symbol,
                        Exchange = AlorExchange.MOEX,
                        InstrumentGroup = instrumentGroup
                    },
                    User = new AlorOrderUser()
                    {
                        Portfolio = _jwtService.Account
                    },
                    Side = side,
                    Quantity = quantity,
                    TimeInForce = timeInForce,
                    Comment = clientOrderId ?? Guid.NewGuid().ToString()
                }, token);

                if (result.Success && result.Data != null)
                {
                    return new AlorAlgoResultRequest<bool>()
                    {
                        IsSuccess = true,
                        Data = true
                    };
                }

                return new AlorAlgoResultRequest<bool>()
                {
                    IsSuccess = false,
                    Data = false,
                    Message = result.Error?.Message ?? string.Empty
                };
            }

        }

        /// <summary>
        /// Cancels one order by id for the configured account on the given exchange. Success
        /// depends only on the call's Success flag. On failure Data is left at its default, false.
        /// </summary>
        public async Task<AlorAlgoResultRequest<bool>> CancelOrderAsync(AlorExchange exchange, long orderId, CancellationToken token = default)
        {
            var result = await _restClient.Api.Trading.CancleOrderAsync(orderId, _jwtService.Account, exchange, false, _jwtService.GetJwtToken(), token);

            if (result.Success)
            {
                return new AlorAlgoResultRequest<bool>()
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new AlorAlgoResultRequest<bool>()
            {
                IsSuccess = false,
                Message = result.Error?.Message ?? string.Empty
            };
        }

        /// <summary>
        /// Returns the Token value held by the JwtService, not the value from GetJwtToken.
        /// </summary>
        public string GetToken()
        {
            return _jwtService.Token;
        }

        /// <summary>
        /// Also used by GetUserTradesAsync to fill each trade's Portfolio.
        /// </summary>
        public string GetAccount()
        {
            return _jwtService.Account;
        }
    }
}
