// Stand-in for the Mexc client library: spot REST and streams, futures contracts and streams, served by the in-process stand-in exchange.
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Mexc.Mexc.Net.Clients;
using Mexc.Mexc.Net.Enums;
using Mexc.Mexc.Net.Interfaces.Clients.SpotApi;
using Mexc.Mexc.Net.Objects.Models.Futures;
using Mexc.Mexc.Net.Objects.Models.Spot;
using Mexc.Net.Clients;
using Mexc.Net.Mexc.Mexc.Net.Objects;
using Mexc.Net.Objects.Models.Futures;
using Mexc.Net.Objects.Models.Spot;
using Mexc.Net.Objects.Models.Spot.Socket;
using StandInExchange;

namespace Mexc.Mexc.Net.Clients
{
    internal static class M
    {
        public const string Spot = "Spot", Future = "Future";

        public static Venue Venue => Venue.Get("Mexc");

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(400, "Api key info invalid") : key;

        public static MexcDirection Direction(Side side) => side == Side.Buy ? MexcDirection.Buy : MexcDirection.Sell;

        public static MexcOrderStatus Status(Order o) => o.State switch
        {
            OrderState.PartiallyFilled => MexcOrderStatus.PartiallyFilled,
            OrderState.Filled => MexcOrderStatus.Filled,
            OrderState.Canceled => o.QuantityFilled > 0 ? MexcOrderStatus.PartiallyCanceled : MexcOrderStatus.Canceled,
            _ => MexcOrderStatus.New
        };

        public static MexcOrder Order(Order o) => new()
        {
            Symbol = o.Symbol, OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Price = o.Price, OriginalQuantity = o.Quantity,
            ExecutedQuantity = o.QuantityFilled, Status = Status(o), Side = Direction(o.Side), Time = o.CreateTime
        };

        /// <summary>
        /// Any interval this switch does not name falls back to one minute, and OneMonth becomes a
        /// flat 30 days. The real exchange returns candles for the interval that was asked for.
        /// </summary>
        public static TimeSpan Span(MexcKlineInterval interval) => interval switch
        {
            MexcKlineInterval.FiveMinutes => TimeSpan.FromMinutes(5), MexcKlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15),
            MexcKlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30), MexcKlineInterval.OneHour => TimeSpan.FromHours(1),
            MexcKlineInterval.FourHours => TimeSpan.FromHours(4), MexcKlineInterval.OneDay => TimeSpan.FromDays(1),
            MexcKlineInterval.OneMonth => TimeSpan.FromDays(30), _ => TimeSpan.FromMinutes(1)
        };

        public static DataEvent<MexcStreamUpdate<T>> SpotEvent<T>(string channel, string symbol, DateTime time, T data) =>
            new(new MexcStreamUpdate<T> { Channel = channel, Symbol = symbol, EventTime = time, Data = data }, channel + "@" + symbol);

        public static DataEvent<MexcFutureStreamUpdate<T>> FuturesEvent<T>(string channel, string symbol, DateTime time, T data) =>
            new(new MexcFutureStreamUpdate<T> { Channel = channel, Symbol = symbol, Time = time, Data = data }, channel + "@" + symbol);
    }

    public class MexcClient
    {
        /// <summary>
        /// Only the key of the credentials is read, and the secret is never used, so nothing is
        /// signed. The real client signs private requests with the secret.
        /// </summary>
        public MexcClient(MexcClientOptions options) { SpotApi = new MexcClientSpotApi(options.ApiCredentials?.Key); }
        public MexcClientSpotApi SpotApi { get; }
        public MexcClientFutureApi FutureApi { get; } = new();
    }

    public class MexcSocketClient : BaseSocketClient
    {
        /// <summary>
        /// The options are ignored in this stub. The real socket client takes its credentials and
        /// addresses from them.
        /// </summary>
        public MexcSocketClient(MexcSocketClientOptions options) { SpotStreams = new(this); FuturesStreams = new(this); }
        public MexcSocketClientSpotStreams SpotStreams { get; }
        public MexcSocketClientFuturesStreams FuturesStreams { get; }
    }
}

namespace Mexc.Mexc.Net.Interfaces.Clients.SpotApi
{
    public class MexcClientSpotApi
    {
        public MexcClientSpotApi(string key) { Account = new(key); Trading = new(key); }
        public MexcClientSpotApiExchangeData ExchangeData { get; } = new();
        public MexcClientSpotApiAccount Account { get; }
        public MexcClientSpotApiTrading Trading { get; }
    }

