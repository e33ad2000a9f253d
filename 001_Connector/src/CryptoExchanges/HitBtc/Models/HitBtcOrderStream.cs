using HitBtc.Net.Enums;

namespace Connector.CryptoExchanges.HitBtc.Models;

/// <summary>
/// An order update from the private stream; an update sent for a fill also carries the fill's
/// price, quantity and id.
/// </summary>
public class HitBtcOrderStream
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string ClientOrderId { get; set; }
    public double Price { get; set; }
    public double TradePrice { get; set; }
    public double TradeQuantity { get; set; }
    public double Quantity { get; set; }
    public double QuantityFilled { get; set; }
    public string TradeId { get; set; }
    public HitBtcSide Side { get; set; }
    public HitBtcOrderStatus Status { get; set; }
    public DateTime UpdateTime { get; set; }
    public bool IsMaker { get; set; }
}
