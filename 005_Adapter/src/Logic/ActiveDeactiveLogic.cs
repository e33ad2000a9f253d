/*
 * Decides whether pending physical orders may be placed, based on how far the last traded price
 * sits from the order price, and withdraws resting orders once the price has moved too far away.
 * ExecuteOpenAcitve and ExecuteCloseAcitve are pure checks. They read the robot's open or close
 * management settings, the command type in inner and finInfo.Security.LastPrice, and return false
 * only when an enabled activation distance has not yet been reached. ExecuteDeacitve acts instead:
 * it walks the robot's TradeList and passes qualifying active orders to CommonFunction.KillOrder.
 * Each step runs only when the relevant settings are physical orders of TypePhysicalOrder.
 */
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using static ScriptSolution.Config.Cfg;


namespace Adapter.Logic
{
    internal class ActiveDeactiveLogic
    {
        private AbstractTerminal _absTerm;
        /// <summary>
        /// Helper set by the constructor. ExecuteDeacitve sends each order it withdraws through its
        /// KillOrder, together with the trade item and a reason text.
        /// </summary>
        private CommonFunction _commonFunc;

        public ActiveDeactiveLogic(AbstractTerminal abstractTerminal, CommonFunction commonFunc)
        {
            _absTerm = abstractTerminal;
            this._commonFunc = commonFunc;
        }

