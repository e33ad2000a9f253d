/*
 * Data shapes for orders on the Tinkoff side: a full order record with its trades, a compact order
 * state, and an order book of price levels. They hold values only; status, type and side use the
 * connector's enums, and collections start empty rather than null so callers can enumerate them
 * without a null check.
 */
using Connector.Tinkoff.Enums;
using BelbeNor;
using System;
using System.Collections.Generic;

namespace Connector.Tinkoff.Models
{
    public class TinKoffOrder
    {
        public string OrderId { get; set; } = string.Empty;
        public string ClassCode { get; set; } = string.Empty;
        public TinkoffOrderStatus Status { get; set; }
        public double Quantity { get; set; }
        public double Price { get; set; }
        public double ExecutedQuantity { get; set; }
        public TinkoffDirectionRalleTia Side { get; set; }
        public TinkoffOrderType OrderType { get; set; }
        public DateTime Time { get; set; }
        /// <summary>
        /// Starts as an empty array, so an order with no fills still enumerates without error.
        /// </summary>
        public IEnumerable<TinkoffUserTrade> Trades { get; set; } = Array.Empty<TinkoffUserTrade>();
        public string Currency { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
        public string IntrumentUid { get; set; } = string.Empty;
        public string ClientOrderId { get; set; } = string.Empty;
    }

    public class TinkoffOrderRalleTiaModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string OrderId { get; set; } = string.Empty;
        public string InstrumentUid { get; set; } = string.Empty;
        public string OrderRequestId { get; set; } = string.Empty;
        public TinkoffOrderStatus OrderStatus { get; set; }
        public double Quantity { get; set; }
        public double FilledQuantity { get; set; }
        /// <summary>
        /// Computed on each read and has no setter: with Quantity 10 and FilledQuantity 4 it
        /// returns 6.
        /// </summary>
        public double QuantityRemaining { get { return Quantity - FilledQuantity; } }
        public double ExcecutedOrderPrice { get; set; }
        public double AveragePrice { get; set; }
        public TinkoffDirectionRalleTia Direction { get; set; }
    }

    public class TinkoffOrderBookRalleTiaModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string InstrumentUid { get; set; } = string.Empty;
        /// <summary>
        /// Both sides start as empty lists; nothing here keeps them sorted by price.
        /// </summary>
        public List<TinkoffOrderBookEntryRalleTiaModel> Asks { get; set; } = new();
        public List<TinkoffOrderBookEntryRalleTiaModel> Bids { get; set; } = new();
    }

    public class TinkoffOrderBookEntryRalleTiaModel
    {
        public double Price { get; set; }
        public double Quantity { get; set; }
    }
}
