// Stand-in for the Bybit.Net client library (V5 API): enums, options and models.
using Bybit.Net.Enums;
using Bybit.Net.Enums.V5;

namespace Bybit.Net.Enums
{
    public enum Category { Spot, Linear, Inverse, Option }
    public enum TimeInForce { GoodTillCanceled, ImmediateOrCancel, FillOrKill, PostOnly }
}

namespace Bybit.Net.Enums.V5
{
    public enum AccountTypeV5 { Spot, Contract, Unified, Fund }
    public enum KlineIntervalV5 { OneMinute, ThreeMinutes, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, TwoHours, FourHours, SixHours, TwelveHours, OneDay, OneWeek, OneMonth }
    public enum NewOrderTypeV5 { Limit, Market }
    public enum OrderTypeV5 { Limit, Market, Unknown }
    public enum OrderSideV5 { Buy, Sell }
    public enum OrderStatusV5 { Created, New, Active, PartiallyFilled, Filled, Cancelled, PartiallyFilledCanceled, Rejected, Untriggered, Triggered, Deactivated }
    public enum PositionIdxV5 { OneWayMode, HedgeModeBuy, HedgeModeSell }
    public enum PositionSideV5 { None, Buy, Sell }
    public enum SymbolStatusV5 { PreLaunch, Trading, Settling, Delivering, Closed }
}

namespace Bybit.Net.Objects
{
    using CryptoExchange.Net.Objects;

    public class BybitClientOptions : BaseRestClientOptions
    {
        public RestApiClientOptions UnifiedClientOptions { get; set; } = new();
    }

    public class BybitSocketClientOptions : BaseSocketClientOptions { }
}

namespace Bybit.Net.Objects.Internal
{
    /// <summary>A page of results as the V5 API returns lists.</summary>
    public class BybitResponse<T>
    {
        public Category? Category { get; set; }
        public IEnumerable<T> List { get; set; } = new List<T>();
        /// <summary>
        /// No client method in this stub sets this, so every list comes back as a single page,
        /// unlike Bybit's paged V5 lists, which return a cursor to fetch the next page.
        /// </summary>
        public string NextPageCursor { get; set; }
    }
}

namespace Bybit.Net.Objects.Models
{
    public class BybitOrderbookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    public class BybitOrderbook
    {
        public string Symbol { get; set; }
        public long UpdateId { get; set; }
        public DateTime Timestamp { get; set; }
        public IEnumerable<BybitOrderbookEntry> Bids { get; set; }
        public IEnumerable<BybitOrderbookEntry> Asks { get; set; }
    }

    public class BybitId
    {
        public string Id { get; set; }
    }

    public class BybitUserAssetNetwork
    {
        public string Network { get; set; }
        public bool? NetworkDeposit { get; set; }
        public bool? NetworkWithdraw { get; set; }
        public decimal? MinDeposit { get; set; }
        public decimal? MinWithdraw { get; set; }
        public decimal? WithdrawFee { get; set; }
    }

    public class BybitUserAssetInfo
    {
        public string Asset { get; set; }
        public string Name { get; set; }
        public IEnumerable<BybitUserAssetNetwork> Networks { get; set; }
    }
}

namespace Bybit.Net.Objects.Models.V5
{
    public class BybitPriceFilter { public decimal TickSize { get; set; } public decimal? MinPrice { get; set; } public decimal? MaxPrice { get; set; } }

    public class BybitLotSizeFilter
    {
        public decimal? BasePrecision { get; set; }
        public decimal? QuantityStep { get; set; }
        public decimal MinOrderQuantity { get; set; }
        public decimal MaxOrderQuantity { get; set; }
    }

    public class BybitSpotSymbol
    {
        public string Name { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public SymbolStatusV5 Status { get; set; }
        public BybitPriceFilter PriceFilter { get; set; }
        public BybitLotSizeFilter LotSizeFilter { get; set; }
    }

    public class BybitLinearInverseSymbol : BybitSpotSymbol
    {
        public string SettleAsset { get; set; }
    }

    public class BybitSpotTickerUpdateV5
    {
        public string Symbol { get; set; }
        public decimal LastPrice { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestAskPrice { get; set; }
        public decimal HighPrice24h { get; set; }
        public decimal LowPrice24h { get; set; }
        public decimal PrevPrice24h { get; set; }
        public decimal Volume24h { get; set; }
    }

    public class BybitLinearTickerUpdateV5 : BybitSpotTickerUpdateV5
    {
        public decimal? FundingRate { get; set; }
        public DateTime? NextFundingTime { get; set; }
    }

    public class BybitTradeV5
    {
        public string TradeId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public OrderSideV5 Side { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BybitKlineV5
    {
        public DateTime StartTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

    public class BybitOrderV5
    {
        public Category Category { get; set; }
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public OrderSideV5 Side { get; set; }
        public OrderTypeV5 OrderType { get; set; }
        public OrderStatusV5 Status { get; set; }
        public TimeInForce TimeInForce { get; set; }
        public decimal? Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal? QuantityFilled { get; set; }
        public decimal? AveragePrice { get; set; }
        public decimal? LastPriceOnCreated { get; set; }
        public PositionIdxV5? PositionIdx { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class BybitOrderUpdateV5 : BybitOrderV5 { }

    public class BybitUserTradeV5
    {
        public Category Category { get; set; }
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string TradeId { get; set; }
        public OrderSideV5 Side { get; set; }
        /// <summary>
        /// Nothing in this stub's clients sets OrderType, OrderPrice or OrderQuantity on a trade,
        /// so they stay Limit and null, while Bybit's execution records carry the order's actual
        /// type, price and quantity.
        /// </summary>
        public OrderTypeV5 OrderType { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal? OrderPrice { get; set; }
        public decimal? OrderQuantity { get; set; }
        public decimal Fee { get; set; }
        public bool IsMaker { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BybitUserTradeUpdateV5 : BybitUserTradeV5 { }

    public class BybitPositionV5
    {
        public Category Category { get; set; }
        public string Symbol { get; set; }
        public PositionSideV5 Side { get; set; }
        public decimal Quantity { get; set; }
        public decimal? AveragePrice { get; set; }
        public decimal? RealizedPnl { get; set; }
        public PositionIdxV5 PositionIdx { get; set; }
        public DateTime? UpdateTime { get; set; }
    }

    public class BybitPositionUpdateV5 : BybitPositionV5 { }

    public class BybitAssetBalance
    {
        public string Asset { get; set; }
        public decimal? WalletBalance { get; set; }
        public decimal? Locked { get; set; }
        public decimal? AvailableToWithdraw { get; set; }
        public decimal? Equity { get; set; }
    }

    public class BybitBalanceV5
    {
        public AccountTypeV5 AccountType { get; set; }
        public decimal? TotalEquity { get; set; }
        public IEnumerable<BybitAssetBalance> Assets { get; set; }
    }

    public class BybitDepositAddressNetwork
    {
        public string Network { get; set; }
        public string DepositAddress { get; set; }
        public string Tag { get; set; }
    }

    public class BybitDepositAddressV5
    {
        public string Asset { get; set; }
        public IEnumerable<BybitDepositAddressNetwork> Networks { get; set; }
    }

    public class BybitDeposit
    {
        public string Asset { get; set; }
        public decimal Quantity { get; set; }
    }

    public class BybitWithdrawal
    {
        public string WithdrawId { get; set; }
        public string Asset { get; set; }
        public string Network { get; set; }
        public string ToAddress { get; set; }
        public decimal Quantity { get; set; }
        public decimal Fee { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
