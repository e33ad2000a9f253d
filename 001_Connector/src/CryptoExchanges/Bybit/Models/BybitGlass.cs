using System.Collections.Generic;

namespace CryptoCon.Bybit.Models
{
    /// <summary>
    /// One order-book message of a symbol: price → size per side (a size of 0 removes the level).
    /// </summary>
    public class BybitGlass
    {
        public string Symbol { get; set; }
        public Dictionary<decimal, decimal> DictionaryUpdateAskGlass { get; set; } = new();
        public Dictionary<decimal, decimal> DictionaryUpdateBidGlass { get; set; } = new();
    }
}
