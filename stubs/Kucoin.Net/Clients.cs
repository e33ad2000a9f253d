// Stand-in for the Kucoin.Net client library: REST and socket clients served by the in-process stand-in exchange.
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Kucoin.Net.Enums;
using Kucoin.Net.Objects;
using Kucoin.Net.Objects.Models;
using Kucoin.Net.Objects.Models.Futures;
using Kucoin.Net.Objects.Models.Futures.Socket;
using Kucoin.Net.Objects.Models.Spot;
using Kucoin.Net.Objects.Models.Spot.Socket;
using StandInExchange;

namespace Kucoin.Net.Clients
{
    using Kucoin.Net.Interfaces.Clients.FuturesApi;
    using Kucoin.Net.Interfaces.Clients.SpotApi;

    internal static class K
    {
        public static Venue Venue => Venue.Get("Kucoin");

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(400003, "KC-API-KEY not exists") : key;

        /// <summary>Interval enum name (OneMinute, FourHours, OneWeek …) as a time span.</summary>
        public static TimeSpan Span(Enum interval)
        {
            var name = interval.ToString();
            var numbers = new[] { "One", "Two", "Three", "Four", "Five", "Six", "Eight", "Twelve", "Fifteen", "Thirty" };
            var values = new[] { 1, 2, 3, 4, 5, 6, 8, 12, 15, 30 };
            var i = Array.FindIndex(numbers, n => name.StartsWith(n));
            var unit = name.Substring(numbers[i].Length).TrimEnd('s');
            var minutes = unit switch { "Minute" => 1, "Hour" => 60, "Day" => 1440, _ => 10080 };
            return TimeSpan.FromMinutes(values[i] * minutes);
        }

        public static KucoinOrderBook Book(StandInExchange.OrderBook b, int levels) => new()
        {
            Sequence = b.Sequence, Timestamp = b.Time,
            Bids = b.Bids.Take(levels).Select(l => new KucoinOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
            Asks = b.Asks.Take(levels).Select(l => new KucoinOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
        };

        public static IEnumerable<KucoinKline> Klines(string market, string symbol, Enum interval, DateTime? start, DateTime? end) =>
            Venue.GetKlines(market, symbol, Span(interval), start, end, 1500).Select(k => new KucoinKline
            {
                OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume
            }).ToList();

        /// <summary>
        /// Always returns the first page, with up to pageSize items (50 when null) and TotalPages
        /// worked from the full count: 120 items with pageSize 50 give 50 items and (120 + 49) / 50
        /// = 3 pages. Kucoin.Net returns whichever page the server sends for currentPage.
        /// </summary>
        public static KucoinPaginated<T> Page<T>(IEnumerable<T> items, int? pageSize)
        {
            var list = items.ToList();
            var page = list.Take(pageSize ?? 50).ToList();
            return new KucoinPaginated<T> { Items = page, PageSize = page.Count, TotalItems = list.Count, TotalPages = Math.Max(1, (list.Count + Math.Max(1, pageSize ?? 50) - 1) / Math.Max(1, pageSize ?? 50)) };
        }

        public static Order Place(string key, string market, string symbol, OrderSide side, NewOrderType type, decimal quantity, decimal? price, string clientOrderId, bool? postOnly) =>
            Venue.PlaceOrder(Account(key), market, symbol, side == OrderSide.Buy ? Side.Buy : Side.Sell, type == NewOrderType.Limit ? OrderKind.Limit : OrderKind.Market,
                quantity, price, clientOrderId, postOnly == true);
    }

    /// <summary>
    /// Unlike Kucoin.Net, which sends HTTP requests to the KuCoin REST API, every call here is
    /// answered by the venue that Venue.Get("Kucoin") returns, and of the options only the API key
    /// is read.
    /// </summary>
    public class KucoinClient
    {
        public KucoinClient() : this(new KucoinClientOptions()) { }

        public KucoinClient(KucoinClientOptions options)
        {
            SpotApi = new KucoinClientSpotApi(options.ApiCredentials?.Key);
            FuturesApi = new KucoinClientFuturesApi(options.ApiCredentials?.Key);
        }

        public KucoinClientSpotApi SpotApi { get; }
        public KucoinClientFuturesApi FuturesApi { get; }
    }

    /// <summary>
    /// Unlike Kucoin.Net, no websocket is opened: each subscription goes through Streams.Subscribe
    /// on topics of the Kucoin venue, and of the options only the API key is read.
    /// </summary>
    public class KucoinSocketClient : BaseSocketClient
    {
        public KucoinSocketClient() : this(new KucoinSocketClientOptions()) { }

        public KucoinSocketClient(KucoinSocketClientOptions options)
        {
            SpotStreams = new KucoinSocketClientSpotStreams(this, options.ApiCredentials?.Key);
            FuturesStreams = new KucoinSocketClientFuturesStreams(this, options.ApiCredentials?.Key);
        }

        public KucoinSocketClientSpotStreams SpotStreams { get; }
        public KucoinSocketClientFuturesStreams FuturesStreams { get; }
    }
}

namespace Kucoin.Net.Interfaces.Clients.SpotApi
{
    using Kucoin.Net.Clients;

