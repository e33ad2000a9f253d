// Stand-in for the Binance.Net client library: REST and socket clients served by the in-process stand-in exchange.
using Binance.Net.Enums;
using Binance.Net.Interfaces;
using Binance.Net.Objects;
using Binance.Net.Objects.Models;
using Binance.Net.Objects.Models.Futures.Socket;
using Binance.Net.Objects.Models.Spot;
using Binance.Net.Objects.Models.Spot.Socket;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using StandInExchange;

namespace Binance.Net.Clients
{
    public class BinanceClient
    {
        internal static Venue Venue => Venue.Get("Binance");

        public BinanceClient() : this(new BinanceClientOptions()) { }

        /// <summary>
        /// Only the API key is read from the options. The per-API options and any base address are
        /// ignored, unlike the real client, which uses them to configure its requests.
        /// </summary>
        public BinanceClient(BinanceClientOptions options)
        {
            var key = options.ApiCredentials?.Key;
            SpotApi = new BinanceRestApi("Spot", key);
            UsdFuturesApi = new BinanceRestApi("UsdFutures", key);
            CoinFuturesApi = new BinanceRestApi("CoinFutures", key);
        }

        public BinanceRestApi SpotApi { get; }
        public BinanceRestApi UsdFuturesApi { get; }
        public BinanceRestApi CoinFuturesApi { get; }
    }

    public class BinanceRestApi
    {
        public BinanceRestApi(string market, string key) { Account = new BinanceAccountApi(key, market); ExchangeData = new BinanceExchangeDataApi(market); Trading = new BinanceTradingApi(market, key); }
        public BinanceAccountApi Account { get; }
        public BinanceExchangeDataApi ExchangeData { get; }
        public BinanceTradingApi Trading { get; }
    }

    /// <summary>User data streams: a listen key names the account whose updates a socket subscription receives.</summary>
    public class BinanceAccountApi
    {
        private readonly string _key, _market;
        public BinanceAccountApi(string key, string market) { _key = key; _market = market; }
        private static Venue V => BinanceClient.Venue;

        /// <summary>The account's wallet: one balance per asset.</summary>
        public Task<WebCallResult<BinanceAccountInfo>> GetAccountInfoAsync(CancellationToken ct = default) => Rest.Call(() => new BinanceAccountInfo
        {
            Balances = V.GetBalances(_key).Select(b => new BinanceBalance { Asset = b.Asset, Available = b.Available, Locked = b.Locked }).ToList()
        });

        /// <summary>The account's contract positions in this market; quantity is signed (short below zero).</summary>
        public Task<WebCallResult<IEnumerable<BinancePosition>>> GetPositionInformationAsync(string symbol = null, CancellationToken ct = default) => Rest.Call(() =>
            V.GetPositions(_key, _market).Where(p => symbol == null || p.Symbol == symbol)
                .Select(p => new BinancePosition { Symbol = p.Symbol, Quantity = p.Quantity, EntryPrice = p.EntryPrice, UpdateTime = p.UpdateTime }));

        /// <summary>
        /// Every CancellationToken in this file is ignored, whereas the real library passes it on
        /// to the request.
        /// </summary>
        public Task<WebCallResult<string>> StartUserStreamAsync(CancellationToken ct = default) => Rest.Call(() => V.StartUserStream(_key));
        public Task<WebCallResult<object>> KeepAliveUserStreamAsync(string listenKey, CancellationToken ct = default) => Rest.Call(() => Alive(listenKey));
        public Task<WebCallResult<object>> StopUserStreamAsync(string listenKey, CancellationToken ct = default) => Rest.Call(() => Stop(listenKey));
        /// <summary>
        /// Margin streams reuse the spot listen key and account here, whereas Binance issues a
        /// separate margin listen key.
        /// </summary>
        public Task<WebCallResult<string>> StartMarginUserStreamAsync(CancellationToken ct = default) => StartUserStreamAsync(ct);
        public Task<WebCallResult<object>> KeepAliveMarginUserStreamAsync(string listenKey, CancellationToken ct = default) => KeepAliveUserStreamAsync(listenKey, ct);
        public Task<WebCallResult<object>> StopMarginUserStreamAsync(string listenKey, CancellationToken ct = default) => StopUserStreamAsync(listenKey, ct);

