/*
 * Carries one fill of the user's order, with its price, quantity, side, time and maker flag.
 */
using Connector.CryptoExchanges.HitBtc.Enums;

namespace Connector.CryptoExchanges.HitBtc.Models;

/// <summary>
/// A fill of the user's order.
/// </summary>
public class HitBtcUserTrade
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string TradeId { get; set; }
    public double Price { get; set; }
    public double Quantity { get; set; }
    /// <summary>
    /// The side is a HitBtcDirection from the connector's own enums, not the HitBtcSide used by the
    /// order models.
    /// </summary>
    public HitBtcDirection Side { get; set; }
    public DateTime Timestamp { get; set; }
    public bool IsMaker { get; set; }
}
