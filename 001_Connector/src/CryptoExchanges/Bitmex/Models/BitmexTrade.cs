using Bitmex.Net.Enums;

namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// A public trade as forwarded to subscribers; Price and Amount are converted to double, so very
/// precise decimal values may lose precision.
/// </summary>
public class BitmexTrade
{
    /// <summary>
    /// Название инструмента
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Цена исполнения
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Количество лотов
    /// </summary>
    public double Amount { get; set; }

    /// <summary>
    /// Время в обменнике
    /// </summary>
    public DateTime TradeTime { get; set; }

    /// <summary>
    /// Сторона сделки
    /// </summary>
    public BitmexSide Side { get; set; }
}