        /// <summary>
        /// This only checks that the symbol is a spot instrument and then opens an ordinary user
        /// stream, whereas Binance gives each isolated margin account its own listen key.
        /// </summary>
        public Task<WebCallResult<string>> StartIsolatedMarginUserStreamAsync(string symbol, CancellationToken ct = default) => Rest.Call(() =>
        {
            if (!V.GetInstruments("Spot").Any(i => i.Symbol == symbol)) throw new ExchangeException(-3052, "Isolated margin account does not exist.");
            return V.StartUserStream(_key);
        });

        private static object Alive(string listenKey) => V.KeepAliveUserStream(listenKey) ? new object() : throw new ExchangeException(-1125, "This listenKey does not exist.");
        private static object Stop(string listenKey) => V.StopUserStream(listenKey) ? new object() : throw new ExchangeException(-1125, "This listenKey does not exist.");
    }

    public class BinanceExchangeDataApi
    {
        private readonly string _market;
        public BinanceExchangeDataApi(string market) { _market = market; }

        public Task<WebCallResult<BinanceOrderBook>> GetOrderBookAsync(string symbol, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => BinanceSocketStreams.ToBook(BinanceClient.Venue.GetOrderBook(_market, symbol, limit ?? 100), null, null));

        public Task<WebCallResult<BinanceExchangeInfo>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call(() => new BinanceExchangeInfo
        {
            ServerTime = BinanceClient.Venue.ServerTime,
            Symbols = BinanceClient.Venue.GetInstruments(_market).Select(i => new BinanceSymbol
            {
                Name = i.Symbol, BaseAsset = i.Base, QuoteAsset = i.Quote, ContractSize = i.ContractValue,
                PriceFilter = new BinanceSymbolPriceFilter { TickSize = i.TickSize },
                LotSizeFilter = new BinanceSymbolLotSizeFilter { StepSize = i.LotSize, MinQuantity = i.MinQuantity, MaxQuantity = i.MaxQuantity }
            }).ToList()
        });

        /// <summary>Candles of the venue's trades; the interval's value is its length in seconds.</summary>
        public Task<WebCallResult<IEnumerable<BinanceKline>>> GetKlinesAsync(string symbol, KlineInterval interval, DateTime? startTime = null, DateTime? endTime = null, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => BinanceClient.Venue.GetKlines(_market, symbol, TimeSpan.FromSeconds((int)interval), startTime, endTime, Math.Min(limit ?? 500, 1000))
                .Select(k => new BinanceKline { OpenTime = k.OpenTime, OpenPrice = k.Open, HighPrice = k.High, LowPrice = k.Low, ClosePrice = k.Close, Volume = k.Volume }));
    }

    /// <summary>Orders and own trades of the key's account in one market (Spot, UsdFutures or CoinFutures).</summary>
    public class BinanceTradingApi
    {
        private readonly string _market, _key;
        public BinanceTradingApi(string market, string key) { _market = market; _key = key; }
        private static Venue V => BinanceClient.Venue;

        /// <summary>LimitMaker (no time in force) and GoodTillCrossing are post-only; a stop order needs a stop price, which no caller sends.</summary>
        public Task<WebCallResult<BinanceOrder>> PlaceOrderAsync(string symbol, OrderSide side, OrderType type, decimal? quantity = null, decimal? price = null,
            TimeInForce? timeInForce = null, string newClientOrderId = null, CancellationToken ct = default) => Rest.Call(() =>
        {
            if (type == OrderType.StopLimit) throw new ExchangeException(-1102, "Mandatory parameter 'stopPrice' was not sent, was empty/null, or malformed.");
            if (type == OrderType.LimitMaker && timeInForce != null) throw new ExchangeException(-1106, "Parameter 'timeInForce' sent when not required.");
            return ToOrder(V.PlaceOrder(_key, _market, symbol, (Side)side, type == OrderType.Market ? OrderKind.Market : OrderKind.Limit, quantity ?? 0,
                type == OrderType.Market ? null : price, newClientOrderId, type == OrderType.LimitMaker || timeInForce == TimeInForce.GoodTillCrossing));
        });

        public Task<WebCallResult<BinanceOrder>> CancelOrderAsync(string symbol, long? orderId = null, string origClientOrderId = null, CancellationToken ct = default) =>
            Rest.Call(() => ToOrder(V.CancelOrder(_key, _market, orderId, origClientOrderId)));

        public Task<WebCallResult<IEnumerable<BinanceOrder>>> GetOpenOrdersAsync(string symbol = null, CancellationToken ct = default) =>
            Rest.Call(() => V.GetOrders(_key, _market, symbol, true).Select(ToOrder));

