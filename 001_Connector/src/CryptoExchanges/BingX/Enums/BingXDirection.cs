/*
 * Buy or Sell direction defined by the connector for BingX trades.
 */
namespace Connector.CryptoExchanges.BingX.Enums
{
    public enum BingXDirection
    {
        Buy,
        Sell
    }
}
