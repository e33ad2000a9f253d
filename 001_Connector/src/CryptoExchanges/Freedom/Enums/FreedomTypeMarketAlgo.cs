namespace Connector.CryptoExchanges.Freedom.Enums
{
    /// <summary>
    /// Типы рынков поддерживаемых коннектором для Algo.
    /// </summary>
    public enum FreedomTypeMarketAlgo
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
