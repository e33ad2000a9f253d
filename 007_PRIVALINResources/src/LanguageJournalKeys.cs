namespace PRIVALIN.Resources
{
    /// <summary>
    /// Holds the journal window title and column keys, each "LJK" plus the field name. TimeKey here
    /// resolves to "LJKTimeKey", a separate entry from the robot-setting TimeKey ("LRSTimeKey").
    /// </summary>
    public static class LanguageJournalKeys
    {
        /// <summary>
        /// "Журнал" для английского языка
        /// </summary>
        public static readonly string JournalKey = "LJKJournalKey";

        /// <summary>
        /// "Дата" для английского языка
        /// </summary>
        public static readonly string DateKey = "LJKDateKey";

        /// <summary>
        /// "Время" для английского языка
        /// </summary>
        public static readonly string TimeKey = "LJKTimeKey";

        /// <summary>
        /// "Сообщение" для английского языка
        /// </summary>
        public static readonly string MessageKey = "LJKMessageKey";
    }
}
