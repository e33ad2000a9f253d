// Stand-in for the Bitfinex.Net client library: REST and socket clients served by the in-process stand-in exchange.
using Bitfinex.Net.Enums;
using Bitfinex.Net.Objects;
using Bitfinex.Net.Objects.Models;
using Bitfinex.Net.Objects.Models.V1;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Bitfinex.Net.Clients
{
    public class BitfinexClient
    {
        public BitfinexClient() : this(new BitfinexClientOptions()) { }
        public BitfinexClient(BitfinexClientOptions options) { SpotApi = new BitfinexClientSpotApi(options.ApiCredentials?.Key); }
        public BitfinexClientSpotApi SpotApi { get; }
    }

    public class BitfinexSocketClient : BaseSocketClient
    {
        public BitfinexSocketClient() : this(new BitfinexSocketClientOptions()) { }
        public BitfinexSocketClient(BitfinexSocketClientOptions options) { SpotStreams = new BitfinexSocketClientSpotStreams(this, options.ApiCredentials?.Key); }
        public BitfinexSocketClientSpotStreams SpotStreams { get; }
    }

    /// <summary>Bitfinex names a pair "tBTCUSD" and a perpetual "tBTCF0:USTF0"; one account trades both (exchange and margin wallets).</summary>
    internal static class F
    {
        public static Venue Venue => Venue.Get("Bitfinex");
        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(10100, "apikey: invalid") : key;

        public static Instrument Ins(string symbol) => Venue.GetInstruments().FirstOrDefault(i => i.Symbol == symbol)
            ?? throw new ExchangeException(10020, "symbol: invalid");

        public static decimal Signed(Side side, decimal quantity) => side == Side.Buy ? quantity : -quantity;

        public static BitfinexOrder Order(Order o)
        {
            return new BitfinexOrder
            {
                Id = o.Id, ClientOrderId = long.TryParse(o.ClientOrderId, out var cid) ? cid : null, Symbol = o.Symbol,
                Side = o.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell,
                Price = o.Kind == OrderKind.Limit ? o.Price : o.AveragePrice, Quantity = Signed(o.Side, o.Quantity), QuantityRemaining = Signed(o.Side, o.Remaining),
                Status = o.State switch
                {
                    OrderState.New => OrderStatus.Active, OrderState.PartiallyFilled => OrderStatus.PartiallyFilled,
                    OrderState.Filled => OrderStatus.Executed, _ => OrderStatus.Cancelled
                },
                CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
            };
        }

        /// <summary>
        /// Fee and fee asset stay at their defaults in this stub, unlike Bitfinex, whose trade
        /// records carry the fee paid.
        /// </summary>
        public static BitfinexTradeDetails Trade(Fill f) => new()
        {
            Id = f.TradeId, OrderId = f.OrderId, Symbol = f.Symbol, Price = f.Price, Quantity = Signed(f.Side, f.Quantity), Timestamp = f.Time, Maker = f.IsMaker
        };

        /// <summary>Assets that settle perpetuals sit in the margin wallet, all others in the exchange wallet.</summary>
        public static BitfinexWallet Wallet(Balance b) => new()
        {
            Type = Venue.GetInstruments("Futures").Any(i => i.Quote == b.Asset) ? WalletType.Margin : WalletType.Exchange,
            Asset = b.Asset, Total = b.Total, Available = b.Available
        };

        /// <summary>
        /// Only Symbol, Quantity and Status are filled here, unlike Bitfinex, whose positions also
        /// carry base price, profit and loss and other figures.
        /// </summary>
        public static BitfinexPosition Position(Position p, PositionStatus status) => new()
        {
            Symbol = p.Symbol, Quantity = p.Quantity, Status = p.Quantity == 0 ? PositionStatus.Closed : status
        };

        public static TimeSpan Span(KlineInterval interval) => interval switch
        {
            KlineInterval.OneMinute => TimeSpan.FromMinutes(1), KlineInterval.FiveMinutes => TimeSpan.FromMinutes(5),
            KlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15), KlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30),
            KlineInterval.OneHour => TimeSpan.FromHours(1), KlineInterval.OneDay => TimeSpan.FromDays(1),
            KlineInterval.OneWeek => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };

        /// <summary>The venue does not count orders per level: a level present has Count 1, a level gone Count 0 with Quantity ±1.</summary>
        public static BitfinexOrderBookEntry Entry(Level l, bool bid) => new()
        {
            Price = l.Price, Count = l.Quantity == 0 ? 0 : 1, Quantity = l.Quantity == 0 ? (bid ? 1 : -1) : bid ? l.Quantity : -l.Quantity
        };
    }

    public class BitfinexClientSpotApi
    {
        public BitfinexClientSpotApi(string key) { Account = new(key); Trading = new(key); }
        public BitfinexClientSpotApiExchangeData ExchangeData { get; } = new();
        public BitfinexClientSpotApiAccount Account { get; }
        public BitfinexClientSpotApiTrading Trading { get; }
        public BitfinexClientSpotApiCommon CommonSpotClient { get; } = new();
    }

    public class BitfinexClientSpotApiCommon
    {
        public Task<WebCallResult<IEnumerable<CryptoExchange.Net.CommonObjects.Ticker>>> GetTickersAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<CryptoExchange.Net.CommonObjects.Ticker>)F.Venue.GetInstruments().Select(i => F.Venue.GetTicker(i.Market, i.Symbol))
                .Select(t => new CryptoExchange.Net.CommonObjects.Ticker { Symbol = t.Symbol, LastPrice = t.LastPrice, HighPrice = t.HighPrice, LowPrice = t.LowPrice, Volume = t.Volume }).ToList());
    }

    public class BitfinexClientSpotApiExchangeData
    {
        /// <summary>
        /// This stub never reads fundingPeriod or ct, unlike Bitfinex.Net, which puts the funding
        /// period into the candle key and passes the token on to the request.
        /// </summary>
        public Task<WebCallResult<IEnumerable<BitfinexKline>>> GetKlinesAsync(string symbol, KlineInterval interval, string fundingPeriod = null, int? limit = null,
            DateTime? startTime = null, DateTime? endTime = null, Sorting? sorting = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var ins = F.Ins(symbol);
                var klines = F.Venue.GetKlines(ins.Market, symbol, F.Span(interval), startTime, endTime, int.MaxValue);
                if (sorting != Sorting.OldFirst) klines.Reverse();
                return (IEnumerable<BitfinexKline>)klines.Take(limit ?? 100).Select(k => new BitfinexKline
                {
                    OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume
                }).ToList();
            });

        /// <summary>
        /// This stub ignores precision and ct, unlike Bitfinex, where P0 to P4 group prices into
        /// coarser levels and R0 lists raw orders.
        /// </summary>
        public Task<WebCallResult<BitfinexOrderBook>> GetOrderBookAsync(string symbol, Precision precision, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var book = F.Venue.GetOrderBook(F.Ins(symbol).Market, symbol, limit ?? 25);
                return new BitfinexOrderBook { Bids = book.Bids.Select(l => F.Entry(l, true)).ToList(), Asks = book.Asks.Select(l => F.Entry(l, false)).ToList() };
            });

        /// <summary>Details are named by the pair without its "t" prefix, in lower case ("btcusd", "btcf0:ustf0").</summary>
        public Task<WebCallResult<IEnumerable<BitfinexSymbolDetails>>> GetSymbolDetailsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexSymbolDetails>)F.Venue.GetInstruments().Select(i => new BitfinexSymbolDetails
            {
                Symbol = i.Symbol.Substring(1).ToLowerInvariant(), MinimumOrderQuantity = i.MinQuantity, MaximumOrderQuantity = i.MaxQuantity
            }).ToList());

        public Task<WebCallResult<IEnumerable<BitfinexAsset>>> GetAssetsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexAsset>)F.Venue.GetInstruments().SelectMany(i => new[] { i.Base, i.Quote }).Distinct()
                .Select(a => new BitfinexAsset { Name = a }).ToList());

        public Task<WebCallResult<IEnumerable<BitfinexSymbolOverview>>> GetTickersAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexSymbolOverview>)F.Venue.GetInstruments().Select(i => F.Venue.GetTicker(i.Market, i.Symbol)).Select(t => new BitfinexSymbolOverview
            {
                Symbol = t.Symbol, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice ?? 0, BestAskPrice = t.BestAskPrice ?? 0
            }).ToList());
    }

    public class BitfinexClientSpotApiAccount
    {
        private readonly string _key;
        public BitfinexClientSpotApiAccount(string key) { _key = key; }

        public Task<WebCallResult<IEnumerable<BitfinexWallet>>> GetBalancesAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexWallet>)F.Venue.GetBalances(F.Account(_key)).Select(F.Wallet).ToList());
    }

    public class BitfinexClientSpotApiTrading
    {
        private readonly string _key;
        public BitfinexClientSpotApiTrading(string key) { _key = key; }

        public Task<WebCallResult<IEnumerable<BitfinexOrder>>> GetOpenOrdersAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexOrder>)F.Venue.GetOrders(F.Account(_key), null, null, true).Select(F.Order).ToList());

        public Task<WebCallResult<IEnumerable<BitfinexOrder>>> GetClosedOrdersAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexOrder>)F.Venue.GetOrders(F.Account(_key)).Where(o => !o.IsOpen)
                .OrderByDescending(o => o.UpdateTime).Select(F.Order).ToList());

        public Task<WebCallResult<IEnumerable<BitfinexTradeDetails>>> GetUserTradesAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexTradeDetails>)F.Venue.GetFills(F.Account(_key)).OrderByDescending(f => f.Time).Select(F.Trade).ToList());

        public Task<WebCallResult<IEnumerable<BitfinexPosition>>> GetActivePositionsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<BitfinexPosition>)F.Venue.GetPositions(F.Account(_key)).Where(p => p.Quantity != 0)
                .Select(p => F.Position(p, PositionStatus.Opened)).ToList());

        /// <summary>Exchange* types trade the exchange wallet (pairs), the others margin (perpetuals); flags may hold OrderFlags.PostOnly.</summary>
        public Task<WebCallResult<BitfinexOrder>> PlaceOrderAsync(string symbol, OrderSide side, OrderType type, decimal quantity, decimal price,
            int? flags = null, int? leverage = null, int? groupId = null, int? clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var ins = F.Ins(symbol);
                var exchangeType = type == OrderType.ExchangeLimit || type == OrderType.ExchangeMarket;
                if (exchangeType != ins.IsSpot) throw new ExchangeException(10001, $"Invalid order type {type} for {symbol}");
                var limit = type == OrderType.Limit || type == OrderType.ExchangeLimit;
                // The leverage and groupId arguments are never read in this stub, whereas
                // Bitfinex.Net sends them with the new order.
                return F.Order(F.Venue.PlaceOrder(F.Account(_key), ins.Market, symbol, side == OrderSide.Buy ? Side.Buy : Side.Sell,
                    limit ? OrderKind.Limit : OrderKind.Market, quantity, limit ? price : null, clientOrderId?.ToString(),
                    flags.HasValue && ((OrderFlags)flags.Value).HasFlag(OrderFlags.PostOnly)));
            });

        public Task<WebCallResult<BitfinexOrder>> CancelOrderAsync(long? orderId = null, CancellationToken ct = default) =>
            Rest.Call(() => F.Order(F.Venue.CancelOrder(F.Account(_key), null, orderId)));
    }

    public class BitfinexSocketClientSpotStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public BitfinexSocketClientSpotStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        private static Func<string> Public(Func<string, string, string> topic, string symbol) => () => topic(F.Ins(symbol).Market, symbol);

        /// <summary>
        /// Only the last price and the best bid and ask are set, unlike the Bitfinex ticker stream,
        /// which also reports the daily change, volume, high and low.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<BitfinexStreamTicker>> handler, CancellationToken ct = default) =>
            Streams.Subscribe<Ticker>(_client, F.Venue, Public(Topics.Ticker, symbol), t => handler(new DataEvent<BitfinexStreamTicker>(
                new BitfinexStreamTicker { LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice ?? 0, BestAskPrice = t.BestAskPrice ?? 0 }, "ticker:" + symbol)));

        /// <summary>
        /// Each event here holds a single trade and no batch of recent trades comes first, unlike
        /// the Bitfinex trades channel, which opens with a snapshot.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<IEnumerable<BitfinexTradeSimple>>> handler, CancellationToken ct = default) =>
            Streams.Subscribe<PublicTrade>(_client, F.Venue, Public(Topics.Trades, symbol), t => handler(new DataEvent<IEnumerable<BitfinexTradeSimple>>(
                new[] { new BitfinexTradeSimple { Id = t.Id, Price = t.Price, Quantity = F.Signed(t.TakerSide, t.Quantity), Timestamp = t.Time } }, "trades:" + symbol)));

        /// <summary>Changed levels of the top <paramref name="length"/> levels a side, against the book at the moment of subscribing.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, Precision precision, Frequency frequency, int length,
            Action<DataEvent<IEnumerable<BitfinexOrderBookEntry>>> handler, CancellationToken ct = default)
        {
            // Precision and frequency are ignored and no snapshot event comes first, unlike the
            // Bitfinex book channel, which opens with a full snapshot and can batch updates.
            var diff = new BookDiff();
            return Streams.Subscribe<StandInExchange.OrderBook>(_client, F.Venue, () =>
            {
                var market = F.Ins(symbol).Market;
                diff.Next(F.Venue.GetOrderBook(market, symbol, length), length);
                return Topics.Book(market, symbol);
            }, b =>
            {
                var (bids, asks) = diff.Next(b, length);
                var changes = bids.Select(l => F.Entry(l, true)).Concat(asks.Select(l => F.Entry(l, false))).ToList();
                if (changes.Count > 0) handler(new DataEvent<IEnumerable<BitfinexOrderBookEntry>>(changes, "book:" + symbol));
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<BitfinexSocketEvent<IEnumerable<BitfinexWallet>>>> handler, CancellationToken ct = default) =>
            Streams.Subscribe<Balance>(_client, F.Venue, () => Topics.Balances(F.Account(_key)), b => handler(new DataEvent<BitfinexSocketEvent<IEnumerable<BitfinexWallet>>>(
                new BitfinexSocketEvent<IEnumerable<BitfinexWallet>>(new[] { F.Wallet(b) }), "wu")));

        /// <summary>One subscription for the account's orders, own fills and positions.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradeUpdatesAsync(Action<DataEvent<BitfinexSocketEvent<IEnumerable<BitfinexOrder>>>> orderHandler,
            Action<DataEvent<BitfinexSocketEvent<IEnumerable<BitfinexTradeDetails>>>> tradeHandler,
            Action<DataEvent<BitfinexSocketEvent<IEnumerable<BitfinexPosition>>>> positionHandler, CancellationToken ct = default) =>
            Streams.Subscribe(_client, F.Venue, () =>
            {
                var account = F.Account(_key);
                return new[] { Topics.Orders(account), Topics.Fills(account), Topics.Positions(account) };
            }, (topic, data) =>
            {
                if (data is Order o) orderHandler(new(new(new[] { F.Order(o) }), "ou"));
                else if (data is Fill f) tradeHandler(new(new(new[] { F.Trade(f) }), "tu"));
                else if (data is Position p) positionHandler(new(new(new[] { F.Position(p, PositionStatus.Updated) }), "pu"));
            });
    }
}
