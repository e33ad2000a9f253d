/*
 * Plain data holder for one instrument's exchange data, with no logic; Script reads it through
 * ISecurity when it prices and values orders.
 */
namespace BelbeNor.Table.TableClass
{
    /// <summary>
    /// An instrument a connector received from its exchange.
    /// </summary>
    public class Securities : ISecurity
    {
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public string ShortName { get; set; }
        public string BaseActive { get; set; }
        public string QuotesBasis { get; set; }
        public string Isin { get; set; }
        public string SecType { get; set; }
        public string Status { get; set; }
        public string TradingStatus { get; set; }
        public EnumTypeOption TypeOption { get; set; }
        /// <summary>
        /// Script.PriceForOrders uses this for a market order when Service.IsRealAction is set and
        /// the value is above zero; otherwise it falls back to the bar close.
        /// </summary>
        public double LastPrice { get; set; }
        /// <summary>
        /// Script.GetFullCost values one unit as price / MinStep * PointCost, so price 100, MinStep
        /// 0.01 and PointCost 0.1 give 1000. When MinStep or PointCost is below
        /// CfgBelbeNor.MyEpsilon it returns the price unchanged.
        /// </summary>
        public double MinStep { get; set; }
        public double LotSize { get; set; }
        public int LotSizeAccuracy { get; set; }
        public int Accuracy { get; set; }
        public double MaxPrice { get; set; }
        public double MinPrice { get; set; }
        public double Bid { get; set; }
        public double Offer { get; set; }
        public double ClosePrice { get; set; }
        public double OpenPrice { get; set; }
        public double PointCost { get; set; }
        public double GoBuy { get; set; }
        public double GoSell { get; set; }
        public double MinAmount { get; set; }
        public double MaxAmount { get; set; }
        public double MinNational { get; set; }
        public double Volatility { get; set; }
        public double CouponValue { get; set; }
        public bool IsTrade { get; set; }
        public bool IsCrypto { get; set; }
        public DateTime DateExpire { get; set; }
        public DateTime TimeLastChange { get; set; }
        public string LastNumberTrade { get; set; }
    }
}
