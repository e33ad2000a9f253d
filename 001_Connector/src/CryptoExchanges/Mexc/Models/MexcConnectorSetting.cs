/*
 * Holds the settings for one Mexc connector: its name, an API key pair, two boolean options and
 * the market type, with strings starting empty.
 */
using Connector.CryptoExchanges.Mexc.Enums;

namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcConnectorSetting
{
    public string NameConnector { get; set; } = string.Empty;
    public string Key { get; set; } = string.Empty;
    public string SecretKey { get; set; } = string.Empty;
    public bool IsPrivateConnect { get; set; }
    public bool IsGetDealOrder { get; set; }
    public MexcTypeMarket Market { get; set; }
}
