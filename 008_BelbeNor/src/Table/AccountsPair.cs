namespace BelbeNor.Table
{
    /// <summary>
    /// A trading account with its client code, as a terminal connection offers it.
    /// </summary>
    [Serializable]
    public class AccountsPair
    {
        public string Account { get; set; }
        public string ClientCode { get; set; }
        public string AccountClientCode { get; set; }
        public bool IsCryptoExchange { get; set; }
        public bool IsRealStop { get; set; }
    }
}
