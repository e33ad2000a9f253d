// Stand-in for the Huobi.Net client library: spot and futures REST and socket clients served by the in-process stand-in exchange.
using CryptoCon.Huobi.Huobi.Net.Objects.Models;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Huobi.Net.Enums;
using Huobi.Net.Objects;
using Huobi.Net.Objects.Models;
using Huobi.Net.Objects.Models.Socket;
using StandInExchange;
using OrderState = Huobi.Net.Enums.OrderState;

namespace Huobi.Net.Clients
{
    internal static class H
    {
        public static Venue Venue => Venue.Get("Huobi");

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(2002, "The user's account doesn't exist.") : key;

        /// <summary>The spot account id of a key: the same number on every call.</summary>
        public static long AccountId(string key) => Math.Abs((long)Account(key).GetHashCode()) + 1;

        public static Side Side(OrderSide side) => side == OrderSide.Buy ? StandInExchange.Side.Buy : StandInExchange.Side.Sell;

        public static string Direction(Side side) => side == StandInExchange.Side.Buy ? "buy" : "sell";

        public static string TypeText(Order o) => $"{Direction(o.Side)}-{(o.Kind == OrderKind.Market ? "market" : o.PostOnly ? "limit-maker" : "limit")}";

        public static OrderState State(Order o) => o.State switch
        {
            StandInExchange.OrderState.PartiallyFilled => OrderState.PartiallyFilled,
            StandInExchange.OrderState.Filled => OrderState.Filled,
            StandInExchange.OrderState.Canceled or StandInExchange.OrderState.Rejected => o.QuantityFilled > 0 ? OrderState.PartiallyCanceled : OrderState.Canceled,
            _ => OrderState.New
        };

        /// <summary>Futures order state codes: 3 submitted, 4 part filled, 5 part filled then cancelled, 6 filled, 7 cancelled.</summary>
        public static int Status(Order o) => o.State switch
        {
            StandInExchange.OrderState.New => 3,
            StandInExchange.OrderState.PartiallyFilled => 4,
            StandInExchange.OrderState.Filled => 6,
            _ => o.QuantityFilled > 0 ? 5 : 7
        };

