// Stand-in for the Phemes.Net (Phemex) client library: REST and socket clients served by the in-process stand-in exchange.
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Phemes.Net.Enums;
using Phemes.Net.Objects;
using Phemes.Net.Objects.Models;
using StandInExchange;

namespace Phemes.Net.Clients
{
    internal static class Map
    {
        /// <summary>
        /// Every client and stream in this file reads and writes the in-process venue registered as
        /// Phemex, and no request reaches the network. The real library's clients call the exchange
        /// over HTTP and websockets instead.
        /// </summary>
        public static Venue V => Venue.Get("Phemex");
        /// <summary>Spot prices and quantities travel as integers scaled by 10^8.</summary>
        public const int Scale = 8;
        public static long Ep(decimal value) => (long)Math.Round(value * 100_000_000m);
        public static decimal FromEp(long value) => value / 100_000_000m;

        /// <summary>Refusals come back inside a successful call, as the exchange's code and message.</summary>
        public static Task<WebCallResult<PhemexResponse<T>>> Env<T>(Func<T> request)
        {
            // Only ExchangeException is turned into an envelope, and the returned task is always
            // already completed. Any other exception escapes before a task exists, whereas the
            // real client reports transport and parse failures as an unsuccessful WebCallResult
            // rather than throwing.
            try { return Task.FromResult(new WebCallResult<PhemexResponse<T>>(new PhemexResponse<T> { Code = 0, Message = "OK", Data = request() })); }
            catch (ExchangeException e) { return Task.FromResult(new WebCallResult<PhemexResponse<T>>(new PhemexResponse<T> { Code = e.Code, Message = e.Message })); }
        }

