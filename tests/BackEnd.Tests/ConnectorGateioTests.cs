/*
 * Drives GateioRest, GateioSocket and GateioWrapper directly. Spot tests place, list and cancel
 * orders and check that trades and books reach the socket's dataflow buffers. Futures tests check
 * that an amount is sent as contracts and that account streams report orders and positions. Socket
 * tests subscribe before placing, so the messages an order causes are not missed. Buffers are read
 * with ReceiveAsync and a 5 s timeout, which throws TimeoutException if nothing arrives. The order
 * texts t-1 to t-5 are each used once, so Single finds exactly the test's own order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using BelbeNor;
using Connector;
using Connector.CryptoExchanges.Gateio;
using CryptoCon.Gateio.Gateio.Net.Enums;
using GateIoConnector.Gateio.Net.Enums;
using Xunit;

namespace BackEnd.Tests
{
    // GateioConnector's constructor reads LanguageModel (WPF), so the jobs run here through its REST and socket classes against the stand-in exchange.
    public class ConnectorGateioTests
    {
        [Fact]
        public async Task Gateio_SpotLimitOrderIsPlacedListedAndCancelled()
        {
            var rest = new GateioRest("gate-spot-key", "secret", TypeMarket.Spot, new QueueMessage());

            // 0.001 BTC at 30000 GTC, tagged t-1 in the order text so it can be told apart from
            // other open orders.
            await rest.PlaceSpotOrderAsync("BTC_USDT", OrderSide.Buy, OrderType.Limit, TimeInForce.GoodTillCancel, 0.001m, "t-1", 30000m);
            var open = (await rest.GetSpotOrdersAsync("BTC_USDT", OrderStatus.Open)).Single(x => x.Text == "t-1");
            // Price is a decimal here and must equal 30000 exactly.
            Assert.Equal(30000m, open.Price);

            await rest.CancelSpotOrderAsync("BTC_USDT", open.Id);
            // After a cancel by exchange id the order must leave the Open list and appear in the
            // Finished list as Cancelled, so both lists are checked.
            Assert.DoesNotContain(await rest.GetSpotOrdersAsync("BTC_USDT", OrderStatus.Open), x => x.Text == "t-1");
            Assert.Equal(OrderResultStatus.Cancelled, (await rest.GetSpotOrdersAsync("BTC_USDT", OrderStatus.Finished)).Single(x => x.Text == "t-1").Status);
        }

        [Fact]
        public async Task Gateio_SpotTradeAndBookReachTheSocketBuffers()
        {
            var socket = new GateioSocket(new QueueMessage(), null);
            // Symbol and ShortName differ on purpose: the tick carries ETHUSDT, while ETH_USDT
            // keys the order-book buffer below.
            var eth = new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETH_USDT", ClassCode = GateioWrapper.SPOT };
            await socket.SubscribeToTradeUpdatesAsync(new List<AvalibleInstrumentsModel> { eth });
            await socket.SubscribeToOrderBookUpdates(eth);

            // a buy crossing the stand-in maker's best ask trades at once
            var rest = new GateioRest("gate-trade-key", "secret", TypeMarket.Spot, new QueueMessage());
            await rest.PlaceSpotOrderAsync("ETH_USDT", OrderSide.Buy, OrderType.Limit, TimeInForce.GoodTillCancel, 0.01m, "t-2", 3300m);

            // The first trade received is taken to be the one the order above caused.
            var tick = await socket.BufferTrades.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("ETHUSDT", tick.Symbol);
            Assert.Equal(GateioWrapper.SPOT, tick.ClassCode);
            // The 0.01 ETH size is read back as a double and compared to 6 places.
            Assert.Equal(0.01, tick.Volume, 6);
            // Order-book updates are buffered per pair under its ShortName.
            var book = await socket.BufferSpotStreamOrderBook["ETH_USDT"].ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.NotEmpty(book.Bids);
            Assert.NotEmpty(book.Asks);
            // Unsubscribes so the socket's streams do not outlive the test.
            await socket.UnSubcribeAllAsync();
        }

        [Fact]
        public async Task Gateio_FuturesSellTradeReachesTheSocketBufferWithAPositiveVolume()
        {
            var socket = new GateioSocket(new QueueMessage(), null);
            var eth = new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETH_USDT", ClassCode = GateioWrapper.FUTURES };
            await socket.SubscribeToTradeUpdatesAsync(new List<AvalibleInstrumentsModel> { eth });

            // price 0 with IOC is a market order: 3 contracts sold into the stand-in maker's bids
            var rest = new GateioRest("gate-futures-trade-key", "secret", TypeMarket.Futures, new QueueMessage());
            await rest.PlaceFuturesOrderAsync("ETH_USDT", OrderSide.Sell, 3, TimeInForce.ImmediateOrCancel, "t-5", 0);

            var tick = await socket.BufferTrades.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(Connector.CryptoExchanges.Gateio.Models.GateioOrderSide.Sell, tick.OrderSide);
            // Volume is positive 3 even for a sell; the direction travels only in OrderSide.
            Assert.Equal(3d, tick.Volume);
            await socket.UnSubcribeAllAsync();
        }

        [Fact]
        public async Task Gateio_FuturesOrderQuantityIsSentAsContracts()
        {
            var rest = new GateioRest("gate-contracts-key", "secret", TypeMarket.Futures, new QueueMessage());
            var contracts = await rest.GetPerpetualFuturesTickersAsync(Settle.Usdt);
            // futureTickers is static and shared by the whole process, so it is cleared before the
            // fresh contract list is copied in.
            GateioConnector.futureTickers.Clear();
            GateioConnector.futureTickers.AddRange(contracts);
            // Same key as the REST client, so the order lands on the account queried below.
            var wrapper = new GateioWrapper("gate-contracts-key", "secret", TypeMarket.Futures, new QueueMessage(), null);

            // ETH_USDT: one contract is 0.01 ETH, so 0.05 ETH is 5 contracts
            await wrapper.PlaceOrderAsync(new Adapter.Model.ParamOfTransactionModel { ClassCode = GateioWrapper.FUTURES }, "ETH_USDT", OrderSide.Buy, OrderType.Limit,
                TimeInForce.GoodTillCancel, 0.05m, "t-4", 3000m);

            var order = (await rest.GetFuturesOrdersAsync("ETH_USDT", Settle.Usdt, OrderStatus.Open)).Single(x => x.Text == "t-4");
            Assert.Equal(5, order.Size);
        }

        [Fact]
        public async Task Gateio_FuturesMarketOrderReachesTheAccountStreamsByUserId()
        {
            var rest = new GateioRest("gate-futures-key", "secret", TypeMarket.Futures, new QueueMessage());
            // The private socket takes the keys and the REST client alongside the message queue.
            var socket = new GateioSocket("gate-futures-key", "secret", TypeMarket.Futures, new QueueMessage(), null, rest);
            var btc = new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "BTC_USDT", ClassCode = GateioWrapper.FUTURES };
            await socket.SubscribeToAccountUpdateAsync(new List<AvalibleInstrumentsModel> { btc });

            // price 0 with IOC is a market order: 5 contracts sold into the stand-in maker's bids
            await rest.PlaceFuturesOrderAsync("BTC_USDT", OrderSide.Sell, 5, TimeInForce.ImmediateOrCancel, "t-3", 0);

            // Order updates arrive per contract as a batch, and Single expects only the t-3 order
            // in it.
            var order = (await socket.BufferFuturesOrderUpdate["BTC_USDT"].ReceiveAsync(TimeSpan.FromSeconds(5))).Single();
            Assert.Equal("t-3", order.Text);
            // A sell shows as size −5 here, unlike the positive volume of the trade tick in the
            // previous test.
            Assert.Equal(-5, order.Size);
            var position = (await socket.BufferFuturesPositionsUpdate.ReceiveAsync(TimeSpan.FromSeconds(5))).Single();
            Assert.Equal(-5, position.Size);
            // The REST position query must agree with the stream: a short of 5 on BTC_USDT.
            Assert.Contains(await rest.GetFuturesPositionsAsync(GateioWrapper.GetSettle("BTC_USDT")), x => x.Contract == "BTC_USDT" && x.Size == -5);
            // no UnSubcribeAllAsync here: the balance stream's close handler posts a localised text (LanguageModel reads WPF)
        }
    }
}
