namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// The outcome of a request: success flag, message and code of an error, data on success.
/// </summary>
public class PhemexResultRequest<T>
{
    public bool IsSuccess { get; set; }
    public string Message { get; set; } = string.Empty;
    public int? Code { get; set; }
    public T Data { get; set; }
}
