/*
 * Holds API credentials and the market type. The only constructor requires all three values, so
 * the empty-string initializers are replaced at creation by whatever the caller passes.
 */
using System.Security;
using Connector.CryptoExchanges.HitBtc.Enums;

namespace Connector.CryptoExchanges.HitBtc.Models;

public class HitBtcSetting
{
    public string Key { get; set; } = string.Empty;
    public string SecretKey { get; set; } = string.Empty;
    
    public HitBtcTypeMarket HitBtcTypeMarket { get; set; }
    
    public HitBtcSetting(string key, string secretKey, HitBtcTypeMarket hitBtcTypeMarket)
    {
        Key = key;
        SecretKey = secretKey;
        HitBtcTypeMarket = hitBtcTypeMarket;
    }
}
