// Stand-in for the Commex.Net client library: options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;

namespace Commex.Net.Objects
{
    public class CommexClientOptions : BaseRestClientOptions { }
    public class CommexSocketClientOptions : BaseSocketClientOptions { }
}

namespace Commex.Net.Enums
{
    public enum CommexKlineInterval { Min1, Min3, Min5, Min15, Min30, Hour1, Hour2, Hour4, Day1, Week1, Month1 }
    public enum CommexOrderSide { Buy, Sell, BUY = Buy, SELL = Sell }
    public enum CommexSpotOrderType { Limit, Market, LimitMaker }
    public enum CommexFuturesOrderType { Limit, Market, MARKET = Market }
    public enum CommexTimeInForce { GoodTillCanceled, ImmediateOrCancel, FillOrKill, GoodTillCrossing }
    public enum CommexOrderStatus { New, PartiallyFilled, Filled, Canceled, Rejected, Expired }
    public enum SymbolStatus { Trading, Break }
}

namespace Commex.Net.Interfaces
{
    /// <summary>What both REST APIs offer.</summary>
    public interface ICommexRestApi { }
}

namespace Commex.Net.Interfaces.Clients.SpotApi
{
    public interface ICommexRestClientSpotApi : Commex.Net.Interfaces.ICommexRestApi { }
}

namespace Commex.Net.Interfaces.Clients.FutureApi
{
    public interface ICommexRestClientFutureApi : Commex.Net.Interfaces.ICommexRestApi { }
}

namespace Commex.Net.Objects.Models
{
    using Commex.Net.Enums;

    public class CommexLotSizeFilter { public decimal? MinQuantity { get; set; } public decimal? MaxQuantity { get; set; } }
    public class CommexPriceFilter { public decimal? TickSize { get; set; } }
    public class CommexSymbol
    {
        public string Name { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public SymbolStatus Status { get; set; }
        public CommexLotSizeFilter LotSizeFilter { get; set; }
        public CommexPriceFilter PriceFilter { get; set; }
    }
    public class CommexExchangeInfo { public IEnumerable<CommexSymbol> Symbols { get; set; } }

    public class CommexLibKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

    public class CommexSpotUserTrade
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public long? OrderListId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuoteQuantity { get; set; }
        public decimal Fee { get; set; }
        public DateTime Timestamp { get; set; }
        public bool IsBuyer { get; set; }
        public bool IsMaker { get; set; }
        public bool IsBestMatch { get; set; }
    }

    public class CommexLibOrder
    {
        public long Id { get; set; }
        public string Symbol { get; set; }
        public string ClientOrderId { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal QuantityRemaining => Quantity - QuantityFilled;
        public CommexOrderSide Side { get; set; }
        public CommexOrderStatus Status { get; set; }
    }

    public class CommexPlacedOrder { public long Id { get; set; } public string Symbol { get; set; } public string ClientOrderId { get; set; } }

    public class CommexSpotBalance { public string Asset { get; set; } public decimal Available { get; set; } public decimal Locked { get; set; } public decimal Total => Available + Locked; }
    public class CommexSpotAccount { public IEnumerable<CommexSpotBalance> Balances { get; set; } }
}

namespace Commex.Net.Objects.Models.Futures
{
    using Commex.Net.Enums;

    public class CommexFuturesUserTrade
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal? QuoteQuantity { get; set; }
        public decimal Fee { get; set; }
        public DateTime Timestamp { get; set; }
        public bool Buyer { get; set; }
        public bool Maker { get; set; }
        public CommexOrderSide Side { get; set; }
    }

    public class CommexFuturesAsset { public string Asset { get; set; } public decimal AvailableBalance { get; set; } public decimal WalletBalance { get; set; } }
    public class CommexFuturesAccount { public IEnumerable<CommexFuturesAsset> Assets { get; set; } }
    public class CommexFuturesPosition { public string Symbol { get; set; } public decimal Quantity { get; set; } }
}

namespace Commex.Net.Objects.Models.Socket
{
    using Commex.Net.Enums;

    public class CommexBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class CommexStreamBook { public string Symbol { get; set; } public IEnumerable<CommexBookEntry> Bids { get; set; } public IEnumerable<CommexBookEntry> Asks { get; set; } }
    public class CommexStreamTrade { public string Symbol { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public DateTime TradeTime { get; set; } public bool BuyerIsMaker { get; set; } }
}

namespace Commex.Net.Models.Socket
{
    using Commex.Net.Enums;

    public class CommexStreamOrder
    {
        public long Id { get; set; }
        public string Symbol { get; set; }
        public string ClientOrderId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public decimal LastPriceFilled { get; set; }
        public decimal LastQuantityFilled { get; set; }
        public long TradeId { get; set; }
        public DateTime UpdateTime { get; set; }
        public bool BuyerIsMaker { get; set; }
        public CommexOrderSide Side { get; set; }
        public CommexOrderStatus Status { get; set; }
    }

    public class CommexStreamBalance { public string Asset { get; set; } public decimal Available { get; set; } public decimal Locked { get; set; } }
    public class CommexStreamAccount { public IEnumerable<CommexStreamBalance> Balances { get; set; } }

    public class CommexFuturesStreamBalance { public string Asset { get; set; } public decimal WalletBalance { get; set; } public decimal CrossWalletBalance { get; set; } }
    public class CommexFuturesStreamPosition { public string Symbol { get; set; } public decimal Quantity { get; set; } }
    public class CommexFuturesAccountData { public IEnumerable<CommexFuturesStreamBalance> Balances { get; set; } public IEnumerable<CommexFuturesStreamPosition> Positions { get; set; } }
    public class CommexFuturesAccountUpdate { public CommexFuturesAccountData UpdateData { get; set; } }

    public class CommexFuturesStreamOrder
    {
        public long OrderId { get; set; }
        public string Symbol { get; set; }
        public string ClientOrderId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal AccumulatedQuantityOfFilledTrades { get; set; }
        public decimal PriceLastFilledTrade { get; set; }
        public decimal QuantityOfLastFilledTrade { get; set; }
        public long TradeId { get; set; }
        public DateTime UpdateTime { get; set; }
        public bool BuyerIsMaker { get; set; }
        public CommexOrderSide Side { get; set; }
        public CommexOrderStatus Status { get; set; }
    }
    public class CommexFuturesOrderUpdate { public CommexFuturesStreamOrder UpdateData { get; set; } }
}
