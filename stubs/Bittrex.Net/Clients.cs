// Stand-in for the Bittrex.Net client library: REST and socket clients served by the in-process stand-in exchange (venue "Bittrex", market Spot).
using Bittrex.Net.Enums;
using Bittrex.Net.Objects;
using Bittrex.Net.Objects.Models;
using Bittrex.Net.Objects.Models.Socket;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Bittrex.Net.Clients
{
    public class BittrexClient
    {
        internal const string Market = "Spot";
        internal static Venue Venue => Venue.Get("Bittrex");

        public BittrexClient() : this(new BittrexClientOptions()) { }
        public BittrexClient(BittrexClientOptions options) { SpotApi = new BittrexSpotApi(options.ApiCredentials?.Key); }
        public BittrexSpotApi SpotApi { get; }

        internal static BittrexOrder ToOrder(Order o) => new()
        {
            Id = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = o.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell,
            Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market, Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled,
            Status = o.IsOpen ? OrderStatus.Open : OrderStatus.Closed, CreateTime = o.CreateTime, UpdateTime = o.UpdateTime, CloseTime = o.IsOpen ? null : o.UpdateTime
        };

        internal static BittrexUserTrade ToTrade(Fill f) => new()
        {
            Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Price = f.Price, Quantity = f.Quantity, IsTaker = !f.IsMaker, Timestamp = f.Time
        };

        internal static BittrexBalance ToBalance(Balance b) => new() { Asset = b.Asset, Total = b.Total, Available = b.Available };
    }

    public class BittrexSpotApi
    {
        public BittrexSpotApi(string key) { Account = new BittrexAccountApi(key); Trading = new BittrexTradingApi(key); }
        public BittrexAccountApi Account { get; }
        public BittrexTradingApi Trading { get; }
        public BittrexExchangeDataApi ExchangeData { get; } = new();
    }

    public class BittrexAccountApi
    {
        private readonly string _key;
        public BittrexAccountApi(string key) { _key = key; }
        public Task<WebCallResult<IEnumerable<BittrexBalance>>> GetBalancesAsync(CancellationToken ct = default) =>
            Rest.Call(() => BittrexClient.Venue.GetBalances(_key).Select(BittrexClient.ToBalance));
    }

    public class BittrexTradingApi
    {
        private readonly string _key;
        public BittrexTradingApi(string key) { _key = key; }
        private static Venue V => BittrexClient.Venue;

        public Task<WebCallResult<IEnumerable<BittrexUserTrade>>> GetUserTradesAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => V.GetFills(_key, BittrexClient.Market, symbol).Select(BittrexClient.ToTrade));

        public Task<WebCallResult<IEnumerable<BittrexOrder>>> GetOpenOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => V.GetOrders(_key, BittrexClient.Market, symbol, true).Select(BittrexClient.ToOrder));

        public Task<WebCallResult<IEnumerable<BittrexOrder>>> GetClosedOrdersAsync(string symbol = null, DateTime? startTime = null, DateTime? endTime = null, int? pageSize = null, CancellationToken ct = default) =>
            Rest.Call(() => V.GetOrders(_key, BittrexClient.Market, symbol).Where(o => !o.IsOpen).Take(pageSize ?? 100).Select(BittrexClient.ToOrder));

        public Task<WebCallResult<BittrexOrder>> PlaceOrderAsync(string symbol, OrderSide side, OrderType type, TimeInForce timeInForce, decimal? quantity,
            decimal? price = null, decimal? quoteQuantity = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() => BittrexClient.ToOrder(V.PlaceOrder(_key, BittrexClient.Market, symbol, side == OrderSide.Buy ? Side.Buy : Side.Sell,
                type == OrderType.Limit ? OrderKind.Limit : OrderKind.Market, quantity ?? 0, price, clientOrderId, timeInForce == TimeInForce.PostOnlyGoodTillCancelled)));

        public Task<WebCallResult<BittrexOrder>> CancelOrderAsync(string orderId, CancellationToken ct = default) =>
            Rest.Call(() => BittrexClient.ToOrder(V.CancelOrder(_key, BittrexClient.Market, long.TryParse(orderId, out var id) ? id : -1)));
    }

    public class BittrexExchangeDataApi
    {
        private static Venue V => BittrexClient.Venue;

        public Task<WebCallResult<BittrexOrderBook>> GetOrderBookAsync(string symbol, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => ToBook(V.GetOrderBook(BittrexClient.Market, symbol, limit ?? 25)));

        internal static BittrexOrderBook ToBook(OrderBook b) => new()
        {
            Bids = b.Bids.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
            Asks = b.Asks.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
        };

        public Task<WebCallResult<IEnumerable<BittrexSymbol>>> GetSymbolsAsync(CancellationToken ct = default) =>
            Rest.Call(() => V.GetInstruments(BittrexClient.Market).Select(i => new BittrexSymbol
            {
                Name = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, MinTradeQuantity = i.MinQuantity,
                Precision = (int)Math.Round(-Math.Log10((double)i.TickSize)), Status = SymbolStatus.Online
            }));

        public Task<WebCallResult<IEnumerable<BittrexTick>>> GetTickersAsync(CancellationToken ct = default) =>
            Rest.Call(() => V.GetInstruments(BittrexClient.Market).Select(i => ToTick(V.GetTicker(BittrexClient.Market, i.Symbol))));

        internal static BittrexTick ToTick(Ticker t) => new() { Symbol = t.Symbol, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice };

        public Task<WebCallResult<IEnumerable<BittrexKline>>> GetKlinesAsync(string symbol, KlineInterval interval, CancellationToken ct = default) =>
            Rest.Call(() => Klines(symbol, interval, null, null));

        public Task<WebCallResult<IEnumerable<BittrexKline>>> GetHistoricalKlinesAsync(string symbol, KlineInterval interval, int year, int? month = null, int? day = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var from = new DateTime(year, month ?? 1, day ?? 1, 0, 0, 0, DateTimeKind.Utc);
                return Klines(symbol, interval, from, day != null ? from.AddDays(1) : month != null ? from.AddMonths(1) : from.AddYears(1));
            });

        private static IEnumerable<BittrexKline> Klines(string symbol, KlineInterval interval, DateTime? from, DateTime? to) =>
            V.GetKlines(BittrexClient.Market, symbol, Span(interval), from, to).Select(k => new BittrexKline
            {
                OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume
            }).ToList();

        private static TimeSpan Span(KlineInterval interval) => interval switch
        {
            KlineInterval.OneMinute => TimeSpan.FromMinutes(1),
            KlineInterval.FiveMinutes => TimeSpan.FromMinutes(5),
            KlineInterval.OneHour => TimeSpan.FromHours(1),
            _ => TimeSpan.FromDays(1)
        };
    }

    public class BittrexSocketClient : BaseSocketClient
    {
        public BittrexSocketClient() : this(new BittrexSocketClientOptions()) { }
        public BittrexSocketClient(BittrexSocketClientOptions options) { SpotStreams = new BittrexSocketStreams(this, options.ApiCredentials?.Key); }
        public BittrexSocketStreams SpotStreams { get; }
    }

    public class BittrexSocketStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public BittrexSocketStreams(BaseSocketClient client, string key) { _client = client; _key = key; }
        private static Venue V => BittrexClient.Venue;
        private const string Market = BittrexClient.Market;

        private Task<CallResult<UpdateSubscription>> Public<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, V, () => { V.Find(Market, symbol); return topic(Market, symbol); }, handler);

        private Task<CallResult<UpdateSubscription>> Private<T>(Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, V, () => { V.GetBalances(_key); return topic(_key); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<BittrexTick>> onUpdate) =>
            Public<Ticker>(symbol, Topics.Ticker, t => onUpdate(new DataEvent<BittrexTick>(BittrexExchangeDataApi.ToTick(t), "ticker")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<BittrexTradesUpdate>> onUpdate) =>
            Public<PublicTrade>(symbol, Topics.Trades, t => onUpdate(new DataEvent<BittrexTradesUpdate>(new BittrexTradesUpdate
            {
                Symbol = t.Symbol,
                Deltas = new[] { new BittrexTrade { Price = t.Price, Quantity = t.Quantity, Timestamp = t.Time, TakerSide = t.TakerSide == Side.Buy ? OrderSide.Buy : OrderSide.Sell } }
            }, "trade")));

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int depth, Action<DataEvent<BittrexOrderBookUpdate>> onUpdate)
        {
            var diff = new BookDiff();
            return Public<OrderBook>(symbol, Topics.Book, b =>
            {
                var (bids, asks) = diff.Next(b, depth);
                onUpdate(new DataEvent<BittrexOrderBookUpdate>(new BittrexOrderBookUpdate
                {
                    Symbol = b.Symbol,
                    BidDeltas = bids.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    AskDeltas = asks.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                }, "orderbook"));
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradeUpdatesAsync(Action<DataEvent<BittrexExecutionUpdate>> onUpdate) =>
            Private<Fill>(Topics.Fills, f => onUpdate(new DataEvent<BittrexExecutionUpdate>(new BittrexExecutionUpdate { Deltas = new[] { BittrexClient.ToTrade(f) } }, "execution")));

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<BittrexOrderUpdate>> onUpdate) =>
            Private<Order>(Topics.Orders, o => onUpdate(new DataEvent<BittrexOrderUpdate>(new BittrexOrderUpdate { Delta = BittrexClient.ToOrder(o) }, "order")));

        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<BittrexBalanceUpdate>> onUpdate) =>
            Private<Balance>(Topics.Balances, b => onUpdate(new DataEvent<BittrexBalanceUpdate>(new BittrexBalanceUpdate { Delta = BittrexClient.ToBalance(b) }, "balance")));
    }
}
