/*
 * Data carriers for Deribit stream updates: a ticker, a public trade and an order-book message.
 * Each one records the market it came from, so a single handler can take futures and options
 * alike. The order-book type holds both the levels changed by one message and, in the copy kept
 * per symbol, the whole book. Both are kept as price-to-quantity maps sorted by price.
 */
using CryptoCon.Deribit.Enum;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects.SocketReponses.Public;

namespace CryptoCon.Deribit.Models
{
    /// <summary>
    /// One ticker update of a futures or option instrument, as the socket posts it into its buffer.
    /// </summary>
    public class DeribitTickerETS
    {
        public DeribitTypeMarket DeribitTypeMarket { get; set; }
        public DateTime Timestamp { get; set; }
        public string InstrumentName { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Prices are nullable, so a price the update did not set reads as null rather than as 0.
        /// </summary>
        public decimal? LastPrice { get; set; }
        public decimal? MarkPrice { get; set; }
        public decimal? IndexPrice { get; set; }
        public decimal? EstimatedDeliveryPrice { get; set; }
        public decimal? SettlementPrice { get; set; }
        public decimal? OpenInterest { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestBidAmount { get; set; }
        public decimal? BestAskPrice { get; set; }
        public decimal? BestAskAmount { get; set; }
        public decimal? MaxPrice { get; set; }
        public decimal? MinPrice { get; set; }
        public DeribitTickerStats Stats { get; set; }
    }

    /// <summary>
    /// One public trade.
    /// </summary>
    public class DeribitTradeETS
    {
        public DeribitTypeMarket DeribitTypeMarket { get; set; }
        public string TradeId { get; set; }
        public long TradeSeq { get; set; }
        public string InstrumentName { get; set; }
        public DeribitDirection Direction { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public decimal? IndexPrice { get; set; }
        public decimal? MarkPrice { get; set; }
        /// <summary>
        /// A plain int; this class gives no meaning to its values.
        /// </summary>
        public int TickDirection { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// One order-book message (the changed levels, price → quantity) and, for the book the wrapper
    /// keeps per symbol, the whole book by price.
    /// </summary>
    public class DeribitOrderBookETS
    {
        public string Symbol { get; set; }
        public string InstrumentName { get; set; }
        public DeribitTypeMarket TypeMarket { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// PrevChangeId is nullable, so a message with no previous id can be told apart from one
        /// whose previous id is 0.
        /// </summary>
        public long ChangeId { get; set; }
        public long? PrevChangeId { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// The update maps hold only the levels one message changed, while the two maps below hold
        /// the whole book.
        /// </summary>
        public SortedDictionary<decimal, decimal> DictionaryUpdateAskGlass { get; set; } = new();
        public SortedDictionary<decimal, decimal> DictionaryUpdateBidGlass { get; set; } = new();
        /// <summary>
        /// SortedDictionary keeps keys in ascending order, so the lowest ask is the first key of
        /// the ask map and the highest bid is the last key of the bid map.
        /// </summary>
        public SortedDictionary<decimal, decimal> DictionaryAskGlass { get; set; } = new();
        public SortedDictionary<decimal, decimal> DictionaryBidGlass { get; set; } = new();
    }
}
