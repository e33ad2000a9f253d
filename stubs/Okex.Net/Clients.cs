// Stand-in for the Okex.Net client library: REST and socket clients served by the in-process stand-in exchange.
using System.Collections.Concurrent;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Okex.Net.Enums;
using Okex.Net.Objects.Account;
using Okex.Net.Objects.Core;
using Okex.Net.Objects.Market;
using Okex.Net.Objects.Public;
using Okex.Net.Objects.Trade;
using StandInExchange;

namespace Okex.Net
{
    internal static class X
    {
        public static Venue Venue => Venue.Get("Okex");

        /// <summary>Orders sent with a margin trade mode: the venue books them on the spot market, OKX reports them as margin.</summary>
        public static readonly ConcurrentDictionary<long, OkexTradeMode> TradeModes = new();

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(50103, "Request header OK-ACCESS-KEY can not be empty.") : key;

        public static string Market(OkexInstrumentType type) => type switch
        {
            OkexInstrumentType.Swap => "SWAP",
            OkexInstrumentType.Futures => "FUTURES",
            _ => "SPOT"
        };

        public static string Market(string instrument) =>
            Venue.GetInstruments().FirstOrDefault(i => i.Symbol.Equals(instrument, StringComparison.OrdinalIgnoreCase))?.Market
            ?? throw new ExchangeException(51001, "Instrument ID does not exist");

        public static OkexInstrumentType Type(string market, long orderId = 0) => market switch
        {
            "SWAP" => OkexInstrumentType.Swap,
            "FUTURES" => OkexInstrumentType.Futures,
            _ => TradeModes.TryGetValue(orderId, out var mode) && mode != OkexTradeMode.Cash ? OkexInstrumentType.Margin : OkexInstrumentType.Spot
        };

        public static OkexOrder Order(Order o) => new()
        {
            InstrumentType = Type(o.Market, o.Id), Instrument = o.Symbol, OrderId = o.Id, ClientOrderId = o.ClientOrderId, Price = o.Price, Quantity = o.Quantity,
            OrderType = o.Kind == OrderKind.Market ? OkexOrderType.MarketOrder : o.PostOnly ? OkexOrderType.PostOnly : OkexOrderType.Limit,
            OrderSide = o.Side == Side.Buy ? OkexOrderSide.Buy : OkexOrderSide.Sell, PositionSide = OkexPositionSide.Net,
            TradeMode = TradeModes.TryGetValue(o.Id, out var mode) ? mode : OkexTradeMode.Cash,
            AccumulatedFillQuantity = o.QuantityFilled, FillPrice = o.LastFillPrice, FillQuantity = o.LastFillQuantity, TradeId = o.LastTradeId == 0 ? null : o.LastTradeId,
            FillTime = o.LastTradeId == 0 ? null : o.UpdateTime, AveragePrice = o.AveragePrice,
            OrderState = o.State switch
            {
                OrderState.PartiallyFilled => OkexOrderState.PartiallyFilled,
                OrderState.Filled => OkexOrderState.Filled,
                OrderState.Canceled or OrderState.Rejected => OkexOrderState.Cancelled,
                _ => OkexOrderState.Live
            },
            CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
        };

        /// <summary>
        /// PositionId carries the symbol here, whereas OKX gives each position its own id, and the
        /// position side is always Net.
        /// </summary>
        public static OkexPosition Position(Position p) => new()
        {
            InstrumentType = Type(p.Market), Instrument = p.Symbol, PositionSide = OkexPositionSide.Net, PositionsQuantity = p.Quantity,
            AveragePrice = p.EntryPrice, RealizedPnl = p.RealizedPnl, PositionId = p.Symbol, UpdatedTime = p.UpdateTime
        };

        public static OkexAccountBalance Balances(IEnumerable<Balance> balances) => new()
        {
            UpdateTime = DateTime.UtcNow,
            Details = balances.Select(b => new OkexAccountBalanceDetail
            {
                Currency = b.Asset, Equity = b.Total, CashBalance = b.Total, AvailableBalance = b.Available, AvailableEquity = b.Available, FrozenBalance = b.Locked, UpdateTime = DateTime.UtcNow
            }).ToList()
        };

