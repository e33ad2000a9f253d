using System;
using BelbeNor;
using BelbeNor.Table;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    /// <summary>
    /// Описывает класс для работы со СТОП-ОРДЕРОМ
    /// </summary>
    public interface IStopOrderTrade            
    {
        /// <summary>
        /// Получить название контракта
        /// </summary>
        string Symbol { get; set; }

        /// <summary>
        /// Получить код позиции
        /// </summary>
        string ClassCode { get; set; }
        
        /// <summary>
        /// Получить признак, ордер(заявка) была создана при перезапуске робота(true) или мы ее создали(false)
        /// </summary>
        bool ReturnCallBack { get; set; }
        
        /// <summary>
        /// Получить - задать данные о дате выставления
        /// </summary>
        DateTime Date { get; set; }

        /// <summary>
        /// Получить время выставления заявки в UTC время
        /// </summary>
        DateTime DateLocal { get; set; }

        /// <summary>
        /// Получить - задать операция по ордеру(купить, продать, вывод лишней суммы, списать плату)
        /// </summary>
        EnumOperation Operation { get; set; }

        /// <summary>
        /// Получить - задать объем заявки
        /// </summary>
        double Quantity { get; set; }
        /// <summary>
        /// Volume the stop order should have after a change; Quantity keeps the current volume
        /// until then.
        /// </summary>
        double NewQuantity { get; set; }
        /// <summary>
        /// Bar on which the changed stop order is placed.
        /// </summary>
        int NewBar { get; set; }
        /// <summary>
        /// Unfilled part of the stop order volume, kept apart from Quantity so partial execution
        /// can be seen.
        /// </summary>
        double Balance { get; set; }
        /// <summary>
        /// State of the stop order itself.
        /// </summary>
        EnumOrderStatus Status { get; set; }
        /// <summary>
        /// State of the result of the triggered stop, kept apart from Status because a stop can be
        /// triggered while its resulting order is still being filled.
        /// </summary>
        EnumOrderStatus StatusResult { get; set; }
        /// <summary>
        /// Identifier of the stop order; Number holds the order number and NumberLinkedOrder the
        /// linked one.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Получить - задать бар выставления ордера
        /// </summary>
        int Bar { get; set; }

        /// <summary>
        /// Получить - задать номер заявки
        /// </summary>
        string Number { get; set; }

        /// <summary>
        /// Получить задать номер заявки связанной с текущей (Лимитник или Линкед)
        /// </summary>
        string NumberLinkedOrder { get; set; }

        /// <summary>
        /// Получить - задать цену по заявке
        /// </summary>
        double Price { get; set; }
        /// <summary>
        /// Stop price the order should be moved to; Price keeps the current stop price until the
        /// move.
        /// </summary>
        double NewPrice { get; set; }
        /// <summary>
        /// Price used once the stop fires, as opposed to the trigger price in Price.
        /// </summary>
        double PriceFilled { get; set; }
        /// <summary>
        /// New value for PriceFilled, set together with NewPrice when the stop order is moved.
        /// </summary>
        double NewPriceFilled { get; set; }

        /// <summary>
        /// Получить - задать цену входа-выхода по которой сработал сигнал]
        /// </summary>
        double SignalPrice { get; set; }

        /// <summary>
        ///  Получить - задать название метки по которой вошли в позицию
        /// </summary>
        string SignalName { get; set; }

        /// <summary>
        /// Получить-задать признак того, что заявка должна быть снята
        /// </summary>
        bool Kill { get; set; }
        
        /// <summary>
        /// Получить - задать данные о дате выставления для отмены и перестановки ( используется для синхронизации )
        /// </summary>
        DateTime KillDate { get; set; }

        /// <summary>
        /// Получить-задать признак того, что заявка находится в режиме безубытка (БУ активировано, но еще не отработанно )
        /// </summary>
        bool IsBreakevenActive { get; set; }


        /// <summary>
        /// Запрет выставлять заявку в терминале приостановка функционирования в случае ошибки при переноске заявки
        /// </summary>
        bool DontOrderInTerminal { get; set; }

        /// <summary>
        /// Получить-задать - коментарии отмены
        /// </summary>
        string KillComment { get; set; }

        /// <summary>
        /// Получить-задать - заявка которую перенесли(отменили) (Return Source[i])
        /// </summary>
        IStop RefOnStopOrder { get; set; }

        /// <summary>
        /// Получить-задать - последний раз заявку проверили
        /// </summary>
        DateTime LastCheckRefOnStopOrder { get; set; }

        /// <summary>
        /// Получить признак того, что заявка обработана
        /// </summary>
        bool IsHande { get; set; }
    }
}
