using Bitmex.Net.Enums;

namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// An order update from the private stream, quantities scaled by the asset's coefficient.
/// </summary>
public class BitmexOrderStream
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string ClientOrderId { get; set; }
    public double Price { get; set; }
    public double Quantity { get; set; }
    public double QuantityFilled { get; set; }
    public BitmexSide Side { get; set; }
    public BitmexOrderStatus Status { get; set; }
    public DateTime UpdateTime { get; set; }
}
