/*
 * Holds thirty-four string keys whose names match error conditions from the MEXC API, covering
 * authorization, request limits, amounts, currencies, symbols and trading permissions. Most values
 * are the prefix LMK followed by the field name. Unlike the other key classes here, this one
 * carries no documentation comments on its fields.
 */
namespace PRIVALIN.Resources
{
    /// <summary>
    /// Declared as a plain public class rather than static, so new LanguageMexcKeys() compiles,
    /// although an instance would expose nothing, since every member is a static field reached
    /// through the class name.
    /// </summary>
    public class LanguageMexcKeys
    {
        /// <summary>
        /// Each field is static readonly: assigned once at type initialization, read through
        /// LanguageMexcKeys, and never changed afterwards.
        /// </summary>
        public static readonly string  UnknownOrderSentKey = "LMKUnknownOrderSentKey";
        public static readonly  string OperationNotAllowedKey = "LMKOperationNotAllowedKey";
        public static readonly  string ApiKeyRequiredKey = "LMKApiKeyRequiredKey";
        public static readonly  string NoAuthorityKey = "LMKNoAuthorityKey";
        public static readonly  string AccessDeniedKey = "LMKAccessDeniedKey";
        public static readonly  string TooManyRequestsKey = "LMKTooManyRequestsKey";
        public static readonly  string InternalErrorKey = "LMK";
        public static readonly  string ServiceNotAvailableKey = "LMKServiceNotAvailableKey";
        public static readonly  string GatewayTimeOutKey = "LMKGatewayTimeOutKey";
        public static readonly  string SignatureVerificationFailedKey = "LMKSignatureVerificationFailedKey";
        public static readonly  string UserDoesNotExistKey = "LMKUserDoesNotExistKey";
        /// <summary>
        /// BadSymbolKey and InvalidSymbolKey, further down, are separate fields with separate
        /// strings.
        /// </summary>
        public static readonly  string BadSymbolKey = "LMKBadSymbolKey";
        public static readonly  string InsufficientPositionKey = "LMKInsufficientPositionKey";
        public static readonly  string UserIdCannotBeNullKey = "LMKUserIdCannotBeNullKey";
        public static readonly  string InvalidAccessKey = "LMKInvalidAccessKey";
        public static readonly  string InvalidRequestTimeKey = "LMKInvalidRequestTimeKey";
        /// <summary>
        /// These keys cover amount checks: a null amount, too many decimal places, a general amount
        /// error, insufficient balance, and a zero or negative amount. Each is its own key.
        /// </summary>
        public static readonly  string AmountCannotBeNullKey = "LMKAmountCannotBeNullKey";
        public static readonly  string AmountDecimalPlacesIsTooLongKey = "LMKAmountDecimalPlacesIsTooLongKey";
        public static readonly  string AmountIsErrorKey = "LMKAmountIsErrorKey";
        public static readonly  string InsufficientBalanceKey = "LMKInsufficientBalanceKey";
        public static readonly  string AmountCannotBeZeroOrNegativeKey = "LMKAmountCannotBeZeroOrNegativeKey";
        /// <summary>
        /// A null currency and a missing currency are separate keys.
        /// </summary>
        public static readonly  string CurrencyCannotBeNullKey = "LMKCurrencyCannotBeNullKey";
        public static readonly  string CurrencyDoesNotExistKey = "LMKCurrencyDoesNotExistKey";
        public static readonly  string InternalSystemErrorKey = "LMKInternalSystemErrorKey";
        /// <summary>
        /// The minimum and maximum transaction volume keys form a pair, one for each bound.
        /// </summary>
        public static readonly  string MinimumTransactionVolumeKey = "LMKMinimumTransactionVolumeKey";
        public static readonly  string MaximumTransactionVolumeKey = "LMKMaximumTransactionVolumeKey";
        public static readonly  string InvalidSymbolKey = "LMKInvalidSymbolKey";
        public static readonly  string TradingDisabledKey = "LMKTradingDisabledKey";
        /// <summary>
        /// MarketOrderIsDisabledKey and ApiMarketOrderIsDisabledKey are different strings, so the
        /// two conditions stay apart.
        /// </summary>
        public static readonly  string MarketOrderIsDisabledKey = "LMKMarketOrderIsDisabledKey";
        public static readonly  string ApiMarketOrderIsDisabledKey = "LMKApiMarketOrderIsDisabledKey";
        public static readonly  string NoPermissionForTheSymbolKey = "LMKNoPermissionForTheSymbolKey";
        public static readonly  string APIKeyFormatInvalidKey = "LMKAPIKeyFormatInvalidKey";
        /// <summary>
        /// Keys for a timestamp outside the receive window and an IP not on the allowed list. The
        /// class ends with these.
        /// </summary>
        public static readonly  string TimestampOutsideRecvWindowKey = "LMKTimestampOutsideRecvWindowKey";
        public static readonly  string IPNonWhiteListKey = "LMKIPNonWhiteListKey";
    }
}
