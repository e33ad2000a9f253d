/*
 * Spot or Future market kind used for the Bitget exchange.
 */
namespace Connector.CryptoExchanges.Bitget.Enums
{
    public enum BitgetTypeMarket
    {
        Spot,
        Future
    }
}
