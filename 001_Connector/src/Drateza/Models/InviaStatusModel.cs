/*
 * Holds the trading status reported for one symbol on one board.
 */
using Invia.Net.Enums;

namespace Connector.Drateza.Models;

public class InviaStatusModel
{
    public string Symbol { get; set; } = string.Empty;

    public string Board { get; set; } = string.Empty;

    public InviaTradingStatus Status { get; set; }
}
