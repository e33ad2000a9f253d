using System;
using Connector.CryptoExchanges.Phemex.Enums;

namespace Connector.CryptoExchanges.Phemex.Models;

/// <summary>
/// A single executed trade with side, price, size and time.
/// </summary>
public class PhemexTrade
{
    /// <summary>
    /// Направление сделки
    /// </summary>
    public PhemexDirection Side { get; set; }

    /// <summary>
    /// Цена
    /// </summary>
    public double Price { get; set; }

    /// <summary>
    /// Размер
    /// </summary>
    public double Amount { get; set; }

    /// <summary>
    /// Символ
    /// </summary>
    public string Symbol { get; set; } = string.Empty;
        
    /// <summary>
    /// Время сделки
    /// </summary>
    public DateTime TradeTime { get; set; }
}
