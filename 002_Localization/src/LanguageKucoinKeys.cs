/*
 * Lists the string identifiers for Kucoin messages: five state keys each for the balance, orders
 * and positions streams, with no blank lines between them. Errors follow for balance, country,
 * leverage, frozen users, internal faults, symbols, access, and order placing or cancelling.
 */
namespace Localization;

public static class LanguageKucoinKeys
{
    /// <summary>
    /// Values use LKK plus the field name. The balance keys say Balance rather than AccountBalance,
    /// e.g. "LKKErrorBalanceActivityPausedKey".
    /// </summary>
    public static readonly string ErrorBalanceActivityUnPausedKey = "LKKErrorBalanceActivityUnPausedKey";
    public static readonly string ErrorBalanceActivityPausedKey = "LKKErrorBalanceActivityPausedKey";
    public static readonly string ErrorBalanceConnectionClosedKey = "LKKErrorBalanceConnectionClosedKey";
    public static readonly string ErrorBalanceConnectionRestoredKey = "LKKErrorBalanceConnectionRestoredKey";
    public static readonly string ErrorBalanceConnectionLostKey = "LKKErrorBalanceConnectionLostKey";
    public static readonly string ErrorOrdersActivityUnPausedKey = "LKKErrorOrdersActivityUnPausedKey";
    public static readonly string ErrorOrdersActivityPausedKey = "LKKErrorOrdersActivityPausedKey";
    public static readonly string ErrorOrdersConnectionClosedKey = "LKKErrorOrdersConnectionClosedKey";
    public static readonly string ErrorOrdersConnectionRestoredKey = "LKKErrorOrdersConnectionRestoredKey";
    public static readonly string ErrorOrdersConnectionLostKey = "LKKErrorOrdersConnectionLostKey";
    /// <summary>
    /// The positions stream keys, a set that no other exchange class here has.
    /// </summary>
    public static readonly string ErrorPositionsActivityUnPausedKey = "LKKErrorPositionsActivityUnPausedKey";
    public static readonly string ErrorPositionsActivityPausedKey = "LKKErrorPositionsActivityPausedKey";
    public static readonly string ErrorPositionsConnectionClosedKey = "LKKErrorPositionsConnectionClosedKey";
    public static readonly string ErrorPositionsConnectionRestoredKey = "LKKErrorPositionsConnectionRestoredKey";
    public static readonly string ErrorPositionsConnectionLostKey = "LKKErrorPositionsConnectionLostKey";
    /// <summary>
    /// Error keys follow. ErrorSymbolKey here gives "LKKErrorSymbolKey", distinct from
    /// "LBaseKErrorSymbolKey" in LanguageBaseKeys.
    /// </summary>
    public static readonly string ErrorBalanceInsufficientKey = "LKKErrorBalanceInsufficientKey";
    public static readonly string ErrorCountryKey = "LKKErrorCountryKey";
    public static readonly string ErrorLeverageKey = "LKKErrorLeverageKey";
    public static readonly string ErrorUserFrozenKey = "LKKErrorUserFrozenKey";
    public static readonly string ErrorInternalKey = "LKKErrorInternalKey";
    public static readonly string ErrorSymbolKey = "LKKErrorSymbolKey";
    public static readonly string ErrorAccessDeniedKey = "LKKErrorAccessDeniedKey";
    /// <summary>
    /// Stop-order creation and cancellation errors and a placement ban end the list.
    /// </summary>
    public static readonly string ErrorStopCreateOrderKey = "LKKErrorStopCreateOrderKey";
    public static readonly string ErrorStopOrderCancelKey = "LKKErrorStopOrderCancelKey";
    public static readonly string ErrorForbiddenPlaceOrderKey = "LKKErrorForbiddenPlaceOrderKey";
}
