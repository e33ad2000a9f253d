/*
 * Holds one Mexc futures ticker snapshot for a symbol: close, last, max and min prices, and the
 * time of the last change.
 */
namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcFutureTickerAlgo
{
    public string Symbol { get; set; } = string.Empty;
    public string ClassCode { get; set; } = string.Empty;
    public double ClosePrice { get; set; }
    public double LastPrice { get; set; }
    public double MaxPrice { get; set; }
    public double MinPrice { get; set; }
    public DateTime TimeLastChange { get; set; }
}
