namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о стакане
/// </summary>
public class BingXOrderBook
{
    /// <summary>
    /// Инструмент выставленной заявки.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Спрос.
    /// </summary>
    public IEnumerable<BingXOrderBookEntry> Bids { get; set; } = Array.Empty<BingXOrderBookEntry>();

    /// <summary>
    /// Предложение.
    /// </summary>
    public IEnumerable<BingXOrderBookEntry> Asks { get; set; } = Array.Empty<BingXOrderBookEntry>();
}

/// <summary>
/// One price level of the book; both fields are converted to double from the library's values, so
/// very precise prices may lose digits.
/// </summary>
public class BingXOrderBookEntry
{
    /// <summary>
    /// Цена котировки.
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Количество актива.
    /// </summary>
    public double Quantity { get; set; }
}
