namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Position size for one symbol.
/// </summary>
public class PhemexPosition
{
    /// <summary>
    /// Пара
    /// </summary>
    public string Symbol { get; set; } = string.Empty;
        
    /// <summary>
    /// Количество
    /// </summary>
    public double Quantity { get; set; }
}
