/*
 * Exercises the Alor and Tinkoff connectors end to end. Each test builds the connector's own REST,
 * socket or wrapper objects and places real orders through them. It then reads the outcome back
 * from the broker's order lists, or from the QueueOrders of a TransaqConnectorClass terminal. Alor
 * tests first poll JwtService until it hands out a token, since RestService and SocketService are
 * built on it. Waits are bounded polls of 50 × 100 ms, about 5 s, so a slow or silent broker fails
 * an assertion instead of hanging.
 */
using Alor.Net.Enums;
using Alor.Net.Objects.Models.Rest;
using Connector.Alor;
using Connector.Alor.Services;
using Connector.Tinkoff;
using Connector.Tinkoff.Enums;
using BelbeNor;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorBrokerTests
    {
        [Fact]
        public async Task Alor_RefreshesTheJwtThenPlacesAndCancelsALimitOrder()
        {
            // The token arrives asynchronously, so the loop below waits up to 5 s for GetJwtToken
            // to return a non-empty string before any REST call is made.
            var jwt = new JwtService("alor-refresh-token", "D39004", true);
            for (int i = 0; i < 50 && string.IsNullOrEmpty(jwt.GetJwtToken()); i++)
                await Task.Delay(100);
            // RestService takes the JwtService, so it is built only after the wait has given that
            // service a token.
            var rest = new RestService(jwt);

            // A fresh GUID as client order id lets Single pick this order out of the account's
            // whole MOEX order list, whatever else the account holds.
            string clientId = Guid.NewGuid().ToString();
            // A GTC limit buy of 3 at 250.5. If placing fails, the result's Message becomes the
            // assertion text.
            var placed = await rest.PlaceOrderAsync("SBER", "TQBR", AlorSide.Buy, AlorOrderType.Limit, 3, AlorTimeInForce.goodtillcancelled, 250.5m, clientId);
            Assert.True(placed.IsSuccess, placed.Message);
            var order = (await rest.GetOrdersAsync(AlorExchange.MOEX)).Data.Single(x => x.ClientOrderId == clientId);
            Assert.Equal(AlorOrderStatus.Working, order.Status);
            // Price comes back as a double. 250.5 is exact in binary, so a plain equality check is
            // safe here.
            Assert.Equal(250.5, order.Price);

            // The order id is a string while CancelOrderAsync takes a long, hence the parse. A
            // non-numeric id would throw FormatException here.
            Assert.True((await rest.CancelOrderAsync(AlorExchange.MOEX, long.Parse(order.OrderId))).IsSuccess);
            // The cancelled order must still be listed, now with status Canceled, so the order
            // list includes finished orders as well as working ones.
            Assert.Equal(AlorOrderStatus.Canceled, (await rest.GetOrdersAsync(AlorExchange.MOEX)).Data.Single(x => x.ClientOrderId == clientId).Status);
        }

        [Fact]
        public async Task Alor_AWorkingOrderPartlyFilledReportsWhatIsLeft()
        {
            // Two accounts: the seller's order is the one watched, and the buyer's smaller order
            // trades part of it. Both tokens must be ready before either side places.
            var seller = new JwtService("alor-refresh-token", "D39011", true);
            var buyer = new JwtService("alor-refresh-token", "D39012", true);
            for (int i = 0; i < 50 && (string.IsNullOrEmpty(seller.GetJwtToken()) || string.IsNullOrEmpty(buyer.GetJwtToken())); i++)
                await Task.Delay(100);
            // The terminal gets a new GUID path under the temp folder, so no two tests share one.
            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pconD" + Guid.NewGuid().ToString("N")));
            // The seller's user-data stream is subscribed before any order exists, so every update
            // of the watched order is expected to land in terminal.QueueOrders.
            await new AlorSocketAlgo(new SocketService(seller), terminal, new Connector.QueueMessage()).SubscribeToUserDataAsync();

            string clientId = Guid.NewGuid().ToString();
            Assert.True((await new RestService(seller).PlaceOrderAsync("SBER", "TQBR", AlorSide.Sell, AlorOrderType.Limit, 3, AlorTimeInForce.goodtillcancelled, 300.05m, clientId)).IsSuccess);
            // A buy of 1 at the same 300.05 from the other account, which should fill 1 of the 3
            // on sale.
            Assert.True((await new RestService(buyer).PlaceOrderAsync("SBER", "TQBR", AlorSide.Buy, AlorOrderType.Limit, 1, AlorTimeInForce.goodtillcancelled, 300.05m, Guid.NewGuid().ToString())).IsSuccess);

            // Waits for two queue entries carrying the seller's client id: the order as placed and
            // the order after the partial fill.
            for (int i = 0; i < 50 && terminal.QueueOrders.Count(o => o.UserId == clientId) < 2; i++)
                await Task.Delay(100);
            // The order is taken as queued: 3 when working, then 3 − 1 = 2 after the buy of 1
            // matched. Updates arriving in the other order fail the test.
            Assert.Equal(new[] { 3.0, 2.0 }, terminal.QueueOrders.Where(o => o.UserId == clientId).Select(o => o.QuantityRemaining).ToArray());
        }

        [Fact]
        public async Task Alor_MinuteCandlesStopAtTheRequestedEnd()
        {
            var jwt = new JwtService("alor-refresh-token", "D39013", true);
            for (int i = 0; i < 50 && string.IsNullOrEmpty(jwt.GetJwtToken()); i++)
                await Task.Delay(100);
            var rest = new RestService(jwt);
            Assert.True((await rest.PlaceOrderAsync("SBER", "TQBR", AlorSide.Buy, AlorOrderType.Limit, 1, AlorTimeInForce.goodtillcancelled, 310m, Guid.NewGuid().ToString())).IsSuccess);

            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pconD" + Guid.NewGuid().ToString("N")));
            // The window runs from two days to one day before now. Any trade from the order placed
            // above would be dated now, after the requested end.
            var candles = await new AlorRestAlgo(rest, terminal, new Connector.QueueMessage(), true).DownloadKlinesAsync(new AvalibleInstrumentsModel { Symbol = "SBER", ClassCode = "TQBR" },
                AlorExchange.MOEX, EnumTimeFrameDownLoad.Minutes1, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow.AddDays(-1));

            // An empty Candle list means no candle past the end of the window was returned.
            Assert.Empty(candles.Candle);
        }

        [Fact]
        public async Task Tinkoff_PlacesALimitOrderAtAFractionalPriceAndCancelsIt()
        {
            // A fixed token, unlike the GUID-suffixed ones in the other Tinkoff tests. This
            // account must therefore have no open orders at the start for Assert.Single below to
            // pass.
            var rest = new TinkoffRestApi("pconD-token");
            string accountId = await rest.GetAccountId();
            // The share is found by symbol once and addressed afterwards only by its
            // InstrumentUid.
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");

            // A limit buy of 2 at the fractional price 1.37. On failure, the broker's error
            // message, if any, becomes the assertion text.
            var placed = await rest.PlaceOrderAsync(accountId, sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Limit, 2, 1.37m, Guid.NewGuid().ToString());
            Assert.True(placed.IsSuccess, placed.TinkoffError?.Message);
            var order = Assert.Single(await rest.GetOpenOrdersAsync());
            // 1.37 has no exact binary form, so the double price is compared to 6 decimal places.
            Assert.Equal(1.37, order.Price, 6);
            Assert.Equal(TinkoffDirectionRalleTia.Buy, order.Side);

            Assert.True((await rest.CancelOrderAsync(accountId, order.OrderId)).IsSuccess);
            // After the cancel the open list must be empty, so a cancelled order does not count as
            // open.
            Assert.Empty(await rest.GetOpenOrdersAsync());
        }

        [Fact]
        public async Task Tinkoff_PlacesAnOrderWithoutAClientOrderId()
        {
            // The new GUID in the token gives this test an order list of its own, so exactly one
            // open order is expected.
            var rest = new TinkoffRestApi("pconD-noid-" + Guid.NewGuid().ToString("N"));
            string accountId = await rest.GetAccountId();
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");

            // The last argument is left out, so no client order id is sent. The order must still
            // be accepted and listed.
            var placed = await rest.PlaceOrderAsync(accountId, sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Limit, 1, 1.37m);
            Assert.True(placed.IsSuccess, placed.TinkoffError?.Message);
            Assert.Single(await rest.GetOpenOrdersAsync());
        }

        [Fact]
        public async Task Tinkoff_OrderStateKeepsTheFractionalPricesOfAFill()
        {
            // The maker sells 1 at 300.05 from another account. The buy of 2 below can then fill 1
            // and stay open with 1 left.
            var maker = new TinkoffRestApi("pconD-maker-" + Guid.NewGuid().ToString("N"));
            var sber = (await maker.GetShares()).First(x => x.Symbol == "SBER");
            Assert.True((await maker.PlaceOrderAsync(await maker.GetAccountId(), sber.InstrumentUid, TinkoffDirectionRalleTia.Sell, TinkoffOrderType.Limit, 1, 300.05m, Guid.NewGuid().ToString())).IsSuccess);
            var rest = new TinkoffRestApi("pconD-state-" + Guid.NewGuid().ToString("N"));
            Assert.True((await rest.PlaceOrderAsync(await rest.GetAccountId(), sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Limit, 2, 300.05m, Guid.NewGuid().ToString())).IsSuccess);

            // Single works because the buy of 2 is only half filled and so remains open.
            var state = await rest.GetOrderStateAsync(Assert.Single(await rest.GetOpenOrdersAsync()).OrderId);
            Assert.Equal(300.05, state.AveragePrice, 6);
            // 3000.5 is ten times the 300.05 fill price. Both values are fractional and checked to
            // 6 places.
            Assert.Equal(3000.5, state.ExcecutedOrderPrice, 6);
        }

        [Fact]
        public async Task Tinkoff_UserTradeStreamGoesOnForAnInstrumentOutsideTheSymbolMap()
        {
            var token = "pconD-trades-" + Guid.NewGuid().ToString("N");
            var rest = new TinkoffRestApi(token);
            string accountId = await rest.GetAccountId();
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");
            // Built with the same token as the REST client, so the trade stream watches the
            // account the orders go to.
            var socket = new TinkoffSocketApi(token);
            // Called without await, and the reader below is discarded as well. A failure in either
            // shows only as fewer entries in got.
            socket.SubscribeToUserTradeAsync(accountId);
            // A concurrent queue, since the stream callback may run on another thread than the
            // polling loop.
            var got = new System.Collections.Concurrent.ConcurrentQueue<string>();
            _ = socket.ReadDataUserTradesStreamAsync(trade => got.Enqueue(trade.OrderId));

            // Two market buys of 1 with a null price, each expected to yield one trade on the
            // stream.
            for (int i = 0; i < 2; i++)
                Assert.True((await rest.PlaceOrderAsync(accountId, sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Market, 1, null, Guid.NewGuid().ToString())).IsSuccess);
            for (int i = 0; i < 50 && got.Count < 2; i++)
                await Task.Delay(100);
            // Exactly two: the stream must keep delivering after the first trade, not stop after
            // one.
            Assert.Equal(2, got.Count);
        }

        [Fact]
        public async Task Tinkoff_ReloadBringsAFilledOrderPerformedAndACancelledOneCancelled()
        {
            var token = "pconD-reload-" + Guid.NewGuid().ToString("N");
            var rest = new TinkoffRestApi(token);
            string accountId = await rest.GetAccountId();
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");
            // A market buy that fills, then a limit buy at 1.37 that stays open until cancelled.
            // The account history then holds one filled order and one cancelled order.
            await rest.PlaceOrderAsync(accountId, sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Market, 1, null, Guid.NewGuid().ToString());
            await rest.PlaceOrderAsync(accountId, sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Limit, 1, 1.37m, Guid.NewGuid().ToString());
            // The market order is no longer open, so the only open order is the 1.37 limit.
            Assert.True((await rest.CancelOrderAsync(accountId, Assert.Single(await rest.GetOpenOrdersAsync()).OrderId)).IsSuccess);

            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pconD" + Guid.NewGuid().ToString("N")));
            var wrapper = new TinkoffWrapper(token, new Connector.QueueMessage(), terminal, true);
            // The account id is fetched before the history reload, the order this test uses.
            await wrapper.GetAccountIdAsync();
            await wrapper.GetHistoryOrdersASync();

            // Sorted by price, the 1.37 limit comes first as Cancel and the market fill after it
            // as Performed.
            Assert.Equal(new[] { EnumOrderStatus.Cancel, EnumOrderStatus.Performed }, terminal.QueueOrders.OrderBy(o => o.Price).Select(o => o.Status).ToArray());
        }
    }
}
