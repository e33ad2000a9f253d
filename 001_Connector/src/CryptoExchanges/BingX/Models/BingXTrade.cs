using Connector.CryptoExchanges.BingX.Enums;

namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о сделках.
/// </summary>
public class BingXTrade
{
    /// <summary>
    /// Инструмент сделок.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Цена сделки.
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Объём сделки.
    /// </summary>
    public double Amount { get; set; }

    /// <summary>
    /// Время, в которое была произведена сделка.
    /// </summary>
    public DateTime TradeTime { get; set; }

    /// <summary>
    /// Сторона сделки.
    /// </summary>
    public BingXDirection Side { get; set; }
}
