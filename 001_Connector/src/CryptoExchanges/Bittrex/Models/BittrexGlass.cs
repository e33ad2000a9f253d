using System.Collections.Generic;
using Bittrex.Net.Objects.Models;

namespace CryptoCon.Bittrex.Models
{
    /// <summary>
    /// Local order book of one symbol: the REST snapshot with the socket deltas applied.
    /// </summary>
    public class BittrexGlass
    {
        public List<BittrexOrderBookEntry> asks { get; set; }
        public List<BittrexOrderBookEntry> bids { get; set; }
    }
}
