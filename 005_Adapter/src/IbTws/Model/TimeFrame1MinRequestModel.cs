using System;
using IBApi;
using TimeFrameTransformModel = BelbeNor.Models.TimeFrameTransformModel;

namespace Adapter.IbTws.Model
{
    /// <summary>
    /// Holds the state of one one-minute candle request: the IBApi contract that was asked for, the
    /// request identifier and the candle being built. LastTimeRequest records when the request was
    /// last sent. Nothing in this class checks its values, so callers fill and read all of them.
    /// </summary>
    public class TimeFrame1MinRequestModel
    {
        /// <summary>
        /// Последнее время запроса параметров Бара
        /// </summary>
        public DateTime LastTimeRequest { get; set; }
        /// <summary>
        /// Инструмент
        /// </summary>
        public string Symbol { get; set; }
        /// <inheritdoc cref="BelbeNor.Table.IOrder.ClassCode"/>
        public string ClassCode { get; set; }
        /// <summary>
        /// Идентификатор запроса свечей
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Контракт запроса свечей
        /// </summary>
        public Contract ContractSymbol { get; set; }
        /// <summary>
        /// Свеча (в процессе формирования или полученная)
        /// </summary>
        public BelbeNor.Models.TimeFrameTransformModel.Candles Candle { get; set; }
        /// <summary>
        /// Свеча получена (в процессе формирования)
        /// </summary>
        public bool IsIbTwsTick { get; set; }
    }
}
