using CryptoCon.Okex.Enums;
using Okex.Net.Enums;

namespace CryptoCon.Okex.Models
{
    /// <summary>
    /// The socket's own records of the exchange's streams, each marked with the market it came from.
    /// </summary>
    public class OkexTickerETS
    {
        public string Symbol { get; set; }
        public decimal? OpenPrice { get; set; }
        public decimal? HighPrice { get; set; }
        public decimal? LowPrice { get; set; }
        public decimal? Ask { get; set; }
        public decimal? Bid { get; set; }
        public decimal? LastPrice { get; set; }
        public DateTime LastTimeChange { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }

    public class OkexTradeETS
    {
        public string Instrument { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public OkexTradeSide Side { get; set; }
        public DateTime Time { get; set; }
        public long TradeId { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }

    /// <summary>
    /// One book message: Action tells whether the levels are the whole book or changes to apply;
    /// the wrapper keeps each symbol's whole book in the Ask/Bid dictionaries.
    /// </summary>
    public class OkexOrderBookETS
    {
        public string Symbol { get; set; }
        public DateTime Time { get; set; }
        public string Action { get; set; }
        public TypeMarket TypeMarket { get; set; }
        public Dictionary<decimal, decimal> DictionaryUpdateAskGlass { get; set; } = new Dictionary<decimal, decimal>();
        public Dictionary<decimal, decimal> DictionaryUpdateBidGlass { get; set; } = new Dictionary<decimal, decimal>();
        public Dictionary<decimal, decimal> DictionaryAskGlass { get; set; } = new Dictionary<decimal, decimal>();
        public Dictionary<decimal, decimal> DictionaryBidGlass { get; set; } = new Dictionary<decimal, decimal>();
    }

    public class AccountBalance
    {
        public string Currency { get; set; }
        public decimal? AvailableBalance { get; set; }
        public decimal? EnterBalance { get; set; }
    }
}
