/*
 * Plain data holder for one order: its identifiers, price, total and remaining quantity, side,
 * creation time and status.
 */
using Invia.Net.Enums;
using Invia.Net.Objects.Models.Rest;

namespace Connector.Drateza.Models;

public class InviaAlgoOrder
{
    public string Symbol { get; set; } = string.Empty;

    public string Portfolio { get; set; } = string.Empty;

    public string Board { get; set; } = string.Empty;

    public string ClientOrderId { get; set; } = string.Empty;

    public string OrderId { get; set; } = string.Empty;

    public double Price { get; set; }

    /// <summary>
    /// Separate from Quantity, so a partly filled order can carry both sizes; nothing here checks
    /// that it stays at or below Quantity.
    /// </summary>
    public double QuantityRemaining { get; set; }

    public double Quantity { get; set; }

    public InviaSide Side { get; set; }

    public DateTime CreatedTime { get; set; }

    public InviaOrderStatus Status { get; set; }
}
