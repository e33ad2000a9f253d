using Phemes.Net.Enums;

namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// An order update from a private stream; futures updates also carry the fill's price, quantity and id.
/// </summary>
public class PhemexOrderStream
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
    public PhemexSide Side { get; set; }
    public PhemexOrderStatus Status { get; set; }
    public DateTime UpdateTime { get; set; }
    public bool BuyerIsMaker { get; set; }
}
