namespace Connector.CryptoExchanges.Commex.Enums
{
    /// <summary>
    /// Типы рынков поддерживаемых коннектором для Algo.
    /// </summary>
    public enum CommexTypeMarket
    {
        /// <summary>
        /// Спотовый рынок.
        /// </summary>
        Spot,
        
        /// <summary>
        /// Фьючерсный рынок.
        /// </summary>
        Futures,
        
        /// <summary>
        /// Неизвестно.
        /// </summary>
        Unknow
    }
}
