using System;

namespace Connector.Tinkoff.Models
{
    /// <summary>
    /// One candle as returned by the broker. Candles with zero Volume are dropped during download,
    /// and Time is compared against the requested end date.
    /// </summary>
    public class TinkoffKlineModel
    {
        /// <summary>
        /// Цена открытия цены в свечке
        /// </summary>
        public double Open { get; set; }

        /// <summary>
        /// Высокая цена в свечке
        /// </summary>
        public double High { get; set; }

        /// <summary>
        /// Цена закрытия цены в свечке
        /// </summary>
        public double Close { get; set; }

        /// <summary>
        /// Низкая цена в свечке
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// Обьем 
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Время начала свечи
        /// </summary>
        public DateTime Time { get; set; }
    }
}