    public class MexcClientSpotApiExchangeData
    {
        /// <summary>
        /// No method of these stub clients ever reads the cancellation token. The real library
        /// passes it on to the HTTP or socket call, so cancelling can stop a request there.
        /// </summary>
        public Task<WebCallResult<MexcExchangeInfo>> GetExchangeInfoAsync(CancellationToken ct = default) =>
            Rest.Call(() => new MexcExchangeInfo
            {
                Symbols = M.Venue.GetInstruments(M.Spot).Select(i => new MexcSymbol
                {
                    Symbol = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, BaseAssetPrecision = i.QuantityDecimals, QuotePrecision = i.PriceDecimals, IsSpotTradingAllowed = true
                }).ToList()
            });

        public Task<WebCallResult<IEnumerable<MexcSpotKline>>> GetKlinesAsync(string symbol, MexcKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcSpotKline>>(() => M.Venue.GetKlines(M.Spot, symbol, M.Span(interval), startTime, endTime, limit ?? 500).Select(k => new MexcSpotKline
            {
                OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume
            }).ToList());
    }

    public class MexcClientSpotApiAccount
    {
        private readonly string _key;
        public MexcClientSpotApiAccount(string key) { _key = key; }

        public Task<WebCallResult<MexcAccountInformation>> GetAccountInformationAsync(CancellationToken ct = default) =>
            Rest.Call(() => new MexcAccountInformation
            {
                Balances = M.Venue.GetBalances(M.Account(_key)).Select(b => new MexcAccountBalance { Asset = b.Asset, Free = b.Available, Locked = b.Locked }).ToList()
            });

        public Task<WebCallResult<IEnumerable<MexcOrder>>> GetOpenOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcOrder>>(() => M.Venue.GetOrders(M.Account(_key), M.Spot, symbol, true).Select(M.Order).ToList());

        public Task<WebCallResult<IEnumerable<MexcOrder>>> GetAllOrdersAsync(string symbol, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcOrder>>(() => M.Venue.GetOrders(M.Account(_key), M.Spot, symbol).Select(M.Order).ToList());

        public Task<WebCallResult<IEnumerable<MexcDeal>>> GetUserTradesAsync(string symbol, string orderId = null, DateTime? startTime = null, DateTime? endTime = null,
            long? fromId = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcDeal>>(() => M.Venue.GetFills(M.Account(_key), M.Spot, symbol)
                .Where(f => (orderId == null || f.OrderId.ToString() == orderId) && (startTime == null || f.Time >= startTime) && (endTime == null || f.Time <= endTime)
                    && (fromId == null || f.TradeId >= fromId))
                .OrderByDescending(f => f.Time).Take(limit ?? 500)
                .Select(f => new MexcDeal
                {
                    Symbol = f.Symbol, Id = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Price = f.Price, Quantity = f.Quantity, IsBuyer = f.Side == Side.Buy,
                    IsMaker = f.IsMaker, Time = f.Time
                }).ToList());

        /// <summary>
        /// memo, withdrawOrderId and remark are ignored in this stub, and coin is used only when
        /// asset is null. The real client sends each of them to the exchange.
        /// </summary>
        public Task<WebCallResult<MexcWithdrawId>> WithdrawAsync(string asset, string address, decimal quantity, string coin = null, string network = null, string memo = null,
            string withdrawOrderId = null, string remark = null, CancellationToken ct = default) =>
            Rest.Call(() => new MexcWithdrawId { Id = M.Venue.Withdraw(M.Account(_key), asset ?? coin, network, address, quantity).Id });

        public Task<WebCallResult<IEnumerable<MexcWithdrawal>>> GetWithdrawHistoryAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcWithdrawal>>(() => M.Venue.GetWithdrawals(M.Account(_key)).Where(w => asset == null || w.Asset == asset)
                .Select(w => new MexcWithdrawal { Id = w.Id, Asset = w.Asset, Network = w.Network, Address = w.Address, Quantity = w.Quantity }).ToList());

        /// <summary>The stand-in venue takes no deposits, so the history holds none.</summary>
        public Task<WebCallResult<IEnumerable<MexcDeposit>>> GetDepositHistoryAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcDeposit>>(() => { M.Account(_key); return new List<MexcDeposit>(); });

        /// <summary>The account's address on each network of the asset (or on the one network given).</summary>
        public Task<WebCallResult<IEnumerable<MexcDepositAddress>>> GetDepositAddressesAsync(string asset, string network = null, CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcDepositAddress>>(() => M.Venue.GetNetworks(asset).Where(n => network == null || n.Network == network)
                .Select(n => new MexcDepositAddress { Asset = n.Asset, Network = n.Network, Address = M.Venue.GetDepositAddress(M.Account(_key), n.Asset, n.Network) }).ToList());

        public Task<WebCallResult<IEnumerable<MexcUserAsset>>> GetUserAssetsAsync(CancellationToken ct = default) =>
            Rest.Call<IEnumerable<MexcUserAsset>>(() =>
            {
                M.Account(_key);
                return M.Venue.GetNetworks().GroupBy(n => n.Asset).Select(g => new MexcUserAsset
                {
                    Asset = g.Key,
                    Networks = g.Select(n => new MexcUserAssetNetwork
                    {
                        Network = n.Network, DepositEnabled = true, WithdrawEnabled = true, WithdrawMin = n.MinWithdraw, WithdrawFee = n.WithdrawFee
                    }).ToList()
                }).ToList();
            });

        public Task<WebCallResult<MexcListenKey>> StartUserStreamAsync(CancellationToken ct = default) =>
            Rest.Call(() => new MexcListenKey { ListenKey = M.Venue.StartUserStream(M.Account(_key)) });

        public Task<WebCallResult<MexcListenKey>> KeepAliveUserStreamAsync(string listenKey, CancellationToken ct = default) =>
            Rest.Call(() => M.Venue.KeepAliveUserStream(listenKey) ? new MexcListenKey { ListenKey = listenKey } : throw new ExchangeException(-1125, "This listenKey does not exist"));

        public Task<WebCallResult<MexcListenKey>> StopUserStreamAsync(string listenKey, CancellationToken ct = default) =>
            Rest.Call(() => M.Venue.StopUserStream(listenKey) ? new MexcListenKey { ListenKey = listenKey } : throw new ExchangeException(-1125, "This listenKey does not exist"));
    }

    public class MexcClientSpotApiTrading
    {
        private readonly string _key;
        public MexcClientSpotApiTrading(string key) { _key = key; }

        /// <summary>LimitMaker is refused when it would match at once.</summary>
        public Task<WebCallResult<MexcPlaceOrder>> PlaceOrderAsync(string symbol, MexcDirection side, MexcOrderType type, decimal? quantity = null, decimal? quoteQuantity = null,
            decimal? price = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                // Every order is placed as a limit order: type only decides the post-only flag
                // through LimitMaker, quoteQuantity is ignored, and a null quantity becomes 0. The
                // real client sends the order type and the quote quantity as given, so a Market
                // order is a market order there.
                var o = M.Venue.PlaceOrder(M.Account(_key), M.Spot, symbol, side == MexcDirection.Buy ? Side.Buy : Side.Sell, OrderKind.Limit, quantity ?? 0, price,
                    clientOrderId, type == MexcOrderType.LimitMaker);
                return new MexcPlaceOrder { Symbol = o.Symbol, OrderId = o.Id.ToString() };
            });

        /// <summary>Cancels by exchange order id or, when that is null, by the client order id.</summary>
        public Task<WebCallResult<MexcCancelOrder>> CancelOrderAsync(string symbol, string orderId = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var o = M.Venue.CancelOrder(M.Account(_key), M.Spot, long.TryParse(orderId, out var id) ? id : null, clientOrderId);
                return new MexcCancelOrder { Symbol = o.Symbol, OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId };
            });
    }

