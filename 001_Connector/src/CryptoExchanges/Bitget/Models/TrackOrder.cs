using Bitget.Net.Enums;

namespace Connector.CryptoExchanges.Bitget.Models
{
    /// <summary>
    /// A copy-trading close request kept until its order update arrives, to restore the client id.
    /// </summary>
    public class TrackOrder
    {
        public string OrderId { get; set; }
        public string Symbol { get; set; }
        public BitgetTradeSide Side { get; set; }
        public long TrackNumber { get; set; }
        public string ClientOrderId { get; set; }
    }
}
