namespace PRIVALIN.Resources
{
    /// <summary>
    /// Holds the lookup keys for the broker connection window and its password-change messages;
    /// every value is "LTCK" followed by the field name. FromKey and ToKey share their names with
    /// fields in LanguageRobotSettingKeys, but they resolve to separate entries ("LTCKFromKey"
    /// against "LRSFromKey"). Both classes are in the same namespace, so callers must name the
    /// class, and the two can hold different texts. ChangePasswordKey and ChagePasswordKey are two
    /// separate keys with separate values, each needing its own entry in every translation. Keep
    /// the values as written, since the lookup goes by the string.
    /// </summary>
    public static class LanguageTransaqConnectorKeys
    {
        /// <summary>
        /// "Наименование" для английского языка
        /// </summary>
        public static readonly string NameKey = "LTCKNameKey";

        /// <summary>
        /// "IP-адрес" для английского языка
        /// </summary>
        public static readonly string IpAddressKey = "LTCKIpAddressKey";

        /// <summary>
        /// "Порт" для английского языка
        /// </summary>
        public static readonly string PortKey = "LTCKPortKey";

        /// <summary>
        /// "Логин" для английского языка
        /// </summary>
        public static readonly string LoginKey = "LTCKLoginKey";

        /// <summary>
        /// "Пароль" для английского языка
        /// </summary>
        public static readonly string PasswordKey = "LTCKPasswordKey";

        /// <summary>
        /// "Предупреждение" для английского языка
        /// </summary>
        public static readonly string WarningKey = "LTCKWarningKey";

        /// <summary>
        /// "Старый пароль:" для английского языка
        /// </summary>
        public static readonly string OldPasswordKey = "LTCKOldPasswordKey";

        /// <summary>
        /// "Новый пароль:" для английского языка
        /// </summary>
        public static readonly string NewPasswordKey = "LTCKNewPasswordKey";

        /// <summary>
        /// "Повторите пароль:" для английского языка
        /// </summary>
        public static readonly string PasswordConfirmationKey = "LTCKPasswordConfirmationKey";

        /// <summary>
        /// "Изменить пароль" для английского языка
        /// </summary>
        public static readonly string ChangePasswordKey = "LTCKChangePasswordKey";

        /// <summary>
        /// "Загрузить тикеры" для английского языка
        /// </summary>
        public static readonly string LoadTickersKey = "LTCKLoadTickersKey";

        /// <summary>
        /// "Загрузить опционы" для английского языка
        /// </summary>
        public static readonly string LoadOptionsKey = "LTCKLoadOptionsKey";

        /// <summary>
        /// "Восстановление соединения" для английского языка
        /// </summary>
        public static readonly string RestoreConnectionKey = "LTCKRestoreConnectionKey";

        /// <summary>
        /// "С" для английского языка
        /// </summary>
        public static readonly string FromKey = "LTCKFromKey";

        /// <summary>
        /// "По" для английского языка
        /// </summary>
        public static readonly string ToKey = "LTCKToKey";

        /// <summary>
        /// "Уровень логирования" для английского языка
        /// </summary>
        public static readonly string LoggingLevelKey = "LTCKLoggingLevelKey";

        /// <summary>
        /// "Глубокий запрос" для английского языка
        /// </summary>
        public static readonly string DeepRequestKey = "LTCKDeepRequestKey";

        /// <summary>
        /// "Выгрузить тики" для английского языка
        /// </summary>
        public static readonly string UploadTicksKey = "LTCKUploadTicksKey";

        /// <summary>
        /// "Изменить пароль" для английского языка
        /// </summary>
        public static readonly string ChagePasswordKey = "LTCKChagePasswordKey";

        /// <summary>
        /// "Дополнительные настройки:" для английского языка
        /// </summary>
        public static readonly string AddintionSettingKey = "LTCKAddintionSettingKey";

        /// <summary>
        /// "Локальное время" для английского языка
        /// </summary>
        public static readonly string LocalTImeKey = "LTCKLocalTImeKey";

        /// <summary>
        /// "Уровень отображения сообщений в логе." для английского языка
        /// </summary>
        public static readonly string LevelsLogTooltipKey = "LTCKLevelsLogTooltipKey";

        /// <summary>
        /// "Выгрузка тиков в файл.(за период времени)" для английского языка
        /// </summary>
        public static readonly string LoadTicksTooltipKey = "LTCKLoadTicksTooltipKey";

        /// <summary>
        /// "Существующие инструменты:" для английского языка
        /// </summary>
        public static readonly string ExistSymbolsKey = "LTCKExistSymbolsKey";

        /// <summary>
        /// "Выбранные для торговли:" для английского языка
        /// </summary>
        public static readonly string TradeSymbolsKey = "LTCKTradeSymbolsKey";

        #region Сообщения предупреждения при смене пароля на Transac.

        /// <summary>
        /// "Для воспользования функцией смены пароля нклбходимо сначала установить соединение!"  для английского языка
        /// </summary>
        public static readonly string NeedConnectKey = "LTCKNeedConnectKey";

        /// <summary>
        /// "Вы не указали старый пароль, повторите попытку."  для английского языка
        /// </summary>
        public static readonly string MessageOldPasswordKey = "LTCKMessageOldPasswordKey";

        /// <summary>
        /// "Вы не указали новый пароль, повторите попытку."  для английского языка
        /// </summary>
        public static readonly string MessageNewPasswordKey = "LTCKMessageNewPasswordKey";

        /// <summary>
        /// "Длинна пароля меньше 6 символов, повторите попытку."  для английского языка
        /// </summary>
        public static readonly string MessageLenghtPasswordKey = "LTCKMessageLenghtPasswordKey";

        /// <summary>
        /// "Не выбрали зебира инструменты."  для английского языка
        /// </summary>
        public static readonly string MessageErrorSymbolsKey = "LTCKMessageErrorSymbolsKey";

        /// <summary>
        /// "Вы не указали иповторения нового пароля, повторите попытку."  для английского языка
        /// </summary>
        public static readonly string MessageNeedReapetPasswordKey = "LTCKMessageNeedReapetPasswordKey";

        /// <summary>
        /// "В строке старого и нового пароля указан один и тот же пароль, повторите попытку."  для английского языка
        /// </summary>
        public static readonly string MessageOldAndNewPasswordKey = "LTCKMessageOldAndNewPasswordKey";

        /// <summary>
        /// "Пароль успешно изменен."  для английского языка
        /// </summary>
        public static readonly string MessagePasswordSuccesKey = "LTCKMessagePasswordSuccesKey";

        /// <summary>
        /// "Ошибка." для английского языка
        /// </summary>
        public static readonly string MessageErrorKey = "LTCKMessageErrorKey";

        /// <summary>
        /// "Неверно указан старый пароль, повторите попытку."  для английского языка
        /// </summary>
        public static readonly string MessageNeedCorrectOldPasswordKey = "LTCKMessageNeedCorrectOldPasswordKey";

        /// <summary>
        /// "Вы действительно желаете удалить выбранные инструменты?"  для английского языка
        /// </summary>
        public static readonly string MessageAreYouDelSymbolsKey = "LTCKMessageAreYouDelSymbolsKey";

        #endregion
    }
}
