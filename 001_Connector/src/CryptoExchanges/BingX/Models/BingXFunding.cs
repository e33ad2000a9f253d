namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Класс, использующийся для хранения информации о ставке финансирования.
/// </summary>
public class BingXFunding
{
    /// <summary>
    /// Код актива.
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Ставка финансирования.
    /// </summary>
    public double Funding { get; set; }
}
