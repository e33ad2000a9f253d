using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;
using BelbeNor;
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;
using Bybit.Net.Objects;
using Connector;
using Connector.CryptoExchanges.Bybit;
using CryptoExchange.Net.Authentication;
using Xunit;

namespace BackEnd.Tests
{
    // BybitConnector's constructor reads LanguageModel (WPF), so the jobs run here through its REST and socket classes against the stand-in exchange.
    public class ConnectorBybitTests
    {
        [Fact]
        public async System.Threading.Tasks.Task Bybit_SpotLimitOrderIsPlacedListedAndCancelled()
        {
            // The key identifies the account. The last argument selects the spot market.
            var rest = new BybitRest(new BybitClientOptions { ApiCredentials = new ApiCredentials("bybit-test-key", "secret") }, new QueueMessage(), "Spot");

            await rest.PlaceOrderAsync("BTCUSDT", OrderSideV5.Buy, NewOrderTypeV5.Limit, 0.001m, 30000m, TimeInForce.GoodTillCanceled, "cid-1");
            // Single fails if "cid-1" matches no order or several, so the client id must not
            // repeat within the account.
            var open = (await rest.GetOrdersAsync()).Single(x => x.ClientOrderId == "cid-1");
            Assert.Equal(30000m, open.Price);

            await rest.CancelOrderAsync("BTCUSDT", open.OrderId);
            // A cancelled order is expected to drop out of GetOrdersAsync entirely rather than
            // stay with another status.
            Assert.DoesNotContain(await rest.GetOrdersAsync(), x => x.ClientOrderId == "cid-1");
        }

        [Fact]
        public async System.Threading.Tasks.Task Bybit_SpotBookReachesTheGlassBuffer()
        {
            var socket = new BybitSocket(new QueueMessage(), null);
            var models = new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { Symbol = "ETHUSDT", ClassCode = BybitWrapper.SPOT } };
            // The socket subscribes before the order is placed, so the book change the order
            // causes reaches the buffer.
            await socket.SubcribeToGlasses(models, 25);

            var rest = new BybitRest(new BybitClientOptions { ApiCredentials = new ApiCredentials("bybit-book-key", "secret") }, new QueueMessage(), "Spot");
            await rest.PlaceOrderAsync("ETHUSDT", OrderSideV5.Buy, NewOrderTypeV5.Limit, 0.01m, 1000m, TimeInForce.GoodTillCanceled, "cid-2");

            // ReceiveAsync with a timeout throws TimeoutException if no book arrives within 5 s.
            var glass = await socket.BufferSpotGlass.ReceiveAsync(System.TimeSpan.FromSeconds(5));
            Assert.Equal("ETHUSDT", glass.Symbol);
            // Both sides must carry entries, not just the side of the new bid.
            Assert.NotEmpty(glass.DictionaryUpdateBidGlass);
            Assert.NotEmpty(glass.DictionaryUpdateAskGlass);
            await socket.UnsubscribeAllAsync();
        }
    }
}
