/*
 * Maps the shared download timeframe enum onto the Alor library's candle interval enum, for use in
 * candle requests.
 */
using Alor.Net.Enums;
using BelbeNor;

namespace Connector.Alor.Heplers
{
    public static class AlorHelper
    {
        /// <summary>
        /// Only five timeframes map directly; any other value falls back to Minute instead of
        /// throwing.
        /// </summary>
        public static AlorKlineInterval ConvertToAlorInterval(EnumTimeFrameDownLoad timeFrame) =>
                timeFrame switch
                {
                    EnumTimeFrameDownLoad.Minutes1 => AlorKlineInterval.Minute,
                    EnumTimeFrameDownLoad.Hour1 => AlorKlineInterval.Hour,
                    EnumTimeFrameDownLoad.Day => AlorKlineInterval.Day,
                    EnumTimeFrameDownLoad.Week => AlorKlineInterval.Week,
                    EnumTimeFrameDownLoad.Month => AlorKlineInterval.Month,
                    _ => AlorKlineInterval.Minute,
                };
    }
}
