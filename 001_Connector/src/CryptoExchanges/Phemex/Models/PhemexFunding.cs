namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Funding rate for a futures symbol.
/// </summary>
public class PhemexFunding
{
    /// <summary>
    /// Пара
    /// </summary>
    public string Symbol { get; set; } = string.Empty;
        
    /// <summary>
    /// Ставка финансирования
    /// </summary>
    public double Funding { get; set; }
}
