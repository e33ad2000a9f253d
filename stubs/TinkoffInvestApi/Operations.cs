// Stand-in for the generated operations.proto types of the Tinkoff Invest API that the connector uses (field numbers as in 006's OperationsReflection).
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;

namespace Tinkoff.InvestApi.V1;

/// <summary>
/// Imitates a small part of the generated messages in the Tinkoff Invest API's operations service.
/// Each class lists its fields in a static table that pairs a protobuf field number with a getter
/// and a setter, and hands that table to StubMessage through Fields. The library's generated
/// classes carry many more fields than the ones declared here, and its OperationState and
/// OperationType enums define more values than these.
/// </summary>
public enum OperationState { Unspecified = 0, Executed = 1, Canceled = 2 }
public enum OperationType { Unspecified = 0, Buy = 15, Sell = 22 }

public sealed class PortfolioRequest : StubMessage<PortfolioRequest>
{
    public string AccountId { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Str(1, m => m.AccountId, (m, v) => m.AccountId = v) };

    public static class Types
    {
        /// <summary>
        /// Only Rub is defined here, and PortfolioRequest has no property that selects a currency.
        /// The library's request does carry a currency field, and its enum also defines other
        /// currencies.
        /// </summary>
        public enum CurrencyRequest { Rub = 0 }
    }
}

public sealed class PortfolioResponse : StubMessage<PortfolioResponse>
{
    public MoneyValue TotalAmountShares { get; set; }
    public MoneyValue TotalAmountCurrencies { get; set; }
    public MoneyValue TotalAmountFutures { get; set; }
    public RepeatedField<PortfolioPosition> Positions { get; } = new();
    public string AccountId { get; set; } = "";
    public MoneyValue TotalAmountPortfolio { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(1, m => m.TotalAmountShares, (m, v) => m.TotalAmountShares = v),
        Msg(4, m => m.TotalAmountCurrencies, (m, v) => m.TotalAmountCurrencies = v),
        Msg(5, m => m.TotalAmountFutures, (m, v) => m.TotalAmountFutures = v),
        Msgs(7, m => m.Positions),
        Str(8, m => m.AccountId, (m, v) => m.AccountId = v),
        Msg(11, m => m.TotalAmountPortfolio, (m, v) => m.TotalAmountPortfolio = v),
    };
}

public sealed class PortfolioPosition : StubMessage<PortfolioPosition>
{
    public string InstrumentType { get; set; } = "";
    public MoneyValue CurrentPrice { get; set; }
    public Quotation QuantityLots { get; set; }
    public Quotation BlockedLots { get; set; }
    public string InstrumentUid { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(2, m => m.InstrumentType, (m, v) => m.InstrumentType = v),
        Msg(8, m => m.CurrentPrice, (m, v) => m.CurrentPrice = v),
        Msg(10, m => m.QuantityLots, (m, v) => m.QuantityLots = v),
        Msg(22, m => m.BlockedLots, (m, v) => m.BlockedLots = v),
        Str(25, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
    };
}

public sealed class GetOperationsByCursorRequest : StubMessage<GetOperationsByCursorRequest>
{
    public string AccountId { get; set; } = "";
    public int Limit { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.AccountId, (m, v) => m.AccountId = v),
        I32(12, m => m.Limit, (m, v) => m.Limit = v),
    };
}

public sealed class GetOperationsByCursorResponse : StubMessage<GetOperationsByCursorResponse>
{
    public RepeatedField<OperationItem> Items { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(6, m => m.Items) };
}

