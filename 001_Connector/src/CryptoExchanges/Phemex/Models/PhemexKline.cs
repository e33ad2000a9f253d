namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// One candle of the history.
/// </summary>
public class PhemexKline
{
    public DateTime Time { get; set; }
    public double Open { get; set; }
    public double High { get; set; }
    public double Low { get; set; }
    public double Close { get; set; }
    public double Volume { get; set; }
}
