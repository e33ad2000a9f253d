namespace BelbeNor.Table
{
    /// <summary>
    /// A DDE channel QUIK exports an order book to.
    /// </summary>
    [Serializable]
    public class DdeGlass
    {
        public string NameDdeChannelGlass { get; set; }
    }
}
