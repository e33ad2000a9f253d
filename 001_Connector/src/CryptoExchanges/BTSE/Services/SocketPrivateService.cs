/*
 * Declares an empty internal class, with no members and no state.
 */
namespace Connector.CryptoExchanges.BTSE.Services
{
    internal class SocketPrivateService
    {

    }
}
