// Stand-in for the Tinkoff Invest API server: instruments from instruments.txt; accounts, order books, orders, fills, cash and positions kept in memory; answers and streams come from that state.
using System.Globalization;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Tinkoff.InvestApi.V1;
using StreamOrderState = Tinkoff.InvestApi.V1.OrderStateStreamResponse.Types.OrderState;

namespace Tinkoff.InvestApi;

public sealed class StandInServer
{
    public static StandInServer Instance { get; } = new(typeof(StandInServer).Assembly.GetManifestResourceStream("Tinkoff.InvestApi.instruments.txt"));

    private sealed class Instrument
    {
        public string Kind, Uid, Ticker, ClassCode, Name, Exchange, Currency;
        public int Lot;
        public decimal Step, MarginBuy, MarginSell;
        public SecurityTradingStatus Status;
        public bool ApiTrade;
        public DateTime Expiration;
        public readonly List<(DateTime Time, decimal Price, long Lots)> Deals = new();
    }

    private sealed class Account(string id, decimal cash)
    {
        public readonly string Id = id;
        public decimal Cash = cash;
        public readonly Dictionary<string, long> Lots = new();
    }

    private sealed class Order
    {
        public string Id, RequestId;
        public Instrument Instrument;
        public Account Account;
        public OrderDirection Side;
        public OrderType Type;
        public long Lots, Done;
        public decimal Price;
        public DateTime Created;
        public OrderExecutionReportStatus Status = OrderExecutionReportStatus.ExecutionReportStatusNew;
        public readonly List<(string Id, decimal Price, long Lots, DateTime Time)> Fills = new();
        public bool Open => Status is OrderExecutionReportStatus.ExecutionReportStatusNew or OrderExecutionReportStatus.ExecutionReportStatusPartiallyfill;
    }

    /// <summary>One open stream: what it wants, and where its messages go.</summary>
    private sealed class Subscriber(string method, Account account, Func<object, bool> push)
    {
        public readonly string Method = method;
        public readonly Account Account = account;
        public readonly Func<object, bool> Push = push;
        public readonly HashSet<string> Trades = new();
        public readonly Dictionary<string, int> Books = new();
    }

    private readonly object _gate = new();
    private readonly List<Instrument> _instruments = new();
    private readonly Dictionary<string, Account> _accounts = new();
    private readonly List<Order> _orders = new();
    private readonly List<Subscriber> _subscribers = new();
    private readonly Account _marketMaker = new("market-maker", 0);
    private readonly decimal _startingCash;
    private readonly string _cashCurrency;
    private long _sequence;

