namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о позиции.
/// </summary>
public class BingXPosition
{
    /// <summary>
    /// Инструмент позиции.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Количество.
    /// </summary>
    public double Quantity { get; set; }
}
