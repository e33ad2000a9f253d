/*
 * Holds one position as its symbol and the quantity held in it, as a plain data carrier.
 */
using System.Diagnostics.CodeAnalysis;

namespace Connector.CryptoExchanges.Commex.Models
{
    public class CommexPosition
    {
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// positionAmt
        /// </summary>
        public double Quantity { get; set; }
    }
}