        public static long Ms(DateTime t) => new DateTimeOffset(DateTime.SpecifyKind(t, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

        public static T Futures<T>(Order o, T r) where T : HuobiFuturesOrder
        {
            r.order_id = o.Id; r.order_id_str = o.Id.ToString(); r.query_id = o.Id; r.client_order_id = long.TryParse(o.ClientOrderId, out var c) ? c : null;
            r.contract_code = o.Symbol; r.direction = Direction(o.Side); r.price = o.Price; r.volume = o.Quantity; r.trade_volume = o.QuantityFilled;
            r.status = Status(o); r.created_at = Ms(o.CreateTime); r.create_date = o.CreateTime;
            return r;
        }

        public static T Spot<T>(Order o, T r) where T : HuobiOrderBase
        {
            r.Id = o.Id; r.ClientOrderId = o.ClientOrderId; r.Symbol = o.Symbol; r.Price = o.Price; r.Quantity = o.Quantity; r.QuantityFilled = o.QuantityFilled;
            r.CreateTime = o.CreateTime; r.TypeInternal = TypeText(o);
            return r;
        }

        public static T Update<T>(Order o, T r) where T : HuobiOrderUpdate
        {
            r.OrderId = o.Id; r.ClientOrderId = o.ClientOrderId; r.Symbol = o.Symbol; r.Price = o.Price; r.Quantity = o.Quantity;
            r.QuantityRemaining = o.Remaining; r.TypeInternal = TypeText(o); r.Status = State(o);
            return r;
        }

        public static HuobiFuturesPosition Position(Position p, HuobiFuturesPosition r)
        {
            r.contract_code = p.Symbol; r.symbol = Venue.Find(p.Market, p.Symbol).Base; r.volume = Math.Abs(p.Quantity); r.available = Math.Abs(p.Quantity);
            r.direction = p.Quantity > 0 ? "buy" : p.Quantity < 0 ? "sell" : null;
            return r;
        }

        public static TimeSpan Span(KlineInterval interval) => interval switch
        {
            KlineInterval.OneMinute => TimeSpan.FromMinutes(1), KlineInterval.FiveMinutes => TimeSpan.FromMinutes(5), KlineInterval.FifteenMinutes => TimeSpan.FromMinutes(15),
            KlineInterval.ThirtyMinutes => TimeSpan.FromMinutes(30), KlineInterval.OneHour => TimeSpan.FromHours(1), KlineInterval.FourHour => TimeSpan.FromHours(4),
            KlineInterval.OneDay => TimeSpan.FromDays(1), KlineInterval.OneWeek => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };

        public static IEnumerable<HuobiKline> Klines(string market, string symbol, KlineInterval interval, DateTime? from, DateTime? to) =>
            Venue.GetKlines(market, symbol, Span(interval), from, to, int.MaxValue)
                .Select(k => new HuobiKline { OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume });
    }

    public class HuobiClient
    {
        public HuobiClient() : this(new HuobiClientOptions()) { }

        public HuobiClient(HuobiClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new HuobiSpotApi(key);
            UsdFuturesApi = new HuobiFuturesApi(key, "Futures");
            CoinFuturesApi = new HuobiFuturesApi(key, "CoinFutures");
        }

        public HuobiSpotApi SpotApi { get; }
        public HuobiFuturesApi UsdFuturesApi { get; }
        public HuobiFuturesApi CoinFuturesApi { get; }
    }

    public class HuobiSpotApi
    {
        public HuobiSpotApi(string key) { Account = new(key); Trading = new(key); }
        public HuobiSpotExchangeData ExchangeData { get; } = new();
        public HuobiSpotAccount Account { get; }
        public HuobiSpotTrading Trading { get; }
    }

    public class HuobiSpotExchangeData
    {
        /// <summary>
        /// Each method of this stub ignores its CancellationToken, so a call can't be cut short,
        /// whereas the library hands the token on to its HTTP request. The calls are answered by
        /// the in-process venue.
        /// </summary>
        public Task<WebCallResult<IEnumerable<HuobiSymbol>>> GetSymbolsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiSymbol>)H.Venue.GetInstruments("Spot").Select(i => new HuobiSymbol
            {
                Name = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, State = SymbolState.Online, PricePrecision = i.PriceDecimals, QuantityPrecision = i.QuantityDecimals,
                MinOrderQuantity = i.MinQuantity, MinLimitOrderQuantity = i.MinQuantity, MinOrderValue = i.MinQuantity * i.Price, MaxMarketBuyOrderValue = i.MaxQuantity * i.Price
            }).ToList());

