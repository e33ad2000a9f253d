using CryptoCon.Gateio.Gateio.Net.Enums;

namespace Connector.CryptoExchanges.Gateio
{
    /// <summary>
    /// One Gate.io account as Connect builds it from a terminal's settings: its keys, market and mode.
    /// </summary>
    public class Connector
    {
        public string NameConnector { get; set; } = string.Empty;
        public bool IsPrivateConnect { get; set; }
        public string Key { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;
        public TypeMarket Market { get; set; }
        public bool IsGetDealOrder { get; set; }
        public int Leverage { get; set; }
    }
}
