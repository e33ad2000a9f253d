namespace PRIVALIN.Resources;

/// <summary>
/// Перечень ключей для перевода настроек
/// </summary>
public static class LanguageSettingsKeys
{
    /// <summary>
    /// This is the same value as LanguageCommonKeys.MessageColumnData, so both resolve to one
    /// translated entry.
    /// </summary>
    public static readonly string MessageColumnData = "ColumnDate";
}
