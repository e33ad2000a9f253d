/*
 * Holds one asset's balance as two numbers: the amount free to use and the total amount held.
 */
namespace Connector.CryptoExchanges.Commex.Models
{
    public class CommexBalance
    {
        /// <summary>
        /// ASSET
        /// </summary>
        public string Asset { get; set; } = string.Empty;

        /// <summary>
        /// free
        /// </summary>
        public double Available { get; set; }

        public double Total { get; set; }
    }
}
