/*
 * Plain data holder for one exchange order. Every member is an auto-property with no logic or
 * validation, so it carries whatever the code that fills it assigns, and scripts read and stamp it
 * through IOrders.
 */
namespace BelbeNor.Table.TableClass
{
    /// <summary>
    /// An order a connector received from its exchange.
    /// </summary>
    public class Orders : IOrders
    {
        public string OrderId { get; set; }
        public string UserId { get; set; }
        public string Account { get; set; }
        public string ClientCode { get; set; }
        public string ClassCode { get; set; }
        public string Symbol { get; set; }
        public string Comment { get; set; }
        public string RobotName { get; set; }
        public EnumOperation Operation { get; set; }
        public EnumOrderStatus Status { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
        public double QuantityRemaining { get; set; }
        public DateTime Time { get; set; }
        public DateTime Accepttime { get; set; }
        public DateTime CancelOrderTime { get; set; }
        /// <summary>
        /// Script.KillOrder sets this to Service.ServerTime just before it raises the KillOrder
        /// command.
        /// </summary>
        public DateTime DateTimeKill { get; set; }
        public bool AnotherServer { get; set; }
    }
}
