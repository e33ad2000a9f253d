using System.Linq;

namespace Localization
{
    /// <summary>
    /// Two kinds of keys live here. The label keys have no class prefix, and their values differ
    /// from the member names; for example MessageColumnData maps to "ColumnDate". Search the
    /// language dictionaries by value, not by member name. Unprefixed keys share one lookup space
    /// with every merged dictionary, so another key named "ColumnDate" or "LocalTime" would collide
    /// with them. The message keys start with "LCK". CaptionMessage is the one label key with a
    /// prefix, "LCKCaptionMessageKey". The limit of 10 Transaq connections and the Opening.txt file
    /// name appear only inside texts, and nothing here enforces or uses them. NewUpdateNoKey and
    /// OnlyOneConnectionToIbTWSkey list only a Russian text but still need an English entry.
    /// </summary>
    public static class LanguageCommonKeys
    {
        #region Общие подписи Лейблов
        /// <summary>
        /// Информация
        /// <para>Information</para>
        /// </summary>
        public static readonly string CaptionMessage = $"LCKCaptionMessageKey";
        /// <summary>
        /// Дата
        /// </summary>
        public static readonly string MessageColumnData = "ColumnDate";
        /// <summary>
        /// Время
        /// </summary>
        public static readonly string MessageColumnTime = "ColumnTime";
        /// <summary>
        /// Сообщение
        /// <para>Message</para>
        /// </summary>
        public static readonly string MessageColumnMessage = "ColumnMessage";
        /// <summary>
        /// Счет
        /// <para>Account</para>
        /// </summary>
        public static readonly string MessageColumnAccount = "ColumnAccount";
        /// <summary>
        /// Название
        /// <para>Name</para>
        /// </summary>
        public static readonly string MessageColumnName = "ColumnName";
        /// <summary>
        /// Соединение с
        /// <para>Connection to</para>
        /// </summary>
        public static readonly string StatusConnection = "StatusConnection";
        /// <summary>
        /// Состояние подключения
        /// <para>Connection status</para>
        /// </summary>
        public static readonly string StatusConnectionTooltip = "StatusConnectionTooltip";
        /// <summary>
        /// Локальное время
        /// <para>Local time</para>
        /// </summary>
        public static readonly string LabelLocalTime = "LocalTime";
        #endregion

        #region Общие строковые константы LanguageSetter

