using Connector.CryptoExchanges.BingX.Enums;

namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс для хранения настроек коннектора.
/// </summary>
public class BingXSetting
{
    /// <summary>
    /// Ключ.
    /// </summary>
    public string Key { get; set; } = string.Empty;

    /// <summary>
    /// Секретный ключ.
    /// </summary>
    public string SecretKey { get; set; } = string.Empty;

    /// <summary>
    /// Тип рынка, на котором необходимо использовать данные.
    /// </summary>
    public BingXTypeMarket CommexTypeMarket { get; set; }

    /// <summary>
    /// Конструктор, осуществляющий инициализацию класса.
    /// </summary>
    /// <param name="key">Ключ.</param>
    /// <param name="secretKey">Секретный ключ.</param>
    /// <param name="commexTypeMarket">Тип рынка, на котором необходимо использовать данные.</param>
    public BingXSetting(string key, string secretKey, BingXTypeMarket commexTypeMarket)
    {
        // The values are stored exactly as given; no check is made for null or empty keys, so
        // validation falls to whoever uses these settings.
        Key = key;

        SecretKey = secretKey;

        CommexTypeMarket = commexTypeMarket;
    }
}