    public class KucoinClientSpotApi
    {
        public KucoinClientSpotApi(string key) { Trading = new(key); Account = new(key); }
        public KucoinClientSpotApiTrading Trading { get; }
        public KucoinClientSpotApiExchangeData ExchangeData { get; } = new();
        public KucoinClientSpotApiAccount Account { get; }
    }

    public class KucoinClientSpotApiTrading
    {
        private readonly string _key;
        public KucoinClientSpotApiTrading(string key) { _key = key; }

        /// <summary>
        /// Only symbol, side, type, quantity (0 when null), price, clientOrderId and postOnly reach
        /// the venue. quoteQuantity, timeInForce, cancelAfter, hidden, iceberg and remark are
        /// ignored here, whereas Kucoin.Net sends them with the order.
        /// </summary>
        public Task<WebCallResult<KucoinNewOrder>> PlaceOrderAsync(string symbol, OrderSide side, NewOrderType type, decimal? quantity = null, decimal? price = null,
            decimal? quoteQuantity = null, TimeInForce? timeInForce = null, TimeSpan? cancelAfter = null, bool? postOnly = null, bool? hidden = null,
            bool? iceBerg = null, decimal? visibleIceBergSize = null, string remark = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var o = K.Place(_key, "Spot", symbol, side, type, quantity ?? 0, price, clientOrderId, postOnly);
                return new KucoinNewOrder { Id = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
            });

        /// <summary>
        /// An order id that does not parse as a long goes to the venue as -1, while Kucoin.Net
        /// passes the id string on as given.
        /// </summary>
        public Task<WebCallResult<KucoinCanceledOrders>> CancelOrderAsync(string orderId, CancellationToken ct = default) =>
            Rest.Call(() => new KucoinCanceledOrders { CancelledOrderIds = new[] { K.Venue.CancelOrder(K.Account(_key), "Spot", long.TryParse(orderId, out var id) ? id : -1).Id.ToString() } });

        /// <summary>
        /// Only symbol and status filter the result. Side, type, startTime, endTime, tradeType and
        /// currentPage are ignored here, though Kucoin.Net sends them to the exchange as filters.
        /// </summary>
        public Task<WebCallResult<KucoinPaginated<KucoinOrder>>> GetOrdersAsync(string symbol = null, OrderSide? side = null, OrderType? type = null,
            DateTime? startTime = null, DateTime? endTime = null, OrderStatus? status = null, string tradeType = null, int? currentPage = null, int? pageSize = null,
            CancellationToken ct = default) =>
            Rest.Call(() => K.Page(K.Venue.GetOrders(K.Account(_key), "Spot", symbol, status == OrderStatus.Active)
                .Where(o => status != OrderStatus.Done || !o.IsOpen).OrderByDescending(o => o.CreateTime).Select(o => new KucoinOrder
                {
                    Id = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = o.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell,
                    Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market, Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled,
                    QuoteQuantityFilled = o.QuoteQuantityFilled, IsActive = o.IsOpen, CancelExist = o.State == OrderState.Canceled, PostOnly = o.PostOnly, CreateTime = o.CreateTime
                }), pageSize));

