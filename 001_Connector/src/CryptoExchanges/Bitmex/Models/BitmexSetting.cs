/*
 * Carries the API key pair and the market type for a Bitmex connection. The only declared
 * constructor sets all three values, so an instance cannot be created without them.
 */
using Connector.CryptoExchanges.Bitmex.Enums;

namespace Connector.CryptoExchanges.Bitmex.Models;

public class BitmexSetting
{
    public string Key { get; set; } = string.Empty;
    public string SecretKey { get; set; } = string.Empty;

    /// <summary>
    /// Тип рынка
    /// </summary>
    public BitmexTypeMarket BitmexTypeMarket { get; set; }

    public BitmexSetting(string key, string secretKey, BitmexTypeMarket bitmexTypeMarket)
    {
        Key = key;
        SecretKey = secretKey;
        BitmexTypeMarket = bitmexTypeMarket;
    }
}
