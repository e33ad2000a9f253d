// Stand-in for the Mexc client library: its options, enums and the models the connector reads.
using CryptoExchange.Net.Objects;
using Mexc.Mexc.Net.Enums;

namespace Mexc.Mexc.Net.Enums
{
    /// <summary>Side of an order or deal; a futures deal bought by its taker comes as PlusBuyMinusDealOpen.</summary>
    public enum MexcDirection { Buy, Sell, PlusBuyMinusDealOpen }
    /// <summary>LimitMaker: a limit order that the exchange refuses when it would match at once (post-only).</summary>
    public enum MexcOrderType { Limit, LimitMaker }
    public enum MexcOrderStatus { New, Filled, PartiallyFilled, Canceled, PartiallyCanceled }
    public enum MexcKlineInterval { OneMinutes, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHours, OneDay, OneMonth }
}

namespace Mexc.Net.Mexc.Mexc.Net.Objects
{
    public class MexcApiClientOptions : RestApiClientOptions { }

    public class MexcClientOptions : BaseRestClientOptions
    {
        public MexcApiClientOptions SpotApiOptions { get; set; } = new();
        public MexcApiClientOptions FutureApiOptions { get; set; } = new();
    }

    public class MexcSocketClientOptions : BaseSocketClientOptions { }
}

namespace Mexc.Mexc.Net.Objects.Models.Spot
{
    public class MexcSymbol
    {
        public string Symbol { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public int BaseAssetPrecision { get; set; }
        public int QuotePrecision { get; set; }
        public bool IsSpotTradingAllowed { get; set; }
    }

    public class MexcExchangeInfo { public IEnumerable<MexcSymbol> Symbols { get; set; } }

    public class MexcSpotKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

    public class MexcAccountBalance
    {
        public string Asset { get; set; }
        public decimal Free { get; set; }
        public decimal Locked { get; set; }
    }

    public class MexcAccountInformation { public IEnumerable<MexcAccountBalance> Balances { get; set; } = new List<MexcAccountBalance>(); }

    public class MexcOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public decimal Price { get; set; }
        public decimal OriginalQuantity { get; set; }
        public decimal ExecutedQuantity { get; set; }
        public MexcOrderStatus Status { get; set; }
        public MexcDirection Side { get; set; }
        public DateTime Time { get; set; }
    }

    public class MexcPlaceOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
    }

    public class MexcCancelOrder
    {
        public string Symbol { get; set; }
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
    }

    public class MexcDeal
    {
        public string Symbol { get; set; }
        public string Id { get; set; }
        public string OrderId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public bool IsBuyer { get; set; }
        public bool IsMaker { get; set; }
        public DateTime Time { get; set; }
    }

    public class MexcWithdrawId { public string Id { get; set; } }

    public class MexcWithdrawal
    {
        public string Id { get; set; }
        public string Asset { get; set; }
        public string Network { get; set; }
        public string Address { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// Unlike the library's deposit model, which carries the details of each deposit, this stub's
    /// class has no properties.
    /// </summary>
    public class MexcDeposit { }

    public class MexcDepositAddress
    {
        public string Asset { get; set; }
        public string Network { get; set; }
        public string Address { get; set; }
    }

    public class MexcUserAssetNetwork
    {
        public string Network { get; set; }
        public bool DepositEnabled { get; set; }
        public bool WithdrawEnabled { get; set; }
        public decimal WithdrawMin { get; set; }
        public decimal WithdrawFee { get; set; }
    }

    public class MexcUserAsset
    {
        public string Asset { get; set; }
        public IEnumerable<MexcUserAssetNetwork> Networks { get; set; }
    }

    public class MexcListenKey { public string ListenKey { get; set; } }

    public class MexcOrderUpdate
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public MexcDirection Direction { get; set; }
        public MexcOrderStatus OrderStatus { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal RemainQuantity { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class MexcOrderUpdateStream
    {
        public string Symbol { get; set; }
        public DateTime UpdateTime { get; set; }
        public MexcOrderUpdate OrderUpdate { get; set; }
    }

    public class MexcDealUpdate
    {
        public string TradeId { get; set; }
        public string OrderId { get; set; }
        public MexcDirection Direction { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>1 = maker, 0 = taker.</summary>
        public int MakerOrTaker { get; set; }
        public DateTime DealTime { get; set; }
    }

    public class MexcDealsUpdateStream
    {
        public string Symbol { get; set; }
        public DateTime UpdateTime { get; set; }
        public MexcDealUpdate DealUpdate { get; set; }
    }

    public class MexcAccountUpdate
    {
        public string Asset { get; set; }
        public decimal FreeBalance { get; set; }
        public decimal FrozenBalance { get; set; }
    }

    public class MexcAccountUpdateStream { public MexcAccountUpdate AccountUpdate { get; set; } }
}

namespace Mexc.Net.Objects.Models.Spot
{
    public class MexcDealData
    {
        public decimal Price { get; set; }
        public decimal Volume { get; set; }
        /// <summary>Taker side: 1 = buy, 2 = sell.</summary>
        public int TradeType { get; set; }
        public DateTime Time { get; set; }
    }

    public class MexcDealsData { public IEnumerable<MexcDealData> Deals { get; set; } }
}

namespace Mexc.Net.Objects.Models.Spot.Socket
{
    /// <summary>One push of a spot stream: channel, symbol, send time and the data.</summary>
    public class MexcStreamUpdate<T>
    {
        public string Channel { get; set; }
        public string Symbol { get; set; }
        public DateTime EventTime { get; set; }
        public T Data { get; set; }
    }

    public class MexcDepthEntry
    {
        public decimal Price { get; set; }
        public decimal Volume { get; set; }
    }

    public class MexcPartialDepth
    {
        public IEnumerable<MexcDepthEntry> Asks { get; set; }
        public IEnumerable<MexcDepthEntry> Bids { get; set; }
    }
}

namespace Mexc.Mexc.Net.Objects.Models.Futures
{
    public class MexcFutureContract
    {
        public string Symbol { get; set; }
        public string BaseCoin { get; set; }
        public string QuoteCoin { get; set; }
        public int PriceScale { get; set; }
        public decimal PriceUnit { get; set; }
        public int AmountScale { get; set; }
    }

    public class MexcFutureExchangeInfo { public IEnumerable<MexcFutureContract> Data { get; set; } }
}

namespace Mexc.Net.Objects.Models.Futures
{
    /// <summary>One push of a futures stream: channel, symbol, time and the data.</summary>
    public class MexcFutureStreamUpdate<T>
    {
        public string Channel { get; set; }
        public string Symbol { get; set; }
        public DateTime Time { get; set; }
        public T Data { get; set; }
    }

    public class MexcFutureTrade
    {
        public decimal Price { get; set; }
        public decimal Volume { get; set; }
        public MexcDirection Direction { get; set; }
        public DateTime Time { get; set; }
    }

    public class MexcFutureDepthEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    public class MexcFutureDepth
    {
        public IEnumerable<MexcFutureDepthEntry> Asks { get; set; }
        public IEnumerable<MexcFutureDepthEntry> Bids { get; set; }
    }

    public class MexcFundingRate
    {
        public string Symbol { get; set; }
        public decimal Funding { get; set; }
    }

    public class MexcFundingUpdate
    {
        public string Channel { get; set; }
        public MexcFundingRate Funding { get; set; }
    }
}
