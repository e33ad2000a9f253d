using System;
using BitMart.BitMart.Net.Enums;
using BelbeNor;


namespace Connector.CryptoExchanges.BitMart
{
    public static class BitMartHelper
    {


 
        /// <summary>
        /// Removes every "_" and "$" from the symbol, e.g. "BTC_USDT" becomes "BTCUSDT".
        /// </summary>
        public static string ToFormSymbol(string symbol)
            => symbol.Replace("_", string.Empty).Replace("$",string.Empty);

      
        /// <summary>
        /// Unmatched timeframes map to one minute rather than throwing, so a new enum value
        /// silently downloads minute candles.
        /// </summary>
        public static BitMartKlineInterval  GetTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.M1)
                return BitMartKlineInterval.OneMinute;
            if (timeFrame == EnumTimeFrameDownLoad.M5)
                return BitMartKlineInterval.FiveMinutes;
            if (timeFrame == EnumTimeFrameDownLoad.M15)
                return BitMartKlineInterval.FifteenMinutes;
            if (timeFrame == EnumTimeFrameDownLoad.M30)
                return BitMartKlineInterval.ThirtyMinutes;
            if (timeFrame == EnumTimeFrameDownLoad.H1)
                return BitMartKlineInterval.OneHour;
            if (timeFrame == EnumTimeFrameDownLoad.H2)
                return BitMartKlineInterval.TwoHour;
            if (timeFrame == EnumTimeFrameDownLoad.H4)
                return BitMartKlineInterval.FourHour;
            if (timeFrame == EnumTimeFrameDownLoad.D1)
                return BitMartKlineInterval.OneDay;
            if (timeFrame == EnumTimeFrameDownLoad.W1)
                return BitMartKlineInterval.OneWeek;
            if (timeFrame == EnumTimeFrameDownLoad.MN1)
                return BitMartKlineInterval.OneMonth;

            return BitMartKlineInterval.OneMinute;
        }

        /// <summary>
        /// Moves endTime forward by limit candles of the given timeframe, e.g. H4 with limit 100
        /// adds 400 hours. A negative limit moves it backward.
        /// </summary>
        public static DateTime AddTimeToEndTime(EnumTimeFrameDownLoad timeFrame, DateTime endTime, int limit)
        {
            if (timeFrame.Equals(EnumTimeFrameDownLoad.M1))
                return endTime.AddMinutes(limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.M5))
                return endTime.AddMinutes(5 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.M15))
                return endTime.AddMinutes(15 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.M30))
                return endTime.AddMinutes(30 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.H1))
                return endTime.AddHours(limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.H2))
                return endTime.AddHours(2 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.H4))
                return endTime.AddHours(4 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.D1))
                return endTime.AddDays(limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.W1))
                return endTime.AddDays( limit*7);

            // Months vary in length, so AddMonths is used rather than a fixed day count; adding 1
            // month to 31 January lands on the last day of February.
            if (timeFrame.Equals(EnumTimeFrameDownLoad.MN1))
                return endTime.AddMonths(limit);

            // Timeframes not matched above fall back to one-minute candles, matching the default
            // in GetTimeFrame, so the two methods stay consistent for unknown values.
            return endTime.AddMinutes(limit);
        }
    }
}
