/*
 * Trading status of one symbol on one board, using the library's status enum.
 */
using Alor.Net.Enums;

namespace Connector.Alor.Models
{
    public class AlorStatusModel
    {
        public AlorTradingStatus Status { get; set; }
        public string Symbol { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
    }
}
