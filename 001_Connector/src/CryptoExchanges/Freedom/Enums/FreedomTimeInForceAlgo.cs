namespace Connector.CryptoExchanges.Freedom.Enums
{
    /// <summary>
    /// Параметр времени отправления ордера.
    /// Время для алгоритма и время для биржи
    /// </summary>
    public enum FreedomTimeInForceAlgo
    {
        /// <summary>
        /// В сессию
        /// В FIX Protocol соответствует Day.
        /// </summary>
        Day, 
        
        /// <summary>
        /// До первой ступени (не реализовано)
        /// В FIX Protocol не имеет эквивалента (Day Exit).
        /// </summary>
        DayExit,
        
        /// <summary>
        /// До отмены
        /// В FIX Protocol соответствует GoodTillCandsel.
        /// </summary>
        GTC
    }
}
