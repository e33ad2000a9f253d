/*
 * Bundles the exchange's REST service and socket service into one object, so callers can pass both
 * around together.
 */
using Connector.CryptoExchanges.Bitmex.Services;

namespace Connector.CryptoExchanges.Bitmex
{
    public class BitmexWrapper
    {
        public BitmexRest Rest { get; set; }
        public BitmexSocket Socket { get; set; }

        public BitmexWrapper(BitmexRest rest, BitmexSocket socket)
        {
            Rest = rest;
            Socket = socket;
        }
    }
}
