// Stand-in for the HitBtc.Net client library (with its CryptoCon.HitBtc enums): REST and socket clients served by the in-process stand-in exchange.
using CryptoCon.HitBtc.HitBtc.Net.Enums;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using HitBtc.Net.Enums;
using HitBtc.Net.Interfaces.Clients;
using HitBtc.Net.Objects;
using HitBtc.Net.Objects.CommonModels;
using HitBtc.Net.Objects.FuturesModels;
using StandInExchange;

namespace CryptoCon.HitBtc.HitBtc.Net.Enums
{
    public enum HitBtcTypeSymbol { Spot, Futures }
}

namespace HitBtc.Net
{
    /// <summary>The stand-in venue behind both clients.</summary>
    internal static class HitBtcVenue
    {
        public static Venue V => Venue.Get("HitBtc");
        public static HitBtcSide Side(Side s) => s == StandInExchange.Side.Buy ? HitBtcSide.Buy : HitBtcSide.Sell;
        public static TimeSpan Span(HitBtcKlineInterval i) => i switch
        {
            HitBtcKlineInterval.Minute1 => TimeSpan.FromMinutes(1), HitBtcKlineInterval.Minute5 => TimeSpan.FromMinutes(5), HitBtcKlineInterval.Minute15 => TimeSpan.FromMinutes(15),
            HitBtcKlineInterval.Minute30 => TimeSpan.FromMinutes(30), HitBtcKlineInterval.Hour1 => TimeSpan.FromHours(1), HitBtcKlineInterval.Hour4 => TimeSpan.FromHours(4),
            HitBtcKlineInterval.Day1 => TimeSpan.FromDays(1), HitBtcKlineInterval.Week1 => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
        public static Side Side(HitBtcSide s) => s == HitBtcSide.Buy ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;
        public static HitBtcOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => HitBtcOrderStatus.New, OrderState.PartiallyFilled => HitBtcOrderStatus.PartiallyFilled, OrderState.Filled => HitBtcOrderStatus.Filled,
            OrderState.Canceled => HitBtcOrderStatus.Canceled, _ => HitBtcOrderStatus.Expired
        };
        /// <summary>An order report; one sent for a fill ("trade" report) carries the fill's id, price and quantity.</summary>
        public static HitBtcOrderReport Report(Order o)
        {
            var trade = o.State is OrderState.Filled or OrderState.PartiallyFilled;
            return new HitBtcOrderReport
            {
                Id = o.Id, ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = Side(o.Side), Status = Status(o.State), Quantity = o.Quantity, QuantityCumulative = o.QuantityFilled,
                Price = o.Price, CreatedAt = o.CreateTime, UpdatedAt = o.UpdateTime, TradeId = trade ? o.LastTradeId : null, TradePrice = trade ? o.LastFillPrice : null,
                TradeQuantity = trade ? o.LastFillQuantity : null, TradeTaker = trade ? !o.LastFillIsMaker : null
            };
        }
        public static HitBtcTradeReport Trade(Fill f) => new()
        {
            Id = f.TradeId, OrderId = f.OrderId, ClientOrderId = f.ClientOrderId, Symbol = f.Symbol, Side = Side(f.Side), Price = f.Price, Quantity = f.Quantity, Timestamp = f.Time, Taker = !f.IsMaker
        };
        public static HitBtcBalance Balance(Balance b) => new() { Currency = b.Asset, Available = b.Available, Reserved = b.Locked };
    }
}

namespace HitBtc.Net.Enums
{
    public enum HitBtcKlineInterval { Minute1, Minute3, Minute5, Minute15, Minute30, Hour1, Hour4, Day1, Week1, Month1 }
    public enum HitBtcSide { Buy, Sell }
    public enum HitBtcSymbolStatus { Working, Suspended }
    public enum HitBtcOrderStatus { New, Suspended, PartiallyFilled, Filled, Canceled, Expired }
    public enum HitBtcOrderType { Limit, Market }
    public enum HitBtcTimeInForce { GoodTillCancel, ImmediateOrCancel, FillOrKill, Day }
}

namespace HitBtc.Net.Objects
{
    public class HitBtcClientOptions : BaseRestClientOptions { }
    public class HitBtcSocketClientOptions : BaseSocketClientOptions { }

    public class HitBtcSymbol
    {
        public string Symbol { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal QuantityIncrement { get; set; }
        public decimal TickSize { get; set; }
        public HitBtcSymbolStatus Status { get; set; }
        public HitBtcTypeSymbol SymbolType { get; set; }
    }

    public class HitBtcOrderReport
    {
        public long Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public HitBtcSide Side { get; set; }
        public HitBtcOrderStatus Status { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityCumulative { get; set; }
        public decimal Price { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public long? TradeId { get; set; }
        public decimal? TradePrice { get; set; }
        public decimal? TradeQuantity { get; set; }
        public bool? TradeTaker { get; set; }
    }

    public class HitBtcTradeReport
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public HitBtcSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Timestamp { get; set; }
        public bool Taker { get; set; }
    }

