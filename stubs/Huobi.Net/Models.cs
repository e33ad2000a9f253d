// Stand-in for the Huobi.Net client library (with the product's USDT/coin futures additions): enums, options and models.
using Huobi.Net.Enums;

namespace Huobi.Net.Enums
{
    public enum OrderSide { Buy, Sell }
    public enum OrderType { Limit, Market, PostOnly, LimitMaker }
    public enum TimeInForce { GoodTillCanceled }
    public enum KlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, FourHour, OneDay, OneWeek, OneMonth }
    public enum OrderState { Created, New, PartiallyFilled, Filled, PartiallyCanceled, Canceled, Pending }
    public enum OrderStatus { Closed }
    public enum SymbolState { Online, Offline }
    public enum AccountType { Spot }
    public enum OrderRole { Maker, Taker }
}

namespace Huobi.Net.Objects
{
    using CryptoExchange.Net.Objects;

    /// <summary>
    /// The clients in this stub read only ApiCredentials.Key from these options, whereas the
    /// library also applies them to addresses, logging and rate limiting.
    /// </summary>
    public class HuobiClientOptions : BaseRestClientOptions
    {
        public RestApiClientOptions UsdFuturesApiOptions { get; set; } = new();
    }

    public class HuobiSocketClientOptions : BaseSocketClientOptions { }
}

namespace Huobi.Net.Objects.Models
{
    public class HuobiSymbol
    {
        public string Name { get; set; }
        public string BaseAsset { get; set; }
        public string QuoteAsset { get; set; }
        public SymbolState State { get; set; }
        public int PricePrecision { get; set; }
        public int QuantityPrecision { get; set; }
        public decimal? MinOrderQuantity { get; set; }
        public decimal? MinLimitOrderQuantity { get; set; }
        public decimal? MinOrderValue { get; set; }
        public decimal? MaxMarketBuyOrderValue { get; set; }
    }

    public class HuobiKline
    {
        public DateTime OpenTime { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
    }

    public class HuobiAccount
    {
        public long Id { get; set; }
        public AccountType Type { get; set; }
    }

    public class HuobiBalance
    {
        public string Asset { get; set; }
        public decimal Balance { get; set; }
    }

    /// <summary>Orders carry the exchange's "type" text (e.g. "buy-limit"); the side is read from it.</summary>
    public class HuobiOrderBase
    {
        public long Id { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityFilled { get; set; }
        public DateTime CreateTime { get; set; }
        public string TypeInternal { get; set; }
        public OrderSide Side => TypeInternal != null && TypeInternal.ToLower().Contains("sell") ? OrderSide.Sell : OrderSide.Buy;
    }

    public class HuobiOpenOrder : HuobiOrderBase { }

    public class HuobiOrder : HuobiOrderBase
    {
        public OrderState State { get; set; }
        public decimal Volume { get; set; }
    }

    public class HuobiUserTrade
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public long TradeId { get; set; }
        public string Symbol { get; set; }
        public OrderSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Fee { get; set; }
        public string FeeAsset { get; set; }
        public OrderRole Role { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class HuobiOrderBookEntry
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    public class HuobiOrderBook
    {
        public IEnumerable<HuobiOrderBookEntry> Bids { get; set; }
        public IEnumerable<HuobiOrderBookEntry> Asks { get; set; }
    }

    public class HuobiSymbolTicker
    {
        public string Symbol { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal HighPrice { get; set; }
        public decimal LowPrice { get; set; }
        public decimal ClosePrice { get; set; }
        public decimal Volume { get; set; }
        public decimal? BestBidPrice { get; set; }
        public decimal? BestAskPrice { get; set; }
    }

    public class HuobiSymbolTradeDetails
    {
        public long TradeId { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public OrderSide Side { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class HuobiSymbolTrade
    {
        public IEnumerable<HuobiSymbolTradeDetails> Details { get; set; }
    }
}

namespace Huobi.Net.Objects.Models.Socket
{
    public class HuobiOrderUpdate
    {
        public long OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityRemaining { get; set; }
        public string TypeInternal { get; set; }
        public OrderState Status { get; set; }
        public OrderSide Side => TypeInternal != null && TypeInternal.ToLower().Contains("sell") ? OrderSide.Sell : OrderSide.Buy;
    }

    public class HuobiSubmittedOrderUpdate : HuobiOrderUpdate
    {
        public DateTime CreateTime { get; set; }
    }

    public class HuobiCanceledOrderUpdate : HuobiOrderUpdate
    {
        public DateTime? UpdateTime { get; set; }
    }

    public class HuobiMatchedOrderUpdate : HuobiOrderUpdate
    {
        public long TradeId { get; set; }
        public decimal TradePrice { get; set; }
        public decimal TradeQuantity { get; set; }
        public DateTime TradeTime { get; set; }
        public bool IsTaker { get; set; }
    }

    public class HuobiAccountUpdate
    {
        public string Asset { get; set; }
        public decimal Available { get; set; }
        public decimal Balance { get; set; }
    }
}

namespace CryptoCon.Huobi.Huobi.Net.Objects.Models
{
    // the futures (linear/coin swap) API speaks in the exchange's own snake_case fields

    public class HuobiContractInfo
    {
        public string Symbol { get; set; }
        public string Contract_code { get; set; }
        public decimal? Contract_size { get; set; }
        public decimal? Price_tick { get; set; }
    }

    public class HuobiFuturesBalance
    {
        public string symbol { get; set; }
        public string margin_asset { get; set; }
        public decimal margin_balance { get; set; }
        public decimal margin_available { get; set; }
    }

    public class HuobiFuturesOrder
    {
        public long order_id { get; set; }
        public string order_id_str { get; set; }
        public long query_id { get; set; }
        public long? client_order_id { get; set; }
        public string contract_code { get; set; }
        public string direction { get; set; }
        public decimal price { get; set; }
        public decimal volume { get; set; }
        public decimal trade_volume { get; set; }
        public int status { get; set; }
        public long created_at { get; set; }
        public DateTime create_date { get; set; }
    }

    public class HuobiFuturesOrderPage
    {
        public List<HuobiFuturesOrder> Orders { get; set; } = new();
    }

    public class HuobiFuturesUserTrade
    {
        public string Id { get; set; }
        public string match_id { get; set; }
        public long order_id { get; set; }
        public string contract_code { get; set; }
        public string direction { get; set; }
        public string role { get; set; }
        public decimal trade_price { get; set; }
        public decimal trade_volume { get; set; }
        public decimal trade_fee { get; set; }
        public string fee_asset { get; set; }
        public DateTime create_date { get; set; }
    }

    public class HuobiFuturesPosition
    {
        public string symbol { get; set; }
        public string contract_code { get; set; }
        public string direction { get; set; }
        public decimal volume { get; set; }
        public decimal available { get; set; }
    }

    public class HuobiFuturesTrade
    {
        public string id { get; set; }
        public decimal trade_price { get; set; }
        public decimal trade_volume { get; set; }
        public string role { get; set; }
    }

    /// <summary>A push of the futures order channel: the order's state (3 submitted, 4 part filled, 5 part filled then cancelled, 6 filled, 7 cancelled) and the fills of this push.</summary>
    public class HuobiOrderUpdateUsdFutures : HuobiFuturesOrder
    {
        public long ts { get; set; }
        public long canceled_at { get; set; }
        public List<HuobiFuturesTrade> trade { get; set; } = new();
    }

    public class HuobiPositionFuturesUpdate : HuobiFuturesPosition { }
}
