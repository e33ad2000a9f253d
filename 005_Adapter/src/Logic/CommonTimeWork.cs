/*
 * Decides from a robot's weekly time windows whether a translated trading command may go through
 * now. When an end-of-period close window is active, it also turns a FilterStop command into a
 * market close. Execute sorts the command into an opening/stop group, a closing group or the
 * FilterStop case. It then calls the private window checks, which share IsDayTrade and an
 * inclusive TimeOfDay range test. The robot's ExceptionJob string is shared state: Execute sets it
 * to the time marker when it blocks a command, and both public methods clear it only while it
 * still holds that marker.
 */
using ScriptSolution;
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;
using System;
using static ScriptSolution.Config.Cfg;
using BelbeNor.Config;

namespace Adapter.Logic
{
    public class CommonTimeWork
    {

        /// <summary>
        /// Supplies the server clock for every window check and the monitor used for error reports.
        /// </summary>
        AbstractTerminal _absTerm;

        /// <summary>
        /// Used only in the FilterStop path to cancel orders before an end-of-period close.
        /// </summary>
        CommonFunction _commonFunc;
        /// <summary>
        /// Leaves both fields null, which is enough for CheckJobTime because it reads neither;
        /// Execute needs the other constructor.
        /// </summary>
        public CommonTimeWork()
        {

        }

        public CommonTimeWork(AbstractTerminal abstractTerminal, CommonFunction commonFunc)
        {
            _absTerm = abstractTerminal;

            _commonFunc = commonFunc;
        }

