/*
 * Holds two connection-state flags that the connector reads and clears around reconnects.
 */
using CryptoCon.Kraken;
using CryptoCon.Kraken.Enums;
using Kraken.Net.Enums;
using Kraken.Net.Objects.Models;
using BelbeNor;
using BelbeNor.Enum.Logic;
using BelbeNor.Table;
using BelbeNor.Terminals;

namespace Connector.CryptoExchanges.Kraken;

public class KrakenSocket
{
    /// <summary>
    /// While set on the public socket, the connector skips ticker loading and withholds the
    /// connected state.
    /// </summary>
    public bool LostConnection;

    /// <summary>
    /// When set, the connector reloads user data on its next pass and then clears both flags.
    /// </summary>
    public bool ReconnectEnd;

    #region Конструктор

    public KrakenSocket()
    {

    }

    #endregion

    #region Реализация обработки событий

    public async Task SubcribeToGlasses(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {

    }

    public async Task SubscribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
    {

    }

    #endregion
}
