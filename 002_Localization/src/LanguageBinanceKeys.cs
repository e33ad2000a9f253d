/*
 * Fixes the string identifiers for Binance connection messages: data stream and listen-key
 * handling, server and server-time errors, request rejections, and account, position and order
 * limits. Every value is LBK followed by the field name, e.g. ErrorListenKey gives
 * "LBKErrorListenKey".
 */
namespace Localization;

/// <summary>
/// Static, with static readonly fields like the other key classes. LanguageBaseKeys also uses the
/// LBK prefix for two fields, so a field here named like either of them would produce the same
/// string.
/// </summary>
public static class LanguageBinanceKeys
{
    public static readonly string ErrorCloseDataStreamKey = "LBKErrorCloseDataStreamKey";
    public static readonly string ErrorListenKey = "LBKErrorListenKey";
    public static readonly string ErrorConnectServerKey = "LBKErrorConnectServerKey";
    public static readonly string ErrorApiFormatKey = "LBKErrorApiFormatKey";
    public static readonly string ErrorConnectServerTimeKey = "LBKErrorConnectServerTimeKey";
    public static readonly string ErrorIsolatedMarginAccountKey = "LBKErrorIsolatedMarginAccountKey";

    // ошибки
    public static readonly string ErrorSignatureRequestKey = "LBKErrorSignatureRequestKey";
    /// <summary>
    /// From here the fields cover request, symbol, asset, API key, balance and queue errors, still
    /// LBK plus the name.
    /// </summary>
    public static readonly string ErrorRequestKey = "LBKErrorRequestKey";
    public static readonly string ErrorSSLConnectionKey = "LBKErrorSSLConnectionKey";
    public static readonly string ErrorConnectionFailedKey = "LBKErrorConnectionFailedKey";
    public static readonly string ErrorSubscribePrivateDataKey = "LBKErrorSubscribePrivateDataKey";
    public static readonly string ErrorSymbolNameKey = "LBKErrorSymbolNameKey";
    public static readonly string ErrorUnknownKey = "LBKErrorUnknownKey";
    public static readonly string ErrorInternalErrorKey = "LBKErrorInternalErrorKey";
    public static readonly string ErrorManyRequestsQueueKey = "LBKErrorManyRequestsQueueKey";
    public static readonly string ErrorUnexpectedResponseKey = "LBKErrorUnexpectedResponseKey";
    public static readonly string ErrorManyOrdersQueueKey = "LBKErrorManyOrdersQueueKey";
    public static readonly string ErrorTimestampRequestOutsideKey = "LBKErrorTimestampRequestOutsideKey";
    public static readonly string ErrorTimestampRequest1000msKey = "LBKErrorTimestampRequest1000msKey";
    public static readonly string ErrorInvalidAssetKey = "LBKErrorInvalidAssetKey";
    public static readonly string ErrorInvalidSymbolTypeKey = "LBKErrorInvalidSymbolTypeKey";
    public static readonly string ErrorInvalidSymbolKey = "LBKErrorInvalidSymbolKey";
    public static readonly string ErrorApiPermissionsKey = "LBKErrorApiPermissionsKey";
    public static readonly string ErrorBalanceInsufficientKey = "LBKErrorBalanceInsufficientKey";
    public static readonly string ErrorInvalidApiPublicKey = "LBKErrorInvalidApiPublicKey";
    public static readonly string ErrorInvalidApiKeyTypeKey = "LBKErrorInvalidApiKeyTypeKey";
    public static readonly string ErrorServerBusyKey = "LBKErrorServerBusyKey";
    public static readonly string ErrorAccountInsufficientKey = "LBKErrorAccountInsufficientKey";
    public static readonly string ErrorMarketOrdersNotSupportedKey = "LBKErrorMarketOrdersNotSupportedKey";
    /// <summary>
    /// MaxPositionKey, HedgeModeKey, NotionalMustBeKey and RestrictedAccountPermissionKey lack the
    /// Error word in their names yet follow the same prefix rule.
    /// </summary>
    public static readonly string MaxPositionKey = "LBKMaxPositionKey";
    /// <summary>
    /// Keep-alive and listen-key outcomes come in pairs. The keep-alive success key still begins
    /// with Error, "LBKErrorSuccessfullyKeepAliveUserStreamKey", while the listen-key success key
    /// begins with Successfully.
    /// </summary>
    public static readonly string ErrorKeepAliveUserStreamKey = "LBKErrorKeepAliveUserStreamKey";
    public static readonly string ErrorSuccessfullyKeepAliveUserStreamKey = "LBKErrorSuccessfullyKeepAliveUserStreamKey";
    public static readonly string ErrorReceiveListenKey = "LBKErrorReceiveListenKey";
    public static readonly string SuccessfullyReceiveListenKey = "LBKSuccessfullyReceiveListenKey";
    public static readonly string HedgeModeKey = "LBKHedgeModeKey";
    public static readonly string NotionalMustBeKey = "LBKNotionalMustBeKey";
    public static readonly string RestrictedAccountPermissionKey = "LBKRestrictedAccountPermissionKey";
}