        public Task<WebCallResult<IEnumerable<BinanceOrder>>> GetOrdersAsync(string symbol, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => V.GetOrders(_key, _market, symbol).OrderByDescending(o => o.Id).Take(limit ?? 500).Select(ToOrder));

        public Task<WebCallResult<IEnumerable<BinanceTrade>>> GetUserTradesAsync(string symbol, int? limit = null, CancellationToken ct = default) =>
            Rest.Call(() => V.GetFills(_key, _market, symbol).OrderByDescending(f => f.TradeId).Take(limit ?? 500).Select(f => new BinanceTrade
            {
                Id = f.TradeId, OrderId = f.OrderId, Symbol = f.Symbol, Price = f.Price, Quantity = f.Quantity, QuoteQuantity = f.Price * f.Quantity,
                IsBuyer = f.Side == Side.Buy, IsMaker = f.IsMaker, Timestamp = f.Time
            }));

        /// <summary>
        /// Only Limit or Market come out, so a LimitMaker order reads back as Limit, unlike
        /// Binance, which reports LIMIT_MAKER.
        /// </summary>
        private static BinanceOrder ToOrder(Order o) => new()
        {
            Id = o.Id, ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = (OrderSide)o.Side, Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market,
            Status = BinanceSocketStreams.Status(o.State), Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled,
            AveragePrice = o.AveragePrice, CreateTime = o.CreateTime, UpdateTime = o.UpdateTime
        };
    }

    public class BinanceSocketClient : BaseSocketClient
    {
        public BinanceSocketClient() : this(new BinanceSocketClientOptions()) { }

        /// <summary>
        /// The options are ignored in this stub.
        /// </summary>
        public BinanceSocketClient(BinanceSocketClientOptions options)
        {
            SpotStreams = new BinanceSocketStreams(this, "Spot");
            UsdFuturesStreams = new BinanceSocketStreams(this, "UsdFutures");
            CoinFuturesStreams = new BinanceSocketStreams(this, "CoinFutures");
        }

        public BinanceSocketStreams SpotStreams { get; }
        public BinanceSocketStreams UsdFuturesStreams { get; }
        public BinanceSocketStreams CoinFuturesStreams { get; }
    }