public sealed class OperationItem : StubMessage<OperationItem>
{
    public string Id { get; set; } = "";
    public Timestamp Date { get; set; }
    public OperationType Type { get; set; }
    public OperationState State { get; set; }
    public string InstrumentUid { get; set; } = "";
    public MoneyValue Price { get; set; }
    public long Quantity { get; set; }
    public long QuantityDone { get; set; }
    public OperationItemTrades TradesInfo { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(16, m => m.Id, (m, v) => m.Id = v),
        Msg(21, m => m.Date, (m, v) => m.Date = v),
        En(22, m => m.Type, (m, v) => m.Type = v),
        En(24, m => m.State, (m, v) => m.State = v),
        Str(31, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
        Msg(42, m => m.Price, (m, v) => m.Price = v),
        I64(51, m => m.Quantity, (m, v) => m.Quantity = v),
        I64(53, m => m.QuantityDone, (m, v) => m.QuantityDone = v),
        Msg(61, m => m.TradesInfo, (m, v) => m.TradesInfo = v),
    };
}

public sealed class OperationItemTrades : StubMessage<OperationItemTrades>
{
    public RepeatedField<OperationItemTrade> Trades { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(6, m => m.Trades) };
}

public sealed class OperationItemTrade : StubMessage<OperationItemTrade>
{
    public string Num { get; set; } = "";
    public Timestamp Date { get; set; }
    public long Quantity { get; set; }
    public MoneyValue Price { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.Num, (m, v) => m.Num = v),
        Msg(6, m => m.Date, (m, v) => m.Date = v),
        I64(11, m => m.Quantity, (m, v) => m.Quantity = v),
        Msg(16, m => m.Price, (m, v) => m.Price = v),
    };
}

public sealed class PortfolioStreamRequest : StubMessage<PortfolioStreamRequest>
{
    public RepeatedField<string> Accounts { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Strs(1, m => m.Accounts) };
}

public sealed class PortfolioStreamResponse : StubMessage<PortfolioStreamResponse>
{
    public PortfolioResponse Portfolio { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msg(2, m => m.Portfolio, (m, v) => m.Portfolio = v) };
}

public sealed class PositionsStreamRequest : StubMessage<PositionsStreamRequest>
{
    public RepeatedField<string> Accounts { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Strs(1, m => m.Accounts) };
}

public sealed class PositionsStreamResponse : StubMessage<PositionsStreamResponse>
{
    public PositionData Position { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msg(2, m => m.Position, (m, v) => m.Position = v) };
}

public sealed class PositionData : StubMessage<PositionData>
{
    public string AccountId { get; set; } = "";
    public RepeatedField<PositionsMoney> Money { get; } = new();
    public RepeatedField<PositionsSecurities> Securities { get; } = new();
    public RepeatedField<PositionsFutures> Futures { get; } = new();
    public RepeatedField<PositionsOptions> Options { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Str(1, m => m.AccountId, (m, v) => m.AccountId = v),
        Msgs(2, m => m.Money),
        Msgs(3, m => m.Securities),
        Msgs(4, m => m.Futures),
        Msgs(5, m => m.Options),
    };
}

public sealed class PositionsMoney : StubMessage<PositionsMoney>
{
    public MoneyValue AvailableValue { get; set; }
    public MoneyValue BlockedValue { get; set; }
    protected override Field[] Fields => F;
    private static readonly Field[] F =
    {
        Msg(1, m => m.AvailableValue, (m, v) => m.AvailableValue = v),
        Msg(2, m => m.BlockedValue, (m, v) => m.BlockedValue = v),
    };
}

/// <summary>Securities, futures and options positions carry the same three fields, numbered per message.</summary>
public abstract class PositionBalance<T> : StubMessage<T> where T : PositionBalance<T>, new()
{
    public long Blocked { get; set; }
    public long Balance { get; set; }
    public string InstrumentUid { get; set; } = "";
    protected static Field[] Numbered(int blocked, int balance, int instrumentUid) => new[]
    {
        I64(blocked, m => m.Blocked, (m, v) => m.Blocked = v),
        I64(balance, m => m.Balance, (m, v) => m.Balance = v),
        Str(instrumentUid, m => m.InstrumentUid, (m, v) => m.InstrumentUid = v),
    };
}

public sealed class PositionsSecurities : PositionBalance<PositionsSecurities>
{
    protected override Field[] Fields => F;
    private static readonly Field[] F = Numbered(2, 3, 5);
}

public sealed class PositionsFutures : PositionBalance<PositionsFutures>
{
    protected override Field[] Fields => F;
    private static readonly Field[] F = Numbered(2, 3, 5);
}

public sealed class PositionsOptions : PositionBalance<PositionsOptions>
{
    protected override Field[] Fields => F;
    private static readonly Field[] F = Numbered(11, 21, 2);
}
