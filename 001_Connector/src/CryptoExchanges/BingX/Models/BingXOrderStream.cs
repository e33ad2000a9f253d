using BingX.Net.Enums;

namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о заявках.
/// </summary>
public class BingXOrderStream
{
    /// <summary>
    /// Цена заявки.
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Цена заявки.
    /// </summary>
    public double TradePrice { get; set; }

    /// <summary>
    /// Количество неисполненной заявки.
    /// </summary>
    public double Quantity { get; set; }

    /// <summary>
    /// Сторона выставленной заявки.
    /// </summary>
    public BingXOrderSide Side { get; set; }

    /// <summary>
    /// Последний статус заявки.
    /// </summary>
    public BingXOrderStatus Status { get; set; }

    /// <summary>
    /// Количество сделки.
    /// </summary>
    public double LastQuantityFilled { get; set; }

    /// <summary>
    /// Количество исполненной заявки.
    /// </summary>
    public double QuantityFilled { get; set; }

    /// <summary>
    /// Цена сделки.
    /// </summary>
    public double LastPriceFilled { get; set; }

    /// <summary>
    /// Дата и время обновления трейда по заявке.
    /// </summary>
    public DateTime UpdateTime { get; set; }

    /// <summary>
    /// Инструмент выставленной заявки.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Идентификатор выставленной заявки, присвоенный биржей при её выставлении.
    /// </summary>
    public long OrderId { get; set; }

    /// <summary>
    /// Признак того является ли участник обезличенной сделки покупателем, что считается пассивной стороной.
    /// </summary>
    public bool BuyerIsMaker { get; set; }

    /// <summary>
    /// Код клиента, который был указан при выставлении заявки.
    /// </summary>
    public string ClientOrderId { get; set; } = string.Empty;

    /// <summary>
    /// Идентификатор обезличенной сделки.
    /// </summary>
    public string TradeId { get; set; } = string.Empty;
}
