using System;

namespace Localization
{
    /// <summary>
    /// Keys start with "LOK", which keeps them apart from the "LMK" Mexc keys even where member
    /// names match. ErrorApiOfflineKey has no $ but is the same kind of plain string as the rest.
    /// Code 50014 appears on two keys, so the code number alone does not choose between them. The
    /// uncoded keys form a grid of three channels (account balance, orders, position) by five
    /// states (paused, unpaused, closed, restored, lost), which is 15 keys. Adding a channel means
    /// adding all five states. Every value must also exist in each language dictionary. A key
    /// missing there resolves to an empty string through LanguageModel.GetString.
    /// </summary>
    public static class LanguageOkxKeys
    {
        #region Okx ERRORS
        ///<summary>
        ///<para>50001 API - maintenance </para>
        ///<para>50001 API - maintenance</para>
        ///</summary>
        public static readonly string ErrorApiOfflineKey = "LOKErrorApiOfflineKey";
        /// <summary>
        /// 50004 end point temporarily offline
        /// <para>50004 end point temporarily offline</para>
        /// </summary>
        public static readonly string ErrorAccountBlockedKey = $"LOKErrorAccountBlockedKey";
        /// <summary>
        /// 50013 System busy
        /// <para>50013 System busy</para>
        /// </summary>
        public static readonly string ErrorSystemErrorKey = $"LOKErrorSystemErrorKey";
        /// <summary>
        /// 50014 API interface requests per second,Single user and single interface;
        /// <para>50014 API does not have permission</para>
        /// </summary>
        public static readonly string ErrorApiPermissionKey = $"LOKErrorApiPermissionKey";
        /// <summary>
        /// 50014 Symbol there is data missed;
        /// <para>50014 Symbol there is data missed</para>
        /// </summary>
        public static readonly string ErrorSymbolKey = $"LOKErrorSymbolKey";
        /// <summary>
        /// 51000 Duplicate clientOrderIDNew order ID can't be the same order ID with pending orders.
        /// <para>51000 Duplicate clientOrderID</para>
        /// </summary>
        public static readonly string ErrorDuplicateOrderIDKey = $"LOKErrorDuplicateOrderIDKey";
        /// <summary>
        /// 58202 Instrument is a mandatory field
        /// <para>58202 Instrument couldn’t receive</para>
        /// </summary>
        public static readonly string ErrorAccountBalanceKey = $"LOKErrorAccountBalanceKey";
        /// <summary>
        /// 1003 End point does excepted action
        /// <para>1003 End point does excepted action</para>
        /// </summary>
        public static readonly string ErrorApiKey = $"LOKErrorApiKey";
        /// <summary>
        /// Активность счёта баланса возобновлена
        /// <para>Account balance activity unpaused</para>
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityUnPausedKey = $"LOKErrorAccountBalanceActivityUnPausedKey";
        /// <summary>
        /// Активность счёта баланса приостановлена
        /// <para>Account balance activity paused</para>
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityPausedKey = $"LOKErrorAccountBalanceActivityPausedKey";
        /// <summary>
        /// Соединение по счёту баланса закрыто
        /// <para>Account balance connection closed</para>
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionClosedKey = $"LOKErrorAccountBalanceConnectionClosedKey";
        /// <summary>
        /// Соединение по счёту баланса восстановлено
        /// <para>Account balance connection restored</para>
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionRestoredKey = $"LOKErrorAccountBalanceConnectionRestoredKey";
        /// <summary>
        /// Соединение по счёту баланса потеряно
        /// <para>Account balance connection lost</para>
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionLostKey = $"LOKErrorAccountBalanceConnectionLostKey";
        /// <summary>
        /// Активность ордера возобновлена
        /// <para>Orders activity unpaused</para>
        /// </summary>
        public static readonly string ErrorOrdersActivityUnPausedKey = $"LOKErrorOrdersActivityUnPausedKey";
        /// <summary>
        /// Активность ордера приостановлена
        /// <para>Orders activity paused</para>
        /// </summary>
        public static readonly string ErrorOrdersActivityPausedKey = $"LOKErrorOrdersActivityPausedKey";
        /// <summary>
        /// Соединение по ордерам закрыто
        /// <para>Orders connection closed</para>
        /// </summary>
        public static readonly string ErrorOrdersConnectionClosedKey = $"LOKErrorOrdersConnectionClosedKey";
        /// <summary>
        /// Соединение по ордерам восстановлено
        /// <para>Orders connection restored</para>
        /// </summary>
        public static readonly string ErrorOrdersConnectionRestoredKey = $"LOKErrorOrdersConnectionRestoredKey";
        /// <summary>
        /// Соединение по ордерам потеряно
        /// <para>Orders connection lost</para>
        /// </summary>
        public static readonly string ErrorOrdersConnectionLostKey = $"LOKErrorOrdersConnectionLostKey";
        /// <summary>
        /// Активность позиции возобновлена
        /// <para>Position activity unpaused</para>
        /// </summary>
        public static readonly string ErrorPositionActivityUnPausedKey = $"LOKErrorPositionActivityUnPausedKey";
        /// <summary>
        /// Активность позиции приостановлена
        /// <para>Position activity paused</para>
        /// </summary>
        public static readonly string ErrorPositionActivityPausedKey = $"LOKErrorPositionActivityPausedKey";
        /// <summary>
        /// Соединение по позиции закрыто
        /// <para>Position connection closed</para>
        /// </summary>
        public static readonly string ErrorPositionConnectionClosedKey = $"LOKErrorPositionConnectionClosedKey";
        /// <summary>
        /// Соединение по позиции восстановлено
        /// <para>Position connection restored</para>
        /// </summary>
        public static readonly string ErrorPositionConnectionRestoredKey = $"LOKErrorPositionConnectionRestoredKey";
        /// <summary>
        /// Соединение по позиции потеряно
        /// <para>Position connection lost</para>
        /// </summary>
        public static readonly string ErrorPositionConnectionLostKey = $"LOKErrorPositionConnectionLostKey";
        #endregion
    }
}
