/*
 * Limit or Market order type used when placing Bitget orders.
 */
namespace Connector.CryptoExchanges.Bitget.Enums
{
    public enum BitgetPlaceOrderType
    {
        Limit,
        Market 
    }
}
