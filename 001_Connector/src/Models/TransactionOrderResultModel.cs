/*
 * Result of an order transaction; IsError starts true, so it reports failure until set false.
 */
namespace Connector.Models
{
    public class TransactionOrderResultModel
    {
        public string Message { get; set; } = string.Empty;
        public string Id { get; set; } = string.Empty;
        public string OrderNumber { get; set; } = string.Empty;
        public bool IsError { get; set; } = true;
    }
}
