/*
 * Holds twenty-five string keys for Kucoin, each stored as LKK followed by the field name. Fifteen
 * form three sets of five connection states, one set each for balance, orders and positions:
 * activity paused, activity unpaused, connection closed, connection restored and connection lost.
 * The remaining ten name errors such as insufficient balance, a restricted country, leverage, a
 * frozen user, a bad symbol, denied access, failed creation or cancellation of stop orders, and a
 * forbidden order placement. The sets mirror those in the Deribit and OKX key classes but use
 * Balance rather than AccountBalance in their names.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// A static class of readonly string fields, assigned once when the type initializes and never
    /// changed afterwards. Field names here overlap with other classes: ErrorSymbolKey also exists
    /// in LanguageOkxKeys, and the orders-state fields exist in both the Deribit and OKX classes.
    /// Each class holds its own prefixed string, so the class named at the use site decides which
    /// value is read. When adding a new state set, add all five fields with the LKK-plus-name form,
    /// matching the three sets already here.
    /// </summary>
    public static class LanguageKucoinKeys
    {

        /// <summary>
        /// LKKErrorBalanceActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorBalanceActivityUnPausedKey = "LKKErrorBalanceActivityUnPausedKey";

        /// <summary>
        /// LKKErrorBalanceActivityPausedKey
        /// </summary>
        public static readonly string ErrorBalanceActivityPausedKey = "LKKErrorBalanceActivityPausedKey";

        /// <summary>
        /// LKKErrorBalanceConnectionClosedKey
        /// </summary>
        public static readonly string ErrorBalanceConnectionClosedKey = "LKKErrorBalanceConnectionClosedKey";

        /// <summary>
        /// LKKErrorBalanceConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorBalanceConnectionRestoredKey = "LKKErrorBalanceConnectionRestoredKey";

        /// <summary>
        /// LKKErrorBalanceConnectionLostKey
        /// </summary>
        public static readonly string ErrorBalanceConnectionLostKey = "LKKErrorBalanceConnectionLostKey";

        /// <summary>
        /// LKKErrorOrdersActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorOrdersActivityUnPausedKey = "LKKErrorOrdersActivityUnPausedKey";

        /// <summary>
        /// LKKErrorOrdersActivityPausedKey
        /// </summary>
        public static readonly string ErrorOrdersActivityPausedKey = "LKKErrorOrdersActivityPausedKey";

        /// <summary>
        /// LKKErrorOrdersConnectionClosedKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionClosedKey = "LKKErrorOrdersConnectionClosedKey";

        /// <summary>
        /// LKKErrorOrdersConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionRestoredKey = "LKKErrorOrdersConnectionRestoredKey";

        /// <summary>
        /// LKKErrorOrdersConnectionLostKey
        /// </summary>
        public static readonly string ErrorOrdersConnectionLostKey = "LKKErrorOrdersConnectionLostKey";

        /// <summary>
        /// LKKErrorPositionsActivityUnPausedKey
        /// </summary>
        public static readonly string ErrorPositionsActivityUnPausedKey = "LKKErrorPositionsActivityUnPausedKey";

        /// <summary>
        /// LKKErrorPositionsActivityPausedKey
        /// </summary>
        public static readonly string ErrorPositionsActivityPausedKey = "LKKErrorPositionsActivityPausedKey";

        /// <summary>
        /// LKKErrorPositionsConnectionClosedKey
        /// </summary>
        public static readonly string ErrorPositionsConnectionClosedKey = "LKKErrorPositionsConnectionClosedKey";

        /// <summary>
        /// LKKErrorPositionsConnectionRestoredKey
        /// </summary>
        public static readonly string ErrorPositionsConnectionRestoredKey = "LKKErrorPositionsConnectionRestoredKey";

        /// <summary>
        /// LKKErrorPositionsConnectionLostKey
        /// </summary>
        public static readonly string ErrorPositionsConnectionLostKey = "LKKErrorPositionsConnectionLostKey";


        /// <summary>
        /// LKKErrorBalanceInsufficientKey
        /// </summary>
        public static readonly string ErrorBalanceInsufficientKey = "LKKErrorBalanceInsufficientKey";

        /// <summary>
        /// LKKErrorCountryKey
        /// </summary>
        public static readonly string ErrorCountryKey = "LKKErrorCountryKey";

        /// <summary>
        /// LKKErrorLeverageKey
        /// </summary>
        public static readonly string ErrorLeverageKey = "LKKErrorLeverageKey";

        /// <summary>
        /// LKKErrorUserFrozenKey
        /// </summary>
        public static readonly string ErrorUserFrozenKey = "LKKErrorUserFrozenKey";

        /// <summary>
        /// LKKErrorInternalKey
        /// </summary>
        public static readonly string ErrorInternalKey = "LKKErrorInternalKey";

        /// <summary>
        /// LKKErrorSymbolKey
        /// </summary>
        public static readonly string ErrorSymbolKey = "LKKErrorSymbolKey";

        /// <summary>
        /// LKKErrorAccessDeniedKey
        /// </summary>
        public static readonly string ErrorAccessDeniedKey = "LKKErrorAccessDeniedKey";

        /// <summary>
        /// LKKErrorStopCreateOrderKey
        /// </summary>
        public static readonly string ErrorStopCreateOrderKey = "LKKErrorStopCreateOrderKey";

        /// <summary>
        /// LKKErrorStopOrderCancelKey
        /// </summary>
        public static readonly string ErrorStopOrderCancelKey = "LKKErrorStopOrderCancelKey";

        /// <summary>
        /// LKKErrorForbiddenPlaceOrderKey
        /// </summary>
        public static readonly string ErrorForbiddenPlaceOrderKey = "LKKErrorForbiddenPlaceOrderKey";
    }
}
