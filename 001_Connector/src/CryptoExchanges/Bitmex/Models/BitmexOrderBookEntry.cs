/*
 * One order book level: a price and the quantity offered at that price.
 */
namespace Connector.CryptoExchanges.Bitmex.Models;

public class BitmexOrderBookEntry
{
    public double Price { get; set; }
    public double Quantity { get; set; }
}
