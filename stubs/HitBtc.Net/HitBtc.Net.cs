// Stand-in for the HitBtc.Net client library (with its CryptoCon.HitBtc enums): public REST and socket clients served by the in-process stand-in exchange.
using CryptoCon.HitBtc.HitBtc.Net.Enums;
using CryptoExchange.Net;
using CryptoExchange.Net.Objects;
using CryptoExchange.Net.Sockets;
using HitBtc.Net.Enums;
using HitBtc.Net.Interfaces.Clients;
using HitBtc.Net.Objects;
using HitBtc.Net.Objects.CommonModels;
using HitBtc.Net.Objects.FuturesModels;
using StandInExchange;

namespace CryptoCon.HitBtc.HitBtc.Net.Enums
{
    public enum HitBtcTypeSymbol { Spot, Futures }
}

namespace HitBtc.Net
{
    /// <summary>The stand-in venue behind both clients.</summary>
    internal static class HitBtcVenue
    {
        public static Venue V => Venue.Get("HitBtc");
        public static HitBtcSide Side(Side s) => s == StandInExchange.Side.Buy ? HitBtcSide.Buy : HitBtcSide.Sell;
        public static TimeSpan Span(HitBtcKlineInterval i) => i switch
        {
            HitBtcKlineInterval.Minute1 => TimeSpan.FromMinutes(1), HitBtcKlineInterval.Minute5 => TimeSpan.FromMinutes(5), HitBtcKlineInterval.Minute15 => TimeSpan.FromMinutes(15),
            HitBtcKlineInterval.Minute30 => TimeSpan.FromMinutes(30), HitBtcKlineInterval.Hour1 => TimeSpan.FromHours(1), HitBtcKlineInterval.Hour4 => TimeSpan.FromHours(4),
            HitBtcKlineInterval.Day1 => TimeSpan.FromDays(1), HitBtcKlineInterval.Week1 => TimeSpan.FromDays(7), _ => TimeSpan.FromDays(30)
        };
    }
}

namespace HitBtc.Net.Enums
{
    public enum HitBtcKlineInterval { Minute1, Minute3, Minute5, Minute15, Minute30, Hour1, Hour4, Day1, Week1, Month1 }
    public enum HitBtcSide { Buy, Sell }
    public enum HitBtcSymbolStatus { Working, Suspended }
}

namespace HitBtc.Net.Objects
{
    public class HitBtcClientOptions : BaseRestClientOptions { }
    public class HitBtcSocketClientOptions : BaseSocketClientOptions { }

    public class HitBtcSymbol
    {
        public string Symbol { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal QuantityIncrement { get; set; }
        public decimal TickSize { get; set; }
        public HitBtcSymbolStatus Status { get; set; }
        public HitBtcTypeSymbol SymbolType { get; set; }
    }
}

namespace HitBtc.Net.Objects.CommonModels
{
    public class HitBtcKline
    {
        public DateTime Time { get; set; }
        public decimal Open { get; set; }
        public decimal High { get; set; }
        public decimal Low { get; set; }
        public decimal Close { get; set; }
        public decimal Volume { get; set; }
    }

    public class HitBtcBookEntry { public decimal Price { get; set; } public decimal Quantity { get; set; } }
    public class HitBtcOrderBookStream { public string Symbol { get; set; } public List<HitBtcBookEntry> Asks { get; set; } public List<HitBtcBookEntry> Bids { get; set; } }
    public class HitBtcTradeStream { public string Symbol { get; set; } public decimal Price { get; set; } public decimal Quantity { get; set; } public DateTime Time { get; set; } public HitBtcSide Side { get; set; } }
}

namespace HitBtc.Net.Objects.FuturesModels
{
    public class HitBtcFundingStream { public string Symbol { get; set; } public decimal? FundingRate { get; set; } }
}

namespace HitBtc.Net.Interfaces.Clients
{
    public interface IHitBtcSocketClient
    {
        Task UnsubscribeAsync(int subscriptionId);
    }
}

namespace HitBtc.Net.Clients
{
    public class HitBtcRestClient
    {
        public HitBtcRestClient() : this(new HitBtcClientOptions()) { }
        public HitBtcRestClient(HitBtcClientOptions options) { SpotApi = new HitBtcRestApi("Spot"); FutureApi = new HitBtcRestApi("Futures"); }
        public HitBtcRestApi SpotApi { get; }
        public HitBtcRestApi FutureApi { get; }
    }

