/*
 * Symbol and funding rate, filled per item by the funding subscription.
 */
using System.Security;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcFunding
{
    public string Symbol { get; set; } = string.Empty;
    public double FundingRate { get; set; }
}
