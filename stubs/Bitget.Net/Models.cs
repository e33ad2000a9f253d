// Stand-in for the Bitget.Net client library: options, enums and the models the connector reads.
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;

namespace Bitget.Net.Objects
{
    public class BitgetApiCredentials : ApiCredentials
    {
        public BitgetApiCredentials(string key, string secret, string passPhrase) : base(key, secret) { PassPhrase = passPhrase; }
        public string PassPhrase { get; }
    }
}

namespace Bitget.Net.Objects.Options
{
    public class BitgetRestOptions : BaseRestClientOptions { }
    public class BitgetSocketOptions : BaseSocketClientOptions { }
}

namespace Bitget.Net.Interfaces
{
    /// <summary>A socket client's subscriptions can be closed one by one or all at once.</summary>
    public interface IBitgetSocketClient
    {
        /// <summary>
        /// Only the two unsubscribe calls are declared in this stub; the library's interface also
        /// exposes the spot and futures stream groups.
        /// </summary>
        Task UnsubscribeAsync(int subscriptionId);
        Task UnsubscribeAllAsync();
    }
}

namespace Bitget.Net.Enums
{
    public enum BitgetKlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHour, OneDay, OneWeek, OneMonth }
    public enum BitgetFuturesKlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHours, OneDay, OneWeek, OneMonth }
    public enum BitgetOrderSide { Buy, Sell }
    public enum BitgetFuturesOrderSide { OpenLong, OpenShort, CloseLong, CloseShort, BuySingle, SellSingle, Buy, Sell }
    public enum BitgetOrderType { Limit, Market }
    public enum BitgetTimeInForce { GoodTillCanceled, PostOnly, ImmediateOrCancel, FillOrKill }
    public enum BitgetOrderStatus { New, PartiallyFilled, Filled, Cancelled }
    public enum BitgetTradeSide { Open, Close, Buy_single, Sell_single, CloseLong, CloseShort }
    public enum BitgetExecutionType { Taker, Maker }
    public enum BitgetHoldMode { Single, Hedge }
    public enum BitgetPositionSide { Long, Short }
    public enum BitgetInstrumentType { Spot, Mix }
    /// <summary>
    /// Only UsdtFutures exists in this stub; the library also lists the USDC-margined and
    /// coin-margined product types.
    /// </summary>
    public enum BitgetProductType { UsdtFutures }
    public enum BitgetSymbolStatus { Online, Offline }
    public enum BitgetFuturesSymbolStatus { Normal, Maintain }
}

namespace Bitget.Net.Objects.Models
{
    using Bitget.Net.Enums;

    /// <summary>A stream message; IsUpdate is false for the first snapshot.</summary>
    public class BitgetDataEvent<T> : DataEvent<T>
    {
        public BitgetDataEvent(T data, string topic, bool isUpdate) : base(data, topic, isUpdate) { IsUpdate = isUpdate; }
        public new bool? IsUpdate { get; set; }
    }

    public class BitgetSymbol { public string Name { get; set; } public string Id { get; set; } public string QuoteAsset { get; set; } public int PriceDecimals { get; set; } public int QuantityDecimals { get; set; } public BitgetSymbolStatus Status { get; set; } }
    public class BitgetFuturesSymbol { public string Name { get; set; } public string Id { get; set; } public string QuoteAsset { get; set; } public int? PriceDecimals { get; set; } public int? QuantityDecimals { get; set; } public BitgetFuturesSymbolStatus Status { get; set; } }

    public class BitgetKline { public DateTime Timestamp { get; set; } public decimal OpenPrice { get; set; } public decimal HighPrice { get; set; } public decimal LowPrice { get; set; } public decimal ClosePrice { get; set; } public decimal BaseVolume { get; set; } }
    public class BitgetFuturesKline : BitgetKline { }

    public class BitgetOrder
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public BitgetOrderSide Side { get; set; }
        public BitgetOrderStatus Status { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public DateTime CreateTime { get; set; }
    }
    public class BitgetFuturesOrder
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public BitgetFuturesOrderSide Side { get; set; }
        public BitgetOrderStatus Status { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class BitgetUserTrade
    {
        public string TradeId { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public BitgetOrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Timestamp { get; set; }
    }
    public class BitgetFuturesUserTrade
    {
        public string TradeId { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public BitgetTradeSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BitgetBalance { public string AssetName { get; set; } public decimal Available { get; set; } public decimal Frozen { get; set; } }
    public class BitgetFuturesAccountInfo { public string MarginAsset { get; set; } public decimal Available { get; set; } public decimal Locked { get; set; } }
    public class BitgetOrderResult { public string OrderId { get; set; } public string ClientOrderId { get; set; } }
    public class BitgetFuturesOrders { public List<BitgetFuturesOrder> Data { get; set; } }

    public class BitgetTradeUpdate { public string Symbol { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public BitgetOrderSide Side { get; set; } public DateTime Timestamp { get; set; } }
    public class BitgetTickerUpdate { public string Symbol { get; set; } public decimal LastPrice { get; set; } public decimal? BestBidPrice { get; set; } public decimal? BestAskPrice { get; set; } public DateTime? SystemTime { get; set; } }
    public class BitgetFuturesTickerUpdate : BitgetTickerUpdate { public decimal FundingRate { get; set; } }
    public class BitgetOrderBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class BitgetOrderBookUpdate { public string Symbol { get; set; } public IEnumerable<BitgetOrderBookEntry> Asks { get; set; } public IEnumerable<BitgetOrderBookEntry> Bids { get; set; } public DateTime Timestamp { get; set; } }

    public class BitgetOrderUpdate
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public string SymbolId { get; set; }
        public BitgetOrderSide OrderSide { get; set; }
        public BitgetOrderStatus Status { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal? FillPrice { get; set; }
        public decimal? FillQuantity { get; set; }
        public DateTime? FillTime { get; set; }
        public string TradeId { get; set; }
        public BitgetExecutionType? ExecutionType { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
    }

    public class BitgetFuturesOrderUpdate
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public string SymbolId { get; set; }
        public BitgetOrderSide Side { get; set; }
        public BitgetTradeSide TradeSide { get; set; }
        public BitgetHoldMode HoldMode { get; set; }
        public BitgetOrderStatus Status { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal? LastFillPrice { get; set; }
        public decimal? LastFillQuantity { get; set; }
        public DateTime? LastFillTime { get; set; }
        public string LastTradeId { get; set; }
        public BitgetExecutionType? ExecutionType { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
    }

    public class BitgetBalanceUpdate { public string Asset { get; set; } public decimal Available { get; set; } public decimal Locked { get; set; } }
    public class BitgetFuturesBalanceUpdate { public string MarginAsset { get; set; } public decimal Available { get; set; } public decimal Locked { get; set; } }
    public class BitgetPositionUpdate { public string SymbolId { get; set; } public BitgetPositionSide HoldSide { get; set; } public decimal Available { get; set; } }
}

namespace Bitget.Net.Objects.Models.CopyTrading
{
    public class BitgetFuturesTrackModel { public string Symbol { get; set; } public string HoldSide { get; set; } public long TrackingNo { get; set; } public long OpenOrderId { get; set; } }
    public class BitgetSpotTrackModelData { public string Symbol { get; set; } public long TrackingNo { get; set; } }
    public class BitgetSpotTrackModel { public List<BitgetSpotTrackModelData> Result { get; set; } }
}
