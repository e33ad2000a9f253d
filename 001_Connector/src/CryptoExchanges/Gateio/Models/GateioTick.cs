/*
 * Holds one trade tick: symbol, class code, volume and price, plus a time and side that stay null
 * when not supplied.
 */
namespace Connector.CryptoExchanges.Gateio.Models
{
    public class GateioTick
    {
        public string Symbol { get; set; } = string.Empty;
        public string ClassCode { get; set; } = string.Empty;
        public double Volume { get; set; }
        public double Price { get; set; }
        public DateTime? Time { get; set; }
        public GateioOrderSide? OrderSide { get; set; }

    }
}
