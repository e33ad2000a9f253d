namespace CryptoCon.Bitfinex.Enums
{
    /// <summary>
    /// Market of a Bitfinex account: pairs ("tBTCUSD") or perpetual contracts ("tBTCF0:USTF0").
    /// </summary>
    public enum TypeMarket
    {
        Spot,
        Futures
    }
}
