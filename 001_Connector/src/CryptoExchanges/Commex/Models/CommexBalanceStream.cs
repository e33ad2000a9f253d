namespace Connector.CryptoExchanges.Commex.Models
{
    /// <summary>
    /// Balance
    /// </summary>
    public class CommexBalanceStream
    {
        /// <summary>
        /// A
        /// </summary>
        public string Asset { get; set; } = string.Empty;

        /// <summary>
        /// F
        /// </summary>
        public double AvailableBalance { get; set; }

        /// <summary>
        /// wb
        /// </summary>
        public double AllBalance { get; set; }
    }
}
