/*
 * Generic counterpart of ResultInfo that also carries the returned Data of type T.
 */
using System.Diagnostics.CodeAnalysis;

namespace Connector.CryptoExchanges.Commex.Models
{
    public class ResultRequest<T>
    {
        public bool IsSuccess { get; set; }

        public T Data { get; set; }

        public int? Code { get; set; }

        public string Message { get; set; } = string.Empty;
    }
}
