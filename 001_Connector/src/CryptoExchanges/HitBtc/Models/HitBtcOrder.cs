/*
 * Carries one order as REST reads it, with its id, side, status and creation time.
 */
using HitBtc.Net.Enums;

namespace Connector.CryptoExchanges.HitBtc.Models;

/// <summary>
/// An order as read by REST.
/// </summary>
public class HitBtcOrder
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string ClientOrderId { get; set; }
    public DateTime CreatedTime { get; set; }
    /// <summary>
    /// Price and quantities are double, not decimal, so they can carry binary rounding.
    /// </summary>
    public double Price { get; set; }
    public double Quantity { get; set; }
    public double QuantityRemaining { get; set; }
    public HitBtcSide Side { get; set; }
    public HitBtcOrderStatus Status { get; set; }
}