        /// <summary>
        /// A month candle spans a fixed 30 days here, while OKX's one-month period follows calendar
        /// months.
        /// </summary>
        public static TimeSpan Span(OkexPeriod period) => period switch
        {
            OkexPeriod.OneMinute => TimeSpan.FromMinutes(1), OkexPeriod.ThreeMinutes => TimeSpan.FromMinutes(3), OkexPeriod.FiveMinutes => TimeSpan.FromMinutes(5),
            OkexPeriod.FifteenMinutes => TimeSpan.FromMinutes(15), OkexPeriod.ThirtyMinutes => TimeSpan.FromMinutes(30), OkexPeriod.OneHour => TimeSpan.FromHours(1),
            OkexPeriod.TwoHours => TimeSpan.FromHours(2), OkexPeriod.FourHours => TimeSpan.FromHours(4), OkexPeriod.SixHours => TimeSpan.FromHours(6),
            OkexPeriod.TwelveHours => TimeSpan.FromHours(12), OkexPeriod.OneDay => TimeSpan.FromDays(1), OkexPeriod.OneWeek => TimeSpan.FromDays(7),
            _ => TimeSpan.FromDays(30)
        };
    }

    public class OkexClient
    {
        private readonly string _key;

        public OkexClient() : this(new OkexClientOptions()) { }
        public OkexClient(OkexClientOptions options) { _key = options.ApiCredentials?.Key; }

        /// <summary>
        /// The underlying argument is ignored here, unlike OKX, which filters by it. ExpiryTime is
        /// not sent by the exchange: it is parsed from the yyMMdd part after the symbol's last dash
        /// as midnight UTC plus eight hours.
        /// </summary>
        public Task<WebCallResult<IEnumerable<OkexInstrument>>> GetInstrumentsAsync(OkexInstrumentType instrumentType, string underlying = null, string instrumentId = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<OkexInstrument>)X.Venue.GetInstruments(X.Market(instrumentType))
                .Where(i => instrumentId == null || i.Symbol == instrumentId).Select(i => new OkexInstrument
                {
                    InstrumentType = instrumentType, Instrument = i.Symbol, Underlying = i.IsSpot ? null : i.Base + "-" + i.Quote, BaseCurrency = i.IsSpot ? i.Base : null,
                    QuoteCurrency = i.IsSpot ? i.Quote : null, SettlementCurrency = i.IsSpot ? null : i.Quote, ContractValue = i.IsSpot ? null : i.ContractValue,
                    TickSize = i.TickSize, LotSize = i.LotSize, MinimumOrderSize = i.MinQuantity, state = OkexInstrumentState.Live,
                    ExpiryTime = instrumentType == OkexInstrumentType.Futures && DateTime.TryParseExact(i.Symbol.Split('-').Last(), "yyMMdd", null, System.Globalization.DateTimeStyles.AssumeUniversal, out var e) ? e.ToUniversalTime().AddHours(8) : null
                }).ToList());

        /// <summary>Candles older than <paramref name="after"/> and newer than <paramref name="before"/> (Unix ms), newest first as OKX sends them.</summary>
        public Task<WebCallResult<IEnumerable<OkexCandlestick>>> GetCandlesticksAsync(string instrumentId, OkexPeriod period, long? after = null, long? before = null, int limit = 100, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                DateTime? to = after == null ? null : DateTimeOffset.FromUnixTimeMilliseconds(after.Value).UtcDateTime;
                DateTime? from = before == null ? null : DateTimeOffset.FromUnixTimeMilliseconds(before.Value).UtcDateTime;
                return (IEnumerable<OkexCandlestick>)X.Venue.GetKlines(X.Market(instrumentId), instrumentId, X.Span(period), from, to, int.MaxValue)
                    .Where(k => (to == null || k.OpenTime < to) && (from == null || k.OpenTime > from))
                    .OrderByDescending(k => k.OpenTime).Take(limit)
                    .Select(k => new OkexCandlestick { Instrument = instrumentId, Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList();
            });

        public Task<WebCallResult<OkexOrderPlaceResponse>> PlaceOrderAsync(string instrumentId, OkexTradeMode tradeMode, OkexOrderSide orderSide, OkexPositionSide positionSide,
            OkexOrderType orderType, decimal size, decimal? price = null, string currency = null, string clientOrderId = null, bool? reduceOnly = null,
            OkexQuantityType? quantityType = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var market = X.Market(instrumentId);
                // Only the market and post-only types keep their meaning here: any other type is
                // booked as a resting limit order, whereas OKX gives types such as IOC and FOK
                // their own matching rules. The currency, reduceOnly and quantityType arguments
                // are ignored.
                var o = X.Venue.PlaceOrder(X.Account(_key), market, instrumentId, orderSide == OkexOrderSide.Buy ? Side.Buy : Side.Sell,
                    orderType == OkexOrderType.MarketOrder ? OrderKind.Market : OrderKind.Limit, size, orderType == OkexOrderType.MarketOrder ? null : price,
                    clientOrderId, orderType == OkexOrderType.PostOnly);
                if (tradeMode != OkexTradeMode.Cash) X.TradeModes[o.Id] = tradeMode;
                return new OkexOrderPlaceResponse { OrderId = o.Id, ClientOrderId = o.ClientOrderId, Code = "0", Message = "" };
            });

