/*
 * Translates the program's download time-frame enum into BitMart kline intervals, strips
 * separators from symbol strings, and pushes an end time forward by a number of candles. Both
 * time-frame methods check the same ten frames and treat any other value as one minute, so their
 * results stay in step.
 */
using System;
using BitMart.BitMart.Net.Enums;
using BelbeNor;


namespace Connector.CryptoExchanges.BitMart
{
    public static class BitMartHelper
    {


 
        /// <summary>
        /// Removes every underscore and dollar sign, so "BTC_USDT" becomes "BTCUSDT".
        /// </summary>
        public static string ToFormSymbol(this string symbol)
            => symbol.Replace("_", string.Empty).Replace("$",string.Empty);

      
        /// <summary>
        /// Checks each supported frame in turn and returns at the first match; any value not listed
        /// falls through to OneMinute.
        /// </summary>
        public static BitMartKlineInterval  GetTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
                return BitMartKlineInterval.OneMinute;
            if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
                return BitMartKlineInterval.FiveMinutes;
            if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
                return BitMartKlineInterval.FifteenMinutes;
            if (timeFrame == EnumTimeFrameDownLoad.Minutes30)
                return BitMartKlineInterval.ThirtyMinutes;
            if (timeFrame == EnumTimeFrameDownLoad.Hour1)
                return BitMartKlineInterval.OneHour;
            if (timeFrame == EnumTimeFrameDownLoad.Hour2)
                return BitMartKlineInterval.TwoHour;
            if (timeFrame == EnumTimeFrameDownLoad.Hour4)
                return BitMartKlineInterval.FourHour;
            if (timeFrame == EnumTimeFrameDownLoad.Day)
                return BitMartKlineInterval.OneDay;
            if (timeFrame == EnumTimeFrameDownLoad.Week)
                return BitMartKlineInterval.OneWeek;
            if (timeFrame == EnumTimeFrameDownLoad.Month)
                return BitMartKlineInterval.OneMonth;

            return BitMartKlineInterval.OneMinute;
        }

        /// <summary>
        /// Moves endTime forward by limit candles of the given frame, for example Minutes15 with
        /// limit 100 adds 1500 minutes, which is 25 hours; a negative limit moves it backward.
        /// </summary>
        public static DateTime AddTimeToEndTime(EnumTimeFrameDownLoad timeFrame, DateTime endTime, int limit)
        {
            if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes1))
                return endTime.AddMinutes(limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes5))
                return endTime.AddMinutes(5 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes15))
                return endTime.AddMinutes(15 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Minutes30))
                return endTime.AddMinutes(30 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour1))
                return endTime.AddHours(limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour2))
                return endTime.AddHours(2 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Hour4))
                return endTime.AddHours(4 * limit);

            if (timeFrame.Equals(EnumTimeFrameDownLoad.Day))
                return endTime.AddDays(limit);

            // A week is counted as seven days, so limit 3 adds 21 days.
            if (timeFrame.Equals(EnumTimeFrameDownLoad.Week))
                return endTime.AddDays( limit*7);

            // Calendar months vary in length, and AddMonths clamps the day, so January 31 plus one
            // month lands on the last day of February.
            if (timeFrame.Equals(EnumTimeFrameDownLoad.Month))
                return endTime.AddMonths(limit);

            // Matches the one-minute default in GetTimeFrame.
            return endTime.AddMinutes(limit);
        }
    }
}
