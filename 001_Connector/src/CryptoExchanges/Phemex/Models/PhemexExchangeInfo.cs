namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// An instrument's trading rules as the connector uses them.
/// </summary>
public class PhemexExchangeInfo
{
    public string Symbol { get; set; }
    public string BaseAsset { get; set; }
    public string QuoteAsset { get; set; }
    public double LotSize { get; set; }
    public double PriceStep { get; set; }
    public int AccuracyPrice { get; set; }
    public int AccuracyLostSize { get; set; }
    public double MaxAmount { get; set; }
    public double MinAmount { get; set; }
}
