namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// Balance update for one asset received from a stream.
/// </summary>
public class BitmexBalanceStream
{
    public string Asset { get; set; } = string.Empty;

    /// <summary>
    /// Available balance
    /// </summary>
    public double AvailableBalance { get; set; }

    /// <summary>
    /// Total balance
    /// </summary>
    public double AllBalance { get; set; }
}
