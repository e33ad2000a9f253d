namespace Connector.CryptoExchanges.Gateio.Models
{
    /// <summary>
    /// Типы сторон ордера, используемых Gateio.
    /// </summary>
    public enum GateioOrderSide
    {
        /// <summary>
        /// Buy.
        /// </summary>
        Buy,
        
        /// <summary>
        /// Sell.
        /// </summary>
        Sell
    }
}
