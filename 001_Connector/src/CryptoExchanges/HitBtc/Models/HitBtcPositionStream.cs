/*
 * Symbol and quantity of a position as carried by a stream update.
 */
using System.Security;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcPositionStream
{
    public string Symbol { get; set; } = string.Empty;
    public double Quantity { get; set; }
}
