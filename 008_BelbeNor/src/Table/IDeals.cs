using System;

namespace BelbeNor.Table
{
  #region Интерфейс сделки
  /// <summary>
  /// Интерфейс сделки
  /// </summary>
  public interface IDeals
    {
        /// <summary>
        /// Дата и время сделки
        /// </summary>
        DateTime DateTrade { get; set; }
        /// <summary>
        /// Идентификатор ордера
        /// </summary>
        string OrderId { get; set; }
        /// <summary>
        /// Идентификатор сделки
        /// </summary>
        string TradeId { get; set; }
        /// <summary>
        /// Код класса
        /// </summary>
        string ClassCode { get; set; }
        /// <summary>
        /// Код инструмента
        /// </summary>
        string Symbol { get; set; }
        /// <summary>
        /// Тип операции
        /// </summary>
        EnumOperation Operation { get; set; }
        /// <summary>
        /// Счет в торговой системе
        /// </summary>
        string Account { get; set; }
        /// <summary>
        /// цена за единицу инструмента
        /// </summary>
        double Price { get; set; }
        /// <summary>
        /// количество инструмента в сделке
        /// </summary>
        double Quantity { get; set; }
        /// <summary>
        /// комментарий к сделке
        /// </summary>
        string Comment { get; set; }
        /// <summary>
        /// Клиентский код
        /// </summary>
        string ClientCode { get; set; }
        /// <summary>
        /// Объём сделки
        /// </summary>
        double Volume { get; set; }
        /// <summary>
        /// обозначает, есть ли заявка взяла ликвидность или дала ее рынку
        /// </summary>
        bool IsMaker { get; set; }
    }
    #endregion
}
