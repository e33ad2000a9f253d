/*
 * Mutable data holder pairing a symbol with its funding rate.
 */
namespace Connector.CryptoExchanges.Okex.Models;

public class OkexFunding
{
    /// <summary>
    /// Starts empty rather than null until assigned.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;
    public double FundingRate { get; set; }
}
