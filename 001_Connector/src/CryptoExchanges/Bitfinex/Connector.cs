/*
 * Holds settings for one Bitfinex connection, including market, leverage, credentials, a name and
 * a random identifier.
 */
using System;

namespace Connector.CryptoExchanges.Bitfinex
{
    public class Connector
    {
        public bool IsPrivateConnect { get; set; }
        public bool IsGetDealOrder { get; set; }
        public int Leverage { get; set; }
        public CryptoCon.Bitfinex.Enums.TypeMarket Market { get; set; }
        public string NameConnector { get; set; } = string.Empty;
        public string Key { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;
        /// <summary>
        /// Each new instance draws a value from 100000 up to 2132483646, because the upper bound of
        /// Next is exclusive.
        /// </summary>
        public int UniqueNumber { get; set; } = new Random().Next(100000, 2132483647);
    }
}
