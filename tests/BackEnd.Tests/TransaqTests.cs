/*
 * Exercises the Transaq adapter end to end. Most tests build a connector over a fresh temp
 * settings folder, register one local terminal, connect, poll its tables until the expected rows
 * appear, and disconnect in a finally block. Other tests never connect: they push raw XML into the
 * adapter's non-public data handler through reflection, then read the parsed result from the
 * private data provider or from monitor events. The polling helper retries a condition for about
 * five seconds and treats an InvalidOperationException as "not yet".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Adapter.Model;
using Adapter.TransaqConnector;
using Adapter.TransaqConnector.Model;
using Adapter.TransaqConnector.Model.BaseTransaqCalss;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The Transaq adapter on the txmlconnector stand-in (libtxmlconnector64*.dll.so beside the tests, built by .ci/run).
    /// </summary>
    public class TransaqTests
    {
        /// <summary>
        /// Uses a unique temp directory per call so parallel tests never share settings files, and
        /// reuses the login as the password. Returns only after the terminal reports connected and
        /// SBER is in the symbol list. The out item lets callers check its connection state after
        /// Disconnect.
        /// </summary>
        internal static TransaqConnectorClass Connected(string login, out TrConItem item)
        {
            var dir = Path.Combine(Path.GetTempPath(), "trcon-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var trCon = new TransaqConnectorClass(dir);
            trCon.LoadSettings();
            item = new TrConItem { Login = login, Password = login, IpAdress = "127.0.0.1", Port = "3900", IsUse = true };
            trCon.AddTerminalSetting(item);
            trCon.Connect();
            // Copied into a local because C# lambdas cannot capture an out parameter.
            var it = item;
            Wait(() => it.IsConnect && trCon.AllSymbols.Any(a => a.Symbol == "SBER"));
            return trCon;
        }

        /// <summary>
        /// Fails the test on timeout rather than returning false, so callers need no assert of
        /// their own.
        /// </summary>
        internal static void Wait(Func<bool> done)
        {
            // the tables change on the connector's thread while the test reads them
            bool Done() { try { return done(); } catch (InvalidOperationException) { return false; } }
            // Polls at most 100 times, 50 ms apart, so the timeout is roughly 5 seconds plus the
            // time the checks take. The Assert afterwards checks once more, so a condition that
            // turns true during the last sleep still passes.
            for (int i = 0; i < 100 && !Done(); i++)
                Thread.Sleep(50);
            Assert.True(Done());
        }

        [Fact]
        public void ConnectReceivesSecuritiesAndOrderReachesTheOrdersAndDealsTables()
        {
            var trCon = Connected("demo", out var item);
            try
            {
                // the security's point cost comes in <point_cost>
                Assert.Equal(1, trCon.AllSymbols.First(a => a.Symbol == "SBER").Security.PointCost);
                string id = trCon.TransactionOrder(new ParamOfTransactionModel
                {
                    TypeOrder = EnumTypeTransaction.NewOrder, Operation = EnumOperation.Buy, Symbol = "SBER", ClassCode = "TQBR",
                    ClientCode = "C00001", Account = "C00001", Price = 270.20, Quantity = 1
                });
                // A refused order returns "0", as RefusedOrderComesBackAsZero shows. Passing id as
                // the message puts the returned value in the failure report.
                Assert.False(string.IsNullOrEmpty(id) || id == "0", id);
                Wait(() => trCon.BaseTable.OrdersList.OfType<OrderTrCon>().Any(o => o.Symbol == "SBER"));
                Wait(() => trCon.BaseTable.DealsList.OfType<DealTrCon>().Any(d => d.Symbol == "SBER" && d.Operation == EnumOperation.Buy));
            }
            finally
            {
                trCon.Disconnect();
            }
            // Sits outside the finally so it runs only when the body passed. Disconnect must have
            // cleared the item's OConn.
            Assert.Null(item.OConn);
        }

        [Fact]
        public void HistoryOfFifteenMinuteBarsAsksForTheFifteenMinutePeriod()
        {
            var trCon = Connected("demo", out _);
            try
            {
                Candles history = null;
                int count = 0;
                double high = 0;
                // History is assigned last, so once Wait sees it non-null, count and high already
                // hold this callback's values.
                trCon.BaseMon.OnHistoryCandleFromServer += c => { count = c.Candle.Count; high = c.Candle[0].High; history = c; };
                trCon.GetHistoryData(new AvalibleInstrumentsModel { Symbol = "SBER", ClassCode = "TQBR" }, EnumTimeFrameDownLoad.Minutes15,
                    DateTime.Now.AddDays(-3), DateTime.Now, 0);
                Wait(() => history != null);
                // Transaq period 3 is 15 minutes: the six one-minute candles of 11.12 10:00-10:05 make one bar
                Assert.Equal(3, history.Period);
                // Two bars come back for the requested 15-minute period. The first bar's High must
                // be 270.40, compared to 2 decimal places.
                Assert.Equal(2, count);
                Assert.Equal(270.40, high, 2);
            }
            finally
            {
                trCon.Disconnect();
            }
        }

        [Fact]
        public void RestingOrderAndStopOrderAreCancelled()
        {
            var trCon = Connected("demo", out _);
            try
            {
                // At 260.00 this order can be told apart by price from the 270.20 buy in the first
                // test. The checks below find it by price, not by id.
                var order = new ParamOfTransactionModel
                {
                    TypeOrder = EnumTypeTransaction.NewOrder, Operation = EnumOperation.Buy, Symbol = "SBER", ClassCode = "TQBR",
                    ClientCode = "C00001", Account = "C00001", Price = 260.00, Quantity = 1
                };
                string id = trCon.TransactionOrder(order);
                Wait(() => trCon.BaseTable.OrdersList.Any(o => o.Price == 260.00 && o.Status == EnumOrderStatus.Active));
                // Cancels by the id returned from the new order above, so the kill depends on that
                // call having succeeded.
                trCon.TransactionOrder(new ParamOfTransactionModel { TypeOrder = EnumTypeTransaction.KillOrder, ClassCode = "TQBR", Symbol = "SBER", ClientCode = "C00001", OrderIdForKill = id });
                Wait(() => trCon.BaseTable.OrdersList.Any(o => o.Price == 260.00 && o.Status == EnumOrderStatus.Cancel));

                string stopId = trCon.TransactionOrder(new ParamOfTransactionModel
                {
                    TypeOrder = EnumTypeTransaction.StopLimit, Operation = EnumOperation.Sell, Symbol = "SBER", ClassCode = "TQBR",
                    ClientCode = "C00001", Account = "C00001", StopPrice = 250.00, StopPriceFilled = 249.50, Quantity = 1
                });
                // Stop orders are matched by the returned id and must show Active before the kill
                // is sent. Without that wait, the Cancel check could race the stop's first
                // appearance.
                Wait(() => trCon.BaseTable.StopsList.OfType<StopOrderTrConModel>().Any(s => s.Id == stopId && s.Status == EnumOrderStatus.Active));
                trCon.TransactionOrder(new ParamOfTransactionModel { TypeOrder = EnumTypeTransaction.KillStopOrder, ClassCode = "TQBR", Symbol = "SBER", ClientCode = "C00001", StopOrderIdForKill = stopId });
                Wait(() => trCon.BaseTable.StopsList.OfType<StopOrderTrConModel>().Any(s => s.Id == stopId && s.Status == EnumOrderStatus.Cancel));
            }
            finally
            {
                trCon.Disconnect();
            }
        }

        [Fact]
        public void RefusedOrderComesBackAsZero()
        {
            // Price 270.205 is off the 0.01 step. No order row is awaited; only the synchronous
            // return value is checked.
            var trCon = Connected("demo", out _);
            try
            {
                // the stand-in refuses a price off the security's step (0.01)
                Assert.Equal("0", trCon.TransactionOrder(new ParamOfTransactionModel
                {
                    TypeOrder = EnumTypeTransaction.NewOrder, Operation = EnumOperation.Buy, Symbol = "SBER", ClassCode = "TQBR",
                    ClientCode = "C00001", Account = "C00001", Price = 270.205, Quantity = 1
                }));
            }
            finally
            {
                trCon.Disconnect();
            }
        }

        /// <summary>
        /// Uses the item's non-public DataHandlers when set. When it is null, as for an item that
        /// never connected, a DataHandler is created through reflection from (trCon, item). The
        /// returned delegate passes one XML string to Transaq_HandleData. Errors inside surface
        /// wrapped in TargetInvocationException.
        /// </summary>
        private static Action<string> Feed(TransaqConnectorClass trCon, TrConItem item)
        {
            var handler = item.GetType().GetProperty("DataHandlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(item)
                          ?? Activator.CreateInstance(typeof(TransaqConnectorClass).Assembly.GetType("Adapter.TransaqConnector.Logik.DataHandler"), trCon, item);
            return xml => handler.GetType().GetMethod("Transaq_HandleData").Invoke(handler, new object[] { xml });
        }

        /// <summary>
        /// Reads the connector's private DataProvider field so parsed tables can be checked without
        /// a connection.
        /// </summary>
        private static Data DataOf(TransaqConnectorClass trCon) =>
            (Data)typeof(TransaqConnectorClass).GetField("DataProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trCon);

        [Fact]
        public void AllTradesOfTwoSecuritiesAndTheMoneyOfAUnionReachEveryRow()
        {
            // Neither LoadSettings nor Connect is called, and the directory is never created.
            // Everything arrives through the feed delegate.
            var trCon = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "trcon-" + Guid.NewGuid().ToString("N")));
            var feed = Feed(trCon, new TrConItem { Login = "demo" });
            var money = new List<string>();
            // Records the client code only for Balance 100 rows, so the two client messages
            // themselves add nothing.
            trCon.BaseMon.OnAddLimitMoneyShares += (m, t) => { if (m.Balance == 100) money.Add(m.ClientCode); };

            feed("<alltrades><trade secid=\"1\"><seccode>SBER</seccode><tradeno>1</tradeno><price>270.1</price><quantity>1</quantity><buysell>B</buysell><period>N</period></trade>" +
                 "<trade secid=\"2\"><seccode>GAZP</seccode><tradeno>2</tradeno><price>150.5</price><quantity>2</quantity><buysell>S</buysell><period>N</period></trade></alltrades>");
            // Both trades are kept, in message order, even though they belong to different
            // securities.
            Assert.Equal(new[] { "SBER", "GAZP" }, DataOf(trCon).AllTrade.Select(t => t.Seccode));

            // Both clients belong to union U1.
            feed("<client id=\"C1/A\" remove=\"false\"><type>spot</type><currency>RUB</currency><union>U1</union></client>");
            feed("<client id=\"C2/B\" remove=\"false\"><type>spot</type><currency>RUB</currency><union>U1</union></client>");
            // One money position, for C1/A only. The assertion below expects the monitor event for
            // both clients of the union, in registration order.
            feed("<positions><money_position><client>C1/A</client><union>U1</union><register>T0</register><asset>FOND</asset><saldo>100</saldo></money_position></positions>");
            Assert.Equal(new[] { "C1/A", "C2/B" }, money);
        }

        [Fact]
        public void AnOvernightReconnectWindowDoesNotReconnectWithAutoReconnectOff()
        {
            var trCon = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "trcon-" + Guid.NewGuid().ToString("N")));
            var start = DateTime.Now.AddMinutes(-1);
            // Replaces the private settings with auto-connect off and a window whose stop time
            // lies a minute before its start, both in the past.
            typeof(TransaqConnectorClass).GetField("commonSetting", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(trCon,
                new BelbeNor.CommonSettings.Terminals.TrConSettingModel { IsAutoConnect = false, TimeStartReconnect = start, TimeStopReconnect = start.AddMinutes(-1) });
            var last = DateTime.Now.AddMinutes(-1);
            trCon.LastConnectTrCon = last;
            trCon.Reconnect();
            // An unchanged LastConnectTrCon shows Reconnect made no connection attempt under these
            // settings.
            Assert.Equal(last, trCon.LastConnectTrCon);
        }

        [Fact]
        public void AMalformedQueuedMessageDoesNotStopTheSecuritiesThatFollow()
        {
            var trCon = Connected("demo", out var item);
            try
            {
                var feed = Feed(trCon, item);
                // The security element is never closed, so this message is not well-formed XML.
                feed("<securities><security secid=\"901\"><seccode>BAD1</seccode></securities>");
                feed("<securities><security secid=\"902\" active=\"true\"><seccode>GOOD1</seccode><board>TQBR</board><market>1</market>" +
                     "<decimals>2</decimals><minstep>0.01</minstep><lotsize>1</lotsize><point_cost>1</point_cost></security></securities>");
                // GOOD1 must still arrive, so handling carries on past the bad message.
                Wait(() => trCon.AllSymbols.Any(a => a.Symbol == "GOOD1"));
            }
            finally
            {
                trCon.Disconnect();
            }
        }

        [Fact]
        public void CommandsWithAttributesAreWellFormedXml()
        {
            // XElement.Parse throws on malformed text, so parsing alone checks well-formedness.
            // The assert then checks that the first argument becomes secid and the last becomes
            // reset.
            var history = System.Xml.Linq.XElement.Parse(new TransaqCommands().GetHistoryDate(3, 1, 100, "true"));
            Assert.Equal(("3", "true"), ((string)history.Attribute("secid"), (string)history.Attribute("reset")));
            // The FORTS positions command must carry the client code as an attribute.
            Assert.Equal("C00001", (string)System.Xml.Linq.XElement.Parse(new TransaqCommands().GetFortsPosion("C00001")).Attribute("client"));
        }
    }
}
