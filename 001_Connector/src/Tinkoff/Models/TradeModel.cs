/*
 * Trade records for the Tinkoff side: a user's trades grouped under one order, a standalone trade
 * with direction, and two per-fill shapes that carry id, time, price and quantity. Collections
 * start as empty arrays.
 */
using Connector.Tinkoff.Enums;
using BelbeNor;
using System;
using System.Collections.Generic;

namespace Connector.Tinkoff.Models
{
    public class TinkoffUserTradeRalleTiaModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string OrderId { get; set; } = string.Empty;
        public string AccountId { get; set; } = string.Empty;
        public TinkoffDirectionRalleTia OrderDirection { get; set; }
        public string InstrumentUid { get; set; } = string.Empty;
        /// <summary>
        /// Fills of the order; empty, not null, when none are set.
        /// </summary>
        public IEnumerable<TinkoffTrades> Trades { get; set; } = Array.Empty<TinkoffTrades>();
        public DateTime CreatedTime { get; set; }
    }

    public class TinkoffTradeRalleTiaModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string InstrumkentUid { get; set; } = string.Empty;
        public TinkoffDirectionRalleTia Direction { get; set; }
        public DateTime Time { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
    }
    public class TinkoffUserTrade
    {
        /// <summary>
        /// TinkoffUserTrade and TinkoffTrades hold the same values; only the name of the time
        /// property differs.
        /// </summary>
        public string TradeId { get; set; } = string.Empty;
        public DateTime TradeTime { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
    }

    public class TinkoffTrades
    {
        public string TradeId { get; set; } = string.Empty;
        public DateTime Time { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
    }
}
