/*
 * Holds one asset's available and total amounts as double values.
 */
using System.Security;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtc
{
    public double Available { get; set; }
    public double Total { get; set; }
    public string Asset { get; set; } = string.Empty;
}
