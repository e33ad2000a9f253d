/*
 * One price level with separate sell and buy quantities, all doubles.
 */
namespace Connector.CryptoExchanges.BitMart.Models;

public class BitMartOrderBookEntryAlgo
{
    public double Price { get; set; }

    public double SellQuantity { get; set; }

    public double BuyQuantity { get; set; }
}
