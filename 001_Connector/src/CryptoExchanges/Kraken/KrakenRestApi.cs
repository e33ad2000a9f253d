/*
 * Wraps the Kraken.Net REST client for one account or for keyless public access. The credentialed
 * constructor also records the market type and can point the spot API at a test address.
 * GetSymbolsAsync returns the exchange's symbol map, or reports the error through the terminal's
 * BaseMon and returns an empty dictionary.
 */
using Adapter;
using Kraken.Net.Clients;
using Kraken.Net.Objects;
using Kraken.Net.Objects.Models;
using Kucoin.Net.Objects;

namespace Connector.CryptoExchanges.Kraken;

public class KrakenRestApi
{
    private KrakenClient _krakenClient;

    private readonly AbstractTerminal _abstractTerminal;

    /// <summary>
    /// Maps raw error messages to replacement texts. FillErrorsDictionary creates it empty, so
    /// messages are shown as received.
    /// </summary>
    private Dictionary<string, string> _errors;

    CryptoCon.Kraken.Enums.TypeMarket _typeMarket;

    public KrakenRestApi(string key, string secretKey, CryptoCon.Kraken.Enums.TypeMarket typeMarket, AbstractTerminal abstractTerminal, bool isTestServer)
    {
        _typeMarket = typeMarket;

        _abstractTerminal = abstractTerminal;

        FillErrorsDictionary();

        if (!isTestServer)
        {
            _krakenClient = new KrakenClient(new KrakenClientOptions()
            {
                ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(key, secretKey),
            });
        }
        else
        {
            _krakenClient = new KrakenClient(new KrakenClientOptions()
            {
                ApiCredentials = new CryptoExchange.Net.Authentication.ApiCredentials(key, secretKey),
                SpotApiOptions = new KucoinRestApiClientOptions()
                {
                    BaseAddress = KucoinApiAddresses.TestNet.SpotAddress
                }
            });
        }
    }

    /// <summary>
    /// Keyless client for public data such as symbols.
    /// </summary>
    public KrakenRestApi(AbstractTerminal abstractTerminal)
    {
        _krakenClient = new KrakenClient();

        _abstractTerminal = abstractTerminal;

        FillErrorsDictionary();
    }

    private void FillErrorsDictionary()
    {
        _errors = new Dictionary<string, string>();
    }

    public async Task<Dictionary<string, KrakenSymbol>> GetSymbolsAsync()
    {
        var result = await _krakenClient.SpotApi.ExchangeData.GetSymbolsAsync();

        if (result.Success)
        {
            return result.Data;
        }
        else
        {
            // A message found in _errors is shown through its mapped text; otherwise the raw
            // message is used.
            if (_errors.ContainsKey(result.Error?.Message))
            {
                _abstractTerminal.BaseMon.Raise_OnSomething($"Ошибка при получении тикеров, {_errors[result.Error?.Message]}");
            }
            else
            {
                _abstractTerminal.BaseMon.Raise_OnSomething($"Ошибка при получении тикеров, {result.Error?.Message}");
            }
        }

        // Reached only on failure, so callers get an empty map instead of null.
        return new();
    }
}
