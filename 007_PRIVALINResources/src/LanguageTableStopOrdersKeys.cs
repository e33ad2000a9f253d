/*
 * A static class of strings prefixed with "LTSOK", one per stop-order table column. The columns
 * cover the stop type, direction, stop and limit prices, activation price, OtstupMinMaxKey,
 * slippage, quantity, status, result, and the stop and order numbers.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTableStopOrdersKeys
    {
        public static readonly string DateTimeKey = "LTSOKDateTimeKey";
        public static readonly string AccountKey = "LTSOKAccountKey";
        public static readonly string ClientCodeKey = "LTSOKClientCodeKey";
        public static readonly string SymbolKey = "LTSOKSymbolKey";
        public static readonly string ClassCodeKey = "LTSOKClassCodeKey";
        public static readonly string TypeStopKey = "LTSOKTypeStopKey";
        public static readonly string DirKey = "LTSOKDirKey";
        public static readonly string StopPriceKey = "LTSOKStopPriceKey";
        public static readonly string PriceKey = "LTSOKPriceKey";
        public static readonly string PriceActivationKey = "LTSOKPriceActivationKey";
        public static readonly string OtstupMinMaxKey = "LTSOKOtstupMinMaxKey";
        public static readonly string SlippageKey = "LTSOKSlippageKey";
        public static readonly string QtyKey = "LTSOKQtyKey";
        /// <summary>
        /// This value is "LTSOKBalancetKey", not the prefix plus the field name BlanceKey, matching
        /// the same field in LanguageTableOrdersKeys.
        /// </summary>
        public static readonly string BlanceKey = "LTSOKBalancetKey";
        public static readonly string StatusKey = "LTSOKStatusKey";
        public static readonly string ResultKey = "LTSOKResultKey";
        public static readonly string NumberKey = "LTSOKNumberKey";
        public static readonly string NumberOrderKey = "LTSOKNumberOrderKey";
        public static readonly string IdKey = "LTSOKIdKey";
        public static readonly string CommentKey = "LTSOKCommentKey";
    }
}
