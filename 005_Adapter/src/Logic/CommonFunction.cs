/*
 * Helper logic for trading robots working through a terminal. It cancels a trade's orders, stop
 * orders and trailing orders, and builds ParamOfTransactionModel requests to place or cancel
 * orders. It also copies fills from the shared deal store into each trade and computes average
 * open and close prices from them. The kill methods are meant to be polled: each call issues a
 * cancel at most once per 30 server-time seconds, and returns true only once the leg is no longer
 * active. Most request builders take transaction ids from one per-instance counter with a random
 * start. SetMiddlePrice reads the Deals lists that SetDeals fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapter.Config;
using Adapter.Model;
using ScriptSolution;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using BelbeNor.Table;


namespace Adapter.Logic
{
    public class CommonFunction
    {
        /// <summary>
        /// Process-wide singleton store. SetDealOnTradeList reads its DealsList to find fills for a
        /// given order number.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;

        /// <summary>
        /// Running transaction-id counter shared by GetNextTranId and the order, stop and trailing
        /// builders. Each use post-increments it, so ids from one instance do not repeat until the
        /// int wraps.
        /// </summary>
        private int _transId;

        private AbstractTerminal AbsTerm { get; set; }

        private List<NoticeRobotSovetnicModel> _noticeRobotSovetnicModelList = new List<NoticeRobotSovetnicModel>();

        /// <summary>
        /// AbsTerm must be set for any method that reads server time, sends transactions or raises
        /// alerts. Random.Next's upper bound is exclusive, so the first id lies in 10000..999998.
        /// </summary>
        public CommonFunction(AbstractTerminal term)
        {
            AbsTerm = term;
            Random rnd = new Random();
            _transId = rnd.Next(10000, 999999);
        }
        /// <summary>
        /// Leaves AbsTerm null and _transId at 0. Only members that never touch AbsTerm can be used
        /// on an instance built this way.
        /// </summary>
        public CommonFunction()
        {

        }

        /// <summary>
        /// Post-increment returns the current value and then advances the counter. For example,
        /// with _transId 12345 the call returns "12345" and the next id will be 12346.
        /// </summary>
        public string GetNextTranId()
        {
            return _transId++.ToString();
        }

        /// <summary>
        /// Copies balance, date, ids, operation, price, quantity and status from the order trade.
        /// When Status is None, the fields are skipped and a default PartialExecutionOrders is
        /// returned.
        /// </summary>
        public PartialExecutionOrders SetPrarmPartitionalOrder(IOrderTrade item)
        {
            PartialExecutionOrders pareticalOrder = new PartialExecutionOrders();
            if (item.Status != EnumOrderStatus.None)
            {
                pareticalOrder.Balance = item.Balance;
                pareticalOrder.Date = item.Date;
                pareticalOrder.Id = item.Id;
                pareticalOrder.NumberOrder = item.Number;
                pareticalOrder.Operation = item.Operation;
                pareticalOrder.PriceOrder = item.Price;
                pareticalOrder.Qty = item.Quantity;
                pareticalOrder.StatusOrder = item.Status;
            }
            return pareticalOrder;
        }

        /// <summary>
        /// Cancels the legs of each trade whose close signal name is empty or does not contain
        /// signalNotContains. Trades whose close signal carries that marker are left untouched.
        /// Returns false if any processed trade still has a live leg, so callers can poll until it
        /// becomes true.
        /// </summary>
        public bool KillAllOrders(BaseRobotModel brm, string signalNotContains, bool isKillOpen = true, bool isKillClose = true)
        {
            bool result = true;
            for (int i = 0; i < brm.TradeList.Count; i++)
            {
                TradesOpen item = brm.TradeList[i];

                // A null signalNotContains would make Contains throw ArgumentNullException for any
                // trade with a non-empty signal name.
                if (string.IsNullOrEmpty(item.CloseTradeModel.SignalName) || (!item.CloseTradeModel.SignalName.Contains(signalNotContains)))
                {
                    if (!KillAllOrdersOnTrade(brm, item, isKillOpen, isKillClose))
                        result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// The opposite test to KillAllOrders: it returns true as soon as one trade's close signal
        /// name contains the marker, and false for an empty trade list.
        /// </summary>
        public bool SendCloseOnRisk(BaseRobotModel brm, string signalNotContains)
        {
            for (int i = 0; i < brm.TradeList.Count; i++)
            {
                TradesOpen item = brm.TradeList[i];

                if (!string.IsNullOrEmpty(item.CloseTradeModel.SignalName) && item.CloseTradeModel.SignalName.Contains(signalNotContains))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every leg is attempted even after an earlier one reports false, because results are
        /// combined with plain ifs and never short-circuit. The open group and close group each
        /// cover five legs: the plain order, the stop order, the order born from the stop, the
        /// trailing order, and the order born from the trailing order.
        /// </summary>
        public bool KillAllOrdersOnTrade(BaseRobotModel brm, TradesOpen trade, bool isKillOpen = true, bool isKillClose = true)
        {
            bool result = true;
            if (isKillOpen)
            {
                // Each order leg gets a fixed prefix text plus its own order number as the kill
                // comment.
                if (!KillOrder(brm, trade.OpenTradeModel, "Снятие перед закрытием № заявки: " + trade.OpenTradeModel.Number, trade))
                    result = false;
                if (!KillStopOrder(brm, trade.OpenStopOrderTradeModel, trade))
                    result = false;
                if (!KillOrder(brm, trade.OpenOrderFromStopOrderTradeModel, "Снятие перед закрытием № заявки: " +
                    trade.OpenOrderFromStopOrderTradeModel.Number, trade))
                    result = false;
                if (!KillStopTrallingOrder(brm, trade.OpenTrallingProfitTradeModel, trade))
                    result = false;
                if (!KillOrder(brm, trade.OpenOrderFromTrallingProfitTradeModel, "Снятие перед закрытием № заявки: " +
                    trade.OpenOrderFromTrallingProfitTradeModel.Number, trade))
                    result = false;
            }

            // isKillClose lets a caller cancel only the opening legs, for example while a close
            // order must stay working.
            if (isKillClose)
            {
                if (!KillOrder(brm, trade.CloseTradeModel, "Снятие перед закрытием № заявки: " + trade.CloseTradeModel.Number, trade))
                    result = false;
                if (!KillStopOrder(brm, trade.CloseStopOrderTradeModel, trade))
                    result = false;
                if (!KillOrder(brm, trade.CloseOrderFromStopOrderTradeModel, "Снятие перед закрытием № заявки: " +
                    trade.CloseOrderFromStopOrderTradeModel.Number, trade))
                    result = false;
                if (!KillStopTrallingOrder(brm, trade.CloseTrallingProfitTradeModel, trade))
                    result = false;
                if (!KillOrder(brm, trade.CloseOrderFromTrallingProfitTradeModel, "Снятие перед закрытием № заявки: " +
                    trade.CloseOrderFromTrallingProfitTradeModel.Number, trade))
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Only an Active order gets a cancel. A KillDate with Year 1 is the default DateTime,
        /// meaning no cancel was sent yet; otherwise the cancel repeats only once 30 seconds have
        /// passed on the server clock. Example: KillDate 10:00:00 and server 10:00:20 sends
        /// nothing, while server 10:00:30 sends again.
        /// </summary>
        public bool KillOrder(BaseRobotModel brmModel, IOrderTrade orderRobot, string mes, TradesOpen trade)
        {
            if (orderRobot.Status == EnumOrderStatus.Active)
            {
                if (orderRobot.KillDate.Year == 1 || orderRobot.KillDate.AddSeconds(30) <= AbsTerm.TimeServer)
                {
                    orderRobot.KillComment = mes;
                    AddNewPersonalLog(brmModel, AbsTerm, orderRobot.KillComment);
                    // When TypeRobot is None, the comment and log are still written and KillDate
                    // is still stamped, but no transaction goes to the terminal.
                    if (brmModel.TypeRobot != EnumTradingMode.None)
                    {
                        AbsTerm.PreTransactionOrder(GetParamOfTranscationModelForKillOrder(brmModel, AbsTerm, orderRobot));
                    }
                    // Stamping KillDate after the attempt is what throttles the next call. Without
                    // it, every poll would send a new cancel.
                    orderRobot.KillDate = AbsTerm.TimeServer;
                }
            }
            // Status is read again after the attempt. A freshly sent cancel usually leaves it
            // Active, so the method returns false until the terminal reports Cancel or Performed;
            // None also counts as done.
            if (orderRobot.Status == EnumOrderStatus.Cancel || orderRobot.Status == EnumOrderStatus.None
                || orderRobot.Status == EnumOrderStatus.Performed)
                return true;
            return false;
        }
        /// <summary>
        /// Same 30-second throttle and done-test as KillOrder. Unlike KillOrder, the cancel is sent
        /// whatever TypeRobot is.
        /// </summary>
        public bool KillStopOrder(BaseRobotModel brmModel, IStopOrderTrade stopRobot, TradesOpen trade)
        {
            if (stopRobot.Status == EnumOrderStatus.Active)
            {
                if (stopRobot.KillDate.Year == 1 || stopRobot.KillDate.AddSeconds(30) <= AbsTerm.TimeServer)
                {
                    stopRobot.KillComment = "Снятие перед закрытием № стоп-заявки: " + stopRobot.Number;
                    AddNewPersonalLog(brmModel, AbsTerm, stopRobot.KillComment);
                    AbsTerm.PreTransactionOrder(GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number, stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, AbsTerm, brmModel));
                    stopRobot.KillDate = AbsTerm.TimeServer;
                }
            }
            if (stopRobot.Status == EnumOrderStatus.Cancel || stopRobot.Status == EnumOrderStatus.None
                || stopRobot.Status == EnumOrderStatus.Performed)
                return true;
            return false;
        }

        /// <summary>
        /// Trailing orders are cancelled with the same KillStopOrder transaction type as stop
        /// orders. The number, symbol, class code and id come from the trailing leg.
        /// </summary>
        public bool KillStopTrallingOrder(BaseRobotModel brmModel, ITrallingProfitTrade stopRobot, TradesOpen trade)
        {
            if (stopRobot.Status == EnumOrderStatus.Active)
            {
                if (stopRobot.KillDate.Year == 1 || stopRobot.KillDate.AddSeconds(30) <= AbsTerm.TimeServer)
                {
                    stopRobot.KillComment = "Снятие перед закрытием № треллинг: " + stopRobot.Number;
                    AddNewPersonalLog(brmModel, AbsTerm, stopRobot.KillComment);
                    AbsTerm.PreTransactionOrder(GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopRobot.Number,
                        stopRobot.Symbol, stopRobot.ClassCode, stopRobot.Id, AbsTerm, brmModel));
                    stopRobot.KillDate = AbsTerm.TimeServer;
                }
            }
            if (stopRobot.Status == EnumOrderStatus.Cancel || stopRobot.Status == EnumOrderStatus.None
                || stopRobot.Status == EnumOrderStatus.Performed)
                return true;
            return false;
        }

        /// <summary>
        /// The transaction id is the fixed string "500", not a value from the _transId counter. The
        /// terminal identifies the target by OrderNumberForKill and OrderIdForKill.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModelForKillOrder(BaseRobotModel brmModel, AbstractTerminal term, IOrderTrade order)
        {
            return new ParamOfTransactionModel
            {
                Account = brmModel.Account,
                ClientCode = brmModel.ClientCode,
                TrandId = 500.ToString(),
                OrderNumberForKill = order.Number,
                OrderIdForKill = order.Id,
                Symbol = order.Symbol,
                ClassCode = order.ClassCode,
                TypeOrder = EnumTypeTransaction.KillOrder,
                Brm = brmModel,
            };
        }
        /// <summary>
        /// Fills the stop-order kill fields, StopOrderNumberForKill and StopOrderIdForKill, rather
        /// than the plain-order ones. typeOrder comes from the caller. The term parameter is not
        /// read.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModelForKillStop(EnumTypeTransaction typeOrder, string number,
            string symbol, string classCode, string id, AbstractTerminal term, BaseRobotModel brmModel)
        {
            return new ParamOfTransactionModel
            {
                Account = brmModel.Account,
                ClientCode = brmModel.ClientCode,
                TrandId = 500.ToString(),
                StopOrderNumberForKill = number,
                StopOrderIdForKill = id,
                Symbol = symbol,
                ClassCode = classCode,
                TypeOrder = typeOrder,
                Brm = brmModel,
            };
        }
        /// <summary>
        /// Builds a new-order request from the order leg. account and clientCode override the
        /// robot's values only when non-empty.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModelOrder(BaseRobotModel brm, ManagmentOrders manOrders, IOrderTrade order,
            BelbeNor.EnumTypeTransaction typeOrder, bool isMarket, string clientCode, string account, BelbeNor.EnumDirectionPosition Direction, bool IsCryptoHedge)
        {
            ParamOfTransactionModel transactionParam = new ParamOfTransactionModel
            {
                Operation = order.Operation,//часть береться от робота для которого сделали сделку
                IsMarketOrder = isMarket
            };
            // IsPostOnly is copied only for limit orders. For other order types it keeps the
            // model's default.
            if (manOrders.OrderType == EnumTypeOrder.Limit)
                transactionParam.IsPostOnly = manOrders.IsPostOnly;
            transactionParam.Account = !string.IsNullOrEmpty(account) ? account : brm.Account;
            transactionParam.ClientCode = !string.IsNullOrEmpty(clientCode) ? clientCode : brm.ClientCode;
            transactionParam.TrandId = (_transId++).ToString();
            transactionParam.Symbol = order.Symbol;
            transactionParam.ClassCode = order.ClassCode;
            transactionParam.Direction = Direction;
            transactionParam.Price = order.Price;
            transactionParam.Quantity = order.Quantity;
            transactionParam.IsCryptoHedging = IsCryptoHedge;//может проставлятся с внешней функции открытия закрытия
            // For market orders, the order's own price is replaced by GetmarketPrice. That gives
            // the instrument's max or min limit for futures class codes and 0 for everything else.
            if (transactionParam.IsMarketOrder)
            {
                transactionParam.Price = GetmarketPrice(brm, order.Operation, order.Symbol, transactionParam.ClassCode, true);
            }
            transactionParam.TypeOrder = typeOrder;
            transactionParam.Brm = brm;
            return transactionParam;
        }

        /// <summary>
        /// Copies the trailing leg's activation price, offset and spread, each with its unit type,
        /// into the request. The Price field is not set here.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModelTrallingStop(BaseRobotModel brm, ManagmentOrders manOrders, ITrallingProfitTrade tralling,
            EnumTypeTransaction typeOrder, bool isMarket, bool isActiveOnce, string clientCode = "", string account = "")
        {
            ParamOfTransactionModel transactionParam = new ParamOfTransactionModel
            {
                Operation = tralling.Operation,
                IsMarketOrder = isMarket
            };
            transactionParam.Account = !string.IsNullOrEmpty(account) ? account : brm.Account;
            transactionParam.ClientCode = !string.IsNullOrEmpty(clientCode) ? clientCode : brm.ClientCode;
            transactionParam.TrandId = (_transId++).ToString();
            transactionParam.Symbol = tralling.Symbol;
            transactionParam.ClassCode = tralling.ClassCode;
            transactionParam.Quantity = tralling.Quantity;
            transactionParam.TrallingprofitPrice = tralling.PriceActivation;
            transactionParam.TrallingProfiotstup = tralling.PriceOtstup;
            transactionParam.TrallingProfiotstupUnits = tralling.TypeOtstup;
            transactionParam.TrallingProfitSpred = tralling.PriceSpred;
            transactionParam.TrallingProfitSpredUnits = tralling.TypeSpred;
            transactionParam.TypeOrder = typeOrder;
            transactionParam.Brm = brm;
            return transactionParam;
        }
        /// <summary>
        /// Both branches of the fromScript test assign the same quantity, stop price and filled
        /// price. The request therefore does not vary with fromScript.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModelStop(BaseRobotModel brm, ManagmentOrders manOrders, IStopOrderTrade stop,
            EnumTypeTransaction typeOrder, bool isMarket, bool fromScript, string clientCode = "", string account = "")
        {
            ParamOfTransactionModel transactionParam = new ParamOfTransactionModel();
            transactionParam.Account = !string.IsNullOrEmpty(account) ? account : brm.Account;
            transactionParam.ClientCode = !string.IsNullOrEmpty(clientCode) ? clientCode : brm.ClientCode;
            transactionParam.TrandId = (_transId++).ToString();
            transactionParam.TypeOrder = typeOrder;
            transactionParam.Operation = stop.Operation;// можно судить о типе Take и выставленной заявки
            transactionParam.Symbol = stop.Symbol;
            transactionParam.ClassCode = stop.ClassCode;
            if (!fromScript)
            {
                transactionParam.Quantity = stop.Quantity;
                transactionParam.StopPrice = stop.Price;
                transactionParam.StopPriceFilled = stop.PriceFilled;

            }
            else
            {
                transactionParam.Quantity = stop.Quantity;
                transactionParam.StopPrice = stop.Price;
                transactionParam.StopPriceFilled = stop.PriceFilled;
            }
            transactionParam.Brm = brm;
            return transactionParam;
        }

        /// <summary>
        /// Combines two legs. Symbol, quantity, operation, stop price and filled price come from
        /// the stop leg; class code and all trailing settings come from the trailing leg.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModelTrallingAndStopLimit(BaseRobotModel brm, ManagmentOrders manOrders, ITrallingProfitTrade tralling,
            IStopOrderTrade stop, EnumTypeTransaction typeOrder, string clientCode = "", string account = "")
        {
            ParamOfTransactionModel transactionParam = new ParamOfTransactionModel
            {
                TypeOrder = typeOrder,
            };
            transactionParam.Account = !string.IsNullOrEmpty(account) ? account : brm.Account;
            transactionParam.ClientCode = !string.IsNullOrEmpty(clientCode) ? clientCode : brm.ClientCode;
            transactionParam.TrandId = (_transId++).ToString();
            transactionParam.Symbol = stop.Symbol;
            transactionParam.ClassCode = tralling.ClassCode;
            transactionParam.Quantity = stop.Quantity;
            transactionParam.Operation = stop.Operation;
            transactionParam.TrallingprofitPrice = tralling.PriceActivation;
            transactionParam.TrallingProfiotstup = tralling.PriceOtstup;
            transactionParam.TrallingProfiotstupUnits = tralling.TypeOtstup;
            transactionParam.TrallingProfitSpred = tralling.PriceSpred;
            transactionParam.TrallingProfitSpredUnits = tralling.TypeSpred;
            transactionParam.StopPrice = stop.Price;
            transactionParam.StopPriceFilled = stop.PriceFilled;

            transactionParam.Brm = brm;
            return transactionParam;
        }


        /// <summary>
        /// Fields are written twice. The stop leg's operation, symbol, class code and quantity
        /// replace the order's values, and Account and ClientCode end up as the robot's. The final
        /// request keeps only Price from the order and is always typed LinkedOrder.
        /// </summary>
        public ParamOfTransactionModel GetParamOfTranscationModellinkedOrder(BaseRobotModel brm, IStopOrderTrade stop,
            IOrderTrade order, bool isMarket, bool fromScript, string clientCode = "", string account = "")
        {
            ParamOfTransactionModel transactionParam = new ParamOfTransactionModel
            {
                Operation = order.Operation
            };
            transactionParam.Account = !string.IsNullOrEmpty(account) ? account : brm.Account;
            transactionParam.ClientCode = !string.IsNullOrEmpty(clientCode) ? clientCode : brm.ClientCode;
            transactionParam.TrandId = (_transId++).ToString();
            transactionParam.Symbol = order.Symbol;
            transactionParam.ClassCode = order.ClassCode;
            transactionParam.Price = order.Price;
            transactionParam.Quantity = order.Quantity;
            transactionParam.Account = brm.Account;
            transactionParam.ClientCode = brm.ClientCode;
            transactionParam.TrandId = transactionParam.TrandId;
            transactionParam.TypeOrder = EnumTypeTransaction.LinkedOrder;
            transactionParam.Operation = stop.Operation;// можно судить о типе Take и выставленной заявки
            transactionParam.Symbol = stop.Symbol;
            transactionParam.ClassCode = stop.ClassCode;
            transactionParam.Quantity = stop.Quantity;
            transactionParam.StopPrice = stop.Price;
            transactionParam.StopPriceFilled = stop.PriceFilled;


            transactionParam.Brm = brm;
            return transactionParam;
        }

        /// <summary>
        /// An empty inn.Symbol makes the lookup fall back to the position's symbol and class code.
        /// </summary>
        public FinInfoInstrument GetFinIfno(BaseRobotModel brm, InnerClassForTranslateParam inn)
        {
            FinInfoInstrument finInfo = new FinInfoInstrument();
            string symT = inn.Symbol;
            string classcodeT = inn.ClassCode;
            if (String.IsNullOrEmpty(symT))
            {
                symT = inn.Pos.Symbol;
                classcodeT = inn.Pos.ClassCode;
            }
            // A match with the robot's base instrument returns that shared FinInfo object itself.
            // A Security filled in below is then stored on the robot's base instrument.
            if (symT == brm.FinInfoBaseInstruments.FinInfo.Symbol
                && classcodeT == brm.FinInfoBaseInstruments.FinInfo.ClassCode) finInfo = brm.FinInfoBaseInstruments.FinInfo;
            // A new FinInfoInstrument or a base instrument without a security asks the terminal by
            // symbol and class code. SetParamSecurity then copies the security's own symbol and
            // class code back into the info.
            if (finInfo.Security == null)
            {
                ISecurity sec = AbsTerm.GetSecurity(symT, classcodeT);
                finInfo.Security = sec;
                SetParamSecurity(finInfo);
            }
            return finInfo;
        }
        /// <summary>
        /// Does nothing when the terminal returned no security, so Symbol and ClassCode keep their
        /// previous values.
        /// </summary>
        private void SetParamSecurity(FinInfoInstrument finInfo)
        {
            if (finInfo.Security != null)
            {
                ISecurity sec = finInfo.Security;
                finInfo.Symbol = sec.Symbol;
                finInfo.ClassCode = sec.ClassCode;
            }
        }
        /// <summary>
        /// Same lookup as the other GetFinIfno, but with the symbol and class code passed directly
        /// and no position fallback.
        /// </summary>
        public FinInfoInstrument GetFinIfno(BaseRobotModel brm, string sym, string classCode)
        {
            FinInfoInstrument finInfo = new FinInfoInstrument();
            if (sym == brm.FinInfoBaseInstruments.FinInfo.Symbol
                && classCode == brm.FinInfoBaseInstruments.FinInfo.ClassCode) finInfo = brm.FinInfoBaseInstruments.FinInfo;
            if (finInfo.Security == null)
            {
                ISecurity sec = AbsTerm.GetSecurity(sym, classCode);
                finInfo.Security = sec;
                SetParamSecurity(finInfo);
            }
            return finInfo;
        }

        /// <summary>
        /// The price is non-zero only when isMarket is true and the upper-cased class code contains
        /// one of the two futures codes. In that case a Buy takes the security's MaxPrice and any
        /// other operation takes MinPrice. Every other class code, including ClassCodeSpbopt, ends
        /// at 0.
        /// </summary>
        public double GetmarketPrice(BaseRobotModel brm, EnumOperation oper, string symbol, string classcode, bool isMarket)
        {
            FinInfoInstrument finInfo = GetFinIfno(brm, symbol, classcode);
            double price = 0;
            if (isMarket)
            {
                if (classcode.ToUpper().Contains(CfgBelbeNor.ClasscodeFut) || classcode.ToUpper().Contains(CfgBelbeNor.ClasscodeAlorFut))
                    price = oper == EnumOperation.Buy ? finInfo.Security.MaxPrice : finInfo.Security.MinPrice;
                if (!classcode.ToUpper().Contains(CfgBelbeNor.ClasscodeFut) && !classcode.ToUpper().Contains(CfgBelbeNor.ClasscodeAlorFut) && classcode != CfgBelbeNor.ClassCodeSpbopt) price = 0;// биржевикам ставим 0 для уверенного закрытия
            }

            return price;
        }

        /// <summary>
        /// Inserts the entry at index 0, so PersonalLogs is newest-first. NumberMessage is computed
        /// before the insert, so an empty list yields 1 and each later entry is one above the
        /// previous count.
        /// </summary>
        public void AddNewPersonalLog(BaseRobotModel brmModel, AbstractTerminal absTerm, string mess)
        {
            PersonalLog logs = new PersonalLog();
            logs.Message = mess;
            logs.NameRobot = brmModel.Name;
            logs.ClientCode = brmModel.ClientCode;
            logs.DateTimeMessage = absTerm.TimeServer;
            logs.NumberMessage = brmModel.PersonalLogs.Count + 1;
            logs.NameStatetgy = brmModel.NameScript;
            brmModel.PersonalLogs.Insert(0, logs);
            brmModel.CountPersonalLogs = brmModel.PersonalLogs.Count;
            brmModel.Raise_OnAddPersonalLog(logs);

            // The shared log line is written only once the robot's pretrade emulation has ended.
            // The personal log entry and the alert below are produced in either case.
            if (brmModel.IsPretradeEmulationEnd)
                absTerm.BaseMon.Raise_AddWriteToLog("Счет: " + logs.ClientCode + "; Стратегия: " + brmModel.NameScript + "; Робот: " + brmModel.Name + "; Действие: " + mess);

            AbsTerm.BaseMon.Raise_AlertSignals(EnumNotice.SignalFromScript, new NoticeModel()
            {
                Account = brmModel.ClientCode,
                Comment = "Действие: " + mess,
                Time = absTerm.TimeServer,
                NameRobot = brmModel.Name,
                Version = brmModel.ScriptVersion,
                NameStrategy = brmModel.NameScript
            });
        }
        /// <summary>
        /// Same as the overload above but taking time from AbsTerm. It does not set NameStatetgy,
        /// and it updates CountPersonalLogs only after the alert is raised.
        /// </summary>
        public void AddNewPersonalLog(BaseRobotModel brmModel, string mess)
        {
            PersonalLog logs = new PersonalLog();
            logs.Message = mess;
            logs.NameRobot = brmModel.Name;
            logs.ClientCode = brmModel.ClientCode;
            logs.DateTimeMessage = AbsTerm.TimeServer;
            logs.NumberMessage = brmModel.PersonalLogs.Count + 1;
            brmModel.PersonalLogs.Insert(0, logs);
            brmModel.Raise_OnAddPersonalLog(logs);
            if (brmModel.IsPretradeEmulationEnd)
                AbsTerm.BaseMon.Raise_AddWriteToLog("Счет: " + logs.ClientCode + "; Стратегия: " + brmModel.NameScript + "; Робот: " + brmModel.Name + "; Действие: " + mess);

            AbsTerm.BaseMon.Raise_AlertSignals(EnumNotice.SignalFromScript, new NoticeModel()
            {
                Account = brmModel.ClientCode,
                Comment = "Действие: " + mess,
                Time = AbsTerm.TimeServer,
                NameRobot = brmModel.Name,
                Version = brmModel.ScriptVersion,
                NameStrategy = brmModel.NameScript
            });
            brmModel.CountPersonalLogs = brmModel.PersonalLogs.Count;
        }
        /// <summary>
        /// Forwards to the three-argument AddNewPersonalLog with no extra step.
        /// </summary>
        public void AddNewPersonalAndCommonLog(BaseRobotModel brmModel, AbstractTerminal absTerm, string mess)
        {
            AddNewPersonalLog(brmModel, absTerm, mess);
        }
        /// <summary>
        /// Runs only while some open leg has a filled balance. The open average is recomputed when
        /// the deal count changed or a filled open balance differs from the quantity cached at the
        /// last computation.
        /// </summary>
        public void SetMiddlePrice(BaseRobotModel brmodel, TradesOpen item)
        {
            if (item.OpenTradeModel.Balance > 0 || item.OpenOrderFromStopOrderTradeModel.Balance > 0 || item.OpenOrderFromTrallingProfitTradeModel.Balance > 0)
            {
                if ((item.CountDealsForMiddle != item.Deals.Count)
                    || ((item.OpenTradeModel.Balance > 0 && item.CountQuantityForMiddlePriceOpen != item.OpenTradeModel.Balance)
                    || (item.OpenOrderFromStopOrderTradeModel.Balance > 0 && item.CountQuantityForMiddlePriceOpen != item.OpenOrderFromStopOrderTradeModel.Balance) 
                    || (item.OpenOrderFromTrallingProfitTradeModel.Balance > 0 && item.CountQuantityForMiddlePriceOpen != item.OpenOrderFromTrallingProfitTradeModel.Balance)))
                {
                    // CountDealsForMiddle is refreshed only here, after an open recomputation. The
                    // close branch below relies only on its cached close quantity.
                    GetMiddlePrice(item, true);
                    item.CountDealsForMiddle = item.Deals.Count;
                }

                // The close average is recomputed when any filled close leg's balance differs from
                // CountQuantityForMiddlePriceClose. This check sits inside the open-balance test,
                // so it is skipped when no open leg has filled.
                if ((item.CloseTradeModel.Balance > 0 && item.CountQuantityForMiddlePriceClose != item.CloseTradeModel.Balance)
                    || (item.CloseOrderFromStopOrderTradeModel.Balance > 0 && item.CountQuantityForMiddlePriceClose != item.CloseOrderFromStopOrderTradeModel.Balance)
                    || (item.CloseOrderFromTrallingProfitTradeModel.Balance > 0 && item.CountQuantityForMiddlePriceClose != item.CloseOrderFromTrallingProfitTradeModel.Balance))
                    GetMiddlePrice(item, false);
            }
        }
        /// <summary>
        /// Volume-weighted average of the open or close deals. The summed quantity is returned
        /// through qty, rounded to CfgBelbeNor.RoundTo decimals, and the result is 0 when that
        /// quantity is not positive. The average itself is not rounded here.
        /// </summary>
        private double GetMiddlePrice(List<DealsOpenClose> deals, bool isOpen, ref double qty)
        {
            double result = 0;
            qty = 0;
            double sum = 0;
            for (int i = 0; i < deals.Count; i++)
            {
                if (isOpen)
                {
                    if (deals[i].Direction == EnumDirectionPosition.OpenLong || deals[i].Direction == EnumDirectionPosition.OpenShort)
                    {
                        qty += deals[i].QuantityDeal;
                        sum += deals[i].QuantityDeal * deals[i].PriceDeal;
                    }
                }
                if (!isOpen)
                {
                    if (deals[i].Direction == EnumDirectionPosition.CloseLong || deals[i].Direction == EnumDirectionPosition.CloseShort)
                    {
                        qty += deals[i].QuantityDeal;
                        sum += deals[i].QuantityDeal * deals[i].PriceDeal;
                    }
                }
            }
            qty = Math.Round(qty, CfgBelbeNor.RoundTo);
            if (qty > 0)
            {
                result = sum / qty;
            }

            return result;
        }

        /// <summary>
        /// Computes the same volume-weighted average as the overload above, but stores it on the
        /// trade. Example: open deals 2 at 100 and 3 at 110 give qty 5 and sum 530, so
        /// MiddlePriceOpen is 106.
        /// </summary>
        private void GetMiddlePrice(TradesOpen item, bool isOpen)
        {
            List<ScriptSolution.Model.DealsOpenClose> deals = item.Deals;
            double result = 0;
            double qty = 0;
            double sum = 0;
            for (int i = 0; i < deals.Count; i++)
            {
                if (isOpen)
                {
                    if (deals[i].Direction == EnumDirectionPosition.OpenLong || deals[i].Direction == EnumDirectionPosition.OpenShort)
                    {
                        qty += deals[i].QuantityDeal;
                        sum += deals[i].QuantityDeal * deals[i].PriceDeal;
                    }
                }
                if (!isOpen)
                {
                    if (deals[i].Direction == EnumDirectionPosition.CloseLong || deals[i].Direction == EnumDirectionPosition.CloseShort)
                    {
                        qty += deals[i].QuantityDeal;
                        sum += deals[i].QuantityDeal * deals[i].PriceDeal;
                    }
                }
            }
            // Rounding qty first keeps float drift in the summed quantities from making it differ
            // from the balances that SetMiddlePrice compares it with.
            qty = Math.Round(qty, CfgBelbeNor.RoundTo);
            if (qty > 0)
            {
                // The average is rounded to 8 decimals. With no matching deals, both the cached
                // quantity and the average are set to 0.
                result = Math.Round(sum / qty, 8);
            }
            if (isOpen)
            {
                item.CountQuantityForMiddlePriceOpen = qty;
                item.MiddlePriceOpen = result;
            }
            else
            {
                item.CountQuantityForMiddlePriceClose = qty;
                item.MiddlePriceClose = result;
            }
        }

        /// <summary>
        /// Brings each trade's Deals list in line with the filled balances of its order legs. The
        /// risk-manager module is skipped entirely.
        /// </summary>
        public void SetDeals(BaseRobotModel brmodel)
        {
            if (brmodel.ScriptRobot is ModulScriptModel && brmodel.NameScript == ConfigTermins.ModulNameRiskManager)
                return;

            foreach (var item in brmodel.TradeList)
            {
                // For the script named by this literal, open legs are skipped and only close legs
                // are synced.
                if (brmodel.NameScript != "Автостопы")
                {
                    if (item.OpenTradeModel.Balance != 0)
                    {
                        // Fills are pulled only when the quantity already recorded for this order
                        // number differs from the leg's Balance. When the two match, no deal-store
                        // scan happens.
                        if (item.Deals.Where(a => a.NumberOrderDeal == item.OpenTradeModel.Number).Sum(a => a.QuantityDeal) != item.OpenTradeModel.Balance)
                            SetDealOnTradeList(item.Deals, item.OpenTradeModel.Number,
                                item.OpenTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.OpenLong : EnumDirectionPosition.OpenShort);
                    }
                    if (item.OpenOrderFromStopOrderTradeModel.Balance != 0)
                    {
                        if (item.Deals.Where(a => a.NumberOrderDeal == item.OpenOrderFromStopOrderTradeModel.Number).Sum(a => a.QuantityDeal) != item.OpenOrderFromStopOrderTradeModel.Balance)
                            SetDealOnTradeList(item.Deals, item.OpenOrderFromStopOrderTradeModel.Number,
                                item.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.OpenLong : EnumDirectionPosition.OpenShort);
                    }
                    if (item.OpenOrderFromTrallingProfitTradeModel.Balance != 0)
                    {
                        if (item.Deals.Where(a => a.NumberOrderDeal == item.OpenOrderFromTrallingProfitTradeModel.Number).Sum(a => a.QuantityDeal) != item.OpenOrderFromTrallingProfitTradeModel.Balance)
                            SetDealOnTradeList(item.Deals, item.OpenOrderFromTrallingProfitTradeModel.Number,
                                item.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.OpenLong : EnumDirectionPosition.OpenShort);
                    }
                }


                if (item.CloseTradeModel.Balance != 0)
                {
                    // On closing legs the mapping is inverted: a Buy closes a short and anything
                    // else closes a long.
                    if (item.Deals.Where(a => a.NumberOrderDeal == item.CloseTradeModel.Number).Sum(a => a.QuantityDeal) != item.CloseTradeModel.Balance)
                        SetDealOnTradeList(item.Deals, item.CloseTradeModel.Number,
                            item.CloseTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.CloseShort : EnumDirectionPosition.CloseLong);
                }

                if (item.CloseOrderFromStopOrderTradeModel.Balance != 0)
                {
                    if (item.Deals.Where(a => a.NumberOrderDeal == item.CloseOrderFromStopOrderTradeModel.Number).Sum(a => a.QuantityDeal) != item.CloseOrderFromStopOrderTradeModel.Balance)
                        SetDealOnTradeList(item.Deals, item.CloseOrderFromStopOrderTradeModel.Number,
                                item.CloseOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.CloseShort : EnumDirectionPosition.CloseLong);
                }

                if (item.CloseOrderFromTrallingProfitTradeModel.Balance != 0)
                {
                    if (item.Deals.Where(a => a.NumberOrderDeal == item.CloseOrderFromTrallingProfitTradeModel.Number).Sum(a => a.QuantityDeal) != item.CloseOrderFromTrallingProfitTradeModel.Balance)
                        SetDealOnTradeList(item.Deals, item.CloseOrderFromTrallingProfitTradeModel.Number,
                            item.CloseOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.CloseShort : EnumDirectionPosition.CloseLong);
                }
            }
        }

        /// <summary>
        /// Scans the whole shared deal store for fills whose OrderId equals the order number. It
        /// only adds fills: existing entries are never updated or removed.
        /// </summary>
        private void SetDealOnTradeList(List<DealsOpenClose> dealsList, string numberOrder, EnumDirectionPosition direction)
        {
            BelbeNor.ObservableList<IDeals> dealslist = dataStorage.DealsList;
            for (int j = 0; j < dealslist.Count; j++)
            {
                IDeals deals = dealslist[j];
                if (deals.OrderId == numberOrder)
                {
                    // Deduplicates by TradeId, so calling again for the same order adds only fills
                    // not seen before.
                    if (dealsList.Count(a => a.NumberDeal == deals.TradeId) == 0)
                    {
                        DealsOpenClose dc = new DealsOpenClose();
                        dc.NumberDeal = deals.TradeId;
                        dc.CommentDeal = deals.Comment;
                        dc.DateDeal = deals.DateTrade;
                        dc.Direction = direction;
                        dc.NumberOrderDeal = deals.OrderId;
                        dc.OperationDeal = deals.Operation;
                        dc.PriceDeal = deals.Price;
                        dc.QuantityDeal = deals.Quantity;
                        dc.SeccodeDeal = deals.Symbol;
                        // Volume is rounded to 10 decimals, unlike price and quantity, which are
                        // copied as given.
                        dc.VolumeDeal = Math.Round(deals.Volume, 10);
                        dealsList.Add(dc);
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing while the terminal has no MainSettings. message may be null and is passed
        /// on unchanged.
        /// </summary>
        public void Alert(EnumNotice nameSignal, NoticeModel message = null)
        {
            if (AbsTerm.MainSettings == null) return;
            AbsTerm.BaseMon.Raise_AlertSignals(nameSignal, message);
        }
        /// <summary>
        /// Returns true for the Trial, Lite, Pluse, Max and Expert plans and false for any other
        /// plan. It reads only the global current plan, not the robot passed in.
        /// </summary>
        public bool CheckLicenseOptionPortfel(BaseRobotModel brm)
        {
            if (ConfigTermins.TypeLicenseTarifCurrent == EnumPlans.Trial || ConfigTermins.TypeLicenseTarifCurrent == EnumPlans.Lite
                || ConfigTermins.TypeLicenseTarifCurrent == EnumPlans.Pluse ||
                ConfigTermins.TypeLicenseTarifCurrent == EnumPlans.Max || ConfigTermins.TypeLicenseTarifCurrent == EnumPlans.Expert)
                return true;
            return false;
        }

        /// <summary>
        /// The terminal's return value from PreTransactionOrder is appended to the message as the
        /// transaction id, then logged to the robot's personal log.
        /// </summary>
        public void SendTransactionRobSov(BaseRobotModel brm, ParamOfTransactionModel model, string message)
        {
            string result = AbsTerm.PreTransactionOrder(model);
            message = message + ". Id Транзакции = " + result;
            AddNewPersonalAndCommonLog(brm, AbsTerm, message);
        }

        /// <summary>
        /// The result is RealAndHistory when the current value already is RealAndHistory, or when
        /// isReal is true and the current value is None or History. Every other case gives History;
        /// for example, isReal false with None yields History.
        /// </summary>
        public EnumTypeOpenPos GetTypeOpenPostion(EnumTypeOpenPos curTypeOpenPos, bool isReal)
        {
            if ((isReal && curTypeOpenPos == EnumTypeOpenPos.None) || (isReal && curTypeOpenPos == EnumTypeOpenPos.RealAndHistory))
                return EnumTypeOpenPos.RealAndHistory;
            else if ((isReal && curTypeOpenPos == EnumTypeOpenPos.History) || (!isReal && curTypeOpenPos == EnumTypeOpenPos.RealAndHistory) ||
                curTypeOpenPos == EnumTypeOpenPos.RealAndHistory)
                return EnumTypeOpenPos.RealAndHistory;
            else
                return EnumTypeOpenPos.History;
        }

        /// <summary>
        /// Returns the terminal's current server time. None of the parameters are read.
        /// </summary>
        public DateTime GetSignalTime(FinInfoInstrument finInfo, BaseRobotModel brm, InnerClassForTranslateParam inn)
        {
            DateTime timeServer = AbsTerm.TimeServer;
            return timeServer;
        }
        /// <summary>
        /// Like GetSignalTime, returns the terminal's server time and ignores its arguments.
        /// </summary>
        public DateTime GetTimeTransaction(FinInfoInstrument finInfo, BaseRobotModel brm, InnerClassForTranslateParam inn)
        {
            DateTime timeServer = AbsTerm.TimeServer;
            return timeServer;
        }
    }
}
