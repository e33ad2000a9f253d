namespace PRIVALIN.Resources
{
    /// <summary>
    /// Each field holds the lookup key for one translated text, and the value, not the field name,
    /// is what has to match the translation entry. Renaming a field is therefore harmless, but
    /// changing a value means changing every translation table too. The fields are static readonly
    /// rather than const, so they cannot be used as attribute arguments or switch case labels.
    /// </summary>
    public static class LanguageCommonKeys
    {
        public static readonly string CaptionMessage = "LCKCaptionMessageKey"; // сообщение
        /// <summary>
        /// This value is also held by LanguageSettingsKeys.MessageColumnData, so both read one
        /// shared entry. Lines 10 to 17 carry no LCK prefix, so their values must stay unique
        /// without one.
        /// </summary>
        public static readonly string MessageColumnData = "ColumnDate"; //дата
        public static readonly string MessageColumnTime = "ColumnTime"; //время
        public static readonly string MessageColumnMessage = "ColumnMessage"; //сообщение
        public static readonly string MessageColumnAccount = "ColumnAccount"; //Аккаунт
        public static readonly string MessageColumnName = "ColumnName"; // имя
        public static readonly string StatusConnection = "StatusConnection"; // соединение        
        public static readonly string StatusConnectionTooltip = "StatusConnectionTooltip"; // Переключение между поключением и отключением
        public static readonly string LabelLocalTime = "LocalTime"; //Локальное время
        public static readonly string ErrorInitkey = "LCKErrorInitkey"; //Ошибка инициализации программы
        public static readonly string NotCloseTabkey = "LCKNotCloseTabkey"; //Вкладку нельзя закрыть
        /// <summary>
        /// By its note this text is only "File", and line 21 holds "was changed or deleted".
        /// Translations of the pair must still read correctly when joined.
        /// </summary>
        public static readonly string FileScriptStaisticKey = "LCKFileScriptStaisticKey"; //Файл
        public static readonly string WasChangeOrDelKey = "LCKWasChangeOrDelKey"; //был изменен или удален
        public static readonly string InUserDllWasChangeOrDelKey = "LCKInUserDllWasChangeOrDelKey"; //В папке пользовательских dll объектов был изменен или удален
        public static readonly string ErrorLoadStatisticKey = "LCKErrorLoadStatisticKey"; //Ошибка загрузки статистики
        public static readonly string ErrorCheckUpdateKey = "LCKErrorCheckUpdateKey"; //Ошибка проверки обновлений
        /// <summary>
        /// This is a separate key from line 24 because its text adds a request to check again
        /// later, not because it reports a different failure.
        /// </summary>
        public static readonly string ErrorCheckUpdateRepeatKey = "LCKErrorCheckUpdateRepeatKey"; //Ошибка проверки обновлений. Попробуйте, пожалуйста, выполнить проверку позже.
        public static readonly string NewUpdateNoKey = "LCKNewUpdateNoKey"; //Новых обновлений нет
        public static readonly string ErrorCreateConnectorKey = "LCKErrorCreateConnectorKey"; // Ошибка при создании коннектора
        public static readonly string ErrorWorkLogKey = "LCKErrorWorkLogKey"; //Ошибка работы с журналом
        public static readonly string TurningOffTheApplicationKey = "LCKTurningOffTheApplicationKey";  //Отключение приложения
        public static readonly string ErrorSaveOpeningWindowKey = "LCKErrorSaveOpeningWindowKey"; //Ошибка при сохранении из формы автосохранения
        public static readonly string NeedAddConnectionKey = "LCKNeedAddConnectionKey"; //Необходимо добавить подключение
        public static readonly string NeedSelectAnyConnectionKey = "LCKNeedSelectAnyConnectionKey";  //Необходимо выбрать любое подключение
        /// <summary>
        /// The limit of 10 lives in the key name and in its text, not in a parameter, so any change
        /// to the limit needs the text changed as well.
        /// </summary>
        public static readonly string MaxIsUse10TrConKey = "LCKMaxIsUse10TrConKey"; //Максимально может быть использовано 10 торговых подключений
        public static readonly string TrConNeedLoginAndPasswordKey = "LCKTrConNeedLoginAndPasswordKey";  //Торговому подключению требуются логин и пароль.
        public static readonly string TrConNeedIpKey = "LCKTrConNeedIpKey"; // Торговому подключению требуется ip.
        public static readonly string TrConNeedPortKey = "LCKTrConNeedPortKey"; //Торговому подключению с типом Transaq XML требуется порт.
        public static readonly string OnlyOneConnectionToIbTWSkey = "LCKOnlyOneConnectionToIbTWSkey"; //Возможно только одно подключение к Interactive Brokers Trading Work Station.
        public static readonly string ErrorTurningOffKey = "LCKErrorTurningOffKey"; // Ошибка отключения.
        public static readonly string NightSaveKey = "LCKNightSaveKey"; // Сохранение данных на сервере
        public static readonly string AreYouExitKey = "LCKAreYouExitKey"; // Вы точно хотите выйти? 
        public static readonly string TurningOffKey = "LCKTurningOffKey "; // Отключение
        public static readonly string ErrorOpenKey = "LCKErrorOpenKey"; // Ошибка открытия
        /// <summary>
        /// The note of line 44 starts with "from the modules folder", so the two texts form one
        /// sentence, and lines 45 and 46 pair up the same way.
        /// </summary>
        public static readonly string ErrorLoadModulKey = "LCKErrorLoadModulKey"; // Ошибка при загрузке модуля    
        public static readonly string ErrorLoadModul2Key = "LCKErrorLoadModul2Key"; // из папки модулей. Файл не содержит классов, реализующих необходимые интерфейсы!
        public static readonly string ErrorLoaduserModulKey = "LCKErrorLoaduserModulKey"; // Ошибка при загрузке пользовательского модуля  
        public static readonly string ErrorLoaduserModul2Key = "LCKErrorLoaduserModul2Key"; // из папки пользовательских модулей. Файл не содержит классов, реализующих необходимые интерфейсы!
        public static readonly string ErrorSaveKey = "LCKErrorSaveKey"; //Ошибка Сохранения
    }
}
