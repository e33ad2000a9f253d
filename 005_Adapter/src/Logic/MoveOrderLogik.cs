/*
 * Manages a trading robot's pending orders on each pass over its open trades. For every trade, a
 * forced-close request first cancels any active close-side orders and, once all five close slots
 * report PhysicalOrder, sends one new close order built from the request. Opening limit orders
 * that stay unfilled for a set number of candles are then cancelled. After that, each of six order
 * slots (three opening, three closing) is checked: partial fills are recorded, orders whose price
 * drifted too far are cancelled, and after the wait period the unfilled part is cancelled and
 * re-posted at market or at a recalculated limit price. ExecutePartialOrders must run first
 * because it stores the robot and terminal that every helper reads, and finInfo holds whichever
 * instrument was looked up last.
 */
using Adapter.Config;
using Adapter.Model;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;
using BelbeNor.Config;
using System;
using System.Collections.ObjectModel;

namespace Adapter.Logic
{
    /// <summary>
    /// Apart from the injected helper, the only state kept between calls is the robot and terminal
    /// captured by ExecutePartialOrders and the last instrument lookup in finInfo.
    /// </summary>
    internal class MoveOrderLogik
    {
        /// <summary>
        /// Robot model captured on each ExecutePartialOrders call. The helpers read trading mode,
        /// account, settings and the log list from it. ExecuteForcedCloseOrder also receives the
        /// same object as its brm parameter and uses both names.
        /// </summary>
        private BaseRobotModel Brm { get; set; }
        /// <summary>
        /// Terminal captured together with Brm. It supplies server time for every timing check and
        /// KillDate stamp, and it sends every transaction through PreTransactionOrder.
        /// </summary>
        private AbstractTerminal AbsTerm { get; set; }

        /// <summary>
        /// Last instrument info fetched by GetFinIfno. ExecuteForcedCloseOrder, GetDeviationOpen
        /// and GetParamOfTranscationModel each overwrite it. GetPriceFornPartialExecutionOrders
        /// reads it without fetching, so it depends on the lookup GetParamOfTranscationModel makes
        /// just before it.
        /// </summary>
        private FinInfoInstrument finInfo;

        /// <summary>
        /// Shared helper that builds transaction parameters, looks up instruments and market
        /// prices, issues transaction ids and writes the common log.
        /// </summary>
        private CommonFunction CommonFunction { get; set; }

        /// <summary>
        /// Stores only the helper. Brm and AbsTerm stay null until ExecutePartialOrders sets them,
        /// so no private method can run before that call.
        /// </summary>
        public MoveOrderLogik(CommonFunction commonFunction)
        {
            CommonFunction = commonFunction;
        }

        /// <summary>
        /// Entry point for one management pass. It stores the robot and terminal for the helpers,
        /// then for each trade runs the forced-close and candle-kill logic before the six slot
        /// checks.
        /// </summary>
        public void ExecutePartialOrders(BaseRobotModel brmodel, AbstractTerminal terminal)
        {
            Brm = brmodel;
            AbsTerm = terminal;

            // Every trade is handled in full, with all kills and re-posts sent, before the next
            // trade is looked at.
            foreach (var item in Brm.TradeList)
            {
                // Runs before the slot checks, so on the same pass those checks see any close
                // order this step has just sent and any KillDate it has just stamped.
                ExecuteForcedCloseOrder(Brm, item);
                // The three opening slots share OpenPartOrderTradeModel as their partial-fill
                // list. The main limit order passes limPhyseLimOrderPart as true only when its
                // Balance is non-zero or it is already flagged to move. The stop-derived and
                // trailing-derived orders always pass true, so for them only the settings flag
                // decides the physical-order case.
                TestConditionsLimitOrder(item.OpenPartOrderTradeModel, item, item.OpenTradeModel, Brm.OrderOpenCloseType.OpenManagmentOrders.IsLimitOrderOrder,
                    Brm.OrderOpenCloseType.OpenManagmentOrders, item.OpenTradeModel.Balance != 0 || item.OpenTradeModel.MoveOrder, false);
                TestConditionsLimitOrder(item.OpenPartOrderTradeModel, item, item.OpenOrderFromStopOrderTradeModel, Brm.OrderOpenCloseType.OpenManagmentOrders.IsStopLimiOrder,
                   Brm.OrderOpenCloseType.OpenManagmentOrders, true, false);
                TestConditionsLimitOrder(item.OpenPartOrderTradeModel, item, item.OpenOrderFromTrallingProfitTradeModel, Brm.OrderOpenCloseType.OpenManagmentOrders.IsTrellingProfitOrder,
                    Brm.OrderOpenCloseType.OpenManagmentOrders, true, false);

                // Closing-side mirror of the three calls above. All three use
                // ClosePartOrderTradeModel, the close-side settings and isColse set to true, so
                // CheckRemoveOrder and the close-side counters apply.
                TestConditionsLimitOrder(item.ClosePartOrderTradeModel, item, item.CloseTradeModel, Brm.OrderOpenCloseType.CloseManagmentOrders.IsLimitOrderOrder,
                   Brm.OrderOpenCloseType.CloseManagmentOrders, item.CloseTradeModel.Balance != 0 || item.CloseTradeModel.MoveOrder, true);
                TestConditionsLimitOrder(item.ClosePartOrderTradeModel, item, item.CloseOrderFromStopOrderTradeModel, Brm.OrderOpenCloseType.CloseManagmentOrders.IsStopLimiOrder,
                    Brm.OrderOpenCloseType.CloseManagmentOrders, true, true);
                TestConditionsLimitOrder(item.ClosePartOrderTradeModel, item, item.CloseOrderFromTrallingProfitTradeModel, Brm.OrderOpenCloseType.CloseManagmentOrders.IsTrellingProfitOrder,
                    Brm.OrderOpenCloseType.CloseManagmentOrders, true, true);
            }
        }

