using Alor.Net.Enums;
using BelbeNor;

namespace Connector.Alor.Heplers
{
    /// <summary>
    /// Maps terminal timeframes to broker candle intervals.
    /// </summary>
    public static class AlorHelper
    {
        /// <summary>
        /// Only M1, H1, D1, W1 and MN1 have a direct match; any other timeframe silently falls back
        /// to one-minute candles, so an unmapped value yields minute data rather than an error.
        /// </summary>
        public static AlorKlineInterval ConvertToAlorInterval(EnumTimeFrameDownLoad timeFrame) =>
                timeFrame switch
                {
                    EnumTimeFrameDownLoad.M1 => AlorKlineInterval.Minute,
                    EnumTimeFrameDownLoad.H1 => AlorKlineInterval.Hour,
                    EnumTimeFrameDownLoad.D1 => AlorKlineInterval.Day,
                    EnumTimeFrameDownLoad.W1 => AlorKlineInterval.Week,
                    EnumTimeFrameDownLoad.MN1 => AlorKlineInterval.Month,
                    _ => AlorKlineInterval.Minute,
                };
    }
}
