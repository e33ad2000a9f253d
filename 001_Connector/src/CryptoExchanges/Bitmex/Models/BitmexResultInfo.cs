/*
 * Outcome of an operation: a success flag, an optional numeric code and a message.
 */
namespace Connector.CryptoExchanges.Bitmex.Models;

public class BitmexResultInfo
{
    public bool IsSuccess { get; set; }
    public int? Code { get; set; }
    public string Message { get; set; } = string.Empty;
}
