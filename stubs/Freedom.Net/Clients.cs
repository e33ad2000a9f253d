// Stand-in for the Freedom.Net broker client library: login and trade sessions, REST and socket clients served by the in-process stand-in exchange (venue "Freedom", one market).
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Freedom.Net.Enums;
using Freedom.Net.Objects;
using Freedom.Net.Objects.Models;
using StandInExchange;

namespace Freedom.Net.Clients
{
    internal static class Map
    {
        public const string Market = "Stocks";
        public static Venue V => Venue.Get("Freedom");
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> _sids = new();
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, long> _sessions = new();
        private static long _lastSession;

        /// <summary>Logs in: the SID opens the account's streams (the API key's account, or the login's when the client has none).</summary>
        public static string Login(string key, string login, string password)
        {
            if (string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(password)) throw new ExchangeException(401, "Login and password required");
            var sid = Guid.NewGuid().ToString("N");
            _sids[sid] = string.IsNullOrEmpty(key) ? login : key;
            return sid;
        }

        public static string AccountOfSid(string sid) =>
            sid != null && _sids.TryGetValue(sid, out var a) ? a : throw new ExchangeException(401, "Unknown SID");

        public static long OpenSession(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ExchangeException(401, "API key required");
            return _sessions[key] = Interlocked.Increment(ref _lastSession);
        }

        public static string Trader(string key) =>
            key != null && _sessions.ContainsKey(key) ? key : throw new ExchangeException(403, "No trade session: open one first");

