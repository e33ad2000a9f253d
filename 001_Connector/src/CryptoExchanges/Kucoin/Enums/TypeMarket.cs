/*
 * Marks whether a Kucoin record belongs to the spot or the futures market.
 */
namespace CryptoCon.Kucoin.Enums
{
    public enum TypeMarket
    {
        Spot,
        Futures
    }
}
