/*
 * Declares a shared string-to-decimal map and a generic result pairing a success flag with
 * reference-type data.
 */
namespace Connector.CryptoExchanges.Kucoin.Models;

public static class FutureAccuracyLot
{
    public static Dictionary<string, decimal> Futures = new();
}

public class ResultRequest<T> where T : class
{
    public bool Success { get; set; }

    public T Data { get; set; }
}
