// Stand-in for the Bittrex.Net client library: REST and socket clients served by the in-process stand-in exchange.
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
    using Bittrex.Net.Interfaces.Clients.SpotApi;

    public class BittrexClient
    {
        public BittrexClient() : this(new BittrexClientOptions()) { }
        public BittrexClient(BittrexClientOptions options) { SpotApi = new BittrexClientSpotApi(options.ApiCredentials?.Key); }
        public BittrexClientSpotApi SpotApi { get; }
    }

    public class BittrexSocketClient : BaseSocketClient
    {
        public BittrexSocketClient() : this(new BittrexSocketClientOptions()) { }
        public BittrexSocketClient(BittrexSocketClientOptions options) { SpotStreams = new BittrexSocketClientSpotStreams(this, options.ApiCredentials?.Key); }
        public BittrexSocketClientSpotStreams SpotStreams { get; }
    }
}

namespace Bittrex.Net.Interfaces.Clients.SpotApi
{
    internal static class B
    {
        public static Venue Venue => Venue.Get("Bittrex");
        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(401, "APIKEY_INVALID") : key;
        public static OrderSide Side(Side s) => s == StandInExchange.Side.Buy ? OrderSide.Buy : OrderSide.Sell;

        public static BittrexOrder Order(Order o) => new()
        {
            Id = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = Side(o.Side), Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market,
            TimeInForce = o.PostOnly ? TimeInForce.PostOnlyGoodTillCancelled : o.Kind == OrderKind.Limit ? TimeInForce.GoodTillCancelled : TimeInForce.ImmediateOrCancel,
            Price = o.Kind == OrderKind.Limit ? o.Price : null, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled, QuoteQuantityFilled = o.QuoteQuantityFilled,
            Status = o.IsOpen ? OrderStatus.Open : OrderStatus.Closed, CreateTime = o.CreateTime, UpdateTime = o.UpdateTime, CloseTime = o.IsOpen ? null : o.UpdateTime
        };

        public static BittrexUserTrade Trade(Fill f) => new()
        {
            Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Side = Side(f.Side), Price = f.Price, Quantity = f.Quantity, Fee = f.Fee,
            IsTaker = !f.IsMaker, Timestamp = f.Time
        };

        public static IEnumerable<BittrexKline> Klines(string symbol, KlineInterval interval, DateTime? from, DateTime? to)
        {
            var span = interval switch
            {
                KlineInterval.OneMinute => TimeSpan.FromMinutes(1), KlineInterval.FiveMinutes => TimeSpan.FromMinutes(5),
                KlineInterval.OneHour => TimeSpan.FromHours(1), _ => TimeSpan.FromDays(1)
            };
            // QuoteVolume is estimated as volume times close price, unlike Bittrex, which reports
            // the quote volume actually traded in the candle.
            return Venue.GetKlines("Spot", symbol, span, from, to, int.MaxValue).Select(k => new BittrexKline
            {
                OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume, QuoteVolume = k.Volume * k.Close
            }).ToList();
        }
    }

    public class BittrexClientSpotApi
    {
        public BittrexClientSpotApi(string key) { Account = new(key); Trading = new(key); }
        public BittrexClientSpotApiAccount Account { get; }
        public BittrexClientSpotApiTrading Trading { get; }
        public BittrexClientSpotApiExchangeData ExchangeData { get; } = new();
    }

    /// <summary>
    /// Methods in these stub API classes ignore their CancellationToken, unlike the library, which
    /// passes it on to the request.
    /// </summary>
    public class BittrexClientSpotApiAccount
    {
        private readonly string _key;
        public BittrexClientSpotApiAccount(string key) { _key = key; }

