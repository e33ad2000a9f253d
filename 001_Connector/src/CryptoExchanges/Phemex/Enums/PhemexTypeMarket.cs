namespace Connector.CryptoExchanges.Phemex.Enums
{
    /// <summary>
    /// Типы рынков поддерживаемых коннектором для Algo.
    /// </summary>
    public enum PhemexTypeMarket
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
