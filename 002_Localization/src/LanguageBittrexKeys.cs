/*
 * Defines the string identifiers for Bittrex messages: five state keys each for the account
 * balance, orders and deals streams. Order rejection reasons follow: insufficient funds, order
 * limits, an offline currency and post-only.
 */
namespace Localization;

public static class LanguageBittrexKeys
{
    /// <summary>
    /// Values are LBittK plus the field name. LBittK differs from the Bitfinex prefix LBitK by one
    /// letter, and that is all that keeps "LBittKErrorOrdersActivityPausedKey" apart from
    /// "LBitKErrorOrdersActivityPausedKey".
    /// </summary>
    public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LBittKErrorAccountBalanceActivityUnPausedKey";
    public static readonly string ErrorAccountBalanceActivityPausedKey = "LBittKErrorAccountBalanceActivityPausedKey";
    public static readonly string ErrorAccountBalanceConnectionClosedKey = "LBittKErrorAccountBalanceConnectionClosedKey";
    public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LBittKErrorAccountBalanceConnectionRestoredKey";
    public static readonly string ErrorAccountBalanceConnectionLostKey = "LBittKErrorAccountBalanceConnectionLostKey";

    public static readonly string ErrorOrdersActivityUnPausedKey = "LBittKErrorOrdersActivityUnPausedKey";
    public static readonly string ErrorOrdersActivityPausedKey = "LBittKErrorOrdersActivityPausedKey";
    public static readonly string ErrorOrdersConnectionClosedKey = "LBittKErrorOrdersConnectionClosedKey";
    public static readonly string ErrorOrdersConnectionRestoredKey = "LBittKErrorOrdersConnectionRestoredKey";
    public static readonly string ErrorOrdersConnectionLostKey = "LBittKErrorOrdersConnectionLostKey";

    /// <summary>
    /// The deals stream keys, which the Bitfinex class lacks, follow the same five-state order.
    /// </summary>
    public static readonly string ErrorDealsActivityUnPausedKey = "LBittKErrorDealsActivityUnPausedKey";
    public static readonly string ErrorDealsActivityPausedKey = "LBittKErrorDealsActivityPausedKey";
    public static readonly string ErrorDealsConnectionClosedKey = "LBittKErrorDealsConnectionClosedKey";
    public static readonly string ErrorDealsConnectionRestoredKey = "LBittKErrorDealsConnectionRestoredKey";
    public static readonly string ErrorDealsConnectionLostKey = "LBittKErrorDealsConnectionLostKey";

    /// <summary>
    /// Rejection keys. ErrorNowAllowedKey keeps its name as written, so its value is
    /// "LBittKErrorNowAllowedKey".
    /// </summary>
    public static readonly string ErrorInsufficientFundsKey = "LBittKErrorInsufficientFundsKey";
    public static readonly string ErrorNowAllowedKey = "LBittKErrorNowAllowedKey";
    public static readonly string ErrorMaxOrdersAllowedKey = "LBittKErrorMaxOrdersAllowedKey";
    public static readonly string ErrorCurrencyOfflineKey = "LBittKErrorCurrencyOfflineKey";
    public static readonly string ErrorPostOnlyKey = "LBittKErrorPostOnlyKey";
}
