/*
 * Holds one position update received from a stream, as a symbol with its current quantity.
 */
using System.Diagnostics.CodeAnalysis;

namespace Connector.CryptoExchanges.Commex.Models
{
    public class CommexPositionStream
    {
        /// <summary>
        /// s
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// pa
        /// </summary>
        public double Quantity { get; set; }
    }
}
