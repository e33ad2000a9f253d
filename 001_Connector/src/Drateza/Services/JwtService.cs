/*
 * Builds a REST client from a token and account. When constructed as private, it starts a
 * background loop that refreshes a JWT through that client and passes each new one to
 * HandleJwtToken subscribers. GetJwtToken returns the latest token, which stays empty until the
 * first successful refresh.
 */
namespace Connector.Drateza.Services;

using CryptoExchange.Net;

using global::Drateza.Net.Clients;
using global::Drateza.Net.Objects;
using global::Drateza.Net.Objects.Models.Rest;

using System;
using System.Threading;
using System.Threading.Tasks;

public class JwtService
{
    public string Token { get; set; } = string.Empty;
    public string Account { get; set; } = string.Empty;

    private readonly DratezaRestClient _restClient;

    /// <summary>
    /// Starts at DateTime.MinValue, so the first refresh is attempted on the loop's first pass.
    /// </summary>
    private DateTime _nextUpdateJwtToken;
    private string _jwtToken = string.Empty;

    public event Action<string> HandleJwtToken;

    public JwtService(string token, string account, bool isPrivate = false)
    {
        Token = token;
        Account = account;

        var options = new DratezaClientOptions()
        {
            ApiCredentials = new(Token, Account)
        };

        _restClient = new DratezaRestClient(options);

        // The loop is started without being awaited, so the constructor returns while it runs.
        if (isPrivate)
            RefreshTokenAsync();
    }

    private async Task RefreshTokenAsync(CancellationToken ct = default)
    {
        while (!ct.IsCancellationRequested)
        {
            // Waits one second and checks again while the next refresh time has not come or the
            // credential key is empty.
            if (DateTime.UtcNow < _nextUpdateJwtToken || string.IsNullOrEmpty(_restClient.ClientOptions.ApiCredentials.Key.GetString()))
            {
                await Task.Delay(1000);
                continue;
            }

            var result = await _restClient.Api.Authorization.RefreshTokenAsync(_restClient.ClientOptions.ApiCredentials.Key.GetString());

            if (result.Success)
            {
                _jwtToken = result.Data.Token;
                // The next refresh is due five minutes later. A failed call leaves this time
                // unchanged, so the call is tried again on the next pass.
                _nextUpdateJwtToken = DateTime.UtcNow.AddMinutes(5);

                HandleJwtToken?.Invoke(_jwtToken);
            }
        }
    }

    public string GetJwtToken()
    {
        return _jwtToken;
    }
}
