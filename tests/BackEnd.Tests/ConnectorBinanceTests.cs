using System;
using System.Collections.Generic;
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
            _ = book.StartPipeLine(cts.Token);
            var socket = new BinanceSocketClient();
            await socket.SpotStreams.SubscribeToOrderBookUpdatesAsync("ETHBTC", 100, e => book.SendOrderBookSpotToPipeLine(e.Data));
            await book.GetSpotSnapShot("ETHBTC");

            var client = new BinanceClient(new BinanceClientOptions { ApiCredentials = new ApiCredentials("binance-book-key", "secret") });
            var placed = await client.SpotApi.Trading.PlaceOrderAsync("ETHBTC", OrderSide.Buy, OrderType.Limit, 0.5m, 0.04m, TimeInForce.GoodTillCanceled, "cid-b1");
            Assert.True(placed.Success);

            var output = await book.OrderBookToEtsBuffer.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("ETHBTC (Spot)", output.FullSymbol);
            Assert.Equal(0.5m, output.Bids[0.04m]);
            Assert.NotEmpty(output.Asks);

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
            var socket = (BinanceSocket)FormatterServices.GetUninitializedObject(typeof(BinanceSocket));
            typeof(BinanceSocket).GetProperty("_binanceSocketClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, client);
            (socket.BufferTickers, socket.BufferTrades, socket.BufferGlass) = (new(), new(), new());
            socket.InitSafeThreadCollections();
            var margin = new List<AvalibleInstrumentsModel> { new() { Symbol = "ETHBTC", ClassCode = "Binance (Margin)" } };
            await socket.SubscribeToTickerUpdatesAsync(margin);
            await socket.SubscribeToTradesAsync(margin);
            await socket.SubcribeToOrderBookAsync(margin);
            Assert.Equal(3, client.CurrentSubscriptions);

            var wrapper = (BinanceWrapper)FormatterServices.GetUninitializedObject(typeof(BinanceWrapper));
            wrapper._binanceSocket = socket;
            wrapper.UnSubscribePublicChannel(margin);
            Assert.Equal(0, client.CurrentSubscriptions);
        }

        [Fact]
        public async Task Binance_TradeUnsubscribeSkipsASymbolNotSubscribedAndStopsTheOthers()
        {
            var client = new BinanceSocketClient();
            var socket = (BinanceSocket)FormatterServices.GetUninitializedObject(typeof(BinanceSocket));
            typeof(BinanceSocket).GetProperty("_binanceSocketClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, client);
            (socket.BufferTickers, socket.BufferTrades, socket.BufferGlass) = (new(), new(), new());
            socket.InitSafeThreadCollections();
            await socket.SubscribeToTradesAsync(new List<AvalibleInstrumentsModel> { new() { Symbol = "ETHBTC", ClassCode = "Binance (Spot)" } });
            Assert.Equal(1, client.CurrentSubscriptions);

            await socket.UnSubcribeToTradesTickerAsync(new List<AvalibleInstrumentsModel>
            {
                new() { Symbol = "BTCUSDT", ClassCode = "Binance (Spot)" }, new() { Symbol = "ETHBTC", ClassCode = "Binance (Spot)" }
            });
            Assert.Equal(0, client.CurrentSubscriptions);
        }

        [Fact]
        public void Binance_OrderStatusesAndOfferedTimeFramesMap()
        {
            Assert.Equal(EnumOrderStatus.Active, BinanceWrapper.GetOrderStatus(OrderStatus.PartiallyFilled));
            Assert.Equal(EnumOrderStatus.Performed, BinanceWrapper.GetOrderStatus(OrderStatus.Filled));
            Assert.Equal(EnumOrderStatus.Cancel, BinanceWrapper.GetOrderStatus(OrderStatus.Canceled));
            Assert.Equal(KlineInterval.OneSecond, BinanceWrapper.GetKlineInterval(EnumTimeFrameDownLoad.Seconds1));
            Assert.Equal(KlineInterval.TwoHour, BinanceWrapper.GetKlineInterval(EnumTimeFrameDownLoad.Hour2));
            Assert.Equal(KlineInterval.OneHour, BinanceWrapper.GetKlineInterval(EnumTimeFrameDownLoad.Hour3));
        }
    }
}
