/*
 * A static class of strings prefixed with "LOPK". The names fall into two runs: Deal-prefixed
 * fields for deal columns (date, time, symbol, operation, quantity, price, direction, order
 * number, deal number, comment) and unprefixed ones for position columns. Further fields name
 * converting to real and to history. All are static readonly and fixed at type initialization.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageOpenPositionKeys
    {
        public static readonly string OpenPositionsKey = "LOPKOpenPositionsKey";
        public static readonly string ConvertToHistoryKey = "LOPKConvertToHistoryKey";
        public static readonly string ConvertToRealKey = "LOPKConvertToRealKey";
        /// <summary>
        /// DealDateKey and DateKey are separate strings, "LOPKDealDateKey" and "LOPKDateKey"; the
        /// same split holds for time, symbol, operation and quantity.
        /// </summary>
        public static readonly string DealDateKey = "LOPKDealDateKey";
        public static readonly string DealTimeKey = "LOPKDealTimeKey";
        public static readonly string DealSymbolKey = "LOPKDealSymbolKey";
        public static readonly string DealOperationKey = "LOPKDealOperationKey";
        public static readonly string DealQtyKey = "LOPKDealQtyKey";
        public static readonly string DealPriceKey = "LOPKDealPriceKey";
        public static readonly string DealDirectionKey = "LOPKDealDirectionKey";
        public static readonly string DealNumberOrderKey = "LOPKDealNumberOrderKey";
        public static readonly string DealNumberKey = "LOPKDealNumberKey";
        public static readonly string DealCommentKey = "LOPKDealCommentKey";
        public static readonly string TypeKey = "LOPKTypeKey";
        public static readonly string DateKey = "LOPKDateKey";
        public static readonly string TimeKey = "LOPKTimeKey";
        public static readonly string SymbolKey = "LOPKSymbolKey";
        public static readonly string ClassCodeKey = "LOPKClassCodeKey";
        public static readonly string OperationKey = "LOPKOperationKey";
        public static readonly string SignalOpenKey = "LOPKSignalOpenKey";
        public static readonly string QtyKey = "LOPKQtyKey";
        public static readonly string FilledKey = "LOPKFilledKey";
        public static readonly string StatusOpenKey = "LOPKStatusOpenKey";
        public static readonly string IdKey = "LOPKIdKey";
        public static readonly string NumberKey = "LOPKNumberKey";
        public static readonly string PriceOpenKey = "LOPKPriceOpenKey";
        public static readonly string InfoKey = "LOPKInfoKey";
        /// <summary>
        /// IsRealKey and IsHistoryKey are distinct from ConvertToRealKey and ConvertToHistoryKey
        /// above; each of the four has its own value.
        /// </summary>
        public static readonly string IsRealKey = "LOPKIsRealKey";
        public static readonly string IsHistoryKey = "LOPKIsHistoryKey";

    }
}