        /// <summary>
        /// Выполнить.
        /// </summary>
        /// <param name="brModel">Модель робота</param>
        /// <param name="inner">Класс с информацией о параметрах транслирования</param>
        /// <param name="finInfo">Финансовая информация по инструменту</param>
        /// <returns></returns>
        public bool Execute(BaseRobotModel brModel, InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {

            if (brModel.TimeTradeModel.TimeOpenPozModelslist.Count < 0)
            {
                return true;
            }

            // Any exception inside is written to the robot's personal log and to the monitor, then
            // control falls through to the final return true, so the command is let through.
            try
            {

                // FilterStop is handled only by the block further down, and TodayCloseStopBuyOrder
                // skips every check and reaches the final return true.
                if (inner.TypeCommand != EnumTypeCommand.FilterStop
                    && inner.TypeCommand != EnumTypeCommand.TodayCloseStopBuyOrder)
                {
                    // Opening, stop and break-even commands belong here. When the robot uses real
                    // stops or physical close-management orders, every other command type also
                    // lands here, closing ones included. A close command therefore reaches the
                    // close-window check below only when this block does not return.
                    if (EnumTypeCommand.BuyGreed == inner.TypeCommand ||
                    EnumTypeCommand.SellGreed == inner.TypeCommand ||
                    EnumTypeCommand.BuyLimit == inner.TypeCommand ||
                    EnumTypeCommand.BuyMarket == inner.TypeCommand ||
                    EnumTypeCommand.SellLimit == inner.TypeCommand ||
                    EnumTypeCommand.SellMarket == inner.TypeCommand ||
                    EnumTypeCommand.BuyStop == inner.TypeCommand ||
                    EnumTypeCommand.SellBreakEven == inner.TypeCommand ||
                    EnumTypeCommand.BuyBreakEven == inner.TypeCommand ||
                    EnumTypeCommand.SellStop == inner.TypeCommand ||
                           brModel.StopOrdersForRobot.IsRealStop ||
                           brModel.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder)
                    {
                        // With at least one window configured this branch always returns; with an
                        // empty list it clears the time marker and falls through to the
                        // close-command check.
                        if (brModel.TimeTradeModel.TimeOpenPozModelslist.Count > 0)
                        {
                            DateTime curDate;
                            curDate = _absTerm.TimeServer;

                            if (brModel.TimeTradeModel.IgnorTimeExchange)
                            {
                                curDate = DateTime.Now;
                            }

                            if (!brModel.IsPretradeEmulationEnd)
                            {
                                curDate = brModel.ServiceParam.ServerTime;
                            }

                            // The command is refused when no opening window covers now, or when an
                            // only-close window covers now. The marker stays until a later allowed
                            // call or CheckJobTime clears it.
                            if (!IsAllowTrade(brModel, inner, finInfo) || IsCloseTrade(brModel, inner, finInfo))
                            {
                                brModel.ExceptionJob = CfgBelbeNor.ExceptionJobTime;
                                return false;

                            }
                            else
                            {
                                // Both branches clear the marker and allow the command. The
                                // equality test keeps any other exception text that was set
                                // elsewhere.
                                if (brModel.IsPretradeEmulationEnd)
                                {
                                    if (brModel.ExceptionJob == CfgBelbeNor.ExceptionJobTime)
                                    {
                                        brModel.ExceptionJob = "";
                                    }

                                    return true;
                                }
                                else
                                {
                                    //Нужен чтобы эмуляция прошла и подхватила цены и индикаторы
                                    if (!brModel.IsPretradeEmulationEnd)
                                    {
                                        if (brModel.ExceptionJob == CfgBelbeNor.ExceptionJobTime)
                                        {
                                            brModel.ExceptionJob = "";
                                        }
                                        return true;
                                    }
                                }
                            }
                        }

                        else
                        {
                            // No windows at all means no time restriction, so a leftover time
                            // marker is removed.
                            if (brModel.ExceptionJob == CfgBelbeNor.ExceptionJobTime)
                            {
                                brModel.ExceptionJob = "";
                            }

                        }


                    }

                    // Close, stop-loss, take-profit and area-loss restart commands are judged only
                    // against close-permission windows.
                    if (EnumTypeCommand.CloseBuy == inner.TypeCommand ||
                    EnumTypeCommand.CloseSell == inner.TypeCommand ||
                    EnumTypeCommand.TodayDeleteStopBuyOrder == inner.TypeCommand ||
                    EnumTypeCommand.TodayDeleteStopSellOrder == inner.TypeCommand ||
                    EnumTypeCommand.CloseBuyFromStopLoss == inner.TypeCommand ||
                    EnumTypeCommand.CloseSellFromStopLoss == inner.TypeCommand ||
                    EnumTypeCommand.CloseFromStopLoss == inner.TypeCommand ||
                    EnumTypeCommand.CloseFromTakeProfit == inner.TypeCommand ||
                    EnumTypeCommand.StartNewDealLongFromAreaLoss == inner.TypeCommand ||
                    EnumTypeCommand.StartNewDealShortFromAreaLoss == inner.TypeCommand

                    )
                    {
                        // With no used AllowClosePoz or OnlyAddPosOrder window, IsAllowCloseTrade
                        // returns true, so closing is unrestricted.
                        if (!IsAllowCloseTrade(brModel, inner, finInfo))
                        {
                            return false;
                        }
                        else
                        {

                            return true;
                        }

                    }



                }

                //если закрытия перед окончанием Периода мониторим должен идти любым возвратом
                if (inner.TypeCommand == EnumTypeCommand.FilterStop)
                {
                    // Windows that do not cover the current time are skipped. The first used
                    // OnlyClosePoz window with a close or kill flag that does cover it decides the
                    // result.
                    for (int h = 0; h < brModel.TimeTradeModel.TimeOpenPozModelslist.Count; h++)
                    {
                        TimeOpenPozModel timeModel = brModel.TimeTradeModel.TimeOpenPozModelslist[h];

                        if (timeModel.TypeAction == EnumTimeAction.OnlyClosePoz && timeModel.IsUse)
                        {
                            if (timeModel.IsClosePoz || timeModel.IsKillOrdersForClose || timeModel.IsKillOrdersForOpen)
                            {
                                // Only after pretrade emulation has ended are orders actually
                                // cancelled; during emulation no kill call is made.
                                if (brModel.IsPretradeEmulationEnd)
                                {
                                    DateTime curDate;
                                    curDate = _absTerm.TimeServer;

                                    if (brModel.TimeTradeModel.IgnorTimeExchange)
                                    {
                                        curDate = DateTime.Now;
                                    }

                                    if (IsDayTrade(timeModel, curDate))
                                    {
                                        // Both bounds are inclusive and only the time of day is
                                        // compared. For a 18:40–18:45 window, 18:45:00 matches and
                                        // 18:45:01 does not. A window whose end is earlier than
                                        // its start matches no time.
                                        if (curDate.TimeOfDay >= timeModel.TimeStart.TimeOfDay)
                                        {

                                            if (curDate.TimeOfDay <= timeModel.TimeEnd.TimeOfDay)
                                            {
                                                if (inner.TypeCommand == EnumTypeCommand.FilterStop)
                                                {
                                                    // The third argument is true when
                                                    // IsKillOrdersForOpen or IsClosePoz is set, and the
                                                    // fourth when IsKillOrdersForClose or IsClosePoz is
                                                    // set. A window with only IsClosePoz passes true for
                                                    // both.
                                                    if (_commonFunc.KillAllOrders(brModel, "Закрытие перед окончание периода", timeModel.IsKillOrdersForOpen || timeModel.IsClosePoz, timeModel.IsKillOrdersForClose || timeModel.IsClosePoz))
                                                    {
                                                        if (timeModel.IsClosePoz)
                                                        {
                                                            inner.Signal = "Закрытие перед окончание периода: " + timeModel.TimeEnd.ToShortTimeString() + " " + inner.Signal;
                                                            // The signal is prefixed first, so the log text
                                                            // shows the window end before the original signal.
                                                            SetCloseEndPeriod(inner, finInfo);
                                                            return true;
                                                        }
                                                    }
                                                }
                                                // Reached when the window only asks for orders to be
                                                // killed, or when KillAllOrders returned false; the
                                                // command is refused.
                                                return false;
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // During emulation IsCloseTrade reads the server time, because
                                    // its local-clock switch needs emulation to have ended. It
                                    // tests every used OnlyClosePoz window, not just this one.
                                    if (timeModel.IsClosePoz)
                                    {

                                        
                                        if (IsCloseTrade(brModel, inner, finInfo))
                                        {
                                            if (inner.TypeCommand == EnumTypeCommand.FilterStop)
                                            {
                                                inner.Signal = "Закрытие перед окончание периода: " + timeModel.TimeEnd.ToShortTimeString() + " " + inner.Signal;
                                                SetCloseEndPeriod(inner, finInfo);
                                                return true;
                                            }
                                            return false;
                                        }

                                            
                                        
                                    }

                                }

                            }

                        }

                    }

                }




            }
            catch (Exception ex)
            {

                // The number is one past the current count of the robot's personal log entries.
                PersonalLog personalLog = new();
                personalLog.Message = "Не удалось проверить риски, возможно ошибка после массового изменения роботов";
                personalLog.NameRobot = brModel.Name;
                personalLog.ClientCode = brModel.ClientCode;
                personalLog.DateTimeMessage = _absTerm.TimeServer;
                personalLog.NumberMessage = brModel.PersonalLogs.Count + 1;


                brModel.Raise_OnAddPersonalLog(personalLog);

                // The monitor message carries the exception text; the false argument is passed
                // through unchanged.
                _absTerm.BaseMon.Raise_OnSomething("Не удалось проверить время работы, возможно ошибка после массового изменения роботов. " + ex.Message, false);

            }



            // Also reached by FilterStop when no window applies, and by commands outside both
            // groups.
            return true;
        }

        /// <summary>
        /// Проверить работу на бирже.
        /// </summary>
        /// <param name="brModel">Модель робота</param>
        /// <param name="curOpen">Дата исполнения</param>
        public void CheckJobTime(BaseRobotModel brModel, DateTime curOpen)
        {
            // Before pretrade emulation ends, the marker is left as it is.
            if (!brModel.IsPretradeEmulationEnd)
            {
                return;
            }

            if (brModel.TimeTradeModel.TimeOpenPozModelslist.Count > 0)
            {

                DateTime curDate;
                // The caller's execution time is used, not the server clock, unless the robot
                // ignores exchange time.
                curDate = curOpen;
                if (brModel.TimeTradeModel.IgnorTimeExchange)
                {
                    curDate = DateTime.Now;
                }


                // Every window is checked regardless of IsUse and TypeAction, unlike the private
                // checks.
                for (int h = 0; h < brModel.TimeTradeModel.TimeOpenPozModelslist.Count; h++)
                {
                    TimeOpenPozModel timeModel = brModel.TimeTradeModel.TimeOpenPozModelslist[h];

                    if (curDate.TimeOfDay >= timeModel.TimeStart.TimeOfDay)
                    {

                        // The end bound is exclusive here, while the private checks use an
                        // inclusive end. At exactly TimeEnd this method leaves the marker, while
                        // IsAllowTrade still allows.
                        if (curDate.TimeOfDay < timeModel.TimeEnd.TimeOfDay)
                        {
                            if (IsDayTrade(timeModel, curDate))
                            {
                                if (brModel.ExceptionJob == CfgBelbeNor.ExceptionJobTime)
                                {
                                    brModel.ExceptionJob = "";
                                }
                                // If no window covers the time, the loop ends and the marker set
                                // by Execute stays.
                                return;
                            }
                        }
                    }
                }

            }
            else
            {
                // An empty window list always clears the time marker.
                if (brModel.ExceptionJob == CfgBelbeNor.ExceptionJobTime)
                {
                    brModel.ExceptionJob = "";
                }
            }

        }

        /// <summary>
        /// Если разрешен торговля, если нет ограничения для входа и выхода в другое режиме
        /// </summary>
        /// <param name="brModel">Модель робота</param>
        /// <param name="inner">Класс с информацией о параметрах транслирования</param>
        /// <param name="finInfo">Финансовая информация по инструменту</param>
        /// <returns></returns>
        private bool IsAllowTrade(BaseRobotModel brModel, InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {
            string nameSecCode = inner.Symbol;
            DateTime curDate;
            // The local clock replaces server time only when exchange time is ignored and
            // emulation has ended.
            curDate = _absTerm.TimeServer;

            if (brModel.TimeTradeModel.IgnorTimeExchange && brModel.IsPretradeEmulationEnd)
            {
                curDate = DateTime.Now;
            }


            // Set as soon as one used opening window exists, whether or not it covers now.
            bool HasTimeLimit = false;
            for (int h = 0; h < brModel.TimeTradeModel.TimeOpenPozModelslist.Count; h++)
            {
                TimeOpenPozModel timeModel = brModel.TimeTradeModel.TimeOpenPozModelslist[h];
                if (timeModel.IsUse)
                {
                    //проверка что назначен доступ для открытия
                    if (timeModel.TypeAction == EnumTimeAction.Allow || timeModel.TypeAction == EnumTimeAction.OnlyAddPosOrder)
                    {
                        HasTimeLimit = true;

                        if (IsDayTrade(timeModel, curDate))
                        {
                            if (curDate.TimeOfDay >= timeModel.TimeStart.TimeOfDay)
                            {

                                if (curDate.TimeOfDay <= timeModel.TimeEnd.TimeOfDay)
                                {

                                    // One matching window is enough; the remaining windows are not
                                    // examined.
                                    return true;
                                }

                            }
                        }
                    }

                }
            }

            // Example: one used Allow window, 10:00–18:00, Monday to Friday. On Saturday at 12:00
            // the flag is set but the day test fails, so the result is false. With no Allow or
            // OnlyAddPosOrder windows the result is true.
            if (HasTimeLimit)
            {
                return false;
            }

            return true;//нет ограничений всегда доступно
        }

        /// <summary>
        /// Если разрешен торговля, если нет ограничения для входа и выхода в другое режиме, для закрытия
        /// </summary>
        /// <param name="brModel">Модель робота</param>
        /// <param name="inner">Класс с информацией о параметрах транслирования</param>
        /// <param name="finInfo">Финансовая информация по инструменту</param>
        /// <returns></returns>
        private bool IsAllowCloseTrade(BaseRobotModel brModel, InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {
            string nameSecCode = inner.Symbol;
            DateTime curDate;
            // Same clock rule as IsAllowTrade.
            curDate = _absTerm.TimeServer;


            if (brModel.TimeTradeModel.IgnorTimeExchange && brModel.IsPretradeEmulationEnd)
            {
                curDate = DateTime.Now;
            }

            bool HasTimeLimit = false;
            for (int h = 0; h < brModel.TimeTradeModel.TimeOpenPozModelslist.Count; h++)
            {
                TimeOpenPozModel timeModel = brModel.TimeTradeModel.TimeOpenPozModelslist[h];
                if (timeModel.IsUse)
                {
                    //проверка что назначен доступ для закрытие
                    if (timeModel.TypeAction == EnumTimeAction.AllowClosePoz || timeModel.TypeAction == EnumTimeAction.OnlyAddPosOrder)
                    {
                        // OnlyAddPosOrder windows count for both opening and closing, so one such
                        // window restricts both.
                        HasTimeLimit = true;

                        if (IsDayTrade(timeModel, curDate))
                        {
                            if (curDate.TimeOfDay >= timeModel.TimeStart.TimeOfDay)
                            {

                                if (curDate.TimeOfDay <= timeModel.TimeEnd.TimeOfDay)
                                {

                                    return true;
                                }

                            }
                        }
                    }

                }
            }

            // Any used close-permission window that does not cover now blocks closing. Without
            // such windows closing is always allowed.
            if (HasTimeLimit)
            {
                return false;
            }

            return true;//нет ограничений всегда доступно
        }

        /// <summary>
        /// Если сейчас время закрытия позиции
        /// </summary>
        /// <param name="brModel">Модель робота</param>
        /// <param name="inner">Класс с информацией о параметрах транслирования</param>
        /// <param name="finInfo">Финансовая информация по инструменту</param>
        /// <returns></returns>
        private bool IsCloseTrade(BaseRobotModel brModel, InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {

            string nameSecCode = inner.Symbol;
            DateTime curDate;
            curDate = _absTerm.TimeServer;

            if (brModel.TimeTradeModel.IgnorTimeExchange && brModel.IsPretradeEmulationEnd)
            {
                curDate = DateTime.Now;
            }

            // The first used OnlyClosePoz window that covers now gives true.
            for (int h = 0; h < brModel.TimeTradeModel.TimeOpenPozModelslist.Count; h++)
            {
                TimeOpenPozModel timeModel = brModel.TimeTradeModel.TimeOpenPozModelslist[h];
                if (timeModel.IsUse)
                {
                    if (timeModel.TypeAction == EnumTimeAction.OnlyClosePoz)
                    {
                        if (IsDayTrade(timeModel, curDate))
                        {
                            if (curDate.TimeOfDay >= timeModel.TimeStart.TimeOfDay)
                            {

                                if (curDate.TimeOfDay <= timeModel.TimeEnd.TimeOfDay)
                                {

                                    return true;
                                }

                            }
                        }
                    }

                }
            }
            // There is no fallback flag here: with no such window, or none covering now, the
            // answer is false.
            return false;
        }

        /// <summary>
        /// Проверить работу в день недели
        /// </summary>
        /// <param name="timeModel">Время работы робота</param>
        /// <param name="curDate">Время проверки</param>
        /// <returns></returns>
        private static bool IsDayTrade(TimeOpenPozModel timeModel, DateTime curDate)
        {
            // Only the flag for the current weekday matters. Example: a Wednesday date returns
            // IsTorgWednesday, and a model with all seven flags off never matches.
            if (timeModel.IsTorgMonday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Monday)
                {
                    return true;
                }
            }

            if (timeModel.IsTorgTuesday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Tuesday)
                {
                    return true;
                }
            }

            if (timeModel.IsTorgWednesday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Wednesday)
                {
                    return true;
                }
            }

            if (timeModel.IsTorgThursday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Thursday)
                {
                    return true;
                }
            }

            if (timeModel.IsTorgFriday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Friday)
                {
                    return true;
                }
            }

            if (timeModel.IsTorgSaturday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Saturday)
                {
                    return true;
                }
            }

            if (timeModel.IsTorgSunday)
            {
                if (curDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Установить закрытие на конец периода.
        /// </summary>
        /// <param name="inner">Класс с информацией о параметрах транслирования</param>
        /// <param name="finInfo">Финансовая информация по инструменту</param>
        private static void SetCloseEndPeriod(InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {

            // An order price below the epsilon, such as zero, is replaced by the last price. For
            // example, 0 becomes a LastPrice of 101.5.
            if (inner.OrderPrice < CfgBelbeNor.MyEpsilon)
            {
                inner.OrderPrice = finInfo.Security.LastPrice;
            }


            // A long position is closed with CloseSell; any other position is closed with
            // CloseBuy.
            if (inner.Pos.IsLong)
            {
                inner.TypeCommand = EnumTypeCommand.CloseSell;
            }
            else
            {
                inner.TypeCommand = EnumTypeCommand.CloseBuy;
            }

            // The rewritten close is always sent as a market order.
            inner.IsMarket = true;


        }



    }
}
