using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.HitBtc.Services
{
    /// <summary>
    /// Has no members; constructing it does nothing.
    /// </summary>
    public class RestPrivateService
    {
        public RestPrivateService()
        {
        }
    }
}
