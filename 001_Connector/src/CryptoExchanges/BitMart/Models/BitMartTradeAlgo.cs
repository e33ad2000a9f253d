/*
 * A single trade record with price, volume, quantity, buy flag, numeric trade number and time.
 * Values start zero, false or empty.
 */
namespace Connector.CryptoExchanges.BitMart.Models;

public class BitMartTradeAlgo
{
    public string Symbol { get; set; } = string.Empty;

    public string ClassCode { get; set; } = string.Empty;

    public double Price { get; set; }

    public double Volume { get; set; }

    public bool IsBuy { get; set; }

    public long TradeNum { get; set; }

    public DateTime TradeTime { get; set; }

    public double Qty { get; set; }
}
