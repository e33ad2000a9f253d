namespace TerminalZenravo.Config
{
    /// <summary>
    /// Общие настройки программы.
    /// </summary>
    public static class Cfg
    {
        /// <summary>
        /// Папка настроек: %AppData%\ + имя программы (задаёт MainView при запуске).
        /// </summary>
        public static string PathSaveSetting { get; set; }
    }
}
