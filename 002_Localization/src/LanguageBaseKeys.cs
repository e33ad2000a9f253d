/*
 * Defines, as static readonly fields, the base set of string identifiers for messages about
 * loading instruments, failed data requests and order actions, activity and connection state
 * changes per data stream, and subscription outcomes. Each value is a prefix followed by its field
 * name. Any table that maps these strings to text must use exactly the same string. The class
 * fixes the strings and does nothing else. The exchange-named key classes beside it follow the
 * same scheme, each with its own prefix.
 */
namespace Localization;

/// <summary>
/// Static, so it can't be instantiated. The fields are static readonly rather than const, so
/// callers read the values from this assembly at run time instead of having them copied in when
/// they compile.
/// </summary>
public static class LanguageBaseKeys
{
    /// <summary>
    /// Most values use the prefix LBaseK plus the field name, e.g. DownloadedInstrumentKey gives
    /// "LBaseKDownloadedInstrumentKey". The prefix keeps them apart from equal field names in other
    /// key classes, such as ErrorSymbolKey here against "LKKErrorSymbolKey" in LanguageKucoinKeys.
    /// </summary>
    public static readonly string DownloadedInstrumentKey = "LBaseKDownloadedInstrumentKey";
    public static readonly string ErrorDownloadedInstrumentKey = "LBaseKErrorDownloadedInstrumentKey";
    public static readonly string DataLoadCompletedKey = "LBaseKDataLoadCompletedKey";

    /// <summary>
    /// One failure key per kind of request, named Error plus the action.
    /// </summary>
    public static readonly string ErrorReceiveSymbolsKey = "LBaseKErrorReceiveSymbolsKey";
    public static readonly string ErrorOrderBookKey = "LBaseKErrorOrderBookKey";
    public static readonly string ErrorReceivePositionsKey = "LBaseKErrorReceivePositionsKey";
    /// <summary>
    /// This value and the next carry the prefix LBK, the one LanguageBinanceKeys uses, not LBaseK.
    /// Lookups must use exactly these strings, and a field of the same name in LanguageBinanceKeys
    /// would yield an equal string.
    /// </summary>
    public static readonly string ErrorReceiveHistoricalOrdersKey = "LBKErrorReceiveHistoricalOrdersKey";
    public static readonly string ErrorReceiveAllOrdersKey = "LBKErrorReceiveAllOrdersKey";
    public static readonly string ErrorReceiveBalanceKey = "LBaseKErrorReceiveBalanceKey";
    public static readonly string ErrorPlaceOrderKey = "LBaseKErrorPlaceOrderKey";
    public static readonly string ErrorCancelOrderKey = "LBaseKErrorCancelOrderKey";
    public static readonly string ErrorReceiveTickerKey = "LBaseKErrorReceiveTickerKey";
    public static readonly string ErrorReceiveCandlesKey = "LBaseKErrorReceiveCandlesKey";
    public static readonly string ErrorReceiveDealsKey = "LBaseKErrorReceiveDealsKey";
    public static readonly string ErrorReceiveOpenOrdersKey = "LBaseKErrorReceiveOpenOrdersKey";

    /// <summary>
    /// Mixed request errors, followed by keys for activity pausing and resuming and for the whole
    /// connection being closed, restored or lost.
    /// </summary>
    public static readonly string ErrorDuplicateOrderSentKey = "LBaseKErrorDuplicateOrderSentKey";
    public static readonly string ErrorSymbolKey = "LBaseKErrorSymbolKey";
    public static readonly string ErrorUserIDKey = "LBaseKErrorUserIDKey";
    public static readonly string ErrorActivityUnPausedKey = "LBaseKErrorActivityUnPausedKey";
    public static readonly string ErrorActivityPausedKey = "LBaseKErrorActivityPausedKey";
    public static readonly string ErrorConnectionClosedKey = "LBaseKErrorConnectionClosedKey";
    public static readonly string ErrorConnectionRestoredKey = "LBaseKErrorConnectionRestoredKey";
    public static readonly string ErrorConnectionLostKey = "LBaseKErrorConnectionLostKey";

