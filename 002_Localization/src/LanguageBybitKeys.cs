/*
 * Provides the string identifiers for Bybit error messages: server timeouts and time windows, API
 * key validity and expiry, permissions, IP bans and mismatches, rate limits, unified account
 * rules, balances, coins and minimum order size.
 */
namespace Localization;

public static class LanguageBybitKeys
{
    /// <summary>
    /// Each value is LBybitK followed by the field name with its spelling unchanged, e.g.
    /// "LBybitKUnifiedAccountIsNotSsupportedKey". Renaming a field doesn't change its value; only
    /// editing the literal does.
    /// </summary>
    public static readonly string ServerTimeOutKey = "LBybitKServerTimeOutKey";
    public static readonly string TimeWindowRangeKey = "LBybitKTimeWindowRangeKey";
    public static readonly string APIKeyIsInvalidKey = "LBybitKAPIKeyIsInvalidKey";
    public static readonly string PermissionDeniedKey = "LBybitKPermissionDeniedKey";
    public static readonly string TooManyRequestKey = "LBybitKTooManyRequestKey";
    public static readonly string UserAuthenticationFailedKey = "LBybitKUserAuthenticationFailedKey";
    public static readonly string IPBannedKey = "LBybitKIPBannedKey";
    public static readonly string UnmatchedIPKey = "LBybitKUnmatchedIPKey";
    public static readonly string ServerErrorKey = "LBybitKServerErrorKey";
    public static readonly string OnlyUnifiedRequestKey = "LBybitKOnlyUnifiedRequestKey";
    public static readonly string WalletBalanceIsInsufficientKey = "LBybitKWalletBalanceIsInsufficientKey";
    public static readonly string AvailableBalanceIsInsufficientKey = "LBybitKAvailableBalanceIsInsufficientKey";
    public static readonly string InvalidCoinKey = "LBybitKInvalidCoinKey";
    public static readonly string UnifiedAccountIsNotSsupportedKey = "LBybitKUnifiedAccountIsNotSsupportedKey";
    public static readonly string OrderMinQuantityKey = "LBybitKOrderMinQuantityKey";
    public static readonly string KeyExpiredKey = "LBybitKKeyExpiredKey";
}
