// Stand-in for the Invia.Net broker client library: JWT from a refresh token, REST and socket clients served by the in-process stand-in exchange (venue "Invia", markets = boards, accounts = portfolios; the exchange argument names no market here).
using Invia.Net.Enums;
using Invia.Net.Objects;
using Invia.Net.Objects.Models.Rest;
using Invia.Net.Objects.Models.Socket;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Invia.Net.Clients
{
    internal static class Map
    {
        public static Venue V => Venue.Get("Invia");
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> _tokens = new();

        /// <summary>Issues a fresh JWT for a refresh token; only issued tokens open private data.</summary>
        public static string Issue(string refreshToken)
        {
            if (string.IsNullOrWhiteSpace(refreshToken)) throw new ExchangeException(401, "Refresh token required");
            var jwt = Guid.NewGuid().ToString("N");
            _tokens[jwt] = refreshToken;
            return jwt;
        }

        public static string Portfolio(string jwt, string portfolio)
        {
            if (jwt == null || !_tokens.ContainsKey(jwt)) throw new ExchangeException(401, "Invalid JWT");
            if (string.IsNullOrWhiteSpace(portfolio)) throw new ExchangeException(400, "Portfolio required");
            return portfolio;
        }

        public static Instrument Find(string symbol, string board = null) =>
            V.GetInstruments().FirstOrDefault(i => i.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase) && (board == null || i.Market.Equals(board, StringComparison.OrdinalIgnoreCase)))
            ?? throw new ExchangeException(404, $"Instrument {symbol} not found");

        public static InviaSide Side(Side s) => s == StandInExchange.Side.Buy ? InviaSide.Buy : InviaSide.Sell;
        public static InviaOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => InviaOrderStatus.New, OrderState.PartiallyFilled => InviaOrderStatus.PartiallyFilled, OrderState.Filled => InviaOrderStatus.Filled,
            OrderState.Canceled => InviaOrderStatus.Cancelled, _ => InviaOrderStatus.Rejected
        };
        public static InviaUserOrder Order(Order o) => new()
        {
            Id = o.Id.ToString(), Symbol = o.Symbol, Board = o.Market, Portfolio = o.Account, Comment = o.ClientOrderId, TransactionTime = o.UpdateTime,
            OrderType = o.Kind == OrderKind.Market ? InviaOrderType.Market : InviaOrderType.Limit,
            Price = o.Kind == OrderKind.Market ? o.QuoteQuantityFilled : o.Price, QuantityUnits = o.Quantity, Quantity = o.Quantity, Filled = o.QuantityFilled,
            Side = Side(o.Side), Status = Status(o.State)
        };
        public static InviaUserTrade Trade(Fill f) => new()
        {
            Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Board = Find(f.Symbol).Market, Price = f.Price, Quantity = f.Quantity, Date = f.Time, Side = Side(f.Side)
        };
        public static InviaBalance Balance(string portfolio)
        {
            var balances = V.GetBalances(portfolio);
            var positions = V.GetPositions(portfolio);
            var cash = balances.FirstOrDefault(b => b.Asset == "RUB") ?? new Balance { Asset = "RUB" };
            var held = positions.Sum(p => p.Quantity * V.GetTicker(p.Market, p.Symbol).LastPrice);
            var margin = positions.Sum(p => Math.Abs(p.Quantity) * p.EntryPrice) + cash.Locked;
            return new InviaBalance
            {
                PortfolioEvaluation = cash.Total + held, BuyingPower = cash.Available - margin + cash.Locked, InitialMargin = margin,
                Currencies = balances.Select(b => new InviaCurrency { Currency = b.Asset, Quantity = b.Total }).ToList()
            };
        }
        public static TimeSpan Span(InviaKlineInterval i) => i switch
        {
            InviaKlineInterval.OneMinute => TimeSpan.FromMinutes(1), InviaKlineInterval.OneHour => TimeSpan.FromHours(1), InviaKlineInterval.OneDay => TimeSpan.FromDays(1),
            InviaKlineInterval.OneWeek => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
    }

    public class InviaRestClient
    {
        public InviaRestClient() : this(new InviaClientOptions()) { }
        public InviaRestClient(InviaClientOptions options) { ClientOptions = options; Api = new InviaRestApi(); }
        public InviaClientOptions ClientOptions { get; }
        public InviaRestApi Api { get; }
    }

    public class InviaRestApi
    {
        public InviaAuthorization Authorization { get; } = new();
        public InviaAccount Account { get; } = new();
        public InviaExchangeData ExchangeData { get; } = new();
        public InviaTrading Trading { get; } = new();
    }

    public class InviaAuthorization
    {
        public Task<WebCallResult<InviaToken>> RefreshTokenAsync(string refreshToken, CancellationToken ct = default) => Rest.Call(() => new InviaToken { Token = Map.Issue(refreshToken) });
    }

    public class InviaAccount
    {
        public Task<WebCallResult<InviaBalance>> GetBalancesAsync(InviaExchange exchange, string portfolio, string jwt, string format = null, CancellationToken ct = default) =>
            Rest.Call(() => Map.Balance(Map.Portfolio(jwt, portfolio)));

        public Task<WebCallResult<IEnumerable<InviaUserOrder>>> GetUserOrdersAsync(InviaExchange exchange, string portfolio, string jwt, string format = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<InviaUserOrder>>(() => Map.V.GetOrders(Map.Portfolio(jwt, portfolio)).Select(Map.Order).ToList());

        /// <summary>Money is listed as positions too (symbol RUB), as the broker does.</summary>
        public Task<WebCallResult<IEnumerable<InviaPosition>>> GetPositionsAsync(InviaExchange exchange, string portfolio, string jwt, bool? withoutCurrency = null, string format = null,
            CancellationToken ct = default) => Rest.Call<IEnumerable<InviaPosition>>(() =>
        {
            var p = Map.Portfolio(jwt, portfolio);
            return Map.V.GetPositions(p).Select(x => new InviaPosition { Symbol = x.Symbol, Quantity = x.Quantity, Portfolio = p })
                .Concat(Map.V.GetBalances(p).Where(b => withoutCurrency != true).Select(b => new InviaPosition { Symbol = b.Asset, Quantity = b.Total, Portfolio = p })).ToList();
        });

        public Task<WebCallResult<IEnumerable<InviaUserTrade>>> GetUserTradesAsync(InviaExchange exchange, string portfolio, string jwt, string format = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<InviaUserTrade>>(() => Map.V.GetFills(Map.Portfolio(jwt, portfolio)).Select(Map.Trade).ToList());
    }

    public class InviaExchangeData
    {
        public Task<WebCallResult<IEnumerable<InviaExchangeInfo>>> GetExchangeInfoAsync(string jwt, int? limit = null, int? offset = null, InviaExchange? exchange = null, string board = null,
            bool? showStatus = null, bool? highPrecision = null, CancellationToken ct = default) => Rest.Call<IEnumerable<InviaExchangeInfo>>(() =>
            Map.V.GetInstruments(board).Take(limit ?? int.MaxValue).Select(i =>
            {
                var t = Map.V.GetTicker(i.Market, i.Symbol);
                return new InviaExchangeInfo
                {
                    Symbol = i.Symbol, Currency = i.Quote, LotSize = i.LotSize, PriceStep = i.TickSize, MinStep = i.TickSize, Isin = "RU000" + i.Symbol, Board = i.Market,
                    MarginBuy = t.LastPrice * 0.2m, MarginSell = t.LastPrice * 0.2m, PriceMax = t.LastPrice * 1.2m, PriceMin = t.LastPrice * 0.8m, PriceMultiplier = 1,
                    Volatility = t.HighPrice - t.LowPrice, TradingStatus = InviaTradingStatus.Enabled, Exchange = exchange ?? InviaExchange.Default, Cancellation = DateTime.UtcNow.AddYears(1)
                };
            }).ToList());

        public Task<WebCallResult<InviaKlines>> GetKlinesAsync(string symbol, InviaExchange exchange, InviaKlineInterval interval, DateTime from, DateTime to, string jwt, int? limit = null,
            CancellationToken ct = default) => Rest.Call(() =>
        {
            var ins = Map.Find(symbol);
            return new InviaKlines
            {
                Klines = Map.V.GetKlines(ins.Market, ins.Symbol, Map.Span(interval), from, to, limit ?? 5000)
                    .Select(k => new InviaKline { Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList()
            };
        });
    }

    public class InviaTrading
    {
        private static WebCallResult<InviaOrderResult> Place(string jwt, string requestId, InviaMarketOrderRequest request, decimal? price)
        {
            try
            {
                var portfolio = Map.Portfolio(jwt, request.User?.Portfolio);
                var ins = Map.Find(request.Instrument.Symbol, request.Instrument.InstrumentGroup);
                var o = Map.V.PlaceOrder(portfolio, ins.Market, ins.Symbol, request.Side == InviaSide.Buy ? Side.Buy : Side.Sell, price == null ? OrderKind.Market : OrderKind.Limit,
                    request.Quantity, price, request.Comment ?? requestId, request.TimeInForce == InviaTimeInForce.PostOnly);
                return new WebCallResult<InviaOrderResult>(new InviaOrderResult { OrderNumber = o.Id.ToString(), Message = "success" });
            }
            catch (ExchangeException e) { return new WebCallResult<InviaOrderResult>(null, new Error(e.Code, e.Message)); }
        }

        public Task<WebCallResult<InviaOrderResult>> PlaceLimitOrderAsync(string jwt, string requestId, InviaLimitOrderRequest request, CancellationToken ct = default) =>
            Task.FromResult(Place(jwt, requestId, request, request.Price));

        public Task<WebCallResult<InviaOrderResult>> PlaceMarketOrderAsync(string jwt, string requestId, InviaMarketOrderRequest request, CancellationToken ct = default) =>
            Task.FromResult(Place(jwt, requestId, request, null));

        public Task<WebCallResult<string>> CancleOrderAsync(long orderId, string portfolio, InviaExchange exchange, bool stop, string jwt, CancellationToken ct = default) =>
            Rest.Call(() => { Map.V.CancelOrder(Map.Portfolio(jwt, portfolio), null, orderId); return "success"; });
    }

    public class InviaSocketClient : BaseSocketClient
    {
        public InviaSocketClient() : this(new InviaSocketClientOptions()) { }
        public InviaSocketClient(InviaSocketClientOptions options) { Streams = new InviaStreams(this); }
        public InviaStreams Streams { get; }
    }

    public class InviaStreams
    {
        private readonly BaseSocketClient _client;
        private string _jwt;
        public InviaStreams(BaseSocketClient client) { _client = client; }

        /// <summary>The token later private subscriptions are opened with when they pass none.</summary>
        public void SetJwtToken(string jwt) => _jwt = jwt;

        private static DataEvent<InviaStreamData<T>> Event<T>(T data, string topic) => new(new InviaStreamData<T> { Data = data, Guid = topic }, topic);

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, string board, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => { var i = Map.Find(symbol, board); return topic(i.Market, i.Symbol); }, handler);

        private Task<CallResult<UpdateSubscription>> OnAccount<T>(string jwt, string portfolio, Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => topic(Map.Portfolio(jwt ?? _jwt, portfolio)), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookAsync(string symbol, InviaExchange exchange, int depth, string jwt, Action<DataEvent<InviaStreamData<InviaStreamBook>>> onData,
            CancellationToken ct = default) =>
            On<OrderBook>(symbol, null, Topics.Book, b => onData(Event(new InviaStreamBook
            {
                Bids = b.Bids.Take(depth).Select(l => new InviaBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Take(depth).Select(l => new InviaBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            }, "OrderBookGetAndSubscribe")));

        public Task<CallResult<UpdateSubscription>> SubscribeToInstrumentsUpdatesAsync(string symbol, InviaExchange exchange, string instrumentGroup, string jwt,
            Action<DataEvent<InviaStreamData<InviaStreamInstrument>>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, instrumentGroup, Topics.Ticker, t => onData(Event(new InviaStreamInstrument
            {
                Symbol = t.Symbol, Board = Map.Find(t.Symbol, instrumentGroup).Market, PriceMin = t.LastPrice * 0.8m, PriceMax = t.LastPrice * 1.2m,
                MarginBuy = t.LastPrice * 0.2m, MarginSell = t.LastPrice * 0.2m, TradingStatus = InviaTradingStatus.Enabled
            }, "InstrumentsGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, InviaExchange exchange, string instrumentGroup, bool history, string jwt,
            Action<DataEvent<InviaStreamData<InviaStreamTrade>>> onData, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, instrumentGroup, Topics.Trades, t => onData(Event(new InviaStreamTrade
            {
                Id = t.Id, Symbol = t.Symbol, Board = Map.Find(t.Symbol, instrumentGroup).Market, Price = t.Price, Quantity = t.Quantity, Timestamp = t.Time, Side = Map.Side(t.TakerSide)
            }, "AllTradesGetAndSubscribe")));

        public Task<CallResult<UpdateSubscription>> SubscribeToQuotesUpdatesAsync(string symbol, InviaExchange exchange, string instrumentGroup, string jwt, Action<DataEvent<InviaStreamData<InviaStreamQuote>>> onData,
            CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, instrumentGroup, Topics.Ticker, t => onData(Event(new InviaStreamQuote
            {
                Symbol = t.Symbol, LastPrice = t.LastPrice, BestBid = t.BestBidPrice, BestAsk = t.BestAskPrice, LastPriceTimestamp = t.Time
            }, "QuotesSubscribe")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradesAsync(InviaExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<InviaStreamData<InviaUserTrade>>> onData, CancellationToken ct = default) =>
            OnAccount<Fill>(jwt, portfolio, Topics.Fills, f => onData(Event(Map.Trade(f), "TradesGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserOrdersAsync(InviaExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<InviaStreamData<InviaUserOrder>>> onData, CancellationToken ct = default) =>
            OnAccount<Order>(jwt, portfolio, Topics.Orders, o => onData(Event(Map.Order(o), "OrdersGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserBalanceAsync(InviaExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<InviaStreamData<InviaBalance>>> onData, CancellationToken ct = default) =>
            OnAccount<Balance>(jwt, portfolio, Topics.Balances, _ => onData(Event(Map.Balance(portfolio), "SummariesGetAndSubscribeV2")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserPositionAsync(InviaExchange exchange, string jwt, string portfolio, bool skipHistory,
            Action<DataEvent<InviaStreamData<InviaPosition>>> onData, CancellationToken ct = default) =>
            OnAccount<Position>(jwt, portfolio, Topics.Positions, p => onData(Event(new InviaPosition { Symbol = p.Symbol, Quantity = p.Quantity, Portfolio = portfolio }, "PositionsGetAndSubscribeV2")));
    }
}
