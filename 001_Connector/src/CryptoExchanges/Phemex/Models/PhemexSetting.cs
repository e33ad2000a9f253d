using Connector.CryptoExchanges.Phemex.Enums;

namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// API key pair together with the market type it is used for.
/// </summary>
public class PhemexSetting
{
    /// <summary>
    /// Ключ
    /// </summary>
    public string Key { get; set; } = string.Empty;

    /// <summary>
    /// Секретный ключ
    /// </summary>
    public string SecretKey { get; set; } = string.Empty;

    /// <summary>
    /// Тип рынка - спот или фьючерс
    /// </summary>
    public PhemexTypeMarket CommexTypeMarket { get; set; }

    /// <summary>
    /// Stores the values as given without checking them.
    /// </summary>
    public PhemexSetting(string key, string secretKey, PhemexTypeMarket commexTypeMarket)
    {
        Key = key;
        SecretKey = secretKey;
        CommexTypeMarket = commexTypeMarket;
    }
}
