/*
 * Normalizes BingX symbols by dropping hyphens, maps the connector's download time frames to BingX
 * kline intervals, and shifts a time by a number of candles of a given interval. An interval
 * returned by ConvertToBingXInterval can be passed straight to AddTime, and both methods fall back
 * to one-minute candles for values they do not match. The class is static and keeps no state, so
 * calls can come in any order.
 */
using System;
using BingX.Net.Enums;
using BelbeNor;

namespace Connector.CryptoExchanges.BingX
{
    /// <summary>
    /// Helpers for working with the BingX API.
    /// </summary>
    public static class BingXHelpers
    {        
        /// <summary>
        /// Converts a financial instrument symbol to a common format.
        /// </summary>
        /// <param name="symbol">The symbol to be converted.</param>
        /// <returns>The common symbol format.</returns>
        public static string CommonFormatSymbol(this string symbol)
        {
            // Every hyphen is removed, not just the first, so "BTC-USDT" becomes "BTCUSDT"; a
            // symbol with no hyphens comes back unchanged.
            return symbol.Replace("-", string.Empty);
        }

        /// <summary>
        /// Converts a time frame to the corresponding BingX candle interval.
        /// </summary>
        /// <param name="timeFrame">The time frame to convert.</param>
        /// <returns>The BingX candle interval.</returns>
        public static BingXKlineInterval ConvertToBingXInterval(EnumTimeFrameDownLoad timeFrame)
        {
            switch (timeFrame)
            {
                case EnumTimeFrameDownLoad.Minutes1: return BingXKlineInterval.OneMinute;
                case EnumTimeFrameDownLoad.Minutes5: return BingXKlineInterval.FiveMinutes;
                case EnumTimeFrameDownLoad.Minutes15: return BingXKlineInterval.FifteenMinutes;
                case EnumTimeFrameDownLoad.Minutes30: return BingXKlineInterval.ThirtyMinutes;
                case EnumTimeFrameDownLoad.Hour1: return BingXKlineInterval.OneHour;
                case EnumTimeFrameDownLoad.Hour2: return BingXKlineInterval.TwoHours;
                case EnumTimeFrameDownLoad.Hour4: return BingXKlineInterval.FourHours;                
                case EnumTimeFrameDownLoad.Day: return BingXKlineInterval.OneDay;                
                case EnumTimeFrameDownLoad.Week: return BingXKlineInterval.OneWeek;
                case EnumTimeFrameDownLoad.Month: return BingXKlineInterval.OneMonth;
                // Any time frame without its own case here yields minute candles rather than an
                // error.
                default:
                    return BingXKlineInterval.OneMinute;
            }            
        }

        /// <summary>
        /// Moves the time by limit candles of the given interval, for example FourHours with limit
        /// 3 adds 12 hours; a negative limit moves the time backward.
        /// </summary>
        public static DateTime AddTime(DateTime time, BingXKlineInterval timeFrame, int limit)
        {
            if (timeFrame == BingXKlineInterval.OneMinute)
            {
                return time.AddMinutes(limit);
            }
            else if (timeFrame == BingXKlineInterval.FiveMinutes)
            {
                return time.AddMinutes(5 * limit);
            }
            else if (timeFrame == BingXKlineInterval.FifteenMinutes)
            {
                return time.AddMinutes(15 * limit);
            }
            else if (timeFrame == BingXKlineInterval.ThirtyMinutes)
            {
                return time.AddMinutes(30 * limit);
            }
            else if (timeFrame == BingXKlineInterval.OneHour)
            {
                return time.AddHours(limit);
            }
            else if (timeFrame == BingXKlineInterval.TwoHours)
            {
                return time.AddHours(2 * limit);
            }
            else if (timeFrame == BingXKlineInterval.FourHours)
            {
                return time.AddHours(4 * limit);
            }            
            else if (timeFrame == BingXKlineInterval.OneDay)
            {
                return time.AddDays(limit);
            }            
            else if (timeFrame == BingXKlineInterval.OneWeek)
            {
                // A week is counted as 7 days, so OneWeek with limit 2 adds 14 days.
                return time.AddDays(7 * limit);
            }
            else if (timeFrame == BingXKlineInterval.OneMonth)
            {
                // Calendar months vary in length, and AddMonths clamps the day, so January 31 plus
                // one month lands on the last day of February.
                return time.AddMonths(limit);
            }

            // Intervals matched by none of the branches above are stepped as one-minute candles,
            // the same fallback ConvertToBingXInterval uses.
            return time.AddMinutes(limit);
        }
    }
}
