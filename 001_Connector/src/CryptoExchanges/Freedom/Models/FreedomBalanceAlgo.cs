namespace Connector.CryptoExchanges.Freedom.Models
{
    /// <summary>
    /// Баланс доступного(сколько доступно для торговли) и общего(с учётом заблокированного на ордерах) баланса
    /// </summary>
    public class FreedomBalanceAlgo
    {
        /// <summary>
        /// Available can be lower than Total by the amount held on open orders.
        /// </summary>
        public string Currency { get; set; } = string.Empty;

        public double Available { get; set; }

        public double Total { get; set; }
    }
}
