using BelbeNor;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Свеча
    /// </summary>
    public class FreedomKline
    {

        /// <summary>
        /// Цена открытия
        /// </summary>
        public double Open { get; set; }

        /// <summary>
        /// Цена максимума
        /// </summary>
        public double High { get; set; }

        /// <summary>
        /// Цена закрытия
        /// </summary>
        public double Close { get; set; }

        /// <summary>
        /// Цена минимума
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// Объем
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Время свечи
        /// </summary>
        public DateTime Time { get; set; }
    }
}
