// Stand-in for the Gate.io client library (GateIoConnector.Gateio.Net): REST and socket clients served by the in-process stand-in exchange.
using System.Collections.Concurrent;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using GateIoConnector.Gateio.Net.Enums;
using GateIoConnector.Gateio.Net.Objects.Core;
using GateIoConnector.Gateio.Net.Objects.Models.Rest;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures;
using GateIoConnector.Gateio.Net.Objects.Models.Rest.Spot;
using GateIoConnector.Gateio.Net.Objects.Models.Socket;
using GateIoConnector.Gateio.Net.Objects.Models.Socket.PerpetualFutures;
using GateIoConnector.Gateio.Net.Objects.Models.Socket.Spot;
using StandInExchange;

namespace GateIoConnector.Gateio.Net.Clients
{
    /// <summary>Spot pairs trade on the venue's market "Spot"; perpetual contracts on the market named by their settle currency ("Usdt", "Btc").</summary>
    internal static class G
    {
        private static readonly ConcurrentDictionary<string, long> _userIds = new();

        public static Venue Venue => Venue.Get("Gateio");

        public const string Spot = "Spot";

        public static string Market(Settle settle) => settle.ToString();

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(401, "INVALID_KEY: Invalid key provided") : key;

        /// <summary>The account's numeric user id, given once per key.</summary>
        public static long UserId(string key) => _userIds.GetOrAdd(Account(key), _ => 10000 + _userIds.Count + 1);

        public static OrderSide Side(Side side) => side == StandInExchange.Side.Buy ? OrderSide.Buy : OrderSide.Sell;

        public static Side Side(OrderSide side) => side == OrderSide.Buy ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;

        public static string MarketOf(Fill f) => Venue.GetOrders(f.Account).FirstOrDefault(o => o.Id == f.OrderId)?.Market ?? Spot;

        public static GateioSpotOrder SpotOrder(Order o) => new()
        {
            Id = o.Id.ToString(), Text = o.ClientOrderId, Side = Side(o.Side),
            Price = o.Price, Amount = o.Quantity, Left = o.Remaining, FilledTotal = o.QuantityFilled,
            Status = o.IsOpen ? OrderResultStatus.Open : o.State == OrderState.Filled ? OrderResultStatus.Closed : OrderResultStatus.Cancelled,
            CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
        };

        public static PerpetualFuturesOrderFinishedAs FinishedAs(Order o) => o.State switch
        {
            OrderState.New => PerpetualFuturesOrderFinishedAs.BBO,
            OrderState.PartiallyFilled => PerpetualFuturesOrderFinishedAs.Succeeded,
            OrderState.Filled => PerpetualFuturesOrderFinishedAs.Filled,
            _ => PerpetualFuturesOrderFinishedAs.Cancelled
        };

        public static long Signed(Side side, decimal contracts) => (long)(side == StandInExchange.Side.Buy ? contracts : -contracts);

        public static PerpetualFuturesOrder FuturesOrder(Order o) => new()
        {
            Id = o.Id, Text = o.ClientOrderId, Size = Signed(o.Side, o.Quantity), Left = Signed(o.Side, o.Remaining), Price = o.Price,
            Status = o.IsOpen ? OrderStatus.Open : OrderStatus.Finished, FinishAs = FinishedAs(o), CreateTime = o.CreateTime
        };

