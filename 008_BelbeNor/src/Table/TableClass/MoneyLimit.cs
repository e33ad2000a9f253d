namespace BelbeNor.Table.TableClass
{
    /// <summary>
    /// Money of an account in one currency.
    /// </summary>
    public class MoneyLimit : IMoneyLimit
    {
        public string Account { get; set; }
        public string ClientCode { get; set; }
        public string Currency { get; set; }
        public string Exchange { get; set; }
        public double EnterBalance { get; set; }
        public double Balance { get; set; }
        public double FreeMoney { get; set; }
    }
}
