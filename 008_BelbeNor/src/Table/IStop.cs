/*
 * Declares the read-write fields of a stop order: three id strings, account and client code,
 * instrument, two EnumOrderStatus values, a kill count, times and a server flag.
 * DataStorage.StopOrderList holds items of this type.
 */
namespace BelbeNor.Table
{
    /// <summary>
    /// A stop order as a terminal reports it.
    /// </summary>
    public interface IStop
    {
        string Id { get; set; }
        string Number { get; set; }
        string NumberOrder { get; set; }
        string Account { get; set; }
        string ClientCode { get; set; }
        string ClassCode { get; set; }
        string Symbol { get; set; }
        EnumOrderStatus Status { get; set; }
        EnumOrderStatus Result { get; set; }
        int KillCount { get; set; }
        DateTime Time { get; set; }
        DateTime DateTimeKill { get; set; }
        bool AnotherServer { get; set; }
    }
}
