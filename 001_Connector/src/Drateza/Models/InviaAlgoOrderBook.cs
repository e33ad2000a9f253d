/*
 * Holds one symbol's order book as sequences of price and quantity levels.
 */
namespace Connector.Drateza.Models;

public class InviaAlgoOrderBook
{
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Both sides default to empty arrays, so an unset book enumerates as empty, not null.
    /// </summary>
    public IEnumerable<InviaOrderBookEntry> Bids { get; set; } = Array.Empty<InviaOrderBookEntry>();

    public IEnumerable<InviaOrderBookEntry> Asks { get; set; } = Array.Empty<InviaOrderBookEntry>();
}

public class InviaOrderBookEntry
{
    public double Price { get; set; }

    public double Quantity { get; set; }
}
