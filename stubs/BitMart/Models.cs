// Stand-in for the BitMart client library (BitMart.BitMart.Net with its CryptoCon.BitMart parts): options, enums and the models the connector reads.
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;

namespace BitMart.BitMart.Net.Objects
{
    public class BitMartApiCredentials : ApiCredentials
    {
        public BitMartApiCredentials(string key, string secret, string memo) : base(key, secret) { Memo = memo; }
        public string Memo { get; }
    }
    public class BitMartClientOptions : BaseRestClientOptions { public BitMartApiClientOptions SpotApiOptions { get; set; } = new(); }
    public class BitMartApiClientOptions : RestApiClientOptions { }
    public class BitMartSocketClientOptions : BaseSocketClientOptions { }
}

namespace BitMart.BitMart.Net.Enums
{
    /// <summary>
    /// BitMart also offers 3-minute, 45-minute and 3-hour candles, which have no value in this
    /// stub.
    /// </summary>
    public enum BitMartKlineInterval { OneMinute, FiveMinutes, FifteenMinutes, ThirtyMinutes, OneHour, TwoHour, FourHour, OneDay, OneWeek, OneMonth }
    public enum BitMartSide { Buy, Sell, BUY = Buy, SELL = Sell }
    /// <summary>
    /// BitMart also accepts limit_maker and ioc orders; only limit and market exist here.
    /// </summary>
    public enum BitMartTypeOrder { LIMIT, MARKET }
    public enum BitMartStatusOrder { New, PartiallyFilled, Filled, Canceled, Failed }
    public enum BitMartStatusTrade { Trading, PreTrade, Delisted }
    public enum BitMartExecutionType { Taker, Maker }
}

namespace CryptoCon.BitMart.BitMart.Net.Enums
{
    public enum BitMartSideTrade { Buy, Sell }
    public enum BitMartStatusOpenOrder { New, PartiallyFilled, Filled, Canceled, PartiallyCanceled }
}

namespace CryptoCon.BitMart
{
    /// <summary>The exchange's answer envelope: code 1000 and the data, or another code and a message.</summary>
    public class BitMartResponse<T> { public int Code { get; set; } public string Message { get; set; } public T Data { get; set; } }
}

namespace BitMart.BitMart.Net.Objects.Models.Spot.RestApi
{
    public class BitMartSymbol
    {
        public string Symbol { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public int PriceMaxPrecision { get; set; }
        public decimal BaseMinSize { get; set; }
        public global::BitMart.BitMart.Net.Enums.BitMartStatusTrade TradeStatus { get; set; }
    }
    public class BitMartSymbols { public List<BitMartSymbol> Symbols { get; set; } }

    public class BitMartKline { public DateTime Time { get; set; } public decimal Open { get; set; } public decimal High { get; set; } public decimal Low { get; set; } public decimal Close { get; set; } public decimal Volume { get; set; } }
    public class BitMartSpotKline { public List<BitMartKline> Data { get; set; } = new(); }

    public class BitMartPlacedOrder { public string OrderId { get; set; } }
}

namespace CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.RestApi
{
    using global::BitMart.BitMart.Net.Enums;
    using CryptoCon.BitMart.BitMart.Net.Enums;

    public class BitMartOpenOrder
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public BitMartSide Side { get; set; }
        public BitMartStatusOpenOrder Status { get; set; }
        public decimal Price { get; set; }
        public decimal Size { get; set; }
        public decimal FilledSize { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }
    public class BitMartHistoryOrderData : BitMartOpenOrder { }

    public class BitMartUserTradeData
    {
        public string TradeId { get; set; }
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public BitMartSide Side { get; set; }
        public decimal Price { get; set; }
        public decimal Size { get; set; }
        public DateTime UpdateTime { get; set; }
        /// <summary>"taker" or "maker".</summary>
        public string IsMaker { get; set; }
    }

    public class BitMartWallet { public string Currency { get; set; } public decimal Available { get; set; } public decimal Frozen { get; set; } }
    public class BitMartWallets { public List<BitMartWallet> Wallet { get; set; } }
    public class BitMartAccountResponse { public BitMartWallets Data { get; set; } }
}

namespace BitMart.BitMart.Net.Objects.Models.Spot.SocketModels
{
    /// <summary>A stream message: the table name and its rows.</summary>
    public class BitMartStreamData<T> { public string Table { get; set; } public List<T> Data { get; set; } }
}

namespace BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models
{
    using global::BitMart.BitMart.Net.Enums;

    public class BitMartOrder
    {
        public string OrderId { get; set; }
        public string ClientOrderId { get; set; }
        public string Symbol { get; set; }
        public BitMartSide Side { get; set; }
        public BitMartStatusOrder Status { get; set; }
        public decimal Price { get; set; }
        public decimal Size { get; set; }
        public decimal FilledSize { get; set; }
        public decimal LastFillPrice { get; set; }
        public decimal LastFillCount { get; set; }
        public string TradeId { get; set; }
        public BitMartExecutionType ExecutionType { get; set; }
        public DateTime Time { get; set; }
    }

    public class BitMartBalanceDetail { public string ChangeBalanceCurrency { get; set; } public decimal AvailableVolume { get; set; } public decimal FrozenVolume { get; set; } }
}

namespace CryptoCon.BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models
{
    using CryptoCon.BitMart.BitMart.Net.Enums;

    public class BitMartStreamTrade { public string Symbol { get; set; } public BitMartSideTrade Side { get; set; } public decimal Price { get; set; } public decimal Size { get; set; } }
    public class BitMartBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class BitMartStreamBook { public string Symbol { get; set; } public List<BitMartBookEntry> Asks { get; set; } public List<BitMartBookEntry> Bids { get; set; } }
    public class BitMartBalanceUpdate { public List<global::BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Models.BitMartBalanceDetail> BalanceDetails { get; set; } }
}

namespace BitMart.BitMart.Net.Objects.Models.Spot.SocketModels.Streams
{
    /// <summary>The timestamp of a public stream message.</summary>
    public class BitMartStreamInfo { public DateTime Timestamp { get; set; } }
}

namespace BitMart.BitMart.Net.Interfaces.Clients.SpotApi
{
    public interface IBitMartRestClientSpotApi { }
}