        /// <summary>
        /// Filters by symbol alone. Symbols, side, type, the time range, tradeType and currentPage
        /// are ignored, unlike in Kucoin.Net.
        /// </summary>
        public Task<WebCallResult<KucoinPaginated<KucoinUserTrade>>> GetUserTradesAsync(string symbol = null, IEnumerable<string> symbols = null, OrderSide? side = null,
            OrderType? type = null, DateTime? startTime = null, DateTime? endTime = null, string tradeType = null, int? currentPage = null, int? pageSize = null,
            CancellationToken ct = default) =>
            Rest.Call(() => K.Page(K.Venue.GetFills(K.Account(_key), "Spot", symbol).OrderByDescending(f => f.Time).Select(f => new KucoinUserTrade
            {
                Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Side = f.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell,
                Price = f.Price, Quantity = f.Quantity, Fee = f.Fee, Liquidity = f.IsMaker ? LiquidityType.Maker : LiquidityType.Taker, Timestamp = f.Time
            }), pageSize));
    }

    public class KucoinClientSpotApiExchangeData
    {
        public Task<WebCallResult<IEnumerable<KucoinSymbol>>> GetSymbolsAsync(string market = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<KucoinSymbol>)K.Venue.GetInstruments("Spot").Select(i => new KucoinSymbol
            {
                Symbol = i.Symbol, Name = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, BaseMinQuantity = i.MinQuantity, BaseMaxQuantity = i.MaxQuantity,
                BaseIncrement = i.LotSize, PriceIncrement = i.TickSize, EnableTrading = true
            }).ToList());

        public Task<WebCallResult<KucoinOrderBook>> GetAggregatedPartialOrderBookAsync(string symbol, int limit, CancellationToken ct = default) =>
            Rest.Call(() => K.Book(K.Venue.GetOrderBook("Spot", symbol, limit), limit));

        public Task<WebCallResult<IEnumerable<KucoinKline>>> GetKlinesAsync(string symbol, KlineInterval interval, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Rest.Call(() => K.Klines("Spot", symbol, interval, startTime, endTime));
    }

    public class KucoinClientSpotApiAccount
    {
        private readonly string _key;
        public KucoinClientSpotApiAccount(string key) { _key = key; }

        /// <summary>
        /// Each venue balance comes back as one Trade account whatever accountType asks for, where
        /// KuCoin lists main, trade and margin accounts separately.
        /// </summary>
        public Task<WebCallResult<IEnumerable<KucoinAccount>>> GetAccountsAsync(string asset = null, AccountType? accountType = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<KucoinAccount>)K.Venue.GetBalances(K.Account(_key)).Where(b => asset == null || b.Asset == asset).Select(b => new KucoinAccount
            {
                Id = b.Asset, Asset = b.Asset, Type = AccountType.Trade, Total = b.Total, Available = b.Available, Holds = b.Locked
            }).ToList());
    }

    public class KucoinSocketClientSpotStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public KucoinSocketClientSpotStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<KucoinStreamTick>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<Ticker>(_client, K.Venue, () => { K.Venue.Find("Spot", symbol); return Topics.Ticker("Spot", symbol); }, t => onData(new DataEvent<KucoinStreamTick>(new KucoinStreamTick
            {
                Symbol = t.Symbol, LastPrice = t.LastPrice, BestAskPrice = t.BestAskPrice, BestAskQuantity = t.BestAskQuantity, BestBidPrice = t.BestBidPrice,
                BestBidQuantity = t.BestBidQuantity, Timestamp = t.Time
            }, "/market/ticker:" + symbol)));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<KucoinStreamMatch>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<PublicTrade>(_client, K.Venue, () => { K.Venue.Find("Spot", symbol); return Topics.Trades("Spot", symbol); }, t => onData(new DataEvent<KucoinStreamMatch>(new KucoinStreamMatch
            {
                Symbol = t.Symbol, Id = t.Id.ToString(), Sequence = t.Id, Side = t.TakerSide == Side.Buy ? OrderSide.Buy : OrderSide.Sell, Price = t.Price, Quantity = t.Quantity, Timestamp = t.Time
            }, "/market/match:" + symbol)));