        /// <summary>
        /// Has two independent parts. The first runs only while ForcedClosePos.IsForced is set: it
        /// cancels the five close-side slots and then sends a fresh close order. The second runs
        /// whenever opening orders are limit orders with candle-based kill enabled: it cancels
        /// opening orders that have been waiting too many bars.
        /// </summary>
        private void ExecuteForcedCloseOrder(BaseRobotModel brm, TradesOpen item)
        {
            // The forced request is cleared once the close model carries the signal-name prefix
            // that is written when the forced order is built below. From the pass after that order
            // is sent, the forced block is skipped, so one request produces a single forced close
            // order.
            if (item.ForcedClosePos.IsForced && item.CloseTradeModel.SignalName != null && item.CloseTradeModel.SignalName.Contains("Принудительное закрытие."))
            {
                item.ForcedClosePos.IsForced = false;
            }

            if (item.ForcedClosePos.IsForced)
            {
                // Instrument info for the trade's own symbol. The time helpers and the slippage
                // and MaxPrice logic below use it.
                finInfo = CommonFunction.GetFinIfno(Brm, item.Symbol, item.ClassCode);

                if (item.CloseTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим транзакцию закрытия
                {
                    // Throttle: a kill is sent again only when KillDate plus 5 seconds falls
                    // before the server time of day, or when KillDate is on another date. For
                    // example, with KillDate 10:00:00 a pass at 10:00:04 skips, because 10:00:05
                    // is not before 10:00:04, while a pass at 10:00:06 resends. Any KillDate from
                    // an earlier day passes at once.
                    if (item.CloseTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.CloseTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                    {
                        AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm,
                              item.CloseTradeModel));

                        // Stamping the kill time restarts the 5-second window. While the terminal
                        // still reports the order as Active, this block sends a kill again after
                        // every 5 seconds.
                        item.CloseTradeModel.KillDate = AbsTerm.TimeServer;
                        SendPersonalLog("Принудительное снятие отложенной заявки на закрытие, для исполнения сигнала из скрипта");
                    }
                }

                // Same throttled cancel for the close order that was placed from the protective
                // stop order.
                if (item.CloseOrderFromStopOrderTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим транзакцию закрытия, выставленную из защитной заявки
                {
                    if (item.CloseOrderFromStopOrderTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.CloseOrderFromStopOrderTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                    {
                        AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm,
                              item.CloseOrderFromStopOrderTradeModel));

                        item.CloseOrderFromStopOrderTradeModel.KillDate = AbsTerm.TimeServer;
                        SendPersonalLog("Принудительное снятие отложенной заявки на закрытие, для исполнения сигнала из скрипта");
                    }
                }

                // Same throttled cancel for the close order that was placed from the
                // trailing-profit order.
                if (item.CloseOrderFromTrallingProfitTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим транзакцию закрытия, выставленную из защитной заявки
                {
                    if (item.CloseOrderFromTrallingProfitTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.CloseOrderFromTrallingProfitTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                    {
                        AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm,
                              item.CloseOrderFromTrallingProfitTradeModel));

                        item.CloseOrderFromTrallingProfitTradeModel.KillDate = AbsTerm.TimeServer;
                        SendPersonalLog("Принудительное снятие отложенной заявки на закрытие, для исполнения сигнала из скрипта");
                    }
                }

                // Stop orders are cancelled with the KillStopOrder transaction, built from the
                // order's number, symbol, class code and id instead of from the order model
                // itself.
                if (item.CloseStopOrderTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим защитную заявку закрытия
                {
                    if (item.CloseStopOrderTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.CloseStopOrderTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                    {
                        AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillStop(BelbeNor.EnumTypeTransaction.KillStopOrder,
                          item.CloseStopOrderTradeModel.Number, item.CloseStopOrderTradeModel.Symbol, item.CloseStopOrderTradeModel.ClassCode,
                          item.CloseStopOrderTradeModel.Id, AbsTerm, brm));
                        item.CloseStopOrderTradeModel.KillDate = AbsTerm.TimeServer;
                        SendPersonalLog("Принудительное снятие отложенной заявки на закрытие, для исполнения сигнала из скрипта");
                    }
                }

                // Same stop-order cancel for the trailing-profit close order.
                if (item.CloseTrallingProfitTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим защитную заявку закрытия тралинг
                {
                    if (item.CloseTrallingProfitTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.CloseTrallingProfitTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                    {
                        AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillStop(BelbeNor.EnumTypeTransaction.KillStopOrder,
                          item.CloseTrallingProfitTradeModel.Number, item.CloseTrallingProfitTradeModel.Symbol, item.CloseTrallingProfitTradeModel.ClassCode,
                          item.CloseTrallingProfitTradeModel.Id, AbsTerm, brm));
                        item.CloseTrallingProfitTradeModel.KillDate = AbsTerm.TimeServer;
                        SendPersonalLog("Принудительное снятие отложенной заявки на закрытие, для исполнения сигнала из скрипта");
                    }
                }

                // The new close order goes out only when every one of the five close slots reports
                // PhysicalOrder. If any kill above is still unconfirmed, nothing more happens on
                // this pass, and the check repeats on the next one while IsForced stays set.
                if (item.CloseTradeModel.Status == BelbeNor.EnumOrderStatus.PhysicalOrder
                    && item.CloseStopOrderTradeModel.Status == BelbeNor.EnumOrderStatus.PhysicalOrder
                    && item.CloseTrallingProfitTradeModel.Status == BelbeNor.EnumOrderStatus.PhysicalOrder
                    && item.CloseOrderFromStopOrderTradeModel.Status == BelbeNor.EnumOrderStatus.PhysicalOrder
                    && item.CloseOrderFromTrallingProfitTradeModel.Status == BelbeNor.EnumOrderStatus.PhysicalOrder)
                {
                    // Two different helpers fill the transaction time (Date) and the signal time
                    // (SignalDate). DateLocal takes the local machine clock, not server time.
                    var signalTime = CommonFunction.GetTimeTransaction(finInfo, brm, item.ForcedClosePos);
                    var signalTime2 = CommonFunction.GetSignalTime(finInfo, brm, item.ForcedClosePos);
                    item.CloseTradeModel.Date = signalTime;
                    item.CloseTradeModel.DateLocal = DateTime.Now;
                    item.CloseTradeModel.SignalDate = signalTime2;
                    item.CloseTradeModel.Operation = item.ForcedClosePos.Operation;
                    // A Lot of zero (within MyEpsilon) means the whole position size is closed.
                    // For example, Lot 0 with Pos.Pos 3 gives Quantity 3, while Lot 2 gives 2.
                    item.CloseTradeModel.Quantity = Math.Abs(item.ForcedClosePos.Lot) < CfgBelbeNor.MyEpsilon ? item.ForcedClosePos.Pos.Pos : item.ForcedClosePos.Lot;
                    item.CloseTradeModel.Symbol = item.ForcedClosePos.Pos.Symbol;
                    item.CloseTradeModel.ClassCode = item.ForcedClosePos.Pos.ClassCode;
                    // This prefix is what the check at the start of the method looks for in order
                    // to clear IsForced.
                    item.CloseTradeModel.SignalName = "Принудительное закрытие. " + item.ForcedClosePos.Signal;
                    item.CloseTradeModel.SignalPrice = item.ForcedClosePos.OrderPrice;

                    //Меняем цену если надо, исходя из настроек
                    if (brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit)
                    {
                        if (item.ForcedClosePos.Direction == EnumDirectionPosition.OpenLong)
                        {
                            // For a long position the price is moved up. For example, with price
                            // 100, slippage 2 and MinStep 0.5: Step gives 101, Percents gives 100
                            // × 1.02 = 102, and PriceCurrency gives 102. Each result is scaled by
                            // GetValueScale.
                            if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Step)
                            {
                                item.ForcedClosePos.OrderPrice = ConfigTermins.GetValueScale(finInfo, item.ForcedClosePos.OrderPrice + brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * finInfo.Security.MinStep, false);
                            }

                            if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Percents)
                            {
                                item.ForcedClosePos.OrderPrice = ConfigTermins.GetValueScale(finInfo, item.ForcedClosePos.OrderPrice * (1 + brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100), false);
                            }

                            if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                            {
                                item.ForcedClosePos.OrderPrice = ConfigTermins.GetValueScale(finInfo, item.ForcedClosePos.OrderPrice + brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder, false);
                            }

                            // For long positions only, the price is capped at the instrument's
                            // MaxPrice, and only when a MaxPrice above MyEpsilon is set.
                            if (finInfo.Security.MaxPrice > CfgBelbeNor.MyEpsilon && item.ForcedClosePos.OrderPrice > finInfo.Security.MaxPrice)
                            {
                                item.ForcedClosePos.OrderPrice = finInfo.Security.MaxPrice;
                            }
                        }

                        // For a short position the same three slippage kinds lower the price. For
                        // example, Step with 2 × 0.5 takes 100 down to 99.
                        if (item.ForcedClosePos.Direction == EnumDirectionPosition.OpenShort)
                        {
                            if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Step)
                            {
                                item.ForcedClosePos.OrderPrice = ConfigTermins.GetValueScale(finInfo, item.ForcedClosePos.OrderPrice - brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * finInfo.Security.MinStep, false);
                            }

                            if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Percents)
                            {
                                item.ForcedClosePos.OrderPrice = ConfigTermins.GetValueScale(finInfo, item.ForcedClosePos.OrderPrice * (1 - brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100), brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency);
                            }

                            if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                            {
                                item.ForcedClosePos.OrderPrice = ConfigTermins.GetValueScale(finInfo, item.ForcedClosePos.OrderPrice - brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder, false);
                            }
                        }
                    }

                    // Resets the slot for a fresh order: Number is cleared until the terminal
                    // assigns one, and the close type is set to Null.
                    item.CloseTradeModel.Price = item.ForcedClosePos.OrderPrice;
                    item.CloseTradeModel.Bar = item.ForcedClosePos.Bar;
                    item.CloseTradeModel.DontOrderInTerminal = false;
                    item.CloseTradeModel.Number = "";
                    item.CloseTypeOrder = BelbeNor.EnumStopOrders.Null;

                    // Direction is derived from the operation. Sell maps to OpenShort, and every
                    // other operation maps to OpenLong. The result is passed to the transaction
                    // builder.
                    var dirPos = item.CloseTradeModel.Operation == EnumOperation.Sell ? EnumDirectionPosition.OpenShort : EnumDirectionPosition.OpenLong;

                    // The order is marked Pending before it is sent. On the next pass the
                    // all-PhysicalOrder check therefore fails, so no second forced order can be
                    // sent while this one is in flight.
                    item.CloseTradeModel.Status = BelbeNor.EnumOrderStatus.Pending;

                    // The market flag follows the close-order settings. The id that
                    // PreTransactionOrder returns is kept so the order can be matched later.
                    item.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelOrder(brm, brm.OrderOpenCloseType.CloseManagmentOrders,
                       item.CloseTradeModel, BelbeNor.EnumTypeTransaction.NewOrder, brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Market,
                       item.ForcedClosePos.ClientCode, item.ForcedClosePos.Account, dirPos, false));

