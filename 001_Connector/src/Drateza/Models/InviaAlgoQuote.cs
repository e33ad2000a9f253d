/*
 * Holds the last price, best bid and ask, and timestamp for one symbol.
 */
namespace Connector.Drateza.Models;

public class InviaAlgoQuote
{
    public string Symbol { get; set; } = string.Empty;

    public double LastPrice { get; set; }

    public double BestAsk { get; set; }

    public double BestBid { get; set; }

    public DateTime Time { get; set; }
}