        /// <summary>The top <paramref name="limit"/> levels of each side after every change of the book.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int limit, Action<DataEvent<KucoinStreamOrderBookChanged>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<StandInExchange.OrderBook>(_client, K.Venue, () => { K.Venue.Find("Spot", symbol); return Topics.Book("Spot", symbol); }, b =>
            {
                var book = K.Book(b, limit);
                onData(new DataEvent<KucoinStreamOrderBookChanged>(new KucoinStreamOrderBookChanged
                {
                    Symbol = b.Symbol, SequenceStart = b.Sequence, SequenceEnd = b.Sequence, Timestamp = b.Time, Bids = book.Bids, Asks = book.Asks
                }, "/spotMarket/level2Depth" + limit + ":" + symbol, false));
            });

        /// <summary>Own orders: every state change, and each match as a separate trade update.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<KucoinStreamOrderBaseUpdate>> onOrderData,
            Action<DataEvent<KucoinStreamOrderMatchUpdate>> onTradeData, CancellationToken ct = default) =>
            Streams.Subscribe<Order>(_client, K.Venue, () => Topics.Orders(K.Account(_key)), o =>
            {
                if (o.Market != "Spot") return;
                foreach (var m in Messages(o))
                    if (m is KucoinStreamOrderMatchUpdate match) onTradeData?.Invoke(new DataEvent<KucoinStreamOrderMatchUpdate>(match, "/spotMarket/tradeOrders"));
                    else onOrderData?.Invoke(new DataEvent<KucoinStreamOrderBaseUpdate>(m, "/spotMarket/tradeOrders"));
            });

        /// <summary>
        /// The messages the exchange sends for one change of an order: "received" (status new), and "open" for a limit order, when placed;
        /// "match" (status match) for each fill; "filled" or "canceled" (status done) when it is done.
        /// </summary>
        internal static IEnumerable<KucoinStreamOrderBaseUpdate> Messages(Order o)
        {
            if (o.State == OrderState.New)
            {
                yield return Fill(o, new KucoinStreamOrderBaseUpdate(), ExtendedOrderStatus.New, MatchUpdateType.Received);
                if (o.Kind == OrderKind.Limit) yield return Fill(o, new KucoinStreamOrderBaseUpdate(), ExtendedOrderStatus.Open, MatchUpdateType.Open);
                yield break;
            }
            if (o.State == OrderState.Filled || o.State == OrderState.PartiallyFilled)
            {
                var match = Fill(o, new KucoinStreamOrderMatchUpdate(), ExtendedOrderStatus.Match, MatchUpdateType.Match);
                match.TradeId = o.LastTradeId.ToString(); match.MatchPrice = o.LastFillPrice; match.MatchQuantity = o.LastFillQuantity;
                match.Liquidity = o.LastFillIsMaker ? LiquidityType.Maker : LiquidityType.Taker;
                yield return match;
            }
            if (!o.IsOpen) yield return Fill(o, new KucoinStreamOrderBaseUpdate(), ExtendedOrderStatus.Done, o.State == OrderState.Filled ? MatchUpdateType.Filled : MatchUpdateType.Canceled);
        }

        private static T Fill<T>(Order o, T u, ExtendedOrderStatus status, MatchUpdateType type) where T : KucoinStreamOrderBaseUpdate
        {
            u.OrderId = o.Id.ToString(); u.ClientOrderid = o.ClientOrderId; u.Symbol = o.Symbol; u.Side = o.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell;
            u.OrderType = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market; u.Price = o.Price; u.Quantity = o.Quantity; u.QuantityFilled = o.QuantityFilled;
            u.Status = status; u.UpdateType = type; u.OrderTime = o.CreateTime; u.Timestamp = o.UpdateTime;
            return u;
        }

        /// <summary>
        /// Timestamp is the local time of delivery, not a time sent by the exchange as in
        /// Kucoin.Net.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<KucoinBalanceUpdate>> onBalanceChange, CancellationToken ct = default) =>
            Streams.Subscribe<Balance>(_client, K.Venue, () => Topics.Balances(K.Account(_key)), b => onBalanceChange(new DataEvent<KucoinBalanceUpdate>(new KucoinBalanceUpdate
            {
                AccountId = b.Asset, Asset = b.Asset, Total = b.Total, Available = b.Available, Hold = b.Locked, Timestamp = DateTime.UtcNow
            }, "/account/balance")));
    }
}

namespace Kucoin.Net.Interfaces.Clients.FuturesApi
{
    using Kucoin.Net.Clients;

