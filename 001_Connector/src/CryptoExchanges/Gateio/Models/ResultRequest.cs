/*
 * Carries a request's success flag, a message that defaults to empty, and optional data of
 * reference type T.
 */
namespace Connector.CryptoExchanges.Gateio.Models
{
    public class ResultRequest<T> where T : class
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        public T? Data { get; set; }
    }
}
