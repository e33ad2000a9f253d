/*
 * Plain data carriers for the Huobi connector. The socket fills the stream records and tags each
 * with TypeMarket, so one consumer can tell spot from futures. The REST class fills the instrument
 * record, and the account records hold positions and the user's fills. None of the classes has
 * logic or validation, so each value is exactly what its producer assigned. Reference-type
 * properties such as Symbol or the book and trade sequences stay null until set.
 */
using System;
using System.Collections.Generic;
using CryptoCon.Huobi.Enums;
using Huobi.Net.Enums;
using Huobi.Net.Objects.Models;

namespace CryptoCon.Huobi.Models
{
    /// <summary>
    /// The socket's own records of the public streams, each marked with the market it came from; Symbol is the
    /// instrument's code in the terminal (upper case, no separators).
    /// </summary>
    public class HuobiSymbolTick
    {
        public string Symbol { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        /// <summary>
        /// Best bid and ask are nullable while open, high and low are not, so a tick may arrive
        /// without a quote; check HasValue before use.
        /// </summary>
        public decimal? BestBidPrice { get; set; }
        public decimal? BestAskPrice { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }

    /// <summary>
    /// Book levels for one symbol and market, held as the Huobi.Net library's own entry objects
    /// rather than converted.
    /// </summary>
    public class HuobiGlass
    {
        public string Symbol { get; set; }
        public TypeMarket TypeMarket { get; set; }
        public IEnumerable<HuobiOrderBookEntry> Asks { get; set; }
        public IEnumerable<HuobiOrderBookEntry> Bids { get; set; }
    }

    /// <summary>
    /// A batch of trade details for one symbol and market, kept in the library's own type.
    /// </summary>
    public class TradesUpdate
    {
        public string Symbol { get; set; }
        public TypeMarket TypeMarket { get; set; }
        public IEnumerable<HuobiSymbolTradeDetails> Details { get; set; }
    }

    /// <summary>
    /// One instrument as the REST class hands it to the wrapper, spot and futures alike.
    /// </summary>
    public class ExchangeInfo
    {
        public string Symbol { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public decimal MinPrice { get; set; }
        public decimal MinQuantity { get; set; }
        public decimal TickSize { get; set; }
        public SymbolStatus Status { get; set; }
        public decimal MaxAmount { get; set; }
        public decimal MinAmount { get; set; }
        public decimal MinNational { get; set; }
        public DateTime TimeLastChange { get; set; }
        public int LostSizeAccuracy { get; set; }
        public decimal LotSize { get; set; }
    }

    public class Position
    {
        public string Symbol { get; set; }
        public decimal Quantity { get; set; }
    }

    public class UserTrade
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public long OrderListId { get; set; }
        public string TradeId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuoteQuantity { get; set; }
        /// <summary>
        /// Fee is counted in FeeAsset, which is named per fill rather than fixed by Symbol.
        /// </summary>
        public decimal Fee { get; set; }
        public string FeeAsset { get; set; }
        public bool IsBestMatch { get; set; }
        public bool IsMaker { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
