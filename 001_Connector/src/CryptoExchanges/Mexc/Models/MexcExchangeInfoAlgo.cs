/*
 * Carries exchange info for one Mexc symbol as plain settable properties: class code, base asset,
 * flags, accuracies, lot size, step, point cost, amount limits and the time of the last change.
 * Strings start empty rather than null.
 */
namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcExchangeInfoAlgo
{
    public string Symbol { get; set; } = string.Empty;
    public string ClassCode { get; set; } = string.Empty;
    public string BaseActive { get; set; } = string.Empty;
    public bool IsCrypto { get; set; }
    public string ShortName { get; set; } = string.Empty;
    public bool IsTrade { get; set; }
    public int Accuracy { get; set; }
    public double LotSize { get; set; }
    public double MinStep { get; set; }
    public double PointCost { get; set; }
    public double MinAmount { get; set; }
    public double MaxAmount { get; set; }
    public int LotSizeAccuracy { get; set; }
    public DateTime TimeLastChange { get; set; }
}
