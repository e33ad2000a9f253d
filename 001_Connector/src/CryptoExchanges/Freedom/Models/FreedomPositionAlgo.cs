using Connector.CryptoExchanges.Freedom.Enums;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Holds one open position; its side uses the connector's own side enum.
    /// </summary>
    public class FreedomPositionAlgo
    {
        /// <summary>
        /// Инструмент
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Цена позиции
        /// </summary>
        public double EntryPrice { get; set; }

        /// <summary>
        /// Количество инструмента в позиции
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Направление позиции
        /// </summary>
        public FreedomSideAlgo Side { get; set; }
    }
}
