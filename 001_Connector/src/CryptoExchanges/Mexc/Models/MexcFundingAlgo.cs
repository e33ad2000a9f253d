/*
 * Pairs a Mexc symbol and class code with one funding value.
 */
namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcFundingAlgo
{
    public string Symbol { get; set; } = string.Empty;
    public string ClassCode { get; set; } = string.Empty;
    public double Funding { get; set; }
}
