using ScriptSolution.Config;

namespace ScriptSolution.Indicators.Interfaces
{
    /// <summary>
    /// Интерфейс описывает настройки линии
    /// </summary>
    internal interface ISettingLines
    {
        /// <summary>
        /// Получить цену расчетов
        /// </summary>
        ParamIndicators.EnumPriceSeries TypePriceSeries { get; }
    }
}