    public class KucoinClientFuturesApi
    {
        public KucoinClientFuturesApi(string key) { Trading = new(key); Account = new(key); }
        public KucoinClientFuturesApiTrading Trading { get; }
        public KucoinClientFuturesApiExchangeData ExchangeData { get; } = new();
        public KucoinClientFuturesApiAccount Account { get; }
    }

    public class KucoinClientFuturesApiTrading
    {
        private readonly string _key;
        public KucoinClientFuturesApiTrading(string key) { _key = key; }

        /// <summary>
        /// leverage, timeInForce, hidden, iceberg, visibleSize, remark, stopPrice, reduceOnly,
        /// closeOrder and forceHold are ignored here, whereas Kucoin.Net sends them with the order.
        /// </summary>
        public Task<WebCallResult<KucoinNewOrder>> PlaceOrderAsync(string symbol, OrderSide side, NewOrderType type, decimal leverage, decimal quantity, decimal? price = null,
            TimeInForce? timeInForce = null, bool? postOnly = null, bool? hidden = null, bool? iceberg = null, decimal? visibleSize = null, string remark = null,
            decimal? stopPrice = null, bool? reduceOnly = null, bool? closeOrder = null, bool? forceHold = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var o = K.Place(_key, "Futures", symbol, side, type, quantity, price, clientOrderId, postOnly);
                return new KucoinNewOrder { Id = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
            });

        public Task<WebCallResult<KucoinCanceledOrders>> CancelOrderAsync(string orderId, CancellationToken ct = default) =>
            Rest.Call(() => new KucoinCanceledOrders { CancelledOrderIds = new[] { K.Venue.CancelOrder(K.Account(_key), "Futures", long.TryParse(orderId, out var id) ? id : -1).Id.ToString() } });

        /// <summary>
        /// Only symbol and status filter the result. Side, type, the time range and currentPage are
        /// ignored, unlike in Kucoin.Net.
        /// </summary>
        public Task<WebCallResult<KucoinPaginated<KucoinFuturesOrder>>> GetOrdersAsync(string symbol = null, OrderStatus? status = null, OrderSide? side = null,
            OrderType? type = null, DateTime? startTime = null, DateTime? endTime = null, int? currentPage = null, int? pageSize = null, CancellationToken ct = default) =>
            Rest.Call(() => K.Page(K.Venue.GetOrders(K.Account(_key), "Futures", symbol, status == OrderStatus.Active)
                .Where(o => status != OrderStatus.Done || !o.IsOpen).OrderByDescending(o => o.CreateTime).Select(o => new KucoinFuturesOrder
                {
                    Id = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = o.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell,
                    Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market, Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled,
                    IsActive = o.IsOpen, CancelExist = o.State == OrderState.Canceled, PostOnly = o.PostOnly, CreateTime = o.CreateTime
                }), pageSize));

        /// <summary>
        /// orderId and symbol are the only filters applied here. Side, type, the time range and
        /// currentPage are ignored.
        /// </summary>
        public Task<WebCallResult<KucoinPaginated<KucoinFuturesUserTrade>>> GetUserTradesAsync(string orderId = null, string symbol = null, OrderSide? side = null,
            OrderType? type = null, DateTime? startTime = null, DateTime? endTime = null, int? currentPage = null, int? pageSize = null, CancellationToken ct = default) =>
            Rest.Call(() => K.Page(K.Venue.GetFills(K.Account(_key), "Futures", symbol).Where(f => orderId == null || f.OrderId.ToString() == orderId)
                .OrderByDescending(f => f.Time).Select(f => new KucoinFuturesUserTrade
                {
                    Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Side = f.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell,
                    Price = f.Price, Quantity = f.Quantity, Liquidity = f.IsMaker ? LiquidityType.Maker : LiquidityType.Taker, Timestamp = f.Time
                }), pageSize));
    }

    public class KucoinClientFuturesApiExchangeData
    {
        private static KucoinContract Contract(Instrument i) => new()
        {
            Symbol = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, SettlementAsset = i.Quote, TickSize = i.TickSize, LotSize = i.LotSize,
            Multiplier = i.ContractValue, MaxOrderQuantity = i.MaxQuantity, FundingFeeRate = K.Venue.GetTicker(i.Market, i.Symbol).FundingRate, Status = "Open"
        };

