namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Balance update for one asset from a stream.
/// </summary>
public class PhemexBalanceStream
{
    /// <summary>
    /// Валюта баланса/актив
    /// </summary>
    public string Asset { get; set; } = string.Empty;

    /// <summary>
    /// Общий баланс
    /// </summary>
    public double AllBalance { get; set; }

    /// <summary>
    /// Доступный баланс
    /// </summary>
    public double AvailableBalance { get; set; }
}
