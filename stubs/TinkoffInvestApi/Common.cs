// Stand-in for the generated common.proto types of the Tinkoff Invest API: money, quotations, stream service messages and shared enums.
using Google.Protobuf.Reflection;

namespace Tinkoff.InvestApi.V1;

public sealed partial class MoneyValue : StubMessage<MoneyValue>
{
    public string Currency { get; set; } = "";
    public long Units { get; set; }
    public int Nano { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.Currency, (m, v) => m.Currency = v),
        I64(2, m => m.Units, (m, v) => m.Units = v),
        I32(3, m => m.Nano, (m, v) => m.Nano = v),
    };
}

public sealed partial class Quotation : StubMessage<Quotation>
{
    public long Units { get; set; }
    public int Nano { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        I64(1, m => m.Units, (m, v) => m.Units = v),
        I32(2, m => m.Nano, (m, v) => m.Nano = v),
    };
}

/// <summary>
/// Ping, SubscriptionResponse, Page and BrandData are empty in this stub, whereas the generated
/// messages carry fields, e.g. Ping's time.
/// </summary>
public sealed class Ping : StubMessage<Ping> { }
public sealed class SubscriptionResponse : StubMessage<SubscriptionResponse> { }
public sealed class Page : StubMessage<Page> { }
public sealed class BrandData : StubMessage<BrandData> { }

public enum SecurityTradingStatus { Unspecified = 0, NotAvailableForTrading = 1, NormalTrading = 2 }
public enum InstrumentType { Unspecified = 0 }

/// <summary>The descriptor of common.proto is not shipped with the stand-in.</summary>
public static class CommonReflection
{
    /// <summary>
    /// Reading this throws in this stub, whereas the generated reflection class returns the file's
    /// descriptor.
    /// </summary>
    public static FileDescriptor Descriptor => throw new NotSupportedException("common.proto: the stand-in carries no descriptor");
}
