/*
 * Settings of one Bittrex account. BittrexConnector stores each account's wrapper under it and
 * matches Key and SecretKey to route orders.
 */
using CryptoCon.Bittrex;

namespace Connector.CryptoExchanges.Bittrex;

public class Connector
{
    public string NameConnector { get; set; } = string.Empty;
    public bool IsPrivateConnect { get; set; }
    public string Key { get; set; } = string.Empty;
    public string SecretKey { get; set; } = string.Empty;
    public int Leverage { get; set; }
    public CryptoCon.Bittrex.Enums.TypeMarket Market { get; set; }
}
