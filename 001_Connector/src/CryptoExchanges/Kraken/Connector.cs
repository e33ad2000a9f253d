using CryptoCon.Kraken.Enums;

namespace Connector.CryptoExchanges.Kraken;

/// <summary>
/// Класс для сохранения информации о коннекторе
/// </summary>
public class Connector
{
    public string NameConnector { get; set; } = string.Empty;

    public bool IsPostOnly { get; set; }

    public bool IsPrivateConnect { get; set; }

    // Публичный ключ
    public string Key { get; set; } = string.Empty;

    // Секретный ключ
    public string SecretKey { get; set; } = string.Empty;

    // Фраза пароль
    public string ApiKey { get; set; } = string.Empty;

    public TypeMarket Market { get; set; }

    // Плечо фьючерсов.
    public int Leverage { get; set; }

    // Ключи для фьючерсов.
    public string KeyFutures { get; set; } = string.Empty;

    public string SecretKeyFutures { get; set; } = string.Empty;

    public string ApiKeyFutures { get; set; } = string.Empty;
}
