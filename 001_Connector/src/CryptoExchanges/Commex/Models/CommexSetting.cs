/*
 * Carries the key pair and the market type used to reach the exchange, all three set together
 * through the only constructor.
 */
using Connector.CryptoExchanges.Commex.Enums;

namespace Connector.CryptoExchanges.Commex.Models
{
    public class CommexSetting
    {
        public string Key { get; set; } = string.Empty;

        public string SecretKey { get; set; } = string.Empty;

        public CommexTypeMarket CommexTypeMarket { get; set; }

        public CommexSetting(string key, string secretKey, CommexTypeMarket commexTypeMarket)
        {
            Key = key;
            SecretKey = secretKey;
            CommexTypeMarket = commexTypeMarket;
        }
    }
}
