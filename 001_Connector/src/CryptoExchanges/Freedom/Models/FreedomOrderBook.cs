/*
 * An incremental order book change for one symbol: the levels inserted, deleted and updated by one
 * message. Each list may be null and defaults to empty.
 */
namespace Connector.CryptoExchanges.Freedom.Models
{
    public class FreedomOrderBook
    {
        public string Symbol { get; set; } = string.Empty;

        public IEnumerable<FreedomOrderBookEntry>? Inserted { get; set; } = Array.Empty<FreedomOrderBookEntry>();

        public IEnumerable<FreedomOrderBookEntry>? Deleted { get; set; } = Array.Empty<FreedomOrderBookEntry>();

        public IEnumerable<FreedomOrderBookEntry>? Updated { get; set; } = Array.Empty<FreedomOrderBookEntry>();
    }
}
