/*
 * A mutable record describing one instrument: identifying strings, two flags, numeric precision,
 * lot, step, cost and amount limits, and a change timestamp. Strings start empty, and numbers
 * start at zero.
 */
namespace Connector.CryptoExchanges.BitMart.Models;

public class BitMartExchangeInfoAlgo
{
    public string Symbol { get; set; } = string.Empty;

    public string ClassCode { get; set; } = string.Empty;

    public bool IsCrypto { get; set; }

    public bool IsTrade { get; set; }

    public string BaseActive { get; set; } = string.Empty;

    public string ShortName { get; set; } = string.Empty;

    public int Accuracy { get; set; }

    public double LotSize { get; set; }

    public double MinStep { get; set; }

    public double PointCost { get; set; }

    public double MinAmount { get; set; }

    public double MaxAmount { get; set; }

    public int LotSizeAccuracy { get; set; }

    /// <summary>
    /// Stays DateTime.MinValue until assigned.
    /// </summary>
    public DateTime TimeLastChange { get; set; }
}
