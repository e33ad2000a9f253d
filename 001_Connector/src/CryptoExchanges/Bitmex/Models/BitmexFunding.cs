namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// Funding rate for a futures instrument.
/// </summary>
public class BitmexFunding
{
    /// <summary>
    /// Symbol
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Funding
    /// </summary>
    public double Funding { get; set; }
}
