namespace PRIVALIN.Resources
{
    /// <summary>
    /// There are two parallel sets of five keys, account balance and orders, each with resumed,
    /// paused, closed, restored and lost states. The texts repeat per state, so the key name alone
    /// tells the stream apart. The prefix LBitK differs from LanguageBittrexKeys' LBittK by one
    /// letter only.
    /// </summary>
    public static class LanguageBitfinexKeys
    {
        /// <summary>
        /// Работа соединения возобновленна
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityUnPausedKey = "LBitKErrorAccountBalanceActivityUnPausedKey";
        /// <summary>
        /// Соединение приостановлено!
        /// </summary>
        public static readonly string ErrorAccountBalanceActivityPausedKey = "LBitKErrorAccountBalanceActivityPausedKey";
        /// <summary>
        /// Соединение закрыто! 
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionClosedKey = "LBitKErrorAccountBalanceConnectionClosedKey";
        /// <summary>
        /// Соединение баланса восстановленно!
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionRestoredKey = "LBitKErrorAccountBalanceConnectionRestoredKey";
        /// <summary>
        /// Соединение с баланса утеряно!
        /// </summary>
        public static readonly string ErrorAccountBalanceConnectionLostKey = "LBitKErrorAccountBalanceConnectionLostKey";


        /// <summary>
        /// Работа соединения возобновленна
        /// </summary>
        public static readonly string ErrorOrdersActivityUnPausedKey = "LBitKErrorOrdersActivityUnPausedKey";
        /// <summary>
        /// Соединение приостановлено!
        /// </summary>
        public static readonly string ErrorOrdersActivityPausedKey = "LBitKErrorOrdersActivityPausedKey";
        /// <summary>
        /// Соединение закрыто! 
        /// </summary>
        public static readonly string ErrorOrdersConnectionClosedKey = "LBitKErrorOrdersConnectionClosedKey";
        /// <summary>
        /// Соединение баланса восстановленно!
        /// </summary>
        public static readonly string ErrorOrdersConnectionRestoredKey = "LBitKErrorOrdersConnectionRestoredKey";
        /// <summary>
        /// Соединение с баланса утеряно!
        /// </summary>
        public static readonly string ErrorOrdersConnectionLostKey = "LBitKErrorOrdersConnectionLostKey";
    }
}
