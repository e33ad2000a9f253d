/*
 * A static class of strings prefixed with "LTDK", one per deal table column: date and time,
 * account, client code, symbol, class code, direction, price, quantity, volume, deal and order
 * numbers, a maker flag and a comment.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTableDealsKeys
    {
        public static readonly string DateTimeKey = "LTDKDateTimeKey";
        public static readonly string AccountKey = "LTDKAccountKey";
        public static readonly string ClientCodeKey = "LTDKClientCodeKey";
        public static readonly string SymbolKey = "LTDKSymbolKey";
        public static readonly string ClassCodeKey = "LTDKClassCodeKey";
        public static readonly string DirKey = "LTDKDirKey";
        public static readonly string PriceKey = "LTDKPriceKey";
        public static readonly string QtyKey = "LTDKQtyKey";
        public static readonly string VolumeKey = "LTDKVolumeKey";
        /// <summary>
        /// NumberKey and NumberOrderKey are separate strings, "LTDKNumberKey" and
        /// "LTDKNumberOrderKey".
        /// </summary>
        public static readonly string NumberKey = "LTDKNumberKey";
        public static readonly string NumberOrderKey = "LTDKNumberOrderKey";
        public static readonly string IsMakerKey = "LTDKIsMakerKey";
        public static readonly string CommentKey = "LTDKCommentKey";

    }
}
