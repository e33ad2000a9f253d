// Stand-in for the Bybit.Net client library (V5 API): REST and socket clients served by the in-process stand-in exchange.
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;
using Bybit.Net.Objects;
using Bybit.Net.Objects.Internal;
using Bybit.Net.Objects.Models;
using Bybit.Net.Objects.Models.V5;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Bybit.Net.Clients
{
    internal static class Y
    {
        public static Venue Venue => Venue.Get("Bybit");

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(10003, "API key is invalid.") : key;

        /// <summary>
        /// Every category other than Spot maps to the one Linear market, so Inverse and Option
        /// calls read and trade the linear instruments, unlike Bybit, which keeps those categories
        /// apart.
        /// </summary>
        public static string Market(Category category) => category == Category.Spot ? "Spot" : "Linear";

        public static Category CategoryOf(string market) => market == "Spot" ? Category.Spot : Category.Linear;

        public static BybitResponse<T> List<T>(Category category, IEnumerable<T> items) => new() { Category = category, List = items.ToList() };

        public static OrderSideV5 Side(Side side) => side == StandInExchange.Side.Buy ? OrderSideV5.Buy : OrderSideV5.Sell;

        public static T Order<T>(Order o, T r) where T : BybitOrderV5
        {
            r.Category = CategoryOf(o.Market); r.Symbol = o.Symbol; r.OrderId = o.Id.ToString(); r.ClientOrderId = o.ClientOrderId; r.Side = Side(o.Side);
            r.OrderType = o.Kind == OrderKind.Limit ? OrderTypeV5.Limit : OrderTypeV5.Market;
            r.TimeInForce = o.PostOnly ? TimeInForce.PostOnly : o.Kind == OrderKind.Limit ? TimeInForce.GoodTillCanceled : TimeInForce.ImmediateOrCancel;
            r.Status = o.State switch
            {
                OrderState.PartiallyFilled => OrderStatusV5.PartiallyFilled,
                OrderState.Filled => OrderStatusV5.Filled,
                OrderState.Canceled => o.QuantityFilled > 0 ? OrderStatusV5.PartiallyFilledCanceled : OrderStatusV5.Cancelled,
                OrderState.Rejected => OrderStatusV5.Rejected,
                _ => OrderStatusV5.New
            };
            r.Price = o.Kind == OrderKind.Limit ? o.Price : null; r.Quantity = o.Quantity; r.QuantityFilled = o.QuantityFilled; r.AveragePrice = o.AveragePrice;
            // LastPriceOnCreated is read from the current ticker each time an order is mapped, not
            // stored when the order was made as at Bybit; PositionIdx is always one-way mode here.
            r.LastPriceOnCreated = Venue.GetTicker(o.Market, o.Symbol).LastPrice; r.PositionIdx = PositionIdxV5.OneWayMode;
            r.CreateTime = o.CreateTime; r.UpdateTime = o.UpdateTime;
            return r;
        }

        public static T Trade<T>(Fill f, T r) where T : BybitUserTradeV5
        {
            // A fill whose order is no longer in the account's order list is reported under the
            // Spot category.
            var market = Venue.GetOrders(f.Account).FirstOrDefault(o => o.Id == f.OrderId)?.Market ?? "Spot";
            r.Category = CategoryOf(market); r.Symbol = f.Symbol; r.OrderId = f.OrderId.ToString(); r.ClientOrderId = f.ClientOrderId; r.TradeId = f.TradeId.ToString();
            r.Side = Side(f.Side); r.Price = f.Price; r.Quantity = f.Quantity; r.Fee = f.Fee; r.IsMaker = f.IsMaker; r.Timestamp = f.Time;
            return r;
        }

        public static T Position<T>(Position p, T r) where T : BybitPositionV5
        {
            r.Category = CategoryOf(p.Market); r.Symbol = p.Symbol; r.Side = p.Quantity > 0 ? PositionSideV5.Buy : p.Quantity < 0 ? PositionSideV5.Sell : PositionSideV5.None;
            r.Quantity = Math.Abs(p.Quantity); r.AveragePrice = p.EntryPrice; r.RealizedPnl = p.RealizedPnl; r.PositionIdx = PositionIdxV5.OneWayMode; r.UpdateTime = p.UpdateTime;
            return r;
        }

        public static BybitBalanceV5 Balance(AccountTypeV5 type, IEnumerable<Balance> balances) => new()
        {
            AccountType = type, TotalEquity = null,
            Assets = balances.Select(b => new BybitAssetBalance { Asset = b.Asset, WalletBalance = b.Total, Locked = b.Locked, AvailableToWithdraw = b.Available, Equity = b.Total }).ToList()
        };

        public static TimeSpan Span(KlineIntervalV5 interval) => interval switch
        {
            KlineIntervalV5.OneMinute => TimeSpan.FromMinutes(1), KlineIntervalV5.ThreeMinutes => TimeSpan.FromMinutes(3), KlineIntervalV5.FiveMinutes => TimeSpan.FromMinutes(5),
            KlineIntervalV5.FifteenMinutes => TimeSpan.FromMinutes(15), KlineIntervalV5.ThirtyMinutes => TimeSpan.FromMinutes(30), KlineIntervalV5.OneHour => TimeSpan.FromHours(1),
            KlineIntervalV5.TwoHours => TimeSpan.FromHours(2), KlineIntervalV5.FourHours => TimeSpan.FromHours(4), KlineIntervalV5.SixHours => TimeSpan.FromHours(6),
            KlineIntervalV5.TwelveHours => TimeSpan.FromHours(12), KlineIntervalV5.OneDay => TimeSpan.FromDays(1), KlineIntervalV5.OneWeek => TimeSpan.FromDays(7),
            _ => TimeSpan.FromDays(30)
        };
    }

    public class BybitRestClient
    {
        public BybitRestClient() : this(new BybitClientOptions()) { }
        public BybitRestClient(BybitClientOptions options) { V5Api = new BybitRestClientApi(options.ApiCredentials?.Key); }
        public BybitRestClientApi V5Api { get; }
    }

    public class BybitRestClientApi
    {
        public BybitRestClientApi(string key) { Trading = new(key); Account = new(key); }
        public BybitRestClientApiExchangeData ExchangeData { get; } = new();
        public BybitRestClientApiTrading Trading { get; }
        public BybitRestClientApiAccount Account { get; }
    }

    public class BybitRestClientApiExchangeData
    {
        private static T Symbol<T>(Instrument i, T s) where T : BybitSpotSymbol
        {
            // Status is always Trading here, whatever the instrument's state.
            s.Name = i.Symbol; s.BaseAsset = i.Base; s.QuoteAsset = i.Quote; s.Status = SymbolStatusV5.Trading;
            s.PriceFilter = new BybitPriceFilter { TickSize = i.TickSize };
            s.LotSizeFilter = new BybitLotSizeFilter { BasePrecision = i.LotSize, QuantityStep = i.LotSize, MinOrderQuantity = i.MinQuantity, MaxOrderQuantity = i.MaxQuantity };
            return s;
        }

        /// <summary>
        /// Every method in this stub ignores its CancellationToken, unlike the library, which
        /// passes it on to the HTTP call or subscription.
        /// </summary>
        public Task<WebCallResult<BybitResponse<BybitSpotSymbol>>> GetSpotSymbolsAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(Category.Spot, Y.Venue.GetInstruments("Spot").Where(i => symbol == null || i.Symbol == symbol).Select(i => Symbol(i, new BybitSpotSymbol()))));

        public Task<WebCallResult<BybitResponse<BybitLinearInverseSymbol>>> GetLinearInverseSymbolsAsync(Category category, string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(category, Y.Venue.GetInstruments(Y.Market(category)).Where(i => symbol == null || i.Symbol == symbol)
                .Select(i => { var s = Symbol(i, new BybitLinearInverseSymbol()); s.SettleAsset = i.Quote; return s; })));

        public Task<WebCallResult<BybitResponse<BybitKlineV5>>> GetKlinesAsync(Category category, string symbol, KlineIntervalV5 interval, DateTime? startTime = null,
            DateTime? endTime = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(category, Y.Venue.GetKlines(Y.Market(category), symbol, Y.Span(interval), startTime, endTime, int.MaxValue)
                .OrderByDescending(k => k.OpenTime).Take(limit ?? 200)
                .Select(k => new BybitKlineV5 { StartTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume })));

        public Task<WebCallResult<BybitOrderbook>> GetOrderbookAsync(Category category, string symbol, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => BybitSocketClientApi.Book(Y.Venue.GetOrderBook(Y.Market(category), symbol, limit ?? 25), limit ?? 25));
    }

    public class BybitRestClientApiTrading
    {
        private readonly string _key;
        public BybitRestClientApiTrading(string key) { _key = key; }

        /// <summary>
        /// positionIdx and reduceOnly are ignored, and of the time-in-force values only PostOnly
        /// reaches the exchange, so a FillOrKill or ImmediateOrCancel limit order rests like a
        /// GoodTillCanceled one; Bybit honours each of these.
        /// </summary>
        public Task<WebCallResult<BybitOrderV5>> PlaceOrderAsync(Category category, string symbol, OrderSideV5 side, NewOrderTypeV5 type, decimal quantity,
            decimal? price = null, TimeInForce? timeInForce = null, string clientOrderId = null, PositionIdxV5? positionIdx = null, bool? reduceOnly = null,
            CancellationToken ct = default) =>
            Rest.Call(() => Y.Order(Y.Venue.PlaceOrder(Y.Account(_key), Y.Market(category), symbol, side == OrderSideV5.Buy ? Side.Buy : Side.Sell,
                type == NewOrderTypeV5.Limit ? OrderKind.Limit : OrderKind.Market, quantity, type == NewOrderTypeV5.Limit ? price : null, clientOrderId,
                timeInForce == TimeInForce.PostOnly), new BybitOrderV5()));

        /// <summary>
        /// The symbol argument is ignored, and an orderId that does not parse as a number leaves
        /// only clientOrderId to find the order, whereas Bybit looks the order up within the given
        /// symbol.
        /// </summary>
        public Task<WebCallResult<BybitOrderV5>> CancelOrderAsync(Category category, string symbol, string orderId = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.Order(Y.Venue.CancelOrder(Y.Account(_key), Y.Market(category), long.TryParse(orderId, out var id) ? id : null, clientOrderId), new BybitOrderV5()));

        /// <summary>Open orders ("realtime").</summary>
        public Task<WebCallResult<BybitResponse<BybitOrderV5>>> GetOrdersAsync(Category category, string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(category, Y.Venue.GetOrders(Y.Account(_key), Y.Market(category), symbol, true).OrderByDescending(o => o.CreateTime).Take(limit ?? 50)
                .Select(o => Y.Order(o, new BybitOrderV5()))));

        public Task<WebCallResult<BybitResponse<BybitOrderV5>>> GetOrderHistoryAsync(Category category, string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(category, Y.Venue.GetOrders(Y.Account(_key), Y.Market(category), symbol).Where(o => !o.IsOpen).OrderByDescending(o => o.UpdateTime).Take(limit ?? 50)
                .Select(o => Y.Order(o, new BybitOrderV5()))));

        public Task<WebCallResult<BybitResponse<BybitUserTradeV5>>> GetUserTradesAsync(Category category, string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(category, Y.Venue.GetFills(Y.Account(_key), Y.Market(category), symbol).OrderByDescending(f => f.Time).Take(limit ?? 50)
                .Select(f => Y.Trade(f, new BybitUserTradeV5()))));

        public Task<WebCallResult<BybitResponse<BybitPositionV5>>> GetPositionsAsync(Category category, string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => Y.List(category, Y.Venue.GetPositions(Y.Account(_key), Y.Market(category)).Where(p => symbol == null || p.Symbol == symbol)
                .Select(p => Y.Position(p, new BybitPositionV5()))));
    }

    public class BybitRestClientApiAccount
    {
        private readonly string _key;
        public BybitRestClientApiAccount(string key) { _key = key; }

        /// <summary>The account's wallet; every account type shows the same wallet of the stand-in exchange.</summary>
        public Task<WebCallResult<BybitResponse<BybitBalanceV5>>> GetBalancesAsync(AccountTypeV5 accountType, string asset = null, CancellationToken ct = default) =>
            Rest.Call(() => new BybitResponse<BybitBalanceV5>
            {
                List = new[] { Y.Balance(accountType, Y.Venue.GetBalances(Y.Account(_key)).Where(b => asset == null || b.Asset == asset)) }
            });

        /// <summary>
        /// The tag argument is ignored here, while the library sends it with the withdrawal.
        /// </summary>
        public Task<WebCallResult<BybitId>> WithdrawAsync(string asset, string network, string toAddress, decimal quantity, string tag = null, CancellationToken ct = default) =>
            Rest.Call(() => new BybitId { Id = Y.Venue.Withdraw(Y.Account(_key), asset, network, toAddress, quantity).Id });

        public Task<WebCallResult<BybitDepositAddressV5>> GetDepositAddressAsync(string asset, string network = null, CancellationToken ct = default) =>
            Rest.Call(() => new BybitDepositAddressV5
            {
                Asset = asset,
                Networks = Y.Venue.GetNetworks(asset).Where(n => network == null || n.Network == network)
                    .Select(n => new BybitDepositAddressNetwork { Network = n.Network, DepositAddress = Y.Venue.GetDepositAddress(Y.Account(_key), asset, n.Network) }).ToList()
            });

        public Task<WebCallResult<BybitResponse<BybitWithdrawal>>> GetWithdrawalsAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call(() => new BybitResponse<BybitWithdrawal>
            {
                List = Y.Venue.GetWithdrawals(Y.Account(_key)).Where(w => asset == null || w.Asset == asset).Select(w => new BybitWithdrawal
                {
                    WithdrawId = w.Id, Asset = w.Asset, Network = w.Network, ToAddress = w.Address, Quantity = w.Quantity, Fee = w.Fee, CreateTime = w.Time
                }).ToList()
            });

        // the stand-in exchange takes no deposits: an account's deposit list stays empty
        public Task<WebCallResult<BybitResponse<BybitDeposit>>> GetDepositsAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call(() => { Y.Account(_key); return new BybitResponse<BybitDeposit> { List = new List<BybitDeposit>() }; });

        public Task<WebCallResult<IEnumerable<BybitUserAssetInfo>>> GetAssetInfoAsync(string asset = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                Y.Account(_key);
                // Every network is reported open for both deposits and withdrawals, unlike Bybit,
                // which gives each chain's own status.
                return (IEnumerable<BybitUserAssetInfo>)Y.Venue.GetNetworks(asset).GroupBy(n => n.Asset).Select(g => new BybitUserAssetInfo
                {
                    Asset = g.Key, Name = g.Key,
                    Networks = g.Select(n => new BybitUserAssetNetwork
                    {
                        Network = n.Network, NetworkDeposit = true, NetworkWithdraw = true, MinDeposit = n.MinDeposit, MinWithdraw = n.MinWithdraw, WithdrawFee = n.WithdrawFee
                    }).ToList()
                }).ToList();
            });
    }

    public class BybitSocketClient : BaseSocketClient
    {
        public BybitSocketClient() : this(new BybitSocketClientOptions()) { }

        public BybitSocketClient(BybitSocketClientOptions options)
        {
            V5SpotApi = new BybitSocketClientApi(this, Category.Spot, null);
            V5LinearApi = new BybitSocketClientApi(this, Category.Linear, null);
            V5PrivateApi = new BybitSocketClientApi(this, Category.Spot, options.ApiCredentials?.Key);
        }

        public BybitSocketClientApi V5SpotApi { get; }
        public BybitSocketClientApi V5LinearApi { get; }
        public BybitSocketClientApi V5PrivateApi { get; }
    }

    public class BybitSocketClientApi
    {
        private readonly BaseSocketClient _client;
        private readonly Category _category;
        private readonly string _key;
        public BybitSocketClientApi(BaseSocketClient client, Category category, string key) { _client = client; _category = category; _key = key; }

        internal static BybitOrderbook Book(StandInExchange.OrderBook b, int depth) => new()
        {
            Symbol = b.Symbol, UpdateId = b.Sequence, Timestamp = b.Time,
            Bids = b.Bids.Take(depth).Select(l => new BybitOrderbookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
            Asks = b.Asks.Take(depth).Select(l => new BybitOrderbookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
        };

        private Task<CallResult<UpdateSubscription>> Public<T>(string symbol, Func<string, string, string> topic, string name, Action<T> handler) =>
            Streams.Subscribe(_client, Y.Venue, () => { Y.Venue.Find(Y.Market(_category), symbol); return topic(Y.Market(_category), symbol); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<BybitLinearTickerUpdateV5>> handler, CancellationToken ct = default) =>
            Public<Ticker>(symbol, Topics.Ticker, "tickers", t => handler(new DataEvent<BybitLinearTickerUpdateV5>(new BybitLinearTickerUpdateV5
            {
                Symbol = t.Symbol, LastPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice, HighPrice24h = t.HighPrice, LowPrice24h = t.LowPrice,
                PrevPrice24h = t.OpenPrice, Volume24h = t.Volume, FundingRate = _category == Category.Spot ? null : t.FundingRate
            }, "tickers." + symbol)));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<IEnumerable<BybitTradeV5>>> handler, CancellationToken ct = default) =>
            Public<PublicTrade>(symbol, Topics.Trades, "publicTrade", t => handler(new DataEvent<IEnumerable<BybitTradeV5>>(new[]
            {
                new BybitTradeV5 { TradeId = t.Id.ToString(), Symbol = t.Symbol, Price = t.Price, Quantity = t.Quantity, Side = Y.Side(t.TakerSide), Timestamp = t.Time }
            }, "publicTrade." + symbol)));

        /// <summary>First a snapshot of the top depth, then the changed levels (size 0 = level gone).</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderbookUpdatesAsync(string symbol, int depth, Action<DataEvent<BybitOrderbook>> handler, CancellationToken ct = default)
        {
            var diff = new BookDiff();
            var first = true;
            return Public<StandInExchange.OrderBook>(symbol, Topics.Book, "orderbook", b =>
            {
                var (bids, asks) = diff.Next(b, depth);
                var book = new BybitOrderbook
                {
                    Symbol = b.Symbol, UpdateId = b.Sequence, Timestamp = b.Time,
                    Bids = bids.Select(l => new BybitOrderbookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    Asks = asks.Select(l => new BybitOrderbookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
                };
                handler(new DataEvent<BybitOrderbook>(book, $"orderbook.{depth}.{symbol}", !first));
                first = false;
            });
        }

        private Task<CallResult<UpdateSubscription>> Private<T>(Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, Y.Venue, () => topic(Y.Account(_key)), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<IEnumerable<BybitOrderUpdateV5>>> handler, CancellationToken ct = default) =>
            Private<Order>(Topics.Orders, o => handler(new DataEvent<IEnumerable<BybitOrderUpdateV5>>(new[] { Y.Order(o, new BybitOrderUpdateV5()) }, "order")));

        public Task<CallResult<UpdateSubscription>> SubscribeToUserTradeUpdatesAsync(Action<DataEvent<IEnumerable<BybitUserTradeUpdateV5>>> handler, CancellationToken ct = default) =>
            Private<Fill>(Topics.Fills, f => handler(new DataEvent<IEnumerable<BybitUserTradeUpdateV5>>(new[] { Y.Trade(f, new BybitUserTradeUpdateV5()) }, "execution")));

        public Task<CallResult<UpdateSubscription>> SubscribeToWalletUpdatesAsync(Action<DataEvent<IEnumerable<BybitBalanceV5>>> handler, CancellationToken ct = default) =>
            Private<Balance>(Topics.Balances, b => handler(new DataEvent<IEnumerable<BybitBalanceV5>>(new[] { Y.Balance(AccountTypeV5.Unified, new[] { b }) }, "wallet")));

        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(Action<DataEvent<IEnumerable<BybitPositionUpdateV5>>> handler, CancellationToken ct = default) =>
            Private<Position>(Topics.Positions, p => handler(new DataEvent<IEnumerable<BybitPositionUpdateV5>>(new[] { Y.Position(p, new BybitPositionUpdateV5()) }, "position")));
    }
}
