// Stand-in for the Gate.io client library (GateIoConnector.Gateio.Net with its CryptoCon.Gateio parts): options, enums and the models the connector reads.
namespace GateIoConnector.Gateio.Net.Enums
{
    public enum OrderSide { Buy, Sell }
    public enum OrderType { Limit, Market }
    /// <summary>PendingOrCancelled is Gate.io's post-only ("poc").</summary>
    public enum TimeInForce { GoodTillCancel, ImmediateOrCancel, PendingOrCancelled }
    public enum OrderStatus { Open, Finished }
    public enum OrderResultStatus { Open, Closed, Cancelled }
    public enum Settle { Btc, Usdt }
    public enum Role { Maker, Taker }
    public enum KlineInterval { TenSeconds, OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHours, OneDay, OneWeek }
    public enum PerpetualFuturesKlineInterval { TenSeconds, OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHours, OneDay, OneWeek }
    /// <summary>Book depth: All levels, or the 50-level stream.</summary>
    public enum OrderBookLevel { All, FiftyUpdatesWithin1Second }
    /// <summary>How a futures order stands: BBO while it rests untouched, Succeeded after a partial fill, then Filled or Cancelled.</summary>
    public enum PerpetualFuturesOrderFinishedAs { BBO, Succeeded, Filled, Cancelled }
    public enum SpotOrderEvent { Put, Update, Finish }
    /// <summary>Which wallet the total-balance request values: everything, staking, or spot.</summary>
    public enum BalanceCurrencies { Spot, Stacking, Total }
}

namespace CryptoCon.Gateio.Gateio.Net.Enums
{
    public enum TypeMarket { Spot, Margin, Futures }
}


namespace GateIoConnector.Gateio.Net.Objects.Core
{
    using CryptoExchange.Net.Objects;

    public class GateioSocketClientOptions : BaseSocketClientOptions { }
}

namespace GateIoConnector.Gateio.Net.Clients
{
    using CryptoExchange.Net.Objects;

    public class GateioClientOptions : BaseRestClientOptions
    {
        public RestApiClientOptions SpotApiOptions { get; set; } = new();
        public RestApiClientOptions PerpetualFuturesApiOptions { get; set; } = new();
    }
}

namespace CryptoCon.Gateio.Gateio.Net.Objects.Models
{
    using GateIoConnector.Gateio.Net.Objects.Models.Rest;

    /// <summary>A book snapshot: bids from the highest price, asks from the lowest.</summary>
    public interface IOrderBook
    {
        List<OrderBookEntry> Bids { get; }
        List<OrderBookEntry> Asks { get; }
    }
}

namespace GateIoConnector.Gateio.Net.Objects.Models.Rest
{
    public class GateioKline
    {
        public DateTime? OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

    public class OrderBookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }
}

namespace GateIoConnector.Gateio.Net.Objects.Models.Rest.Spot
{
    using GateIoConnector.Gateio.Net.Enums;
    using GateIoConnector.Gateio.Net.Objects.Models.Rest;

    public class SymbolDetails
    {
        public string Symbol { get; set; }
        public string Base { get; set; }
        public string Quote { get; set; }
        public int Precision { get; set; }
        public int AmountPrecision { get; set; }
        public decimal? MinBaseAmount { get; set; }
    }

    public class GateioOrderBookSpot : CryptoCon.Gateio.Gateio.Net.Objects.Models.IOrderBook
    {
        public List<OrderBookEntry> Bids { get; set; } = new();
        public List<OrderBookEntry> Asks { get; set; } = new();
    }

    public class GateioSpotOrder
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public decimal Left { get; set; }
        /// <summary>Amount filled so far.</summary>
        public decimal FilledTotal { get; set; }
        public OrderResultStatus Status { get; set; }
        public DateTime? CreateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
    }

    public class UserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public OrderSide Side { get; set; }
        public Role Role { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class BalanceAmount
    {
        public string Currency { get; set; }
        public decimal Amount { get; set; }
    }

    public class SpotBalanceDetails
    {
        public BalanceAmount Spot { get; set; }
    }

    public class SpotBalance
    {
        public SpotBalanceDetails Details { get; set; }
    }
}

namespace GateIoConnector.Gateio.Net.Objects.Models.Rest.PerpetualFutures
{
    using GateIoConnector.Gateio.Net.Enums;
    using GateIoConnector.Gateio.Net.Objects.Models.Rest;

    public class PerpetualFuturesContract
    {
        public string Symbol { get; set; }
        public decimal? QuantoMultiplier { get; set; }
        public decimal? OrderPriceRound { get; set; }
        public decimal? OrderSizeMin { get; set; }
        public decimal? OrderSizeMax { get; set; }
    }

    public class PerpetualFuturesOrderBook : CryptoCon.Gateio.Gateio.Net.Objects.Models.IOrderBook
    {
        public List<OrderBookEntry> Bids { get; set; } = new();
        public List<OrderBookEntry> Asks { get; set; } = new();
    }

