// Stand-in for the BitMart client library: spot REST and socket clients served by the in-process stand-in exchange.
using BitMart.BitMart.Net.Enums;
using BitMart.BitMart.Net.Objects;
using BitMart.BitMart.Net.Objects.Models.Spot.RestApi;
using BitMart.BitMart.Net.Objects.Models.Spot.SocketModels;
using BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models;
using CryptoCon.BitMart;
using CryptoCon.BitMart.BitMart.Net.Enums;
using CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.RestApi;
using CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace BitMart.BitMart.Net.Clients
{
    internal static class Map
    {
        public const string Market = "Spot";
        public static Venue V => Venue.Get("BitMart");
        public static BitMartSide Side(Side s) => s == StandInExchange.Side.Buy ? BitMartSide.Buy : BitMartSide.Sell;
        public static BitMartStatusOpenOrder OpenStatus(Order o) => o.State switch
        {
            OrderState.New => BitMartStatusOpenOrder.New, OrderState.PartiallyFilled => BitMartStatusOpenOrder.PartiallyFilled, OrderState.Filled => BitMartStatusOpenOrder.Filled,
            _ => o.QuantityFilled > 0 ? BitMartStatusOpenOrder.PartiallyCanceled : BitMartStatusOpenOrder.Canceled
        };
        public static BitMartStatusOrder Status(OrderState s) => s switch
        {
            OrderState.New => BitMartStatusOrder.New, OrderState.PartiallyFilled => BitMartStatusOrder.PartiallyFilled, OrderState.Filled => BitMartStatusOrder.Filled,
            OrderState.Canceled => BitMartStatusOrder.Canceled, _ => BitMartStatusOrder.Failed
        };
        public static T Open<T>(Order o) where T : BitMartOpenOrder, new() => new()
        {
            OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = Side(o.Side), Status = OpenStatus(o), Price = o.Price, Size = o.Quantity,
            FilledSize = o.QuantityFilled, CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
        };
        public static TimeSpan Span(BitMartKlineInterval i) => i switch
        {
            BitMartKlineInterval.OneMinute => TimeSpan.FromMinutes(1), BitMartKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5), BitMartKlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15),
            BitMartKlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30), BitMartKlineInterval.OneHour => TimeSpan.FromHours(1), BitMartKlineInterval.TwoHour => TimeSpan.FromHours(2),
            BitMartKlineInterval.FourHour => TimeSpan.FromHours(4), BitMartKlineInterval.OneDay => TimeSpan.FromDays(1), BitMartKlineInterval.OneWeek => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
        /// <summary>Answers in the exchange's envelope (code 1000 = success).</summary>
        public static Task<WebCallResult<BitMartResponse<T>>> Call<T>(Func<T> request) => Rest.Call(() => new BitMartResponse<T> { Code = 1000, Message = "OK", Data = request() });
    }

    public class BitMartRestClient
    {
        public BitMartRestClient() : this(new BitMartClientOptions()) { }
        /// <summary>
        /// Of the options, only the API key is used here; the other client settings the library
        /// accepts take no effect in this stub.
        /// </summary>
        public BitMartRestClient(BitMartClientOptions options) { SpotApi = new BitMartSpotApi(options.ApiCredentials?.Key); }
        public BitMartSpotApi SpotApi { get; }
    }

    public class BitMartSpotApi : global::BitMart.BitMart.Net.Interfaces.Clients.SpotApi.IBitMartRestClientSpotApi
    {
        public BitMartSpotApi(string key) { Trading = new(key); Account = new(key); }
        public BitMartExchangeData ExchangeData { get; } = new();
        public BitMartTrading Trading { get; }
        public BitMartAccount Account { get; }
    }

    public class BitMartExchangeData
    {
        public Task<WebCallResult<BitMartResponse<BitMartSymbols>>> GetExchangeInfoAsync(CancellationToken ct = default) => Map.Call(() => new BitMartSymbols
        {
            Symbols = Map.V.GetInstruments(Map.Market).Select(i => new BitMartSymbol
            {
                Symbol = i.Symbol, BaseCurrency = i.Base, QuoteCurrency = i.Quote, PriceMaxPrecision = i.PriceDecimals, BaseMinSize = i.MinQuantity, TradeStatus = BitMartStatusTrade.Trading
            }).ToList()
        });

        public Task<WebCallResult<BitMartSpotKline>> GetKlinesAsync(string symbol, BitMartKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null, int? limit = null,
            CancellationToken ct = default) => Rest.Call(() => new BitMartSpotKline
        {
            Data = Map.V.GetKlines(Map.Market, symbol, Map.Span(interval), startTime, endTime, limit ?? 100)
                .Select(k => new BitMartKline { Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList()
        });
    }

    public class BitMartTrading
    {
        private readonly string _key;
        public BitMartTrading(string key) { _key = key; }

        public Task<WebCallResult<BitMartResponse<BitMartPlacedOrder>>> PlaceOrderAsync(string symbol, BitMartSide side, BitMartTypeOrder type, decimal quantity, decimal? price = null,
            string clientOrderId = null, CancellationToken ct = default) => Map.Call(() => new BitMartPlacedOrder
        {
            OrderId = Map.V.PlaceOrder(_key, Map.Market, symbol, side == BitMartSide.Buy ? Side.Buy : Side.Sell, type == BitMartTypeOrder.MARKET ? OrderKind.Market : OrderKind.Limit,
                quantity, type == BitMartTypeOrder.MARKET ? null : price, clientOrderId, false).Id.ToString()
        });

        public Task<WebCallResult<BitMartResponse<bool>>> CancelOrderAsync(string symbol, string orderId = null, string clientOrderId = null, CancellationToken ct = default) =>
            Map.Call(() => Map.V.CancelOrder(_key, Map.Market, long.TryParse(orderId, out var id) ? id : null, clientOrderId) != null);
    }

    public class BitMartAccount
    {
        private readonly string _key;
        public BitMartAccount(string key) { _key = key; }

        public Task<WebCallResult<BitMartResponse<IEnumerable<BitMartOpenOrder>>>> GetOpenOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Map.Call<IEnumerable<BitMartOpenOrder>>(() => Map.V.GetOrders(_key, Map.Market, symbol, true).Select(Map.Open<BitMartOpenOrder>).ToList());

        public Task<WebCallResult<BitMartResponse<IEnumerable<BitMartHistoryOrderData>>>> GetHistoryOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Map.Call<IEnumerable<BitMartHistoryOrderData>>(() => Map.V.GetOrders(_key, Map.Market, symbol).Where(o => !o.IsOpen).Select(Map.Open<BitMartHistoryOrderData>).ToList());

        public Task<WebCallResult<BitMartResponse<IEnumerable<BitMartUserTradeData>>>> GetUserTradesAsync(string symbol = null, CancellationToken ct = default) =>
            Map.Call<IEnumerable<BitMartUserTradeData>>(() => Map.V.GetFills(_key, Map.Market, symbol).Select(f => new BitMartUserTradeData
            {
                TradeId = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Symbol = f.Symbol, Side = Map.Side(f.Side), Price = f.Price, Size = f.Quantity, UpdateTime = f.Time,
                IsMaker = f.IsMaker ? "maker" : "taker"
            }).ToList());

        public Task<WebCallResult<BitMartAccountResponse>> GetAccountInformationAsync(CancellationToken ct = default) => Rest.Call(() => new BitMartAccountResponse
        {
            Data = new BitMartWallets { Wallet = Map.V.GetBalances(_key).Select(b => new BitMartWallet { Currency = b.Asset, Available = b.Available, Frozen = b.Locked }).ToList() }
        });
    }

    public class BitMartSocketClient : BaseSocketClient
    {
        public BitMartSocketClient() : this(new BitMartSocketClientOptions()) { }
        /// <summary>
        /// Only the API key is taken from the socket options; other socket settings are ignored in
        /// this stub.
        /// </summary>
        public BitMartSocketClient(BitMartSocketClientOptions options)
        {
            SpotPublicStreams = new BitMartPublicStreams(this);
            SpotPrivateStreams = new BitMartPrivateStreams(this, options.ApiCredentials?.Key);
        }
        public BitMartPublicStreams SpotPublicStreams { get; }
        public BitMartPrivateStreams SpotPrivateStreams { get; }
    }

    public class BitMartPublicStreams
    {
        private readonly BaseSocketClient _client;
        public BitMartPublicStreams(BaseSocketClient client) { _client = client; }

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => { Map.V.Find(Map.Market, symbol); return topic(Map.Market, symbol); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<BitMartStreamData<BitMartStreamTrade>>> onData, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onData(new(new BitMartStreamData<BitMartStreamTrade>
            {
                Table = "spot/trade",
                Data = new() { new BitMartStreamTrade { Symbol = t.Symbol, Side = t.TakerSide == Side.Buy ? BitMartSideTrade.Buy : BitMartSideTrade.Sell, Price = t.Price, Size = t.Quantity } }
            }, "spot/trade") { Timestamp = t.Time }));

        public Task<CallResult<UpdateSubscription>> SubscribePartialBookDepthAsync(string symbol, int depth, Action<DataEvent<BitMartStreamData<BitMartStreamBook>>> onData, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onData(new(new BitMartStreamData<BitMartStreamBook>
            {
                Table = $"spot/depth{depth}",
                Data = new() { new BitMartStreamBook
                {
                    Symbol = b.Symbol, Bids = b.Bids.Take(depth).Select(l => new BitMartBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    Asks = b.Asks.Take(depth).Select(l => new BitMartBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                } }
            }, "spot/depth")));
    }

    public class BitMartPrivateStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _key;
        public BitMartPrivateStreams(BaseSocketClient client, string key) { _client = client; _key = key; }

        private Task<CallResult<UpdateSubscription>> OnAccount<T>(Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Map.V, () => { if (string.IsNullOrEmpty(_key)) throw new ExchangeException(91001, "API key is empty"); return topic(_key); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdateAsync(string symbol, Action<DataEvent<BitMartStreamData<BitMartOrder>>> onData, CancellationToken ct = default)
        {
            Map.V.Find(Map.Market, symbol);
            return OnAccount<Order>(Topics.Orders, o =>
            {
                if (o.Market != Map.Market || !o.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase)) return;
                var fill = o.LastTradeId == 0 ? null : Map.V.GetFills(_key, Map.Market, o.Symbol).LastOrDefault(f => f.OrderId == o.Id && f.TradeId == o.LastTradeId);
                onData(new(new BitMartStreamData<BitMartOrder>
                {
                    Table = "spot/user/order",
                    Data = new() { new BitMartOrder
                    {
                        OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = Map.Side(o.Side), Status = Map.Status(o.State), Price = o.Price, Size = o.Quantity,
                        FilledSize = o.QuantityFilled, LastFillPrice = o.LastFillPrice, LastFillCount = o.LastFillQuantity, TradeId = o.LastTradeId == 0 ? null : o.LastTradeId.ToString(),
                        ExecutionType = fill?.IsMaker == true ? BitMartExecutionType.Maker : BitMartExecutionType.Taker, Time = o.UpdateTime
                    } }
                }, "spot/user/order"));
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToBalanceUpdateAsync(Action<DataEvent<BitMartStreamData<BitMartBalanceUpdate>>> onData, CancellationToken ct = default) =>
            OnAccount<Balance>(Topics.Balances, b => onData(new(new BitMartStreamData<BitMartBalanceUpdate>
            {
                Table = "spot/user/balance",
                Data = new() { new BitMartBalanceUpdate { BalanceDetails = new() { new BitMartBalanceDetail { ChangeBalanceCurrency = b.Asset, AvailableVolume = b.Available, FrozenVolume = b.Locked } } } }
            }, "spot/user/balance")));
    }
}
