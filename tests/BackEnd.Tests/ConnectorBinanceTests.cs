/*
 * Tests drive the Binance connector's order-book pipeline, its socket subscriptions and
 * unsubscriptions, snapshot resync and enum mappings, using the Binance.Net clients. The book
 * tests feed one BinanceOrderBook from two sides: diff updates from a stream subscription or
 * direct calls, and REST snapshots. They then read the merged book from its OrderBookToEtsBuffer
 * dataflow block. The socket tests create BinanceSocket and BinanceWrapper with
 * FormatterServices.GetUninitializedObject and set the private socket client by reflection. They
 * call InitSafeThreadCollections before subscribing, then count the client's CurrentSubscriptions
 * to see what was opened and closed. The mapping test calls BinanceWrapper's static converters
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using BelbeNor;
using Binance.Net.Clients;
using Binance.Net.Enums;
using Binance.Net.Objects;
using Connector.CryptoExchanges.Binance;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook;
using Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;
using CryptoCon.Binance.Enums;
using CryptoExchange.Net.Authentication;
using Xunit;

namespace BackEnd.Tests
{
    // BinanceConnector's constructor, BinanceSocket and so BinanceWrapper read LanguageModel (WPF): the book job runs here
    // through the order-book pipeline (REST snapshot + diff stream) against the stand-in exchange, the unsubscribe through a socket
    // and wrapper made without their constructors.
    public class ConnectorBinanceTests
    {
        [Fact]
        public async Task Binance_DiffStreamOverSnapshotReachesTheBookOutput()
        {
            var book = new BinanceOrderBook();
            using var cts = new CancellationTokenSource();
            // The pipeline task is started and discarded rather than awaited, so it keeps
            // consuming until cts is cancelled at the end of the test.
            _ = book.StartPipeLine(cts.Token);
            var socket = new BinanceSocketClient();
            // The stream is opened before the snapshot is fetched, so updates issued while the
            // snapshot request runs are already flowing into the pipeline through this callback.
            await socket.SpotStreams.SubscribeToOrderBookUpdatesAsync("ETHBTC", 100, e => book.SendOrderBookSpotToPipeLine(e.Data));
            await book.GetSpotSnapShot("ETHBTC");

            var client = new BinanceClient(new BinanceClientOptions { ApiCredentials = new ApiCredentials("binance-book-key", "secret") });
            // A limit buy of 0.5 at 0.04 adds a bid level that only the diff stream can carry into
            // the book.
            var placed = await client.SpotApi.Trading.PlaceOrderAsync("ETHBTC", OrderSide.Buy, OrderType.Limit, 0.5m, 0.04m, TimeInForce.GoodTillCanceled, "cid-b1");
            Assert.True(placed.Success);

            // ReceiveAsync with a timeout throws if no book arrives within five seconds, so the
            // test fails instead of hanging.
            var output = await book.OrderBookToEtsBuffer.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("ETHBTC (Spot)", output.FullSymbol);
            // Bids is keyed by price: the level at 0.04 must hold exactly the 0.5 that was placed.
            Assert.Equal(0.5m, output.Bids[0.04m]);
            Assert.NotEmpty(output.Asks);

            // After the cancel, a later book must drop the 0.04 key entirely, not keep it with a
            // zero quantity.
            await client.SpotApi.Trading.CancelOrderAsync("ETHBTC", placed.Data.Id);
            output = await book.OrderBookToEtsBuffer.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.False(output.Bids.ContainsKey(0.04m));
            await socket.UnsubscribeAllAsync();
            cts.Cancel();
        }

        [Fact]
        public async Task Binance_RemovedMarginInstrumentStopsItsTickerTradeAndBookStreams()
        {
            var client = new BinanceSocketClient();
            // GetUninitializedObject runs no constructor or field initializer, so every field
            // starts null or default and the test sets each one the called methods read.
            var socket = (BinanceSocket)FormatterServices.GetUninitializedObject(typeof(BinanceSocket));
            // The socket client is a non-public property, so it is set through reflection. The
            // same instance is later asked for CurrentSubscriptions.
            typeof(BinanceSocket).GetProperty("_binanceSocketClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, client);
            (socket.BufferTickers, socket.BufferTrades, socket.BufferGlass) = (new(), new(), new());
            socket.InitSafeThreadCollections();
            // The class code marks the one instrument as margin, which is the path this test
            // covers.
            var margin = new List<AvalibleInstrumentsModel> { new() { Symbol = "ETHBTC", ClassCode = "Binance (Margin)" } };
            await socket.SubscribeToTickerUpdatesAsync(margin);
            await socket.SubscribeToTradesAsync(margin);
            await socket.SubcribeToOrderBookAsync(margin);
            // Three subscriptions: one ticker, one trade and one book stream for the single
            // instrument.
            Assert.Equal(3, client.CurrentSubscriptions);

            // The wrapper is given only the socket, so UnSubscribePublicChannel must reach all
            // three streams through it.
            var wrapper = (BinanceWrapper)FormatterServices.GetUninitializedObject(typeof(BinanceWrapper));
            wrapper._binanceSocket = socket;
            wrapper.UnSubscribePublicChannel(margin);
            Assert.Equal(0, client.CurrentSubscriptions);
        }

        [Theory]
        [InlineData(TypeMarket.Spot, "ETHBTC", 0.03, 0.031)]
        [InlineData(TypeMarket.Futures, "ETHUSDT", 3000, 3001)]
        public async Task Binance_UpdatesBufferedWhileASnapshotIsFetchedAreAppliedOverIt(TypeMarket market, string symbol, decimal bid1, decimal bid2)
        {
            var book = new BinanceOrderBook();
            var spot = market == TypeMarket.Spot;
            // The local function picks the snapshot call for the market under test, so both theory
            // rows share one body.
            Task SnapShot() => spot ? book.GetSpotSnapShot(symbol) : book.GetFuturesSnapShot(symbol);
            Task Update(long first, long last, decimal price, decimal qty)
            {
                // LastUpdateIdStream is set to first - 1; for example, first 501 gives 500.
                var update = new OrderBookSnapShot { Symbol = symbol, FullSymbol = $"{symbol} ({market})", TypeMarket = market, FirstUpdateId = first, LastUpdateId = last, LastUpdateIdStream = first - 1, Bids = { [price] = qty } };
                // The futures update method returns a task that is passed back, while the spot one
                // runs synchronously, so a completed task is returned for it.
                if (!spot) return book.UpdateFuturesOrderBook(update);
                book.UpdateSpotOrderBook(update);
                return Task.CompletedTask;
            }
            // The first snapshot creates the book that later updates and the second snapshot are
            // applied to.
            await SnapShot();

            // The exchange's book moves on while the terminal's is out of sync, so the next snapshot is newer.
            var client = new BinanceClient(new BinanceClientOptions { ApiCredentials = new ApiCredentials("binance-resync-key", "secret") });
            var api = spot ? client.SpotApi : client.UsdFuturesApi;
            // Placing a bid at bid1 moves the exchange's book on, so the snapshot fetched next
            // carries a LastUpdateId beyond the first one.
            Assert.True((await api.Trading.PlaceOrderAsync(symbol, OrderSide.Buy, OrderType.Limit, 1m, bid1, TimeInForce.GoodTillCanceled, "cid-resync-" + market)).Success);
            // The depth-5 book is read only for its LastUpdateId.
            var id = (await api.ExchangeData.GetOrderBookAsync(symbol, 5)).Data.LastUpdateId;

            // The update that follows that snapshot arrives while it is fetched, the next one after it.
            await Update(spot ? id + 1 : id, id + 1, bid1, 3m);
            // This snapshot is fetched after the update above was handed in, yet that update must
            // still show in the result.
            await SnapShot();
            // The next update, id+2, adds bid2 with quantity 2.
            await Update(id + 2, id + 2, bid2, 2m);
            // TryReceiveAll drains every book emitted so far; only the last one is checked.
            Assert.True(book.OrderBookToEtsBuffer.TryReceiveAll(out var outputs));
            // bid1 must be 3 (the update's value, not the snapshot's 1), and bid2 must be 2.
            Assert.Equal((3m, 2m), (outputs.Last().Bids[bid1], outputs.Last().Bids[bid2]));
        }

        [Fact]
        public async Task Binance_TradeUnsubscribeSkipsASymbolNotSubscribedAndStopsTheOthers()
        {
            var client = new BinanceSocketClient();
            var socket = (BinanceSocket)FormatterServices.GetUninitializedObject(typeof(BinanceSocket));
            typeof(BinanceSocket).GetProperty("_binanceSocketClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, client);
            (socket.BufferTickers, socket.BufferTrades, socket.BufferGlass) = (new(), new(), new());
            socket.InitSafeThreadCollections();
            // One trade stream is opened, for ETHBTC only.
            await socket.SubscribeToTradesAsync(new List<AvalibleInstrumentsModel> { new() { Symbol = "ETHBTC", ClassCode = "Binance (Spot)" } });
            Assert.Equal(1, client.CurrentSubscriptions);

            // BTCUSDT comes first and was never subscribed. The call must pass over it and still
            // close ETHBTC's stream.
            await socket.UnSubcribeToTradesTickerAsync(new List<AvalibleInstrumentsModel>
            {
                new() { Symbol = "BTCUSDT", ClassCode = "Binance (Spot)" }, new() { Symbol = "ETHBTC", ClassCode = "Binance (Spot)" }
            });
            Assert.Equal(0, client.CurrentSubscriptions);
        }

        [Fact]
        public async Task Binance_RetryRoundKeepsTheSymbolThatStillFailsAndSubscribesTheOtherOnce()
        {
            var client = new BinanceSocketClient();
            var socket = (BinanceSocket)FormatterServices.GetUninitializedObject(typeof(BinanceSocket));
            typeof(BinanceSocket).GetProperty("_binanceSocketClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, client);
            // Only the book-ticker buffer is set, since that is the only stream this path
            // subscribes.
            socket.BufferBookTickers = new();
            socket.InitSafeThreadCollections();
            // ETHBTC's book ticker failed in an earlier pass; NOSUCH fails in this one and in every retry.
            var failed = typeof(BinanceSocket).GetProperty("spotBookFailedSymbols", BindingFlags.Instance | BindingFlags.NonPublic);
            ((System.Collections.Concurrent.ConcurrentBag<string>)failed.GetValue(socket)).Add("ETHBTC");
            await socket.SubscribeToBookTickerUpdatesAsync(new List<AvalibleInstrumentsModel> { new() { Symbol = "NOSUCH", ClassCode = "Binance (Spot)" } });

            // Exactly one live subscription is expected: ETHBTC's retry succeeds once, and NOSUCH
            // opens nothing.
            Assert.Equal(1, client.CurrentSubscriptions);
            // ETHBTC leaves the bag once it succeeds, and NOSUCH is kept for a later round.
            Assert.Equal(new[] { "NOSUCH" }, ((IEnumerable<string>)failed.GetValue(socket)).ToArray());
        }

        [Fact]
        public void Binance_OrderStatusesAndOfferedTimeFramesMap()
        {
            // A partially filled order still counts as Active.
            Assert.Equal(EnumOrderStatus.Active, BinanceWrapper.GetOrderStatus(OrderStatus.PartiallyFilled));
            Assert.Equal(EnumOrderStatus.Performed, BinanceWrapper.GetOrderStatus(OrderStatus.Filled));
            Assert.Equal(EnumOrderStatus.Cancel, BinanceWrapper.GetOrderStatus(OrderStatus.Canceled));
            Assert.Equal(KlineInterval.OneSecond, BinanceWrapper.GetKlineInterval(EnumTimeFrameDownLoad.Seconds1));
            Assert.Equal(KlineInterval.TwoHour, BinanceWrapper.GetKlineInterval(EnumTimeFrameDownLoad.Hour2));
            // Hour3 maps to OneHour, not to a three-hour interval.
            Assert.Equal(KlineInterval.OneHour, BinanceWrapper.GetKlineInterval(EnumTimeFrameDownLoad.Hour3));
        }
    }
}
