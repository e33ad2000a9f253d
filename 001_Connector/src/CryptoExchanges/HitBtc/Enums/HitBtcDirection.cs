namespace Connector.CryptoExchanges.HitBtc.Enums
{
    /// <summary>
    /// Сторона ордера.
    /// </summary>
    public enum HitBtcDirection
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
