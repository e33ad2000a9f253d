/*
 * An order book snapshot for one symbol and class code. Asks and Bids default to empty arrays, so
 * enumerating an unset book yields no entries.
 */
namespace Connector.CryptoExchanges.BitMart.Models;

public class BitMartOrderBookAlgo
{
    public string Symbol { get; set; } = string.Empty;

    public string ClassCode { get; set; } = string.Empty;

    public IEnumerable<BitMartOrderBookEntryAlgo> Asks { get; set; } = Array.Empty<BitMartOrderBookEntryAlgo>();

    public IEnumerable<BitMartOrderBookEntryAlgo> Bids { get; set; } = Array.Empty<BitMartOrderBookEntryAlgo>();
}
