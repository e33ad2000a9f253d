/*
 * Holds the options for one Bitget connection: connection-mode flags, a connector name, the market
 * type and an API key pair, with the strings starting empty rather than null.
 */
using Connector.CryptoExchanges.Bitget.Enums;

namespace Connector.CryptoExchanges.Bitget.Models
{
    public class BitgetConnectorSetting
    {
        public bool IsPrivateConnect { get; set; }

        public bool IsCopyTrading { get; set; }

        public bool IsGetDealOrder { get; set; }

        public string NameConnector { get; set; } = string.Empty;

        public BitgetTypeMarket Market { get; set; }

        public string Key { get; set; } = string.Empty;

        public string SecretKey { get; set; } = string.Empty;

    }
}
