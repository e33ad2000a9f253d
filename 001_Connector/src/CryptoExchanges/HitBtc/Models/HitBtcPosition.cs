/*
 * Symbol with its position quantity as a double value.
 */
using System.Security;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcPosition
{
    public string Symbol { get; set; } = string.Empty;
    public double Quantity { get; set; }
}
