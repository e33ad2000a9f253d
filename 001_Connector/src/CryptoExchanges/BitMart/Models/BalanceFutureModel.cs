/*
 * Holds a symbol and margin asset pair; both strings start empty, never null.
 */
namespace Connector.CryptoExchanges.BitMart.Models;

public class BalanceFutureModel
{
    public string Symbol { get; set; } = string.Empty;

    public string MarginAsset { get; set; } = string.Empty;
}
