namespace Connector.CryptoExchanges.Commex.Enums
{
    /// <summary>
    /// Типы ордеров, отправляемых алгоритмам
    /// </summary>
    public enum CommexOrderType
    {
        /// <summary>
        /// Рыночный ордер.
        /// </summary>
        Market, 
        
        /// <summary>
        /// Лимитный ордер
        /// </summary>
        Limit,
        
        /// <summary>
        /// Лимит + только мейкер.
        /// </summary>
        LimitMaker
    }
}
