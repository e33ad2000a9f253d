/*
 * Subscription outcome: a success flag, message text and an optional numeric code.
 */
namespace Connector.Alor.Models
{
    public class AlorAlgoResultInfo
    {
        public string Message { get; set; } = string.Empty;
        public bool IsSuccess { get; set; }
        public int? Code { get; set; }
    }
}
