namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// One candle of the history.
/// </summary>
public class BitmexAlgoKline
{
    public DateTime Time { get; set; }
    public double Open { get; set; }
    public double High { get; set; }
    public double Low { get; set; }
    public double Close { get; set; }
    public double Volume { get; set; }
}
