/*
 * Plain records that the Binance socket fills from the exchange streams and the wrapper reads from
 * its buffers: 24-hour ticker values, best bid and ask, public trades and order books. Each record
 * carries the market it came from, and the wrapper turns that market into a class code, so one
 * buffer can hold several markets. Prices and quantities stay decimal until the wrapper converts
 * them to double.
 */
using Binance.Net.Objects.Models.Spot;
using CryptoCon.Binance.Enums;

namespace CryptoCon.Binance.Models
{
    /// <summary>
    /// The socket's own records of the exchange's streams, each marked with the market it came from.
    /// </summary>
    public class BinanceTick
    {
        public string Symbol { get; set; }
        public decimal LastPrice { get; set; }
        public DateTime CloseTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }

    public class MyBinanceStreamBookPrice
    {
        public string Symbol { get; set; }
        public decimal BestAskPrice { get; set; }
        public decimal BestBidPrice { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }

    public class Trades
    {
        public long Id { get; set; }
        /// <summary>
        /// True for a sell-side trade; the wrapper stores its negation as IsBuy.
        /// </summary>
        public bool IsSell { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public string Symbol { get; set; }
        public DateTime TradeTime { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }

    public class OrderBook
    {
        public IEnumerable<BinanceOrderBookEntry> Asks { get; set; }
        public IEnumerable<BinanceOrderBookEntry> Bids { get; set; }
        public string Symbol { get; set; }
        public long LastUpdateId { get; set; }
        public TypeMarket TypeMarket { get; set; }
    }
}
