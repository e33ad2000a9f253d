using Connector.Tinkoff.Enums;
using System;

namespace Connector.Tinkoff.Models
{
    /// <summary>
    /// Instrument reference data as returned by the broker, before it is mapped to terminal
    /// securities.
    /// </summary>
    public class TinkoffInstrumentRalleTiaModel
    {
        /// <summary>
        /// Код инструмента
        /// </summary>
        public string Symbol { get; set; } = string.Empty;

        /// <summary>
        /// Название инструмента
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Class code of the instrument; copied into both lookup maps and used in every order, deal
        /// and position.
        /// </summary>
        public string ClassCode { get; set; } = string.Empty;

        /// <summary>
        /// В одном лоте может быть несколько бумаг
        /// </summary>
        public double Lot { get; set; }

        /// <summary>
        /// Биржа
        /// </summary>
        public string Exchange { get; set; } = string.Empty;

        /// <summary>
        /// Гарантийное обеспечение при покупке фьючерса
        /// </summary>
        public double MarginBuy { get; set; }

        /// <summary>
        /// Гарантийное обеспечение при продаже фьючерса
        /// </summary>
        public double MarginSell { get; set; }

        /// <summary>
        /// По сколько пунктов может изменяться цена
        /// </summary>
        public double PriceIncrement { get; set; }

        /// <summary>
        /// Стоимость одного пункта цены
        /// </summary>
        public double PriceStep { get; set; }

        /// <summary>
        /// Торговый статус
        /// </summary>
        public string TradingStatus { get; set; } = string.Empty;

        /// <summary>
        /// Точность цены
        /// </summary>
        public int AccuracyPrice { get; set; }

        /// <summary>
        /// Точность лота
        /// </summary>
        public int AccuracyLot { get; set; }

        /// <summary>
        /// Дата экспирации
        /// </summary>
        public DateTime Expire { get; set; }

        /// <summary>
        /// UID-инструмента
        /// </summary>
        public string InstrumentUid { get; set; } = string.Empty;
    }
}
