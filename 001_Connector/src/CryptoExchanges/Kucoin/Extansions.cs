/*
 * Maps a Kucoin market to a class code label: any non-default value gives Futures, the default
 * gives Spot.
 */
using CryptoCon.Kucoin.Enums;

namespace Connector.CryptoExchanges.Kucoin;

public static class Extansions
{
    public static string GetClassCode(this TypeMarket market) =>
        market != default
            ? "Kucoin (Futures)"
            : "Kucoin (Spot)";
}