        public Task<WebCallResult<OkexOrderCancelResponse>> CancelOrderAsync(string instrumentId, long? orderId = null, string clientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() =>
            {
                var o = X.Venue.CancelOrder(X.Account(_key), X.Market(instrumentId), orderId, clientOrderId);
                return new OkexOrderCancelResponse { OrderId = o.Id, ClientOrderId = o.ClientOrderId, Code = "0", Message = "" };
            });

        /// <summary>
        /// The currency argument is compared as one whole asset name, while OKX also accepts a
        /// comma-separated list. UpdateTime comes from the local clock, not from the exchange.
        /// </summary>
        public Task<WebCallResult<OkexAccountBalance>> GetAccountBalance_Async(string currency = null, CancellationToken ct = default) =>
            Rest.Call(() => X.Balances(X.Venue.GetBalances(X.Account(_key)).Where(b => currency == null || b.Asset == currency)));

        public Task<WebCallResult<IEnumerable<OkexPosition>>> GetAccountPositions_Async(OkexInstrumentType? instrumentType = null, string instrumentId = null, string positionId = null, CancellationToken ct = default) =>
            Rest.Call(() => (IEnumerable<OkexPosition>)X.Venue.GetPositions(X.Account(_key))
                .Where(p => p.Quantity != 0 && (instrumentType == null || instrumentType == OkexInstrumentType.Any || X.Type(p.Market) == instrumentType)
                    && (instrumentId == null || p.Symbol == instrumentId)).Select(X.Position).ToList());

        private IEnumerable<OkexOrder> Orders(OkexInstrumentType instrumentType, string instrumentId, bool open, int limit) =>
            X.Venue.GetOrders(X.Account(_key), null, instrumentId, open)
                .Select(X.Order).Where(o => (instrumentType == OkexInstrumentType.Any || o.InstrumentType == instrumentType) && (open || o.OrderState is OkexOrderState.Filled or OkexOrderState.Cancelled))
                .OrderByDescending(o => o.CreateTime).Take(limit).ToList();

        /// <summary>
        /// The underlying, orderType, state, after and before arguments are ignored, so the stub
        /// neither filters by them nor pages as OKX does.
        /// </summary>
        public Task<WebCallResult<IEnumerable<OkexOrder>>> GetOrderListAsync(OkexInstrumentType? instrumentType = null, string instrumentId = null, string underlying = null,
            OkexOrderType? orderType = null, OkexOrderState? state = null, long? after = null, long? before = null, int limit = 100, CancellationToken ct = default) =>
            Rest.Call(() => Orders(instrumentType ?? OkexInstrumentType.Any, instrumentId, true, limit));

