namespace Localization
{
    /// <summary>
    /// Keys start with "LETCK" and are const so enum members can pass them to ResourceKeyAttribute.
    /// </summary>
    public static class LanguageEnumTypeChangeKeys
    {
        /// <summary>
        /// Пункты цены
        /// <para>Points of price</para>
        /// </summary>
        public const string PricePointsKey = $"LETCKPricePointsKey";
        /// <summary>
        /// Проценты
        /// <para> Percent</para>
        /// </summary>
        public const string PercentsKey = $"LETCKPercentsKey";
        /// <summary>
        /// Цена (в валюте инструмента)
        /// <para>Price(in the form of an instrument)</para>
        /// </summary>
        public const string PriceCurrencyKey = $"LETCKPriceCurrencyKey";
    }
}
