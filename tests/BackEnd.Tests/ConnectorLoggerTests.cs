using System.IO;
using Connector.Logger;
using Connector.Logger.Models;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorLoggerTests
    {
        [Fact]
        public void WriteLog_Stop_WritesFormattedLineToTheLogFile()
        {
            var time = new DateTime(2024, 3, 5, 14, 7, 9, 123);
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionTime = time, ExchangeName = "Binance", ActionName = "Connect", Message = "ok"
            });
            ConnectorLogger.Stop();

            // On Linux the code's Windows path is a file name in the working folder.
            var path = File.Exists(@"C:\ExchangeLogs\connectorLogs.txt")
                ? @"C:\ExchangeLogs\connectorLogs.txt"
                : Path.Combine(@"C:\ExchangeLogs", "connectorLogs.txt");
            var last = File.ReadAllLines(path).Last();
            Assert.Equal("Binance: Connect |    05.03.2024 14:07:09.123 ok", last);
            Assert.Throws<InvalidOperationException>(() => ConnectorLogger.WriteLog(new MessageModel()));
        }
    }
}
