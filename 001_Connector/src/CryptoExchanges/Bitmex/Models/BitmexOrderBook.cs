/*
 * Holds one symbol's order book as bid and ask price levels; both sequences start empty rather
 * than null.
 */
namespace Connector.CryptoExchanges.Bitmex.Models;

public class BitmexOrderBook
{
    public string Symbol { get; set; } = string.Empty;
    public IEnumerable<BitmexOrderBookEntry> Bids { get; set; } = Array.Empty<BitmexOrderBookEntry>();
    public IEnumerable<BitmexOrderBookEntry> Asks { get; set; } = Array.Empty<BitmexOrderBookEntry>();
}
