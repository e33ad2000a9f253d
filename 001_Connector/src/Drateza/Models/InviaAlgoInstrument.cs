/*
 * Holds one instrument's trading status, its allowed price band and its buy and sell margin
 * values; both strings start empty, not null.
 */
using Invia.Net.Enums;

namespace Connector.Drateza.Models;

public class InviaAlgoInstrument
{
    public string Symbol { get; set; } = string.Empty;

    public string Board { get; set; } = string.Empty;

    public InviaTradingStatus TradingStatus { get; set; }

    public double MinPrice { get; set; }

    public double MaxPrice { get; set; }

    public double MarginBuy { get; set; }

    public double MarginSell { get; set; }
}
