namespace Connector.CryptoExchanges.Binance
{
    /// <summary>
    /// One Binance account connection: its keys, market and mode; the dictionary key for its wrapper.
    /// </summary>
    public class Connector
    {
        public string NameConnector { get; set; } = string.Empty;
        public string Key { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;
        public bool IsPrivateConnect { get; set; }
        public bool IsGetDealOrder { get; set; }
        public CryptoCon.Binance.Enums.TypeMarket Market { get; set; }
    }
}
