/*
 * A static class of strings prefixed with "LNO", named after the pieces of a new-order form:
 * account, class code, symbol, direction, quantity, price and a market-price flag. Being static,
 * it cannot be instantiated, and all values are fixed when the type is first used.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageNewOrder
    {
        public static readonly string NewOrderKey = "LNONewOrderKey";
        public static readonly string AccountKey = "LNOAccountKey";
        public static readonly string ClassCodeKey = "LNOClassCodeKey";
        public static readonly string SymbolKey = "LNOSymbolKey";
        public static readonly string BuyKey = "LNOBuyKey";
        public static readonly string SellKey = "LNOSellKey";
        public static readonly string CurrentPosKey = "LNOCurrentPosKey";
        public static readonly string ClosePosDescriptionKey = "LNOClosePosDescriptionKey";
        public static readonly string ReversPosDescriptionKey = "LNOReversPosDescriptionKey";
        public static readonly string LastPriceKey = "LNOLastPriceKey";
        public static readonly string QtyKey = "LNOQtyKey";
        public static readonly string PriceKey = "LNOPriceKey";
        public static readonly string IsMarketPriceKey = "LNOIsMarketPriceKey";
        public static readonly string HandOrderKey = "LNOHandOrderKey";

        /// <summary>
        /// HandOrderErrorKey is a separate string from HandOrderKey: "LNOHandOrderErrorKey" against
        /// "LNOHandOrderKey".
        /// </summary>
        public static readonly string HandOrderErrorKey = "LNOHandOrderErrorKey";
    }
}