    public class MexcSocketClientSpotStreams
    {
        private readonly BaseSocketClient _client;
        public MexcSocketClientSpotStreams(BaseSocketClient client) { _client = client; }

        private Task<CallResult<UpdateSubscription>> Public<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, M.Venue, () => { M.Venue.Find(M.Spot, symbol); return topic(M.Spot, symbol); }, handler);

        private Task<CallResult<UpdateSubscription>> Private<T>(string listenKey, Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, M.Venue, () => topic(M.Venue.AccountOfListenKey(listenKey)), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<MexcStreamUpdate<MexcDealsData>>> onData, CancellationToken ct = default) =>
            Public<PublicTrade>(symbol, Topics.Trades, t => onData(M.SpotEvent("spot@public.deals.v3.api", t.Symbol, t.Time, new MexcDealsData
            {
                Deals = new[] { new MexcDealData { Price = t.Price, Volume = t.Quantity, TradeType = t.TakerSide == Side.Buy ? 1 : 2, Time = t.Time } }
            })));

        /// <summary>The top <paramref name="depth"/> levels of each side after every change of the book.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribePartialBookDepthAsync(string symbol, int depth, Action<DataEvent<MexcStreamUpdate<MexcPartialDepth>>> onData,
            CancellationToken ct = default) =>
            Public<StandInExchange.OrderBook>(symbol, Topics.Book, b => onData(M.SpotEvent("spot@public.limit.depth.v3.api", b.Symbol, b.Time, new MexcPartialDepth
            {
                Asks = b.Asks.Take(depth).Select(l => new MexcDepthEntry { Price = l.Price, Volume = l.Quantity }).ToList(),
                Bids = b.Bids.Take(depth).Select(l => new MexcDepthEntry { Price = l.Price, Volume = l.Quantity }).ToList()
            })));

