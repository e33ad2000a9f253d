/*
 * Builds an Alor REST client from the given token and account and, in private mode, keeps a JWT
 * current in a loop started without awaiting. Each successful refresh stores the token, schedules
 * the next one five minutes later and raises HandleJwtToken; GetJwtToken returns the latest value,
 * which is empty before the first success.
 */
using Alor.Net.Clients;
using Alor.Net.Objects;
using CryptoExchange.Net;
using CryptoExchange.Net.Authentication;
using PRIVALIN.Resources;

namespace Connector.Alor.Services;

public class JwtService
{
	public event Action<string> HandleJwtToken;

	private readonly AlorRestClient _restClient;
	private DateTime _nextUpdateJwtToken;
	private string _jwtToken = string.Empty;

	public string Token { get; set; } = string.Empty;

	public string Account { get; set; } = string.Empty;

	public JwtService(string token, string account, bool isPrivate = false)
	{
		Token = token;
		Account = account;

		var settings = new AlorClientOptions();
		settings.ApiCredentials = new ApiCredentials(Token, Account);
		_restClient = new AlorRestClient(settings);

		if (isPrivate)
			RefreshTokenAsync();
	}

	private async Task RefreshTokenAsync(CancellationToken ct = default)
	{
		while (!ct.IsCancellationRequested)
		{
			// _nextUpdateJwtToken starts at DateTime.MinValue, so the first pass with a non-empty
			// key refreshes at once; otherwise the loop polls every second.
			if (DateTime.UtcNow < _nextUpdateJwtToken || string.IsNullOrEmpty(_restClient.ClientOptions.ApiCredentials.Key.GetString()))
			{
				await Task.Delay(1000);
				continue;
			}

			var tokenResult = await _restClient.Api.Authorization.RefreshTokenAsync(_restClient.ClientOptions.ApiCredentials.Key.GetString());
			if (tokenResult.Success)
			{
				_jwtToken = tokenResult.Data.Token;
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
