using CryptoCon.Bittrex.Enums;

namespace Connector.CryptoExchanges.Bittrex
{
    public static class Extansions
    {
        /// <summary>
        /// Приводим имя из формата биржи к формату id контракта для информера 
        /// Из BTC-USDT в BTCUSDT
        /// </summary>
        public static string FormatSymbolName(this string symbol)
        {
            string result = string.Empty;
            foreach (char item in symbol)
            {
                // Если это не дефис
                if (item != (char)45)
                {
                    // Strips every hyphen, not just the first: "BTC-USDT" gives "BTCUSDT". An
                    // empty symbol returns an empty string.
                    result += item;
                }
            }
            return result;
        }

        /// <summary>
        /// Пишем для каждого класса биржи свой код класса
        /// </summary>
        public static string GetClassCode(this TypeMarket market)
        {
            // Any market other than Spot gets the futures label.
            return
                  market == TypeMarket.Spot ? "Bittrex (Spot)"
                : "Bittrex (Futures)";
        }
    }
}
