namespace BelbeNor
{
    /// <summary>
    /// An instrument of a foreign exchange (IB TWS, IqFeed) the user added by hand.
    /// </summary>
    [Serializable]
    public class ForeignInstrumentModel
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string SymbolIqFeed { get; set; }
        public string Exchange { get; set; }
        public string PrimaryExchange { get; set; }
        public string TypeInstrument { get; set; }
        public string Currency { get; set; }
        public string Multiplier { get; set; }
        public double MinStep { get; set; }
        public double Margin { get; set; }
        public double Strike { get; set; }
        public DateTime DateSelectExpire { get; set; }

        /// <summary>
        /// Expiry as yyyyMMdd.
        /// </summary>
        public string DateExpire { get; set; }

        public bool IsTickRequest { get; set; }
        public bool UpdateBreak { get; set; }
    }

    /// <summary>
    /// Registration data of the user.
    /// </summary>
    public class RegistrationInfoModel
    {
    }
}
