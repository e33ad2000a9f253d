namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о балансе.
/// </summary>
public class BingXBalanceStream
{
    /// <summary>
    /// Код актива.
    /// </summary>
    public string Asset { get; set; } = string.Empty;

    /// <summary>
    /// Объём, доступный для торговли.
    /// </summary>
    public double AvailableBalance { get; set; }

    /// <summary>
    /// Общий объём.
    /// </summary>
    public double AllBalance { get; set; }
}
