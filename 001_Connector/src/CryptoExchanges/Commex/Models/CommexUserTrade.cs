using Connector.CryptoExchanges.Commex.Enums;

namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// One of the user's own fills. Side is the connector's direction enum, kept alongside the raw
    /// IsBuyer flag.
    /// </summary>
    public class CommexUserTrade
    {
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Эксклюзивный идентификатор сделки
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// идентификатор ордера
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// Идентификатор группы ордеров
        /// </summary>
        public long? OrderListId { get; set; }

        /// <summary>
        /// Цена
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Quote asset amount of the fill; null when it is not supplied.
        /// </summary>
        public double? QuoteQuantity { get; set; }

        /// <summary>
        /// Комиссия
        /// </summary>
        public double Fee { get; set; }

        /// <summary>
        /// Время добавления в базу данных
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// True when the user was the buyer in this fill.
        /// </summary>
        public bool IsBuyer { get; set; }

        /// <summary>
        /// True when the user's order was resting in the book, the maker side of the fill.
        /// </summary>
        public bool IsMaker { get; set; }

        /// <summary>
        /// Best-match flag as reported for the fill.
        /// </summary>
        public bool IsBestMatch { get; set; }

        /// <summary>
        /// сторона
        /// </summary>
        public CommexDirection Side { get; set; }
    }
}
