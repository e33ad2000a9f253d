using System.Linq;
using Bitmex.Net.Enums;
using Connector.CryptoExchanges.Freedom.Models;
using Freedom.Net.Enums;
using BelbeNor;
using Xunit;

namespace BackEnd.Tests
{
    public class ConnectorCTests
    {
        [Fact]
        public void Bitmex_loads_instruments_of_both_markets_from_the_exchange()
        {
            var result = new Connector.CryptoExchanges.Bitmex.Services.RestPublicService().GetTickersAsync().GetAwaiter().GetResult();

            Assert.True(result.IsSuccess);
            Assert.Contains(result.Data, x => x.BaseAsset == "XBT" && x.SymbolType == BitmexSymbolType.Spot);
            Assert.Contains(result.Data, x => x.BaseAsset == "XBT" && x.SymbolType == BitmexSymbolType.Perpetual);
        }

        [Fact]
        public void Freedom_candle_history_asks_for_the_chosen_timeframe()
        {
            Assert.Equal(FreedomKlineInterval.OneHour, EnumTimeFrameDownLoad.Hour1.ConvertToFreedomInterval());
            Assert.Equal(FreedomKlineInterval.OneDay, EnumTimeFrameDownLoad.Day.ConvertToFreedomInterval());
        }
    }
}
