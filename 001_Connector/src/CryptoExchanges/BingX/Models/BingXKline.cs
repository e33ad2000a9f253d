namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о свечах.
/// </summary>
public class BingXKline
{
    /// <summary>
    /// Цена открытия.
    /// </summary>
    public double Open { get; set; }

    /// <summary>
    /// Максимальная цена.
    /// </summary>
    public double High { get; set; }

    /// <summary>
    /// Цена закрытия.
    /// </summary>
    public double Close { get; set; }

    /// <summary>
    /// Минимальная цена.
    /// </summary>
    public double Low { get; set; }

    /// <summary>
    /// Объём.
    /// </summary>
    public double Volume { get; set; }

    /// <summary>
    /// Время.
    /// </summary>
    public DateTime Time { get; set; }
}