    public class HitBtcRestApi
    {
        public HitBtcRestApi(string market) { ExchangeData = new HitBtcExchangeData(market); }
        public HitBtcExchangeData ExchangeData { get; }
    }

    public class HitBtcExchangeData
    {
        private readonly string _market;
        public HitBtcExchangeData(string market) { _market = market; }

        public Task<WebCallResult<IEnumerable<HitBtcSymbol>>> GetExchangeInfoAsync(CancellationToken ct = default) => Rest.Call<IEnumerable<HitBtcSymbol>>(() =>
            HitBtcVenue.V.GetInstruments(_market).Select(i => new HitBtcSymbol
            {
                Symbol = i.Symbol, BaseCurrency = i.Base, QuoteCurrency = i.Quote, QuantityIncrement = i.LotSize, TickSize = i.TickSize, Status = HitBtcSymbolStatus.Working,
                SymbolType = i.IsSpot ? HitBtcTypeSymbol.Spot : HitBtcTypeSymbol.Futures
            }).ToList());

        public Task<WebCallResult<IEnumerable<HitBtcKline>>> GetKlinesAsync(string symbol, HitBtcKlineInterval interval, DateTime? startTime = null, DateTime? endTime = null,
            int? limit = null, CancellationToken ct = default) => Rest.Call<IEnumerable<HitBtcKline>>(() =>
            HitBtcVenue.V.GetKlines(_market, symbol, HitBtcVenue.Span(interval), startTime, endTime, limit ?? 100)
                .Select(k => new HitBtcKline { Time = k.OpenTime, Open = k.Open, High = k.High, Low = k.Low, Close = k.Close, Volume = k.Volume }).ToList());
    }

    public class HitBtcSocketClient : BaseSocketClient, IHitBtcSocketClient
    {
        public HitBtcSocketClient() : this(new HitBtcSocketClientOptions()) { }
        public HitBtcSocketClient(HitBtcSocketClientOptions options) { SpotStreams = new HitBtcStreams(this, "Spot"); FuturesStreams = new HitBtcStreams(this, "Futures"); }
        public HitBtcStreams SpotStreams { get; }
        public HitBtcStreams FuturesStreams { get; }
    }

    public class HitBtcStreams
    {
        private readonly BaseSocketClient _client;
        private readonly string _market;
        public HitBtcStreams(BaseSocketClient client, string market) { _client = client; _market = market; }

        private Task<CallResult<UpdateSubscription>> On<T>(string symbol, Func<string, string, string> topic, Action<T> handler) =>
            Streams.Subscribe(_client, HitBtcVenue.V, () => { HitBtcVenue.V.Find(_market, symbol); return topic(_market, symbol); }, handler);

        public Task<CallResult<UpdateSubscription>> SubscribeToOrderBookUpdatesAsync(string symbol, Action<DataEvent<IEnumerable<HitBtcOrderBookStream>>> onData, CancellationToken ct = default) =>
            On<OrderBook>(symbol, Topics.Book, b => onData(new(new[] { new HitBtcOrderBookStream
            {
                Symbol = b.Symbol, Bids = b.Bids.Select(l => new HitBtcBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList(),
                Asks = b.Asks.Select(l => new HitBtcBookEntry { Price = l.Price, Quantity = l.Quantity }).ToList()
            } }, "orderbook/full")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeUpdatesAsync(string symbol, Action<DataEvent<IEnumerable<HitBtcTradeStream>>> onData, CancellationToken ct = default) =>
            On<PublicTrade>(symbol, Topics.Trades, t => onData(new(new[] { new HitBtcTradeStream { Symbol = t.Symbol, Price = t.Price, Quantity = t.Quantity, Time = t.Time, Side = HitBtcVenue.Side(t.TakerSide) } }, "trades")));

        public Task<CallResult<UpdateSubscription>> SubscribeToTradeFundingAsync(string symbol, Action<DataEvent<IEnumerable<HitBtcFundingStream>>> onData, CancellationToken ct = default) =>
            On<StandInExchange.Ticker>(symbol, Topics.Ticker, t => onData(new(new[] { new HitBtcFundingStream { Symbol = t.Symbol, FundingRate = t.FundingRate } }, "futures/funding")));
    }
}
