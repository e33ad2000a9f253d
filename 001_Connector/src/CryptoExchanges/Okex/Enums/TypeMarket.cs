/*
 * Marks the Okex market a record came from, margin included.
 */
namespace CryptoCon.Okex.Enums
{
    public enum TypeMarket
    {
        Spot,
        Margin,
        Futures
    }
}