        /// <summary>
        /// UpdateTime is the local clock at the call, unlike Bittrex, which reports when the
        /// balance last changed.
        /// </summary>
        public Task<WebCallResult<IEnumerable<BittrexBalance>>> GetBalancesAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BittrexBalance>)B.Venue.GetBalances(B.Account(_key))
                .Select(b => new BittrexBalance { Asset = b.Asset, Total = b.Total, Available = b.Available, UpdateTime = DateTime.UtcNow }).ToList());
    }

    public class BittrexClientSpotApiTrading
    {
        private readonly string _key;
        public BittrexClientSpotApiTrading(string key) { _key = key; }

        public Task<WebCallResult<IEnumerable<BittrexUserTrade>>> GetUserTradesAsync(string symbol = null, DateTime? startTime = null, DateTime? endTime = null, int? pageSize = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BittrexUserTrade>)B.Venue.GetFills(B.Account(_key), "Spot", symbol).Where(f => (startTime == null || f.Time >= startTime) && (endTime == null || f.Time <= endTime))
                .OrderByDescending(f => f.Time).Take(pageSize ?? 100).Select(B.Trade).ToList());

        public Task<WebCallResult<IEnumerable<BittrexOrder>>> GetOpenOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BittrexOrder>)B.Venue.GetOrders(B.Account(_key), "Spot", symbol, true).Select(B.Order).ToList());

        public Task<WebCallResult<IEnumerable<BittrexOrder>>> GetClosedOrdersAsync(string symbol = null, DateTime? startTime = null, DateTime? endTime = null, int? pageSize = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BittrexOrder>)B.Venue.GetOrders(B.Account(_key), "Spot", symbol).Where(o => !o.IsOpen && (startTime == null || o.UpdateTime >= startTime) && (endTime == null || o.UpdateTime <= endTime))
                .OrderByDescending(o => o.UpdateTime).Take(pageSize ?? 100).Select(B.Order).ToList());

        /// <summary>
        /// timeInForce is only checked for post-only, so other values are not passed on, and
        /// quoteQuantity is ignored; the library sends both to the exchange.
        /// </summary>
        public Task<WebCallResult<BittrexOrder>> PlaceOrderAsync(string symbol, OrderSide side, OrderType type, TimeInForce timeInForce, decimal? quantity, decimal? price = null,
            decimal? quoteQuantity = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() => B.Order(B.Venue.PlaceOrder(B.Account(_key), "Spot", symbol, side == OrderSide.Buy ? Side.Buy : Side.Sell,
                type == OrderType.Limit ? OrderKind.Limit : OrderKind.Market, quantity ?? 0, type == OrderType.Limit ? price : null, clientOrderId,
                timeInForce == TimeInForce.PostOnlyGoodTillCancelled)));

        public Task<WebCallResult<BittrexOrder>> CancelOrderAsync(string orderId, CancellationToken ct = default) =>
            Rest.Call(() => B.Order(B.Venue.CancelOrder(B.Account(_key), "Spot", long.TryParse(orderId, out var id) ? id : -1)));
    }

    public class BittrexClientSpotApiExchangeData
    {
        public Task<WebCallResult<BittrexOrderBook>> GetOrderBookAsync(string symbol, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var b = B.Venue.GetOrderBook("Spot", symbol, limit ?? 25);
                return new BittrexOrderBook
                {
                    Sequence = b.Sequence,
                    Bids = b.Bids.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    Asks = b.Asks.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                };
            });

        /// <summary>
        /// Status is fixed at Online for every symbol, unlike Bittrex, which reports each market's
        /// own status.
        /// </summary>
        public Task<WebCallResult<IEnumerable<BittrexSymbol>>> GetSymbolsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BittrexSymbol>)B.Venue.GetInstruments("Spot").Select(i => new BittrexSymbol
            {
                Name = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, MinTradeQuantity = i.MinQuantity, Precision = i.PriceDecimals, Status = SymbolStatus.Online
            }).ToList());

        public Task<WebCallResult<IEnumerable<BittrexTick>>> GetTickersAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BittrexTick>)B.Venue.GetInstruments("Spot").Select(i => B.Venue.GetTicker("Spot", i.Symbol))
                .Select(t => new BittrexTick { Symbol = t.Symbol, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice }).ToList());

        /// <summary>Candles of one calendar year, month or day.</summary>
        public Task<WebCallResult<IEnumerable<BittrexKline>>> GetHistoricalKlinesAsync(string symbol, KlineInterval interval, int year, int? month = null, int? day = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var from = new DateTime(year, month ?? 1, day ?? 1, 0, 0, 0, DateTimeKind.Utc);
                var to = day != null ? from.AddDays(1) : month != null ? from.AddMonths(1) : from.AddYears(1);
                return B.Klines(symbol, interval, from, to.AddTicks(-1));
            });

        /// <summary>Recent candles: the last day, month or year, as wide as the interval.</summary>
        public Task<WebCallResult<IEnumerable<BittrexKline>>> GetKlinesAsync(string symbol, KlineInterval interval, CancellationToken ct = default) =>
            Rest.Call(() => B.Klines(symbol, interval, DateTime.UtcNow - (interval switch
            {
                KlineInterval.OneMinute or KlineInterval.FiveMinutes => TimeSpan.FromDays(1), KlineInterval.OneHour => TimeSpan.FromDays(31), _ => TimeSpan.FromDays(366)
            }), null));
    }

    public class BittrexSocketClientSpotStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        private long _sequence;
        public BittrexSocketClientSpotStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        private Func<string> Public(Func<string, string, string> topic, string symbol) => () => { B.Venue.Find("Spot", symbol); return topic("Spot", symbol); };
        private Func<string> Private(Func<string, string> topic) => () => topic(B.Account(_key));

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<BittrexTick>> onUpdate, CancellationToken ct = default) =>
            Streams.Subscribe<Ticker>(_client, B.Venue, Public(Topics.Ticker, symbol), t => onUpdate(new DataEvent<BittrexTick>(
                new BittrexTick { Symbol = t.Symbol, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice }, "ticker_" + symbol)));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<BittrexTradesUpdate>> onUpdate, CancellationToken ct = default) =>
            Streams.Subscribe<PublicTrade>(_client, B.Venue, Public(Topics.Trades, symbol), t => onUpdate(new DataEvent<BittrexTradesUpdate>(new BittrexTradesUpdate
            {
                Symbol = t.Symbol, Sequence = t.Id,
                Deltas = new[] { new BittrexTradeUpdate { Id = t.Id.ToString(), Price = t.Price, Quantity = t.Quantity, TakerSide = B.Side(t.TakerSide), Timestamp = t.Time } }
            }, "trade_" + symbol)));

        /// <summary>Changed levels (quantity 0 = level gone) of the top <paramref name="depth"/> levels.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int depth, Action<DataEvent<BittrexOrderBookUpdate>> onUpdate, CancellationToken ct = default)
        {
            var diff = new BookDiff();
            return Streams.Subscribe<StandInExchange.OrderBook>(_client, B.Venue, () => { diff.Next(B.Venue.GetOrderBook("Spot", symbol, depth), depth); return Topics.Book("Spot", symbol); }, b =>
            {
                var (bids, asks) = diff.Next(b, depth);
                onUpdate(new DataEvent<BittrexOrderBookUpdate>(new BittrexOrderBookUpdate
                {
                    Symbol = b.Symbol, Depth = depth, Sequence = b.Sequence,
                    BidDeltas = bids.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    AskDeltas = asks.Select(l => new BittrexOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                }, $"orderbook_{symbol}_{depth}"));
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradeUpdatesAsync(Action<DataEvent<BittrexExecutionUpdate>> onUpdate, CancellationToken ct = default) =>
            Streams.Subscribe<Fill>(_client, B.Venue, Private(Topics.Fills), f => onUpdate(new DataEvent<BittrexExecutionUpdate>(
                new BittrexExecutionUpdate { Sequence = Interlocked.Increment(ref _sequence), Deltas = new[] { B.Trade(f) } }, "execution")));

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<BittrexOrderUpdate>> onUpdate, CancellationToken ct = default) =>
            Streams.Subscribe<Order>(_client, B.Venue, Private(Topics.Orders), o => onUpdate(new DataEvent<BittrexOrderUpdate>(
                new BittrexOrderUpdate { Sequence = Interlocked.Increment(ref _sequence), Delta = B.Order(o) }, "order")));

        /// <summary>
        /// UpdateTime is stamped with the local clock when the update is delivered, not taken from
        /// the exchange.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<BittrexBalanceUpdate>> onUpdate, CancellationToken ct = default) =>
            Streams.Subscribe<Balance>(_client, B.Venue, Private(Topics.Balances), b => onUpdate(new DataEvent<BittrexBalanceUpdate>(new BittrexBalanceUpdate
            {
                Sequence = Interlocked.Increment(ref _sequence), Delta = new BittrexBalance { Asset = b.Asset, Total = b.Total, Available = b.Available, UpdateTime = DateTime.UtcNow }
            }, "balance")));
    }
}
