/*
 * Declares one settable trade record: instrument, a long trade number, time, price, quantity,
 * volume, a side flag and an integer Oi.
 */
namespace BelbeNor.Table
{
    /// <summary>
    /// One trade of the all-trades feed.
    /// </summary>
    public interface ITick
    {
        string Symbol { get; set; }
        string ClassCode { get; set; }
        long TradeNum { get; set; }
        DateTime TradeDateTime { get; set; }
        double Price { get; set; }
        double Qty { get; set; }
        double Volume { get; set; }
        bool IsBuy { get; set; }
        int Oi { get; set; }
    }
}