    /// <summary>Reads the instruments, the market maker's resting orders and the opening cash of new accounts.</summary>
    public StandInServer(Stream data)
    {
        using var reader = new StreamReader(data);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            var f = line.Split(';');
            if (line.StartsWith("#") || f.Length < 2)
                continue;
            switch (f[0])
            {
                case "account":
                    _startingCash = Number(f[1]);
                    _cashCurrency = f[2];
                    break;
                case "book":
                    var order = NewOrder(_marketMaker, Find(f[1]), f[2] == "buy" ? OrderDirection.Buy : OrderDirection.Sell, OrderType.Limit, long.Parse(f[4]), Number(f[3]), "");
                    _orders.Add(order);
                    break;
                default:
                    _instruments.Add(new Instrument
                    {
                        Kind = f[0], Uid = f[1], Ticker = f[2], ClassCode = f[3], Name = f[4], Exchange = f[5], Lot = int.Parse(f[6]), Step = Number(f[7]),
                        Status = (SecurityTradingStatus)System.Enum.Parse(typeof(SecurityTradingStatus), f[8]), ApiTrade = f[9] == "true", Currency = f[10],
                        Expiration = f[11] == "" ? default : DateTime.SpecifyKind(DateTime.Parse(f[11], CultureInfo.InvariantCulture), DateTimeKind.Utc),
                        MarginBuy = f[12] == "" ? 0 : Number(f[12]), MarginSell = f[13] == "" ? 0 : Number(f[13]),
                    });
                    break;
            }
        }
    }

    private static decimal Number(string text) => decimal.Parse(text, CultureInfo.InvariantCulture);

    private static RpcException Error(StatusCode code, string message) => new(new Status(code, message));

    private static MoneyValue Money(decimal value, string currency)
    {
        var units = (long)value;
        return new MoneyValue { Units = units, Nano = (int)((value - units) * 1_000_000_000), Currency = currency };
    }

    private Account Authorize(string token)
    {
        // Here any non-empty token is accepted and gets its own new account, numbered from
        // 2000000001 upward with the opening cash from the file. The Tinkoff Invest API instead
        // rejects tokens it did not issue and serves the accounts a token already has.
        if (string.IsNullOrEmpty(token))
            throw Error(StatusCode.Unauthenticated, "no access token");
        if (!_accounts.TryGetValue(token, out var account))
            _accounts[token] = account = new Account((2_000_000_000 + _accounts.Count + 1).ToString(), _startingCash);
        return account;
    }

    private static Account Owned(Account account, string accountId)
        => accountId == account.Id ? account : throw Error(StatusCode.PermissionDenied, $"account {accountId} is not available for this token");

    private Instrument Lookup(string id) => _instruments.FirstOrDefault(i => i.Uid == id || i.Ticker == id);

    private Instrument Find(string id) => Lookup(id) ?? throw Error(StatusCode.NotFound, $"instrument {id} not found");

    private decimal PriceOf(Instrument instrument)
    {
        if (instrument.Deals.Count > 0)
            return instrument.Deals[instrument.Deals.Count - 1].Price;
        var quotes = _orders.Where(o => o.Open && o.Instrument == instrument).Select(o => o.Price).ToList();
        return quotes.Count == 0 ? 0 : (quotes.Min() + quotes.Max()) / 2;
    }

    public object Unary(string token, string method, object request)
    {
        lock (_gate)
        {
            var account = Authorize(token);
            switch (method)
            {
                case "GetAccounts":
                    // Only the account id is filled in here. The Tinkoff Invest API also returns
                    // the account's type, name, status and opening date.
                    return new GetAccountsResponse { Accounts = { new V1.Account { Id = account.Id } } };
                case "GetPortfolio":
                    return Portfolio(Owned(account, ((PortfolioRequest)request).AccountId));
                case "GetOperationsByCursor":
                    // Only the request's limit is used; its cursor, period and other filters are
                    // ignored, and the whole list comes back in one answer. The Tinkoff Invest API
                    // pages operations by cursor.
                    return Operations(Owned(account, ((GetOperationsByCursorRequest)request).AccountId), ((GetOperationsByCursorRequest)request).Limit);
                case "GetOrders":
                    var own = Owned(account, ((GetOrdersRequest)request).AccountId);
                    return new GetOrdersResponse { Orders = { _orders.Where(o => o.Account == own && o.Open).Select(State) } };
                case "GetOrderState":
                    var id = ((GetOrderStateRequest)request).OrderId;
                    Owned(account, ((GetOrderStateRequest)request).AccountId);
                    return State(_orders.FirstOrDefault(o => o.Account == account && o.Id == id) ?? throw Error(StatusCode.NotFound, $"order {id} not found"));
                case "PostOrder":
                    return Post(account, (PostOrderRequest)request);
                case "CancelOrder":
                    return Cancel(account, (CancelOrderRequest)request);
                case "Shares":
                    return new SharesResponse { Instruments = { Listed("share", (InstrumentsRequest)request).Select(Describe<Share>) } };
                case "Futures":
                    return new FuturesResponse { Instruments = { Listed("future", (InstrumentsRequest)request).Select(DescribeFuture) } };
                case "Options":
                    return new OptionsResponse { Instruments = { Listed("option", (InstrumentsRequest)request).Select(Describe<V1.Option>) } };
                case "GetCandles":
                    return Candles((GetCandlesRequest)request);
                default:
                    // Any method not listed above answers Unimplemented here, although the Tinkoff
                    // Invest API serves many more.
                    throw Error(StatusCode.Unimplemented, method);
            }
        }
    }

    /// <summary>Registers a stream; for a duplex call the returned action takes the client's requests.</summary>
    public Action<object> Open(string token, string method, object request, Func<object, bool> push)
    {
        lock (_gate)
        {
            var account = Authorize(token);
            var accounts = request switch
            {
                TradesStreamRequest r => r.Accounts,
                OrderStateStreamRequest r => r.Accounts,
                PortfolioStreamRequest r => r.Accounts,
                PositionsStreamRequest r => r.Accounts,
                _ => null,
            };
            foreach (var id in accounts ?? Enumerable.Empty<string>())
                Owned(account, id);
            var subscriber = new Subscriber(method, account, push);
            _subscribers.Add(subscriber);
            if (method == "PortfolioStream")
                push(new PortfolioStreamResponse { Portfolio = Portfolio(account) });
            return message => { lock (_gate) Subscribe(subscriber, (MarketDataRequest)message); };
        }
    }

    /// <summary>Unknown instruments are left out of a subscription.</summary>
    private void Subscribe(Subscriber subscriber, MarketDataRequest request)
    {
        IEnumerable<Instrument> Known(IEnumerable<string> ids) => ids.Select(Lookup).Where(i => i != null).ToList();

        if (request.SubscribeTradesRequest is { } trades)
            foreach (var instrument in Known(trades.Instruments.Select(i => i.InstrumentId)))
                if (trades.SubscriptionAction == SubscriptionAction.Subscribe)
                    subscriber.Trades.Add(instrument.Uid);
                else
                    subscriber.Trades.Remove(instrument.Uid);
        if (request.SubscribeInfoRequest is { SubscriptionAction: SubscriptionAction.Subscribe } info)
            foreach (var instrument in Known(info.Instruments.Select(i => i.InstrumentId)))
                subscriber.Push(new MarketDataResponse { TradingStatus = new TradingStatus { InstrumentUid = instrument.Uid, TradingStatus_ = instrument.Status } });
        if (request.SubscribeOrderBookRequest is { } books)
            foreach (var i in books.Instruments)
            {
                if (Lookup(i.InstrumentId) is not { } instrument)
                    continue;
                subscriber.Books.Remove(instrument.Uid);
                if (books.SubscriptionAction != SubscriptionAction.Subscribe)
                    continue;
                subscriber.Books[instrument.Uid] = i.Depth;
                subscriber.Push(new MarketDataResponse { Orderbook = Book(instrument, i.Depth) });
            }
    }

    private IEnumerable<Instrument> Listed(string kind, InstrumentsRequest request)
        => _instruments.Where(i => i.Kind == kind && (request.InstrumentStatus == InstrumentStatus.All || i.Status == SecurityTradingStatus.NormalTrading));

    private static T Describe<T>(Instrument i) where T : InstrumentMessage<T>, new() => new()
    {
        Uid = i.Uid, Ticker = i.Ticker, ClassCode = i.ClassCode, Name = i.Name, Exchange = i.Exchange, Lot = i.Lot,
        MinPriceIncrement = i.Step, TradingStatus = i.Status, ApiTradeAvailableFlag = i.ApiTrade,
    };

    private static Future DescribeFuture(Instrument i)
    {
        var future = Describe<Future>(i);
        future.MinPriceIncrementAmount = i.Step * i.Lot;
        future.ExpirationDate = Timestamp.FromDateTime(i.Expiration);
        future.InitialMarginOnBuy = Money(i.MarginBuy, i.Currency);
        future.InitialMarginOnSell = Money(i.MarginSell, i.Currency);
        return future;
    }

    private OrderBook Book(Instrument instrument, int depth)
    {
        IEnumerable<Order> Side(OrderDirection side) => _orders.Where(o => o.Open && o.Instrument == instrument && o.Side == side);
        IEnumerable<V1.Order> Levels(IEnumerable<Order> orders) => orders.GroupBy(o => o.Price).Take(depth)
            .Select(g => new V1.Order { Price = g.Key, Quantity = g.Sum(o => o.Lots - o.Done) });
        return new OrderBook
        {
            InstrumentUid = instrument.Uid,
            Bids = { Levels(Side(OrderDirection.Buy).OrderByDescending(o => o.Price)) },
            Asks = { Levels(Side(OrderDirection.Sell).OrderBy(o => o.Price)) },
        };
    }

    private Order NewOrder(Account account, Instrument instrument, OrderDirection side, OrderType type, long lots, decimal price, string requestId) => new()
    {
        Id = (++_sequence).ToString(), RequestId = requestId, Account = account, Instrument = instrument,
        Side = side, Type = type, Lots = lots, Price = price, Created = DateTime.UtcNow,
    };

    private PostOrderResponse Post(Account account, PostOrderRequest request)
    {
        Owned(account, request.AccountId);
        var instrument = Find(request.InstrumentId);
        decimal price = request.Price ?? 0m;
        if (instrument.Status != SecurityTradingStatus.NormalTrading || !instrument.ApiTrade)
            throw Error(StatusCode.FailedPrecondition, $"instrument {instrument.Ticker} is not available for trading");
        if (request.Quantity <= 0 || request.Direction == OrderDirection.Unspecified)
            throw Error(StatusCode.InvalidArgument, "quantity and direction are required");
        if (request.OrderType == OrderType.Limit && (price <= 0 || price % instrument.Step != 0))
            throw Error(StatusCode.InvalidArgument, $"price {price} is not a positive multiple of {instrument.Step}");
        if (request.OrderType is not (OrderType.Limit or OrderType.Market))
            throw Error(StatusCode.InvalidArgument, $"order type {request.OrderType} is not supported");

        var order = NewOrder(account, instrument, request.Direction, request.OrderType, request.Quantity, price, request.OrderId);
        _orders.Add(order);
        var changed = new List<Order> { order };
        var buy = order.Side == OrderDirection.Buy;
        var makers = _orders.Where(o => o.Open && o.Instrument == instrument && o.Side != order.Side
                && (order.Type == OrderType.Market || (buy ? o.Price <= price : o.Price >= price)))
            .OrderBy(o => buy ? o.Price : -o.Price).ThenBy(o => long.Parse(o.Id)).ToList();
        foreach (var maker in makers.TakeWhile(_ => order.Open))
        {
            var lots = Math.Min(order.Lots - order.Done, maker.Lots - maker.Done);
            var time = DateTime.UtcNow;
            var tradeId = (++_sequence).ToString();
            foreach (var o in new[] { order, maker })
            {
                o.Fills.Add((tradeId, maker.Price, lots, time));
                o.Done += lots;
                o.Status = o.Done == o.Lots ? OrderExecutionReportStatus.ExecutionReportStatusFill : OrderExecutionReportStatus.ExecutionReportStatusPartiallyfill;
                var sign = o.Side == OrderDirection.Buy ? 1 : -1;
                o.Account.Lots[instrument.Uid] = o.Account.Lots.TryGetValue(instrument.Uid, out var held) ? held + sign * lots : sign * lots;
                o.Account.Cash -= sign * maker.Price * lots * instrument.Lot;
            }
            instrument.Deals.Add((time, maker.Price, lots));
            changed.Add(maker);
            Publish("MarketDataStream", s => s.Trades.Contains(instrument.Uid), () => new MarketDataResponse
            {
                Trade = new Trade
                {
                    InstrumentUid = instrument.Uid, Price = maker.Price, Quantity = lots, Time = Timestamp.FromDateTime(time),
                    Direction = buy ? TradeDirection.Buy : TradeDirection.Sell,
                },
            });
        }
        if (order.Open && order.Type == OrderType.Market)
            order.Status = order.Done == 0 ? OrderExecutionReportStatus.ExecutionReportStatusRejected : OrderExecutionReportStatus.ExecutionReportStatusCancelled;
        Changed(changed, new HashSet<string>(order.Fills.Select(f => f.Id)));
        // The answer here is empty. The Tinkoff Invest API's PostOrderResponse carries the order
        // id, execution status and lot counts. With this stub the order's state can only be read
        // through GetOrders, GetOrderState or the order-state stream.
        return new PostOrderResponse();
    }

    private CancelOrderResponse Cancel(Account account, CancelOrderRequest request)
    {
        Owned(account, request.AccountId);
        var order = _orders.FirstOrDefault(o => o.Account == account && o.Id == request.OrderId)
            ?? throw Error(StatusCode.NotFound, $"order {request.OrderId} not found");
        if (!order.Open)
            throw Error(StatusCode.FailedPrecondition, $"order {order.Id} is {order.Status}");
        order.Status = OrderExecutionReportStatus.ExecutionReportStatusCancelled;
        Changed(new List<Order> { order }, new HashSet<string>());
        return new CancelOrderResponse { Time = Timestamp.FromDateTime(DateTime.UtcNow) };
    }

    /// <summary>Sends what changed orders alter: order states, own trades, portfolio, positions and order books.</summary>
    private void Changed(List<Order> orders, HashSet<string> newTrades)
    {
        foreach (var order in orders)
        {
            Publish("OrderStateStream", s => s.Account == order.Account, () => new OrderStateStreamResponse { OrderState = StreamState(order) });
            var trades = order.Fills.Where(f => newTrades.Contains(f.Id)).ToList();
            if (trades.Count > 0)
                Publish("TradesStream", s => s.Account == order.Account, () => new TradesStreamResponse
                {
                    OrderTrades = new OrderTrades
                    {
                        OrderId = order.Id, AccountId = order.Account.Id, InstrumentUid = order.Instrument.Uid, Direction = order.Side,
                        CreatedAt = Timestamp.FromDateTime(order.Created),
                        Trades = { trades.Select(f => new OrderTrade { TradeId = f.Id, Price = f.Price, Quantity = f.Lots, DateTime = Timestamp.FromDateTime(f.Time) }) },
                    },
                });
        }
        foreach (var account in orders.Select(o => o.Account).Distinct())
        {
            Publish("PortfolioStream", s => s.Account == account, () => new PortfolioStreamResponse { Portfolio = Portfolio(account) });
            Publish("PositionsStream", s => s.Account == account, () => new PositionsStreamResponse { Position = Positions(account) });
        }
        var instrument = orders[0].Instrument;
        foreach (var s in _subscribers.Where(s => s.Books.ContainsKey(instrument.Uid)).ToList())
            if (!s.Push(new MarketDataResponse { Orderbook = Book(instrument, s.Books[instrument.Uid]) }))
                _subscribers.Remove(s);
    }

    private void Publish(string method, Func<Subscriber, bool> wants, Func<object> message)
    {
        foreach (var s in _subscribers.Where(s => s.Method == method && wants(s)).ToList())
            if (!s.Push(message()))
                _subscribers.Remove(s);
    }

    private OrderState State(Order o)
    {
        var executed = o.Fills.Sum(f => f.Price * f.Lots * o.Instrument.Lot);
        return new OrderState
        {
            OrderId = o.Id, OrderRequestId = o.RequestId, ExecutionReportStatus = o.Status, LotsRequested = o.Lots, LotsExecuted = o.Done,
            InitialSecurityPrice = Money(o.Price, o.Instrument.Currency), ExecutedOrderPrice = Money(executed, o.Instrument.Currency),
            AveragePositionPrice = Money(o.Done == 0 ? 0 : executed / (o.Done * o.Instrument.Lot), o.Instrument.Currency),
            Direction = o.Side, OrderType = o.Type, Currency = o.Instrument.Currency, OrderDate = Timestamp.FromDateTime(o.Created),
            InstrumentUid = o.Instrument.Uid,
            Stages = { o.Fills.Select(f => new OrderStage { TradeId = f.Id, Price = Money(f.Price, o.Instrument.Currency), Quantity = f.Lots, ExecutionTime = Timestamp.FromDateTime(f.Time) }) },
        };
    }

    private static StreamOrderState StreamState(Order o) => new()
    {
        OrderId = o.Id, OrderRequestId = o.RequestId, ClientCode = o.Account.Id, AccountId = o.Account.Id, CreatedAt = Timestamp.FromDateTime(o.Created),
        ExecutionReportStatus = o.Status, Ticker = o.Instrument.Ticker, ClassCode = o.Instrument.ClassCode, LotSize = o.Instrument.Lot,
        Direction = o.Side, OrderType = o.Type, OrderPrice = Money(o.Price, o.Instrument.Currency), Currency = o.Instrument.Currency,
        LotsRequested = o.Lots, LotsExecuted = o.Done, LotsLeft = o.Open ? o.Lots - o.Done : 0, InstrumentUid = o.Instrument.Uid,
        Trades = { o.Fills.Select(f => new OrderTrade { TradeId = f.Id, Price = f.Price, Quantity = f.Lots, DateTime = Timestamp.FromDateTime(f.Time) }) },
    };

    private PortfolioResponse Portfolio(Account account)
    {
        var held = account.Lots.Where(p => p.Value != 0).Select(p => (Instrument: Find(p.Key), Lots: p.Value)).ToList();
        decimal Worth(string kind) => held.Where(h => h.Instrument.Kind == kind).Sum(h => h.Lots * h.Instrument.Lot * PriceOf(h.Instrument));
        var response = new PortfolioResponse
        {
            AccountId = account.Id,
            TotalAmountCurrencies = Money(account.Cash, _cashCurrency),
            TotalAmountShares = Money(Worth("share"), _cashCurrency),
            TotalAmountFutures = Money(Worth("future"), _cashCurrency),
            TotalAmountPortfolio = Money(account.Cash + Worth("share") + Worth("future") + Worth("option"), _cashCurrency),
            Positions = { new PortfolioPosition { InstrumentType = "currency", InstrumentUid = _cashCurrency, QuantityLots = account.Cash, BlockedLots = 0m, CurrentPrice = Money(1, _cashCurrency) } },
        };
        response.Positions.AddRange(held.Select(h => new PortfolioPosition
        {
            InstrumentType = h.Instrument.Kind, InstrumentUid = h.Instrument.Uid, QuantityLots = h.Lots,
            BlockedLots = _orders.Where(o => o.Open && o.Account == account && o.Instrument == h.Instrument && o.Side == OrderDirection.Sell).Sum(o => o.Lots - o.Done),
            CurrentPrice = Money(PriceOf(h.Instrument), h.Instrument.Currency),
        }));
        return response;
    }

    private PositionData Positions(Account account)
    {
        var data = new PositionData { AccountId = account.Id };
        data.Money.Add(new PositionsMoney
        {
            AvailableValue = Money(account.Cash, _cashCurrency),
            BlockedValue = Money(_orders.Where(o => o.Open && o.Account == account && o.Side == OrderDirection.Buy).Sum(o => (o.Lots - o.Done) * o.Price * o.Instrument.Lot), _cashCurrency),
        });
        foreach (var p in account.Lots.Where(p => p.Value != 0))
        {
            var instrument = Find(p.Key);
            var blocked = _orders.Where(o => o.Open && o.Account == account && o.Instrument == instrument && o.Side == OrderDirection.Sell).Sum(o => o.Lots - o.Done) * instrument.Lot;
            var balance = p.Value * instrument.Lot;
            if (instrument.Kind == "share")
                data.Securities.Add(new PositionsSecurities { InstrumentUid = p.Key, Balance = balance, Blocked = blocked });
            else if (instrument.Kind == "future")
                data.Futures.Add(new PositionsFutures { InstrumentUid = p.Key, Balance = balance, Blocked = blocked });
            else
                data.Options.Add(new PositionsOptions { InstrumentUid = p.Key, Balance = balance, Blocked = blocked });
        }
        return data;
    }

    /// <summary>Finished orders with their fills, newest first, as buy and sell operations; quantities in pieces.</summary>
    private GetOperationsByCursorResponse Operations(Account account, int limit)
    {
        var done = _orders.Where(o => o.Account == account && !o.Open && (o.Done > 0 || o.Status == OrderExecutionReportStatus.ExecutionReportStatusCancelled))
            .OrderByDescending(o => long.Parse(o.Id)).Take(limit > 0 ? limit : int.MaxValue);
        return new GetOperationsByCursorResponse
        {
            Items =
            {
                done.Select(o => new OperationItem
                {
                    Id = o.Id, Date = Timestamp.FromDateTime(o.Created), InstrumentUid = o.Instrument.Uid,
                    Type = o.Side == OrderDirection.Buy ? OperationType.Buy : OperationType.Sell,
                    State = o.Status == OrderExecutionReportStatus.ExecutionReportStatusFill ? OperationState.Executed : OperationState.Canceled,
                    Quantity = o.Lots * o.Instrument.Lot, QuantityDone = o.Done * o.Instrument.Lot,
                    Price = Money(o.Done == 0 ? o.Price : o.Fills.Sum(f => f.Price * f.Lots) / o.Done, o.Instrument.Currency),
                    TradesInfo = new OperationItemTrades
                    {
                        Trades = { o.Fills.Select(f => new OperationItemTrade { Num = f.Id, Date = Timestamp.FromDateTime(f.Time), Quantity = f.Lots * o.Instrument.Lot, Price = Money(f.Price, o.Instrument.Currency) }) },
                    },
                }),
            },
        };
    }

    /// <summary>Candles built from the deals done on this server within [From, To); a period longer than the interval allows is refused.</summary>
    private GetCandlesResponse Candles(GetCandlesRequest request)
    {
        // Candles here come only from deals made on this server while it runs, so an instrument
        // with no such deals gets none. The Tinkoff Invest API returns the exchange's candle
        // history.
        var instrument = Find(request.HasInstrumentId ? request.InstrumentId : request.Figi);
        var from = request.From.ToDateTime();
        var to = request.To.ToDateTime();
        if (request.Interval == CandleInterval.Unspecified || from >= to)
            throw Error(StatusCode.InvalidArgument, "interval and a period from before to are required");
        var maxDays = request.Interval switch
        {
            CandleInterval._30Min => 2, CandleInterval.Hour => 7, CandleInterval._2Hour or CandleInterval._4Hour => 30,
            CandleInterval.Day => 366, CandleInterval.Week => 731, CandleInterval.Month => 3660, _ => 1,
        };
        if (to - from > TimeSpan.FromDays(maxDays))
            throw Error(StatusCode.InvalidArgument, "the period is longer than the interval allows");
        var response = new GetCandlesResponse();
        response.Candles.AddRange(instrument.Deals.Where(d => d.Time >= from && d.Time < to)
            .GroupBy(d => Start(d.Time, request.Interval))
            .Select(g => new HistoricCandle
            {
                Time = Timestamp.FromDateTime(g.Key), Open = g.First().Price, Close = g.Last().Price,
                High = g.Max(d => d.Price), Low = g.Min(d => d.Price), Volume = g.Sum(d => d.Lots),
            }));
        return response;
    }

    private static DateTime Start(DateTime time, CandleInterval interval)
    {
        var minutes = interval switch
        {
            CandleInterval._1Min => 1, CandleInterval._3Min => 3, CandleInterval._5Min => 5, CandleInterval._10Min => 10,
            CandleInterval._15Min => 15, CandleInterval._30Min => 30, CandleInterval.Hour => 60, CandleInterval._2Hour => 120,
            CandleInterval._4Hour => 240, CandleInterval.Day => 1440, _ => 0,
        };
        if (minutes > 0)
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.FromMinutes(minutes).Ticks, DateTimeKind.Utc);
        return interval == CandleInterval.Week
            ? time.Date.AddDays(-(((int)time.DayOfWeek + 6) % 7))
            : new DateTime(time.Year, time.Month, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
