namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// Balance snapshot for one asset.
/// </summary>
public class BitmexBalance
{
    /// <summary>
    /// Asset code as reported by the exchange.
    /// </summary>
    public string Asset { get; set; } = string.Empty;

    /// <summary>
    /// Available balance
    /// </summary>
    public double Available { get; set; }

    /// <summary>
    /// Total balance
    /// </summary>
    public double Total { get; set; }
}
