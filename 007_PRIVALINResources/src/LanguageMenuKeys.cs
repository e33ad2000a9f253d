namespace PRIVALIN.Resources
{
    /// <summary>
    /// Menu keys come in two groups. The Menu region uses a plain Menu prefix, and the About and
    /// orders region uses LMK. Several values do not follow their field names: Authorization maps
    /// to MenuAuthorization_Registration, TableDeals to MenuTableTrades, SettingsMain to MenuMain,
    /// SettingsLanguages to MenuLanguages, SettingsSave to MenuSave, and InstructionsVideo to
    /// MenuInstructionsVideoKey. When adding or checking a translation entry, copy the value rather
    /// than deriving it from the field name. The Menu region keys carry no class-specific prefix,
    /// so they must not clash with unprefixed keys in other classes, such as the Column and Status
    /// keys in LanguageCommonKeys.
    /// </summary>
    public static class LanguageMenuKeys
    {
        #region Menu

        //Меню
        /// <summary>
        /// Соединение
        /// </summary>
        public static readonly string Connection = "MenuConnection";
        /// <summary>
        /// Подключить
        /// </summary>
        public static readonly string Connect = "MenuConnect";
        /// <summary>
        /// Отключить
        /// </summary>
        public static readonly string Disconnect = "MenuDisconnect";
        /// <summary>
        /// Авторизация
        /// </summary>
        public static readonly string Authorization = "MenuAuthorization_Registration";
        /// <summary>
        /// Терминалы
        /// </summary>
        public static readonly string Terminals = "MenuTerminals";
        /// <summary>
        /// Выход
        /// </summary>
        public static readonly string Exit = "MenuExit";

        /// <summary>
        /// Инструменты
        /// </summary>
        public static readonly string Tools = "MenuTools";
        /// <summary>
        /// Стратегии 
        /// </summary>
        public static readonly string Strategies = "MenuStrategies";
        /// <summary>
        /// Управление роботами 
        /// </summary>
        public static readonly string RobotsManagment = "MenuRobotsManagment";
        /// <summary>
        /// Управление портфелем
        /// </summary>
        public static readonly string PortfolioManagment = "MenuPortfolioManagment";
        /// <summary>
        /// Бэктестирование
        /// </summary>
        public static readonly string Backtest = "MenuBacktest";
        /// <summary>
        /// Бэктестирование портфеля
        /// </summary>
        public static readonly string PortfolioBacktest = "MenuPortfolioBacktest";
        /// <summary>
        /// Источник данных
        /// </summary>
        public static readonly string DataSource = "MenuDataSource";
        /// <summary>
        /// Хранилище данных
        /// </summary>
        public static readonly string DataStorage = "MenuDataStorage";

        /// <summary>
        /// Модули
        /// </summary>
        public static readonly string Modules = "MenuModules";
        /// <summary>
        /// Управление рисками
        /// </summary>
        public static readonly string ManagerTools = "MenuManagerTools";
        /// <summary>
        /// Копирование сделок
        /// </summary>
        public static readonly string DealsCopier = "MenuDealsCopier";
        /// <summary>
        /// Риск менеджер
        /// </summary>
        public static readonly string RiskManager = "MenuRiskManager";
        /// <summary>
        /// Статистика
        /// </summary>
        public static readonly string Statistics = "MenuStatistics";
        /// <summary>
        /// Автостопы
        /// </summary>
        public static readonly string AutoStops = "MenuAutoStops";

        /// <summary>
        /// Таблицы
        /// </summary>
        public static readonly string Tables = "MenuTables";
        /// <summary>
        /// Лента котировок
        /// </summary>
        public static readonly string TableQuotes = "MenuTableQuotes";
        /// <summary>
        /// Позиции
        /// </summary>
        public static readonly string TablePositions = "MenuTablePositions";
        /// <summary>
        /// Баланс
        /// </summary>
        public static readonly string TableBalances = "MenuTableBalanсe";
        /// <summary>
        /// Сделок
        /// </summary>
        public static readonly string TableDeals = "MenuTableTrades";
        /// <summary>
        /// Заявок
        /// </summary>
        public static readonly string TableOrders = "MenuTableOrders";
        /// <summary>
        /// Стоп-заявок
        /// </summary>
        public static readonly string TableStopOrders = "MenuTableStopOrders";
        /// <summary>
        /// Стакан
        /// </summary>
        public static readonly string DOM = "MenuDOM";
        /// <summary>
        /// Журнал
        /// </summary>
        public static readonly string Notifications = "MenuNotifications";

        /// <summary>
        /// Настройки
        /// </summary>
        public static readonly string Settings = "MenuSettings";
        /// <summary>
        /// Основные
        /// </summary>
        public static readonly string SettingsMain = "MenuMain";
        /// <summary>
        /// Языки
        /// </summary>
        public static readonly string SettingsLanguages = "MenuLanguages";
        /// <summary>
        /// Сохранить
        /// </summary>
        public static readonly string SettingsSave = "MenuSave";
        /// <summary>
        /// Управление лицензиями
        /// </summary>
        public static readonly string SettingsLicenseManagement = "MenuLicenseManagement";
        /// <summary>
        /// Проверка лицензии
        /// </summary>
        public static readonly string SettingsCheckLicense = "MenuCheckLicense";
        /// <summary>
        /// Открыть папку Logs
        /// </summary>
        public static readonly string SettingsOpenLogsFolder = "MenuOpenLogsFolder";
        /// <summary>
        /// Открыть папку Strategies
        /// </summary>
        public static readonly string SettingsOpenStrategiesFolder = "MenuOpenStrategiesFolder";
        /// <summary>
        /// Открыть папку Settings
        /// </summary>
        public static readonly string SettingsOpenSettingsFolder = "MenuOpenSettingsFolder";

        /// <summary>
        /// Помощь
        /// </summary>
        public static readonly string Help = "MenuHelp";
        /// <summary>
        /// Инструкции
        /// </summary>
        public static readonly string Instructions = "MenuInstructions";
        /// <summary>
        /// Инструкция онлайн
        /// </summary>
        public static readonly string InstructionsOnline = "MenuInstructionsOnline";
        /// <summary>
        /// Видео об ETS
        /// </summary>
        public static readonly string InstructionsVideo = "MenuInstructionsVideoKey";
        /// <summary>
        /// Проверить обновления
        /// </summary>
        public static readonly string CheckForUpdates = "MenuCheckForUpdates";
        /// <summary>
        /// О Программе
        /// </summary>
        public static readonly string AboutProgramm = "MenuAboutProgramm";


        #endregion

        #region About and orders

        /// <summary>
        /// Название
        /// </summary>
        public static readonly string NameKey = "LMKNameKey";
        /// <summary>
        /// Версия
        /// </summary>
        public static readonly string VersionKey = "LMKVersionKey";
        /// <summary>
        /// Сайт
        /// </summary>
        public static readonly string SiteKey = "LMKSiteKey";
        /// <summary>
        /// This key has no summary like its neighbours, so its displayed text is known only from
        /// the translation tables. Like the rest of this region, its value carries the LMK prefix.
        /// </summary>
        public static readonly string AuthorRuleKey = "LMKAuthorRuleKey";
        /// <summary>
        /// Новая заявка
        /// </summary>
        public static readonly string NewOrderKey = "LMKNewOrderKey";
        /// <summary>
        /// Отменить заявку
        /// </summary>
        public static readonly string CancelOrderKey = "LMKCancelOrderKey";
        /// <summary>
        /// Изменить заявку
        /// </summary>
        public static readonly string EditOrderKey = "LMKEditOrderKey";
        /// <summary>
        /// Отменить все заявки
        /// </summary>
        public static readonly string CancelAllOrdersKey = "LMKCancelAllOrdersKey";

        #endregion
    }
}
