/*
 * Bitget sides: open or close long or short, BuySingle, SellSingle, Buy, Sell.
 */
namespace Connector.CryptoExchanges.Bitget.Enums
{
    public enum BitgetSide
    {
        OpenLong,
        OpenShort,
        CloseLong,
        CloseShort,
        BuySingle,
        SellSingle,
        Buy,
        Sell,
    }
}
