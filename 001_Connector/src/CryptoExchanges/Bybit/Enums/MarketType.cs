/*
 * Spot or futures side of a symbol, for choosing subscriptions.
 */
namespace CryptoCon.Bybit.Enums
{
    public enum MarketType
    {
        Spot,
        Futures
    }
}
