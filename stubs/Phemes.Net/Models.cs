// Stand-in for the Phemes.Net (Phemex) client library: options, enums and the models the connector reads. Spot values are scaled integers (Ep/Ev), contracts plain decimals.
using CryptoExchange.Net.Objects;

namespace Phemes.Net.Objects
{
    public class PhemexClientOptions : BaseRestClientOptions
    {
        public PhemexApiClientOptions SpotApiOptions { get; set; } = new();
        public PhemexApiClientOptions FuturesApiOptions { get; set; } = new();
    }
    public class PhemexApiClientOptions : RestApiClientOptions { }
    public class PhemexSocketClientOptions : BaseSocketClientOptions { }

    /// <summary>The exchange's own envelope inside a successful call: code 0 and the data, or a code and message.</summary>
    public class PhemexResponse<T> { public int Code { get; set; } public string Message { get; set; } public T Data { get; set; } }
}

namespace Phemes.Net.Enums
{
    public enum PhemexKlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHours, OneDay, OneWeek, OneMonth }
    public enum PhemexSide { Buy, Sell }
    public enum PhemexOrderType { Limit, Market }
    public enum PhemexTimeInForce { GoodTillCancel, PostOnly, ImmediateOrCancel, FillOrKill }
    public enum PhemexOrderStatus { New, PartialFilled, Filled, Canceled, Rejected, Replaced, Expired }
    public enum PhemexPositionSide { OneWay, Long, Short }
    public enum PhemexQuantityType { ASSET, QUOTE }
    public enum PhemexStatusInstrument { Listed, Delisted }
    public enum PhemexSymbolType { Spot, Perpetual }
}

namespace Phemes.Net.Objects.Models
{
    using Phemes.Net.Enums;

    public class PhemexSpotSymbol
    {
        public string Symbol { get; set; }
        public PhemexStatusInstrument Status { get; set; }
        public PhemexSymbolType Type { get; set; }
        public int PriceScale { get; set; }
        public int RatioScale { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public string BaseTickSize { get; set; }
        public int PricePrecision { get; set; }
        public int BaseQuantityPrecision { get; set; }
        public string MaxQuantity { get; set; }
    }
    public class PhemexFutureSymbol
    {
        public string Symbol { get; set; }
        public PhemexStatusInstrument Status { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal QuantityStepSize { get; set; }
        public decimal TickSize { get; set; }
        public int PricePrecision { get; set; }
        public int QuantityPrecision { get; set; }
        public decimal MaxQuantity { get; set; }
    }
    public class PhemexProducts { public List<PhemexSpotSymbol> Symbols { get; set; } public List<PhemexFutureSymbol> Futures { get; set; } }

    public class PhemexKline { public long Time { get; set; } public decimal Open { get; set; } public decimal High { get; set; } public decimal Low { get; set; } public decimal Close { get; set; } public decimal Volume { get; set; } }
    public class PhemexKlines { public List<PhemexKline> Klines { get; set; } }

    public class PhemexSpotBalance { public string Currency { get; set; } public long Balance { get; set; } public long LockedTradingBalance { get; set; } public long LockedWithdraw { get; set; } }

    public class PhemexSpotOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public DateTime TransactionTime { get; set; }
        public long Price { get; set; }
        public long BaseQuantity { get; set; }
        public long CumulativeBaseQuantity { get; set; }
        public long CumulativeQuoteQuantity { get; set; }
        public PhemexSide Side { get; set; }
        public PhemexOrderStatus OrderStatus { get; set; }
    }
    public class PhemexSpotOrders { public List<PhemexSpotOrder> Orders { get; set; } }

    public class PhemexSpotUserTrade
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string TradeId { get; set; }
        public long Price { get; set; }
        public long BaseQuantity { get; set; }
        /// <summary>
        /// AvgeragePrice and ExecutedBaseQuantity read and write the same stored values as Price
        /// and BaseQuantity, so setting one changes the other. A model filled from the exchange's
        /// reply reads each field on its own.
        /// </summary>
        public long AvgeragePrice { get => Price; set => Price = value; }
        public long ExecutedBaseQuantity { get => BaseQuantity; set => BaseQuantity = value; }
        public DateTime TransactionTime { get; set; }
        public PhemexSide Side { get; set; }
    }
    public class PhemexSpotUserTrades { public List<PhemexSpotUserTrade> UserTrades { get; set; } }

    public class PhemexFuturesOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public DateTime TransactionTime { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal CumulativeQuantity { get; set; }
        public PhemexSide Side { get; set; }
        public PhemexOrderStatus OrderStatus { get; set; }
    }
    public class PhemexFuturesOrders { public List<PhemexFuturesOrder> Orders { get; set; } }

    public class PhemexFuturesUserTrade
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string TradeId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime TransactionTime { get; set; }
        public PhemexSide Side { get; set; }
    }
    public class PhemexFuturesUserTrades { public List<PhemexFuturesUserTrade> UserTrades { get; set; } }
    public class PhemexFuturesPosition { public string Symbol { get; set; } public PhemexSide Side { get; set; } public decimal Size { get; set; } }
    public class PhemexFuturesPositions { public List<PhemexFuturesPosition> Positions { get; set; } }

    public class PhemexPlacedOrder { public string OrderId { get; set; } public string ClientOrderId { get; set; } }

    public class PhemexBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class PhemexBook { public List<PhemexBookEntry> Asks { get; set; } public List<PhemexBookEntry> Bids { get; set; } }
    public class PhemexBookUpdate { public string Symbol { get; set; } public PhemexBook OrderBook { get; set; } }

    public class PhemexStreamTrade { public DateTime Time { get; set; } public PhemexSide Side { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class PhemexTradeUpdate { public string Symbol { get; set; } public string EventType { get; set; } public List<PhemexStreamTrade> Trades { get; set; } }

    public class PhemexStreamTicker { public string Symbol { get; set; } public decimal? FundingRate { get; set; } }
    public class PhemexTickerUpdate { public List<PhemexStreamTicker> Tickers { get; set; } }

    public class PhemexFuturesStreamOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string TradeId { get; set; }
        public decimal Price { get; set; }
        public decimal ExecutedPrice { get; set; }
        public decimal OrderQuantity { get; set; }
        public decimal ExecutedQuantity { get; set; }
        public decimal CumulativeQuantity { get; set; }
        public PhemexSide Side { get; set; }
        public PhemexOrderStatus Status { get; set; }
        public DateTime TransactionTime { get; set; }
    }
    public class PhemexFuturesStreamPosition { public string Symbol { get; set; } public PhemexSide Side { get; set; } public decimal Quantity { get; set; } }
    public class PhemexFuturesStreamAccount { public string Currency { get; set; } public decimal AccountBalance { get; set; } public decimal TotalUsedBalance { get; set; } }
    public class PhemexFuturesUserUpdate
    {
        public List<PhemexFuturesStreamOrder> OrderStreams { get; set; } = new();
        public List<PhemexFuturesStreamPosition> PositionStreams { get; set; } = new();
        public List<PhemexFuturesStreamAccount> AccountStreams { get; set; } = new();
    }

    public class PhemexSpotOrderStreams
    {
        public List<PhemexSpotOrder> OpenOrders { get; set; } = new();
        public List<PhemexSpotOrder> ClosedOrders { get; set; } = new();
        public List<PhemexSpotUserTrade> UserTrades { get; set; } = new();
    }
    public class PhemexSpotUserUpdate { public PhemexSpotOrderStreams OrderStreams { get; set; } public List<PhemexSpotBalance> BalanceStreams { get; set; } = new(); }
}
