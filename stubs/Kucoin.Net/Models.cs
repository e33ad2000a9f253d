// Stand-in for the Kucoin.Net client library: enums, options and the models its callers read.
using Kucoin.Net.Enums;
using Kucoin.Net.Objects.Models.Spot;

namespace Kucoin.Net.Enums
{
    public enum OrderSide { Buy, Sell }
    public enum NewOrderType { Limit, Market }
    /// <summary>
    /// OrderType here holds only Limit and Market, while the real library's enum also has stop
    /// order types, so a switch that covers both members here can meet further values against the
    /// real library.
    /// </summary>
    public enum OrderType { Limit, Market }
    public enum TimeInForce { GoodTillCanceled, GoodTillTime, ImmediateOrCancel, FillOrKill }
    public enum OrderStatus { Active, Done }
    public enum KlineInterval { OneMinute, ThreeMinutes, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, TwoHours, FourHours, SixHours, EightHours, TwelveHours, OneDay, OneWeek }
    public enum FuturesKlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, TwoHours, FourHours, EightHours, TwelveHours, OneDay, OneWeek }
    public enum LiquidityType { Maker, Taker }
    public enum ExtendedOrderStatus { New, Open, Match, Done }
    public enum MatchUpdateType { Received, Open, Match, Filled, Canceled, Update }
    /// <summary>
    /// Only three account types exist here, while the real library's enum has more, such as Pool.
    /// </summary>
    public enum AccountType { Main, Trade, Margin }
}

namespace Kucoin.Net.Objects
{
    using CryptoExchange.Net.Objects;

    public class KucoinApiCredentials : CryptoExchange.Net.Authentication.ApiCredentials
    {
        public KucoinApiCredentials(string key, string secret, string passPhrase) : base(key, secret) { PassPhrase = passPhrase; }
        public string PassPhrase { get; }
    }

    public class KucoinRestApiClientOptions : RestApiClientOptions { }
    public class KucoinSocketApiClientOptions : SocketApiClientOptions { }

    public class KucoinClientOptions : BaseRestClientOptions
    {
        public new KucoinApiCredentials ApiCredentials { get => (KucoinApiCredentials)base.ApiCredentials; set => base.ApiCredentials = value; }
        public KucoinRestApiClientOptions SpotApiOptions { get; set; } = new();
        public KucoinRestApiClientOptions FuturesApiOptions { get; set; } = new();
    }

    public class KucoinSocketClientOptions : BaseSocketClientOptions
    {
        public new KucoinApiCredentials ApiCredentials { get => (KucoinApiCredentials)base.ApiCredentials; set => base.ApiCredentials = value; }
        public KucoinSocketApiClientOptions SpotStreamsOptions { get; set; } = new();
        public KucoinSocketApiClientOptions FuturesStreamsOptions { get; set; } = new();
    }

    /// <summary>Names of the exchange's environments; the stand-in serves every address from the in-process exchange.</summary>
    public class KucoinApiAddresses
    {
        public string SpotAddress { get; set; }
        public string FuturesAddress { get; set; }
        public static KucoinApiAddresses Default { get; } = new() { SpotAddress = "stand-in://kucoin/spot", FuturesAddress = "stand-in://kucoin/futures" };
        /// <summary>
        /// TestNet holds the same values as Default in this stub, while the real library gives
        /// TestNet the exchange's separate sandbox hosts.
        /// </summary>
        public static KucoinApiAddresses TestNet { get; } = new() { SpotAddress = "stand-in://kucoin/spot", FuturesAddress = "stand-in://kucoin/futures" };
    }
}

namespace Kucoin.Net.Objects.Models
{
    public class KucoinPaginated<T>
    {
        /// <summary>
        /// CurrentPage and TotalPages start at 1 in this stub, so a result built without setting
        /// them reads as page 1 of 1. In the real library these values come from the exchange's
        /// response.
        /// </summary>
        public int CurrentPage { get; set; } = 1;
        public int PageSize { get; set; }
        public int TotalItems { get; set; }
        public int TotalPages { get; set; } = 1;
        public IEnumerable<T> Items { get; set; }
    }



    public class KucoinNewOrder
    {
        public string Id { get; set; }
        public string ClientOrderId { get; set; }
    }

    public class KucoinCanceledOrders
    {
        public IEnumerable<string> CancelledOrderIds { get; set; }
    }

    public class KucoinKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

}

namespace Kucoin.Net.Objects.Models.Spot
{
    using Kucoin.Net.Objects.Models;

    public class KucoinOrderBookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }
    public class KucoinOrderBook
    {
        public long Sequence { get; set; }
        public DateTime Timestamp { get; set; }
        public IEnumerable<KucoinOrderBookEntry> Bids { get; set; } = new List<KucoinOrderBookEntry>();
        public IEnumerable<KucoinOrderBookEntry> Asks { get; set; } = new List<KucoinOrderBookEntry>();
    }
    public class KucoinStreamOrderBookChanged
    {
        public string Symbol { get; set; }
        public long SequenceStart { get; set; }
        public long SequenceEnd { get; set; }
        public DateTime Timestamp { get; set; }
        public IEnumerable<KucoinOrderBookEntry> Bids { get; set; }
        public IEnumerable<KucoinOrderBookEntry> Asks { get; set; }
    }

    public class KucoinSymbol
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public decimal BaseMinQuantity { get; set; }
        public decimal BaseMaxQuantity { get; set; }
        public decimal BaseIncrement { get; set; }
        public decimal PriceIncrement { get; set; }
        public bool EnableTrading { get; set; }
    }

    public class KucoinAccount
    {
        public string Id { get; set; }
        public string Asset { get; set; }
        public AccountType Type { get; set; }
        public decimal Total { get; set; }
        public decimal Available { get; set; }
        public decimal Holds { get; set; }
    }

    public class KucoinOrder
    {
        public string Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? QuantityFilled { get; set; }
        public decimal? QuoteQuantityFilled { get; set; }
        public bool IsActive { get; set; }
        public bool CancelExist { get; set; }
        public bool PostOnly { get; set; }
        public string Remark { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class KucoinUserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Fee { get; set; }
        public LiquidityType Liquidity { get; set; }
        public DateTime Timestamp { get; set; }
    }
}

