// Stand-in for the BingX.Net client library: options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;

namespace BingX.Net.Objects
{
    public class BingXClientOptions : BaseRestClientOptions { }
    public class BingXSocketClientOptions : BaseSocketClientOptions { }
}

namespace BingX.Net.Enums
{
    public enum BingXKlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, TwoHours, FourHours, OneDay, OneWeek, OneMonth }
    public enum BingXOrderSide { Buy, Sell, LONG, SHORT }
    public enum BingXOrderStatus { New, PartiallyFilled, Filled, Cancelled, Rejected, Expired, Failed }
    public enum BingXOrderType { Market, Limit }
    public enum BingXTimeInForce { GoodTillCanceled, ImmediateOrCancel, FillOrKill, PostOnly }
    public enum BingXPositionSide { Both, Long, Short }
    public enum BingXTypePosition { Long, Short }
    public enum BingXSymbolStatus { Offline, Trading }
}

namespace BingX.Net.Objects.Models
{
    using BingX.Net.Enums;

    public class BingXKline
    {
        public DateTime OpenTime { get; set; }
        public DateTime Time { get => OpenTime; set => OpenTime = value; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }

    public class BingXSymbol
    {
        public string Symbol { get; set; }
        public BingXSymbolStatus Status { get; set; }
        public decimal StepSize { get; set; }
        public decimal TickSize { get; set; }
        public decimal MinQty { get; set; }
    }

    public class BingXExchangeInfo { public IEnumerable<BingXSymbol> Symbols { get; set; } }

    public class BingXContract
    {
        public string Symbol { get; set; }
        public string Asset { get; set; }
        public string Currency { get; set; }
        public decimal Size { get; set; }
        public int PricePrecision { get; set; }
        public int QuantityPrecision { get; set; }
        public BingXSymbolStatus Status { get; set; }
    }

    public class BingXFundingRate { public string Symbol { get; set; } public decimal? Funding { get; set; } }

    public class BingXFuturesBalance { public string Asset { get; set; } public decimal Balance { get; set; } public decimal AvailableMargin { get; set; } }
    public class BingXFuturesAccount { public BingXFuturesBalance Balance { get; set; } }

    public class BingXOrder
    {
        public string Symbol { get; set; }
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string ClientOrderID { get => ClientOrderId; set => ClientOrderId = value; }
        public DateTime Time { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal ExecutedQuantity { get; set; }
        public decimal ExecutedQty { get => ExecutedQuantity; set => ExecutedQuantity = value; }
        public BingXOrderSide Side { get; set; }
        public BingXOrderStatus Status { get; set; }
    }

    public class BingXOrders { public IEnumerable<BingXOrder> Orders { get; set; } }

    public class BingXUserTrade
    {
        public string Symbol { get; set; }
        public long OrderId { get; set; }
        public long TradeId { get; set; }
        public string ClientOrderID { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Volume { get => Quantity; set => Quantity = value; }
        public DateTime Time { get; set; }
        public DateTime FilledTime { get => Time; set => Time = value; }
        public bool IsBuyer { get; set; }
    }

    public class BingXUserTrades { public IEnumerable<BingXUserTrade> UserTrades { get; set; } }

    public class BingXPosition { public string Symbol { get; set; } public BingXTypePosition PositionSide { get; set; } public decimal PositionQuantity { get; set; } }

    public class BingXBalance { public string Asset { get; set; } public decimal Available { get; set; } public decimal Locked { get; set; } }
    public class BingXBalances { public IEnumerable<BingXBalance> Balances { get; set; } }

    public class BingXPlacedOrder { public string Symbol { get; set; } public long OrderId { get; set; } public string ClientOrderId { get; set; } }
    public class BingXCancelledOrder { public string Symbol { get; set; } public long OrderId { get; set; } }

    public class BingXOrderBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class BingXOrderBook { public IEnumerable<BingXOrderBookEntry> Bids { get; set; } public IEnumerable<BingXOrderBookEntry> Asks { get; set; } }
    public class BingXBookUpdate { public string DataType { get; set; } public BingXOrderBook Data { get; set; } }

    public class BingXTradeUpdate
    {
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Time { get; set; }
        /// <summary>True when the buyer was the maker (the taker sold).</summary>
        public bool Maker { get; set; }
    }
    public class BingXStreamData<T> { public string DataType { get; set; } public T Data { get; set; } }

    public class BingXStreamBalance { public string Asset { get; set; } public decimal WalletBalance { get; set; } public decimal Available { get; set; } }
    public class BingXStreamPosition { public string Symbol { get; set; } public BingXPositionSide Side { get; set; } public decimal Quantity { get; set; } }
    public class BingXFuturesAccountUpdate { public IEnumerable<BingXStreamBalance> Balances { get; set; } public IEnumerable<BingXStreamPosition> Positions { get; set; } }

    public class BingXFuturesOrderUpdate
    {
        public string Symbol { get; set; }
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public decimal Price { get; set; }
        public decimal AveragePrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal AccumulatedQuantity { get; set; }
        public BingXOrderSide Side { get; set; }
        public BingXOrderStatus Status { get; set; }
    }

    public class BingXSpotOrderUpdate
    {
        public string Symbol { get; set; }
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public long TradeId { get; set; }
        public decimal Quantity { get; set; }
        public decimal LastTradePrice { get; set; }
        public decimal LastQuantityTrade { get; set; }
        public decimal AccumulatedQuantity { get; set; }
        public BingXOrderSide Side { get; set; }
        public BingXOrderStatus Status { get; set; }
    }

    public class BingXSpotAccountUpdate { public IEnumerable<BingXBalance> Balances { get; set; } }
}
