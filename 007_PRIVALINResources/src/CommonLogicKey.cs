/*
 * Holds the largest group of public static readonly strings here, each the field name prefixed
 * with "CLK". Blank lines split the fields into groups whose names cover cancelling and changing
 * orders, price and quantity differences, exits, placing orders, script actions and reasons for
 * closing. The class has an empty public constructor and no instance state, and every value is
 * fixed when the type is first touched.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class CommonLogicKey
    {
        /// <summary>
        /// An instance made with this constructor gives no access to the fields, since they are
        /// static; C# requires CommonLogicKey.FieldName.
        /// </summary>
        public CommonLogicKey(){}

        /// <summary>
        /// Being static readonly rather than const, these strings are read at run time from this
        /// assembly, so changing a value does not require rebuilding callers, but they cannot serve
        /// as switch case labels or attribute arguments.
        /// </summary>
        public static readonly string OrderOnCloseKey = "CLKOrderOnCloseKey";
        public static readonly string OrderOnCloseShortKey = "CLKOrderOnCloseShortKey";
        public static readonly string CancelStopOrderKey = "CLKCancelStopOrderKey";
        public static readonly string ChangedStopOrderKey = "CLKChangedStopOrderKey";
        public static readonly string NewTypeKey = "CLKNewTypeKey";

        /// <summary>
        /// CancelOrderKey, CancelOrder2Key and CancelOrder3Key hold three different strings; the
        /// digit is part of each value, so picking the wrong field yields a different entry.
        /// </summary>
        public static readonly string CancelOrderKey = "CLKCancelOrderKey";
        public static readonly string ChangedOrderOnCloseKey = "CLKChangedOrderOnCloseKey";
        public static readonly string DifferentQtyLotsKey = "CLKDifferentQtyLotsKey";
        public static readonly string NewQtyKey = "CLKNewQtyKey";
        public static readonly string CurrentOrderOnCloseKey = "CLKCurrentOrderOnCloseKey";
        public static readonly string ExecutedKey = "CLKExecutedKey";

        public static readonly string DifferentPriceKey = "CLKDifferentPriceKey";
        public static readonly string NewPriceKey = "CLKNewPriceKey";

        public static readonly string CancelOrder2Key = "CLKCancelOrder2Key";
        public static readonly string ChangedPriceKey = "CLKChangedPriceKey";
        public static readonly string ChangedPriceStopOrderKey = "CLKChangedPriceStopOrderKey";
        /// <summary>
        /// DifferentPrice2Key pairs with DifferentPriceKey above in the same way:
        /// "CLKDifferentPrice2Key" versus "CLKDifferentPriceKey".
        /// </summary>
        public static readonly string DifferentPrice2Key = "CLKDifferentPrice2Key";
        public static readonly string ErrorDetermineVolumeKey = "CLKErrorDetermineVolumeKey";

        public static readonly string ExitByProfitKey = "CLKExitByProfitKey";
        public static readonly string ExitByStopKey = "CLKExitByStopKey";
        public static readonly string SendSignalFromScriptKey = "CLKSendSignalFromScriptKey";
        public static readonly string ErrorMergeOrdersKey = "CLKErrorMergeOrdersKey";
        public static readonly string MergeKey = "CLKMergeKey";
        public static readonly string SeparationKey = "CLKSeparationKey";

        public static readonly string PlaceStopLimitKey = "CLKPlaceStopLimitKey";
        public static readonly string PlaceLimitOrderKey = "CLKPlaceLimitOrderKey";
        public static readonly string PlaceLinkedOrderKey = "CLKPlaceLinkedOrderKey";
        public static readonly string PlaceTrailingProfitKey = "CLKPlaceTrailingProfitKey";
        /// <summary>
        /// PlaceTrailingProfit2Key likewise differs from PlaceTrailingProfitKey only by the digit
        /// in its value.
        /// </summary>
        public static readonly string PlaceTrailingProfit2Key = "CLKPlaceTrailingProfit2Key";


        public static readonly string CloseBySignalKey = "CLKCloseBySignalKey";
        public static readonly string NumberOrderKey = "CLKNumberOrderKey";
        public static readonly string CancelOrderFromScriptKey = "CLKCancelOrderFromScriptKey";
        public static readonly string NumberStopOrderKey = "CLKNumberStopOrderKey";
        /// <summary>
        /// CancelStopOrder2Key is separate from CancelStopOrderKey in the first group, giving
        /// "CLKCancelStopOrder2Key" against "CLKCancelStopOrderKey".
        /// </summary>
        public static readonly string CancelStopOrder2Key = "CLKCancelStopOrder2Key";
        public static readonly string NumberTrailingStopKey = "CLKNumberTrailingStopKey";
        public static readonly string CancelTrailingOrderKey = "CLKCancelTrailingOrderKey";
        public static readonly string VirtualOrderKey = "CLKVirtualOrderKey";
        public static readonly string IdTransactionKey = "CLKIdTransactionKey";

        public static readonly string CloseByProfitKey = "CLKCloseByProfitKey";
        public static readonly string CloseByTimeKey = "CLKCloseByTimeKey";
        public static readonly string CloseByStopKey = "CLKCloseByStopKey";
        /// <summary>
        /// CloseBySignal2Key holds "CLKCloseBySignal2Key", distinct from CloseBySignalKey in the
        /// group above.
        /// </summary>
        public static readonly string CloseBySignal2Key = "CLKCloseBySignal2Key";
        public static readonly string CloseByTrailingProfitKey = "CLKCloseByTrailingProfitKey";
        /// <summary>
        /// SymbolKey here resolves to "CLKSymbolKey", unlike the SymbolKey fields of the table and
        /// window classes, which carry their own prefixes.
        /// </summary>
        public static readonly string SymbolKey = "CLKSymbolKey";
        public static readonly string ProfitKey = "CLKProfitKey";
        public static readonly string StopLimitKey = "CLKStopLimitKey";
        public static readonly string BreakevenKey = "CLKBreakevenKey";
        public static readonly string TrailingStopKey = "CLKTrailingStopKey";
        public static readonly string RobotStoppedKey = "CLKRobotStoppedKey";
        public static readonly string CancelOrder3Key = "CLKCancelOrder3Key";
        public static readonly string ClosePositionFromMenuKey = "CLKClosePositionFromMenuKey";
        public static readonly string CancelPositionFromMenuKey = "CLKCancelPositionFromMenuKey";
        public static readonly string DeletedOpenPositionKey = "CLKDeletedOpenPositionKey";
        public static readonly string ErrorDataKey = "CLKErrorDataKey";
    }
}
