/*
 * Declares a public class whose parameterless constructor holds no state and does nothing.
 */
namespace Connector.CryptoExchanges.BTSE.Services
{
    public class SocketPublicService
    {
        public SocketPublicService()
        {

        }
    }
}
