/*
 * Checks the Huobi connector's wrapper and socket against orders placed straight through a
 * Huobi.Net HuobiClient. The wrapper tests place an order with the client, run a HuobiWrapper job
 * on a fresh TransaqConnectorClass, and then read the terminal's order queue, deal queue or
 * position table. The socket tests subscribe a HuobiSocket first and then read its BufferBlock
 * buffers with a five-second timeout. Wrapper uses ConnectorDeribitTests.Bare to give the wrapper
 * and its inner HuobiRestAPI the same key and market type, and a QueueMessage each. Several tests
 * expect hyphenated exchange symbols such as BTC-USDT to come back under the hyphen-free terminal
 * symbol.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks.Dataflow;
using Adapter.TransaqConnector;
using BelbeNor;
using BelbeNor.Table.TableClass;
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
    // stand-in exchange, and HuobiWrapper's over a HuobiRestAPI made without its constructor; the Huobi.Net stand-in client only makes the market move.
    public class ConnectorHuobiTests
    {
        /// <summary>
        /// Each test passes the same key to Client and to Wrapper, so the wrapper queries the
        /// account that the orders were placed from.
        /// </summary>
        private static HuobiClient Client(string key) => new(new HuobiClientOptions { ApiCredentials = new ApiCredentials(key, "secret") });

        /// <summary>
        /// Only fields are set: the inner HuobiRestAPI gets the client, the market type and its own
        /// queue, and the wrapper gets the market type, the terminal it fills and the key.
        /// </summary>
        private static HuobiWrapper Wrapper(string key, TypeMarket market, Adapter.AbstractTerminal terminal) => ConnectorDeribitTests.Bare<HuobiWrapper>(
            ("_huobiRestAPI", ConnectorDeribitTests.Bare<HuobiRestAPI>(("_huobiClient", Client(key)), ("_typeMarket", market), ("_queueMessage", new QueueMessage()))),
            ("_typeMarket", market), ("_abstractTerminal", terminal), ("Key", key), ("_queueMessage", new QueueMessage()));

        /// <summary>
        /// Each terminal gets its own GUID-named path, so tests never share stored state.
        /// </summary>
        private static TransaqConnectorClass NewTerminal() => new(Path.Combine(Path.GetTempPath(), "p001hb" + Guid.NewGuid().ToString("N")));

        [Fact]
        public async System.Threading.Tasks.Task Huobi_OpenSpotOrderIsLoadedWithItsQuantityAndRemainder()
        {
            var terminal = NewTerminal();
            var client = Client("huobi-open-key");
            // Spot orders need an account id, and the first account returned is used; First throws
            // if the list is empty.
            var account = (await client.SpotApi.Account.GetAccountsAsync()).Data.First().Id;
            await client.SpotApi.Trading.PlaceOrderAsync(account, "ETHUSDT", OrderSide.Buy, OrderType.Limit, 0.5m, 1000m);

            // The instrument list is empty, yet the test expects the open order to load.
            await Wrapper("huobi-open-key", TypeMarket.Spot, terminal).GetOpenOrdersAsync(new List<AvalibleInstrumentsModel>());
            var order = (Orders)Assert.Single(terminal.QueueOrders);
            // Nothing has filled, so both the quantity and the remainder are 0.5, compared as
            // doubles.
            Assert.Equal((0.5, 0.5), (order.Quantity, order.QuantityRemaining));
        }

        [Fact]
        public async System.Threading.Tasks.Task Huobi_SpotUserTradeHistoryBringsTheDealVolumeAsPriceTimesQuantity()
        {
            var terminal = NewTerminal();
            var client = Client("huobi-trades-key");
            var account = (await client.SpotApi.Account.GetAccountsAsync()).Data.First().Id;
            // A buy at 3300 is expected to trade, leaving a deal in this key's history.
            await client.SpotApi.Trading.PlaceOrderAsync(account, "ETHUSDT", OrderSide.Buy, OrderType.Limit, 0.5m, 3300m);
            var model = new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ClassCode = "Huobi (Spot)", Security = new Securities { Symbol = "ETHUSDT", ClassCode = "Huobi (Spot)" } };

            await Wrapper("huobi-trades-key", TypeMarket.Spot, terminal).GetAllUserTrades(new List<AvalibleInstrumentsModel> { model });
            // The predicate accepts any deal, so the first deal that the helper returns is
            // checked.
            var deal = ConnectorCryptoTests.Dequeue(terminal.QueueDeals, d => true);
            Assert.Equal(0.5, deal.Quantity);
            // Compares to six decimal places; for example, a fill at 3300 must have a volume of
            // 3300 × 0.5 = 1650.
            Assert.Equal(deal.Price * 0.5, deal.Volume, 6);
        }

        [Fact]
        public async System.Threading.Tasks.Task Huobi_FuturesPositionOpenAtConnectIsLoadedWithTheUserData()
        {
            var terminal = NewTerminal();
            // A market buy that opens a BTC-USDT position before the wrapper runs, so the position
            // exists when the user data is loaded.
            await Client("huobi-position-key").UsdFuturesApi.Trading.PlaceOrderAsync(2, OrderSide.Buy, "open", 2, "market", contractCode: "BTC-USDT");
            var model = new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "BTC-USDT", ClassCode = "Huobi (Futures)", Security = new Securities { ShortName = "BTC-USDT", ClassCode = "Huobi (Futures)" } };

            // Runs synchronously; the model maps ShortName BTC-USDT to Symbol BTCUSDT, which is
            // the name the position is expected under.
            Wrapper("huobi-position-key", TypeMarket.Futures, terminal).GetUserData(new List<AvalibleInstrumentsModel> { model }, false);
            var position = Assert.Single(terminal.BaseTable.Positions);
            Assert.Equal(("BTCUSDT", 2.0), (position.Symbol, position.Balance));
        }

        [Fact]
        public async System.Threading.Tasks.Task Huobi_FuturesBookAndTradesReachTheSocketBuffersUnderTheTerminalSymbol()
        {
            // The public socket is built through its own constructor, with no key and null as the
            // last argument.
            var socket = new HuobiSocket(new QueueMessage(), null);
            var models = new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "BTC-USDT", ClassCode = "Huobi (Futures)" } };
            await socket.SubscribeToOrderBookAsync(models, 20);
            // Both subscriptions are made before the trade, so the socket sees the book change and
            // the trade that the order causes.
            await socket.SubscribeToTradesAsync(models);

            // A market buy of 2 from another key trades on BTC-USDT, producing both a trade and a
            // book change.
            await Client("huobi-taker-key").UsdFuturesApi.Trading.PlaceOrderAsync(2, OrderSide.Buy, "both", 2, "market", contractCode: "BTC-USDT");

            var trades = await socket.BufferTrades.ReceiveAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("BTCUSDT", trades.Symbol);
            Assert.Equal(TypeMarket.Futures, trades.TypeMarket);
            // The details of the first trade update must add up to the full 2 traded.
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
            // The private socket signs with the same key that places and cancels the order below.
            var socket = new HuobiSocket("huobi-futures-key", "secret", TypeMarket.Futures, new QueueMessage(), null);
            await socket.SubscribeToOrderUpdatesAsync();

            var trading = Client("huobi-futures-key").UsdFuturesApi.Trading;
            // A limit sell at 5000 with client order id 77 rests on the book; .Data is the
            // exchange order id.
            var id = (await trading.PlaceOrderAsync(3, OrderSide.Sell, "both", 2, "Limit", contractCode: "ETH-USDT", price: 5000m, clientOrderIdLong: 77)).Data;
            await trading.CancelOrder2Async("ETH-USDT", id.ToString());

            var placed = await socket.BufferOrderUpdateUsdFutures.ReceiveAsync(TimeSpan.FromSeconds(5));
            // The first update is the placement: the contract code without its hyphen, status 3
            // and the client id 77.
            Assert.Equal(("ETHUSDT", 3, 77L), (placed.contract_code, placed.status, placed.client_order_id.Value));
            var cancelled = await socket.BufferOrderUpdateUsdFutures.ReceiveAsync(TimeSpan.FromSeconds(5));
            // The second update is the cancel, matched by the order id string, with status 7.
            Assert.Equal((id.ToString(), 7), (cancelled.order_id_str, cancelled.status));
            await socket.UnSubcribeAllAsync();
        }
    }
}
