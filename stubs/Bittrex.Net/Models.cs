// Stand-in for the Bittrex.Net client library: enums, options and the models its callers read.
using Bittrex.Net.Enums;

namespace Bittrex.Net.Enums
{
    public enum KlineInterval { OneMinute, FiveMinutes, OneHour, OneDay }
    public enum OrderSide { Buy, Sell }
    public enum OrderType { Limit, Market }
    public enum TimeInForce { GoodTillCancelled, ImmediateOrCancel, FillOrKill, PostOnlyGoodTillCancelled }
    public enum OrderStatus { Open, Closed }
    public enum SymbolStatus { Online, Offline }
}

namespace Bittrex.Net.Objects
{
    using CryptoExchange.Net.Objects;

    public class BittrexClientOptions : BaseRestClientOptions
    {
        public RestApiClientOptions SpotApiOptions { get; set; } = new();
    }

    public class BittrexSocketClientOptions : BaseSocketClientOptions { }
}

namespace Bittrex.Net.Objects.Models
{
    public class BittrexBalance
    {
        public string Asset { get; set; }
        public decimal Total { get; set; }
        public decimal Available { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class BittrexUserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Fee { get; set; }
        public bool IsTaker { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BittrexOrder
    {
        public string Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public TimeInForce TimeInForce { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal QuoteQuantityFilled { get; set; }
        public OrderStatus Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
        public DateTime? CloseTime { get; set; }
    }

    public class BittrexOrderBookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    public class BittrexOrderBook
    {
        public long Sequence { get; set; }
        public IEnumerable<BittrexOrderBookEntry> Bids { get; set; } = new List<BittrexOrderBookEntry>();
        public IEnumerable<BittrexOrderBookEntry> Asks { get; set; } = new List<BittrexOrderBookEntry>();
    }

    public class BittrexSymbol
    {
        public string Name { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public decimal MinTradeQuantity { get; set; }
        public int Precision { get; set; }
        public SymbolStatus Status { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class BittrexTick
    {
        public string Symbol { get; set; }
        public decimal? LastPrice { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestAskPrice { get; set; }
    }

    public class BittrexKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
        public decimal QuoteVolume { get; set; }
    }
}

namespace Bittrex.Net.Objects.Models.Socket
{
    using Bittrex.Net.Objects.Models;

    public class BittrexExecutionUpdate
    {
        public long Sequence { get; set; }
        public IEnumerable<BittrexUserTrade> Deltas { get; set; }
    }

    public class BittrexOrderUpdate
    {
        public long Sequence { get; set; }
        public BittrexOrder Delta { get; set; }
    }

    public class BittrexBalanceUpdate
    {
        public long Sequence { get; set; }
        public BittrexBalance Delta { get; set; }
    }

    public class BittrexOrderBookUpdate
    {
        public string Symbol { get; set; }
        public int Depth { get; set; }
        public long Sequence { get; set; }
        public IEnumerable<BittrexOrderBookEntry> BidDeltas { get; set; }
        public IEnumerable<BittrexOrderBookEntry> AskDeltas { get; set; }
    }

    public class BittrexTradeUpdate
    {
        public string Id { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public OrderSide TakerSide { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BittrexTradesUpdate
    {
        public string Symbol { get; set; }
        public long Sequence { get; set; }
        public IEnumerable<BittrexTradeUpdate> Deltas { get; set; }
    }
}
