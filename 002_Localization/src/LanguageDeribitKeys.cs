/*
 * Collects the string identifiers for Deribit messages. They cover subscription failures for the
 * order, deal and position feed and for heartbeats, and five state keys each for account balance
 * and orders. Server, account and authentication errors follow.
 */
namespace Localization;

public static class LanguageDeribitKeys
{
    /// <summary>
    /// Values use LDK plus the field name, e.g. ErrorSubscribeHeartBeatKey gives
    /// "LDKErrorSubscribeHeartBeatKey".
    /// </summary>
    public static readonly string ErrorSubscribeOrderDealPositionKey = "LDKErrorSubscribeOrderDealPositionKey";
    public static readonly string ErrorSubscribeHeartBeatKey = "LDKErrorSubscribeHeartBeatKey";

    /// <summary>
    /// Each five-key block runs activity unpaused, activity paused, then connection closed,
    /// restored and lost, the same order as in the Bitfinex, Bittrex and Gateio classes.
    /// </summary>
    public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LDKErrorAccountBalanceActivityUnPausedKey";
    public static readonly string ErrorAccountBalanceActivityPausedKey = "LDKErrorAccountBalanceActivityPausedKey";
    public static readonly string ErrorAccountBalanceConnectionClosedKey = "LDKErrorAccountBalanceConnectionClosedKey";
    public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LDKErrorAccountBalanceConnectionRestoredKey";
    public static readonly string ErrorAccountBalanceConnectionLostKey = "LDKErrorAccountBalanceConnectionLostKey";

    public static readonly string ErrorOrdersActivityUnPausedKey = "LDKErrorOrdersActivityUnPausedKey";
    public static readonly string ErrorOrdersActivityPausedKey = "LDKErrorOrdersActivityPausedKey";
    public static readonly string ErrorOrdersConnectionClosedKey = "LDKErrorOrdersConnectionClosedKey";
    public static readonly string ErrorOrdersConnectionRestoredKey = "LDKErrorOrdersConnectionRestoredKey";
    public static readonly string ErrorOrdersConnectionLostKey = "LDKErrorOrdersConnectionLostKey";

    /// <summary>
    /// Server-side and account errors, from rate limits and maintenance to locked accounts, banned
    /// countries, credentials, missing users, funds, timeouts and authorisation.
    /// </summary>
    public static readonly string ErrorManyRequestsKey = "LDKErrorManyRequestsKey";
    public static readonly string ErrorNotOnServerKey = "LDKErrorNotOnServerKey";
    public static readonly string ErrorSystemMaintenanceKey = "LDKErrorSystemMaintenanceKey";
    public static readonly string ErrorInternalServerKey = "LDKErrorInternalServerKey";
    public static readonly string ErrorAccountLockedKey = "LDKErrorAccountLockedKey";
    public static readonly string ErrorCountryBannedKey = "LDKErrorCountryBannedKey";
    public static readonly string ErrorInvalidCredentialsKey = "LDKErrorInvalidCredentialsKey";
    /// <summary>
    /// This key keeps its plural form in both name and value: "LDKErrorUserNotFoundsKey".
    /// </summary>
    public static readonly string ErrorUserNotFoundsKey = "LDKErrorUserNotFoundsKey";
    public static readonly string ErrorSecurityErrorKey = "LDKErrorSecurityErrorKey";
    public static readonly string ErrorUnauthorizedKey = "LDKErrorUnauthorizedKey";
    public static readonly string ErrorNotFoundKey = "LDKErrorNotFoundKey";
    public static readonly string ErrorNotEnoughFundsKey = "LDKErrorNotEnoughFundsKey";
    public static readonly string ErrorTimedOutKey = "LDKErrorTimedOutKey";
    public static readonly string ErrorAuthKey = "LDKErrorAuthKey";
}
