// Stand-in for the BingX.Net client library: REST and socket clients served by the in-process stand-in exchange.
using BingX.Net.Enums;
using BingX.Net.Objects;
using BingX.Net.Objects.Models;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace BingX.Net.Clients
{
    internal static class Map
    {
        public static Venue V => Venue.Get("BingX");
        public static Side Side(BingXOrderSide s) => s == BingXOrderSide.Buy || s == BingXOrderSide.LONG ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;
        public static BingXOrderSide Side(Side s) => s == StandInExchange.Side.Buy ? BingXOrderSide.Buy : BingXOrderSide.Sell;
        public static BingXOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => BingXOrderStatus.New, OrderState.PartiallyFilled => BingXOrderStatus.PartiallyFilled, OrderState.Filled => BingXOrderStatus.Filled,
            OrderState.Canceled => BingXOrderStatus.Cancelled, _ => BingXOrderStatus.Rejected
        };
        public static TimeSpan Span(BingXKlineInterval i) => i switch
        {
            BingXKlineInterval.OneMinute => TimeSpan.FromMinutes(1), BingXKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5),
            BingXKlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15), BingXKlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30),
            BingXKlineInterval.OneHour => TimeSpan.FromHours(1), BingXKlineInterval.TwoHours => TimeSpan.FromHours(2), BingXKlineInterval.FourHours => TimeSpan.FromHours(4),
            BingXKlineInterval.OneDay => TimeSpan.FromDays(1), BingXKlineInterval.OneWeek => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
        public static BingXOrder Order(Order o) => new()
        {
            Symbol = o.Symbol, OrderId = o.Id, ClientOrderId = o.ClientOrderId, Time = o.CreateTime, Price = o.Price, Quantity = o.Quantity,
            ExecutedQuantity = o.QuantityFilled, Side = Side(o.Side), Status = Status(o.State)
        };
        public static List<BingXKline> Klines(string market, string symbol, BingXKlineInterval interval, DateTime? from, DateTime? to, int? limit) =>
            V.GetKlines(market, symbol, Span(interval), from, to, limit ?? 500)
                .Select(k => new BingXKline { OpenTime = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList();
    }

    public class BingXRestClient
    {
        public BingXRestClient() : this(new BingXClientOptions()) { }
        /// <summary>
        /// Only the API key is read from the options here; BingX.Net also applies the other client
        /// settings, such as environment and request timeouts, which this stub drops.
        /// </summary>
        public BingXRestClient(BingXClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new BingXSpotApi(key);
            FutureApi = new BingXFutureApi(key);
        }
        public BingXSpotApi SpotApi { get; }
        public BingXFutureApi FutureApi { get; }
    }

    public class BingXSpotApi
    {
        public BingXSpotApi(string key) { ExchangeData = new(); Trading = new(key); Account = new(key); }
        public BingXSpotExchangeData ExchangeData { get; }
        public BingXSpotTrading Trading { get; }
        public BingXAccount Account { get; }
    }

    public class BingXFutureApi
    {
        public BingXFutureApi(string key) { ExchangeData = new(); Trading = new(key); Account = new(key); }
        public BingXFuturesExchangeData ExchangeData { get; }
        public BingXFuturesTrading Trading { get; }
        public BingXAccount Account { get; }
    }

    public class BingXSpotExchangeData
    {
        /// <summary>
        /// Every symbol is reported as Trading whatever the venue holds, and the cancellation token
        /// is ignored; BingX.Net returns the status the exchange sends and passes the token on to
        /// the HTTP request.
        /// </summary>
        public Task<WebCallResult<BingXExchangeInfo>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call(() => new BingXExchangeInfo
        {
            Symbols = Map.V.GetInstruments("Spot").Select(i => new BingXSymbol { Symbol = i.Symbol, Status = BingXSymbolStatus.Trading, StepSize = i.LotSize, TickSize = i.TickSize, MinQty = i.MinQuantity }).ToList()
        });

        public Task<WebCallResult<IEnumerable<BingXKline>>> GetKlinesAsync(string symbol, BingXKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BingXKline>>(() => Map.Klines("Spot", symbol, interval, startTime, endTime, limit));
    }

    public class BingXFuturesExchangeData
    {
        public Task<WebCallResult<IEnumerable<BingXContract>>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call<IEnumerable<BingXContract>>(() =>
            Map.V.GetInstruments("Futures").Select(i => new BingXContract
            {
                Symbol = i.Symbol, Asset = i.Base, Currency = i.Quote, Size = i.LotSize, PricePrecision = i.PriceDecimals, QuantityPrecision = i.QuantityDecimals, Status = BingXSymbolStatus.Trading
            }).ToList());

        public Task<WebCallResult<IEnumerable<BingXKline>>> GetKlinesAsync(string symbol, BingXKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BingXKline>>(() => Map.Klines("Futures", symbol, interval, startTime, endTime, limit));

        public Task<WebCallResult<IEnumerable<BingXFundingRate>>> GetCurrentFundingAsync(CancellationToken ct = default) => Rest.Call<IEnumerable<BingXFundingRate>>(() =>
            Map.V.GetInstruments("Futures").Select(i => new BingXFundingRate { Symbol = i.Symbol, Funding = Map.V.GetTicker("Futures", i.Symbol).FundingRate }).ToList());
    }

    public class BingXAccount
    {
        private readonly string _key;
        public BingXAccount(string key) { _key = key; }

        public Task<WebCallResult<string>> StartUserStreamAsync(CancellationToken ct = default) => Rest.Call(() => Map.V.StartUserStream(_key));

        public Task<WebCallResult<object>> KeepAliveUserStreamAsync(string listenKey, CancellationToken ct = default) =>
            Rest.Call(() => Map.V.KeepAliveUserStream(listenKey) ? new object() : throw new ExchangeException(80001, "listenKey does not exist"));

        /// <summary>
        /// The receive window and the cancellation token are ignored in this stub, unlike
        /// BingX.Net, which sends the window with the signed request and honours the token.
        /// </summary>
        public Task<WebCallResult<BingXFuturesAccount>> GetAccountInfoAsync(long? receiveWindow = null, CancellationToken ct = default) => Rest.Call(() =>
        {
            var b = Map.V.GetBalances(_key).FirstOrDefault(x => x.Asset == "USDT") ?? new Balance { Asset = "USDT" };
            return new BingXFuturesAccount { Balance = new BingXFuturesBalance { Asset = b.Asset, Balance = b.Total, AvailableMargin = b.Available } };
        });

        public Task<WebCallResult<IEnumerable<BingXPosition>>> GetPositionInformationAsync(string symbol = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BingXPosition>>(() => Map.V.GetPositions(_key, "Futures").Where(p => symbol == null || p.Symbol == symbol).Select(p => new BingXPosition
            {
                Symbol = p.Symbol, PositionSide = p.Quantity < 0 ? BingXTypePosition.Short : BingXTypePosition.Long, PositionQuantity = Math.Abs(p.Quantity)
            }).ToList());

        public Task<WebCallResult<BingXBalances>> GetSpotBalanceAsync(long? receiveWindow = null, CancellationToken ct = default) => Rest.Call(() => new BingXBalances
        {
            Balances = Map.V.GetBalances(_key).Select(b => new BingXBalance { Asset = b.Asset, Available = b.Available, Locked = b.Locked }).ToList()
        });
    }

    public abstract class BingXTradingBase
    {
        protected readonly string Key;
        protected readonly string Market;
        protected BingXTradingBase(string key, string market) { Key = key; Market = market; }

        public Task<WebCallResult<BingXCancelledOrder>> CancelOrderAsync(string symbol, long? orderId = null, string clientOrderId = null, long? receiveWindow = null, CancellationToken token = default) =>
            Rest.Call(() =>
            {
                var o = Map.V.CancelOrder(Key, Market, orderId, clientOrderId);
                return new BingXCancelledOrder { Symbol = o.Symbol, OrderId = o.Id };
            });

        protected Task<WebCallResult<BingXPlacedOrder>> Place(string symbol, BingXOrderSide side, BingXOrderType type, decimal? quantity, decimal? price, BingXTimeInForce? tif, string clientOrderId) =>
            Rest.Call(() =>
            {
                var o = Map.V.PlaceOrder(Key, Market, symbol, Map.Side(side), type == BingXOrderType.Market ? OrderKind.Market : OrderKind.Limit,
                    quantity ?? 0, price, clientOrderId, tif == BingXTimeInForce.PostOnly);
                return new BingXPlacedOrder { Symbol = o.Symbol, OrderId = o.Id, ClientOrderId = o.ClientOrderId };
            });

        protected Task<WebCallResult<BingXOrders>> Orders(string symbol, bool openOnly, int? limit) => Rest.Call(() => new BingXOrders
        {
            Orders = Map.V.GetOrders(Key, Market, symbol, openOnly).OrderByDescending(o => o.Id).Take(limit ?? 500).Select(Map.Order).ToList()
        });

        protected Task<WebCallResult<BingXUserTrades>> Trades(string symbol, DateTime? from, DateTime? to) => Rest.Call(() => new BingXUserTrades
        {
            UserTrades = Map.V.GetFills(Key, Market, symbol).Where(f => (from == null || f.Time >= from) && (to == null || f.Time <= to)).Select(f => new BingXUserTrade
            {
                Symbol = f.Symbol, OrderId = f.OrderId, TradeId = f.TradeId, ClientOrderID = f.ClientOrderId, Price = f.Price, Quantity = f.Quantity, Time = f.Time, IsBuyer = f.Side == Side.Buy
            }).ToList()
        });
    }

    public class BingXSpotTrading : BingXTradingBase
    {
        public BingXSpotTrading(string key) : base(key, "Spot") { }

        /// <summary>
        /// quoteQuantity is dropped here, so a market order given only a quote amount reaches the
        /// venue with quantity 0 (Place turns a null quantity into 0); BingX.Net sends the quote
        /// amount to the exchange.
        /// </summary>
        public Task<WebCallResult<BingXPlacedOrder>> PlaceOrderAsync(string symbol, BingXOrderSide side, BingXOrderType type, decimal? quantity = null, decimal? price = null,
            decimal? quoteQuantity = null, string clientOrderId = null, BingXTimeInForce? timeInForce = null, CancellationToken token = default) =>
            Place(symbol, side, type, quantity, price, timeInForce, clientOrderId);

        /// <summary>
        /// orderId, status, startTime and endTime are ignored, so only symbol and limit narrow the
        /// result; BingX.Net sends these as filters on the request.
        /// </summary>
        public Task<WebCallResult<BingXOrders>> GetOrdersAsync(string symbol = null, long? orderId = null, BingXOrderStatus? status = null, DateTime? startTime = null,
            DateTime? endTime = null, int? limit = null, CancellationToken ct = default) => Orders(symbol, false, limit);

        public Task<WebCallResult<BingXOrders>> GetOpenOrdersAsync(string symbol = null, long? receiveWindow = null, CancellationToken ct = default) => Orders(symbol, true, null);

        public Task<WebCallResult<BingXUserTrades>> GetUserTradesAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, CancellationToken token = default) =>
            Trades(symbol, startTime, endTime);
    }

    public class BingXFuturesTrading : BingXTradingBase
    {
        public BingXFuturesTrading(string key) : base(key, "Futures") { }

        /// <summary>
        /// positionSide and reduceOnly are ignored in this stub, so an order cannot be marked as
        /// closing a position; BingX.Net sends both to the exchange.
        /// </summary>
        public Task<WebCallResult<BingXPlacedOrder>> PlaceOrderAsync(string symbol, BingXOrderSide side, BingXOrderType type, decimal? quantity, BingXPositionSide positionSide,
            decimal? price = null, BingXTimeInForce? timeInForce = null, bool? reduceOnly = null, string clientOrderId = null, CancellationToken token = default) =>
            Place(symbol, side, type, quantity, price, timeInForce, clientOrderId);

        /// <summary>
        /// orderId, startTime and endTime are ignored here, unlike BingX.Net, which passes them as
        /// request filters.
        /// </summary>
        public Task<WebCallResult<BingXOrders>> GetOrdersAsync(string symbol = null, long? orderId = null, DateTime? startTime = null, DateTime? endTime = null, int? limit = null,
            CancellationToken token = default) => Orders(symbol, false, limit);

        public Task<WebCallResult<BingXOrders>> GetOpenOrdersAsync(string symbol = null, CancellationToken token = default) => Orders(symbol, true, null);

        /// <summary>The currency argument names the margin asset; the stand-in venue has one futures market.</summary>
        public Task<WebCallResult<BingXUserTrades>> GetUserTradesAsync(string symbol, DateTime? startTime, DateTime? endTime, string currency = null, long? fromId = null,
            long? receiveWindow = null, CancellationToken token = default) => Trades(symbol, startTime, endTime);
    }

    public class BingXSocketClient : BaseSocketClient
    {
        public BingXSocketClient() : this(new BingXSocketClientOptions()) { }
        /// <summary>
        /// The socket options are not read at all in this stub, while BingX.Net applies them to the
        /// socket connections it opens.
        /// </summary>
        public BingXSocketClient(BingXSocketClientOptions options)
        {
            SpotStreams = new BingXSpotStreams(this);
            FuturesStreams = new BingXFuturesStreams(this);
        }
        public BingXSpotStreams SpotStreams { get; }
        public BingXFuturesStreams FuturesStreams { get; }
    }

    public abstract class BingXStreamsBase
    {
        protected readonly BaseSocketClient Client;
        protected readonly string Market;
        protected BingXStreamsBase(BaseSocketClient client, string market) { Client = client; Market = market; }

        protected Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(Client, Map.V, () => { Map.V.Find(Market, symbol); return topic(Market, symbol); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int depth, Action<DataEvent<BingXBookUpdate>> onMessage, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onMessage(new DataEvent<BingXBookUpdate>(new BingXBookUpdate
            {
                DataType = $"{symbol}@depth{depth}",
                Data = new BingXOrderBook
                {
                    Bids = b.Bids.Take(depth).Select(l => new BingXOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    Asks = b.Asks.Take(depth).Select(l => new BingXOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                }
            }, "depth")));

        protected static BingXTradeUpdate Trade(PublicTrade t) => new() { Symbol = t.Symbol, Price = t.Price, Quantity = t.Quantity, Time = t.Time, Maker = t.TakerSide == Side.Sell };

        protected Task<CallResult<UpdateSubscription>> OnAccount(string listenKey, IEnumerable<Func<string, string>> topics, Action<string, object> handler) =>
            Streams.Subscribe(Client, Map.V, () => { var account = Map.V.AccountOfListenKey(listenKey); return topics.Select(t => t(account)).ToList(); }, handler);
    }

    public class BingXSpotStreams : BingXStreamsBase
    {
        public BingXSpotStreams(BaseSocketClient client) : base(client, "Spot") { }

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<BingXStreamData<BingXTradeUpdate>>> onMessage, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onMessage(new(new BingXStreamData<BingXTradeUpdate> { DataType = symbol + "@trade", Data = Trade(t) }, "trade")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataOrderUpdatesAsync(string listenKey, Action<DataEvent<BingXStreamData<BingXSpotOrderUpdate>>> onMessage, CancellationToken ct = default) =>
            OnAccount(listenKey, new Func<string, string>[] { Topics.Orders }, (_, d) =>
            {
                if (d is not Order o || o.Market != Market) return;
                onMessage(new(new BingXStreamData<BingXSpotOrderUpdate>
                {
                    DataType = "spot.executionReport",
                    Data = new BingXSpotOrderUpdate
                    {
                        Symbol = o.Symbol, OrderId = o.Id, ClientOrderId = o.ClientOrderId, TradeId = o.LastTradeId, Quantity = o.Quantity, LastTradePrice = o.LastFillPrice,
                        LastQuantityTrade = o.LastFillQuantity, AccumulatedQuantity = o.QuantityFilled, Side = Map.Side(o.Side), Status = Map.Status(o.State)
                    }
                }, "order"));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataAccountUpdatesAsync(string listenKey, Action<DataEvent<BingXSpotAccountUpdate>> onMessage, CancellationToken ct = default) =>
            OnAccount(listenKey, new Func<string, string>[] { Topics.Balances }, (_, d) =>
            {
                if (d is Balance b) onMessage(new(new BingXSpotAccountUpdate { Balances = new[] { new BingXBalance { Asset = b.Asset, Available = b.Available, Locked = b.Locked } } }, "account"));
            });
    }

    public class BingXFuturesStreams : BingXStreamsBase
    {
        public BingXFuturesStreams(BaseSocketClient client) : base(client, "Futures") { }

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<BingXStreamData<IEnumerable<BingXTradeUpdate>>>> onMessage, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onMessage(new(new BingXStreamData<IEnumerable<BingXTradeUpdate>> { DataType = symbol + "@trade", Data = new[] { Trade(t) } }, "trade")));

        /// <summary>One subscription for the account: balance and position changes go to the first handler, order changes to the second.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(string listenKey, Action<DataEvent<BingXFuturesAccountUpdate>> onAccountUpdate,
            Action<DataEvent<BingXFuturesOrderUpdate>> onOrderUpdate, CancellationToken ct = default) =>
            OnAccount(listenKey, new Func<string, string>[] { Topics.Balances, Topics.Positions, Topics.Orders }, (_, d) =>
            {
                switch (d)
                {
                    case Balance b:
                        onAccountUpdate(new(new BingXFuturesAccountUpdate { Balances = new[] { new BingXStreamBalance { Asset = b.Asset, WalletBalance = b.Total, Available = b.Available } }, Positions = new BingXStreamPosition[0] }, "ACCOUNT_UPDATE"));
                        break;
                    case Position p when p.Market == Market:
                        onAccountUpdate(new(new BingXFuturesAccountUpdate
                        {
                            Balances = new BingXStreamBalance[0],
                            Positions = new[] { new BingXStreamPosition { Symbol = p.Symbol, Side = p.Quantity < 0 ? BingXPositionSide.Short : BingXPositionSide.Long, Quantity = Math.Abs(p.Quantity) } }
                        }, "ACCOUNT_UPDATE"));
                        break;
                    case Order o when o.Market == Market:
                        onOrderUpdate(new(new BingXFuturesOrderUpdate
                        {
                            Symbol = o.Symbol, OrderId = o.Id, ClientOrderId = o.ClientOrderId, Price = o.Price, AveragePrice = o.AveragePrice, Quantity = o.Quantity,
                            AccumulatedQuantity = o.QuantityFilled, Side = Map.Side(o.Side), Status = Map.Status(o.State)
                        }, "ORDER_TRADE_UPDATE"));
                        break;
                }
            });
    }
}
