/*
 * Runs the QUIK adapter's terminal manager and its DDE table readers and checks what comes out of
 * their events. Terminals builds the internal QuikTerminals manager over an internal Data object
 * that holds the given QuikItems, and Call invokes the manager's public methods by name. Status
 * and transaction events can arrive on other threads, so handlers collect them into concurrent
 * queues or blocking collections. Table tests feed rows through QuikDdeExport into a fresh
 * QuikClass, call UnregistatedServer, then read what the BaseMon events delivered. The Collection
 * attribute puts every test here in one xUnit collection, so they do not run in parallel with each
 * other.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Adapter.Model;
using Adapter.Quik;
using Adapter.Quik.Providers.QuikIo;
using BelbeNor;
using BelbeNor.Table;
using QuikDde;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// QUIK adapter (005) on the stand-ins: TRANS2QUIK (stubs/trans2quik), DDEML (stubs/dde) and QUIK's DDE export (stubs/QuikDdeExport).
    /// </summary>
    [Collection("Quik")]
    public class QuikTests
    {
        /// <summary>
        /// Assembly of QuikClass; the internal types Data and QuikTerminals are reached through it
        /// by name.
        /// </summary>
        private static readonly Assembly AdapterAssembly = typeof(QuikClass).Assembly;

        private static string NewDir()
        {
            // Each call makes a new, empty directory under the temp folder, so no terminal or
            // QuikClass shares a path with another; the "N" format gives 32 hex digits without
            // dashes.
            var dir = Path.Combine(Path.GetTempPath(), "quik-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static QuikItem Terminal(string name, bool is64Bit, string account, string clientCode)
        {
            // The terminal is enabled with IsUse and gets exactly one account/client-code pair,
            // which is what SendOrder matches an order against.
            var item = new QuikItem { Name = name, Path = NewDir(), IsUse = true, Is64Bit = is64Bit };
            item.AccountsPairs.Add(new AccountsPair { Account = account, ClientCode = clientCode });
            return item;
        }

        /// <summary>The slot manager (internal) over a Data holding these terminals.</summary>
        private static TerminalsEventHandlers Terminals(params QuikItem[] items)
        {
            // Data is created through its parameterless constructor; its T2QItems field holds the
            // list of terminals the manager reads.
            var data = Activator.CreateInstance(AdapterAssembly.GetType("Adapter.Quik.Data"));
            foreach (var item in items)
                ((QuikItems)data.GetType().GetField("T2QItems").GetValue(data)).Add(item);
            // The manager takes the Data object in its constructor; the cast to
            // TerminalsEventHandlers exposes the events the tests subscribe to.
            return (TerminalsEventHandlers)Activator.CreateInstance(AdapterAssembly.GetType("Adapter.Quik.Providers.QuikIo.QuikTerminals"), data);
        }

        /// <summary>
        /// GetMethod finds a public method by name alone, so an overloaded name would throw
        /// AmbiguousMatchException; an exception inside the called method arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static object Call(object target, string method, params object[] args) => target.GetType().GetMethod(method).Invoke(target, args);

        /// <summary>
        /// A buy of 10 SBER on TQBR. Only the account, client code, transaction id and price vary,
        /// and those are the fields the routing and replies are checked on.
        /// </summary>
        private static ParamOfTransactionModel Order(string account, string clientCode, string tid, double price) => new ParamOfTransactionModel
        {
            TypeOrder = EnumTypeTransaction.NewOrder, Operation = EnumOperation.Buy, ClassCode = "TQBR", Symbol = "SBER",
            Account = account, ClientCode = clientCode, Quantity = 10, Price = price, TrandId = tid
        };

        [Fact]
        public void OrdersGoToTheTerminalOfTheirAccountAndComeBackRegistered()
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            // Under ru-RU the decimal separator is a comma, so prices such as 100.5 and 250.25
            // travel through the order path under a non-invariant culture; the finally block
            // restores the previous culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            // Two terminals of different bitness, each with its own account pair, so every routed
            // order has exactly one correct destination.
            QuikItem q32 = Terminal("q32", false, "L01-00000F00", "C32"), q64 = Terminal("q64", true, "SPBFUT000aa", "C64");
            var terminals = Terminals(q32, q64);
            var statuses = new ConcurrentQueue<string>();
            var replies = new BlockingCollection<Tuple<string, int, double, string>>();
            // Each status is recorded as "name result", so the asserts can tell which terminal
            // reported which outcome.
            terminals.OnTerminalsConnectionChanged += (msg, name, isConnect, result) => statuses.Enqueue(name + " " + result);
            terminals.OnTerminalsTransaction += (result, tid, order, msg) => replies.Add(Tuple.Create(result.ToString(), tid, order, msg));
            try
            {
                Call(terminals, "Connects");
                Assert.Contains("q32 SUCCESS", statuses);
                Assert.Contains("q64 SUCCESS", statuses);
                // Both slots, 0 and 1, must report a connection to the server before any order is
                // sent.
                Assert.True((bool)Call(terminals, "IsConnectQuikToServer", 0) && (bool)Call(terminals, "IsConnectQuikToServer", 1));
                // what QuikClass sets on the SUCCESS status
                q32.IsConnTerminalToSever = q64.IsConnTerminalToSever = true;

                // SendOrder returns the order's own transaction id as a string when a connected
                // terminal holds the order's account pair.
                Assert.Equal("11", Call(terminals, "SendOrder", Order("L01-00000F00", "C32", "11", 100.5)));
                Assert.Equal("12", Call(terminals, "SendOrder", Order("SPBFUT000aa", "C64", "12", 250.25)));
                // The account of q32 paired with the client code of q64 matches neither terminal's
                // pair, so the order is refused with "-1" and no reply is expected for 13.
                Assert.Equal("-1", Call(terminals, "SendOrder", Order("L01-00000F00", "C64", "13", 1)));

                // Take blocks until a reply is added; replies can arrive in any order, so they are
                // sorted by transaction id before the checks.
                var got = new[] { replies.Take(), replies.Take() }.OrderBy(r => r.Item2).ToArray();
                Assert.Equal(new[] { 11, 12 }, got.Select(r => r.Item2));
                // Item3 is the order number the terminal assigned, expected to be at least
                // 1000001; Item4, the reply message, is shown if the check fails.
                Assert.All(got, r => Assert.True(r.Item1 == "SUCCESS" && r.Item3 >= 1000001, r.Item4));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
                // Disconnect runs in finally so the connections are released even when an assert
                // fails.
                Call(terminals, "Disconnect");
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ATerminalNotConnectedToItsServerSendsNothing(bool is64Bit)
        {
            var item = Terminal("gone", is64Bit, "A", "C");
            // Pointing the path at a subdirectory that does not exist makes the connect attempt
            // fail.
            item.Path = Path.Combine(item.Path, "missing");
            var terminals = Terminals(item);
            var statuses = new ConcurrentQueue<string>();
            terminals.OnTerminalsConnectionChanged += (msg, name, isConnect, result) => statuses.Enqueue(result.ToString());
            Call(terminals, "Connects");
            // Exactly one status is raised, and it reports QUIK_TERMINAL_NOT_FOUND.
            Assert.Equal(new[] { "QUIK_TERMINAL_NOT_FOUND" }, statuses);
            Assert.False((bool)Call(terminals, "IsConnectQuikToServer", 0));
            // With no server connection the order is refused with "-1".
            Assert.Equal("-1", Call(terminals, "SendOrder", Order("A", "C", "21", 1)));
            Call(terminals, "Disconnect");
        }

        [Fact]
        public void AnOrderForATerminalWithoutItsSlotIsNotSent()
        {
            // the terminal's slot was never created (its connect failed)
            var item = Terminal("noslot", false, "A", "C");
            // The flag says connected to the server, but Connects was never called, so the
            // terminal has no slot; SendOrder still returns "-1".
            item.IsConnTerminalToSever = true;
            Assert.Equal("-1", Call(Terminals(item), "SendOrder", Order("A", "C", "22", 1)));
        }

        [Fact]
        public void AnOrderForAPairUnderTwoTerminalsIsSentOnce()
        {
            // Both terminals hold the same pair A/C, so the same order matches twice.
            QuikItem first = Terminal("first", false, "A", "C"), second = Terminal("second", true, "A", "C");
            var terminals = Terminals(first, second);
            var replies = new BlockingCollection<int>();
            terminals.OnTerminalsTransaction += (result, tid, order, msg) => replies.Add(tid);
            try
            {
                Call(terminals, "Connects");
                first.IsConnTerminalToSever = second.IsConnTerminalToSever = true;
                Assert.Equal("23", Call(terminals, "SendOrder", Order("A", "C", "23", 1)));
                // One reply for transaction 23 must arrive within 5 seconds.
                Assert.True(replies.TryTake(out var tid, 5000) && tid == 23, "no reply to the order");
                // No further reply may arrive within one more second; a second reply would mean
                // both terminals sent the order.
                Assert.False(replies.TryTake(out _, 1000), "the order was sent twice");
            }
            finally
            {
                Call(terminals, "Disconnect");
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnOrderTheLibraryRefusesAtOnceComesBackAsItsReply(bool is64Bit)
        {
            QuikItem q32 = Terminal("q32", is64Bit, "L01-00000F00", "C32");
            var terminals = Terminals(q32);
            var replies = new BlockingCollection<Tuple<string, int, string>>();
            terminals.OnTerminalsTransaction += (result, tid, order, msg) => replies.Add(Tuple.Create(result.ToString(), tid, msg));
            Call(terminals, "Connects");
            q32.IsConnTerminalToSever = true;
            // the link to the terminal drops before the order goes out
            Call(terminals.GetType().GetField("TransQuikItems0", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(terminals), "Disconnect");

            // SendOrder still returns the transaction id; the refusal is delivered afterwards as a
            // transaction event.
            Assert.Equal("31", Call(terminals, "SendOrder", Order("L01-00000F00", "C32", "31", 100.5)));
            Assert.True(replies.TryTake(out var reply, 5000), "no reply to the refused order");
            // The reply carries the result DLL_NOT_CONNECTED and the same transaction id, 31.
            Assert.Equal(("DLL_NOT_CONNECTED", 31), (reply.Item1, reply.Item2));
            Call(terminals, "Disconnect");
        }

        [Fact]
        public void ABondsCouponValueKeepsItsFraction()
        {
            var quik = new QuikClass(NewDir());
            var securities = new ConcurrentQueue<ISecurity>();
            quik.BaseMon.OnAddCurrentTable += (sec, terminal) => securities.Enqueue(sec);
            // Export returns true when the channel accepted the rows; disposing it ends the export
            // session.
            using (var export = new QuikDdeExport())
                Assert.True(export.Export(Cfg.DdeChannelCurrentList, new[] { "CLASS_CODE", "CODE", "COUPONVALUE" },
                    new[] { new object[] { "TQOB", "SU26238RMFS4", 35.4 } }));
            // The server is unregistered before the queue is read, after the export has completed.
            quik.UnregistatedServer();

            // Exactly one security arrives, and its coupon value must still be 35.4, not a whole
            // number.
            Assert.Equal(35.4, securities.Single().CouponValue);
        }

        [Fact]
        public void APortfolioRowKeepsItsLongAndShortVolumes()
        {
            var quik = new QuikClass(NewDir());
            var limits = new ConcurrentQueue<IMoneyLimit>();
            quik.BaseMon.OnAddLimitMoneyShares += (money, terminal) => limits.Enqueue(money);
            using (var export = new QuikDdeExport())
                Assert.True(export.Export(Cfg.DdeChannelportfel, new[] { "CLIENTCODE", "ISFUTURES", "VALLONG", "VALSHORT" },
                    new[] { new object[] { "C32", "C32", 1500.0, 700.0 } }));
            quik.UnregistatedServer();

            // The concrete model type is needed to read Longs and Shorts, which the IMoneyLimit
            // interface does not expose.
            var row = (Adapter.Quik.Model.Tables.LimitMoneySharesModel)limits.Single();
            // VALLONG 1500 and VALSHORT 700 must land in Longs and Shorts respectively.
            Assert.Equal((1500.0, 700.0), (row.Longs, row.Shorts));
        }

        [Fact]
        public void OrdersTableFromTheDdeExportBecomesOrders()
        {
            var quik = new QuikClass(NewDir());
            var orders = new ConcurrentQueue<IOrders>();
            quik.BaseMon.OnAddOrders += (order, terminal) => orders.Enqueue(order);
            var titles = new[] { "ORDERNUM", "ACCOUNT", "CLIENTCODE", "CLASSCODE", "SECCODE", "BUYSELL", "PRICE", "QTY", "BALANCE", "STATUS", "TRANSID", "ORDERDATE", "ORDERTIME" };
            using (var export = new QuikDdeExport())
            {
                // The second row has a null BALANCE, which must come out as zero remaining
                // quantity.
                Assert.True(export.Export(Cfg.DdeChannelOrders, titles, new[]
                {
                    new object[] { 1000001.0, "L01-00000F00", "C32", "TQBR", "SBER", "B", 100.5, 10.0, 4.0, "Активна", 11.0, "13.12.2026", "10:15:30" },
                    new object[] { 1000002.0, "L01-00000F00", "C32", "TQBR", "GAZP", "S", 150.0, 5.0, null, "Исполнена", 12.0, "13.12.2026", "10:16:00" }
                }));
                // a later export repeats the title row: it is no order
                Assert.True(export.Export(Cfg.DdeChannelOrders, titles, new[]
                {
                    new object[] { 1000003.0, "L01-00000F00", "C32", "TQBR", "SBER", "S", 101.0, 1.0, 1.0, "Снята", 13.0, "13.12.2026", "10:17:00" }
                }));
                // An export to a channel nobody registered returns false.
                Assert.False(export.Export("unknown", titles, new object[0][]));
            }
            quik.UnregistatedServer();

            // Three orders arrive in export order; the repeated title row is not one of them, and
            // the numeric order numbers come back as whole-number strings.
            Assert.Equal(new[] { "1000001", "1000002", "1000003" }, orders.Select(o => o.OrderId).ToArray());
            var first = orders.First();
            Assert.Equal(("L01-00000F00", "C32", "TQBR", "SBER", EnumOperation.Buy), (first.Account, first.ClientCode, first.ClassCode, first.Symbol, first.Operation));
            // Quantities are read as whole numbers: 10 ordered, 4 remaining, and the first row's
            // status text maps to Active.
            Assert.Equal((100.5, 10, 4, EnumOrderStatus.Active), (first.Price, (int)first.Quantity, (int)first.QuantityRemaining, first.Status));
            // ORDERDATE in day.month.year form and ORDERTIME are combined into one DateTime.
            Assert.Equal(new DateTime(2026, 12, 13, 10, 15, 30), first.Time);
            Assert.Equal((0, EnumOrderStatus.Performed), ((int)orders.ElementAt(1).QuantityRemaining, orders.ElementAt(1).Status));
            Assert.Equal(EnumOrderStatus.Cancel, orders.Last().Status);
        }

        [Fact]
        public void OrderBookChannelsOfTheAdapterAreRegisteredOnConnect()
        {
            var quik = new QuikClass(NewDir());
            // the list QuikClass loads from QuikDdeGlass.xml
            quik.GetDdeGlassChannelList().Add(new DdeGlass { NameDdeChannelGlass = "glass_SBER" });
            try
            {
                // The glass channel must be registered by Connect itself, since the export follows
                // it directly.
                quik.Connect();
                using (var export = new QuikDdeExport())
                    Assert.True(export.Export("glass_SBER", new[] { "SELL_VOLUME", "PRICE", "BUY_VOLUME" },
                        new[] { new object[] { 5.0, 270.2, null }, new object[] { null, 270.1, 7.0 } }));
                // DataStorage.Instance is shared, process-wide state; the row with BUY_VOLUME 7 at
                // 270.1 must become the first buy quotation of the SBER glass.
                Assert.Contains(DataStorage.Instance.Glasses, g => g.Symbol == "SBER" && g.QuotationsBuy[0].Price == 270.1);
            }
            finally
            {
                quik.UnregistatedServer();
            }
        }

        [Fact]
        public void AnOrderBeforeConnectComesBackAsZero()
        {
            var quik = new QuikClass(NewDir());
            try
            {
                // Without Connect, TransactionOrder returns "0", unlike the manager's "-1" for an
                // order it refuses.
                Assert.Equal("0", quik.TransactionOrder(Order("L01-00000F00", "C32", "41", 100.5)));
            }
            finally
            {
                quik.UnregistatedServer();
            }
        }
    }
}
