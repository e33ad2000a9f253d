// Stand-in for the IB TWS terminal: listens on a port of this machine and keeps instruments, orders, executions, positions and cash in memory.
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IBApi;

namespace TwsStandIn
{
    /// <summary>
    /// Serves the line protocol of Wire over loopback TCP. One thread accepts clients and gives
    /// each client its own reading thread. Every request, the five-second bar timer and SetPrice
    /// run under one lock against shared lists of instruments, accounts, positions, orders and
    /// executions. The data file seeds accounts, contracts and history bars, and orders are matched
    /// in process against the stored bid and ask.
    /// </summary>
    public class TwsServer : IDisposable
    {
        private class Instrument
        {
            public Contract Contract;
            public string LongName;
            public double MinTick, Multiplier, Bid, Ask, Last, Volume;
            public double BarOpen, BarHigh, BarLow, BarVolume;
            public readonly List<Bar> Bars = new();
        }

        private class Account
        {
            public string Id;
            public double Cash;
        }

        private class Position
        {
            public string Account;
            public Instrument Instrument;
            public double Qty, AvgCost;
        }

        private class Entry
        {
            public Order Order;
            public Instrument Instrument;
            public Session Owner;
            public string Status;
            public double Filled, AvgFillPrice, TrailStop;
            public bool Triggered;
            public bool Active => Status == "Submitted" || Status == "PreSubmitted";
            public double Remaining => Order.TotalQuantity - Filled;
        }

        private class Exec
        {
            public Contract Contract;
            public Execution Execution;
        }

        private class Session
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public bool AutoOpenOrders;
            public string AccountUpdates;
            public readonly Dictionary<int, Instrument> MarketData = new();
            public readonly Dictionary<int, Instrument> RealTimeBars = new();

