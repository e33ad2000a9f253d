using System.Collections.Generic;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.CommonSettings.Trading;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;

namespace ScriptSolution.Model.Interfaces
{
    /// <summary>
    /// Описывает информацию по торгуемому инструменту
    /// </summary>
    public interface IFinInfoInstrument
    {
        /// <summary>
        /// Получить комиссию по инструменту
        /// </summary>
        IComissionSettingModel Comission { get; }

        /// <summary>
        /// Получить код торгуемого инструмента
        /// </summary>
        string Symbol { get; }

        /// <summary>
        /// Получить код класса торгуемого инструмента
        /// </summary>
        string ClassCode { get; }

        /// <summary>
        /// Слэйдж
        /// </summary>
        int Slippage { get; }

        /// <summary>
        /// Свечи выбранного ТФ по которописывается алгоритм
        /// </summary>
        ICandlesSeries Candles { get; }

        /// <summary>
        /// Свечи для обработки координат
        /// </summary>
        ICandlesSeries CandlesCompress { get; }

        /// <summary>
        /// Список котировки покупателей контракта
        /// </summary>
        List<IGlassQuotation> QuotationsBuy { get; }

        /// <summary>
        /// Список котировок продавцов контракта
        /// </summary>
        List<IGlassQuotation> QuotationsSell { get; }

        /// <summary>
        /// Лист сделок у котируемого инструмента
        /// </summary>
        List<CandleModel> AllTrades { get; }

        /// <summary>
        /// Дискрета выбранного ТФ, который сделан из выбранного раньше
        /// </summary>
        int PeriodTimeFrameSource { get; }

        /// <summary>
        /// Дискрета ТФ-декомпрессии
        /// </summary>
        int PeriodTimeFrameDecompress { get; }

        /// <summary>
        /// Тип ТФ для котировки который декомпрессируют 
        /// </summary>
        EnumTimeFrame TypeTimeFrameSource { get; }

        /// <summary>
        /// Тип ТФ для котировки которая делалась из декомпресии
        /// </summary>
        EnumTimeFrame TypeTimeFrameDecompress { get; }

        /// <summary>
        /// Торгуемый инструмент
        /// </summary>
        ISecurity Security { get; }

        /// <summary>
        /// Получить счет
        /// </summary>
        string Account { get; }

        /// <summary>
        /// Получить код клиента
        /// </summary>
        string ClientCode { get; }
    }
}