        /// <summary> Метод проверки достижения условий активации </summary>
        public bool ExecuteOpenAcitve(BaseRobotModel brModel, InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {
            // When the open settings are not physical orders of TypePhysicalOrder, no test runs
            // and the method returns true, so the caller treats the command as allowed.
            if (brModel.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder && brModel.OrderOpenCloseType.OpenManagmentOrders.OrderType == BelbeNor.EnumTypeOrder.TypePhysicalOrder)
            {
                var openMo = brModel.OrderOpenCloseType.OpenManagmentOrders;
                // A block runs only when its flag is on and its distance is positive; a distance
                // of zero or less disables it. Buy limit example: OrderPrice 100, distance 5,
                // LastPrice 106 gives 105 < 106, so the result is false. A LastPrice of 105 or
                // lower passes. The comparison is strict, so a price exactly at the edge counts as
                // reached.
                if (openMo.IsLimitActivation && openMo.LimitValueActivation > 0)
                {
                    //Условия активации выполняется?
                    if (EnumTypeCommand.BuyMarketForBuyLimitOrder == inner.TypeCommand &&
                        inner.OrderPrice + openMo.LimitValueActivation < finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                    // Sell limit mirrors the buy case: OrderPrice 100, distance 5, LastPrice 94
                    // gives 95 > 94, so the result is false. A LastPrice of 95 or higher passes.
                    if (EnumTypeCommand.SellMarketForSellLimitOrder == inner.TypeCommand &&
                        inner.OrderPrice - openMo.LimitValueActivation > finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                }
                if (openMo.IsStopLimitActivation && openMo.StopLimitValueActivation > 0)
                {
                    // Buy stop uses the opposite direction to buy limit: OrderPrice 100, distance
                    // 5, LastPrice 94 gives 95 > 94, so the result is false. The last price must
                    // rise to 95 or above.
                    if (EnumTypeCommand.BuyStopForBuyMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice - openMo.StopLimitValueActivation > finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                    // Sell stop: OrderPrice 100, distance 5, LastPrice 106 gives 105 < 106, so the
                    // result is false. The last price must fall to 105 or below.
                    if (EnumTypeCommand.SellStopForSellMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice + openMo.StopLimitValueActivation < finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                }
                if (openMo.IsTrellingActivation && openMo.TrellingValueActivation > 0)
                {
                    // Trailing buy uses the same inequality as the buy limit, and trailing sell
                    // below uses the same one as the sell limit.
                    if (EnumTypeCommand.BuyTrellForBuyMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice + openMo.TrellingValueActivation < finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                    if (EnumTypeCommand.SellTrellForSellMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice - openMo.TrellingValueActivation > finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                }
            }

            // Reached when no enabled block rejected the command. This includes command types that
            // none of the tests above name.
            return true;
        }
        /// <summary> Метод проверки достижения условий активации для закрытия позиции. </summary>
        public bool ExecuteCloseAcitve(BaseRobotModel brModel, InnerClassForTranslateParam inner, FinInfoInstrument finInfo)
        {
            // Same structure as ExecuteOpenAcitve, but it reads the close settings, and for each
            // order kind the buy and sell inequalities are swapped compared with the open checks.
            // For example, a buy close limit uses the test that the sell open limit uses.
            if (brModel.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder && brModel.OrderOpenCloseType.CloseManagmentOrders.OrderType == BelbeNor.EnumTypeOrder.TypePhysicalOrder)
            {
                var closeMo = brModel.OrderOpenCloseType.CloseManagmentOrders;
                if (closeMo.IsLimitActivation && closeMo.LimitValueActivation > 0)
                {
                    // Buy close limit: OrderPrice 100, distance 5, LastPrice 94 gives 95 > 94, so
                    // the result is false.
                    if (EnumTypeCommand.BuyMarketForCloseLimitOrder == inner.TypeCommand &&
                        inner.OrderPrice - closeMo.LimitValueActivation > finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                    if (EnumTypeCommand.SellMarketForCloseLimitOrder == inner.TypeCommand &&
                        inner.OrderPrice + closeMo.LimitValueActivation < finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                }
                if (closeMo.IsStopLimitActivation && closeMo.StopLimitValueActivation > 0)
                {
                    // Buy close stop: OrderPrice 100, distance 5, LastPrice 106 gives 105 < 106,
                    // so the result is false.
                    if (EnumTypeCommand.BuyStopForCloseMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice + closeMo.StopLimitValueActivation < finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                    if (EnumTypeCommand.SellStopForCloseMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice - closeMo.StopLimitValueActivation > finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                }
                if (closeMo.IsTrellingActivation && closeMo.TrellingValueActivation > 0)
                {
                    if (EnumTypeCommand.BuyTrellForCloseMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice - closeMo.TrellingValueActivation > finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                    if (EnumTypeCommand.SellTrellForCloseMarketOrder == inner.TypeCommand &&
                        inner.OrderPrice + closeMo.TrellingValueActivation < finInfo.Security.LastPrice) //цена в терминале не достигла цены для выставления лимитной заявки
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Метод для деактивации отложенных лимитных заявок, в случаях когда 
        /// цена в терминале отклонилась от цены выставления более чем на величину снятия(деактивации).
        /// </summary>
        public void ExecuteDeacitve(BaseRobotModel brmModel)
        {
            var omOpen = brmModel.OrderOpenCloseType.OpenManagmentOrders;
            var omClose = brmModel.OrderOpenCloseType.CloseManagmentOrders;

            // Outer guard. The loop runs only if the open or the close side is physical
            // TypePhysicalOrder with at least one deactivation flag set; otherwise the method
            // returns without touching any order.
            if ((omOpen.IsPhysicalOrder && omOpen.OrderType == BelbeNor.EnumTypeOrder.TypePhysicalOrder
                  && (omOpen.IsLimitDeactivation || omOpen.IsStopLimitDeactivation || omOpen.IsTrellingDeactivation)) ||
                (omClose.IsPhysicalOrder && omClose.OrderType == BelbeNor.EnumTypeOrder.TypePhysicalOrder
                  && (omClose.IsLimitDeactivation || omClose.IsStopLimitDeactivation || omClose.IsTrellingDeactivation))
                )
            {
                foreach (var item in brmModel.TradeList)
                {
                    // Trades without FinInfo are skipped, because the last price is read from it.
                    if (item.FinInfo != null)
                    {
                        if (omOpen.IsPhysicalOrder && omOpen.OrderType == BelbeNor.EnumTypeOrder.TypePhysicalOrder && omOpen.IsLimitDeactivation && omOpen.LimitValueDeactivation > 0)
                        {
                            // Only orders whose Status is Active are considered. Buy example:
                            // SignalPrice 100, distance 5, LastPrice 105 gives 105 <= 105, so the
                            // order is withdrawn. These tests are inclusive, unlike the strict
                            // activation tests, so a price exactly at the distance already
                            // triggers removal.
                            if (item.OpenTradeModel.Status == BelbeNor.EnumOrderStatus.Active && item.OpenTradeModel.Operation == BelbeNor.EnumOperation.Buy &&
                            item.OpenTradeModel.SignalPrice + omOpen.LimitValueDeactivation <= item.FinInfo.Security.LastPrice) //отзываем заявку из-за деактивации
                            {
                                _commonFunc.KillOrder(brmModel, item.OpenTradeModel, "Снятие отложенной заявки на открытие лонг, т.к. текущая цена отклонилась более чем на величину снятия(деактивации)", item);
                            }
                            // Sell example: SignalPrice 100, distance 5; the order is withdrawn
                            // once LastPrice is 95 or lower.
                            if (item.OpenTradeModel.Status == BelbeNor.EnumOrderStatus.Active && item.OpenTradeModel.Operation == BelbeNor.EnumOperation.Sell &&
                                item.OpenTradeModel.SignalPrice - omOpen.LimitValueDeactivation >= item.FinInfo.Security.LastPrice)
                            {
                                _commonFunc.KillOrder(brmModel, item.OpenTradeModel, "Снятие отложенной заявки на открытие шорт, т.к. текущая цена отклонилась более чем на величину снятия(деактивации)", item);
                            }
                        }
                        if (omClose.IsPhysicalOrder && omClose.OrderType == BelbeNor.EnumTypeOrder.TypePhysicalOrder)
                        {
                            if (omClose.IsLimitDeactivation && omClose.LimitValueDeactivation > 0)
                            {
                                // Applies only to items whose CloseTypeOrder is NotUse. A sell
                                // close with SignalPrice 100 and distance 5 is withdrawn once
                                // LastPrice falls to 95 or below.
                                if (item.CloseTypeOrder == BelbeNor.EnumStopOrders.NotUse && item.CloseTradeModel.Operation == BelbeNor.EnumOperation.Sell && item.CloseTradeModel.Status == BelbeNor.EnumOrderStatus.Active &&
                                    item.CloseTradeModel.SignalPrice - omClose.LimitValueDeactivation >= item.FinInfo.Security.LastPrice)  //отзываем заявку из-за деактивации
                                {
                                    _commonFunc.KillOrder(brmModel, item.CloseTradeModel, "Снятие отложенной заявки на закрытие лонг, т.к. текущая цена отклонилась более чем на величину снятия(деактивации)", item);
                                }
                                // A buy close is withdrawn once LastPrice rises to SignalPrice
                                // plus the distance or higher, e.g. 105 for 100 and 5.
                                if (item.CloseTypeOrder == BelbeNor.EnumStopOrders.NotUse && item.CloseTradeModel.Operation == BelbeNor.EnumOperation.Buy && item.CloseTradeModel.Status == BelbeNor.EnumOrderStatus.Active &&
                                    item.CloseTradeModel.SignalPrice + omClose.LimitValueDeactivation <= item.FinInfo.Security.LastPrice)
                                {
                                    _commonFunc.KillOrder(brmModel, item.CloseTradeModel, "Снятие отложенной заявки на закрытие шорт, т.к. текущая цена отклонилась более чем на величину снятия(деактивации)", item);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
