/*
 * Translates the connector's own timeframe and position-direction enums into Bitget.Net enums,
 * trims symbols, and moves a DateTime forward by a count of candles. A caller first picks a kline
 * interval with GetSpotKlineInterval or GetFutureKlineInterval. It can then pass that interval,
 * with a candle count, to AddSpotTime or AddFutureTime to get the end of a request window.
 * GetDirection and ToBingXSide chain to turn a position direction into a futures order side. No
 * state is shared, and the mapping methods return a fallback value for unmatched input instead of
 * throwing.
 */
using Bitget.Net.Enums;
using Connector.CryptoExchanges.Bitget.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelbeNor;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Connector.CryptoExchanges.Bitget
{
    public static class BitgetHelper
    {
        /// <summary>
        /// Returns the text before the first underscore, so "BTCUSDT_UMCBL" gives "BTCUSDT". A
        /// symbol with no underscore comes back whole, and an empty string stays empty. The symbol
        /// must not be null, because calling Split on it throws NullReferenceException.
        /// </summary>
        public static string ToFormatSymbol(this string symbol)
        {
            if (symbol.Split('_').FirstOrDefault() is not null)
            {
                return symbol.Split('_')[0];
            }

            return symbol;
        }

        /// <summary>
        /// Spot mapping has no Minutes30 branch, so Minutes30, like any other timeframe not listed,
        /// falls through to the default return.
        /// </summary>
        public static BitgetKlineInterval GetSpotKlineInterval(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
            {
                return BitgetKlineInterval.OneMinute;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
            {
                return BitgetKlineInterval.FiveMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
            {
                return BitgetKlineInterval.FifteenMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Hour1)
            {
                return BitgetKlineInterval.OneHour;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Hour4)
            {
                return BitgetKlineInterval.FourHour;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Day)
            {
                return BitgetKlineInterval.OneDay;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Week)
            {
                return BitgetKlineInterval.OneWeek;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Month)
            {
                return BitgetKlineInterval.OneMonth;
            }
            // Returns default(BitgetKlineInterval) rather than throwing, so callers get a valid
            // enum value even for an unsupported timeframe.
            return default;
        }

        /// <summary>
        /// Same mapping as the spot version, but it also maps Minutes30 to ThirtyMinutes. Unlisted
        /// timeframes return default(BitgetFuturesKlineInterval).
        /// </summary>
        public static BitgetFuturesKlineInterval GetFutureKlineInterval(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
            {
                return BitgetFuturesKlineInterval.OneMinute;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
            {
                return BitgetFuturesKlineInterval.FiveMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
            {
                return BitgetFuturesKlineInterval.FifteenMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes30)
            {
                return BitgetFuturesKlineInterval.ThirtyMinutes;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Hour1)
            {
                return BitgetFuturesKlineInterval.OneHour;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Hour4)
            {
                return BitgetFuturesKlineInterval.FourHours;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Day)
            {
                return BitgetFuturesKlineInterval.OneDay;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Week)
            {
                return BitgetFuturesKlineInterval.OneWeek;
            }
            else if (timeFrame == EnumTimeFrameDownLoad.Month)
            {
                return BitgetFuturesKlineInterval.OneMonth;
            }
            return default;
        }

        /// <summary>
        /// Returns time plus limit candles of the given interval. For example, FifteenMinutes with
        /// limit 200 from 10:00 adds 3000 minutes, giving 12:00 two days later. A negative limit
        /// moves backwards. A result outside the DateTime range makes the Add call throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime AddSpotTime(DateTime time, BitgetKlineInterval timeFrame, int limit)
        {
            if (timeFrame == BitgetKlineInterval.OneMinute)
            {
                return time.AddMinutes(limit);
            }
            if (timeFrame == BitgetKlineInterval.FiveMinutes)
            {
                return time.AddMinutes(5 * limit);
            }
            else if (timeFrame == BitgetKlineInterval.FifteenMinutes)
            {
                return time.AddMinutes(15 * limit);
            }
            else if (timeFrame == BitgetKlineInterval.ThirtyMinutes)
            {
                return time.AddMinutes(30 * limit);
            }
            else if (timeFrame == BitgetKlineInterval.OneHour)
            {
                return time.AddHours(limit);
            }
            else if (timeFrame == BitgetKlineInterval.FourHour)
            {
                return time.AddHours(4 * limit);
            }
            else if (timeFrame == BitgetKlineInterval.OneDay)
            {
                return time.AddDays(limit);
            }
            else if (timeFrame == BitgetKlineInterval.OneWeek)
            {
                return time.AddDays(7 * limit);
            }
            else if (timeFrame == BitgetKlineInterval.OneMonth)
            {
                // AddMonths steps by calendar months and clamps the day, so Jan 31 plus one month
                // gives the last day of February.
                return time.AddMonths(limit);
            }

            // An interval with no branch here is stepped as if it were one minute per candle.
            return time.AddMinutes(limit);
        }

        /// <summary>
        /// Futures counterpart of AddSpotTime with the same arithmetic, for example OneWeek with
        /// limit 3 adds 21 days. Intervals with no branch here are also stepped at one minute per
        /// candle.
        /// </summary>
        public static DateTime AddFutureTime(DateTime time, BitgetFuturesKlineInterval timeFrame, int limit)
        {
            if (timeFrame == BitgetFuturesKlineInterval.OneMinute)
            {
                return time.AddMinutes(limit);
            }
            if (timeFrame == BitgetFuturesKlineInterval.FiveMinutes)
            {
                return time.AddMinutes(5 * limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.FifteenMinutes)
            {
                return time.AddMinutes(15 * limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.ThirtyMinutes)
            {
                return time.AddMinutes(30 * limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.OneHour)
            {
                return time.AddHours(limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.FourHours)
            {
                return time.AddHours(4 * limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.OneDay)
            {
                return time.AddDays(limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.OneWeek)
            {
                return time.AddDays(7 * limit);
            }
            else if (timeFrame == BitgetFuturesKlineInterval.OneMonth)
            {
                return time.AddMonths(limit);
            }

            return time.AddMinutes(limit);
        }

        /// <summary>
        /// Maps each of the four open and close directions to the BitgetSide member with the same
        /// name. Any other value becomes OpenLong, so an unexpected direction opens a long position
        /// instead of failing.
        /// </summary>
        public static BitgetSide GetDirection(EnumDirectionPosition directionPosition)
        {
            switch (directionPosition)
            {
                case EnumDirectionPosition.OpenLong:
                    return BitgetSide.OpenLong;
                case EnumDirectionPosition.CloseLong:
                    return BitgetSide.CloseLong;
                case EnumDirectionPosition.OpenShort:
                    return BitgetSide.OpenShort;
                case EnumDirectionPosition.CloseShort:
                    return BitgetSide.CloseShort;
                default:
                    return BitgetSide.OpenLong;
            }
        }

        /// <summary>
        /// Converts a BitgetSide to the BitgetFuturesOrderSide member with the same name, covering
        /// the four open and close sides plus BuySingle and SellSingle. Any other value falls back
        /// to BuySingle.
        /// </summary>
        public static BitgetFuturesOrderSide ToBingXSide(this BitgetSide side)
        {
            switch (side)
            {
                case BitgetSide.OpenLong:
                    return BitgetFuturesOrderSide.OpenLong;
                case BitgetSide.OpenShort:
                    return BitgetFuturesOrderSide.OpenShort;
                case BitgetSide.CloseLong:
                    return BitgetFuturesOrderSide.CloseLong;
                case BitgetSide.CloseShort:
                    return BitgetFuturesOrderSide.CloseShort;
                case BitgetSide.BuySingle:
                    return BitgetFuturesOrderSide.BuySingle;
                case BitgetSide.SellSingle:
                    return BitgetFuturesOrderSide.SellSingle;
                default:
                    return BitgetFuturesOrderSide.BuySingle;
            }
        }
    }
}
