using Bitmex.Net.Enums;

namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// An order as read by REST, quantities scaled by the asset's coefficient.
/// </summary>
public class BitmexOrder
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string ClientOrderId { get; set; }
    public DateTime CreatedTime { get; set; }
    public double Price { get; set; }
    public double Quantity { get; set; }
    public double QuantityRemaining { get; set; }
    public BitmexSide Side { get; set; }
    public BitmexOrderStatus Status { get; set; }
}
