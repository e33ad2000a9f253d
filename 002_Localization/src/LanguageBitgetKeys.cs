/*
 * Supplies the string identifiers for Bitget error messages: timestamp and access header checks,
 * IP and account restrictions, passphrase and API key permissions, balance and margin shortfalls,
 * order lookup and price rules, and removed contracts.
 */
namespace Localization;

public static class LanguageBitgetKeys
{
    /// <summary>
    /// Each value is LBitgetK followed by the field name, e.g. InvalidIPKey gives
    /// "LBitgetKInvalidIPKey". The capitalised ACCESS parts are kept as they stand in both name and
    /// value.
    /// </summary>
    public static readonly string RequestTimestampExpiredKey = "LBitgetKRequestTimestampExpiredKey";
    public static readonly string InvalidACCESSTIMESTAMPKey = "LBitgetKInvalidACCESSTIMESTAMPKey";
    public static readonly string ACCESSPASSPHRASEEmptyKey = "LBitgetKACCESSPASSPHRASEEmptyKey";
    public static readonly string InvalidIPKey = "LBitgetKInvalidIPKey";
    public static readonly string AccountHasBeenFrozenKey = "LBitgetKAccountHasBeenFrozenKey";
    public static readonly string PassphraseIsErrorKey = "LBitgetKPassphraseIsErrorKey";
    public static readonly string ApiKeyIsNotWhiteListKey = "LBitgetKApiKeyIsNotWhiteListKey";
    public static readonly string ApiKeyPermissionKey = "LBitgetKApiKeyPermissionKey";
    public static readonly string InsufficientContractAccountBalanceKey = "LBitgetKInsufficientContractAccountBalanceKey";
    public static readonly string InsufficientMarginKey = "LBitgetKInsufficientMarginKey";
    public static readonly string ServiceReturnAnErrorKey = "LBitgetKServiceReturnAnErrorKey";
    public static readonly string OrderDoesNotExistKey = "LBitgetKOrderDoesNotExistKey";
    public static readonly string DuplicateClientOidKey = "LBitgetKDuplicateClientOidKey";
    public static readonly string OrderPriceIsLowerKey = "LBitgetKOrderPriceIsLowerKey";
    /// <summary>
    /// Copy this value character for character rather than retyping it, since any lookup compares
    /// the exact string.
    /// </summary>
    public static readonly string CurrentOrderStatusCannotBeСancelledKey = "LBitgetKCurrentOrderStatusCannotBeСancelledKey";
    public static readonly string LongPositionNotAllowedLowerKey = "LBitgetKLongPositionNotAllowedLowerKey";
    public static readonly string ClosingOrderPriceCannotBeHigherKey = "LBitgetKClosingOrderPriceCannotBeHigherKey";
    public static readonly string ContractHasBeenRemovedKey = "LBitgetKContractHasBeenRemovedKey";

    /// <summary>
    /// Balance and minimum quantity keys, set apart from the block above.
    /// </summary>
    public static readonly string InsufficientBalanceKey = "LBitgetKInsufficientBalanceKey";
    public static readonly string MinQtyOrderKey = "LBitgetKMinQtyOrderKey";
}
