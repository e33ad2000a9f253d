// Stand-in for the Alor.Net broker client library: JWT from a refresh token, REST and socket clients served by the in-process stand-in exchange (venue "Alor", markets = boards, accounts = portfolios).
using Alor.Net.Enums;
using Alor.Net.Objects;
using Alor.Net.Objects.Models.Rest;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Alor.Net.Clients
{
    internal static class Map
    {
        public static Venue V => Venue.Get("Alor");
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> _tokens = new();

        /// <summary>Issues a fresh JWT for a refresh token; only issued tokens open private data.</summary>
        public static string Issue(string refreshToken)
        {
            if (string.IsNullOrWhiteSpace(refreshToken)) throw new ExchangeException(401, "Refresh token required");
            // The token here is a random hex GUID kept in memory, unlike the real client, which
            // obtains a signed JWT from the broker's auth server. The refresh token is never
            // checked beyond being non-blank.
            var jwt = Guid.NewGuid().ToString("N");
            _tokens[jwt] = refreshToken;
            return jwt;
        }

        public static string Portfolio(string jwt, string portfolio)
        {
            // Here any non-blank portfolio passes with any issued token, because tokens are not
            // tied to portfolios. The broker's server answers only for portfolios the token's user
            // owns.
            if (jwt == null || !_tokens.ContainsKey(jwt)) throw new ExchangeException(401, "Invalid JWT");
            if (string.IsNullOrWhiteSpace(portfolio)) throw new ExchangeException(400, "Portfolio required");
            return portfolio;
        }

        public static Instrument Find(string symbol, string board = null) =>
            V.GetInstruments().FirstOrDefault(i => i.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase) && (board == null || i.Market.Equals(board, StringComparison.OrdinalIgnoreCase)))
            ?? throw new ExchangeException(404, $"Instrument {symbol} not found");

        public static AlorSide Side(Side s) => s == StandInExchange.Side.Buy ? AlorSide.Buy : AlorSide.Sell;
        public static AlorOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New or OrderState.PartiallyFilled => AlorOrderStatus.Working, OrderState.Filled => AlorOrderStatus.Filled,
            OrderState.Canceled => AlorOrderStatus.Canceled, _ => AlorOrderStatus.Rejected
        };
        public static AlorUserOrder Order(Order o) => new()
        {
            Id = o.Id.ToString(), Symbol = o.Symbol, Board = o.Market, Portfolio = o.Account, Comment = o.ClientOrderId, TransactionTime = o.UpdateTime,
            OrderType = o.Kind == OrderKind.Market ? AlorOrderType.Market : AlorOrderType.Limit,
            Price = o.Kind == OrderKind.Market ? o.QuoteQuantityFilled : o.Price, QuantityUnits = o.Quantity, Quantity = o.Quantity, Filled = o.QuantityFilled,
            Side = Side(o.Side), Status = Status(o.State)
        };
        public static AlorUserTrade Trade(Fill f) => new()
        {
            Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Board = Find(f.Symbol).Market, Price = f.Price, Quantity = f.Quantity, Date = f.Time, Side = Side(f.Side)
        };
        public static AlorBalance Balance(string portfolio)
        {
            var balances = V.GetBalances(portfolio);
            var positions = V.GetPositions(portfolio);
            var cash = balances.FirstOrDefault(b => b.Asset == "RUB") ?? new Balance { Asset = "RUB" };
            var held = positions.Sum(p => p.Quantity * V.GetTicker(p.Market, p.Symbol).LastPrice);
            var margin = positions.Sum(p => Math.Abs(p.Quantity) * p.EntryPrice) + cash.Locked;
            return new AlorBalance
            {
                PortfolioEvaluation = cash.Total + held, BuyingPower = cash.Available - margin + cash.Locked, InitialMargin = margin,
                Currencies = balances.Select(b => new AlorCurrency { Currency = b.Asset, Quantity = b.Total }).ToList()
            };
        }
        public static TimeSpan Span(AlorKlineInterval i) => i switch
        {
            AlorKlineInterval.Minute => TimeSpan.FromMinutes(1), AlorKlineInterval.Hour => TimeSpan.FromHours(1), AlorKlineInterval.Day => TimeSpan.FromDays(1),
            AlorKlineInterval.Week => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
    }

    public class AlorRestClient
    {
        public AlorRestClient() : this(new AlorClientOptions()) { }
        public AlorRestClient(AlorClientOptions options) { ClientOptions = options; Api = new AlorRestApi(); }
        public AlorClientOptions ClientOptions { get; }
        public AlorRestApi Api { get; }
    }

    public class AlorRestApi
    {
        public AlorAuthorization Authorization { get; } = new();
        public AlorAccount Account { get; } = new();
        public AlorExchangeData ExchangeData { get; } = new();
        public AlorTrading Trading { get; } = new();
    }

    public class AlorAuthorization
    {
        /// <summary>
        /// CancellationToken arguments are ignored throughout this stub. The real client passes
        /// them on to its HTTP and socket calls.
        /// </summary>
        public Task<WebCallResult<AlorToken>> RefreshTokenAsync(string refreshToken, CancellationToken ct = default) => Rest.Call(() => new AlorToken { Token = Map.Issue(refreshToken) });
    }

    public class AlorAccount
    {
        public Task<WebCallResult<AlorBalance>> GetBalancesAsync(AlorExchange exchange, string portfolio, string jwt, string format = null, CancellationToken ct = default) =>
            Rest.Call(() => Map.Balance(Map.Portfolio(jwt, portfolio)));

        public Task<WebCallResult<IEnumerable<AlorUserOrder>>> GetUserOrdersAsync(AlorExchange exchange, string portfolio, string jwt, string format = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<AlorUserOrder>>(() => Map.V.GetOrders(Map.Portfolio(jwt, portfolio)).Select(Map.Order).ToList());

        /// <summary>Money is listed as positions too (symbol RUB), as the broker does.</summary>
        public Task<WebCallResult<IEnumerable<AlorPosition>>> GetPositionsAsync(AlorExchange exchange, string portfolio, string jwt, bool? withoutCurrency = null, string format = null,
            CancellationToken ct = default) => Rest.Call<IEnumerable<AlorPosition>>(() =>
        {
            var p = Map.Portfolio(jwt, portfolio);
            return Map.V.GetPositions(p).Select(x => new AlorPosition { Symbol = x.Symbol, Quantity = x.Quantity, Portfolio = p })
                .Concat(Map.V.GetBalances(p).Where(b => withoutCurrency != true).Select(b => new AlorPosition { Symbol = b.Asset, Quantity = b.Total, Portfolio = p })).ToList();
        });

        public Task<WebCallResult<IEnumerable<AlorUserTrade>>> GetUserTradesAsync(AlorExchange exchange, string portfolio, string jwt, string format = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<AlorUserTrade>>(() => Map.V.GetFills(Map.Portfolio(jwt, portfolio)).Select(Map.Trade).ToList());
    }

    public class AlorExchangeData
    {
        public Task<WebCallResult<IEnumerable<AlorExchangeInfo>>> GetExchangeInfoAsync(string jwt, int? limit = null, int? offset = null, AlorExchange? exchange = null, string board = null,
            bool? showStatus = null, bool? highPrecision = null, CancellationToken ct = default) => Rest.Call<IEnumerable<AlorExchangeInfo>>(() =>
            Map.V.GetInstruments(board).Take(limit ?? int.MaxValue).Select(i =>
            {
                var t = Map.V.GetTicker(i.Market, i.Symbol);
                // Isin, the margins (a fifth of the last price), the price limits (last price
                // ±20%), the status, the multiplier and the cancellation date are made up here.
                // The real client returns the broker's figures. The offset, showStatus and
                // highPrecision arguments are ignored.
                return new AlorExchangeInfo
                {
                    Symbol = i.Symbol, Currency = i.Quote, LotSize = i.LotSize, PriceStep = i.TickSize, MinStep = i.TickSize, Isin = "RU000" + i.Symbol, Board = i.Market,
                    MarginBuy = t.LastPrice * 0.2m, MarginSell = t.LastPrice * 0.2m, PriceMax = t.LastPrice * 1.2m, PriceMin = t.LastPrice * 0.8m, PriceMultiplier = 1,
                    Volatility = t.HighPrice - t.LowPrice, TradingStatus = AlorTradingStatus.Normal, Exchange = exchange ?? AlorExchange.MOEX, Cancellation = DateTime.UtcNow.AddYears(1)
                };
            }).ToList());

        public Task<WebCallResult<AlorKlines>> GetKlinesAsync(string symbol, AlorExchange exchange, AlorKlineInterval interval, DateTime from, DateTime to, string jwt, int? limit = null,
            CancellationToken ct = default) => Rest.Call(() =>
        {
            var ins = Map.Find(symbol);
            return new AlorKlines
            {
                Klines = Map.V.GetKlines(ins.Market, ins.Symbol, Map.Span(interval), from, to, limit ?? 5000)
                    .Select(k => new AlorKline { Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList()
            };
        });
    }

    public class AlorTrading
    {
        private static WebCallResult<AlorOrderResult> Place(string jwt, string requestId, AlorMarketOrderRequest request, decimal? price)
        {
            try
            {
                var portfolio = Map.Portfolio(jwt, request.User?.Portfolio);
                var ins = Map.Find(request.Instrument.Symbol, request.Instrument.InstrumentGroup);
                // The request's TimeInForce and Instrument.Exchange are ignored here; the real
                // client sends them with the order.
                var o = Map.V.PlaceOrder(portfolio, ins.Market, ins.Symbol, request.Side == AlorSide.Buy ? Side.Buy : Side.Sell, price == null ? OrderKind.Market : OrderKind.Limit,
                    request.Quantity, price, request.Comment ?? requestId, false);
                return new WebCallResult<AlorOrderResult>(new AlorOrderResult { OrderNumber = o.Id.ToString(), Message = "success" });
            }
            catch (ExchangeException e) { return new WebCallResult<AlorOrderResult>(null, new Error(e.Code, e.Message)); }
        }

        public Task<WebCallResult<AlorOrderResult>> PlaceLimitOrderAsync(string jwt, string requestId, AlorLimitOrderRequest request, CancellationToken ct = default) =>
            Task.FromResult(Place(jwt, requestId, request, request.Price));

        public Task<WebCallResult<AlorOrderResult>> PlaceMarketOrderAsync(string jwt, string requestId, AlorMarketOrderRequest request, CancellationToken ct = default) =>
            Task.FromResult(Place(jwt, requestId, request, null));

        /// <summary>
        /// The exchange and stop arguments are ignored here; the real client sends them with the
        /// cancel request.
        /// </summary>
        public Task<WebCallResult<string>> CancleOrderAsync(long orderId, string portfolio, AlorExchange exchange, bool stop, string jwt, CancellationToken ct = default) =>
            Rest.Call(() => { Map.V.CancelOrder(Map.Portfolio(jwt, portfolio), null, orderId); return "success"; });
    }

    public class AlorSocketClient : BaseSocketClient
    {
        public AlorSocketClient() : this(new AlorSocketClientOptions()) { }
        /// <summary>
        /// The options are dropped here, unlike the real client, which configures itself from them.
        /// </summary>
        public AlorSocketClient(AlorSocketClientOptions options) { Streams = new AlorStreams(this); }
        public AlorStreams Streams { get; }
    }

    public class AlorStreams
    {
        private readonly BaseSocketClient _client;
        private string _jwt;
        public AlorStreams(BaseSocketClient client) { _client = client; }

        /// <summary>The token later private subscriptions are opened with when they pass none.</summary>
        public void SetJwtToken(string jwt) => _jwt = jwt;

        private static DataEvent<AlorStreamData<T>> Event<T>(T data, string topic) => new(new AlorStreamData<T> { Data = data, Guid = topic }, topic);

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, string board, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => { var i = Map.Find(symbol, board); return topic(i.Market, i.Symbol); }, handler);

        private Task<CallResult<UpdateSubscription>> OnAccount<T>(string jwt, string portfolio, Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => topic(Map.Portfolio(jwt ?? _jwt, portfolio)), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookAsync(string symbol, AlorExchange exchange, int depth, string jwt, Action<DataEvent<AlorStreamData<AlorStreamBook>>> onData,
            CancellationToken ct = default) =>
            On<OrderBook>(symbol, null, Topics.Book, b => onData(Event(new AlorStreamBook
            {
                Bids = b.Bids.Take(depth).Select(l => new AlorBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Take(depth).Select(l => new AlorBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            }, "OrderBookGetAndSubscribe")));

        public Task<CallResult<UpdateSubscription>> SubscribeToInstrumentsUpdatesAsync(string symbol, AlorExchange exchange, string instrumentGroup, string jwt,
            Action<DataEvent<AlorStreamData<AlorStreamInstrument>>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, instrumentGroup, Topics.Ticker, t => onData(Event(new AlorStreamInstrument
            {
                Symbol = t.Symbol, Board = Map.Find(t.Symbol, instrumentGroup).Market, PriceMin = t.LastPrice * 0.8m, PriceMax = t.LastPrice * 1.2m,
                MarginBuy = t.LastPrice * 0.2m, MarginSell = t.LastPrice * 0.2m, TradingStatus = AlorTradingStatus.Normal
            }, "InstrumentsGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, AlorExchange exchange, string instrumentGroup, bool history, string jwt,
            Action<DataEvent<AlorStreamData<AlorStreamTrade>>> onData, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, instrumentGroup, Topics.Trades, t => onData(Event(new AlorStreamTrade
            {
                Id = t.Id, Symbol = t.Symbol, Board = Map.Find(t.Symbol, instrumentGroup).Market, Price = t.Price, Quantity = t.Quantity, Timestamp = t.Time, Side = Map.Side(t.TakerSide)
            }, "AllTradesGetAndSubscribe")));

        public Task<CallResult<UpdateSubscription>> SubscribeToQuotesUpdatesAsync(string symbol, AlorExchange exchange, string jwt, Action<DataEvent<AlorStreamData<AlorStreamQuote>>> onData,
            CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, null, Topics.Ticker, t => onData(Event(new AlorStreamQuote
            {
                Symbol = t.Symbol, LastPrice = t.LastPrice, BestBid = t.BestBidPrice ?? 0, BestAsk = t.BestAskPrice ?? 0, LastPriceTimestamp = t.Time
            }, "QuotesSubscribe")));

        /// <summary>
        /// The skipHistory and exchange arguments are ignored by every account subscription here,
        /// whereas the real client sends them when subscribing.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradesAsync(AlorExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<AlorStreamData<AlorUserTrade>>> onData, CancellationToken ct = default) =>
            OnAccount<Fill>(jwt, portfolio, Topics.Fills, f => onData(Event(Map.Trade(f), "TradesGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserOrdersAsync(AlorExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<AlorStreamData<AlorUserOrder>>> onData, CancellationToken ct = default) =>
            OnAccount<Order>(jwt, portfolio, Topics.Orders, o => onData(Event(Map.Order(o), "OrdersGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserBalanceAsync(AlorExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<AlorStreamData<AlorBalance>>> onData, CancellationToken ct = default) =>
            OnAccount<Balance>(jwt, portfolio, Topics.Balances, _ => onData(Event(Map.Balance(portfolio), "SummariesGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserPositionAsync(AlorExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<AlorStreamData<AlorPosition>>> onData, CancellationToken ct = default) =>
            OnAccount<Position>(jwt, portfolio, Topics.Positions, p => onData(Event(new AlorPosition { Symbol = p.Symbol, Quantity = p.Quantity, Portfolio = portfolio }, "PositionsGetAndSubscribeV2")));
    }
}
