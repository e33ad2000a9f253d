/*
 * Order snapshot returned by GetOrdersAsync and pushed by SubscribeToUserOrdersAsync, holding
 * quantities as double and identifiers as strings.
 */
using Alor.Net.Enums;
using Alor.Net.Objects.Models.Rest;
using System;

namespace Connector.Alor.Models
{
    public class AlorAlgoOrder
    {
        public double Price { get; set; }
        public double QuantityRemaining { get; set; }
        public double Quantity { get; set; }
        public AlorSide Side { get; set; }
        public DateTime CreatedTime { get; set; }
        public AlorOrderStatus Status { get; set; }
        public string Symbol { get; set; } = string.Empty;
        public string Portfolio { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
        public string ClientOrderId { get; set; } = string.Empty;
        /// <summary>
        /// Held as text, whereas IRestService.CancelOrderAsync expects a long.
        /// </summary>
        public string OrderId { get; set; } = string.Empty;
    }
}
