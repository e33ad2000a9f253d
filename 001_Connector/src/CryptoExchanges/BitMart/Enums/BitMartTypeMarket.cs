/*
 * Spot or Future market kind used for the BitMart exchange.
 */
namespace Connector.CryptoExchanges.BitMart.Enums
{
    public enum BitMartTypeMarket
    {
        Spot,
        Future
    }
}
