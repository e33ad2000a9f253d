using System.Collections.Generic;
using ScriptSolution.Indicators;

namespace ScriptSolution.Data
{
    /// <summary>
    /// Коллекция индикаторов
    /// </summary>
    public class IndicatorsCollection
    {
        /// <summary>
        /// Список индикаторов
        /// </summary>
        public List<AbstractIndicators> Indikators { get; set; }
    }
}