        public Task<WebCallResult<IEnumerable<KucoinContract>>> GetOpenContractsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<KucoinContract>)K.Venue.GetInstruments("Futures").Select(Contract).ToList());

        public Task<WebCallResult<KucoinContract>> GetContractAsync(string symbol, CancellationToken ct = default) =>
            Rest.Call(() => Contract(K.Venue.Find("Futures", symbol)));

        public Task<WebCallResult<KucoinOrderBook>> GetAggregatedPartialOrderBookAsync(string symbol, int depth, CancellationToken ct = default) =>
            Rest.Call(() => K.Book(K.Venue.GetOrderBook("Futures", symbol, depth), depth));

        public Task<WebCallResult<IEnumerable<KucoinKline>>> GetKlinesAsync(string symbol, FuturesKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Rest.Call(() => K.Klines("Futures", symbol, interval, startTime, endTime));
    }

    public class KucoinClientFuturesApiAccount
    {
        private readonly string _key;
        public KucoinClientFuturesApiAccount(string key) { _key = key; }

        public Task<WebCallResult<KucoinAccountOverview>> GetAccountOverviewAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var b = K.Venue.GetBalances(K.Account(_key)).FirstOrDefault(x => x.Asset == (asset ?? "XBT")) ?? new Balance { Asset = asset ?? "XBT" };
                return new KucoinAccountOverview { Asset = b.Asset, AccountEquity = b.Total, MarginBalance = b.Total, AvailableBalance = b.Available, OrderMargin = b.Locked };
            });

        public Task<WebCallResult<IEnumerable<KucoinPosition>>> GetPositionsAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<KucoinPosition>)K.Venue.GetPositions(K.Account(_key), "Futures").Select(p => new KucoinPosition
            {
                Id = p.Symbol, Symbol = p.Symbol, CurrentQuantity = p.Quantity, AverageEntryPrice = p.EntryPrice, RealizedPnl = p.RealizedPnl, IsOpen = p.Quantity != 0
            }).ToList());
    }

    public class KucoinSocketClientFuturesStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public KucoinSocketClientFuturesStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        private Func<string> Public(Func<string, string, string> topic, string symbol) => () => { K.Venue.Find("Futures", symbol); return topic("Futures", symbol); };

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<KucoinStreamFuturesTick>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<Ticker>(_client, K.Venue, Public(Topics.Ticker, symbol), t => onData(new DataEvent<KucoinStreamFuturesTick>(new KucoinStreamFuturesTick
            {
                Symbol = t.Symbol, BestAskPrice = t.BestAskPrice, BestAskQuantity = t.BestAskQuantity, BestBidPrice = t.BestBidPrice, BestBidQuantity = t.BestBidQuantity, Timestamp = t.Time
            }, "/contractMarket/tickerV2:" + symbol)));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<KucoinStreamFuturesMatch>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<PublicTrade>(_client, K.Venue, Public(Topics.Trades, symbol), t => onData(new DataEvent<KucoinStreamFuturesMatch>(new KucoinStreamFuturesMatch
            {
                Id = t.Id.ToString(), Symbol = t.Symbol, Sequence = t.Id, Side = t.TakerSide == Side.Buy ? OrderSide.Buy : OrderSide.Sell, Price = t.Price, Quantity = t.Quantity, Timestamp = t.Time
            }, "/contractMarket/execution:" + symbol)));

        public Task<CallResult<UpdateSubscription>> SubscribeToPartialOrderBookUpdatesAsync(string symbol, int limit, Action<DataEvent<KucoinStreamOrderBookChanged>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<StandInExchange.OrderBook>(_client, K.Venue, Public(Topics.Book, symbol), b =>
            {
                var book = K.Book(b, limit);
                onData(new DataEvent<KucoinStreamOrderBookChanged>(new KucoinStreamOrderBookChanged
                {
                    Symbol = b.Symbol, SequenceStart = b.Sequence, SequenceEnd = b.Sequence, Timestamp = b.Time, Bids = book.Bids, Asks = book.Asks
                }, "/contractMarket/level2Depth" + limit + ":" + symbol, false));
            });

        /// <summary>Funding rates of all contracts, sent whenever a contract's ticker changes.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToSystemAnnouncementsAsync(Action<DataEvent<KucoinContractAnnouncement>> onData, CancellationToken ct = default) =>
            Streams.Subscribe(_client, K.Venue, () => K.Venue.GetInstruments("Futures").Select(i => Topics.Ticker(i.Market, i.Symbol)).ToList(), (topic, data) =>
            {
                if (data is Ticker t)
                    onData(new DataEvent<KucoinContractAnnouncement>(new KucoinContractAnnouncement { Symbol = t.Symbol, FundingRate = t.FundingRate, Timestamp = t.Time }, "/contract/announcement"));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(string symbol, Action<DataEvent<KucoinStreamFuturesOrderUpdate>> onData, CancellationToken ct = default) =>
            Streams.Subscribe<Order>(_client, K.Venue, () => Topics.Orders(K.Account(_key)), o =>
            {
                if (o.Market != "Futures" || (symbol != null && o.Symbol != symbol)) return;
                foreach (var b in Kucoin.Net.Interfaces.Clients.SpotApi.KucoinSocketClientSpotStreams.Messages(o))
                {
                    var u = new KucoinStreamFuturesOrderUpdate
                    {
                        OrderId = b.OrderId, ClientOrderId = o.ClientOrderId, Symbol = b.Symbol, Side = b.Side, OrderType = b.OrderType, Price = b.Price, Quantity = b.Quantity,
                        QuantityFilled = b.QuantityFilled, Status = b.Status, UpdateType = b.UpdateType, OrderTime = o.CreateTime, Timestamp = b.Timestamp
                    };
                    if (b is KucoinStreamOrderMatchUpdate m)
                    {
                        u.TradeId = m.TradeId; u.MatchPrice = m.MatchPrice; u.MatchQuantity = m.MatchQuantity; u.Liquidity = m.Liquidity;
                    }
                    onData(new DataEvent<KucoinStreamFuturesOrderUpdate>(u, "/contractMarket/tradeOrders"));
                }
            });

        /// <summary>
        /// Only onBalanceUpdate is ever invoked, so onOrderMarginUpdate and onWithdrawableUpdate
        /// get no data, whereas Kucoin.Net calls each for its own message type.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<KucoinStreamOrderMarginUpdate>> onOrderMarginUpdate,
            Action<DataEvent<KucoinStreamFuturesBalanceUpdate>> onBalanceUpdate, Action<DataEvent<KucoinStreamFuturesWithdrawableUpdate>> onWithdrawableUpdate,
            CancellationToken ct = default) =>
            Streams.Subscribe<Balance>(_client, K.Venue, () => Topics.Balances(K.Account(_key)), b => onBalanceUpdate?.Invoke(new DataEvent<KucoinStreamFuturesBalanceUpdate>(
                new KucoinStreamFuturesBalanceUpdate { Asset = b.Asset, AvailableBalance = b.Available, HoldBalance = b.Locked, Timestamp = DateTime.UtcNow }, "/contractAccount/wallet")));

        /// <summary>
        /// Only onPositionUpdate is invoked, and only for the given symbol. The mark price, funding
        /// settlement and risk adjust handlers are never called, unlike in Kucoin.Net.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(string symbol, Action<DataEvent<KucoinPositionUpdate>> onPositionUpdate,
            Action<DataEvent<KucoinPositionMarkPriceUpdate>> onMarkPriceUpdate, Action<DataEvent<KucoinPositionFundingSettlementUpdate>> onFundingSettlementUpdate,
            Action<DataEvent<KucoinPositionRiskAdjustResultUpdate>> onRiskAdjustUpdate, CancellationToken ct = default) =>
            Streams.Subscribe<Position>(_client, K.Venue, () => { K.Venue.Find("Futures", symbol); return Topics.Positions(K.Account(_key)); }, p =>
            {
                if (p.Market == "Futures" && p.Symbol == symbol)
                    onPositionUpdate?.Invoke(new DataEvent<KucoinPositionUpdate>(new KucoinPositionUpdate
                    {
                        Symbol = p.Symbol, CurrentQuantity = p.Quantity, AverageEntryPrice = p.EntryPrice, RealizedPnl = p.RealizedPnl, CurrentTimestamp = p.UpdateTime
                    }, "/contract/position:" + symbol));
            });
    }
}
