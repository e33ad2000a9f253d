namespace BelbeNor
{
    /// <summary>
    /// A class code node of the instrument tree with its instruments.
    /// </summary>
    [Serializable]
    public class AllInstrForTrwModel
    {
        public string ClassCode { get; set; }
        public string ClassCodeVisible { get; set; }
        public List<AvalibleInstrumentsModel> SeccodeList { get; set; } = new List<AvalibleInstrumentsModel>();
    }
}
