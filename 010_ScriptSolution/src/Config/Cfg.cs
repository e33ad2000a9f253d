namespace ScriptSolution.Config
{
    /// <summary>
    /// Настройки ололгики
    /// </summary>
    public class Cfg
    {
        /// <summary>
        /// Доп. класс настроек для загатовак
        /// </summary>
        public Cfg()
        {
        }

        /// <summary>
        /// Перечисление для типа команд ордера
        /// </summary>
        public enum EnumTypeCommand
        {
            /// <summary>
            /// Открыть длину на закрытии бара
            /// </summary>
            BuyAtClose,
            /// <summary>
            /// Открыть длину на заданной цене
            /// </summary>
            BuyAtLimit,
            /// <summary>
            /// Заявка на вход в длинную позицию при пробитии уровня назначения;
            /// при наступлении условия будет выставлена рыночная заявка       
            /// </summary>
            BuyGreater,
            /// <summary>
            /// Открыть длину по цене рынка 
            /// </summary>      
            BuyAtMarket,
            /// <summary>
            /// Трейлинг стоп
            /// </summary>
            BuyAtTrallingStop,
            /// <summary>
            /// Закрыть лонг после закрытия текущего бара;
            /// используется для позиции, открываемой командой "вход в длинную позицию на рыночной цене"
            /// </summary>
            SellAtClose,
            /// <summary>
            /// Тэйк-профит. Выход из длинной позиции, когда достигается заданный уровень прибыли;
            /// используется для позиции, открываемой командой "вход в длинную позицию на рыночной цене"
            /// </summary>
            SellAtProfit,
            /// <summary>
            /// Трейлинг профит
            /// </summary>
            SellAtTrallingProfit,
            /// <summary>
            /// Стоп-лосс. Выход из длинной позиции, когда достигается заданный уровень убытка;
            /// используется для позиции, открываемой командой "вход в длинную позицию на рыночной цене"
            /// </summary>
            SellAtStop,
            /// <summary>
            /// Закрыть длинную позицию по рынку; вызов может быть использован в случае привязки выхода 
            /// к команде( Будет неактивна при BuyAtMarket )
            /// </summary>
            SellAtMarket,
            /// <summary>
            /// Заявка на закрытие длинной позиции должна быть выставлена после срабатывания одной из заявок - тэйк-профит или стоп-лосс;
            /// другая заявка будет снята. 
            /// Используется для позиции, открываемой командой "вход в длинную позицию на рыночной цене"
            /// </summary>
            SellLinkedStop,
            /// <summary>
            /// Стоп отловивает выход за диапазон и если получилось из него выйти меняет цену в заявке на заданный ПРофит
            /// Будет активны кнопки и трейлинг профита и трейлинга стопа
            /// </summary>
            SellStopAndTrallingProfit,
            /// <summary>
            /// Выход из длинной позиции, когда достигается заданный уровень убытка;
            /// используется для настройки выходов по Stop и Trailing Stop 
            /// </summary>
            SellAtStopSetting,
            /// <summary>
            /// Открыть шорт на закрытии бара
            /// </summary>
            ShortAtClose,
            /// <summary>
            /// Открыть шорт на заданной цене
            /// </summary>
            ShortAtLimit,
            /// <summary>
            /// Заявка на вход в короткую позицию при пробитии уровня назначения;
            /// при наступлении условия будет выставлена рыночная заявка
            /// </summary>                                                    
            ShortLess,
            /// <summary>
            /// Открыть шорт по цене рынка
            /// </summary>
            ShortAtMarket,
            /// <summary>
            /// Параметры трейлинг стопа для выхода из короткой позиции
            /// </summary>
            ShortAtTrallingStop,
            /// <summary>
            /// Выйти из short(компенсаторная сделка) после закрытия бара
            /// </summary>
            CoverAtClose,
            /// <summary>
            /// Заявка на закрытие короткой позиции, обеспечивающая получение заданного выигрыша;
            /// позиция может быть как на рыночную цену, так и противоположной заявкой     
            /// </summary>
            CoverAtProfit,
            /// <summary>
            /// Трейлинг профит
            /// </summary>
            CoverAtTrallingProfit,
            /// <summary>
            /// Заявка Stop должна быть выставлена, если будет превышен заданный уровень убытка от входа в короткую позиции
            /// </summary>
            CoverAtStop,
            /// <summary>
            /// Закрытие короткой позиции на рыночной цене.
            /// </summary>
            CoverAtMarket,
            /// <summary>
            /// Заявка, закрывающая короткую позицию, должна быть выставлена после срабатывания одной из заявок — тэйк-профит или стоп-лосс; 
            /// другая заявка будет снята. 
            /// Позиции на вход и выход должны быть открыты на рынке                                                                                     
            /// </summary>               
            CoverLinkedStop,
            /// <summary>
            /// Стоп отловивает выход за диапазон и если получилось из него выйти меняет цену в заявке на заданный ПРофит
            /// Будет активны кнопки и трейлинг профита и трейлинга стопа
            /// </summary>
            CoverStopAndTrallingProfit,
            /// <summary>
            /// Выход из короткой позиции, когда достигается заданный уровень убытка;
            /// Используется для настройки выходов по Stop и Trailing Stop 
            /// </summary>
            CoverAtStopSetting,
            /// <summary>
            /// Отменить ордер ( если вызов будет произходить из Long будет отменена заявка на покупку, в Short - продажу )
            /// </summary>
            KillOrderOpen,
            /// <summary>
            /// Отменить стоп-ордер ( если вызов будет произходить из Long будет отменена заявка на покупку, в Short - продажу )
            /// </summary>                                                                                               
            KillStopOrderOpen,
            /// <summary>
            /// Отменить ордер ( если вызов будет произходить из Long будет отменена заявка на продажу, в Short - покупку )
            /// </summary>                                                                                              
            KillOrderClose,
            /// <summary>
            /// Отменить стоп-ордер ( если вызов будет произходить из Long будет отменена заявка на продажу, в Short - покупку )
            /// </summary>                                                                                          
            KillStopOrderClose,
            /// <summary>
            /// Отменить ордера
            /// </summary>
            KillOrder,
            /// <summary>
            /// Отменить стоп-ордера
            /// </summary>
            KillStopOrder,
            /// <summary>
            /// Отправить сообщение в режиме: "Выполняется"
            /// </summary>
            SendALert,
            /// <summary>
            /// Отправить ордер в режиме "Скрипта" (следует использовать только после открытой позиции, которая
            /// не закрыта. Или после открытого ордера на закрытие позиции ) 
            /// </summary>
            SendOrder,
            /// <summary>
            /// Расчет доп статистик
            /// </summary>
            Statistic,
            /// <summary>
            /// Commands for additional robot services follow; they place no order and are listed
            /// after the order and cancel commands.
            /// </summary>
            CommonWorkTime,
            /// <summary>
            /// Command for the extra MAE/MFE and equity statistics, kept next to the other
            /// statistics commands.
            /// </summary>
            StatMaeMfeEuqity,
            /// <summary>
            /// Command that runs the risk settings of the robot; like the other service commands it
            /// only adds a step to the command list.
            /// </summary>
            RiskRobot,
            /// <summary>
            /// Command that writes the robot log; it sits before CompressTimeFrame, so any code
            /// that stores or compares commands by number sees the same order as this list.
            /// </summary>
            LogRobot,
            /// <summary>
            /// Перекомпануем ТФ
            /// </summary>
            CompressTimeFrame,
            /// <summary>
            /// Commands of the host logic (Adapter and ModulSolution): order types, time-work, risk and
            /// robot-management commands.
            /// </summary>
            Buy,
            BuyBreakEven,
            BuyGreed,
            BuyLimit,
            BuyMarket,
            BuyMarketForBuyLimitOrder,
            BuyMarketForCloseLimitOrder,
            BuyMarketPosition,
            BuyPosition,
            BuySellMarketPosition,
            BuySellPosition,
            BuyStop,
            BuyStopForBuyMarketOrder,
            BuyStopForCloseMarketOrder,
            BuyStopLimit,
            BuyTrallingStop,
            BuyTrellForBuyMarketOrder,
            BuyTrellForCloseMarketOrder,
            CloseAllPositions,
            CloseBuy,
            CloseBuyFromStopLoss,
            CloseFromStopLoss,
            CloseFromTakeProfit,
            CloseMarketPosition,
            ClosePosition,
            CloseSell,
            CloseSellFromStopLoss,
            CloseStop,
            CloseStopLimit,
            CloseTrallingStop,
            CloseTrallingStopOrStop,
            FallBack,
            FilterStop,
            KillCloseLimit,
            KillCloseStop,
            KillOrders,
            KillWorkLimit,
            KillWorkStop,
            LinkedOrders,
            LinkedOrdersForSell,
            MoveToOrderBook,
            MoveToStopOrderBook,
            OpenPosition,
            OpenStop,
            OpenStopLimit,
            OpenTrallingStop,
            ResetClientCode,
            Resume,
            RiskToBack,
            Sell,
            SellBreakEven,
            SellGreed,
            SellLimit,
            SellMarket,
            SellMarketForCloseLimitOrder,
            SellMarketForSellLimitOrder,
            SellMarketPosition,
            SellPosition,
            SellStop,
            SellStopForCloseMarketOrder,
            SellStopForSellMarketOrder,
            SellStopLimit,
            SellTrallingStop,
            SellTrallingStopOrStop,
            SellTrellForCloseMarketOrder,
            SellTrellForSellMarketOrder,
            SetClientCode,
            SetConnectTerminal,
            SetParameters,
            SetStartRobot,
            SetStopRobot,
            SetTradeBySignalIsTradingNowTrue,
            SetTrallingStop,
            StartNewDealLongFromAreaLoss,
            StartNewDealShortFromAreaLoss,
            TodayCloseStopBuyOrder,
            TodayDeleteStopBuyOrder,
            TodayDeleteStopSellOrder,
            UpdatePos,
            /// <summary>
            /// Names the host logic uses for three commands above.
            /// </summary>
            AddMessageInLog = LogRobot,
            SendSignal = SendALert,
            Risk = RiskRobot
        }

        /// <summary>
        /// Параметры для линии индикаторов
        /// </summary>
        public enum LineParamIndiEnum
        {
            /// <summary>
            /// Период
            /// </summary>
            Period,
            /// <summary>
            /// Смещение
            /// </summary>
            Shift,
            /// <summary>
            /// MетодРасчета
            /// </summary>
            Method,
            /// <summary>
            /// ЦенаРасчета
            /// </summary>
            TypePrice,
        }

        /// <summary>
        /// Тип копирования
        /// </summary>
        public enum TypeCopy
        {
            /// <summary>
            /// копирования
            /// </summary>
            Copy,
            /// <summary>
            /// синхронизация
            /// </summary>
            Synchronization,
            /// <summary>
            /// копирования и синхронизация
            /// </summary>
            CopyAndSynchronization,
            /// <summary>
            /// Дублирование
            /// </summary>
            Duplication,
            /// <summary>
            /// Name ModulSolution uses for Copy
            /// </summary>
            Copying = Copy
        }
    }
}
