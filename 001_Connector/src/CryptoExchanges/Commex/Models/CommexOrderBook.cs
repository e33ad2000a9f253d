/*
 * Holds an order book for one symbol as two sequences of price and quantity entries, bids and
 * asks, which start as empty arrays so an unset book enumerates without error.
 */
namespace Connector.CryptoExchanges.Commex.Models
{
    public class CommexOrderBook
    {
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// покупка
        /// </summary>
        public IEnumerable<CommexOrderBookEntry> Bids { get; set; } = Array.Empty<CommexOrderBookEntry>();

        /// <summary>
        /// Продажа
        /// </summary>
        public IEnumerable<CommexOrderBookEntry> Asks { get; set; } = Array.Empty<CommexOrderBookEntry>();
    }
}
