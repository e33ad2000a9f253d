// Stand-in for the Deribit client library (Deribit.Deribit.Net): REST and socket clients served by the in-process stand-in exchange.
using System.Globalization;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects;
using Deribit.Deribit.Net.Ojects.Core;
using Deribit.Deribit.Net.Ojects.Market;
using Deribit.Deribit.Net.Ojects.SocketReponses.Private;
using Deribit.Deribit.Net.Ojects.SocketReponses.Public;
using Deribit.Deribit.Net.Ojects.Trade;
using Deribit.Deribit.Net.Ojects.Wallet;
using StandInExchange;

namespace Deribit.Deribit.Net
{
    internal static class D
    {
        public static Venue Venue => Venue.Get("Deribit");

        /// <summary>Instruments are listed when the stand-in venue opens.</summary>
        public static readonly DateTime Listed = DateTime.UtcNow;

        public static string Account(string key) => string.IsNullOrWhiteSpace(key) ? throw new ExchangeException(13009, "unauthorized") : key;

        public static Instrument Instrument(string name) =>
            Venue.GetInstruments().FirstOrDefault(i => i.Symbol.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? throw new ExchangeException(13020, "not_found");

        /// <summary>
        /// Any market other than "Option" is reported as a future, so this stub never gives the
        /// spot or combo kinds that Deribit also lists.
        /// </summary>
        public static DeribitInstrumentType Kind(Instrument i) => i.Market == "Option" ? DeribitInstrumentType.Option : DeribitInstrumentType.Future;

        /// <summary>A contract quoted in USD is inverse and settles in its base coin; the others settle in their quote coin.</summary>
        public static string Settlement(Instrument i) => i.Quote == "USD" ? i.Base : i.Quote;

        public static bool Matches(Instrument i, DeribitCurrency currency, DeribitInstrumentType kind) =>
            (currency == DeribitCurrency.Any || Settlement(i) == currency.ToString()) && (kind == DeribitInstrumentType.Any || Kind(i) == kind);

        public static bool Matches(string symbol, DeribitCurrency currency, DeribitInstrumentType kind) => Matches(Instrument(symbol), currency, kind);

        /// <summary>Dated contracts carry their expiry in the name (BTC-25DEC26, BTC-25DEC26-70000-C), at 08:00 UTC; a perpetual has none.</summary>
        public static DateTime? Expiry(string name)
        {
            var parts = name.Split('-');
            return parts.Length > 1 && DateTime.TryParseExact(parts[1], "dMMMyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var day)
                ? day.AddHours(8) : null;
        }

        /// <summary>Deribit's error texts for what the venue refuses.</summary>
        public static async Task<WebCallResult<T>> Call<T>(Func<T> request)
        {
            var result = await Rest.Call(request);
            if (!result.Success)
            {
                var m = result.Error.Message;
                result.Error.Message = m.StartsWith("Post-only") ? "post_only_reject" : m.Contains("insufficient balance") ? "not_enough_funds"
                    : m.StartsWith("Unknown order") ? "order_not_found" : m.StartsWith("API key") ? "unauthorized" : m.StartsWith("Invalid symbol") ? "not_found" : m;
            }
            return result;
        }

        public static DeribitDirection Direction(Side side) => side == Side.Buy ? DeribitDirection.buy : DeribitDirection.sell;

        public static DeribitOrderState State(OrderState state) =>
            state == OrderState.New || state == OrderState.PartiallyFilled ? DeribitOrderState.open : state == OrderState.Filled ? DeribitOrderState.filled : DeribitOrderState.cancelled;

        public static T Order<T>(Order o, T r) where T : DeribitOrder
        {
            r.OrderId = o.Id.ToString(); r.Label = o.ClientOrderId; r.InstrumentName = o.Symbol; r.Direction = Direction(o.Side); r.OrderState = State(o.State);
            r.Price = o.Kind == OrderKind.Limit ? o.Price : null; r.AveragePrice = o.AveragePrice; r.Amount = o.Quantity; r.FilledAmount = o.QuantityFilled;
            r.CreationTimestamp = o.CreateTime; r.LastUpdateTimestamp = o.UpdateTime;
            return r;
        }

        /// <summary>A fill carries the state its order was left in by that fill.</summary>
        public static DeribitUserTrade Trade(Fill f, DeribitOrderState state) => new()
        {
            TradeId = f.TradeId.ToString(), OrderId = f.OrderId.ToString(), InstrumentName = f.Symbol, Direction = Direction(f.Side), State = state,
            Price = f.Price, Amount = f.Quantity, Liquidity = f.IsMaker ? DeribitLiquidity.M : DeribitLiquidity.T, Timestamp = f.Time
        };

        public static TimeSpan Span(DeribitKlinePeriod period) => period switch
        {
            DeribitKlinePeriod.FiveMinutes => TimeSpan.FromMinutes(5), DeribitKlinePeriod.FifteenMinutes => TimeSpan.FromMinutes(15),
            DeribitKlinePeriod.ThirtyMinutes => TimeSpan.FromMinutes(30), DeribitKlinePeriod.OneHour => TimeSpan.FromHours(1),
            DeribitKlinePeriod.OneDay => TimeSpan.FromDays(1), DeribitKlinePeriod.OneMonth => TimeSpan.FromDays(30), _ => TimeSpan.FromMinutes(1)
        };
    }

    public class DeribitClient
    {
        private readonly string _key;

        public DeribitClient(DeribitClientOptions options) { _key = options.ApiCredentials?.Key; }

        /// <summary>
        /// Any non-blank key and secret pass, and the token is a fresh random value; the secret is
        /// never checked, whereas Deribit refuses a wrong one.
        /// </summary>
        public Task<WebCallResult<DeribitAccessToken>> AuthAndKeepAuthenticationAsync(string key, string secret) =>
            D.Call(() => string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(secret)
                ? throw new ExchangeException(13004, "invalid_credentials")
                : new DeribitAccessToken { AccessToken = Guid.NewGuid().ToString("N") });

        public Task<WebCallResult<IEnumerable<DeribitInstrument>>> GetInstrumentsAsync(DeribitCurrency currency, DeribitInstrumentType kind) =>
            D.Call(() => (IEnumerable<DeribitInstrument>)D.Venue.GetInstruments().Where(i => D.Matches(i, currency, kind)).Select(i => new DeribitInstrument
            {
                InstrumentName = i.Symbol, Kind = D.Kind(i), IsActive = true, QuoteCurrency = i.Quote, MinTradeAmount = i.MinQuantity, TickSize = i.TickSize,
                CreationTimestamp = D.Listed, ExpirationTimestamp = D.Expiry(i.Symbol)
            }).ToList());

        public Task<WebCallResult<DeribitKline>> GetKlinesAsync(string instrumentName, DeribitKlinePeriod period, DateTime start, DateTime end) =>
            D.Call(() =>
            {
                var kline = new DeribitKline();
                foreach (var k in D.Venue.GetKlines(D.Instrument(instrumentName).Market, instrumentName, D.Span(period), start, end, 5000))
                {
                    kline.OpenTime.Add(k.OpenTime); kline.Open.Add(k.Open); kline.High.Add(k.High); kline.Low.Add(k.Low); kline.Close.Add(k.Close); kline.Volume.Add(k.Volume);
                }
                return kline;
            });

        public Task<WebCallResult<DeribitPlaceOrder>> PlaceBuyOrderAsync(string instrument_name, decimal amount, string type = null, string label = null, decimal? price = null,
            string time_in_force = null, int? max_show = null, bool? post_only = null, bool? reject_post_only = null, bool? reduce_only = null, decimal? trigger_price = null,
            decimal? trigger_offset = null, string advanced = null, decimal? mmp = null, int? valid_until = null) =>
            Place(Side.Buy, instrument_name, amount, type, label, price, post_only);

        public Task<WebCallResult<DeribitPlaceOrder>> PlaceSellOrderAsync(string instrument_name, decimal amount, string type = null, string label = null, decimal? price = null,
            string time_in_force = null, int? max_show = null, bool? post_only = null, bool? reject_post_only = null, bool? reduce_only = null, decimal? trigger_price = null,
            decimal? trigger_offset = null, string advanced = null, decimal? mmp = null, int? valid_until = null) =>
            Place(Side.Sell, instrument_name, amount, type, label, price, post_only);

        /// <summary>Order type "market" or "limit" (the default); a post-only order that would match is refused, not re-priced.</summary>
        private Task<WebCallResult<DeribitPlaceOrder>> Place(Side side, string name, decimal amount, string type, string label, decimal? price, bool? postOnly) =>
            D.Call(() =>
            {
                var market = type == "market";
                var o = D.Venue.PlaceOrder(D.Account(_key), D.Instrument(name).Market, name, side, market ? OrderKind.Market : OrderKind.Limit, amount, market ? null : price, label, postOnly == true);
                return new DeribitPlaceOrder { Order = D.Order(o, new DeribitOrder()) };
            });

        public Task<WebCallResult<DeribitCancelOrder>> CancelOrderAsync(string orderId) =>
            D.Call(() => D.Order(D.Venue.CancelOrder(D.Account(_key), null, long.TryParse(orderId, out var id) ? id : -1), new DeribitCancelOrder()));

        public Task<WebCallResult<IEnumerable<DeribitOpenOrders>>> GetOpenOrdersAsync(DeribitCurrency currency, DeribitInstrumentType kind, DeribitOrderType type) =>
            D.Call(() => (IEnumerable<DeribitOpenOrders>)D.Venue.GetOrders(D.Account(_key), null, null, true).Where(o => D.Matches(o.Symbol, currency, kind))
                .Select(o => D.Order(o, new DeribitOpenOrders())).ToList());

        /// <summary>The account's closed orders, latest first.</summary>
        public Task<WebCallResult<IEnumerable<DeribitHistoryOrder>>> GetHistoryOrdersAsync(DeribitCurrency currency, DeribitInstrumentType kind, int? offset = null, int? count = null) =>
            D.Call(() => (IEnumerable<DeribitHistoryOrder>)D.Venue.GetOrders(D.Account(_key)).Where(o => !o.IsOpen && D.Matches(o.Symbol, currency, kind))
                .OrderByDescending(o => o.UpdateTime).Skip(offset ?? 0).Take(count ?? 20).Select(o => D.Order(o, new DeribitHistoryOrder())).ToList());

        /// <summary>The account's fills, latest first; each carries its order's present state.</summary>
        public Task<WebCallResult<DeribitUserTrades>> GetUserTradesAsync(DeribitCurrency currency, DeribitInstrumentType kind, string startId = null, string endId = null, int? count = null) =>
            D.Call(() =>
            {
                // startId and endId are ignored here, whereas Deribit uses them to bound the
                // returned trades by trade id.
                var orders = D.Venue.GetOrders(D.Account(_key)).ToDictionary(o => o.Id);
                return new DeribitUserTrades
                {
                    Trades = D.Venue.GetFills(_key).Where(f => D.Matches(f.Symbol, currency, kind)).OrderByDescending(f => f.Time).Take(count ?? 10)
                        .Select(f => D.Trade(f, D.State(orders[f.OrderId].State))).ToList()
                };
            });

        /// <summary>The stand-in exchange credits each account's start balance as one deposit per coin.</summary>
        public Task<WebCallResult<DeribitDeposit>> GetDepositAsync(DeribitCurrency currency) =>
            D.Call(() =>
            {
                D.Venue.GetBalances(D.Account(_key));
                return new DeribitDeposit
                {
                    Data = D.Venue.StartBalances.Where(b => b.Asset == currency.ToString()).Select(b => new DeribitDepositItem { Currency = b.Asset, Amount = b.Amount }).ToList()
                };
            });
    }

    public class DeribitSocketClient : BaseSocketClient
    {
        private readonly string _key;

        public DeribitSocketClient(DeribitSocketClientOptions options) { _key = options.ApiCredentials?.Key; }

        /// <summary>The server sends a heartbeat every interval until the subscription closes.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToHeartBeatAsync(TimeSpan interval, Action<DeribitHeartBeat> handler)
        {
            // Only "heartbeat" messages are sent, from a local timer; Deribit also sends
            // "test_request" messages, which the client must answer.
            var timer = new Timer(_ => handler(new DeribitHeartBeat { Type = "heartbeat" }), null, interval, interval);
            return Task.FromResult(new CallResult<UpdateSubscription>(Track(new UpdateSubscription(() => timer.Dispose()))));
        }

        private Task<CallResult<UpdateSubscription>> Public<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(this, D.Venue, () => topic(D.Instrument(symbol).Market, symbol), handler);

        /// <summary>
        /// The mark, index and estimated delivery prices all copy the last price, State is always
        /// "open", and SettlementPrice and OpenInterest stay null; Deribit reports each of these on
        /// its own.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTickerAsync(string symbol, IntervalUpdate interval, Action<DeribitSocketTicker> handler) =>
            Public<Ticker>(symbol, Topics.Ticker, t => handler(new DeribitSocketTicker
            {
                InstrumentName = t.Symbol, Timestamp = t.Time, State = "open", LastPrice = t.LastPrice, MarkPrice = t.LastPrice, IndexPrice = t.LastPrice,
                EstimatedDeliveryPrice = t.LastPrice, BestBidPrice = t.BestBidPrice, BestBidAmount = t.BestBidQuantity, BestAskPrice = t.BestAskPrice,
                BestAskAmount = t.BestAskQuantity, MaxPrice = t.HighPrice, MinPrice = t.LowPrice,
                Stats = new DeribitTickerStats { High = t.HighPrice, Low = t.LowPrice, Volume = t.Volume }
            }));

        /// <summary>
        /// IndexPrice and MarkPrice copy the trade price, and TickDirection is never set, so it
        /// stays 0; Deribit fills each from its own data.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToTradesAsync(string symbol, IntervalUpdate interval, Action<DeribitSocketTrade> handler) =>
            Public<PublicTrade>(symbol, Topics.Trades, t => handler(new DeribitSocketTrade
            {
                TradeId = t.Id.ToString(), TradeSeq = t.Id, InstrumentName = t.Symbol, Direction = D.Direction(t.TakerSide), Price = t.Price, Amount = t.Quantity,
                IndexPrice = t.Price, MarkPrice = t.Price, Timestamp = t.Time
            }));

        /// <summary>First a snapshot of the book, then the changed levels (quantity 0 = level gone).</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookAsync(string symbol, IntervalUpdate interval, Action<DeribitSocketOrderBook> handler)
        {
            var diff = new BookDiff();
            long? previous = null;
            return Public<OrderBook>(symbol, Topics.Book, b =>
            {
                var (bids, asks) = diff.Next(b, 1000);
                handler(new DeribitSocketOrderBook
                {
                    InstrumentName = b.Symbol, Type = previous == null ? "snapshot" : "change", ChangeId = b.Sequence, PrevChangeId = previous, Timestamp = b.Time,
                    Bids = bids.Select(l => new DeribitBookLevel { Price = l.Price, Quantity = l.Quantity }).ToList(),
                    Asks = asks.Select(l => new DeribitBookLevel { Price = l.Price, Quantity = l.Quantity }).ToList()
                });
                previous = b.Sequence;
            });
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToAllPortfolioAsync(IntervalUpdate interval, Action<DeribitSocketUserPortfolio> handler) =>
            Streams.Subscribe<Balance>(this, D.Venue, () => Topics.Balances(D.Account(_key)),
                b => handler(new DeribitSocketUserPortfolio { Currency = b.Asset, Balance = b.Total, AvailableFunds = b.Available }));

        /// <summary>The account's order, fill and position changes on instruments of the kind and settlement coin.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToChangesAsync(DeribitInstrumentType kind, DeribitCurrency currency, IntervalUpdate interval, Action<ChangeData> handler)
        {
            var states = new Dictionary<long, DeribitOrderState>();
            return Streams.Subscribe(this, D.Venue, () => { var a = D.Account(_key); return new[] { Topics.Orders(a), Topics.Fills(a), Topics.Positions(a) }; }, (_, data) =>
            {
                var changes = new ChangeData();
                if (data is Order o && D.Matches(o.Symbol, currency, kind))
                    changes.Orders.Add(D.Order(o, new DeribitOrder()));
                else if (data is Fill f && D.Matches(f.Symbol, currency, kind))
                    changes.Trades.Add(D.Trade(f, states.TryGetValue(f.OrderId, out var s) ? s : DeribitOrderState.open));
                else if (data is Position p && D.Matches(p.Symbol, currency, kind))
                    changes.Positions.Add(new DeribitPosition { InstrumentName = p.Symbol, Size = p.Quantity });
                else return;
                if (data is Order order) states[order.Id] = D.State(order.State);
                handler(changes);
            });
        }
    }
}
