namespace CryptoCon.Kucoin.Models
{
    /// <summary>
    /// One ticker update of a spot or futures symbol, as the socket posts it into its buffer.
    /// </summary>
    public class StreamTick
    {
        public string Symbol { get; set; }
        public decimal? LastPrice { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestAskPrice { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// An open holding: a spot asset or a futures position.
    /// </summary>
    public class Position
    {
        public string Id { get; set; }
        public string Symbol { get; set; }
        public decimal Quantity { get; set; }
        public string ClassCode { get; set; }
    }
}
