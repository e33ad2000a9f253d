/*
 * Wraps a Tinkoff call's outcome: success flag, optional error with nullable code and message,
 * reference-type data.
 */
namespace Connector.Tinkoff.Models
{
    public class TinkoffResultRequest<T> where T : class
    {
        public bool IsSuccess { get; set; }
        public TinkoffError? TinkoffError { get; set; }
        public T? Data { get; set; }
    }

    public class TinkoffError
    {
        public int? Code { get; set; }
        public string? Message { get; set; }
    }
}
