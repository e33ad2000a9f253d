// Stand-in for the Freedom.Net broker client library: options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;

namespace Freedom.Net.Objects
{
    public class FreedomClientOptions : BaseRestClientOptions { }
    public class FreedomSocketClientOptions : BaseSocketClientOptions { }
}

namespace Freedom.Net.Enums
{
    public enum FreedomKlineInterval { OneMinutes, FiveMinutes, FifteenMinutes, OneHour, OneDay, SevenDays }
    public enum FreedomOperation { Buy, Sell }
    public enum FreedomOrderType { Market, Limit }
    public enum FreedomTimeInforce { Day, ImmediateOrCancel, GoodTillCancel }
    /// <summary>The broker's order states, in its own order.</summary>
    public enum FreedomOrderStatus { Ignore, Received, CancelProcess, Active, Sent, PartiallyFilledIn, PartiallyFilled, Filled, PartiallyCancelled, Cancelled, Rejected, Expired, PartiallyFilledExpired, SendingError, CancelError }
}

namespace Freedom.Net.Objects.Models
{
    using Freedom.Net.Enums;

    public class FreedomResponse<T> { public T Data { get; set; } }

    public class FreedomAuth { public string Sid { get; set; } }
    public class FreedomSession { public long SessId { get; set; } }

    public class FreedomTicker { public string Symbol { get; set; } public string BaseAsset { get; set; } public string QuoteAsset { get; set; } public decimal LotSize { get; set; } public decimal StepPrice { get; set; } }
    public class FreedomTickers { public List<FreedomTicker> Symbols { get; set; } }

    public class FreedomPrice { public decimal Open { get; set; } public decimal High { get; set; } public decimal Low { get; set; } public decimal Close { get; set; } }
    /// <summary>Candles by symbol, as parallel lists: prices, volumes and open times in Unix seconds.</summary>
    public class FreedomKlines
    {
        public Dictionary<string, List<FreedomPrice>> Prices { get; set; } = new();
        public Dictionary<string, List<decimal>> Volumes { get; set; } = new();
        public Dictionary<string, List<int>> Times { get; set; } = new();
    }

    public class FreedomOrderTrade { public long Id { get; set; } public DateTime Date { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public decimal Volume { get; set; } }
    public class FreedomHistoryOrder
    {
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityRemaining { get; set; }
        public FreedomOperation Side { get; set; }
        public FreedomOrderStatus OrderStatus { get; set; }
        public DateTime Date { get; set; }
        public List<FreedomOrderTrade> Trades { get; set; } = new();
    }
    public class FreedomHistoryOrders { public List<FreedomHistoryOrder> Orders { get; set; } }

    public class FreedomAccountBalance { public string Currency { get; set; } public decimal Available { get; set; } }
    public class FreedomAccountPosition { public string Symbol { get; set; } public decimal Quantity { get; set; } public decimal ClosePrice { get; set; } }
    public class FreedomPortfolio { public List<FreedomAccountBalance> Balances { get; set; } public List<FreedomAccountPosition> Positions { get; set; } }

    public class FreedomPlacedOrder { public long OrderId { get; set; } }

    public class FreedomBookLevel { public double Price { get; set; } public double Quantity { get; set; } public FreedomOperation Side { get; set; } }
    public class FreedomBookUpdate { public string Symbol { get; set; } public List<FreedomBookLevel> Inserted { get; set; } public List<FreedomBookLevel> Updated { get; set; } public List<FreedomBookLevel> Deleted { get; set; } }

    /// <summary>A quote update: fields that did not change are zero.</summary>
    public class FreedomQuote
    {
        public string Symbol { get; set; }
        public decimal TradePride { get; set; }
        public decimal QuantityTrade { get; set; }
        public DateTime TradeTime { get; set; }
        public decimal BestAsk { get; set; }
        public decimal BestBid { get; set; }
        public decimal WpBuy { get; set; }
        public decimal WpSell { get; set; }
    }

    public class FreedomStreamTrade { public long Id { get; set; } public DateTime TradeTime { get; set; } public decimal TradePrice { get; set; } public decimal Quantity { get; set; } public decimal Volume { get; set; } }
    public class FreedomUserOrderStream
    {
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityRemaining { get; set; }
        public DateTime Date { get; set; }
        public FreedomOperation Side { get; set; }
        public FreedomOrderStatus OrderStatus { get; set; }
        public List<FreedomStreamTrade> Trades { get; set; } = new();
    }

    public class FreedomAccountStream { public string Currency { get; set; } public decimal Currval { get; set; } public decimal Available { get; set; } }
    public class FreedomPositionStream { public string Symbol { get; set; } public decimal Quantity { get; set; } }
    public class FreedomPortfolioStream { public List<FreedomAccountStream> Account { get; set; } = new(); public List<FreedomPositionStream> Position { get; set; } = new(); }
}
