namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// Информация об ошибке
/// </summary>
public class PhemexResultInfo
{
    /// <summary>
    /// True when the request succeeded; then Code and Message stay unset.
    /// </summary>
    public bool IsSuccess { get; set; }
        
    /// <summary>
    /// Код ошибки
    /// </summary>
    public int? Code { get; set; }
        
    /// <summary>
    /// Сообщение
    /// </summary>
    public string Message { get; set; } = string.Empty;
}
