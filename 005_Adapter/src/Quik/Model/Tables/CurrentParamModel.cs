/*
 * Holds one instrument's current trading parameters as a Securities row. QUIK-specific trade and
 * auction figures sit in a nested CurParamQuik object. Both classes are plain property holders
 * with no logic of their own.
 */
using System;
using BelbeNor.Table.TableClass;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Текущие торговые параметры инструмента: строка DDE-таблицы currentlist
    /// </summary>
    public class CurrentParamModel : Securities
    {
        public double PrevLastPrice { get; set; }
        public double LastChangePercent { get; set; }
        public DateTime TradeDateCode { get; set; }
        public double SettlePirce { get; set; }
        public string ClState { get; set; }
        /// <summary>
        /// Unset session times keep default(DateTime), which is DateTime.MinValue, the same value
        /// ConvertToDateAndTime returns when it cannot parse a string.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime EvenStartTime { get; set; }
        public DateTime EvenEndTime { get; set; }
        public DateTime MonStartTime { get; set; }
        public DateTime MonEndTime { get; set; }
        public double ClPrice { get; set; }
        public DateTime TimeChange { get; set; }
        public double Strike { get; set; }
        public double TheorPrice { get; set; }
        public long VolatToday { get; set; }
        public int NumBids { get; set; }
        public int NumOffers { get; set; }
        public int NumTrades { get; set; }
        public DateTime NextCoupon { get; set; }
        public int CouponPeriod { get; set; }
        public DateTime MatDate { get; set; }
        public double Yield { get; set; }
        public double Duration { get; set; }
        public double Accuedint { get; set; }
        public double SecFaceValue { get; set; }
        public string TypePriceBond { get; set; }
        public int DaysToMatDateBond { get; set; }
        /// <summary>
        /// The nested object is created with the row, so its fields can be set directly without a
        /// null check.
        /// </summary>
        public CurParamQuik CurParamQuikModel { get; set; } = new CurParamQuik();
    }

    /// <summary>
    /// Параметры сделок и торгов, которые дает только QUIK
    /// </summary>
    public class CurParamQuik
    {
        public double ExchPay { get; set; }
        public int CountLastDeal { get; set; }
        public int CountAllDeals { get; set; }
        public int OpenInterest { get; set; }
        public int CountDealsOnAuction { get; set; }
        public double MaxPriceDeal { get; set; }
        public double MinPriceDeal { get; set; }
        public double PhraseInMoneyLastDeal { get; set; }
        public double PhraseOnMoney { get; set; }
        public double VolumeMoneyAuction { get; set; }
    }
}
