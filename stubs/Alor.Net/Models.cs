// Stand-in for the Alor.Net broker client library: options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;

namespace Alor.Net.Objects
{
    public class AlorClientOptions : BaseRestClientOptions { }
    public class AlorSocketClientOptions : BaseSocketClientOptions { }
}

namespace Alor.Net.Enums
{
    public enum AlorExchange { MOEX, SPBX, SPB = SPBX }
    public enum AlorSide { Buy, Sell, buy = Buy, sell = Sell }
    public enum AlorOrderType { Limit, Market, limit = Limit, market = Market }
    public enum AlorTimeInForce { goodtillcancelled, oneday, immediateorcancel, fillorkill }
    public enum AlorKlineInterval { Minute, Hour, Day, Week, Month }
    public enum AlorTradingStatus { Unknown, Normal, Break, Trading = Normal }
}

namespace Alor.Net.Objects.Models.Rest
{
    using Alor.Net.Enums;

    public enum AlorOrderStatus { Working, Filled, Canceled, Rejected, Cancelled = Canceled, Denied = Rejected }

    public class AlorToken { public string Token { get; set; } }

    public class AlorCurrency { public string Currency { get; set; } public decimal Quantity { get; set; } }
    public class AlorBalance
    {
        public decimal PortfolioEvaluation { get; set; }
        /// <summary>
        /// Here this is an alias of PortfolioEvaluation, so the two can never differ. The broker
        /// reports portfolio evaluation and liquidation value as separate figures.
        /// </summary>
        public decimal PortfolioLiquidationValue { get => PortfolioEvaluation; set => PortfolioEvaluation = value; }
        public decimal BuyingPower { get; set; }
        public decimal InitialMargin { get; set; }
        public List<AlorCurrency> Currencies { get; set; } = new();
    }

    public class AlorUserOrder
    {
        public string Id { get; set; }
        public string Symbol { get; set; }
        public string Board { get; set; }
        public string Portfolio { get; set; }
        public string Comment { get; set; }
        public DateTime TransactionTime { get; set; }
        public AlorOrderType OrderType { get; set; }
        /// <summary>Limit orders: the price; market orders: the amount paid (price × lot units).</summary>
        public decimal Price { get; set; }
        public decimal QuantityUnits { get; set; }
        public decimal Quantity { get; set; }
        public decimal Filled { get; set; }
        public AlorSide Side { get; set; }
        public AlorOrderStatus Status { get; set; }
        public AlorOrderStatus OrderStatus { get => Status; set => Status = value; }
    }

    public class AlorPosition { public string Symbol { get; set; } public decimal Quantity { get; set; } public string Portfolio { get; set; } }

    public class AlorUserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public string Board { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Date { get; set; }
        public AlorSide Side { get; set; }
    }

    public class AlorExchangeInfo
    {
        public string Symbol { get; set; }
        public string Currency { get; set; }
        public decimal LotSize { get; set; }
        public decimal PriceStep { get; set; }
        public decimal MinStep { get; set; }
        public string Isin { get; set; }
        public string Board { get; set; }
        public decimal MarginBuy { get; set; }
        public decimal MarginSell { get; set; }
        public decimal PriceMax { get; set; }
        public decimal PriceMin { get; set; }
        public decimal PriceMultiplier { get; set; }
        public decimal Volatility { get; set; }
        public AlorTradingStatus TradingStatus { get; set; }
        public AlorExchange Exchange { get; set; }
        public DateTime Cancellation { get; set; }
    }

    public class AlorKline { public DateTime Time { get; set; } public decimal Open { get; set; } public decimal High { get; set; } public decimal Low { get; set; } public decimal Close { get; set; } public decimal? Volume { get; set; } }
    public class AlorKlines { public List<AlorKline> Klines { get; set; } }

    public class AlorOrderInstrument { public string Symbol { get; set; } public AlorExchange Exchange { get; set; } public string InstrumentGroup { get; set; } }
    public class AlorOrderUser { public string Portfolio { get; set; } }
    public class AlorMarketOrderRequest
    {
        public AlorOrderInstrument Instrument { get; set; }
        public AlorOrderUser User { get; set; }
        public AlorSide Side { get; set; }
        public decimal Quantity { get; set; }
        public AlorTimeInForce TimeInForce { get; set; }
        public string Comment { get; set; }
    }
    public class AlorLimitOrderRequest : AlorMarketOrderRequest { public decimal Price { get; set; } }
    public class AlorOrderResult { public string OrderNumber { get; set; } public string Message { get; set; } }

    /// <summary>A stream message: the payload and the subscription's guid.</summary>
    public class AlorStreamData<T> { public T Data { get; set; } public string Guid { get; set; } }
    public class AlorBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class AlorStreamBook { public List<AlorBookEntry> Bids { get; set; } public List<AlorBookEntry> Asks { get; set; } }
    public class AlorStreamInstrument
    {
        public string Symbol { get; set; }
        public string Board { get; set; }
        public decimal PriceMin { get; set; }
        public decimal PriceMax { get; set; }
        public decimal MarginBuy { get; set; }
        public decimal MarginSell { get; set; }
        public AlorTradingStatus TradingStatus { get; set; }
    }
    public class AlorStreamTrade { public long Id { get; set; } public string Symbol { get; set; } public string Board { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public DateTime Timestamp { get; set; } public AlorSide Side { get; set; } }
    public class AlorStreamQuote { public string Symbol { get; set; } public decimal LastPrice { get; set; } public decimal BestBid { get; set; } public decimal BestAsk { get; set; } public DateTime LastPriceTimestamp { get; set; } }
}
