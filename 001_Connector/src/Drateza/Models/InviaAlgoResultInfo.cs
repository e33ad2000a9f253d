/*
 * Carries a success flag, an optional numeric code and a message.
 */
namespace Connector.Drateza.Models;

public class InviaAlgoResultInfo
{
    public bool IsSuccess { get; set; }

    public int? Code { get; set; }

    public string Message { get; set; } = string.Empty;
}
