/*
 * Covers shared connector pieces and the Kucoin connector. QueueMessage must deliver to a
 * terminal's BaseMon events, and JsonClient must write and read a securities file. KucoinSocket
 * and KucoinWrapper must feed a TransaqConnectorClass's securities, order and deal queues. The
 * Kucoin tests subscribe first, then place orders through a KucoinClient, often with a second
 * "-taker" key to fill them, and then poll or dequeue from the terminal. KucoinWrapperFor builds
 * the wrapper and its KucoinRestApi by reflection. The futures tests register the instrument's lot
 * settings in BaseTable.CurrentParamModelList or FutureAccuracyLot before they run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Adapter.TransaqConnector;
using BelbeNor;
using Connector.CryptoExchanges.Kucoin;
using CryptoCon.Kucoin.Enums;
using Kucoin.Net.Clients;
using Kucoin.Net.Enums;
using Kucoin.Net.Objects;
using BelbeNor.Table.TableClass;
using Connector;
using Connector.Json;
using Connector.Models;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorTests
    {
        [Fact]
        public void QueueMessage_DeliversTextAndOrderErrorToTheTerminalsBaseMon()
        {
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001pump" + Guid.NewGuid().ToString("N")));
            string text = null;
            string[] error = null;
            // Each handler signals once, so Wait returns true only after both the text and the
            // order error have arrived.
            var got = new CountdownEvent(2);
            terminal.BaseMon.OnSomething += (m, show) => { text = m + "|" + show; got.Signal(); };
            terminal.BaseMon.OnTransactionCallBackEvent += (m, id, isError, num) => { error = new[] { m, id, isError.ToString(), num }; got.Signal(); };

            var queue = new QueueMessage();
            // Both messages are posted before the handling loop starts, so the queue must hold
            // them until then.
            queue.PostMessage("Binance: connected");
            queue.PostErrorOrderMessage(new TransactionOrderResultModel { Message = "no money", Id = "17", OrderNumber = "0" });
            var loop = queue.StartHandlingQueueAsync(terminal);

            // Wait returns false after five seconds without both signals, which fails the test.
            Assert.True(got.Wait(5000));
            queue.StopHandlingQueue();
            // StopHandlingQueue must let the loop task finish within five seconds.
            Assert.True(loop.Wait(5000));
            // The handler joins the message and the show flag with "|"; PostMessage is expected to
            // pass show as False.
            Assert.Equal("Binance: connected|False", text);
            // The error arrives as its message, its id, isError True and its order number.
            Assert.Equal(new[] { "no money", "17", "True", "0" }, error);
        }

        [Fact]
        public void TickerCache_IsOverwrittenAndReadBack_AMissingFileIsAFailureNotAThrow()
        {
            var path = Path.Combine(Path.GetTempPath(), "p001tickers" + Guid.NewGuid().ToString("N") + ".json");
            var json = new JsonClient();
            json.WriteToFile(path, new List<Securities>
            {
                new Securities { Symbol = "SBER", ClassCode = "TQBR", LotSize = 10 },
                new Securities { Symbol = "GAZP", ClassCode = "TQBR", LotSize = 10 }
            });
            // The second write to the same path must replace the first list rather than add to it,
            // which the single LKOH read below proves.
            Assert.True(json.WriteToFile(path, new List<Securities> { new Securities { Symbol = "LKOH", ClassCode = "TQBR", Accuracy = 1 } }).IsSuccess);

            var read = json.ReadFromFile<IEnumerable<Securities>>(path);
            Assert.True(read.IsSuccess);
            var sec = Assert.Single(read.Data);
            Assert.Equal(("LKOH", "TQBR", 1), (sec.Symbol, sec.ClassCode, sec.Accuracy));

            // A path that does not exist gives IsSuccess false and null Data instead of an
            // exception.
            var missing = json.ReadFromFile<IEnumerable<Securities>>(path + ".none");
            Assert.False(missing.IsSuccess);
            Assert.Null(missing.Data);
        }

        [Fact]
        public void Kucoin_SpotTickerStream_ReachesTheTerminalsSecurities()
        {
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001kc" + Guid.NewGuid().ToString("N")));
            // The socket gets the terminal, no wrapper and a fresh GUID key.
            var socket = new KucoinSocket(TypeMarket.Spot, new QueueMessage(), terminal, null, false, "p001kc" + Guid.NewGuid().ToString("N"), "secret", "pass");
            // .Wait() blocks until the subscription is in place, before any trade is made.
            socket.SubscribeToInstrumentsAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { ShortName = "ETH-USDT", ClassCode = KucoinWrapper.SPOT } }).Wait();

            var trader = new Kucoin.Net.Clients.KucoinClient(new Kucoin.Net.Objects.KucoinClientOptions { ApiCredentials = new Kucoin.Net.Objects.KucoinApiCredentials("p001kc-trader", "s", "p") });
            // A market buy of 0.1 from a separate key moves ETH-USDT, so a ticker update follows.
            Assert.True(trader.SpotApi.Trading.PlaceOrderAsync("ETH-USDT", OrderSide.Buy, NewOrderType.Market, 0.1m).Result.Success);

            Securities sec = null;
            // Polls up to 50 times at 100 ms; the dequeued item is cast to Securities.
            for (var i = 0; i < 50 && sec == null; i++)
                if (!terminal.QueueSecurities.TryDequeue(out var s)) Thread.Sleep(100); else sec = (Securities)s;
            Assert.NotNull(sec);
            // The symbol ETH-USDT arrives as ETHUSDT, with the SPOT class code.
            Assert.Equal(("ETHUSDT", KucoinWrapper.SPOT), (sec.Symbol, sec.ClassCode));
            // Both prices must be set, and the offer must lie above the bid.
            Assert.True(sec.LastPrice > 0 && sec.Bid > 0 && sec.Offer > sec.Bid);
        }

        private static KucoinClient KucoinClientFor(string key) => new(new KucoinClientOptions { ApiCredentials = new KucoinApiCredentials(key, "s", "p") });

        // KucoinWrapper's keyed constructor makes a KucoinRestApi, whose constructor reads LanguageModel (WPF): the wrapper and its REST
        // class are made without their constructors and handed the socket and client.
        private static KucoinWrapper KucoinWrapperFor(TypeMarket market, Adapter.AbstractTerminal terminal, string key)
        {
            var wrapper = (KucoinWrapper)FormatterServices.GetUninitializedObject(typeof(KucoinWrapper));
            var rest = (KucoinRestApi)FormatterServices.GetUninitializedObject(typeof(KucoinRestApi));
            // Sets the private fields by name; GetField returns null for a wrong name, and the
            // SetValue call then throws.
            foreach (var (o, name, value) in new (object, string, object)[] { (rest, "_kucoinClient", KucoinClientFor(key)), (rest, "_typeMarket", market),
                (rest, "_queueMessage", new QueueMessage()), (wrapper, "_key", key), (wrapper, "_typeMarket", market) })
                o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
            (wrapper.kucoinRestApi, wrapper._abstractTerminal, wrapper._queueMessage) = (rest, terminal, new QueueMessage());
            // Only the socket is built through its constructor; it gets the same terminal and key,
            // plus the wrapper itself.
            wrapper.kucoinSocket = new KucoinSocket(market, new QueueMessage(), terminal, wrapper, false, key, "s", "p");
            return wrapper;
        }

        [Fact]
        public void Kucoin_SpotOrderStreamBringsTheNewOrderAndItsFill()
        {
            var key = "p001kc" + Guid.NewGuid().ToString("N");
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), key));
            KucoinWrapperFor(TypeMarket.Spot, terminal, key).SubscribeToAccountUpdateAsync(new List<AvalibleInstrumentsModel>()).Wait();

            // A limit buy of 0.1 at 4000 from the wrapper's own key; its exchange id is what the
            // queued orders are matched on.
            var id = KucoinClientFor(key).SpotApi.Trading.PlaceOrderAsync("ETH-USDT", OrderSide.Buy, NewOrderType.Limit, 0.1m, 4000m).Result.Data.Id;
            // Both the Active state and the later Performed state of this order must be queued.
            Assert.NotNull(ConnectorCryptoTests.Dequeue(terminal.QueueOrders, o => o.OrderId == id && o.Status == EnumOrderStatus.Active));
            Assert.NotNull(ConnectorCryptoTests.Dequeue(terminal.QueueOrders, o => o.OrderId == id && o.Status == EnumOrderStatus.Performed));
        }

        [Fact]
        public void Kucoin_FuturesPartFillBooksADealAndTheCancelReachesTheTableWithoutOne()
        {
            var key = "p001kc" + Guid.NewGuid().ToString("N");
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), key));
            // LotSize 1 leaves the streamed futures quantities unscaled.
            terminal.BaseTable.CurrentParamModelList.Add(new Securities { Symbol = "ETHUSDTM", ClassCode = KucoinWrapper.FUTURES, LotSize = 1 });
            KucoinWrapperFor(TypeMarket.Futures, terminal, key).SubscribeToAccountUpdateAsync(new List<AvalibleInstrumentsModel>
                { new AvalibleInstrumentsModel { Symbol = "ETHUSDTM", ShortName = "ETHUSDTM", ClassCode = KucoinWrapper.FUTURES } }).Wait();

            var own = KucoinClientFor(key).FuturesApi.Trading;
            var id = own.PlaceOrderAsync("ETHUSDTM", OrderSide.Sell, NewOrderType.Limit, 1m, 3m, 3201m).Result.Data.Id;
            // A market buy of 1 from the "-taker" key fills part of the resting sell.
            KucoinClientFor(key + "-taker").FuturesApi.Trading.PlaceOrderAsync("ETHUSDTM", OrderSide.Buy, NewOrderType.Market, 1m, 1m).Wait();
            // The rest of the order is then cancelled.
            own.CancelOrderAsync(id).Wait();

            Assert.NotNull(ConnectorCryptoTests.Dequeue(terminal.QueueOrders, o => o.OrderId == id && o.Status == EnumOrderStatus.Cancel));
            // Exactly one deal: the part fill books one, and the cancel books none.
            var deal = Assert.Single(terminal.QueueDeals);
            // With LotSize 1, the single contract filled gives a quantity of 1.0, at the order's
            // price of 3201.
            Assert.Equal((id, 1.0, 3201.0), (deal.OrderId, deal.Quantity, deal.Price));
        }

        [Fact]
        public void Kucoin_FuturesStreamQuantitiesUseTheLotFactorEvenWhenItIsNoPowerOfTen()
        {
            var key = "p001kc" + Guid.NewGuid().ToString("N");
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), key));
            // The lot factor is 0.05 and not a power of ten, with two decimals of accuracy.
            terminal.BaseTable.CurrentParamModelList.Add(new Securities { Symbol = "ETHUSDTM", ClassCode = KucoinWrapper.FUTURES, LotSize = 0.05, LotSizeAccuracy = 2 });
            KucoinWrapperFor(TypeMarket.Futures, terminal, key).SubscribeToAccountUpdateAsync(new List<AvalibleInstrumentsModel>
                { new AvalibleInstrumentsModel { Symbol = "ETHUSDTM", ShortName = "ETHUSDTM", ClassCode = KucoinWrapper.FUTURES } }).Wait();

            var id = KucoinClientFor(key).FuturesApi.Trading.PlaceOrderAsync("ETHUSDTM", OrderSide.Sell, NewOrderType.Limit, 3m, 3m, 3201m).Result.Data.Id;
            KucoinClientFor(key + "-taker").FuturesApi.Trading.PlaceOrderAsync("ETHUSDTM", OrderSide.Buy, NewOrderType.Market, 1m, 1m).Wait();

            var order = ConnectorCryptoTests.Dequeue(terminal.QueueOrders, o => o.OrderId == id && o.Status == EnumOrderStatus.Active);
            // The order quantity is 3 contracts × 0.05 = 0.15.
            Assert.Equal(0.15, order.Quantity);
            // The taker's 1 contract becomes a deal of 1 × 0.05 = 0.05.
            Assert.Equal(0.05, ConnectorCryptoTests.Dequeue(terminal.QueueDeals, d => d.OrderId == id).Quantity);
        }

        [Fact]
        public void Kucoin_CancelledFuturesOrderIsReloadedAsCancelled()
        {
            var key = "p001kc" + Guid.NewGuid().ToString("N");
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), key));
            // Writes a static, shared entry for XBTUSDTM before the reload, so the value holds for
            // every test that runs later.
            Connector.CryptoExchanges.Kucoin.Models.FutureAccuracyLot.Futures["XBTUSDTM"] = 0.001m;
            var own = KucoinClientFor(key).FuturesApi.Trading;
            // The order is placed and cancelled at once, so it only ever exists as cancelled when
            // the data is reloaded.
            own.CancelOrderAsync(own.PlaceOrderAsync("XBTUSDTM", OrderSide.Buy, NewOrderType.Limit, 1m, 1m, 60000m).Result.Data.Id).Wait();

            KucoinWrapperFor(TypeMarket.Futures, terminal, key).GetUserData(new List<AvalibleInstrumentsModel>
                { new AvalibleInstrumentsModel { Symbol = "XBTUSDTM", ShortName = "XBTUSDTM", ClassCode = KucoinWrapper.FUTURES } }, true);
            // The reload must yield exactly one order, with status Cancel.
            Assert.Equal(EnumOrderStatus.Cancel, Assert.Single(terminal.QueueOrders).Status);
        }
    }
}
