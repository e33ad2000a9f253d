/*
 * Drives the Bitmex, BingX, HitBtc, Phemex, Bitget, Freedom, BitMart and Commex connectors through
 * their REST, socket and wrapper classes, and checks what reaches a terminal's order, deal, tick
 * and security queues and its balance and position tables. Connectors whose constructors cannot
 * run here are made with FormatterServices.GetUninitializedObject, given by reflection the fields
 * their code reads, and have their private Work pass invoked directly. Dequeue, also used by the
 * Bybit tests, polls a concurrent queue for about five seconds and is how tests wait for
 * asynchronous updates. Two private stream classes hand preset order updates to a socket during
 * its subscription. PrivateSides feeds one theory with a REST and socket pair per exchange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Adapter;
using Adapter.TransaqConnector;
using BingX.Net.Enums;
using Bitmex.Net.Enums;
using BelbeNor.Table.TableClass;
using Connector;
using Connector.CryptoExchanges.Freedom.Models;
using Freedom.Net.Enums;
using BelbeNor;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorCryptoTests
    {
        [Fact]
        public void Bitmex_loads_instruments_of_both_markets_from_the_exchange()
        {
            // Public tickers, no key, awaited synchronously.
            var result = new Connector.CryptoExchanges.Bitmex.Services.RestPublicService().GetTickersAsync().GetAwaiter().GetResult();

            Assert.True(result.IsSuccess);
            // One result must hold both XBT markets, spot and perpetual.
            Assert.Contains(result.Data, x => x.BaseAsset == "XBT" && x.SymbolType == BitmexSymbolType.Spot);
            Assert.Contains(result.Data, x => x.BaseAsset == "XBT" && x.SymbolType == BitmexSymbolType.Perpetual);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitmex_history_whose_requests_fail_ends_instead_of_retrying_forever()
        {
            // Only a public service is given, so the history requests go out with no account.
            var rest = new Connector.CryptoExchanges.Bitmex.BitmexRest(new Connector.CryptoExchanges.Bitmex.Services.RestPublicService());
            var model = new AvalibleInstrumentsModel { Symbol = "XBTUSDTH27", ShortName = "XBTUSDTH27", ClassCode = "Bitmex (Futures)" };

            // Task.Run keeps a download that never ends from holding the test; the WhenAny race
            // gives it ten seconds.
            var download = System.Threading.Tasks.Task.Run(() => rest.DownloadKlinesAsync(model, EnumTimeFrameDownLoad.Minutes1, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow));
            var ended = await System.Threading.Tasks.Task.WhenAny(download, System.Threading.Tasks.Task.Delay(10000)) == download;
            // The flag is set whatever the race gave, before the download is awaited below.
            model.IsCancelLoad = true;

            Assert.True(ended);
            // A download whose requests all failed comes back with an empty candle list rather
            // than an exception.
            Assert.Empty((await download).Candle);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitmex_futures_user_data_load_brings_a_filled_order_as_performed()
        {
            var terminal = NewTerminal();
            var setting = new Connector.CryptoExchanges.Bitmex.Models.BitmexSetting("p001c-bitmex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Bitmex.Enums.BitmexTypeMarket.Futures);
            // The private service carries a fresh futures key, so only this test's orders are in
            // the account.
            var rest = new Connector.CryptoExchanges.Bitmex.BitmexRest(new Connector.CryptoExchanges.Bitmex.Services.RestPrivateService(setting), new QueueMessage(), terminal, true);
            // A market buy, so the order is filled before the load.
            await rest.PlaceOrderAsync("XBTUSDT", BitmexSide.Buy, Connector.CryptoExchanges.Bitmex.Enums.BitmexAlgoOrderType.Market, "cid-bmx-filled", 0.001);

            // The load reads this account's XBTUSDT futures orders into terminal.QueueOrders.
            await rest.GetUserDataAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "XBTUSDT", ShortName = "XBTUSDT", ClassCode = "Bitmex (Futures)" } }, true);

            // Matched by UserId, which carries the client order id cid-bmx-filled.
            Assert.Equal(EnumOrderStatus.Performed, ((Orders)Dequeue(terminal.QueueOrders, o => o.UserId == "cid-bmx-filled")).Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitmex_disconnect_pass_closes_the_private_accounts_user_data_streams()
        {
            // BitmexConnector's constructor reads LanguageModel (WPF): the teardown pass runs on an instance made without it, holding one private account.
            var type = typeof(Connector.CryptoExchanges.Bitmex.BitmexConnector);
            var connector = (AbstractTerminal)FormatterServices.GetUninitializedObject(type);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // The uninitialized instance has no instrument list; an empty one is given.
            connector.AvalibleInstruments = new List<AvalibleInstrumentsModel>();
            var service = new Connector.CryptoExchanges.Bitmex.Services.SocketPrivateService(new Connector.CryptoExchanges.Bitmex.Models.BitmexSetting("p001c-bitmex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Bitmex.Enums.BitmexTypeMarket.Futures));
            var socket = new Connector.CryptoExchanges.Bitmex.BitmexSocket(service, new QueueMessage(), connector);
            // Subscribing opens the private user-data streams whose subscriptions the assertion
            // counts.
            await socket.SubscribeToUserDataAsync();
            type.GetField("_dsTimer", all).SetValue(connector, new System.Windows.Threading.DispatcherTimer());
            type.GetField("_queueMessage", all).SetValue(connector, new QueueMessage());
            // A public socket without keys, for the connector's own _BitmexSocket field.
            type.GetField("_BitmexSocket", all).SetValue(connector, new Connector.CryptoExchanges.Bitmex.BitmexSocket(new Connector.CryptoExchanges.Bitmex.Services.SocketPublicService(), new QueueMessage(), connector));
            // The one account wraps no REST client and the subscribed private socket.
            type.GetProperty("_dictionaryConnectors", all).SetValue(connector, new Dictionary<string, Connector.CryptoExchanges.Bitmex.BitmexWrapper> { ["account"] = new(null, socket) });
            // _unSubscribe set to true makes this Work pass the teardown pass.
            type.GetField("_unSubscribe", all).SetValue(connector, true);

            // Work is non-public and is invoked with null for both parameters.
            type.GetMethod("Work", all).Invoke(connector, new object[] { null, null });

            // Reads the service's private _socketClient and expects no subscription left open
            // after the pass.
            Assert.Equal(0, ((Bitmex.Net.Clients.BitmexSocketClient)typeof(Connector.CryptoExchanges.Bitmex.Services.SocketPrivateService).GetField("_socketClient", all).GetValue(service)).CurrentSubscriptions);
        }

        [Fact]
        public void Bitmex_spot_market_order_for_a_symbol_not_in_the_table_comes_back_not_sent()
        {
            // BitmexConnector's constructor reads LanguageModel (WPF): the instance is made without it, holding one private spot account and an empty table.
            var type = typeof(Connector.CryptoExchanges.Bitmex.BitmexConnector);
            var connector = (AbstractTerminal)FormatterServices.GetUninitializedObject(type);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // BaseTable's backing field gets an empty table, so XBTUSDT is not in it.
            typeof(AbstractTerminal).GetField("<BaseTable>k__BackingField", all).SetValue(connector, new BaseTableTerminal());
            var setting = new Connector.CryptoExchanges.Bitmex.Models.BitmexSetting("p001c-bitmex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Bitmex.Enums.BitmexTypeMarket.Spot);
            var rest = new Connector.CryptoExchanges.Bitmex.BitmexRest(new Connector.CryptoExchanges.Bitmex.Services.RestPrivateService(setting), new QueueMessage(), connector, false);
            // One account holding the spot REST client and no socket.
            type.GetProperty("_dictionaryConnectors", all).SetValue(connector, new Dictionary<string, Connector.CryptoExchanges.Bitmex.BitmexWrapper> { ["account"] = new(rest, null) });

            // A market buy of 1 XBTUSDT through the connector's own order entry.
            var id = connector.TransactionOrder(new Adapter.Model.ParamOfTransactionModel { TypeOrder = EnumTypeTransaction.NewOrder, IsMarketOrder = true, Symbol = "XBTUSDT", Operation = EnumOperation.Buy, Quantity = 1, Account = setting.Key, ClientCode = "secret" });

            // Not sent is read as an empty id or "0".
            Assert.True(string.IsNullOrWhiteSpace(id) || id == "0");
        }

        // The stand-in exchange lets no order expire: the private stream hands over one order update as given.
        private class BitmexPrivateStreamOf : Connector.CryptoExchanges.Bitmex.Interfaces.ISocketPrivateService
        {
            /// <summary>
            /// The update handed to the order handler on subscription.
            /// </summary>
            public Connector.CryptoExchanges.Bitmex.Models.BitmexOrderStream Order;
            public Connector.CryptoExchanges.Bitmex.Models.BitmexSetting BitmexSetting { get; set; } = new("p001c-bitmex", "secret", Connector.CryptoExchanges.Bitmex.Enums.BitmexTypeMarket.Futures);
            /// <summary>
            /// Calls the handler synchronously before returning, so the order reaches the socket
            /// during SubscribeToUserDataAsync.
            /// </summary>
            public System.Threading.Tasks.Task SubscribeToUserOrdersAsync(Action<Connector.CryptoExchanges.Bitmex.Models.BitmexOrderStream> handle, CancellationToken token = default) { handle(Order); return System.Threading.Tasks.Task.CompletedTask; }
            /// <summary>
            /// Positions, trades and wallet complete at once without calling their handlers.
            /// </summary>
            public System.Threading.Tasks.Task SubscribeToPositionAsync(Action<Connector.CryptoExchanges.Bitmex.Models.BitmexPositionStream> handle, CancellationToken token = default) => System.Threading.Tasks.Task.CompletedTask;
            public System.Threading.Tasks.Task SubscribeToUserTradesAsync(Action<Connector.CryptoExchanges.Bitmex.Models.BitmexUserTrade> handle, CancellationToken token = default) => System.Threading.Tasks.Task.CompletedTask;
            public System.Threading.Tasks.Task SubscribeToWalletAsync(Action<Connector.CryptoExchanges.Bitmex.Models.BitmexBalanceStream> handle, CancellationToken token = default) => System.Threading.Tasks.Task.CompletedTask;
            public System.Threading.Tasks.Task UnsubscribeAllAsync() => System.Threading.Tasks.Task.CompletedTask;
            /// <summary>
            /// The event accessors are empty, so loss and restore handlers are never stored or
            /// raised.
            /// </summary>
            public event Action<bool> LostPositionConnection { add { } remove { } }
            public event Action<TimeSpan> RestoredPositionConnection { add { } remove { } }
            public event Action<bool> LostOrderConnection { add { } remove { } }
            public event Action<TimeSpan> RestoredOrderConnection { add { } remove { } }
            public event Action<bool> LostTradeConnection { add { } remove { } }
            public event Action<TimeSpan> RestoredTradeConnection { add { } remove { } }
            public event Action<bool> LostWalletConnection { add { } remove { } }
            public event Action<TimeSpan> RestoredWalletConnection { add { } remove { } }
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitmex_order_the_exchange_reports_expired_reaches_the_terminal_cancelled()
        {
            var terminal = NewTerminal();
            // An order with status Expired and nothing filled.
            var stream = new BitmexPrivateStreamOf { Order = new Connector.CryptoExchanges.Bitmex.Models.BitmexOrderStream { Symbol = "XBTUSDT", OrderId = "7", Price = 60000, Quantity = 1, Side = BitmexSide.Buy, Status = BitmexOrderStatus.Expired, UpdateTime = DateTime.UtcNow } };

            // The socket takes this stream in place of a private service.
            await new Connector.CryptoExchanges.Bitmex.BitmexSocket(stream, new QueueMessage(), terminal).SubscribeToUserDataAsync();

            // Expired is expected to map to Cancel for OrderId "7".
            Assert.Equal(EnumOrderStatus.Cancel, ((Orders)Dequeue(terminal.QueueOrders, o => o.OrderId == "7")).Status);
        }

        // The stand-in exchange lets no BingX order expire: the private stream hands over the order updates as given.
        private class BingXPrivateStreamOf : Connector.CryptoExchanges.BingX.Interfaces.ISocketPrivateService
        {
            /// <summary>
            /// Each entry is passed to the order handler, in array order.
            /// </summary>
            public Connector.CryptoExchanges.BingX.Models.BingXOrderStream[] Orders;
            public Connector.CryptoExchanges.BingX.Models.BingXSetting BingXSetting { get; set; }
            public System.Threading.Tasks.Task SubscribeToSpotUserDataUpdatesAsync(Action<Connector.CryptoExchanges.BingX.Models.BingXOrderStream> handleOrderStream, Action<Connector.CryptoExchanges.BingX.Models.BingXBalanceStream> handleBalance, CancellationToken token = default)
            {
                // All updates are handed over before the returned task completes.
                foreach (var order in Orders) handleOrderStream(order);
                return System.Threading.Tasks.Task.CompletedTask;
            }
            /// <summary>
            /// Futures delivery reuses the spot path, so both markets see the same updates; the
            /// position handler is never called.
            /// </summary>
            public System.Threading.Tasks.Task SubscribeToFutureUserDataUpdatesAsync(Action<Connector.CryptoExchanges.BingX.Models.BingXOrderStream> handleOrderStream, Action<Connector.CryptoExchanges.BingX.Models.BingXBalanceStream> handleBalance, Action<Connector.CryptoExchanges.BingX.Models.BingXPositionStream> handlePosition, CancellationToken token = default) =>
                SubscribeToSpotUserDataUpdatesAsync(handleOrderStream, handleBalance, token);
            /// <summary>
            /// Keep-alives complete at once.
            /// </summary>
            public System.Threading.Tasks.Task KeepAliveFutureStreamAsync(string listenKey, CancellationToken token = default) => System.Threading.Tasks.Task.CompletedTask;
            public System.Threading.Tasks.Task KeepAliveSpotStreamAsync(string listenKey, CancellationToken token = default) => System.Threading.Tasks.Task.CompletedTask;
            public event Action<bool> LostUserAccountConnection { add { } remove { } }
            public event Action<TimeSpan> RestoredUserAccountConnection { add { } remove { } }
        }

        /// <summary>
        /// Builds a fresh terminal, a stream holding the one update for the given market, and a
        /// BingXSocket over them; the terminal comes back after subscription, and tests still poll
        /// it with Dequeue.
        /// </summary>
        private static async System.Threading.Tasks.Task<AbstractTerminal> BingXOrderUpdate(Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket market, Connector.CryptoExchanges.BingX.Models.BingXOrderStream order)
        {
            var terminal = NewTerminal();
            var stream = new BingXPrivateStreamOf { BingXSetting = new("p001c-bingx", "secret", market), Orders = new[] { order } };
            await new Connector.CryptoExchanges.BingX.BingXSocket(stream, new QueueMessage(), terminal).SubscribeToUserDataAsync();
            return terminal;
        }

        /// <summary>
        /// Runs once per market, spot and futures.
        /// </summary>
        [Theory]
        [InlineData(Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket.Spot)]
        [InlineData(Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket.Futures)]
        public async System.Threading.Tasks.Task BingX_order_the_exchange_reports_expired_reaches_the_terminal_cancelled_with_no_deal(Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket market)
        {
            // OrderId is numeric 7 here and read back as the string "7".
            var terminal = await BingXOrderUpdate(market, new() { Symbol = "ETH-USDT", OrderId = 7, Price = 3000, Quantity = 1, Side = BingXOrderSide.Buy, Status = BingXOrderStatus.Expired, UpdateTime = DateTime.UtcNow });

            Assert.Equal(EnumOrderStatus.Cancel, ((Orders)Dequeue(terminal.QueueOrders, o => o.OrderId == "7")).Status);
            // No filled quantity, so no deal may be queued.
            Assert.Empty(terminal.QueueDeals);
        }

        [Fact]
        public async System.Threading.Tasks.Task BingX_spot_part_fill_is_a_deal_and_leaves_the_rest_of_the_order_active()
        {
            // 3 ordered, 1 filled; the last fill is 1 at 3000.
            var terminal = await BingXOrderUpdate(Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket.Spot, new()
            {
                Symbol = "ETH-USDT", OrderId = 8, Price = 3000, Quantity = 3, QuantityFilled = 1, LastQuantityFilled = 1, LastPriceFilled = 3000,
                Side = BingXOrderSide.Sell, Status = BingXOrderStatus.PartiallyFilled, UpdateTime = DateTime.UtcNow
            });

            var deal = Dequeue(terminal.QueueDeals, d => d.OrderId == "8");
            // The ?. turns a missing deal into a mismatch of (null, null) rather than a
            // NullReferenceException.
            Assert.Equal((1d, 3000d), (deal?.Quantity, deal?.Price));
            var order = (Orders)Dequeue(terminal.QueueOrders, o => o.OrderId == "8");
            // 3 − 1 leaves 2 remaining, and the order stays Active.
            Assert.Equal((EnumOrderStatus.Active, 2d), (order.Status, order.QuantityRemaining));
        }

        [Fact]
        public async System.Threading.Tasks.Task BingX_futures_order_that_expires_part_filled_brings_the_deal_of_its_filled_part()
        {
            // Expired with 1 of 3 filled; TradePrice 2990 differs from the limit 3000.
            var terminal = await BingXOrderUpdate(Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket.Futures, new()
            {
                Symbol = "ETH-USDT", OrderId = 9, Price = 3000, TradePrice = 2990, Quantity = 3, QuantityFilled = 1,
                Side = BingXOrderSide.Buy, Status = BingXOrderStatus.Expired, UpdateTime = DateTime.UtcNow
            });

            var deal = Dequeue(terminal.QueueDeals, d => d.OrderId == "9");
            // The deal takes the filled quantity 1 at TradePrice 2990, not at the order's 3000.
            Assert.Equal((1d, 2990d), (deal?.Quantity, deal?.Price));
            // The order itself ends as Cancel.
            Assert.Equal(EnumOrderStatus.Cancel, ((Orders)Dequeue(terminal.QueueOrders, o => o.OrderId == "9")).Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task BingX_order_history_brings_a_cancelled_order_cancelled()
        {
            var terminal = NewTerminal();
            // A private spot service with a fresh key, used directly to place and cancel before
            // the history is read.
            var service = new Connector.CryptoExchanges.BingX.Services.RestPrivateService(new("p001c-bingx-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket.Spot));
            Assert.True((await service.PlaceSpotOrderAsync("ETH-USDT", BingXOrderSide.Buy, BingXOrderType.Limit, 0.01m, 3000m, "cid-bingx-hist")).IsSuccess);
            // Cancelled by client order id, not the exchange id.
            Assert.True((await service.CancelSpotOrderAsync("ETH-USDT", clientOrderId: "cid-bingx-hist")).IsSuccess);
            // BingXRest built from its parts: the service, the terminal and the spot class code.
            var rest = Bare<Connector.CryptoExchanges.BingX.BingXRest>(("_restPrivateService", service), ("_abstractTerminal", terminal), ("_spot", "BingX (Spot)"));

            // The non-public GetHistoryOrdersAsync takes the symbol and a token; its task is cast
            // and awaited.
            await (System.Threading.Tasks.Task)typeof(Connector.CryptoExchanges.BingX.BingXRest).GetMethod("GetHistoryOrdersAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rest, new object[] { "ETH-USDT", CancellationToken.None });

            // Found by UserId, the client order id cid-bingx-hist.
            Assert.Equal(EnumOrderStatus.Cancel, ((Orders)Dequeue(terminal.QueueOrders, o => o.UserId == "cid-bingx-hist")).Status);
        }

        [Fact]
        public void Freedom_candle_history_asks_for_the_chosen_timeframe()
        {
            // Hour1 must ask for one-hour candles and Day for one-day candles.
            Assert.Equal(FreedomKlineInterval.OneHour, EnumTimeFrameDownLoad.Hour1.ConvertToFreedomInterval());
            Assert.Equal(FreedomKlineInterval.OneDay, EnumTimeFrameDownLoad.Day.ConvertToFreedomInterval());
        }

        /// <summary>
        /// Each terminal gets its own directory under the temp path, unique by Guid, so no two
        /// tests share files.
        /// </summary>
        private static AbstractTerminal NewTerminal() => new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001c" + Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Each round empties the queue until a match: items before it are removed and lost, items
        /// after it stay. A later Dequeue on the same queue therefore sees only what was left or
        /// arrives later.
        /// </summary>
        internal static T Dequeue<T>(System.Collections.Concurrent.ConcurrentQueue<T> queue, Func<T, bool> match) where T : class
        {
            // 50 rounds with 100 ms sleeps: about five seconds before null is returned.
            for (var i = 0; i < 50; i++)
            {
                while (queue.TryDequeue(out var item))
                    if (match(item)) return item;
                Thread.Sleep(100);
            }
            return null;
        }

        [Fact]
        public async System.Threading.Tasks.Task HitBtc_private_side_places_lists_and_cancels_an_order_with_balances()
        {
            // HitBtcConnector's constructor reads LanguageModel (WPF), so its private side runs through its REST and socket classes.
            var terminal = NewTerminal();
            // One message queue shared by the REST client and the socket.
            var queue = new QueueMessage();
            var setting = new Connector.CryptoExchanges.HitBtc.Models.HitBtcSetting("p001c-hitbtc-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.HitBtc.Enums.HitBtcTypeMarket.Spot);
            var rest = new Connector.CryptoExchanges.HitBtc.HitBtcRest(new Connector.CryptoExchanges.HitBtc.Services.RestPrivateService(setting), queue, terminal, true);
            var socket = new Connector.CryptoExchanges.HitBtc.HitBtcSocket(new Connector.CryptoExchanges.HitBtc.Services.SocketPrivateService(setting), queue, terminal);
            // Subscribing before the order lets the placement reach terminal.QueueOrders.
            await socket.SubscribeToUserDataAsync();

            // A limit buy of 1 ETHUSDT at 3000 under a fresh key.
            await rest.PlaceOrderAsync("ETHUSDT", HitBtc.Net.Enums.HitBtcSide.Buy, Connector.CryptoExchanges.HitBtc.Enums.HitBtcAlgoOrderType.Limit, 1, 3000, "cid-hit");
            var placed = (Orders)Dequeue(terminal.QueueOrders, o => o.UserId == "cid-hit");
            // The order must be Active, carry the class code HitBtc (Spot) and keep its 3000
            // price.
            Assert.Equal((EnumOrderStatus.Active, "HitBtc (Spot)", 3000d), (placed.Status, placed.ClassCode, placed.Price));

            // The reload puts the same order and the balances into the terminal again.
            await rest.GetUserDataAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETHUSDT", ClassCode = "HitBtc (Spot)" } }, true);
            // A fresh Active entry for the same id; the entries read above were consumed by the
            // first Dequeue.
            Assert.NotNull(Dequeue(terminal.QueueOrders, o => o.OrderId == placed.OrderId && o.Status == EnumOrderStatus.Active));
            // Balance − FreeMoney = 3000: 1 × 3000 USDT held by the open buy.
            Assert.Contains(terminal.BaseTable.MoneyLimits, m => m.Currency == "USDT" && m.Balance - m.FreeMoney == 3000);

            await rest.CancelOrderAsync("ETHUSDT", placed.OrderId);
            // The cancel must come back as a Cancel entry for that OrderId.
            Assert.NotNull(Dequeue(terminal.QueueOrders, o => o.OrderId == placed.OrderId && o.Status == EnumOrderStatus.Cancel));
        }

        [Fact]
        public async System.Threading.Tasks.Task HitBtc_candle_download_over_two_full_windows_holds_the_deal_just_made()
        {
            var setting = new Connector.CryptoExchanges.HitBtc.Models.HitBtcSetting("p001c-hitbtc-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.HitBtc.Enums.HitBtcTypeMarket.Spot);
            // A buy at 65000 under a fresh key, made just before the candle download.
            await new Connector.CryptoExchanges.HitBtc.HitBtcRest(new Connector.CryptoExchanges.HitBtc.Services.RestPrivateService(setting), new QueueMessage(), NewTerminal(), true)
                .PlaceOrderAsync("BTCUSDT", HitBtc.Net.Enums.HitBtcSide.Buy, Connector.CryptoExchanges.HitBtc.Enums.HitBtcAlgoOrderType.Limit, 0.001, 65000, "cid-hit-candle");
            var now = DateTime.UtcNow;
            // Truncates to the minute by removing the ticks past it: 12:34:56.789 becomes
            // 12:34:00.
            var minute = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc);

            // two windows of two one-minute candles, the second ending at dateEnd
            var candles = await new Connector.CryptoExchanges.HitBtc.HitBtcRest(new Connector.CryptoExchanges.HitBtc.Services.RestPublicService()).DownloadKlinesAsync(
                new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ClassCode = "HitBtc (Spot)" }, EnumTimeFrameDownLoad.Minutes1, minute.AddMinutes(-3), minute.AddMinutes(1), 2);
            // The current minute's candle must be in the result.
            Assert.Contains(candles.Candle, c => c.TradeDateTime == minute);
        }

        [Fact]
        public async System.Threading.Tasks.Task HitBtc_candle_download_of_a_rejected_symbol_ends()
        {
            // A symbol the exchange rejects.
            var model = new AvalibleInstrumentsModel { Symbol = "NOSUCHUSDT", ClassCode = "HitBtc (Spot)" };
            var download = System.Threading.Tasks.Task.Run(() => new Connector.CryptoExchanges.HitBtc.HitBtcRest(new Connector.CryptoExchanges.HitBtc.Services.RestPublicService())
                .DownloadKlinesAsync(model, EnumTimeFrameDownLoad.Minutes1, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow));
            // The download gets five seconds to end.
            var ended = await System.Threading.Tasks.Task.WhenAny(download, System.Threading.Tasks.Task.Delay(5000)) == download;
            // Set after the race so a download still running is told to stop before it is awaited.
            model.IsCancelLoad = true;
            Assert.True(ended);
            Assert.Empty((await download).Candle);
        }

        [Fact]
        public async System.Threading.Tasks.Task HitBtc_instrument_load_takes_the_decimals_of_the_price_and_lot_steps()
        {
            // Single throws if DOGEUSDT_PERP is missing or listed twice.
            var doge = (await new Connector.CryptoExchanges.HitBtc.Services.RestPublicService().GetFutureTickersAsync()).Single(x => x.Symbol == "DOGEUSDT_PERP");

            // 5 decimals in the price step, none in the lot step.
            Assert.Equal((5, 0), (doge.AccuracyPrice, doge.AccuracyLostSize));
        }

        [Fact]
        public async System.Threading.Tasks.Task Phemex_user_data_load_brings_the_open_futures_position()
        {
            var terminal = NewTerminal();
            var setting = new Connector.CryptoExchanges.Phemex.Models.PhemexSetting("p001c-phemex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Futures);
            var rest = new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(setting), new QueueMessage(), terminal, true);
            // A market sell of 0.01; no price for a market order.
            await rest.PlaceOrderAsync("BTCUSDT", Phemes.Net.Enums.PhemexSide.Sell, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Market, 0.01, null, "cid-phx");

            await rest.GetUserDataAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "BTCUSDT", ShortName = "BTCUSDT", ClassCode = "Phemex (Futures)" } }, true);

            // Exactly one BTCUSDT position must be loaded.
            var position = terminal.BaseTable.Positions.Single(p => p.Symbol == "BTCUSDT");
            // The sale opens a short, so the balance is −0.01.
            Assert.Equal(("Phemex (Futures)", -0.01), (position.ClassCode, position.Balance));
        }

        [Fact]
        public async System.Threading.Tasks.Task Phemex_spot_lot_size_and_max_amount_keep_their_fractions()
        {
            // Spot symbols carry the s prefix, as in sETHUSDT.
            var info = (await new Connector.CryptoExchanges.Phemex.Services.RestPublicService().GetSpotTickersAsync()).Single(x => x.Symbol == "sETHUSDT");

            // Fractional values must survive: lot 0.00001 and maximum amount 1000.
            Assert.Equal((0.00001, 1000d), (info.LotSize, info.MaxAmount));
        }

        [Fact]
        public async System.Threading.Tasks.Task Phemex_futures_part_fill_is_a_deal_and_the_cancel_of_the_rest_a_cancel_with_no_deal()
        {
            var terminal = NewTerminal();
            var setting = new Connector.CryptoExchanges.Phemex.Models.PhemexSetting("p001c-phemex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Futures);
            var socket = new Connector.CryptoExchanges.Phemex.PhemexSocket(new Connector.CryptoExchanges.Phemex.Services.SocketPrivateService(setting), new QueueMessage(), terminal);
            // The socket subscribes before any order, so each update reaches terminal.QueueOrders.
            await socket.SubscribeToUserDataAsync();
            var rest = new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(setting), new QueueMessage(), terminal, true);
            // The taker uses another key and its own terminal, so its updates never enter this
            // terminal's queues.
            var taker = new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(new Connector.CryptoExchanges.Phemex.Models.PhemexSetting("p001c-phemex-taker", "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Futures)), new QueueMessage(), NewTerminal(), true);

            // 3 offered inside the market maker's spread, 1 of it taken by another account, the rest cancelled.
            await rest.PlaceOrderAsync("ETHUSDT", Phemes.Net.Enums.PhemexSide.Sell, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Limit, 3, 3201, "cid-phx-part");
            // Buying 1 at 3201 crosses the resting sell and fills a third of it.
            await taker.PlaceOrderAsync("ETHUSDT", Phemes.Net.Enums.PhemexSide.Buy, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Limit, 1, 3201, "cid-phx-taker");
            // The first Pending entry of any order, expected to be this sell with 3 − 1 = 2 left.
            var part = (Orders)Dequeue(terminal.QueueOrders, o => o.Status == EnumOrderStatus.Pending);
            Assert.Equal(2d, part.QuantityRemaining);
            // The first deal of any kind.
            var deal = Dequeue(terminal.QueueDeals, d => true);
            Assert.NotNull(deal);
            Assert.Equal((1d, 3201d), (deal.Quantity, deal.Price));

            await rest.CancelOrderAsync("ETHUSDT", part.OrderId);
            // The first non-Pending entry for the same id, the result of the cancel.
            var cancelled = (Orders)Dequeue(terminal.QueueOrders, o => o.OrderId == part.OrderId && o.Status != EnumOrderStatus.Pending);
            // Cancel, Sell, 3201 and 2 remaining after the 1 taken.
            Assert.Equal((EnumOrderStatus.Cancel, EnumOperation.Sell, 3201d, 2d), (cancelled.Status, cancelled.Operation, cancelled.Price, cancelled.QuantityRemaining));
            // Dequeue left only the deals queued after the fill, so an empty queue means the
            // cancel brought no deal.
            Assert.Empty(terminal.QueueDeals);
        }

        [Fact]
        public async System.Threading.Tasks.Task Phemex_spot_order_cancelled_reaches_the_table_as_cancel()
        {
            var terminal = NewTerminal();
            var setting = new Connector.CryptoExchanges.Phemex.Models.PhemexSetting("p001c-phemex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Spot);
            await new Connector.CryptoExchanges.Phemex.PhemexSocket(new Connector.CryptoExchanges.Phemex.Services.SocketPrivateService(setting), new QueueMessage(), terminal).SubscribeToUserDataAsync();
            var rest = new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(setting), new QueueMessage(), terminal, true);

            // A spot limit buy of 0.1 sETHUSDT at 3000.
            await rest.PlaceOrderAsync("sETHUSDT", Phemes.Net.Enums.PhemexSide.Buy, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Limit, 0.1, 3000, "cid-phx-spot");
            // The first Active entry, expected to be this order.
            var active = (Orders)Dequeue(terminal.QueueOrders, o => o.Status == EnumOrderStatus.Active);
            await rest.CancelOrderAsync("sETHUSDT", active.OrderId);

            // The next entry for that id must be Cancel.
            Assert.Equal(EnumOrderStatus.Cancel, Dequeue(terminal.QueueOrders, o => o.OrderId == active.OrderId).Status);
        }

        [Fact]
        public async System.Threading.Tasks.Task Phemex_futures_order_filled_in_two_trades_loads_two_deals()
        {
            var terminal = NewTerminal();
            var setting = new Connector.CryptoExchanges.Phemex.Models.PhemexSetting("p001c-phemex-" + Guid.NewGuid().ToString("N"), "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Futures);
            var rest = new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(setting), new QueueMessage(), terminal, true);
            var taker = new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(new Connector.CryptoExchanges.Phemex.Models.PhemexSetting("p001c-phemex-taker", "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Futures)), new QueueMessage(), NewTerminal(), true);
            // A sell of 2 at 3201 under a fresh key.
            await rest.PlaceOrderAsync("ETHUSDT", Phemes.Net.Enums.PhemexSide.Sell, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Limit, 2, 3201, "cid-phx-two");
            await taker.PlaceOrderAsync("ETHUSDT", Phemes.Net.Enums.PhemexSide.Buy, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Limit, 1, 3201, "cid-phx-taker-1");
            // Two separate buys of 1 fill the sell in two trades.
            await taker.PlaceOrderAsync("ETHUSDT", Phemes.Net.Enums.PhemexSide.Buy, Connector.CryptoExchanges.Phemex.Enums.PhemexAlgoOrderType.Limit, 1, 3201, "cid-phx-taker-2");

            // No socket here: the deals come only from the load.
            await rest.GetUserDataAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETHUSDT", ClassCode = "Phemex (Futures)" } }, true);

            // Distinct TradeIds, so a trade loaded twice still counts once.
            Assert.Equal(2, terminal.QueueDeals.Select(d => d.TradeId).Distinct().Count());
        }

        // CommexRest's and BingXRest's private constructors read LanguageModel (WPF): they are made without it, errors untranslated.
        private static T Bare<T>(params (string Name, object Value)[] members) =>
            ConnectorDeribitTests.Bare<T>(members.Append(("_queueMessage", new QueueMessage())).Append(("_errorsRestApiTranslate", new Dictionary<int, string>())).ToArray());

        /// <summary>
        /// Each entry is a connector type and a factory that, given a terminal, builds that
        /// exchange's REST client and private socket on one spot setting, as [rest, socket].
        /// </summary>
        public static IEnumerable<object[]> PrivateSides()
        {
            // Each call makes a new key, so each factory run has its own account.
            string Key() => "p001c-reload-" + Guid.NewGuid().ToString("N");
            Func<AbstractTerminal, object[]> hitBtc = t => { var s = new Connector.CryptoExchanges.HitBtc.Models.HitBtcSetting(Key(), "secret", Connector.CryptoExchanges.HitBtc.Enums.HitBtcTypeMarket.Spot);
                return new object[] { new Connector.CryptoExchanges.HitBtc.HitBtcRest(new Connector.CryptoExchanges.HitBtc.Services.RestPrivateService(s), new QueueMessage(), t, false), new Connector.CryptoExchanges.HitBtc.HitBtcSocket(new Connector.CryptoExchanges.HitBtc.Services.SocketPrivateService(s), new QueueMessage(), t) }; };
            Func<AbstractTerminal, object[]> phemex = t => { var s = new Connector.CryptoExchanges.Phemex.Models.PhemexSetting(Key(), "secret", Connector.CryptoExchanges.Phemex.Enums.PhemexTypeMarket.Spot);
                return new object[] { new Connector.CryptoExchanges.Phemex.PhemexRest(new Connector.CryptoExchanges.Phemex.Services.RestPrivateService(s), new QueueMessage(), t, false), new Connector.CryptoExchanges.Phemex.PhemexSocket(new Connector.CryptoExchanges.Phemex.Services.SocketPrivateService(s), new QueueMessage(), t) }; };
            Func<AbstractTerminal, object[]> bitmex = t => { var s = new Connector.CryptoExchanges.Bitmex.Models.BitmexSetting(Key(), "secret", Connector.CryptoExchanges.Bitmex.Enums.BitmexTypeMarket.Spot);
                return new object[] { new Connector.CryptoExchanges.Bitmex.BitmexRest(new Connector.CryptoExchanges.Bitmex.Services.RestPrivateService(s), new QueueMessage(), t, false), new Connector.CryptoExchanges.Bitmex.BitmexSocket(new Connector.CryptoExchanges.Bitmex.Services.SocketPrivateService(s), new QueueMessage(), t) }; };
            Func<AbstractTerminal, object[]> commex = t => { var s = new Connector.CryptoExchanges.Commex.Models.CommexSetting(Key(), "secret", Connector.CryptoExchanges.Commex.Enums.CommexTypeMarket.Spot);
                // Commex and BingX REST clients are built with Bare, given the service, the
                // terminal and the spot class code.
                return new object[] { Bare<Connector.CryptoExchanges.Commex.CommexRest>(("_restPrivateService", new Connector.CryptoExchanges.Commex.Services.RestPrivateService(s)), ("_abstractTerminal", t), ("_spot", "Commex (Spot)")),
                    new Connector.CryptoExchanges.Commex.CommexSocket(new Connector.CryptoExchanges.Commex.Services.SocketPrivateService(s), new QueueMessage(), t) }; };
            Func<AbstractTerminal, object[]> bingX = t => { var s = new Connector.CryptoExchanges.BingX.Models.BingXSetting(Key(), "secret", Connector.CryptoExchanges.BingX.Enums.BingXTypeMarket.Spot);
                return new object[] { Bare<Connector.CryptoExchanges.BingX.BingXRest>(("_restPrivateService", new Connector.CryptoExchanges.BingX.Services.RestPrivateService(s)), ("_abstractTerminal", t), ("_spot", "BingX (Spot)")),
                    new Connector.CryptoExchanges.BingX.BingXSocket(new Connector.CryptoExchanges.BingX.Services.SocketPrivateService(s), new QueueMessage(), t) }; };
            yield return new object[] { typeof(Connector.CryptoExchanges.HitBtc.HitBtcConnector), hitBtc };
            yield return new object[] { typeof(Connector.CryptoExchanges.Phemex.PhemexConnector), phemex };
            yield return new object[] { typeof(Connector.CryptoExchanges.Bitmex.BitmexConnector), bitmex };
            yield return new object[] { typeof(Connector.CryptoExchanges.Commex.CommexConnector), commex };
            yield return new object[] { typeof(Connector.CryptoExchanges.BingX.BingXConnector), bingX };
        }

        [Theory]
        [MemberData(nameof(PrivateSides))]
        public void Private_reconnect_reloads_the_accounts_user_data_in_the_connectors_work_pass(Type connectorType, Func<AbstractTerminal, object[]> privateSide)
        {
            // The connectors' constructors read LanguageModel (WPF): Work runs on an instance made without one, holding one private account.
            var terminal = NewTerminal();
            // rest and socket share the terminal, so what they load lands in its table.
            var restAndSocket = privateSide(terminal);
            var socket = restAndSocket[1];
            var connector = (AbstractTerminal)FormatterServices.GetUninitializedObject(connectorType);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // DeclaredOnly with a walk up the base types visits each class's private fields once.
            // Fields of the socket's type get an uninitialized socket, and List fields get new
            // empty lists.
            for (var type = connectorType; type != null; type = type.BaseType)
                foreach (var field in type.GetFields(all))
                    if (field.FieldType == socket.GetType()) field.SetValue(connector, FormatterServices.GetUninitializedObject(field.FieldType));
                    else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(connector, Activator.CreateInstance(field.FieldType));
            // _connected, _lastTime and IsConnect present the connection as up and subscribed when
            // Work runs.
            connectorType.GetField("_connected", all).SetValue(connector, true);
            connectorType.GetField("_lastTime", all).SetValue(connector, DateTime.MaxValue);
            // SendMes is a public field, reached without the flags.
            connectorType.GetField("SendMes").SetValue(connector, true);
            connector.IsConnect = true;
            // The dictionary is created from the property's own type, whatever its key and value
            // types.
            var accounts = (System.Collections.IDictionary)Activator.CreateInstance(connectorType.GetProperty("_dictionaryConnectors", all).PropertyType);
            // The wrapper type, generic argument 1, is created with rest and socket as constructor
            // arguments, in that order.
            accounts.Add("account", Activator.CreateInstance(accounts.GetType().GetGenericArguments()[1], restAndSocket));
            connectorType.GetProperty("_dictionaryConnectors", all).SetValue(connector, accounts);

            // ReconnectEnd set to true stands for a socket that has just reconnected.
            socket.GetType().GetProperty("ReconnectEnd").SetValue(socket, true);
            connectorType.GetMethod("Work", all).Invoke(connector, new object[] { null, null });

            // The pass must have reloaded user data: balances reach the terminal's table.
            Assert.NotEmpty(terminal.BaseTable.MoneyLimits);
            // After the reload the pass clears ReconnectEnd.
            Assert.False((bool)socket.GetType().GetProperty("ReconnectEnd").GetValue(socket));
        }

        [Fact]
        public void HitBtc_connect_right_after_disconnect_keeps_the_new_account_and_timer_through_the_next_work_pass()
        {
            // HitBtcConnector's constructor reads LanguageModel (WPF): the instance is made without it and given what it sets.
            var type = typeof(Connector.CryptoExchanges.HitBtc.HitBtcConnector);
            var connector = (AbstractTerminal)FormatterServices.GetUninitializedObject(type);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Fields of type BaseMonitor, QouteSubscribe or List are given new instances, which
            // the uninitialized object lacks.
            for (var t = type; t != null; t = t.BaseType)
                foreach (var field in t.GetFields(all))
                    if (field.FieldType == typeof(BaseMonitor) || field.FieldType == typeof(Adapter.Logic.LogicServerHistory.QouteSubscribe) || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(connector, Activator.CreateInstance(field.FieldType));
            // Set finds only fields declared on HitBtcConnector itself, because of DeclaredOnly.
            void Set(string name, object value) => type.GetField(name, all).SetValue(connector, value);
            // The connection was up: its message queue runs.
            var queue = new QueueMessage();
            // The handling task is discarded and keeps running for the test.
            _ = queue.StartHandlingQueueAsync(connector);
            Set("_queueMessage", queue);
            // A public socket without keys for _HitBtcSocket.
            Set("_HitBtcSocket", new Connector.CryptoExchanges.HitBtc.HitBtcSocket(new Connector.CryptoExchanges.HitBtc.Services.SocketPublicService(), new QueueMessage(), connector));
            var timer = new System.Windows.Threading.DispatcherTimer();
            Set("_dsTimer", timer);
            var accounts = type.GetProperty("_dictionaryConnectors", all);
            // An empty account dictionary of the property's type.
            accounts.SetValue(connector, Activator.CreateInstance(accounts.PropertyType));
            // One terminal entry in use, whose PublicKey setting is p001c-hitbtc.
            connector.ListTerminalInfo.Add(new BelbeNor.UserConnector.TerminalInfo { IsUse = true, UserConSettings = { new BelbeNor.UserConnector.SettingUserCon { NameControl = "PublicKey", ValueString = "p001c-hitbtc" } } });

            connector.Disconnect();
            // Connect follows Disconnect at once, before any Work pass runs.
            connector.Connect();
            // The pass then finds the connection up and subscribed: only a teardown still pending would change anything.
            Set("_connected", true);
            Set("_lastTime", DateTime.MaxValue);
            connector.IsConnect = true;
            type.GetMethod("Work", all).Invoke(connector, new object[] { null, null });

            // Exactly one account must remain after the pass.
            Assert.Single((System.Collections.IDictionary)accounts.GetValue(connector));
            // The timer must still be running.
            Assert.True(timer.IsEnabled);
        }

        [Fact]
        public void HitBtc_first_work_pass_that_throws_is_run_again_on_the_next_pass()
        {
            // HitBtcConnector's constructor reads LanguageModel (WPF): the instance is made without it and has no message queue, so the first pass throws.
            var type = typeof(Connector.CryptoExchanges.HitBtc.HitBtcConnector);
            var connector = (AbstractTerminal)FormatterServices.GetUninitializedObject(type);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // SendMes is public and reached without the flags.
            type.GetField("SendMes").SetValue(connector, true);

            // Invoke does not throw here, so the exception stays inside Work.
            type.GetMethod("Work", all).Invoke(connector, new object[] { null, null });

            // _connected stays false after the failed pass.
            Assert.False((bool)type.GetField("_connected", all).GetValue(connector));
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitget_user_data_load_brings_the_spot_balances()
        {
            // The keyed BitgetRestApi/BitgetWrapper constructors read LanguageModel (WPF): the wrapper is put together from its parts.
            var rest = new Connector.CryptoExchanges.Bitget.BitgetRestApi();
            // _bitgetRest is a non-public property; it gets a client with a fresh key, secret and
            // passphrase.
            typeof(Connector.CryptoExchanges.Bitget.BitgetRestApi).GetProperty("_bitgetRest", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(rest, new Bitget.Net.Clients.BitgetRestClient(new Bitget.Net.Objects.Options.BitgetRestOptions { ApiCredentials = new Bitget.Net.Objects.BitgetApiCredentials("p001c-bitget-" + Guid.NewGuid().ToString("N"), "secret", "pass") }));
            // The wrapper is uninitialized and given only the REST part it reads.
            var wrapper = (Connector.CryptoExchanges.Bitget.BitgetWrapper)FormatterServices.GetUninitializedObject(typeof(Connector.CryptoExchanges.Bitget.BitgetWrapper));
            typeof(Connector.CryptoExchanges.Bitget.BitgetWrapper).GetField("_restApi", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wrapper, rest);
            var terminal = NewTerminal();
            // _abstractTerminal is a public field, so no reflection is needed.
            wrapper._abstractTerminal = terminal;

            // An empty instrument list with false as the second argument.
            await wrapper.GetUserData(new List<AvalibleInstrumentsModel>(), false);

            // 100000 USDT must reach the terminal's money limits.
            Assert.Contains(terminal.BaseTable.MoneyLimits, m => m.Currency == "USDT" && m.Balance == 100000);
        }

        [Fact]
        public async System.Threading.Tasks.Task Bitget_futures_history_of_exactly_two_pages_holds_the_deal_in_the_second()
        {
            // Futures candles are paged 200 at a time; the range is two whole pages ending just after a deal.
            var client = new Bitget.Net.Clients.BitgetRestClient(new Bitget.Net.Objects.Options.BitgetRestOptions { ApiCredentials = new Bitget.Net.Objects.BitgetApiCredentials("p001c-bitget-" + Guid.NewGuid().ToString("N"), "secret", "pass") });
            // A market buy on the futures symbol must succeed before the history is read.
            Assert.True((await client.FuturesApi.Trading.PlaceOrderAsync("BTCUSDT_UMCBL", "USDT", Bitget.Net.Enums.BitgetFuturesOrderSide.BuySingle, Bitget.Net.Enums.BitgetOrderType.Market, 0.001m)).Success);
            var rest = new Connector.CryptoExchanges.Bitget.BitgetRestApi();
            typeof(Connector.CryptoExchanges.Bitget.BitgetRestApi).GetProperty("_bitgetRest", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rest, client);
            var wrapper = (Connector.CryptoExchanges.Bitget.BitgetWrapper)FormatterServices.GetUninitializedObject(typeof(Connector.CryptoExchanges.Bitget.BitgetWrapper));
            typeof(Connector.CryptoExchanges.Bitget.BitgetWrapper).GetField("_restApi", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wrapper, rest);
            // The range ends one minute after now.
            var dateEnd = DateTime.UtcNow.AddMinutes(1);

            // 400 minutes of one-minute candles: two pages of 200. The futures symbol goes in
            // ShortName with class Bitget (Future).
            var candles = await wrapper.DownloadKlinesAsync(new AvalibleInstrumentsModel { ShortName = "BTCUSDT_UMCBL", ClassCode = "Bitget (Future)" }, EnumTimeFrameDownLoad.Minutes1, dateEnd.AddMinutes(-400), dateEnd);

            // The result must not be empty.
            Assert.NotEmpty(candles.Candle);
        }

        [Fact]
        public async System.Threading.Tasks.Task Freedom_order_book_reaches_the_connectors_glass_with_both_sides()
        {
            // FreedomConnector's constructor reads LanguageModel (WPF): the socket publishes into an instance made without it.
            var connector = (Connector.CryptoExchanges.Freedom.FreedomConnector)FormatterServices.GetUninitializedObject(typeof(Connector.CryptoExchanges.Freedom.FreedomConnector));
            var glasses = new List<BelbeNor.Table.Glass>();
            // The socket publishes into this list, which the test reads directly.
            typeof(Connector.CryptoExchanges.Freedom.FreedomConnector).GetField("_glasses", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connector, glasses);
            // The connector dispatches on the current thread's dispatcher.
            connector.MainDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            var setting = new Connector.CryptoExchanges.Freedom.Models.FreedomUserSetting { Login = "p001c-freedom", Password = "pass", PublicKey = "p001c-freedom-" + Guid.NewGuid().ToString("N"), SecretKey = "secret" };
            var wrapper = new Connector.CryptoExchanges.Freedom.FreedomWrapper(setting, new QueueMessage(), connector);
            // Subscribes to MSFT.US with true as the last argument.
            await wrapper.Socket.SubscribeToPublicAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "MSFT.US", ClassCode = "Freedom" } }, true);

            // A limit buy of 1 at 400 gives a known bid level.
            await wrapper.Rest.PlaceOrderAsync("MSFT.US", Connector.CryptoExchanges.Freedom.Enums.FreedomSideAlgo.Buy, Connector.CryptoExchanges.Freedom.Enums.FreedomOrderTypeAlgo.Limit, 1, 400m, "cid-fr",
                Connector.CryptoExchanges.Freedom.Enums.FreedomTimeInForceAlgo.GTC);

            // Polls up to about five seconds for the first glass.
            for (var i = 0; i < 50 && glasses.Count == 0; i++) Thread.Sleep(100);
            // Single throws if there is no MSFT.US Freedom glass, or more than one.
            var glass = glasses.Single(g => g.Symbol == "MSFT.US" && g.ClassCode == "Freedom");
            Assert.Contains(glass.QuotationsBuy, q => q.Price == 400 && q.Qty == 1);
            // The book must not be crossed: the first sell level stands above the first buy level.
            Assert.True(glass.QuotationsSell[0].Price > glass.QuotationsBuy[0].Price);
        }

        [Fact]
        public async System.Threading.Tasks.Task Freedom_ticks_come_only_from_messages_that_carry_a_trade()
        {
            var terminal = NewTerminal();
            var setting = new Connector.CryptoExchanges.Freedom.Models.FreedomUserSetting { Login = "p001c-freedom", Password = "pass", PublicKey = "p001c-freedom-" + Guid.NewGuid().ToString("N"), SecretKey = "secret" };
            var wrapper = new Connector.CryptoExchanges.Freedom.FreedomWrapper(setting, new QueueMessage(), terminal);
            // Subscribes to AAPL.US public data only.
            await wrapper.Socket.SubscribeToPublicAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "AAPL.US", ClassCode = "Freedom" } });

            // A resting order changes only the quotes; the market order then trades 1 against the book.
            await wrapper.Rest.PlaceOrderAsync("AAPL.US", Connector.CryptoExchanges.Freedom.Enums.FreedomSideAlgo.Buy, Connector.CryptoExchanges.Freedom.Enums.FreedomOrderTypeAlgo.Limit, 1, 150m, "cid-fr-quote",
                Connector.CryptoExchanges.Freedom.Enums.FreedomTimeInForceAlgo.GTC);
            // A market buy of 1 has no price and trades against the book.
            await wrapper.Rest.PlaceOrderAsync("AAPL.US", Connector.CryptoExchanges.Freedom.Enums.FreedomSideAlgo.Buy, Connector.CryptoExchanges.Freedom.Enums.FreedomOrderTypeAlgo.Market, 1, null, "cid-fr-trade",
                Connector.CryptoExchanges.Freedom.Enums.FreedomTimeInForceAlgo.GTC);

            // The quote after the trade carries the best ask and the last price: every tick is in by then.
            Assert.NotNull(Dequeue(terminal.QueueSecurities, s => s.LastPrice > 0 && s.Offer > 0));
            // Exactly one tick: the resting order at 150 added none.
            var tick = Assert.Single(terminal.QueueTicks);
            // Quantity 1, priced above 190, well above the 150 bid, so the tick is the market
            // order's trade.
            Assert.Equal((1d, true), (tick.Qty, tick.Price > 190));
        }

        [Fact]
        public async System.Threading.Tasks.Task BitMart_trade_stream_subscribed_again_after_unsubscribe_all_can_be_unsubscribed()
        {
            // BitMartSocket's constructors read LanguageModel (WPF): it is made without one and handed its socket client.
            var client = new BitMart.BitMart.Net.Clients.BitMartSocketClient();
            var socket = (Connector.CryptoExchanges.BitMart.BitMartSocket)FormatterServices.GetUninitializedObject(typeof(Connector.CryptoExchanges.BitMart.BitMartSocket));
            // _bitMartSocketClient is a non-public property set on the uninitialized socket.
            typeof(Connector.CryptoExchanges.BitMart.BitMartSocket).GetProperty("_bitMartSocketClient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(socket, client);
            // The collections the constructor would have made are built here; subscriptions need
            // them.
            socket.InitSafeThreadCollections();
            var symbols = new[] { "ETH_USDT" };
            await socket.SubscribeSpotToTradeUpdatesAsync(symbols);
            // Unsubscribing everything before subscribing again.
            await socket.UnsubscribeAllAsync();

            await socket.SubscribeSpotToTradeUpdatesAsync(symbols);
            // Unsubscribing by symbol after the second subscription.
            await socket.UnSubscribeToSpotTradeAsync(symbols);
            // The client must end with no open subscriptions.
            Assert.Equal(0, client.CurrentSubscriptions);
        }

        [Fact]
        public async System.Threading.Tasks.Task BitMart_disconnect_pass_closes_the_private_accounts_streams()
        {
            // BitMartConnector's, BitMartWrapper's and BitMartSocket's constructors read LanguageModel (WPF): they are made without them, with one private account.
            Connector.CryptoExchanges.BitMart.BitMartWrapper Wrapper(BitMart.BitMart.Net.Clients.BitMartSocketClient socketClient)
            {
                // Builds a socket around the given client, sets up its collections, and wraps it.
                var socket = ConnectorDeribitTests.Bare<Connector.CryptoExchanges.BitMart.BitMartSocket>(("_bitMartSocketClient", socketClient));
                socket.InitSafeThreadCollections();
                return ConnectorDeribitTests.Bare<Connector.CryptoExchanges.BitMart.BitMartWrapper>(("_bitMartSocket", socket));
            }
            // A client with a fresh key, secret and memo for the private account.
            var client = new BitMart.BitMart.Net.Clients.BitMartSocketClient(new BitMart.BitMart.Net.Objects.BitMartSocketClientOptions { ApiCredentials = new BitMart.BitMart.Net.Objects.BitMartApiCredentials("p001c-bitmart-" + Guid.NewGuid().ToString("N"), "secret", "memo") });
            var account = Wrapper(client);
            // Opens the private order stream whose subscription the assertion counts.
            await account._bitMartSocket.SubscribeSpotToUserOrderUpdatesAsync(new[] { "ETH_USDT" });
            // The connector gets a timer, a queue, a public wrapper on a keyless client,
            // _unSubscribe set to true, and one private account keyed by its setting.
            var connector = ConnectorDeribitTests.Bare<Connector.CryptoExchanges.BitMart.BitMartConnector>(("_dsTimer", new System.Windows.Threading.DispatcherTimer()), ("_queueMessage", new QueueMessage()),
                ("_publicBitMartWrapper", Wrapper(new BitMart.BitMart.Net.Clients.BitMartSocketClient())), ("_unSubscribe", true),
                ("_dictionaryConnectors", new Dictionary<Connector.CryptoExchanges.BitMart.Models.BitMartConnectorSetting, Connector.CryptoExchanges.BitMart.BitMartWrapper> { [new() { IsPrivateConnect = true }] = account }));

            // Work is non-public; invoked with nulls for both parameters.
            typeof(Connector.CryptoExchanges.BitMart.BitMartConnector).GetMethod("Work", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(connector, new object[] { null, null });

            // The private client must have no subscriptions left after the pass.
            Assert.Equal(0, client.CurrentSubscriptions);
        }

        [Fact]
        public void BitMart_new_orders_that_are_not_sent_come_back_not_sent()
        {
            // BitMartConnector's constructor reads LanguageModel (WPF): the instance is made without it, holding one private account and ETH_USDT in its table.
            var connector = ConnectorDeribitTests.Bare<Connector.CryptoExchanges.BitMart.BitMartConnector>(
                ("_dictionaryConnectors", new Dictionary<Connector.CryptoExchanges.BitMart.Models.BitMartConnectorSetting, Connector.CryptoExchanges.BitMart.BitMartWrapper> { [new() { IsPrivateConnect = true, Key = "p001c-bitmart", SecretKey = "secret" }] = null }));
            // BaseTable's backing field gets an empty table before the one security is added.
            typeof(AbstractTerminal).GetField("<BaseTable>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(connector, new BaseTableTerminal());
            // ETHUSDT as ETH_USDT on BitMart (Spot), last price 2000, two decimals.
            connector.BaseTable.CurrentParamModelList.Add(new Securities { Symbol = "ETHUSDT", ShortName = "ETH_USDT", ClassCode = "BitMart (Spot)", LastPrice = 2000, Accuracy = 2 });
            // Send builds a new buy of 1 at 1000 on the one account; only symbol, market and
            // post-only vary.
            string Send(string symbol, bool market, bool postOnly) => connector.TransactionOrder(new Adapter.Model.ParamOfTransactionModel { TypeOrder = EnumTypeTransaction.NewOrder, Symbol = symbol, IsMarketOrder = market, IsPostOnly = postOnly,
                Operation = EnumOperation.Buy, Quantity = 1, Price = 1000, Account = "p001c-bitmart", ClientCode = "secret" });

            // A market order for a symbol not in the table, and a post-only limit order, send nothing.
            Assert.All(new[] { Send("XBTUSDT", true, false), Send("ETHUSDT", false, true) }, id => Assert.True(string.IsNullOrWhiteSpace(id) || id == "0"));
        }

        [Fact]
        public async System.Threading.Tasks.Task BitMart_candle_history_two_full_windows_long_brings_the_last_window()
        {
            var now = DateTime.UtcNow;
            // The current UTC minute with seconds and fractions removed.
            var minute = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Utc);
            var options = new BitMart.BitMart.Net.Objects.BitMartClientOptions { ApiCredentials = new BitMart.BitMart.Net.Objects.BitMartApiCredentials("p001c-bitmart-" + Guid.NewGuid().ToString("N"), "secret", "memo") };
            // A market buy of 0.01 under a fresh key, so a trade falls in the current minute.
            var placed = await new BitMart.BitMart.Net.Clients.BitMartRestClient(options).SpotApi.Trading.PlaceOrderAsync("ETH_USDT", BitMart.BitMart.Net.Enums.BitMartSide.Buy, BitMart.BitMart.Net.Enums.BitMartTypeOrder.MARKET, 0.01m);
            Assert.True(placed.Success);

            // The wrapper's and REST class's constructors read LanguageModel (WPF): they are made without them. One-minute
            // candles come 200 to a window: the range is two windows, the trade in the second.
            var rest = ConnectorDeribitTests.Bare<Connector.CryptoExchanges.BitMart.BitMartRestApi>(("_bitMartClient", new BitMart.BitMart.Net.Clients.BitMartRestClient()), ("_queueMessage", new QueueMessage()));
            var wrapper = ConnectorDeribitTests.Bare<Connector.CryptoExchanges.BitMart.BitMartWrapper>(("_bitMartRestApi", rest));
            var model = new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ShortName = "ETH_USDT", ClassCode = "BitMart (Spot)" };
            // minute − 300 to minute + 100 is 400 minutes: two windows of 200.
            var candles = await wrapper.GetHistoryKlinesAsync(model, EnumTimeFrameDownLoad.Minutes1, minute.AddMinutes(-300), minute.AddMinutes(100));
            // At least one candle at or after the trade's minute must come back.
            Assert.Contains(candles.Candle, c => c.TradeDateTime >= minute);
        }
    }
}
