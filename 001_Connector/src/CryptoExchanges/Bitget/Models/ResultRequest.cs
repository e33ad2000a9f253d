/*
 * Pairs a success flag with a reference-type payload that stays null until it is assigned.
 */
namespace Connector.CryptoExchanges.Bitget.Models
{
    public class ResultRequest<T> where T : class
    {
        public bool Success { get; set; }

        public T Data { get; set; }
    }
}
