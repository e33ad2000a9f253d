// Stand-in for the IB TWS API client library (IBApi): the data types the IB TWS adapter and its EWrapper use.
using System.Collections.Generic;

namespace IBApi
{
    public class Contract
    {
        public string Symbol { get; set; }
        public string SecType { get; set; }
        public string Currency { get; set; }
        public string Exchange { get; set; }
        public string PrimaryExch { get; set; }
        public string LastTradeDateOrContractMonth { get; set; }
        public string Multiplier { get; set; }
    }

    public class ContractDetails
    {
        public Contract Contract { get; set; } = new Contract();
        public string LongName { get; set; }
        public double MinTick { get; set; }
    }

    /// <summary>
    /// Unset prices and scale sizes default to zero here, whereas the real Order's constructor sets
    /// them to double.MaxValue or int.MaxValue to mean unset.
    /// </summary>
    public class Order
    {
        public int OrderId { get; set; }
        public int ParentId { get; set; }
        public string Action { get; set; }
        public string OrderType { get; set; }
        public double TotalQuantity { get; set; }
        public double LmtPrice { get; set; }
        public double AuxPrice { get; set; }
        public double TrailStopPrice { get; set; }
        public bool Transmit { get; set; } = true;
        public string Account { get; set; }
        public string FaProfile { get; set; }
        public int ScaleInitLevelSize { get; set; }
        public int ScaleSubsLevelSize { get; set; }
        public double ScalePriceIncrement { get; set; }
    }

    public class OrderState
    {
        public string Status { get; set; }
    }

    public class Execution
    {
        public string ExecId { get; set; }
        public int OrderId { get; set; }
        public string Time { get; set; }
        public string AcctNumber { get; set; }
        public string Side { get; set; }
        public double Shares { get; set; }
        public double Price { get; set; }
    }

    public class ExecutionFilter
    {
        public string AcctCode { get; set; }
        public string Symbol { get; set; }
    }

    public class TagValue
    {
        public TagValue(string tag, string value)
        {
            Tag = tag;
            Value = value;
        }

        public string Tag { get; set; }
        public string Value { get; set; }
    }

    public class Bar
    {
        public string Time { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public long Volume { get; set; }
    }

    public static class AccountSummaryTags
    {
        public const string NetLiquidation = "NetLiquidation";
        public const string TotalCashValue = "TotalCashValue";
        public const string GrossPositionValue = "GrossPositionValue";
        public const string BuyingPower = "BuyingPower";
        public const string AvailableFunds = "AvailableFunds";

        /// <summary>
        /// Returns only five tags; the real GetAllTags joins every account summary tag.
        /// </summary>
        public static string GetAllTags()
        {
            return string.Join(",", new List<string> { NetLiquidation, TotalCashValue, GrossPositionValue, BuyingPower, AvailableFunds });
        }
    }
}
