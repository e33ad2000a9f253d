/*
 * Runs a copy-trading script that is called repeatedly through Execute. The first call only
 * records how many deals and orders the tables already hold, so earlier entries are never copied.
 * Each later call does four things in order: it refreshes every sub-account's money limit and
 * position display, merges the master client code's new deals from the last 15 seconds, and
 * recomputes synchronization targets in CheckSynchPosition. It then acts according to
 * Brm.TypeCopying: it mirrors the merged deals, or sends the synchronization orders computed
 * earlier, or re-sends new master orders to every running follower. Sub-account slot 0 supplies
 * the instrument list and securities, slot 1 supplies the target percentages and must hold a
 * nonzero balance, and slots 2 and up are followers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptSolution;
using ScriptSolution.Config;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.CopyTradingModels;
using ScriptSolution.Model.Interfaces;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using static BelbeNor.Config.CfgBelbeNor;

namespace ModulSolution.Robots
{



    public class CopyTradingLogic : Script
    {

        class OrdersActive
        {
            public IOrders ActiveOrderMaster { get; set; }
            public IPosition OrdersSubAccount { get; set; }
        }
        /// <summary>
        /// Cursor into AllTables.Deals, where entries before it are already consumed. It moves past
        /// every deal it examines, including skipped ones, so each deal is seen once.
        /// </summary>
        private int _lastDealIndex;
        /// <summary>
        /// Cursor into AllTables.Orders with the same meaning as _lastDealIndex. It is advanced
        /// only in Duplication mode.
        /// </summary>
        private int _lastOrderIndex;
        /// <summary>
        /// Stays false until the first Execute call has snapshotted the table sizes.
        /// </summary>
        private bool _start;
        private List<OrdersActive> _activeOrders = new List<OrdersActive>();

        public override void Execute()
        {
            // The first pass only sets the cursors to the current table ends and returns without
            // trading.
            if (!_start)
            {
                _lastDealIndex = AllTables.Deals.Count;
                _lastOrderIndex = AllTables.Orders.Count;
                AddLogRobot("Начало работы. Количество сделок в таблице сделок " + AllTables.Deals.Count);
                AddLogRobot("Начало работы. Количество заявок в таблице заявок " + AllTables.Orders.Count);
                _start = true;
                return;
            }

            // If the table shrank, the cursor is clamped back to its end. For example, with the
            // cursor at 50 and the table reloaded with 10 rows, rows 10 to 49 would otherwise
            // never be read.
            if (_lastDealIndex > AllTables.Deals.Count)
            {
                _lastDealIndex = AllTables.Deals.Count;
            }
            if (_lastOrderIndex > AllTables.Orders.Count)
            {
                _lastOrderIndex = AllTables.Orders.Count;
            }
            // Every sub-account is refreshed on each pass. The row whose Account is "Инструменты"
            // receives the symbol list instead of money and positions.
            for (int i = Brm.SubAccounts.Count - 1; i >= 0; i--)
            {
                var item = Brm.SubAccounts[i];
                if ((item.Account ?? "") == "Инструменты")
                {
                    SetSymbol(item);
                    continue;
                }
                // The master row is recognised by its name together with Brm's account and client
                // code, and it takes its limit from IsMasterMoneyLimit.
                if (item.Name == "Мастер" && item.Account == Brm.Account && item.ClientCode == Brm.ClientCode)
                {
                    IMoneyLimit a1 = AllTables.MoneyLimits.Where(IsMasterMoneyLimit).FirstOrDefault();
                    item.MoneyLimit = a1;
                }
                else
                {
                    // A follower takes the first limit for its client code that has a positive
                    // balance and either its own account or an empty Account. If none exists it
                    // gets null, which later shows "Нет баланса" and makes CheckSynchPosition skip
                    // it.
                    IMoneyLimit a1 = AllTables.MoneyLimits.Where(a => a.ClientCode == item.ClientCode && a.Balance > 0 && ((a.Currency == "USDT" && a.Account == item.Account) || (a.Account == item.Account) || (String.IsNullOrEmpty(a.Account)))).FirstOrDefault();
                    item.MoneyLimit = a1;
                }
                SetPosition(item);
            }

            var dealList = new List<Deal>();
            for (int i = _lastDealIndex; i < AllTables.Deals.Count; i++)
            {
                var item = AllTables.Deals[i];

                // A year of 1 means ServerTime still holds the default DateTime, so every deal is
                // consumed without copying. Otherwise, deals 15 seconds or older are dropped. For
                // example, with server time 10:00:20, a deal at 10:00:04 gives 10:00:19, which is
                // not later than 10:00:20, so it is skipped.
                if (Service.ServerTime.Year > 1)
                {
                    if (item.DateTrade.AddSeconds(15) <= Service.ServerTime)
                    {
                        _lastDealIndex = i + 1;
                        continue;
                    }
                }
                else
                {
                    _lastDealIndex = i + 1;
                    continue;
                }

                // Only deals of the master client code are copied.
                if (Brm.ClientCode != item.ClientCode)
                {
                    _lastDealIndex = i + 1;
                    continue;
                }

                // Consecutive fills with the same Symbol and DateTrade are merged into one Deal
                // whose quantities are summed; for example, fills of 3 and 2 become a single deal
                // of 5. Operation is not compared, and Price is not carried into the new Deal.
                if (dealList.Count == 0)
                {
                    dealList.Add(new Deal() { Account = item.Account, ClientCode = item.ClientCode, ClassCode = item.ClassCode, Operation = item.Operation, Quantity = item.Quantity, Symbol = item.Symbol, DateTrade = item.DateTrade });
                }
                else if (dealList[dealList.Count - 1].Symbol == item.Symbol && dealList[dealList.Count - 1].DateTrade == item.DateTrade)
                {
                    dealList[dealList.Count - 1].Quantity += item.Quantity;
                }
                else
                {
                    dealList.Add(new Deal() { Account = item.Account, ClientCode = item.ClientCode, ClassCode = item.ClassCode, Operation = item.Operation, Quantity = item.Quantity, Symbol = item.Symbol, DateTrade = item.DateTrade });
                }
                _lastDealIndex = i + 1;
            }

            // This runs before the balance check below, so targets and display texts are refreshed
            // even on passes that send nothing.
            CheckSynchPosition();

            // Nothing is sent while slot 1 has no limit or a zero balance. The deals collected
            // above are lost because their cursor has already moved, while the order cursor stays
            // put.
            if (Brm.SubAccounts[1].MoneyLimit == null || Math.Abs(Brm.SubAccounts[1].MoneyLimit.Balance) < 0.0000000001)
            {
                return;
            }
            /////обработка копирования
            if (Brm.TypeCopying == Cfg.TypeCopy.Copying || Brm.TypeCopying == Cfg.TypeCopy.CopyAndSynchronization)
            {
                // Followers are visited from the last slot down to slot 2. Stopped accounts and
                // any row named "Мастер" are skipped, and each merged deal goes to each remaining
                // follower.
                for (var i = Brm.SubAccounts.Count - 1; i >= 2; i--)
                {
                    SubAccountModel acc = Brm.SubAccounts[i];
                    if (!acc.IsRun)
                    {
                        continue;
                    }
                    if (acc.Name == "Мастер")
                    {
                        continue;
                    }
                    for (int m = 0; m < dealList.Count; m++)
                    {
                        GetParamCopy(acc, dealList[m]);
                    }
                }
            }
            ////обработка синхронизации
            if (Brm.TypeCopying == Cfg.TypeCopy.Synchronization || Brm.TypeCopying == Cfg.TypeCopy.CopyAndSynchronization)
            {
                // Sends the buy or sell orders whose quantities CheckSynchPosition prepared
                // earlier in this pass.
                for (var i = Brm.SubAccounts.Count - 1; i >= 2; i--)
                {
                    SubAccountModel acc = Brm.SubAccounts[i];
                    if (!acc.IsRun)
                    {
                        continue;
                    }
                    if (acc.Name == "Мастер")
                    {
                        continue;
                    }
                    SetParamSynchronization(acc);
                }
            }

            // A master order is replicated only if it matches Brm's account and client code and is
            // younger than 15 seconds. The cursor then moves past it, so each order is duplicated
            // at most once.
            if (Brm.TypeCopying == Cfg.TypeCopy.Duplication)
            {
                for (int i = _lastOrderIndex; i < AllTables.Orders.Count; i++)
                {
                    IOrders order = AllTables.Orders[i];
                    if (order.Account != Brm.Account)
                    {
                        _lastOrderIndex = i + 1;
                        continue;
                    }
                    if (order.ClientCode != Brm.ClientCode)
                    {
                        _lastOrderIndex = i + 1;
                        continue;
                    }
                    if (Service.ServerTime.Year > 1)
                    {
                        if (order.Time.AddSeconds(15) <= Service.ServerTime)
                        {
                            _lastOrderIndex = i + 1;
                            continue;
                        }
                    }
                    else
                    {
                        _lastOrderIndex = i + 1;
                        continue;
                    }

                    for (var j = Brm.SubAccounts.Count - 1; j >= 2; j--)
                    {
                        SubAccountModel acc = Brm.SubAccounts[j];
                        if (!acc.IsRun)
                        {
                            continue;
                        }
                        if (acc.Name == "Мастер")
                        {
                            continue;
                        }

                        GetParamDuplication(acc, order);
                    }
                    _lastOrderIndex = i + 1;
                }
            }
        }

        private void GetParamDuplication(SubAccountModel acc, IOrders order)
        {
            // Replicates one master order on a follower as a limit order at the master's price.
            // When the order price is zero, the security's LastPrice is used both for sizing and
            // as the limit price. Operations other than Buy and Sell send nothing, and in
            // monitoring mode only the log line is written.
            string symbol = order.Symbol;
            string classCode = order.ClassCode;
            ISecurity secMaster = GetSecurity(symbol, classCode);

            EnumOperation operation = order.Operation;
            var priceDeal = order.Price;
            if (Math.Abs(order.Price) < double.Epsilon)
            {
                priceDeal = secMaster.LastPrice;
            }
            double volume = GetVolume(acc, symbol, classCode, priceDeal, order.Quantity);

            AddLogRobot("Дублирование заявки по " + order.Symbol + " объемом " + order.Quantity + " на счет " + acc.ClientCode + " (" + acc.Account + ") объемом = " + volume + " при коэффициенте = " + acc.KoefDeposit);

            if (!Brm.IsMonitoring)
            {
                if (operation == EnumOperation.Buy)
                {
                    SendOrder(new SimpleOrderModel() { Account = acc.Account, ClientCode = acc.ClientCode, IsBuy = true, Symbol = symbol, OrderPrice = priceDeal, ClassCode = classCode, Qty = volume, TypeOrders = EnumTypeOrders.Limit, IsMarket = false, UserParam = GetCommentDuplication(order) });
                }
                if (operation == EnumOperation.Sell)
                {
                    SendOrder(new SimpleOrderModel() { Account = acc.Account, ClientCode = acc.ClientCode, IsBuy = false, Symbol = symbol, OrderPrice = priceDeal, ClassCode = classCode, Qty = volume, TypeOrders = EnumTypeOrders.Limit, IsMarket = false, UserParam = GetCommentDuplication(order) });
                }
            }
        }

        /// <summary>
        /// Проверка по причине изменений в настройках синхронизации
        /// </summary>
        private void CheckSynchPosition()
        {
            // The outer catch ends the whole pass with a log line, for example when slot 1 has
            // fewer positions than slot 0. The inner catch silently skips a single follower
            // position.
            try
            {
                // Index j names the same instrument in every sub-account. Slot 0 supplies the
                // symbol and security, and slot 1 (posSub) supplies the target percent of deposit.
                for (int j = 0; j < Brm.SubAccounts[0].Positions.Count; j++)
                {
                    var pos = Brm.SubAccounts[0].Positions[j];
                    var posSub = Brm.SubAccounts[1].Positions[j];
                    for (var i = Brm.SubAccounts.Count - 1; i >= 2; i--)
                    {
                        try
                        {
                            SubAccountModel acc = Brm.SubAccounts[i];
                            SubAccountPosition accPos = Brm.SubAccounts[i].Positions[j];
                            // When a position is reported in lots, Balance times the lot size
                            // gives units; otherwise the multiplier stays 1.
                            var positionLot = 1;
                            if (accPos.Postion != null && accPos.Postion.PosLot == EnumPosLot.Lot)
                            {
                                positionLot = (int)Brm.SubAccounts[0].Positions[j].SecuritySymbol.LotSize;
                            }

                            if (String.IsNullOrEmpty(pos.PosVisible))
                            {
                                continue;
                            }
                            if (pos.SecuritySymbol == null)
                            {
                                continue;
                            }
                            if (acc.MoneyLimit == null)
                            {
                                continue;
                            }
                            // With no current position, the target in units is balance ×
                            // KoefDeposit / 100 × target percent / last price, rounded to
                            // LotSizeAccuracy digits. For example, 10000 × 1 / 100 × 20 / 50 gives
                            // 40.
                            if (accPos.Postion == null)
                            {
                                var syn = Math.Round(acc.MoneyLimit.Balance * acc.KoefDeposit / 100 * posSub.PercentFromDeposit / pos.SecuritySymbol.LastPrice, pos.SecuritySymbol.LotSizeAccuracy);
                                // Whenever the target changes, LastTimeSynch moves TimeoutSynch
                                // seconds ahead. SetParamSynchronization therefore acts only after
                                // the target has stayed unchanged for that long.
                                if (Math.Abs(accPos.QtySynch - syn) > 0.0000000001)
                                {
                                    accPos.LastTimeSynch = DateTime.Now.AddSeconds(Brm.TimeoutSynch);
                                }
                                accPos.QtySynch = syn;
                                // Lots are units divided by LotSize, with the sign dropped; for
                                // example, 40 units with a lot of 10 give 4 lots. The direction of
                                // the trade remains in QtySynch.
                                if (Brm.SubAccounts[0].Positions[j].SecuritySymbol.LotSize > 1)
                                {
                                    accPos.QtySynchLots = Math.Round(Math.Abs(syn / Brm.SubAccounts[0].Positions[j].SecuritySymbol.LotSize), Brm.SubAccounts[0].Positions[j].SecuritySymbol.LotSizeAccuracy);
                                }
                                else
                                {
                                    accPos.QtySynchLots = Math.Abs(syn);
                                }
                                accPos.PosVisible = (0).ToString() + " (" + (0).ToString() + "%)" + (accPos.QtySynch > 0 ? "  +" + accPos.QtySynch : "  " + accPos.QtySynch);
                                continue;
                            }
                            // When the follower's percent differs from the master's, the signed
                            // difference is the target in units minus the current holding in
                            // units.
                            if (accPos.PercentFromDeposit != posSub.PercentFromDeposit)
                            {
                                var posQty = Math.Round(acc.MoneyLimit.Balance * acc.KoefDeposit / 100 * posSub.PercentFromDeposit / Brm.SubAccounts[0].Positions[j].SecuritySymbol.LastPrice, pos.SecuritySymbol.LotSizeAccuracy);
                                var syn = Math.Round(posQty - accPos.Postion.Balance * positionLot, pos.SecuritySymbol.LotSizeAccuracy);

                                // If the target quantity would land further from the master's
                                // percent than the current holding already is, nothing is
                                // synchronized. For example, with a master at 20%, a holding at
                                // 19% and a rounded target giving 22%, the gap of 2 exceeds 1, so
                                // the position is kept.
                                if (Math.Abs(Math.Round(posQty * positionLot * Brm.SubAccounts[0].Positions[j].SecuritySymbol.LastPrice / (acc.MoneyLimit.Balance * acc.KoefDeposit) * 100, 2) - posSub.PercentFromDeposit) > Math.Abs(accPos.PercentFromDeposit - posSub.PercentFromDeposit))
                                {
                                    accPos.QtySynch = 0;
                                    accPos.QtySynchLots = 0;
                                    accPos.PosVisible = (accPos.Postion.Balance * positionLot).ToString() + " (" + accPos.PercentFromDeposit.ToString() + "%)";
                                    continue;
                                }
                                if (Math.Abs(accPos.QtySynch - syn) > 0.0000000001)
                                {
                                    accPos.LastTimeSynch = DateTime.Now.AddSeconds(Brm.TimeoutSynch);
                                }
                                accPos.QtySynch = syn;
                                if (Brm.SubAccounts[0].Positions[j].SecuritySymbol.LotSize > 1)
                                {
                                    accPos.QtySynchLots = Math.Round(Math.Abs(syn / Brm.SubAccounts[0].Positions[j].SecuritySymbol.LotSize), pos.SecuritySymbol.LotSizeAccuracy);
                                }
                                else
                                {
                                    accPos.QtySynchLots = Math.Abs(syn);
                                }
                                // Shows the current units and percent, followed by the signed
                                // difference; the difference is left blank when it is practically
                                // zero.
                                accPos.PosVisible = (accPos.Postion.Balance * positionLot).ToString() + " (" + Math.Abs(accPos.PercentFromDeposit) + "%)" + (accPos.QtySynch > 0 ? "  +" + accPos.QtySynch : "  " + (Math.Abs(accPos.QtySynch) > 0.00000001 ? accPos.QtySynch : ""));
                            }
                            else
                            {
                                // When the percents are equal there is nothing to buy or sell.
                                accPos.QtySynch = 0;
                                accPos.QtySynchLots = 0;
                                accPos.PosVisible = (accPos.Postion.Balance * positionLot).ToString() + " (" + accPos.PercentFromDeposit.ToString() + "%)";
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                AddLogRobot("Процесс синхронизации после изменений");
            }
        }

        /// <summary>
        /// Установка позиции
        /// </summary>
        /// <param name="acc"></param>
        private void SetPosition(SubAccountModel acc)
        {
            // A failure, such as a follower with fewer position slots than slot 0, logs a message
            // and leaves the remaining slots unchanged.
            try
            {
                List<IPositionSymbol> pos = GetPosition(acc);
                for (int i = 0; i < Brm.SubAccounts[0].Positions.Count; i++)
                {
                    var hasPosition = false;
                    // Positions are matched to slots by symbol only. Because the loop runs
                    // backward and keeps overwriting, the lowest-index match wins.
                    for (int j = pos.Count - 1; j >= 0; j--)
                    {
                        if (pos[j].Symbol == Brm.SubAccounts[0].Positions[i].Symbol)
                        {
                            acc.Positions[i].Postion = pos[j];
                            hasPosition = true;

                        }
                    }
                    if (hasPosition)
                    {
                        // Status texts take priority in this order: no balance, no security, no
                        // price. Each of them leaves PercentFromDeposit at its previous value.
                        if ((acc.MoneyLimit == null) || (acc.MoneyLimit.Balance < MyEpsilon))
                        {
                            acc.Positions[i].PosVisible = "Нет баланса";
                            continue;
                        }
                        if (Brm.SubAccounts[0].Positions[i].SecuritySymbol == null)
                        {
                            acc.Positions[i].PosVisible = "Нет инф. по активу";
                            continue;
                        }
                        if (Brm.SubAccounts[0].Positions[i].SecuritySymbol.LastPrice < 0.000000001)
                        {
                            acc.Positions[i].PosVisible = "Нет цены по активу";
                            continue;
                        }
                        var positionLot = 1;
                        if (acc.Positions[i].Postion.PosLot == EnumPosLot.Lot)
                        {
                            positionLot = (int)Brm.SubAccounts[0].Positions[i].SecuritySymbol.LotSize;
                        }
                        // The percent of deposit is units × last price / (balance × KoefDeposit) ×
                        // 100, rounded to 2 places. For example, 40 units at 50 with a balance of
                        // 10000 and a coefficient of 1 gives 20.
                        acc.Positions[i].PercentFromDeposit = Math.Round((acc.Positions[i].Postion.Balance * positionLot * (Brm.SubAccounts[0].Positions[i].SecuritySymbol.LastPrice) / (acc.MoneyLimit.Balance * acc.KoefDeposit) * 100), 2);
                        // Here the text is written only for a row sharing Brm's account and client
                        // code; other rows get their text from CheckSynchPosition.
                        if (acc.Account == Brm.Account)
                        {
                            if (acc.ClientCode == Brm.ClientCode)
                            {
                                acc.Positions[i].PosVisible = (acc.Positions[i].Postion.Balance * positionLot).ToString() + " (" + acc.Positions[i].PercentFromDeposit.ToString() + "%)";
                            }
                        }
                    }
                    else
                    {
                        // A cleared Postion makes CheckSynchPosition treat the slot as an empty
                        // holding. "0 (0%)" is shown only where slot 0 lists an instrument for
                        // that slot.
                        acc.Positions[i].Postion = null;
                        if (!String.IsNullOrEmpty(Brm.SubAccounts[0].Positions[i].PosVisible))
                        {
                            acc.Positions[i].PosVisible = "0 (0%)";
                        }
                        else
                        {
                            acc.Positions[i].PosVisible = "";
                        }

                    }
                }
            }
            catch (Exception)
            {
                AddLogRobot("Процесс синхронизации после изменений позиций");
            }
        }

        /// <summary>
        /// Получить позицию
        /// </summary>
        /// <returns></returns>
        private List<IPositionSymbol> GetPosition(SubAccountModel acc)
        {
            // Returns every table position with this sub-account's client code and account,
            // possibly several for one symbol.
            var list = AllTables.Positions.Where(a => a.ClientCode == acc.ClientCode && a.Account == acc.Account).ToList();
            return list;
        }

        /// <summary>
        /// Accepts a positive-balance limit for Brm's client code whose account is Brm's own or
        /// empty.
        /// </summary>
        private bool IsMasterMoneyLimit(IMoneyLimit a) => a.ClientCode == Brm.ClientCode && a.Balance > 0 && (((a.Currency == "USDT" && a.Account == Brm.Account) || (a.Account == Brm.Account) || (String.IsNullOrEmpty(a.Account))));


        /// <summary>
        /// Установка инструментов на аккаунте синхронизации
        /// </summary>
        /// <param name="accSymbols"></param>
        private void SetSymbol(SubAccountModel accSymbols)
        {
            // Collects each distinct symbol held by any pair of account and client code that
            // appears among the sub-accounts.
            var list = new List<string>();
            {
                foreach (var item in AllTables.Positions)
                {
                    var isConfiguredAccount = false;
                    for (int j = Brm.SubAccounts.Count - 1; j >= 0; j--)
                    {
                        if (Brm.SubAccounts[j].Account == item.Account && Brm.SubAccounts[j].ClientCode == item.ClientCode)
                        {
                            isConfiguredAccount = true;
                            break;
                        }
                    }

                    if (isConfiguredAccount)
                    {
                        if (list.Count(a => a == item.Symbol) == 0)
                        {
                            list.Add(item.Symbol);
                        }
                    }
                }
            }
            // The sorted list fills the slots in order. Symbols beyond the number of slots are
            // dropped, and unused slots are blanked.
            list.Sort();
            for (var i = 0; i < accSymbols.Positions.Count; i++)
            {
                if (list.Count > i)
                {
                    accSymbols.Positions[i].PosVisible = list[i];
                    accSymbols.Positions[i].Symbol = list[i];
                    var hasSecurity = false;
                    // The security is matched by symbol only, so the lowest-index match wins; it
                    // stays null when there is no match.
                    for (int j = AllTables.Securuties.Count - 1; j >= 0; j--)
                    {
                        if (accSymbols.Positions[i].Symbol == AllTables.Securuties[j].Symbol)
                        {
                            hasSecurity = true;
                            accSymbols.Positions[i].SecuritySymbol = AllTables.Securuties[j];
                        }
                    }
                    if (!hasSecurity)
                    {
                        accSymbols.Positions[i].SecuritySymbol = null;
                    }
                }
                else
                {
                    accSymbols.Positions[i].SecuritySymbol = null;
                    accSymbols.Positions[i].PosVisible = "";
                    accSymbols.Positions[i].Symbol = "";
                }
            }
        }

        /// <summary>
        /// Установка синхронизации на аккаунте
        /// </summary>
        /// <param name="acc"></param>
        private void SetParamSynchronization(SubAccountModel acc)
        {
            for (int i = acc.Positions.Count - 1; i >= 0; i--)
            {
                SubAccountPosition accPos = acc.Positions[i];
                ISecurity accMasterSecurity = Brm.SubAccounts[0].Positions[i].SecuritySymbol;
                // When a slot's timer has expired, it is pushed 300 seconds ahead before sending,
                // which allows at most one order per slot in that window unless CheckSynchPosition
                // resets the timer. QtySynch sets the direction: positive means buy and negative
                // means sell, for QtySynchLots lots at market. In monitoring mode only the log
                // line is written.
                if (DateTime.Now >= accPos.LastTimeSynch)
                {
                    accPos.LastTimeSynch = DateTime.Now.AddSeconds(300);
                    if ((accPos.QtySynchLots > 0) && (accPos.QtySynch > 0))
                    {

                        var comment = "Синхронизация позиции по счету " + acc.Name + " (" + acc.ClientCode + "): покупка " + accPos.QtySynchLots + " " + accMasterSecurity.Symbol + " (" + accMasterSecurity.ClassCode + ")";
                        if (!Brm.IsMonitoring)
                        {
                            SendOrder(new SimpleOrderModel() { Account = acc.Account, ClientCode = acc.ClientCode, IsBuy = true, Symbol = accMasterSecurity.Symbol, ClassCode = accMasterSecurity.ClassCode, Qty = accPos.QtySynchLots, TypeOrders = EnumTypeOrders.Limit, IsMarket = true, UserParam = comment });
                        }
                        AddLogRobot(comment);
                    }
                    if ((accPos.QtySynchLots > 0) && (accPos.QtySynch < 0))
                    {
                        var comment = "Синхронизация позиции по счету " + acc.Name + " (" + acc.ClientCode + "): продажа " + accPos.QtySynchLots + " " + accMasterSecurity.Symbol + " (" + accMasterSecurity.ClassCode + ")";
                        if (!Brm.IsMonitoring)
                        {
                            SendOrder(new SimpleOrderModel() { Account = acc.Account, ClientCode = acc.ClientCode, IsBuy = false, Symbol = accMasterSecurity.Symbol, ClassCode = accMasterSecurity.ClassCode, Qty = accPos.QtySynchLots, TypeOrders = EnumTypeOrders.Limit, IsMarket = true, UserParam = comment });
                        }
                        AddLogRobot(comment);
                    }

                }
            }
        }

        private void GetParamCopy(SubAccountModel acc, IDeals deal)
        {
            string symbol = deal.Symbol;
            string classCode = deal.ClassCode;
            string symbolAccount = deal.Symbol;
            string classCodeAccount = deal.ClassCode;
            if (symbol == deal.Symbol && deal.ClassCode == classCode)
            {
                // Mirrors a merged master deal on the follower as a market order sized by
                // GetVolume, and tags it with the trade id.
                EnumOperation operation = deal.Operation;

                double volume = GetVolume(acc, deal.Symbol, deal.ClassCode, deal.Price, deal.Quantity);

                AddLogRobot("Копирование сделки по " + deal.Symbol + " объемом " + deal.Quantity + " на счет " + acc.ClientCode + " (" + acc.Account + ") объемом = " + volume + " при коэффициенте = " + acc.KoefDeposit);

                if (!Brm.IsMonitoring)
                {
                    if (operation == EnumOperation.Buy)
                    {
                        SendOrder(new SimpleOrderModel() { Account = acc.Account, ClientCode = acc.ClientCode, IsBuy = true, Symbol = symbolAccount, ClassCode = classCodeAccount, Qty = volume, TypeOrders = EnumTypeOrders.Limit, IsMarket = true, UserParam = GetComment(deal) });
                    }
                    if (operation == EnumOperation.Sell)
                    {
                        SendOrder(new SimpleOrderModel() { Account = acc.Account, ClientCode = acc.ClientCode, IsBuy = false, Symbol = symbolAccount, ClassCode = classCodeAccount, Qty = volume, TypeOrders = EnumTypeOrders.Limit, IsMarket = true, UserParam = GetComment(deal) });
                    }
                }
            }
        }

        /// <summary>
        /// Получить количество
        /// </summary>
        /// <param name="acc"></param>
        /// <param name="symbol"></param>
        /// <param name="classCode"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        private double GetVolume(SubAccountModel acc, string symbol, string classCode, double price, double qty)
        {
            // Scales the master's trade by deposit share. The master notional as a percent of
            // master money is applied to the follower's money, divided by the follower's cost per
            // unit, multiplied by KoefDeposit, and rounded to an integer by Convert.ToInt32, which
            // rounds halves to even. For example, 10 × 100 against 10000 is 10%; 10% of 5000 is
            // 500, divided by 100 is 5, and a coefficient of 2 gives 10.
            ISecurity sec = GetSecurity(symbol, classCode);
            FinInfoInstrument finInfoAcc = new FinInfoInstrument() { Security = sec, Symbol = sec.Symbol, ClassCode = sec.ClassCode };
            var moneyAcc = GetMoney(acc.Account, acc.ClientCode);
            var needCostAcc = GetFullCost(finInfoAcc, price);
            // A zero cost at the given price is recomputed from LastPrice.
            if (symbol != finInfoAcc.Symbol || Math.Abs(needCostAcc) < double.Epsilon)
            {
                needCostAcc = GetFullCost(finInfoAcc, finInfoAcc.Security.LastPrice);
            }

            var moneyMaster = GetMoney(Brm.Account, Brm.ClientCode);
            FinInfoInstrument finInfoMaster = new FinInfoInstrument() { Security = sec, Symbol = sec.Symbol, ClassCode = sec.ClassCode };

            // The lot size is applied to the master quantity only when Brm's client code differs
            // from its account; otherwise the factor is 1.
            var priceMaster = price * qty * GetKoefForQuantity(finInfoMaster, Brm.ClientCode != Brm.Account);
            // A zero price, or one equal to the security's MaxPrice or MinPrice when MaxPrice is
            // set, is replaced by LastPrice.
            if (Math.Abs(price) < double.Epsilon || (finInfoMaster.Security.MaxPrice > 0 && (Math.Abs(finInfoMaster.Security.MaxPrice - price) < double.Epsilon || Math.Abs(finInfoMaster.Security.MinPrice - price) < double.Epsilon)))
            {
                priceMaster = finInfoMaster.Security.LastPrice * qty * GetKoefForQuantity(finInfoMaster, Brm.ClientCode != Brm.Account);
            }

            var percentDepoMaster = priceMaster / moneyMaster * 100;

            var quantity = (moneyAcc / 100) * percentDepoMaster / needCostAcc;

            return Convert.ToInt32(quantity * acc.KoefDeposit);
        }

        private double GetKoefForQuantity(IFinInfoInstrument finInfo, bool isMicex)
        {
            if (isMicex)
            {
                return finInfo.Security.LotSize;
            }
            return 1;
        }

        /// <summary>
        /// Получить деньги на символа
        /// </summary>
        /// <param name="account"></param>
        /// <param name="clientCode"></param>
        /// <returns></returns>
        double GetMoney(string account, string clientCode)
        {
            // Returns the first limit in table order that matches both account and client code, or
            // any USDT limit of the client code, and 0 when there is none.
            for (int i = 0; i < AllTables.MoneyLimits.Count; i++)
            {
                if ((AllTables.MoneyLimits[i].Account == account && AllTables.MoneyLimits[i].ClientCode == clientCode) || (AllTables.MoneyLimits[i].Currency == "USDT" && AllTables.MoneyLimits[i].ClientCode == clientCode))
                {
                    return AllTables.MoneyLimits[i].Balance;
                }
            }
            return 0;
        }

        /// <summary>
        /// Получить инструмент
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="classcode"></param>
        /// <returns></returns>
        private ISecurity GetSecurity(string symbol, string classcode)
        {
            // Returns the first exact match on symbol and class code, or null.
            for (int i = 0; i < AllTables.Securuties.Count; i++)
            {
                var sec = AllTables.Securuties[i];
                if (sec.Symbol == symbol && sec.ClassCode == classcode)
                {
                    return sec;
                }
            }
            return null;
        }

        /// <summary>
        /// Получить комментарий
        /// </summary>
        /// <param name="deal"></param>
        /// <returns></returns>
        private string GetComment(IDeals deal)
        {
            // The text goes into UserParam of the copied order.
            return "Копирование сделки №" + deal.TradeId;
        }

        private string GetCommentDuplication(IOrders order)
        {
            // This UserParam text carries the id of the master order being duplicated.
            return "Копирование заявки №" + order.OrderId;

        }
    }
}
