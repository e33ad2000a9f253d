using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Adapter.TransaqConnector;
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
    }
}