            public void Send(params object[] fields)
            {
                try
                {
                    Writer.Write(Wire.Line(fields));
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private readonly object _lock = new();
        private readonly List<Instrument> _instruments = new();
        private readonly List<Account> _accounts = new();
        private readonly List<Position> _positions = new();
        private readonly Dictionary<int, Entry> _orders = new();
        private readonly List<Exec> _executions = new();
        private readonly List<Session> _sessions = new();
        private readonly TcpListener _listener;
        private Timer _barTimer;
        private int _nextOrderId = 1;
        private int _execCount;

        public TwsServer(string dataFile, int port)
        {
            foreach (var raw in File.ReadAllLines(dataFile))
            {
                var f = raw.Split(';');
                if (f[0] == "account")
                    _accounts.Add(new Account { Id = f[1], Cash = D(f[2]) });
                if (f[0] == "contract")
                    _instruments.Add(new Instrument
                    {
                        Contract = new Contract
                        {
                            Symbol = f[1], SecType = f[2], Currency = f[3], Exchange = f[4], PrimaryExch = f[5],
                            LastTradeDateOrContractMonth = f[6], Multiplier = f[7]
                        },
                        Multiplier = f[7] == "" ? 1 : D(f[7]), MinTick = D(f[8]), Bid = D(f[9]), Ask = D(f[10]),
                        Last = (D(f[9]) + D(f[10])) / 2, LongName = f[11]
                    });
                if (f[0] == "bar")
                    Find(new Contract { Symbol = f[1] })?.Bars.Add(new Bar
                    {
                        Time = f[2], Open = D(f[3]), High = D(f[4]), Low = D(f[5]), Close = D(f[6]), Volume = long.Parse(f[7])
                    });
            }
            foreach (var i in _instruments)
                ResetBar(i);
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The port listened on (the one given, or the one picked when 0 was given).</summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        private static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        public void Start()
        {
            _listener.Start();
            _barTimer = new Timer(_ => SendRealTimeBars(), null, 5000, 5000);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var tcp = _listener.AcceptTcpClient();
                        var session = new Session
                        {
                            Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true }
                        };
                        lock (_lock)
                            _sessions.Add(session);
                        new Thread(() => Serve(session)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _barTimer?.Dispose();
            _listener.Stop();
            lock (_lock)
                foreach (var s in _sessions)
                    s.Tcp.Close();
        }

        /// <summary>Moves the market of a symbol: pushes the prices to subscribers and works the resting orders.</summary>
        public void SetPrice(string symbol, double bid, double ask, double last)
        {
            lock (_lock)
            {
                var i = Find(new Contract { Symbol = symbol });
                i.Bid = bid;
                i.Ask = ask;
                Trade(i, last, 0);
                WorkOrders();
            }
        }

        private void Serve(Session s)
        {
            try
            {
                var reader = new StreamReader(s.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                    lock (_lock)
                        Handle(s, new Wire(line));
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            lock (_lock)
                _sessions.Remove(s);
        }

        /// <summary>
        /// Takes the first instrument that matches. Where a loose contract fits several, the real
        /// terminal answers market data requests and orders with an ambiguous-contract error 200
        /// instead.
        /// </summary>
        private Instrument Find(Contract c) => _instruments.FirstOrDefault(i => Matches(i, c));

        private void Handle(Session s, Wire m)
        {
            switch (m.Name)
            {
                // The connect request carries no client id here, so several sessions never clash;
                // the real terminal tells clients apart by id and refuses a second connection with
                // the same id.
                case "connect":
                    s.Send("nextValidId", _nextOrderId);
                    s.Send("managedAccounts", string.Join(",", _accounts.Select(a => a.Id)));
                    break;
                case "reqManagedAccts":
                    s.Send("managedAccounts", string.Join(",", _accounts.Select(a => a.Id)));
                    break;
                case "reqCurrentTime":
                    s.Send("currentTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                    break;
                case "reqContractDetails":
                {
                    var reqId = m.Int();
                    var c = m.Contract();
                    var found = _instruments.Where(i => Matches(i, c)).ToList();
                    if (found.Count == 0)
                    {
                        s.Send("error", reqId, 200, "No security definition has been found for the request");
                        break;
                    }
                    foreach (var i in found)
                        s.Send("contractDetails", reqId, i.Contract, i.LongName, i.MinTick);
                    s.Send("contractDetailsEnd", reqId);
                    break;
                }
                case "reqMktData":
                {
                    var id = m.Int();
                    var i = Find(m.Contract());
                    m.Str();
                    var snapshot = m.Bool();
                    if (i == null)
                    {
                        s.Send("error", id, 200, "No security definition has been found for the request");
                        break;
                    }
                    if (!snapshot)
                        s.MarketData[id] = i;
                    SendTicks(s, id, i);
                    break;
                }
                case "reqRealTimeBars":
                {
                    var id = m.Int();
                    var i = Find(m.Contract());
                    if (i == null)
                        s.Send("error", id, 200, "No security definition has been found for the request");
                    else
                        s.RealTimeBars[id] = i;
                    break;
                }
                case "reqHistoricalData":
                    SendHistory(s, m.Int(), m.Contract(), m.Str(), m.Str(), m.Str());
                    break;
                case "reqExecutions":
                {
                    var reqId = m.Int();
                    var acct = m.Str();
                    var symbol = m.Str();
                    foreach (var e in _executions.Where(e => (acct == "" || e.Execution.AcctNumber == acct) && (symbol == "" || e.Contract.Symbol == symbol)))
                        SendExec(s, reqId, e);
                    s.Send("execDetailsEnd", reqId);
                    break;
                }
                // Every session gets the active orders of all sessions; the real terminal limits
                // reqOpenOrders to orders of the asking client id.
                case "reqOpenOrders":
                    foreach (var e in _orders.Values.Where(e => e.Active))
                        s.Send("openOrder", e.Order.OrderId, e.Instrument.Contract, e.Order, e.Status);
                    s.Send("openOrderEnd");
                    break;
                case "reqAutoOpenOrders":
                    s.AutoOpenOrders = m.Bool();
                    break;
                case "reqAccountSummary":
                {
                    var reqId = m.Int();
                    // The group argument is read and ignored, so every account is reported, and
                    // each value is tagged USD whatever the account holds.
                    m.Str();
                    var tags = m.Str().Split(',');
                    foreach (var a in _accounts)
                    foreach (var v in AccountValues(a).Where(v => tags.Contains(v.Key)))
                        s.Send("accountSummary", reqId, a.Id, v.Key, v.Value, "USD");
                    s.Send("accountSummaryEnd", reqId);
                    break;
                }
                case "reqAccountUpdates":
                {
                    var subscribe = m.Bool();
                    var acct = m.Str();
                    s.AccountUpdates = subscribe ? acct : null;
                    if (subscribe)
                        SendAccount(s, acct);
                    break;
                }
                case "reqPositions":
                    foreach (var p in _positions)
                        s.Send("position", p.Account, p.Instrument.Contract, p.Qty, p.AvgCost);
                    s.Send("positionEnd");
                    break;
                case "placeOrder":
                    PlaceOrder(s, m.Int(), m.Contract(), m.Order());
                    break;
                case "cancelOrder":
                {
                    var id = m.Int();
                    if (_orders.TryGetValue(id, out var e) && e.Active)
                        Cancel(e);
                    else
                        s.Send("error", id, 135, "Can't find order with id =" + id);
                    break;
                }
            }
        }

        private bool Matches(Instrument i, Contract c) =>
            string.Equals(i.Contract.Symbol, c.Symbol, StringComparison.OrdinalIgnoreCase) &&
            (string.IsNullOrEmpty(c.SecType) || i.Contract.SecType == c.SecType) &&
            (string.IsNullOrEmpty(c.Currency) || i.Contract.Currency == c.Currency) &&
            (string.IsNullOrEmpty(c.LastTradeDateOrContractMonth) || i.Contract.LastTradeDateOrContractMonth.StartsWith(c.LastTradeDateOrContractMonth));

        private static void SendTicks(Session s, int id, Instrument i)
        {
            // Only bid, ask, last price and volume (tick types 1, 2, 4 and 8) are sent, with none
            // of the bid, ask or last sizes that the real terminal also streams.
            s.Send("tickPrice", id, 1, i.Bid);
            s.Send("tickPrice", id, 2, i.Ask);
            s.Send("tickPrice", id, 4, i.Last);
            s.Send("tickSize", id, 8, i.Volume);
        }

        private void SendExec(Session s, int reqId, Exec e)
        {
            var x = e.Execution;
            s.Send("execDetails", reqId, e.Contract, x.ExecId, x.OrderId, x.Time, x.AcctNumber, x.Side, x.Shares, x.Price);
        }

        /// <summary>
        /// Buying power and available funds are just the lesser of cash and net value, with none of
        /// the margin or leverage the real terminal applies.
        /// </summary>
        private Dictionary<string, string> AccountValues(Account a)
        {
            var gross = _positions.Where(p => p.Account == a.Id).Sum(p => Math.Abs(p.Qty * p.Instrument.Last * p.Instrument.Multiplier));
            var net = a.Cash + _positions.Where(p => p.Account == a.Id).Sum(p => p.Qty * p.Instrument.Last * p.Instrument.Multiplier);
            string T(double v) => v.ToString("0.00", CultureInfo.InvariantCulture);
            return new Dictionary<string, string>
            {
                [AccountSummaryTags.NetLiquidation] = T(net),
                [AccountSummaryTags.TotalCashValue] = T(a.Cash),
                [AccountSummaryTags.GrossPositionValue] = T(gross),
                [AccountSummaryTags.AvailableFunds] = T(Math.Min(a.Cash, net)),
                [AccountSummaryTags.BuyingPower] = T(Math.Min(a.Cash, net))
            };
        }

        private void SendAccount(Session s, string acct)
        {
            var a = _accounts.FirstOrDefault(x => x.Id == acct);
            if (a == null)
            {
                s.Send("error", -1, 321, "Error validating request: unknown account " + acct);
                return;
            }
            foreach (var v in AccountValues(a))
                s.Send("updateAccountValue", v.Key, v.Value, "USD", a.Id);
            foreach (var p in _positions.Where(p => p.Account == a.Id))
                s.Send("updatePortfolio", p.Instrument.Contract, p.Qty, p.Instrument.Last, p.AvgCost, a.Id);
            s.Send("accountDownloadEnd", a.Id);
        }

        /// <summary>Answers bars of the data file inside the requested period, joined to the requested bar size.</summary>
        private void SendHistory(Session s, int reqId, Contract c, string end, string duration, string barSize)
        {
            // History comes only from the data file's bars, so a period outside them gives the
            // no-data error.
            var i = Find(c);
            if (i == null || i.Bars.Count == 0)
            {
                s.Send("error", reqId, 162, "Historical Market Data Service error message:HMDS query returned no data");
                return;
            }
            var endTime = string.IsNullOrEmpty(end) ? DateTime.Now : Time(end);
            var d = duration.Split(' ');
            var n = int.Parse(d[0]);
            var start = d[1] switch
            {
                "S" => endTime.AddSeconds(-n),
                "D" => endTime.AddDays(-n),
                "W" => endTime.AddDays(-7 * n),
                "M" => endTime.AddMonths(-n),
                _ => endTime.AddYears(-n)
            };
            var b = barSize.Split(' ');
            var size = int.Parse(b[0]);
            Func<DateTime, DateTime> bucket = b[1] switch
            {
                var u when u.StartsWith("sec") => t => t.AddTicks(-(t.Ticks % TimeSpan.FromSeconds(size).Ticks)),
                var u when u.StartsWith("min") => t => t.AddTicks(-(t.Ticks % TimeSpan.FromMinutes(size).Ticks)),
                var u when u.StartsWith("hour") => t => t.AddTicks(-(t.Ticks % TimeSpan.FromHours(size).Ticks)),
                var u when u.StartsWith("day") => t => t.Date,
                var u when u.StartsWith("week") => t => t.Date.AddDays(-(int)t.DayOfWeek),
                _ => t => new DateTime(t.Year, t.Month, 1)
            };
            foreach (var g in i.Bars.Where(x => Time(x.Time) > start && Time(x.Time) <= endTime).GroupBy(x => bucket(Time(x.Time))))
            {
                var bars = g.OrderBy(x => Time(x.Time)).ToList();
                s.Send("historicalData", reqId, g.Key.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture), bars[0].Open,
                    bars.Max(x => x.High), bars.Min(x => x.Low), bars[bars.Count - 1].Close, bars.Sum(x => x.Volume));
            }
            s.Send("historicalDataEnd", reqId, start.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture),
                endTime.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        private static DateTime Time(string s) =>
            DateTime.ParseExact(s.Trim(), new[] { "yyyyMMdd HH:mm:ss", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

        private void SendRealTimeBars()
        {
            lock (_lock)
            {
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                foreach (var s in _sessions)
                foreach (var r in s.RealTimeBars)
                    s.Send("realtimeBar", r.Key, now - 5, r.Value.BarOpen, r.Value.BarHigh, r.Value.BarLow, r.Value.Last, (long)r.Value.BarVolume);
                foreach (var i in _instruments)
                    ResetBar(i);
            }
        }

        private static void ResetBar(Instrument i)
        {
            i.BarOpen = i.BarHigh = i.BarLow = i.Last;
            i.BarVolume = 0;
        }

        /// <summary>A trade (or a price set from outside) at a price: last price, bar and subscribers' ticks.</summary>
        private void Trade(Instrument i, double price, double qty)
        {
            i.Last = price;
            i.Volume += qty;
            i.BarHigh = Math.Max(i.BarHigh, price);
            i.BarLow = Math.Min(i.BarLow, price);
            i.BarVolume += qty;
            foreach (var s in _sessions)
            foreach (var md in s.MarketData.Where(x => x.Value == i))
                SendTicks(s, md.Key, i);
        }

        private void PlaceOrder(Session s, int id, Contract c, Order o)
        {
            var i = Find(c);
            string reject = null;
            if (i == null)
                reject = "No security definition has been found for the request";
            else if (o.Action != "BUY" && o.Action != "SELL")
                reject = "Invalid action: " + o.Action;
            else if (!new[] { "MKT", "LMT", "STP", "STP LMT", "TRAIL" }.Contains(o.OrderType))
                reject = "Unsupported order type: " + o.OrderType;
            else if (o.TotalQuantity <= 0)
                reject = "The order size must be greater than zero";
            else if (!string.IsNullOrEmpty(o.Account) && _accounts.All(a => a.Id != o.Account))
                reject = "Account " + o.Account + " not found";
            if (reject != null)
            {
                s.Send("error", id, 201, "Order rejected - reason:" + reject);
                return;
            }
            if (string.IsNullOrEmpty(o.Account))
                o.Account = _accounts[0].Id;
            o.OrderId = id;
            if (_orders.TryGetValue(id, out var e))
            {
                if (!e.Active)
                {
                    s.Send("error", id, 103, "Duplicate order id");
                    return;
                }
                e.Order = o;
                e.Triggered = false;
            }
            else
            {
                e = new Entry { Order = o, Instrument = i, Owner = s };
                _orders[id] = e;
                _nextOrderId = Math.Max(_nextOrderId, id + 1);
            }
            e.TrailStop = o.TrailStopPrice > 0 ? o.TrailStopPrice : o.Action == "BUY" ? i.Ask + o.AuxPrice : i.Bid - o.AuxPrice;
            SetStatus(e, Waiting(e) || IsStop(o) ? "PreSubmitted" : "Submitted");
            WorkOrders();
        }

        private static bool IsStop(Order o) => o.OrderType == "STP" || o.OrderType == "STP LMT" || o.OrderType == "TRAIL";

        private bool Waiting(Entry e) =>
            e.Order.ParentId != 0 && _orders.TryGetValue(e.Order.ParentId, out var p) && p.Status != "Filled";

        private void SetStatus(Entry e, string status)
        {
            e.Status = status;
            foreach (var s in _sessions.Where(x => x == e.Owner || x.AutoOpenOrders))
            {
                s.Send("openOrder", e.Order.OrderId, e.Instrument.Contract, e.Order, e.Status);
                s.Send("orderStatus", e.Order.OrderId, e.Status, e.Filled, e.Remaining, e.AvgFillPrice, e.Order.ParentId, e.AvgFillPrice);
            }
        }

        private void Cancel(Entry e)
        {
            SetStatus(e, "Cancelled");
            foreach (var child in _orders.Values.Where(x => x.Active && x.Order.ParentId == e.Order.OrderId).ToList())
                SetStatus(child, "Cancelled");
        }

        /// <summary>Triggers stops and fills marketable orders until nothing more changes (a fill may release child orders).</summary>
        private void WorkOrders()
        {
            bool changed;
            do
            {
                changed = false;
                foreach (var e in _orders.Values.Where(x => x.Active && !Waiting(x)).ToList())
                {
                    var o = e.Order;
                    var i = e.Instrument;
                    var buy = o.Action == "BUY";
                    if (o.OrderType == "TRAIL" && !e.Triggered)
                        e.TrailStop = buy ? Math.Min(e.TrailStop, i.Ask + o.AuxPrice) : Math.Max(e.TrailStop, i.Bid - o.AuxPrice);
                    if (IsStop(o) && !e.Triggered)
                    {
                        var stop = o.OrderType == "TRAIL" ? e.TrailStop : o.AuxPrice;
                        if (buy ? i.Ask < stop : i.Bid > stop)
                        {
                            if (e.Status != "PreSubmitted")
                                SetStatus(e, "PreSubmitted");
                            continue;
                        }
                        e.Triggered = true;
                        SetStatus(e, "Submitted");
                    }
                    else if (e.Status == "PreSubmitted")
                        SetStatus(e, "Submitted");
                    var limit = o.OrderType == "LMT" || o.OrderType == "STP LMT";
                    var price = buy ? i.Ask : i.Bid;
                    if (limit && (buy ? price > o.LmtPrice : price < o.LmtPrice))
                        continue;
                    Fill(e, price);
                    changed = true;
                }
            } while (changed);
        }

        /// <summary>
        /// Each fill takes the whole remaining quantity at one price, so orders never part-fill,
        /// and no commission report follows the execution as it does on the real terminal.
        /// </summary>
        private void Fill(Entry e, double price)
        {
            var o = e.Order;
            var i = e.Instrument;
            var qty = e.Remaining;
            var signed = o.Action == "BUY" ? qty : -qty;
            var account = _accounts.First(a => a.Id == o.Account);
            account.Cash -= signed * price * i.Multiplier;
            var p = _positions.FirstOrDefault(x => x.Account == o.Account && x.Instrument == i);
            if (p == null)
                _positions.Add(p = new Position { Account = o.Account, Instrument = i });
            if (p.Qty == 0 || Math.Sign(p.Qty) == Math.Sign(signed))
                p.AvgCost = (p.Qty * p.AvgCost + signed * price) / (p.Qty + signed);
            else if (Math.Abs(signed) > Math.Abs(p.Qty))
                p.AvgCost = price;
            p.Qty += signed;
            e.AvgFillPrice = (e.AvgFillPrice * e.Filled + price * qty) / (e.Filled + qty);
            e.Filled += qty;
            var exec = new Exec
            {
                Contract = i.Contract,
                Execution = new Execution
                {
                    ExecId = "0001." + (++_execCount).ToString("D6"), OrderId = o.OrderId, AcctNumber = o.Account,
                    Time = DateTime.Now.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture),
                    Side = o.Action == "BUY" ? "BOT" : "SLD", Shares = qty, Price = price
                }
            };
            _executions.Add(exec);
            foreach (var s in _sessions.Where(x => x == e.Owner || x.AutoOpenOrders))
                SendExec(s, -1, exec);
            SetStatus(e, "Filled");
            Trade(i, price, qty);
            foreach (var s in _sessions.Where(x => x.AccountUpdates == o.Account))
                SendAccount(s, o.Account);
        }
    }
}
