/*
 * Holds the quantity held for one symbol within one portfolio.
 */
namespace Connector.Drateza.Models;

public class InviaAlgoPosition
{
    public string Symbol { get; set; } = string.Empty;

    public string Portfolio { get; set; } = string.Empty;

    public double Quantity { get; set; }
}
