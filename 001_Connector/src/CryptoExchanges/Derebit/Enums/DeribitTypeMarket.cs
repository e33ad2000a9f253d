namespace CryptoCon.Deribit.Enum
{
    /// <summary>
    /// Market of a Deribit account or instrument; its name is the part in brackets of the class
    /// code, e.g. "Deribit (Option)".
    /// </summary>
    public enum DeribitTypeMarket
    {
        Futures,
        Option
    }
}
