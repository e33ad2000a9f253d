namespace Connector.CryptoExchanges.BingX
{
    /// <summary>
    /// One account's REST and socket pair, kept by the connector per key.
    /// </summary>
    public class BingXWrapper
    {
        public BingXRest Rest { get; }
        public BingXSocket Socket { get; }

        public BingXWrapper(BingXRest rest, BingXSocket socket)
        {
            Rest = rest;
            Socket = socket;
        }
    }
}
