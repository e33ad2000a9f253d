using PRIVALIN.Resources;

namespace ModulSolution.Lang
{
    /// <summary>
    /// Тексты, которые XAML модуля берёт через x:Static, на текущем языке.
    /// </summary>
    public static class LangKeys
    {
        /// <summary>
        /// Заголовок окна стакана - текст пункта меню, который его открывает.
        /// </summary>
        public static string WindowTitleDOM => LanguageModel.GetString(LanguageMenuKeys.DOM);
    }
}
