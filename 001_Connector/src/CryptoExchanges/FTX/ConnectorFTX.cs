/*
 * Holds one account's connection settings, built per used terminal by Connect and used there as a
 * dictionary key.
 */
using CryptoCon.FTX.Enums;

namespace Connector.CryptoExchanges.FTX
{
    public class ConnectorFTX
    {
        /// <summary>
        /// Название коннектора в терминале
        /// </summary>
        public string NameConnector { get; set; } = string.Empty;
        /// <summary>
        /// TransactionOrder matches Key and SecretKey against a transaction's Account and
        /// ClientCode to choose the wrapper that sends it.
        /// </summary>
        public string Key { get; set; } = string.Empty;

        public string SecretKey { get; set; } = string.Empty;

        public bool IsPostOnly { get; set; }
        public bool IsPrivateConnect { get; set; }

        public TypeMarket Market { get; set; }
    }
}