    /// <summary>
    /// Twenty-four keys, three per stream: Lost, Closed and Restored for ticker, order book, trade,
    /// user orders, balance, user trade, login and position.
    /// </summary>
    public static readonly string ErrorConnectionLostTickerKey = "LBaseKErrorConnectionLostTickerKey";
    public static readonly string ErrorConnectionLostOrderBookKey = "LBaseKErrorConnectionLostOrderBookKey";
    public static readonly string ErrorConnectionLostTradeKey = "LBaseKErrorConnectionLostTradeKey";
    public static readonly string ErrorConnectionClosedTickerKey = "LBaseKErrorConnectionClosedTickerKey";
    public static readonly string ErrorConnectionClosedOrderBookKey = "LBaseKErrorConnectionClosedOrderBookKey";
    public static readonly string ErrorConnectionClosedTradeKey = "LBaseKErrorConnectionClosedTradeKey";
    public static readonly string ErrorConnectionRestoredTickerKey = "LBaseKErrorConnectionRestoredTickerKey";
    public static readonly string ErrorConnectionRestoredOrderBookKey = "LBaseKErrorConnectionRestoredOrderBookKey";
    public static readonly string ErrorConnectionRestoredTradeKey = "LBaseKErrorConnectionRestoredTradeKey";
    public static readonly string ErrorConnectionRestoredUserOrdersKey = "LBaseKErrorConnectionRestoredUserOrdersKey";
    /// <summary>
    /// The field name and the value share the spelling ConnectionnClosed, so the value still equals
    /// LBaseK plus the name. Editing either one alone breaks that match.
    /// </summary>
    public static readonly string ErrorConnectionnClosedUserOrdersKey = "LBaseKErrorConnectionnClosedUserOrdersKey";
    public static readonly string ErrorConnectionLostUserOrdersKey = "LBaseKErrorConnectionLostUserOrdersKey";
    public static readonly string ErrorConnectionRestoredBalanceKey = "LBaseKErrorConnectionRestoredBalanceKey";
    public static readonly string ErrorConnectionClosedBalanceKey = "LBaseKErrorConnectionClosedBalanceKey";
    public static readonly string ErrorConnectionLostBalanceKey = "LBaseKErrorConnectionLostBalanceKey";
    public static readonly string ErrorConnectionRestoredUserTradeKey = "LBaseKErrorConnectionRestoredUserTradeKey";
    public static readonly string ErrorConnectionClosedUserTradeKey = "LBaseKErrorConnectionClosedUserTradeKey";
    public static readonly string ErrorConnectionLostUserTradeKey = "LBaseKErrorConnectionLostUserTradeKey";
    public static readonly string ErrorConnectionRestoredLoginKey = "LBaseKErrorConnectionRestoredLoginKey";
    public static readonly string ErrorConnectionClosedLoginKey = "LBaseKErrorConnectionClosedLoginKey";
    public static readonly string ErrorConnectionLostLoginKey = "LBaseKErrorConnectionLostLoginKey";
    public static readonly string ErrorConnectionRestoredPositionKey = "LBaseKErrorConnectionRestoredPositionKey";
    public static readonly string ErrorConnectionClosedPositionKey = "LBaseKErrorConnectionClosedPositionKey";
    public static readonly string ErrorConnectionLostPositionKey = "LBaseKErrorConnectionLostPositionKey";

    /// <summary>
    /// Subscription outcomes come in pairs, one Error and one Successfully key per topic: symbol,
    /// order book, deals, balance, position, orders and ticks, fourteen fields in all.
    /// </summary>
    public static readonly string ErrorSubscribeSymbolKey = "LBaseKErrorSubscribeSymbolKey";
    public static readonly string SuccessfullySubscribeSymbolKey = "LBaseKSuccessfullySubscribeSymbolKey";
    public static readonly string ErrorSubscribeOrderBookKey = "LBaseKErrorSubscribeOrderBookKey";
    public static readonly string SuccessfullySubscribeOrderBookKey = "LBaseKSuccessfullySubscribeOrderBookKey";
    public static readonly string ErrorSubscribeDealsKey = "LBaseKErrorSubscribeDealsKey";
    public static readonly string SuccessfullySubscribeDealsKey = "LBaseKSuccessfullySubscribeDealsKey";
    public static readonly string ErrorSubscribeBalanceKey = "LBaseKErrorSubscribeBalanceKey";
    public static readonly string SuccessfullySubscribeBalanceKey = "LBaseKSuccessfullySubscribeBalanceKey";
    public static readonly string ErrorSubscribePositionKey = "LBaseKErrorSubscribePositionKey";
    public static readonly string SuccessfullySubscribePositionKey = "LBaseKSuccessfullySubscribePositionKey";
    public static readonly string ErrorSubscribeOrdersKey = "LBaseKErrorSubscribeOrdersKey";
    public static readonly string SuccessfullySubscribeOrdersKey = "LBaseKSuccessfullySubscribeOrdersKey";
    public static readonly string ErrorSubscribeTicksKey = "LBaseKErrorSubscribeTicksKey";
    public static readonly string SuccessfullySubscribeTicksKey = "LBaseKSuccessfullySubscribeTicksKey";

    /// <summary>
    /// The ask/bid subscription has an error key but no Successfully partner.
    /// </summary>
    public static readonly string ErrorSubscribeAskBidKey = "LBaseKErrorSubscribeAskBidKey";

    /// <summary>
    /// General keys for login failure, private-mode notices, status lines and request sending.
    /// </summary>
    public static readonly string ErrorLoginKey = "LBaseKErrorLoginKey";
    public static readonly string SendOnlyUsePrivateModeKey = "LBaseKSendOnlyUsePrivateModeKey";
    public static readonly string TradingStatusKey = "LBaseKTradingStatusKey";
    public static readonly string StatusKey = "LBaseKStatusKey";
    public static readonly string ErrorKey = "LBaseKErrorKey";
    public static readonly string ErrorSendRequestKey = "LBaseKErrorSendRequestKey";

    public static readonly string DelistingSymbolKey = "LBaseKDelistingSymbolKey";
}
