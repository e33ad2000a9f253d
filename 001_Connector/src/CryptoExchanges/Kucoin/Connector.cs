/*
 * Holds one exchange connection's settings as mutable properties, keeping spot and futures
 * credentials separate, with no behavior of its own.
 */
namespace Connector.CryptoExchanges.Kucoin
{
    public class Connector
    {
        public string NameConnector { get; set; } = string.Empty;
        /// <summary>
        /// Every credential string starts empty rather than null.
        /// </summary>
        public string Key { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;
        public string ApiKey { get; set; } = string.Empty;
        public string KeyFutures { get; set; } = string.Empty;
        public string SecretKeyFutures { get; set; } = string.Empty;
        public string ApiKeyFutures { get; set; } = string.Empty;
        public bool IsPrivateConnect { get; set; } = false;
        public bool IsGetDealOrder { get; set; } = false;
        /// <summary>
        /// Leverage starts at 0 and Market at its enum's zero value unless set.
        /// </summary>
        public int Leverage { get; set; }
        public CryptoCon.Kucoin.Enums.TypeMarket Market { get; set; }
        public Connector() { }
    }

}
