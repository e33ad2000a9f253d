/*
 * Holds an order book for one symbol; Asks and Bids start as empty arrays, so enumerating them
 * before assignment yields nothing.
 */
namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcOrderBookAlgo
{
    public string Symbol { get; set; } = string.Empty;
    public string ClassCode { get; set; } = string.Empty;
    public IEnumerable<MexcOrderBookEntryAlgo> Asks { get; set; } = Array.Empty<MexcOrderBookEntryAlgo>();
    public IEnumerable<MexcOrderBookEntryAlgo> Bids { get; set; } = Array.Empty<MexcOrderBookEntryAlgo>();
}
