using System;
using BelbeNor.Table;

namespace Adapter.Logic.LogicServerHistory
{
    /// <summary>
    /// Инструмент, по которому запрошены тиковые данные, и состояние их загрузки.
    /// </summary>
    public class InstrumentsTicks
    {
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public ISecurity Sec { get; set; }
        /// <summary>
        /// Время запроса тиков (локальное).
        /// </summary>
        public DateTime LoadTimeReqest { get; set; }
        public bool IsLoad { get; set; }
        public long LastNumberTick { get; set; }
    }
}