namespace Kucoin.Net.Objects.Models.Spot.Socket
{
    public class KucoinStreamTick
    {
        public string Symbol { get; set; }
        public decimal? LastPrice { get; set; }
        public decimal? LastQuantity { get; set; }
        public decimal? BestAskPrice { get; set; }
        public decimal? BestAskQuantity { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestBidQuantity { get; set; }
        public long Sequence { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinStreamMatch
    {
        public string Symbol { get; set; }
        public string Id { get; set; }
        public long Sequence { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinStreamOrderBaseUpdate
    {
        public string OrderId { get; set; }
        public string ClientOrderid { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType OrderType { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? QuantityFilled { get; set; }
        public ExtendedOrderStatus Status { get; set; }
        public MatchUpdateType UpdateType { get; set; }
        public DateTime? OrderTime { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinStreamOrderMatchUpdate : KucoinStreamOrderBaseUpdate
    {
        public string TradeId { get; set; }
        public decimal MatchPrice { get; set; }
        public decimal MatchQuantity { get; set; }
        public LiquidityType Liquidity { get; set; }
    }

    public class KucoinBalanceUpdate
    {
        public string AccountId { get; set; }
        public string Asset { get; set; }
        public decimal Total { get; set; }
        public decimal Available { get; set; }
        public decimal Hold { get; set; }
        public DateTime Timestamp { get; set; }
    }
}

namespace Kucoin.Net.Objects.Models.Futures
{
    public class KucoinContract
    {
        public string Symbol { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public string SettlementAsset { get; set; }
        public decimal TickSize { get; set; }
        public decimal LotSize { get; set; }
        public decimal Multiplier { get; set; }
        public decimal MaxOrderQuantity { get; set; }
        public decimal? FundingFeeRate { get; set; }
        public string Status { get; set; }
    }

    public class KucoinAccountOverview
    {
        public string Asset { get; set; }
        public decimal AccountEquity { get; set; }
        public decimal MarginBalance { get; set; }
        public decimal AvailableBalance { get; set; }
        public decimal OrderMargin { get; set; }
    }

    public class KucoinFuturesOrder
    {
        public string Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? QuantityFilled { get; set; }
        public decimal Leverage { get; set; }
        public bool IsActive { get; set; }
        public bool CancelExist { get; set; }
        public bool PostOnly { get; set; }
        public string Remark { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class KucoinFuturesUserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public LiquidityType Liquidity { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinPosition
    {
        public string Id { get; set; }
        public string Symbol { get; set; }
        public decimal CurrentQuantity { get; set; }
        public decimal AverageEntryPrice { get; set; }
        public decimal RealizedPnl { get; set; }
        public bool IsOpen { get; set; }
    }
}

namespace Kucoin.Net.Objects.Models.Futures.Socket
{
    public class KucoinStreamFuturesTick
    {
        public string Symbol { get; set; }
        public long Sequence { get; set; }
        public decimal? BestAskPrice { get; set; }
        public decimal? BestAskQuantity { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestBidQuantity { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinStreamFuturesMatch
    {
        public string Id { get; set; }
        public string Symbol { get; set; }
        public long Sequence { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinContractAnnouncement
    {
        public string Symbol { get; set; }
        public decimal FundingRate { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinStreamFuturesOrderUpdate
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType OrderType { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? QuantityFilled { get; set; }
        public ExtendedOrderStatus Status { get; set; }
        public MatchUpdateType UpdateType { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime Timestamp { get; set; }
        public string TradeId { get; set; }
        public decimal? MatchPrice { get; set; }
        public decimal? MatchQuantity { get; set; }
        public LiquidityType? Liquidity { get; set; }
    }

    public class KucoinStreamOrderMarginUpdate
    {
        public string Asset { get; set; }
        public decimal OrderMargin { get; set; }
    }

    public class KucoinStreamFuturesBalanceUpdate
    {
        public string Asset { get; set; }
        public decimal AvailableBalance { get; set; }
        public decimal HoldBalance { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class KucoinStreamFuturesWithdrawableUpdate
    {
        public string Asset { get; set; }
        public decimal WithdrawHold { get; set; }
    }

    public class KucoinPositionUpdate
    {
        public string Symbol { get; set; }
        public decimal CurrentQuantity { get; set; }
        public decimal AverageEntryPrice { get; set; }
        public decimal RealizedPnl { get; set; }
        public DateTime CurrentTimestamp { get; set; }
    }

    public class KucoinPositionMarkPriceUpdate
    {
        public decimal MarkPrice { get; set; }
    }

    public class KucoinPositionFundingSettlementUpdate
    {
        public decimal FundingRate { get; set; }
    }

    public class KucoinPositionRiskAdjustResultUpdate
    {
        public bool Success { get; set; }
    }
}
