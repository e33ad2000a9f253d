using BingX.Net.Enums;
using Connector.CryptoExchanges.BingX.Enums;

namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о заявках.
/// </summary>
public class BingXOrder
{
    /// <summary>
    /// Цена заявки.
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Количество неисполненной заявки.
    /// </summary>
    public double QuantityRemaining { get; set; }

    /// <summary>
    /// Количество заявки.
    /// </summary>
    public double Quantity { get; set; }

    /// <summary>
    /// Сторона выставленной заявки.
    /// </summary>
    public BingXDirection Side { get; set; }

    /// <summary>
    /// Дата и время выставления заявки.
    /// </summary>
    public DateTime CreatedTime { get; set; }

    /// <summary>
    /// Последний статус заявки.
    /// </summary>
    public BingXOrderStatus Status { get; set; }

    /// <summary>
    /// Инструмент выставленной заявки.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Код клиента, который был указан при выставлении заявки.
    /// </summary>
    public string ClientOrderId { get; set; } = string.Empty;

    /// <summary>
    /// Идентификатор выставленной заявки, присвоенный биржей при её выставлении.
    /// </summary>
    public string OrderId { get; set; } = string.Empty;
}
