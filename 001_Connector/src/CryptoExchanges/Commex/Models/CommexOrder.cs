using Commex.Net.Enums;
using Connector.CryptoExchanges.Commex.Enums;

namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// Order snapshot. Side uses the connector's own direction enum, not the library's order side.
    /// </summary>
    public class CommexOrder
    {
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// clientOrderId
        /// </summary>
        public string ClientOrderId { get; set; } = string.Empty;

        /// <summary>
        /// Order id
        /// </summary>
        public string OrderId { get; set; } = string.Empty;

        /// <summary>
        /// сторона
        /// </summary>
        public CommexDirection Side { get; set; }

        /// <summary>
        /// price
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Quantity not yet filled. Quantity holds the original order size.
        /// </summary>
        public double QuantityRemaining { get; set; }

        /// <summary>
        /// Оригинальное количество
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Time the order was created.
        /// </summary>
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// состояние ордера
        /// </summary>
        public CommexOrderStatus Status { get; set; }
    }
}
