namespace Connector.CryptoExchanges.HitBtc.Enums
{
    /// <summary>
    /// Типы ордеров, отправляемых алгоритмам
    /// </summary>
    public enum HitBtcAlgoOrderType
    {
        /// <summary>
        /// Рыночный ордер.
        /// </summary>
        Market, 
        
        /// <summary>
        /// Лимитный ордер
        /// </summary>
        Limit
    }
}
