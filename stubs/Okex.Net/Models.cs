// Stand-in for the Okex.Net client library: enums, options and the models its callers read.
using Okex.Net.Enums;

namespace Okex.Net.Enums
{
    public enum OkexInstrumentType { Any, Spot, Margin, Swap, Futures, Option }
    public enum OkexInstrumentState { Live, Suspend, PreOpen }
    public enum OkexOrderBookType { OrderBook, OrderBook_5, BBO_TBT, OrderBook_50_l2_TBT, OrderBook_l2_TBT }
    public enum OkexOrderSide { Buy, Sell }
    public enum OkexTradeSide { Buy, Sell }
    public enum OkexOrderState { Live, PartiallyFilled, Filled, Cancelled }
    public enum OkexOrderType { MarketOrder, Limit, PostOnly, FillOrKill, ImmediateOrCancel }
    public enum OkexPeriod { OneMinute, ThreeMinutes, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, TwoHours, FourHours, SixHours, TwelveHours, OneDay, OneWeek, OneMonth }
    public enum OkexPositionSide { Net, Long, Short }
    public enum OkexQuantityType { BaseCurrency, QuoteCurrency }
    public enum OkexTradeMode { Cash, Cross, Isolated }
}

namespace Okex.Net.Objects.Core
{
    using CryptoExchange.Net.Objects;

    public class OkexApiCredentials : CryptoExchange.Net.Authentication.ApiCredentials
    {
        public OkexApiCredentials(string key, string secret, string passPhrase) : base(key, secret) { PassPhrase = passPhrase; }
        public string PassPhrase { get; }
    }

    public class OkexRestApiClientOptions : RestApiClientOptions { }

    public class OkexClientOptions : BaseRestClientOptions
    {
        public new OkexApiCredentials ApiCredentials { get => (OkexApiCredentials)base.ApiCredentials; set => base.ApiCredentials = value; }
        public OkexRestApiClientOptions UnifiedApiOptions { get; set; } = new();
    }

    public class OkexSocketClientOptions : BaseSocketClientOptions
    {
        public new OkexApiCredentials ApiCredentials { get => (OkexApiCredentials)base.ApiCredentials; set => base.ApiCredentials = value; }
    }

    public class OkexOrderBookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public int OrdersCount { get; set; }
    }
}

namespace Okex.Net.Objects.Public
{
    public class OkexInstrument
    {
        public OkexInstrumentType InstrumentType { get; set; }
        public string Instrument { get; set; }
        public string Underlying { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public string SettlementCurrency { get; set; }
        public decimal? ContractValue { get; set; }
        public DateTime? ListingTime { get; set; }
        public DateTime? ExpiryTime { get; set; }
        public decimal TickSize { get; set; }
        public decimal LotSize { get; set; }
        public decimal MinimumOrderSize { get; set; }
        public OkexInstrumentState state { get; set; }
    }
}

namespace Okex.Net.Objects.Market
{
    using Okex.Net.Objects.Core;

    public class OkexTicker
    {
        public OkexInstrumentType InstrumentType { get; set; }
        public string Instrument { get; set; }
        public decimal? LastPrice { get; set; }
        public decimal? LastQuantity { get; set; }
        public decimal? AskPrice { get; set; }
        public decimal? AskQuantity { get; set; }
        public decimal? BidPrice { get; set; }
        public decimal? BidQuantity { get; set; }
        public decimal? Open { get; set; }
        public decimal? High { get; set; }
        public decimal? Low { get; set; }
        public decimal? Volume { get; set; }
        public DateTime Time { get; set; }
    }

    public class OkexFundingRate
    {
        public OkexInstrumentType InstrumentType { get; set; }
        public string Instrument { get; set; }
        public decimal? FundingRate { get; set; }
        public DateTime FundingTime { get; set; }
    }

    public class OkexTrade
    {
        public string Instrument { get; set; }
        public long TradeId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public OkexTradeSide Side { get; set; }
        public DateTime Time { get; set; }
    }

    public class OkexOrderBook
    {
        public string Instrument { get; set; }
        public string Action { get; set; }
        public DateTime Time { get; set; }
        public IEnumerable<OkexOrderBookEntry> Asks { get; set; }
        public IEnumerable<OkexOrderBookEntry> Bids { get; set; }
    }

    public class OkexCandlestick
    {
        public string Instrument { get; set; }
        public DateTime Time { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }
}

namespace Okex.Net.Objects.Account
{
    public class OkexAccountBalanceDetail
    {
        public string Currency { get; set; }
        public decimal? Equity { get; set; }
        public decimal? CashBalance { get; set; }
        public decimal? AvailableBalance { get; set; }
        public decimal? AvailableEquity { get; set; }
        public decimal? FrozenBalance { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class OkexAccountBalance
    {
        public decimal? TotalEquity { get; set; }
        public DateTime UpdateTime { get; set; }
        public IEnumerable<OkexAccountBalanceDetail> Details { get; set; }
    }

    public class OkexPosition
    {
        public OkexInstrumentType InstrumentType { get; set; }
        public string Instrument { get; set; }
        public OkexPositionSide PositionSide { get; set; }
        public decimal? PositionsQuantity { get; set; }
        public decimal? AveragePrice { get; set; }
        public decimal? RealizedPnl { get; set; }
        public string PositionId { get; set; }
        public DateTime UpdatedTime { get; set; }
    }
}

namespace Okex.Net.Objects.Trade
{
    public class OkexOrder
    {
        public OkexInstrumentType InstrumentType { get; set; }
        public string Instrument { get; set; }
        public long? OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public OkexOrderType OrderType { get; set; }
        public OkexOrderSide OrderSide { get; set; }
        public OkexPositionSide? PositionSide { get; set; }
        public OkexTradeMode? TradeMode { get; set; }
        public decimal? AccumulatedFillQuantity { get; set; }
        public decimal? FillPrice { get; set; }
        public long? TradeId { get; set; }
        public decimal? FillQuantity { get; set; }
        public DateTime? FillTime { get; set; }
        public decimal? AveragePrice { get; set; }
        public OkexOrderState OrderState { get; set; }
        public DateTime UpdateTime { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class OkexOrderPlaceResponse
    {
        public long? OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class OkexOrderCancelResponse
    {
        public long? OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
