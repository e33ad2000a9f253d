// Stand-in for the Binance.Net client library: enums, options and the models its callers read.
using Binance.Net.Enums;
using Binance.Net.Interfaces;
using Binance.Net.Objects.Models.Spot;

namespace Binance.Net.Enums
{
    public enum OrderSide { Buy, Sell }
    /// <summary>
    /// Only four order types exist here; the real enum also has stop-loss and take-profit kinds.
    /// </summary>
    public enum OrderType { Limit, Market, StopLimit, LimitMaker }
    public enum TimeInForce { GoodTillCanceled, ImmediateOrCancel, FillOrKill, GoodTillCrossing }
    /// <summary>
    /// The real enum also has further states such as Expired.
    /// </summary>
    public enum OrderStatus { New, PartiallyFilled, Filled, Canceled, Rejected }
    public enum ExecutionType { New, Canceled, Rejected, Trade }
    public enum PositionSide { Both, Long, Short }
    /// <summary>Value = length in seconds.</summary>
    public enum KlineInterval { OneSecond = 1, OneMinute = 60, FiveMinutes = 300, FifteenMinutes = 900, ThirtyMinutes = 1800, OneHour = 3600, TwoHour = 7200 }
}

namespace Binance.Net.Objects
{
    public class BinanceApiClientOptions : CryptoExchange.Net.Objects.RestApiClientOptions { }
    public class BinanceClientOptions : CryptoExchange.Net.Objects.BaseRestClientOptions
    {
        public BinanceApiClientOptions SpotApiOptions { get; set; } = new();
        public BinanceApiClientOptions UsdFuturesApiOptions { get; set; } = new();
        public BinanceApiClientOptions CoinFuturesApiOptions { get; set; } = new();
    }
    public class BinanceSocketClientOptions : CryptoExchange.Net.Objects.BaseSocketClientOptions { }
}

namespace Binance.Net.Interfaces
{
    public interface IBinanceOrderBook
    {
        string Symbol { get; }
        long LastUpdateId { get; }
        IEnumerable<BinanceOrderBookEntry> Bids { get; }
        IEnumerable<BinanceOrderBookEntry> Asks { get; }
    }
    public interface IBinanceEventOrderBook : IBinanceOrderBook
    {
        long? FirstUpdateId { get; }
        DateTime EventTime { get; }
    }
    public interface IBinanceFuturesEventOrderBook : IBinanceEventOrderBook
    {
        long LastUpdateIdStream { get; }
    }
}

namespace Binance.Net.Objects.Models.Spot
{
    public class BinanceOrderBookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }
}

namespace Binance.Net.Objects.Models
{
    using Binance.Net.Objects.Models.Spot;

    public class BinanceSymbolPriceFilter { public decimal TickSize { get; set; } }
    public class BinanceSymbolLotSizeFilter
    {
        public decimal StepSize { get; set; }
        public decimal MinQuantity { get; set; }
        public decimal MaxQuantity { get; set; }
    }

    public class BinanceSymbol
    {
        public string Name { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public decimal ContractSize { get; set; }
        public BinanceSymbolPriceFilter PriceFilter { get; set; }
        public BinanceSymbolLotSizeFilter LotSizeFilter { get; set; }
    }

    public class BinanceExchangeInfo
    {
        public DateTime ServerTime { get; set; }
        public IEnumerable<BinanceSymbol> Symbols { get; set; }
    }

    public class BinanceKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

