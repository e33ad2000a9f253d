/*
 * Exercises the Bybit connector's parts without the BybitConnector constructor. BybitRest places,
 * lists and cancels spot orders, and BybitSocket carries account updates into a terminal's order
 * queue and book snapshots into its glass buffer. A BybitWrapper pushes book updates into a
 * connector's glass and security queue. Tests that watch a stream subscribe before placing the
 * order whose effect they wait for, and unsubscribe once it has arrived. Orders are found again by
 * their client id because the exchange assigns the OrderId that cancel needs.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks.Dataflow;
using BelbeNor;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;
using Bybit.Net.Objects;
using Connector;
using Connector.CryptoExchanges.Bybit;
using CryptoExchange.Net.Authentication;
using Xunit;

namespace BackEnd.Tests
{
    // BybitConnector's constructor reads LanguageModel (WPF), so the jobs run here through its REST and socket classes against the stand-in exchange.
    public class ConnectorBybitTests
    {
        [Fact]
        public async System.Threading.Tasks.Task Bybit_SpotLimitOrderIsPlacedListedAndCancelled()
        {
            var rest = new BybitRest(new BybitClientOptions { ApiCredentials = new ApiCredentials("bybit-test-key", "secret") }, new QueueMessage(), "Spot");

            await rest.PlaceOrderAsync("BTCUSDT", OrderSideV5.Buy, NewOrderTypeV5.Limit, 0.001m, 30000m, TimeInForce.GoodTillCanceled, "cid-1");
            // Single throws when no listed order, or more than one, carries cid-1, so an order
            // left under this key by an earlier run would fail the test here.
            var open = (await rest.GetOrdersAsync()).Single(x => x.ClientOrderId == "cid-1");
            Assert.Equal(30000m, open.Price);

            // Cancel takes the exchange's OrderId read back from the listing, not the client id.
            await rest.CancelOrderAsync("BTCUSDT", open.OrderId);
            Assert.DoesNotContain(await rest.GetOrdersAsync(), x => x.ClientOrderId == "cid-1");
        }

        [Fact]
        public async System.Threading.Tasks.Task Bybit_CancelledSpotLimitOrderReachesTheTerminalCancelledAtItsPrice()
        {
            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p001bybit" + System.Guid.NewGuid().ToString("N")));
            // One fresh key is shared by the socket and the REST client below, so the account
            // stream covers the orders placed here.
            var key = "bybit-cancel-" + System.Guid.NewGuid().ToString("N");
            var wrapper = new BybitWrapper(new QueueMessage(), terminal);
            // The socket is set on the wrapper before SubscribeToAccountUpdateAsync, so the
            // subscription runs on this socket, with this key and this terminal.
            wrapper.bybitSocket = new BybitSocket(new BybitSocketClientOptions { ApiCredentials = new ApiCredentials(key, "secret") }, new QueueMessage(), terminal, "Spot");
            // Subscribing first lets the order's updates, its cancel included, be pushed to
            // terminal.QueueOrders.
            await wrapper.SubscribeToAccountUpdateAsync();

            var rest = new BybitRest(new BybitClientOptions { ApiCredentials = new ApiCredentials(key, "secret") }, new QueueMessage(), "Spot");
            await rest.PlaceOrderAsync("BTCUSDT", OrderSideV5.Buy, NewOrderTypeV5.Limit, 0.001m, 30000m, TimeInForce.GoodTillCanceled, "cid-cancel");
            var open = (await rest.GetOrdersAsync()).Single(x => x.ClientOrderId == "cid-cancel");
            await rest.CancelOrderAsync("BTCUSDT", open.OrderId);

            // Dequeue drops this order's Pending entry and entries of other orders, and waits
            // about five seconds for the first other status.
            var cancelled = (Orders)ConnectorCryptoTests.Dequeue(terminal.QueueOrders, o => o.OrderId == open.OrderId && o.Status != EnumOrderStatus.Pending);
            // Unsubscribing before the assertion closes the stream even when the assertion fails.
            await wrapper.bybitSocket.UnsubscribeAllAsync();
            // Orders.Price is compared as the double 30000d against the 30000m sent.
            Assert.Equal((EnumOrderStatus.Cancel, 30000d), (cancelled.Status, cancelled.Price));
        }

        [Fact]
        public async System.Threading.Tasks.Task Bybit_SpotBookReachesTheGlassBuffer()
        {
            // No credentials and a null terminal: only public book data, read back from
            // BufferSpotGlass.
            var socket = new BybitSocket(new QueueMessage(), null);
            var models = new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ClassCode = BybitWrapper.SPOT } };
            await socket.SubcribeToGlasses(models, 25);

            var rest = new BybitRest(new BybitClientOptions { ApiCredentials = new ApiCredentials("bybit-book-key", "secret") }, new QueueMessage(), "Spot");
            // The 1000 bid changes the ETHUSDT book, which sends a book message into the buffer.
            await rest.PlaceOrderAsync("ETHUSDT", OrderSideV5.Buy, NewOrderTypeV5.Limit, 0.01m, 1000m, TimeInForce.GoodTillCanceled, "cid-2");

            // ReceiveAsync throws a TimeoutException if no glass arrives within five seconds.
            var glass = await socket.BufferSpotGlass.ReceiveAsync(System.TimeSpan.FromSeconds(5));
            Assert.Equal("ETHUSDT", glass.Symbol);
            Assert.NotEmpty(glass.DictionaryUpdateBidGlass);
            Assert.NotEmpty(glass.DictionaryUpdateAskGlass);
            await socket.UnsubscribeAllAsync();
        }

        [Fact]
        public async System.Threading.Tasks.Task Bybit_SpotBookUpdateSendsTheBestBidAndOfferAndAsksInPriceOrder()
        {
            // The book reaches a BybitConnector made without its constructor; it already shows the glass, so the book is updated in place.
            var connector = (BybitConnector)FormatterServices.GetUninitializedObject(typeof(BybitConnector));
            var glass = new Glass { Symbol = "ETHUSDT", ClassCode = BybitWrapper.SPOT, Deep = 10 };
            // Ten empty quotations per side give the update slots for levels 0 to 9.
            for (var i = 0; i < glass.Deep; i++) { glass.QuotationsBuy.Add(new GlassQuotation()); glass.QuotationsSell.Add(new GlassQuotation()); }
            // _glasses holds this glass, so the book update finds ETHUSDT spot already shown.
            typeof(BybitConnector).GetField("_glasses", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connector, new List<Glass> { glass });
            // The uninitialized connector's QueueSecurities backing field is null; a new queue
            // lets the best bid and offer be enqueued and read back.
            typeof(Adapter.AbstractTerminal).GetField("<QueueSecurities>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connector, new ConcurrentQueue<ISecurity>());
            var wrapper = new BybitWrapper(new QueueMessage(), connector);
            await wrapper.SubscribeToGlass(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ClassCode = BybitWrapper.SPOT } });

            // The market maker rests 3198.4 / 3201.6 best; a deep bid and then an ask inside the spread join the book last.
            var rest = new BybitRest(new BybitClientOptions { ApiCredentials = new ApiCredentials("bybit-best-key", "secret") }, new QueueMessage(), "Spot");
            // 1001 sits far under the 3198.4 best bid, so it joins the book without changing the
            // best bid.
            await rest.PlaceOrderAsync("ETHUSDT", OrderSideV5.Buy, NewOrderTypeV5.Limit, 0.01m, 1001m, TimeInForce.GoodTillCanceled, "cid-best-bid");
            // 3200 lies between 3198.4 and 3201.6, so it becomes the best offer.
            await rest.PlaceOrderAsync("ETHUSDT", OrderSideV5.Sell, NewOrderTypeV5.Limit, 0.01m, 3200m, TimeInForce.GoodTillCanceled, "cid-best-ask");

            // Waits for the first quote showing either new order; Bid should stay 3198.4 and Offer
            // become 3200.
            var quote = ConnectorCryptoTests.Dequeue(connector.QueueSecurities, s => s.Offer == 3200 || s.Bid == 1001);
            await wrapper.bybitSocket.UnsubscribeAllAsync();
            // Polls up to 50 × 100 ms, about five seconds, until the in-place glass shows 3200 as
            // its top ask.
            for (var i = 0; i < 50 && glass.QuotationsSell[0].Price != 3200; i++) System.Threading.Thread.Sleep(100);
            var bestAsk = glass.QuotationsSell[0].Price;
            // Both orders are cancelled before the assertion so they do not stay in the book.
            foreach (var order in (await rest.GetOrdersAsync()).Where(x => x.ClientOrderId.StartsWith("cid-best")))
                await rest.CancelOrderAsync("ETHUSDT", order.OrderId);
            // Expected (3198.4, 3200, 3200): the deep bid leaves the best bid alone, and the new
            // ask lands first on the sell side.
            Assert.Equal((3198.4, 3200d, 3200d), (quote.Bid, quote.Offer, bestAsk));
        }
    }
}
