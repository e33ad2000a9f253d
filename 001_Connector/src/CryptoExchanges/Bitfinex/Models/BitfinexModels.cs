using System.Collections.Generic;
using BelbeNor;
using Bitfinex.Net.Objects.Models;

namespace CryptoCon.Bitfinex.Models
{
    /// <summary>
    /// One instrument as the REST class lists it: the exchange ticker with its details and the
    /// terminal's names for it.
    /// </summary>
    public class BitfinexSymbol
    {
        public string SecCode { get; set; }
        public string ClassCode { get; set; }
        public string ShortName { get; set; }
        public string BaseAsset { get; set; }
        public global::Bitfinex.Net.Objects.Models.V1.BitfinexSymbolDetails Details { get; set; }
        public CryptoExchange.Net.CommonObjects.Ticker Ticker { get; set; }
    }

    /// <summary>
    /// Public trades of one instrument, as the socket posts them into its buffer.
    /// </summary>
    public class TradeEntity
    {
        public AvalibleInstrumentsModel Symbol { get; set; }
        public IEnumerable<BitfinexTradeSimple> Trades { get; set; }
    }

    /// <summary>
    /// Local order book of one symbol: the REST snapshot with the socket changes applied. The list
    /// named asks holds the levels with positive quantity (the buy side), bids the others.
    /// </summary>
    public class BitfinexGlass
    {
        public List<BitfinexOrderBookEntry> asks { get; set; }
        public List<BitfinexOrderBookEntry> bids { get; set; }
    }

    public class OrderBooks
    {
        public List<BidsAndAsks> Bids { get; set; }
        public List<BidsAndAsks> Asks { get; set; }
    }

    public class BidsAndAsks
    {
    }
}
