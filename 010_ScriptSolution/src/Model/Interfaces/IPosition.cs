using System;
using BelbeNor;
using BelbeNor.BaseClass;

namespace ScriptSolution.Model.Interfaces
{
    /// <summary>
    /// Описывает куда идет записать инфа по позиции
    /// </summary>
    public interface IPosition
    {
        /// <summary>
        /// Получить счет
        /// </summary>
        string Account { get; }

        /// <summary>
        /// Получить код клиента
        /// </summary>
        string ClientCode { get; }

        /// <summary>
        /// Получить позицию
        /// </summary>
        double Pos { get; }
        
        /// <summary>
        /// Получить признак реальности позиции 
        /// </summary>
        bool IsReal { get; }

        /// <summary>
        /// Получить признак закрытия позиции (Pos == 0)
        /// </summary>
        bool IsDelPos { get; }

        /// <summary>
        /// Получить количество лотов вошедших в позицию
        /// </summary>
        double QuantityOpen { get; }

        /// <summary>
        /// Получить количество лотов вышедших из позиции
        /// </summary>
        double QuantityClose { get; }
        
        /// <summary>
        /// Получить признак, что позиция длинная
        /// </summary>
        bool IsLong { get; }

        /// <summary>
        /// Получить признак, что позиция Короткая
        /// </summary>
        bool IsShort { get; }

        /// <summary>
        /// Получить название контракта
        /// </summary>
        string Symbol { get; }

        /// <summary>
        /// Получить код позиции
        /// </summary>
        string ClassCode { get; }
        
        /// <summary>
        /// Получить-задать инфу о позиции
        /// </summary>
        string Info { get; set; }

        /// <summary>
        /// Получить прибыль
        /// </summary>
        double CalcProfit { get; }

        /// <summary>
        /// Получить стоп позиции
        /// </summary>
        double CalcStop { get; }

        /// <summary>
        /// Получить требуемой прибыли для активации трейлинга стопа в долларах
        /// </summary>
        double CalcTrallingStopActive { get; }
        
        /// <summary>
        /// Получить время входа в позицию в UTC
        /// </summary>
        DateTime EntryTime { get; }

        /// <summary>
        /// Получить время входа в позицию
        /// </summary>
        DateTime EntryTimeLocal { get; }

        /// <summary>
        /// Получить бар входа
        /// </summary>
        int EntryBar { get; }
        
        /// <summary>
        /// Получить цену входа в позицию
        /// </summary>
        double EntryPrice { get; }
        
        /// <summary>
        /// Получить название сигнала входа
        /// </summary>
        string EntryNameSignal { get; }

        /// <summary>
        /// Получить признак активности заявки входа
        /// </summary>
        bool EntryIsActive { get; }

        /// <summary>
        /// Получить статус ордера входа
        /// </summary>
        EnumOrderStatus EntryOrderStatus { get; }

        /// <summary>
        /// Получить время выхода из позиции в UTC
        /// </summary>
        DateTime ExitTime { get; }
        
        /// <summary>
        /// Получить время выхода из позиции
        /// </summary>
        DateTime ExitTimeLocal { get; }


        /// <summary>
        /// Получить бар из позиции
        /// </summary>
        int ExitBar { get; }

        /// <summary>
        /// Получить цену выхода из позиции
        /// </summary>
        double ExitPrice { get; }

        /// <summary>
        /// Получить название сигнала выхода
        /// </summary>
        string ExitNameSignal { get; }

        /// <summary>
        /// Получить признак активности заявки выхода
        /// </summary>
        bool ExitIsActive { get; }

        /// <summary>
        /// Получить статус выходного ордера
        /// </summary>
        EnumOrderStatus ExitOrderStatus { get; }

        /// <summary>
        /// Получить статистику заключенной по кругу позиции
        /// </summary>
        IStatisticDeal Statistic { get; }
    }
}
