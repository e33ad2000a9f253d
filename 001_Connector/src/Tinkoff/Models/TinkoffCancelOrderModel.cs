/*
 * Carries one settable DateTime, CancelOrderTime, for an order cancellation.
 */
using System;

namespace Connector.Tinkoff.Models
{
    public class TinkoffCancelOrderModel
    {
        public DateTime CancelOrderTime { get; set; }
    }
}
