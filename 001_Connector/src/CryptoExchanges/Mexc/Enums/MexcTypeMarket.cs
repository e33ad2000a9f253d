namespace Connector.CryptoExchanges.Mexc.Enums
{
    /// <summary>
    /// Типы рынков поддерживаемых коннектором для Algo.
    /// </summary>
    public enum MexcTypeMarket
    {
        /// <summary>
        /// Спотовый рынок.
        /// </summary>
        Spot,
        
        /// <summary>
        /// Фьючерсный рынок.
        /// </summary>
        Future,

        /// <summary>
        /// Рынок не выбран (публичный клиент).
        /// </summary>
        Empty
    }
}
