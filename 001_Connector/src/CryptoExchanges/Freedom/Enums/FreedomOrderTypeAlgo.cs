namespace Connector.CryptoExchanges.Freedom.Enums
{
    /// <summary>
    /// Типы ордеров, отправляемых алгоритмам
    /// </summary>
    public enum FreedomOrderTypeAlgo
    {
        /// <summary>
        /// Лимитный ордер для FreedomAlgo
        /// </summary>
        Limit, 
        
        /// <summary>
        /// Рыночный ордер
        /// </summary>
        Market
    }
}
