namespace Connector.CryptoExchanges.Derebit
{
    public static class DeribitExtensions
    {
        /// <summary>
        /// Removes every hyphen: "BTC-PERPETUAL" becomes "BTCPERPETUAL". The result is the
        /// terminal-side Symbol, while ShortName keeps the exchange's instrument name.
        /// </summary>
        public static string FormatSpotSymbol(this string symbol) => symbol.Replace("-", "");
    }
}