    public class PerpetualFuturesOrder
    {
        public long? Id { get; set; }
        public string Text { get; set; }
        /// <summary>Contracts, below zero for a sell.</summary>
        public long? Size { get; set; }
        public decimal? Left { get; set; }
        public decimal Price { get; set; }
        public OrderStatus Status { get; set; }
        public PerpetualFuturesOrderFinishedAs? FinishAs { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class PerpetualFuturesUserTrade
    {
        public long? Id { get; set; }
        public string OrderId { get; set; }
        public decimal? Size { get; set; }
        public decimal? Price { get; set; }
        public Role Role { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class PerpetualFuturesAccount
    {
        public string Currency { get; set; }
        public decimal Total { get; set; }
        public decimal Available { get; set; }
    }

    public class PerpetualFuturesPosition
    {
        public string Contract { get; set; }
        public long? Size { get; set; }
    }

    public class PersonalTradingFee
    {
        public long? UserId { get; set; }
    }

    public class PerpetualFuturesKline
    {
        public DateTime? Time { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }
}

namespace GateIoConnector.Gateio.Net.Objects.Models.Socket
{
    /// <summary>One pushed message: its time and payload.</summary>
    public class GateioSocketEvent<T>
    {
        public DateTime? Time { get; set; }
        public T Data { get; set; }
    }
}

namespace GateIoConnector.Gateio.Net.Objects.Models.Socket.Spot
{
    using GateIoConnector.Gateio.Net.Enums;
    using GateIoConnector.Gateio.Net.Objects.Models.Rest;

    public class TradeUpdate
    {
        public string Symbol { get; set; }
        public OrderSide? Side { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class TickerUpdate
    {
        public decimal Last { get; set; }
        public decimal? HighestBid { get; set; }
        public decimal? LowestAsk { get; set; }
    }

    /// <summary>Changed levels of the book (amount 0 = level gone).</summary>
    public class OrderBookUpdate
    {
        public List<OrderBookEntry> Bids { get; set; } = new();
        public List<OrderBookEntry> Asks { get; set; } = new();
    }

    public class OrderUpdate
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string CurrencyPair { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public decimal Left { get; set; }
        public SpotOrderEvent Event { get; set; }
        public DateTime? CreateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
    }

    public class UserTradeUpdate
    {
        public long? Id { get; set; }
        public string OrderId { get; set; }
        public string CurrencyPair { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        /// <summary>"maker" or "taker".</summary>
        public string Role { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class SpotBalanceUpdate
    {
        public string Currency { get; set; }
        public decimal Total { get; set; }
        public decimal Available { get; set; }
    }

    public class TickEntity { }

    public class TickerEntity
    {
        public DateTime? UpdateTime { get; set; }
        public TickerUpdate TickerUpdate { get; set; }
    }
}

namespace GateIoConnector.Gateio.Net.Objects.Models.Socket.PerpetualFutures
{
    using GateIoConnector.Gateio.Net.Enums;
    using GateIoConnector.Gateio.Net.Objects.Models.Rest;

    public class PerpetualFuturesTickUpdate
    {
        public string Contract { get; set; }
        /// <summary>Contracts, below zero when the taker sold.</summary>
        public decimal Size { get; set; }
        public decimal Price { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class PerpetualFuturesTickerUpdate
    {
        public decimal Last { get; set; }
    }

    public class PerpetualFuturesTickerEntity
    {
        public DateTime? UpdateTime { get; set; }
        public List<PerpetualFuturesTickerUpdate> Updates { get; set; } = new();
    }

    public class PerpetualFuturesBidAsk
    {
        public decimal? BidPrice { get; set; }
        public decimal? AskPrice { get; set; }
        public DateTime? Time { get; set; }
    }

    public class PerpetualFuturesOrderBookUpdate
    {
        public List<OrderBookEntry> Bids { get; set; } = new();
        public List<OrderBookEntry> Asks { get; set; } = new();
    }

    public class PerpetualFuturesOrderUpdate
    {
        public long? Id { get; set; }
        public string Text { get; set; }
        public string Contract { get; set; }
        public long? Size { get; set; }
        public decimal? Left { get; set; }
        public decimal Price { get; set; }
        public OrderStatus? Status { get; set; }
        public PerpetualFuturesOrderFinishedAs? OrderOperationFinishedAs { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class PerpetualFuturesUserTradeUpdate
    {
        public long? Id { get; set; }
        public string OrderId { get; set; }
        public string Contract { get; set; }
        public decimal? Size { get; set; }
        public decimal? Price { get; set; }
        public string Role { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    public class PerpetualFuturesBalance
    {
        public decimal Balance { get; set; }
        /// <summary>How much the balance moved with this update.</summary>
        public decimal Change { get; set; }
    }

    public class PerpetualFuturesPositionUpdate
    {
        public string Contract { get; set; }
        public long? Size { get; set; }
    }

    public class PerpetualFuturesKlineUpdate { }
}
