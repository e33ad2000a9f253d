// Stand-in for the Invia.Net broker client library (the Alor.Net surface under the Invia names): options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;

namespace Invia.Net.Objects
{
    public class InviaClientOptions : BaseRestClientOptions { }
    public class InviaSocketClientOptions : BaseSocketClientOptions { }
}

namespace Invia.Net.Enums
{
    public enum InviaOrderStatus { New, PartiallyFilled, Filled, Cancelled, Rejected }
    public enum InviaExchange { Default, InnerMarket, MCX, Binance }
    public enum InviaSide { Buy, Sell }
    public enum InviaOrderType { Limit, Market }
    public enum InviaTimeInForce { GoodTillCancelled, PostOnly, ImmediateOrCancel }
    public enum InviaKlineInterval { OneMinute, OneHour, OneDay, OneWeek, OneMonth }
    public enum InviaTradingStatus { Unknown, Enabled, Break, TradingNormal = Enabled, Trading = Enabled }
}

namespace Invia.Net.Objects.Models.Rest
{
    using Invia.Net.Enums;


    public class InviaToken { public string Token { get; set; } }

    public class InviaCurrency { public string Currency { get; set; } public decimal Quantity { get; set; } }
    public class InviaBalance
    {
        public decimal PortfolioEvaluation { get; set; }
        public decimal PortfolioLiquidationValue { get => PortfolioEvaluation; set => PortfolioEvaluation = value; }
        public decimal BuyingPower { get; set; }
        public decimal InitialMargin { get; set; }
        public List<InviaCurrency> Currencies { get; set; } = new();
    }

    public class InviaUserOrder
    {
        public string Id { get; set; }
        public string Symbol { get; set; }
        public string Board { get; set; }
        public string Portfolio { get; set; }
        public string Comment { get; set; }
        public DateTime TransactionTime { get; set; }
        public InviaOrderType OrderType { get; set; }
        /// <summary>Limit orders: the price; market orders: the amount paid (price × lot units).</summary>
        public decimal Price { get; set; }
        public decimal QuantityUnits { get; set; }
        public decimal Quantity { get; set; }
        public decimal Filled { get; set; }
        public InviaSide Side { get; set; }
        public InviaOrderStatus Status { get; set; }
        public InviaOrderStatus OrderStatus { get => Status; set => Status = value; }
    }

    public class InviaPosition { public string Symbol { get; set; } public decimal Quantity { get; set; } public string Portfolio { get; set; } }

    public class InviaUserTrade
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public string Board { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Date { get; set; }
        public InviaSide Side { get; set; }
    }

    public class InviaExchangeInfo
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
        public InviaTradingStatus TradingStatus { get; set; }
        public InviaExchange Exchange { get; set; }
        public DateTime Cancellation { get; set; }
    }

    public class InviaKline { public DateTime Time { get; set; } public decimal Open { get; set; } public decimal High { get; set; } public decimal Low { get; set; } public decimal Close { get; set; } public decimal? Volume { get; set; } }
    public class InviaKlines { public List<InviaKline> Klines { get; set; } }

    public class InviaOrderInstrument { public string Symbol { get; set; } public InviaExchange Exchange { get; set; } public string InstrumentGroup { get; set; } }
    public class InviaOrderUser { public string Portfolio { get; set; } }
    public class InviaMarketOrderRequest
    {
        public InviaOrderInstrument Instrument { get; set; }
        public InviaOrderUser User { get; set; }
        public InviaSide Side { get; set; }
        public decimal Quantity { get; set; }
        public InviaTimeInForce TimeInForce { get; set; }
        public string Comment { get; set; }
    }
    public class InviaLimitOrderRequest : InviaMarketOrderRequest { public decimal Price { get; set; } }
    public class InviaOrderResult { public string OrderNumber { get; set; } public string Message { get; set; } }

}

namespace Invia.Net.Objects.Models.Socket
{
    using Invia.Net.Enums;
    using Invia.Net.Objects.Models.Rest;

    /// <summary>A stream message: the payload and the subscription's guid.</summary>
    public class InviaStreamData<T> { public T Data { get; set; } public string Guid { get; set; } }
    public class InviaBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class InviaStreamBook { public List<InviaBookEntry> Bids { get; set; } public List<InviaBookEntry> Asks { get; set; } }
    public class InviaStreamInstrument
    {
        public string Symbol { get; set; }
        public string Board { get; set; }
        public decimal? PriceMin { get; set; }
        public decimal? PriceMax { get; set; }
        public decimal? MarginBuy { get; set; }
        public decimal? MarginSell { get; set; }
        public InviaTradingStatus TradingStatus { get; set; }
    }
    public class InviaStreamTrade { public long Id { get; set; } public string Symbol { get; set; } public string Board { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public DateTime Timestamp { get; set; } public InviaSide Side { get; set; } }
    public class InviaStreamQuote { public string Symbol { get; set; } public decimal LastPrice { get; set; } public decimal? BestBid { get; set; } public decimal? BestAsk { get; set; } public DateTime LastPriceTimestamp { get; set; } }
}
