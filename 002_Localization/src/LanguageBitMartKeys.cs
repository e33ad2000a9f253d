/*
 * Lists the string identifiers for BitMart messages, mostly error conditions: malformed or
 * unauthorised requests, API key and login state, signature and timestamp problems, symbol and
 * rate errors, order state, and account restrictions. Each value is LBMK followed by the field
 * name, e.g. OrderIdNotFoundKey gives "LBMKOrderIdNotFoundKey".
 */
namespace Localization
{
    /// <summary>
    /// Unlike the other key classes it isn't declared static, so it can be instantiated, though
    /// every member is static and reached through the class name. It sits in a block namespace
    /// rather than a file-scoped one, which changes nothing for callers.
    /// </summary>
    public class LanguageBitMartKeys
    {
        // Ошибки
        public static readonly string InvalidMessageFormatKey = "LBMKInvalidMessageFormatKey";
        /// <summary>
        /// Message and parameter format errors come first, then API key states and login state.
        /// </summary>
        public static readonly string InvalidOpParamKey = "LBMKInvalidOpParamKey";
        public static readonly string InvalidArgsParamKey = "LBMKInvalidArgsParamKey";
        public static readonly string InvalidChannelParamKey = "LBMKInvalidChannelParamKey";
        public static readonly string ApiKeyIsEmptyKey = "LBMKApiKeyIsEmptyKey";
        public static readonly string ApiKeyNotFoundKey = "LBMKApiKeyNotFoundKey";
        public static readonly string ApiKeyHasFrozenKey = "LBMKApiKeyHasFrozenKey";
        public static readonly string ApiKeyOverExpireTimeKey = "LBMKApiKeyOverExpireTimeKey";
        public static readonly string AlreadyLoggedInKey = "LBMKAlreadyLoggedInKey";
        public static readonly string UserNotLoggedKey = "LBMKUserNotLoggedKey";
        /// <summary>
        /// Signature and timestamp parameter errors: empty, wrong, out of range or badly formatted.
        /// </summary>
        public static readonly string ParamSignIsEmptyKey = "LBMKParamSignIsEmptyKey";
        public static readonly string ParamSignIsWrongKey = "LBMKParamSignIsWrongKey";
        public static readonly string ParamTimestampIsEmptyKey = "LBMKParamTimestampIsEmptyKey";
        public static readonly string ParamTimestampRangeKey = "LBMKParamTimestampRangeKey";
        public static readonly string ParamTimestampInvalidFormatKey = "LBMKParamTimestampInvalidFormatKey";
        /// <summary>
        /// Symbol, rate, server and query errors follow, then order state keys such as
        /// OrderIsAlreadyCanceledKey and CancelFailedKey.
        /// </summary>
        public static readonly string InvalidSymbolParamKey = "LBMKInvalidSymbolParamKey";
        public static readonly string RequestFrequencyExceedsLimitKey = "LBMKRequestFrequencyExceedsLimitKey";
        public static readonly string InternalSystemErrorKey = "LBMKInternalSystemErrorKey";
        public static readonly string SymbolIsInvalidKey = "LBMKSymbolIsInvalidKey";
        public static readonly string KlineCountLimitKey = "LBMKKlineCountLimitKey";
        public static readonly string BadRequestKey = "LBMKBadRequestKey";
        public static readonly string SymbolNotFoundKey = "LBMKSymbolNotFoundKey";
        public static readonly string OrderIdNotFoundKey = "LBMKOrderIdNotFoundKey";
        public static readonly string BalanceNotEnoughKey = "LBMKBalanceNotEnoughKey";
        public static readonly string ServiceUnavailableKey = "LBMKServiceUnavailableKey";
        public static readonly string SymbolCantPlaceOrderApiKey = "LBMKSymbolCantPlaceOrderApiKey";
        public static readonly string OrderIsAlreadyCanceledKey = "LBMKOrderIsAlreadyCanceledKey";
        public static readonly string OrderIsAlreadyCompletedKey = "LBMKOrderIsAlreadyCompletedKey";
        public static readonly string CancelFailedKey = "LBMKCancelFailedKey";
        public static readonly string SymbolNotAvailableKey = "LBMKSymbolNotAvailableKey";
        public static readonly string OutOfQueryTimeRangeKey = "LBMKOutOfQueryTimeRangeKey";
        /// <summary>
        /// Account-level restrictions run to the end: limits, minimum quantity, verification,
        /// country and wallet service failures.
        /// </summary>
        public static readonly string AccountLimitKey = "LBMKAccountLimitKey";
        public static readonly string QuantityIsTooSmallKey = "LBMKQuantityIsTooSmallKey";
        public static readonly string CompleteVerificationKey = "LBMKCompleteVerificationKey";
        public static readonly string NotAvailableCountryKey = "LBMKNotAvailableCountryKey";
        public static readonly string NotCompletedQrCodeCertificationKey = "LBMKNotCompletedQrCodeCertificationKey";
        public static readonly string WalletBalanceServiceCallFailKey = "LBMKWalletBalanceServiceCallFailKey";
    }
}
