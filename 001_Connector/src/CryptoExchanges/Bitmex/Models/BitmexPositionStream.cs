namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// Current position size for one instrument from a stream.
/// </summary>
public class BitmexPositionStream
{
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Сколько единиц на данный момент занимает позиция
    /// </summary>
    public double Quantity { get; set; }
}
