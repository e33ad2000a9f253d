/*
 * A static class of strings prefixed with "LTOK", one per order table column, from date and time
 * through status, number, id, comment, robot name and ping.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageTableOrdersKeys
    {
        public static readonly string DateTimeKey = "LTOKDateTimeKey"; 
        public static readonly string AccountKey = "LTOKAccountKey"; 
        public static readonly string ClientCodeKey = "LTOKClientCodeKey";
        public static readonly string SymbolKey = "LTOKSymbolKey";
        public static readonly string ClassCodeKey = "LTOKClassCodeKey";
        public static readonly string DirKey = "LTOKDirKey";
        public static readonly string PriceKey = "LTOKPriceKey"; 
        public static readonly string QtyKey = "LTOKQtyKey";
        /// <summary>
        /// The value here is "LTOKBalancetKey", not the prefix plus the field name BlanceKey, so it
        /// cannot be derived from the name.
        /// </summary>
        public static readonly string BlanceKey = "LTOKBalancetKey";
        public static readonly string StatusKey = "LTOKStatusKey";
        public static readonly string NumberKey = "LTOKNumberKey";
        public static readonly string IdKey = "LTOKIdKey";
        public static readonly string CommentKey = "LTOKCommentKey";
        /// <summary>
        /// Likewise this value is "LTOKRobotNameKeyy", with a doubled final letter, rather than the
        /// prefix plus the field name.
        /// </summary>
        public static readonly string RobotNameKey = "LTOKRobotNameKeyy";
        public static readonly string PingKey = "LTOKPingKey";
    }
}
