/*
 * Turns the application's download timeframe into a Commex kline interval and works out how far a
 * candle request may reach from a start time. A caller converts the timeframe first, then passes
 * that interval, a start time and a candle count to AddTime to get the window's end. No state is
 * kept between calls.
 */
using System;
using Commex.Net.Enums;
using BelbeNor;

namespace Connector.CryptoExchanges.Commex
{
    public static class CommexHelper
    {
        /// <summary>
        /// Any timeframe not listed, including values outside the enum, falls back to one-minute
        /// candles.
        /// </summary>
        public static CommexKlineInterval ConvertToCommexInterval(EnumTimeFrameDownLoad timeFrame)
        {
            return timeFrame switch
            {
                EnumTimeFrameDownLoad.Minutes1 => CommexKlineInterval.Min1,
                EnumTimeFrameDownLoad.Minutes5 => CommexKlineInterval.Min5,
                EnumTimeFrameDownLoad.Minutes15 => CommexKlineInterval.Min15,
                EnumTimeFrameDownLoad.Minutes30 => CommexKlineInterval.Min30,
                EnumTimeFrameDownLoad.Hour1 => CommexKlineInterval.Hour1,
                EnumTimeFrameDownLoad.Hour2 => CommexKlineInterval.Hour2,
                EnumTimeFrameDownLoad.Hour4 => CommexKlineInterval.Hour4,
                EnumTimeFrameDownLoad.Day => CommexKlineInterval.Day1,
                EnumTimeFrameDownLoad.Week => CommexKlineInterval.Week1,
                EnumTimeFrameDownLoad.Month => CommexKlineInterval.Month1,
                _ => CommexKlineInterval.Min1
            };
        }

        /// <summary>
        /// Returns time plus limit candles of the given interval, but never more than seven days
        /// later. For example, Hour1 with limit 100 gives 100 hours (about 4.2 days), so time plus
        /// 100 hours is returned. Min5 with limit 3000 gives 15000 minutes (about 10.4 days), so
        /// time plus 7 days is returned. A limit of 0 returns time unchanged.
        /// </summary>
        public static DateTime AddTime(DateTime time, CommexKlineInterval timeFrame, int limit)
        {
            switch (timeFrame)
            {
                case CommexKlineInterval.Min1:
                    return time.AddMinutes(limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddMinutes(limit)
                        : time.AddDays(7);
                case CommexKlineInterval.Min5:
                    return time.AddMinutes(5 * limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddMinutes(5 * limit)
                        : time.AddDays(7);
                case CommexKlineInterval.Min15:
                    return time.AddMinutes(15 * limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddMinutes(15 * limit)
                        : time.AddDays(7);
                case CommexKlineInterval.Min30:
                    return time.AddMinutes(30 * limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddMinutes(30 * limit)
                        : time.AddDays(7);
                case CommexKlineInterval.Hour1:
                    return time.AddHours(limit) - time <= TimeSpan.FromDays(7) ? time.AddHours(limit) : time.AddDays(7);
                case CommexKlineInterval.Hour2:
                    return time.AddHours(2 * limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddHours(2 * limit)
                        : time.AddDays(7);
                case CommexKlineInterval.Hour4:
                    return time.AddHours(4 * limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddHours(4 * limit)
                        : time.AddDays(7);
                // With daily candles, any limit above 7 is capped; limit 10 yields time plus 7
                // days.
                case CommexKlineInterval.Day1:
                    return time.AddDays(limit) - time <= TimeSpan.FromDays(7) ? time.AddDays(limit) : time.AddDays(7);
                // Limit 1 gives exactly seven days, which passes because the check is inclusive;
                // limit 2 or more is capped at seven days.
                case CommexKlineInterval.Week1:
                    return time.AddDays(7 * limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddDays(7 * limit)
                        : time.AddDays(7);
                // A calendar month is at least 28 days, so any positive limit ends at time plus 7
                // days.
                case CommexKlineInterval.Month1:
                    return time.AddMonths(limit) - time <= TimeSpan.FromDays(7) ? time.AddMonths(limit) : time.AddDays(7);
                // Treated like Min1, matching the fallback in ConvertToCommexInterval.
                default:
                    return time.AddMinutes(limit) - time <= TimeSpan.FromDays(7)
                        ? time.AddMinutes(limit)
                        : time.AddDays(7);
            }
        }
         
    }
}
