using System;
using BelbeNor;
using BelbeNor.Table;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    /// <summary>
    /// Модель для работы тралинга профита
    /// </summary>
    public interface ITrallingProfitTrade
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
        /// Volume the trailing-profit order should have after a change; Quantity keeps the current
        /// volume.
        /// </summary>
        double NewQuantity { get; set; }
        /// <summary>
        /// Bar on which the changed trailing-profit order is placed.
        /// </summary>
        int NewBar { get; set; }
        /// <summary>
        /// Unfilled part of the volume, kept apart from Quantity so partial execution can be seen.
        /// </summary>
        double Balance { get; set; }
        /// <summary>
        /// State of the trailing-profit order itself.
        /// </summary>
        EnumOrderStatus Status { get; set; }
        /// <summary>
        /// State of the order produced when the trailing profit triggers, kept apart from Status.
        /// </summary>
        EnumOrderStatus StatusResult { get; set; }
        /// <summary>
        /// Identifier of the trailing-profit order; Number and NumberLinkedOrder hold the order
        /// numbers.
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
        /// Получить задать номер заявки связанной с текущей (Лимитник)
        /// </summary>
        string NumberLinkedOrder { get; set; }

        /// <summary>
        /// Получить-задать цену при достижении которой включается трейлинг профит
        /// </summary>
        double PriceActivation { get; set; }
        /// <summary>
        /// New activation price; PriceActivation keeps the current level until the change is
        /// applied.
        /// </summary>
        double NewPriceActivation { get; set; }

        /// <summary>
        /// Получить - задать цену по заявке
        /// </summary>
        double Price { get; set; }
        /// <summary>
        /// Price used when the trailing profit triggers, as opposed to the order price in Price.
        /// </summary>
        double PriceFilled { get; set; }

        /// <summary>
        /// Получить-задать минимальный край трейлинг профита
        /// </summary>
        double PriceMinMax { get; set; }

        /// <summary>
        /// Получить-задать отступ от эталонной цены
        /// </summary>
        double PriceOtstup { get; set; }

        /// <summary>
        /// Получить-задать спреда от эталонной цены
        /// </summary>
        double PriceSpred { get; set; }

        /// <summary>
        /// Получить - задать признак активен трейлинг профит или нет
        /// </summary>
        bool IsAcitve { get; set; }

        /// <summary>
        /// Получить - задать цену входа-выхода по которой сработал сигнал]
        /// </summary>
        double SignalPrice { get; set; }

        /// <summary>
        /// Получить - задать название метки по которой вошли в позицию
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
        /// Получить - задать признак корректировки отступа относительно окончательной цены 
        /// </summary>
        EnumTypeChange TypeOtstup { get; set; }

        /// <summary>
        /// Получить - задать признак корректировки отступа по спреду и последней котировки 
        /// </summary>
        EnumTypeChange TypeSpred { get; set; }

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
        /// Получить признак того, что заявка обработана
        /// </summary>
        bool IsHande { get; set; }
    }
}
