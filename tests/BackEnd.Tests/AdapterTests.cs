using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Adapter;
using Adapter.IbTws;
using Adapter.TransaqConnector;
using Adapter.Model;
using Adapter.TransaqConnector.Model;
using Adapter.Logic;
using Adapter.Logic.LogicServerHistory;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.UserConnector;
using ScriptSolution;
using ScriptSolution.Logic;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The trading logic's rules of 005 that run without WPF: the risk manager's rules and actions,
    /// the day reset of its latches and the time-of-work check.
    /// </summary>
    public class AdapterTests
    {
        /// <summary>
        /// Gives a robot whose script's Service reports serverTime, with
        /// RiskRobotModel.LastDateWork set to that same time, and one enabled rule. It returns all
        /// three so a test can change the rule's StatisticInterval or the server time between
        /// checks.
        /// </summary>
        private static (BaseRobotModel robot, Script script, RiskModel rule) RobotWithRule(EnumRisk type, EnumRiskAction action,
            double change, DateTime serverTime, int pause = 0)
        {
            var script = new Script { Service = new ServicePropertiesModel { ServerTime = serverTime } };
            var robot = new BaseRobotModel { ScriptRobot = script };
            robot.RiskRobotModel.LastDateWork = serverTime;
            var rule = new RiskModel { IsUse = true, TypeRisk = type, Action = action, Change = change, Pause = pause };
            robot.RiskRobotModel.Conditions.Add(rule);
            return (robot, script, rule);
        }

        [Fact]
        public void RiskManager_CountOfTrades_PausesUntilWholeSecondPlusPause_AndLatches()
        {
            var now = new DateTime(2026, 3, 2, 10, 0, 5, 700);
            var (robot, script, rule) = RobotWithRule(EnumRisk.CountTrades, EnumRiskAction.PausaSeconds, 3, now, 60);
            // Two deals is below the rule's Change of 3, so this first pass must leave the status
            // empty. Status may still be null, which is why the assert uses the ?? fallback.
            rule.StatisticInterval.CountDeals = 2;
            var rm = new LogicRiskManager();

            rm.CheckProfitLoss(robot, script);
            Assert.Equal(string.Empty, robot.RiskRobotModel.Status ?? string.Empty);

            // Three deals equals the limit, and that is enough to fire.
            rule.StatisticInterval.CountDeals = 3;
            rm.CheckProfitLoss(robot, script);
            Assert.Equal(new DateTime(2026, 3, 2, 10, 1, 5), robot.RiskRobotModel.StopRobotDateTime);
            Assert.False(string.IsNullOrEmpty(robot.RiskRobotModel.Status));
            Assert.False(string.IsNullOrEmpty(rule.ActivatedMessage));

            // Latched: a later pass on the same day does not move the stop.
            ((ServicePropertiesModel)script.Service).ServerTime = now.AddMinutes(5);
            rm.CheckProfitLoss(robot, script);
            Assert.Equal(new DateTime(2026, 3, 2, 10, 1, 5), robot.RiskRobotModel.StopRobotDateTime);
        }

        [Fact]
        public void RiskManager_Actions_CloseStopsToMidnight_BarsCountFromNextBar_OutsideWindowSkipped()
        {
            var now = new DateTime(2026, 3, 2, 14, 30, 0);
            // Close stops the robot until the next midnight: a rule firing at 14:30 gives 00:00 on
            // the following day.
            var (closeRobot, closeScript, closeRule) = RobotWithRule(EnumRisk.CountTrades, EnumRiskAction.Close, 1, now);
            closeRule.StatisticInterval.CountDeals = 1;
            new LogicRiskManager().CheckProfitLoss(closeRobot, closeScript);
            Assert.Equal(new DateTime(2026, 3, 3), closeRobot.RiskRobotModel.StopRobotDateTime);

            var (barRobot, barScript, barRule) = RobotWithRule(EnumRisk.CountTrades, EnumRiskAction.PausaBars, 1, now, 3);
            barRule.StatisticInterval.CountDeals = 1;
            // With PausaBars and a pause of 3 at bar 100, StopBar is 104: counting starts at the
            // next bar, 101, and runs 3 bars on.
            barScript.IndexBar = 100;
            new LogicRiskManager().CheckProfitLoss(barRobot, barScript);
            Assert.Equal(104, barRobot.RiskRobotModel.StopBar);

            var (lateRobot, lateScript, lateRule) = RobotWithRule(EnumRisk.CountTrades, EnumRiskAction.PausaSeconds, 1, now, 60);
            lateRule.StatisticInterval.CountDeals = 5;
            // The rule's window opens at 15:00 and the check runs at 14:30, so even 5 deals
            // against a limit of 1 must not fire. Both ActivatedMessage and StopRobotDateTime stay
            // untouched.
            lateRule.TimeStartRisk = new DateTime(1, 1, 1, 15, 0, 0);
            new LogicRiskManager().CheckProfitLoss(lateRobot, lateScript);
            Assert.True(string.IsNullOrEmpty(lateRule.ActivatedMessage));
            Assert.Equal(default(DateTime), lateRobot.RiskRobotModel.StopRobotDateTime);
        }

        [Fact]
        public void RiskManager_MoneyOnAccount_BlocksBelowMinimum_ButNotOnUnsetBalance()
        {
            var now = new DateTime(2026, 3, 2, 11, 0, 0);
            var (robot, script, rule) = RobotWithRule(EnumRisk.MoneyAccount, EnumRiskAction.PausaSeconds, 1000, now, 30);
            // A fresh StatisticDayModel has no balance set, and the first pass checks that an
            // unset balance is not read as below the 1000 minimum.
            var day = new ScriptSolution.Model.Statistics.StatisticDayModel();
            robot.StatisticDay = day;
            var rm = new LogicRiskManager();

            rm.CheckProfitLoss(robot, script);
            Assert.True(string.IsNullOrEmpty(rule.ActivatedMessage));

            // A balance of 900 is under 1000, so the pause of 30 gives a stop at 11:00:30.
            day.MoneyOnAccount = 900;
            rm.CheckProfitLoss(robot, script);
            Assert.Equal(now.AddSeconds(30), robot.RiskRobotModel.StopRobotDateTime);
        }

        [Fact]
        public void RiskManager_ChangeByAccount_NegativeLimit_BlocksOnlyAtThatLoss()
        {
            var now = new DateTime(2026, 3, 2, 11, 0, 0);
            // The Change of -500 works as a loss limit. A profit of 100 leaves the robot running,
            // and a result of exactly -500 fires the rule.
            var (robot, script, rule) = RobotWithRule(EnumRisk.ChangeByAccount, EnumRiskAction.PausaSeconds, -500, now, 30);
            var rm = new LogicRiskManager();

            rule.StatisticInterval.CurProfitLossDay = 100;
            rm.CheckProfitLoss(robot, script);
            Assert.True(string.IsNullOrEmpty(rule.ActivatedMessage));

            rule.StatisticInterval.CurProfitLossDay = -500;
            rm.CheckProfitLoss(robot, script);
            Assert.Equal(now.AddSeconds(30), robot.RiskRobotModel.StopRobotDateTime);
        }

        [Fact]
        public void RiskManager_NewServerDay_ClearsLatch_SoTheRuleFiresAgain()
        {
            var day1 = new DateTime(2026, 3, 2, 12, 0, 0);
            var (robot, script, rule) = RobotWithRule(EnumRisk.CountTrades, EnumRiskAction.PausaSeconds, 1, day1, 10);
            rule.StatisticInterval.CountDeals = 1;
            var rm = new LogicRiskManager();
            // CheckDate runs on the same server day as LastDateWork before the rule fires. This
            // shows the later clearing comes from the new day, not from the first call.
            rm.CheckDate(robot, script.Service, script);
            rm.CheckProfitLoss(robot, script);
            Assert.False(string.IsNullOrEmpty(rule.ActivatedMessage));

            var day2 = day1.AddDays(1);
            ((ServicePropertiesModel)script.Service).ServerTime = day2;
            // One day later CheckDate clears the rule's ActivatedMessage. The next CheckProfitLoss
            // can then fire again, with the stop at 12:00:10 on the new day.
            rm.CheckDate(robot, script.Service, script);
            Assert.True(string.IsNullOrEmpty(rule.ActivatedMessage));
            rm.CheckProfitLoss(robot, script);
            Assert.Equal(day2.AddSeconds(10), robot.RiskRobotModel.StopRobotDateTime);
        }

        [Fact]
        public void RobotRiskPath_RunsTheDayCheck_SoYesterdaysLatchDoesNotBlockToday()
        {
            var day1 = new DateTime(2026, 3, 2, 12, 0, 0);
            var (robot, script, rule) = RobotWithRule(EnumRisk.CountTrades, EnumRiskAction.PausaSeconds, 1, day1, 10);
            rule.StatisticInterval.CountDeals = 1;
            // RiskRobotLogic is built with null for both arguments. Execute reaches the robot's
            // script through robot.ScriptRobot.
            var logic = new RiskRobotLogic(null, null);
            var entry = new InnerClassForTranslateParam { Direction = EnumDirectionPosition.OpenLong, Signal = "s" };

            // The first Execute is expected to return true while the rule fires, setting the stop
            // at 12:00:10.
            Assert.True(logic.Execute(robot, entry, null));
            Assert.Equal(day1.AddSeconds(10), robot.RiskRobotModel.StopRobotDateTime);

            var day2 = day1.AddDays(1);
            ((ServicePropertiesModel)script.Service).ServerTime = day2;
            // Only the moved stop is asserted on the second day, not the return value. Here the
            // day reset has to happen inside Execute, since CheckDate is never called directly.
            logic.Execute(robot, new InnerClassForTranslateParam { Direction = EnumDirectionPosition.OpenLong, Signal = "s" }, null);
            Assert.Equal(day2.AddSeconds(10), robot.RiskRobotModel.StopRobotDateTime);
        }

        [Fact]
        public void TimeOfWork_ClearsTheTimeException_OnlyInsideAWindowOnATradingDay()
        {
            // The static CfgBelbeNor.ExceptionJobTime is set to the same text as the robot's
            // ExceptionJob, so CheckJobTime treats it as the time exception it may clear.
            CfgBelbeNor.ExceptionJobTime = "time";
            var robot = new BaseRobotModel { IsPretradeEmulationEnd = true, ExceptionJob = "time" };
            robot.TimeTradeModel.TimeOpenPozModelslist.Add(new TimeOpenPozModel
            {
                TimeStart = new DateTime(1, 1, 1, 10, 0, 0),
                TimeEnd = new DateTime(1, 1, 1, 18, 0, 0),
                IsTorgMonday = true
            });
            // The fixed day is a Monday, and the only window is 10:00 to 18:00 with trading on
            // Monday.
            var monday = new DateTime(2026, 3, 2);

            // 19:00 on Monday is outside the window, and noon on Tuesday is not a trading day. In
            // both cases the exception must stay; only noon on Monday clears it to an empty
            // string.
            new CommonTimeWork().CheckJobTime(robot, monday.AddHours(19));
            Assert.Equal("time", robot.ExceptionJob);
            new CommonTimeWork().CheckJobTime(robot, monday.AddDays(1).AddHours(12));
            Assert.Equal("time", robot.ExceptionJob);
            new CommonTimeWork().CheckJobTime(robot, monday.AddHours(12));
            Assert.Equal("", robot.ExceptionJob);
        }

        [Fact]
        public void MarketPrice_OnTheSecondFuturesClass_IsTheInstrumentsLimitPrice()
        {
            var robot = new BaseRobotModel();
            var fin = robot.FinInfoBaseInstruments.FinInfo;
            fin.Symbol = "SiH6";
            fin.ClassCode = CfgBelbeNor.ClasscodeAlorFut;
            // The Securities entry carries the limits: on this futures class a market buy is
            // priced at MaxPrice (95000) and a market sell at MinPrice (85000).
            fin.Security = new BelbeNor.Table.TableClass.Securities { Symbol = "SiH6", ClassCode = CfgBelbeNor.ClasscodeAlorFut, MaxPrice = 95000, MinPrice = 85000 };

            var common = new CommonFunction();
            Assert.Equal(95000, common.GetmarketPrice(robot, EnumOperation.Buy, "SiH6", CfgBelbeNor.ClasscodeAlorFut, true));
            Assert.Equal(85000, common.GetmarketPrice(robot, EnumOperation.Sell, "SiH6", CfgBelbeNor.ClasscodeAlorFut, true));
        }

        [Fact]
        public void QouteSubscribe_RegistersOnce_AndMapsTimeFrames()
        {
            var subscribe = new QouteSubscribe();
            // The first call for a symbol registers it and answers false; a repeat for the same
            // symbol answers true.
            Assert.False(subscribe.CheckSubscribeQuote("SBER"));
            Assert.True(subscribe.CheckSubscribeQuote("SBER"));
            // Expected mappings: 480 minutes gives 240 and 45 minutes gives 15. A daily frame
            // gives -1 from GetTimeFrameFromDic. The Transaq table gives 4 for 120 minutes and 2
            // for 10 minutes.
            Assert.Equal(240, subscribe.GetTimeFrameFromDic(480, EnumTimeFrame.Minute));
            Assert.Equal(15, subscribe.GetTimeFrameFromDic(45, EnumTimeFrame.Minute));
            Assert.Equal(-1, subscribe.GetTimeFrameFromDic(1, EnumTimeFrame.Day));
            Assert.Equal(4, subscribe.GetTimeFrameFromDicTrCon(120, EnumTimeFrame.Minute));
            Assert.Equal(2, subscribe.GetTimeFrameFromDicTrCon(10, EnumTimeFrame.Minute));
        }

        [Fact]
        public void RobotCommand_OpenPositionAtMarket_GoesToTheTerminalAsAMarketOrderAndFills()
        {
            // CommonLogic.Execute on the Transaq adapter over its txmlconnector stand-in (built by .ci/run)
            var trCon = TransaqTests.Connected("demo", out _);
            try
            {
                var inner = new InnerClassForTranslateParam
                {
                    TypeCommand = ScriptSolution.Config.Cfg.EnumTypeCommand.OpenPosition, TypeOrders = CfgBelbeNor.EnumTypeOrders.Market,
                    Operation = EnumOperation.Buy, Symbol = "SBER", ClassCode = "TQBR", Account = "C00001", ClientCode = "C00001", Lot = 1
                };
                // SendTransaction fills inner.IdSimpleOrder. The assert prints that id when it is
                // empty or "0".
                trCon.SendTransaction(new BaseRobotModel(), inner);

                Assert.False(string.IsNullOrEmpty(inner.IdSimpleOrder) || inner.IdSimpleOrder == "0", inner.IdSimpleOrder);
                // The fill comes back asynchronously from the connector, so the test polls
                // DealsList until a buy deal on SBER appears.
                Wait(() => trCon.BaseTable.DealsList.Any(d => d.Symbol == "SBER" && d.Operation == EnumOperation.Buy));
            }
            finally
            {
                // Disconnecting in finally frees the connector even when an assert fails.
                trCon.Disconnect();
            }
        }

        [Fact]
        public void RiskManagerCancel_GoesOutAsAKillOfThatOrder_AndTheOrderEndsCancelled()
        {
            var trCon = TransaqTests.Connected("demo", out _);
            try
            {
                // A limit buy of 1 lot at 200 is placed so there is a live order to cancel.
                trCon.TransactionOrder(new ParamOfTransactionModel
                {
                    TypeOrder = EnumTypeTransaction.NewOrder, Operation = EnumOperation.Buy, Symbol = "SBER", ClassCode = "TQBR",
                    ClientCode = "C00001", Account = "C00001", Price = 200, Quantity = 1
                });
                // The kill is sent only once the order is active and carries a terminal OrderId.
                Wait(() => trCon.BaseTable.OrdersList.Any(o => o.Symbol == "SBER" && o.Status == EnumOrderStatus.Active && !string.IsNullOrEmpty(o.OrderId)));
                var order = trCon.BaseTable.OrdersList.First(o => o.Symbol == "SBER" && o.Status == EnumOrderStatus.Active);

                trCon.CommonLogic.KillOrderRm(new BaseRobotModel { Account = "C00001", ClientCode = "C00001" }, order);

                // The kill goes through CommonLogic.KillOrderRm with a robot on the same account
                // and client code. The order object itself is polled until its status turns to
                // Cancel.
                Wait(() => order.Status == EnumOrderStatus.Cancel);
            }
            finally
            {
                trCon.Disconnect();
            }
        }

        [Fact]
        public void IbTwsOrder_WhoseCommentIsARobotSignalName_IsSentNotRefused()
        {
            // IbTwsClass without its constructor (which reads LanguageModel): its order path, on a client socket not connected
            var ib = (IbTwsClass)FormatterServices.GetUninitializedObject(typeof(IbTwsClass));
            // Writes a private instance field of the given declaring type by name. BaseMon and
            // BaseTable are reached through their backing fields because no constructor has run.
            void Set(Type type, string field, object value) => type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ib, value);
            Set(typeof(AbstractTerminal), "<BaseMon>k__BackingField", new BaseMonitor());
            Set(typeof(AbstractTerminal), "<BaseTable>k__BackingField", new BaseTableTerminal());
            Set(typeof(IbTwsClass), "_listDateTimes", new List<DateTime>());
            // EWrapperImpl is internal, so it is found by name in the adapter's assembly and
            // created with the IbTwsClass instance as its argument.
            Set(typeof(IbTwsClass), "_eWrapper", Activator.CreateInstance(typeof(IbTwsClass).Assembly.GetType("Adapter.IbTws.EWrapperImpl"), ib));
            ib._ibTwsItem = new TerminalInfo();

            // The comment "LE1" has the form of a robot signal name. The order is expected to come
            // back as "1" rather than be refused.
            Assert.Equal("1", ib.PreTransactionOrder(new ParamOfTransactionModel
            {
                TypeOrder = EnumTypeTransaction.NewOrder, Operation = EnumOperation.Buy, Symbol = "AAPL", Price = 150, Quantity = 1, Comment = "LE1"
            }));
        }

        [Fact]
        public void PartialOrders_ADeniedOrderWithoutATerminalOrder_IsCountedAndManagedNotAnError()
        {
            // an order the terminal denied at once never got a terminal order to refer to
            var dir = Path.Combine(Path.GetTempPath(), "move-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var terminal = new TransaqConnectorClass(dir) { TimeServer = new DateTime(2026, 3, 2, 12, 0, 0) };
            var robot = new BaseRobotModel();
            robot.OrderOpenCloseType.OpenManagmentOrders.OrderType = EnumTypeOrder.Limit;
            robot.OrderOpenCloseType.OpenManagmentOrders.IsNotPerfomedOrder = true;
            var denied = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();
            // The open order is Rejected and has no terminal order attached. IsNotPerfomedOrder on
            // a limit entry makes ExecutePartialOrders handle it.
            denied.OpenTradeModel.Status = EnumOrderStatus.Rejected;
            denied.OpenTradeModel.Quantity = 10;
            robot.TradeList.Add(denied);

            terminal.ExecutePartialOrders(robot);

            // One pass must count the rejection once in CountAbortPostOnlyEnter and once in
            // CountMoveEnter, without throwing.
            Assert.Equal((1, 1), (denied.CountAbortPostOnlyEnter, denied.CountMoveEnter));
        }

        [Fact]
        public void PartialOrders_WithMarketAndMoveBothOn_ARejectedOrderIsRepostedOnceAtMarket()
        {
            var dir = Path.Combine(Path.GetTempPath(), "move-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var terminal = new TransaqConnectorClass(dir) { TimeServer = new DateTime(2026, 3, 2, 12, 0, 0) };
            var robot = new BaseRobotModel();
            var man = robot.OrderOpenCloseType.OpenManagmentOrders;
            man.OrderType = EnumTypeOrder.Limit;
            man.IsNotPerfomedOrder = true;
            // Market re-posting and moving are both switched on, with up to 3 moves allowed on a
            // TQBR instrument.
            man.IsMarketPerfomedOrder = true;
            man.IsMoveOrder = true;
            man.CountMoveOrder = 3;
            robot.FinInfoBaseInstruments.FinInfo.ClassCode = "TQBR";
            var trade = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();
            trade.OpenTradeModel.Status = EnumOrderStatus.Rejected;
            trade.OpenTradeModel.Quantity = 10;
            trade.OpenTradeModel.ClassCode = "TQBR";
            robot.TradeList.Add(trade);

            terminal.ExecutePartialOrders(robot);

            // one re-post only: a second (limit) one would have counted a second move
            Assert.Equal(1, trade.OpenTradeModel.MoveCurCountOrder);
        }

        [Fact]
        public void MovedOpeningOrder_StillLiveAfterItsLastMove_IsCancelled()
        {
            var dir = Path.Combine(Path.GetTempPath(), "move-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var terminal = new TransaqConnectorClass(dir) { TimeServer = new DateTime(2026, 3, 2, 12, 0, 0) };
            var robot = new BaseRobotModel();
            var man = robot.OrderOpenCloseType.OpenManagmentOrders;
            man.OrderType = EnumTypeOrder.Limit;
            man.IsNotPerfomedOrder = true;
            man.IsMoveOrder = true;
            man.CountMoveOrder = 2;
            man.PeriodMoveOrder = 10;
            var trade = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();
            trade.OpenTradeModel.Status = EnumOrderStatus.Active;
            trade.OpenTradeModel.Quantity = 10;
            trade.OpenTradeModel.MoveOrder = true;
            // MoveCurCountOrder already equals CountMoveOrder (2), so the order has no moves left.
            trade.OpenTradeModel.MoveCurCountOrder = 2;
            // The order is dated one minute before the connector's server time.
            trade.OpenTradeModel.Date = terminal.TimeServer.AddMinutes(-1);
            robot.TradeList.Add(trade);

            terminal.ExecutePartialOrders(robot);

            // With no move left, the still-active order is expected to be marked with Kill.
            Assert.True(trade.OpenTradeModel.Kill);
        }

        /// <summary>
        /// Uses the same polling helper as the Transaq tests.
        /// </summary>
        private static void Wait(Func<bool> done) => TransaqTests.Wait(done);
    }
}
