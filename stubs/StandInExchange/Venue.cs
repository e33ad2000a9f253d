// Stand-in exchange: one in-process market place per exchange name; matches orders against its books and pushes updates to subscribers.
using System.Collections.Concurrent;
using System.Globalization;

namespace StandInExchange
{
    public class Venue
    {
        private static readonly ConcurrentDictionary<string, Venue> _venues = new(StringComparer.OrdinalIgnoreCase);
        private static List<string[]> _data;

        /// <summary>The market place of one exchange (e.g. "Binance"), made from the data file on first use.</summary>
        public static Venue Get(string name) => _venues.GetOrAdd(name, n => new Venue(n));

        private readonly object _lock = new();
        private readonly Dispatcher _dispatcher = new();
        private readonly List<Instrument> _instruments = new();
        private readonly Dictionary<string, List<Order>> _bids = new(), _asks = new();
        private readonly Dictionary<string, long> _sequence = new();
        private readonly Dictionary<string, List<PublicTrade>> _trades = new();
        private readonly List<Order> _orders = new();
        private readonly Dictionary<long, decimal> _locks = new();
        private readonly List<Fill> _fills = new();
        private readonly Dictionary<string, Dictionary<string, Balance>> _balances = new();
        private readonly Dictionary<string, Dictionary<string, Position>> _positions = new();
        private readonly Dictionary<string, string> _listenKeys = new();
        private readonly Dictionary<string, string> _depositAddresses = new();
        private readonly List<Withdrawal> _withdrawals = new();
        private readonly List<AssetNetwork> _networks = new();
        private readonly List<(string Asset, decimal Amount)> _startBalances = new();
        private long _lastOrderId = 1000, _lastTradeId = 5000;

        public const string MakerAccount = "stand-in market maker";

        public Venue(string name)
        {
            Name = name;
            foreach (var f in LoadData())
            {
                if (f[0] == "I" && f[1].Equals(name, StringComparison.OrdinalIgnoreCase))
                    _instruments.Add(new Instrument
                    {
                        Venue = name, Market = f[2], Symbol = f[3], Base = f[4], Quote = f[5], TickSize = D(f[6]), LotSize = D(f[7]),
                        MinQuantity = D(f[8]), MaxQuantity = D(f[9]), ContractValue = D(f[10]), Price = D(f[11])
                    });
                else if (f[0] == "B") _startBalances.Add((f[1], D(f[2])));
                else if (f[0] == "N") _networks.Add(new AssetNetwork { Asset = f[1], Network = f[2], MinDeposit = D(f[3]), MinWithdraw = D(f[4]), WithdrawFee = D(f[5]) });
            }
            foreach (var ins in _instruments) SeedBook(ins);
        }

        public string Name { get; }
        public IReadOnlyList<(string Asset, decimal Amount)> StartBalances => _startBalances;
        public DateTime ServerTime => DateTime.UtcNow;

        private static decimal D(string s) => decimal.Parse(s, CultureInfo.InvariantCulture);

        private static List<string[]> LoadData()
        {
            if (_data != null) return _data;
            var rows = new List<string[]>();
            foreach (var name in typeof(Venue).Assembly.GetManifestResourceNames().Where(n => n.StartsWith("exchange-data")).OrderBy(n => n))
            {
                using var stream = typeof(Venue).Assembly.GetManifestResourceStream(name);
                using var reader = new StreamReader(stream);
                string line;
                while ((line = reader.ReadLine()) != null)
                    if (line.Length > 0 && line[0] != '#') rows.Add(line.Split(','));
            }
            return _data = rows;
        }

        /// <summary>The market maker (start balances x1000) rests five levels a side around the instrument's reference price, about 5 000 quote units each.</summary>
        private void SeedBook(Instrument ins)
        {
            var step = Math.Max(ins.TickSize, Math.Round(ins.Price * 0.0005m / ins.TickSize) * ins.TickSize);
            var qty = Math.Max(ins.MinQuantity, Math.Min(ins.MaxQuantity / 10, Math.Round(5000m / (ins.Price * ins.ContractValue) / ins.LotSize) * ins.LotSize));
            for (int i = 1; i <= 5; i++)
            {
                PlaceOrder(MakerAccount, ins.Market, ins.Symbol, Side.Buy, OrderKind.Limit, qty, ins.Price - step * i, null, false);
                PlaceOrder(MakerAccount, ins.Market, ins.Symbol, Side.Sell, OrderKind.Limit, qty, ins.Price + step * i, null, false);
            }
        }

