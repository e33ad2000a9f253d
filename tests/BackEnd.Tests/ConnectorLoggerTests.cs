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
            // Stop ends the process-wide logger for good: it runs in a domain of its own, so the connector tests after it still log,
            // and in a folder of its own, since on Linux the code's Windows path is a file name in the working folder.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid().ToString("N"))).FullName;
            var domain = AppDomain.CreateDomain("logger", null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(ConnectorLoggerTests).Assembly.Location) });
            try
            {
                domain.SetData("folder", folder);
                domain.DoCallBack(WriteAndStop);
                Assert.True((bool)domain.GetData("throwsAfterStop"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            var last = File.ReadAllLines(Path.Combine(folder, @"C:\ExchangeLogs\connectorLogs.txt")).Last();
            Assert.Equal("Binance: Connect |    05.03.2024 14:07:09.123 ok", last);
        }

        private static void WriteAndStop()
        {
            var before = Environment.CurrentDirectory;
            Environment.CurrentDirectory = (string)AppDomain.CurrentDomain.GetData("folder");
            try
            {
                ConnectorLogger.WriteLog(new MessageModel
                {
                    ActionTime = new DateTime(2024, 3, 5, 14, 7, 9, 123), ExchangeName = "Binance", ActionName = "Connect", Message = "ok"
                });
                ConnectorLogger.Stop();
            }
            finally
            {
                Environment.CurrentDirectory = before;
            }
            try { ConnectorLogger.WriteLog(new MessageModel()); AppDomain.CurrentDomain.SetData("throwsAfterStop", false); }
            catch (InvalidOperationException) { AppDomain.CurrentDomain.SetData("throwsAfterStop", true); }
        }
    }
}
