namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, используемый для хранения информации о результате запроса.
/// </summary>
public class BingXResultInfo
{
    /// <summary>
    /// Признак успешности выполения запроса.
    /// </summary>
    public bool IsSuccess { get; set; }

    /// <summary>
    /// Сообщение о результате запроса, обычно указывающее на ошибку и её причины.
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Код ошибки.
    /// </summary>
    public int? Code { get; set; }
}
