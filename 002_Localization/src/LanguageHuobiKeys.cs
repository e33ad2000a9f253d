/*
 * Gives the string identifiers for Huobi messages: rate limits, timeouts, internal and unknown
 * errors, IP, auth state and ID checks, balance and margin shortfalls, and order setting notices.
 */
namespace Localization;

public static class LanguageHuobiKeys
{
    /// <summary>
    /// Each value is LHK plus the field name, e.g. "LHKErrorMinOrderKey".
    /// </summary>
    public static readonly string ErrorManyRequestsKey = "LHKErrorManyRequestsKey";
    public static readonly string ErrorTimeOutCloseKey = "LHKErrorTimeOutCloseKey";
    public static readonly string ErrorInternalErrorKey = "LHKErrorInternalErrorKey";
    public static readonly string ErrorInvalidIpKey = "LHKErrorInvalidIpKey";
    public static readonly string ErrorInvalidAuthStateKey = "LHKErrorInvalidAuthStateKey";
    public static readonly string ErrorSystemBusyKey = "LHKErrorSystemBusyKey";
    public static readonly string ErrorInvalidIDKey = "LHKErrorInvalidIDKey";
    public static readonly string ErrorAccountBalanceKey = "LHKErrorAccountBalanceKey";
    public static readonly string ErrorUnknownErrorKey = "LHKErrorUnknownErrorKey";
    public static readonly string ErrorUserAccountKey = "LHKErrorUserAccountKey";
    public static readonly string ErrorInsufficientMarginAvailableKey = "LHKErrorInsufficientMarginAvailableKey";
    /// <summary>
    /// PostOnlyKey, HedgeModeKey and LeverageKey lack the Error word. HedgeModeKey also exists in
    /// LanguageBinanceKeys as "LBKHedgeModeKey".
    /// </summary>
    public static readonly string PostOnlyKey = "LHKPostOnlyKey";
    public static readonly string HedgeModeKey = "LHKHedgeModeKey";
    public static readonly string LeverageKey = "LHKLeverageKey";
    public static readonly string ErrorMinOrderKey = "LHKErrorMinOrderKey";
}
