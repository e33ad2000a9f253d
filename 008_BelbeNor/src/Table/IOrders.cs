/*
 * Declares the read-write fields of one order: ids, account and client code, instrument, comment,
 * robot name, operation, status, price, quantities, times and a server flag.
 * DataStorage.OrdersList holds items of this type, so every implementation must supply each
 * setter.
 */
namespace BelbeNor.Table
{
    /// <summary>
    /// An order as a terminal reports it.
    /// </summary>
    public interface IOrders
    {
        string OrderId { get; set; }
        string UserId { get; set; }
        string Account { get; set; }
        string ClientCode { get; set; }
        string ClassCode { get; set; }
        string Symbol { get; set; }
        string Comment { get; set; }
        string RobotName { get; set; }
        EnumOperation Operation { get; set; }
        EnumOrderStatus Status { get; set; }
        double Price { get; set; }
        double Quantity { get; set; }
        double QuantityRemaining { get; set; }
        DateTime Time { get; set; }
        DateTime DateTimeKill { get; set; }
        bool AnotherServer { get; set; }
    }
}