    public class BinanceOrder
    {
        public long Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public OrderStatus Status { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal AveragePrice { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class BinanceTrade
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuoteQuantity { get; set; }
        public bool IsBuyer { get; set; }
        public bool IsMaker { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class BinanceBalance
    {
        public string Asset { get; set; }
        public decimal Available { get; set; }
        public decimal Locked { get; set; }
        public decimal Total => Available + Locked;
    }

    public class BinanceAccountInfo { public IEnumerable<BinanceBalance> Balances { get; set; } }

    public class BinancePosition
    {
        public string Symbol { get; set; }
        /// <summary>Signed: short below zero.</summary>
        public decimal Quantity { get; set; }
        public decimal EntryPrice { get; set; }
        public DateTime UpdateTime { get; set; }
    }


    public class BinanceOrderBook : IBinanceFuturesEventOrderBook
    {
        public string Symbol { get; set; }
        public long LastUpdateId { get; set; }
        public long? FirstUpdateId { get; set; }
        public long LastUpdateIdStream { get; set; }
        public DateTime EventTime { get; set; }
        public IEnumerable<BinanceOrderBookEntry> Bids { get; set; }
        public IEnumerable<BinanceOrderBookEntry> Asks { get; set; }
    }
}

namespace Binance.Net.Objects.Models.Spot.Socket
{
    /// <summary>
    /// An event that does not set EventTime carries its construction time, as the futures account
    /// updates do, whereas the real library reads it from each message.
    /// </summary>
    public class BinanceStreamEvent
    {
        public DateTime EventTime { get; set; } = DateTime.UtcNow;
    }

    public class BinanceStreamTick : BinanceStreamEvent
    {
        public string Symbol { get; set; }
        public decimal LastPrice { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal Volume { get; set; }
        public DateTime OpenTime { get; set; }
        public DateTime CloseTime { get; set; }
    }

    public class BinanceStreamBookPrice
    {
        public string Symbol { get; set; }
        public decimal BestBidPrice { get; set; }
        public decimal BestBidQuantity { get; set; }
        public decimal BestAskPrice { get; set; }
        public decimal BestAskQuantity { get; set; }
    }

    public class BinanceStreamTrade : BinanceStreamEvent
    {
        public long Id { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public bool BuyerIsMaker { get; set; }
        public DateTime TradeTime { get; set; }
    }

    public class BinanceStreamOrderUpdate : BinanceStreamEvent
    {
        public long Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public OrderStatus Status { get; set; }
        public ExecutionType ExecutionType { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal QuoteQuantityFilled { get; set; }
        public decimal LastPriceFilled { get; set; }
        public decimal LastQuantityFilled { get; set; }
        public long TradeId { get; set; }
        public bool BuyerIsMaker { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class BinanceStreamBalance
    {
        public string Asset { get; set; }
        public decimal Available { get; set; }
        public decimal Locked { get; set; }
        public decimal Total => Available + Locked;
    }

    public class BinanceStreamPositionsUpdate : BinanceStreamEvent
    {
        public IEnumerable<BinanceStreamBalance> Balances { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    public class BinanceStreamBalanceUpdate : BinanceStreamEvent
    {
        public string Asset { get; set; }
        public decimal BalanceDelta { get; set; }
    }

    /// <summary>
    /// This carries no list data here, unlike the real type.
    /// </summary>
    public class BinanceStreamOrderList : BinanceStreamEvent { }
}

namespace Binance.Net.Objects.Models.Futures.Socket
{
    using Binance.Net.Objects.Models.Spot.Socket;

    public class BinanceFuturesUsdtStreamMarkPrice : BinanceStreamEvent
    {
        public string Symbol { get; set; }
        public decimal MarkPrice { get; set; }
        public decimal? FundingRate { get; set; }
        public DateTime NextFundingTime { get; set; }
    }

    /// <summary>
    /// This derives from BinanceStreamTrade here. In the real library it is its own type with an
    /// aggregate id and first and last trade ids.
    /// </summary>
    public class BinanceStreamAggregatedTrade : BinanceStreamTrade { }

    public class BinanceFuturesStreamOrderUpdateData
    {
        public string Symbol { get; set; }
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public OrderSide Side { get; set; }
        public OrderType Type { get; set; }
        public OrderStatus Status { get; set; }
        public ExecutionType ExecutionType { get; set; }
        public decimal Price { get; set; }
        public decimal AveragePrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal AccumulatedQuantityOfFilledTrades { get; set; }
        public decimal PriceLastFilledTrade { get; set; }
        public decimal QuantityOfLastFilledTrade { get; set; }
        public long TradeId { get; set; }
        public bool BuyerIsMaker { get; set; }
        public PositionSide PositionSide { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public class BinanceFuturesStreamOrderUpdate : BinanceStreamEvent
    {
        public BinanceFuturesStreamOrderUpdateData UpdateData { get; set; }
    }

    public class BinanceFuturesStreamBalance
    {
        public string Asset { get; set; }
        public decimal WalletBalance { get; set; }
        public decimal CrossWalletBalance { get; set; }
    }

    public class BinanceFuturesStreamPosition
    {
        public string Symbol { get; set; }
        public decimal Quantity { get; set; }
        public decimal EntryPrice { get; set; }
        public decimal RealizedPnl { get; set; }
        public PositionSide PositionSide { get; set; }
    }

    public class BinanceFuturesStreamAccountUpdateData
    {
        public string Reason { get; set; }
        public IEnumerable<BinanceFuturesStreamBalance> Balances { get; set; } = new List<BinanceFuturesStreamBalance>();
        public IEnumerable<BinanceFuturesStreamPosition> Positions { get; set; } = new List<BinanceFuturesStreamPosition>();
    }

    public class BinanceFuturesStreamAccountUpdate : BinanceStreamEvent
    {
        public BinanceFuturesStreamAccountUpdateData UpdateData { get; set; }
    }

    /// <summary>
    /// Both carry only an event time here; the real types hold leverage and margin-call details.
    /// </summary>
    public class BinanceFuturesStreamConfigUpdate : BinanceStreamEvent { }
    public class BinanceFuturesStreamMarginUpdate : BinanceStreamEvent { }
}
