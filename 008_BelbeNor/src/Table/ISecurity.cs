/*
 * Declares the read-write shape of an instrument: identity and status strings, price and limit
 * doubles, lot and precision numbers, trade and crypto flags, and expiry and last-change times.
 * DataStorage keeps these in CurrentParamModelList and AllCryptoSymbols. AvalibleInstrumentsModel
 * holds one as its unsaved Security.
 */
namespace BelbeNor.Table
{
    /// <summary>
    /// An instrument with its current trading parameters.
    /// </summary>
    public interface ISecurity
    {
        string Symbol { get; set; }
        string ClassCode { get; set; }
        string ShortName { get; set; }
        string Isin { get; set; }
        string Status { get; set; }
        string TradingStatus { get; set; }
        double LastPrice { get; set; }
        double MinStep { get; set; }
        double LotSize { get; set; }
        int LotSizeAccuracy { get; set; }
        int Accuracy { get; set; }
        double MaxPrice { get; set; }
        double MinPrice { get; set; }
        double Bid { get; set; }
        double Offer { get; set; }
        double ClosePrice { get; set; }
        double OpenPrice { get; set; }
        double PointCost { get; set; }
        double GoBuy { get; set; }
        double GoSell { get; set; }
        double MinAmount { get; set; }
        double MaxAmount { get; set; }
        double MinNational { get; set; }
        double CouponValue { get; set; }
        bool IsTrade { get; set; }
        bool IsCrypto { get; set; }
        DateTime DateExpire { get; set; }
        DateTime TimeLastChange { get; set; }
        /// <summary>
        /// LastNumberTrade is a string, while ITick.TradeNum is a long, so comparing them needs a
        /// conversion.
        /// </summary>
        string LastNumberTrade { get; set; }
    }
}