        /// <summary>
        /// Ошибка при инициализации
        /// <para>Error during initialization</para>
        /// </summary>
        public static readonly string ErrorInitkey = $"LCKErrorInitkey";
        /// <summary>
        /// Будет сохранен файл Opening.txt. Закрыть вкладку?
        /// <para>The Opening.txt file will be saved. Close tab?</para>
        /// </summary>
        public static readonly string NotCloseTabkey = $"LCKNotCloseTabkey";
        /// <summary>
        /// Будет сохранен файл Opening.txt. Закрыть окно?
        /// <para>The Opening.txt file will be saved. Close the window?</para>
        /// </summary>
        public static readonly string FileScriptStaisticKey = $"LCKFileScriptStaisticKey";
        /// <summary>
        /// В файле скрипта был изменен или удален класс производный от BotPanel или PrimeBot
        /// <para>The script file has modified or deleted the class derived from BotPanel or PrimeBot</para>
        /// </summary>
        public static readonly string WasChangeOrDelKey = $"LCKWasChangeOrDelKey";
        /// <summary>
        /// В user.dll был изменен или удален класс производный от BotPanel или PrimeBot
        /// <para>In user.dll the class derived from BotPanel or PrimeBot was modified or deleted</para>
        /// </summary>
        public static readonly string InUserDllWasChangeOrDelKey = $"LCKInUserDllWasChangeOrDelKey";
        /// <summary>
        /// Ошибка при загрузке статистики!
        /// <para>Error loading statistics!</para>
        /// </summary>
        public static readonly string ErrorLoadStatisticKey = $"LCKErrorLoadStatisticKey";
        /// <summary>
        /// Ошибка при подключении к серверу проверки обновлений!
        /// <para>Error connecting to the update check server!</para>
        /// </summary>
        public static readonly string ErrorCheckUpdateKey = $"LCKErrorCheckUpdateKey";
        /// <summary>
        /// Ошибка повтора подключения к серверу проверки обновлений!
        /// <para>Error reconnecting to the update check server!</para>
        /// </summary>
        public static readonly string ErrorCheckUpdateRepeatKey = $"LCKErrorCheckUpdateRepeatKey";
        /// <summary>
        /// Обновлений нет
        /// </summary>
        public static readonly string NewUpdateNoKey = $"LCKNewUpdateNoKey";
        /// <summary>
        /// Ошибка при создании коннектора
        /// <para>Error creating the connector</para>
        /// </summary>
        public static readonly string ErrorCreateConnectorKey = $"LCKErrorCreateConnectorKey";
        /// <summary>
        /// Ошибка при работе лога
        /// <para>Log error</para>
        /// </summary>
        public static readonly string ErrorWorkLogKey = $"LCKErrorWorkLogKey";
        /// <summary>
        /// Идет выключение программы!
        /// <para>The program is being turned off!</para>
        /// </summary>
        public static readonly string TurningOffTheApplicationKey = $"LCKTurningOffTheApplicationKey";
        /// <summary>
        /// Ошибка при сохранении файла Opening.txt!
        /// <para>Error saving file Opening.txt!</para>
        /// </summary>
        public static readonly string ErrorSaveOpeningWindowKey = $"LCKErrorSaveOpeningWindowKey";
        /// <summary>
        /// Необходимо добавить подключение!
        /// <para>You need to add a connection!</para>
        /// </summary>
        public static readonly string NeedAddConnectionKey = $"LCKNeedAddConnectionKey";
        /// <summary>
        /// Необходимо выделить хотя бы одно подключение!
        /// <para>Must highlight at least one connection!</para>
        /// </summary>
        public static readonly string NeedSelectAnyConnectionKey = $"LCKNeedSelectAnyConnectionKey";
        /// <summary>
        /// Самостоятельно Транзак Коннектор поддерживает (в текущем варианте исполнения) максимальное одновременное количество подключений 10!
        /// <para>The Transact Connector independently supports (in the current version) a maximum of 10 simultaneous connections!</para>
        /// </summary>
        public static readonly string MaxIsUse10TrConKey = $"LCKMaxIsUse10TrConKey";
        /// <summary>
        /// Для подключения к серверу Транзак Коннектор вами должен быть указан логин и пароль!
        /// <para>To connect to the server, Transact Connector must provide a username and password!</para>
        /// </summary>
        public static readonly string TrConNeedLoginAndPasswordKey = $"LCKTrConNeedLoginAndPasswordKey";
        /// <summary>
        /// Для подключения к серверу Транзак Коннектор вами должен быть указн IP адрес!
        /// <para>To connect to the server, Transact Connector must specify the IP address!</para>
        /// </summary>
        public static readonly string TrConNeedIpKey = $"LCKTrConNeedIpKey";
        /// <summary>
        /// Для подключения к серверу Транзак Коннектор вами должен быть указн порт!
        /// <para>To connect to the server, Transact Connector must specify the port!</para>
        /// </summary>
        public static readonly string TrConNeedPortKey = $"LCKTrConNeedPortKey";
        /// <summary>
        /// К cовместимому программному обеспечению в Interactive Brokers TWS возможно только одно одновременное соединение
        /// </summary>
        public static readonly string OnlyOneConnectionToIbTWSkey = $"LCKOnlyOneConnectionToIbTWSkey";
        /// <summary>
        /// Ошибка при выключении!
        /// <para>Error while turning off!</para>
        /// </summary>
        public static readonly string ErrorTurningOffKey = $"LCKErrorTurningOffKey";
        /// <summary>
        /// Ночью этого делать нельзя
        /// <para>You can't do this at night</para>
        /// </summary>
        public static readonly string NightSaveKey = $"LCKNightSaveKey";
        /// <summary>
        /// Выключить программу?
        /// <para>Are you sure you want to shut down the app?</para>
        /// </summary>
        public static readonly string AreYouExitKey = $"LCKAreYouExitKey";
        /// <summary>
        /// Идет выключение программы
        /// <para>The program is turned off</para>
        /// </summary>
        public static readonly string TurningOffKey = $"LCKTurningOffKey ";
        /// <summary>
        /// Ошибка при открытии
        /// <para>Error opening</para>
        /// </summary>
        public static readonly string ErrorOpenKey = $"LCKErrorOpenKey";
        /// <summary>
        /// Ошибка при загрузки модуля
        /// <para>Module loading error</para>
        /// </summary>
        public static readonly string ErrorLoadModulKey = $"LCKErrorLoadModulKey";
        /// <summary>
        /// Не смогли загрузить модуль
        /// <para>Failed to load the module</para>
        /// </summary>
        public static readonly string ErrorLoadModul2Key = $"LCKErrorLoadModul2Key";
        /// <summary>
        /// Ошибка при загрузки пользовательского модуля
        /// <para>Error loading user module</para>
        /// </summary>
        public static readonly string ErrorLoaduserModulKey = $"LCKErrorLoaduserModulKey";
        /// <summary>
        /// Не смогли загрузить пользовательский модуль
        /// <para>Failed to load user module</para>
        /// </summary>
        public static readonly string ErrorLoaduserModul2Key = $"LCKErrorLoaduserModul2Key";
        /// <summary>
        /// Ошибка при сохранении!
        /// <para>Error saving!</para>
        /// </summary>
        public static readonly string ErrorSaveKey = $"LCKErrorSaveKey";
        #endregion
    }
}
