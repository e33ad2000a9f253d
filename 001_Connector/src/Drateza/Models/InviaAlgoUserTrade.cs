/*
 * Holds one of the user's own fills, linked to its order and portfolio by OrderId and Portfolio,
 * with price, quantity, time and direction.
 */
using Connector.Drateza.Enums;

namespace Connector.Drateza.Models;

public class InviaAlgoUserTrade
{
    public string Symbol { get; set; } = string.Empty;

    public string Portfolio { get; set; } = string.Empty;

    public string Board { get; set; } = string.Empty;

    public string OrderId { get; set; } = string.Empty;

    public string TradeId { get; set; } = string.Empty;

    public double Price { get; set; }

    public double Quantity { get; set; }

    public DateTime Timestamp { get; set; }

    public InviaDirection Side { get; set; }
}
