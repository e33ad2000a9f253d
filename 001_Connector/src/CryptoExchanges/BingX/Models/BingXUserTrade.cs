using Connector.CryptoExchanges.BingX.Enums;

namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации об исполнении заявки.
/// </summary>
public class BingXUserTrade
{
    /// <summary>
    /// Идентификатор трейда.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// Код инструмента.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Номер заявки в торговой системе биржи.
    /// </summary>
    public long OrderId { get; set; }

    /// <summary>
    /// Идентификатор сделки.
    /// </summary>
    public long TradeId { get; set; }

    /// <summary>
    /// Идентификатор списка заявок.
    /// </summary>
    public long? OrderListId { get; set; }

    /// <summary>
    /// Цена сделки.
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Объём сделки.
    /// </summary>
    public double Quantity { get; set; }

    /// <summary>
    /// Объём сделки в котируемом активе.
    /// </summary>
    public double? QuoteQuantity { get; set; }

    /// <summary>
    /// Коммисия за сделку.
    /// </summary>
    public double Fee { get; set; }

    /// <summary>
    /// Время, в которое была произведена сделка.
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Признак, является ли сторона сделки покупателем.
    /// </summary>
    public bool IsBuyer { get; set; }

    /// <summary>
    /// Признак, является ли сделка заявкой мейкера.
    /// </summary>
    public bool IsMaker { get; set; }

    /// <summary>
    /// Признак, является ли сделка лучшим совпадением.
    /// </summary>
    public bool IsBestMatch { get; set; }

    /// <summary>
    /// Тип сделки.
    /// </summary>
    public BingXDirection Side { get; set; }
}