        public static PhemexSide Side(Side s) => s == StandInExchange.Side.Buy ? PhemexSide.Buy : PhemexSide.Sell;
        public static Side Side(PhemexSide s) => s == PhemexSide.Buy ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;
        public static PhemexOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => PhemexOrderStatus.New, OrderState.PartiallyFilled => PhemexOrderStatus.PartialFilled, OrderState.Filled => PhemexOrderStatus.Filled,
            OrderState.Canceled => PhemexOrderStatus.Canceled, _ => PhemexOrderStatus.Rejected
        };
        public static TimeSpan Span(PhemexKlineInterval i) => i switch
        {
            PhemexKlineInterval.OneMinute => TimeSpan.FromMinutes(1), PhemexKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5), PhemexKlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15),
            PhemexKlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30), PhemexKlineInterval.OneHour => TimeSpan.FromHours(1), PhemexKlineInterval.FourHours => TimeSpan.FromHours(4),
            PhemexKlineInterval.OneDay => TimeSpan.FromDays(1), PhemexKlineInterval.OneWeek => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
        public static long Unix(DateTime t) => (long)(t - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

        public static PhemexSpotOrder SpotOrder(Order o) => new()
        {
            Symbol = o.Symbol, OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, TransactionTime = o.UpdateTime, Price = Ep(o.Price), BaseQuantity = Ep(o.Quantity),
            CumulativeBaseQuantity = Ep(o.QuantityFilled), CumulativeQuoteQuantity = Ep(o.QuoteQuantityFilled), Side = Side(o.Side), OrderStatus = Status(o.State)
        };
        public static PhemexFuturesOrder FuturesOrder(Order o) => new()
        {
            Symbol = o.Symbol, OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, TransactionTime = o.UpdateTime, Price = o.Price, Quantity = o.Quantity,
            CumulativeQuantity = o.QuantityFilled, Side = Side(o.Side), OrderStatus = Status(o.State)
        };
        /// <summary>
        /// LockedWithdraw is always 0 here, where the real client carries the amount the exchange
        /// reports as locked for withdrawal.
        /// </summary>
        public static PhemexSpotBalance SpotBalance(Balance b) => new() { Currency = b.Asset, Balance = Ep(b.Total), LockedTradingBalance = Ep(b.Locked), LockedWithdraw = 0 };
    }

    public class PhemexRestClient
    {
        public PhemexRestClient() : this(new PhemexClientOptions()) { }
        public PhemexRestClient(PhemexClientOptions options)
        {
            // Only the key is read from the credentials, and it names the venue account for every
            // private call. Nothing is signed, whereas the real client signs private requests with
            // the key and secret.
            var key = options.ApiCredentials?.Key;
            SpotApi = new PhemexSpotApi(key);
            FutureApi = new PhemexFutureApi(key);
        }
        public PhemexSpotApi SpotApi { get; }
        public PhemexFutureApi FutureApi { get; }
    }

    public class PhemexSpotApi
    {
        public PhemexSpotApi(string key) { ExchangeData = new("Spot"); Trading = new(key); Account = new(key); }
        public PhemexExchangeData ExchangeData { get; }
        public PhemexSpotTrading Trading { get; }
        public PhemexSpotAccount Account { get; }
    }

    public class PhemexFutureApi
    {
        public PhemexFutureApi(string key) { ExchangeData = new("Futures"); Trading = new(key); Account = new(key); }
        public PhemexExchangeData ExchangeData { get; }
        public PhemexFuturesTrading Trading { get; }
        public PhemexFuturesAccount Account { get; }
    }

    public class PhemexFuturesAccount
    {
        private readonly string _key;
        public PhemexFuturesAccount(string key) { _key = key; }
        /// <summary>
        /// The cancellation token is never read in any method of this file, unlike the real client,
        /// which passes it on to the request.
        /// </summary>
        public Task<WebCallResult<PhemexResponse<PhemexFuturesPositions>>> GetPositionsAsync(CancellationToken ct = default) => Map.Env(() => new PhemexFuturesPositions
        {
            Positions = Map.V.GetPositions(_key, "Futures").Select(p => new PhemexFuturesPosition { Symbol = p.Symbol, Side = p.Quantity < 0 ? PhemexSide.Sell : PhemexSide.Buy, Size = Math.Abs(p.Quantity) }).ToList()
        });
    }

    public class PhemexExchangeData
    {
        private readonly string _market;
        public PhemexExchangeData(string market) { _market = market; }

        public Task<WebCallResult<PhemexResponse<PhemexProducts>>> GetExchangeInfoAsync(CancellationToken ct = default) => Map.Env(() => new PhemexProducts
        {
            Symbols = Map.V.GetInstruments("Spot").Select(i => new PhemexSpotSymbol
            {
                Symbol = i.Symbol, Status = PhemexStatusInstrument.Listed, Type = PhemexSymbolType.Spot, PriceScale = Map.Scale, RatioScale = Map.Scale, BaseCurrency = i.Base,
                QuoteCurrency = i.Quote, BaseTickSize = $"{i.LotSize.ToString(System.Globalization.CultureInfo.InvariantCulture)} {i.Base}", PricePrecision = i.PriceDecimals,
                BaseQuantityPrecision = i.QuantityDecimals, MaxQuantity = $"{i.MaxQuantity.ToString(System.Globalization.CultureInfo.InvariantCulture)} {i.Base}"
            }).ToList(),
            Futures = Map.V.GetInstruments("Futures").Select(i => new PhemexFutureSymbol
            {
                Symbol = i.Symbol, Status = PhemexStatusInstrument.Listed, BaseCurrency = i.Base, QuoteCurrency = i.Quote, QuantityStepSize = i.LotSize, TickSize = i.TickSize,
                PricePrecision = i.PriceDecimals, QuantityPrecision = i.QuantityDecimals, MaxQuantity = i.MaxQuantity
            }).ToList()
        });

        /// <summary>Spot candles are scaled integers; contract candles plain prices. Time is in Unix seconds.</summary>
        public Task<WebCallResult<PhemexResponse<PhemexKlines>>> GetKlinesAsync(string symbol, PhemexKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null,
            CancellationToken ct = default) => Map.Env(() =>
        {
            decimal S(decimal v) => _market == "Spot" ? Map.Ep(v) : v;
            return new PhemexKlines
            {
                Klines = Map.V.GetKlines(_market, symbol, Map.Span(interval), startTime, endTime, 1000).Select(k => new PhemexKline
                {
                    Time = Map.Unix(k.OpenTime), Open = S(k.Open), High = S(k.High), Low = S(k.Low), Close = S(k.Close), Volume = S(k.Volume)
                }).ToList()
            };
        });
    }

    public class PhemexSpotAccount
    {
        private readonly string _key;
        public PhemexSpotAccount(string key) { _key = key; }
        public Task<WebCallResult<PhemexResponse<IEnumerable<PhemexSpotBalance>>>> GetAccountInfoAsync(string currency = null, CancellationToken ct = default) =>
            Map.Env<IEnumerable<PhemexSpotBalance>>(() => Map.V.GetBalances(_key).Where(b => currency == null || b.Asset == currency).Select(Map.SpotBalance).ToList());
    }

    public class PhemexSpotTrading
    {
        private readonly string _key;
        public PhemexSpotTrading(string key) { _key = key; }

        /// <summary>
        /// startTime and endTime are ignored, so every venue order for the symbol comes back. The
        /// futures GetOrdersAsync filters by CreateTime, and the real client sends both bounds to
        /// the exchange.
        /// </summary>
        public Task<WebCallResult<PhemexResponse<PhemexSpotOrders>>> GetOrdersAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Map.Env(() => new PhemexSpotOrders { Orders = Map.V.GetOrders(_key, "Spot", symbol).Select(Map.SpotOrder).ToList() });

        public Task<WebCallResult<PhemexResponse<IEnumerable<PhemexSpotOrder>>>> GetOpenOrdersAsync(string symbol, CancellationToken ct = default) =>
            Map.Env<IEnumerable<PhemexSpotOrder>>(() => Map.V.GetOrders(_key, "Spot", symbol, true).Select(Map.SpotOrder).ToList());

        /// <summary>
        /// startTime and endTime are ignored here as well, so all venue fills for the symbol are
        /// returned.
        /// </summary>
        public Task<WebCallResult<PhemexResponse<PhemexSpotUserTrades>>> GetUserTradesAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Map.Env(() => new PhemexSpotUserTrades
            {
                UserTrades = Map.V.GetFills(_key, "Spot", symbol).Select(f => new PhemexSpotUserTrade
                {
                    Symbol = f.Symbol, OrderId = f.OrderId.ToString(), TradeId = f.TradeId.ToString(), Price = Map.Ep(f.Price), BaseQuantity = Map.Ep(f.Quantity), TransactionTime = f.Time, Side = Map.Side(f.Side)
                }).ToList()
            });

        /// <summary>Price and quantity are scaled integers (10^8).</summary>
        public Task<WebCallResult<PhemexResponse<PhemexPlacedOrder>>> PlaceOrderAsync(string symbol, PhemexSide side, PhemexQuantityType quantityType, PhemexOrderType type, long? priceEp,
            PhemexTimeInForce? timeInForce, long? quantity, long? quoteQuantity = null, string clientOrderId = null, CancellationToken ct = default) => Map.Env(() =>
        {
            // quantityType and quoteQuantity are ignored, so a null quantity reaches the venue as
            // 0. A market order drops priceEp. Of the time-in-force values, only PostOnly changes
            // anything, and ImmediateOrCancel and FillOrKill are placed like GoodTillCancel.
            var o = Map.V.PlaceOrder(_key, "Spot", symbol, Map.Side(side), type == PhemexOrderType.Market ? OrderKind.Market : OrderKind.Limit, Map.FromEp(quantity ?? 0),
                type == PhemexOrderType.Market ? null : Map.FromEp(priceEp ?? 0), clientOrderId, timeInForce == PhemexTimeInForce.PostOnly);
            return new PhemexPlacedOrder { OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
        });

        public Task<WebCallResult<PhemexResponse<PhemexSpotOrder>>> CancelOrderAsync(string symbol, string orderId = null, string clientOrderId = null, CancellationToken ct = default) =>
            Map.Env(() => Map.SpotOrder(Map.V.CancelOrder(_key, "Spot", long.TryParse(orderId, out var id) ? id : null, clientOrderId)));
    }

    public class PhemexFuturesTrading
    {
        private readonly string _key;
        public PhemexFuturesTrading(string key) { _key = key; }

        public Task<WebCallResult<PhemexResponse<PhemexFuturesOrders>>> GetOrdersAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Map.Env(() => new PhemexFuturesOrders
            {
                Orders = Map.V.GetOrders(_key, "Futures", symbol).Where(o => (startTime == null || o.CreateTime >= startTime) && (endTime == null || o.CreateTime <= endTime)).Select(Map.FuturesOrder).ToList()
            });

        public Task<WebCallResult<PhemexResponse<PhemexFuturesOrders>>> GetOpenOrdersAsync(string symbol, CancellationToken ct = default) =>
            Map.Env(() => new PhemexFuturesOrders { Orders = Map.V.GetOrders(_key, "Futures", symbol, true).Select(Map.FuturesOrder).ToList() });

        public Task<WebCallResult<PhemexResponse<PhemexFuturesUserTrades>>> GetUserTradesAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Map.Env(() => new PhemexFuturesUserTrades
            {
                UserTrades = Map.V.GetFills(_key, "Futures", symbol).Where(f => (startTime == null || f.Time >= startTime) && (endTime == null || f.Time <= endTime)).Select(f => new PhemexFuturesUserTrade
                {
                    Symbol = f.Symbol, OrderId = f.OrderId.ToString(), TradeId = f.TradeId.ToString(), Price = f.Price, Quantity = f.Quantity, TransactionTime = f.Time, Side = Map.Side(f.Side)
                }).ToList()
            });

        public Task<WebCallResult<PhemexResponse<PhemexPlacedOrder>>> PlaceOrderAsync(string symbol, string clientOrderId, PhemexSide side, decimal quantity, PhemexOrderType type,
            decimal? price, PhemexPositionSide positionSide, PhemexTimeInForce? timeInForce = null, CancellationToken ct = default) => Map.Env(() =>
        {
            // positionSide is ignored, and only PostOnly among the time-in-force values reaches
            // the venue.
            var o = Map.V.PlaceOrder(_key, "Futures", symbol, Map.Side(side), type == PhemexOrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity,
                type == PhemexOrderType.Market ? null : price, clientOrderId, timeInForce == PhemexTimeInForce.PostOnly);
            return new PhemexPlacedOrder { OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
        });

        public Task<WebCallResult<PhemexResponse<PhemexFuturesOrder>>> CancelOrderAsync(string symbol, PhemexPositionSide positionSide, string orderId = null, string clientOrderId = null,
            CancellationToken ct = default) => Map.Env(() => Map.FuturesOrder(Map.V.CancelOrder(_key, "Futures", long.TryParse(orderId, out var id) ? id : null, clientOrderId)));
    }

    public class PhemexSocketClient : BaseSocketClient
    {
        public PhemexSocketClient() : this(new PhemexSocketClientOptions()) { }
        public PhemexSocketClient(PhemexSocketClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotStreams = new PhemexSpotStreams(this, key);
            FuturesStreams = new PhemexFuturesStreams(this, key);
        }
        public PhemexSpotStreams SpotStreams { get; }
        public PhemexFuturesStreams FuturesStreams { get; }
    }

    public abstract class PhemexStreamsBase
    {
        protected readonly BaseSocketClient Client;
        protected readonly string Market, Key;
        protected PhemexStreamsBase(BaseSocketClient client, string market, string key) { Client = client; Market = market; Key = key; }
        private decimal S(decimal v) => Market == "Spot" ? Map.Ep(v) : v;

        protected Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(Client, Map.V, () => { Map.V.Find(Market, symbol); return topic(Market, symbol); }, handler);

        protected Task<CallResult<UpdateSubscription>> OnAccount(Action<string, object> handler) => Streams.Subscribe(Client, Map.V, () =>
        {
            if (string.IsNullOrEmpty(Key)) throw new ExchangeException(401, "Not authenticated");
            return new[] { Topics.Orders(Key), Topics.Fills(Key), Topics.Balances(Key), Topics.Positions(Key) };
        }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, Action<DataEvent<PhemexBookUpdate>> onData, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onData(new(new PhemexBookUpdate
            {
                Symbol = b.Symbol,
                OrderBook = new PhemexBook
                {
                    Bids = b.Bids.Take(30).Select(l => new PhemexBookEntry { Price = S(l.Price), Quantity = S(l.Quantity) }).ToList(),
                    Asks = b.Asks.Take(30).Select(l => new PhemexBookEntry { Price = S(l.Price), Quantity = S(l.Quantity) }).ToList()
                }
            }, "book")));

        /// <summary>The first message is a snapshot of recent trades, then each trade comes as an incremental update.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<PhemexTradeUpdate>> onData, CancellationToken ct = default)
        {
            PhemexStreamTrade T(PublicTrade t) => new() { Time = t.Time, Side = Map.Side(t.TakerSide), Price = S(t.Price), Quantity = S(t.Quantity) };
            var result = On<PublicTrade>(symbol, Topics.Trades, t => onData(new(new PhemexTradeUpdate { Symbol = t.Symbol, EventType = "incremental", Trades = new() { T(t) } }, "trades")));
            // The snapshot is built locally from the venue's trades (count 100), not received as
            // the first socket message as with the real client. This line blocks until the
            // subscription finishes, so onData runs on the calling thread before this method
            // returns. A live trade can arrive before the snapshot because the topic is already
            // subscribed.
            if (result.Result.Success)
                onData(new(new PhemexTradeUpdate { Symbol = Map.V.Find(Market, symbol).Symbol, EventType = "snapshot", Trades = Map.V.GetTrades(Market, symbol, 100).Select(T).ToList() }, "trades"));
            return result;
        }
    }

    public class PhemexSpotStreams : PhemexStreamsBase
    {
        public PhemexSpotStreams(BaseSocketClient client, string key) : base(client, "Spot", key) { }

        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(Action<DataEvent<PhemexSpotUserUpdate>> onData, CancellationToken ct = default) =>
            OnAccount((_, d) =>
            {
                var update = new PhemexSpotUserUpdate { OrderStreams = new PhemexSpotOrderStreams() };
                switch (d)
                {
                    case Order o when o.Market == Market:
                        (o.IsOpen ? update.OrderStreams.OpenOrders : update.OrderStreams.ClosedOrders).Add(Map.SpotOrder(o));
                        break;
                    case Fill f when Map.V.GetInstruments(Market).Any(i => i.Symbol == f.Symbol):
                        update.OrderStreams.UserTrades.Add(new PhemexSpotUserTrade
                        {
                            Symbol = f.Symbol, OrderId = f.OrderId.ToString(), TradeId = f.TradeId.ToString(), Price = Map.Ep(f.Price), BaseQuantity = Map.Ep(f.Quantity), TransactionTime = f.Time, Side = Map.Side(f.Side)
                        });
                        break;
                    case Balance b:
                        update.OrderStreams = null;
                        update.BalanceStreams.Add(Map.SpotBalance(b));
                        break;
                    default:
                        return;
                }
                onData(new(update, "wallet"));
            });
    }

    public class PhemexFuturesStreams : PhemexStreamsBase
    {
        public PhemexFuturesStreams(BaseSocketClient client, string key) : base(client, "Futures", key) { }

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerAsync(Action<DataEvent<PhemexTickerUpdate>> onData, CancellationToken ct = default) =>
            Streams.Subscribe(Client, Map.V, () => Map.V.GetInstruments(Market).Select(i => Topics.Ticker(Market, i.Symbol)),
                (_, d) => { if (d is StandInExchange.Ticker t) onData(new(new PhemexTickerUpdate { Tickers = new() { new PhemexStreamTicker { Symbol = t.Symbol, FundingRate = t.FundingRate } } }, "tick")); });

        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(Action<DataEvent<PhemexFuturesUserUpdate>> onData, CancellationToken ct = default) =>
            OnAccount((_, d) =>
            {
                var update = new PhemexFuturesUserUpdate();
                switch (d)
                {
                    // An order update carries its execution (quantity 0 when it is no fill) and the quantity filled so far.
                    case Order o when o.Market == Market:
                        update.OrderStreams.Add(new PhemexFuturesStreamOrder
                        {
                            Symbol = o.Symbol, OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, TradeId = o.LastTradeId.ToString(), Price = o.Price, ExecutedPrice = o.LastFillPrice,
                            OrderQuantity = o.Quantity, ExecutedQuantity = o.State is OrderState.PartiallyFilled or OrderState.Filled ? o.LastFillQuantity : 0,
                            CumulativeQuantity = o.QuantityFilled, Side = Map.Side(o.Side), Status = Map.Status(o.State), TransactionTime = o.UpdateTime
                        });
                        break;
                    case Position p when p.Market == Market:
                        update.PositionStreams.Add(new PhemexFuturesStreamPosition { Symbol = p.Symbol, Side = p.Quantity < 0 ? PhemexSide.Sell : PhemexSide.Buy, Quantity = Math.Abs(p.Quantity) });
                        break;
                    case Balance b:
                        update.AccountStreams.Add(new PhemexFuturesStreamAccount { Currency = b.Asset, AccountBalance = b.Total, TotalUsedBalance = b.Locked });
                        break;
                    default:
                        return;
                }
                onData(new(update, "aop"));
            });
    }
}