        /// <summary>
        /// History has no time window here, unlike OKX, whose order history covers only recent
        /// days. Besides ignoring the same filters as the open list, it keeps only filled or
        /// cancelled orders and returns the newest limit of them.
        /// </summary>
        public Task<WebCallResult<IEnumerable<OkexOrder>>> GetOrderHistoryAsync(OkexInstrumentType instrumentType, string instrumentId = null, string underlying = null,
            OkexOrderType? orderType = null, OkexOrderState? state = null, long? after = null, long? before = null, int limit = 100, CancellationToken ct = default) =>
            Rest.Call(() => Orders(instrumentType, instrumentId, false, limit));
    }

    public class OkexSocketClient : BaseSocketClient
    {
        private readonly string _key;

        public OkexSocketClient() : this(new OkexSocketClientOptions()) { }
        public OkexSocketClient(OkexSocketClientOptions options) { _key = options.ApiCredentials?.Key; }

        private Task<CallResult<UpdateSubscription>> Public<T>(string instrumentId, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(this, X.Venue, () => topic(X.Market(instrumentId), instrumentId), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToTickersAsync(string instrumentId, Action<OkexTicker> onData, CancellationToken ct = default) =>
            Public<Ticker>(instrumentId, Topics.Ticker, t => onData(new OkexTicker
            {
                InstrumentType = X.Type(X.Market(instrumentId)), Instrument = t.Symbol, LastPrice = t.LastPrice, AskPrice = t.BestAskPrice, AskQuantity = t.BestAskQuantity,
                BidPrice = t.BestBidPrice, BidQuantity = t.BestBidQuantity, Open = t.OpenPrice, High = t.HighPrice, Low = t.LowPrice, Volume = t.Volume, Time = t.Time
            }));

        /// <summary>
        /// FundingTime is derived from the ticker time rather than received. For example, 13:20 UTC
        /// rounds down to the 08:00 boundary, and adding eight hours gives 16:00.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToFundingRatesAsync(string instrumentId, Action<OkexFundingRate> onData, CancellationToken ct = default) =>
            Public<Ticker>(instrumentId, Topics.Ticker, t => onData(new OkexFundingRate
            {
                InstrumentType = X.Type(X.Market(instrumentId)), Instrument = t.Symbol, FundingRate = t.FundingRate,
                FundingTime = new DateTime(t.Time.Ticks - t.Time.Ticks % TimeSpan.FromHours(8).Ticks, DateTimeKind.Utc).AddHours(8)
            }));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradesAsync(string instrumentId, Action<OkexTrade> onData, CancellationToken ct = default) =>
            Public<PublicTrade>(instrumentId, Topics.Trades, t => onData(new OkexTrade
            {
                Instrument = t.Symbol, TradeId = t.Id, Price = t.Price, Quantity = t.Quantity, Side = t.TakerSide == Side.Buy ? OkexTradeSide.Buy : OkexTradeSide.Sell, Time = t.Time
            }));

        /// <summary>First a "snapshot" of the whole book, then "update" messages with the changed levels (size 0 = level gone).</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookAsync(string instrumentId, OkexOrderBookType orderBookType, Action<OkexOrderBook> onData, CancellationToken ct = default)
        {
            // The orderBookType argument is ignored, so every subscription gets 400-level diffs,
            // while OKX's five-level channel pushes a whole snapshot each time. OrdersCount is
            // fixed at 1 instead of the real count of orders at each level.
            var diff = new BookDiff();
            var first = true;
            OkexOrderBook Send(StandInExchange.OrderBook b)
            {
                var (bids, asks) = diff.Next(b, 400);
                var action = first ? "snapshot" : "update";
                first = false;
                return new OkexOrderBook
                {
                    Instrument = instrumentId, Action = action, Time = b.Time,
                    Bids = bids.Select(l => new OkexOrderBookEntry { Price = l.Price, Quantity = l.Quantity, OrdersCount = 1 }).ToList(),
                    Asks = asks.Select(l => new OkexOrderBookEntry { Price = l.Price, Quantity = l.Quantity, OrdersCount = 1 }).ToList()
                };
            }
            var result = Public<StandInExchange.OrderBook>(instrumentId, Topics.Book, b => { lock (diff) onData(Send(b)); });
            if (result.Result.Success)
                lock (diff) onData(Send(X.Venue.GetOrderBook(X.Market(instrumentId), instrumentId, 400)));
            return result;
        }

        private Task<CallResult<UpdateSubscription>> Private<T>(Func<string, string> topic, Action<T> handler) =>
            Streams.Subscribe(this, X.Venue, () => topic(X.Account(_key)), handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToAccountUpdatesAsync(Action<OkexAccountBalance> onData, CancellationToken ct = default) =>
            Private<Balance>(Topics.Balances, b => onData(X.Balances(new[] { b })));

        /// <summary>
        /// The underlying argument is ignored; instrument and type are filtered here on each pushed
        /// order.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderUpdatesAsync(OkexInstrumentType instrumentType, string instrumentId, string underlying, Action<OkexOrder> onData, CancellationToken ct = default) =>
            Private<Order>(Topics.Orders, o =>
            {
                var order = X.Order(o);
                if ((instrumentId == null || o.Symbol == instrumentId) && (instrumentType == OkexInstrumentType.Any || order.InstrumentType == instrumentType)) onData(order);
            });

        public Task<CallResult<UpdateSubscription>> SubscribeToPositionUpdatesAsync(OkexInstrumentType instrumentType, string instrumentId, string underlying, Action<OkexPosition> onData, CancellationToken ct = default) =>
            Private<Position>(Topics.Positions, p =>
            {
                var position = X.Position(p);
                if ((instrumentId == null || p.Symbol == instrumentId) && (instrumentType == OkexInstrumentType.Any || position.InstrumentType == instrumentType)) onData(position);
            });
    }
}
