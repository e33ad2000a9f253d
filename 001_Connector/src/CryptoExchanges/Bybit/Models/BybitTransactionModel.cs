using System;

namespace Connector.CryptoExchanges.Bybit.Models
{
    /// <summary>
    /// Account and symbol of an order sent under a client id; Time is its last use (default = never).
    /// </summary>
    public class BybitTransactionModel
    {
        public string Symbol { get; set; }
        public string Key { get; set; }
        public string SecretKey { get; set; }
        public DateTime Time { get; set; }
    }
}
