/*
 * Holds sixteen string keys whose names match error conditions from the Bybit API, such as
 * timeouts, an invalid or expired API key, too many requests, a banned or unmatched IP, and
 * insufficient wallet or available balance. Each value is the prefix LBybitK followed by the field
 * name, so TooManyRequestKey holds "LBybitKTooManyRequestKey". The fields are static readonly
 * strings with no logic around them: they are assigned once at type initialization and only read
 * afterwards. A field's spelling and its value's spelling are kept identical by hand, letter for
 * letter, including unusual spellings.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// The LBybitK prefix keeps these strings distinct from the other exchange key classes here,
    /// which reuse similar field names with other prefixes. For example, a field named like
    /// TooManyRequestKey in another class would still hold a different string. When adding a key,
    /// write the value as the prefix plus the exact field name, so this class keeps one consistent
    /// pattern throughout.
    /// </summary>
    public static class LanguageBybitKeys
    {
        /// <summary>
        /// LBybitKServerTimeOutKey
        /// </summary>
        public static readonly string ServerTimeOutKey = "LBybitKServerTimeOutKey";

        /// <summary>
        /// LBybitKTimeWindowRangeKey
        /// </summary>
        public static readonly string TimeWindowRangeKey = "LBybitKTimeWindowRangeKey";

        /// <summary>
        /// LBybitKAPIKeyIsInvalidKey
        /// </summary>
        public static readonly string APIKeyIsInvalidKey = "LBybitKAPIKeyIsInvalidKey";

        /// <summary>
        /// LBybitKPermissionDeniedKey
        /// </summary>
        public static readonly string PermissionDeniedKey = "LBybitKPermissionDeniedKey";

        /// <summary>
        /// LBybitKTooManyRequestKey
        /// </summary>
        public static readonly string TooManyRequestKey = "LBybitKTooManyRequestKey";

        /// <summary>
        /// LBybitKUserAuthenticationFailedKey
        /// </summary>
        public static readonly string UserAuthenticationFailedKey = "LBybitKUserAuthenticationFailedKey";

        /// <summary>
        /// LBybitKIPBannedKey
        /// </summary>
        public static readonly string IPBannedKey = "LBybitKIPBannedKey";

        /// <summary>
        /// LBybitKUnmatchedIPKey
        /// </summary>
        public static readonly string UnmatchedIPKey = "LBybitKUnmatchedIPKey";

        /// <summary>
        /// LBybitKServerErrorKey
        /// </summary>
        public static readonly string ServerErrorKey = "LBybitKServerErrorKey";

        /// <summary>
        /// LBybitKOnlyUnifiedRequestKey
        /// </summary>
        public static readonly string OnlyUnifiedRequestKey = "LBybitKOnlyUnifiedRequestKey";

        /// <summary>
        /// LBybitKWalletBalanceIsInsufficientKey
        /// </summary>
        public static readonly string WalletBalanceIsInsufficientKey = "LBybitKWalletBalanceIsInsufficientKey";

        /// <summary>
        /// LBybitKAvailableBalanceIsInsufficientKey
        /// </summary>
        public static readonly string AvailableBalanceIsInsufficientKey = "LBybitKAvailableBalanceIsInsufficientKey";

        /// <summary>
        /// LBybitKInvalidCoinKey
        /// </summary>
        public static readonly string InvalidCoinKey = "LBybitKInvalidCoinKey";

        /// <summary>
        /// LBybitKUnifiedAccountIsNotSsupportedKey
        /// </summary>
        public static readonly string UnifiedAccountIsNotSsupportedKey = "LBybitKUnifiedAccountIsNotSsupportedKey";

        /// <summary>
        /// LBybitKOrderMinQuantityKey
        /// </summary>
        public static readonly string OrderMinQuantityKey = "LBybitKOrderMinQuantityKey";

        /// <summary>
        /// LBybitKKeyExpiredKey
        /// </summary>
        public static readonly string KeyExpiredKey = "LBybitKKeyExpiredKey";
    }
}
