/*
 * Holds twenty-three string keys for OKX, each stored as LOK followed by the field name. The first
 * eight name errors such as the API being offline, a blocked account, a system error, missing API
 * permission, a bad symbol, a duplicate order ID, the account balance and a general API error. The
 * other fifteen form three sets of five connection states, one set each for account balance,
 * orders and position: activity paused, activity unpaused, connection closed, connection restored
 * and connection lost. The sets mirror those in the Deribit and Kucoin classes, and only the
 * prefix keeps their strings apart.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Static class, static readonly fields: values are fixed once the type initializes.
    /// ErrorAccountBalanceKey and the ErrorAccountBalance state keys begin alike but are distinct
    /// strings, so one can't be matched by prefix against the other without care. The position set
    /// uses the singular Position in its names, where Kucoin uses Positions. Code shared between
    /// these classes must use each class's own field names. When adding a state set, add all five
    /// fields with the LOK-plus-name form.
    /// </summary>
    public static class LanguageOkxKeys
    {
        /// <summary>
        /// LOKErrorApiOfflineKey
        /// </summary>
        public static readonly string ErrorApiOfflineKey = "LOKErrorApiOfflineKey";

        /// <summary>
        /// LOKErrorAccountBlockedKey
        /// </summary>
        public static readonly string ErrorAccountBlockedKey = "LOKErrorAccountBlockedKey";

        /// <summary>
        /// LOKErrorSystemErrorKey
        /// </summary>
        public static readonly string ErrorSystemErrorKey = "LOKErrorSystemErrorKey"; 
        
        /// <summary>
        /// LOKErrorApiPermissionKey
        /// </summary>
        public static readonly string ErrorApiPermissionKey = "LOKErrorApiPermissionKey";

        /// <summary>
        /// LOKErrorSymbolKey
        /// </summary>
        public static readonly string ErrorSymbolKey = "LOKErrorSymbolKey";

        /// <summary>
        /// LOKErrorDuplicateOrderIDKey
        /// </summary>
        public static readonly string ErrorDuplicateOrderIDKey = "LOKErrorDuplicateOrderIDKey";

        /// <summary>
        /// LOKErrorAccountBalanceKey
        /// </summary>
        public static readonly string ErrorAccountBalanceKey = "LOKErrorAccountBalanceKey";

        /// <summary>
        /// LOKErrorApiKey
        /// </summary>
        public static readonly string ErrorApiKey = "LOKErrorApiKey";

        /// <summary>
        /// LOKErrorAccountBalanceActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LOKErrorAccountBalanceActivityUnPausedKey";

        /// <summary>
        /// LOKErrorAccountBalanceActivityPausedKey
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityPausedKey = "LOKErrorAccountBalanceActivityPausedKey";

        /// <summary>
        /// LOKErrorAccountBalanceConnectionClosedKey
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionClosedKey = "LOKErrorAccountBalanceConnectionClosedKey";

        /// <summary>
        /// LOKErrorAccountBalanceConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LOKErrorAccountBalanceConnectionRestoredKey";

        /// <summary>
        /// LOKErrorAccountBalanceConnectionLostKey
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionLostKey = "LOKErrorAccountBalanceConnectionLostKey";

        /// <summary>
        /// LOKErrorOrdersActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorOrdersActivityUnPausedKey = "LOKErrorOrdersActivityUnPausedKey";

        /// <summary>
        /// LOKErrorOrdersActivityPausedKey
        /// </summary>
        public static readonly string ErrorOrdersActivityPausedKey = "LOKErrorOrdersActivityPausedKey";

        /// <summary>
        /// LOKErrorOrdersConnectionClosedKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionClosedKey = "LOKErrorOrdersConnectionClosedKey";

        /// <summary>
        /// LOKErrorOrdersConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionRestoredKey = "LOKErrorOrdersConnectionRestoredKey";

        /// <summary>
        /// LOKErrorOrdersConnectionLostKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionLostKey = "LOKErrorOrdersConnectionLostKey";

        /// <summary>
        /// LOKErrorPositionActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorPositionActivityUnPausedKey = "LOKErrorPositionActivityUnPausedKey";

        /// <summary>
        /// LOKErrorPositionActivityPausedKey
        /// </summary>
        public static readonly string ErrorPositionActivityPausedKey = "LOKErrorPositionActivityPausedKey";

        /// <summary>
        /// LOKErrorPositionConnectionClosedKey
        /// </summary>
        public static readonly string ErrorPositionConnectionClosedKey = "LOKErrorPositionConnectionClosedKey";

        /// <summary>
        /// LOKErrorPositionConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorPositionConnectionRestoredKey = "LOKErrorPositionConnectionRestoredKey";

        /// <summary>
        /// LOKErrorPositionConnectionLostKey
        /// </summary>
        public static readonly string ErrorPositionConnectionLostKey = "LOKErrorPositionConnectionLostKey";
    }
}
