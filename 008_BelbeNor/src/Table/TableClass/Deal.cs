/*
 * A plain settable class implementing IDeals for one fill, holding time, order and trade ids,
 * instrument, operation, account, price, quantity, volume, comment, client code and a maker flag.
 * It has no logic of its own.
 */
namespace BelbeNor.Table.TableClass
{
    /// <summary>
    /// A fill a connector received from its exchange.
    /// </summary>
    public class Deal : IDeals
    {
        public DateTime DateTrade { get; set; }
        public string OrderId { get; set; }
        public string TradeId { get; set; }
        public string ClassCode { get; set; }
        public string Symbol { get; set; }
        public EnumOperation Operation { get; set; }
        public string Account { get; set; }
        public double Price { get; set; }
        public double Quantity { get; set; }
        public string Comment { get; set; }
        public string ClientCode { get; set; }
        public double Volume { get; set; }
        public bool IsMaker { get; set; }
    }
}
