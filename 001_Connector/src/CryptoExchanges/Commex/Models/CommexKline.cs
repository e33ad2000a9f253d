namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// One candle. Volume is in the quote asset, and Time is the candle's time.
    /// </summary>
    public class CommexKline
    {
        /// <summary>
        /// open price
        /// </summary>
        public double Open { get; set; }

        /// <summary>
        /// high price
        /// </summary>
        public double High { get; set; }

        /// <summary>
        /// close price
        /// </summary>
        public double Close { get; set; }

        /// <summary>
        /// low price
        /// </summary>
        public double Low { get; set; }

        /// <summary>
        /// quote asset volume
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Время
        /// </summary>
        public DateTime Time { get; set; }
    }
}
