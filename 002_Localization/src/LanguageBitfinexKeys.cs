/*
 * Holds ten string identifiers for Bitfinex stream state messages, five each for the account
 * balance and orders streams: activity unpaused, activity paused, and connection closed, restored
 * and lost.
 */
namespace Localization;

public static class LanguageBitfinexKeys
{
    /// <summary>
    /// Values use LBitK plus the name, e.g. "LBitKErrorOrdersConnectionLostKey". That keeps it
    /// distinct from the same field name in LanguageBittrexKeys (LBittK) and LanguageDeribitKeys
    /// (LDK).
    /// </summary>
    public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LBitKErrorAccountBalanceActivityUnPausedKey";
    public static readonly string ErrorAccountBalanceActivityPausedKey = "LBitKErrorAccountBalanceActivityPausedKey";
    public static readonly string ErrorAccountBalanceConnectionClosedKey = "LBitKErrorAccountBalanceConnectionClosedKey";
    public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LBitKErrorAccountBalanceConnectionRestoredKey";
    public static readonly string ErrorAccountBalanceConnectionLostKey = "LBitKErrorAccountBalanceConnectionLostKey";

    public static readonly string ErrorOrdersActivityUnPausedKey = "LBitKErrorOrdersActivityUnPausedKey";
    public static readonly string ErrorOrdersActivityPausedKey = "LBitKErrorOrdersActivityPausedKey";
    public static readonly string ErrorOrdersConnectionClosedKey = "LBitKErrorOrdersConnectionClosedKey";
    public static readonly string ErrorOrdersConnectionRestoredKey = "LBitKErrorOrdersConnectionRestoredKey";
    public static readonly string ErrorOrdersConnectionLostKey = "LBitKErrorOrdersConnectionLostKey";
}
