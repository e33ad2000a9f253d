namespace BelbeNor.UserConnector
{
    /// <summary>
    /// One setting of a user connector as the settings window shows it: a string, a list choice,
    /// a flag or a number.
    /// </summary>
    [Serializable]
    public class SettingUserCon
    {
        public string NameControl { get; set; }
        public string NameParam { get; set; }
        public string Description { get; set; }
        public bool IsChangeAfterConnect { get; set; }
        public bool IsUseInstrumentSort { get; set; }
        public bool IsStirng { get; set; }
        public bool IsPassword { get; set; }
        public string ValueString { get; set; }
        public bool IsListString { get; set; }
        public List<string> ValueListString { get; set; }
        public bool IsBool { get; set; }
        public bool ValueBool { get; set; }
        public bool IsDigit { get; set; }
        public double ValueDigit { get; set; }
    }
}
