/*
 * Holds one order book level: a price with separate sell and buy quantities.
 */
namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcOrderBookEntryAlgo
{
    public double Price { get; set; }
    public double SellQuantity { get; set; }
    public double BuyQuantity { get; set; }
}
