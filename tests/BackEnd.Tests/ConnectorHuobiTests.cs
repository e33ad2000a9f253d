using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;
using BelbeNor;
using Connector;
using Connector.CryptoExchanges.Huobi;
using CryptoCon.Huobi.Enums;
using CryptoExchange.Net.Authentication;
using Huobi.Net.Clients;
using Huobi.Net.Enums;
using Huobi.Net.Objects;
using Xunit;

namespace BackEnd.Tests
{
    // HuobiConnector's constructor and HuobiRestAPI's read LanguageModel (WPF), so the jobs run here through HuobiSocket against the
    // stand-in exchange; the Huobi.Net stand-in client only makes the market move.
    public class ConnectorHuobiTests
    {
        private static HuobiClient Client(string key) => new(new HuobiClientOptions { ApiCredentials = new ApiCredentials(key, "secret") });

        [Fact]
        public async System.Threading.Tasks.Task Huobi_FuturesBookAndTradesReachTheSocketBuffersUnderTheTerminalSymbol()
        {
            var socket = new HuobiSocket(new QueueMessage(), null);
            var models = new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "BTC-USDT", ClassCode = "Huobi (Futures)" } };
            await socket.SubscribeToOrderBookAsync(models, 20);
            await socket.SubscribeToTradesAsync(models);

            await Client("huobi-taker-key").UsdFuturesApi.Trading.PlaceOrderAsync(2, OrderSide.Buy, "both", 2, "market", contractCode: "BTC-USDT");

            var trades = await socket.BufferTrades.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("BTCUSDT", trades.Symbol);
            Assert.Equal(TypeMarket.Futures, trades.TypeMarket);
            Assert.Equal(2m, trades.Details.Sum(x => x.Quantity));
            var glass = await socket.BufferGlass.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("BTCUSDT", glass.Symbol);
            Assert.NotEmpty(glass.Bids);
            Assert.NotEmpty(glass.Asks);
            await socket.UnSubcribeAllAsync();
        }

        [Fact]
        public async System.Threading.Tasks.Task Huobi_FuturesOrderPlacedAndCancelledReachTheOrderBufferUnderTheTerminalSymbol()
        {
            var socket = new HuobiSocket("huobi-futures-key", "secret", TypeMarket.Futures, new QueueMessage(), null);
            await socket.SubscribeToOrderUpdatesAsync();

            var trading = Client("huobi-futures-key").UsdFuturesApi.Trading;
            var id = (await trading.PlaceOrderAsync(3, OrderSide.Sell, "both", 2, "Limit", contractCode: "ETH-USDT", price: 5000m, clientOrderIdLong: 77)).Data;
            await trading.CancelOrder2Async("ETH-USDT", id.ToString());

            var placed = await socket.BufferOrderUpdateUsdFutures.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(("ETHUSDT", 3, 77L), (placed.contract_code, placed.status, placed.client_order_id.Value));
            var cancelled = await socket.BufferOrderUpdateUsdFutures.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal((id.ToString(), 7), (cancelled.order_id_str, cancelled.status));
            await socket.UnSubcribeAllAsync();
        }
    }
}
