/*
 * Builds one BTSERestClient per service instance and exposes it through a public readonly field.
 */
using BTSE.Net.Clients;

namespace Connector.CryptoExchanges.BTSE.Services
{
    public class RestPublicService
    {
        public readonly BTSERestClient _restClient;

        public RestPublicService()
        {
            _restClient = new BTSERestClient();
        }
    }
}
