/*
 * Carries one asset's overall and available balance figures from a stream update.
 */
using System.Security;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcBalanceStream
{
    public double AllBalance { get; set; }
    public double AvailableBalance { get; set; }
    public string Asset { get; set; } = string.Empty;
}
