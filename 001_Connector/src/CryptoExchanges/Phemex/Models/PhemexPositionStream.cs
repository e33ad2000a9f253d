namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Позиция по инструменту
/// </summary>
public class PhemexPositionStream
{
    /// <summary>
    /// Валюта позиции
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Количество валюты
    /// </summary>
    public double Quantity { get; set; }
}
