/*
 * Pairs a success flag with a Data payload restricted to reference types.
 */
namespace Connector.CryptoExchanges.Bybit.Models
{
    public class ResultRequest<T> where T : class
    {
        public bool Success { get; set; }
        
        public T Data { get; set; }
    }
}