        public Task<CallResult<UpdateSubscription>> SubscribeOrderUpdateAsync(string listenKey, Action<DataEvent<MexcOrderUpdateStream>> onData, CancellationToken ct = default) =>
            Private<Order>(listenKey, Topics.Orders, o => onData(new(new MexcOrderUpdateStream
            {
                Symbol = o.Symbol, UpdateTime = o.UpdateTime,
                OrderUpdate = new MexcOrderUpdate
                {
                    OrderId = o.Id.ToString(), ClientOrderId = o.ClientOrderId, Direction = M.Direction(o.Side), OrderStatus = M.Status(o), Price = o.Price,
                    Quantity = o.Quantity, RemainQuantity = o.Remaining, CreateTime = o.CreateTime
                }
            }, "spot@private.orders.v3.api")));

        public Task<CallResult<UpdateSubscription>> SubscribeAccountDealsUpdateAsync(string listenKey, Action<DataEvent<MexcDealsUpdateStream>> onData, CancellationToken ct = default) =>
            Private<Fill>(listenKey, Topics.Fills, f => onData(new(new MexcDealsUpdateStream
            {
                Symbol = f.Symbol, UpdateTime = f.Time,
                DealUpdate = new MexcDealUpdate
                {
                    TradeId = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), Direction = M.Direction(f.Side), Price = f.Price, Quantity = f.Quantity,
                    MakerOrTaker = f.IsMaker ? 1 : 0, DealTime = f.Time
                }
            }, "spot@private.deals.v3.api")));

        public Task<CallResult<UpdateSubscription>> SubscribeAccountUpdateAsync(string listenKey, Action<DataEvent<MexcAccountUpdateStream>> onData, CancellationToken ct = default) =>
            Private<Balance>(listenKey, Topics.Balances, b => onData(new(new MexcAccountUpdateStream
            {
                AccountUpdate = new MexcAccountUpdate { Asset = b.Asset, FreeBalance = b.Available, FrozenBalance = b.Locked }
            }, "spot@private.account.v3.api")));
    }
}

namespace Mexc.Net.Clients
{
    public class MexcClientFutureApi
    {
        public MexcClientFutureApiExchangeData ExchangeData { get; } = new();
    }

    public class MexcClientFutureApiExchangeData
    {
        public Task<WebCallResult<MexcFutureExchangeInfo>> GetExchangeInfoAsync(CancellationToken ct = default) =>
            Rest.Call(() => new MexcFutureExchangeInfo
            {
                Data = M.Venue.GetInstruments(M.Future).Select(i => new MexcFutureContract
                {
                    Symbol = i.Symbol, BaseCoin = i.Base, QuoteCoin = i.Quote, PriceScale = i.PriceDecimals, PriceUnit = i.TickSize, AmountScale = i.QuantityDecimals
                }).ToList()
            });
    }

    public class MexcSocketClientFuturesStreams
    {
        private readonly BaseSocketClient _client;
        public MexcSocketClientFuturesStreams(BaseSocketClient client) { _client = client; }

        private Task<CallResult<UpdateSubscription>> Public<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, M.Venue, () => { M.Venue.Find(M.Future, symbol); return topic(M.Future, symbol); }, handler);

        /// <summary>
        /// Funding updates here are built from the ticker topic, which gives one update for each
        /// ticker change, while the real client subscribes to the exchange's own funding channel.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToFundingAsync(string symbol, Action<DataEvent<MexcFundingUpdate>> onData, CancellationToken ct = default) =>
            Public<Ticker>(symbol, Topics.Ticker, t => onData(new(new MexcFundingUpdate
            {
                Channel = "push.funding.rate", Funding = new MexcFundingRate { Symbol = t.Symbol, Funding = t.FundingRate }
            }, "push.funding.rate@" + symbol)));

        /// <summary>Each deal with its taker's side: a buy as PlusBuyMinusDealOpen, a sell as Sell.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTradeAsync(string symbol, Action<DataEvent<MexcFutureStreamUpdate<MexcFutureTrade>>> onData, CancellationToken ct = default) =>
            Public<PublicTrade>(symbol, Topics.Trades, t => onData(M.FuturesEvent("push.deal", t.Symbol, t.Time, new MexcFutureTrade
            {
                Price = t.Price, Volume = t.Quantity, Direction = t.TakerSide == Side.Buy ? MexcDirection.PlusBuyMinusDealOpen : MexcDirection.Sell, Time = t.Time
            })));

        /// <summary>The top 20 levels of each side after every change of the book.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribePartialBookDepthAsync(string symbol, Action<DataEvent<MexcFutureStreamUpdate<MexcFutureDepth>>> onData,
            CancellationToken ct = default) =>
            Public<StandInExchange.OrderBook>(symbol, Topics.Book, b => onData(M.FuturesEvent("push.depth.full", b.Symbol, b.Time, new MexcFutureDepth
            {
                Asks = b.Asks.Take(20).Select(l => new MexcFutureDepthEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Bids = b.Bids.Take(20).Select(l => new MexcFutureDepthEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            })));
    }
}
