// Stand-in for the Drateza.Net client library: the broker's authorization API (JWT from a refresh token, issued by the same broker Invia.Net serves) and the enums of its streams.
using CryptoExchange.Net.Objects;
using Drateza.Net.Objects;
using Drateza.Net.Objects.Models.Rest;

namespace Drateza.Net.Objects
{
    public class DratezaClientOptions : BaseRestClientOptions { }
}

namespace Drateza.Net.Objects.Models.Rest
{
    public class DratezaToken { public string Token { get; set; } }
}

namespace Drateza.Net.Enums
{
    public enum DratezaExchange { Default }
    public enum DratezaSide { Buy, Sell }
    public enum DratezaOrderStatus { Placed, PartiallyFilled, Filled, Cancelled, Rejected }
    public enum DratezaTradingStatus { Open, Closed }
}

namespace Drateza.Net.Clients
{
    public class DratezaRestClient
    {
        public DratezaRestClient() : this(new DratezaClientOptions()) { }
        public DratezaRestClient(DratezaClientOptions options) { ClientOptions = options; }
        public DratezaClientOptions ClientOptions { get; }
        public DratezaRestApi Api { get; } = new();
    }

    public class DratezaRestApi
    {
        public DratezaAuthorization Authorization { get; } = new();
    }

    public class DratezaAuthorization
    {
        private readonly Invia.Net.Clients.InviaAuthorization _broker = new();

        public async Task<WebCallResult<DratezaToken>> RefreshTokenAsync(string refreshToken, CancellationToken ct = default)
        {
            var result = await _broker.RefreshTokenAsync(refreshToken, ct).ConfigureAwait(false);
            return new WebCallResult<DratezaToken>(result.Success ? new DratezaToken { Token = result.Data.Token } : null, result.Error);
        }
    }
}