        /// <summary>The latest candles, newest first.</summary>
        public Task<WebCallResult<IEnumerable<HuobiKline>>> GetKlinesAsync(string symbol, KlineInterval interval, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiKline>)H.Klines("Spot", symbol, interval, null, null).Reverse().Take(limit ?? 150).ToList());
    }

    public class HuobiSpotAccount
    {
        private readonly string _key;
        public HuobiSpotAccount(string key) { _key = key; }

        /// <summary>
        /// Returns a single spot account whose id is computed from the key. In .NET Core string
        /// hashes change from one process to the next, so the id holds only within one run. The
        /// library lists every account the exchange holds for the key.
        /// </summary>
        public Task<WebCallResult<IEnumerable<HuobiAccount>>> GetAccountsAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiAccount>)new[] { new HuobiAccount { Id = H.AccountId(_key), Type = AccountType.Spot } });

        public Task<WebCallResult<IEnumerable<HuobiBalance>>> GetBalancesAsync(long accountId, CancellationToken ct = default) =>
            Rest.Call(() => accountId != H.AccountId(_key) ? throw new ExchangeException(2002, "account-frozen-account-inexistent-error")
                : (IEnumerable<HuobiBalance>)H.Venue.GetBalances(_key).Select(b => new HuobiBalance { Asset = b.Asset.ToLower(), Balance = b.Total }).ToList());
    }

    public class HuobiSpotTrading
    {
        private readonly string _key;
        public HuobiSpotTrading(string key) { _key = key; }

        /// <summary>Places a spot order; instrumentId is the client order id. PostOnly and LimitMaker orders are refused when they would match at once.</summary>
        public Task<WebCallResult<long>> PlaceOrderAsync(long accountId, string symbol, OrderSide side, OrderType type, decimal quantity, decimal? price = null,
            string instrumentId = null, CancellationToken ct = default) =>
            Rest.Call(() => accountId != H.AccountId(_key) ? throw new ExchangeException(2002, "account-frozen-account-inexistent-error")
                : H.Venue.PlaceOrder(H.Account(_key), "Spot", symbol, H.Side(side), type == OrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity,
                    type == OrderType.Market ? null : price, instrumentId, type == OrderType.PostOnly || type == OrderType.LimitMaker).Id);

        public Task<WebCallResult<long>> CancelOrderAsync(long orderId, string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => H.Venue.CancelOrder(H.Account(_key), "Spot", orderId).Id);

        /// <summary>
        /// The accountId argument is ignored here, so orders of the key's spot market are returned
        /// whatever account is named; the library sends it to the exchange as a filter.
        /// </summary>
        public Task<WebCallResult<IEnumerable<HuobiOpenOrder>>> GetOpenOrdersAsync(long? accountId = null, string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiOpenOrder>)H.Venue.GetOrders(H.Account(_key), "Spot", symbol, true).OrderByDescending(o => o.CreateTime).Take(limit ?? 100)
                .Select(o => H.Spot(o, new HuobiOpenOrder())).ToList());

        public Task<WebCallResult<IEnumerable<HuobiOrder>>> GetHistoricalOrdersAsync(string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiOrder>)H.Venue.GetOrders(H.Account(_key), "Spot", symbol).Where(o => !o.IsOpen).OrderByDescending(o => o.UpdateTime).Take(limit ?? 100)
                .Select(o => { var r = H.Spot(o, new HuobiOrder()); r.State = H.State(o); r.Volume = o.Quantity; return r; }).ToList());

        /// <summary>
        /// The states argument is ignored here, so fills are returned regardless of the states
        /// asked for, newest first and capped at 100 by default.
        /// </summary>
        public Task<WebCallResult<IEnumerable<HuobiUserTrade>>> GetUserTradesAsync(IEnumerable<OrderState> states = null, string symbol = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiUserTrade>)H.Venue.GetFills(H.Account(_key), "Spot", symbol).OrderByDescending(f => f.Time).Take(limit ?? 100).Select(f => new HuobiUserTrade
            {
                Id = f.TradeId, OrderId = f.OrderId, TradeId = f.TradeId, Symbol = f.Symbol, Side = f.Side == Side.Buy ? OrderSide.Buy : OrderSide.Sell, Price = f.Price,
                Quantity = f.Quantity, Fee = f.Fee, FeeAsset = H.Venue.Find("Spot", f.Symbol).Quote.ToLower(), Role = f.IsMaker ? OrderRole.Maker : OrderRole.Taker, Timestamp = f.Time
            }).ToList());
    }

    /// <summary>The USDT-margined and coin-margined contract APIs; quantities are whole contracts.</summary>
    public class HuobiFuturesApi
    {
        public HuobiFuturesApi(string key, string market) { ExchangeData = new(market); Account = new(key, market); Trading = new(key, market); }
        public HuobiFuturesExchangeData ExchangeData { get; }
        public HuobiFuturesAccount Account { get; }
        public HuobiFuturesTrading Trading { get; }
    }

    public class HuobiFuturesExchangeData
    {
        private readonly string _market;
        public HuobiFuturesExchangeData(string market) { _market = market; }

        public Task<WebCallResult<IEnumerable<HuobiContractInfo>>> GetSwapInfoAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiContractInfo>)H.Venue.GetInstruments(_market)
                .Select(i => new HuobiContractInfo { Symbol = i.Base, Contract_code = i.Symbol, Contract_size = i.ContractValue, Price_tick = i.TickSize }).ToList());

        public Task<WebCallResult<IEnumerable<HuobiContractInfo>>> GetContractInfoAsync(string symbol = null, string contractType = null, string contractCode = null, CancellationToken ct = default) =>
            GetSwapInfoAsync(ct);

        /// <summary>Candles oldest first.</summary>
        public Task<WebCallResult<IEnumerable<HuobiKline>>> GetKlinesAsync(string contractCode, KlineInterval interval, int? limit = null, DateTime? startTime = null,
            DateTime? endTime = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiKline>)H.Klines(_market, contractCode, interval, startTime, endTime).Take(limit ?? 2000).ToList());
    }

    public class HuobiFuturesAccount
    {
        private readonly string _key, _market;
        public HuobiFuturesAccount(string key, string market) { _key = key; _market = market; }

        public Task<WebCallResult<IEnumerable<HuobiFuturesBalance>>> GetBalancesAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiFuturesBalance>)H.Venue.GetBalances(H.Account(_key))
                .Select(b => new HuobiFuturesBalance { symbol = b.Asset, margin_asset = b.Asset, margin_balance = b.Total, margin_available = b.Available }).ToList());

        public Task<WebCallResult<IEnumerable<HuobiFuturesPosition>>> GetPositionInformationAsync(CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiFuturesPosition>)H.Venue.GetPositions(H.Account(_key), _market).Select(p => H.Position(p, new HuobiFuturesPosition())).ToList());

        public Task<WebCallResult<IEnumerable<HuobiFuturesPosition>>> GetPositionInformation2Async(CancellationToken ct = default) => GetPositionInformationAsync(ct);
    }

    public class HuobiFuturesTrading
    {
        private readonly string _key, _market;
        public HuobiFuturesTrading(string key, string market) { _key = key; _market = market; }

        /// <summary>orderPriceType: "limit", "post_only"/"postonly"/"limitmaker" (limit that must rest) or "market"/"opponent".</summary>
        public Task<WebCallResult<long>> PlaceOrderAsync(long quantity, OrderSide side, string offset, int leverageRate, string orderPriceType, string contractCode = null,
            string symbol = null, decimal? price = null, long? clientOrderIdLong = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var type = orderPriceType.Replace("_", "").ToLowerInvariant();
                var market = type == "market" || type == "opponent";
                if (!market && type != "limit" && type != "postonly" && type != "limitmaker") throw new ExchangeException(1050, "Order price type error.");
                return H.Venue.PlaceOrder(H.Account(_key), _market, contractCode ?? symbol, H.Side(side), market ? OrderKind.Market : OrderKind.Limit, quantity,
                    market ? null : price, clientOrderIdLong?.ToString(), type == "postonly" || type == "limitmaker").Id;
            });

        public Task<WebCallResult<long>> CancelOrderAsync(string contractCode, string orderId, CancellationToken ct = default) =>
            Rest.Call(() => H.Venue.CancelOrder(H.Account(_key), _market, long.TryParse(orderId, out var id) ? id : throw new ExchangeException(1061, "This order doesn't exist.")).Id);

        public Task<WebCallResult<long>> CancelOrder2Async(string contractCode, string orderId, CancellationToken ct = default) => CancelOrderAsync(contractCode, orderId, ct);

        public Task<WebCallResult<HuobiFuturesOrderPage>> GetOpenOrders2Async(string contractCode, string pair = null, int? tradeType = null, string sortBy = null,
            int? pageIndex = null, CancellationToken ct = default) =>
            Rest.Call(() => new HuobiFuturesOrderPage { Orders = H.Venue.GetOrders(H.Account(_key), _market, contractCode, true).Select(o => H.Futures(o, new HuobiFuturesOrder())).ToList() });

        public Task<WebCallResult<IEnumerable<HuobiFuturesOrder>>> GetHistoricalOrdersAsync(string contractCode = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiFuturesOrder>)H.Venue.GetOrders(H.Account(_key), _market, contractCode).Where(o => !o.IsOpen).OrderByDescending(o => o.UpdateTime)
                .Take(limit ?? 50).Select(o => H.Futures(o, new HuobiFuturesOrder())).ToList());

        public Task<WebCallResult<IEnumerable<HuobiFuturesUserTrade>>> GetUserTradesAsync(IEnumerable<OrderState> states = null, string contractCode = null, int? limit = null,
            CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<HuobiFuturesUserTrade>)H.Venue.GetFills(H.Account(_key), _market, contractCode).OrderByDescending(f => f.Time).Take(limit ?? 50)
                .Select(f => new HuobiFuturesUserTrade
                {
                    Id = f.TradeId + "-" + f.OrderId, match_id = f.TradeId.ToString(), order_id = f.OrderId, contract_code = f.Symbol, direction = H.Direction(f.Side),
                    role = f.IsMaker ? "maker" : "taker", trade_price = f.Price, trade_volume = f.Quantity, trade_fee = f.Fee, fee_asset = H.Venue.Find(_market, f.Symbol).Quote,
                    create_date = f.Time
                }).ToList());
    }

    public class HuobiSocketClient : BaseSocketClient
    {
        public HuobiSocketClient() : this(new HuobiSocketClientOptions()) { }

        public HuobiSocketClient(HuobiSocketClientOptions options)
        {
            SpotApi = new HuobiSocketClientApi(this, "Spot", options.ApiCredentials?.Key);
            UsdFuturesApi = new HuobiSocketClientApi(this, "Futures", options.ApiCredentials?.Key);
        }

        public HuobiSocketClientApi SpotApi { get; }
        public HuobiSocketClientApi UsdFuturesApi { get; }
    }

    public class HuobiSocketClientApi
    {
        private readonly BaseSocketClient _client;
        private readonly string _market, _key;
        public HuobiSocketClientApi(BaseSocketClient client, string market, string key) { _client = client; _market = market; _key = key; }

        private Task<CallResult<UpdateSubscription>> Public<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, H.Venue, () => topic(_market, H.Venue.Find(_market, symbol).Symbol), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<HuobiSymbolTicker>> handler, CancellationToken ct = default) =>
            Public<Ticker>(symbol, Topics.Ticker, t => handler(new DataEvent<HuobiSymbolTicker>(new HuobiSymbolTicker
            {
                Symbol = t.Symbol, OpenPrice = t.OpenPrice, HighPrice = t.HighPrice, LowPrice = t.LowPrice, ClosePrice = t.LastPrice, Volume = t.Volume,
                BestBidPrice = t.BestBidPrice, BestAskPrice = t.BestAskPrice
            }, $"market.{symbol}.detail")));

        /// <summary>Every change of the book pushes its top levels whole.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int levels, Action<DataEvent<HuobiOrderBook>> handler, CancellationToken ct = default) =>
            Public<OrderBook>(symbol, Topics.Book, b => handler(new DataEvent<HuobiOrderBook>(new HuobiOrderBook
            {
                Bids = b.Bids.Take(levels).Select(l => new HuobiOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Take(levels).Select(l => new HuobiOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            }, $"market.{symbol}.depth.step0")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<HuobiSymbolTrade>> handler, CancellationToken ct = default) =>
            Public<PublicTrade>(symbol, Topics.Trades, t => handler(new DataEvent<HuobiSymbolTrade>(new HuobiSymbolTrade
            {
                Details = new[] { new HuobiSymbolTradeDetails { TradeId = t.Id, Price = t.Price, Quantity = t.Quantity, Side = t.TakerSide == Side.Buy ? OrderSide.Buy : OrderSide.Sell, Timestamp = t.Time } }
            }, $"market.{symbol}.trade.detail")));

        private Task<CallResult<UpdateSubscription>> Private<T>(Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, H.Venue, () => topic(H.Account(_key)), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToAccountUpdatesAsync(Action<DataEvent<HuobiAccountUpdate>> handler, CancellationToken ct = default) =>
            Private<Balance>(Topics.Balances, b => handler(new DataEvent<HuobiAccountUpdate>(new HuobiAccountUpdate { Asset = b.Asset.ToLower(), Available = b.Available, Balance = b.Total }, "accounts.update#2")));

        /// <summary>Spot orders: a new order is submitted, each fill a match, an order taken off the book a cancelation.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<HuobiSubmittedOrderUpdate>> onOrderSubmitted,
            Action<DataEvent<HuobiMatchedOrderUpdate>> onOrderMatched, Action<DataEvent<HuobiCanceledOrderUpdate>> onOrderCancelation, CancellationToken ct = default) =>
            Private<Order>(Topics.Orders, o =>
            {
                if (!o.Market.Equals(_market, StringComparison.OrdinalIgnoreCase)) return;
                if (o.State == StandInExchange.OrderState.New)
                    onOrderSubmitted?.Invoke(new DataEvent<HuobiSubmittedOrderUpdate>(H.Update(o, new HuobiSubmittedOrderUpdate { CreateTime = o.CreateTime }), "orders#*"));
                else if (o.IsOpen || o.State == StandInExchange.OrderState.Filled)
                    onOrderMatched?.Invoke(new DataEvent<HuobiMatchedOrderUpdate>(H.Update(o, new HuobiMatchedOrderUpdate
                    {
                        TradeId = o.LastTradeId, TradePrice = o.LastFillPrice, TradeQuantity = o.LastFillQuantity, TradeTime = o.UpdateTime, IsTaker = !o.LastFillIsMaker
                    }), "orders#*"));
                else
                    onOrderCancelation?.Invoke(new DataEvent<HuobiCanceledOrderUpdate>(H.Update(o, new HuobiCanceledOrderUpdate { UpdateTime = o.UpdateTime }), "orders#*"));
            });

        /// <summary>Contract orders: each change pushes the order with its state code and, for a fill, the trade.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(Action<DataEvent<HuobiOrderUpdateUsdFutures>> handler, CancellationToken ct = default) =>
            Private<Order>(Topics.Orders, o =>
            {
                if (!o.Market.Equals(_market, StringComparison.OrdinalIgnoreCase)) return;
                var update = H.Futures(o, new HuobiOrderUpdateUsdFutures { ts = H.Ms(o.UpdateTime), canceled_at = o.IsOpen || o.State == StandInExchange.OrderState.Filled ? 0 : H.Ms(o.UpdateTime) });
                if (o.State is StandInExchange.OrderState.PartiallyFilled or StandInExchange.OrderState.Filled)
                    update.trade.Add(new HuobiFuturesTrade { id = o.LastTradeId.ToString(), trade_price = o.LastFillPrice, trade_volume = o.LastFillQuantity, role = o.LastFillIsMaker ? "maker" : "taker" });
                handler(new DataEvent<HuobiOrderUpdateUsdFutures>(update, "orders_cross.*"));
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(Action<DataEvent<HuobiPositionFuturesUpdate>> handler, CancellationToken ct = default) =>
            Private<Position>(Topics.Positions, p =>
            {
                if (p.Market.Equals(_market, StringComparison.OrdinalIgnoreCase))
                    handler(new DataEvent<HuobiPositionFuturesUpdate>((HuobiPositionFuturesUpdate)H.Position(p, new HuobiPositionFuturesUpdate()), "positions_cross.*"));
            });
    }
}
