/*
 * A success flag with a reference-type payload that stays null until set.
 */
namespace Connector.CryptoExchanges.BitMart.Models;

public class ResultKlineRequest<T>
    where T : class
{
    public bool Success { get; set; }

    public T? Data { get; set; } 
}
