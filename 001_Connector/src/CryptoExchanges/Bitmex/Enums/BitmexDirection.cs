/*
 * Buy or Sell direction defined by the connector for Bitmex.
 */
namespace Connector.CryptoExchanges.Bitmex.Enums
{
    public enum BitmexDirection
    {
        Buy,
        Sell
    }
}
