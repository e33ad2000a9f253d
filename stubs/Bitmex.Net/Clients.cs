// Stand-in for the Bitmex.Net client library: one REST API and one stream set over spot ("_" in the symbol) and contracts, served by the in-process stand-in exchange.
using Bitmex.Net.Enums;
using Bitmex.Net.Objects;
using Bitmex.Net.Objects.Models;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Bitmex.Net.Clients
{
    internal static class Map
    {
        public static Venue V => Venue.Get("Bitmex");
        public static string MarketOf(string symbol) =>
            V.GetInstruments().FirstOrDefault(i => i.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase))?.Market ?? throw new ExchangeException(404, $"Instrument {symbol} not found");
        public static BitmexSide Side(Side s) => s == StandInExchange.Side.Buy ? BitmexSide.Buy : BitmexSide.Sell;
        public static BitmexOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => BitmexOrderStatus.New, OrderState.PartiallyFilled => BitmexOrderStatus.PartiallyFilled, OrderState.Filled => BitmexOrderStatus.Filled,
            OrderState.Canceled => BitmexOrderStatus.Canceled, _ => BitmexOrderStatus.Rejected
        };
        public static BitmexOrder Order(Order o) => new()
        {
            Symbol = o.Symbol, OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Price = o.Price, Quantity = o.Quantity, CumulativeQuantity = o.QuantityFilled,
            Side = Side(o.Side), OrderStatus = Status(o.State), TransactTime = o.UpdateTime
        };
        /// <summary>USDt is counted in millionths, as the exchange reports it.</summary>
        public static (string, decimal) Amount(string asset, decimal amount) => asset.Equals("USDT", StringComparison.OrdinalIgnoreCase) ? ("USDt", amount * 1_000_000m) : (asset, amount);
    }

    public class BitmexRestClient
    {
        public BitmexRestClient() : this(new BitmexClientOptions()) { }
        public BitmexRestClient(BitmexClientOptions options) { RestApi = new BitmexRestApi(options.ApiCredentials?.Key); }
        public BitmexRestApi RestApi { get; }
    }

    public class BitmexRestApi
    {
        public BitmexRestApi(string key) { ExchangeData = new(); Account = new(key); Trading = new(key); }
        public BitmexExchangeData ExchangeData { get; }
        public BitmexAccount Account { get; }
        public BitmexTrading Trading { get; }
    }

    /// <summary>
    /// Every method in these stub API classes ignores its CancellationToken, unlike the library,
    /// which passes it on to the HTTP request.
    /// </summary>
    public class BitmexExchangeData
    {
        public Task<WebCallResult<IEnumerable<BitmexKline>>> GetKlinesAsync(string symbol, BitmexKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, CancellationToken ct = default) => Rest.Call<IEnumerable<BitmexKline>>(() =>
        {
            var span = interval switch { BitmexKlineInterval.OneMinute => TimeSpan.FromMinutes(1), BitmexKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5), BitmexKlineInterval.OneHour => TimeSpan.FromHours(1), _ => TimeSpan.FromDays(1) };
            return Map.V.GetKlines(Map.MarketOf(symbol), symbol, span, startTime, endTime, limit ?? 100)
                .Select(k => new BitmexKline { Timestamp = k.OpenTime + span, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList();
        });

        /// <summary>
        /// State, UnderlyingToPositionMultiplier and Multiplier are fixed at "Open", 1 and 1 for
        /// every instrument, whereas BitMEX reports these values per instrument.
        /// </summary>
        public Task<WebCallResult<IEnumerable<BitmexSymbol>>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call<IEnumerable<BitmexSymbol>>(() =>
            Map.V.GetInstruments().Select(i => new BitmexSymbol
            {
                Symbol = i.Symbol, BaseAsset = i.Base, QuoteCurrency = i.Quote, State = "Open",
                SymbolType = i.IsSpot ? BitmexSymbolType.Spot : i.Market.Equals("Perpetual", StringComparison.OrdinalIgnoreCase) ? BitmexSymbolType.Perpetual : BitmexSymbolType.Future,
                UnderlyingToPositionMultiplier = 1, Multiplier = 1, LotSize = i.LotSize, TickSize = i.TickSize, MaxOrderQty = i.MaxQuantity
            }).ToList());
    }

    public class BitmexAccount
    {
        private readonly string _key;
        public BitmexAccount(string key) { _key = key; }

        public Task<WebCallResult<BitmexBalance>> GetFuturesBalanceAsync(string currency, CancellationToken ct = default) => Rest.Call(() =>
        {
            var asset = currency.ToUpperInvariant();
            var (name, amount) = Map.Amount(asset, Map.V.GetBalances(_key).FirstOrDefault(b => b.Asset.Equals(asset, StringComparison.OrdinalIgnoreCase))?.Total ?? 0);
            return new BitmexBalance { Currency = name, Amount = amount };
        });

        /// <summary>"all" lists every currency of the account.</summary>
        public Task<WebCallResult<IEnumerable<BitmexBalance>>> GetSpotBalanceAsync(string currency, CancellationToken ct = default) => Rest.Call<IEnumerable<BitmexBalance>>(() =>
            Map.V.GetBalances(_key).Where(b => currency == "all" || b.Asset.Equals(currency, StringComparison.OrdinalIgnoreCase))
                .Select(b => { var (name, amount) = Map.Amount(b.Asset, b.Total); return new BitmexBalance { Currency = name, Amount = amount }; }).ToList());
    }

    public class BitmexTrading
    {
        private readonly string _key;
        public BitmexTrading(string key) { _key = key; }

        public Task<WebCallResult<IEnumerable<BitmexUserTrade>>> GetUserTradesAsync(string symbol, DateTime? startTime = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitmexUserTrade>>(() => Map.V.GetFills(_key, Map.MarketOf(symbol), symbol).Where(f => startTime == null || f.Time >= startTime).Select(f => new BitmexUserTrade
            {
                Symbol = f.Symbol, OrderId = f.OrderId.ToString(), TradeId = f.TradeId.ToString(), Price = f.Price, CurrentQuantity = f.Quantity, LastQty = f.Quantity,
                TransactTime = f.Time, Side = Map.Side(f.Side)
            }).ToList());

        public Task<WebCallResult<IEnumerable<BitmexOrder>>> GetOrdersAsync(string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitmexOrder>>(() => Map.V.GetOrders(_key, symbol == null ? null : Map.MarketOf(symbol), symbol).OrderByDescending(o => o.Id).Take(limit ?? 100).Select(Map.Order).ToList());

        /// <summary>
        /// timeInForce is ignored and post-only is always false in this stub, unlike the library,
        /// which sends the time in force with the order.
        /// </summary>
        public Task<WebCallResult<BitmexOrder>> PlaceOrderAsync(string symbol, BitmexSide side, decimal quantity, BitmexOrderType type, decimal? price = null, string clientOrderId = null,
            BitmexTimeInforce? timeInForce = null, CancellationToken ct = default) => Rest.Call(() => Map.Order(Map.V.PlaceOrder(_key, Map.MarketOf(symbol), symbol,
                side == BitmexSide.Buy ? Side.Buy : Side.Sell, type == BitmexOrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity, price, clientOrderId, false)));

        public Task<WebCallResult<IEnumerable<BitmexOrder>>> CancelOrderAsync(string orderId = null, string clientOrderId = null, CancellationToken ct = default) => Rest.Call<IEnumerable<BitmexOrder>>(() =>
            new[] { Map.Order(Map.V.CancelOrder(_key, null, long.TryParse(orderId, out var id) ? id : null, clientOrderId)) });
    }

    /// <summary>
    /// Subscribe methods on these streams ignore their CancellationToken, unlike the library.
    /// </summary>
    public class BitmexSocketClient : BaseSocketClient
    {
        public BitmexSocketClient() : this(new BitmexSocketClientOptions()) { }
        public BitmexSocketClient(BitmexSocketClientOptions options) { Streams = new BitmexStreams(this, options.ApiCredentials?.Key); }
        public BitmexStreams Streams { get; }
    }

    public class BitmexStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public BitmexStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => topic(Map.MarketOf(symbol), symbol), handler);

        private Task<CallResult<UpdateSubscription>> OnAccount<T>(Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => { if (string.IsNullOrEmpty(_key)) throw new ExchangeException(401, "Not authenticated"); return topic(_key); }, handler);

        private static DataEvent<T> Event<T>(T data, string topic) => new(data, topic);

        public Task<CallResult<UpdateSubscription>> SubscribeToFuturesOrderBookUpdatesAsync(string symbol, Action<DataEvent<BitmexBookUpdate>> onData, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onData(Event(new BitmexBookUpdate
            {
                OrderBook = new() { new BitmexBook
                {
                    Symbol = b.Symbol, Bids = b.Bids.Take(25).Select(l => new BitmexBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    Asks = b.Asks.Take(25).Select(l => new BitmexBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                } }
            }, "orderBook10")));

        private Task<CallResult<UpdateSubscription>> Trades(string symbol, Action<DataEvent<BitmexTradeUpdate>> onData) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onData(Event(new BitmexTradeUpdate
            {
                Trades = new() { new BitmexTrade { Symbol = t.Symbol, Size = t.Quantity, Price = t.Price, Timestamp = t.Time, Side = Map.Side(t.TakerSide) } }
            }, "trade")));

        public Task<CallResult<UpdateSubscription>> SubscribeToSpotTradeUpdatesAsync(string symbol, Action<DataEvent<BitmexTradeUpdate>> onData, CancellationToken ct = default) => Trades(symbol, onData);
        public Task<CallResult<UpdateSubscription>> SubscribeToFuturesTradeUpdatesAsync(string symbol, Action<DataEvent<BitmexTradeUpdate>> onData, CancellationToken ct = default) => Trades(symbol, onData);

        public Task<CallResult<UpdateSubscription>> SubscribeToFuturesFundingUpdatesAsync(string symbol, Action<DataEvent<BitmexFundingUpdate>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, Topics.Ticker, t => onData(Event(new BitmexFundingUpdate { Fundings = new() { new BitmexFunding { Symbol = t.Symbol, FundingRate = t.FundingRate } } }, "funding")));

        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(Action<DataEvent<BitmexPositionUpdate>> onData, CancellationToken ct = default) =>
            OnAccount<Position>(Topics.Positions, p => onData(Event(new BitmexPositionUpdate { PositionsStream = new() { new BitmexPosition { Symbol = p.Symbol, CurrentQty = p.Quantity } } }, "position")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserOrderUpdatesAsync(Action<DataEvent<BitmexOrderUpdate>> onData, CancellationToken ct = default) =>
            OnAccount<Order>(Topics.Orders, o => onData(Event(new BitmexOrderUpdate { Orders = new() { Map.Order(o) } }, "order")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradeUpdatesAsync(Action<DataEvent<BitmexUserTradeUpdate>> onData, CancellationToken ct = default) =>
            OnAccount<Fill>(Topics.Fills, f => onData(Event(new BitmexUserTradeUpdate
            {
                Trades = new() { new BitmexUserTrade { Symbol = f.Symbol, OrderId = f.OrderId.ToString(), TradeId = f.TradeId.ToString(), Price = f.Price, LastQty = f.Quantity, CurrentQuantity = f.Quantity, Side = Map.Side(f.Side), TransactTime = f.Time } }
            }, "execution")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserWalletUpdatesAsync(Action<DataEvent<BitmexWalletUpdate>> onData, CancellationToken ct = default) =>
            OnAccount<Balance>(Topics.Balances, b =>
            {
                var (name, total) = Map.Amount(b.Asset, b.Total);
                var (_, available) = Map.Amount(b.Asset, b.Available);
                onData(Event(new BitmexWalletUpdate { Balances = new() { new BitmexWallet { Currency = name, WalletBalance = total, AvailableMargin = available } } }, "wallet"));
            });
    }
}
