namespace Localization
{
    /// <summary>
    /// Keys start with "LEOK", which keeps them separate from the "LNO" buy and sell keys of the
    /// order form. Being static readonly, they cannot be passed to ResourceKeyAttribute.
    /// </summary>
    public class LanguageEnumOperationKeys
    {
        /// <summary>
        /// Покупка
        /// <para>Buy</para>
        /// </summary>
        public static readonly string BuyKey = $"LEOKBuyKey";
        /// <summary>
        /// Продажа
        /// <para>Sale</para>
        /// </summary>
        public static readonly string SellKey = $"LEOKSellKey";
    }

}
