namespace Connector.CryptoExchanges.HitBtc.Models;

/// <summary>
/// An order update from the private stream (the private side is not written yet).
/// </summary>
public class HitBtcOrderStream
{
}
