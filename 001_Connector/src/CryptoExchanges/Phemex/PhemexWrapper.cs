namespace Connector.CryptoExchanges.Phemex
{
    /// <summary>
    /// Phemex WebSocket API + REST API Wrapper
    /// </summary>
    public class PhemexWrapper
    {
        /// <summary>
        /// Phemex REST API client
        /// </summary>
        public PhemexRest Rest { get; set; }
        /// <summary>
        /// Phemex WebSocket API client
        /// </summary>
        public PhemexSocket Socket { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rest">Phemex REST API client</param>
        /// <param name="socket">Phemex WebSocket API client</param>
        public PhemexWrapper(PhemexRest rest, PhemexSocket socket)
        {
            // Both clients are stored as given, without null checks, so either property may be
            // null if the caller passes null.
            Rest = rest;
            // Both setters are public, so either client can be replaced after construction.
            Socket = socket;
        }
    }
}
