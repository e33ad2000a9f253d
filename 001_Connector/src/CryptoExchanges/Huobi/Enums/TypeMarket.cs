namespace CryptoCon.Huobi.Enums
{
    /// <summary>
    /// Market of a Huobi account or instrument; it is also the bracketed part of the class codes ("Huobi (Futures)").
    /// </summary>
    public enum TypeMarket
    {
        Spot,
        Futures,
        Coinm,
        Swap,
        SpotDerivatives
    }

    public enum SymbolStatus
    {
        Trading
    }
}