    public class BinanceSocketStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _market;
        public BinanceSocketStreams(BaseSocketClient client, string market) { _client = client; _market = market; }
        private static Venue V => BinanceClient.Venue;

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, V, () => { V.Find(_market, symbol); return topic(_market, symbol); }, handler);

        private static DataEvent<T> Event<T>(T data, string topic) => new(data, topic);

        internal static BinanceOrderBook ToBook(StandInExchange.OrderBook book, List<Level> bids, List<Level> asks) => new()
        {
            Symbol = book.Symbol, LastUpdateId = book.Sequence, FirstUpdateId = book.Sequence, LastUpdateIdStream = book.Sequence - 1, EventTime = book.Time,
            Bids = (bids ?? book.Bids).Select(l => new BinanceOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
            Asks = (asks ?? book.Asks).Select(l => new BinanceOrderBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
        };

        public Task<CallResult<UpdateSubscription>> SubscribeToTickerUpdatesAsync(string symbol, Action<DataEvent<BinanceStreamTick>> onMessage, CancellationToken ct = default) =>
            On<Ticker>(symbol, Topics.Ticker, t => onMessage(Event(new BinanceStreamTick
            {
                Symbol = t.Symbol, LastPrice = t.LastPrice, OpenPrice = t.OpenPrice, HighPrice = t.HighPrice, LowPrice = t.LowPrice,
                Volume = t.Volume, OpenTime = t.Time.AddDays(-1), CloseTime = t.Time, EventTime = t.Time
            }, "ticker")));

        /// <summary>
        /// The mark price is the last trade price here, and the next funding time is computed
        /// locally as the next 8-hour UTC boundary: an update at 13:20 gives 16:00. Binance sends
        /// both in the stream message, and its mark price is not the last trade price.
        /// updateInterval is ignored.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToMarkPriceUpdatesAsync(string symbol, int? updateInterval, Action<DataEvent<BinanceFuturesUsdtStreamMarkPrice>> onMessage, CancellationToken ct = default) =>
            On<Ticker>(symbol, Topics.Ticker, t => onMessage(Event(new BinanceFuturesUsdtStreamMarkPrice
            {
                Symbol = t.Symbol, MarkPrice = t.LastPrice, FundingRate = t.FundingRate, EventTime = t.Time,
                NextFundingTime = new DateTime(t.Time.Ticks - t.Time.Ticks % TimeSpan.FromHours(8).Ticks, DateTimeKind.Utc).AddHours(8)
            }, "markPrice")));

        public Task<CallResult<UpdateSubscription>> SubscribeToBookTickerUpdatesAsync(string symbol, Action<DataEvent<BinanceStreamBookPrice>> onMessage, CancellationToken ct = default) =>
            On<Ticker>(symbol, Topics.Ticker, t => onMessage(Event(new BinanceStreamBookPrice
            {
                Symbol = t.Symbol, BestBidPrice = t.BestBidPrice ?? 0, BestBidQuantity = t.BestBidQuantity ?? 0,
                BestAskPrice = t.BestAskPrice ?? 0, BestAskQuantity = t.BestAskQuantity ?? 0
            }, "bookTicker")));

        /// <summary>
        /// updateInterval is ignored, and levels just takes that many entries from each side.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToPartialOrderBookUpdatesAsync(string symbol, int levels, int? updateInterval, Action<DataEvent<IBinanceOrderBook>> onMessage, CancellationToken ct = default) =>
            On<StandInExchange.OrderBook>(symbol, Topics.Book, b => onMessage(Event<IBinanceOrderBook>(ToBook(b, b.Bids.Take(levels).ToList(), b.Asks.Take(levels).ToList()), "depth")));

        /// <summary>Diff depth: each update carries only the levels that changed since the previous one.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, int? updateInterval, Action<DataEvent<IBinanceFuturesEventOrderBook>> onMessage, CancellationToken ct = default)
        {
            // The snapshot only seeds the diff and is never delivered to onMessage. updateInterval
            // is ignored.
            var diff = new BookDiff();
            diff.Next(V.GetOrderBook(_market, symbol, 1000), 1000);
            return On<StandInExchange.OrderBook>(symbol, Topics.Book, b =>
            {
                var (bids, asks) = diff.Next(b, 1000);
                onMessage(Event<IBinanceFuturesEventOrderBook>(ToBook(b, bids, asks), "depthUpdate"));
            });
        }

        private static BinanceStreamTrade Trade(PublicTrade t, BinanceStreamTrade into)
        {
            into.Id = t.Id; into.Symbol = t.Symbol; into.Price = t.Price; into.Quantity = t.Quantity; into.TradeTime = t.Time; into.EventTime = t.Time;
            into.BuyerIsMaker = t.TakerSide == Side.Sell;
            return into;
        }

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<BinanceStreamTrade>> onMessage, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onMessage(Event(Trade(t, new BinanceStreamTrade()), "trade")));

        /// <summary>
        /// Each public trade becomes its own aggregate event here, whereas Binance's aggTrade
        /// stream merges consecutive fills of one taker order at one price.
        /// </summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToAggregatedTradeUpdatesAsync(string symbol, Action<DataEvent<BinanceStreamAggregatedTrade>> onMessage, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onMessage(Event((BinanceStreamAggregatedTrade)Trade(t, new BinanceStreamAggregatedTrade()), "aggTrade")));

        private Task<CallResult<UpdateSubscription>> UserData(string listenKey, Action<string, object> handler) =>
            Streams.Subscribe(_client, V, () =>
            {
                var account = V.AccountOfListenKey(listenKey);
                return new[] { Topics.Orders(account), Topics.Balances(account), Topics.Positions(account) };
            }, handler);

        /// <summary>Spot (and margin) user data: order updates and balance changes of the listen key's account.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(string listenKey,
            Action<DataEvent<BinanceStreamOrderUpdate>> onOrderUpdateMessage, Action<DataEvent<BinanceStreamOrderList>> onOcoOrderUpdateMessage,
            Action<DataEvent<BinanceStreamPositionsUpdate>> onAccountPositionMessage, Action<DataEvent<BinanceStreamBalanceUpdate>> onAccountBalanceUpdate,
            CancellationToken ct = default) =>
            UserData(listenKey, (topic, data) =>
            {
                // Only order and balance events arrive here, one balance per message.
                // onOcoOrderUpdateMessage and onAccountBalanceUpdate are never invoked, while
                // Binance also sends list-status and balance-update messages.
                if (data is Order o && o.Market == _market)
                    onOrderUpdateMessage?.Invoke(Event(new BinanceStreamOrderUpdate
                    {
                        Id = o.Id, ClientOrderId = o.ClientOrderId, Symbol = o.Symbol, Side = (OrderSide)o.Side, Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market,
                        Status = Status(o.State), ExecutionType = o.State == OrderState.Canceled ? ExecutionType.Canceled : o.QuantityFilled > 0 ? ExecutionType.Trade : ExecutionType.New,
                        Price = o.Price, Quantity = o.Quantity, QuantityFilled = o.QuantityFilled, QuoteQuantityFilled = o.QuoteQuantityFilled,
                        LastPriceFilled = o.LastFillPrice, LastQuantityFilled = o.LastFillQuantity, TradeId = o.LastTradeId, BuyerIsMaker = o.LastFillIsMaker,
                        CreateTime = o.CreateTime, UpdateTime = o.UpdateTime, EventTime = o.UpdateTime
                    }, topic));
                else if (data is Balance b)
                    onAccountPositionMessage?.Invoke(Event(new BinanceStreamPositionsUpdate
                    {
                        Balances = new[] { new BinanceStreamBalance { Asset = b.Asset, Available = b.Available, Locked = b.Locked } }, LastUpdated = DateTime.UtcNow
                    }, topic));
            });

        /// <summary>Futures user data: account (balances, positions) and order updates of the listen key's account.</summary>
        public Task<CallResult<UpdateSubscription>> SubscribeToUserDataUpdatesAsync(string listenKey,
            Action<DataEvent<BinanceFuturesStreamConfigUpdate>> onLeverageUpdate, Action<DataEvent<BinanceFuturesStreamMarginUpdate>> onMarginUpdate,
            Action<DataEvent<BinanceFuturesStreamAccountUpdate>> onAccountUpdate, Action<DataEvent<BinanceFuturesStreamOrderUpdate>> onOrderUpdate,
            Action<DataEvent<BinanceStreamEvent>> onListenKeyExpired, CancellationToken ct = default) =>
            UserData(listenKey, (topic, data) =>
            {
                // onLeverageUpdate, onMarginUpdate and onListenKeyExpired are never invoked. Each
                // balance or position comes in its own account update with Reason always ORDER,
                // whereas Binance's ACCOUNT_UPDATE can bundle several balances and positions with
                // various reasons.
                if (data is Order o && o.Market == _market)
                    onOrderUpdate?.Invoke(Event(new BinanceFuturesStreamOrderUpdate
                    {
                        EventTime = o.UpdateTime,
                        UpdateData = new BinanceFuturesStreamOrderUpdateData
                        {
                            Symbol = o.Symbol, OrderId = o.Id, ClientOrderId = o.ClientOrderId, Side = (OrderSide)o.Side,
                            Type = o.Kind == OrderKind.Limit ? OrderType.Limit : OrderType.Market, Status = Status(o.State),
                            ExecutionType = o.State == OrderState.Canceled ? ExecutionType.Canceled : o.QuantityFilled > 0 ? ExecutionType.Trade : ExecutionType.New,
                            Price = o.Price, AveragePrice = o.AveragePrice, Quantity = o.Quantity, AccumulatedQuantityOfFilledTrades = o.QuantityFilled,
                            PriceLastFilledTrade = o.LastFillPrice, QuantityOfLastFilledTrade = o.LastFillQuantity, TradeId = o.LastTradeId, BuyerIsMaker = o.LastFillIsMaker, UpdateTime = o.UpdateTime
                        }
                    }, topic));
                else if (data is Balance b)
                    onAccountUpdate?.Invoke(Event(new BinanceFuturesStreamAccountUpdate
                    {
                        UpdateData = new BinanceFuturesStreamAccountUpdateData
                        {
                            Reason = "ORDER", Balances = new[] { new BinanceFuturesStreamBalance { Asset = b.Asset, WalletBalance = b.Total, CrossWalletBalance = b.Available } }
                        }
                    }, topic));
                else if (data is Position p && p.Market == _market)
                    onAccountUpdate?.Invoke(Event(new BinanceFuturesStreamAccountUpdate
                    {
                        UpdateData = new BinanceFuturesStreamAccountUpdateData
                        {
                            Reason = "ORDER", Positions = new[] { new BinanceFuturesStreamPosition { Symbol = p.Symbol, Quantity = p.Quantity, EntryPrice = p.EntryPrice, RealizedPnl = p.RealizedPnl } }
                        }
                    }, topic));
            });

        internal static OrderStatus Status(OrderState s) => s switch
        {
            OrderState.PartiallyFilled => OrderStatus.PartiallyFilled,
            OrderState.Filled => OrderStatus.Filled,
            OrderState.Canceled => OrderStatus.Canceled,
            OrderState.Rejected => OrderStatus.Rejected,
            _ => OrderStatus.New
        };
    }
}
