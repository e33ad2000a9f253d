using System;
using BelbeNor;
using BelbeNor.Table;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    /// <summary>
    /// Описывает класс для работы с ОРДЕРОМ
    /// </summary>
    public interface IOrderTrade                      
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
        /// Volume the order should have after a change; Quantity keeps the current volume until the
        /// change is applied.
        /// </summary>
        double NewQuantity { get; set; }
        /// <summary>
        /// Bar on which the changed order is placed, paired with NewQuantity and NewPrice.
        /// </summary>
        int NewBar { get; set; }
        /// <summary>
        /// Volume still unfilled; it stays apart from Quantity, so a partial fill can be told from
        /// a full one by comparing the two.
        /// </summary>
        double Balance { get; set; }
        /// <summary>
        /// Current state of the order; KillStatus separately records how a cancel ended.
        /// </summary>
        EnumOrderStatus Status { get; set; }

        /// <summary>
        /// Получить - задать id ордера в  qlua(Для ЕТС = 0)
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
        /// Получить - задать цену по заявке
        /// </summary>
        double Price { get; set; }
        /// <summary>
        /// Price the order should be moved to; Price keeps the price now in the order until the
        /// move is done.
        /// </summary>
        double NewPrice { get; set; }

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
        /// Получить-задать признак переноса ордера(в том случае, когда работа происходит внутри окна терминала)
        /// </summary>
        bool MoveOrder { get; set; }

        /// <summary>
        /// Получить количество ORderMove в записи ()
        /// </summary>
        int MoveCurCountOrder { get; set; }

        /// <summary>
        /// Признак осуществления выноса ордера для исполнения за предел min max
        /// </summary>
        bool DeviationKillOrder { get; set; }

        /// <summary>
        /// Запрет выставлять заявку в терминале приостановка функционирования в случае ошибки при переноске заявки
        /// </summary>
        bool DontOrderInTerminal { get; set; }

        /// <summary>
        /// Получить-задать - коментарии отмены
        /// </summary>
        string KillComment { get; set; }

        /// <summary>
        /// Получить признак того, что заявка не снята, снята полностью, снята частично
        /// </summary>
        EnumOrderStatus KillStatus { get; set; }

        /// <summary>
        /// Получить-задать - заявка которую перенесли(отменили) (Return Source[i])
        /// </summary>
        IOrders RefOnOrder { get; set; }

        /// <summary>
        /// Получить-задать - сумма отмены
        /// </summary>
        double KillBalance { get; set; }

        /// <summary>
        /// Получить признак того, что заявка обработана
        /// </summary>
        bool IsHande { get; set; }
    }
}
