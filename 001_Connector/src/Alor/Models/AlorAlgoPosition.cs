/*
 * Holding of one symbol in one portfolio, as a double quantity.
 */
namespace Connector.Alor.Models
{
    public class AlorAlgoPosition
    {
        public string Symbol { get; set; } = string.Empty;
        public string Portfolio { get; set; } = string.Empty;
        public double Quantity { get; set; }
    }
}
