/*
 * Snapshot of one symbol's bid and ask levels as price and quantity entries. Both sides default to
 * empty arrays, so they are non-null unless reassigned.
 */
using System.Collections.Generic;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcOrderBook
{
    public string Symbol { get; set; } = string.Empty;
    public IEnumerable<HitBtcOrderBookEntry> Bids { get; set; } = System.Array.Empty<HitBtcOrderBookEntry>();
    public IEnumerable<HitBtcOrderBookEntry> Asks { get; set; } = System.Array.Empty<HitBtcOrderBookEntry>();
}


public class HitBtcOrderBookEntry
{
    public double Price { get; set; }
    public double Quantity { get; set; }
}
