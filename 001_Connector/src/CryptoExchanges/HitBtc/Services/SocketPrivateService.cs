namespace Connector.CryptoExchanges.HitBtc.Services;

/// <summary>
/// Represents socket client.
/// </summary>
public class SocketPrivateService
{
    /// <summary>
    /// Holds no state yet; private socket updates are not wired in.
    /// </summary>
    public SocketPrivateService()
    {
    }
}
