// Stand-in for the generated instruments.proto types of the Tinkoff Invest API that the connector and 006's messages use.
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;

namespace Tinkoff.InvestApi.V1;

public enum InstrumentStatus { Unspecified = 0, Base = 1, All = 2 }
/// <summary>
/// These enums define only Unspecified = 0, whereas the generated ones name further values, such as
/// the risk levels or the bond and share types.
/// </summary>
public enum RealExchange { Unspecified = 0 }
public enum RiskLevel { Unspecified = 0 }
public enum BondType { Unspecified = 0 }
public enum ShareType { Unspecified = 0 }
public enum CouponType { Unspecified = 0 }

public sealed class Currency : StubMessage<Currency> { }

public sealed class GetBondEventsRequest : StubMessage<GetBondEventsRequest>
{
    public static class Types
    {
        public enum EventType { Unspecified = 0 }
    }
}

public sealed class InstrumentsRequest : StubMessage<InstrumentsRequest>
{
    public InstrumentStatus InstrumentStatus { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F = { En(1, m => m.InstrumentStatus, (m, v) => m.InstrumentStatus = v) };
}

public sealed class SharesResponse : StubMessage<SharesResponse>
{
    public RepeatedField<Share> Instruments { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(1, m => m.Instruments) };
}

public sealed class FuturesResponse : StubMessage<FuturesResponse>
{
    public RepeatedField<Future> Instruments { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(1, m => m.Instruments) };
}

public sealed class OptionsResponse : StubMessage<OptionsResponse>
{
    public RepeatedField<Option> Instruments { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(1, m => m.Instruments) };
}

/// <summary>The fields shares, futures and options have in common, in the same numbers.</summary>
public abstract class InstrumentMessage<T> : StubMessage<T> where T : InstrumentMessage<T>, new()
{
    /// <summary>
    /// The generated Share, Future and Option messages are separate sealed classes with no common
    /// base and carry many more fields, such as figi, isin and currency; this stub gives them only
    /// these nine fields, shared through this base class.
    /// </summary>
    public string Uid { get; set; } = "";
    public string Ticker { get; set; } = "";
    public string ClassCode { get; set; } = "";
    public string Name { get; set; } = "";
    public string Exchange { get; set; } = "";
    public int Lot { get; set; }
    public Quotation MinPriceIncrement { get; set; }
    public SecurityTradingStatus TradingStatus { get; set; }
    public bool ApiTradeAvailableFlag { get; set; }
    protected static readonly Field[] Common =
    {
        Str(1, m => m.Uid, (m, v) => m.Uid = v),
        Str(2, m => m.Ticker, (m, v) => m.Ticker = v),
        Str(3, m => m.ClassCode, (m, v) => m.ClassCode = v),
        Str(4, m => m.Name, (m, v) => m.Name = v),
        Str(5, m => m.Exchange, (m, v) => m.Exchange = v),
        I32(6, m => m.Lot, (m, v) => m.Lot = v),
        Msg(7, m => m.MinPriceIncrement, (m, v) => m.MinPriceIncrement = v),
        En(8, m => m.TradingStatus, (m, v) => m.TradingStatus = v),
        Bool(9, m => m.ApiTradeAvailableFlag, (m, v) => m.ApiTradeAvailableFlag = v),
    };
    protected override Field[] Fields => Common;
}

public sealed class Share : InstrumentMessage<Share> { }

public sealed class Option : InstrumentMessage<Option> { }

public sealed class Future : InstrumentMessage<Future>
{
    public Quotation MinPriceIncrementAmount { get; set; }
    public Timestamp ExpirationDate { get; set; }
    public MoneyValue InitialMarginOnBuy { get; set; }
    public MoneyValue InitialMarginOnSell { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F = Common.Concat(new[]
    {
        Msg(20, m => m.MinPriceIncrementAmount, (m, v) => m.MinPriceIncrementAmount = v),
        Msg(21, m => m.ExpirationDate, (m, v) => m.ExpirationDate = v),
        Msg(22, m => m.InitialMarginOnBuy, (m, v) => m.InitialMarginOnBuy = v),
        Msg(23, m => m.InitialMarginOnSell, (m, v) => m.InitialMarginOnSell = v),
    }).ToArray();
}

/// <summary>The descriptor of instruments.proto is not shipped with the stand-in.</summary>
public static class InstrumentsReflection
{
    /// <summary>
    /// Reading this throws in this stub, whereas the generated reflection class returns the file's
    /// descriptor.
    /// </summary>
    public static FileDescriptor Descriptor => throw new NotSupportedException("instruments.proto: the stand-in carries no descriptor");
}
