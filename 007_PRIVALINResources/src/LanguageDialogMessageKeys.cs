namespace PRIVALIN.Resources;

/// <summary>
/// Ключи перевода для класса DialogMessage
/// </summary>
public static class LanguageDialogMessageKeys
{
    /// <summary>
    /// Внимание
    /// </summary>
    public static readonly string CaptionAttentionKey = "LDMKCaptionAttentionKey"; // внимание
    /// <summary>
    /// Ошибка
    /// </summary>
    public static readonly string CaptionErrorKey = "LDMKCaptionErrorKey";// ошибка
    /// <summary>
    /// Ok
    /// </summary>
    public static readonly string BtnOkKey = "LDMBtnOkKey"; // Ок
    /// <summary>
    /// Отмена
    /// </summary>
    public static readonly string BtnCancelKey = "LDMBtnCancelKey"; //Отмена

}