        private static string Key(string market, string symbol) => market.ToUpperInvariant() + ":" + symbol.ToUpperInvariant();

        // ---------- public data ----------

        public List<Instrument> GetInstruments(string market = null) =>
            _instruments.Where(i => market == null || i.Market.Equals(market, StringComparison.OrdinalIgnoreCase)).ToList();

        public Instrument Find(string market, string symbol) =>
            _instruments.FirstOrDefault(i => i.Market.Equals(market, StringComparison.OrdinalIgnoreCase) && i.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase))
            ?? throw new ExchangeException(-1121, $"Invalid symbol {symbol} ({market})");

        public OrderBook GetOrderBook(string market, string symbol, int depth = 100)
        {
            var ins = Find(market, symbol);
            lock (_lock) return BookOf(ins, depth);
        }

        private OrderBook BookOf(Instrument ins, int depth)
        {
            var key = Key(ins.Market, ins.Symbol);
            List<Level> Levels(List<Order> side) => side.GroupBy(o => o.Price)
                .Select(g => new Level { Price = g.Key, Quantity = g.Sum(o => o.Remaining) }).Take(depth).ToList();
            return new OrderBook
            {
                Symbol = ins.Symbol, Time = DateTime.UtcNow, Sequence = _sequence.TryGetValue(key, out var s) ? s : 0,
                Bids = _bids.TryGetValue(key, out var b) ? Levels(b) : new(), Asks = _asks.TryGetValue(key, out var a) ? Levels(a) : new()
            };
        }

        public Ticker GetTicker(string market, string symbol)
        {
            var ins = Find(market, symbol);
            lock (_lock) return TickerOf(ins);
        }

        private Ticker TickerOf(Instrument ins)
        {
            var key = Key(ins.Market, ins.Symbol);
            var day = _trades.TryGetValue(key, out var t) ? t.Where(x => x.Time > DateTime.UtcNow.AddDays(-1)).ToList() : new();
            var book = BookOf(ins, 1);
            var last = day.Count > 0 ? day[day.Count - 1].Price : ins.Price;
            var ticker = new Ticker
            {
                Symbol = ins.Symbol, LastPrice = last, Time = DateTime.UtcNow,
                BestBidPrice = book.Bids.FirstOrDefault()?.Price, BestBidQuantity = book.Bids.FirstOrDefault()?.Quantity,
                BestAskPrice = book.Asks.FirstOrDefault()?.Price, BestAskQuantity = book.Asks.FirstOrDefault()?.Quantity,
                OpenPrice = day.Count > 0 ? day[0].Price : ins.Price, HighPrice = day.Count > 0 ? day.Max(x => x.Price) : last,
                LowPrice = day.Count > 0 ? day.Min(x => x.Price) : last, Volume = day.Sum(x => x.Quantity)
            };
            if (!ins.IsSpot)
            {
                // funding follows the premium of the contract over the spot market of the same base asset
                var spot = _instruments.FirstOrDefault(i => i.IsSpot && i.Base == ins.Base);
                if (spot != null)
                {
                    var spotLast = _trades.TryGetValue(Key(spot.Market, spot.Symbol), out var st) && st.Count > 0 ? st[st.Count - 1].Price : spot.Price;
                    ticker.FundingRate = Math.Max(-0.0075m, Math.Min(0.0075m, Math.Round((last - spotLast) / spotLast / 8, 6)));
                }
            }
            return ticker;
        }

        public List<PublicTrade> GetTrades(string market, string symbol, int limit = 500)
        {
            var ins = Find(market, symbol);
            lock (_lock) return _trades.TryGetValue(Key(ins.Market, ins.Symbol), out var t) ? t.Skip(Math.Max(0, t.Count - limit)).ToList() : new();
        }

