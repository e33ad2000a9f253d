/*
 * Keeps a robot's trade list in step with the terminal. Each TradesOpen entry holds open and close
 * slots for limit orders, stop orders, trailing profits and the limit orders those stops spawn.
 * GetStatusAndBalance binds the limit slots to the shared DataStorage order list, and
 * GetStatusAndBalanceStopsNew binds the stop and trailing slots to the terminal's stop list; both
 * store the terminal in AbsTerm for every private helper. Check methods flag failed slots through
 * DontOrderInTerminal and KillComment, and change methods answer Kill and New* requests by
 * cancelling and re-sending. WorkwithTradeList then clears flagged slots and archives or removes
 * finished entries.
 */
using PRIVALIN.Resources;
using Adapter.Config;
using Adapter.IbTws;
using Adapter.Model;
using Adapter.Quik.Model.Tables;
using ScriptSolution;
using ScriptSolution.Data;
using ScriptSolution.Model;

using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Adapter.Logic
{
    /// <summary>
    /// Holds no trade data of its own beyond AbsTerm and CommonFunctions. The trade lists it edits
    /// belong to the robot models passed in, and order data comes from the DataStorage singleton or
    /// from the terminal.
    /// </summary>
    class StatusAllTypeOrderLogik
    {
        /// <summary>
        /// Terminal of the current pass. Both public status methods assign it before doing anything
        /// else, and the private helpers read server time, terminal type and the transaction sender
        /// through it, so those helpers only work correctly under one of those two calls.
        /// </summary>
        public AbstractTerminal AbsTerm { get; set; }
        /// <summary>
        /// Read by SendAlert and by the IbTwsClass branch of ChangeOrderPriceOrQtyLinkedOrder
        /// instead of the commonFunction argument. No method here assigns it, so the owner has to
        /// set it before an alert or that branch is reached, otherwise those lines throw
        /// NullReferenceException.
        /// </summary>
        public CommonFunction CommonFunctions { get; set; }
        /// <summary>
        /// Process-wide singleton. Its OrdersList feeds limit-order matching, and its StopOrderList
        /// replaces the terminal's stop list for robots with several connectors.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;


        /// <summary>
        /// Walks the trade list once. In Real, RealTradeWithSecondConnect and Paper modes it first
        /// acts on slots that the check methods flagged with DontOrderInTerminal. It then drops
        /// entries marked IsClearPosCrypto and archives completed entries through SetDeals,
        /// SetMiddlePrice and SetInitialStatistic. Entries are removed in place, so every removal
        /// steps i back to revisit the element that slid into position i. A continue after a slot
        /// reset skips this entry's remaining checks until the next pass.
        /// </summary>
        public void WorkwithTradeList(BaseRobotModel brmodel, AbstractTerminal terminal, StatisticLogik statistic, CommonFunction commonFunction)
        {

            // The bound is read again on every iteration because the body removes entries; a
            // foreach over the same list would throw once the list changed.
            for (int i = 0; i < brmodel.TradeList.Count; i++)
            {
                TradesOpen item = brmodel.TradeList[i];

                // Demo robots skip the whole deletion region, so their entries only reach the
                // IsClearPosCrypto and completion checks below.
                if (brmodel.TypeRobot == EnumTradingMode.Real || brmodel.TypeRobot == EnumTradingMode.RealTradeWithSecondConnect || brmodel.TypeRobot == EnumTradingMode.Paper)
                {
                    #region Удаление ордеров
                    // Open limit order flagged as not placed. MoveOrder decides between dropping
                    // the whole entry and freeing the slot for another placement attempt.
                    if (item.OpenTradeModel.DontOrderInTerminal)
                    {
                        if (!item.OpenTradeModel.MoveOrder)
                        {
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление заявки на открытие из трейдлиста. " + item.OpenTradeModel.KillComment);
                            // The position is recomputed before and after the entry is marked
                            // deleted and its status cleared. Setting IsDelPos needs PositionTrade
                            // to be a Position; any other type makes the cast throw
                            // InvalidCastException.
                            terminal.GetPositionFromTradeList(brmodel);
                            ((Position)item.PositionTrade).IsDelPos = true;
                            item.OpenTradeModel.Status = EnumOrderStatus.None;
                            terminal.GetPositionFromTradeList(brmodel);
                            brmodel.TradeList.Remove(item);
                            brmodel.Raise_AddTradesOpen(brmodel.TradeList);
                            // Stepping back after Remove. With entries [A,B,C] and i=1, removing B
                            // shifts C to index 1; i becomes 0 and the loop increment returns it
                            // to 1, so C is checked. When i is 0 and the list is now empty the
                            // loop simply ends. When i is 0 and entries remain, i becomes -1 and
                            // the increment brings it back to 0.
                            if (i <= 0 && brmodel.TradeList.Count <= 0) continue;
                            i--;
                            continue;
                        }
                        else
                        {
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Перевыставление. Удаление заявки на открытие из трейдлиста. " + item.OpenTradeModel.KillComment);
                            // Moving branch: the attempt counter drops by one and the slot is
                            // reset (status None, no signal name, no callback, flag cleared). The
                            // entry stays in the list, and because both SetStatusOrders and
                            // NotSendTransactionOrder return at once on status None, the slot sits
                            // idle until it is filled again.
                            item.OpenTradeModel.MoveCurCountOrder = item.OpenTradeModel.MoveCurCountOrder - 1;
                            item.OpenTradeModel.Status = EnumOrderStatus.None;
                            item.OpenTradeModel.SignalName = null;
                            item.OpenTradeModel.ReturnCallBack = false;
                            item.OpenTradeModel.DontOrderInTerminal = false;
                            terminal.GetPositionFromTradeList(brmodel);
                        }
                    }

                    // The open stop slot and the limit order it spawned are handled together. Only
                    // the spawned order's MoveOrder is consulted, even when the flag came from the
                    // stop slot itself.
                    if (item.OpenStopOrderTradeModel.DontOrderInTerminal || item.OpenOrderFromStopOrderTradeModel.DontOrderInTerminal)
                    {
                        if (!item.OpenOrderFromStopOrderTradeModel.MoveOrder)
                        {
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление стоп-заявки на открытие из трейдлиста. " + item.OpenStopOrderTradeModel.KillComment + " " + item.OpenOrderFromStopOrderTradeModel.KillComment);
                            ((Position)item.PositionTrade).IsDelPos = true;
                            // item still refers to the removed entry, so the status reset that
                            // follows Remove still reaches that object.
                            brmodel.TradeList.Remove(item);
                            brmodel.Raise_AddTradesOpen(brmodel.TradeList);
                            item.OpenOrderFromStopOrderTradeModel.Status = EnumOrderStatus.None;
                            terminal.GetPositionFromTradeList(brmodel);
                            if (i <= 0 && brmodel.TradeList.Count <= 0) continue;
                            i--;
                            continue;
                        }
                        else
                        {
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Перевыставление. Удаление заявки от стоп-заявки на открытие из трейдлиста. " + item.OpenOrderFromStopOrderTradeModel.KillComment);
                            item.OpenOrderFromStopOrderTradeModel.MoveCurCountOrder = item.OpenOrderFromStopOrderTradeModel.MoveCurCountOrder - 1;
                            item.OpenOrderFromStopOrderTradeModel.Status = EnumOrderStatus.None;
                            item.OpenOrderFromStopOrderTradeModel.SignalName = null;
                            item.OpenOrderFromStopOrderTradeModel.ReturnCallBack = false;
                            item.OpenOrderFromStopOrderTradeModel.DontOrderInTerminal = false;
                        }
                    }

                    // Same handling for the open trailing-profit slot and the order it spawned.
                    if (item.OpenTrallingProfitTradeModel.DontOrderInTerminal || item.OpenOrderFromTrallingProfitTradeModel.DontOrderInTerminal)
                    {
                        if (!item.OpenOrderFromTrallingProfitTradeModel.MoveOrder)
                        {
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление треллинг-профит на открытие из трейдлиста. " + item.OpenTrallingProfitTradeModel.KillComment + " " + item.OpenOrderFromTrallingProfitTradeModel.KillComment);
                            ((Position)item.PositionTrade).IsDelPos = true;
                            brmodel.TradeList.Remove(item);
                            brmodel.Raise_AddTradesOpen(brmodel.TradeList);
                            item.OpenOrderFromTrallingProfitTradeModel.Status = EnumOrderStatus.None;
                            terminal.GetPositionFromTradeList(brmodel);
                            if (i <= 0 && brmodel.TradeList.Count <= 0) continue;
                            i--;
                            continue;
                        }
                        else
                        {
                            item.OpenOrderFromTrallingProfitTradeModel.MoveCurCountOrder = item.OpenOrderFromTrallingProfitTradeModel.MoveCurCountOrder - 1;
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Перевыставление. Удаление заявки от треллинг-профит на открытие из трейдлиста. " + item.OpenOrderFromTrallingProfitTradeModel.KillComment);
                            item.OpenOrderFromTrallingProfitTradeModel.Status = EnumOrderStatus.None;
                            item.OpenOrderFromTrallingProfitTradeModel.SignalName = null;
                            item.OpenOrderFromTrallingProfitTradeModel.ReturnCallBack = false;
                            item.OpenOrderFromTrallingProfitTradeModel.DontOrderInTerminal = false;
                        }
                    }

                    // Close limit order flagged. Entries closed by merging are left to the
                    // completion check, which archives them whatever their volumes.
                    if (item.CloseTradeModel.DontOrderInTerminal && item.MergeDealClose == false)
                    {
                        if (item.CloseTradeModel.MoveOrder)
                        {
                            // Moving branch for the close order: its attempt counter is
                            // decremented, the slot is reset, and the rest of this entry is
                            // skipped for the pass.
                            item.CloseTradeModel.MoveCurCountOrder = item.CloseTradeModel.MoveCurCountOrder - 1;
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Перевыставление. Удаление заявки на закрытие из трейдлиста. " + item.CloseTradeModel.KillComment);
                            item.CloseTradeModel.Status = EnumOrderStatus.None;
                            item.CloseTradeModel.SignalName = null;
                            item.CloseTradeModel.ReturnCallBack = false;
                            item.CloseTradeModel.DontOrderInTerminal = false;
                            continue;
                        }
                        else
                        {
                            // For plain close types the close limit slot is replaced with a fresh
                            // empty model. For the linked types StopAndProfit and
                            // StopLimitAndOrdinaryOrder the limit, the stop and the spawned order
                            // are only cleared together, under the condition below.
                            if (item.CloseTypeOrder != EnumStopOrders.StopAndProfit && item.CloseTypeOrder != EnumStopOrders.StopLimitAndOrdinaryOrder)
                            {
                                commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление заявки на закрытие из трейдлиста. " + item.CloseTradeModel.KillComment);
                                item.CloseTradeModel = new OrderTradeModel();
                            }

                            if (item.CloseTypeOrder == EnumStopOrders.StopAndProfit || item.CloseTypeOrder == EnumStopOrders.StopLimitAndOrdinaryOrder)
                            {
                                // Two ways the linked close set counts as gone. In the first, the
                                // limit has a status but none of the three slots holds a terminal
                                // reference. In the second, the limit is cancelled and one of
                                // these holds: the stop is cancelled, the spawned order is
                                // cancelled while a linked number exists, or the stop was reset to
                                // None after a rejection. GetAddCommentToDelLinkedOrder names
                                // whichever of these held in the log text.
                                if ((item.CloseTradeModel.Status != EnumOrderStatus.None && item.CloseTradeModel.RefOnOrder == null && item.CloseOrderFromStopOrderTradeModel.RefOnOrder == null && item.CloseStopOrderTradeModel.RefOnStopOrder == null) ||
                                    (item.CloseTradeModel.Status == EnumOrderStatus.Cancel && (item.CloseStopOrderTradeModel.Status == EnumOrderStatus.Cancel || (item.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Cancel && !string.IsNullOrWhiteSpace(item.CloseStopOrderTradeModel.NumberLinkedOrder)) || (item.CloseStopOrderTradeModel.Status == EnumOrderStatus.None && item.CloseStopOrderTradeModel.StatusResult == EnumOrderStatus.Rejected))))
                                {
                                    // Clearing also needs no pending replacement: both NewQuantity
                                    // values zero and the spawned order not being moved. The
                                    // alternative is a cancelled spawned order that is not being
                                    // moved. A positive NewQuantity is what
                                    // ChangeOrderPriceOrQtyLinkedOrder needs to re-send the pair,
                                    // so those slots are kept.
                                    if ((item.CloseTradeModel.NewQuantity == 0 && item.CloseStopOrderTradeModel.NewQuantity == 0 && !item.CloseOrderFromStopOrderTradeModel.MoveOrder) || (!item.CloseOrderFromStopOrderTradeModel.MoveOrder && item.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Cancel))
                                    {
                                        commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление связанной-заявки1 на закрытие из трейдлиста. " + item.CloseTradeModel.KillComment + GetAddCommentToDelLinkedOrder(item, brmodel.TypeRobot));
                                        brmodel.TradeList[i].CloseTradeModel = new OrderTradeModel();
                                        brmodel.TradeList[i].CloseStopOrderTradeModel = new StopOrderTradeModel();
                                        brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel = new OrderTradeModel();

                                    }
                                }
                            }



                        }
                    }

                    // Linked close timeout. While the stop slot is in use and the limit is still
                    // Active 300 seconds after its Date by server time, all three slots are
                    // replaced with empty models. Example: Date 10:00:00 with TimeServer 10:05:00
                    // passes the test, while 10:04:59 does not. Only the robot's slots are reset;
                    // no cancel transaction is sent from this block.
                    if (item.CloseTypeOrder == EnumStopOrders.StopAndProfit || item.CloseTypeOrder == EnumStopOrders.StopLimitAndOrdinaryOrder)
                    {
                        if (brmodel.TradeList[i].CloseStopOrderTradeModel.Status != EnumOrderStatus.None)
                        {
                            if (brmodel.TradeList[i].CloseTradeModel.Status == EnumOrderStatus.Active)
                            {
                                if (terminal.TimeServer >= brmodel.TradeList[i].CloseTradeModel.Date.AddSeconds(300))
                                {
                                    commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление связанной-заявки. Цена лимитной заявки на профит вне лимита.");
                                    brmodel.TradeList[i].CloseTradeModel = new OrderTradeModel();
                                    brmodel.TradeList[i].CloseStopOrderTradeModel = new StopOrderTradeModel();
                                    brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel = new OrderTradeModel();
                                }
                            }
                        }
                    }


                    // Close stop slot or its spawned order flagged. The moving branch resets only
                    // the spawned order. Otherwise, plain stop types clear both slots and skip the
                    // entry, linked stop-plus-limit types use the same gone-test as above, and
                    // stop-plus-trailing types use their own test.
                    if (item.CloseStopOrderTradeModel.DontOrderInTerminal || item.CloseOrderFromStopOrderTradeModel.DontOrderInTerminal)
                    {
                        if (item.CloseOrderFromStopOrderTradeModel.MoveOrder)
                        {
                            item.CloseOrderFromStopOrderTradeModel.MoveCurCountOrder = item.CloseOrderFromStopOrderTradeModel.MoveCurCountOrder - 1;
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Перевыставление. Удаление заявки от стоп-заявки на закрытие из трейдлиста. " + item.CloseStopOrderTradeModel.KillComment + " " + item.CloseOrderFromStopOrderTradeModel.KillComment);
                            item.CloseOrderFromStopOrderTradeModel.Status = EnumOrderStatus.None;
                            item.CloseOrderFromStopOrderTradeModel.SignalName = null;
                            item.CloseOrderFromStopOrderTradeModel.ReturnCallBack = false;
                            item.CloseOrderFromStopOrderTradeModel.DontOrderInTerminal = false;
                            continue;
                        }
                        else
                        {
                            if (item.CloseTypeOrder != EnumStopOrders.StopAndProfit && item.CloseTypeOrder != EnumStopOrders.StopLimitAndOrdinaryOrder && item.CloseTypeOrder != EnumStopOrders.StopAndTrallinProfit && item.CloseTypeOrder != EnumStopOrders.TakeProfitLimitAndTakeProfitLimit)
                            {
                                commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление стоп-заявки на закрытие из трейдлиста. " + item.CloseStopOrderTradeModel.KillComment + " " + item.CloseOrderFromStopOrderTradeModel.KillComment);
                                brmodel.TradeList[i].CloseStopOrderTradeModel = new StopOrderTradeModel();
                                brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel = new OrderTradeModel();
                                continue;
                            }
                            if (item.CloseTypeOrder == EnumStopOrders.StopAndProfit || item.CloseTypeOrder == EnumStopOrders.StopLimitAndOrdinaryOrder)
                            {
                                if ((item.CloseTradeModel.Status != EnumOrderStatus.None && item.CloseTradeModel.RefOnOrder == null && item.CloseOrderFromStopOrderTradeModel.RefOnOrder == null && item.CloseStopOrderTradeModel.RefOnStopOrder == null) ||
                                 (item.CloseTradeModel.Status == EnumOrderStatus.Cancel && (item.CloseStopOrderTradeModel.Status == EnumOrderStatus.Cancel || (item.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Cancel && !string.IsNullOrWhiteSpace(item.CloseStopOrderTradeModel.NumberLinkedOrder)) || (item.CloseStopOrderTradeModel.Status == EnumOrderStatus.None && item.CloseStopOrderTradeModel.StatusResult == EnumOrderStatus.Rejected))))
                                {
                                    // Unlike the close-limit branch above, this test checks the
                                    // limit's MoveOrder rather than the spawned order's.
                                    if ((item.CloseTradeModel.NewQuantity == 0 && item.CloseStopOrderTradeModel.NewQuantity == 0 && !item.CloseTradeModel.MoveOrder))
                                    {
                                        commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление связанной-заявки2 на закрытие из трейдлиста. " + item.CloseTradeModel.KillComment + GetAddCommentToDelLinkedOrder(item, brmodel.TypeRobot));
                                        brmodel.TradeList[i].CloseTradeModel = new OrderTradeModel();
                                        brmodel.TradeList[i].CloseStopOrderTradeModel = new StopOrderTradeModel();
                                        brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel = new OrderTradeModel();

                                    }
                                }
                            }
                            // For StopAndTrallinProfit and TakeProfitLimitAndTakeProfitLimit,
                            // operator precedence makes three alternatives. The stop has a status
                            // while none of the stop, its order, the trailing slot or its order
                            // holds a reference; or the stop or its order is cancelled; or the
                            // stop was reset to None after a rejection.
                            if (item.CloseTypeOrder == EnumStopOrders.StopAndTrallinProfit || item.CloseTypeOrder == EnumStopOrders.TakeProfitLimitAndTakeProfitLimit)
                            {
                                if (item.CloseStopOrderTradeModel.Status != EnumOrderStatus.None && item.CloseStopOrderTradeModel.RefOnStopOrder == null && item.CloseOrderFromStopOrderTradeModel.RefOnOrder == null && (item.CloseTrallingProfitTradeModel.RefOnStopOrder == null && item.CloseOrderFromTrallingProfitTradeModel.RefOnOrder == null) || (item.CloseStopOrderTradeModel.Status == EnumOrderStatus.Cancel || item.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Cancel ||
                                    (item.CloseStopOrderTradeModel.Status == EnumOrderStatus.None && item.CloseStopOrderTradeModel.StatusResult == EnumOrderStatus.Rejected)))
                                {
                                    // All five close slots are replaced only when the stop has no
                                    // pending NewQuantity and neither spawned order is being
                                    // moved.
                                    if ((item.CloseStopOrderTradeModel.NewQuantity == 0 && item.CloseStopOrderTradeModel.NewQuantity == 0 && !item.CloseOrderFromStopOrderTradeModel.MoveOrder && !item.CloseOrderFromTrallingProfitTradeModel.MoveOrder))
                                    {
                                        commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление треллинг профит и стоп-лимит заявки на закрытие из трейдлиста. " + item.CloseStopOrderTradeModel.KillComment);
                                        brmodel.TradeList[i].CloseTradeModel = new OrderTradeModel();
                                        brmodel.TradeList[i].CloseStopOrderTradeModel = new StopOrderTradeModel();
                                        brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel = new OrderTradeModel();
                                        brmodel.TradeList[i].CloseTrallingProfitTradeModel = new TrallingProfitTradeModel();
                                        brmodel.TradeList[i].CloseOrderFromTrallingProfitTradeModel = new OrderTradeModel();
                                    }
                                }
                            }
                        }
                    }

                    // Close trailing slot flagged. The moving branch resets only its spawned
                    // order; otherwise both trailing slots are replaced. Either way the entry is
                    // skipped for this pass.
                    if (item.CloseTrallingProfitTradeModel.DontOrderInTerminal || item.CloseOrderFromTrallingProfitTradeModel.DontOrderInTerminal)
                    {
                        if (item.CloseOrderFromTrallingProfitTradeModel.MoveOrder)
                        {
                            item.CloseOrderFromTrallingProfitTradeModel.MoveCurCountOrder = item.CloseOrderFromTrallingProfitTradeModel.MoveCurCountOrder - 1;
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Перевыставление. Удаление треллинг-профит на закрытие из трейдлиста. " + item.CloseTrallingProfitTradeModel.KillComment + " " + item.CloseOrderFromTrallingProfitTradeModel.KillComment);
                            item.CloseOrderFromTrallingProfitTradeModel.Status = EnumOrderStatus.None;
                            item.CloseOrderFromTrallingProfitTradeModel.SignalName = null;
                            item.CloseOrderFromTrallingProfitTradeModel.ReturnCallBack = false;
                            item.CloseOrderFromTrallingProfitTradeModel.DontOrderInTerminal = false;
                            continue;
                        }
                        else
                        {
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Удаление треллинг-профит на закрытие из трейдлиста. " + item.CloseTrallingProfitTradeModel.KillComment + " " + item.CloseOrderFromTrallingProfitTradeModel.KillComment);
                            brmodel.TradeList[i].CloseTrallingProfitTradeModel = new TrallingProfitTradeModel();
                            brmodel.TradeList[i].CloseOrderFromTrallingProfitTradeModel = new OrderTradeModel();
                            continue;
                        }
                    }
                    #endregion
                }

                // Entries marked IsClearPosCrypto are dropped in every mode, and the count and
                // position are refreshed. The step back happens only while entries remain, since
                // an empty list ends the loop anyway.
                if (item.IsClearPosCrypto)
                {
                    commonFunction.AddNewPersonalLog(brmodel, terminal, "Заявка удалена из трейдлиста, т.к. текущий объем по позиции не позволяет выставить заявку или закрыть по рынку");
                    brmodel.TradeList.Remove(brmodel.TradeList[i]);
                    brmodel.CountTradeList = brmodel.TradeList.Count;

                    if (brmodel.TradeList.Count > 0)
                        i--;
                    brmodel.Raise_AddTradesOpen(brmodel.TradeList);
                    terminal.GetPositionFromTradeList(brmodel);
                    continue;
                }
                // Filled volume on each side is the sum of Balance over the partial-execution
                // records. Example: open parts of 3 and 2 give 5, and a single close part of 5
                // gives 5, so the difference is zero.
                var open = 0.0;

                foreach (var partOrder in brmodel.TradeList[i].OpenPartOrderTradeModel)
                {
                    open += partOrder.Balance;
                }

                var close = 0.0;

                foreach (var partOrder in brmodel.TradeList[i].ClosePartOrderTradeModel)
                {
                    close += partOrder.Balance;
                }

                // Completion test: summed open and close volumes agree within MyEpsilon, plus one
                // of two extra conditions. Either the entry has the literal class code tested here
                // and a positive close middle-price count, or the open and close
                // CountQuantityForMiddlePrice values agree within MyEpsilon. Demo robots and
                // merged entries pass without any volume check.
                if ((Math.Abs(open - close) <= CfgBelbeNor.MyEpsilon
                         &&
                        (brmodel.TradeList[i].ClassCode == "Derebit" && brmodel.TradeList[i].CountQuantityForMiddlePriceClose > 1e-10
                        ||
                        Math.Abs(brmodel.TradeList[i].CountQuantityForMiddlePriceOpen - brmodel.TradeList[i].CountQuantityForMiddlePriceClose) <= CfgBelbeNor.MyEpsilon))
                        ||
                        brmodel.TypeRobot == EnumTradingMode.Demo
                        ||
                        brmodel.TradeList[i].MergeDealClose)
                {


                    // Archiving needs no open or close slot Active and at least one close order
                    // Performed (plain, from the stop or from the trailing profit). A set
                    // MergeDealClose flag is enough on its own.
                    if ((brmodel.TradeList[i].OpenTradeModel.Status != EnumOrderStatus.Active &&
                        brmodel.TradeList[i].OpenOrderFromStopOrderTradeModel.Status != EnumOrderStatus.Active &&
                        brmodel.TradeList[i].OpenOrderFromTrallingProfitTradeModel.Status != EnumOrderStatus.Active &&
                        brmodel.TradeList[i].CloseTradeModel.Status != EnumOrderStatus.Active &&
                        brmodel.TradeList[i].CloseStopOrderTradeModel.Status != EnumOrderStatus.Active &&
                        brmodel.TradeList[i].CloseTrallingProfitTradeModel.Status != EnumOrderStatus.Active

                        &&

                        (brmodel.TradeList[i].CloseTradeModel.Status == EnumOrderStatus.Performed ||
                        brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Performed ||
                        brmodel.TradeList[i].CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Performed))
                        || brmodel.TradeList[i].MergeDealClose) //если цена открытия и закрытия заполнена и все неисполнены, то сделка переносится в историю
                    {
                        // Deals are written only after pretrade emulation has ended. The same step
                        // resets CountUnknow, the unanswered-order counter that
                        // NotSendTransactionOrder raises. Emulated entries still update the middle
                        // price and statistics.
                        if (brmodel.IsPretradeEmulationEnd)
                        {
                            commonFunction.SetDeals(brmodel);

                            brmodel.CountUnknow = 0;
                        }

                        // SetMiddlePrice receives the entry itself, and GetPositionFromTradeList
                        // is called while the entry is still in the list, so both run before
                        // Remove.
                        commonFunction.SetMiddlePrice(brmodel, brmodel.TradeList[i]);

                        statistic.SetInitialStatistic(brmodel, null);
                        if (brmodel.TradeList[i].MergeDealClose)
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Объединение заявки с неполным объемом");
                        if (brmodel.TypeRobot == EnumTradingMode.Paper)
                            commonFunction.AddNewPersonalLog(brmodel, terminal, "Debug: удаляем заявку из трейдлиста, т.к. заявка на открытие и закрытие исполнились полностью");
                        terminal.GetPositionFromTradeList(brmodel);

                        brmodel.TradeList.Remove(brmodel.TradeList[i]);
                        brmodel.CountTradeList = brmodel.TradeList.Count;


                        // Same step-back rule as the other removals. During emulation the
                        // list-changed event is not raised.
                        if (brmodel.TradeList.Count > 0)

                            i--;
                        if (brmodel.IsPretradeEmulationEnd)
                            brmodel.Raise_AddTradesOpen(brmodel.TradeList);
                    }
                }

            }
        }

        /// <summary>
        /// Builds the suffix for the linked-close deletion log. It adds one fragment per condition
        /// that held, following the alternatives of the gone-test in WorkwithTradeList: a
        /// different-day note, linked order cancelled, order from the linked order cancelled,
        /// rejected by the system. Paper robots always get an empty suffix, and several fragments
        /// can be appended together.
        /// </summary>
        private string GetAddCommentToDelLinkedOrder(TradesOpen item, EnumTradingMode typeRobot)
        {
            if (typeRobot == EnumTradingMode.Paper) return "";
            string addComment = "";
            // Slots with a status but no reference anywhere get the different-day fragment.
            if (item.CloseTradeModel.Status != EnumOrderStatus.None && item.CloseTradeModel.RefOnOrder == null && item.CloseOrderFromStopOrderTradeModel.RefOnOrder == null && item.CloseStopOrderTradeModel.RefOnStopOrder == null)
            {
                addComment += " Доп. инф. - другой день";
            }

            if (item.CloseTradeModel.Status == EnumOrderStatus.Cancel && item.CloseStopOrderTradeModel.Status == EnumOrderStatus.Cancel)
            {
                addComment += " Доп. инф. - свзязанная заявка снята";
            }

            if (item.CloseTradeModel.Status == EnumOrderStatus.Cancel && item.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Cancel && !string.IsNullOrWhiteSpace(item.CloseStopOrderTradeModel.NumberLinkedOrder))
            {
                addComment += " Доп. инф. - заявка от связанной заявки снята";
            }

            if (item.CloseTradeModel.Status == EnumOrderStatus.Cancel && item.CloseStopOrderTradeModel.Status == EnumOrderStatus.None && item.CloseStopOrderTradeModel.StatusResult == EnumOrderStatus.Rejected)
            {
                addComment += " Доп. инф. - отвергнута системой";
            }
            return addComment;
        }

        /// <summary>
        /// Получает статус и баланс заявки
        /// </summary>
        /// <param name="brmodel">Робот</param>
        /// <param name="terminal">Подключенный терминал</param>
        /// <param name="commonFunction">Общие функции класса</param>
        public void GetStatusAndBalance(BaseRobotModel brmodel, AbstractTerminal terminal, CommonFunction commonFunction)
        {
            // The terminal is stored first, before the empty-list return, because every helper
            // reached from here reads it through AbsTerm.
            AbsTerm = terminal;
            try
            {
                if (brmodel.TradeList.Count == 0)
                    return;

                // Orders come from the shared DataStorage list rather than from the terminal
                // argument, so all robots match against the same collection.
                var orderMassiv = dataStorage.OrdersList;

                // The order of steps matters for each entry. Statuses and balances are refreshed
                // first (plain slots, then slots spawned by stops, then slots spawned by trailing
                // profits), and only then do the change and check methods act on the fresh status.
                for (int i = 0; i < brmodel.TradeList.Count; i++)
                {
                    SetStatusOrders(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].OpenTradeModel, orderMassiv, true);
                    SetStatusOrders(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].CloseTradeModel, orderMassiv, false);

                    SetParamOrderFromStops(brmodel, brmodel.TradeList[i].OpenPartOrderTradeModel, brmodel.TradeList[i].OpenOrderFromStopOrderTradeModel, brmodel.TradeList[i].OpenStopOrderTradeModel, orderMassiv, brmodel.TradeList[i], true);
                    SetParamOrderFromStops(brmodel, brmodel.TradeList[i].ClosePartOrderTradeModel, brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel, brmodel.TradeList[i].CloseStopOrderTradeModel, orderMassiv, brmodel.TradeList[i], false);

                    SetParamOrderFromTrallingProfit(brmodel, brmodel.TradeList[i].OpenPartOrderTradeModel, brmodel.TradeList[i].OpenOrderFromTrallingProfitTradeModel, brmodel.TradeList[i].OpenTrallingProfitTradeModel, orderMassiv, brmodel.TradeList[i], true);
                    SetParamOrderFromTrallingProfit(brmodel, brmodel.TradeList[i].ClosePartOrderTradeModel, brmodel.TradeList[i].CloseOrderFromTrallingProfitTradeModel, brmodel.TradeList[i].CloseTrallingProfitTradeModel, orderMassiv, brmodel.TradeList[i], false);


                    #region Изменение цены или количества заявки

                    // Open-side amendments and checks are skipped when OpenTypeOrderNew is one of
                    // the linked types StopAndProfit or StopLimitAndOrdinaryOrder.
                    if (brmodel.TradeList[i].OpenTypeOrderNew != EnumStopOrders.StopAndProfit && brmodel.TradeList[i].OpenTypeOrderNew != EnumStopOrders.StopLimitAndOrdinaryOrder)
                    {
                        ChangeOrderPriceOrQty(brmodel.OrderOpenCloseType.OpenManagmentOrders, brmodel.TradeList[i].OpenTradeModel, AbsTerm, brmodel, commonFunction, false, brmodel.TradeList[i]);
                        ChangeOrderPriceOrQty(brmodel.OrderOpenCloseType.OpenManagmentOrders, brmodel.TradeList[i].OpenOrderFromStopOrderTradeModel, AbsTerm, brmodel, commonFunction, false, brmodel.TradeList[i]);
                        ChangeOrderPriceOrQty(brmodel.OrderOpenCloseType.OpenManagmentOrders, brmodel.TradeList[i].OpenOrderFromTrallingProfitTradeModel, AbsTerm, brmodel, commonFunction, false, brmodel.TradeList[i]);

                        NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].OpenTradeModel, brmodel.OrderOpenCloseType.OpenManagmentOrders);
                        NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].OpenOrderFromStopOrderTradeModel, brmodel.OrderOpenCloseType.OpenManagmentOrders);
                        NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].OpenOrderFromTrallingProfitTradeModel, brmodel.OrderOpenCloseType.OpenManagmentOrders);

                    }

                    // Close-side amendment keys on NewCloseTypeOrder, the pending type, while the
                    // linked handling below keys on the current CloseTypeOrder.
                    if (brmodel.TradeList[i].NewCloseTypeOrder != EnumStopOrders.StopAndProfit && brmodel.TradeList[i].NewCloseTypeOrder != EnumStopOrders.StopLimitAndOrdinaryOrder)
                    {
                        ChangeOrderPriceOrQty(brmodel.OrderOpenCloseType.CloseManagmentOrders, brmodel.TradeList[i].CloseTradeModel, AbsTerm, brmodel, commonFunction, true, brmodel.TradeList[i]);
                        ChangeOrderPriceOrQty(brmodel.OrderOpenCloseType.CloseManagmentOrders, brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel, AbsTerm, brmodel, commonFunction, true, brmodel.TradeList[i]);
                        ChangeOrderPriceOrQty(brmodel.OrderOpenCloseType.CloseManagmentOrders, brmodel.TradeList[i].CloseOrderFromTrallingProfitTradeModel, AbsTerm, brmodel, commonFunction, true, brmodel.TradeList[i]);
                    }

                    // Close-side checks run for every close type.
                    NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].CloseTradeModel, brmodel.OrderOpenCloseType.CloseManagmentOrders);
                    NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel, brmodel.OrderOpenCloseType.CloseManagmentOrders);
                    NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].CloseOrderFromTrallingProfitTradeModel, brmodel.OrderOpenCloseType.CloseManagmentOrders);



                    // For linked closes the limit check runs a second time in the same pass. It
                    // precedes ChangeOrderPriceOrQtyLinkedOrder, which cancels and re-sends limit
                    // and stop as a pair.
                    if (brmodel.TradeList[i].CloseTypeOrder == EnumStopOrders.StopAndProfit || brmodel.TradeList[i].CloseTypeOrder == EnumStopOrders.StopLimitAndOrdinaryOrder)
                    {
                        NotSendTransactionOrder(brmodel, brmodel.TradeList[i], brmodel.TradeList[i].CloseTradeModel, brmodel.OrderOpenCloseType.CloseManagmentOrders);
                        ChangeOrderPriceOrQtyLinkedOrder(brmodel.TradeList[i], brmodel.TradeList[i].CloseTradeModel, brmodel.TradeList[i].CloseStopOrderTradeModel, brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel, AbsTerm, brmodel, commonFunction);
                    }


                    #endregion

                }
            }
            catch (Exception ex)
            {
                // Any exception ends the pass for all remaining entries. It is reported through
                // BaseMon with its message and not rethrown, so the next pass starts again from
                // fresh data.
                terminal.BaseMon.Raise_OnSomething("Ошибка в блоке контроля заявок. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Binds a robot limit-order slot to a terminal order and copies its state; slots with
        /// status None are skipped. A slot with a number and a live OrderModel reference is
        /// refreshed directly; otherwise the terminal list is searched. Afterwards, slots not yet
        /// Performed or Cancel are corrected when the list is empty or the reference is missing or
        /// deleted. Pretrade-emulation entries are exempt from that correction.
        /// </summary>
        private void SetStatusOrders(BaseRobotModel brm, TradesOpen trade, IOrderTrade orderRobot, ObservableList<IOrders> orders, bool isOpen)
        {
            if (orderRobot.Status == EnumOrderStatus.None)
                return;
            if (orderRobot.RefOnOrder != null && !string.IsNullOrWhiteSpace(orderRobot.Number))
            {
                // References of any type other than OrderModel always go through the search below.
                if (orderRobot.RefOnOrder is OrderModel && (orderRobot.RefOnOrder as OrderModel).IsOrderRefDel == false)
                {
                    SetStatusOrdersPart2(brm, orderRobot, isOpen);
                    return;
                }
            }
            // The list is searched from the last index down, and the first match ends the search.
            // An unnumbered slot matches by transaction Id on the same calendar day (Id not blank
            // and not "0"); a numbered slot matches by exchange order number. Paper replacements
            // get Id "0", so they can only match by number.
            for (int j = orders.Count - 1; j >= 0; j--)
            {
                if (orders[j].Status != EnumOrderStatus.None)
                {
                    if ((orders[j].UserId == orderRobot.Id && orders[j].Time.Date == orderRobot.Date.Date && !string.IsNullOrWhiteSpace(orderRobot.Id) && orderRobot.Id != "0" && string.IsNullOrWhiteSpace(orderRobot.Number)) ||
                        (!string.IsNullOrWhiteSpace(orderRobot.Number) && orderRobot.Number == orders[j].OrderId))
                    {
                        // The link runs both ways: the terminal order is stamped with the robot's
                        // signal name and robot name.
                        orderRobot.Number = orders[j].OrderId;
                        orderRobot.RefOnOrder = orders[j];
                        orders[j].Comment = orderRobot.SignalName;
                        orders[j].RobotName = brm.Name;

                        SetStatusOrdersPart2(brm, orderRobot, isOpen);


                        break;
                    }
                }
            }

            // With an empty terminal list, a live slot with no filled volume is presumed still
            // Active, and one with some Balance is presumed Cancelled.
            if (orders.Count == 0 && !trade.IsPretradeEmulationDeal)
            {
                if (orderRobot.Status != EnumOrderStatus.Performed && orderRobot.Status != EnumOrderStatus.Cancel)
                {
                    if (orderRobot.Balance == 0)
                        orderRobot.Status = EnumOrderStatus.Active;
                    else
                    {
                        orderRobot.Status = EnumOrderStatus.Cancel;
                    }

                }
            }

            // With a non-empty list, a partly filled live slot whose reference was not found or
            // was deleted is marked Cancel; unfilled slots keep their status.
            if (orders.Count > 0)
            {
                if (!trade.IsPretradeEmulationDeal)
                {
                    if (orderRobot.Status != EnumOrderStatus.Performed && orderRobot.Status != EnumOrderStatus.Cancel &&
                        orderRobot.Balance != 0)
                    {
                        if (orderRobot.RefOnOrder == null || orderRobot.RefOnOrder is OrderModel && (orderRobot.RefOnOrder as OrderModel).IsOrderRefDel == true)
                            orderRobot.Status = EnumOrderStatus.Cancel;
                    }
                }
            }
        }

        /// <summary>
        /// Copies status and fill from the referenced terminal order. Example of the fill: Quantity
        /// 10 on the slot with 4 remaining on the terminal gives Balance 6.
        /// </summary>
        private void SetStatusOrdersPart2(BaseRobotModel brm, IOrderTrade orderRobot, bool isOpen)
        {
            IOrders orders = orderRobot.RefOnOrder;

            // Robots running the risk-manager module script keep their slot state untouched.
            if (brm.ScriptRobot is ModulScriptModel && brm.NameScript == ConfigTermins.ModulNameRiskManager)
            {
                return;
            }

            orderRobot.Status = orders.Status;

            // An alert goes out when the terminal reports any fill while the slot's Balance is
            // still zero, on the open or the close side as isOpen says.
            if (isOpen && orderRobot.Balance == 0 && orders.QuantityRemaining != orders.Quantity)
            {
                SendAlert(brm, orderRobot, EnumNotice.Transaction, true);
            }

            if (!isOpen && orderRobot.Balance == 0 && orders.QuantityRemaining != orders.Quantity)
            {
                SendAlert(brm, orderRobot, EnumNotice.Transaction, false);
            }

            // Balance is measured against the robot's own Quantity. For the AutoStop module script
            // it is updated only on close orders that show a fill, so open-order Balance there
            // stays as set elsewhere.
            if (brm.NameScript != ConfigTermins.ModulNameAutoStop || (brm.NameScript == ConfigTermins.ModulNameAutoStop && !isOpen && orders.QuantityRemaining != orders.Quantity))
                orderRobot.Balance = orderRobot.Quantity - orders.QuantityRemaining;
        }

        /// <summary>
        /// Отправить алерт
        /// </summary>
        /// <param name="brm">Робот</param>
        /// <param name="orderRobot">Заявка робота</param>
        /// <param name="alert">Тип уведомления</param>
        /// <param name="isOpen">Тип заявки на открытие?</param>
        private void SendAlert(BaseRobotModel brm, IOrderTrade orderRobot, EnumNotice alert, bool isOpen)
        {
            // The price is the signal price rounded to four decimals and formatted with the
            // current culture; for example 101.123456 becomes 101.1235. Time comes from AbsTerm,
            // so one of the public methods must have set it.
            CommonFunctions.Alert(alert, new NoticeModel
            {
                Account = brm.ClientCode,
                Time = AbsTerm.TimeServer,
                Version = brm.ScriptVersion,
                NameStrategy = brm.NameScript,
                NameRobot = brm.Name,
                Symbol = orderRobot.Symbol,
                Price = Math.Round(orderRobot.SignalPrice, 4).ToString(),
                Operation = orderRobot.Operation,
                IsOpen = isOpen,
                Comment = orderRobot.SignalName
            });
        }

        /// <summary>
        /// Заявка на открытие или закрытие не отправляется в терминал, удаление
        /// </summary>
        /// <param name="brmodel">Робот</param>
        /// <param name="trade">Объект с заявками</param>
        /// <param name="order">Заявка</param>
        /// <param name="orderOpenCloseType">Свойства управления заявкой</param>
        private void NotSendTransactionOrder(BaseRobotModel brmodel, TradesOpen trade, IOrderTrade order, ManagmentOrders orderOpenCloseType)
        {
            // Decides whether a limit-order slot should be given up. When it is, the method writes
            // a KillComment and sets DontOrderInTerminal for WorkwithTradeList to act on. Slots
            // with status None are skipped.
            if (order.Status == EnumOrderStatus.None)
                return;

            // Any one of four triggers gives the slot up. First, an acknowledged Active order
            // dated on an earlier server day. Second, a rejection when moving is off or
            // CountMoveOrder equals the open order's MoveCurCountOrder. Third, an Active order
            // past its 30-second timeout per RemoveOrderFromTradeList, where QuikClass terminals
            // also accept a callback or a 30-second local timeout. Fourth, a cancelled, unfilled,
            // unmoved live order whose open-side kill is unset, carries the script-cancel phrase,
            // or is 10 seconds old.
            if (RemoveOrderFromTradeListOnDifDateServerAndOrder(order) ||
                (order.Status == EnumOrderStatus.Rejected && (!orderOpenCloseType.IsMoveOrder ||
                (orderOpenCloseType.IsMoveOrder && orderOpenCloseType.CountMoveOrder == trade.OpenTradeModel.MoveCurCountOrder))) ||
                (RemoveOrderFromTradeList(order.Date, order.DateLocal, order.Status, order.Symbol, order.ReturnCallBack, brmodel) && (AbsTerm.GetType() != typeof(Quik.QuikClass) ||
                 (AbsTerm.GetType() == typeof(Quik.QuikClass) && (order.ReturnCallBack || order.DateLocal.AddSeconds(30) <= DateTime.Now)))) ||
                (order.Status == EnumOrderStatus.Cancel && Math.Abs(order.Balance) < CfgBelbeNor.MyEpsilon && !order.MoveOrder && !trade.IsPretradeEmulationDeal && (trade.OpenTradeModel.KillDate.Year == 1 || (!string.IsNullOrEmpty(trade.OpenTradeModel.KillComment) && trade.OpenTradeModel.KillComment.ToLower().Contains("снятие заявки по условиям из скрипта")) ||
                 (trade.OpenTradeModel.KillDate.Year > 1 && trade.OpenTradeModel.KillDate.AddSeconds(10) <= AbsTerm.TimeServer))))
            {
                // The comment is built in layers: the default cites the server placement time; the
                // next version cites local time instead when no server time exists and 30 local
                // seconds have passed; a Cancel status overrides both.
                order.KillComment = "Номер заявки №" + order.Number + " Id=" + order.Id +
                                 " Причина: не прошла в систему, статус не изменился. Время выставления заявки " + order.Date + " Статус: " + order.Status;


                if (order.Date.Year == 1)
                {

                    if (order.DateLocal.AddSeconds(30) <= DateTime.Now)
                    {
                        order.KillComment = "Номер заявки  №" + order.Number + " Id=" + order.Id +
                                 " Причина: не прошла в систему, статус не изменился. Локальное время выставления заявки " + order.DateLocal + " Статус: " + order.Status;
                    }
                }


                if (order.Status == EnumOrderStatus.Cancel)
                {
                    order.KillComment = "Номер заявки №" + order.Number + " Id=" + order.Id +
                                 " Причина: статус заявки: снята.";
                }
                else if (order.Status != EnumOrderStatus.Rejected && !order.ReturnCallBack)
                {
                    // Only slots that are neither cancelled nor rejected and never got a callback
                    // raise the unanswered-order count. WorkwithTradeList resets the count when a
                    // completed deal is recorded.
                    brmodel.CountUnknow = brmodel.CountUnknow + 1;
                    // The log entry goes to the front of PersonalLogs, numbered one past the
                    // current count, and the add event is raised afterwards.
                    PersonalLog personalLog = new PersonalLog() { Message = "Количество заявок без ответа с биржи подряд = " + brmodel.CountUnknow + ". После трех заявок подряд, робот остановится и будет ждать действий пользователя", NameRobot = brmodel.Name, ClientCode = brmodel.ClientCode, DateTimeMessage = AbsTerm.TimeServer, NumberMessage = brmodel.PersonalLogs.Count + 1 };
                    brmodel.PersonalLogs.Insert(0, personalLog);

                    brmodel.Raise_OnAddPersonalLog(personalLog);
                }

                order.DontOrderInTerminal = true;
            }
            else
            {
                // In the other branch, a cancelled, partly filled, unmoved order whose number
                // differs from all three open-side slot numbers is given up. That happens when any
                // close slot is empty or cancelled; pretrade-emulation entries are excluded.
                if ((order.Number != trade.OpenTradeModel.Number && order.Number != trade.OpenOrderFromStopOrderTradeModel.Number && order.Number != trade.OpenOrderFromTrallingProfitTradeModel.Number) && order.Status == EnumOrderStatus.Cancel && order.Balance != 0 && !order.MoveOrder && !trade.IsPretradeEmulationDeal)
                {
                    if (trade.CloseTradeModel.Status == EnumOrderStatus.None ||
                        trade.CloseTradeModel.Status == EnumOrderStatus.Cancel ||
                        trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.None ||
                        trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Cancel ||
                        trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.None ||
                        trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Cancel
                        )
                    {
                        order.KillComment = "Номер заявки №" + order.Number + " Id=" + order.Id +
                                         " Причина: заявка на закрытие была снята вручную или биржой, и было частичное исполнение данной заявки " + order.Date + " Статус: " + order.Status;
                        order.DontOrderInTerminal = true;
                    }
                }
            }
        }

        /// <summary>
        /// Удалить заявку из трейдлиста
        /// </summary>
        /// <param name="dateTime">Дата заявки</param>
        /// <param name="localDateTime">Локальное дата и время заявки</param>
        /// <param name="status">Статус заявки</param>
        /// <param name="symbol">Код инструмента заявки</param>
        /// <param name="brmodel">Данные робота</param>
        private bool RemoveOrderFromTradeList(DateTime dateTime, DateTime localDateTime, EnumOrderStatus status, string symbol, bool isCallBack, BaseRobotModel brmodel)
        {
            // Timeout test for an Active order: 30 seconds after its server Date, or, when Date is
            // unset (year 1), 30 local seconds after DateLocal. Example: Date 12:00:00 expires at
            // TimeServer 12:00:30. A timed-out order counts as removable only if its callback
            // arrived. Without a callback the method returns false and switches the robot's
            // ExceptionJob to the no-callback state.
            if (status == EnumOrderStatus.Active)
            {
                if ((dateTime.AddSeconds(30) <= AbsTerm.TimeServer || (dateTime.Year == 1 && localDateTime.AddSeconds(30) <= DateTime.Now)))
                {

                    if (isCallBack)
                    {
                        return true;
                    }
                    else
                    {
                        // The important alert is raised only on the switch into the no-callback
                        // state; robots already in that state are not alerted again.
                        if (brmodel.ExceptionJob != CfgBelbeNor.ExceptionJobNoCallBack)
                        {
                            brmodel.ExceptionJob = CfgBelbeNor.ExceptionJobNoCallBack;

                            AbsTerm.BaseMon.Raise_AlertSignals(EnumNotice.ImportantMessage, new NoticeModel
                            {
                                Account = brmodel.ClientCode,
                                Comment = LanguageModel.GetString(ExceptionJobKeys.ExceptionJobNoCallBack),
                                Time = AbsTerm.TimeServer,
                                NameRobot = brmodel.Name,
                                Symbol = symbol,
                                Version = brmodel.ScriptVersion,
                                NameStrategy = brmodel.NameScript,
                                IsImportantMessage = true
                            });
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// True when an Active order that has had its callback is dated on another day than the
        /// server clock, and the server time is set (year above 1).
        /// </summary>
        private bool RemoveOrderFromTradeListOnDifDateServerAndOrder(IOrderTrade order)
        {
            if (order.Date.Date != AbsTerm.TimeServer.Date && AbsTerm.TimeServer.Date.Year > 1 && order.ReturnCallBack)
            {
                if (order.Status == EnumOrderStatus.Active || (order.Status == EnumOrderStatus.Active && (order.RefOnOrder == null || (order.RefOnOrder is OrderModel && (order.RefOnOrder as OrderModel).IsOrderRefDel == true))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Re-places a linked close pair of limit and stop after a requested amendment. It cancels
        /// the live halves, waits until both report Cancel, then sends a new pair with the New*
        /// values and clears the request. It runs outside Demo and RealTradeWithSecondConnect when
        /// the limit has Kill set, or when the stop has Kill or DontOrderInTerminal set.
        /// </summary>
        private void ChangeOrderPriceOrQtyLinkedOrder(TradesOpen trade, IOrderTrade orderRobot, IStopOrderTrade stopRobot, IOrderTrade orderFromStopRobot, AbstractTerminal term, BaseRobotModel brmModel, CommonFunction commonFunction)
        {
            if (orderRobot.Kill && brmModel.TypeRobot != EnumTradingMode.Demo && brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect
            ||
            (((stopRobot.Kill || stopRobot.DontOrderInTerminal) && ((brmModel.TypeRobot != EnumTradingMode.Demo && brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect)))))
            {
                #region Обработка кнопки Отменить у всех
                if (orderRobot.Status == EnumOrderStatus.Active && Math.Abs(orderRobot.NewPrice) > CfgBelbeNor.MyEpsilon && orderRobot.Kill)
                {
                    // Cancels are throttled: a new cancel goes out only if none was sent yet
                    // (KillDate year 1) or the previous one is 30 server seconds old. IbTwsClass
                    // terminals get cancels for both the limit and the stop here.
                    if (orderRobot.KillDate.Year == 1 || (orderRobot.KillDate.AddSeconds(30) <= term.TimeServer))
                    {
                        commonFunction.AddNewPersonalLog(brmModel, term, orderRobot.KillComment);
                        if (AbsTerm is IbTwsClass)
                        {
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillOrder(brmModel, AbsTerm, orderRobot));
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number, stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, term, brmModel));
                        }
                        else
                        {
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillOrder(brmModel, AbsTerm, orderRobot));
                        }

                        orderRobot.KillDate = term.TimeServer;
                    }
                }

                if (stopRobot.Status == EnumOrderStatus.Active && Math.Abs(stopRobot.NewPrice) > CfgBelbeNor.MyEpsilon && stopRobot.Kill)
                {
                    // The stop cancel also waits until 30 seconds after the limit's last cancel;
                    // an unset limit KillDate counts as long past. On non-IbTwsClass terminals
                    // Paper robots send no stop cancel and only stamp KillDate.
                    if ((stopRobot.KillDate.Year == 1 || stopRobot.KillDate.AddSeconds(30) <= term.TimeServer) && orderRobot.KillDate.AddSeconds(30) <= term.TimeServer)
                    {
                        commonFunction.AddNewPersonalLog(brmModel, term, stopRobot.KillComment);
                        if (AbsTerm is IbTwsClass)
                        {
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillOrder(brmModel, AbsTerm, orderRobot));
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number, stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, term, brmModel));
                        }
                        else if (brmModel.TypeRobot != EnumTradingMode.Paper)
                        {
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number, stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, term, brmModel));
                        }
                        stopRobot.KillDate = term.TimeServer;

                    }
                }

                // Re-sending needs a Real non-emulated entry or a Paper robot, a cancelled limit
                // and a cancelled stop, positive new price and quantity on both halves, and a Kill
                // flag on either half.
                if (orderRobot.Status == EnumOrderStatus.Cancel)
                {
                    if ((brmModel.TypeRobot == EnumTradingMode.Real && !trade.IsPretradeEmulationDeal)
                         ||
                         brmModel.TypeRobot == EnumTradingMode.Paper)
                    {
                        if (orderRobot.NewQuantity > 0 && orderRobot.NewPrice > 0 && stopRobot.Status == EnumOrderStatus.Cancel)
                        {
                            if (orderRobot.Kill || stopRobot.Kill)
                            {
                                if (stopRobot.NewQuantity > 0 && stopRobot.NewPrice > 0)
                                {
                                    // Both slots are re-armed as Active with a fresh server Date.
                                    // The new price doubles as the signal price, references are
                                    // cleared so status matching searches again, and Bar is taken
                                    // over only while nothing has filled.
                                    orderRobot.Date = AbsTerm.TimeServer;
                                    orderRobot.Status = EnumOrderStatus.Active;
                                    orderRobot.Price = orderRobot.NewPrice;
                                    orderRobot.SignalPrice = orderRobot.Price;
                                    orderRobot.Quantity = orderRobot.NewQuantity;
                                    orderRobot.DontOrderInTerminal = false;
                                    orderRobot.RefOnOrder = null;

                                    if (stopRobot.Balance == 0)
                                    {
                                        orderRobot.Bar = orderRobot.NewBar;
                                    }


                                    stopRobot.Date = AbsTerm.TimeServer;
                                    stopRobot.Status = EnumOrderStatus.Active;
                                    stopRobot.StatusResult = EnumOrderStatus.None;
                                    stopRobot.DontOrderInTerminal = false;
                                    stopRobot.Price = stopRobot.NewPrice;
                                    stopRobot.SignalPrice = stopRobot.Price;
                                    stopRobot.RefOnStopOrder = null;
                                    stopRobot.Quantity = stopRobot.NewQuantity;
                                    if (stopRobot.Balance == 0)
                                        stopRobot.Bar = stopRobot.NewBar;
                                    if (stopRobot.NewPriceFilled > 1e-05)
                                    {
                                        stopRobot.PriceFilled = stopRobot.NewPriceFilled;
                                    }

                                    // On IbTwsClass the pair goes out as two transactions built
                                    // from one parameter object. ParentId is the first open-side
                                    // Id that converts to a positive number, trying the plain open
                                    // order, then the one from the stop, then the one from the
                                    // trailing profit; Convert.ToInt32 turns a null Id into 0. A
                                    // NewOrder for the limit follows, then a StopLimit for the
                                    // stop, and the spawned order shares the stop's Id.
                                    if (AbsTerm is IbTwsClass)
                                    {
                                        ParamOfTransactionModel param = CommonFunctions.GetParamOfTranscationModellinkedOrder(brmModel, trade.CloseStopOrderTradeModel, trade.CloseTradeModel, false, true, trade.ClientCode, trade.Account);
                                        param.ParentId = Convert.ToInt32(trade.OpenTradeModel.Id);
                                        if (param.ParentId <= 0)
                                        {
                                            param.ParentId = Convert.ToInt32(trade.OpenOrderFromStopOrderTradeModel.Id);
                                        }
                                        if (param.ParentId <= 0)
                                        {
                                            param.ParentId = Convert.ToInt32(trade.OpenOrderFromTrallingProfitTradeModel.Id);
                                        }
                                        param.TypeOrder = EnumTypeTransaction.NewOrder;
                                        trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(param);


                                        CommonFunctions.AddNewPersonalAndCommonLog(brmModel, AbsTerm, "Выставление новой связанной заявки IbTws. Профит. Id Транзакции = " + trade.CloseTradeModel.Id);

                                        param.TypeOrder = EnumTypeTransaction.StopLimit;
                                        trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(param);
                                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;

                                        CommonFunctions.AddNewPersonalAndCommonLog(brmModel, AbsTerm, "Выставление новой связанной заявки IbTws. Стоп-лимит. Id Транзакции = " + trade.CloseStopOrderTradeModel.Id);
                                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
                                    }
                                    else
                                    {
                                        // Other terminals send one linked transaction, and all
                                        // three slots share its Id. Paper robots send nothing and
                                        // bump the numeric Id by one, so "41" becomes "42" and the
                                        // new pair gets a distinct Id.
                                        stopRobot.Id = brmModel.TypeRobot != EnumTradingMode.Paper ? AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModellinkedOrder(brmModel, stopRobot, orderRobot, false, true, trade.ClientCode, trade.Account)) :
                                            (Convert.ToInt32(stopRobot.Id) + 1).ToString();

                                        orderRobot.Id = stopRobot.Id;
                                        orderFromStopRobot.Id = stopRobot.Id;
                                        commonFunction.AddNewPersonalLog(brmModel, term, "Выставление новой связанной заявки1. Id= " + stopRobot.Id);
                                    }

                                    // The spawned-order slot is emptied for the new stop. A
                                    // pending close-type change becomes current now that the new
                                    // pair is out.
                                    orderFromStopRobot.Date = new DateTime();
                                    orderFromStopRobot.Status = EnumOrderStatus.None;
                                    orderFromStopRobot.Price = 0;
                                    orderFromStopRobot.SignalPrice = 0;
                                    orderFromStopRobot.Quantity = 0;
                                    orderFromStopRobot.Number = "";
                                    orderFromStopRobot.KillDate = new DateTime();

                                    if (trade.NewCloseTypeOrder != EnumStopOrders.Null)
                                    {
                                        trade.CloseTypeOrder = trade.NewCloseTypeOrder;
                                        trade.NewCloseTypeOrder = EnumStopOrders.Null;
                                    }

                                    // Clearing the New* values ends the request, so the next pass
                                    // does not send again. Blank Numbers make SetStatusOrders bind
                                    // the new orders by Id.
                                    orderRobot.NewPrice = 0;
                                    orderRobot.Number = "";
                                    orderRobot.NewQuantity = 0;
                                    orderRobot.NewBar = 0;
                                    orderRobot.KillDate = new DateTime();

                                    stopRobot.NewPrice = 0;
                                    stopRobot.NewQuantity = 0;
                                    stopRobot.NewBar = 0;
                                    stopRobot.NewPriceFilled = 0;
                                    stopRobot.Number = "";
                                    stopRobot.ReturnCallBack = false;
                                    stopRobot.KillDate = new DateTime();
                                }
                            }
                        }
                    }
                }
                #endregion

            }
        }

        /// <summary>
        /// Amends a single limit order by cancel and replace; it runs only with Kill set, outside
        /// Demo and RealTradeWithSecondConnect. Step one cancels the live order, throttled to one
        /// cancel per 30 server seconds; Paper only stamps KillDate. Step two waits for a confirmed
        /// cancel, and for the order to be Cancelled or, on the close side or in a partial entry,
        /// Performed. It then sends a new order with NewQuantity and NewPrice and clears the
        /// request.
        /// </summary>
        private void ChangeOrderPriceOrQty(ManagmentOrders manOrders, IOrderTrade orderRobot, AbstractTerminal term, BaseRobotModel brmModel, CommonFunction commonFunction, bool isClose, TradesOpen trade)
        {
            if (orderRobot.Kill && brmModel.TypeRobot != EnumTradingMode.Demo && brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect)
            {
                #region Обработка кнопки Отменить у всех

                if (orderRobot.Status == EnumOrderStatus.Active && Math.Abs(orderRobot.NewPrice) > CfgBelbeNor.MyEpsilon)
                {
                    if (orderRobot.KillDate.Year == 1 || (orderRobot.KillDate.AddSeconds(30) <= term.TimeServer))
                    {
                        commonFunction.AddNewPersonalLog(brmModel, term, orderRobot.KillComment);
                        if (brmModel.TypeRobot != EnumTradingMode.Paper)
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillOrder(brmModel, AbsTerm, orderRobot));

                        orderRobot.KillDate = term.TimeServer;
                    }                    
                }

                // By precedence the first test reads: Cancel, or close side or IsPart together
                // with Performed. KillStatus must be Performed, or Active with a cancel already
                // sent and the order not Performed.
                if (orderRobot.Status == EnumOrderStatus.Cancel || (isClose || trade.IsPart) && orderRobot.Status == EnumOrderStatus.Performed)
                {
                    if (orderRobot.KillStatus == EnumOrderStatus.Performed || (orderRobot.KillStatus == EnumOrderStatus.Active && orderRobot.KillDate.Year > 1 && orderRobot.Status != EnumOrderStatus.Performed ))
                    {
                        // Real robots re-send only after pretrade emulation has ended; Paper
                        // robots re-send at any time.
                        if ((brmModel.TypeRobot == EnumTradingMode.Real && brmModel.IsPretradeEmulationEnd) || brmModel.TypeRobot == EnumTradingMode.Paper)
                        {
                            if (orderRobot.NewQuantity > 0 && orderRobot.NewPrice > 0)
                            {
                                if (brmModel.TypeRobot == EnumTradingMode.Paper)
                                    if (orderRobot.Status != EnumOrderStatus.Performed) commonFunction.AddNewPersonalLog(brmModel, term, "Debug: замена заявки на новую");
                                    else commonFunction.AddNewPersonalLog(brmModel, term, "Debug: Выставление новой заявки на закрытие по причине: " + orderRobot.KillComment);

                                // Quantity starts as NewQuantity and is then cut by what has
                                // already filled. Partial entry: NewQuantity 10 with Balance 4
                                // sends 6, while Balance 10 returns early with Kill and the New*
                                // values still set. Otherwise, with Balance 3 and KillBalance 1,
                                // the 2 lots filled beyond KillBalance are subtracted, so 8 are
                                // sent.
                                orderRobot.Quantity = orderRobot.NewQuantity;

                                if (trade.IsPart)
                                {
                                    if (orderRobot.NewQuantity - orderRobot.Balance <= 0)
                                        return;
                                    orderRobot.Quantity = orderRobot.NewQuantity - orderRobot.Balance;
                                }
                                else
                                {

                                    if (orderRobot.KillBalance < orderRobot.Balance)
                                    {
                                        orderRobot.Quantity = orderRobot.NewQuantity - (orderRobot.Balance - orderRobot.KillBalance);
                                    }

                                }

                                orderRobot.Date = AbsTerm.TimeServer;
                                orderRobot.Status = EnumOrderStatus.Active;
                                orderRobot.Price = orderRobot.NewPrice;
                                

                                if (orderRobot.Balance == 0)
                                {
                                    orderRobot.Bar = orderRobot.NewBar;
                                }

                                // Direction handed to the transaction builder: Buy and Sell on the
                                // close side both map to CloseLong, and open-side orders keep
                                // OpenLong.
                                if (brmModel.TypeRobot != EnumTradingMode.Paper)
                                {
                                    EnumDirectionPosition direction = EnumDirectionPosition.OpenLong;

                                    if (orderRobot.Operation == EnumOperation.Buy && isClose)
                                    {
                                        direction = EnumDirectionPosition.CloseLong;
                                    }

                                    if (orderRobot.Operation == EnumOperation.Buy && !isClose)
                                    {
                                        direction = EnumDirectionPosition.OpenLong;
                                    }

                                    if (orderRobot.Operation == EnumOperation.Sell && isClose)
                                    {
                                        direction = EnumDirectionPosition.CloseLong;
                                    }
                                    orderRobot.Id = AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelOrder(brmModel, manOrders, orderRobot, EnumTypeTransaction.NewOrder, false, trade.ClientCode, trade.Account, direction, false));
                                    commonFunction.AddNewPersonalLog(brmModel, term, "Выставление новой заявки. Id= " + orderRobot.Id);

                                }

                                // For partial entries the slot records the full NewQuantity again,
                                // although only the remainder was sent.
                                if (trade.IsPart)
                                    orderRobot.Quantity = orderRobot.NewQuantity;

                                // Paper orders get Id "0", which keeps SetStatusOrders from
                                // matching them by Id.
                                if (brmModel.TypeRobot == EnumTradingMode.Paper)
                                {
                                    orderRobot.Id = "0";
                                }
                                // Clearing Kill and the New* fields ends the request. The blank
                                // Number makes the next SetStatusOrders skip its direct path and
                                // search for the replacement.
                                orderRobot.NewPrice = 0;
                                orderRobot.Number = "";
                                orderRobot.NewQuantity = 0;
                                orderRobot.NewBar = 0;
                                orderRobot.KillBalance = 0;
                                orderRobot.KillDate = new DateTime();
                                orderRobot.KillComment = "";
                                orderRobot.Kill = false;
                                orderRobot.ReturnCallBack = false;
                            }
                        }
                    }
                }

                #endregion

            }
        }

        /// <summary>
        /// Fills the limit-order slot that a triggered stop produced. It acts only once the stop
        /// has left None and Active and its result is Performed, or Rejected with a linked order
        /// number. Operation, symbol, class, signal price and name, and bar come from the stop;
        /// status, number, time, quantity and fill come from the terminal order.
        /// </summary>
        private void SetParamOrderFromStops(BaseRobotModel brm, ObservableCollection<PartialExecutionOrders> part, IOrderTrade orderRobot, IStopOrderTrade stopRobot, ObservableList<IOrders> orderMassiv, TradesOpen trade, bool isOpen)
        {
            if (stopRobot.Status != EnumOrderStatus.None && stopRobot.Status != EnumOrderStatus.Active)
            {
                if ((stopRobot.StatusResult == EnumOrderStatus.Performed || (stopRobot.StatusResult == EnumOrderStatus.Rejected && !string.IsNullOrWhiteSpace(stopRobot.NumberLinkedOrder))))
                {
                    for (int i = 0; i < orderMassiv.Count(); i++)
                    {
                        IOrders orders = orderMassiv[i];

                        // The list is scanned in full without a break, so the last matching order
                        // wins. An unmoved slot matches on the stop's NumberLinkedOrder, and a
                        // moved slot with partial fills matches on its own Id.
                        if (stopRobot.NumberLinkedOrder == orders.OrderId && !string.IsNullOrWhiteSpace(stopRobot.NumberLinkedOrder) && orderRobot.MoveOrder == false)
                        {
                            orderRobot.Status = orders.Status;
                            orderRobot.Number = orders.OrderId;
                            orderRobot.Date = orders.Time;
                            orderRobot.Operation = stopRobot.Operation;
                            orderRobot.Symbol = stopRobot.Symbol;
                            orderRobot.ClassCode = stopRobot.ClassCode;
                            orderRobot.SignalPrice = stopRobot.Price;
                            orderRobot.SignalName = stopRobot.SignalName;
                            orderRobot.Bar = stopRobot.Bar;
                            orderRobot.Id = orders.UserId;

                            if (isOpen && orderRobot.Balance == 0 && orders.QuantityRemaining != orders.Quantity)
                            {
                                SendAlert(brm, orderRobot, EnumNotice.Transaction, true);
                            }

                            if (!isOpen && orderRobot.Balance == 0 && orders.QuantityRemaining != orders.Quantity)
                            {
                                SendAlert(brm, orderRobot, EnumNotice.Transaction, false);
                            }

                            // Balance and Quantity both come from the terminal order here, unlike
                            // SetStatusOrdersPart2, which keeps the robot's Quantity. Example: 10
                            // ordered with 7 remaining gives Balance 3 and Quantity 10.
                            orderRobot.Balance = orders.Quantity - orders.QuantityRemaining;
                            orderRobot.Quantity = orders.Quantity;

                            orderRobot.RefOnOrder = orderMassiv[i];
                        }

                        // A moved order is tracked through its own Id, because after a move the
                        // linked number of the stop no longer identifies it.
                        if (orderRobot.Id == orders.UserId && !string.IsNullOrWhiteSpace(orderRobot.Id) && orderRobot.Id != "0" && part.Count > 0 && orderRobot.MoveOrder == true)
                        {
                            orderRobot.Status = orders.Status;
                            orderRobot.Number = orders.OrderId;
                            orderRobot.Date = orders.Time;
                            orderRobot.Operation = stopRobot.Operation;
                            orderRobot.Symbol = stopRobot.Symbol;
                            orderRobot.ClassCode = stopRobot.ClassCode;
                            orderRobot.SignalPrice = stopRobot.Price;
                            orderRobot.SignalName = stopRobot.SignalName;
                            orderRobot.Bar = stopRobot.Bar;
                            orderRobot.Id = orders.UserId;
                            orderRobot.Balance = orders.Quantity - orders.QuantityRemaining;
                            orderRobot.Quantity = orders.Quantity;

                            orderRobot.RefOnOrder = orderMassiv[i];
                        }
                    }
                    // Same fallbacks as SetStatusOrders. An empty list presumes unfilled live
                    // slots Active and filled ones Cancel. Otherwise filled live slots without a
                    // live reference become Cancel.
                    if (orderMassiv.Count == 0 && !trade.IsPretradeEmulationDeal)
                    {
                        if (orderRobot.Status != EnumOrderStatus.Performed && orderRobot.Status != EnumOrderStatus.Cancel)
                        {
                            if (orderRobot.Balance == 0)
                                orderRobot.Status = EnumOrderStatus.Active;
                            else
                                orderRobot.Status = EnumOrderStatus.Cancel;
                        }
                    }

                    if (orderMassiv.Count > 0)
                    {
                        if (!trade.IsPretradeEmulationDeal)
                        {
                            if (orderRobot.Status != EnumOrderStatus.Performed && orderRobot.Status != EnumOrderStatus.Cancel &&
                                orderRobot.Balance != 0)
                            {
                                if (orderRobot.RefOnOrder == null || (orderRobot.RefOnOrder is OrderModel && (orderRobot.RefOnOrder as OrderModel).IsOrderRefDel == true))
                                    orderRobot.Status = EnumOrderStatus.Cancel;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trailing-profit counterpart of SetParamOrderFromStops with the same matching rules. Two
        /// differences: the signal price is the terminal order's price rather than the trigger's,
        /// and no status fallback is applied when nothing matches.
        /// </summary>
        private void SetParamOrderFromTrallingProfit(BaseRobotModel brm, ObservableCollection<PartialExecutionOrders> part, IOrderTrade orderRobot, ITrallingProfitTrade stopRobot, ObservableList<IOrders> orderMassiv, TradesOpen trade, bool isOpen)
        {
            if (stopRobot.Status != EnumOrderStatus.None && stopRobot.Status != EnumOrderStatus.Active)
            {
                if ((stopRobot.StatusResult == EnumOrderStatus.Performed || (stopRobot.StatusResult == EnumOrderStatus.Rejected && !string.IsNullOrWhiteSpace(stopRobot.NumberLinkedOrder))))
                {
                    for (int i = 0; i < orderMassiv.Count; i++)
                    {
                        IOrders orders = orderMassiv[i];

                        if (stopRobot.NumberLinkedOrder == orders.OrderId && !string.IsNullOrWhiteSpace(stopRobot.NumberLinkedOrder) && orderRobot.MoveOrder == false)
                        {
                            orderRobot.Status = orders.Status;
                            orderRobot.Number = orders.OrderId;
                            orderRobot.Date = orders.Time;
                            orderRobot.Operation = stopRobot.Operation;
                            orderRobot.Symbol = stopRobot.Symbol;
                            orderRobot.ClassCode = stopRobot.ClassCode;
                            orderRobot.SignalPrice = orders.Price;
                            orderRobot.SignalName = stopRobot.SignalName;
                            orderRobot.Bar = stopRobot.Bar;
                            orderRobot.Id = orders.UserId;

                            if (isOpen && orderRobot.Balance == 0 && orders.QuantityRemaining != orders.Quantity)
                            {
                                SendAlert(brm, orderRobot, EnumNotice.Transaction, true);
                            }

                            if (!isOpen && orderRobot.Balance == 0 && orders.QuantityRemaining != orders.Quantity)
                            {
                                SendAlert(brm, orderRobot, EnumNotice.Transaction, false);
                            }

                            orderRobot.Balance = orders.Quantity - orders.QuantityRemaining;
                            orderRobot.Quantity = orders.Quantity;

                            orderRobot.RefOnOrder = orderMassiv[i];
                        }

                        if (orderRobot.Id == orders.UserId && !string.IsNullOrWhiteSpace(orderRobot.Id) && orderRobot.Id != "0"
                                    && part.Count > 0 && orderRobot.MoveOrder == true)
                        {
                            orderRobot.Status = orders.Status;
                            orderRobot.Number = orders.OrderId;
                            orderRobot.Date = orders.Time;
                            orderRobot.Operation = stopRobot.Operation;
                            orderRobot.Symbol = stopRobot.Symbol;
                            orderRobot.ClassCode = stopRobot.ClassCode;
                            orderRobot.SignalPrice = orders.Price;
                            orderRobot.SignalName = stopRobot.SignalName;
                            orderRobot.Bar = stopRobot.Bar;
                            orderRobot.Id = orders.UserId;
                            orderRobot.Balance = orders.Quantity - orders.QuantityRemaining;
                            orderRobot.Quantity = orders.Quantity;

                            orderRobot.RefOnOrder = orderMassiv[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Получает статус и баланс заявки
        /// </summary>
        /// <param name="brmodel">Робот</param>
        /// <param name="terminal">Подключенный терминал</param>
        /// <param name="commonFunction">Общие функции класса</param>
        public void GetStatusAndBalanceStopsNew(BaseRobotModel brmodel, AbstractTerminal terminal, CommonFunction commonFunction)
        {
            // The terminal is stored in AbsTerm first, as in GetStatusAndBalance, because every
            // stop helper reads it.
            AbsTerm = terminal;
            try
            {
                if (brmodel.TradeList.Count == 0)
                    return;

                // The terminal's stop list for the robot's client and account is always fetched.
                // Robots with several connectors then use the shared DataStorage list instead.
                IList<IStop> stopLimitMassiv = terminal.GetStops(brmodel.ClientCode, brmodel.Account);

                if (brmodel.IsManyConnectors)
                {
                    stopLimitMassiv = dataStorage.StopOrderList;
                }
                // Per entry: bind the stop slots, handle open-side stop and trailing amendments,
                // bind the trailing slots, then run close-side handling chosen by CloseTypeOrder.
                // Last, the old close instrument is cancelled when a type change is pending.
                for (int i = 0; i < brmodel.TradeList.Count; i++)
                {
                    SetParamOrderstops(brmodel.TradeList[i].OpenStopOrderTradeModel, stopLimitMassiv);
                    SetParamOrderstops(brmodel.TradeList[i].CloseStopOrderTradeModel, stopLimitMassiv);

                    #region Изменение цены или количества заявки

                    if (brmodel.TradeList[i].OpenTypeOrderNew != EnumStopOrders.StopAndProfit && brmodel.TradeList[i].OpenTypeOrderNew != EnumStopOrders.StopLimitAndOrdinaryOrder)
                    {
                        NotSendTransaction(brmodel, brmodel.TradeList[i].OpenStopOrderTradeModel);
                        ChangeStopOrderPrice(brmodel.TradeList[i], brmodel.OrderOpenCloseType.OpenManagmentOrders, brmodel.TradeList[i].OpenStopOrderTradeModel, terminal, brmodel, commonFunction);

                        NotSendTransactionTrallingStop(brmodel, brmodel.TradeList[i].OpenTrallingProfitTradeModel);
                        ChangeTrallingStopOrderPrice(brmodel.TradeList[i], brmodel.OrderOpenCloseType.OpenManagmentOrders, brmodel.TradeList[i].OpenTrallingProfitTradeModel, terminal, brmodel, commonFunction);
                    }

                    // Trailing slots are bound after the open-side trailing methods have run, so
                    // those methods act on the status from the previous pass.
                    SetParamOrderTrallingStop(brmodel.TradeList[i].OpenTrallingProfitTradeModel, stopLimitMassiv);
                    SetParamOrderTrallingStop(brmodel.TradeList[i].CloseTrallingProfitTradeModel, stopLimitMassiv);

                    // Close stop and close trailing are handled one by one only for types that do
                    // not pair them. The combined stop-plus-trailing types go through
                    // ChangeStopAndTrallingOrderPrice, and the linked stop-plus-limit types
                    // through the block further down.
                    if (brmodel.TradeList[i].CloseTypeOrder != EnumStopOrders.StopAndProfit && brmodel.TradeList[i].CloseTypeOrder != EnumStopOrders.StopLimitAndOrdinaryOrder && brmodel.TradeList[i].CloseTypeOrder != EnumStopOrders.StopAndTrallinProfit && brmodel.TradeList[i].CloseTypeOrder != EnumStopOrders.TakeProfitLimitAndTakeProfitLimit)
                    {
                        NotSendTransaction(brmodel, brmodel.TradeList[i].CloseStopOrderTradeModel);
                        ChangeStopOrderPrice(brmodel.TradeList[i], brmodel.OrderOpenCloseType.CloseManagmentOrders, brmodel.TradeList[i].CloseStopOrderTradeModel, terminal, brmodel, commonFunction);

                        NotSendTransactionTrallingStop(brmodel, brmodel.TradeList[i].CloseTrallingProfitTradeModel);
                        ChangeTrallingStopOrderPrice(brmodel.TradeList[i], brmodel.OrderOpenCloseType.CloseManagmentOrders, brmodel.TradeList[i].CloseTrallingProfitTradeModel, terminal, brmodel, commonFunction);
                    }

                    if (brmodel.TradeList[i].CloseTypeOrder == EnumStopOrders.StopAndTrallinProfit || brmodel.TradeList[i].CloseTypeOrder == EnumStopOrders.TakeProfitLimitAndTakeProfitLimit)
                    {
                        ChangeStopAndTrallingOrderPrice(brmodel.TradeList[i], terminal, brmodel, commonFunction);
                        // Here the change runs before its check, the reverse of the order used for
                        // single stops above.
                        NotSendTransactionStopAndTralling(brmodel, brmodel.TradeList[i].CloseStopOrderTradeModel);
                    }

                    if (brmodel.TradeList[i].CloseTypeOrder == EnumStopOrders.StopLimitAndOrdinaryOrder || brmodel.TradeList[i].CloseTypeOrder == EnumStopOrders.StopAndProfit)
                    {
                        NotSendTransaction(brmodel, brmodel.TradeList[i].CloseStopOrderTradeModel);

                        StopOrderTradeModel item = brmodel.TradeList[i].CloseStopOrderTradeModel;
                        OrderTradeModel closeTradeModel = brmodel.TradeList[i].CloseTradeModel;

                        // Re-check of a linked close stop, in two cases. Its last binding was on
                        // an earlier server day while it still has a status and has spawned no
                        // order. Or it was never bound and has no reference, yet the limit half
                        // has one. LastCheckRefOnStopOrder is stamped only by the search path of
                        // SetParamOrderstops.
                        if ((item.LastCheckRefOnStopOrder.Year > 1 &&
                            (item.LastCheckRefOnStopOrder.Date != AbsTerm.TimeServer.Date && item.Status != EnumOrderStatus.None && brmodel.TradeList[i].CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.None)) ||
                         (item.LastCheckRefOnStopOrder.Year == 1 && item.RefOnStopOrder == null &&
                          closeTradeModel.RefOnOrder != null))
                        {
                            // Without a stop reference the limit half is cancelled (once per 30
                            // server seconds; nothing is sent for Paper) and the stop is marked
                            // Cancel. With a reference, the reference is dropped so the next pass
                            // searches the stop list again.
                            if (item.RefOnStopOrder == null)
                            {
                                if (closeTradeModel.KillDate.Year == 1 || closeTradeModel.KillDate.AddSeconds(30) <= AbsTerm.TimeServer)
                                {
                                    commonFunction.AddNewPersonalLog(brmodel, AbsTerm, item.KillComment);
                                    if (brmodel.TypeRobot != EnumTradingMode.Paper)
                                        AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillOrder(brmodel, AbsTerm, brmodel.TradeList[i].CloseTradeModel));

                                    closeTradeModel.KillDate = AbsTerm.TimeServer;
                                    item.Status = EnumOrderStatus.Cancel;
                                }
                            }
                            else
                            {
                                item.RefOnStopOrder = null;
                            }

                        }
                    }

                    // Called for every entry; it does something only when a close-type change is
                    // pending.
                    ChangeTypeCloseOrderOrCloseStopOrder(brmodel.TradeList[i], terminal, brmodel, commonFunction);


                    #endregion

                }
            }
            catch (Exception ex)
            {
                // Any failure ends this pass for the remaining entries and is reported through
                // BaseMon without being rethrown.
                terminal.BaseMon.Raise_OnSomething("Ошибка в блоке контроля стоп-заявок. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Re-places the combined close stop and trailing profit, which are sent as one
        /// transaction. The stop's Kill or DontOrderInTerminal flag drives it. The live stop is
        /// cancelled, at most once per 30 server seconds. Once it reports Cancel with Kill set,
        /// both slots are re-armed and one StopLimitAndtralling transaction is sent; its Id is
        /// stored on the stop slot only. A new stop price or a new trailing activation is enough,
        /// but NewQuantity must be positive.
        /// </summary>
        private void ChangeStopAndTrallingOrderPrice(TradesOpen trade, AbstractTerminal term, BaseRobotModel brmModel, CommonFunction commonFunction)
        {
            StopOrderTradeModel stopRobot = trade.CloseStopOrderTradeModel;
            TrallingProfitTradeModel trallingRobot = trade.CloseTrallingProfitTradeModel;
            if (stopRobot.Kill || stopRobot.DontOrderInTerminal)
            {
                if (brmModel.TypeRobot != EnumTradingMode.Demo && brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect)
                {
                    #region Обработка кнопки Отменить у всех
                    if (stopRobot.Status == EnumOrderStatus.Active && Math.Abs(stopRobot.NewPrice) > CfgBelbeNor.MyEpsilon)
                    {
                        if (stopRobot.KillDate.Year == 1 || (stopRobot.KillDate.AddSeconds(30) <= term.TimeServer))
                        {
                            commonFunction.AddNewPersonalLog(brmModel, term, stopRobot.KillComment);
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number, stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, term, brmModel));
                            stopRobot.KillDate = term.TimeServer;
                        }
                    }

                    if (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.Kill)
                    {
                        if ((brmModel.TypeRobot == EnumTradingMode.Real && !trade.IsPretradeEmulationDeal)
                             ||
                             brmModel.TypeRobot == EnumTradingMode.Paper)
                        {
                            if (stopRobot.NewQuantity > 0)
                            {
                                if (stopRobot.NewPrice > 0 || trallingRobot.NewPriceActivation > 0)
                                {
                                    stopRobot.Date = AbsTerm.TimeServer;
                                    stopRobot.Status = EnumOrderStatus.Active;
                                    stopRobot.StatusResult = EnumOrderStatus.None;
                                    stopRobot.DontOrderInTerminal = false;

                                    stopRobot.Price = stopRobot.NewPrice;
                                    stopRobot.Quantity = stopRobot.NewQuantity;

                                    if (stopRobot.Balance == 0)
                                    {
                                        stopRobot.Bar = stopRobot.NewBar;
                                    }

                                    if (stopRobot.NewPriceFilled > 1e-05)
                                    {
                                        stopRobot.PriceFilled = stopRobot.NewPriceFilled;
                                    }

                                    stopRobot.RefOnStopOrder = null;

                                    trallingRobot.Date = AbsTerm.TimeServer;
                                    trallingRobot.Status = EnumOrderStatus.Active;
                                    trallingRobot.StatusResult = EnumOrderStatus.None;
                                    trallingRobot.DontOrderInTerminal = false;

                                    trallingRobot.PriceActivation = trallingRobot.NewPriceActivation;

                                    // The trailing half takes its quantity and its bar from the
                                    // stop's New* values.
                                    trallingRobot.Quantity = stopRobot.NewQuantity;

                                    if (trallingRobot.Balance == 0)
                                    {
                                        trallingRobot.Bar = stopRobot.NewBar;
                                    }

                                    trallingRobot.RefOnStopOrder = null;

                                    stopRobot.Id = AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelTrallingAndStopLimit(brmModel, brmModel.OrderOpenCloseType.CloseManagmentOrders, trallingRobot, stopRobot, EnumTypeTransaction.StopLimitAndtralling, trade.ClientCode, trade.Account));

                                    commonFunction.AddNewPersonalLog(brmModel, term, "Выставление новой стоп-заявки: стоп и треллинг-профит. Id= " + stopRobot.Id);

                                    // The pending close-type change becomes current once the new
                                    // order is out; every re-arm method in this class does the
                                    // same hand-over.
                                    if (trade.NewCloseTypeOrder != EnumStopOrders.Null)
                                    {
                                        trade.CloseTypeOrder = trade.NewCloseTypeOrder;
                                        trade.NewCloseTypeOrder = EnumStopOrders.Null;
                                    }

                                    stopRobot.NewPrice = 0;
                                    stopRobot.NewQuantity = 0;
                                    stopRobot.NewBar = 0;
                                    stopRobot.NewPriceFilled = 0;
                                    stopRobot.Number = "";
                                    stopRobot.KillDate = new DateTime();
                                    stopRobot.ReturnCallBack = false;

                                    trallingRobot.NewPriceActivation = 0;
                                    trallingRobot.NewQuantity = 0;
                                    trallingRobot.NewBar = 0;
                                    trallingRobot.Number = "";
                                    trallingRobot.KillDate = new DateTime();
                                    trallingRobot.ReturnCallBack = false;
                                }

                            }
                        }

                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Check for the combined stop and trailing, looking only at the stop slot. Triggers and
        /// comment layering match NotSendTransaction; the texts name both orders.
        /// </summary>
        private void NotSendTransactionStopAndTralling(BaseRobotModel brmodel, IStopOrderTrade stopRobot)
        {
            if (stopRobot.Status != EnumOrderStatus.None)
            {
                if (RemoveOrderFromTradeListOnDifDateServerAndOrder(stopRobot) ||
                    (RemoveOrderFromTradeList(stopRobot.Date, stopRobot.DateLocal, stopRobot.Status, stopRobot.Symbol, stopRobot.ReturnCallBack, brmodel) && (AbsTerm.GetType() != typeof(Quik.QuikClass)
                     ||
                    (AbsTerm.GetType() == typeof(Quik.QuikClass) && stopRobot.ReturnCallBack))) ||
                    (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.RefOnStopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel) ||
                    (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.StatusResult == EnumOrderStatus.Cancel))
                {
                    stopRobot.KillComment = "Номер треллинг профит и стоп-лимит заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                 " Причина: не прошла в систему, статус не изменился. Время выставления заявки " + stopRobot.Date + " Статус: " + stopRobot.Status;

                    if (stopRobot.Date.Year == 1)
                    {

                        if (stopRobot.DateLocal.AddSeconds(30) <= DateTime.Now)
                        {
                            stopRobot.KillComment = "Номер треллинг профит и стоп-лимит заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                     " Причина: не прошла в систему, статус не изменился. Локальное время выставления заявки " + stopRobot.DateLocal + " Статус: " + stopRobot.Status;
                        }
                    }

                    if (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.StatusResult == EnumOrderStatus.Cancel)
                    {
                        stopRobot.KillComment = "Номер треллинг профит и стоп-лимит заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                 " Причина: статус заявки: снята.";
                    }

                    if (RemoveOrderFromTradeListOnDifDateServerAndOrder(stopRobot))
                    {
                        stopRobot.KillComment = "Номер стоп-заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                 " Причина: стоп-заявка была снята биржей по окончанию сессии";
                    }

                    stopRobot.DontOrderInTerminal = true;
                }
            }
        }

        /// <summary>
        /// Cancel and replace of a single stop, same pattern as ChangeStopAndTrallingOrderPrice: a
        /// throttled cancel of the live stop, then re-arm and send a StopLimit transaction after
        /// Cancel with Kill and positive NewQuantity and NewPrice. Paper robots send no new stop
        /// and increment the numeric Id instead.
        /// </summary>
        private void ChangeStopOrderPrice(TradesOpen trade, ManagmentOrders manOrders, IStopOrderTrade stopRobot, AbstractTerminal term, BaseRobotModel brmModel, CommonFunction commonFunction)
        {
            if (stopRobot.Kill || stopRobot.DontOrderInTerminal)
            {
                if (brmModel.TypeRobot != EnumTradingMode.Demo && brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect)
                {
                    #region Обработка кнопки Отменить у всех
                    if (stopRobot.Status == EnumOrderStatus.Active && Math.Abs(stopRobot.NewPrice) > CfgBelbeNor.MyEpsilon)
                    {
                        if (stopRobot.KillDate.Year == 1 || (stopRobot.KillDate.AddSeconds(30) <= term.TimeServer))
                        {
                            commonFunction.AddNewPersonalLog(brmModel, term, stopRobot.KillComment);
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number, stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, term, brmModel));
                            stopRobot.KillDate = term.TimeServer;
                        }
                    }

                    if (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.Kill)
                    {
                        if ((brmModel.TypeRobot == EnumTradingMode.Real && !trade.IsPretradeEmulationDeal)
                             ||
                             brmModel.TypeRobot == EnumTradingMode.Paper)
                        {
                            if (stopRobot.NewQuantity > 0 && stopRobot.NewPrice > 0)
                            {
                                stopRobot.Date = AbsTerm.TimeServer;
                                stopRobot.Status = EnumOrderStatus.Active;
                                stopRobot.StatusResult = EnumOrderStatus.None;
                                stopRobot.DontOrderInTerminal = false;
                                stopRobot.Price = stopRobot.NewPrice;
                                stopRobot.Quantity = stopRobot.NewQuantity;

                                if (stopRobot.Balance == 0)
                                {
                                    stopRobot.Bar = stopRobot.NewBar;
                                }

                                if (stopRobot.NewPriceFilled > 1e-05)
                                {
                                    stopRobot.PriceFilled = stopRobot.NewPriceFilled;
                                }

                                stopRobot.RefOnStopOrder = null;


                                if (brmModel.TypeRobot != EnumTradingMode.Paper)
                                    stopRobot.Id = AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelStop(brmModel, manOrders, stopRobot, EnumTypeTransaction.StopLimit, false, true, trade.ClientCode, trade.Account));
                                if (brmModel.TypeRobot == EnumTradingMode.Paper)
                                {
                                    // Example: Id "7" becomes "8"; a null Id becomes "1".
                                    stopRobot.Id = (Convert.ToInt32(stopRobot.Id) + 1).ToString();
                                }
                                commonFunction.AddNewPersonalLog(brmModel, term, "Выставление новой стоп-заявки. Id= " + stopRobot.Id);

                                if (trade.NewCloseTypeOrder != EnumStopOrders.Null)
                                {
                                    trade.CloseTypeOrder = trade.NewCloseTypeOrder;
                                    trade.NewCloseTypeOrder = EnumStopOrders.Null;
                                }

                                stopRobot.NewPrice = 0;
                                stopRobot.NewQuantity = 0;
                                stopRobot.NewBar = 0;
                                stopRobot.NewPriceFilled = 0;
                                stopRobot.Number = "";
                                stopRobot.KillDate = new DateTime();
                                stopRobot.ReturnCallBack = false;
                            }

                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Flags a stop slot as given up, on any of four triggers. The stop is stale across a day
        /// change per RemoveOrderFromTradeListOnDifDateServerAndOrder. It is Active and timed out
        /// per RemoveOrderFromTradeList, where QuikClass terminals also need the callback. It is
        /// Cancel with a StopOrderTrConModel reference. Or it is Cancel with result Cancel.
        /// KillComment is overwritten step by step, so the last text that applies wins and a
        /// day-change stop always ends with the session-end text.
        /// </summary>
        private void NotSendTransaction(BaseRobotModel brmodel, IStopOrderTrade stopRobot)
        {
            if (stopRobot.Status != EnumOrderStatus.None)
            {
                if (RemoveOrderFromTradeListOnDifDateServerAndOrder(stopRobot) ||
                    (RemoveOrderFromTradeList(stopRobot.Date, stopRobot.DateLocal, stopRobot.Status, stopRobot.Symbol, stopRobot.ReturnCallBack, brmodel) && (AbsTerm.GetType() != typeof(Quik.QuikClass)
                     ||
                    (AbsTerm.GetType() == typeof(Quik.QuikClass) && stopRobot.ReturnCallBack))) ||
                    (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.RefOnStopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel) ||
                    (stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.StatusResult == EnumOrderStatus.Cancel))
                {
                    stopRobot.KillComment = "Номер стоп-заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                 " Причина: не прошла в систему, статус не изменился. Время выставления заявки " + stopRobot.Date + " Статус: " + stopRobot.Status;

                    if (stopRobot.Date.Year == 1)
                    {

                        if (stopRobot.DateLocal.AddSeconds(30) <= DateTime.Now)
                        {
                            stopRobot.KillComment = "Номер стоп-заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                     " Причина: не прошла в систему, статус не изменился. Локальное время выставления заявки " + stopRobot.DateLocal + " Статус: " + stopRobot.Status;
                        }
                    }

                    if ((stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.StatusResult == EnumOrderStatus.Cancel) ||
                         stopRobot.Status == EnumOrderStatus.Cancel && stopRobot.RefOnStopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel)
                    {
                        stopRobot.KillComment = "Номер стоп-заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                 " Причина: статус заявки: снята.";
                    }

                    if (RemoveOrderFromTradeListOnDifDateServerAndOrder(stopRobot))
                    {
                        stopRobot.KillComment = "Номер стоп-заявки №" + stopRobot.Number + " Id=" + stopRobot.Id +
                                 " Причина: стоп-заявка была снята биржей по окончанию сессии";
                    }

                    stopRobot.DontOrderInTerminal = true;
                }
            }
        }

        /// <summary>
        /// A stop dated on another day than the server clock matches in two cases. It is in use,
        /// not Performed and has no reference. Or it is Active with a missing or deleted reference.
        /// Unlike the order overload, it needs neither a callback nor a set server time.
        /// </summary>
        private bool RemoveOrderFromTradeListOnDifDateServerAndOrder(IStopOrderTrade stop)
        {
            if ((stop.Date.Date != AbsTerm.TimeServer.Date && stop.Status != EnumOrderStatus.None && stop.RefOnStopOrder == null
                 && stop.Status != EnumOrderStatus.Performed)
                 ||
                 (stop.Date.Date != AbsTerm.TimeServer.Date && stop.Status == EnumOrderStatus.Active && (stop.RefOnStopOrder == null || (stop.RefOnStopOrder is StopOrderModel
                 && (stop.RefOnStopOrder as StopOrderModel).IsStopOrderRefDel == true)))
                 )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Binds a stop slot to a terminal stop. With a reference, and either a number or a
        /// StopOrderTrConModel reference, the state is read straight from the reference. The list
        /// is searched instead only when that reference is a deleted StopOrderModel and
        /// LastCheckRefOnStopOrder's date equals TimeServer.
        /// </summary>
        private void SetParamOrderstops(IStopOrderTrade stopRobot, IEnumerable<IStop> stopLimitMassiv)
        {
            if (stopRobot.Status != EnumOrderStatus.None)
            {
                if (stopRobot.RefOnStopOrder != null)
                {
                    if (!string.IsNullOrWhiteSpace(stopRobot.Number) || stopRobot.RefOnStopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel)
                    {
                        if (!(stopRobot.RefOnStopOrder is StopOrderModel && (stopRobot.RefOnStopOrder as StopOrderModel).IsStopOrderRefDel == true)
                        || stopRobot.LastCheckRefOnStopOrder.Date != AbsTerm.TimeServer)
                        {
                            stopRobot.Status = stopRobot.RefOnStopOrder.Status;
                            stopRobot.StatusResult = stopRobot.RefOnStopOrder.Result;
                            stopRobot.NumberLinkedOrder = stopRobot.RefOnStopOrder.NumberOrder;

                            // A rejected stop without a linked order number is reset to an empty
                            // slot with number and reference cleared, so the trade-list logic
                            // treats it as absent. A rejection that produced an order keeps the
                            // linked number for SetParamOrderFromStops.
                            if (stopRobot.StatusResult == EnumOrderStatus.Rejected)
                            {
                                if (string.IsNullOrWhiteSpace(stopRobot.RefOnStopOrder.NumberOrder))
                                {
                                    stopRobot.Status = EnumOrderStatus.None;
                                    stopRobot.StatusResult = EnumOrderStatus.None;
                                    stopRobot.SignalName = null;
                                    stopRobot.RefOnStopOrder = null;
                                    stopRobot.Number = "";
                                }
                                else
                                {
                                    stopRobot.NumberLinkedOrder = stopRobot.RefOnStopOrder.NumberOrder;
                                }

                            }
                            else
                            {
                                stopRobot.NumberLinkedOrder = stopRobot.RefOnStopOrder.NumberOrder;
                            }
                            return;
                        }
                    }
                }

                foreach (IStop stopOrder in stopLimitMassiv)
                {

                    // A stop matches by Id (not blank and not "0"), by number (not blank), or by
                    // Id alone for StopOrderTrConModel entries, and the first match is taken. This
                    // search path is the only place that stamps LastCheckRefOnStopOrder, which the
                    // linked-close re-check reads.
                    if ((stopOrder.Id == stopRobot.Id &&
                        !string.IsNullOrWhiteSpace(stopRobot.Id) && stopRobot.Id != "0")
                        ||
                        (stopOrder.Number == stopRobot.Number &&
                        !string.IsNullOrWhiteSpace(stopRobot.Number)
                        ||
                        (stopOrder.Id == stopRobot.Id && stopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel)
                        ))
                    {
                        stopRobot.Number = stopOrder.Number;
                        stopRobot.Status = stopOrder.Status;
                        stopRobot.StatusResult = stopOrder.Result;

                        stopRobot.RefOnStopOrder = stopOrder;

                        stopRobot.LastCheckRefOnStopOrder = AbsTerm.TimeServer;

                        if (stopRobot.StatusResult == EnumOrderStatus.Rejected)
                        {
                            if (string.IsNullOrWhiteSpace(stopOrder.NumberOrder))
                            {
                                stopRobot.Status = EnumOrderStatus.None;
                                stopRobot.SignalName = null;
                                stopRobot.StatusResult = EnumOrderStatus.None;
                                stopRobot.RefOnStopOrder = null;
                                stopRobot.Number = "";
                            }
                            else
                            {
                                stopRobot.NumberLinkedOrder = stopOrder.NumberOrder;
                            }

                        }
                        // NumberLinkedOrder is taken from the matched stop in every case, even
                        // after the rejection reset above.
                        stopRobot.NumberLinkedOrder = stopOrder.NumberOrder;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the close type differs from a pending NewCloseTypeOrder, both are non-Null,
        /// and the mode is neither Demo nor RealTradeWithSecondConnect. It cancels the Active
        /// instrument of the current type whose Kill flag is set. The trailing slot goes for
        /// StopAndStopLimitVersion1 and StopLimitVersion1, the stop slot for the stop-based types,
        /// and the limit slot for TakeProfitLimitOrder and StopLimitAndStopLimit. Cancels are
        /// throttled to one per 30 server seconds and clear ReturnCallBack; the type itself
        /// switches in the re-arm methods.
        /// </summary>
        private void ChangeTypeCloseOrderOrCloseStopOrder(TradesOpen trade, AbstractTerminal term, BaseRobotModel brmModel, CommonFunction commonFunction)
        {
            if (trade.CloseTypeOrder != trade.NewCloseTypeOrder &&
                brmModel.TypeRobot != EnumTradingMode.Demo &&
                brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect &&
                trade.CloseTypeOrder != EnumStopOrders.Null && trade.NewCloseTypeOrder != EnumStopOrders.Null)//если изменено свойство закрытия сделки с лимитированного на стоп или наборот
            {
                #region Стоп заявка

                if (trade.CloseTrallingProfitTradeModel.Kill)
                {
                    if (trade.CloseTypeOrder == EnumStopOrders.StopAndStopLimitVersion1 || trade.CloseTypeOrder == EnumStopOrders.StopLimitVersion1)
                    {
                        #region Обработка кнопки Отменить у всех
                        if (trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                        {
                            if ((trade.CloseTrallingProfitTradeModel.KillDate.Year == 1 || (trade.CloseTrallingProfitTradeModel.KillDate.AddSeconds(30) <= term.TimeServer)))
                            {
                                commonFunction.AddNewPersonalLog(brmModel, term, trade.CloseTrallingProfitTradeModel.KillComment);
                                AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, trade.CloseTrallingProfitTradeModel.Number, trade.CloseTrallingProfitTradeModel.Symbol, trade.CloseTrallingProfitTradeModel.ClassCode, trade.CloseTrallingProfitTradeModel.Id, term, brmModel));
                                trade.CloseTrallingProfitTradeModel.KillDate = term.TimeServer;
                                trade.CloseTrallingProfitTradeModel.ReturnCallBack = false;
                            }
                        }
                        #endregion
                    }
                }

                if (trade.CloseStopOrderTradeModel.Kill)
                {
                    if (trade.CloseTypeOrder == EnumStopOrders.StopLimit || trade.CloseTypeOrder == EnumStopOrders.StopLimitVersion2 || trade.CloseTypeOrder == EnumStopOrders.StopAndTrallinProfit || trade.CloseTypeOrder == EnumStopOrders.TakeProfitLimitAndTakeProfitLimit || trade.CloseTypeOrder == EnumStopOrders.StopAndProfit || trade.CloseTypeOrder == EnumStopOrders.StopLimitAndOrdinaryOrder)
                    {
                        #region Обработка кнопки Отменить у всех
                        if (trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active)
                        {
                            if ((trade.CloseStopOrderTradeModel.KillDate.Year == 1 || (trade.CloseStopOrderTradeModel.KillDate.AddSeconds(30) <= term.TimeServer)))
                            {
                                commonFunction.AddNewPersonalLog(brmModel, term, trade.CloseStopOrderTradeModel.KillComment);
                                AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, trade.CloseStopOrderTradeModel.Number, trade.CloseStopOrderTradeModel.Symbol, trade.CloseStopOrderTradeModel.ClassCode, trade.CloseStopOrderTradeModel.Id, term, brmModel));
                                trade.CloseStopOrderTradeModel.KillDate = term.TimeServer;
                                trade.CloseStopOrderTradeModel.ReturnCallBack = false;
                            }
                        }
                        #endregion
                    }
                }

                if (trade.CloseTradeModel.Kill)
                {
                    if (trade.CloseTypeOrder == EnumStopOrders.TakeProfitLimitOrder || trade.CloseTypeOrder == EnumStopOrders.StopLimitAndStopLimit)
                    {
                        #region Обработка кнопки Отменить у всех
                        if (trade.CloseTradeModel.Status == EnumOrderStatus.Active)
                        {
                            if ((trade.CloseTradeModel.KillDate.Year == 1 || (trade.CloseTradeModel.KillDate.AddSeconds(30) <= term.TimeServer)))
                            {
                                commonFunction.AddNewPersonalLog(brmModel, term, trade.CloseTradeModel.KillComment);
                                AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillOrder(brmModel, AbsTerm, trade.CloseTradeModel));
                                trade.CloseTradeModel.KillDate = term.TimeServer;
                                trade.CloseTradeModel.ReturnCallBack = false;
                            }
                        }
                        #endregion
                    }
                }

                #endregion

            }
        }

        /// <summary>
        /// Trailing-profit version of ChangeStopOrderPrice, keyed on NewPriceActivation instead of
        /// NewPrice. The TrallingProfit transaction is sent in every mode that reaches it, Paper
        /// included.
        /// </summary>
        private void ChangeTrallingStopOrderPrice(TradesOpen trade, ManagmentOrders manOrders, ITrallingProfitTrade trallStopRobot, AbstractTerminal term, BaseRobotModel brmModel, CommonFunction commonFunction)
        {
            if (trallStopRobot.Kill || trallStopRobot.DontOrderInTerminal)
            {
                if (brmModel.TypeRobot != EnumTradingMode.Demo && brmModel.TypeRobot != EnumTradingMode.RealTradeWithSecondConnect)
                {
                    #region Обработка кнопки Отменить у всех
                    if (trallStopRobot.Status == EnumOrderStatus.Active && Math.Abs(trallStopRobot.NewPriceActivation) > CfgBelbeNor.MyEpsilon)
                    {
                        if (trallStopRobot.KillDate.Year == 1 || (trallStopRobot.KillDate.AddSeconds(30) <= term.TimeServer))
                        {
                            commonFunction.AddNewPersonalLog(brmModel, term, trallStopRobot.KillComment);
                            AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, trallStopRobot.Number, trallStopRobot.Symbol, trallStopRobot.ClassCode, trallStopRobot.Id, term, brmModel));
                            trallStopRobot.KillDate = term.TimeServer;
                        }
                    }

                    if (trallStopRobot.Status == EnumOrderStatus.Cancel && trallStopRobot.Kill)
                    {
                        if ((brmModel.TypeRobot == EnumTradingMode.Real && !trade.IsPretradeEmulationDeal)
                             ||
                             brmModel.TypeRobot == EnumTradingMode.Paper)
                        {
                            if (trallStopRobot.NewQuantity > 0 && trallStopRobot.NewPriceActivation > 0)
                            {
                                trallStopRobot.Date = AbsTerm.TimeServer;
                                trallStopRobot.Status = EnumOrderStatus.Active;
                                trallStopRobot.StatusResult = EnumOrderStatus.None;
                                trallStopRobot.DontOrderInTerminal = false;
                                trallStopRobot.PriceActivation = trallStopRobot.NewPriceActivation;

                                trallStopRobot.Quantity = trallStopRobot.NewQuantity;

                                // Balance is compared with MyEpsilon here rather than with exact
                                // zero, so a tiny leftover fill still lets Bar move to NewBar.
                                if (Math.Abs(trallStopRobot.Balance) < CfgBelbeNor.MyEpsilon)
                                {
                                    trallStopRobot.Bar = trallStopRobot.NewBar;
                                }

                                trallStopRobot.RefOnStopOrder = null;
                                trallStopRobot.Id = AbsTerm.PreTransactionOrder(commonFunction.GetParamOfTranscationModelTrallingStop(brmModel, manOrders, trallStopRobot, EnumTypeTransaction.TrallingProfit, false, false, trade.ClientCode, trade.Account));
                                commonFunction.AddNewPersonalLog(brmModel, term, "Выставление нового треллинг-профит. Id= " + trallStopRobot.Id);

                                if (trade.NewCloseTypeOrder != EnumStopOrders.Null)
                                {
                                    trade.CloseTypeOrder = trade.NewCloseTypeOrder;
                                    trade.NewCloseTypeOrder = EnumStopOrders.Null;
                                }

                                trallStopRobot.NewPriceActivation = 0;
                                trallStopRobot.NewQuantity = 0;
                                trallStopRobot.NewBar = 0;
                                trallStopRobot.Number = "";
                                trallStopRobot.KillDate = new DateTime();
                                trallStopRobot.ReturnCallBack = false;
                            }
                        }

                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Trailing counterpart of NotSendTransaction, with the same triggers and the same comment
        /// layering.
        /// </summary>
        private void NotSendTransactionTrallingStop(BaseRobotModel brmodel, ITrallingProfitTrade trallStopRobot)
        {
            if (trallStopRobot.Status != EnumOrderStatus.None)
            {
                if (RemoveOrderFromTradeListOnDifDateServerAndOrder(trallStopRobot) ||
                    (RemoveOrderFromTradeList(trallStopRobot.Date, trallStopRobot.DateLocal, trallStopRobot.Status, trallStopRobot.Symbol, trallStopRobot.ReturnCallBack, brmodel) && (AbsTerm.GetType() != typeof(Quik.QuikClass)
                    ||
                    (AbsTerm.GetType() == typeof(Quik.QuikClass) && trallStopRobot.ReturnCallBack))) ||
                    (trallStopRobot.Status == EnumOrderStatus.Cancel && trallStopRobot.RefOnStopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel) ||
                    (trallStopRobot.Status == EnumOrderStatus.Cancel && trallStopRobot.StatusResult == EnumOrderStatus.Cancel))
                {
                    trallStopRobot.KillComment = "Номер треллинг-заявки №" + trallStopRobot.Number + " Id=" + trallStopRobot.Id +
                                 " Причина: не прошла в систему, статус не изменился. Время выставления заявки " + trallStopRobot.Date + " Статус: " + trallStopRobot.Status;
                    if (trallStopRobot.Date.Year == 1)
                    {

                        if (trallStopRobot.DateLocal.AddSeconds(30) <= DateTime.Now)
                        {
                            trallStopRobot.KillComment = "Номер треллинг-заявки №" + trallStopRobot.Number + " Id=" + trallStopRobot.Id +
                                         " Причина: не прошла в систему, статус не изменился. Локальное время выставления заявки " + trallStopRobot.DateLocal + " Статус: " + trallStopRobot.Status;
                        }
                    }

                    if ((trallStopRobot.Status == EnumOrderStatus.Cancel && trallStopRobot.StatusResult == EnumOrderStatus.Cancel))
                    {
                        trallStopRobot.KillComment = "Номер треллинг-заявки №" + trallStopRobot.Number + " Id=" + trallStopRobot.Id +
                                 " Причина: статус заявки: снята.";
                    }

                    if (RemoveOrderFromTradeListOnDifDateServerAndOrder(trallStopRobot))
                    {
                        trallStopRobot.KillComment = "Номер стоп-заявки №" + trallStopRobot.Number + " Id=" + trallStopRobot.Id +
                                 " Причина: треллинг-заявка была снята биржей по окончанию сессии";
                    }

                    trallStopRobot.DontOrderInTerminal = true;
                }
            }
        }

        /// <summary>
        /// Same day-change test as the stop overload, applied to trailing slots.
        /// </summary>
        private bool RemoveOrderFromTradeListOnDifDateServerAndOrder(ITrallingProfitTrade stop)
        {
            if ((stop.Date.Date != AbsTerm.TimeServer.Date && stop.Status != EnumOrderStatus.None && stop.RefOnStopOrder == null
                 && stop.Status != EnumOrderStatus.Performed)
                 ||
                 (stop.Date.Date != AbsTerm.TimeServer.Date && stop.Status == EnumOrderStatus.Active && (stop.RefOnStopOrder == null || (stop.RefOnStopOrder is StopOrderModel
                 && (stop.RefOnStopOrder as StopOrderModel).IsStopOrderRefDel == true)))
                 )
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Trailing counterpart of SetParamOrderstops. The reference is used whenever it is not a
        /// deleted StopOrderModel, with no LastCheckRefOnStopOrder condition, and the search path
        /// does not stamp that field.
        /// </summary>
        private void SetParamOrderTrallingStop(ITrallingProfitTrade trallStopRobot, IEnumerable<IStop> stopLimitMassiv)
        {
            if (trallStopRobot.Status != EnumOrderStatus.None)
            {
                if (trallStopRobot.RefOnStopOrder != null)
                {
                    if (!string.IsNullOrWhiteSpace(trallStopRobot.Number) || trallStopRobot.RefOnStopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel)
                    {
                        if (!(trallStopRobot.RefOnStopOrder is StopOrderModel && (trallStopRobot.RefOnStopOrder as StopOrderModel).IsStopOrderRefDel == true))
                        {
                            trallStopRobot.Status = trallStopRobot.RefOnStopOrder.Status;
                            trallStopRobot.StatusResult = trallStopRobot.RefOnStopOrder.Result;
                            trallStopRobot.NumberLinkedOrder = trallStopRobot.RefOnStopOrder.NumberOrder;
                            if (trallStopRobot.StatusResult == EnumOrderStatus.Rejected)
                            {
                                if (string.IsNullOrWhiteSpace(trallStopRobot.RefOnStopOrder.NumberOrder))
                                {
                                    trallStopRobot.Status = EnumOrderStatus.None;
                                    trallStopRobot.SignalName = null;
                                }
                                else
                                {
                                    trallStopRobot.NumberLinkedOrder = trallStopRobot.RefOnStopOrder.NumberOrder;
                                }
                            }
                            else
                            {
                                trallStopRobot.NumberLinkedOrder = trallStopRobot.RefOnStopOrder.NumberOrder;
                            }
                            return;
                        }
                    }
                }

                foreach (IStop stopOrder in stopLimitMassiv)
                {
                    if ((stopOrder.Id == trallStopRobot.Id &&
                        !string.IsNullOrWhiteSpace(trallStopRobot.Id) && trallStopRobot.Id != "0")
                        ||
                        (stopOrder.Number == trallStopRobot.Number &&
                        !string.IsNullOrWhiteSpace(trallStopRobot.Number)
                        ||
                        (stopOrder.Id == trallStopRobot.Id && stopOrder is TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel)))
                    {
                        trallStopRobot.Number = stopOrder.Number;
                        trallStopRobot.Status = stopOrder.Status;
                        trallStopRobot.StatusResult = stopOrder.Result;
                        trallStopRobot.RefOnStopOrder = stopOrder;

                        if (trallStopRobot.StatusResult == EnumOrderStatus.Rejected)
                        {
                            // A rejection without a linked number sets status None and clears the
                            // signal name but, unlike the stop variant, keeps the reference and
                            // the number.
                            if (string.IsNullOrWhiteSpace(stopOrder.NumberOrder))
                            {
                                trallStopRobot.Status = EnumOrderStatus.None;
                                trallStopRobot.SignalName = null;
                            }
                            else
                            {
                                trallStopRobot.NumberLinkedOrder = stopOrder.NumberOrder;
                            }

                        }
                        trallStopRobot.NumberLinkedOrder = stopOrder.NumberOrder;
                        return;
                    }
                }
            }
        }
    }
}
