/*
 * String keys for the trading directions long, short, and long and short together, each stored as
 * TTK followed by the field name.
 */
namespace PRIVALIN.Resources
{
    public static class TradingTypeKeys
    {
        /// <summary>
        /// TTKLongKey
        /// </summary>
        public static readonly string LongKey = "TTKLongKey";

        /// <summary>
        /// TTKShortKey
        /// </summary>
        public static readonly string ShortKey = "TTKShortKey";

        /// <summary>
        /// The third direction key has no summary comment, unlike the two above.
        /// </summary>
        public static readonly string LongAndShortKey = "TTKLongAndShortKey";
    }
}
