// Stand-in for the generated users.proto types of the Tinkoff Invest API.
namespace Tinkoff.InvestApi.V1;

/// <summary>
/// Accounts here carry only an id, unlike the library's Account with name, type and status.
/// </summary>
public sealed class GetAccountsRequest : StubMessage<GetAccountsRequest> { }

public sealed class GetAccountsResponse : StubMessage<GetAccountsResponse>
{
    public Google.Protobuf.Collections.RepeatedField<Account> Accounts { get; } = new();
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Msgs(1, m => m.Accounts) };
}

public sealed class Account : StubMessage<Account>
{
    public string Id { get; set; } = "";
    protected override Field[] Fields => F;
    private static readonly Field[] F = { Str(1, m => m.Id, (m, v) => m.Id = v) };
}