        public static TimeSpan Span(KlineInterval interval) => interval switch
        {
            KlineInterval.TenSeconds => TimeSpan.FromSeconds(10), KlineInterval.OneMinute => TimeSpan.FromMinutes(1), KlineInterval.FiveMinutes => TimeSpan.FromMinutes(5),
            KlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15), KlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30), KlineInterval.OneHour => TimeSpan.FromHours(1),
            KlineInterval.FourHours => TimeSpan.FromHours(4), KlineInterval.OneDay => TimeSpan.FromDays(1), _ => TimeSpan.FromDays(7)
        };

        /// <summary>Candles of the traded prices; the exchange serves at most the last 10 000 points of an interval.</summary>
        public static List<Kline> Klines(string market, string symbol, TimeSpan span, DateTime? from, DateTime? to, int? limit)
        {
            if (from < DateTime.UtcNow - TimeSpan.FromTicks(span.Ticks * 10000))
                throw new ExchangeException(400, "INVALID_PARAM_VALUE: Candlestick too long ago. Maximum 10000 points ago are allowed");
            return Venue.GetKlines(market, symbol, span, from, to, limit ?? 1000);
        }

        public static List<OrderBookEntry> Levels(IEnumerable<Level> levels) => levels.Select(l => new OrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList();
    }

    public class GateioClient
    {
        public GateioClient(GateioClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new GateioSpotApi(key);
            PerpetualFuturesApi = new GateioPerpetualFuturesApi(key);
        }

        public GateioSpotApi SpotApi { get; }
        public GateioPerpetualFuturesApi PerpetualFuturesApi { get; }
    }

    public class GateioSpotApi
    {
        public GateioSpotApi(string key) { Trading = new(key); Account = new(key); }
        public GateioSpotExchangeData ExchangeData { get; } = new();
        public GateioSpotTrading Trading { get; }
        public GateioSpotAccount Account { get; }
    }

    public class GateioSpotExchangeData
    {
        public Task<WebCallResult<IEnumerable<SymbolDetails>>> GetSymbolsDetailsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<SymbolDetails>)G.Venue.GetInstruments(G.Spot).Select(i => new SymbolDetails
            {
                Symbol = i.Symbol, Base = i.Base, Quote = i.Quote, Precision = i.PriceDecimals, AmountPrecision = i.QuantityDecimals, MinBaseAmount = i.MinQuantity
            }).ToList());

        public Task<WebCallResult<GateioOrderBookSpot>> GetOrderBookAsync(string symbol, int limit, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var b = G.Venue.GetOrderBook(G.Spot, symbol, limit);
                return new GateioOrderBookSpot { Bids = G.Levels(b.Bids), Asks = G.Levels(b.Asks) };
            });

        public Task<WebCallResult<IEnumerable<GateioKline>>> GetKlinesAsync(string symbol, KlineInterval interval, int? limit = null, DateTime? from = null, DateTime? to = null,
            CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<GateioKline>)G.Klines(G.Spot, symbol, G.Span(interval), from, to, limit)
                .Select(k => new GateioKline { OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume }).ToList());
    }

    public class GateioSpotTrading
    {
        private readonly string _key;
        public GateioSpotTrading(string key) { _key = key; }

        public Task<WebCallResult<IEnumerable<GateioSpotOrder>>> GetOrdersAsync(string symbol, OrderStatus status, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<GateioSpotOrder>)G.Venue.GetOrders(G.Account(_key), G.Spot, symbol)
                .Where(o => o.IsOpen == (status == OrderStatus.Open)).Select(G.SpotOrder).ToList());

        public Task<WebCallResult<IEnumerable<UserTrade>>> GetUserTradesAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<UserTrade>)G.Venue.GetFills(G.Account(_key), G.Spot, symbol).Select(f => new UserTrade
            {
                Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Side = G.Side(f.Side), Role = f.IsMaker ? Role.Maker : Role.Taker,
                Price = f.Price, Amount = f.Quantity, CreateTime = f.Time
            }).ToList());

        /// <summary>
        /// Only PendingOrCancelled is passed on to the venue and any other time in force is
        /// dropped, whereas Gate.io applies immediate-or-cancel and fill-or-kill to the order.
        /// </summary>
        public Task<WebCallResult<GateioSpotOrder>> PlaceOrderAsync(string symbol, OrderSide side, decimal quantity, OrderType type, TimeInForce timeInForce, string text = null,
            decimal? price = null, CancellationToken ct = default) =>
            Rest.Call(() => G.SpotOrder(G.Venue.PlaceOrder(G.Account(_key), G.Spot, symbol, G.Side(side), type == OrderType.Limit ? OrderKind.Limit : OrderKind.Market, quantity,
                type == OrderType.Limit ? price : null, text, timeInForce == TimeInForce.PendingOrCancelled)));

        /// <summary>
        /// The symbol is not used: the order is looked up by id alone, and an id that is not a
        /// number becomes -1, whereas Gate.io takes the currency pair as part of the cancel
        /// request.
        /// </summary>
        public Task<WebCallResult<GateioSpotOrder>> CancelOrderAsync(string symbol, string orderId, CancellationToken ct = default) =>
            Rest.Call(() => G.SpotOrder(G.Venue.CancelOrder(G.Account(_key), G.Spot, long.TryParse(orderId, out var id) ? id : -1)));
    }

    public class GateioSpotAccount
    {
        private readonly string _key;
        public GateioSpotAccount(string key) { _key = key; }

        /// <summary>The wallet's worth in USDT (each asset at its last USDT price); the stand-in holds nothing in staking.</summary>
        public Task<WebCallResult<SpotBalance>> GetBalancesAsync(BalanceCurrencies currencies, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var pairs = G.Venue.GetInstruments(G.Spot).Where(i => i.Quote == "USDT").ToList();
                var worth = currencies == BalanceCurrencies.Stacking ? 0 : G.Venue.GetBalances(G.Account(_key)).Sum(b =>
                    b.Asset == "USDT" ? b.Total : pairs.FirstOrDefault(i => i.Base == b.Asset) is { } i ? b.Total * G.Venue.GetTicker(G.Spot, i.Symbol).LastPrice : 0);
                var amount = new BalanceAmount { Currency = "USDT", Amount = worth };
                return new SpotBalance { Details = new SpotBalanceDetails { Spot = amount } };
            });
    }

    public class GateioPerpetualFuturesApi
    {
        public GateioPerpetualFuturesApi(string key) { Trading = new(key); Account = new(key); }
        public GateioFuturesExchangeData ExchangeData { get; } = new();
        public GateioFuturesTrading Trading { get; }
        public GateioFuturesAccount Account { get; }
    }

    public class GateioFuturesExchangeData
    {
        public Task<WebCallResult<IEnumerable<PerpetualFuturesContract>>> GetAllPerpetualFuturesContractsAsync(Settle settle, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<PerpetualFuturesContract>)G.Venue.GetInstruments(G.Market(settle)).Select(i => new PerpetualFuturesContract
            {
                Symbol = i.Symbol, QuantoMultiplier = i.ContractValue, OrderPriceRound = i.TickSize, OrderSizeMin = i.MinQuantity, OrderSizeMax = i.MaxQuantity
            }).ToList());

        /// <summary>
        /// The interval argument is ignored, so levels are never merged, unlike Gate.io, where a
        /// nonzero interval aggregates the book by that price step.
        /// </summary>
        public Task<WebCallResult<PerpetualFuturesOrderBook>> GetPerpetualFuturesOrderBookAsync(string contract, Settle settle, decimal? interval = null,
            OrderBookLevel level = OrderBookLevel.All, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var b = G.Venue.GetOrderBook(G.Market(settle), contract, level == OrderBookLevel.All ? int.MaxValue : 50);
                return new PerpetualFuturesOrderBook { Bids = G.Levels(b.Bids), Asks = G.Levels(b.Asks) };
            });

        public Task<WebCallResult<IEnumerable<PerpetualFuturesKline>>> GetPerpetualFuturesCandlesticksAsync(string contract, Settle settle, DateTime? from = null, DateTime? to = null,
            int? limit = null, PerpetualFuturesKlineInterval interval = PerpetualFuturesKlineInterval.OneMinute, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<PerpetualFuturesKline>)G.Klines(G.Market(settle), contract, G.Span((KlineInterval)(int)interval), from, to, limit)
                .Select(k => new PerpetualFuturesKline { Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList());
    }

    public class GateioFuturesTrading
    {
        private readonly string _key;
        public GateioFuturesTrading(string key) { _key = key; }

        public Task<WebCallResult<IEnumerable<PerpetualFuturesOrder>>> GetUserOrdersAsync(string contract, Settle settle, OrderStatus status, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<PerpetualFuturesOrder>)G.Venue.GetOrders(G.Account(_key), G.Market(settle), contract)
                .Where(o => o.IsOpen == (status == OrderStatus.Open)).Select(G.FuturesOrder).ToList());

        public Task<WebCallResult<IEnumerable<PerpetualFuturesUserTrade>>> GetUserTradesHistoryAsync(Settle settle, string contract = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<PerpetualFuturesUserTrade>)G.Venue.GetFills(G.Account(_key), G.Market(settle), contract).Select(f => new PerpetualFuturesUserTrade
            {
                Id = f.TradeId, OrderId = f.OrderId.ToString(), Size = G.Signed(f.Side, f.Quantity), Price = f.Price,
                Role = f.IsMaker ? Role.Maker : Role.Taker, CreateTime = f.Time
            }).ToList());

        /// <summary>
        /// Only the contract and size are set; the entry price, leverage, margin and profit figures
        /// Gate.io returns for a position are not filled in.
        /// </summary>
        public Task<WebCallResult<IEnumerable<PerpetualFuturesPosition>>> GetListAllUserPositionsAsync(Settle settle, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<PerpetualFuturesPosition>)G.Venue.GetPositions(G.Account(_key), G.Market(settle))
                .Select(p => new PerpetualFuturesPosition { Contract = p.Symbol, Size = (long)p.Quantity }).ToList());

        /// <summary>The side gives the direction, size the number of contracts; price 0 (or none) with ImmediateOrCancel is a market order.</summary>
        public Task<WebCallResult<PerpetualFuturesOrder>> PlaceOrderAsync(string contract, OrderSide side, long size, Settle settle, long? iceberg = null, decimal? price = null,
            bool? close = null, bool? reduceOnly = null, TimeInForce? timeInForce = null, string text = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                // The iceberg, close and reduceOnly arguments are ignored, and as for spot only
                // PendingOrCancelled is passed on, whereas Gate.io applies reduce-only and close
                // against the open position.
                var market = price is null or 0;
                return G.FuturesOrder(G.Venue.PlaceOrder(G.Account(_key), G.Market(settle), contract, G.Side(side), market ? OrderKind.Market : OrderKind.Limit, Math.Abs(size),
                    market ? null : price, text, timeInForce == TimeInForce.PendingOrCancelled));
            });

        public Task<WebCallResult<PerpetualFuturesOrder>> CancelOrderAsync(string orderId, Settle settle, CancellationToken ct = default) =>
            Rest.Call(() => G.FuturesOrder(G.Venue.CancelOrder(G.Account(_key), G.Market(settle), long.TryParse(orderId, out var id) ? id : -1)));
    }

    public class GateioFuturesAccount
    {
        private readonly string _key;
        public GateioFuturesAccount(string key) { _key = key; }

        /// <summary>The futures account of a settle currency: the wallet's balance of that currency.</summary>
        public Task<WebCallResult<PerpetualFuturesAccount>> GetFuturesAccountFeeAsync(Settle settle, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var asset = settle.ToString().ToUpperInvariant();
                var b = G.Venue.GetBalances(G.Account(_key)).FirstOrDefault(x => x.Asset == asset) ?? new Balance { Asset = asset };
                return new PerpetualFuturesAccount { Currency = asset, Total = b.Total, Available = b.Available };
            });

        /// <summary>
        /// Only the user id is set; the maker and taker fee rates Gate.io returns from this call
        /// are not filled in.
        /// </summary>
        public Task<WebCallResult<PersonalTradingFee>> GetPersonalTradingFeeAsync(CancellationToken ct = default) =>
            Rest.Call(() => new PersonalTradingFee { UserId = G.UserId(_key) });
    }

    public class GateioSocketClient : BaseSocketClient
    {
        public GateioSocketClient(GateioSocketClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotStreams = new GateioSpotStreams(this, key);
            PerpetualFuturesStreams = new GateioFuturesStreams(this, key);
        }

        public GateioSpotStreams SpotStreams { get; }
        public GateioFuturesStreams PerpetualFuturesStreams { get; }

        internal static DataEvent<GateioSocketEvent<T>> Event<T>(string channel, T data, DateTime? time = null) =>
            new(new GateioSocketEvent<T> { Time = time ?? DateTime.UtcNow, Data = data }, channel);

        internal static Task<CallResult<UpdateSubscription>> Public<T>(BaseSocketClient client, string market, string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(client, G.Venue, () => { G.Venue.Find(market, symbol); return topic(market, symbol); }, handler);

        internal static Task<CallResult<UpdateSubscription>> Private<T>(BaseSocketClient client, string key, Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(client, G.Venue, () => topic(G.Account(key)), handler);
    }

    public class GateioSpotStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public GateioSpotStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<GateioSocketEvent<TradeUpdate>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Public<PublicTrade>(_client, G.Spot, symbol, Topics.Trades, t => onMessage(GateioSocketClient.Event("spot.trades", new TradeUpdate
            {
                Symbol = t.Symbol, Side = G.Side(t.TakerSide), Price = t.Price, Amount = t.Quantity, CreateTime = t.Time
            }, t.Time)));

        /// <summary>
        /// Only the last price, best bid and best ask are set, while Gate.io's ticker push also
        /// carries the 24-hour change, high, low and volumes.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<GateioSocketEvent<TickerUpdate>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Public<Ticker>(_client, G.Spot, symbol, Topics.Ticker, t => onMessage(GateioSocketClient.Event("spot.tickers", new TickerUpdate
            {
                Last = t.LastPrice, HighestBid = t.BestBidPrice, LowestAsk = t.BestAskPrice
            }, t.Time)));

        /// <summary>The book's changed levels (amount 0 = level gone), the first message holding all of them.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, Action<DataEvent<GateioSocketEvent<OrderBookUpdate>>> onMessage, CancellationToken ct = default)
        {
            var diff = new BookDiff();
            return GateioSocketClient.Public<StandInExchange.OrderBook>(_client, G.Spot, symbol, Topics.Book, b =>
            {
                var (bids, asks) = diff.Next(b, 100);
                onMessage(GateioSocketClient.Event("spot.order_book_update", new OrderBookUpdate { Bids = G.Levels(bids), Asks = G.Levels(asks) }, b.Time));
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<DataEvent<GateioSocketEvent<IEnumerable<SpotBalanceUpdate>>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Private<Balance>(_client, _key, Topics.Balances, b => onMessage(GateioSocketClient.Event("spot.balances",
                (IEnumerable<SpotBalanceUpdate>)new[] { new SpotBalanceUpdate { Currency = b.Asset, Total = b.Total, Available = b.Available } })));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserOrdersUpdatesAsync(string symbol, Action<DataEvent<GateioSocketEvent<IEnumerable<OrderUpdate>>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Private<Order>(_client, _key, Topics.Orders, o =>
            {
                // Only orders of exactly this pair pass, so the "!all" pair that Gate.io accepts
                // for every pair gets no updates here.
                if (o.Market != G.Spot || o.Symbol != symbol) return;
                onMessage(GateioSocketClient.Event("spot.orders", (IEnumerable<OrderUpdate>)new[]
                {
                    new OrderUpdate
                    {
                        Id = o.Id.ToString(), Text = o.ClientOrderId, CurrencyPair = o.Symbol, Side = G.Side(o.Side), Price = o.Price, Amount = o.Quantity, Left = o.Remaining,
                        Event = o.State == OrderState.New ? SpotOrderEvent.Put : o.IsOpen ? SpotOrderEvent.Update : SpotOrderEvent.Finish, CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
                    }
                }, o.UpdateTime));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradesUpdatesAsync(string symbol, Action<DataEvent<GateioSocketEvent<IEnumerable<UserTradeUpdate>>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Private<Fill>(_client, _key, Topics.Fills, f =>
            {
                if (f.Symbol != symbol || G.MarketOf(f) != G.Spot) return;
                // No fee is reported with a trade, whereas Gate.io sends the fee and its currency
                // with each user trade.
                onMessage(GateioSocketClient.Event("spot.usertrades", (IEnumerable<UserTradeUpdate>)new[]
                {
                    new UserTradeUpdate
                    {
                        Id = f.TradeId, OrderId = f.OrderId.ToString(), CurrencyPair = f.Symbol, Side = G.Side(f.Side), Price = f.Price, Amount = f.Quantity,
                        Role = f.IsMaker ? "maker" : "taker", CreateTime = f.Time
                    }
                }, f.Time));
            });
    }

    public class GateioFuturesStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public GateioFuturesStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        private static string MarketOf(string contract) => G.Market(contract.Split('_').Last() == "USDT" ? Settle.Usdt : Settle.Btc);

        /// <summary>The private channels are opened by the user id that belongs to the client's key.</summary>
        private string Account(long userId) => G.UserId(_key) == userId ? _key : throw new ExchangeException(403, $"User {userId} does not belong to this API key");

        public Task<CallResult<UpdateSubscription>> SubscribeTradesUpdatesAsync(string contract, Action<DataEvent<GateioSocketEvent<IEnumerable<PerpetualFuturesTickUpdate>>>> onMessage,
            CancellationToken ct = default) =>
            GateioSocketClient.Public<PublicTrade>(_client, MarketOf(contract), contract, Topics.Trades, t => onMessage(GateioSocketClient.Event("futures.trades",
                (IEnumerable<PerpetualFuturesTickUpdate>)new[]
                {
                    new PerpetualFuturesTickUpdate { Contract = t.Symbol, Size = G.Signed(t.TakerSide, t.Quantity), Price = t.Price, CreateTime = t.Time }
                }, t.Time)));

        /// <summary>
        /// Only the last price is set; the mark price, index price and funding rate that Gate.io
        /// sends on this channel are not.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeTickerUpdatesAsync(string contract, Action<DataEvent<GateioSocketEvent<IEnumerable<PerpetualFuturesTickerUpdate>>>> onMessage,
            CancellationToken ct = default) =>
            GateioSocketClient.Public<Ticker>(_client, MarketOf(contract), contract, Topics.Ticker, t => onMessage(GateioSocketClient.Event("futures.tickers",
                (IEnumerable<PerpetualFuturesTickerUpdate>)new[] { new PerpetualFuturesTickerUpdate { Last = t.LastPrice } }, t.Time)));

        public Task<CallResult<UpdateSubscription>> SubscribeBidAskUpdatesAsync(string contract, Action<DataEvent<GateioSocketEvent<PerpetualFuturesBidAsk>>> onMessage,
            CancellationToken ct = default) =>
            GateioSocketClient.Public<Ticker>(_client, MarketOf(contract), contract, Topics.Ticker, t => onMessage(GateioSocketClient.Event("futures.book_ticker",
                new PerpetualFuturesBidAsk { BidPrice = t.BestBidPrice, AskPrice = t.BestAskPrice, Time = t.Time }, t.Time)));

        public Task<CallResult<UpdateSubscription>> SubscribeOrderBookUpdatesAsync(string contract, OrderBookLevel level,
            Action<DataEvent<GateioSocketEvent<PerpetualFuturesOrderBookUpdate>>> onMessage, CancellationToken ct = default)
        {
            var diff = new BookDiff();
            return GateioSocketClient.Public<StandInExchange.OrderBook>(_client, MarketOf(contract), contract, Topics.Book, b =>
            {
                var (bids, asks) = diff.Next(b, level == OrderBookLevel.All ? int.MaxValue : 50);
                onMessage(GateioSocketClient.Event("futures.order_book_update",
                    new PerpetualFuturesOrderBookUpdate { Bids = G.Levels(bids), Asks = G.Levels(asks) }, b.Time));
            });
        }

        /// <summary>The USDT futures balance: its new total and how much it moved.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(long userId, Action<DataEvent<GateioSocketEvent<IEnumerable<PerpetualFuturesBalance>>>> onMessage,
            CancellationToken ct = default)
        {
            decimal? last = null;
            return GateioSocketClient.Private<Balance>(_client, _key, key =>
            {
                var account = Account(userId);
                last = G.Venue.GetBalances(account).FirstOrDefault(b => b.Asset == "USDT")?.Total ?? 0;
                return Topics.Balances(account);
            }, b =>
            {
                if (b.Asset != "USDT") return;
                var change = b.Total - last.GetValueOrDefault();
                last = b.Total;
                onMessage(GateioSocketClient.Event("futures.balances", (IEnumerable<PerpetualFuturesBalance>)new[] { new PerpetualFuturesBalance { Balance = b.Total, Change = change } }));
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToUserOrdersUpdatesAsync(long userId, string contract,
            Action<DataEvent<GateioSocketEvent<IEnumerable<PerpetualFuturesOrderUpdate>>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Private<Order>(_client, _key, _ => Topics.Orders(Account(userId)), o =>
            {
                if (o.Market == G.Spot || o.Symbol != contract) return;
                var r = G.FuturesOrder(o);
                onMessage(GateioSocketClient.Event("futures.orders", (IEnumerable<PerpetualFuturesOrderUpdate>)new[]
                {
                    new PerpetualFuturesOrderUpdate
                    {
                        Id = r.Id, Text = r.Text, Contract = o.Symbol, Size = r.Size, Left = r.Left, Price = r.Price, Status = r.Status, OrderOperationFinishedAs = r.FinishAs, CreateTime = r.CreateTime
                    }
                }, o.UpdateTime));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradesUpdatesAsync(long userId, string contract,
            Action<DataEvent<GateioSocketEvent<IEnumerable<PerpetualFuturesUserTradeUpdate>>>> onMessage, CancellationToken ct = default) =>
            GateioSocketClient.Private<Fill>(_client, _key, _ => Topics.Fills(Account(userId)), f =>
            {
                if (f.Symbol != contract || G.MarketOf(f) == G.Spot) return;
                onMessage(GateioSocketClient.Event("futures.usertrades", (IEnumerable<PerpetualFuturesUserTradeUpdate>)new[]
                {
                    new PerpetualFuturesUserTradeUpdate
                    {
                        Id = f.TradeId, OrderId = f.OrderId.ToString(), Contract = f.Symbol, Size = G.Signed(f.Side, f.Quantity), Price = f.Price, Role = f.IsMaker ? "maker" : "taker", CreateTime = f.Time
                    }
                }, f.Time));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToUserPositionsUpdatesAsync(long userId, Action<DataEvent<GateioSocketEvent<IEnumerable<PerpetualFuturesPositionUpdate>>>> onMessage,
            CancellationToken ct = default) =>
            GateioSocketClient.Private<Position>(_client, _key, _ => Topics.Positions(Account(userId)), p => onMessage(GateioSocketClient.Event("futures.positions",
                (IEnumerable<PerpetualFuturesPositionUpdate>)new[] { new PerpetualFuturesPositionUpdate { Contract = p.Symbol, Size = (long)p.Quantity } },
                p.UpdateTime)));
    }
}
