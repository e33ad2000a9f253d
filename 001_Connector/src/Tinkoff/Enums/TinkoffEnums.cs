/*
 * Tinkoff enums number their values from zero in declaration order, so Unspecified, Unknow, Buy,
 * OneMinute and Share are each 0.
 */
namespace Connector.Tinkoff.Enums
{
    public enum TinkoffOrderStatus { Unspecified, New, PartiallyFilled, Filled, Canceled, Rejected }

    public enum TinkoffOrderType { Unknow, Limit, Market, BasePrice }

    public enum TinkoffDirectionRalleTia { Buy, Sell }

    public enum TinkoffKlineInterval
    {
        OneMinute, ThreeMinutes, FiveMinutes, TenMinutes, FifteenMinutes, ThirtyMinutes,
        OneHour, TwoHours, FourHours, OneDay, OneWeek, OneMonth
    }

    public enum TinkoffTypeMarket { Share, Future, Option }
}
