/*
 * Spot or Futures market kind for Bitmex, plus a third value, Unknow.
 */
namespace Connector.CryptoExchanges.Bitmex.Enums
{
    public enum BitmexTypeMarket
    {
        Spot,
        Futures,
        Unknow
    }
}
