// Stand-in for the generated orders.proto types of the Tinkoff Invest API that the connector and 006's messages use.
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;

namespace Tinkoff.InvestApi.V1;

/// <summary>
/// Hand-written order messages, each carrying only the fields listed in its table, which
/// StubMessage uses to read and write the wire form.
/// </summary>
public enum OrderDirection { Unspecified = 0, Buy = 1, Sell = 2 }
public enum OrderType { Unspecified = 0, Limit = 1, Market = 2, Bestprice = 3 }
/// <summary>
/// Only the unspecified and day values exist here; the library's TimeInForceType also has
/// fill-and-kill and fill-or-kill.
/// </summary>
public enum TimeInForceType { TimeInForceUnspecified = 0, Day = 1 }

public enum OrderExecutionReportStatus
{
    ExecutionReportStatusUnspecified = 0,
    ExecutionReportStatusFill = 1,
    ExecutionReportStatusRejected = 2,
    ExecutionReportStatusCancelled = 3,
    ExecutionReportStatusNew = 4,
    ExecutionReportStatusPartiallyfill = 5,
}

public sealed class PostOrderRequest : StubMessage<PostOrderRequest>
{
    public long Quantity { get; set; }
    public Quotation Price { get; set; }
    public OrderDirection Direction { get; set; }
    public string AccountId { get; set; } = "";
    public OrderType OrderType { get; set; }
    public string OrderId { get; set; } = "";
    public string InstrumentId { get; set; } = "";
    public TimeInForceType TimeInForce { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        I64(1, m => m.Quantity, (m, v) => m.Quantity = v),
        Msg(2, m => m.Price, (m, v) => m.Price = v),
        En(3, m => m.Direction, (m, v) => m.Direction = v),
        Str(4, m => m.AccountId, (m, v) => m.AccountId = v),
        En(5, m => m.OrderType, (m, v) => m.OrderType = v),
        Str(6, m => m.OrderId, (m, v) => m.OrderId = v),
        Str(7, m => m.InstrumentId, (m, v) => m.InstrumentId = v),
        En(8, m => m.TimeInForce, (m, v) => m.TimeInForce = v),
    };
}

/// <summary>
/// Carries no fields, so a decoded post-order reply never shows the order id or execution status
/// that the library's PostOrderResponse holds; any such bytes end up as unknown fields.
/// </summary>
public sealed class PostOrderResponse : StubMessage<PostOrderResponse> { }

public sealed class CancelOrderRequest : StubMessage<CancelOrderRequest>
{
    public string AccountId { get; set; } = "";
    public string OrderId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.AccountId, (m, v) => m.AccountId = v),
        Str(2, m => m.OrderId, (m, v) => m.OrderId = v),
    };
}

public sealed class CancelOrderResponse : StubMessage<CancelOrderResponse>
{
    public Timestamp Time { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msg(1, m => m.Time, (m, v) => m.Time = v) };
}

public sealed class GetOrderStateRequest : StubMessage<GetOrderStateRequest>
{
    public string OrderId { get; set; } = "";
    public string AccountId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Str(1, m => m.AccountId, (m, v) => m.AccountId = v), Str(2, m => m.OrderId, (m, v) => m.OrderId = v) };
}

public sealed class GetOrdersRequest : StubMessage<GetOrdersRequest>
{
    public string AccountId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Str(1, m => m.AccountId, (m, v) => m.AccountId = v) };
}

public sealed class GetOrdersResponse : StubMessage<GetOrdersResponse>
{
    public RepeatedField<OrderState> Orders { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(1, m => m.Orders) };
}

public sealed class OrderState : StubMessage<OrderState>
{
    public string OrderId { get; set; } = "";
    public OrderExecutionReportStatus ExecutionReportStatus { get; set; }
    public long LotsRequested { get; set; }
    public long LotsExecuted { get; set; }
    public MoneyValue InitialSecurityPrice { get; set; }
    public MoneyValue ExecutedOrderPrice { get; set; }
    public MoneyValue AveragePositionPrice { get; set; }
    public OrderDirection Direction { get; set; }
    public OrderType OrderType { get; set; }
    public RepeatedField<OrderStage> Stages { get; } = new();
    public string Currency { get; set; } = "";
    public Timestamp OrderDate { get; set; }
    public string InstrumentUid { get; set; } = "";
    public string OrderRequestId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.OrderId, (m, v) => m.OrderId = v),
        En(2, m => m.ExecutionReportStatus, (m, v) => m.ExecutionReportStatus = v),
        I64(3, m => m.LotsRequested, (m, v) => m.LotsRequested = v),
        I64(4, m => m.LotsExecuted, (m, v) => m.LotsExecuted = v),
        Msg(5, m => m.InitialSecurityPrice, (m, v) => m.InitialSecurityPrice = v),
        Msg(6, m => m.ExecutedOrderPrice, (m, v) => m.ExecutedOrderPrice = v),
        Msg(7, m => m.AveragePositionPrice, (m, v) => m.AveragePositionPrice = v),
        En(8, m => m.Direction, (m, v) => m.Direction = v),
        En(9, m => m.OrderType, (m, v) => m.OrderType = v),
        Msgs(10, m => m.Stages),
        Str(11, m => m.Currency, (m, v) => m.Currency = v),
        Msg(12, m => m.OrderDate, (m, v) => m.OrderDate = v),
        Str(13, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
        Str(14, m => m.OrderRequestId, (m, v) => m.OrderRequestId = v),
    };
}

public sealed class OrderStage : StubMessage<OrderStage>
{
    public MoneyValue Price { get; set; }
    public long Quantity { get; set; }
    public string TradeId { get; set; } = "";
    public Timestamp ExecutionTime { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(1, m => m.Price, (m, v) => m.Price = v),
        I64(2, m => m.Quantity, (m, v) => m.Quantity = v),
        Str(3, m => m.TradeId, (m, v) => m.TradeId = v),
        Msg(4, m => m.ExecutionTime, (m, v) => m.ExecutionTime = v),
    };
}

public sealed class OrderStateStreamRequest : StubMessage<OrderStateStreamRequest>
{
    public RepeatedField<string> Accounts { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Strs(1, m => m.Accounts) };
}

public sealed class OrderTrades : StubMessage<OrderTrades>
{
    public string OrderId { get; set; } = "";
    public Timestamp CreatedAt { get; set; }
    public OrderDirection Direction { get; set; }
    public RepeatedField<OrderTrade> Trades { get; } = new();
    public string AccountId { get; set; } = "";
    public string InstrumentUid { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.OrderId, (m, v) => m.OrderId = v),
        Msg(2, m => m.CreatedAt, (m, v) => m.CreatedAt = v),
        En(3, m => m.Direction, (m, v) => m.Direction = v),
        Msgs(4, m => m.Trades),
        Str(5, m => m.AccountId, (m, v) => m.AccountId = v),
        Str(6, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
    };
}

public sealed class OrderTrade : StubMessage<OrderTrade>
{
    public Timestamp DateTime { get; set; }
    public Quotation Price { get; set; }
    public long Quantity { get; set; }
    public string TradeId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(1, m => m.DateTime, (m, v) => m.DateTime = v),
        Msg(2, m => m.Price, (m, v) => m.Price = v),
        I64(3, m => m.Quantity, (m, v) => m.Quantity = v),
        Str(4, m => m.TradeId, (m, v) => m.TradeId = v),
    };
}

/// <summary>The descriptor of orders.proto is not shipped with the stand-in.</summary>
public static class OrdersReflection
{
    public static FileDescriptor Descriptor => throw new NotSupportedException("orders.proto: the stand-in carries no descriptor");
}
