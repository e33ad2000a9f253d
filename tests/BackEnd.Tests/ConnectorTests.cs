using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Adapter.TransaqConnector;
using BelbeNor;
using Connector.CryptoExchanges.Kucoin;
using CryptoCon.Kucoin.Enums;
using Kucoin.Net.Enums;
using BelbeNor.Table.TableClass;
using Connector;
using Connector.Json;
using Connector.Models;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorTests
    {
        [Fact]
        public void QueueMessage_DeliversTextAndOrderErrorToTheTerminalsBaseMon()
        {
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001pump" + Guid.NewGuid().ToString("N")));
            string text = null;
            string[] error = null;
            var got = new CountdownEvent(2);
            terminal.BaseMon.OnSomething += (m, show) => { text = m + "|" + show; got.Signal(); };
            terminal.BaseMon.OnTransactionCallBackEvent += (m, id, isError, num) => { error = new[] { m, id, isError.ToString(), num }; got.Signal(); };

            var queue = new QueueMessage();
            queue.PostMessage("Binance: connected");
            queue.PostErrorOrderMessage(new TransactionOrderResultModel { Message = "no money", Id = "17", OrderNumber = "0" });
            var loop = queue.StartHandlingQueueAsync(terminal);

            Assert.True(got.Wait(5000));
            queue.StopHandlingQueue();
            Assert.True(loop.Wait(5000));
            Assert.Equal("Binance: connected|False", text);
            Assert.Equal(new[] { "no money", "17", "True", "0" }, error);
        }

        [Fact]
        public void TickerCache_IsOverwrittenAndReadBack_AMissingFileIsAFailureNotAThrow()
        {
            var path = Path.Combine(Path.GetTempPath(), "p001tickers" + Guid.NewGuid().ToString("N") + ".json");
            var json = new JsonClient();
            json.WriteToFile(path, new List<Securities>
            {
                new Securities { Symbol = "SBER", ClassCode = "TQBR", LotSize = 10 },
                new Securities { Symbol = "GAZP", ClassCode = "TQBR", LotSize = 10 }
            });
            Assert.True(json.WriteToFile(path, new List<Securities> { new Securities { Symbol = "LKOH", ClassCode = "TQBR", Accuracy = 1 } }).IsSuccess);

            var read = json.ReadFromFile<IEnumerable<Securities>>(path);
            Assert.True(read.IsSuccess);
            var sec = Assert.Single(read.Data);
            Assert.Equal(("LKOH", "TQBR", 1), (sec.Symbol, sec.ClassCode, sec.Accuracy));

            var missing = json.ReadFromFile<IEnumerable<Securities>>(path + ".none");
            Assert.False(missing.IsSuccess);
            Assert.Null(missing.Data);
        }

        [Fact]
        public void Kucoin_SpotTickerStream_ReachesTheTerminalsSecurities()
        {
            var terminal = new TransaqConnectorClass(Path.Combine(Path.GetTempPath(), "p001kc" + Guid.NewGuid().ToString("N")));
            var socket = new KucoinSocket(TypeMarket.Spot, new QueueMessage(), terminal, null, false, "p001kc" + Guid.NewGuid().ToString("N"), "secret", "pass");
            socket.SubscribeToInstrumentsAsync(new List<AvalibleInstrumentsModel> { new AvalibleInstrumentsModel { ShortName = "ETH-USDT", ClassCode = KucoinWrapper.SPOT } }).Wait();

            var trader = new Kucoin.Net.Clients.KucoinClient(new Kucoin.Net.Objects.KucoinClientOptions { ApiCredentials = new Kucoin.Net.Objects.KucoinApiCredentials("p001kc-trader", "s", "p") });
            Assert.True(trader.SpotApi.Trading.PlaceOrderAsync("ETH-USDT", OrderSide.Buy, NewOrderType.Market, 0.1m).Result.Success);

            Securities sec = null;
            for (var i = 0; i < 50 && sec == null; i++)
                if (!terminal.QueueSecurities.TryDequeue(out var s)) Thread.Sleep(100); else sec = (Securities)s;
            Assert.NotNull(sec);
            Assert.Equal(("ETHUSDT", KucoinWrapper.SPOT), (sec.Symbol, sec.ClassCode));
            Assert.True(sec.LastPrice > 0 && sec.Bid > 0 && sec.Offer > sec.Bid);
        }
    }
}
