// Stand-in for the Bittrex.Net client library's enums and models (only the members the Bittrex connector reads).
using CryptoExchange.Net.Objects;

namespace Bittrex.Net.Enums
{
    public enum OrderSide { Buy, Sell }
    public enum OrderType { Limit, Market }
    public enum TimeInForce { GoodTillCancelled, ImmediateOrCancel, FillOrKill, PostOnlyGoodTillCancelled }
    public enum OrderStatus { Open, Closed }
    public enum SymbolStatus { Online, Offline }
    public enum KlineInterval { OneMinute, FiveMinutes, OneHour, OneDay }
}

namespace Bittrex.Net.Objects
{
    public class BittrexClientOptions : BaseRestClientOptions { public RestApiClientOptions SpotApiOptions { get; set; } = new(); }
    public class BittrexSocketClientOptions : BaseSocketClientOptions { }
}

namespace Bittrex.Net.Objects.Models
{
    using Bittrex.Net.Enums;

    public class BittrexBalance { public string Asset { get; set; } public decimal Total { get; set; } public decimal Available { get; set; } }

    public class BittrexOrder
    {
        public string Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public decimal? Price { get; set; }
        public decimal? Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public OrderStatus Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
        public DateTime? CloseTime { get; set; }
    }

    public class BittrexUserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public bool IsTaker { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BittrexOrderBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }

    public class BittrexOrderBook
    {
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
    }
}

namespace Bittrex.Net.Objects.Models.Socket
{
    using Bittrex.Net.Enums;

    public class BittrexExecutionUpdate { public IEnumerable<BittrexUserTrade> Deltas { get; set; } }
    public class BittrexOrderUpdate { public BittrexOrder Delta { get; set; } }
    public class BittrexBalanceUpdate { public BittrexBalance Delta { get; set; } }
    public class BittrexTradesUpdate { public string Symbol { get; set; } public IEnumerable<BittrexTrade> Deltas { get; set; } }
    public class BittrexTrade { public decimal Price { get; set; } public decimal Quantity { get; set; } public OrderSide TakerSide { get; set; } public DateTime Timestamp { get; set; } }

    public class BittrexOrderBookUpdate
    {
        public string Symbol { get; set; }
        public IEnumerable<BittrexOrderBookEntry> BidDeltas { get; set; }
        public IEnumerable<BittrexOrderBookEntry> AskDeltas { get; set; }
    }
}

namespace Bittrex.Net.Interfaces.Clients.SpotApi
{
    public interface IBittrexClientSpotApi { }
}
