/*
 * Applies daily risk limits to a trading robot. For each used condition in the robot's risk model,
 * it reads that condition's interval statistics and compares them with the condition's threshold.
 * When a threshold is crossed, trading stops until a computed time or bar. CheckDate has to run
 * before CheckStatus: it stores the Script that logging goes through, clears every condition's
 * trailing and activation state when the server date changes, and re-arms CheckStatus so it
 * reports once. CheckProfitLoss filters conditions by time window and sends each one to the Check
 * method for its risk type. A Check method fires only while the condition's ActivatedMessage is
 * empty; SetBlockingToDateTime fills that message and merges the resume point into the shared
 * StopRobotDateTime or StopBar.
 */
using System;
using ScriptSolution;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor.Robot;

namespace Adapter.Logic
{
    /// <summary>
    /// Holds no robot data of its own: everything it reads and changes lives on the BaseRobotModel
    /// passed in, apart from the status latch, the stored Script and the last bar number.
    /// </summary>
    public class LogicRiskManager
    {
        /// <summary>
        /// Latch that lets CheckStatus report only once; CheckDate clears it on every call, so each
        /// CheckDate allows exactly one more status report.
        /// </summary>
        private bool _checkStatus;
        /// <summary>
        /// Script used by AddLogAndAlert and by the trailing and defense checks for logging; it is
        /// null until CheckDate or CheckProfitLoss stores one, so one of them has to run before
        /// anything that logs.
        /// </summary>
        private Script _script;

        /// <summary>
        /// Starts a new trading day when the stored last working date differs from the server date,
        /// so that every condition can fire again. Same-day calls only refresh the Script and
        /// re-arm CheckStatus.
        /// </summary>
        public void CheckDate(BaseRobotModel brm, IService service, Script script)
        {
            _script = script;
            if (brm.RiskRobotModel.LastDateWork.Date != service.ServerTime.Date)
            {
                foreach (var riskModel in brm.RiskRobotModel.Conditions)
                {
                    riskModel.IsActiveTralling = false;
                    riskModel.MaxTrellingProfit = 0;
                    riskModel.TimeActivationBlocking = new DateTime();
                    // Every Check method requires an empty ActivatedMessage before blocking, so
                    // clearing it re-enables each condition for the new day.
                    riskModel.ActivatedMessage = "";
                }

                // The full server time is stored, but only its date is compared on the next call.
                brm.RiskRobotModel.LastDateWork = service.ServerTime;
            }

            // Cleared on every call, not only on a date change, so the next CheckStatus always
            // reports.
            _checkStatus = false;
        }

        /// <summary>
        /// Reports whether trading is allowed by comparing the stored stop time with server time,
        /// once per CheckDate. Messages go through AddLogAndAlert, so they need the Script from
        /// CheckDate and stay silent until pretrade emulation has ended.
        /// </summary>
        public void CheckStatus(BaseRobotModel brm, IService service)
        {
            if (!_checkStatus)
            {
                // Strictly earlier: a stop time equal to the server time still counts as
                // forbidden, while an unset (default) stop time reads as allowed.
                if (brm.RiskRobotModel.StopRobotDateTime < service.ServerTime)
                {
                    // Clearing Status lets the empty-status branch of SetBlockingToDateTime
                    // rebuild the text on the next block.
                    brm.RiskRobotModel.Status = "";
                    AddLogAndAlert(brm, "Торговля разрешена");
                }
                else
                {
                    AddLogAndAlert(brm, "Торговля запрещена. " + brm.RiskRobotModel.Status);

                    // LastDate takes the stop time, unless the stop falls on a later calendar day
                    // than today, when it takes the current server time. Example: at 15:00 with a
                    // stop at tomorrow 00:00, LastDate is today 15:00; with a stop at today 18:00,
                    // it is today 18:00.
                    brm.StatisticRobot.LastDate = brm.RiskRobotModel.StopRobotDateTime;
                    if (service.ServerTime.Date < brm.RiskRobotModel.StopRobotDateTime.Date)
                    {
                        brm.StatisticRobot.LastDate = service.ServerTime;
                    }
                }

                _checkStatus = true;
            }
        }

