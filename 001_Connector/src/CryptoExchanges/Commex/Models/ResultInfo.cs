/*
 * Reports an operation's outcome without data: a success flag, an optional code and a message
 * defaulting to empty.
 */
using System.Diagnostics.CodeAnalysis;

namespace Connector.CryptoExchanges.Commex.Models
{
    public class ResultInfo
    {
        public bool IsSuccess { get; set; }

        public int? Code { get; set; }

        public string Message { get; set; } = string.Empty;

        public ResultInfo()
        {
            
        }
    }
}
