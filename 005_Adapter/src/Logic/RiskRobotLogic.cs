/*
 * Applies risk limits to one robot on each call. Execute first has LogicRiskManager refresh
 * RiskRobotModel.Status from the date and profit-and-loss checks. If a status is set and a stop
 * condition holds, it passes to StopAndCloseRobot. That method either rewrites the command in
 * inner into a closing order, or lets opening signals through with the risk comment appended.
 */
using BelbeNor;
using BelbeNor.Config;
using System;

namespace Adapter.Logic
{
    public class RiskRobotLogic
    {
        private AbstractTerminal _absTerm;
        private CommonFunction _commonFunc;
        private LogicRiskManager _logicRiskManager = new LogicRiskManager();


        public RiskRobotLogic(AbstractTerminal abstractTerminal, CommonFunction commonFunc)
        {
            _absTerm = abstractTerminal;
            _commonFunc = commonFunc;
        }


        public bool Execute(ScriptSolution.Model.BaseRobotModel brModel, ScriptSolution.Model.InnerClassForTranslateParam inner, ScriptSolution.Data.FinInfoInstrument finInfo)
        {
            int bar = inner.Bar;
            // The day check and the profit and loss checks run on every call, before the stop
            // test, so they can set RiskRobotModel.Status used below.
            _logicRiskManager.CheckDate(brModel, brModel.ScriptRobot.Service, brModel.ScriptRobot);
            _logicRiskManager.CheckProfitLoss(brModel, brModel.ScriptRobot, bar);
            
            var date = brModel.ScriptRobot.Service.ServerTime;
            // A null or empty status means no risk rule fired, so Execute returns true and leaves
            // inner untouched.
            if (!string.IsNullOrEmpty(brModel.RiskRobotModel.Status))
            {
                // Остановка по дате, времени или бару
                if (brModel.RiskRobotModel.StopRobotDateTime.Date > date.Date || 
                    (brModel.RiskRobotModel.StopRobotDateTime >= date && brModel.RiskRobotModel.StopRobotDateTime.TimeOfDay > new TimeSpan(0, 0, 0)) || 
                    brModel.RiskRobotModel.StopBar > inner.Bar)
                {
                    // Reached when the stop date is after the server date, the stop moment is
                    // still ahead with a nonzero time of day, or StopBar exceeds the current bar;
                    // for example, StopBar 120 at bar 100 stops.
                    return StopAndCloseRobot(brModel, inner, finInfo, brModel.RiskRobotModel.Status, ""); 
                }
            }
            return true;
        }


        private bool StopAndCloseRobot(ScriptSolution.Model.BaseRobotModel brModel, ScriptSolution.Model.InnerClassForTranslateParam inner, ScriptSolution.Data.FinInfoInstrument finInfo, string comment, string value)
        {
            if (brModel.RiskRobotModel.IsCloseAndKillOrdersOnRobot)
            {
                // Only a KillOrders command is acted on here; any other command returns false.
                if (inner.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.KillOrders)
                {
                    // Закрываем ордера на этом роботе
                    if (_commonFunc.KillAllOrders(brModel, comment, true, true))
                    {
                        // When SendCloseOnRisk returns false, inner itself is turned into the
                        // closing order.
                        if (!_commonFunc.SendCloseOnRisk(brModel, comment))
                        {
                            inner.Signal = comment;
                            // An opposite-side order flattens the position: a long position sells,
                            // anything else buys.
                            if (inner.Pos.IsLong)
                                inner.TypeCommand = ScriptSolution.Config.Cfg.EnumTypeCommand.Sell;
                            else
                                inner.TypeCommand = ScriptSolution.Config.Cfg.EnumTypeCommand.Buy;
                            // A price below the epsilon counts as unset and is replaced with the
                            // security's last price.
                            if (inner.OrderPrice < CfgBelbeNor.MyEpsilon)
                                inner.OrderPrice = finInfo.Security.LastPrice;
                            return true;
                        }
                    }
                }
            }
            else
            {
                // Without close-and-kill, only open-long and open-short directions pass; other
                // directions return false.
                if (inner.Direction == EnumDirectionPosition.OpenLong || inner.Direction == EnumDirectionPosition.OpenShort)
                {
                    // Разрешаем открываться
                    inner.Signal = inner.Signal + " Риски: " + comment;
                    return true;
                }
            }
            return false;
        }
    }
}
