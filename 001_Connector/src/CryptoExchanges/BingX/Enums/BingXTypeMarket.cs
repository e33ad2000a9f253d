/*
 * Spot or Futures market kind for BingX, plus a third value, Unknow.
 */
namespace Connector.CryptoExchanges.BingX.Enums
{
    public enum BingXTypeMarket
    {
        Spot,
        Futures,
        Unknow
    }
}
