namespace Localization
{
    /// <summary>
    /// Keys start with "LTCK". MessageErrorSymbolsKey and MessageErrorKey contain a {0}
    /// composite-format hole, so their text has to go through string.Format with one argument. For
    /// example, "Wrong tools - {0}" with "ABC" gives "Wrong tools - ABC". Without that call the
    /// braces show literally. The 6 to 16 character password length and the "0 means all candles"
    /// depth rule appear only in the texts; nothing in this class enforces them. ChangePasswordKey
    /// and ChagePasswordKey are two distinct keys, so each needs its own dictionary entry.
    /// LoadTicksTooltipKey lists only a Russian text, but the English dictionary still needs an
    /// entry for it. FromKey and ToKey here are separate from the "LQK" keys of the same names, so
    /// the two windows can word them differently.
    /// </summary>
    public static class LanguageTransaqConnectorKeys
    {
        #region Вкладка Настройки системы

        /// <summary>
        /// Информация о сервере
        /// <para>Server information</para>
        /// </summary>
        public static readonly string NameKey = $"LTCKNameKey";
        /// <summary>
        /// Ip адрес аккаунта, который обрабатывает торговый сервер
        /// <para>Ip address of the account that the trading server handles</para>
        /// </summary>
        public static readonly string IpAddressKey = $"LTCKIpAddressKey";
        /// <summary>
        /// Порт аккаунта , который обрабатывает торговый сервер
        /// <para>Port of the account that the trading server handles</para>
        /// </summary>
        public static readonly string PortKey = $"LTCKPortKey";
        /// <summary>
        /// Авторизация
        /// <para>Login</para>
        /// </summary>
        public static readonly string LoginKey = $"LTCKLoginKey";
        /// <summary>
        /// Пароль
        /// <para>Password</para>
        /// </summary>
        public static readonly string PasswordKey = $"LTCKPasswordKey";
        /// <summary>
        /// Внимание! Сначала укажите пароль от Транзак коннектора, и только после этого пароль от Робота!
        /// <para>Be careful! First, specify the password from the Transaction connector, and only then the password from the Robot!</para>
        /// </summary>
        public static readonly string WarningKey = $"LTCKWarningKey";   
        /// <summary>
        /// Старый пароль к Транзак коннектору
        /// <para>Old password to the Transaction connector</para>
        /// </summary>
        public static readonly string OldPasswordKey = $"LTCKOldPasswordKey";       
        /// <summary>
        /// Новый пароль к Транзак коннектору
        /// <para>New password for the Transaction connector</para>
        /// </summary>
        public static readonly string NewPasswordKey = $"LTCKNewPasswordKey";      
        /// <summary>
        /// Повторите новый пароль для Транзак коннектора
        /// <para>Repeat the new password for the Transaction connector</para>
        /// </summary>
        public static readonly string PasswordConfirmationKey = $"LTCKPasswordConfirmationKey";      
        /// <summary>
        /// Изменить пароль
        /// <para>Change password</para>
        /// </summary>
        public static readonly string ChangePasswordKey = $"LTCKChangePasswordKey";       
        /// <summary>
        /// Загрузить список инструментов
        /// <para>Load the list of instruments</para>
        /// </summary>
        public static readonly string LoadTickersKey = $"LTCKLoadTickersKey";      
        /// <summary>
        /// Загрузить опционы
        /// <para>Upload options</para>
        /// </summary>
        public static readonly string LoadOptionsKey = $"LTCKLoadOptionsKey";      
        /// <summary>
        /// Восстановить соединения по уже открытым ордеру, позиции, балансу
        /// <para>Restore connections for already open order, position, balance</para>
        /// </summary>
        public static readonly string RestoreConnectionKey = $"LTCKRestoreConnectionKey";      
        /// <summary>
        /// От
        /// <para>From</para>
        /// </summary>
        public static readonly string FromKey = $"LTCKFromKey";      
        /// <summary>
        /// До
        /// <para>To</para>
        /// </summary>
        public static readonly string ToKey = $"LTCKToKey";      
        /// <summary>
        /// Уровень логирования
        /// <para>Logging Level</para>
        /// </summary>
        public static readonly string LoggingLevelKey = $"LTCKLoggingLevelKey";       
        /// <summary>
        /// Глубина дозагрузки свечек, в дняx 0 — все свечи
        /// <para>The depth of candle loading, in days 0 - all candles</para>
        /// </summary>
        public static readonly string DeepRequestKey = $"LTCKDeepRequestKey";       
        /// <summary>
        /// Выгружать тики
        /// <para>Unload Ticks</para>
        /// </summary>
        public static readonly string UploadTicksKey = $"LTCKUploadTicksKey";       
        /// <summary>
        /// Сменить пароль
        /// <para>Сhange Password</para>
        /// </summary>
        public static readonly string ChagePasswordKey = $"LTCKChagePasswordKey";            
        /// <summary>
        /// Дополнительные настройки
        /// <para>Additional settings</para>
        /// </summary>
        public static readonly string AddintionSettingKey = $"LTCKAddintionSettingKey";     
        /// <summary>
        /// Выгружать данные Лучший бид/оффер тиков в локальном времени
        /// <para>Load data Best bid / offer ticks in local time</para>
        /// </summary>
        public static readonly string LocalTImeKey = $"LTCKLocalTImeKey";    
        /// <summary>
        /// <para>Duber — минимальные (по-умолчанию)</para>
        /// <para>Advanced — подробные</para>
        /// <para>Statistic — статистические</para>
        /// <para>Profil — анализ производительности</para>
        /// <para>Debugging — разработка</para>
        /// <para>Duber - minimum (by default)</para>
        /// <para>Advanced - detailed</para>
        /// <para>Statistic - Statistical</para>
        /// <para>Profil - Performance Analysis</para>
        /// <para>Debugging - development</para>
        /// </summary>
        public static readonly string LevelsLogTooltipKey = $"LTCKLevelsLogTooltipKey";     
        /// <summary>
        /// При включения срабатывания по каждому пришедшему тику!
        /// </summary>
        public static readonly string LoadTicksTooltipKey = $"LTCKLoadTicksTooltipKey";
        /// <summary>
        /// Доступные инструменты
        /// <para>Available Tools</para>
        /// </summary>
        public static readonly string ExistSymbolsKey = $"LTCKExistSymbolsKey";
        /// <summary>
        /// Торгуемые инструменты
        /// <para>Trading Tools</para>
        /// </summary>
        public static readonly string TradeSymbolsKey = $"LTCKTradeSymbolsKey";
        /// <summary>
        /// Необходимо подключиться к серверу
        /// <para>You need to connect to the server</para>
        /// </summary>
        public static readonly string NeedConnectKey = $"LTCKNeedConnectKey";
        /// <summary>
        /// Необходимо ввести старый пароль
        /// <para>You need to enter the old password</para>
        /// </summary>
        public static readonly string MessageOldPasswordKey = $"LTCKMessageOldPasswordKey";
        /// <summary>
        /// Необходимо ввести новый пароль
        /// <para>You need to enter a new password</para>
        /// </summary>
        public static readonly string MessageNewPasswordKey = $"LTCKMessageNewPasswordKey";
        /// <summary>
        /// Количество символов в пароле 6 — 16
        /// <para>Number of characters in the password 6 - 16</para>
        /// </summary>
        public static readonly string MessageLenghtPasswordKey = $"LTCKMessageLenghtPasswordKey";
        /// <summary>
        /// Ошибочные инструменты - {0} 
        /// <para>Wrong tools - {0}</para>
        /// </summary>
        public static readonly string MessageErrorSymbolsKey = $"LTCKMessageErrorSymbolsKey";
        /// <summary>
        /// Необходимо повторить пароль
        /// <para>You need to repeat the password</para>
        /// </summary>
        public static readonly string MessageNeedReapetPasswordKey = $"LTCKMessageNeedReapetPasswordKey";
        /// <summary>
        /// Старый и новый пароли не могут совпадать
        /// <para>Old and new passwords cannot match</para>
        /// </summary>
        public static readonly string MessageOldAndNewPasswordKey = $"LTCKMessageOldAndNewPasswordKey";
        /// <summary>
        /// Пароль изменен!
        /// <para>The password has been changed!</para>
        /// </summary>
        public static readonly string MessagePasswordSuccesKey = $"LTCKMessagePasswordSuccesKey";
        /// <summary>
        /// Дальнейшее подключение к серверу невозможно - {0}
        /// <para>Further connection to the server is not possible - {0}</para>
        /// </summary>
        public static readonly string MessageErrorKey = $"LTCKMessageErrorKey";
        /// <summary>
        /// Необходимо ввести правильный старый пароль
        /// <para>You must enter the correct old password</para>
        /// </summary>
        public static readonly string MessageNeedCorrectOldPasswordKey = $"LTCKMessageNeedCorrectOldPasswordKey";
        /// <summary>
        /// Вы действительно хотите удалить торгуемые инструменты?
        /// <para>Are you sure you want to delete the tradable instruments?</para>
        /// </summary>
        public static readonly string MessageAreYouDelSymbolsKey = $"LTCKMessageAreYouDelSymbolsKey";
        #endregion
    }
}
