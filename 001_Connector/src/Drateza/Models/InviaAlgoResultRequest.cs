/*
 * Message starts empty; Data stays at its default until a producer sets it.
 */
namespace Connector.Drateza.Models
{
    public class InviaAlgoResultRequest<T>
    {
        public string Message { get; set; } = string.Empty;
        public bool IsSuccess { get; set; }
        public int? Code { get; set; }
        public T? Data { get; set; }
    }
}
