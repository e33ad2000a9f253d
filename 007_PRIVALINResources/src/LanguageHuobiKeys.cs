/*
 * Holds fifteen string keys for Huobi, each stored as LHK followed by the field name. Most are
 * error conditions such as too many requests, an invalid IP or auth state, a busy system,
 * insufficient margin and a minimum order size. Three name settings instead: post-only, hedge mode
 * and leverage. PostOnlyKey and LeverageKey also exist in LanguageTerminalKeys, where they hold
 * LTK strings.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Fields are assigned once when the type initializes and can't be changed afterwards. Two
    /// classes exposing PostOnlyKey therefore still yield two different strings, and the class
    /// named at the use site decides which one is read.
    /// </summary>
    public static class LanguageHuobiKeys
    {
        /// <summary>
        /// LHKErrorManyRequestsKey
        /// </summary>
        public static readonly string ErrorManyRequestsKey = "LHKErrorManyRequestsKey";

        /// <summary>
        /// LHKErrorTimeOutCloseKey
        /// </summary>
        public static readonly string ErrorTimeOutCloseKey = "LHKErrorTimeOutCloseKey";

        /// <summary>
        /// LHKErrorInternalErrorKey
        /// </summary>
        public static readonly string ErrorInternalErrorKey = "LHKErrorInternalErrorKey";

        /// <summary>
        /// LHKErrorInvalidIpKey
        /// </summary>
        public static readonly string ErrorInvalidIpKey = "LHKErrorInvalidIpKey";

        /// <summary>
        /// LHKErrorInvalidAuthStateKey
        /// </summary>
        public static readonly string ErrorInvalidAuthStateKey = "LHKErrorInvalidAuthStateKey";

        /// <summary>
        /// LHKErrorSystemBusyKey
        /// </summary>
        public static readonly string ErrorSystemBusyKey = "LHKErrorSystemBusyKey";

        /// <summary>
        /// LHKErrorInvalidIDKey
        /// </summary>
        public static readonly string ErrorInvalidIDKey = "LHKErrorInvalidIDKey";

        /// <summary>
        /// LHKErrorAccountBalanceKey
        /// </summary>
        public static readonly string ErrorAccountBalanceKey = "LHKErrorAccountBalanceKey";

        /// <summary>
        /// LHKErrorUnknownErrorKey
        /// </summary>
        public static readonly string ErrorUnknownErrorKey = "LHKErrorUnknownErrorKey";

        /// <summary>
        /// LHKErrorUserAccountKey
        /// </summary>
        public static readonly string ErrorUserAccountKey = "LHKErrorUserAccountKey";

        /// <summary>
        /// LHKErrorInsufficientMarginAvailableKey
        /// </summary>
        public static readonly string ErrorInsufficientMarginAvailableKey = "LHKErrorInsufficientMarginAvailableKey";

        /// <summary>
        /// LHKPostOnlyKey
        /// </summary>
        public static readonly string PostOnlyKey = "LHKPostOnlyKey";

        /// <summary>
        /// LHKHedgeModeKey
        /// </summary>
        public static readonly string HedgeModeKey = "LHKHedgeModeKey";


        /// <summary>
        /// LHKLeverageKey
        /// </summary>
        public static readonly string LeverageKey = "LHKLeverageKey";

        /// <summary>
        /// LHKErrorMinOrderKey
        /// </summary>
        public static readonly string ErrorMinOrderKey = "LHKErrorMinOrderKey";
    }
}
