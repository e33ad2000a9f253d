using Connector.CryptoExchanges.Freedom.Enums;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// The socket service copies Symbol and Side from the parent order, since the trades themselves
    /// do not carry them.
    /// </summary>
    public class FreedomUserTradeAlgo
    {
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Идентификатор сделки
        /// </summary>
        public long TradeId { get; set; }

        /// <summary>
        /// Цена сделки
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Количество в сделке
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Объем сделки
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Сторона сделки
        /// </summary>
        public FreedomSideAlgo Side { get; set; }

        /// <summary>
        /// Время сделки
        /// </summary>
        public DateTime Date { get; set; }
    }
}
