/*
 * A settings bag for a connector: a name, two flags, a market enum value and two key strings. The
 * flags start false, the strings start empty and Market holds the enum's default until assigned.
 */
using Connector.CryptoExchanges.BitMart.Enums;

namespace Connector.CryptoExchanges.BitMart.Models;

public class BitMartConnectorSetting
{
    public string NameConnector { get; set; } = string.Empty;

    public bool IsPrivateConnect { get; set; } 

    public bool IsGetDealOrder { get; set; } 

    public BitMartTypeMarket Market { get; set; }

    public string Key { get; set; } = string.Empty;

    public string SecretKey { get; set; } = string.Empty;
}