        /// <summary>
        /// Log and alert are both suppressed until IsPretradeEmulationEnd is true, so blocks during
        /// pretrade emulation still change the risk state but produce no messages.
        /// </summary>
        private void AddLogAndAlert(BaseRobotModel brm, string msg)
        {
            if (brm.IsPretradeEmulationEnd)
            {
                _script.AddLogRobot(msg);
                _script.SendAlert(msg);
            }
        }

        /// <summary>
        /// Same allowed branch as CheckStatus, but without the latch and without the forbidden
        /// branch.
        /// </summary>
        private void CheckStatusTrade(BaseRobotModel brm, IService service)
        {
            if (brm.RiskRobotModel.StopRobotDateTime < service.ServerTime)
            {
                brm.RiskRobotModel.Status = "";
                AddLogAndAlert(brm, "Торговля разрешена");
            }
        }

        /// <summary>
        /// Applies one triggered condition. It marks the condition activated and works out from its
        /// Action when trading may resume. It then merges that point into the robot-wide
        /// StopRobotDateTime or StopBar, writes Status and copies the close-and-kill flag. msg is
        /// stored on the condition, while msgAlert is sent only when NameScript is the risk-manager
        /// module name.
        /// </summary>
        private void SetBlockingToDateTime(BaseRobotModel brm, RiskModel riskItem, IService service, string msg, string msgAlert)
        {
            // Together with ActivatedMessage below, this marks the condition as fired, which keeps
            // it from firing again until CheckDate clears it.
            riskItem.TimeActivationBlocking = service.ServerTime;
            var theDate = service.ServerTime;
            riskItem.ActivatedMessage = msg;
            if (brm.NameScript == Adapter.Config.ConfigTermins.ModulNameRiskManager)
            {
                AddLogAndAlert(brm, msgAlert);
            }

            var riskRobotModel = brm.RiskRobotModel;
            // restoreTime stays default for PausaBars, and restoreBar stays 0 for every Action but
            // PausaBars, so time-based actions work through the StopRobotDateTime merge and
            // PausaBars through the StopBar merge.
            DateTime restoreTime = default;
            int restoreBar = 0;
            if (riskItem.Action == BelbeNor.EnumRiskAction.Close)
            {
                // Close stops trading until the next midnight. Example: a trigger at 14:25 on day
                // D gives D+1 00:00.
                restoreTime = new DateTime(theDate.Year, theDate.Month, theDate.Day, 0, 0, 0).AddDays(1);
            }

            if (riskItem.Action == BelbeNor.EnumRiskAction.StopToEndTimeRisk)
            {
                // Uses today's date with the time of day of TimeEdnRisk; the date part of
                // TimeEdnRisk is ignored. Example: end 18:45:00, triggered at 12:00, gives today
                // 18:45:00.
                restoreTime = new DateTime(theDate.Year, theDate.Month, theDate.Day, riskItem.TimeEdnRisk.Hour, riskItem.TimeEdnRisk.Minute, riskItem.TimeEdnRisk.Second);
            }

            if (riskItem.Action == BelbeNor.EnumRiskAction.PausaSeconds)
            {
                // Truncates the current time to whole seconds before adding Pause seconds.
                // Example: 10:15:30.700 with Pause 90 gives 10:17:00.
                restoreTime = new DateTime(theDate.Year, theDate.Month, theDate.Day, theDate.Hour, theDate.Minute,
                    theDate.Second);
                restoreTime = restoreTime.AddSeconds(riskItem.Pause);
            }

            if (riskItem.Action == BelbeNor.EnumRiskAction.PausaBars)
            {
                // The resume bar is one past the current bar plus Pause. Example: IndexBar 200
                // with Pause 5 gives restoreBar 206.
                restoreBar = brm.ScriptRobot.IndexBar + 1 + riskItem.Pause;
            }

            if (riskItem.Action == BelbeNor.EnumRiskAction.PausaSeconds)
            {
                // A stored stop on a different date from the new restore time is discarded
                // together with StopBar, so the merge below takes the new pause even when it ends
                // earlier than the old stop.
                if (restoreTime.Date != riskRobotModel.StopRobotDateTime.Date)
                {
                    riskRobotModel.StopRobotDateTime = new DateTime();
                    riskRobotModel.StopBar = 0;
                }
            }

            if (riskItem.Action == BelbeNor.EnumRiskAction.PausaBars)
            {
                // A StopBar already beyond the new restore bar is cleared, so the nearer
                // restoreBar replaces it in the bar merge below.
                if (riskRobotModel.StopBar > restoreBar)
                {
                    riskRobotModel.StopBar = 0;
                }
            }

            // Caps any restore time past the next midnight to that midnight. Only the date is
            // compared, so any time on D+1 passes and anything from D+2 on is pulled back.
            // Example: triggered at D 10:00 with a 200000-second pause gives D+2 17:33:20, which
            // is clamped to D+1 00:00.
            if (restoreTime.Date > new DateTime(theDate.Year, theDate.Month, theDate.Day, 0, 0, 0).AddDays(1))
            {
                restoreTime = new DateTime(theDate.Year, theDate.Month, theDate.Day, 0, 0, 0).AddDays(1);
            }

            // Only a later restore time extends the stop; an earlier one leaves StopRobotDateTime
            // and Status as they were.
            if (restoreTime > riskRobotModel.StopRobotDateTime)
            {
                riskRobotModel.StopRobotDateTime = restoreTime;
                riskRobotModel.Status = riskItem.TypeRisk + " " + riskItem.Change + ". Торговля остановлена до "+ riskRobotModel.StopRobotDateTime.TimeOfDay.ToString();
                // The date is added to the status text only when the stop lands on a different
                // calendar day from now, as with Close at the next midnight.
                if (restoreTime.Date != theDate.Date)
                {
                    riskRobotModel.Status = riskItem.TypeRisk + " " + riskItem.Change + ". Торговля остановлена до " + riskRobotModel.StopRobotDateTime.ToShortDateString() + " " + riskRobotModel.StopRobotDateTime.TimeOfDay.ToString();
                }

                if (brm.NameScript == Adapter.Config.ConfigTermins.ModulNameRiskManager)
                {
                    AddLogAndAlert(brm, brm.Name + ". " + riskRobotModel.Status);
                }
            }

            // Same merge for bars: only a larger restoreBar replaces StopBar.
            if (restoreBar > riskRobotModel.StopBar)
            {
                riskRobotModel.StopBar = restoreBar;
                riskRobotModel.Status = riskItem.TypeRisk + " " + riskItem.Change + ". Торговля остановлена до бара №" + riskRobotModel.StopBar;
                if (restoreTime.Date != theDate.Date)
                {
                    riskRobotModel.Status = riskItem.TypeRisk + " " + riskItem.Change + ". Торговля остановлена до бара №" + riskRobotModel.StopBar;
                }

                if (brm.NameScript == Adapter.Config.ConfigTermins.ModulNameRiskManager)
                {
                    AddLogAndAlert(brm, brm.Name + ". " + riskRobotModel.Status);
                }
            }

            // Reached when neither merge wrote Status and it was empty, for instance after
            // CheckStatus allowed trading; the text is then built from the stop time already in
            // force.
            if (string.IsNullOrEmpty(riskRobotModel.Status))
            {
                riskRobotModel.Status = riskItem.TypeRisk + " " + riskItem.Change + ". Торговля остановлена до " + riskRobotModel.StopRobotDateTime.TimeOfDay.ToString();
                if (restoreTime.Date != theDate.Date)
                {
                    riskRobotModel.Status = riskItem.TypeRisk + " " + riskItem.Change + ". Торговля остановлена до " + riskRobotModel.StopRobotDateTime.ToShortDateString() + " " + riskRobotModel.StopRobotDateTime.TimeOfDay.ToString();
                }

                if (brm.NameScript == Adapter.Config.ConfigTermins.ModulNameRiskManager)
                {
                    AddLogAndAlert(brm, brm.Name + ". " + riskRobotModel.Status);
                }
            }

            // Copied on every trigger, including ones that did not extend the stop, so the
            // condition triggered last decides this flag.
            riskRobotModel.IsCloseAndKillOrdersOnRobot = riskItem.ClosePosAndKillOrders;
        }

