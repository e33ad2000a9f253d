// Stand-in for the Bitget.Net client library: spot, futures and copy-trading REST and the socket streams, served by the in-process stand-in exchange.
using Bitget.Net.Enums;
using Bitget.Net.Interfaces;
using Bitget.Net.Objects.Models;
using Bitget.Net.Objects.Models.CopyTrading;
using Bitget.Net.Objects.Options;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Bitget.Net.Clients
{
    internal static class Map
    {
        public const string Spot = "Spot", Future = "Future";
        public static Venue V => Venue.Get("Bitget");
        /// <summary>The instrument name without the product suffix: "BTCUSDT_SPBL" → "BTCUSDT".</summary>
        public static string Name(string symbol) => symbol.Split('_')[0];
        public static Instrument ByName(string market, string name) =>
            V.GetInstruments(market).FirstOrDefault(i => i.Symbol.Equals(name, StringComparison.OrdinalIgnoreCase) || Name(i.Symbol).Equals(name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ExchangeException(40034, $"Parameter {name} does not exist");
        public static BitgetOrderSide Side(Side s) => s == StandInExchange.Side.Buy ? BitgetOrderSide.Buy : BitgetOrderSide.Sell;
        public static BitgetOrderStatus Status(OrderState s) => s switch
        {
            OrderState.New => BitgetOrderStatus.New, OrderState.PartiallyFilled => BitgetOrderStatus.PartiallyFilled, OrderState.Filled => BitgetOrderStatus.Filled, _ => BitgetOrderStatus.Cancelled
        };
        public static BitgetOrder Order(Order o) => new()
        {
            OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = Side(o.Side), Status = Status(o.State), Price = o.Price, Quantity = o.Quantity,
            QuantityFilled = o.QuantityFilled, CreateTime = o.CreateTime
        };
        public static BitgetFuturesOrder FuturesOrder(Order o) => new()
        {
            OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = o.Side == StandInExchange.Side.Buy ? BitgetFuturesOrderSide.BuySingle : BitgetFuturesOrderSide.SellSingle,
            Status = Status(o.State), Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled, CreateTime = o.CreateTime
        };
        public static T Kline<T>(Kline k) where T : BitgetKline, new() => new()
        {
            Timestamp = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, BaseVolume = k.Volume
        };
        public static TimeSpan Span(string name) => name switch
        {
            "OneMinute" => TimeSpan.FromMinutes(1), "FiveMinutes" => TimeSpan.FromMinutes(5), "FifteenMinutes" => TimeSpan.FromMinutes(15), "ThirtyMinutes" => TimeSpan.FromMinutes(30),
            "OneHour" => TimeSpan.FromHours(1), "FourHour" or "FourHours" => TimeSpan.FromHours(4), "OneDay" => TimeSpan.FromDays(1), "OneWeek" => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
        public static Side Side(BitgetFuturesOrderSide s) => s is BitgetFuturesOrderSide.OpenLong or BitgetFuturesOrderSide.CloseShort or BitgetFuturesOrderSide.BuySingle or BitgetFuturesOrderSide.Buy
            ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;
    }

    public class BitgetRestClient
    {
        public BitgetRestClient() : this(new BitgetRestOptions()) { }
        /// <summary>
        /// Only the key of the credentials is read, and only to choose the venue account; the
        /// secret and pass phrase are never used, whereas the library signs each request with all
        /// three.
        /// </summary>
        public BitgetRestClient(BitgetRestOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new BitgetSpotApi(key);
            FuturesApi = new BitgetFuturesApi(key);
            CopyTradingApi = new BitgetCopyTradingApi(key);
        }
        public BitgetSpotApi SpotApi { get; }
        public BitgetFuturesApi FuturesApi { get; }
        public BitgetCopyTradingApi CopyTradingApi { get; }
    }

    public class BitgetSpotApi
    {
        public BitgetSpotApi(string key) { Trading = new(key); Account = new(key); }
        public BitgetSpotExchangeData ExchangeData { get; } = new();
        public BitgetSpotTrading Trading { get; }
        public BitgetSpotAccount Account { get; }
    }

    public class BitgetFuturesApi
    {
        public BitgetFuturesApi(string key) { Trading = new(key); Account = new(key); }
        public BitgetFuturesExchangeData ExchangeData { get; } = new();
        public BitgetFuturesTrading Trading { get; }
        public BitgetFuturesAccount Account { get; }
    }

    public class BitgetSpotExchangeData
    {
        /// <summary>
        /// The CancellationToken is ignored here and in every other call of this stub; the library
        /// passes it on to the HTTP request so the call can be cancelled.
        /// </summary>
        public Task<WebCallResult<IEnumerable<BitgetSymbol>>> GetSymbolsAsync(CancellationToken ct = default) => Rest.Call<IEnumerable<BitgetSymbol>>(() =>
            Map.V.GetInstruments(Map.Spot).Select(i => new BitgetSymbol
            {
                Name = Map.Name(i.Symbol), Id = i.Symbol, QuoteAsset = i.Quote, PriceDecimals = i.PriceDecimals, QuantityDecimals = i.QuantityDecimals, Status = BitgetSymbolStatus.Online
            }).ToList());

        /// <summary>The candles that end before endTime, the latest limit of them.</summary>
        public Task<WebCallResult<IEnumerable<BitgetKline>>> GetHistoricalKlinesAsync(string symbol, BitgetKlineInterval interval, DateTime endTime, int? limit = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetKline>>(() =>
            {
                var all = Map.V.GetKlines(Map.Spot, Map.ByName(Map.Spot, symbol).Symbol, Map.Span(interval.ToString()), null, endTime, int.MaxValue);
                return all.Skip(Math.Max(0, all.Count - (limit ?? 200))).Select(Map.Kline<BitgetKline>).ToList();
            });
    }

    public class BitgetFuturesExchangeData
    {
        /// <summary>
        /// productType is ignored, so every futures instrument of the venue is returned, whereas
        /// the library asks Bitget for the one product type given.
        /// </summary>
        public Task<WebCallResult<IEnumerable<BitgetFuturesSymbol>>> GetSymbolsAsync(BitgetProductType productType, CancellationToken ct = default) => Rest.Call<IEnumerable<BitgetFuturesSymbol>>(() =>
            Map.V.GetInstruments(Map.Future).Select(i => new BitgetFuturesSymbol
            {
                Name = Map.Name(i.Symbol), Id = i.Symbol, QuoteAsset = i.Quote, PriceDecimals = i.PriceDecimals, QuantityDecimals = i.QuantityDecimals, Status = BitgetFuturesSymbolStatus.Normal
            }).ToList());

        public Task<WebCallResult<IEnumerable<BitgetFuturesKline>>> GetKlinesAsync(string symbol, BitgetFuturesKlineInterval interval, DateTime startTime, DateTime endTime, int? limit = null,
            CancellationToken ct = default) => Rest.Call<IEnumerable<BitgetFuturesKline>>(() =>
            Map.V.GetKlines(Map.Future, Map.ByName(Map.Future, symbol).Symbol, Map.Span(interval.ToString()), startTime, endTime, limit ?? 100).Select(Map.Kline<BitgetFuturesKline>).ToList());
    }

    public class BitgetSpotTrading
    {
        private readonly string _key;
        public BitgetSpotTrading(string key) { _key = key; }

        /// <summary>
        /// Of the time-in-force values only PostOnly reaches the venue; ImmediateOrCancel and
        /// FillOrKill are dropped here, whereas Bitget enforces them.
        /// </summary>
        public Task<WebCallResult<BitgetOrderResult>> PlaceOrderAsync(string symbol, BitgetOrderSide side, BitgetOrderType type, decimal quantity, BitgetTimeInForce timeInForce,
            decimal? price = null, string clientOrderId = null, CancellationToken ct = default) => Rest.Call(() =>
        {
            var o = Map.V.PlaceOrder(_key, Map.Spot, Map.ByName(Map.Spot, symbol).Symbol, side == BitgetOrderSide.Buy ? Side.Buy : Side.Sell,
                type == BitgetOrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity, type == BitgetOrderType.Market ? null : price, clientOrderId, timeInForce == BitgetTimeInForce.PostOnly);
            return new BitgetOrderResult { OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
        });

        /// <summary>
        /// symbol is neither checked nor used; the order is looked up by order id or client id
        /// alone, while Bitget requires the symbol for a cancel.
        /// </summary>
        public Task<WebCallResult<BitgetOrderResult>> CancelOrderAsync(string symbol, string orderId = null, string clientOrderId = null, CancellationToken ct = default) => Rest.Call(() =>
        {
            var o = Map.V.CancelOrder(_key, Map.Spot, long.TryParse(orderId, out var id) ? id : null, clientOrderId);
            return new BitgetOrderResult { OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
        });

        public Task<WebCallResult<IEnumerable<BitgetOrder>>> GetOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetOrder>>(() => Map.V.GetOrders(_key, Map.Spot, symbol == null ? null : Map.ByName(Map.Spot, symbol).Symbol, true).Select(Map.Order).ToList());

        public Task<WebCallResult<IEnumerable<BitgetOrder>>> GetOrderHistoryAsync(string symbol, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetOrder>>(() => Map.V.GetOrders(_key, Map.Spot, Map.ByName(Map.Spot, symbol).Symbol).Where(o => !o.IsOpen).Select(Map.Order).ToList());

        public Task<WebCallResult<IEnumerable<BitgetUserTrade>>> GetUserTradesAsync(string symbol, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetUserTrade>>(() => Map.V.GetFills(_key, Map.Spot, Map.ByName(Map.Spot, symbol).Symbol).Select(f => new BitgetUserTrade
            {
                TradeId = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), ClientOrderId = f.ClientOrderId, Symbol = f.Symbol, Side = Map.Side(f.Side), Price = f.Price, Quantity = f.Quantity, Timestamp = f.Time
            }).ToList());
    }

    public class BitgetSpotAccount
    {
        private readonly string _key;
        public BitgetSpotAccount(string key) { _key = key; }
        public Task<WebCallResult<IEnumerable<BitgetBalance>>> GetBalancesAsync(CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetBalance>>(() => Map.V.GetBalances(_key).Select(b => new BitgetBalance { AssetName = b.Asset, Available = b.Available, Frozen = b.Locked }).ToList());
    }

    public class BitgetFuturesTrading
    {
        private readonly string _key;
        public BitgetFuturesTrading(string key) { _key = key; }

        /// <summary>
        /// marginAsset is ignored here and in CancelOrderAsync below; the library sends it to
        /// Bitget with the request.
        /// </summary>
        public Task<WebCallResult<BitgetOrderResult>> PlaceOrderAsync(string symbol, string marginAsset, BitgetFuturesOrderSide side, BitgetOrderType type, decimal quantity, decimal? price = null,
            BitgetTimeInForce? timeInForce = null, string clientOrderId = null, CancellationToken ct = default) => Rest.Call(() =>
        {
            var o = Map.V.PlaceOrder(_key, Map.Future, Map.ByName(Map.Future, symbol).Symbol, Map.Side(side), type == BitgetOrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity,
                type == BitgetOrderType.Market ? null : price, clientOrderId, timeInForce == BitgetTimeInForce.PostOnly);
            return new BitgetOrderResult { OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
        });

        public Task<WebCallResult<BitgetOrderResult>> CancelOrderAsync(string symbol, string marginAsset, string orderId = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var o = Map.V.CancelOrder(_key, Map.Future, long.TryParse(orderId, out var id) ? id : null, clientOrderId);
                return new BitgetOrderResult { OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
            });

        public Task<WebCallResult<IEnumerable<BitgetFuturesOrder>>> GetOpenOrdersAsync(string symbol, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetFuturesOrder>>(() => Map.V.GetOrders(_key, Map.Future, Map.ByName(Map.Future, symbol).Symbol, true).Select(Map.FuturesOrder).ToList());

        public Task<WebCallResult<IEnumerable<BitgetFuturesUserTrade>>> GetUserTradesAsync(string symbol, DateTime? startTime = null, DateTime? endTime = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetFuturesUserTrade>>(() => Map.V.GetFills(_key, Map.Future, Map.ByName(Map.Future, symbol).Symbol)
                .Where(f => (startTime == null || f.Time >= startTime) && (endTime == null || f.Time <= endTime)).Select(f => new BitgetFuturesUserTrade
                {
                    TradeId = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Side = f.Side == Side.Buy ? BitgetTradeSide.Buy_single : BitgetTradeSide.Sell_single,
                    Price = f.Price, Quantity = f.Quantity, Timestamp = f.Time
                }).ToList());

        public Task<WebCallResult<BitgetFuturesOrders>> GetOrderHistoryAsync(string symbol, DateTime startTime, DateTime endTime, int pageSize, CancellationToken ct = default) =>
            Rest.Call(() => new BitgetFuturesOrders
            {
                Data = Map.V.GetOrders(_key, Map.Future, Map.ByName(Map.Future, symbol).Symbol).Where(o => !o.IsOpen && o.CreateTime >= startTime && o.CreateTime <= endTime)
                    .OrderByDescending(o => o.Id).Take(pageSize).Select(Map.FuturesOrder).ToList()
            });
    }

    public class BitgetFuturesAccount
    {
        private readonly string _key;
        public BitgetFuturesAccount(string key) { _key = key; }

        public Task<WebCallResult<BitgetFuturesAccountInfo>> GetAccountAsync(string symbol, string marginAsset, CancellationToken ct = default) => Rest.Call(() =>
        {
            Map.ByName(Map.Future, symbol);
            var b = Map.V.GetBalances(_key).FirstOrDefault(x => x.Asset.Equals(marginAsset, StringComparison.OrdinalIgnoreCase)) ?? new Balance { Asset = marginAsset.ToUpperInvariant() };
            return new BitgetFuturesAccountInfo { MarginAsset = b.Asset, Available = b.Available, Locked = b.Locked };
        });
    }

    public class BitgetCopyTradingApi
    {
        public BitgetCopyTradingApi(string key) { Trading = new BitgetCopyTrading(key); }
        public BitgetCopyTrading Trading { get; }
    }

    /// <summary>
    /// Copy trading: each filled opening order of a trader is a track (its number is the order id) until the trader closes it;
    /// closing a track sends a market order for its quantity the other way.
    /// </summary>
    public class BitgetCopyTrading
    {
        private static readonly HashSet<long> _closed = new();
        private readonly string _key;
        public BitgetCopyTrading(string key) { _key = key; }

        private List<Order> Tracks(string market) =>
            Map.V.GetOrders(_key, market).Where(o => o.QuantityFilled > 0 && !o.IsOpen && (market == Map.Future || o.Side == Side.Buy) && !_closed.Contains(o.Id)
                && (market == Map.Spot || Map.V.GetPositions(_key, Map.Future).Any(p => p.Symbol == o.Symbol && Math.Sign(p.Quantity) == (o.Side == Side.Buy ? 1 : -1)))).ToList();

        private object Close(string market, Order track)
        {
            lock (_closed) if (!_closed.Add(track.Id)) throw new ExchangeException(40768, "Track does not exist");
            return Map.V.PlaceOrder(_key, market, track.Symbol, track.Side == Side.Buy ? Side.Sell : Side.Buy, OrderKind.Market, track.QuantityFilled, null, null, false);
        }

        public Task<WebCallResult<IEnumerable<BitgetFuturesTrackModel>>> GetCurrentTrackAsync(string symbol, string productType, int pageSize, int pageNo, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<BitgetFuturesTrackModel>>(() => Tracks(Map.Future).Where(o => symbol == null || o.Symbol.Equals(Map.ByName(Map.Future, symbol).Symbol, StringComparison.OrdinalIgnoreCase))
                .Skip(pageSize * (pageNo - 1)).Take(pageSize)
                .Select(o => new BitgetFuturesTrackModel { Symbol = o.Symbol, HoldSide = o.Side == Side.Buy ? "long" : "short", TrackingNo = o.Id, OpenOrderId = o.Id }).ToList());

        public Task<WebCallResult<bool>> CloseTraderPositionAsync(string symbol, long trackingNo, CancellationToken ct = default) => Rest.Call(() =>
            Close(Map.Future, Tracks(Map.Future).FirstOrDefault(o => o.Id == trackingNo) ?? throw new ExchangeException(40768, "Track does not exist")) != null);

        /// <summary>
        /// startTime is not applied to the tracks returned, whereas the library passes it to Bitget
        /// as a filter.
        /// </summary>
        public Task<WebCallResult<BitgetSpotTrackModel>> GetSpotCurrentTrackAsync(string symbol = null, DateTime? startTime = null, int? pageSize = null, CancellationToken ct = default) =>
            Rest.Call(() => new BitgetSpotTrackModel
            {
                Result = Tracks(Map.Spot).Where(o => symbol == null || Map.Name(o.Symbol).Equals(Map.Name(symbol), StringComparison.OrdinalIgnoreCase)).Take(pageSize ?? 20)
                    .Select(o => new BitgetSpotTrackModelData { Symbol = Map.Name(o.Symbol), TrackingNo = o.Id }).ToList()
            });

        public Task<WebCallResult<bool>> CloseSpotTraderPositionAsync(string symbol, List<long> trackingNos, CancellationToken ct = default) => Rest.Call(() =>
        {
            var tracks = Tracks(Map.Spot).Where(o => trackingNos.Contains(o.Id)).ToList();
            if (tracks.Count == 0) throw new ExchangeException(40768, "Track does not exist");
            tracks.ForEach(t => Close(Map.Spot, t));
            return true;
        });
    }

    public class BitgetSocketClient : BaseSocketClient, IBitgetSocketClient
    {
        public BitgetSocketClient() : this(new BitgetSocketOptions()) { }
        /// <summary>
        /// Only the key is read, to pick the account for the private streams; unlike the library's
        /// socket client, no login is made with the secret and pass phrase.
        /// </summary>
        public BitgetSocketClient(BitgetSocketOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new BitgetSpotStreams(this, key);
            FuturesApi = new BitgetFuturesStreams(this, key);
        }
        public BitgetSpotStreams SpotApi { get; }
        public BitgetFuturesStreams FuturesApi { get; }
    }

    public abstract class BitgetStreamsBase
    {
        protected readonly BaseSocketClient Client;
        protected readonly string Market, Key;
        protected BitgetStreamsBase(BaseSocketClient client, string market, string key) { Client = client; Market = market; Key = key; }

        protected Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<string, T> handler)
        {
            string s = null;
            return Streams.Subscribe<T>(Client, Map.V, () => { s = Map.ByName(Market, symbol).Symbol; return topic(Market, s); }, d => handler(s, d));
        }

        protected Task<CallResult<UpdateSubscription>> OnAccount<T>(Func<string, string> topic, Action<T> handler) => Streams.Subscribe(Client, Map.V, () =>
        {
            if (string.IsNullOrEmpty(Key)) throw new ExchangeException(30004, "Login required");
            return topic(Key);
        }, handler);

        /// <summary>The first message is a snapshot of recent trades (IsUpdate false), then each trade as an update.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<BitgetDataEvent<IEnumerable<BitgetTradeUpdate>>> onData, CancellationToken ct = default)
        {
            BitgetTradeUpdate T(PublicTrade t) => new() { Symbol = t.Symbol, Price = t.Price, Quantity = t.Quantity, Side = Map.Side(t.TakerSide), Timestamp = t.Time };
            var result = On<PublicTrade>(symbol, Topics.Trades, (s, t) => onData(new(new[] { T(t) }, s, true)));
            if (result.Result.Success)
            {
                var s = Map.ByName(Market, symbol).Symbol;
                onData(new(Map.V.GetTrades(Market, s, 50).Select(T).ToList(), s, false));
            }
            return result;
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int depth, Action<BitgetDataEvent<BitgetOrderBookUpdate>> onData, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, (s, b) => onData(new(new BitgetOrderBookUpdate
            {
                Symbol = b.Symbol, Timestamp = b.Time,
                Bids = b.Bids.Take(depth).Select(l => new BitgetOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Take(depth).Select(l => new BitgetOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            }, s, true)));
    }

    public class BitgetSpotStreams : BitgetStreamsBase
    {
        public BitgetSpotStreams(BaseSocketClient client, string key) : base(client, Map.Spot, key) { }

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<BitgetDataEvent<BitgetTickerUpdate>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, Topics.Ticker, (s, t) => onData(new(new BitgetTickerUpdate
            {
                Symbol = s, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice, SystemTime = t.Time
            }, s, true)));

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<BitgetDataEvent<IEnumerable<BitgetOrderUpdate>>> onData, CancellationToken ct = default) =>
            OnAccount<Order>(Topics.Orders, o =>
            {
                if (o.Market != Market) return;
                var fill = o.LastTradeId == 0 ? null : Map.V.GetFills(Key, Market, o.Symbol).LastOrDefault(f => f.TradeId == o.LastTradeId && f.OrderId == o.Id);
                onData(new(new[] { new BitgetOrderUpdate
                {
                    OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = Map.Name(o.Symbol), SymbolId = o.Symbol, OrderSide = Map.Side(o.Side), Status = Map.Status(o.State),
                    Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled, FillPrice = fill?.Price, FillQuantity = fill?.Quantity, FillTime = fill?.Time,
                    TradeId = fill?.TradeId.ToString(), ExecutionType = fill == null ? null : fill.IsMaker ? BitgetExecutionType.Maker : BitgetExecutionType.Taker,
                    CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
                } }, "orders", true));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(Action<BitgetDataEvent<IEnumerable<BitgetBalanceUpdate>>> onData, CancellationToken ct = default) =>
            OnAccount<Balance>(Topics.Balances, b => onData(new(new[] { new BitgetBalanceUpdate { Asset = b.Asset, Available = b.Available, Locked = b.Locked } }, "account", true)));
    }

    public class BitgetFuturesStreams : BitgetStreamsBase
    {
        public BitgetFuturesStreams(BaseSocketClient client, string key) : base(client, Map.Future, key) { }

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<BitgetDataEvent<BitgetFuturesTickerUpdate>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, Topics.Ticker, (s, t) => onData(new(new BitgetFuturesTickerUpdate
            {
                Symbol = s, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice, SystemTime = t.Time, FundingRate = t.FundingRate
            }, s, true)));

        /// <summary>
        /// instrumentType is ignored here and in the futures balance and position streams below.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(BitgetInstrumentType instrumentType, Action<BitgetDataEvent<IEnumerable<BitgetFuturesOrderUpdate>>> onData,
            CancellationToken ct = default) =>
            OnAccount<Order>(Topics.Orders, o =>
            {
                if (o.Market != Market) return;
                var position = Map.V.GetPositions(Key, Market).FirstOrDefault(p => p.Symbol == o.Symbol)?.Quantity ?? 0;
                var fill = o.LastTradeId == 0 ? null : Map.V.GetFills(Key, Market, o.Symbol).LastOrDefault(f => f.TradeId == o.LastTradeId && f.OrderId == o.Id);
                onData(new(new[] { new BitgetFuturesOrderUpdate
                {
                    OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = Map.Name(o.Symbol), SymbolId = o.Symbol,
                    Side = Map.Side(o.Side),
                    TradeSide = o.Side == Side.Buy ? BitgetTradeSide.Buy_single : BitgetTradeSide.Sell_single, HoldMode = BitgetHoldMode.Single, Status = Map.Status(o.State),
                    Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled, LastFillPrice = fill?.Price, LastFillQuantity = fill?.Quantity, LastFillTime = fill?.Time,
                    LastTradeId = fill?.TradeId.ToString(), ExecutionType = fill == null ? null : fill.IsMaker ? BitgetExecutionType.Maker : BitgetExecutionType.Taker,
                    CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
                } }, "orders", true));
            });

        /// <summary>
        /// Balance updates are not filtered by market, so each one reaches the spot balance stream
        /// as well; Bitget reports its spot and futures accounts separately.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdatesAsync(BitgetInstrumentType instrumentType, Action<BitgetDataEvent<IEnumerable<BitgetFuturesBalanceUpdate>>> onData,
            CancellationToken ct = default) =>
            OnAccount<Balance>(Topics.Balances, b => onData(new(new[] { new BitgetFuturesBalanceUpdate { MarginAsset = b.Asset, Available = b.Available, Locked = b.Locked } }, "account", true)));

        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(BitgetInstrumentType instrumentType, Action<BitgetDataEvent<IEnumerable<BitgetPositionUpdate>>> onData,
            CancellationToken ct = default) =>
            OnAccount<Position>(Topics.Positions, p =>
            {
                if (p.Market != Market) return;
                onData(new(new[] { new BitgetPositionUpdate { SymbolId = p.Symbol, HoldSide = p.Quantity < 0 ? BitgetPositionSide.Short : BitgetPositionSide.Long, Available = Math.Abs(p.Quantity) } }, "positions", true));
            });
    }
}
