/*
 * Tests run Bitfinex connector jobs through BitfinexRestApi, BitfinexSocket and BitfinexWrapper:
 * instrument naming, order placing and cancelling, public trade, ticker and book streams, account
 * updates and order history. Most tests place an order through a REST client with a test-specific
 * API key. They then wait for the result in a terminal's queues or tables, usually polling up to
 * 50 times at 100 ms. A minimal AbstractTerminal subclass receives data where the wrapper needs
 * only a sink. Where rows must be named from the terminal's instruments, a BitfinexConnector is
 * made without its constructor and given AbstractTerminal's own setup by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks.Dataflow;
using Adapter;
using Adapter.Model;
using BelbeNor;
using BelbeNor.Table.TableClass;
using Bitfinex.Net.Enums;
using Connector;
using Connector.CryptoExchanges.Bitfinex;
using Xunit;

namespace BackEnd.Tests
{
    // BitfinexConnector's constructor reads LanguageModel (WPF), so the jobs run here through its REST, socket and wrapper classes against the stand-in exchange.
    public class ConnectorBitfinexTests
    {
        /// <summary>
        /// Every abstract member is overridden with a no-op or empty result, so the wrapper can
        /// write into the inherited queues and tables with no real connection.
        /// </summary>
        private class Terminal : AbstractTerminal
        {
            public override bool Connect() => true;
            public override void Disconnect() { }
            public override string TransactionOrder(ParamOfTransactionModel paramOfTransaction) => "0";
            public override void ExecuteUserConnector(string path) { }
            public override void GetSymbolsSupplyData() { }
            public override List<EnumTimeFrameDownLoad> GetTimeFramesSupplyData() => new();
            public override BelbeNor.Models.TimeFrameTransformModel.Candles GetHistoryData(AvalibleInstrumentsModel symbol, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep, ForeignInstrumentModel instr = null) => null;
        }

        /// <summary>
        /// Builds a spot REST client for a given key; each test passes its own key.
        /// </summary>
        private static BitfinexRestApi Rest(string key) => new(key, "secret", CryptoCon.Bitfinex.Enums.TypeMarket.Spot, new QueueMessage(), false);

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_InstrumentsAreNamedFromTickersAndDetails()
        {
            // Only a message queue is passed here, so no credentials are involved for the public
            // ticker listing.
            var symbols = await new BitfinexRestApi(new QueueMessage()).GetTickersAsync();

            // The exchange symbol carries a leading "t" that SecCode drops; the spot class code
            // names the exchange and market.
            var spot = symbols.Single(x => x.ShortName == "tBTCUSD");
            Assert.Equal(("BTCUSD", "USD", "Bitfinex (Spot)"), (spot.SecCode, spot.BaseAsset, spot.ClassCode));
            // The futures symbol tBTCF0:USTF0 becomes BTCUSDT with base asset USDT, and its
            // details carry the minimum order quantity.
            var future = symbols.Single(x => x.ShortName == "tBTCF0:USTF0");
            Assert.Equal(("BTCUSDT", "USDT", "Bitfinex (Futures)"), (future.SecCode, future.BaseAsset, future.ClassCode));
            Assert.Equal(0.0002m, future.Details.MinimumOrderQuantity);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_SpotLimitOrderIsPlacedListedAndCancelled()
        {
            var rest = Rest("bitfinex-order-key");
            // The numbers 0.01 and 1000 are the amount and price, and 77 is the client order id
            // later used to find the order.
            await rest.PlaceOrderAsync("tETHUSD", OrderSide.Buy, OrderType.ExchangeLimit, 0.01m, 77, 1000m);
            var open = (await rest.GetOpenOrdersAsync()).Single(x => x.ClientOrderId == 77);
            Assert.Equal(1000m, open.Price);

            await rest.CancelOrderAsync(open.Id);
            Assert.DoesNotContain(await rest.GetOpenOrdersAsync(), x => x.ClientOrderId == 77);
            // Once cancelled, the order must be missing from open orders and present among closed
            // orders with status Cancelled.
            Assert.Equal(OrderStatus.Cancelled, (await rest.GetClosedOrdersAsync()).Single(x => x.Id == open.Id).Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_PublicTradeReachesTheTerminalAsTickAndCandle()
        {
            var terminal = new Terminal();
            var wrapper = new BitfinexWrapper(new QueueMessage(), terminal);
            var model = new AvalibleInstrumentsModel { Symbol = "BTCUSD", ShortName = "tBTCUSD", ClassCode = BitfinexWrapper.SPOT };
            // Subscribing fills QueueSecurities with a positive last price at once, which is
            // asserted without waiting.
            wrapper.SubscribeToPublicChannels(new List<AvalibleInstrumentsModel> { model }, false);
            Assert.Contains(terminal.QueueSecurities, x => x.Symbol == "BTCUSD" && x.LastPrice > 0);

            // A market sell from another key's account produces a public trade on BTCUSD.
            await Rest("bitfinex-seller-key").PlaceOrderAsync("tBTCUSD", OrderSide.Sell, OrderType.ExchangeMarket, 0.001m, 78, 0, postOnly: false);
            Tick tick = null;
            // Thread.Sleep sits in the loop's iterator, so it runs after each failed check: at
            // most 50 × 100 ms = 5 s.
            for (int i = 0; i < 50 && tick == null; i++, Thread.Sleep(100))
                tick = terminal.QueueTicks.OfType<Tick>().FirstOrDefault(x => x.Symbol == "BTCUSD");
            Assert.NotNull(tick);
            // IsBuy is false because the trade's aggressor sold.
            Assert.False(tick.IsBuy);
            // Qty is a double, so it is compared to six decimal places.
            Assert.Equal(0.001, tick.Qty, 6);

            // Candles cover the last hour through one minute ahead, so the bar holding the new
            // trade is included; its close must equal the tick's price.
            var candles = await wrapper.GetHistoryKlinesAsync(model, EnumTimeFrameDownLoad.Minutes1, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(1), 0);
            Assert.Equal(tick.Price, candles.Candle.Last().Close);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_FuturesOrderDealAndPositionMeetTheirInstrument()
        {
            // The wrapper names rows through the terminal's instruments, which it reads from a BitfinexConnector: one is made without its constructor.
            var terminal = (BitfinexConnector)FormatterServices.GetUninitializedObject(typeof(BitfinexConnector));
            // Invoking AbstractTerminal's non-public parameterless constructor on the bare object
            // creates the queues and tables the wrapper writes to.
            typeof(AbstractTerminal).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(terminal, null);
            // This instrument is what lets rows for tBTCF0:USTF0 be named BTCUSDT.
            terminal.AvalibleInstruments.Add(new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "tBTCF0:USTF0", ClassCode = BitfinexWrapper.FUTURES });
            var wrapper = new BitfinexWrapper("bitfinex-futures-key", "secret", CryptoCon.Bitfinex.Enums.TypeMarket.Futures, new QueueMessage(), terminal, false);
            // The account stream is opened before the order, so the order's events are received.
            await wrapper.SubscribeToAccountUpdateAsync();

            await wrapper.bitfinexRestApi.PlaceOrderAsync("tBTCF0:USTF0", OrderSide.Buy, OrderType.Market, 0.001m, 80, 0, postOnly: false);
            // Polling stops once at least two order rows, one deal and one position exist, or
            // after 5 s.
            for (int i = 0; i < 50 && (terminal.QueueOrders.Count < 2 || terminal.QueueDeals.IsEmpty || terminal.BaseTable.Positions.Count == 0); i++) Thread.Sleep(100);
            Assert.Equal("BTCUSDT", Assert.Single(terminal.QueueDeals).Symbol);
            Assert.Equal("BTCUSDT", Assert.Single(terminal.BaseTable.Positions).Symbol);
            Assert.All(terminal.QueueOrders, o => Assert.Equal("BTCUSDT", o.Symbol));
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_ExecutedOrderInTheHistoryReachesTheTerminalPerformed()
        {
            var terminal = (BitfinexConnector)FormatterServices.GetUninitializedObject(typeof(BitfinexConnector));
            typeof(AbstractTerminal).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(terminal, null);
            var wrapper = new BitfinexWrapper("bitfinex-history-key", "secret", CryptoCon.Bitfinex.Enums.TypeMarket.Spot, new QueueMessage(), terminal, false);
            await wrapper.bitfinexRestApi.PlaceOrderAsync("tETHUSD", OrderSide.Buy, OrderType.ExchangeMarket, 0.01m, 83, 0, postOnly: false);
            var models = new List<AvalibleInstrumentsModel> { new() { Symbol = "ETHUSD", ShortName = "tETHUSD", ClassCode = BitfinexWrapper.SPOT } };

            // GetAllHistoryOrdersAsync is private and reached by reflection; Invoke returns
            // object, so the result is cast to Task to await it. The arguments are the instrument
            // list and 300.
            await (System.Threading.Tasks.Task)typeof(BitfinexWrapper).GetMethod("GetAllHistoryOrdersAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wrapper, new object[] { models, 300 });

            // UserId holds the client order id as text, so the market buy placed with 83 is found
            // as "83".
            Assert.Equal(EnumOrderStatus.Performed, Assert.Single(terminal.QueueOrders.OfType<Orders>(), o => o.UserId == "83").Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_BookChangeReachesTheSocketBuffer()
        {
            var wrapper = new BitfinexWrapper(new QueueMessage(), new Terminal());
            var model = new AvalibleInstrumentsModel { Symbol = "ETHUSD", ShortName = "tETHUSD", ClassCode = BitfinexWrapper.SPOT };
            // Book updates land in BufferOrderBookUpdate keyed by this model instance, so the same
            // instance is used for the lookup below.
            await wrapper.bitfinexSocket.SubscribeToOrderBookUpdates(new List<AvalibleInstrumentsModel> { model });

            // A 0.01 bid at 3190 must appear as a book change.
            await Rest("bitfinex-book-key").PlaceOrderAsync("tETHUSD", OrderSide.Buy, OrderType.ExchangeLimit, 0.01m, 79, 3190m, postOnly: false);
            var changes = await wrapper.bitfinexSocket.BufferOrderBookUpdate[model].ReceiveAsync(TimeSpan.FromSeconds(5));
            var level = changes.Single(x => x.Price == 3190m);
            // A positive count and quantity mean the level was added, not removed.
            Assert.True(level.Count > 0 && level.Quantity > 0);
            await wrapper.UnsubscribeAll();
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_TickerSubscribedAgainAfterItsUnsubscribeStreams()
        {
            var terminal = new Terminal();
            var wrapper = new BitfinexWrapper(new QueueMessage(), terminal);
            var models = new List<AvalibleInstrumentsModel> { new() { Symbol = "ETHUSD", ShortName = "tETHUSD", ClassCode = BitfinexWrapper.SPOT } };
            await wrapper.bitfinexSocket.SubscribeToInstrumentsAsync(models);
            // The ticker is unsubscribed first, so the next subscribe must open a working stream
            // again.
            await wrapper.bitfinexSocket.UnSubcribeToTickerAsync(models);

            await wrapper.bitfinexSocket.SubscribeToInstrumentsAsync(models);
            await Rest("bitfinex-ticker-key").PlaceOrderAsync("tETHUSD", OrderSide.Sell, OrderType.ExchangeMarket, 0.01m, 82, 0, postOnly: false);
            Securities streamed = null;
            // TimeLastChange left at default would mean no streamed update has reached the row
            // yet.
            for (int i = 0; i < 50 && streamed == null; i++, Thread.Sleep(100))
                streamed = terminal.QueueSecurities.OfType<Securities>().FirstOrDefault(x => x.Symbol == "ETHUSD" && x.TimeLastChange != default);
            Assert.NotNull(streamed);
            await wrapper.UnsubscribeAll();
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitfinex_WalletWhoseFundsAllGoIntoAnOrderShowsNothingFree()
        {
            var terminal = new Terminal();
            var wrapper = new BitfinexWrapper("bitfinex-locked-key", "secret", CryptoCon.Bitfinex.Enums.TypeMarket.Spot, new QueueMessage(), terminal, false);
            await wrapper.SubscribeToAccountUpdateAsync();

            // A limit sell of 2 BTC at 90000 rests on the book; the test expects the wallet's
            // whole BTC to be held by it.
            await wrapper.bitfinexRestApi.PlaceOrderAsync("tBTCUSD", OrderSide.Sell, OrderType.ExchangeLimit, 2m, 81, 90000m, postOnly: false);
            MoneyLimit btc = null;
            for (int i = 0; i < 50 && btc == null; i++, Thread.Sleep(100))
                btc = terminal.BaseTable.MoneyLimits.OfType<MoneyLimit>().FirstOrDefault(x => x.Currency == "BTC");
            Assert.NotNull(btc);
            // Balance stays 2 while FreeMoney is 0, as doubles.
            Assert.Equal((2d, 0d), (btc.Balance, btc.FreeMoney));
        }
    }
}
