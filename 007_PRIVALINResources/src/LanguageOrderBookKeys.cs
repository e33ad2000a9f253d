namespace PRIVALIN.Resources
{
    /// <summary>
    /// Lookup keys of the order book, each value the field name prefixed with "LOBK".
    /// </summary>
    public static class LanguageOrderBookKeys
    {
        public static readonly string BuyKey = "LOBKBuyKey";
        public static readonly string SellKey = "LOBKSellKey";
    }
}
