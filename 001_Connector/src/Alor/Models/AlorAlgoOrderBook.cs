/*
 * Order book snapshot pushed to SubscribeToOrderBookAsync callbacks: bid and ask levels, each a
 * price and quantity pair.
 */
using System;
using System.Collections.Generic;

namespace Connector.Alor.Models
{
    public class AlorAlgoOrderBook
    {
        public string Symbol { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to an empty array, so enumerating a fresh book never meets null.
        /// </summary>
        public IEnumerable<AlorOrderBookEntry> Bids { get; set; } = Array.Empty<AlorOrderBookEntry>();
        public IEnumerable<AlorOrderBookEntry> Asks { get; set; } = Array.Empty<AlorOrderBookEntry>();
    }

    public class AlorOrderBookEntry
    {
        public double Price { get; set; }
        public double Quantity { get; set; }
    }

}
