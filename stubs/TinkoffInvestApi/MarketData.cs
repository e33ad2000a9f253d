// Stand-in for the generated marketdata.proto types of the Tinkoff Invest API that the connector uses (field numbers as in 006's MarketdataReflection).
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;

namespace Tinkoff.InvestApi.V1;

public enum SubscriptionAction { Unspecified = 0, Subscribe = 1, Unsubscribe = 2 }
public enum TradeDirection { Unspecified = 0, Buy = 1, Sell = 2 }

/// <summary>
/// This stub has no member for value 6, which the API defines as the two-minute interval, so that
/// value can appear only as an unnamed cast.
/// </summary>
public enum CandleInterval
{
    Unspecified = 0, _1Min = 1, _5Min = 2, _15Min = 3, Hour = 4, Day = 5,
    _3Min = 7, _10Min = 8, _30Min = 9, _2Hour = 10, _4Hour = 11, Week = 12, Month = 13,
}

public sealed class MarketDataRequest : StubMessage<MarketDataRequest>
{
    /// <summary>
    /// In the generated class these three requests share one oneof, and setting one clears the
    /// others; in this stub they are independent properties, so more than one can be set at once.
    /// </summary>
    public SubscribeOrderBookRequest SubscribeOrderBookRequest { get; set; }
    public SubscribeTradesRequest SubscribeTradesRequest { get; set; }
    public SubscribeInfoRequest SubscribeInfoRequest { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(2, m => m.SubscribeOrderBookRequest, (m, v) => m.SubscribeOrderBookRequest = v),
        Msg(3, m => m.SubscribeTradesRequest, (m, v) => m.SubscribeTradesRequest = v),
        Msg(4, m => m.SubscribeInfoRequest, (m, v) => m.SubscribeInfoRequest = v),
    };
}

/// <summary>The subscribe requests for trades, order books and status share their two fields.</summary>
public abstract class SubscribeRequest<T, I> : StubMessage<T> where T : SubscribeRequest<T, I>, new() where I : class, Google.Protobuf.IMessage<I>, new()
{
    public SubscriptionAction SubscriptionAction { get; set; }
    public RepeatedField<I> Instruments { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        En(1, m => m.SubscriptionAction, (m, v) => m.SubscriptionAction = v),
        Msgs(2, m => m.Instruments),
    };
}

public sealed class SubscribeTradesRequest : SubscribeRequest<SubscribeTradesRequest, TradeInstrument> { }
public sealed class SubscribeOrderBookRequest : SubscribeRequest<SubscribeOrderBookRequest, OrderBookInstrument> { }
public sealed class SubscribeInfoRequest : SubscribeRequest<SubscribeInfoRequest, InfoInstrument> { }

public sealed class TradeInstrument : StubMessage<TradeInstrument>
{
    /// <summary>
    /// The generated setter throws ArgumentNullException on null; this stub, like every string
    /// property here, stores null without a check.
    /// </summary>
    public string InstrumentId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Str(2, m => m.InstrumentId, (m, v) => m.InstrumentId = v) };
}

public sealed class InfoInstrument : StubMessage<InfoInstrument>
{
    public string InstrumentId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Str(2, m => m.InstrumentId, (m, v) => m.InstrumentId = v) };
}

public sealed class OrderBookInstrument : StubMessage<OrderBookInstrument>
{
    public int Depth { get; set; }
    public string InstrumentId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        I32(2, m => m.Depth, (m, v) => m.Depth = v),
        Str(3, m => m.InstrumentId, (m, v) => m.InstrumentId = v),
    };
}

public sealed class Trade : StubMessage<Trade>
{
    public TradeDirection Direction { get; set; }
    public Quotation Price { get; set; }
    public long Quantity { get; set; }
    public Timestamp Time { get; set; }
    public string InstrumentUid { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        En(2, m => m.Direction, (m, v) => m.Direction = v),
        Msg(3, m => m.Price, (m, v) => m.Price = v),
        I64(4, m => m.Quantity, (m, v) => m.Quantity = v),
        Msg(5, m => m.Time, (m, v) => m.Time = v),
        Str(6, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
    };
}

public sealed class OrderBook : StubMessage<OrderBook>
{
    public RepeatedField<Order> Bids { get; } = new();
    public RepeatedField<Order> Asks { get; } = new();
    public string InstrumentUid { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msgs(4, m => m.Bids),
        Msgs(5, m => m.Asks),
        Str(9, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
    };
}

public sealed class Order : StubMessage<Order>
{
    public Quotation Price { get; set; }
    public long Quantity { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(1, m => m.Price, (m, v) => m.Price = v),
        I64(2, m => m.Quantity, (m, v) => m.Quantity = v),
    };
}

public sealed class TradingStatus : StubMessage<TradingStatus>
{
    public SecurityTradingStatus TradingStatus_ { get; set; }
    public string InstrumentUid { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        En(2, m => m.TradingStatus_, (m, v) => m.TradingStatus_ = v),
        Str(6, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
    };
}

public sealed class HistoricCandle : StubMessage<HistoricCandle>
{
    public Quotation Open { get; set; }
    public Quotation High { get; set; }
    public Quotation Low { get; set; }
    public Quotation Close { get; set; }
    public long Volume { get; set; }
    public Timestamp Time { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(1, m => m.Open, (m, v) => m.Open = v),
        Msg(2, m => m.High, (m, v) => m.High = v),
        Msg(3, m => m.Low, (m, v) => m.Low = v),
        Msg(4, m => m.Close, (m, v) => m.Close = v),
        I64(5, m => m.Volume, (m, v) => m.Volume = v),
        Msg(6, m => m.Time, (m, v) => m.Time = v),
    };
}
