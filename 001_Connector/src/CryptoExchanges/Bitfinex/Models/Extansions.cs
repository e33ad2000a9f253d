using System;
using System.Collections.Generic;
using System.Linq;
using BelbeNor.Table;
using Bitfinex.Net.Objects.Models;
using CryptoCon.Bitfinex.Models;

namespace CryptoCon.Bitfinex
{
    public static class Extansions
    {
        /// <summary>
        /// Exchange symbol without its 't' prefix, ':' and "F0" marks (see BitfinexWrapper.FormatSymbol).
        /// </summary>
        public static string FormatSymbol(this string symbol) => Connector.CryptoExchanges.Bitfinex.BitfinexWrapper.FormatSymbol(symbol);

        /// <summary>
        /// REST snapshot in the form the socket keeps: buy levels (positive quantity) in asks, best
        /// first; sell levels with their quantity made positive in bids, best first.
        /// </summary>
        public static BitfinexGlass OrderBookFormat(BitfinexOrderBook book) => new BitfinexGlass
        {
            asks = book.Bids.Concat(book.Asks).Where(x => x.Quantity > 0).OrderByDescending(x => x.Price).ToList(),
            bids = book.Bids.Concat(book.Asks).Where(x => x.Quantity < 0)
                .Select(x => new BitfinexOrderBookEntry { Price = x.Price, Count = x.Count, Quantity = Math.Abs(x.Quantity) }).OrderBy(x => x.Price).ToList(),
        };

        /// <summary>
        /// Keeps the published book uncrossed: levels without quantity and buy levels at or above
        /// the best sell price (left over from changes applied out of step) are dropped.
        /// </summary>
        public static void FilterBookPrices(List<GlassQuotation> asks, List<GlassQuotation> bids)
        {
            asks.RemoveAll(x => x.Qty <= 0);
            bids.RemoveAll(x => x.Qty <= 0);
            if (asks.Any())
            {
                var bestAsk = asks.Min(x => x.Price);
                bids.RemoveAll(x => x.Price >= bestAsk);
            }
        }
    }
}
