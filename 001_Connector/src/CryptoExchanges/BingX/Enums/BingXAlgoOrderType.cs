/*
 * Market or Limit order type defined by the connector for BingX.
 */
namespace Connector.CryptoExchanges.BingX.Enums
{
    public enum BingXAlgoOrderType
    {
        Market,
        Limit
    }
}
