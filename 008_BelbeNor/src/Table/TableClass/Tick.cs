namespace BelbeNor.Table.TableClass
{
    /// <summary>
    /// A trade of the all-trades feed a connector received from its exchange.
    /// </summary>
    public class Tick : ITick
    {
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public long TradeNum { get; set; }
        public DateTime TradeDateTime { get; set; }
        public double Price { get; set; }
        public double Qty { get; set; }
        public double Volume { get; set; }
        public bool IsBuy { get; set; }
        public int Oi { get; set; }
    }
}
