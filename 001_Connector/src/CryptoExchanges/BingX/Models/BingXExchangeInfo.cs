namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о торговых инструментах.
/// </summary>
public class BingXExchangeInfo
{
    /// <summary>
    /// Размер лота.
    /// </summary>
    public double LotSize { get; set; }

    /// <summary>
    /// Точность объема.
    /// </summary>
    public int AccuracyLostSize { get; set; }

    /// <summary>
    /// Щаг цены.
    /// </summary>
    public double PriceStep { get; set; }

    /// <summary>
    /// Точность цены.
    /// </summary>
    public int AccuracyPrice { get; set; }

    /// <summary>
    /// Минимальный объём заявки.
    /// </summary>
    public double MinAmount { get; set; }

    /// <summary>
    /// Максимальный объём заявки.
    /// </summary>
    public double MaxAmount { get; set; }

    /// <summary>
    /// Код инструмента.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Код базового актива.
    /// </summary>
    public string BaseAsset { get; set; } = string.Empty;

    /// <summary>
    /// Код котируемого актива.
    /// </summary>
    public string QuoteAsset { get; set; } = string.Empty;
}
