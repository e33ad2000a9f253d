// Stand-in for the Bitmex.Net client library: options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;

namespace Bitmex.Net.Objects
{
    public class BitmexClientOptions : BaseRestClientOptions { }
    public class BitmexSocketClientOptions : BaseSocketClientOptions { }
}

namespace Bitmex.Net.Objects.Models
{
    using Bitmex.Net.Enums;

    public class BitmexKline
    {
        public DateTime Timestamp { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }

    /// <summary>
    /// Only the fields this stub fills exist here; the library's instrument model carries many
    /// more.
    /// </summary>
    public class BitmexSymbol
    {
        public string Symbol { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteCurrency { get; set; }
        public string State { get; set; }
        public BitmexSymbolType SymbolType { get; set; }
        public decimal UnderlyingToPositionMultiplier { get; set; }
        public decimal LotSize { get; set; }
        public decimal Multiplier { get; set; }
        public decimal TickSize { get; set; }
        public decimal MaxOrderQty { get; set; }
    }

    /// <summary>Amounts in the currency's smallest unit: millionths for USDt.</summary>
    public class BitmexBalance { public string Currency { get; set; } public decimal Amount { get; set; } }

    public class BitmexUserTrade
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string TradeId { get; set; }
        public decimal Price { get; set; }
        public decimal CurrentQuantity { get; set; }
        public decimal LastQty { get; set; }
        public DateTime TransactTime { get; set; }
        public BitmexSide Side { get; set; }
    }

    public class BitmexOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal CumulativeQuantity { get; set; }
        public BitmexSide Side { get; set; }
        public BitmexOrderStatus OrderStatus { get; set; }
        public DateTime TransactTime { get; set; }
    }

    public class BitmexBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class BitmexBook { public string Symbol { get; set; } public IEnumerable<BitmexBookEntry> Asks { get; set; } public IEnumerable<BitmexBookEntry> Bids { get; set; } }
    public class BitmexBookUpdate { public List<BitmexBook> OrderBook { get; set; } }

    public class BitmexTrade { public string Symbol { get; set; } public decimal Size { get; set; } public decimal Price { get; set; } public DateTime Timestamp { get; set; } public BitmexSide Side { get; set; } }
    public class BitmexTradeUpdate { public List<BitmexTrade> Trades { get; set; } }

    public class BitmexFunding { public string Symbol { get; set; } public decimal? FundingRate { get; set; } }
    public class BitmexFundingUpdate { public List<BitmexFunding> Fundings { get; set; } }

    public class BitmexPosition { public string Symbol { get; set; } public decimal CurrentQty { get; set; } }
    public class BitmexPositionUpdate { public List<BitmexPosition> PositionsStream { get; set; } }

    public class BitmexOrderUpdate { public List<BitmexOrder> Orders { get; set; } }
    public class BitmexUserTradeUpdate { public List<BitmexUserTrade> Trades { get; set; } }

    public class BitmexWallet { public string Currency { get; set; } public decimal AvailableMargin { get; set; } public decimal WalletBalance { get; set; } }
    public class BitmexWalletUpdate { public List<BitmexWallet> Balances { get; set; } }
}

namespace Bitmex.Net.Enums
{
    public enum BitmexKlineInterval { OneMinute, FiveMinutes, OneHour, OneDay }
    public enum BitmexSide { Buy, Sell }
    public enum BitmexOrderType { Market, Limit }
    public enum BitmexTimeInforce { GoodTillCancel, ImmediateOrCancel, FillOrKill }
    public enum BitmexOrderStatus { New, PartiallyFilled, Filled, Canceled, Rejected, Expired }
    public enum BitmexSymbolType { Spot, Future, Perpetual }
}
