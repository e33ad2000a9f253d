using Phemes.Net.Enums;

namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// An order as read by REST, spot values unscaled by the instrument's coefficients.
/// </summary>
public class PhemexOrder
{
    public string Symbol { get; set; }
    public string OrderId { get; set; }
    public string ClientOrderId { get; set; }
    public DateTime CreatedTime { get; set; }
    public double Price { get; set; }
    public double Quantity { get; set; }
    public double QuantityRemaining { get; set; }
    public PhemexSide Side { get; set; }
    public PhemexOrderStatus Status { get; set; }
}
