namespace Connector.CryptoExchanges.Phemex.Enums
{
    /// <summary>
    /// Типы ордеров, отправляемых алгоритмам
    /// </summary>
    public enum PhemexAlgoOrderType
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
