namespace Connector.Enums
{
    /// <summary>
    /// Exchange and broker names: each connector's NameUserAdapter.
    /// </summary>
    public enum ExchangeName
    {
        Binance,
        Bybit,
        Kucoin,
        Okx,
        Bitfinex,
        HTX,
        Bittrex,
        Gateio,
        Mexc,
        Deribit,
        BitMart,
        Bitget,
        BingX,
        Phemex,
        HitBtc,
        Bitmex,
        Commex,
        Freedom,
        Tinkoff,
        Alor,
        Invia
    }

    /// <summary>
    /// Connector mode (setting ConnectorMode): market data only, or with the account.
    /// </summary>
    public enum ConnectionType
    {
        Public,
        Private
    }

    /// <summary>
    /// Market of the account (setting TypeAccount).
    /// </summary>
    public enum CryptoMarketType
    {
        Spot,
        Margin,
        Futures,
        CoinM,
        Option
    }
}
