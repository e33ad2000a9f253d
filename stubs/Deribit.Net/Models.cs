// Stand-in for the Deribit client library (Deribit.Deribit.Net): enums, options and models.
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects.Trade;

namespace Deribit.Deribit.Net.Enums
{
    public enum DeribitCurrency { BTC, ETH, SOL, USDC, Any }
    public enum DeribitInstrumentType { Future, Option, Any }
    public enum DeribitOrderType { Any }
    public enum DeribitDirection { buy, sell }
    /// <summary>
    /// Deribit also reports rejected and untriggered order states, which this stub lacks.
    /// </summary>
    public enum DeribitOrderState { open, filled, cancelled }
    public enum DeribitLiquidity { M, T }
    public enum DeribitKlinePeriod { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, OneDay, OneMonth }
    /// <summary>
    /// Only the 100 ms interval exists here, and the subscribe methods of DeribitSocketClient
    /// ignore it; Deribit also offers raw and agg2 intervals.
    /// </summary>
    public enum IntervalUpdate { Interval100Ms }
}

namespace Deribit.Deribit.Net
{
    public class DeribitClientOptions : BaseRestClientOptions { }
    public class DeribitSocketClientOptions : BaseSocketClientOptions { }
}

namespace Deribit.Deribit.Net.Ojects
{
    public class DeribitHeartBeat
    {
        public string Type { get; set; }
    }
}

namespace Deribit.Deribit.Net.Ojects.Core
{
    public class DeribitApiCredentials : ApiCredentials
    {
        public DeribitApiCredentials(string key, string secret) : base(key, secret) { }
    }

    public class DeribitAccessToken
    {
        public string AccessToken { get; set; }
    }
}

namespace Deribit.Deribit.Net.Ojects.Market
{
    public class DeribitInstrument
    {
        public string InstrumentName { get; set; }
        public DeribitInstrumentType Kind { get; set; }
        public bool IsActive { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal? MinTradeAmount { get; set; }
        public decimal? TickSize { get; set; }
        public DateTime? CreationTimestamp { get; set; }
        public DateTime? ExpirationTimestamp { get; set; }
    }

    /// <summary>Candles as columns, one entry per candle in each list.</summary>
    public class DeribitKline
    {
        public List<DateTime> OpenTime { get; set; } = new();
        public List<decimal> Open { get; set; } = new();
        public List<decimal> High { get; set; } = new();
        public List<decimal> Low { get; set; } = new();
        public List<decimal> Close { get; set; } = new();
        public List<decimal> Volume { get; set; } = new();
    }
}

namespace Deribit.Deribit.Net.Ojects.Trade
{
    public class DeribitOrder
    {
        public string OrderId { get; set; }
        public string Label { get; set; }
        public string InstrumentName { get; set; }
        public DeribitDirection Direction { get; set; }
        public DeribitOrderState OrderState { get; set; }
        public decimal? Price { get; set; }
        public decimal? AveragePrice { get; set; }
        public decimal Amount { get; set; }
        public decimal FilledAmount { get; set; }
        public DateTime CreationTimestamp { get; set; }
        public DateTime? LastUpdateTimestamp { get; set; }
    }

    public class DeribitOpenOrders : DeribitOrder { }
    public class DeribitHistoryOrder : DeribitOrder { }

    public class DeribitPlaceOrder
    {
        public DeribitOrder Order { get; set; }
    }

    public class DeribitCancelOrder : DeribitOrder { }

    public class DeribitUserTrade
    {
        public string TradeId { get; set; }
        public string OrderId { get; set; }
        public string InstrumentName { get; set; }
        public DeribitDirection Direction { get; set; }
        public DeribitOrderState State { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public DeribitLiquidity Liquidity { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class DeribitUserTrades
    {
        public List<DeribitUserTrade> Trades { get; set; } = new();
    }
}

namespace Deribit.Deribit.Net.Ojects.Wallet
{
    public class DeribitDepositItem
    {
        public string Currency { get; set; }
        public decimal Amount { get; set; }
    }

    public class DeribitDeposit
    {
        public List<DeribitDepositItem> Data { get; set; } = new();
    }
}

namespace Deribit.Deribit.Net.Ojects.SocketReponses.Public
{
    public class DeribitTickerStats
    {
        public decimal? High { get; set; }
        public decimal? Low { get; set; }
        public decimal? Volume { get; set; }
    }

    public class DeribitSocketTicker
    {
        public string InstrumentName { get; set; }
        public DateTime Timestamp { get; set; }
        public string State { get; set; }
        public decimal? LastPrice { get; set; }
        public decimal? MarkPrice { get; set; }
        public decimal? IndexPrice { get; set; }
        public decimal? EstimatedDeliveryPrice { get; set; }
        public decimal? SettlementPrice { get; set; }
        public decimal? OpenInterest { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestBidAmount { get; set; }
        public decimal? BestAskPrice { get; set; }
        public decimal? BestAskAmount { get; set; }
        public decimal? MaxPrice { get; set; }
        public decimal? MinPrice { get; set; }
        public DeribitTickerStats Stats { get; set; }
    }

    public class DeribitSocketTrade
    {
        public string TradeId { get; set; }
        public long TradeSeq { get; set; }
        public string InstrumentName { get; set; }
        public DeribitDirection Direction { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public decimal? IndexPrice { get; set; }
        public decimal? MarkPrice { get; set; }
        public int TickDirection { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class DeribitBookLevel
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>"snapshot" first, then "change" with the changed levels (quantity 0 = level gone).</summary>
    public class DeribitSocketOrderBook
    {
        public string InstrumentName { get; set; }
        public string Type { get; set; }
        public long ChangeId { get; set; }
        public long? PrevChangeId { get; set; }
        public DateTime Timestamp { get; set; }
        public List<DeribitBookLevel> Bids { get; set; } = new();
        public List<DeribitBookLevel> Asks { get; set; } = new();
    }
}

namespace Deribit.Deribit.Net.Ojects.SocketReponses.Private
{
    public class DeribitSocketUserPortfolio
    {
        public string Currency { get; set; }
        public decimal Balance { get; set; }
        public decimal AvailableFunds { get; set; }
    }

    public class DeribitPosition
    {
        public string InstrumentName { get; set; }
        /// <summary>Signed: long above zero, short below.</summary>
        public decimal Size { get; set; }
    }

    public class ChangeData
    {
        public List<DeribitOrder> Orders { get; set; } = new();
        public List<DeribitUserTrade> Trades { get; set; } = new();
        public List<DeribitPosition> Positions { get; set; } = new();
    }
}
