using Connector.CryptoExchanges.Freedom.Enums;

namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// The socket service never sets Side, so it keeps its default. Price and TradeTime may come
    /// from the last-trade cache; Amount is 0 when the message carries no trade.
    /// </summary>
    public class FreedomTrade
    {
        /// <summary>
        /// Инструмент
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Цена
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// Направление сделки
        /// </summary>
        public FreedomSideAlgo Side { get; set; }

        /// <summary>
        /// Лучшая цена продажи
        /// </summary>
        public double BestAsk { get; set; }

        /// <summary>
        /// Лучшая цена покупки
        /// </summary>
        public double BestBid { get; set; }

        /// <summary>
        /// Средневзвешенная цена покупки
        /// </summary>
        public double WpBuy { get; set; }

        /// <summary>
        /// Средневзвешенная цена продажи
        /// </summary>
        public double WpSell { get; set; }

        /// <summary>
        /// Дата
        /// </summary>
        public DateTime TradeTime { get; set; }
    }
}
