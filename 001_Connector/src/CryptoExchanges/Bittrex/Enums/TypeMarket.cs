namespace CryptoCon.Bittrex.Enums
{
    /// <summary>
    /// Market of a Bittrex account; the exchange trades spot only.
    /// </summary>
    public enum TypeMarket
    {
        Spot
    }
}
