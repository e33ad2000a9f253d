namespace BelbeNor
{
    /// <summary>
    /// последний период
    /// </summary>
    public enum EnumBackTestLastPeriod
    {
        /// <summary>
        /// день
        /// </summary>
        Day,

        /// <summary>
        /// неделя
        /// </summary>
        Week,

        /// <summary>
        /// месяц
        /// </summary>
        Month,

        /// <summary>
        /// кв-л
        /// </summary>
        Quarter,

        /// <summary>
        /// год
        /// </summary>
        Year
    }
}