        /// <summary>Candles built from the trades the venue has matched.</summary>
        public List<Kline> GetKlines(string market, string symbol, TimeSpan interval, DateTime? from = null, DateTime? to = null, int limit = 1000)
        {
            var ins = Find(market, symbol);
            List<PublicTrade> trades;
            lock (_lock) trades = _trades.TryGetValue(Key(ins.Market, ins.Symbol), out var t) ? t.ToList() : new();
            return trades.Where(x => (from == null || x.Time >= from) && (to == null || x.Time <= to))
                .GroupBy(x => new DateTime(x.Time.Ticks - x.Time.Ticks % interval.Ticks, DateTimeKind.Utc))
                .Select(g => new Kline
                {
                    OpenTime = g.Key, Open = g.First().Price, High = g.Max(x => x.Price), Low = g.Min(x => x.Price),
                    Close = g.Last().Price, Volume = g.Sum(x => x.Quantity)
                })
                .OrderBy(k => k.OpenTime).Take(limit).ToList();
        }

        // ---------- accounts ----------

        private static void RequireAccount(string account)
        {
            // Only a blank account is refused. Any other string works as an account without a key
            // or signature, unlike a live exchange, which rejects unknown or unsigned API keys.
            if (string.IsNullOrWhiteSpace(account)) throw new ExchangeException(-2015, "API key required");
        }

        private Dictionary<string, Balance> BalancesOf(string account)
        {
            if (!_balances.TryGetValue(account, out var b))
            {
                _balances[account] = b = new Dictionary<string, Balance>(StringComparer.OrdinalIgnoreCase);
                // Any new account name gets the start balances from the data file on first touch,
                // so a fresh account is funded without any deposit. The market maker gets a
                // thousand times the amounts.
                foreach (var (asset, amount) in _startBalances) b[asset] = new Balance { Asset = asset, Total = account == MakerAccount ? amount * 1000 : amount };
            }
            return b;
        }

        private Balance BalanceOf(string account, string asset)
        {
            var all = BalancesOf(account);
            if (!all.TryGetValue(asset, out var b)) all[asset] = b = new Balance { Asset = asset };
            return b;
        }

        public List<Balance> GetBalances(string account)
        {
            RequireAccount(account);
            lock (_lock) return BalancesOf(account).Values.Select(b => b.Copy()).ToList();
        }

        public List<Position> GetPositions(string account, string market = null)
        {
            RequireAccount(account);
            lock (_lock)
                return _positions.TryGetValue(account, out var p)
                    ? p.Values.Where(x => market == null || x.Market.Equals(market, StringComparison.OrdinalIgnoreCase)).Select(x => x.Copy()).ToList()
                    : new();
        }

