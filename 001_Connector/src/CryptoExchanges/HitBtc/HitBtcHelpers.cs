/*
 * Converts the terminal's time frames to HitBtc kline intervals, moves a time forward by a number
 * of those candles and shortens symbols at their first underscore; the three helpers are
 * independent of each other.
 */
using System;
using HitBtc.Net.Enums;
using System.Linq;
using Adapter.Logic;

namespace Connector.CryptoExchanges.HitBtc;
using BelbeNor;

public static class HitBtcHelpers
{
    /// <summary>
    /// Конвертация инструмента, классКод,...   по примеру bittrex с _
    /// </summary>   
    public static string CommonFormatSymbol(this string symbol)
    {
        // Split returns at least one element, so the result is the text before the first
        // underscore: "BTC_USDT" gives "BTC", and "ETHBTC" comes back unchanged.
        return symbol.Split('_').FirstOrDefault() ?? symbol;
    }


    /// <summary>
    /// Any time frame without its own case maps to one-minute klines.
    /// </summary>
    public static HitBtcKlineInterval ConvertToHitBtcInterval(EnumTimeFrameDownLoad timeFrame)
    {     
        switch (timeFrame)
        {
            case EnumTimeFrameDownLoad.Minutes1:
                return HitBtcKlineInterval.Minute1;
            case EnumTimeFrameDownLoad.Minutes5:
                return HitBtcKlineInterval.Minute5;
            case EnumTimeFrameDownLoad.Minutes15:
                return HitBtcKlineInterval.Minute15;
            case EnumTimeFrameDownLoad.Minutes30:
                return HitBtcKlineInterval.Minute30;
            case EnumTimeFrameDownLoad.Hour1:
                return HitBtcKlineInterval.Hour1;
            case EnumTimeFrameDownLoad.Hour4:
                return HitBtcKlineInterval.Hour4;
            case EnumTimeFrameDownLoad.Day:
                return HitBtcKlineInterval.Day1;
            case EnumTimeFrameDownLoad.Week:
                return HitBtcKlineInterval.Week1;
            case EnumTimeFrameDownLoad.Month:
                return HitBtcKlineInterval.Month1;
            default:
                return HitBtcKlineInterval.Minute1;
        }
    }

    /// <summary>
    /// Moves the time by limit candles of the interval. For example, Hour4 with a limit of 250 adds
    /// 1000 hours. Month1 adds calendar months, unlisted intervals count one minute per candle, and
    /// a negative limit moves backwards.
    /// </summary>
    public static DateTime AddTime(DateTime time, HitBtcKlineInterval timeFrame, int limit)
    {
        if (timeFrame == HitBtcKlineInterval.Minute1)
            return time.AddMinutes(limit);
        if (timeFrame == HitBtcKlineInterval.Minute5)
            return time.AddMinutes(5 * limit);
        if (timeFrame == HitBtcKlineInterval.Minute15)
            return time.AddMinutes(15 * limit);
        if (timeFrame == HitBtcKlineInterval.Minute30)
            return time.AddMinutes(30 * limit);
        if (timeFrame == HitBtcKlineInterval.Hour1)
            return time.AddHours(limit);
        if (timeFrame == HitBtcKlineInterval.Hour4)
            return time.AddHours(4 * limit);
        if (timeFrame == HitBtcKlineInterval.Day1)
            return time.AddDays(limit);
        if (timeFrame == HitBtcKlineInterval.Week1)
            return time.AddDays(7 * limit);
        if (timeFrame == HitBtcKlineInterval.Month1)
            return time.AddMonths(limit);
        
        return time.AddMinutes(limit);
    }
}
