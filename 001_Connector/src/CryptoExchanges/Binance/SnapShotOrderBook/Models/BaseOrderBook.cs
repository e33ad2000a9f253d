/*
 * Order-book state for one symbol, with asks and bids kept as SortedDictionary maps from price to
 * quantity in ascending price order, plus market type and update-id counters.
 */
using System.Collections.Generic;
using CryptoCon.Binance.Enums;

namespace Connector.CryptoExchanges.Binance.SnapShotOrderBook.Models;

public class BaseOrderBook
{
    public string Symbol { get; set; } = string.Empty;

    public string FullSymbol { get; set; } = string.Empty;

    public TypeMarket TypeMarket { get; set; }

    public SortedDictionary<decimal, decimal> Asks { get; set; } = new();

    public SortedDictionary<decimal, decimal> Bids { get; set; } = new();

    public long LastUpdateId { get; set; }

    public long LastUpdateIdStream { get; set; }

    public long? FirstUpdateId { get; set; }
}