        public List<Order> GetOrders(string account, string market = null, string symbol = null, bool openOnly = false)
        {
            RequireAccount(account);
            lock (_lock)
                return _orders.Where(o => o.Account == account && (market == null || o.Market.Equals(market, StringComparison.OrdinalIgnoreCase))
                        && (symbol == null || o.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase)) && (!openOnly || o.IsOpen))
                    .Select(o => o.Copy()).ToList();
        }

        public List<Fill> GetFills(string account, string market = null, string symbol = null)
        {
            RequireAccount(account);
            lock (_lock)
                return _fills.Where(f => f.Account == account && (symbol == null || f.Symbol.Equals(symbol, StringComparison.OrdinalIgnoreCase))
                        && (market == null || _orders.Any(o => o.Id == f.OrderId && o.Market.Equals(market, StringComparison.OrdinalIgnoreCase))))
                    .ToList();
        }

        // ---------- trading ----------

        /// <summary>Places an order and matches it against the book; throws ExchangeException when the venue refuses it.</summary>
        public Order PlaceOrder(string account, string market, string symbol, Side side, OrderKind kind, decimal quantity, decimal? price,
            string clientOrderId, bool postOnly)
        {
            RequireAccount(account);
            var ins = Find(market, symbol);
            // Quantity is checked only against the min and max bounds. Neither quantity nor price
            // is checked against LotSize or TickSize here, whereas a live exchange rejects values
            // that are off the step.
            if (quantity < ins.MinQuantity || quantity > ins.MaxQuantity) throw new ExchangeException(-1013, $"Quantity {quantity} outside {ins.MinQuantity}..{ins.MaxQuantity}");
            if (kind == OrderKind.Limit && (price == null || price <= 0)) throw new ExchangeException(-1102, "Price required for a limit order");
            var events = new List<(string, object)>();
            Order order;
            lock (_lock)
            {
                if (clientOrderId != null && _orders.Any(o => o.Account == account && o.ClientOrderId == clientOrderId && o.IsOpen))
                    throw new ExchangeException(-2010, "Duplicate client order id");
                var key = Key(ins.Market, ins.Symbol);
                var opposite = side == Side.Buy ? SideList(_asks, key) : SideList(_bids, key);
                bool Crosses(Order resting) => kind == OrderKind.Market || (side == Side.Buy ? resting.Price <= price : resting.Price >= price);
                if (postOnly && opposite.Count > 0 && Crosses(opposite[0])) throw new ExchangeException(-2010, "Post-only order would match immediately");
                order = new Order
                {
                    Id = ++_lastOrderId, ClientOrderId = clientOrderId ?? Guid.NewGuid().ToString("N"), Account = account, Symbol = ins.Symbol,
                    Market = ins.Market, Side = side, Kind = kind, Price = price ?? 0, Quantity = quantity, PostOnly = postOnly,
                    State = OrderState.New, CreateTime = DateTime.UtcNow, UpdateTime = DateTime.UtcNow
                };
                // Only spot orders are checked against and lock a balance. Contract orders carry
                // no margin check at all, so they are never refused for lack of funds, unlike on a
                // live derivatives venue.
                if (ins.IsSpot)
                {
                    // spot orders lock what they may spend: quote for a buy (all that is free for a market buy), base for a sell
                    var lockAsset = BalanceOf(account, side == Side.Buy ? ins.Quote : ins.Base);
                    var need = side == Side.Sell ? quantity : kind == OrderKind.Limit ? quantity * price.Value : lockAsset.Available;
                    if (need <= 0 || need > lockAsset.Available) throw new ExchangeException(-2010, "Account has insufficient balance for requested action");
                    lockAsset.Locked += need;
                    _locks[order.Id] = need;
                    events.Add((Topics.Balances(account), lockAsset.Copy()));
                }
                _orders.Add(order);
                events.Add((Topics.Orders(account), order.Copy()));

                while (order.Remaining > 0 && opposite.Count > 0 && Crosses(opposite[0]))
                {
                    var maker = opposite[0];
                    var qty = Math.Min(order.Remaining, maker.Remaining);
                    if (ins.IsSpot && side == Side.Buy && kind == OrderKind.Market)
                        qty = Math.Min(qty, Math.Floor(_locks[order.Id] / maker.Price / ins.LotSize) * ins.LotSize);
                    if (qty <= 0) break;
                    Match(ins, order, maker, qty, events);
                    if (maker.Remaining == 0) opposite.RemoveAt(0);
                }
                if (order.Remaining > 0 && kind == OrderKind.Limit)
                {
                    var own = side == Side.Buy ? SideList(_bids, key) : SideList(_asks, key);
                    var at = own.FindIndex(o => side == Side.Buy ? o.Price < order.Price : o.Price > order.Price);
                    own.Insert(at < 0 ? own.Count : at, order);
                }
                else if (order.Remaining > 0)
                {
                    order.State = OrderState.Canceled;
                    order.UpdateTime = DateTime.UtcNow;
                    events.Add((Topics.Orders(account), order.Copy()));
                }
                if (!order.IsOpen) ReleaseLock(ins, order, events);
                BookChanged(ins, events);
            }
            _dispatcher.Publish(this, events);
            return order.Copy();
        }

        private static List<Order> SideList(Dictionary<string, List<Order>> sides, string key)
        {
            if (!sides.TryGetValue(key, out var list)) sides[key] = list = new List<Order>();
            return list;
        }

        private void Match(Instrument ins, Order taker, Order maker, decimal qty, List<(string, object)> events)
        {
            var price = maker.Price;
            var trade = new PublicTrade { Id = ++_lastTradeId, Symbol = ins.Symbol, Price = price, Quantity = qty, TakerSide = taker.Side, Time = DateTime.UtcNow };
            var key = Key(ins.Market, ins.Symbol);
            if (!_trades.TryGetValue(key, out var list)) _trades[key] = list = new List<PublicTrade>();
            list.Add(trade);
            events.Add((Topics.Trades(ins.Market, ins.Symbol), trade));
            foreach (var (order, isMaker) in new[] { (maker, true), (taker, false) })
            {
                order.QuantityFilled += qty;
                order.QuoteQuantityFilled += qty * price;
                order.LastFillPrice = price;
                order.LastFillQuantity = qty;
                order.LastTradeId = trade.Id;
                order.LastFillIsMaker = isMaker;
                order.State = order.Remaining == 0 ? OrderState.Filled : OrderState.PartiallyFilled;
                order.UpdateTime = trade.Time;
                var fill = new Fill
                {
                    TradeId = trade.Id, OrderId = order.Id, ClientOrderId = order.ClientOrderId, Account = order.Account, Symbol = ins.Symbol,
                    Side = order.Side, Price = price, Quantity = qty, IsMaker = isMaker, Time = trade.Time
                };
                _fills.Add(fill);
                if (ins.IsSpot) SettleSpot(ins, order, fill, events);
                else SettleContract(ins, order, fill, events);
                events.Add((Topics.Orders(order.Account), order.Copy()));
                events.Add((Topics.Fills(order.Account), fill));
                if (!order.IsOpen && order == maker) ReleaseLock(ins, order, events);
            }
        }

        private void SettleSpot(Instrument ins, Order order, Fill fill, List<(string, object)> events)
        {
            var b = BalanceOf(order.Account, ins.Base);
            var q = BalanceOf(order.Account, ins.Quote);
            // No commission is taken. Settlement moves exactly price times quantity, and Fill.Fee
            // is never set here, so it stays 0, whereas a live exchange charges a fee on each
            // fill.
            var cost = fill.Price * fill.Quantity;
            if (order.Side == Side.Buy)
            {
                var unlock = order.Kind == OrderKind.Limit ? order.Price * fill.Quantity : cost;
                q.Total -= cost; q.Locked -= unlock; _locks[order.Id] -= unlock;
                b.Total += fill.Quantity;
            }
            else
            {
                b.Total -= fill.Quantity; b.Locked -= fill.Quantity; _locks[order.Id] -= fill.Quantity;
                q.Total += cost;
            }
            events.Add((Topics.Balances(order.Account), b.Copy()));
            events.Add((Topics.Balances(order.Account), q.Copy()));
        }

        /// <summary>Contracts: the fill moves the signed position; closing part of it books the profit in the quote asset.</summary>
        private void SettleContract(Instrument ins, Order order, Fill fill, List<(string, object)> events)
        {
            // Positions here have no margin, mark price or liquidation. The funding rate shown on
            // tickers is never charged to or paid from a position, unlike a live perpetual
            // contract.
            if (!_positions.TryGetValue(order.Account, out var all)) _positions[order.Account] = all = new Dictionary<string, Position>();
            var key = Key(ins.Market, ins.Symbol);
            if (!all.TryGetValue(key, out var pos)) all[key] = pos = new Position { Symbol = ins.Symbol, Market = ins.Market };
            var signed = order.Side == Side.Buy ? fill.Quantity : -fill.Quantity;
            if (pos.Quantity != 0 && Math.Sign(pos.Quantity) != Math.Sign(signed))
            {
                var closed = Math.Min(Math.Abs(pos.Quantity), fill.Quantity);
                var pnl = (fill.Price - pos.EntryPrice) * closed * ins.ContractValue * Math.Sign(pos.Quantity);
                pos.RealizedPnl += pnl;
                var q = BalanceOf(order.Account, ins.Quote);
                q.Total += pnl;
                events.Add((Topics.Balances(order.Account), q.Copy()));
                if (fill.Quantity > closed) pos.EntryPrice = fill.Price;
            }
            else
                pos.EntryPrice = (pos.EntryPrice * Math.Abs(pos.Quantity) + fill.Price * fill.Quantity) / (Math.Abs(pos.Quantity) + fill.Quantity);
            pos.Quantity += signed;
            if (pos.Quantity == 0) pos.EntryPrice = 0;
            pos.UpdateTime = fill.Time;
            events.Add((Topics.Positions(order.Account), pos.Copy()));
        }

        private void ReleaseLock(Instrument ins, Order order, List<(string, object)> events)
        {
            if (!_locks.TryGetValue(order.Id, out var left)) return;
            _locks.Remove(order.Id);
            if (left == 0) return;
            var b = BalanceOf(order.Account, order.Side == Side.Buy ? ins.Quote : ins.Base);
            b.Locked -= left;
            events.Add((Topics.Balances(order.Account), b.Copy()));
        }

        private void BookChanged(Instrument ins, List<(string, object)> events)
        {
            var key = Key(ins.Market, ins.Symbol);
            _sequence[key] = (_sequence.TryGetValue(key, out var s) ? s : 0) + 1;
            events.Add((Topics.Book(ins.Market, ins.Symbol), BookOf(ins, 1000)));
            events.Add((Topics.Ticker(ins.Market, ins.Symbol), TickerOf(ins)));
        }

        /// <summary>Cancels an open order found by exchange id or client id; throws when there is none.</summary>
        public Order CancelOrder(string account, string market, long? orderId, string clientOrderId = null)
        {
            RequireAccount(account);
            var events = new List<(string, object)>();
            Order order;
            lock (_lock)
            {
                order = _orders.FirstOrDefault(o => o.Account == account && (market == null || o.Market.Equals(market, StringComparison.OrdinalIgnoreCase))
                    && (orderId != null ? o.Id == orderId : o.ClientOrderId == clientOrderId));
                if (order == null) throw new ExchangeException(-2011, "Unknown order sent");
                if (!order.IsOpen) throw new ExchangeException(-2011, $"Order {order.Id} is {order.State}");
                var ins = Find(order.Market, order.Symbol);
                var key = Key(ins.Market, ins.Symbol);
                (order.Side == Side.Buy ? SideList(_bids, key) : SideList(_asks, key)).Remove(order);
                order.State = OrderState.Canceled;
                order.UpdateTime = DateTime.UtcNow;
                events.Add((Topics.Orders(account), order.Copy()));
                ReleaseLock(ins, order, events);
                BookChanged(ins, events);
            }
            _dispatcher.Publish(this, events);
            return order.Copy();
        }

        // ---------- wallet ----------

        public List<AssetNetwork> GetNetworks(string asset = null) =>
            _networks.Where(n => asset == null || n.Asset.Equals(asset, StringComparison.OrdinalIgnoreCase)).ToList();

        /// <summary>The account's deposit address for an asset on a network: made once, then always the same.</summary>
        public string GetDepositAddress(string account, string asset, string network)
        {
            RequireAccount(account);
            if (!GetNetworks(asset).Any(n => n.Network.Equals(network, StringComparison.OrdinalIgnoreCase)))
                throw new ExchangeException(-4000, $"No network {network} for {asset}");
            lock (_lock)
            {
                var key = $"{account}|{asset}|{network}".ToUpperInvariant();
                if (!_depositAddresses.TryGetValue(key, out var address))
                    _depositAddresses[key] = address = $"{network.ToLowerInvariant()}-{Guid.NewGuid():N}";
                return address;
            }
        }

        public Withdrawal Withdraw(string account, string asset, string network, string address, decimal quantity)
        {
            RequireAccount(account);
            var net = GetNetworks(asset).FirstOrDefault(n => network == null || n.Network.Equals(network, StringComparison.OrdinalIgnoreCase))
                ?? throw new ExchangeException(-4000, $"No network {network} for {asset}");
            if (string.IsNullOrWhiteSpace(address)) throw new ExchangeException(-4001, "Address required");
            if (quantity < net.MinWithdraw) throw new ExchangeException(-4002, $"Minimum withdrawal is {net.MinWithdraw} {asset}");
            var events = new List<(string, object)>();
            Withdrawal w;
            lock (_lock)
            {
                var b = BalanceOf(account, asset);
                if (quantity + net.WithdrawFee > b.Available) throw new ExchangeException(-4003, "Insufficient balance");
                // The withdrawal is final at once. The balance drops immediately, there is no
                // pending or confirmation state, and the address is checked only for being
                // non-blank, unlike a live withdrawal, which goes through processing.
                b.Total -= quantity + net.WithdrawFee;
                w = new Withdrawal { Id = Guid.NewGuid().ToString("N"), Account = account, Asset = asset, Network = net.Network, Address = address, Quantity = quantity, Fee = net.WithdrawFee, Time = DateTime.UtcNow };
                _withdrawals.Add(w);
                events.Add((Topics.Balances(account), b.Copy()));
            }
            _dispatcher.Publish(this, events);
            return w;
        }

        public List<Withdrawal> GetWithdrawals(string account)
        {
            RequireAccount(account);
            lock (_lock) return _withdrawals.Where(w => w.Account == account).ToList();
        }

        // ---------- user streams ----------

        public string StartUserStream(string account)
        {
            RequireAccount(account);
            lock (_lock)
            {
                var existing = _listenKeys.FirstOrDefault(k => k.Value == account).Key;
                if (existing != null) return existing;
                var key = Guid.NewGuid().ToString("N");
                _listenKeys[key] = account;
                return key;
            }
        }

        /// <summary>
        /// Listen keys never expire here, so keep-alive only reports whether the key is known,
        /// whereas a live exchange lets an idle listen key lapse.
        /// </summary>
        public bool KeepAliveUserStream(string listenKey) { lock (_lock) return listenKey != null && _listenKeys.ContainsKey(listenKey); }

        public bool StopUserStream(string listenKey) { lock (_lock) return listenKey != null && _listenKeys.Remove(listenKey); }

        public string AccountOfListenKey(string listenKey)
        {
            lock (_lock) return listenKey != null && _listenKeys.TryGetValue(listenKey, out var a) ? a : throw new ExchangeException(-1125, "This listenKey does not exist");
        }

        // ---------- subscriptions ----------

        /// <summary>Calls the handler with every update published on the topic (see Topics) until Unsubscribe.</summary>
        public int Subscribe(string topic, Action<object> handler) => _dispatcher.Add(topic, handler);

        public void Unsubscribe(int id) => _dispatcher.Remove(id);

        public void Subscribe(string topic, Action<object> handler, out int id) => id = Subscribe(topic, handler);
    }

    public static class Topics
    {
        public static string Ticker(string market, string symbol) => $"ticker:{market}:{symbol}".ToUpperInvariant();
        public static string Trades(string market, string symbol) => $"trades:{market}:{symbol}".ToUpperInvariant();
        public static string Book(string market, string symbol) => $"book:{market}:{symbol}".ToUpperInvariant();
        public static string Orders(string account) => "orders:" + account;
        public static string Fills(string account) => "fills:" + account;
        public static string Balances(string account) => "balances:" + account;
        public static string Positions(string account) => "positions:" + account;
    }

    /// <summary>Delivers published updates in order on one background thread, as a socket would.</summary>
    internal class Dispatcher
    {
        private readonly object _lock = new();
        private readonly Dictionary<int, (string Topic, Action<object> Handler)> _handlers = new();
        private readonly System.Collections.Concurrent.BlockingCollection<(Action<object>, object)> _queue = new();
        private int _lastId;

        public Dispatcher()
        {
            var thread = new Thread(() =>
            {
                foreach (var (handler, data) in _queue.GetConsumingEnumerable())
                    try { handler(data); } catch { /* a subscriber's fault does not stop the feed */ }
            }) { IsBackground = true, Name = "stand-in exchange feed" };
            thread.Start();
        }

        public int Add(string topic, Action<object> handler) { lock (_lock) { _handlers[++_lastId] = (topic, handler); return _lastId; } }

        public void Remove(int id) { lock (_lock) _handlers.Remove(id); }

        public void Publish(Venue venue, List<(string Topic, object Data)> events)
        {
            lock (_lock)
                foreach (var (topic, data) in events)
                    foreach (var h in _handlers.Values.Where(h => h.Topic.Equals(topic, StringComparison.OrdinalIgnoreCase)))
                        _queue.Add((h.Handler, data));
        }
    }
}
