/*
 * Maps English OKX error message texts to localized messages, which are read from LanguageModel
 * once when the class is first used.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using PRIVALIN.Resources;

namespace Connector.CryptoExchanges.Okex;

public static class ErrorOkxMessage
{
    /// <summary>
    /// Lookups must match the whole message text exactly, including case and the final period, or
    /// no entry is found. A translation missing from the resources becomes an empty string, so
    /// callers can get an empty message rather than a failed lookup.
    /// </summary>
    public static ConcurrentDictionary<string,string> ErrorsTranslate = new(
        new List<KeyValuePair<string, string>>()
        {
            new("API is offline or unavailable.",LanguageModel.GetString(LanguageOkxKeys.ErrorApiOfflineKey) ?? ""),
            new("Account blocked.",LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBlockedKey) ?? ""),
            new("System error, please try again later.",LanguageModel.GetString(LanguageOkxKeys.ErrorSystemErrorKey) ?? ""),
            new("No permission to use this API",LanguageModel.GetString(LanguageOkxKeys.ErrorApiPermissionKey) ?? ""),
            new("Instrument ID does not exist.",LanguageModel.GetString(LanguageOkxKeys.ErrorSymbolKey) ?? ""),
            new("Duplicated order ID.",LanguageModel.GetString(LanguageOkxKeys.ErrorDuplicateOrderIDKey) ?? ""),
            new("APIKey does not exist.",LanguageModel.GetString(LanguageOkxKeys.ErrorApiKey) ?? ""),
            new("Order failed. Insufficient USDT account balance.",LanguageModel.GetString(LanguageOkxKeys.ErrorAccountBalanceKey) ?? "")
        }
    );
}
