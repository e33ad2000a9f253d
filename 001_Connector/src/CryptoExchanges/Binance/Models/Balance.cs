/*
 * Holds one asset's balance as available and total decimal amounts.
 */
namespace Connector.CryptoExchanges.Binance.Models;

public class Balance
{
	public string Asset { get; set; } = string.Empty;


	public decimal Available { get; set; }
	
	
	public decimal Total { get; set; }
}
