/*
 * Pairs a HitBtcRest with a HitBtcSocket so one object carries both; both properties can be
 * replaced after construction.
 */
using Connector.CryptoExchanges.HitBtc;

namespace Connector.CryptoExchanges.HitBtc
{
    internal class HitBtcWrapper
    {

        public HitBtcRest Rest { get; set; }

        public HitBtcSocket Socket { get; set; }

        public HitBtcWrapper(HitBtcRest rest, HitBtcSocket socket)
        {
            Rest = rest;
            Socket = socket;
          
        }
    }
}
