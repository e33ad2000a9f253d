using Connector.CryptoExchanges.Bittrex;
using CryptoCon.Bittrex.Enums;
using Xunit;

namespace BackEnd.Tests
{
    // The connectors' constructors (and their REST/socket classes) read LanguageModel (WPF), so their jobs are
    // built and joined here, not run; these tests cover the helpers on the way to the exchange.
    public class ConnectorBTests
    {
        [Fact]
        public void Bittrex_SymbolsLoseEveryHyphen_AndSpotAccountsAreLabelledSpot()
        {
            Assert.Equal("BTCUSDT", "BTC-USDT".FormatSymbolName());
            Assert.Equal("ABCUSD", "A-BC-USD".FormatSymbolName());
            Assert.Equal("Bittrex (Spot)", TypeMarket.Spot.GetClassCode());
        }
    }
}
