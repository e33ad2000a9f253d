/*
 * Groups a symbol with its bid and ask levels; both sides start as empty arrays rather than null.
 */
using System;
using System.Collections.Generic;

namespace Connector.CryptoExchanges.Phemex.Models;

public class PhemexOrderBook
{
    public string Symbol { get; set; } = string.Empty;
    public IEnumerable<PhemexOrderBookEntry> Bids { get; set; } = Array.Empty<PhemexOrderBookEntry>();
    public IEnumerable<PhemexOrderBookEntry> Asks { get; set; } = Array.Empty<PhemexOrderBookEntry>();
}
