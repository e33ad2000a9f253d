/*
 * Extension methods that translate between the Tinkoff Invest API enums, the connector's own
 * Tinkoff enums and the program's EnumOrderStatus and EnumTimeFrameDownLoad. Order status passes
 * from the API report status to TinkoffOrderStatus and then to EnumOrderStatus. Candle intervals
 * convert both ways between CandleInterval and TinkoffKlineInterval, and from
 * EnumTimeFrameDownLoad into TinkoffKlineInterval. Each method is a plain switch with a fallback
 * for unlisted values, so none of them throws. GetMaxDaysRequestCandle turns an interval into the
 * number of days this code allows one candle request to span.
 */
using Connector.Tinkoff.Enums;
using BelbeNor;
using Tinkoff.InvestApi.V1;

namespace Connector.Tinkoff.Helpers
{
    public static class TinkoffHelper
    {
        /// <summary>
        /// Unlisted report statuses fall to Unspecified, which GetOrderStatusAlgo then reads as
        /// Pending rather than as an error.
        /// </summary>
        public static TinkoffOrderStatus GetOrderStatus(this OrderExecutionReportStatus status)
        {
            switch (status)
            {
                case OrderExecutionReportStatus.ExecutionReportStatusFill:
                    return TinkoffOrderStatus.Filled;
                case OrderExecutionReportStatus.ExecutionReportStatusRejected:
                    return TinkoffOrderStatus.Rejected;
                case OrderExecutionReportStatus.ExecutionReportStatusCancelled:
                    return TinkoffOrderStatus.Canceled;
                case OrderExecutionReportStatus.ExecutionReportStatusNew:
                    return TinkoffOrderStatus.New;
                case OrderExecutionReportStatus.ExecutionReportStatusPartiallyfill:
                    return TinkoffOrderStatus.PartiallyFilled;
                default:
                    return TinkoffOrderStatus.Unspecified;
            }
        }

        /// <summary>
        /// Both the API's Unspecified and any unlisted order type become Unknow; Bestprice maps to
        /// BasePrice.
        /// </summary>
        public static TinkoffOrderType GetOrderType(this OrderType orderType)
        {
            switch (orderType)
            {
                case OrderType.Unspecified:
                    return TinkoffOrderType.Unknow;
                case OrderType.Limit:
                    return TinkoffOrderType.Limit;
                case OrderType.Market:
                    return TinkoffOrderType.Market;
                case OrderType.Bestprice:
                    return TinkoffOrderType.BasePrice;
                default:
                    return TinkoffOrderType.Unknow;
            }
        }

        /// <summary>
        /// New, PartiallyFilled and Unspecified all collapse to Pending, so an order that is partly
        /// filled or of unknown state still counts as open to the caller. Unknown comes back only
        /// for a value outside the declared members, such as an integer cast into the enum.
        /// </summary>
        public static EnumOrderStatus GetOrderStatusAlgo(this TinkoffOrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case TinkoffOrderStatus.Filled:
                    return EnumOrderStatus.Performed;
                case TinkoffOrderStatus.Canceled:
                    return EnumOrderStatus.Cancel;
                case TinkoffOrderStatus.New:
                    return EnumOrderStatus.Pending;
                case TinkoffOrderStatus.PartiallyFilled:
                    return EnumOrderStatus.Pending;
                case TinkoffOrderStatus.Rejected:
                    return EnumOrderStatus.Rejected;
                case TinkoffOrderStatus.Unspecified:
                    return EnumOrderStatus.Pending;
                default:
                    return EnumOrderStatus.Unknown;
            }
        }

        /// <summary>
        /// Inverse of ConvertToCandleInterval for the twelve listed intervals, so converting one
        /// way and back returns the same value; any other CandleInterval becomes OneMinute instead
        /// of failing.
        /// </summary>
        public static TinkoffKlineInterval ConvertToTinkoffKlineInterval(this CandleInterval interval)
        {
            switch (interval)
            {
                case CandleInterval._1Min:
                    return TinkoffKlineInterval.OneMinute;
                case CandleInterval._5Min:
                    return TinkoffKlineInterval.FiveMinutes;
                case CandleInterval._15Min:
                    return TinkoffKlineInterval.FifteenMinutes;
                case CandleInterval.Hour:
                    return TinkoffKlineInterval.OneHour;
                case CandleInterval.Day:
                    return TinkoffKlineInterval.OneDay;
                case CandleInterval._3Min:
                    return TinkoffKlineInterval.ThreeMinutes;
                case CandleInterval._10Min:
                    return TinkoffKlineInterval.TenMinutes;
                case CandleInterval._30Min:
                    return TinkoffKlineInterval.ThirtyMinutes;
                case CandleInterval._2Hour:
                    return TinkoffKlineInterval.TwoHours;
                case CandleInterval._4Hour:
                    return TinkoffKlineInterval.FourHours;
                case CandleInterval.Week:
                    return TinkoffKlineInterval.OneWeek;
                case CandleInterval.Month:
                    return TinkoffKlineInterval.OneMonth;
                default:
                    return TinkoffKlineInterval.OneMinute;
            }
        }

