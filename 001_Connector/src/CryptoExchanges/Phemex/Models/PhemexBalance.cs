namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Account balance for one asset.
/// </summary>
public class PhemexBalance
{
    /// <summary>
    /// Актив
    /// </summary>
    public string Asset { get; set; } = string.Empty;

    /// <summary>
    /// Доступные средства
    /// </summary>
    public double Available { get; set; }

    /// <summary>
    /// Всего средств
    /// </summary>
    public double Total { get; set; }
}
