/*
 * PhemexUserTrade.Side is a PhemexDirection from the connector's own enums, not the library's
 * PhemexSide that order records use; Price and Quantity are doubles.
 */
using Connector.CryptoExchanges.Phemex.Enums;

namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// A fill of the user's order.
/// </summary>
public class PhemexUserTrade
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string TradeId { get; set; }
    public double Price { get; set; }
    public double Quantity { get; set; }
    public PhemexDirection Side { get; set; }
    public DateTime Timestamp { get; set; }
    public bool IsMaker { get; set; }
}
