using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Adapter.TransaqConnector;
using BelbeNor;
using Bittrex.Net.Clients;
using Bittrex.Net.Enums;
using Bittrex.Net.Objects;
using Bittrex.Net.Objects.Models.Socket;
using Connector.CryptoExchanges.Bittrex;
using CryptoCon.Bittrex.Enums;
using CryptoExchange.Net.Authentication;
using Xunit;

namespace BackEnd.Tests
{
    // The connectors' constructors (and their REST/socket classes) read LanguageModel (WPF), so these tests cover the helpers
    // on the way to the exchange, and run jobs through REST and wrapper classes made without their constructors.
    public class ConnectorBittrexTests
    {
        [Fact]
        public void Bittrex_SymbolsLoseEveryHyphen_AndSpotAccountsAreLabelledSpot()
        {
            Assert.Equal("BTCUSDT", "BTC-USDT".FormatSymbolName());
            Assert.Equal("ABCUSD", "A-BC-USD".FormatSymbolName());
            Assert.Equal("Bittrex (Spot)", TypeMarket.Spot.GetClassCode());
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_ReloadedOrderCancelledWithNothingFilledIsCancel()
        {
            // BittrexRestApi's and BittrexWrapper's constructors read LanguageModel (WPF): they are made without them and handed the client.
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            var rest = (BittrexRestApi)FormatterServices.GetUninitializedObject(typeof(BittrexRestApi));
            typeof(BittrexRestApi).GetField("_bittrexClient", own).SetValue(rest, new BittrexClient(new BittrexClientOptions { ApiCredentials = new ApiCredentials("bittrex-reload-key", "secret") }));
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001bx" + Guid.NewGuid().ToString("N")));
            var wrapper = (BittrexWrapper)FormatterServices.GetUninitializedObject(typeof(BittrexWrapper));
            wrapper.bittrexRestApi = rest;
            typeof(BittrexWrapper).GetField("_abstractTerminal", own).SetValue(wrapper, terminal);
            typeof(BittrexWrapper).GetField("_activeOrders", own).SetValue(wrapper, new List<BittrexOrderUpdate>());

            await rest.PlaceOrderAsync("ETH-USDT", OrderSide.Buy, OrderType.Limit, TimeInForce.GoodTillCancelled, 0.01m, "cid-bx", 1000m);
            await rest.CancelOrderAsync((await rest.GetOpenOrdersAsync("ETH-USDT")).Single().Id);

            wrapper.GetUserData(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETH-USDT", ClassCode = BittrexWrapper.SPOT } });
            Assert.Equal(EnumOrderStatus.Cancel, Assert.Single(terminal.QueueOrders).Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_ReloadOfTwoSymbolsKeepsTheOtherSymbolsActiveOrdersActive()
        {
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            var rest = (BittrexRestApi)FormatterServices.GetUninitializedObject(typeof(BittrexRestApi));
            typeof(BittrexRestApi).GetField("_bittrexClient", own).SetValue(rest, new BittrexClient(new BittrexClientOptions { ApiCredentials = new ApiCredentials("bittrex-two-key", "secret") }));
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001bx" + Guid.NewGuid().ToString("N")));
            var wrapper = (BittrexWrapper)FormatterServices.GetUninitializedObject(typeof(BittrexWrapper));
            wrapper.bittrexRestApi = rest;
            typeof(BittrexWrapper).GetField("_abstractTerminal", own).SetValue(wrapper, terminal);

            await rest.PlaceOrderAsync("ETH-USDT", OrderSide.Buy, OrderType.Limit, TimeInForce.GoodTillCancelled, 0.01m, "cid-e", 1000m);
            await rest.PlaceOrderAsync("BTC-USDT", OrderSide.Buy, OrderType.Limit, TimeInForce.GoodTillCancelled, 0.01m, "cid-b", 20000m);
            var active = (await rest.GetOpenOrdersAsync("ETH-USDT")).Concat(await rest.GetOpenOrdersAsync("BTC-USDT")).Select(o => new BittrexOrderUpdate { Delta = o }).ToList();
            typeof(BittrexWrapper).GetField("_activeOrders", own).SetValue(wrapper, active);

            wrapper.GetUserData(new List<AvalibleInstrumentsModel>
            {
                new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETH-USDT", ClassCode = BittrexWrapper.SPOT },
                new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "BTC-USDT", ClassCode = BittrexWrapper.SPOT }
            });
            Assert.All(terminal.QueueOrders, o => Assert.Equal(EnumOrderStatus.Active, o.Status));
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_OrderCancelledAfterAPartFillLeavesTheActiveOrders()
        {
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            var rest = (BittrexRestApi)FormatterServices.GetUninitializedObject(typeof(BittrexRestApi));
            typeof(BittrexRestApi).GetField("_bittrexClient", own).SetValue(rest, new BittrexClient(new BittrexClientOptions { ApiCredentials = new ApiCredentials("bittrex-part-key", "secret") }));
            var socket = (BittrexSocket)FormatterServices.GetUninitializedObject(typeof(BittrexSocket));
            typeof(BittrexSocket).GetField("_bittrexSocket", own).SetValue(socket, new BittrexSocketClient(new BittrexSocketClientOptions { ApiCredentials = new ApiCredentials("bittrex-part-key", "secret") }));
            socket.BufferOrderUpdate = new System.Threading.Tasks.Dataflow.BufferBlock<BittrexOrderUpdate>();
            socket.BufferUserTradeUpdate = new System.Threading.Tasks.Dataflow.BufferBlock<BittrexExecutionUpdate>();
            socket.BufferBalanceUpdate = new System.Threading.Tasks.Dataflow.BufferBlock<BittrexBalanceUpdate>();
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001bx" + Guid.NewGuid().ToString("N")));
            var wrapper = (BittrexWrapper)FormatterServices.GetUninitializedObject(typeof(BittrexWrapper));
            wrapper.bittrexSocket = socket;
            typeof(BittrexWrapper).GetField("_abstractTerminal", own).SetValue(wrapper, terminal);
            var updates = new List<BittrexOrderUpdate>();
            var active = new List<BittrexOrderUpdate>();
            typeof(BittrexWrapper).GetField("_orders", own).SetValue(wrapper, updates);
            typeof(BittrexWrapper).GetField("_activeOrders", own).SetValue(wrapper, active);
            await wrapper.SubscribeToAccountUpdateAsync(new List<AvalibleInstrumentsModel>());

            // The buy takes the best ask level whole and rests with the rest; then it is cancelled.
            var ask = (await rest.GetOrderBookAsync("ETH-USDT", 1)).Asks.First();
            await rest.PlaceOrderAsync("ETH-USDT", OrderSide.Buy, OrderType.Limit, TimeInForce.GoodTillCancelled, ask.Quantity + 1m, "cid-part", ask.Price);
            await rest.CancelOrderAsync((await rest.GetOpenOrdersAsync("ETH-USDT")).Single().Id);

            Assert.True(System.Threading.SpinWait.SpinUntil(() => updates.Count == 3, 5000));
            Assert.Empty(active);
            Assert.NotEqual(EnumOrderStatus.Active, terminal.QueueOrders.Last().Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_HourCandlesOfAPairWithoutTradesEndEmpty()
        {
            var rest = (BittrexRestApi)FormatterServices.GetUninitializedObject(typeof(BittrexRestApi));
            typeof(BittrexRestApi).GetField("_bittrexClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rest, new BittrexClient(new BittrexClientOptions()));
            var wrapper = (BittrexWrapper)FormatterServices.GetUninitializedObject(typeof(BittrexWrapper));
            wrapper.bittrexRestApi = rest;

            var load = System.Threading.Tasks.Task.Run(() => wrapper.GetHistoryKlinesAsync(new AvalibleInstrumentsModel { Symbol = "ETHBTC", ShortName = "ETH-BTC" },
                EnumTimeFrameDownLoad.Hour1, DateTime.UtcNow.AddHours(-2), DateTime.UtcNow));
            Assert.Same(load, await System.Threading.Tasks.Task.WhenAny(load, System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(5))));
            Assert.Empty((await load).Candle);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_TradeSubscriptionThatFailsReachesTheCaller()
        {
            // BittrexSocket is made without its constructors and given what trade subscriptions use. A failed subscription's report
            // reads LanguageModel (WPF), which throws here: the throw after the subscription's await must reach the caller.
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            var socket = (BittrexSocket)FormatterServices.GetUninitializedObject(typeof(BittrexSocket));
            typeof(BittrexSocket).GetField("_bittrexSocket", own).SetValue(socket, new BittrexSocketClient());
            typeof(BittrexSocket).GetField("_errors", own).SetValue(socket, new Dictionary<string, string>());
            typeof(BittrexSocket).GetField("_tradeFailedSymbols", own).SetValue(socket, new System.Collections.Concurrent.ConcurrentBag<string>());
            socket.BufferStreamTrade = new Dictionary<string, System.Threading.Tasks.Dataflow.BufferBlock<BittrexTradesUpdate>>();
            var wrapper = (BittrexWrapper)FormatterServices.GetUninitializedObject(typeof(BittrexWrapper));
            wrapper.bittrexSocket = socket;

            var subscribe = (System.Threading.Tasks.Task)typeof(BittrexWrapper).GetMethod("SubscribeToTradesAsync", own)
                .Invoke(wrapper, new object[] { new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "NOPEUSDT", ShortName = "NOPE-USDT" } } });
            await Assert.ThrowsAnyAsync<Exception>(() => subscribe);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_DisconnectPassClosesThePrivateAccountsStreams()
        {
            // BittrexConnector's, BittrexWrapper's and BittrexSocket's constructors read LanguageModel (WPF): they are made without them,
            // with one private account whose order stream is open.
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            BittrexWrapper Wrapper(BittrexSocketClient client)
            {
                var socket = (BittrexSocket)FormatterServices.GetUninitializedObject(typeof(BittrexSocket));
                typeof(BittrexSocket).GetField("_bittrexSocket", own).SetValue(socket, client);
                foreach (var field in typeof(BittrexSocket).GetFields(own))
                    if (field.FieldType.IsGenericType && typeof(System.Collections.IEnumerable).IsAssignableFrom(field.FieldType)) field.SetValue(socket, Activator.CreateInstance(field.FieldType));
                var wrapper = (BittrexWrapper)FormatterServices.GetUninitializedObject(typeof(BittrexWrapper));
                wrapper.bittrexSocket = socket;
                return wrapper;
            }
            var accountClient = new BittrexSocketClient(new BittrexSocketClientOptions { ApiCredentials = new ApiCredentials("bittrex-disconnect-key", "secret") });
            await accountClient.SpotStreams.SubscribeToOrderUpdatesAsync(order => { });
            var connector = (BittrexConnector)FormatterServices.GetUninitializedObject(typeof(BittrexConnector));
            typeof(BittrexConnector).GetField("_dsTimer", own).SetValue(connector, new System.Windows.Threading.DispatcherTimer());
            typeof(BittrexConnector).GetField("_queueMessage", own).SetValue(connector, new Connector.QueueMessage());
            typeof(BittrexConnector).GetField("unSubscribe", own).SetValue(connector, true);
            connector.PublicBittrexWrapper = Wrapper(new BittrexSocketClient());
            typeof(BittrexConnector).GetProperty("_dictionaryConnectors", own).SetValue(connector,
                new Dictionary<Connector.CryptoExchanges.Bittrex.Connector, BittrexWrapper> { [new() { IsPrivateConnect = true }] = Wrapper(accountClient) });

            typeof(BittrexConnector).GetMethod("Work", own).Invoke(connector, new object[] { null, null });

            Assert.Equal(0, accountClient.CurrentSubscriptions);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bittrex_AccountStreamsNotYetSubscribedAreSkippedOnUnsubscribe()
        {
            // BittrexSocket's constructors read LanguageModel (WPF): it is made without them and handed the client.
            var socket = (BittrexSocket)FormatterServices.GetUninitializedObject(typeof(BittrexSocket));
            typeof(BittrexSocket).GetField("_bittrexSocket", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, new BittrexSocketClient());

            await socket.UnSubscribeToAccountUpdateAsync();
        }
    }
}
