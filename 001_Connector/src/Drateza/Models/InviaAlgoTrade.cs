/*
 * Holds one market trade: symbol, board, price, amount, time and direction, using the connector's
 * own direction enum.
 */
using Connector.Drateza.Enums;

namespace Connector.Drateza.Models;

public class InviaAlgoTrade
{
    public string Symbol { get; set; } = string.Empty;

    public string Board { get; set; } = string.Empty;

    public double Price { get; set; }

    public double Amount { get; set; }

    public DateTime TradeTime { get; set; }

    public InviaDirection Side { get; set; }
}