                    CommonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Принудительное закрытие.  Id Транзакции = " + item.CloseTradeModel.Id);
                }
            }

            // Candle-based kill of opening orders. It is independent of the forced close and is
            // checked for every trade on every pass.
            if (brm.OrderOpenCloseType.OpenManagmentOrders.OrderType == BelbeNor.EnumTypeOrder.Limit)
            {
                if (brm.OrderOpenCloseType.OpenManagmentOrders.IsCandleWaitPerfomedForKillOrder && brm.OrderOpenCloseType.OpenManagmentOrders.CandleWaitPerfomedForKillOrder > 0)
                {
                    finInfo = CommonFunction.GetFinIfno(Brm, item.Symbol, item.ClassCode);

                    // The main opening order is also handled when Rejected. In that case it is
                    // only marked, because the kill transaction below is sent only for Active
                    // orders.
                    if (item.OpenTradeModel.Status == BelbeNor.EnumOrderStatus.Active || item.OpenTradeModel.Status == BelbeNor.EnumOrderStatus.Rejected)
                    {
                        // The KillComment marker stops the same order being handled twice, in
                        // place of the 5-second throttle. Age counts the placement bar as the
                        // first bar. For example, an order placed on bar 10 with a wait of 3
                        // qualifies at IndexBar 12, since 12 + 1 − 10 = 3.
                        if (item.OpenTradeModel.KillComment != "Снятие неисполненной заявки по свечам" && brm.IndexBar + 1 - item.OpenTradeModel.Bar
                            >= brm.OrderOpenCloseType.OpenManagmentOrders.CandleWaitPerfomedForKillOrder)
                        {
                            if (item.OpenTradeModel.Status == BelbeNor.EnumOrderStatus.Active)
                            {
                                AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm,
                            item.OpenTradeModel));
                            }

                            item.OpenTradeModel.KillComment = "Снятие неисполненной заявки по свечам";
                            item.OpenTradeModel.KillDate = AbsTerm.TimeServer;
                            CommonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Снятие неисполненной заявки по свечам");
                            // Clearing MoveOrder and setting MoveCurCountOrder to CountMoveOrder
                            // uses up the move budget. The move branch in TestConditionsLimitOrder
                            // needs CountMoveOrder greater than MoveCurCountOrder, so it will not
                            // move this order again.
                            item.OpenTradeModel.MoveOrder = false;
                            item.OpenTradeModel.MoveCurCountOrder = brm.OrderOpenCloseType.OpenManagmentOrders.CountMoveOrder;
                        }
                    }

                    // Orders derived from stop and trailing orders need both the 5-second throttle
                    // and the bar age before they are cancelled. Their move budget is exhausted in
                    // the same way.
                    if (item.OpenOrderFromStopOrderTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим выставленную из активной
                    {
                        if (item.OpenOrderFromStopOrderTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.OpenOrderFromStopOrderTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                        {
                            if (brm.IndexBar + 1 - item.OpenOrderFromStopOrderTradeModel.Bar
                                >= brm.OrderOpenCloseType.OpenManagmentOrders.CandleWaitPerfomedForKillOrder)
                            {
                                AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm,
                                              item.OpenOrderFromStopOrderTradeModel));

                                item.OpenOrderFromStopOrderTradeModel.KillDate = AbsTerm.TimeServer;
                                CommonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Снятие неисполненной заявки по свечам");
                                item.OpenOrderFromStopOrderTradeModel.MoveOrder = false;
                                item.OpenOrderFromStopOrderTradeModel.MoveCurCountOrder = brm.OrderOpenCloseType.OpenManagmentOrders.CountMoveOrder;
                            }
                        }
                    }

                    if (item.OpenOrderFromTrallingProfitTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим выставленную из тралинг профита
                    {
                        if (item.OpenOrderFromTrallingProfitTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.OpenOrderFromTrallingProfitTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                        {
                            if (brm.IndexBar + 1 - item.OpenOrderFromTrallingProfitTradeModel.Bar
                                >= brm.OrderOpenCloseType.OpenManagmentOrders.CandleWaitPerfomedForKillOrder)
                            {
                                AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm,
                                              item.OpenOrderFromTrallingProfitTradeModel));

                                item.OpenOrderFromTrallingProfitTradeModel.KillDate = AbsTerm.TimeServer;
                                CommonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Снятие неисполненной заявки по свечам");
                                item.OpenOrderFromTrallingProfitTradeModel.MoveOrder = false;
                                item.OpenOrderFromTrallingProfitTradeModel.MoveCurCountOrder = brm.OrderOpenCloseType.OpenManagmentOrders.CountMoveOrder;
                            }
                        }
                    }

                    // The protective stop orders are cancelled with the stop-kill transaction. No
                    // move fields are changed for them.
                    if (item.OpenStopOrderTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим защитную заявку
                    {
                        if (item.OpenStopOrderTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.OpenStopOrderTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                        {
                            if (brm.IndexBar + 1 - item.OpenStopOrderTradeModel.Bar
                                >= brm.OrderOpenCloseType.OpenManagmentOrders.CandleWaitPerfomedForKillOrder)
                            {
                                AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillStop(BelbeNor.EnumTypeTransaction.KillStopOrder,
                                item.OpenStopOrderTradeModel.Number, item.OpenStopOrderTradeModel.Symbol, item.OpenStopOrderTradeModel.ClassCode,
                                item.OpenStopOrderTradeModel.Id, AbsTerm, brm));
                                item.OpenStopOrderTradeModel.KillDate = AbsTerm.TimeServer;
                                CommonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Снятие неисполненной заявки по свечам");
                            }
                        }
                    }

                    // Same candle-based cancel for the trailing-profit opening stop order.
                    if (item.OpenTrallingProfitTradeModel.Status == BelbeNor.EnumOrderStatus.Active) // Киллим трелинговый стоп
                    {
                        if (item.OpenTrallingProfitTradeModel.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || item.OpenTrallingProfitTradeModel.KillDate.Date != AbsTerm.TimeServer.Date)
                        {
                            if (brm.IndexBar + 1 - item.OpenTrallingProfitTradeModel.Bar
                                >= brm.OrderOpenCloseType.OpenManagmentOrders.CandleWaitPerfomedForKillOrder)
                            {
                                AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillStop(BelbeNor.EnumTypeTransaction.KillStopOrder,
                                item.OpenTrallingProfitTradeModel.Number, item.OpenTrallingProfitTradeModel.Symbol, item.OpenTrallingProfitTradeModel.ClassCode,
                                item.OpenTrallingProfitTradeModel.Id, AbsTerm, brm));
                                item.OpenTrallingProfitTradeModel.KillDate = AbsTerm.TimeServer;
                                CommonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Снятие неисполненной заявки по свечам");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Manages one order slot. part is the side's shared partial-fill list,
        /// useBaseSettingOnPartOrderPerfomed and limPhyseLimOrderPart decide whether physical-order
        /// mode still allows timed handling, and isColse selects the close-side counters and log
        /// text. The method records a fill snapshot, may cancel on price deviation, then after the
        /// wait period cancels the order and re-posts the unfilled part.
        /// </summary>
        private void TestConditionsLimitOrder(ObservableCollection<PartialExecutionOrders> part,
                TradesOpen trade, IOrderTrade item, bool useBaseSettingOnPartOrderPerfomed, ManagmentOrders manOrder
            , bool limPhyseLimOrderPart, bool isColse)
        {
            // A slot in PhysicalOrder is skipped, unless it is a cancelled order that is still
            // waiting for its replacement, shown by a KillComment together with MoveOrder.
            if (item.Status != BelbeNor.EnumOrderStatus.PhysicalOrder ||
                (item.Status == BelbeNor.EnumOrderStatus.PhysicalOrder && !string.IsNullOrEmpty(item.KillComment) && item.MoveOrder))
            {
                // Snapshots in Pending or PhysicalOrder are not recorded. An existing entry with
                // the same Id and NumberOrder is updated in place instead of being added again.
                PartialExecutionOrders model = CommonFunction.SetPrarmPartitionalOrder(item);
                if (model.StatusOrder != BelbeNor.EnumOrderStatus.Pending && model.StatusOrder != BelbeNor.EnumOrderStatus.PhysicalOrder)
                {
                    if (!ContainsOpenPartialExecutionOrders(part, model, trade))
                    {
                        part.Add(model);
                    }
                }

                /// Удаляет выставление при отдалении цены подхода
                if (item.Status == BelbeNor.EnumOrderStatus.Active && manOrder.IsKillIfPriceOrder && GetDeviationOpen(part, trade, item, manOrder) && !item.Kill)
                {
                    // GetDeviationOpen compares the last price with the first recorded order
                    // price. The !item.Kill condition keeps this from firing again after a kill
                    // has been sent. Setting DeviationKillOrder also blocks the timed move and
                    // cancel handling further down.
                    SendPersonalLog("Снятие заявки при отклонении цены, на значение больше чем указано в настройках: Id=" + item.Id + ", сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose));

                    GetDeviationOpen(part, trade, item, manOrder);
                    SetKillExecutePartialOrders(item, trade);
                    item.MoveOrder = false;
                    item.DeviationKillOrder = true;
                }

                // Timed handling runs when physical-order mode is off, or when it is on and both
                // flags passed in allow it, or when the trade forces limit orders to always move
                // on this side.
                if (!manOrder.IsPhysicalOrder || manOrder.IsPhysicalOrder && useBaseSettingOnPartOrderPerfomed && limPhyseLimOrderPart
                    || (!isColse && trade.IsAlwayMoveLimitOpen || isColse && trade.IsAlwaysMoveLimitClose))
                {
                    // Only limit orders are handled here, and close orders whose close type
                    // CheckRemoveOrder excludes are left alone.
                    if (CheckRemoveOrder(trade, isColse) && manOrder.OrderType == EnumTypeOrder.Limit)
                    {
                        // Timer: the first action waits PeriodWaitOrder seconds from item.Date,
                        // and later ones wait PeriodMoveOrder seconds. For example, with a wait of
                        // 30, an order dated 10:00:00 qualifies from 10:00:30. Each re-post resets
                        // Date, which restarts the shorter timer.
                        if (item.Date.AddSeconds(manOrder.PeriodWaitOrder) <= AbsTerm.TimeServer && item.MoveCurCountOrder == 0
                           || (item.Date.AddSeconds(manOrder.PeriodMoveOrder) <= AbsTerm.TimeServer && item.MoveCurCountOrder > 0))
                        {
                            if (manOrder.IsNotPerfomedOrder && !item.DeviationKillOrder) // Не снимать не исполненую заявку при отдалении цены
                            {
                                // MoveCurCountOrder equal to CountMoveOrder means the last
                                // allowed move has been used. An opening order still live at that
                                // point is cancelled for good instead of being moved again.
                                if (item.Status == BelbeNor.EnumOrderStatus.Active && manOrder.IsMoveOrder && manOrder.CountMoveOrder == item.MoveCurCountOrder && !isColse)
                                {
                                    item.MoveOrder = false;
                                    SendPersonalLog("Снятие заявки после последнего перевыставления: Id=" + item.Id + ", сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose));
                                    if (item.Status == BelbeNor.EnumOrderStatus.Active)
                                    {
                                        SetKillExecutePartialOrders(item, trade);
                                    }
                                }

                                #region Обработка выставления не полностью исполеннной заявки

                                // Cancel step. It runs while moves remain, or when the kill-only
                                // setting is on, or when market completion is set and no move has
                                // happened yet. Only non-kill settings set MoveOrder, which marks
                                // that a replacement is expected. The log line is written only
                                // before the first kill.
                                if (item.Status == BelbeNor.EnumOrderStatus.Active)
                                {
                                    if (manOrder.IsMoveOrder && manOrder.CountMoveOrder > item.MoveCurCountOrder
                                        || manOrder.IsKillOrder || (manOrder.IsMarketPerfomedOrder && item.MoveCurCountOrder == 0))
                                    {
                                        if (!manOrder.IsKillOrder)
                                        {
                                            item.MoveOrder = true;
                                        }

                                        if (!item.Kill)
                                        {
                                            if (!manOrder.IsKillOrder)
                                            {
                                                SendPersonalLog("Снятие заявки: Id=" + item.Id + ", сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose) + " Перевыставление.");
                                            }
                                            else
                                            {
                                                SendPersonalLog("Снятие заявки по истечению времени ожадания исполения: Id=" + item.Id + ", сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose));
                                            }
                                        }

                                        SetKillExecutePartialOrders(item, trade);
                                    }
                                }

                                #endregion Обработка выставления не полностью исполеннной заявки

                                // Re-post step. The slot must be PartMatched, Rejected, or a
                                // cancelled order still awaiting its replacement, Quantity minus
                                // Balance must be positive, and kill-only mode must be off. The
                                // new size is Quantity − Balance; for example, 10 and 4 give a new
                                // order for 6, after which Balance is reset to 0.
                                if ((item.Status == BelbeNor.EnumOrderStatus.PartMatched || item.Status == BelbeNor.EnumOrderStatus.Rejected
                                        || (item.Status == BelbeNor.EnumOrderStatus.PhysicalOrder && !string.IsNullOrEmpty(item.KillComment) && item.MoveOrder)) &&
                                    item.Quantity - item.Balance > 0 && !manOrder.IsKillOrder)
                                {
                                    // Rejections are counted separately for the opening and
                                    // closing sides.
                                    if (item.Status == BelbeNor.EnumOrderStatus.Rejected)
                                    {
                                        if (!isColse)
                                        {
                                            trade.CountAbortPostOnlyEnter += 1;
                                        }
                                        else
                                        {
                                            trade.CountAbortPostOnlyExit += 1;
                                        }
                                    }

                                    // With a CryptoRemainLess threshold set, a remainder at or
                                    // below it is never re-posted. For example, with a threshold
                                    // of 0.001 and a remainder of 0.0005, the move budget is used
                                    // up, the position-clear flag is checked, and the method
                                    // returns.
                                    if (manOrder.CryptoRemainLess > CfgBelbeNor.MyEpsilon)
                                    {
                                        if (item.Quantity - item.Balance <= manOrder.CryptoRemainLess)
                                        {
                                            if (item.MoveOrder)
                                            {
                                                item.MoveOrder = false;
                                                item.MoveCurCountOrder = manOrder.CountMoveOrder;
                                                SendPersonalLog("Объем в заявке для криптобиржи меньше указанного. Перевыставление и исполнение остатка невозможно, робот продолжает работу с набранным объемом");
                                            }

                                            CheckClearPosCrypto(item, trade, manOrder, isColse);
                                            return;
                                        }
                                    }

                                    // Adds up the quantities of all the trade's deals whose order
                                    // number matches the terminal order behind this slot. The loop
                                    // scans the whole list without stopping early.
                                    double q = 0;
                                    for (int i = trade.Deals.Count - 1; i >= 0; i--)
                                    {
                                        DealsOpenClose deal = trade.Deals[i];
                                        if (item.RefOnOrder != null)
                                        {
                                            if (item.RefOnOrder.OrderId == deal.NumberOrderDeal)
                                            {
                                                q += deal.QuantityDeal;
                                            }
                                        }
                                    }

                                    // Deals on this order must add up to the filled quantity the
                                    // terminal reports (Quantity minus QuantityRemaining, within
                                    // MyEpsilon). If some fills have not arrived yet, nothing is
                                    // re-posted on this pass, so the remainder is never computed
                                    // from a partial deal list. For example, ordered 10 with 4
                                    // remaining means 6 filled; deals summing to 5 cause a return.
                                    // An order without a terminal reference has no fill count to check.
                                    if (item.RefOnOrder != null && Math.Abs(q - (item.RefOnOrder.Quantity - item.RefOnOrder.QuantityRemaining)) > CfgBelbeNor.MyEpsilon)
                                    {
                                        return;
                                    }

                                    // These per-side counters count re-posts. They are incremented
                                    // only once the fill check has passed.
                                    if (!isColse)
                                    {
                                        trade.CountMoveEnter += 1;
                                    }
                                    else
                                    {
                                        trade.CountMoveExit += 1;
                                    }

                                    // Market completion takes priority over moving. It still
                                    // increments MoveCurCountOrder, and it logs the KillComment
                                    // reason, if there is one, before clearing it.
                                    if (manOrder.IsMarketPerfomedOrder)
                                    {
                                        item.MoveCurCountOrder = item.MoveCurCountOrder + 1;
                                        if (string.IsNullOrEmpty(item.KillComment))
                                        {
                                            SendPersonalLog("Перевыставление. Исполнение заявки по рынку");
                                        }

                                        if (!string.IsNullOrEmpty(item.KillComment))
                                        {
                                            SendPersonalLog("Перевыставление повторное. Исполнение заявки по рынку. Причина: " + item.KillComment);
                                            item.KillComment = "";
                                        }

                                        // Перевыставление по рынку
                                        ParamOfTransactionModel param = GetParamOfTranscationModel(manOrder, item, part[part.Count - 1].PriceOrder, true,
                                            item.Operation, item.Quantity - item.Balance);

                                        // Clearing Kill allows SetKillExecutePartialOrders to
                                        // cancel the new order later.
                                        item.Kill = false;

                                        // In backtest no transaction is sent, and the slot gets
                                        // the id "0".
                                        if (Brm.TypeRobot != BelbeNor.EnumTradingMode.BackTest)
                                        {
                                            item.Id = AbsTerm.PreTransactionOrder(param);
                                        }
                                        else
                                        {
                                            item.Id = "0";
                                        }

                                        // Slot reset for the new order: status Pending, Date set
                                        // to now to restart the PeriodMoveOrder timer, Number
                                        // cleared until the terminal assigns one, and Quantity
                                        // reduced to the remainder.
                                        item.Status = BelbeNor.EnumOrderStatus.Pending;
                                        item.Date = AbsTerm.TimeServer;
                                        item.Number = "";
                                        item.Price = param.Price;
                                        item.Quantity = item.Quantity - item.Balance;
                                        item.Balance = 0;
                                    }

                                    // If both market and move settings are on, the market re-post
                                    // above is the only one sent in this pass.
                                    else if (manOrder.IsMoveOrder && manOrder.CountMoveOrder > item.MoveCurCountOrder)
                                    {
                                        // The counter is raised before the check, so the move that
                                        // reaches the limit can go out at market. For example,
                                        // with CountMoveOrder 3 and IsMarketOnLastMoveOrder set,
                                        // moves 1 and 2 are limit orders and move 3 is a market
                                        // order.
                                        item.MoveCurCountOrder = item.MoveCurCountOrder + 1;

                                        bool isMarketOrder = manOrder.CountMoveOrder <= item.MoveCurCountOrder && manOrder.IsMarketOnLastMoveOrder;

                                        // The last recorded partial price is the fallback base
                                        // when PriceMoveOrderType is none of Bid, Offer or
                                        // LastPrice. This relies on part holding at least one
                                        // entry.
                                        ParamOfTransactionModel param = GetParamOfTranscationModel(manOrder, item, part[part.Count - 1].PriceOrder, isMarketOrder,
                                            item.Operation, item.Quantity - item.Balance);

                                        item.Kill = false;

                                        if (Brm.TypeRobot != BelbeNor.EnumTradingMode.BackTest)
                                        {
                                            item.Id = AbsTerm.PreTransactionOrder(param);
                                        }
                                        else
                                        {
                                            item.Id = "0";
                                        }

                                        item.Status = BelbeNor.EnumOrderStatus.Pending;
                                        item.Date = AbsTerm.TimeServer;
                                        item.Price = param.Price;
                                        item.Number = "";
                                        item.Quantity = item.Quantity - item.Balance;
                                        item.Balance = 0;
                                        // The log text depends on whether a KillComment reason
                                        // exists and whether this move is a market order. The
                                        // reason is cleared after it is logged.
                                        if (string.IsNullOrEmpty(item.KillComment))
                                        {
                                            if (!isMarketOrder)
                                            {
                                                SendPersonalLog("Перевыставление. Перевыставление заявки: Id=" + item.Id + ", цена=" + item.Price + " сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose) + " Текущее перевыставление=" + item.MoveCurCountOrder);
                                            }
                                            else
                                            {
                                                SendPersonalLog("Перевыставление. Id=" + item.Id + ", сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose) + " Исполнение заявки по рынку последнем перевыставлении ");
                                            }
                                        }

                                        if (!string.IsNullOrEmpty(item.KillComment))
                                        {
                                            if (!isMarketOrder)
                                            {
                                                SendPersonalLog("Перевыставление повторное. Перевыставление заявки: Id=" + item.Id + ", цена=" + item.Price + " сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose) + " Текущее перевыставление=" + item.MoveCurCountOrder + " Причина: " + item.KillComment);
                                            }
                                            else
                                            {
                                                SendPersonalLog("Перевыставление повторное. Id=" + item.Id + ", сигнал " + (!isColse ? trade.SignalOpen : trade.SignalClose) + " Исполнение заявки по рынку последнем перевыставлении. Причина: " + item.KillComment);
                                            }

                                            item.KillComment = "";
                                        }
                                    }
                                }
                            }
                        }

                        // Runs for every limit order that passes CheckRemoveOrder, whether or not
                        // the timer has expired.
                        CheckClearPosCrypto(item, trade, manOrder, isColse);
                    }
                }
            }
        }

        /// <summary>
        /// Only ever sets IsClearPosCrypto, and only for a PartMatched slot with a threshold set.
        /// On the opening side the test is OpenBalance ≤ threshold; on the closing side it is
        /// OpenBalance − CloseBalance. For example, 0.5 − 0.495 = 0.005 is at or below a threshold
        /// of 0.01.
        /// </summary>
        private void CheckClearPosCrypto(IOrderTrade item, TradesOpen trade, ManagmentOrders manOrder, bool isColse)
        {
            if (item.Status == EnumOrderStatus.PartMatched && manOrder.CryptoRemainLess > CfgBelbeNor.MyEpsilon)
            {
                if (!isColse && trade.OpenBalance <= manOrder.CryptoRemainLess)
                {
                    trade.IsClearPosCrypto = true;
                }

                if (isColse && trade.OpenBalance - trade.CloseBalance <= manOrder.CryptoRemainLess)
                {
                    trade.IsClearPosCrypto = true;
                }
            }
        }

        /// <summary>
        /// Opening orders always qualify. Closing orders whose CloseTypeOrder integer value is from
        /// 7 to 11 inclusive are excluded from timed handling.
        /// </summary>
        private bool CheckRemoveOrder(TradesOpen trade, bool isColse)
        {
            if (isColse)
            {
                var closeType = (int)trade.CloseTypeOrder;
                if (closeType >= 7 && closeType <= 11)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the entry with the same Id and NumberOrder and copies the snapshot's fields into
        /// it. sum collects the Balance of every entry before the match. When the trade IsPart,
        /// that sum is subtracted from the snapshot's balance, so each entry stores its own
        /// increment.
        /// </summary>
        private bool ContainsOpenPartialExecutionOrders(ObservableCollection<PartialExecutionOrders> part, PartialExecutionOrders itemPartial, TradesOpen itemTradesOpen)
        {
            bool result = false;

            double sum = 0;
            foreach (PartialExecutionOrders item in part)
            {
                if (itemPartial.Id == item.Id && itemPartial.NumberOrder == item.NumberOrder)
                {
                    if (itemTradesOpen.IsPart)
                    {
                        itemPartial.Balance = itemPartial.Balance - sum;
                    }

                    item.Balance = itemPartial.Balance;
                    item.StatusOrder = itemPartial.StatusOrder;
                    item.Date = itemPartial.Date;
                    item.NumberOrder = itemPartial.NumberOrder;
                    item.Operation = itemPartial.Operation;
                    item.Qty = itemPartial.Qty;
                    result = true;
                    break;
                }
                else
                {
                    sum = Math.Round(sum + item.Balance, CfgBelbeNor.RoundTo);
                }
            }

            // This subtraction changes only the snapshot. It matters when no match was found,
            // because the caller then adds the snapshot. For example, existing balances of 2 and 3
            // with a new balance of 7 store 2.
            if (itemTradesOpen.IsPart)
            {
                itemPartial.Balance = Math.Round(itemPartial.Balance - sum, CfgBelbeNor.RoundTo);
            }

            return result;
        }

        /// <summary>
        /// Returns true once the last price has moved past the first recorded order price by the
        /// configured distance. For a Buy at 100 with 5 steps of 0.1, the threshold is 100.5, so a
        /// last price of 100.6 returns true. The result is false when part is empty or the order is
        /// PhysicalOrder.
        /// </summary>
        private bool GetDeviationOpen(ObservableCollection<PartialExecutionOrders> part, TradesOpen item, IOrderTrade order, ManagmentOrders manOrder)
        {
            bool result = false;
            if (part.Count > 0 && order.Status != EnumOrderStatus.PhysicalOrder)
            {
                finInfo = CommonFunction.GetFinIfno(Brm, order.Symbol, order.ClassCode);
                var newValue = order.Operation == EnumOperation.Buy ? part[0].PriceOrder + manOrder.MinStepForKillOrder * finInfo.Security.MinStep : part[0].PriceOrder - manOrder.MinStepForKillOrder * finInfo.Security.MinStep;
                if (manOrder.TypeMinStepForKillOrder == EnumTypeChange.Percents)
                {
                    // The Percents setting replaces the step distance with a scaled percentage of
                    // the reference price. For example, 2 percent of 100 gives 2, making the buy
                    // threshold 102.
                    newValue = order.Operation == EnumOperation.Buy ? (part[0].PriceOrder + ConfigTermins.GetValueScale(finInfo, part[0].PriceOrder / 100 * manOrder.MinStepForKillOrder, false)) : (part[0].PriceOrder - ConfigTermins.GetValueScale(finInfo, part[0].PriceOrder / 100 * manOrder.MinStepForKillOrder, false));
                }

                if (manOrder.TypeMinStepForKillOrder == EnumTypeChange.PriceCurrency)
                {
                    newValue = order.Operation == EnumOperation.Buy ? part[0].PriceOrder + manOrder.MinStepForKillOrder : part[0].PriceOrder - manOrder.MinStepForKillOrder;
                }

                result = order.Operation == EnumOperation.Buy ? finInfo.Security.LastPrice >= newValue : finInfo.Security.LastPrice <= newValue;
            }

            return result;
        }

        /// <summary>
        /// A market re-post takes GetmarketPrice. Otherwise the base is the price passed in, or the
        /// order's own side of the book for the Bid setting (Bid for a buy, Offer for a sell), the
        /// opposite side for the Offer setting, or the last price. Slippage is then added for buys
        /// and subtracted for sells.
        /// </summary>
        private double GetPriceFornPartialExecutionOrders(ParamOfTransactionModel paramOfTransaction, double price, ManagmentOrders manOrder)
        {
            double searchPrice = 0;

            if (paramOfTransaction.IsMarketOrder)
            {
                searchPrice = CommonFunction.GetmarketPrice(Brm,
                paramOfTransaction.Operation, paramOfTransaction.Symbol, paramOfTransaction.ClassCode, true);
            }
            else
            {
                var searchMep = price;

                if (manOrder.PriceMoveOrderType == EnumTypePriceForMove.Bid)
                {
                    searchMep = paramOfTransaction.Operation == EnumOperation.Buy ? finInfo.Security.Bid : finInfo.Security.Offer;
                }

                if (manOrder.PriceMoveOrderType == EnumTypePriceForMove.Offer)
                {
                    searchMep = paramOfTransaction.Operation == EnumOperation.Buy ? finInfo.Security.Offer : finInfo.Security.Bid;
                }

                if (manOrder.PriceMoveOrderType == EnumTypePriceForMove.LastPrice)
                {
                    searchMep = finInfo.Security.LastPrice;
                }

                // For example, a buy with the Bid setting, a Bid of 99.5, Step slippage 2 and
                // MinStep 0.5 gives 100.5. The final GetValueScale rounds the result.
                if (manOrder.TypeSlippageSecondorder == EnumTypeChange.Step)
                {
                    searchPrice = paramOfTransaction.Operation == EnumOperation.Buy ? searchMep + manOrder.SlippageSecondorder * finInfo.Security.MinStep : searchMep - manOrder.SlippageSecondorder * finInfo.Security.MinStep;
                }

                if (manOrder.TypeSlippageSecondorder == EnumTypeChange.Percents)
                {
                    searchPrice = paramOfTransaction.Operation == EnumOperation.Buy ? searchMep + ConfigTermins.GetValueScale(finInfo, searchMep / 100 * manOrder.SlippageSecondorder, false) : searchMep - ConfigTermins.GetValueScale(finInfo, searchMep / 100 * manOrder.SlippageSecondorder, false);
                }

                if (manOrder.TypeSlippageSecondorder == EnumTypeChange.PriceCurrency)
                {
                    searchPrice = paramOfTransaction.Operation == EnumOperation.Buy ? ConfigTermins.GetValueScale(finInfo, searchMep + manOrder.SlippageSecondorder, false) : ConfigTermins.GetValueScale(finInfo, searchMep - manOrder.SlippageSecondorder, false);
                }
            }

            return ConfigTermins.GetValueScale(finInfo, searchPrice, false);
        }

        /// <summary>
        /// Refreshes finInfo for the order's symbol before pricing, and takes ClassCode from that
        /// info rather than from the order. Account and client code come from the robot. Each call
        /// draws a new transaction id and rounds the quantity to RoundTo.
        /// </summary>
        private ParamOfTransactionModel GetParamOfTranscationModel(ManagmentOrders manOrders
           , IOrderTrade trade, double price, bool isMarket, EnumOperation oper, double qty)
        {
            finInfo = CommonFunction.GetFinIfno(Brm, trade.Symbol, trade.ClassCode);

            var param = new ParamOfTransactionModel
            {
                Operation = oper,
                IsMarketOrder = isMarket,
                Account = Brm.Account,
                ClientCode = Brm.ClientCode,
                TrandId = CommonFunction.GetNextTranId(),
                Symbol = trade.Symbol,
                ClassCode = finInfo.ClassCode,
                Quantity = Math.Round(qty, CfgBelbeNor.RoundTo),
            };
            param.Price = GetPriceFornPartialExecutionOrders(param, price, manOrders);
            param.TypeOrder = BelbeNor.EnumTypeTransaction.NewOrder;

            return param;
        }

        /// <summary>
        /// Acts only on an Active slot that has not yet been killed, so repeated calls send nothing
        /// more. Kill and KillDate are set in every mode, but the kill transaction is sent only in
        /// Real mode.
        /// </summary>
        private void SetKillExecutePartialOrders(IOrderTrade item, TradesOpen trade)
        {
            if (!item.Kill && item.Status == EnumOrderStatus.Active)
            {
                item.Kill = true;

                item.KillDate = AbsTerm.TimeServer;
                if (Brm.TypeRobot == EnumTradingMode.Real)
                {
                    AbsTerm.PreTransactionOrder(CommonFunction.GetParamOfTranscationModelForKillOrder(Brm, AbsTerm, item));
                }
            }
        }

        /// <summary>
        /// Inserts the newest entry at index 0. NumberMessage is the count plus one, taken before
        /// the insert, so numbers rise 1, 2, 3 while the list stays newest-first. The event is
        /// raised after the insert.
        /// </summary>
        private void SendPersonalLog(string message)
        {
            PersonalLog log = new PersonalLog();
            log.Message = message;
            log.NameRobot = Brm.Name;
            log.ClientCode = Brm.ClientCode;
            log.DateTimeMessage = AbsTerm.TimeServer;
            log.NumberMessage = Brm.PersonalLogs.Count + 1;
            Brm.PersonalLogs.Insert(0, log);
            Brm.Raise_OnAddPersonalLog(log);
        }
    }
}
