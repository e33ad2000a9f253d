/*
 * The four Binance markets; Spot, listed first, is the enum's default value.
 */
namespace CryptoCon.Binance.Enums
{
    public enum TypeMarket
    {
        Spot,
        Margin,
        Futures,
        CoinM
    }
}
