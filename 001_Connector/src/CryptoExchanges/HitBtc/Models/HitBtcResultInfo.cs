/*
 * Subscribe outcome; the service fills IsSuccess and Message and leaves Code null.
 */
namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcResultInfo
{
    public bool IsSuccess { get; set; }
    public int? Code { get; set; }
    public string Message { get; set; } = string.Empty;
}
