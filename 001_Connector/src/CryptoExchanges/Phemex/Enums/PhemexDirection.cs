namespace Connector.CryptoExchanges.Phemex.Enums
{
    /// <summary>
    /// Сторона ордера.
    /// </summary>
    public enum PhemexDirection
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
