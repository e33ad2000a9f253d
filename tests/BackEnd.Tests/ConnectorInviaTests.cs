/*
 * Runs the Invia connector's services on tokens that JwtService obtains. Each test polls
 * GetJwtToken up to 50 times at 100 ms until it is non-empty, then builds a RestService, a
 * SocketService, an InviaRestAlgo or an InviaSocketAlgo on top of it. Orders on SBER, with "ITS"
 * as the second argument, carry a fresh GUID as the client order id, and each test finds its own
 * order by that id.
 */
using BelbeNor;
using Connector.Drateza;
using Connector.Drateza.Services;
using Invia.Net.Enums;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorInviaTests
    {
        [Fact]
        public async Task Invia_RefreshesTheJwtThenPlacesAndCancelsALimitOrder()
        {
            var jwt = new JwtService("invia-refresh-token", "D51002", true);
            // The token is not ready right after construction; the loop waits about five seconds
            // at most and then carries on, so the calls below fail if no token came.
            for (int i = 0; i < 50 && string.IsNullOrEmpty(jwt.GetJwtToken()); i++)
                await Task.Delay(100);
            var rest = new RestService(jwt);

            string clientId = Guid.NewGuid().ToString();
            var placed = await rest.PlaceOrderAsync("SBER", "ITS", InviaSide.Buy, InviaOrderType.Limit, 3, InviaTimeInForce.GoodTillCancelled, 250.5m, clientId);
            // placed.Message becomes the failure text if the call did not succeed.
            Assert.True(placed.IsSuccess, placed.Message);
            var order = (await rest.GetOrdersAsync(InviaExchange.Default)).Data.Single(x => x.ClientOrderId == clientId);
            Assert.Equal(InviaOrderStatus.New, order.Status);
            // 250.5 is exact in binary, so the double comparison is exact.
            Assert.Equal(250.5, order.Price);

            // OrderId is a string, and long.Parse throws if it is not numeric.
            Assert.True((await rest.CancelOrderAsync(InviaExchange.Default, long.Parse(order.OrderId))).IsSuccess);
            Assert.Equal(InviaOrderStatus.Cancelled, (await rest.GetOrdersAsync(InviaExchange.Default)).Data.Single(x => x.ClientOrderId == clientId).Status);
        }

        [Fact]
        public async Task Invia_APartlyFilledOrderStaysActiveWithWhatIsLeft()
        {
            var seller = new JwtService("invia-refresh-token", "D51011", true);
            var buyer = new JwtService("invia-refresh-token", "D51012", true);
            // Waits until both the seller's and the buyer's tokens are present.
            for (int i = 0; i < 50 && (string.IsNullOrEmpty(seller.GetJwtToken()) || string.IsNullOrEmpty(buyer.GetJwtToken())); i++)
                await Task.Delay(100);
            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pconI" + Guid.NewGuid().ToString("N")));
            // The seller's user data is subscribed before any order, so the streamed updates land
            // in terminal.
            await new InviaSocketAlgo(new SocketService(seller), terminal, new Connector.QueueMessage()).SubscribeToUserDataAsync();

            string clientId = Guid.NewGuid().ToString();
            Assert.True((await new RestService(seller).PlaceOrderAsync("SBER", "ITS", InviaSide.Sell, InviaOrderType.Limit, 3, InviaTimeInForce.GoodTillCancelled, 300.05m, clientId)).IsSuccess);
            // The buyer takes 1 of the 3 at the same price, leaving 3 - 1 = 2.
            Assert.True((await new RestService(buyer).PlaceOrderAsync("SBER", "ITS", InviaSide.Buy, InviaOrderType.Limit, 1, InviaTimeInForce.GoodTillCancelled, 300.05m, Guid.NewGuid().ToString())).IsSuccess);

            // Waits for at least two queued updates with this client id: the new order and the
            // part fill.
            for (int i = 0; i < 50 && terminal.QueueOrders.Count(o => o.UserId == clientId) < 2; i++)
                await Task.Delay(100);
            // The last of them carries the part-filled state.
            var partlyFilled = terminal.QueueOrders.Where(o => o.UserId == clientId).Last();
            Assert.Equal((EnumOrderStatus.Active, 2.0), (partlyFilled.Status, partlyFilled.QuantityRemaining));

            var reloaded = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pconI" + Guid.NewGuid().ToString("N")));
            // A second terminal, filled only by the REST load, must show the same order as still
            // Active.
            await new InviaRestAlgo(new RestService(seller), reloaded, new Connector.QueueMessage(), true).GetUserDataAsync(new List<AvalibleInstrumentsModel>());
            Assert.Equal(EnumOrderStatus.Active, reloaded.QueueOrders.Single(o => o.UserId == clientId).Status);
        }

        [Fact]
        public async Task Invia_MinuteCandlesStopAtTheRequestedEnd()
        {
            var jwt = new JwtService("invia-refresh-token", "D51003", true);
            for (int i = 0; i < 50 && string.IsNullOrEmpty(jwt.GetJwtToken()); i++)
                await Task.Delay(100);
            var rest = new RestService(jwt);
            // An order is placed first, so the account has fresh activity.
            Assert.True((await rest.PlaceOrderAsync("SBER", "ITS", InviaSide.Buy, InviaOrderType.Limit, 1, InviaTimeInForce.GoodTillCancelled, 310m, Guid.NewGuid().ToString())).IsSuccess);

            var terminal = new Adapter.TransaqConnector.TransaqConnectorClass(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pconI" + Guid.NewGuid().ToString("N")));
            // The window runs from two days ago to one day ago and ends before the order just
            // placed, so no minute candle may come back.
            var candles = await new InviaRestAlgo(rest, terminal, new Connector.QueueMessage(), true).DownloadKlinesAsync(new AvalibleInstrumentsModel { Symbol = "SBER", ClassCode = "ITS" },
                InviaExchange.Default, EnumTimeFrameDownLoad.Minutes1, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow.AddDays(-1));

            Assert.Empty(candles.Candle);
        }
    }
}
