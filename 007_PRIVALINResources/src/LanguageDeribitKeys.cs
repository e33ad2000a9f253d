/*
 * Holds twenty-six string keys for Deribit, each stored as LDK followed by the field name. Two
 * keys cover subscription failures: one for order, deal and position updates, and one for the
 * heartbeat. Two sets of five cover connection states, one set for account balance and one for
 * orders: activity paused, activity unpaused, connection closed, connection restored and
 * connection lost. The rest name general failures such as too many requests, maintenance, a locked
 * account, invalid credentials, insufficient funds and a timeout. The same five-state pattern
 * appears in the Kucoin and OKX key classes, where only the prefix keeps the strings apart.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// A static class with static readonly fields only, so it has no instances and no mutable
    /// state. Adding a third set of five states, as the Kucoin and OKX classes have for positions,
    /// means five new fields, each following the LDK-plus-name form. Field names such as
    /// ErrorOrdersConnectionLostKey also occur in those classes. Code that refers to them has to
    /// name this class explicitly to get the LDK string rather than the LKK or LOK one.
    /// </summary>
    public static class LanguageDeribitKeys
    {
        /// <summary>
        /// LDKErrorSubscribeOrderDealPositionKey
        /// </summary>
        public static readonly string ErrorSubscribeOrderDealPositionKey = "LDKErrorSubscribeOrderDealPositionKey";

        /// <summary>
        /// LDKErrorSubscribeHeartBeatKey
        /// </summary>
        public static readonly string ErrorSubscribeHeartBeatKey = "LDKErrorSubscribeHeartBeatKey";

        /// <summary>
        /// LDKErrorAccountBalanceActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LDKErrorAccountBalanceActivityUnPausedKey";

        /// <summary>
        /// LDKErrorAccountBalanceActivityPausedKey
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityPausedKey = "LDKErrorAccountBalanceActivityPausedKey";

        /// <summary>
        /// LDKErrorAccountBalanceConnectionClosedKey
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionClosedKey = "LDKErrorAccountBalanceConnectionClosedKey";

        /// <summary>
        /// LDKErrorAccountBalanceConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LDKErrorAccountBalanceConnectionRestoredKey";

        /// <summary>
        /// LDKErrorAccountBalanceConnectionLostKey
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionLostKey = "LDKErrorAccountBalanceConnectionLostKey";

        /// <summary>
        /// LDKErrorOrdersActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorOrdersActivityUnPausedKey = "LDKErrorOrdersActivityUnPausedKey";

        /// <summary>
        /// LDKErrorOrdersActivityPausedKey
        /// </summary>
        public static readonly string ErrorOrdersActivityPausedKey = "LDKErrorOrdersActivityPausedKey";

        /// <summary>
        /// LDKErrorOrdersConnectionClosedKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionClosedKey = "LDKErrorOrdersConnectionClosedKey";

        /// <summary>
        /// LDKErrorOrdersConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionRestoredKey = "LDKErrorOrdersConnectionRestoredKey";

        /// <summary>
        /// LDKErrorOrdersConnectionLostKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionLostKey = "LDKErrorOrdersConnectionLostKey";

        /// <summary>
        /// LDKErrorManyRequestsKey
        /// </summary>
        public static readonly string ErrorManyRequestsKey = "LDKErrorManyRequestsKey";

        /// <summary>
        /// LDKErrorNotOnServerKey
        /// </summary>
        public static readonly string ErrorNotOnServerKey = "LDKErrorNotOnServerKey";

        /// <summary>
        /// LDKErrorSystemMaintenanceKey
        /// </summary>
        public static readonly string ErrorSystemMaintenanceKey = "LDKErrorSystemMaintenanceKey";

        /// <summary>
        /// LDKErrorInternalServerKey
        /// </summary>
        public static readonly string ErrorInternalServerKey = "LDKErrorInternalServerKey";

        /// <summary>
        /// LDKErrorAccountLockedKey
        /// </summary>
        public static readonly string ErrorAccountLockedKey = "LDKErrorAccountLockedKey";

        /// <summary>
        /// LDKErrorCountryBannedKey
        /// </summary>
        public static readonly string ErrorCountryBannedKey = "LDKErrorCountryBannedKey";

        /// <summary>
        /// LDKErrorInvalidCredentialsKey
        /// </summary>
        public static readonly string ErrorInvalidCredentialsKey = "LDKErrorInvalidCredentialsKey";

        /// <summary>
        /// LDKErrorUserNotFoundsKey
        /// </summary>
        public static readonly string ErrorUserNotFoundsKey = "LDKErrorUserNotFoundsKey";

        /// <summary>
        /// LDKErrorSecurityErrorKey
        /// </summary>
        public static readonly string ErrorSecurityErrorKey = "LDKErrorSecurityErrorKey";

        /// <summary>
        /// LDKErrorUnauthorizedKey
        /// </summary>
        public static readonly string ErrorUnauthorizedKey = "LDKErrorUnauthorizedKey";

        /// <summary>
        /// LDKErrorNotFoundKey
        /// </summary>
        public static readonly string ErrorNotFoundKey = "LDKErrorNotFoundKey";

        /// <summary>
        /// LDKErrorNotEnoughFundsKey
        /// </summary>
        public static readonly string ErrorNotEnoughFundsKey = "LDKErrorNotEnoughFundsKey";

        /// <summary>
        /// LDKErrorTimedOutKey
        /// </summary>
        public static readonly string ErrorTimedOutKey = "LDKErrorTimedOutKey";

        /// <summary>
        /// LDKErrorAuthKey
        /// </summary>
        public static readonly string ErrorAuthKey = "LDKErrorAuthKey";
    }
}
