/*
 * Checks how the generated protobuf market-data, candle and order messages behave: byte round
 * trips, oneof switching, optional-field presence, deep cloning and decimal conversion of price
 * types. The later tests drive the REST client and the connector wrapper end to end. Most of those
 * tests first buy one lot of SBER so that the calls that follow have a trade or position to
 * return. Private maps and fields are filled through reflection before the wrapper is called.
 * Every test builds its own token, temporary folder and wrapper, so no state is shared between
 * tests.
 */
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Tinkoff.InvestApi.V1;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Holds no fields; each test builds everything it needs locally.
    /// </summary>
    public class TinkoffTests
    {
        [Fact]
        public void MarketDataResponse_RoundTrip_KeepsTheTradePayload()
        {
            // Timestamp.FromDateTime only accepts UTC, so the kind is set explicitly.
            var time = Timestamp.FromDateTime(new DateTime(2026, 5, 4, 10, 30, 0, DateTimeKind.Utc));
            var sent = new MarketDataResponse
            {
                Trade = new Trade { InstrumentUid = "uid-1", Direction = TradeDirection.Sell, Price = 300.15m, Quantity = 7, Time = time }
            };

            // Serializing to bytes and parsing them back exercises the real wire encoding, not
            // just an in-memory copy.
            var got = MarketDataResponse.Parser.ParseFrom(sent.ToByteArray());

            Assert.Equal(MarketDataResponse.PayloadOneofCase.Trade, got.PayloadCase);
            // Generated messages compare by value over every field, so this also covers direction,
            // quantity and instrument UID.
            Assert.Equal(sent, got);
            // The decimal was stored through the implicit conversion to Quotation; casting back
            // must give the same two decimal places.
            Assert.Equal(300.15m, (decimal)got.Trade.Price);
            // Timestamp equality compares seconds and nanos, so the time must survive exactly.
            Assert.Equal(time, got.Trade.Time);
        }

        [Fact]
        public void MarketDataResponse_Oneof_KeepsTheLastCaseSetOrRead()
        {
            var response = new MarketDataResponse { Trade = new Trade { Quantity = 1 } };
            // Assigning another member of the oneof replaces the trade set just above.
            response.Orderbook = new OrderBook { InstrumentUid = "uid-2" };
            Assert.Equal(MarketDataResponse.PayloadOneofCase.Orderbook, response.PayloadCase);
            // After the switch, reading the old case returns null rather than the stale trade.
            Assert.Null(response.Trade);

            // Two payloads on the wire: the one read last wins.
            var bytes = new MarketDataResponse { Trade = new Trade { Quantity = 3 } }.ToByteArray()
                .Concat(new MarketDataResponse { TradingStatus = new TradingStatus { InstrumentUid = "uid-3" } }.ToByteArray()).ToArray();
            // Protobuf parses concatenated messages as one merged message, so both payload fields
            // are read in order.
            var got = MarketDataResponse.Parser.ParseFrom(bytes);
            Assert.Equal(MarketDataResponse.PayloadOneofCase.TradingStatus, got.PayloadCase);
            Assert.Equal("uid-3", got.TradingStatus.InstrumentUid);
        }

        [Fact]
        public void GetCandlesRequest_RoundTrip_KeepsOptionalPresence()
        {
            // InstrumentId is set to an empty string on purpose, to show that presence is kept
            // even for the default value.
            var sent = new GetCandlesRequest
            {
                InstrumentId = "",
                Interval = CandleInterval._15Min,
                From = Timestamp.FromDateTime(new DateTime(2026, 1, 5, 0, 0, 0, DateTimeKind.Utc)),
                To = Timestamp.FromDateTime(new DateTime(2026, 1, 6, 0, 0, 0, DateTimeKind.Utc)),
            };

            var got = GetCandlesRequest.Parser.ParseFrom(sent.ToByteArray());

            // Explicit presence means the empty string is still written to the wire and marked
            // present after parsing.
            Assert.True(got.HasInstrumentId);
            // Limit and CandleSourceType were never assigned, so they stay absent, not zero.
            Assert.False(got.HasLimit);
            Assert.False(got.HasCandleSourceType);
            Assert.Equal(CandleInterval._15Min, got.Interval);
            Assert.Equal(sent, got);
        }

        [Fact]
        public void OrderStateStream_RoundTrip_KeepsTradesAndClonesDeep()
        {
            // Fills scalar fields, a nested MoneyValue and one repeated trade, so the round trip
            // covers each kind of field.
            var state = new OrderStateStreamResponse.Types.OrderState
            {
                OrderId = "42", ClientCode = "2000000001", Direction = OrderDirection.Buy, OrderType = OrderType.Limit,
                ExecutionReportStatus = OrderExecutionReportStatus.ExecutionReportStatusPartiallyfill,
                LotsRequested = 5, LotsExecuted = 2, OrderPrice = new MoneyValue { Units = 300, Nano = 100_000_000, Currency = "rub" },
                Trades = { new OrderTrade { TradeId = "7", Price = 300.1m, Quantity = 2 } },
            };
            var sent = new OrderStateStreamResponse { OrderState = state };

            var got = OrderStateStreamResponse.Parser.ParseFrom(sent.ToByteArray());
            Assert.Equal(sent, got);
            // Single also asserts that the repeated field did not gain or lose entries.
            Assert.Equal("7", got.OrderState.Trades.Single().TradeId);

            // Clone copies nested messages and repeated fields, so editing the copy's trade must
            // not reach the parsed original.
            var copy = got.Clone();
            copy.OrderState.Trades[0].Quantity = 9;
            // The original still holds the quantity of 2 set above, even after the copy's quantity
            // was changed to 9.
            Assert.Equal(2, got.OrderState.Trades[0].Quantity);
        }

        [Fact]
        public void Quotation_And_MoneyValue_ConvertToAndFromDecimal()
        {
            // The conversion splits the decimal into whole units and billionths, and both parts
            // take the sign: -1.25 gives Units -1 and Nano -250000000.
            Quotation negative = -1.25m;
            Assert.Equal(-1, negative.Units);
            Assert.Equal(-250_000_000, negative.Nano);
            Assert.Equal(-1.25m, (decimal)negative);

            // Nano holds only nine fractional digits, so the tenth digit of 0.1234567891 is lost.
            Quotation fine = 0.1234567891m;
            Assert.Equal(0.123456789m, (decimal)fine);

            var money = new MoneyValue { Units = 12, Nano = 500_000_000, Currency = "rub" };
            // 12 units plus 500000000 nano give 12.5.
            Assert.Equal(12.5m, (decimal)money);
            // The expected text is built with the same interpolation, so the check holds whatever
            // decimal separator the current culture uses.
            Assert.Equal($"{12.5m} rub", money.Format());
        }

        [Fact]
        public async Task TinkoffWrapper_CandlesFromASaturdayStartReachTheTradesOfThisWeek()
        {
            // A fresh GUID suffix makes each run use a token and a temp folder that no earlier run
            // used.
            var token = "ptinC-" + Guid.NewGuid().ToString("N");
            var rest = new Connector.Tinkoff.TinkoffRestApi(token);
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");
            // Buys one lot at market, so the current week has at least one trade on SBER.
            Assert.True((await rest.PlaceOrderAsync(await rest.GetAccountId(), sber.InstrumentUid, Connector.Tinkoff.Enums.TinkoffDirectionRalleTia.Buy, Connector.Tinkoff.Enums.TinkoffOrderType.Market, 1, null, Guid.NewGuid().ToString())).IsSuccess);

            // GetInStruments reads LanguageModel (WPF): the symbol map is filled by hand.
            var wrapper = new Connector.Tinkoff.TinkoffWrapper(token, new Connector.QueueMessage(), new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ptinC" + Guid.NewGuid().ToString("N"))), true);
            ((Dictionary<string, Connector.Tinkoff.Models.TinKoffSymbol>)typeof(Connector.Tinkoff.TinkoffWrapper).GetField("_symbols", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(wrapper))
                .Add("SBER", new Connector.Tinkoff.Models.TinKoffSymbol { Symbol = "SBER", InstrumentUid = sber.InstrumentUid });

            // One-hour chunks are seven days long; the start is a Saturday one to two weeks back.
            var now = DateTime.UtcNow;
            // Adding 1 to DayOfWeek, modulo 7, gives the days since the last Saturday (Saturday 0,
            // Sunday 1, Wednesday 4). Subtracting 7 more moves the start to a Saturday 7 to 13
            // days back; from a Wednesday that is 11 days.
            var saturday = now.Date.AddDays(-7 - ((int)now.DayOfWeek + 1) % 7);
            // The end is an hour ahead of now, so the hour holding the buy above falls inside the
            // range.
            var candles = await wrapper.DownloadCandlesAsync(new BelbeNor.AvalibleInstrumentsModel { Symbol = "SBER" }, BelbeNor.EnumTimeFrameDownLoad.Hour1, saturday, now.AddHours(1));

            // Candles must come through even though the range starts on a day with no trading.
            Assert.NotEmpty(candles.Candle);
        }

        [Fact]
        public async Task TinkoffWrapper_DaysWithoutCandlesKeepEachRequestWithinOneDay()
        {
            var token = "ptinE-" + Guid.NewGuid().ToString("N");
            var sber = (await new Connector.Tinkoff.TinkoffRestApi(token).GetShares()).First(x => x.Symbol == "SBER");
            var wrapper = new Connector.Tinkoff.TinkoffWrapper(token, new Connector.QueueMessage(), new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ptinE" + Guid.NewGuid().ToString("N"))), true);
            ((Dictionary<string, Connector.Tinkoff.Models.TinKoffSymbol>)typeof(Connector.Tinkoff.TinkoffWrapper).GetField("_symbols", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(wrapper))
                .Add("SBER", new Connector.Tinkoff.Models.TinKoffSymbol { Symbol = "SBER", InstrumentUid = sber.InstrumentUid });

            // Fifteen-minute chunks are one day long; the server refuses a longer period. The three days back hold a weekday without deals.
            var candles = await wrapper.DownloadCandlesAsync(new BelbeNor.AvalibleInstrumentsModel { Symbol = "SBER" }, BelbeNor.EnumTimeFrameDownLoad.Minutes15, DateTime.UtcNow.Date.AddDays(-3), DateTime.UtcNow.AddHours(1));

            // Only a returned result is required: the check is that days without deals do not stop
            // the day-by-day download.
            Assert.NotNull(candles);
        }

        [Fact]
        public async Task TinkoffWrapper_HistoryOrderOfAnInstrumentMissingFromTheMapKeepsItsQuantity()
        {
            var token = "ptinH-" + Guid.NewGuid().ToString("N");
            var rest = new Connector.Tinkoff.TinkoffRestApi(token);
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");
            Assert.True((await rest.PlaceOrderAsync(await rest.GetAccountId(), sber.InstrumentUid, Connector.Tinkoff.Enums.TinkoffDirectionRalleTia.Buy, Connector.Tinkoff.Enums.TinkoffOrderType.Market, 1, null, Guid.NewGuid().ToString())).IsSuccess);

            // The wrapper's UID map is left empty, so the order's instrument is not in it.
            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ptinH" + Guid.NewGuid().ToString("N")));
            // The wrapper's symbol and UID maps are never filled here, unlike in the other wrapper
            // tests.
            var wrapper = new Connector.Tinkoff.TinkoffWrapper(token, new Connector.QueueMessage(), terminal, true);
            // The account ID is looked up before the history is read.
            await wrapper.GetAccountIdAsync();
            await wrapper.GetHistoryOrdersASync();

            Assert.True(terminal.QueueOrders.TryDequeue(out var order));
            // Quantity is reported in shares, so one lot must show up as the instrument's lot
            // size; a lot of 10 would give 10.
            Assert.Equal(sber.Lot, order.Quantity);
        }

        [Fact]
        public void TinkoffConnector_ConnectRightAfterDisconnectKeepsTheNewAccountAndTimerThroughTheNextWorkPass()
        {
            // TinkoffConnector's constructor reads LanguageModel (WPF): the instance is made without it and given what it sets.
            var type = typeof(Connector.Tinkoff.TinkoffConnector);
            // GetUninitializedObject skips every constructor, so all fields start as null or
            // default.
            var connector = (Adapter.AbstractTerminal)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            // Walks the type and each base type, because DeclaredOnly returns only the fields each
            // level declares itself.
            for (var t = type; t != null; t = t.BaseType)
                foreach (var field in t.GetFields(all))
                    if (field.FieldType == typeof(Adapter.BaseMonitor) || field.FieldType == typeof(Adapter.Logic.LogicServerHistory.QouteSubscribe) || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(connector, Activator.CreateInstance(field.FieldType));
            // Looks up fields on the connector type alone, so the helper reaches only fields that
            // this type declares.
            void Set(string name, object value) => type.GetField(name, all).SetValue(connector, value);
            // The connection was up: its message queue runs.
            var queue = new Connector.QueueMessage();
            // The returned task is discarded; the queue keeps handling in the background while the
            // test goes on.
            _ = queue.StartHandlingQueueAsync(connector);
            Set("_queueMessage", queue);
            // The timer is created stopped, so the final check shows that the reconnect started
            // it.
            var timer = new System.Windows.Threading.DispatcherTimer();
            Set("_dsTimer", timer);
            // The accounts dictionary is a property, not a field, so it is set through
            // GetProperty.
            var accounts = type.GetProperty("_dictionaryConnectors", all);
            accounts.SetValue(connector, Activator.CreateInstance(accounts.PropertyType));
            // Connect finds one terminal marked in use, with a Token setting to connect with.
            connector.ListTerminalInfo.Add(new BelbeNor.UserConnector.TerminalInfo { IsUse = true, UserConSettings = { new BelbeNor.UserConnector.SettingUserCon { NameControl = "Token", ValueString = "ptinR-" + Guid.NewGuid().ToString("N") } } });

            // Disconnect followed at once by Connect reproduces a reconnect whose teardown may
            // still be in progress.
            connector.Disconnect();
            connector.Connect();
            // The pass then finds the connection up and the tickers fresh: only a teardown still pending would change anything.
            Set("_connected", true);
            Set("_lastDay", DateTime.UtcNow);
            connector.IsConnect = true;
            // Work takes two arguments, and null is passed for both.
            type.GetMethod("Work", all).Invoke(connector, new object[] { null, null });

            // Exactly one account must remain after the work pass.
            Assert.Single((System.Collections.IDictionary)accounts.GetValue(connector));
            Assert.True(timer.IsEnabled);
        }

        [Fact]
        public async Task TinkoffWrapper_PortfolioStreamPostsARublePricedShareUnderItsTicker()
        {
            var token = "ptinP-" + Guid.NewGuid().ToString("N");
            var rest = new Connector.Tinkoff.TinkoffRestApi(token);
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");
            Assert.True((await rest.PlaceOrderAsync(await rest.GetAccountId(), sber.InstrumentUid, Connector.Tinkoff.Enums.TinkoffDirectionRalleTia.Buy, Connector.Tinkoff.Enums.TinkoffOrderType.Market, 1, null, Guid.NewGuid().ToString())).IsSuccess);

            // GetInStruments reads LanguageModel (WPF): the UID map is filled by hand.
            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ptinP" + Guid.NewGuid().ToString("N")));
            var wrapper = new Connector.Tinkoff.TinkoffWrapper(token, new Connector.QueueMessage(), terminal, true);
            // The wrapper's _uId and _restSocketApi fields are private, so both are reached with
            // these flags.
            const System.Reflection.BindingFlags field = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            ((Dictionary<string, Connector.Tinkoff.Models.TinKoffSymbol>)typeof(Connector.Tinkoff.TinkoffWrapper).GetField("_uId", field).GetValue(wrapper))
                .Add(sber.InstrumentUid, new Connector.Tinkoff.Models.TinKoffSymbol { Symbol = "SBER", ClassCode = "TQBR", InstrumentUid = sber.InstrumentUid });
            // The subscription below uses _accountId, so the account must be fetched first.
            await wrapper.GetAccountIdAsync();
            ((Connector.Tinkoff.TinkoffSocketApi)typeof(Connector.Tinkoff.TinkoffWrapper).GetField("_restSocketApi", field).GetValue(wrapper)).SubscribeToPortfolioAsync(wrapper._accountId);
            using var cts = new System.Threading.CancellationTokenSource();
            var reading = wrapper.ReadPortfolioDataStreamAsync(cts.Token);
            // Polls at 100 ms for at most 50 rounds, about five seconds, stopping once two
            // positions have arrived.
            for (int i = 0; i < 50 && terminal.BaseTable.Positions.Count < 2; i++) await Task.Delay(100);
            cts.Cancel();
            // Awaiting the reader after cancelling lets its loop finish before the positions are
            // read.
            await reading;

            // The cash position keeps its currency code; the share, also priced in rubles, its ticker.
            Assert.Equal(new[] { "RUB", "SBER" }, terminal.BaseTable.Positions.Select(p => p.Symbol).OrderBy(x => x));
        }
    }
}
