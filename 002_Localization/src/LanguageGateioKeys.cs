/*
 * Declares fifteen string identifiers for Gateio stream state messages, five each for the account
 * balance, orders and deals streams. It sits in a block namespace, which makes no difference to
 * how callers reach it.
 */
namespace Localization
{
    public static class LanguageGateioKeys
    {
        /// <summary>
        /// Values use LGK plus the field name, e.g. "LGKErrorDealsConnectionLostKey". Every name
        /// here also appears in LanguageBittrexKeys, and only the prefix keeps the two sets of
        /// strings apart.
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LGKErrorAccountBalanceActivityUnPausedKey";
        public static readonly string ErrorAccountBalanceActivityPausedKey = "LGKErrorAccountBalanceActivityPausedKey";
        public static readonly string ErrorAccountBalanceConnectionClosedKey = "LGKErrorAccountBalanceConnectionClosedKey";
        public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LGKErrorAccountBalanceConnectionRestoredKey";
        public static readonly string ErrorAccountBalanceConnectionLostKey = "LGKErrorAccountBalanceConnectionLostKey";

        public static readonly string ErrorOrdersActivityUnPausedKey = "LGKErrorOrdersActivityUnPausedKey";
        public static readonly string ErrorOrdersActivityPausedKey = "LGKErrorOrdersActivityPausedKey";
        public static readonly string ErrorOrdersConnectionClosedKey = "LGKErrorOrdersConnectionClosedKey";
        public static readonly string ErrorOrdersConnectionRestoredKey = "LGKErrorOrdersConnectionRestoredKey";
        public static readonly string ErrorOrdersConnectionLostKey = "LGKErrorOrdersConnectionLostKey";

        /// <summary>
        /// The deals block keeps the same five-state order as the two blocks above.
        /// </summary>
        public static readonly string ErrorDealsActivityUnPausedKey = "LGKErrorDealsActivityUnPausedKey";
        public static readonly string ErrorDealsActivityPausedKey = "LGKErrorDealsActivityPausedKey";
        public static readonly string ErrorDealsConnectionClosedKey = "LGKErrorDealsConnectionClosedKey";
        public static readonly string ErrorDealsConnectionRestoredKey = "LGKErrorDealsConnectionRestoredKey";
        public static readonly string ErrorDealsConnectionLostKey = "LGKErrorDealsConnectionLostKey";
    }
}
