namespace PRIVALIN.Resources
{
    /// <summary>
    /// There are three parallel sets of five keys, balance, orders and deals, each with resumed,
    /// paused, closed, restored and lost states. The texts repeat per state. The LBittK prefix
    /// differs from LanguageBitfinexKeys' LBitK by one letter, and the field names match across the
    /// two classes, so a key copied from one class keeps its wrong prefix unless edited.
    /// </summary>
    public static class LanguageBittrexKeys
    {
        #region Баланс

         /// <summary>
        /// Работа соединения возобновленна
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LBittKErrorAccountBalanceActivityUnPausedKey";
        /// <summary>
        /// Соединение приостановлено!
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityPausedKey = "LBittKErrorAccountBalanceActivityPausedKey";
        /// <summary>
        /// Соединение закрыто! 
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionClosedKey = "LBittKErrorAccountBalanceConnectionClosedKey";
        /// <summary>
        /// Соединение баланса восстановленно!
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LBittKErrorAccountBalanceConnectionRestoredKey";
        /// <summary>
        /// Соединение с баланса утеряно!
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionLostKey = "LBittKErrorAccountBalanceConnectionLostKey";

        #endregion

        #region Заявки

        /// <summary>
        /// Работа соединения возобновленна
        /// </summary>
        public static readonly string ErrorOrdersActivityUnPausedKey = "LBittKErrorOrdersActivityUnPausedKey";
        /// <summary>
        /// Соединение приостановлено!
        /// </summary>
        public static readonly string ErrorOrdersActivityPausedKey = "LBittKErrorOrdersActivityPausedKey";
        /// <summary>
        /// Соединение закрыто! 
        /// </summary>
        public static readonly string ErrorOrdersConnectionClosedKey = "LBittKErrorOrdersConnectionClosedKey";
        /// <summary>
        /// Соединение баланса восстановленно!
        /// </summary>
        public static readonly string ErrorOrdersConnectionRestoredKey = "LBittKErrorOrdersConnectionRestoredKey";
        /// <summary>
        /// Соединение с баланса утеряно!
        /// </summary>
        public static readonly string ErrorOrdersConnectionLostKey = "LBittKErrorOrdersConnectionLostKey";

        #endregion

        #region Сделки

        /// <summary>
        /// Работа соединения возобновленна
        /// </summary>
        public static readonly string ErrorDealsActivityUnPausedKey = "LBittKErrorDealsActivityUnPausedKey";
        /// <summary>
        /// Соединение приостановлено!
        /// </summary>
        public static readonly string ErrorDealsActivityPausedKey = "LBittKErrorDealsActivityPausedKey";
        /// <summary>
        /// Соединение закрыто! 
        /// </summary>
        public static readonly string ErrorDealsConnectionClosedKey = "LBittKErrorDealsConnectionClosedKey";
        /// <summary>
        /// Соединение баланса восстановленно!
        /// </summary>
        public static readonly string ErrorDealsConnectionRestoredKey = "LBittKErrorDealsConnectionRestoredKey";
        /// <summary>
        /// Соединение с баланса утеряно!
        /// </summary>
        public static readonly string ErrorDealsConnectionLostKey = "LBittKErrorDealsConnectionLostKey";

        #endregion

        #region Ошибки

        /// <summary>
        /// By its note, the shortfall is in funds for the order fee, not for the order itself.
        /// </summary>
        public static readonly string ErrorInsufficientFundsKey = "LBittKErrorInsufficientFundsKey"; // Ошибка: у вас недостаточно средств для оплаты комиссии ордера. Проверьте баланс на своём счете.

        public static readonly string ErrorNowAllowedKey = "LBittKErrorNowAllowedKey"; // Ошибка: данная валютная пара не разрешена.
        public static readonly string ErrorMaxOrdersAllowedKey = "LBittKErrorMaxOrdersAllowedKey";

        public static readonly string ErrorCurrencyOfflineKey = "LBittKErrorCurrencyOfflineKey";  //  Ошибка: валюта в данный момент недоступна.

        public static readonly string ErrorPostOnlyKey = "LBittKErrorPostOnlyKey";

        #endregion
    }
}
