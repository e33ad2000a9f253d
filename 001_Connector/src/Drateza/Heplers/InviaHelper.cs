/*
 * Maps the download time-frame enum onto the Invia library's kline interval enum, with one case
 * for each supported frame.
 */
using Invia.Net.Enums;
using BelbeNor;

namespace Connector.Drateza.Heplers;

public static class InviaHelper
{
    public static InviaKlineInterval ConvertToInviaInterval(EnumTimeFrameDownLoad timeFrame)
    {
        // Any frame without its own arm, including an out-of-range cast value, becomes OneMinute
        // instead of throwing.
        return timeFrame switch
        {
            EnumTimeFrameDownLoad.Minutes1 => InviaKlineInterval.OneMinute,
            EnumTimeFrameDownLoad.Hour1 => InviaKlineInterval.OneHour,
            EnumTimeFrameDownLoad.Day => InviaKlineInterval.OneDay,
            EnumTimeFrameDownLoad.Week => InviaKlineInterval.OneWeek,
            EnumTimeFrameDownLoad.Month => InviaKlineInterval.OneMonth,
            _ => InviaKlineInterval.OneMinute
        };
    }
}
