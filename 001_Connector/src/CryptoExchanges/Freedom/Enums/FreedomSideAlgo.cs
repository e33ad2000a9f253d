namespace Connector.CryptoExchanges.Freedom.Enums
{
    /// <summary>
    /// Направление получаемой позиции по ордеру.
    /// Используется для FreedomAlgoOrder.
    /// </summary>
    public enum FreedomSideAlgo
    {
        /// <summary>
        /// Покупка.
        /// Соответствует Bid в FIX Protocol.
        /// </summary>
        Buy, 
        
        /// <summary>
        /// Продажа.
        /// Соответствует Ask в FIX Protocol.
        /// </summary>
        Sell
    }
}
