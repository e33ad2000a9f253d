/*
 * One book level: a price and its quantity.
 */
namespace Connector.CryptoExchanges.Phemex.Models;


public class PhemexOrderBookEntry
{
    public double Price { get; set; }
    public double Quantity { get; set; }
}
