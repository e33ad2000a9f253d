/*
 * Static helpers for the Phemex connector: they strip a leading 's' from symbols, convert Unix
 * seconds to a UTC DateTime, map the app's download timeframe enum to a Phemex kline interval, and
 * move a time forward by a number of those intervals. ConvertToPhemexInterval and AddTime use the
 * same interval set, so the output of one can go straight into the other.
 */
using System;

namespace Connector.CryptoExchanges.Phemex
{
    public static class PhemexHelpers
    {
        /// <summary>
        /// Removes only a first character that is lowercase 's', so "sBTCUSDT" becomes "BTCUSDT"
        /// and other symbols come back unchanged; an empty string throws on symbol[0].
        /// </summary>
        public static string CommonFormatSymbol(this string symbol)
        {
            if (symbol[0] == 's')
                return symbol.Remove(0, 1);

            return symbol;
        }

        /// <summary>
        /// Reads the value as seconds, not milliseconds: 86400 gives 1970-01-02 00:00 UTC.
        /// </summary>
        public static DateTime UnixTimeToDateTime(this long date)
        {
            DateTime dtDateTime = new(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds(date);
            return dtDateTime;
        }

#pragma warning disable CA1822 // Пометьте члены как статические

        /// <summary>
        /// Any value without a case, including future enum members, falls to default and becomes
        /// OneMinute rather than throwing.
        /// </summary>
        public static Phemes.Net.Enums.PhemexKlineInterval ConvertToPhemexInterval(BelbeNor.EnumTimeFrameDownLoad timeFrame)
        {
            switch (timeFrame)
            {
                case BelbeNor.EnumTimeFrameDownLoad.Minutes1:
                    return Phemes.Net.Enums.PhemexKlineInterval.OneMinute;
                case BelbeNor.EnumTimeFrameDownLoad.Minutes5:
                    return Phemes.Net.Enums.PhemexKlineInterval.FiveMinutes;
                case BelbeNor.EnumTimeFrameDownLoad.Minutes15:
                    return Phemes.Net.Enums.PhemexKlineInterval.FifteenMinutes;
                case BelbeNor.EnumTimeFrameDownLoad.Minutes30:
                    return Phemes.Net.Enums.PhemexKlineInterval.ThirtyMinutes;
                case BelbeNor.EnumTimeFrameDownLoad.Hour1:
                    return Phemes.Net.Enums.PhemexKlineInterval.OneHour;
                case BelbeNor.EnumTimeFrameDownLoad.Hour4:
                    return Phemes.Net.Enums.PhemexKlineInterval.FourHours;
                case BelbeNor.EnumTimeFrameDownLoad.Day:
                    return Phemes.Net.Enums.PhemexKlineInterval.OneDay;
                case BelbeNor.EnumTimeFrameDownLoad.Week:
                    return Phemes.Net.Enums.PhemexKlineInterval.OneWeek;
                case BelbeNor.EnumTimeFrameDownLoad.Month:
                    return Phemes.Net.Enums.PhemexKlineInterval.OneMonth;
                default:
                    return Phemes.Net.Enums.PhemexKlineInterval.OneMinute;
            }
        }

#pragma warning restore

        /// <summary>
        /// Returns time plus limit intervals: FourHours with limit 3 adds 12 hours, and a negative
        /// limit moves backward. An unmatched interval steps one minute each, the same fallback as
        /// ConvertToPhemexInterval.
        /// </summary>
        public static DateTime AddTime(DateTime time, Phemes.Net.Enums.PhemexKlineInterval timeFrame, int limit)
        {
            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.OneMinute)
                return time.AddMinutes(1 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.FiveMinutes)
                return time.AddMinutes(5 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.FifteenMinutes)
                return time.AddMinutes(15 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.ThirtyMinutes)
                return time.AddMinutes(30 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.OneHour)
                return time.AddHours(1 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.FourHours)
                return time.AddHours(4 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.OneDay)
                return time.AddDays(1 * limit);

            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.OneWeek)
                return time.AddDays(7 * limit);

            // Months are calendar months, so their length varies, and AddMonths clamps the day:
            // Jan 31 plus one month lands on the last day of February.
            if (timeFrame == Phemes.Net.Enums.PhemexKlineInterval.OneMonth)
                return time.AddMonths(1 * limit);

            return time.AddMinutes(1 * limit);
        }
    }
}
