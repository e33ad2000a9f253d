using System.Collections.Generic;
using System.Linq;
using CryptoCon.Gateio.Gateio.Net.Enums;

namespace Connector.CryptoExchanges.Gateio;

public static class Extansions
{
    /// <summary>
    /// Removes every underscore from the symbol; for example, "BTC_USDT" becomes "BTCUSDT".
    /// </summary>
    public static string FormatSymbolName(this string symbol)
    {
        return symbol.Replace("_", "");
    }

    /// <summary>
    /// Проверить текст проблемы на известные ошибки вернуть описание
    /// </summary>
    /// <param name="errors">Словарь с известными ошибками и их описанием</param>
    /// <param name="error">Текст проблемы, которую будут искать в словаре</param>
    /// <returns>Описание найденной ошибки или пустая строка</returns>
    public static string CheckError(this Dictionary<string, string> errors, string error)
    {
        // The first key found as a substring wins, so with overlapping keys the dictionary's
        // enumeration order decides the result. An empty key matches any text.
        List<string> keys = errors.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            // проверить вхождения ключа в текст ошибки
            if (error.Contains(keys[i]))
                return errors[keys[i]];
        }
        return string.Empty;
    }
    
    public static string GetClassCode(this TypeMarket market)
    {
        // Every market other than Spot counts as futures.
        return market != TypeMarket.Spot
            ? "Gateio (Futures)"
            : "Gateio (Spot)";
    }
}
