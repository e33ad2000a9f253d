using Bitmex.Net.Enums;

namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// An instrument's trading rules, with the lot size scaled by the asset's coefficient.
/// </summary>
public class BitmexExchangeInfo
{
    public string Symbol { get; set; }
    public BitmexSymbolType SymbolType { get; set; }
    public string BaseAsset { get; set; }
    public string QuoteAsset { get; set; }
    public double LotSize { get; set; }
    public double PriceStep { get; set; }
    public int AccuracyPrice { get; set; }
    public int AccuracyLostSize { get; set; }
    public double MaxAmount { get; set; }
}
