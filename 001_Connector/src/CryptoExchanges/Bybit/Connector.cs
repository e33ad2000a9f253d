/*
 * Holds Bybit connector settings as plain mutable properties with no logic; every flag starts
 * false and every string starts empty rather than null.
 */
using Connector.Logger;
using CryptoCon.Binance.Enums;
using CryptoCon.Bybit;
using Newtonsoft.Json.Linq;
using System.Net.WebSockets;

namespace Connector.CryptoExchanges.Bybit
{
    public class Connector
    {
        public bool IsPrivateConnect { get; set; } = false;
        public bool IsSignleAccount { get; set; } = false;
        public bool IsGetDealOrder { get; set; } = false;
        /// <summary>
        /// Market has no initializer, so it keeps the enum's default value until a caller sets it.
        /// </summary>
        public TypeMarket Market { get; set; }

        public string NameConnector { get; set; } = string.Empty;
        public string Key { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;

        public Connector()
        {
        }
    }
}
