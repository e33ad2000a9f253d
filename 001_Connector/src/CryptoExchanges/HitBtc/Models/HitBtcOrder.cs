namespace Connector.CryptoExchanges.HitBtc.Models;

/// <summary>
/// An order as read by REST (the private side is not written yet).
/// </summary>
public class HitBtcOrder
{
}
