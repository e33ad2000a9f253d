namespace Connector.CryptoExchanges.Mexc.Models;

public class MexcTradeAlgo
{
    public string Symbol { get; set; } = string.Empty;
    /// <summary>
    /// ClassCode names the market class the trade belongs to.
    /// </summary>
    public string ClassCode { get; set; } = string.Empty;
    /// <summary>
    /// Цена
    /// </summary> 
    public double Price { get; set; }
    /// <summary>
    /// Объем
    /// </summary>
    public double Volume { get; set; }
    /// <summary>
    /// Покупка
    /// </summary>
    public bool IsBuy { get; set; }
    /// <summary>
    /// Номер сделки в торговой системе
    /// </summary>
    public long TradeNum { get; set; }
    /// <summary>
    /// Время сделки
    /// </summary>
    public DateTime TradeTime { get; set; }
    /// <summary>
    /// Кол-во в лотах
    /// </summary>
    public double Qty { get; set; }

}
