/*
 * Extension methods that turn raw exchange values into connector types: a count of Unix seconds
 * becomes a UTC DateTime, and a download time frame becomes the socket library's candle interval.
 */
using Connector.CryptoExchanges.Freedom.Enums;
using Freedom.Net.Enums;
using Newtonsoft.Json;
using BelbeNor;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Статический класс для преобразования данных
    /// </summary>
    public static class FreedomHelpers
    {
        /// <summary>
        /// Конвертировать из секунд в дату
        /// </summary>
        /// <param name="date">Дата</param>
        /// <returns> Дата </returns>
        public static DateTime ConvertFromSeconds(this int date)
        {
            // The count starts at the Unix epoch in UTC, so the result has Kind Utc. An input of
            // 60 gives one minute past the epoch, and a negative input gives a time before it.
            DateTime dtDateTime = new(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

            dtDateTime = dtDateTime.AddSeconds(date);

            return dtDateTime;
        }

        /// <summary>
        /// Any time frame that is not listed falls back to one-minute candles instead of throwing.
        /// </summary>
        public static FreedomKlineInterval ConvertToFreedomInterval(this EnumTimeFrameDownLoad timeFrame) => timeFrame switch
        {
            EnumTimeFrameDownLoad.Minutes1 => FreedomKlineInterval.OneMinutes,
            EnumTimeFrameDownLoad.Minutes5 => FreedomKlineInterval.FiveMinutes,
            EnumTimeFrameDownLoad.Hour1 => FreedomKlineInterval.OneHour,
            EnumTimeFrameDownLoad.Day => FreedomKlineInterval.OneDay,
            EnumTimeFrameDownLoad.Week => FreedomKlineInterval.SevenDays,
            _ => FreedomKlineInterval.OneMinutes,
        };
    }
}
