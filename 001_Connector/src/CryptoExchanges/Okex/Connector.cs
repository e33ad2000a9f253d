using CryptoCon.Okex.Enums;
using Okex.Net.Enums;

namespace Connector.CryptoExchanges.Okex
{
    public class Connector
    {
        /// <summary>
        /// Коннектор
        /// </summary>
        public Connector()
        {
        }

        /// <summary>
        /// Название коннектора
        /// </summary>
        public string NameConnector { get; set; } = string.Empty;

        /// <summary>
        /// Ключ API
        /// </summary>
        public string Key { get; set; } = string.Empty;

        /// <summary>
        /// Секретный ключ
        /// </summary>
        public string SecretKey { get; set; } = string.Empty;

        /// <summary>
        /// Пароль API
        /// </summary>
        public string ApiPassword { get; set; } = string.Empty;

        /// <summary>
        /// Тип подключения: true - rest и webSocket, false - только webSocket
        /// </summary>
        public bool IsPrivateConnect { get; set; }

        /// <summary>
        /// Получать исполненные сделки (по защищенному сокету)
        /// </summary>
        public bool IsGetDealOrder { get; set; }

        /// <summary>
        /// Часть клиента отвечающая за рынок и вид инструментов
        /// </summary>
        public CryptoCon.Okex.Enums.TypeMarket Market { get; set; }

        /// <summary>
        /// Trade mode sent to the exchange with orders on this connection.
        /// </summary>
        public global::Okex.Net.Enums.OkexTradeMode OkexTradeMode { get; set; }
      
    }

    public static class OkexExtensions
    {
        public static string ToSameFormatSymbol(this string ticker) 
        {
            // A null ticker maps to an empty string rather than throwing.
            if (ticker == null) return string.Empty;

            // Removes every dash, e.g. "BTC-USDT-SWAP" becomes "BTCUSDTSWAP".
            return ticker.Replace("-", string.Empty);
        }

        public static string GetUnderlying(this string symbol)
        {
            // Scans from the end, so only the last dash splits: "BTC-USD-SWAP" gives "BTC-USD",
            // "BTC-USDT" gives "BTC". A dash at index 0 gives an empty string. A null symbol
            // throws here.
            for (int i = symbol.Length - 1; i >= 0; i--)
            {
                if (symbol[i] == '-')
                    return symbol.Substring(0, i);
            }

            // With no dash, the whole symbol comes back unchanged.
            return symbol;
        }
    }
}
