/*
 * Drives the Deribit connector's REST, socket and wrapper classes end to end. Each test builds the
 * classes through Bare, which skips their constructors and writes the named fields or properties
 * by reflection. It then places orders through DerebitRestApi and checks what lands in the
 * open-order list, in a TransaqConnectorClass terminal's queues and tables, or in the socket's
 * BufferBlock buffers. Rest gives each key its own client, so one key can rest an order and
 * another key can take it. The socket tests subscribe first and place the order after, so the
 * update that the order causes finds a live subscription.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Adapter.TransaqConnector;
using BelbeNor;
using BelbeNor.Table;
using Connector;
using Connector.CryptoExchanges.Derebit;
using CryptoCon.Deribit.Enum;
using CryptoCon.Deribit.Models;
using Deribit.Deribit.Net;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects.Core;
using Deribit.Deribit.Net.Ojects.SocketReponses.Private;
using Xunit;

namespace BackEnd.Tests
{
    // DerebitRestApi's and DeribitSocket's constructors fill their error dictionaries from LanguageModel (WPF), so the
    // tests make them without the constructor and hand them the stand-in client; the jobs then run the product's own code.
    public class ConnectorDeribitTests
    {
        /// <summary>
        /// Makes a T with GetUninitializedObject, so no constructor or field initializer runs, and
        /// every member not named stays at its default. Each (Name, Value) pair goes to the
        /// instance property of that name if one exists, else to the field, public or not. A name
        /// that matches neither makes GetField return null, so SetValue throws
        /// NullReferenceException. A get-only property throws instead of falling back to a field. A
        /// later pair overwrites an earlier one of the same name. The Huobi and Mexc tests use it
        /// too.
        /// </summary>
        internal static T Bare<T>(params (string Name, object Value)[] members)
        {
            var o = (T)FormatterServices.GetUninitializedObject(typeof(T));
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var (name, value) in members)
            {
                var property = typeof(T).GetProperty(name, all);
                if (property != null) property.SetValue(o, value);
                else typeof(T).GetField(name, all).SetValue(o, value);
            }
            return o;
        }

        /// <summary>
        /// The DeribitClient signs with the given key and the fixed secret "secret", and Key and
        /// SecretKey are set to match. The error dictionary starts empty, and each call gets a
        /// fresh QueueMessage.
        /// </summary>
        private static DerebitRestApi Rest(string key) => Bare<DerebitRestApi>(
            ("_deribitClient", new DeribitClient(new DeribitClientOptions { ApiCredentials = new DeribitApiCredentials(key, "secret") })),
            ("Key", key), ("SecretKey", "secret"), ("_queueMessage", new QueueMessage()), ("_errorsRestApiTranslate", new ConcurrentDictionary<string, string>()));

        [Fact]
        public async Task Deribit_FuturesLimitOrderIsPlacedListedAndCancelled()
        {
            var rest = Rest("deribit-test-key");

            // The result of the place call is not read; the label is how the order is found again.
            await rest.PlaceOrderAsync(DeribitDirection.buy, "BTC-PERPETUAL", 10m, "limit", "label-1", 30000m);
            // Single throws if none, or more than one, of this key's open orders carries label-1,
            // so the label must be unique among them.
            var open = (await rest.GetOpenOrdersAsync()).Single(x => x.Label == "label-1");
            Assert.Equal(30000m, open.Price);
            Assert.Equal(DeribitDirection.buy, open.Direction);

            // Cancels by the exchange order id read from the listing; the second listing must then
            // have no label-1 order.
            await rest.CancelOrderAsync(open.OrderId);
            Assert.DoesNotContain(await rest.GetOpenOrdersAsync(), x => x.Label == "label-1");
        }

        [Fact]
        public async Task Deribit_CancelledOptionOrderInTheHistoryCarriesTheOptionsClassCode()
        {
            // The terminal gets its own fresh path under the temp folder, so runs never share its
            // state.
            var terminal = new TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p001deribit" + Guid.NewGuid().ToString("N")));
            // A GUID in the key gives each run its own credentials, which the Single lookup on
            // option-1 below depends on.
            var key = "deribit-option-" + Guid.NewGuid().ToString("N");
            var rest = Rest(key);
            await rest.PlaceOrderAsync(DeribitDirection.buy, "BTC-25DEC26-70000-C", 1m, "limit", "option-1", 0.01m);
            // The order is cancelled before the history is read, so it can only appear there as
            // cancelled.
            await rest.CancelOrderAsync((await rest.GetOpenOrdersAsync()).Single(x => x.Label == "option-1").OrderId);

            // The wrapper shares the terminal and the REST object, with _typeMarket set to Option;
            // GetUserData(true) fills the terminal's order queue from that account.
            Bare<DeribitWrapper>(("Key", key), ("SecretKey", "secret"), ("_typeMarket", DeribitTypeMarket.Option), ("_abstractTerminal", terminal), ("_derebitRestApi", rest)).GetUserData(true);
            var order = terminal.QueueOrders.Single(x => x.UserId == "option-1");
            // The expected class code is built by interpolating the enum, which gives "Deribit
            // (Option)".
            Assert.Equal((EnumOrderStatus.Cancel, $"Deribit ({DeribitTypeMarket.Option})"), (order.Status, order.ClassCode));
        }

        [Fact]
        public async Task Deribit_FuturesBookReachesTheGlassBuffer()
        {
            // The socket gets only its client, a queue, an empty error dictionary and the
            // BufferGlass that the test reads.
            var socket = Bare<DeribitSocket>(
                ("_deribitSocketClient", new DeribitSocketClient(new DeribitSocketClientOptions())), ("_queueMessage", new QueueMessage()),
                ("_errorsSocketTranslate", new ConcurrentDictionary<string, string>()), ("BufferGlass", new BufferBlock<DeribitOrderBookETS>()));
            // Runs before subscribing; Bare ran no initializer, so whatever this sets up would
            // otherwise be unset.
            socket.InitSafeThreadCollections();
            var models = new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { ShortName = "ETH-PERPETUAL", ClassCode = $"Deribit ({DeribitTypeMarket.Futures})" } };
            await socket.SubcribeToOrderBookAsync(models);

            // A buy at 1000 from a separate key adds a bid level to ETH-PERPETUAL's book, which
            // the subscribed socket should pass on.
            await Rest("deribit-book-key").PlaceOrderAsync(DeribitDirection.buy, "ETH-PERPETUAL", 1m, "limit", "label-2", 1000m);

            // ReceiveAsync throws TimeoutException if nothing arrives within five seconds, which
            // fails the test.
            var glass = await socket.BufferGlass.ReceiveAsync(System.TimeSpan.FromSeconds(5));
            Assert.Equal("ETH-PERPETUAL", glass.Symbol);
            // The class code "Deribit (Futures)" in the model is the only place where the market
            // is given.
            Assert.Equal(DeribitTypeMarket.Futures, glass.TypeMarket);
            // Bid update keys are prices, so the 1000 level must be among them; the ask side only
            // has to be non-empty.
            Assert.Contains(1000m, glass.DictionaryUpdateBidGlass.Keys);
            Assert.NotEmpty(glass.DictionaryUpdateAskGlass);
            await socket.UnSubcribeAllAsync();
        }
        [Fact]
        public async Task Deribit_PartFillOfAnOpenSellIsADealLeavesTheRestAndAShortPosition()
        {
            var terminal = new TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p001deribit" + Guid.NewGuid().ToString("N")));
            var key = "deribit-part-" + Guid.NewGuid().ToString("N");
            var socket = Bare<DeribitSocket>(
                ("_deribitSocketClient", new DeribitSocketClient(new DeribitSocketClientOptions { ApiCredentials = new DeribitApiCredentials(key, "secret") })), ("_queueMessage", new QueueMessage()),
                ("_errorsSocketTranslate", new ConcurrentDictionary<string, string>()), ("BufferUserChanges", new BufferBlock<ChangeData>()), ("BufferAccountBalance", new BufferBlock<DeribitSocketUserPortfolio>()));
            // The private subscription is made before any order, so the fill's update reaches the
            // terminal.
            Bare<DeribitWrapper>(("Key", key), ("SecretKey", "secret"), ("_typeMarket", DeribitTypeMarket.Futures), ("_abstractTerminal", terminal), ("DeribitSocket", socket)).SubscribePrivate();

            // 30 offered inside the market maker's spread, 10 of it taken by another account: the order stays open.
            await Rest(key).PlaceOrderAsync(DeribitDirection.sell, "BTC-25DEC26", 30m, "limit", "part-1", 64500m);
            // A second key buys 10 at the same price, so 10 of the 30 fill and 30 - 10 = 20 stay
            // open.
            await Rest("deribit-part-taker").PlaceOrderAsync(DeribitDirection.buy, "BTC-25DEC26", 10m, "limit", "part-2", 64500m);

            IDeals deal = null;
            // Polls up to 50 times at 100 ms (about five seconds) and stops at the first deal
            // dequeued; deal stays null if none came.
            for (var i = 0; i < 50 && !terminal.QueueDeals.TryDequeue(out deal); i++) await Task.Delay(100);
            Assert.NotNull(deal);
            Assert.Equal((10d, 64500d, EnumOperation.Sell), (deal.Quantity, deal.Price, deal.Operation));
            // The last order queued must show the remainder after the part fill.
            Assert.Equal(20d, terminal.QueueOrders.Last().QuantityRemaining);
            // The position sits under BTC25DEC26, the instrument name without its hyphen; selling
            // 10 with a fresh key gives a balance of -10.
            Assert.Equal(-10d, terminal.BaseTable.Positions.Single(p => p.Symbol == "BTC25DEC26").Balance);
        }
    }
}
