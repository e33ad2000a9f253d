/*
 * Identifies an instrument for a request by symbol and instrument id.
 */
namespace Connector.Tinkoff.Models
{
    public class TinkoffRequestModel
    {
        public string Symbol { get; set; } = string.Empty;
        public string InstrumentUid { get; set; } = string.Empty;
    }
}
