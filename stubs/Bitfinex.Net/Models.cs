// Stand-in for the Bitfinex.Net client library: enums, options and the models its callers read.
using Bitfinex.Net.Enums;

namespace Bitfinex.Net.Enums
{
    /// <summary>
    /// Only the intervals listed here exist in this stub; the library's KlineInterval also offers
    /// the three-, six- and twelve-hour candles Bitfinex serves.
    /// </summary>
    public enum KlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, OneDay, OneWeek, OneMonth }
    public enum OrderSide { Buy, Sell }
    public enum OrderType { Limit, Market, ExchangeLimit, ExchangeMarket }
    public enum OrderStatus { Active, PartiallyFilled, Executed, Cancelled, Updated }
    public enum PositionStatus { Opened, Updated, Closed }
    public enum WalletType { Exchange, Margin }
    /// <summary>
    /// Only PrecisionLevel0 is defined in this stub; the library's Precision enum also has the
    /// coarser aggregation levels and the raw R0 book.
    /// </summary>
    public enum Precision { PrecisionLevel0 }
    /// <summary>
    /// Only Realtime is defined here; the library also has a throttled frequency for book updates.
    /// </summary>
    public enum Frequency { Realtime }
    public enum Sorting { NewFirst, OldFirst }
    /// <summary>
    /// Only PostOnly is defined in this stub, with the bit value Bitfinex uses for it; the
    /// library's flags also include others such as Hidden and ReduceOnly.
    /// </summary>
    [Flags] public enum OrderFlags { PostOnly = 4096 }
}

namespace Bitfinex.Net.Objects
{
    using CryptoExchange.Net.Objects;

    public class BitfinexClientOptions : BaseRestClientOptions
    {
        public RestApiClientOptions SpotApiOptions { get; set; } = new();
    }

    public class BitfinexSocketClientOptions : BaseSocketClientOptions { }
}

namespace Bitfinex.Net.Objects.Models
{
    public class BitfinexKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal Volume { get; set; }
    }

    /// <summary>One price level: Count 0 means the level is gone; Quantity above zero is the bid side, below zero the ask side.</summary>
    public class BitfinexOrderBookEntry
    {
        public decimal Price { get; set; }
        public int Count { get; set; }
        public decimal Quantity { get; set; }
    }

    public class BitfinexOrderBook
    {
        public IEnumerable<BitfinexOrderBookEntry> Bids { get; set; } = new List<BitfinexOrderBookEntry>();
        public IEnumerable<BitfinexOrderBookEntry> Asks { get; set; } = new List<BitfinexOrderBookEntry>();
    }

    public class BitfinexOrderBookRow { }

    public class BitfinexWallet
    {
        public WalletType Type { get; set; }
        public string Asset { get; set; }
        public decimal Total { get; set; }
        public decimal? Available { get; set; }
    }

    /// <summary>An order; Quantity and QuantityRemaining are negative for a sell, as Bitfinex sends them.</summary>
    public class BitfinexOrder
    {
        public long Id { get; set; }
        public long? ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityRemaining { get; set; }
        public OrderStatus Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class BitfinexTradeDetails
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Timestamp { get; set; }
        public bool? Maker { get; set; }
    }

    public class BitfinexPosition
    {
        public string Symbol { get; set; }
        public PositionStatus Status { get; set; }
        public decimal Quantity { get; set; }
    }

    public class BitfinexAsset
    {
        public string Name { get; set; }
    }

    public class BitfinexSymbolOverview
    {
        public string Symbol { get; set; }
        public decimal BestBidPrice { get; set; }
        public decimal BestAskPrice { get; set; }
        public decimal LastPrice { get; set; }
    }

    /// <summary>A public trade: Quantity is negative when the taker sold.</summary>
    public class BitfinexTradeSimple
    {
        public long Id { get; set; }
        public DateTime Timestamp { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
    }

    public class BitfinexStreamTicker
    {
        public decimal BestBidPrice { get; set; }
        public decimal BestAskPrice { get; set; }
        public decimal LastPrice { get; set; }
    }

    /// <summary>A private socket message: its Data is the changed items.</summary>
    public class BitfinexSocketEvent<T>
    {
        public BitfinexSocketEvent(T data) { Data = data; }
        public T Data { get; }
    }
}

namespace Bitfinex.Net.Objects.Models.V1
{
    public class BitfinexSymbolDetails
    {
        public string Symbol { get; set; }
        public decimal MinimumOrderQuantity { get; set; }
        public decimal MaximumOrderQuantity { get; set; }
    }
}