    public class HitBtcBalance { public string Currency { get; set; } public decimal Available { get; set; } public decimal Reserved { get; set; } }

    /// <summary>A margin (futures) position; Quantity is signed, short below zero.</summary>
    public class HitBtcMarginPosition { public string Symbol { get; set; } public decimal Quantity { get; set; } public decimal PriceEntry { get; set; } }
}

namespace HitBtc.Net.Objects.CommonModels
{
    public class HitBtcKline
    {
        public DateTime Time { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }

    public class HitBtcBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class HitBtcOrderBookStream { public string Symbol { get; set; } public List<HitBtcBookEntry> Asks { get; set; } public List<HitBtcBookEntry> Bids { get; set; } }
    public class HitBtcTradeStream { public string Symbol { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public DateTime Time { get; set; } public HitBtcSide Side { get; set; } }
}

namespace HitBtc.Net.Objects.FuturesModels
{
    public class HitBtcFundingStream { public string Symbol { get; set; } public decimal? FundingRate { get; set; } }
}

namespace HitBtc.Net.Interfaces.Clients
{
    public interface IHitBtcSocketClient
    {
        Task UnsubscribeAsync(int subscriptionId);
    }
}

namespace HitBtc.Net.Clients
{
    public class HitBtcRestClient
    {
        public HitBtcRestClient() : this(new HitBtcClientOptions()) { }
        public HitBtcRestClient(HitBtcClientOptions options) { SpotApi = new HitBtcRestApi("Spot", options.ApiCredentials?.Key); FutureApi = new HitBtcRestApi("Futures", options.ApiCredentials?.Key); }
        public HitBtcRestApi SpotApi { get; }
        public HitBtcRestApi FutureApi { get; }
    }

    public class HitBtcRestApi
    {
        public HitBtcRestApi(string market, string key) { ExchangeData = new HitBtcExchangeData(market); Trading = new HitBtcTrading(market, key); Account = new HitBtcAccount(market, key); }
        public HitBtcExchangeData ExchangeData { get; }
        public HitBtcTrading Trading { get; }
        public HitBtcAccount Account { get; }
    }

    /// <summary>
    /// Every method of this class ignores its cancellation token, while the library passes it on to
    /// the HTTP request so that a call can be cancelled.
    /// </summary>
    public class HitBtcTrading
    {
        private readonly string _market, _key;
        public HitBtcTrading(string market, string key) { _market = market; _key = key; }

        public Task<WebCallResult<IEnumerable<HitBtcOrderReport>>> GetOpenOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<HitBtcOrderReport>>(() => HitBtcVenue.V.GetOrders(_key, _market, symbol, true).Select(HitBtcVenue.Report).ToList());

        public Task<WebCallResult<IEnumerable<HitBtcOrderReport>>> GetOrderHistoryAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<HitBtcOrderReport>>(() => HitBtcVenue.V.GetOrders(_key, _market, symbol).Where(o => !o.IsOpen).Select(HitBtcVenue.Report).ToList());

        public Task<WebCallResult<IEnumerable<HitBtcTradeReport>>> GetUserTradesAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<HitBtcTradeReport>>(() => HitBtcVenue.V.GetFills(_key, _market, symbol).Select(HitBtcVenue.Trade).ToList());

        /// <summary>
        /// The time-in-force argument is ignored here and never reaches the venue, unlike the
        /// library, which sends it with the order; post-only is the only execution option this stub
        /// passes on.
        /// </summary>
        public Task<WebCallResult<HitBtcOrderReport>> PlaceOrderAsync(string symbol, HitBtcSide side, HitBtcOrderType type, decimal quantity, decimal? price = null,
            string clientOrderId = null, HitBtcTimeInForce? timeInForce = null, bool postOnly = false, CancellationToken ct = default) => Rest.Call(() =>
            HitBtcVenue.Report(HitBtcVenue.V.PlaceOrder(_key, _market, symbol, HitBtcVenue.Side(side), type == HitBtcOrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity,
                type == HitBtcOrderType.Market ? null : price, clientOrderId, postOnly)));

        /// <summary>Cancels by the exchange's order id or, when it is not a number, by the client order id.</summary>
        public Task<WebCallResult<HitBtcOrderReport>> CancelOrderAsync(string orderId, CancellationToken ct = default) => Rest.Call(() =>
            HitBtcVenue.Report(HitBtcVenue.V.CancelOrder(_key, _market, long.TryParse(orderId, out var id) ? id : null, orderId)));
    }

    public class HitBtcAccount
    {
        private readonly string _market, _key;
        public HitBtcAccount(string market, string key) { _market = market; _key = key; }

        public Task<WebCallResult<IEnumerable<HitBtcBalance>>> GetBalancesAsync(CancellationToken ct = default) =>
            Rest.Call<IEnumerable<HitBtcBalance>>(() => HitBtcVenue.V.GetBalances(_key).Select(HitBtcVenue.Balance).ToList());

