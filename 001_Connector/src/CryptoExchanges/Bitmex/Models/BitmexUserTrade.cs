using Connector.CryptoExchanges.Bitmex.Enums;

namespace Connector.CryptoExchanges.Bitmex.Models;

/// <summary>
/// A trade belonging to the account, with flags for side, maker or taker role and order
/// identifiers.
/// </summary>
public class BitmexUserTrade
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
    public double Quantity { get; set; }

    /// <summary>
    /// Время в обменнике
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Покупатель
    /// </summary>
    public bool IsBuyer { get; set; }

    /// <summary>
    /// Maker / Taker
    /// </summary>
    public bool IsMaker { get; set; }

    /// <summary>
    /// Id ордера
    /// </summary>
    public string OrderId { get; set; } = string.Empty;

    /// <summary>
    /// Id сделки
    /// </summary>
    public string TradeId { get; set; } = string.Empty;


    /// <summary>
    /// Сторона сделки
    /// </summary>
    public BitmexDirection Side { get; set; }
}
