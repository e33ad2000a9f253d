namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о балансе.
/// </summary>
public class BingXBalance
{
    /// <summary>
    /// Код актива.
    /// </summary>
    public string Asset { get; set; } = string.Empty;

    /// <summary>
    /// Объём, доступный для торговли.
    /// </summary>
    public double Available { get; set; }

    /// <summary>
    /// Общий объём.
    /// </summary>
    public double Total { get; set; }
}