        public Task<WebCallResult<IEnumerable<HitBtcMarginPosition>>> GetPositionsAsync(CancellationToken ct = default) =>
            Rest.Call<IEnumerable<HitBtcMarginPosition>>(() => HitBtcVenue.V.GetPositions(_key, _market).Select(p => new HitBtcMarginPosition { Symbol = p.Symbol, Quantity = p.Quantity, PriceEntry = p.EntryPrice }).ToList());
    }

    public class HitBtcExchangeData
    {
        private readonly string _market;
        public HitBtcExchangeData(string market) { _market = market; }

        /// <summary>
        /// Every instrument is reported with status Working here, whatever its state, while the
        /// library returns the status that the exchange sends for each symbol.
        /// </summary>
        public Task<WebCallResult<IEnumerable<HitBtcSymbol>>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call<IEnumerable<HitBtcSymbol>>(() =>
            HitBtcVenue.V.GetInstruments(_market).Select(i => new HitBtcSymbol
            {
                Symbol = i.Symbol, BaseCurrency = i.Base, QuoteCurrency = i.Quote, QuantityIncrement = i.LotSize, TickSize = i.TickSize, Status = HitBtcSymbolStatus.Working,
                SymbolType = i.IsSpot ? HitBtcTypeSymbol.Spot : HitBtcTypeSymbol.Futures
            }).ToList());

        public Task<WebCallResult<IEnumerable<HitBtcKline>>> GetKlinesAsync(string symbol, HitBtcKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, CancellationToken ct = default) => Rest.Call<IEnumerable<HitBtcKline>>(() =>
            HitBtcVenue.V.GetKlines(_market, symbol, HitBtcVenue.Span(interval), startTime, endTime, limit ?? 100)
                .Select(k => new HitBtcKline { Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList());
    }

    /// <summary>
    /// All subscription methods on this client's streams ignore their cancellation token, unlike
    /// the library, where the token can cancel the subscribe request.
    /// </summary>
    public class HitBtcSocketClient : BaseSocketClient, IHitBtcSocketClient
    {
        public HitBtcSocketClient() : this(new HitBtcSocketClientOptions()) { }
        public HitBtcSocketClient(HitBtcSocketClientOptions options)
        {
            SpotStreams = new HitBtcStreams(this, "Spot", options.ApiCredentials?.Key);
            FuturesStreams = new HitBtcStreams(this, "Futures", options.ApiCredentials?.Key);
        }
        public HitBtcStreams SpotStreams { get; }
        public HitBtcStreams FuturesStreams { get; }
    }

    public class HitBtcStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _market, _key;
        public HitBtcStreams(BaseSocketClient client, string market, string key) { _client = client; _market = market; _key = key; }

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, HitBtcVenue.V, () => { HitBtcVenue.V.Find(_market, symbol); return topic(_market, symbol); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, Action<DataEvent<IEnumerable<HitBtcOrderBookStream>>> onData, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onData(new(new[] { new HitBtcOrderBookStream
            {
                Symbol = b.Symbol, Bids = b.Bids.Select(l => new HitBtcBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Select(l => new HitBtcBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            } }, "orderbook/full")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<IEnumerable<HitBtcTradeStream>>> onData, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onData(new(new[] { new HitBtcTradeStream { Symbol = t.Symbol, Price = t.Price, Quantity = t.Quantity, Time = t.Time, Side = HitBtcVenue.Side(t.TakerSide) } }, "trades")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeFundingAsync(string symbol, Action<DataEvent<IEnumerable<HitBtcFundingStream>>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, Topics.Ticker, t => onData(new(new[] { new HitBtcFundingStream { Symbol = t.Symbol, FundingRate = t.FundingRate } }, "futures/funding")));
    
        private Task<CallResult<UpdateSubscription>> OnAccount<T>(Func<string, string> topic, Action<T> handler) => Streams.Subscribe<T>(_client, HitBtcVenue.V, () =>
        {
            if (string.IsNullOrEmpty(_key)) throw new ExchangeException(401, "Not authenticated");
            return topic(_key);
        }, handler);

        /// <summary>Order reports of this market: one when an order is placed, filled (with the trade) or cancelled.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<HitBtcOrderReport>> onData, CancellationToken ct = default) =>
            OnAccount<Order>(Topics.Orders, o => { if (o.Market == _market) onData(new(HitBtcVenue.Report(o), "orders")); });

        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<IEnumerable<HitBtcBalance>>> onData, CancellationToken ct = default) =>
            OnAccount<Balance>(Topics.Balances, b => onData(new(new[] { HitBtcVenue.Balance(b) }, "balance")));

        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(Action<DataEvent<IEnumerable<HitBtcMarginPosition>>> onData, CancellationToken ct = default) =>
            OnAccount<Position>(Topics.Positions, p =>
            {
                if (p.Market == _market) onData(new(new[] { new HitBtcMarginPosition { Symbol = p.Symbol, Quantity = p.Quantity, PriceEntry = p.EntryPrice } }, "positions"));
            });
    }
}