        /// <summary>
        /// Main per-pass entry: stores the Script and bar, then walks the conditions in list order
        /// and runs the check that matches each used condition's TypeRisk. An exception from any
        /// check ends the whole loop and becomes a personal log entry instead of propagating, so
        /// later conditions are not checked on that pass.
        /// </summary>
        public void CheckProfitLoss(BaseRobotModel brm, Script script, int bar = -1)
        {
            _script = script;
            _bar = bar;
            // One server time is read for the whole loop, so every condition's window is judged
            // against the same moment.
            DateTime dateTime = script.Service.ServerTime;
            try
            {
                for (int i = 0; i < brm.RiskRobotModel.Conditions.Count; i++)
                {
                    var riskItem = brm.RiskRobotModel.Conditions[i];
                    // Conditions with IsUse false are skipped entirely, and their state is left
                    // untouched.
                    if (riskItem.IsUse)
                    {
                        // Because && binds tighter than ||, this reads: now is before
                        // TimeStartRisk, or now is after a non-zero TimeEdnRisk, or Action is
                        // Close. A condition outside its window is skipped unless its action is
                        // Close, which is checked at any time; an end time of 00:00:00 means no
                        // end bound. Example: with a window of 10:00 to 18:00, at 19:00 a
                        // PausaSeconds condition is skipped but a Close one is still checked.
                        if (!(riskItem.TimeStartRisk.TimeOfDay <= dateTime.TimeOfDay) || (!(riskItem.TimeEdnRisk.TimeOfDay >= dateTime.TimeOfDay) && riskItem.TimeEdnRisk.TimeOfDay != new TimeSpan() || riskItem.Action == BelbeNor.EnumRiskAction.Close))
                        {
                            if (riskItem.Action != BelbeNor.EnumRiskAction.Close)
                            {
                                continue;
                            }
                        }

                        // The type tests are separate ifs, but each TypeRisk value matches at most
                        // one of them, so at most one check runs per condition.
                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.MoneyAccount)
                        {
                            CheckMoneyByAccount(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.ChangeByAccount)
                        {
                            CheckChangeByAccount(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.DrowDawn)
                        {
                            CheckDrowDawn(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.DrowDawnFix)
                        {
                            CheckDrowDawnFix(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.Profit)
                        {
                            CheckProfit(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.ProfitFix)
                        {
                            CheckProfitFix(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.DrowDawnReal)
                        {
                            CheckDrowDawnFact(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.ProfitReal)
                        {
                            CheckProfitFact(brm, riskItem, script.Service);
                        }

                        // Both trailing variants share one method, which picks its value source
                        // from TypeRisk.
                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.TrallingProfitReal ||
                            riskItem.TypeRisk == BelbeNor.EnumRisk.TrallingProfit)
                        {
                            CheckTrallingProfit(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.TrallingProfitFix)
                        {
                            CheckTrallingProfitFix(brm, riskItem, script.Service);
                        }

                        // Both defense variants share one method, which picks its value source
                        // from TypeRisk.
                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.DefenseProfit ||
                            riskItem.TypeRisk == BelbeNor.EnumRisk.DefenseProfitFact)
                        {
                            CheckDefenseProfit(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.DefenseProfitFix)
                        {
                            CheckDefenseProfitFix(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.CountTrades)
                        {
                            CheckCountDeals(brm, riskItem, script.Service);
                        }


                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.CountLossTrades)
                        {
                            CheckCountLossDeals(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.CountLossTradesSeries)
                        {
                            CheckCountLossDealSeries(brm, riskItem, script.Service);
                        }

                        if (riskItem.TypeRisk == BelbeNor.EnumRisk.CountProfitTradesSeries)
                        {
                            CheckCountProfitDealSeries(brm, riskItem, script.Service);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PersonalLog pl = new PersonalLog();
                pl.Message =
                    $"Не удалось проверить риски, возможно ошибка после массового изменения роботов. {ex.Message}";
                pl.NameRobot = brm.Name;
                pl.ClientCode = brm.ClientCode;
                pl.DateTimeMessage = script.Service.ServerTime;
                // Numbered one past the current count of personal logs, then handed to
                // Raise_OnAddPersonalLog.
                pl.NumberMessage = brm.PersonalLogs.Count + 1;
                brm.Raise_OnAddPersonalLog(pl);
            }
        }

        /// <summary>
        /// Blocks when the account balance has fallen to Change or below. The MyEpsilon test keeps
        /// a zero or near-zero balance from triggering. Example: with Change 100000, a balance of
        /// 95000 blocks and a balance of 0 does not.
        /// </summary>
        private void CheckMoneyByAccount(BaseRobotModel brm, RiskModel risk, IService service)
        {
            if (risk.Change >= brm.StatisticDay.MoneyOnAccount && (brm.StatisticDay.MoneyOnAccount > BelbeNor.Config.CfgBelbeNor.MyEpsilon && string.IsNullOrEmpty(risk.ActivatedMessage)))
            {
                var msg = "Текущая сумма=" + brm.StatisticDay.MoneyOnAccount.ToString();
                var msgForLog = "Торговля запрещена до увеличения суммы на счете. Миинмальная сумма на счете должна быть " + System.Math.Round(risk.Change, 2) + " Текущая сумма=" + brm.StatisticDay.MoneyOnAccount.ToString();
                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        private void CheckChangeByAccount(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChange(brm, risk);
            // The sign of Change selects the direction. A negative limit blocks when the change
            // falls to Change or lower. A
            // positive limit blocks when the change reaches Change. Example: Change=-500 blocks at
            // change ≤ -500. Change=0 never triggers.
            if ((risk.Change >= change && risk.Change < 0 || risk.Change <= change && risk.Change > 0)
                && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Изменение по счету=" + change.ToString();
                string msgForLog = "Торговля запрещена. Изменение по счету=" + System.Math.Round(risk.Change, 2) + " Текущее изменение=" + change.ToString();

                // Percents only adds a percent sign to the texts; the number compared above is
                // still the one GetChange returned.
                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Изменение по счету=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Изменение по счету=" + System.Math.Round(risk.Change, 2) + "% Текущее изменение=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Change holds the allowed loss as a positive size, and blocking happens when the day
        /// result is at or below its negative. Example: Change 500 with a result of -520 blocks
        /// (-500 &gt;= -520), while -480 does not.
        /// </summary>
        private void CheckDrowDawn(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChange(brm, risk);
            if (-risk.Change >= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Текущий убыток=" + change.ToString();
                string msgForLog = "Торговля запрещена. Разрешенные потери=-" + System.Math.Round(risk.Change, 2) + " Текущие потери=" + change.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Текущий убыток=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Разрешенные потери=-" + System.Math.Round(risk.Change, 2) + "% Текущие потери=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Same loss rule as CheckDrowDawn, applied to the value from GetChangeFix.
        /// </summary>
        private void CheckDrowDawnFix(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChangeFix(brm, risk);
            if (-risk.Change >= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Текущий фикс. убыток=" + change.ToString();
                string msgForLog = "Торговля запрещена. Разрешенные потери=-" + System.Math.Round(risk.Change, 2) + " Текущие потери=" + change.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Текущий фикс. убыток=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Разрешенные потери=-" + System.Math.Round(risk.Change, 2) + "% Текущие потери=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Same loss rule, applied to the value from GetChangeFact.
        /// </summary>
        private void CheckDrowDawnFact(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChangeFact(brm, risk);
            if (-risk.Change >= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Текущий убыток (факт)=" + change.ToString();
                string msgForLog = "Торговля запрещена. Разрешенные потери=-" + System.Math.Round(risk.Change, 2) + " Текущие потери=" + change.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Текущий убыток (факт)=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Разрешенные потери=-" + System.Math.Round(risk.Change, 2) + "% Текущие потери=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }


        /// <summary>
        /// Blocks when the day result reaches Change. Example: Change 2000 blocks at a result of
        /// 2000 or more.
        /// </summary>
        private void CheckProfit(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChange(brm, risk);
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Текущая прибыль=" + change.ToString();
                string msgForLog = "Торговля запрещена. Достигнута прибыль=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль=" + change.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Текущая прибыль=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Достигнута прибыль=" + System.Math.Round(risk.Change, 2) + "% Текущая прибыль=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Profit target applied to the GetChangeFix value.
        /// </summary>
        private void CheckProfitFix(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChangeFix(brm, risk);
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Текущая фикс. прибыль=" + change.ToString();
                string msgForLog = "Торговля запрещена. Достигнута фикс. прибыль=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль=" + change.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Текущая фикс. прибыль=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Достигнута фикс.  прибыль=" + System.Math.Round(risk.Change, 2) + "% Текущая фикс. прибыль=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Reads RealNetProfitLoss from the condition's own interval statistics, or
        /// NetProfitLossPoint when the type is Steps.
        /// </summary>
        private static double GetChangeFix(BaseRobotModel brm, RiskModel risk)
        {
            var st = risk.StatisticInterval;
            var change = st.RealNetProfitLoss;
            if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Steps)
            {
                change = st.NetProfitLossPoint;
            }

            return change;
        }

        /// <summary>
        /// Profit target applied to the GetChangeFact value.
        /// </summary>
        private void CheckProfitFact(BaseRobotModel brm, RiskModel risk, IService service)
        {
            var change = GetChangeFact(brm, risk);
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Текущая прибыль (факт)=" + change.ToString();
                string msgForLog = "Торговля запрещена. Достигнута прибыль=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль=" + change.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Текущий прибыль (факт)=" + change.ToString() + "%";
                    msgForLog = "Торговля запрещена. Достигнута прибыль=" + System.Math.Round(risk.Change, 2) + "% Текущая прибыль=" + change.ToString() + "%";
                }

                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Trailing stop on profit. Once the value reaches ConditionActivation, its peak is tracked
        /// in MaxTrellingProfit, and trading is blocked when the value drops Change below that
        /// peak. Activation and peak persist on the condition between passes until CheckDate resets
        /// them on a new day. Example: activation 1000 and Change 300; a value of 1500 sets the
        /// peak at 1500, and a later 1200 gives 1500-1200=300 &gt;= 300 and blocks.
        /// </summary>
        private void CheckTrallingProfit(BaseRobotModel brm, RiskModel risk, IService service)
        {
            string replacMessage = "";
            var value = GetChange(brm, risk);
            // TrallingProfitReal switches the source to GetChangeFact and tags the messages.
            if (risk.TypeRisk == BelbeNor.EnumRisk.TrallingProfitReal)
            {
                replacMessage = " (факт) ";
                value = GetChangeFact(brm, risk);
            }

            if (!risk.IsActiveTralling && risk.ConditionActivation <= value && !risk.IsActiveTralling)
            {
                //проверка условия для активации (есть изменение) и работа треллингом
                string msgLog = "Активация треллинг профит";
                // Logged straight to the Script, not through AddLogAndAlert, so this line is
                // written even during pretrade emulation and sends no alert.
                _script.AddLogRobot(msgLog);
                risk.IsActiveTralling = true;
            }

            // Runs right after activation in the same pass, so the activating value becomes the
            // peak if it exceeds the stored one.
            if (risk.IsActiveTralling && risk.MaxTrellingProfit < value)
            {
                risk.MaxTrellingProfit = value;
            }

            if (risk.IsActiveTralling && risk.Change <= risk.MaxTrellingProfit - value &&
                string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Треллинг профит" + replacMessage + "=" + value.ToString();
                string msgForLog = "Торговля запрещена.Треллинг профит=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль=" + value.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Треллинг профит" + replacMessage + "=" + value.ToString() + "%";
                    msgForLog = "Торговля запрещена. Треллинг профит=" + System.Math.Round(risk.Change, 2) + "% Текущая прибыль=" + value.ToString() + "%";
                }


                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Trailing variant with mixed sources: activation is tested on GetChangeFix, while the
        /// peak and the drop from it use GetChangeFact.
        /// </summary>
        private void CheckTrallingProfitFix(BaseRobotModel brm, RiskModel risk, IService service)
        {
            string replacMessage = "";
            var value = GetChangeFix(brm, risk);
            var valueFact = GetChangeFact(brm, risk);

            if (!risk.IsActiveTralling && risk.ConditionActivation <= value && !risk.IsActiveTralling)
            {
                //проверка условия для активации (есть изменение) и работа треллингом
                string msgLog = "Активация треллинг профит фикс.";
                _script.AddLogRobot(msgLog);
                risk.IsActiveTralling = true;
            }

            if (risk.IsActiveTralling && risk.MaxTrellingProfit < valueFact)
            {
                risk.MaxTrellingProfit = valueFact;
            }

            if (risk.IsActiveTralling && risk.Change <= risk.MaxTrellingProfit - valueFact &&
                string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Треллинг профит фикс." + replacMessage + "=" + valueFact.ToString();
                string msgForLog = "Торговля запрещена.Треллинг профит фикс.=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль фикс.=" + valueFact.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Треллинг профит фикс." + replacMessage + "=" + valueFact.ToString() + "%";
                    msgForLog = "Торговля запрещена. Треллинг профит фикс.=" + System.Math.Round(risk.Change, 2) + "% Текущая прибыль=" + valueFact.ToString() + "%";
                }


                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Profit defense: once the value reaches ConditionActivation, trading is blocked as soon
        /// as the value falls back to Change or below. The threshold is fixed, not measured from a
        /// peak. Example: activation 1000 and Change 400; a value of 1100 activates, and a later
        /// 400 blocks.
        /// </summary>
        private void CheckDefenseProfit(BaseRobotModel brm, RiskModel risk, IService service)
        {
            string replacMessage = "";
            var value = GetChange(brm, risk);
            if (risk.TypeRisk == BelbeNor.EnumRisk.DefenseProfitFact)
            {
                replacMessage = " (факт) ";
                value = GetChangeFact(brm, risk);
            }

            if (!risk.IsActiveTralling && risk.ConditionActivation <= value)
            {
                //проверка условия для активации (есть изменение) и работа треллингом
                string msgLog = "Активация защиты прибыли";
                _script.AddLogRobot(msgLog);
                risk.IsActiveTralling = true;
            }

            // No peak is kept here; IsActiveTralling only records that activation has already
            // happened today.
            if (risk.IsActiveTralling && risk.Change >= value &&
                string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Защита прибыли" + replacMessage + "=" + value.ToString();
                string msgForLog = "Торговля запрещена. Защита прибыли=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль=" + value.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Защита прибыли" + replacMessage + "=" + value.ToString() + "%";
                    msgForLog = "Торговля запрещена. Защита прибыли=" + System.Math.Round(risk.Change, 2) + "% Текущая прибыль=" + value.ToString() + "%";
                }


                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Same defense, activated on GetChangeFix but triggered on GetChangeFact.
        /// </summary>
        private void CheckDefenseProfitFix(BaseRobotModel brm, RiskModel risk, IService service)
        {
            string replacMessage = "";
            var value = GetChangeFix(brm, risk);
            var valueFact = GetChangeFact(brm, risk);

            if (!risk.IsActiveTralling && risk.ConditionActivation <= value)
            {
                //проверка условия для активации (есть изменение) и работа треллингом
                string msgLog = "Активация защиты прибыли";
                _script.AddLogRobot(msgLog);
                risk.IsActiveTralling = true;
            }

            if (risk.IsActiveTralling && risk.Change >= valueFact &&
                string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Защита прибыли  фикс." + replacMessage + "=" + valueFact.ToString();
                string msgForLog = "Торговля запрещена. Защита прибыли фикс.=" + System.Math.Round(risk.Change, 2) + " Текущая прибыль=" + valueFact.ToString();

                if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
                {
                    msg = "Защита прибыли  фикс." + replacMessage + "=" + valueFact.ToString() + "%";
                    msgForLog = "Торговля запрещена. Защита прибыли  фикс.=" + System.Math.Round(risk.Change, 2) + "% Текущая прибыль=" + valueFact.ToString() + "%";
                }


                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }


        /// <summary>
        /// Reads the current day result from the condition's interval statistics:
        /// CurProfitLossDayPoint for Steps, and CurProfitLossDay for every other TypePointChange.
        /// </summary>
        private static double GetChange(BaseRobotModel brm, RiskModel risk)
        {
            var st = risk.StatisticInterval;
            var change = st.CurProfitLossDay;
            if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Steps)
            {
                change = st.CurProfitLossDayPoint;
            }

            return change;
        }

        /// <summary>
        /// Like GetChange but from the Real fields: RealCurProfitLossDayPoint for Steps, and
        /// RealCurProfitLossDay otherwise.
        /// </summary>
        private static double GetChangeFact(BaseRobotModel brm, RiskModel risk)
        {
            var st = risk.StatisticInterval;
            var change = st.RealCurProfitLossDay;
            if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Steps)
            {
                change = st.RealCurProfitLossDayPoint;
            }

            return change;
        }

        /// <summary>
        /// Three-way choice of day result: the percent from entry money for Percents, points for
        /// Steps, and RealCurProfitLossDay otherwise.
        /// </summary>
        private static double GetChangePlan(BaseRobotModel brm, RiskModel risk)
        {
            var st = risk.StatisticInterval;
            var change = st.RealCurProfitLossDay;
            if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Percents)
            {
                change = st.RealCurProfitLossDayPercentFromEnterMoney;
            }

            if (risk.TypePointChange == BelbeNor.EnumRiskTypeChange.Steps)
            {
                change = st.RealCurProfitLossDayPoint;
            }

            return change;
        }

        /// <summary>
        /// Bar number passed to the last CheckProfitLoss call; -1 when the caller omits it.
        /// </summary>
        private int _bar = -1;

        /// <summary>
        /// Blocks once the interval's deal count reaches Change, comparing the int count with the
        /// double limit. Example: Change 5 blocks on the fifth deal.
        /// </summary>
        private void CheckCountDeals(BaseRobotModel brm, RiskModel risk, IService service)
        {
            int change = risk.StatisticInterval.CountDeals;
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Количество сделок=" + change.ToString();
                string msgForLog = "Торговля запрещена. Совершено максимальное количетсво сделок=" + System.Math.Round(risk.Change, 2) + " Текущее количество=" + change.ToString();
                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Same limit, applied to the count of losing deals in the interval.
        /// </summary>
        private void CheckCountLossDeals(BaseRobotModel brm, RiskModel risk, IService service)
        {
            int change = risk.StatisticInterval.LossDeals;
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Количество убыточных сделок=" + change.ToString();
                string msgForLog = "Торговля запрещена. Количество убыточных сделок=" + System.Math.Round(risk.Change, 2) + " Текущее количество=" + change.ToString();
                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Limit on the current run of consecutive profitable deals, read from CurStreakDealProfit.
        /// </summary>
        private void CheckCountProfitDealSeries(BaseRobotModel brm, RiskModel risk, IService service)
        {
            int change = risk.StatisticInterval.CurStreakDealProfit;
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Количество прибыльных сделок подряд=" + change.ToString();
                string msgForLog = "Торговля запрещена. Количество прибыльных сделок подряд=" + System.Math.Round(risk.Change, 2) + " Текущее количество=" + change.ToString();
                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }

        /// <summary>
        /// Limit on the current run of consecutive losing deals. Example: Change 3 blocks when
        /// CurStreakDealLoss reaches 3.
        /// </summary>
        private void CheckCountLossDealSeries(BaseRobotModel brm, RiskModel risk, IService service)
        {
            int change = risk.StatisticInterval.CurStreakDealLoss;
            if (risk.Change <= change && string.IsNullOrEmpty(risk.ActivatedMessage))
            {
                string msg = "Количество убыточных сделок подряд=" + change.ToString();
                string msgForLog = "Торговля запрещена. Количество убыточных сделок подряд=" + System.Math.Round(risk.Change, 2) + " Текущее количество=" + change.ToString();
                SetBlockingToDateTime(brm, risk, service, msg, msgForLog);
            }
        }
    }
}
