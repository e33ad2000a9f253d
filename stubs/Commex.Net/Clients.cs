// Stand-in for the Commex.Net client library: REST and socket clients served by the in-process stand-in exchange.
using Commex.Net.Enums;
using Commex.Net.Interfaces.Clients.FutureApi;
using Commex.Net.Interfaces.Clients.SpotApi;
using Commex.Net.Models.Socket;
using Commex.Net.Objects;
using Commex.Net.Objects.Models;
using Commex.Net.Objects.Models.Futures;
using Commex.Net.Objects.Models.Socket;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Commex.Net.Clients
{
    internal static class Map
    {
        public static Venue V => Venue.Get("Commex");
        public static CommexOrderSide Side(Side s) => s == StandInExchange.Side.Buy ? CommexOrderSide.Buy : CommexOrderSide.Sell;
        public static Side Side(CommexOrderSide s) => s == CommexOrderSide.Buy ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;
        public static CommexOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => CommexOrderStatus.New, OrderState.PartiallyFilled => CommexOrderStatus.PartiallyFilled, OrderState.Filled => CommexOrderStatus.Filled,
            OrderState.Canceled => CommexOrderStatus.Canceled, _ => CommexOrderStatus.Rejected
        };
        public static CommexLibOrder Order(Order o) => new()
        {
            Id = o.Id, Symbol = o.Symbol, ClientOrderId = o.ClientOrderId, CreateTime = o.CreateTime, UpdateTime = o.UpdateTime, Price = o.Price, Quantity = o.Quantity,
            QuantityFilled = o.QuantityFilled, Side = Side(o.Side), Status = Status(o.State)
        };
        public static TimeSpan Span(CommexKlineInterval i) => i switch
        {
            CommexKlineInterval.Min1 => TimeSpan.FromMinutes(1), CommexKlineInterval.Min3 => TimeSpan.FromMinutes(3), CommexKlineInterval.Min5 => TimeSpan.FromMinutes(5),
            CommexKlineInterval.Min15 => TimeSpan.FromMinutes(15), CommexKlineInterval.Min30 => TimeSpan.FromMinutes(30), CommexKlineInterval.Hour1 => TimeSpan.FromHours(1),
            CommexKlineInterval.Hour2 => TimeSpan.FromHours(2), CommexKlineInterval.Hour4 => TimeSpan.FromHours(4), CommexKlineInterval.Day1 => TimeSpan.FromDays(1),
            CommexKlineInterval.Week1 => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
    }

    public class CommexRestClient
    {
        public CommexRestClient() : this(new CommexClientOptions()) { }
        /// <summary>
        /// Only the API key is read from the options, and here it just picks the account at the
        /// in-process exchange. Nothing is signed or sent, whereas the real client uses the
        /// credentials and its other options to sign and send HTTP requests.
        /// </summary>
        public CommexRestClient(CommexClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new CommexSpotApi(key);
            FutureApi = new CommexFutureApi(key);
        }
        public CommexSpotApi SpotApi { get; }
        public CommexFutureApi FutureApi { get; }
    }

    public class CommexSpotApi : ICommexRestClientSpotApi
    {
        public CommexSpotApi(string key) { ExchangeData = new("Spot"); Trading = new(key); Account = new(key); }
        public CommexExchangeData ExchangeData { get; }
        public CommexSpotTrading Trading { get; }
        public CommexSpotAccount Account { get; }
    }

    public class CommexFutureApi : ICommexRestClientFutureApi
    {
        public CommexFutureApi(string key) { ExchangeData = new("Futures"); Trading = new(key); Account = new(key); }
        public CommexExchangeData ExchangeData { get; }
        public CommexFuturesTrading Trading { get; }
        public CommexFuturesAccount Account { get; }
    }

    public class CommexExchangeData
    {
        private readonly string _market;
        public CommexExchangeData(string market) { _market = market; }

        /// <summary>
        /// The cancellation token is ignored here and in every other call of this stub, which
        /// answers at once from the in-process exchange. A real client passes the token on so that
        /// the pending request can be cancelled.
        /// </summary>
        public Task<WebCallResult<CommexExchangeInfo>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call(() => new CommexExchangeInfo
        {
            Symbols = Map.V.GetInstruments(_market).Select(i => new CommexSymbol
            {
                Name = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, Status = SymbolStatus.Trading,
                LotSizeFilter = new CommexLotSizeFilter { MinQuantity = i.MinQuantity, MaxQuantity = i.MaxQuantity }, PriceFilter = new CommexPriceFilter { TickSize = i.TickSize }
            }).ToList()
        });

        public Task<WebCallResult<IEnumerable<CommexLibKline>>> GetKlinesAsync(string symbol, CommexKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, CancellationToken ct = default) => Rest.Call<IEnumerable<CommexLibKline>>(() =>
            Map.V.GetKlines(_market, symbol, Map.Span(interval), startTime, endTime, limit ?? 500)
                .Select(k => new CommexLibKline { OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume }).ToList());
    }

    public abstract class CommexTradingBase
    {
        protected readonly string Key, Market;
        protected CommexTradingBase(string key, string market) { Key = key; Market = market; }

        public Task<WebCallResult<IEnumerable<CommexLibOrder>>> GetOpenOrdersAsync(string symbol = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<CommexLibOrder>>(() => Map.V.GetOrders(Key, Market, symbol, true).Select(Map.Order).ToList());

        public Task<WebCallResult<IEnumerable<CommexLibOrder>>> GetOrdersAsync(string symbol, long? orderId = null, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<CommexLibOrder>>(() => Map.V.GetOrders(Key, Market, symbol).Where(o => (orderId == null || o.Id >= orderId)
                && (startTime == null || o.CreateTime >= startTime) && (endTime == null || o.CreateTime <= endTime)).Take(limit ?? 500).Select(Map.Order).ToList());

        public Task<WebCallResult<CommexLibOrder>> CancelOrderAsync(string symbol, long? orderId = null, string origClientOrderId = null, string newClientOrderId = null,
            long? receiveWindow = null, CancellationToken ct = default) => Rest.Call(() => Map.Order(Map.V.CancelOrder(Key, Market, orderId, origClientOrderId)));

        /// <summary>
        /// The public PlaceOrderAsync methods pass on only these arguments. In this stub,
        /// quoteQuantity, reduceOnly, receiveWindow and any time in force other than
        /// GoodTillCrossing therefore have no effect, while the real client sends them with the
        /// order.
        /// </summary>
        protected Task<WebCallResult<CommexPlacedOrder>> Place(string symbol, CommexOrderSide side, bool market, bool postOnly, decimal? quantity, decimal? price, string clientOrderId) =>
            Rest.Call(() =>
            {
                var o = Map.V.PlaceOrder(Key, Market, symbol, Map.Side(side), market ? OrderKind.Market : OrderKind.Limit, quantity ?? 0, market ? null : price, clientOrderId, postOnly);
                return new CommexPlacedOrder { Id = o.Id, Symbol = o.Symbol, ClientOrderId = o.ClientOrderId };
            });

        protected IEnumerable<Fill> Fills(string symbol, DateTime? from, DateTime? to) =>
            Map.V.GetFills(Key, Market, symbol).Where(f => (from == null || f.Time >= from) && (to == null || f.Time <= to));
    }

    public class CommexSpotTrading : CommexTradingBase
    {
        public CommexSpotTrading(string key) : base(key, "Spot") { }

        public Task<WebCallResult<IEnumerable<CommexSpotUserTrade>>> GetUserTradesAsync(string symbol, long? orderId = null, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, long? fromId = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<CommexSpotUserTrade>>(() => Fills(symbol, startTime, endTime).Select(f => new CommexSpotUserTrade
            {
                Id = f.TradeId, OrderId = f.OrderId, OrderListId = -1, Symbol = f.Symbol, Price = f.Price, Quantity = f.Quantity, QuoteQuantity = f.Price * f.Quantity, Fee = f.Fee,
                Timestamp = f.Time, IsBuyer = f.Side == Side.Buy, IsMaker = f.IsMaker, IsBestMatch = true
            }).ToList());

        /// <summary>LimitMaker is a limit order that is refused when it would match at once.</summary>
        public Task<WebCallResult<CommexPlacedOrder>> PlaceOrderAsync(string symbol, CommexOrderSide side, CommexSpotOrderType type, decimal? quantity = null,
            decimal? quoteQuantity = null, string newClientOrderId = null, decimal? price = null, CommexTimeInForce? timeInForce = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Place(symbol, side, type == CommexSpotOrderType.Market, type == CommexSpotOrderType.LimitMaker, quantity, price, newClientOrderId);
    }

    public class CommexFuturesTrading : CommexTradingBase
    {
        public CommexFuturesTrading(string key) : base(key, "Futures") { }

        public Task<WebCallResult<IEnumerable<CommexFuturesUserTrade>>> GetUserTradesAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, int? limit = null,
            long? fromId = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<CommexFuturesUserTrade>>(() => Fills(symbol, startTime, endTime).Select(f => new CommexFuturesUserTrade
            {
                Id = f.TradeId, OrderId = f.OrderId, Symbol = f.Symbol, Price = f.Price, Quantity = f.Quantity, QuoteQuantity = f.Price * f.Quantity, Fee = f.Fee,
                Timestamp = f.Time, Buyer = f.Side == Side.Buy, Maker = f.IsMaker, Side = Map.Side(f.Side)
            }).ToList());

        /// <summary>GoodTillCrossing is post-only: refused when it would match at once.</summary>
        public Task<WebCallResult<CommexPlacedOrder>> PlaceOrderAsync(string symbol, CommexOrderSide side, CommexFuturesOrderType type, decimal? quantity = null,
            decimal? price = null, string newClientOrderId = null, CommexTimeInForce? timeInForce = null, bool? reduceOnly = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Place(symbol, side, type == CommexFuturesOrderType.Market, timeInForce == CommexTimeInForce.GoodTillCrossing, quantity, price, newClientOrderId);
    }

    public abstract class CommexAccountBase
    {
        protected readonly string Key;
        protected CommexAccountBase(string key) { Key = key; }

        public Task<WebCallResult<string>> StartUserStreamAsync(CancellationToken ct = default) => Rest.Call(() => Map.V.StartUserStream(Key));
        public Task<WebCallResult<object>> KeepAliveUserStreamAsync(string listenKey, CancellationToken ct = default) =>
            Rest.Call(() => Map.V.KeepAliveUserStream(listenKey) ? new object() : throw new ExchangeException(-1125, "This listenKey does not exist."));
        public Task<WebCallResult<object>> StopUserStreamAsync(string listenKey, CancellationToken ct = default) =>
            Rest.Call(() => Map.V.StopUserStream(listenKey) ? new object() : throw new ExchangeException(-1125, "This listenKey does not exist."));
    }

    public class CommexSpotAccount : CommexAccountBase
    {
        public CommexSpotAccount(string key) : base(key) { }
        public Task<WebCallResult<Objects.Models.CommexSpotAccount>> GetAccountInfoAsync(long? receiveWindow = null, CancellationToken ct = default) => Rest.Call(() => new Objects.Models.CommexSpotAccount
        {
            Balances = Map.V.GetBalances(Key).Select(b => new CommexSpotBalance { Asset = b.Asset, Available = b.Available, Locked = b.Locked }).ToList()
        });
    }

    public class CommexFuturesAccount : CommexAccountBase
    {
        public CommexFuturesAccount(string key) : base(key) { }
        public Task<WebCallResult<Objects.Models.Futures.CommexFuturesAccount>> GetAccountInfoAsync(long? receiveWindow = null, CancellationToken ct = default) => Rest.Call(() => new Objects.Models.Futures.CommexFuturesAccount
        {
            Assets = Map.V.GetBalances(Key).Select(b => new CommexFuturesAsset { Asset = b.Asset, AvailableBalance = b.Available, WalletBalance = b.Total }).ToList()
        });

        public Task<WebCallResult<IEnumerable<CommexFuturesPosition>>> GetPositionInformationAsync(string symbol = null, long? receiveWindow = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<CommexFuturesPosition>>(() => Map.V.GetPositions(Key, "Futures").Where(p => symbol == null || p.Symbol == symbol)
                .Select(p => new CommexFuturesPosition { Symbol = p.Symbol, Quantity = p.Quantity }).ToList());
    }

    public class CommexSocketClient : BaseSocketClient
    {
        public CommexSocketClient() : this(new CommexSocketClientOptions()) { }
        /// <summary>
        /// The options are ignored and no connection is made. Subscriptions are served by the
        /// in-process exchange instead of a socket connection built from these options.
        /// </summary>
        public CommexSocketClient(CommexSocketClientOptions options) { SpotStreams = new CommexSpotStreams(this); FutureStreams = new CommexFutureStreams(this); }
        public CommexSpotStreams SpotStreams { get; }
        public CommexFutureStreams FutureStreams { get; }
    }

    public abstract class CommexStreamsBase
    {
        protected readonly BaseSocketClient Client;
        protected readonly string Market;
        protected CommexStreamsBase(BaseSocketClient client, string market) { Client = client; Market = market; }

        protected Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(Client, Map.V, () => { Map.V.Find(Market, symbol); return topic(Market, symbol); }, handler);

        protected Task<CallResult<UpdateSubscription>> OnAccount(string listenKey, Action<string, object> handler) =>
            Streams.Subscribe(Client, Map.V, () => { var a = Map.V.AccountOfListenKey(listenKey); return new[] { Topics.Orders(a), Topics.Balances(a), Topics.Positions(a) }; }, handler);

        protected static CommexStreamTrade Trade(PublicTrade t) => new() { Symbol = t.Symbol, Price = t.Price, Quantity = t.Quantity, TradeTime = t.Time, BuyerIsMaker = t.TakerSide == Side.Sell };

        public Task<CallResult<UpdateSubscription>> SubscribeToPartialOrderBookUpdatesAsync(string symbol, int levels, int? updateInterval, Action<DataEvent<CommexStreamBook>> onMessage,
            CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onMessage(new(new CommexStreamBook
            {
                Symbol = b.Symbol.ToLowerInvariant(),
                Bids = b.Bids.Take(levels).Select(l => new CommexBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Take(levels).Select(l => new CommexBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            }, "depth")));
    }

    public class CommexSpotStreams : CommexStreamsBase
    {
        public CommexSpotStreams(BaseSocketClient client) : base(client, "Spot") { }

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<CommexStreamTrade>> onMessage, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onMessage(new(Trade(t), "trade")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(string listenKey, Action<DataEvent<CommexStreamOrder>> onOrderUpdateMessage,
            Action<DataEvent<CommexStreamAccount>> onAccountPositionMessage, CancellationToken ct = default) =>
            OnAccount(listenKey, (_, d) =>
            {
                if (d is Order o && o.Market == Market)
                    onOrderUpdateMessage?.Invoke(new(new CommexStreamOrder
                    {
                        Id = o.Id, Symbol = o.Symbol, ClientOrderId = o.ClientOrderId, Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled,
                        LastPriceFilled = o.LastFillPrice, LastQuantityFilled = o.LastFillQuantity, TradeId = o.LastTradeId, UpdateTime = o.UpdateTime,
                        Side = Map.Side(o.Side), Status = Map.Status(o.State)
                    }, "executionReport"));
                else if (d is Balance b)
                    onAccountPositionMessage?.Invoke(new(new CommexStreamAccount { Balances = new[] { new CommexStreamBalance { Asset = b.Asset, Available = b.Available, Locked = b.Locked } } }, "outboundAccountPosition"));
            });
    }

    public class CommexFutureStreams : CommexStreamsBase
    {
        public CommexFutureStreams(BaseSocketClient client) : base(client, "Futures") { }

        public Task<CallResult<UpdateSubscription>> SubscribeToAggregatedTradeUpdatesAsync(string symbol, Action<DataEvent<CommexStreamTrade>> onMessage, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onMessage(new(Trade(t), "aggTrade")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(string listenKey, Action<DataEvent<CommexFuturesAccountUpdate>> onAccountUpdate,
            Action<DataEvent<CommexFuturesOrderUpdate>> onOrderUpdate, CancellationToken ct = default) =>
            OnAccount(listenKey, (_, d) =>
            {
                switch (d)
                {
                    case Balance b:
                        onAccountUpdate?.Invoke(new(new CommexFuturesAccountUpdate { UpdateData = new CommexFuturesAccountData
                        {
                            Balances = new[] { new CommexFuturesStreamBalance { Asset = b.Asset, WalletBalance = b.Available, CrossWalletBalance = b.Locked } }, Positions = new CommexFuturesStreamPosition[0]
                        } }, "ACCOUNT_UPDATE"));
                        break;
                    case Position p when p.Market == Market:
                        onAccountUpdate?.Invoke(new(new CommexFuturesAccountUpdate { UpdateData = new CommexFuturesAccountData
                        {
                            Balances = new CommexFuturesStreamBalance[0], Positions = new[] { new CommexFuturesStreamPosition { Symbol = p.Symbol, Quantity = p.Quantity } }
                        } }, "ACCOUNT_UPDATE"));
                        break;
                    case Order o when o.Market == Market:
                        onOrderUpdate?.Invoke(new(new CommexFuturesOrderUpdate { UpdateData = new CommexFuturesStreamOrder
                        {
                            OrderId = o.Id, Symbol = o.Symbol, ClientOrderId = o.ClientOrderId, Price = o.Price, Quantity = o.Quantity, AccumulatedQuantityOfFilledTrades = o.QuantityFilled,
                            PriceLastFilledTrade = o.LastFillPrice, QuantityOfLastFilledTrade = o.LastFillQuantity, TradeId = o.LastTradeId, UpdateTime = o.UpdateTime,
                            Side = Map.Side(o.Side), Status = Map.Status(o.State)
                        } }, "ORDER_TRADE_UPDATE"));
                        break;
                }
            });
    }
}
