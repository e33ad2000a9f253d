namespace Connector.CryptoExchanges.Commex.Enums
{
    /// <summary>
    /// Сторона ордера.
    /// </summary>
    public enum CommexDirection
    {
        /// <summary>
        /// На покупку.
        /// </summary>
        Buy,
        
        /// <summary>
        /// На продажу.
        /// </summary>
        Sell,
    }
}