        /// <summary>
        /// Any value outside the twelve cases becomes the one-minute candle, matching the fallback
        /// of ConvertToTinkoffKlineInterval.
        /// </summary>
        public static CandleInterval ConvertToCandleInterval(this TinkoffKlineInterval interval)
        {
            switch (interval)
            {
                case TinkoffKlineInterval.OneMinute:
                    return CandleInterval._1Min;
                case TinkoffKlineInterval.ThreeMinutes:
                    return CandleInterval._3Min;
                case TinkoffKlineInterval.TenMinutes:
                    return CandleInterval._10Min;
                case TinkoffKlineInterval.FiveMinutes:
                    return CandleInterval._5Min;
                case TinkoffKlineInterval.FifteenMinutes:
                    return CandleInterval._15Min;
                case TinkoffKlineInterval.ThirtyMinutes:
                    return CandleInterval._30Min;
                case TinkoffKlineInterval.OneHour:
                    return CandleInterval.Hour;
                case TinkoffKlineInterval.TwoHours:
                    return CandleInterval._2Hour;
                case TinkoffKlineInterval.FourHours:
                    return CandleInterval._4Hour;
                case TinkoffKlineInterval.OneDay:
                    return CandleInterval.Day;
                case TinkoffKlineInterval.OneWeek:
                    return CandleInterval.Week;
                case TinkoffKlineInterval.OneMonth:
                    return CandleInterval.Month;
                default:
                    return CandleInterval._1Min;
            }
        }


        /// <summary>
        /// Only the eleven listed time frames have a match; every other EnumTimeFrameDownLoad value
        /// is requested as one-minute candles.
        /// </summary>
        public static TinkoffKlineInterval ConvertFromRalleTiaInterval(this EnumTimeFrameDownLoad interval)
        {
            switch (interval)
            {
                case EnumTimeFrameDownLoad.Minutes1:
                    return TinkoffKlineInterval.OneMinute;
                case EnumTimeFrameDownLoad.Minutes5:
                    return TinkoffKlineInterval.FiveMinutes;
                case EnumTimeFrameDownLoad.Minutes10:
                    return TinkoffKlineInterval.TenMinutes;
                case EnumTimeFrameDownLoad.Minutes15:
                    return TinkoffKlineInterval.FifteenMinutes;
                case EnumTimeFrameDownLoad.Minutes30:
                    return TinkoffKlineInterval.ThirtyMinutes;
                case EnumTimeFrameDownLoad.Hour1:
                    return TinkoffKlineInterval.OneHour;
                case EnumTimeFrameDownLoad.Hour2:
                    return TinkoffKlineInterval.TwoHours;
                case EnumTimeFrameDownLoad.Hour4:
                    return TinkoffKlineInterval.FourHours;
                case EnumTimeFrameDownLoad.Day:
                    return TinkoffKlineInterval.OneDay;
                case EnumTimeFrameDownLoad.Week:
                    return TinkoffKlineInterval.OneWeek;
                case EnumTimeFrameDownLoad.Month:
                    return TinkoffKlineInterval.OneMonth;
                default:
                    return TinkoffKlineInterval.OneMinute;
            }
        }

        /// <summary>
        /// Days this code allots to one candle request at each interval: one day for every interval
        /// up to fifteen minutes, two for thirty minutes, seven for an hour, thirty for two and
        /// four hours, 360 for a day, 720 for a week and 3600 for a month. A caller splitting a
        /// 10-day range of OneHour candles by this limit needs two requests, 7 days and then 3.
        /// </summary>
        public static int GetMaxDaysRequestCandle(this TinkoffKlineInterval candle)
        {
            switch (candle)
            {
                case TinkoffKlineInterval.OneMinute:
                    return 1;
                case TinkoffKlineInterval.ThreeMinutes:
                    return 1;
                case TinkoffKlineInterval.TenMinutes:
                    return 1;
                case TinkoffKlineInterval.FiveMinutes:
                    return 1;
                case TinkoffKlineInterval.FifteenMinutes:
                    return 1;
                case TinkoffKlineInterval.ThirtyMinutes:
                    return 2;
                case TinkoffKlineInterval.OneHour:
                    return 7;
                case TinkoffKlineInterval.TwoHours:
                    return 30;
                case TinkoffKlineInterval.FourHours:
                    return 30;
                case TinkoffKlineInterval.OneDay:
                    return 360;
                case TinkoffKlineInterval.OneWeek:
                    return 720;
                case TinkoffKlineInterval.OneMonth:
                    return 3600;
                // Unlisted intervals get the smallest window, one day.
                default:
                    return 1;
            }
        }
    }
}
