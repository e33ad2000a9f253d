/*
 * Maps the application's download time frames onto Bitmex kline intervals, and moves a timestamp
 * forward by a given number of candles of such an interval.
 */
using System;
using Bitmex.Net.Enums;
using BelbeNor;

namespace Connector.CryptoExchanges.Bitmex
{
    public static class BitmexHelpers
    {
        public static BitmexKlineInterval ConvertToBitmexInterval(EnumTimeFrameDownLoad timeFrame)
        {
            switch (timeFrame)
            {
                case EnumTimeFrameDownLoad.Minutes1: return BitmexKlineInterval.OneMinute;
                case EnumTimeFrameDownLoad.Minutes5: return BitmexKlineInterval.FiveMinutes;
                case EnumTimeFrameDownLoad.Hour1: return BitmexKlineInterval.OneHour;
                case EnumTimeFrameDownLoad.Day: return BitmexKlineInterval.OneDay;
                // Any time frame without its own case falls back to one-minute candles.
                default: return BitmexKlineInterval.OneMinute;
            }            
        }
        /// <summary>
        /// Shifts time by limit candles of the interval. For example, FiveMinutes with limit 100
        /// adds 500 minutes. Intervals not listed step one minute per candle, in line with the
        /// fallback above. A negative limit moves the time backward.
        /// </summary>
        public static DateTime AddTime(DateTime time, BitmexKlineInterval timeFrame, int limit)
        {
            if (timeFrame == BitmexKlineInterval.OneMinute)
            { return time.AddMinutes(limit); }
            else if (timeFrame == BitmexKlineInterval.FiveMinutes)
            { return time.AddMinutes(limit * 5); }
            else if (timeFrame == BitmexKlineInterval.OneHour)
            { return time.AddHours(limit); }
            else if (timeFrame == BitmexKlineInterval.OneDay)
            { return time.AddDays(limit); }
            else
            { return time.AddMinutes(limit); }
        }
    }
}
