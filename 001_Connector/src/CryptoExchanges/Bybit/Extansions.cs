/*
 * Maps a market string to a Bybit label: only the exact, case-sensitive Spot name gives "Bybit
 * (Spot)"; any other value, null included, gives "Bybit (Futures)".
 */
using Connector.Enums;

namespace Connector.CryptoExchanges.Bybit
{
    public static class Extansions
    {
        public static string GetClassCode(this string market) =>
            market == CryptoMarketType.Spot.ToString() ? "Bybit (Spot)" : "Bybit (Futures)";
    }
}
