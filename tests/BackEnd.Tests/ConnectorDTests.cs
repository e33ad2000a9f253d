using Connector.Tinkoff;
using Connector.Tinkoff.Enums;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorDTests
    {
        [Fact]
        public async Task Tinkoff_PlacesALimitOrderAtAFractionalPriceAndCancelsIt()
        {
            var rest = new TinkoffRestApi("pconD-token");
            string accountId = await rest.GetAccountId();
            var sber = (await rest.GetShares()).First(x => x.Symbol == "SBER");

            var placed = await rest.PlaceOrderAsync(accountId, sber.InstrumentUid, TinkoffDirectionRalleTia.Buy, TinkoffOrderType.Limit, 2, 1.37m, Guid.NewGuid().ToString());
            Assert.True(placed.IsSuccess, placed.TinkoffError?.Message);
            var order = Assert.Single(await rest.GetOpenOrdersAsync());
            Assert.Equal(1.37, order.Price, 6);
            Assert.Equal(TinkoffDirectionRalleTia.Buy, order.Side);

            Assert.True((await rest.CancelOrderAsync(accountId, order.OrderId)).IsSuccess);
            Assert.Empty(await rest.GetOpenOrdersAsync());
        }
    }
}
