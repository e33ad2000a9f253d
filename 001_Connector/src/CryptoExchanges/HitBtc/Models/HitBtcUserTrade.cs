namespace Connector.CryptoExchanges.HitBtc.Models;

/// <summary>
/// A fill of the user's order (the private side is not written yet).
/// </summary>
public class HitBtcUserTrade
{
}
