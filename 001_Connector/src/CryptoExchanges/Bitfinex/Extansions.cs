/*
 * Turns a Bitfinex market type into its class-code label string.
 */
namespace Connector.CryptoExchanges.Bitfinex;

public static class Extansions
{
   public static string GetClassCode(this CryptoCon.Bitfinex.Enums.TypeMarket market)
   {
   	// Any value other than Spot falls through to the Futures label.
   	if(market == CryptoCon.Bitfinex.Enums.TypeMarket.Spot)
   		return "Bitfinex (Spot)";
   	return "Bitfinex (Futures)";
   }
}
