namespace Connector.CryptoExchanges.HitBtc.Enums
{
    /// <summary>
    /// Типы рынков поддерживаемых коннектором для Algo.
    /// </summary>
    public enum HitBtcTypeMarket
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
