using Connector.CryptoExchanges.Commex.Enums;

namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// сделка
    /// </summary>
    public class CommexTrade
    {
        /// <summary>
        /// сторона
        /// </summary>
        public CommexDirection Side { get; set; }

        /// <summary>
        /// Price
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime TradeTime { get; set; }
    }
}
