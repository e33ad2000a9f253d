/*
 * Exercises the Mexc connector's MexcRestApi, MexcSocket and MexcWrapper, all made without
 * constructors. Rest gives a MexcRestApi only its MexcClient, and the socket tests set the buffers
 * and thread-safe collections by hand before subscribing. The REST test places a spot order, finds
 * it by client order id and cancels it. The socket tests subscribe, then place an order and read
 * the matching BufferBlock with a five-second timeout. The wrapper tests check
 * GetHistoryKlinesAsync against a trade just made, an unknown symbol, and a range that spans two
 * windows.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using BelbeNor;
using Connector.CryptoExchanges.Mexc;
using Connector.CryptoExchanges.Mexc.Models;
using CryptoExchange.Net.Authentication;
using Mexc.Mexc.Net.Clients;
using Mexc.Mexc.Net.Enums;
using Mexc.Net.Mexc.Mexc.Net.Objects;
using Xunit;

namespace BackEnd.Tests
{
    // MexcConnector's constructor, and MexcRestApi's and MexcSocket's (their error texts), read LanguageModel (WPF): the tests make
    // the REST, socket and wrapper classes without their constructors, hand them the client, and run the jobs against the stand-in exchange.
    public class ConnectorMexcTests
    {
        private static MexcClient Client(string key) => new(new MexcClientOptions { ApiCredentials = new ApiCredentials(key, "secret") });

        /// <summary>
        /// Only _mexcClient is set; every other field of the REST class stays at its default.
        /// </summary>
        private static MexcRestApi Rest(string key) =>
            ConnectorDeribitTests.Bare<MexcRestApi>(("_mexcClient", Client(key)));

        [Fact]
        public async Task Mexc_SpotLimitOrderIsPlacedListedAndCancelledByItsClientId()
        {
            var rest = Rest("mexc-order-key");
            // Buys 0.001 BTCUSDT at a limit of 30000 with the client id cid-1.
            await rest.PlaceOrderAsync("BTCUSDT", MexcDirection.Buy, MexcOrderType.Limit, 0.001m, 30000m, "cid-1");
            var open = (await rest.GetOpenSpotOrdersAsync("BTCUSDT")).Single(x => x.ClientOrderId == "cid-1");
            Assert.Equal(30000m, open.Price);

            // the connector cancels with OrderIdForKill, the order's client id
            await rest.CancelOrderAsync("BTCUSDT", "cid-1");
            // The listing must be empty, not merely free of cid-1, so this key may hold no other
            // open BTCUSDT order.
            Assert.Empty(await rest.GetOpenSpotOrdersAsync("BTCUSDT"));
        }

        [Fact]
        public async Task Mexc_SpotTradeAndBookReachTheSocketBuffers()
        {
            // The socket gets only its socket client; the buffers and collections are set below.
            var socket = ConnectorDeribitTests.Bare<MexcSocket>(("_mexcSocketClient", new MexcSocketClient(new MexcSocketClientOptions())));
            // Must come before the subscriptions, which run on whatever this sets up.
            socket.InitSafeThreadCollections();
            socket.BufferTrades = new BufferBlock<MexcTradeAlgo>();
            // Assigned before subscribing, so the first updates already have a buffer to land in.
            socket.BufferOrderBook = new BufferBlock<MexcOrderBookAlgo>();
            await socket.SubscribeSpotToTradeUpdatesAsync(new[] { "ETHUSDT" });
            await socket.SubscribeSpotToOrderBookUpdatesAsync(new[] { "ETHUSDT" });

            // A buy of 0.01 at 4000 from another key trades on ETHUSDT, producing a trade and a
            // book change.
            await Rest("mexc-taker-key").PlaceOrderAsync("ETHUSDT", MexcDirection.Buy, MexcOrderType.Limit, 0.01m, 4000m, "cid-2");

            var trade = await socket.BufferTrades.ReceiveAsync(TimeSpan.FromSeconds(5));
            // The taker side is a buy, so the trade must report IsBuy.
            Assert.True(trade.IsBuy);
            Assert.Equal("ETHUSDT", trade.Symbol);
            var book = await socket.BufferOrderBook.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("ETHUSDT", book.Symbol);
            Assert.NotEmpty(book.Asks);
            Assert.NotEmpty(book.Bids);
        }

        [Fact]
        public async Task Mexc_OwnOrderReachesTheSocketBufferThroughTheListenKey()
        {
            // Unlike the public socket, this one also needs _mexcClient, which GetListenKeyAsync
            // uses.
            var socket = ConnectorDeribitTests.Bare<MexcSocket>(("_mexcSocketClient", new MexcSocketClient(new MexcSocketClientOptions())), ("_mexcClient", Client("mexc-stream-key")));
            socket.InitSafeThreadCollections();
            // The listen key has to be obtained before SubscribeToSpotOrdersUpdateAsync, which
            // subscribes with it.
            Assert.True(await socket.GetListenKeyAsync());
            await socket.SubscribeToSpotOrdersUpdateAsync();

            // A LimitMaker sell at 5000 rests rather than trades, so its only update is New.
            await Rest("mexc-stream-key").PlaceOrderAsync("ETHUSDT", MexcDirection.Sell, MexcOrderType.LimitMaker, 0.01m, 5000m, "cid-4");

            var update = await socket.BufferSpotOrders.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("cid-4", update.OrderUpdate.ClientOrderId);
            Assert.Equal(MexcOrderStatus.New, update.OrderUpdate.OrderStatus);
        }

        [Fact]
        public async Task Mexc_CandleHistoryHoldsTheDealJustMade()
        {
            var rest = Rest("mexc-candle-key");
            await rest.PlaceOrderAsync("BTCUSDT", MexcDirection.Buy, MexcOrderType.Limit, 0.001m, 70000m, "cid-3");
            // Single requires this key's BTCUSDT trades to hold exactly the one trade that the buy
            // at 70000 is expected to make.
            var deal = (await rest.GetUserSpotTradesAsync("BTCUSDT")).Single();

            // The wrapper is bare; GetHistoryKlinesAsync is run with only _mexcRestApi set.
            var wrapper = (MexcWrapper)FormatterServices.GetUninitializedObject(typeof(MexcWrapper));
            wrapper._mexcRestApi = rest;
            // The range runs from an hour back to a minute ahead, so the current minute's bar is
            // inside it.
            var candles = await wrapper.GetHistoryKlinesAsync(new AvalibleInstrumentsModel { Symbol = "BTCUSDT" }, EnumTimeFrameDownLoad.Minutes1,
                DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(1));
            // The close of the latest bar must equal the deal price, converted from decimal to
            // double.
            Assert.Equal((double)deal.Price, candles.Candle.Last().Close);
        }

        [Fact]
        public async Task Mexc_CandleHistoryOfAnUnknownSymbolEndsEmpty()
        {
            var wrapper = (MexcWrapper)FormatterServices.GetUninitializedObject(typeof(MexcWrapper));
            wrapper._mexcRestApi = Rest("mexc-candle-key-3");
            // Runs on a separate task, so a load that never ends cannot hang the test.
            var load = Task.Run(() => wrapper.GetHistoryKlinesAsync(new AvalibleInstrumentsModel { Symbol = "NOSUCHUSDT" }, EnumTimeFrameDownLoad.Minutes1,
                DateTime.UtcNow.AddHours(-1), DateTime.UtcNow));
            // WhenAny returns the delay if the load is still running after five seconds, and
            // Assert.Same then fails.
            Assert.Same(load, await Task.WhenAny(load, Task.Delay(TimeSpan.FromSeconds(5))));
            Assert.Empty((await load).Candle);
        }

        [Fact]
        public async Task Mexc_CandleHistoryOverTwoFullWindowsHoldsTheDealJustMade()
        {
            var rest = Rest("mexc-candle-key-2");
            await rest.PlaceOrderAsync("ETHUSDT", MexcDirection.Buy, MexcOrderType.Limit, 0.01m, 4000m, "cid-5");
            var now = DateTime.UtcNow;
            // Cuts now down to the whole minute, for example 12:34:56.7 becomes 12:34:00.
            var minute = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc);

            var wrapper = (MexcWrapper)FormatterServices.GetUninitializedObject(typeof(MexcWrapper));
            wrapper._mexcRestApi = rest;
            // two windows of 1000 one-minute bars, the second ending at dateEnd
            var candles = await wrapper.GetHistoryKlinesAsync(new AvalibleInstrumentsModel { Symbol = "ETHUSDT" }, EnumTimeFrameDownLoad.Minutes1,
                minute.AddMinutes(-1999), minute.AddMinutes(1));
            // The bar that opens at the current minute, which holds the deal, must survive the
            // joining of the two windows.
            Assert.Contains(candles.Candle, c => c.TradeDateTime == minute);
        }
    }
}