        public static FreedomOperation Side(Side s) => s == StandInExchange.Side.Buy ? FreedomOperation.Buy : FreedomOperation.Sell;
        public static FreedomOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => FreedomOrderStatus.Active, OrderState.PartiallyFilled => FreedomOrderStatus.PartiallyFilled, OrderState.Filled => FreedomOrderStatus.Filled,
            OrderState.Canceled => FreedomOrderStatus.Cancelled, _ => FreedomOrderStatus.Rejected
        };
        public static TimeSpan Span(FreedomKlineInterval i) => i switch
        {
            FreedomKlineInterval.OneMinutes => TimeSpan.FromMinutes(1), FreedomKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5), FreedomKlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15),
            FreedomKlineInterval.OneHour => TimeSpan.FromHours(1), FreedomKlineInterval.OneDay => TimeSpan.FromDays(1), _ => TimeSpan.FromDays(7)
        };
        public static List<Fill> FillsOf(string account, long orderId) => V.GetFills(account, Market).Where(f => f.OrderId == orderId).ToList();
    }

    public class FreedomRestClient
    {
        public FreedomRestClient() : this(new FreedomClientOptions()) { }
        public FreedomRestClient(FreedomClientOptions options) { Api = new FreedomRestApi(options.ApiCredentials?.Key); }
        public FreedomRestApi Api { get; }
    }

    public class FreedomRestApi
    {
        public FreedomRestApi(string key) { Account = new(key); Trading = new(key, Account); }
        public FreedomAccount Account { get; }
        public FreedomExchangeData ExchangeData { get; } = new();
        public FreedomTrading Trading { get; }
    }

    public class FreedomAccount
    {
        private readonly string _key;
        public FreedomAccount(string key) { _key = key; }

        /// <summary>The SID of the last login of this client.</summary>
        public string SID { get; private set; }

        public Task<WebCallResult<FreedomAuth>> AuthByLoginAsync(string login, string password, CancellationToken ct = default) =>
            Rest.Call(() => new FreedomAuth { Sid = SID = Map.Login(_key, login, password) });

        public Task<WebCallResult<FreedomSession>> OpenAuthSessionAsync(string publicKey, CancellationToken ct = default) =>
            Rest.Call(() => new FreedomSession { SessId = Map.OpenSession(publicKey) });

        private string Owner() => SID != null ? Map.AccountOfSid(SID) : _key ?? throw new ExchangeException(401, "Not logged in");

        public Task<WebCallResult<FreedomResponse<FreedomHistoryOrders>>> GetHistoryOrdersAsync(DateTime from, DateTime to, CancellationToken ct = default) => Rest.Call(() =>
        {
            var account = Owner();
            return new FreedomResponse<FreedomHistoryOrders>
            {
                Data = new FreedomHistoryOrders
                {
                    Orders = Map.V.GetOrders(account, Map.Market).Where(o => o.CreateTime >= from && o.CreateTime <= to).Select(o => new FreedomHistoryOrder
                    {
                        OrderId = o.Id, ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Price = o.Price, Quantity = o.Quantity, QuantityRemaining = o.Remaining,
                        Side = Map.Side(o.Side), OrderStatus = Map.Status(o.State), Date = o.CreateTime,
                        Trades = Map.FillsOf(account, o.Id).Select(f => new FreedomOrderTrade { Id = f.TradeId, Date = f.Time, Price = f.Price, Quantity = f.Quantity, Volume = f.Price * f.Quantity }).ToList()
                    }).ToList()
                }
            };
        });

        public Task<WebCallResult<FreedomResponse<FreedomResponse<FreedomPortfolio>>>> GetAccountInformationAsync(CancellationToken ct = default) => Rest.Call(() =>
        {
            var account = Owner();
            return new FreedomResponse<FreedomResponse<FreedomPortfolio>>
            {
                Data = new FreedomResponse<FreedomPortfolio>
                {
                    Data = new FreedomPortfolio
                    {
                        Balances = Map.V.GetBalances(account).Select(b => new FreedomAccountBalance { Currency = b.Asset, Available = b.Available }).ToList(),
                        Positions = Map.V.GetPositions(account, Map.Market).Select(p => new FreedomAccountPosition { Symbol = p.Symbol, Quantity = p.Quantity, ClosePrice = Map.V.GetTicker(p.Market, p.Symbol).LastPrice }).ToList()
                    }
                }
            };
        });
    }

    public class FreedomExchangeData
    {
        public Task<WebCallResult<FreedomTickers>> GetTickersAsync(int? quantity = null, int? skip = null, CancellationToken ct = default) => Rest.Call(() => new FreedomTickers
        {
            Symbols = Map.V.GetInstruments(Map.Market).Skip(skip ?? 0).Take(quantity ?? int.MaxValue)
                .Select(i => new FreedomTicker { Symbol = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, LotSize = i.LotSize, StepPrice = i.TickSize }).ToList()
        });

        public Task<WebCallResult<FreedomKlines>> GetKlinesASync(string symbol, FreedomKlineInterval interval, DateTime from, DateTime to, CancellationToken ct = default) => Rest.Call(() =>
        {
            var klines = Map.V.GetKlines(Map.Market, symbol, Map.Span(interval), from, to, 10000);
            var result = new FreedomKlines();
            result.Prices[symbol] = klines.Select(k => new FreedomPrice { Open = k.Open, High = k.High, Low = k.Low, Close = k.Close }).ToList();
            result.Volumes[symbol] = klines.Select(k => k.Volume).ToList();
            result.Times[symbol] = klines.Select(k => (int)(k.OpenTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToList();
            return result;
        });
    }

    public class FreedomTrading
    {
        private readonly string _key;
        public FreedomTrading(string key, FreedomAccount account) { _key = key; }

        /// <summary>Needs an open trade session (OpenAuthSessionAsync). Day orders rest until cancelled; immediate-or-cancel ones drop what does not match at once.</summary>
        public Task<WebCallResult<FreedomPlacedOrder>> PlaceOrderAsync(string symbol, FreedomOperation side, FreedomOrderType type, int quantity, decimal? price = null,
            string clientOrderId = null, FreedomTimeInforce timeInForce = FreedomTimeInforce.Day, CancellationToken ct = default) => Rest.Call(() =>
        {
            var account = Map.Trader(_key);
            var o = Map.V.PlaceOrder(account, Map.Market, symbol, side == FreedomOperation.Buy ? Side.Buy : Side.Sell, type == FreedomOrderType.Market ? OrderKind.Market : OrderKind.Limit,
                quantity, type == FreedomOrderType.Market ? null : price, clientOrderId, false);
            if (timeInForce == FreedomTimeInforce.ImmediateOrCancel && Map.V.GetOrders(account, Map.Market, symbol, true).Any(x => x.Id == o.Id))
                Map.V.CancelOrder(account, Map.Market, o.Id);
            return new FreedomPlacedOrder { OrderId = o.Id };
        });

        public Task<WebCallResult<FreedomPlacedOrder>> CancelOrderAsync(long orderId, CancellationToken ct = default) =>
            Rest.Call(() => new FreedomPlacedOrder { OrderId = Map.V.CancelOrder(Map.Trader(_key), Map.Market, orderId).Id });
    }

    public class FreedomSocketClient : BaseSocketClient
    {
        public FreedomSocketClient() : this(new FreedomSocketClientOptions()) { }
        public FreedomSocketClient(FreedomSocketClientOptions options) { Streams = new FreedomStreams(this); }
        public FreedomStreams Streams { get; }
    }

    public class FreedomStreams
    {
        private readonly BaseSocketClient _client;
        public FreedomStreams(BaseSocketClient client) { _client = client; }

        private Task<CallResult<UpdateSubscription>> OnSymbols(IEnumerable<string> symbols, Func<string, string, string> topic, Action<string, object> handler) =>
            Streams.Subscribe(_client, Map.V, () => symbols.Select(s => topic(Map.Market, Map.V.Find(Map.Market, s).Symbol)).ToList(), handler);

        /// <summary>Each update lists the levels added, changed and removed since the previous one.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(IEnumerable<string> symbols, string sid, Action<DataEvent<FreedomBookUpdate>> onData, CancellationToken ct = default)
        {
            var last = new Dictionary<string, Dictionary<(FreedomOperation, decimal), decimal>>();
            return OnSymbols(symbols, Topics.Book, (_, d) =>
            {
                if (d is not OrderBook b) return;
                var now = b.Bids.Select(l => ((FreedomOperation.Buy, l.Price), l.Quantity)).Concat(b.Asks.Select(l => ((FreedomOperation.Sell, l.Price), l.Quantity)))
                    .ToDictionary(x => x.Item1, x => x.Quantity);
                var before = last.TryGetValue(b.Symbol, out var p) ? p : new();
                last[b.Symbol] = now;
                FreedomBookLevel L((FreedomOperation Side, decimal Price) k, decimal q) => new() { Side = k.Side, Price = (double)k.Price, Quantity = (double)q };
                onData(new(new FreedomBookUpdate
                {
                    Symbol = b.Symbol,
                    Inserted = now.Where(x => !before.ContainsKey(x.Key)).Select(x => L(x.Key, x.Value)).ToList(),
                    Updated = now.Where(x => before.TryGetValue(x.Key, out var q) && q != x.Value).Select(x => L(x.Key, x.Value)).ToList(),
                    Deleted = before.Where(x => !now.ContainsKey(x.Key)).Select(x => L(x.Key, 0)).ToList()
                }, "b"));
            });
        }

        /// <summary>Quotes: a trade fills the trade fields, a book change the best prices; the other fields stay zero.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(IEnumerable<string> symbols, string sid, Action<DataEvent<FreedomQuote>> onData, CancellationToken ct = default)
        {
            var list = symbols.ToList();
            return Streams.Subscribe(_client, Map.V, () => list.SelectMany(s => { var i = Map.V.Find(Map.Market, s); return new[] { Topics.Trades(Map.Market, i.Symbol), Topics.Ticker(Map.Market, i.Symbol) }; }).ToList(),
                (_, d) =>
                {
                    if (d is PublicTrade t) onData(new(new FreedomQuote { Symbol = t.Symbol, TradePride = t.Price, QuantityTrade = t.Quantity, TradeTime = t.Time }, "q"));
                    else if (d is StandInExchange.Ticker k) onData(new(new FreedomQuote { Symbol = k.Symbol, BestBid = k.BestBidPrice ?? 0, BestAsk = k.BestAskPrice ?? 0, WpBuy = k.BestBidPrice ?? 0, WpSell = k.BestAskPrice ?? 0 }, "q"));
                });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(string sid, Action<DataEvent<IEnumerable<FreedomUserOrderStream>>> onData, CancellationToken ct = default) =>
            Streams.Subscribe(_client, Map.V, () => new[] { Topics.Orders(Map.AccountOfSid(sid)) }, (_, d) =>
            {
                if (d is not Order o) return;
                onData(new(new[] { new FreedomUserOrderStream
                {
                    OrderId = o.Id, ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Price = o.Price, Quantity = o.Quantity, QuantityRemaining = o.Remaining, Date = o.UpdateTime,
                    Side = Map.Side(o.Side), OrderStatus = Map.Status(o.State),
                    Trades = Map.FillsOf(o.Account, o.Id).Select(f => new FreedomStreamTrade { Id = f.TradeId, TradeTime = f.Time, TradePrice = f.Price, Quantity = f.Quantity, Volume = f.Price * f.Quantity }).ToList()
                } }, "orders"));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToPortfolioUpdatesAsync(string sid, Action<DataEvent<FreedomPortfolioStream>> onData, CancellationToken ct = default) =>
            Streams.Subscribe(_client, Map.V, () => { var a = Map.AccountOfSid(sid); return new[] { Topics.Balances(a), Topics.Positions(a) }; }, (_, d) =>
            {
                var update = new FreedomPortfolioStream();
                if (d is Balance b) update.Account.Add(new FreedomAccountStream { Currency = b.Asset, Currval = b.Total, Available = b.Available });
                else if (d is Position p) update.Position.Add(new FreedomPositionStream { Symbol = p.Symbol, Quantity = p.Quantity });
                else return;
                onData(new(update, "portfolio"));
            });
    }
}
