namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// One price level, with price and quantity converted to double.
    /// </summary>
    public class CommexOrderBookEntry
    {
        /// <summary>
        /// Цена
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Количество
        /// </summary>
        public double Quantity { get; set; }
    }
}
