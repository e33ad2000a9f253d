/*
 * Pairs a success flag with optional reference-type data from a request.
 */
namespace Connector.CryptoExchanges.Mexc.Models;

public class ResultRequest<T> where T : class
{
    public bool Success { get; set; }
    public T? Data { get; set; }
}
