namespace Localization
{
    /// <summary>
    /// Этот класс для работы класса MessageUserControl
    /// <para>This class is for working with the MessageUserControl class</para>
    /// </summary>
    public static class LanguageDialogMessageKeys
    {
        /// <summary>
        /// Внимание!!!
        /// <para>Attention!!!</para>
        /// </summary>
        public static readonly string CaptionAttentionKey = $"LDMKCaptionAttentionKey";
        /// <summary>
        /// Error!!!
        /// </summary>
        public static readonly string CaptionErrorKey = $"LDMKCaptionErrorKey";
        /// <summary>
        /// Да 
        /// <para>Yes</para>
        /// </summary>
        public static readonly string BtnOkKey = $"LDMBtnOkKey";
        /// <summary>
        /// Нет
        /// <para>No</para>
        /// </summary>
        public static readonly string BtnCancelKey = $"LDMBtnCancelKey";
    }
}
