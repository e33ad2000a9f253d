/*
 * Market or Limit order type defined by the connector for Bitmex.
 */
namespace Connector.CryptoExchanges.Bitmex.Enums
{
    public enum BitmexAlgoOrderType
    {
        Market,
        Limit
    }
}
