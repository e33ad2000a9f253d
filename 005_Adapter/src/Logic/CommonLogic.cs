/*
 * Turns script commands into order and position state for one robot. Execute sorts each command by
 * type, updates the robot's TradeList of TradesOpen entries, and either records fills at once
 * (Real, NormalDelay and pre-trade emulation) or sends transactions through the terminal (Demo;
 * DemoUnload fills the same models without sending). Execute stores the robot, command, instrument
 * data, direction and operation in fields that the private helpers read, so those helpers only
 * give correct results after Execute has set them in the same call. After each change,
 * GetCurPosition and GetPositionFromTradeList rebuild the net position and the per-trade Position
 * objects from the order models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapter.Config;
using Adapter.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using BelbeNor.Table;

namespace Adapter.Logic
{
    /// <summary>
    /// Определенный класс с методами для запуска терминала. Относится к адаптеру.
    /// </summary>
    public class CommonLogic
    {
        /// <summary>
        /// Устанавливаем ссылку на терминал.
        /// </summary>
        public AbstractTerminal AbsTerm { get; set; }
        /// <summary>
        /// Statistics calculator shared with statusAll.WorkwithTradeList. SetInitialStatistic is
        /// called on it after positions are rebuilt, so it always sees the refreshed TradeList.
        /// </summary>
        private StatisticLogik statistic;
        /// <summary>
        /// One CommonFunction instance, built from the terminal in the constructor and handed to
        /// every helper object, so logging, transaction ids and kill parameters all come from the
        /// same place.
        /// </summary>
        public CommonFunction _commonFunction;
        private CommonTimeWork _commonTimeWork;
        private RiskRobotLogic _riskRobotLogic;
        /// <summary>
        /// Used here only by ExecutePartialOrders.
        /// </summary>
        private MoveOrderLogik MoveOrderLogik { get; set; }
        /// <summary>
        /// Gates open and close signals in Execute (ExecuteOpenAcitve / ExecuteCloseAcitve) and
        /// runs ExecuteDeacitve from DeactivationLogic.
        /// </summary>
        private ActiveDeactiveLogic _activeDeacitveLogic;
        /// <summary>
        /// Created at field initialisation. The constructor sets its CommonFunctions, and the
        /// status methods also pass the same instance in as an argument.
        /// </summary>
        private StatusAllTypeOrderLogik statusAll = new StatusAllTypeOrderLogik();
        
        #region Переменные
        /// <summary>
        /// Set by GetTypeOrder on every Execute call that gets past the gating steps, starting from
        /// EnumStopOrders.Null each time.
        /// </summary>
        private EnumStopOrders _typeOrder;
        /// <summary>
        /// Direction of the current command, copied in Execute. It picks the open or close branch
        /// in AddPersonaAndCommonlLogs, the slippage side in CalculationOrderPriceForOpen, and the
        /// deal type in AddDealForSovetnic.
        /// </summary>
        private EnumDirectionPosition _dir;
        /// <summary>
        /// Buy or Sell of the current command. Fill prices use Offer for Buy and Bid for Sell, and
        /// it is written as the Operation of every order model the helpers fill.
        /// </summary>
        private EnumOperation _oper;

        /// <summary>
        /// Copied from the command. The sending calls read _inn.IsCryptoHedge directly rather than
        /// this field.
        /// </summary>
        private bool _isCryptoHedge;

        /// <summary>
        /// Instrument data fetched once per Execute. It supplies MinStep, Bid/Offer, LastPrice and
        /// the Min/MaxPrice corridor to the price calculations.
        /// </summary>
        private ScriptSolution.Data.FinInfoInstrument _finInfo;
        /// <summary>
        /// Robot of the current Execute call, set only after the OpenPosition and UpdatePos
        /// commands have returned. A second Execute call replaces it, together with _inn.
        /// </summary>
        private ScriptSolution.Model.BaseRobotModel _brm;
        /// <summary>
        /// Command data of the current call. AddInfoCloseOrderToTradeList may prefix its Signal, so
        /// the changed text stays in this object for the rest of the call.
        /// </summary>
        private ScriptSolution.Model.InnerClassForTranslateParam _inn;
        /// <summary>
        /// Operation comments passed as operComment. AddInfoCloseOrderToTradeList chooses its
        /// branch by exact equality with these strings, and CloseTime is also found by Contains in
        /// a close SignalName, so changing the text changes routing.
        /// </summary>
        const string CloseProfit = "Закрытие по профит";
        const string CloseTime = "Закрытие по времени удержания";
        const string CloseStop = "Закрытие по стоп";
        const string CloseFromScript = "Закрытие по сигналу из скрипта";
        const string CloseTralling = "Закрытие по треллинг профит";
        /// <summary>
        /// Per-day statistics. Execute clears them when the server date moves past
        /// StatisticRobot.LastDate.
        /// </summary>
        private ScriptSolution.Logic.Test.LogikStatisticDay _logikStatisticDay = new ScriptSolution.Logic.Test.LogikStatisticDay();
        #endregion

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CommonLogic(AbstractTerminal term)
        {
            // The terminal is stored first because CommonFunction and every helper created below
            // receive it. statusAll then gets the same CommonFunction, so all of them share one
            // instance.
            AbsTerm = term;
            _commonFunction = new CommonFunction(AbsTerm);
            statusAll.CommonFunctions = _commonFunction;
            MoveOrderLogik = new MoveOrderLogik(_commonFunction);
            _commonTimeWork = new CommonTimeWork(AbsTerm, _commonFunction);
            _riskRobotLogic = new RiskRobotLogic(AbsTerm, _commonFunction);
            _activeDeacitveLogic = new ActiveDeactiveLogic(AbsTerm, _commonFunction);
            statistic = new StatisticLogik(AbsTerm, _commonFunction);
        }

        #region Расчет объема

        /// <summary>
        /// Информация для операции.
        /// </summary>
        /// <returns>Информация для операции.</returns>
        private string GetMessage(double price, string comment)
        {
            // Uses the current position size when one exists and is positive, otherwise the
            // command lot. Example: Pos.Pos = 0 and Lot = 2 give a volume of 2. With Pos.Pos = 3
            // the volume is 3.
            double qty = _inn.Pos != null && _inn.Pos.Pos > 0 ? _inn.Pos.Pos : _inn.Lot;
            // Argument {5} is the volume and {4} is the signal plus comment. For example:
            // "OpenLong. Buy XYZ по цене 100 объем: 2. Сигнал: sig ".
            return string.Format("{0}. {1} {2} по цене {3} объем: {5}. Сигнал: {4}",
                _dir, _oper.ToString(), _inn.Symbol, price, _inn.Signal + " " + comment, qty);
                }
        /// <summary>
        /// Сообщение для риск - проэкта.
        /// </summary>
        /// <param name="comment"> Закрывающий коммент.</param>
        /// <returns>Информация для операции.</returns>
        private string GetMessageRm(double price, string comment)
        {
            // Reports the opposite close direction for an open: OpenLong is shown as CloseShort
            // and OpenShort as CloseLong. Any other direction leaves the label empty.
            string disirection = "";
            if (_dir == EnumDirectionPosition.OpenLong)
            {
                disirection = EnumDirectionPosition.CloseShort.ToString();
            }
            if (_dir == EnumDirectionPosition.OpenShort)
            {
                disirection = EnumDirectionPosition.CloseLong.ToString();
            }
            return string.Format("{0}. {1} {2} по цене {3}. Сигнал: {4}",
                disirection, _oper.ToString(), _inn.Symbol, price, _inn.Signal + " " + comment);
        }

        /// <summary>
        /// Получить необходимый тип заявки.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <param name="inn">Данные с пришедшей команды.</param>
        private void GetTypeOrder(ScriptSolution.Model.BaseRobotModel brm, ScriptSolution.Model.InnerClassForTranslateParam inn)
        {
            // Reset first so that a command matching none of the rules below leaves Null, not the
            // previous call's value.
            _typeOrder = EnumStopOrders.Null;
            // Real and NormalDelay robots keep Null. Only the other trading modes map commands to
            // exchange order types.
            if (brm.TypeRobot != EnumTradingMode.Real && brm.TypeRobot != EnumTradingMode.NormalDelay)
            {
                // стоп заявка на открытие позиции
                if (brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder)
                {
                    // Stop and trailing entries are mapped only when the opening management
                    // settings use physical orders. OpenStop or BuyStop becomes StopLimit.
                    if (ScriptSolution.Config.Cfg.EnumTypeCommand.OpenStop == inn.TypeCommand || ScriptSolution.Config.Cfg.EnumTypeCommand.BuyStop == inn.TypeCommand)
                    {
                        _typeOrder = EnumStopOrders.StopLimit;
                    }

                    // трейлинговая заявка на открытие позиции
                    if (ScriptSolution.Config.Cfg.EnumTypeCommand.OpenTrallingStop == inn.TypeCommand || ScriptSolution.Config.Cfg.EnumTypeCommand.BuyTrallingStop == inn.TypeCommand)
                    {
                        _typeOrder = EnumStopOrders.TrallingProfit;
                    }
                }

                // заявки на закрытие позиции
                if (inn.TypeCommand != ScriptSolution.Config.Cfg.EnumTypeCommand.FallBack &&
                    inn.TypeCommand != ScriptSolution.Config.Cfg.EnumTypeCommand.Resume)
                {
                    // Close-side mappings need physical close orders. Because they run after the
                    // open-side checks, a close command sets the final value.
                    if (brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder)
                    {
                        // трейлинговая заявка на закрытие позиции
                        if (ScriptSolution.Config.Cfg.EnumTypeCommand.CloseTrallingStop == inn.TypeCommand || ScriptSolution.Config.Cfg.EnumTypeCommand.SellTrallingStop == inn.TypeCommand)
                        {
                            _typeOrder = EnumStopOrders.TrallingProfit;
                        }

                        // стоп заявка на закрытие позиции
                        if (ScriptSolution.Config.Cfg.EnumTypeCommand.CloseStop == inn.TypeCommand || ScriptSolution.Config.Cfg.EnumTypeCommand.SellStop == inn.TypeCommand)
                        {
                            _typeOrder = EnumStopOrders.StopLimit;
                        }

                        // связанная заявка на закрытие позиции
                        if (ScriptSolution.Config.Cfg.EnumTypeCommand.LinkedOrders == inn.TypeCommand || ScriptSolution.Config.Cfg.EnumTypeCommand.LinkedOrdersForSell == inn.TypeCommand)
                        {
                            _typeOrder = EnumStopOrders.LinkedOrder;
                        }

                        // трейлинг или стоп заявка на закрытие позиции
                        if (ScriptSolution.Config.Cfg.EnumTypeCommand.CloseTrallingStopOrStop == inn.TypeCommand || ScriptSolution.Config.Cfg.EnumTypeCommand.SellTrallingStopOrStop == inn.TypeCommand)
                        {
                            _typeOrder = EnumStopOrders.StopAndTrallinProfit;
                        }
                    }
                }

                // FallBack and Resume take the robot's own stop configuration instead of the
                // command: each configured TypeStopLimit maps to its Send* counterpart, but only
                // when IsRealStop is set.
                if (inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.FallBack || inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.Resume)
                {
                    // Without IsRealStop, FallBack and Resume leave _typeOrder at Null.
                    if (brm.StopOrdersForRobot.IsRealStop)
                    {
                        if (brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopLimit)
                        {
                            _typeOrder = EnumStopOrders.SendStop;
                        }

                        if (brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.TrallingProfit)
                        {
                            _typeOrder = EnumStopOrders.SendTrallingStop;
                        }

                        if (brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.LinkedOrder)
                        {
                            _typeOrder = EnumStopOrders.SenlinkedOrder;
                        }

                        if (brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopAndTrallinProfit)
                        {
                            _typeOrder = EnumStopOrders.SendTrallingStopOrStop;
                        }

                        if (brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.Null)
                        {
                            _typeOrder = EnumStopOrders.SendOrder;
                        }
                    }
                }
            }
        }

        #endregion

        #region Обновление данных по позициям и расчет статистик

        /// <summary>
        /// Метод обновления данных по позициям и расчет статистик.
        /// </summary>
        /// <param name="brmodel">Робот.</param>
        /// <param name="inner">Структура с данными.</param>
        /// <param name="terminal">Терминал.</param>   
        public void Execute(ScriptSolution.Model.BaseRobotModel brmodel, ScriptSolution.Model.InnerClassForTranslateParam inner, AbstractTerminal terminal)
        {
            // OpenPosition sends one transaction built straight from the command and returns. It
            // creates no TradesOpen entry and leaves _brm, _inn and the other per-call fields
            // untouched.
            if (inner.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenPosition)
            {
                var par = new Adapter.Model.ParamOfTransactionModel();
                par.Operation = inner.Operation;
                // Starts as a limit order. Only the Market branch below switches IsMarketOrder on.
                par.IsMarketOrder = false;
                par.Account = inner.Account;
                par.ClientCode = inner.ClientCode;

                // A non-empty UpdateId is reused as the transaction id, so the terminal treats the
                // request as a change to that order. Otherwise a fresh id comes from
                // GetNextTranId.
                if (!string.IsNullOrEmpty(inner.IbTwsOrder.UpdateId))
                {
                    par.TrandId = inner.IbTwsOrder.UpdateId;
                }
                else
                {
                    par.TrandId = _commonFunction.GetNextTranId();
                }

                par.Symbol = inner.Symbol;
                par.ClassCode = inner.ClassCode;
                par.Price = inner.OrderPrice;
                par.StopPrice = inner.StopOrderPrice;
                par.StopPriceFilled = inner.StopFilled;
                par.Quantity = inner.Lot;
                par.TrallingprofitPrice = inner.TrallingProfitPriceActivation;
                par.TrallingProfiotstup = inner.TrallingProfitOtstupFromMinMax;
                // The trailing offset and spread are percentages when the matching flag is true,
                // otherwise price points.
                par.TrallingProfiotstupUnits = inner.TrallingProfitIsPercentsFromMinMax ? EnumTypeChange.Percents : EnumTypeChange.PricePoints;
                par.TrallingProfitSpred = inner.TrallingProfitSpred;
                par.TrallingProfitSpredUnits = inner.TrallingProfitIsPercentsSpred ? EnumTypeChange.Percents : EnumTypeChange.PricePoints; 
                // Defaults to NewOrder. The checks below override it by TypeOrders, and a value
                // matching none of them stays a plain non-market NewOrder.
                par.TypeOrder = EnumTypeTransaction.NewOrder;
                if (inner.TypeOrders == BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.Stop)
                {
                    par.TypeOrder = EnumTypeTransaction.StopLimit;
                }

                if (inner.TypeOrders == BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.TrallingStop)
                {
                    par.TypeOrder = EnumTypeTransaction.TrallingProfit;
                }

                if (inner.TypeOrders == BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.linkedOrder)
                {
                    par.TypeOrder = EnumTypeTransaction.StopLimitAndtralling;
                }

                // Market keeps the NewOrder transaction type and only sets the market flag.
                if (inner.TypeOrders == BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.Market)
                {
                    par.TypeOrder = EnumTypeTransaction.NewOrder;
                    par.IsMarketOrder = true;
                }

                // The Stop and StopLimit order types are both sent as a stop-limit transaction.
                if (inner.TypeOrders == BelbeNor.Config.CfgBelbeNor.EnumTypeOrders.StopLimit)
                {
                    par.TypeOrder = EnumTypeTransaction.StopLimit;
                }

                par.Comment = inner.Signal;
                par.IbTwsOrder = inner.IbTwsOrder;
                // The id returned by the terminal is stored back on the command so the caller can
                // track this order.
                inner.IdSimpleOrder = terminal.PreTransactionOrder(par);
                return;
            }

            // UpdatePos does not depend on the per-call fields, so it runs before they are set.
            if (inner.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.UpdatePos)
            {
                UpdatePos(brmodel, inner);
                return;
            }

            // From here on the helpers read _brm and _inn, so these two assignments must come
            // before any helper call.
            _brm = brmodel;
            _inn = inner;
            ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();
            trade.Account = _inn.Account;
            trade.ClientCode = _inn.ClientCode;

            // An empty command account falls back to the robot's account and client code. Both
            // fields are replaced together so they stay a matching pair.
            if (string.IsNullOrEmpty(trade.Account))
            {
                trade.Account = _brm.Account;
                trade.ClientCode = _brm.ClientCode;
            }

            // Statistic only recalculates statistics. It returns before instrument data is fetched
            // and before the day-change check.
            if (inner.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.Statistic)
            {
                statistic.SetStaticsParam(brmodel, null);
                return;
            }

            // Fetched before the signal and gating steps because the time-work and risk checks
            // below take _finInfo.
            _finInfo = _commonFunction.GetFinIfno(_brm, _inn);

            // 5. Если команда - отправить сигнал из скрипта - отправляем уведомление.
            if (inner.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SendSignal)
            {
                // Script signals raise a Sirena notice and a personal log line, and send no order.
                _commonFunction.Alert(EnumNotice.Sirena, new NoticeModel()
                {
                    Account = brmodel.ClientCode,
                    Comment = inner.Signal,
                    Time = terminal.TimeServer,
                    NameRobot = brmodel.Name,
                    NameStrategy = brmodel.NameScript,
                    Version = brmodel.ScriptVersion,
                    Symbol = inner.Symbol,
                    IsImportantMessage = inner.IsImportantMessage,
                });
                _commonFunction.AddNewPersonalLog(_brm, terminal, "Отправлен сигнал из скрипта: " + inner.Signal);
                return;
            }

            // если надо сообщение в лог добавить
            if (inner.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.AddMessageInLog)
            {
                // The text always goes to the personal log. It is raised as an ImportantMessage
                // notice only when the command flags it.
                _commonFunction.AddNewPersonalLog(brmodel, terminal, inner.Signal);
                if (inner.IsImportantMessage)
                {
                    _commonFunction.Alert(EnumNotice.ImportantMessage,
                    new NoticeModel()
                    {
                        Account = brmodel.ClientCode,
                        Comment = inner.Signal,
                        Time = terminal.TimeServer,
                        NameRobot = brmodel.Name,
                        NameStrategy = brmodel.NameScript,
                        Symbol = inner.Symbol,
                        Version = brmodel.ScriptVersion,
                    });
                }

                return;
            }

            // 6. Проверка на новый день. 
            if (brmodel.StatisticRobot.LastDate.Date != AbsTerm.TimeServer.Date)
            {
                statistic.ClearPrevDayStatForRiskDay(brmodel);
                _logikStatisticDay.ClearDataNewDay(brmodel);

                // 1.обновить время последнего обновления робота
                brmodel.StatisticRobot.LastDate = AbsTerm.TimeServer;

                // 2. Скопировать нужные поля для следующего дня
                brmodel.RiskRobotModel.ClearCopyParam();
            }

            // 7. Проверка на разрешение работы по времени для Обычного робота.
            // 7.5. Также отрабатываем сигнал RiskToBack для обычных роботов.
            if (_brm.NameScript != ConfigTermins.ModulNameRiskManager)
            {
                // CommonTimeWork.Execute is evaluated first, so it also runs for RiskToBack
                // commands. A false result or a RiskToBack command then ends processing. Robots
                // running the risk-manager script skip this gate.
                if (!_commonTimeWork.Execute(_brm, _inn, _finInfo) || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.RiskToBack)
                {
                    return;
                }
            }
            // Direction and operation are copied only after the gates, so commands that return
            // earlier leave the previous values in place.
            _dir = _inn.Direction;
            _oper = _inn.Operation;
            
            _isCryptoHedge = _inn.IsCryptoHedge;

            // 8. Установить период активации для робота и разрешение торговли на нем.
            if (_brm.NameScript != ConfigTermins.ModulNameRiskManager)
            {
                // A Risk command only updates the risk state. The command type is checked again
                // after the call, so processing goes on only if the risk logic changed
                // TypeCommand.
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.Risk)
                {
                    _riskRobotLogic.Execute(_brm, _inn, _finInfo);
                    if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.Risk)
                    {
                        return;
                    }
                }
                else if (_brm.TypeRobot == EnumTradingMode.Demo)
                {
                    // установить блокировку на вход если стоит блокировкнаа на вход после закрытия по стоп
                    if (_dir == EnumDirectionPosition.CloseLong || _dir == EnumDirectionPosition.CloseShort)
                    {
                        // есть блокировка на вход
                        if (!String.IsNullOrEmpty(_brm.RiskRobotModel.Status))
                        {
                            // For Demo robots a non-empty RiskRobotModel.Status drops close
                            // signals here.
                            return;
                        }
                    }
                }

                // 9. Дальше для обычного робота разрешение работы.
                if (_dir == EnumDirectionPosition.OpenLong || _dir == EnumDirectionPosition.OpenShort)
                {
                    // также для обычных роботов установить разрешение работы
                    if (!_riskRobotLogic.Execute(_brm, _inn, _finInfo))
                    {
                        // Open signals must also pass the risk logic. When it returns false the
                        // signal is dropped before any order type is chosen.
                        return;
                    }
                }

                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.AddMessageInLog || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SendSignal)
                {
                    return;
                }
            }

            // 11. Определяем необходимый тип заявки.
            GetTypeOrder(_brm, _inn);

            // 12. Обработка логики обработки профит трэйлинг, трэйлинг стоп. Обрабатывать до выставления новых заявок.
            // 12.1 Обработка логики обработки трэйлинг стопа.
            // 12.2 Снятие заявок если нужно.
            // 12.7 Активация открытия позиции.

            if (_dir != EnumDirectionPosition.AllClose)
            {
                // Open branch: the activation logic may veto the entry. Otherwise a new TradesOpen
                // is filled through AddPersonaAndCommonlLogs.
                if (_dir == EnumDirectionPosition.OpenLong || _dir ==EnumDirectionPosition.OpenShort)
                {
                    // A false result from the opening activation check drops the signal with no
                    // trade created.
                    if (!_activeDeacitveLogic.ExecuteOpenAcitve(_brm, _inn, _finInfo))
                    {
                        return;
                    }

                    // During pre-trade emulation, or for historical bars, the new trade is marked
                    // as emulated, so it is filled virtually instead of being sent.
                    if ((!_brm.IsPretradeEmulationEnd || _inn.IsHistorical))
                    {
                        trade.IsPretradeEmulationDeal = true;
                    }

                    // By operator precedence this reads (lot is about zero AND Quantity is
                    // "Скрипт") OR Quantity is "0". Either case marks the trade as emulated.
                    if (Math.Abs(_inn.Lot) < BelbeNor.Config.CfgBelbeNor.MyEpsilon && _brm.Quantity == "Скрипт" || _brm.Quantity == "0")
                    {
                        trade.IsPretradeEmulationDeal = true;
                    }

                    // Instrument data, info and the always-move flag go onto the trade before it
                    // is logged and filled.
                    trade.FinInfo = _finInfo;

                    trade.Info = _inn.Info;
                    trade.IsAlwayMoveLimitOpen = _inn.IsAlwaysMoveLimit;
                    // Open signals pass the command's order price and an empty comment. The
                    // slippage-adjusted price is worked out inside.
                    AddPersonaAndCommonlLogs(_brm, _inn, trade, _inn.OrderPrice, "");
                }
                else
                {
                    // Close branch: emulation marking is decided before the close activation
                    // check, the reverse of the open branch.
                    if ((!_brm.IsPretradeEmulationEnd || _inn.IsHistorical))
                    {
                        trade.IsPretradeEmulationDeal = true;
                    }

                    // Блок закрытия позиции           
                    if (!_activeDeacitveLogic.ExecuteCloseAcitve(_brm, _inn, _finInfo))
                    {
                        return;
                    }

                    // Далее работа с сигналом закрытия позиции.
                    for (int i1 = 0; i1 < _brm.TradeList.Count; i1++)
                    {
                        // Each open trade is tested against the command's position. More than one
                        // trade can be closed by a single command.
                        ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen openTrade = _brm.TradeList[i1];

                        // The trade's side must match the position's side. A trade counts as short
                        // or long if any of its limit, stop-fill or trailing-fill entry models has
                        // that operation.
                        if (inner.Pos.IsShort == true && (openTrade.OpenTradeModel.Operation == EnumOperation.Sell || openTrade.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Sell || openTrade.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Sell) || inner.Pos.IsLong == true && (openTrade.OpenTradeModel.Operation == EnumOperation.Buy || openTrade.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy || openTrade.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy))
                        {
                            // Entry signal name and symbol must both match those of the position
                            // on at least one of the three entry models.
                            if ((openTrade.OpenTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenTradeModel.Symbol == _inn.Pos.Symbol) || (openTrade.OpenOrderFromStopOrderTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenOrderFromStopOrderTradeModel.Symbol == _inn.Pos.Symbol) || openTrade.OpenOrderFromTrallingProfitTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenOrderFromTrallingProfitTradeModel.Symbol == _inn.Pos.Symbol)
                            {
                                // проверка на новую транзакцию
                                if (openTrade.Deals.Count > 0)
                                {
                                    // With a non-zero position: after emulation any matching
                                    // trade, during emulation only emulated trades or real trades
                                    // entered on an earlier bar. With a zero position: any trade
                                    // during emulation, or emulated trades afterwards.
                                    if (_inn.Pos.Pos != 0 && ((!_brm.IsPretradeEmulationEnd && (openTrade.IsPretradeEmulationDeal || (!openTrade.IsPretradeEmulationDeal && openTrade.PositionTrade.EntryBar < _inn.Bar))) || _brm.IsPretradeEmulationEnd) || (_inn.Pos.Pos == 0 && (!_brm.IsPretradeEmulationEnd || openTrade.IsPretradeEmulationDeal)))
                                    {
                                        // Minimum holding bars. Example: BarEnter 10, Bar 11 and
                                        // CountIsNotCloseOneCandle 2 give 1 < 2, so Execute
                                        // returns at once, skipping the remaining trades and the
                                        // position refresh at the end.
                                        if (_inn.Bar - openTrade.Statistic.BarEnter < _brm.StopOrdersForRobot.CountIsNotCloseOneCandle)
                                        {
                                            return;
                                        }

                                        // A close on a historical bar turns the trade into an
                                        // emulated one so the close is filled virtually.
                                        if (_inn.IsHistorical)
                                        {
                                            openTrade.IsPretradeEmulationDeal = true;
                                        }

                                        // The always-move flag of the closing order is copied from
                                        // the current command.
                                        trade.IsAlwaysMoveLimitClose = _inn.IsAlwaysMoveLimit;

                                        // отработка команд закрытия 
                                        if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.FallBack || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.Resume)
                                        {
                                            // робот может остановиться только если на всех закрывающих заявках стоит неработающий статус! 
                                            if (!openTrade.CloseTradeModel.MoveOrder
                                                && !openTrade.CloseOrderFromStopOrderTradeModel.MoveOrder
                                                && !openTrade.CloseOrderFromTrallingProfitTradeModel.MoveOrder)
                                            {
                                                // закрытие по времени позиции после открытия
                                                if (_brm.StopOrdersForRobot.IsCloseTimePozAfterOpen && _brm.StopOrdersForRobot.CloseTimePozAfterOpen > 0 && _inn.Bar <= 0 && openTrade.Deals.Count > 0)
                                                {
                                                    // The close price is set to the last price before
                                                    // the elapsed-time test, so it changes on each pass
                                                    // while the condition holds, even when no close
                                                    // follows.
                                                    openTrade.CloseTradeModel.Price = _finInfo.Security.LastPrice;
                                                    // Example: first deal at 12:00:00 with
                                                    // CloseTimePozAfterOpen = 300 closes once server
                                                    // time reaches 12:05:00.
                                                    if (openTrade.Deals[0].DateDeal.AddSeconds(_brm.StopOrdersForRobot.CloseTimePozAfterOpen) <= AbsTerm.TimeServer)
                                                    {
                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseTradeModel.Price, CloseTime);
                                                    }
                                                }

                                                // отработка закрывающих заявок в нашей логике рабочих
                                                if (_brm.StopOrdersForRobot.TypeStopLimit != EnumStopOrders.StopLimit && (string.IsNullOrWhiteSpace(openTrade.CloseTradeModel.SignalName) || !openTrade.CloseTradeModel.SignalName.Contains(CloseTime)))
                                                {
                                                    // The virtual stop/trailing/profit checks run in
                                                    // Real, NormalDelay, during emulation, for emulated
                                                    // trades, or in Demo/DemoUnload without real stops
                                                    // once no closing order has been placed yet.
                                                    if (_brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay || !_brm.IsPretradeEmulationEnd || openTrade.IsPretradeEmulationDeal || (!_brm.StopOrdersForRobot.IsRealStop && (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload) && _brm.IsPretradeEmulationEnd && openTrade.CloseTradeModel.Status == EnumOrderStatus.None))
                                                    {
                                                        // Any exception raised by these price checks is
                                                        // caught and discarded, and the loop moves on to the
                                                        // next trade.
                                                        try
                                                        {
                                                            // Checks run only on the live bar (Bar == 0) with a
                                                            // known last price. IsSendStop stops a second close
                                                            // once any close model has left None.
                                                            if (openTrade.Operation == EnumOperation.Buy || openTrade.OpenTradeModel.Operation == EnumOperation.Buy)
                                                            {
                                                                if (_inn.Bar == 0 && _finInfo.Security.LastPrice > 0)
                                                                {
                                                                    // Long stop: a stop at 95 with the last price at 94
                                                                    // triggers, since 95 >= 94.
                                                                    if (openTrade.CloseStopOrderTradeModel.Price >= _finInfo.Security.LastPrice && openTrade.CloseStopOrderTradeModel.Price > 0 && !IsSendStop(openTrade))
                                                                    {
                                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseStopOrderTradeModel.Price, CloseStop);
                                                                    }

                                                                    // The long trailing level triggers like a stop, but
                                                                    // only when IsAcitve is set.
                                                                    if (openTrade.CloseTrallingProfitTradeModel.Price >= _finInfo.Security.LastPrice && openTrade.CloseTrallingProfitTradeModel.IsAcitve && openTrade.CloseTrallingProfitTradeModel.Price > 0 && !IsSendStop(openTrade))
                                                                    {
                                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseTrallingProfitTradeModel.Price, CloseTralling);
                                                                    }

                                                                    // Long profit: a target at 110 with the last price
                                                                    // at 111 triggers, since 110 <= 111.
                                                                    if (openTrade.CloseTradeModel.Price <= _finInfo.Security.LastPrice && openTrade.CloseTradeModel.Price > 0 && !IsSendStop(openTrade))
                                                                    {
                                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseTradeModel.Price, CloseProfit);
                                                                    }
                                                                }
                                                            }

                                                            // если позиция шорт - проверяем на закрытие стопом и профитом
                                                            if (openTrade.Operation == EnumOperation.Sell || openTrade.OpenTradeModel.Operation == EnumOperation.Sell)

                                                            {
                                                                // Short positions mirror the long tests: stop and
                                                                // trailing trigger when the price rises to them,
                                                                // profit when it falls to the target.
                                                                if (_inn.Bar == 0 && _finInfo.Security.LastPrice > 0)
                                                                {
                                                                    if (openTrade.CloseStopOrderTradeModel.Price <= _finInfo.Security.LastPrice && openTrade.CloseStopOrderTradeModel.Price > 0 && !IsSendStop(openTrade))
                                                                    {
                                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseStopOrderTradeModel.Price, CloseStop);
                                                                    }

                                                                    if (openTrade.CloseTrallingProfitTradeModel.Price <= _finInfo.Security.LastPrice && openTrade.CloseTrallingProfitTradeModel.IsAcitve && openTrade.CloseTrallingProfitTradeModel.Price > 0 && !IsSendStop(openTrade))
                                                                    {
                                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseTrallingProfitTradeModel.Price, CloseTralling);
                                                                    }

                                                                    if (openTrade.CloseTradeModel.Price >= _finInfo.Security.LastPrice && openTrade.CloseTradeModel.Price > 0 && !IsSendStop(openTrade))
                                                                    {
                                                                        AddPersonaAndCommonlLogs(_brm, _inn, openTrade, openTrade.CloseTradeModel.Price, CloseProfit);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }

                                                    // если стоп заявка на закрытие 
                                                    if (_brm.StopOrdersForRobot.IsRealStop && _brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopLimit)
                                                    {
                                                        if (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                                                        {
                                                            if (_brm.IsPretradeEmulationEnd && !openTrade.IsPretradeEmulationDeal)
                                                            {
                                                                SendStopOrderFromForm(openTrade, "Выставление стоп-лимит из формы робота");
                                                                openTrade.CloseTypeOrder = EnumStopOrders.SendStop;
                                                            }
                                                        }
                                                    }

                                                    // если это лимитная заявка на выход
                                                    if (_brm.StopOrdersForRobot.IsRealStop && _brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.Null)
                                                    {
                                                        if (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                                                        {
                                                            if (_brm.IsPretradeEmulationEnd && !openTrade.IsPretradeEmulationDeal)
                                                            {
                                                                // Limit exit configured on the robot: after
                                                                // emulation, non-emulated Demo trades get a real
                                                                // closing limit order, and CloseTypeOrder records
                                                                // it.
                                                                SendOrderFromForm(openTrade, "Выставление лимитоной заявки из формы робота");
                                                                openTrade.CloseTypeOrder = EnumStopOrders.SendOrder;
                                                            }
                                                        }
                                                    }

                                                    // если это связанная заявка на закрытие
                                                    if (_brm.StopOrdersForRobot.IsRealStop && _brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.LinkedOrder)
                                                    {
                                                        if (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                                                        {
                                                            if (_brm.IsPretradeEmulationEnd && !openTrade.IsPretradeEmulationDeal)
                                                            {
                                                                // Linked exit: SendStopOrderFromForm places the
                                                                // limit and stop pair. CloseTypeOrder records that
                                                                // it was sent.
                                                                SendStopOrderFromForm(openTrade, "Выставление связанной заявки из формы робота");
                                                                openTrade.CloseTypeOrder = EnumStopOrders.SenlinkedOrder;
                                                            }
                                                        }
                                                    }

                                                    // если это трйлинг стоп
                                                    if (_brm.StopOrdersForRobot.IsRealStop && _brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.TrallingProfit)
                                                    {
                                                        if (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                                                        {
                                                            if (_brm.IsPretradeEmulationEnd && !openTrade.IsPretradeEmulationDeal)
                                                            {
                                                                SendStopOrderFromForm(openTrade, "Выставление треллинг-профит из формы робота");
                                                                openTrade.CloseTypeOrder = EnumStopOrders.SendTrallingStop;
                                                            }
                                                        }
                                                    }

                                                    // если это тралинг и стоп лимит
                                                    if (_brm.StopOrdersForRobot.IsRealStop && _brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopAndTrallinProfit)
                                                    {
                                                        if (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                                                        {
                                                            if (_brm.IsPretradeEmulationEnd && !openTrade.IsPretradeEmulationDeal)
                                                            {
                                                                SendStopOrderFromForm(openTrade, "Выставление треллинг-профит и стоп-лимит из формы робота");
                                                                openTrade.CloseTypeOrder = EnumStopOrders.SendTrallingStopOrStop;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else // если это не команда остановки - закрываем позицию по сигналу из скрипта
                                        {
                                            // Any close command other than FallBack or Resume
                                            // closes the trade at the command's order price,
                                            // tagged as a script close.
                                            AddPersonaAndCommonlLogs(_brm, _inn, openTrade, _inn.OrderPrice, CloseFromScript);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // During emulation, positions and the trade list are processed right away so later
                // bars see the updated state.
                if (!_brm.IsPretradeEmulationEnd)
                {
                    GetCurPosition(_brm);
                    GetPositionFromTradeList(_brm);
                    WorkwithTradeList(_brm, AbsTerm);
                }
            }
            else
            {
                // AllClose cancels orders only after emulation. During emulation it only refreshes
                // positions below.
                if (_brm.IsPretradeEmulationEnd)
                {
                    SetKillOrders();
                }
            }

            // Every path that reaches here rebuilds the net position and the Position objects.
            // Initial statistics are refreshed while emulation is still running.
            GetCurPosition(_brm);
            if (!_brm.IsPretradeEmulationEnd)
            {
                statistic.SetInitialStatistic(_brm, _inn);
            }

            GetPositionFromTradeList(_brm);
        }

        /// <summary>
        /// Снять заявки из скрипта.
        /// </summary>
        private void SetKillOrders()
        {
            // Demo and DemoUnload robots after emulation cancel by command kind, and only on
            // trades that match the position's side, signal and symbol.
            if ((_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload) && _brm.IsPretradeEmulationEnd)
            {
                foreach (ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen openTrade in _brm.TradeList)
                {
                    // если имя совпадают - продолжаем работу 
                    if ((_inn.Pos.IsShort == true && (openTrade.OpenTradeModel.Operation == EnumOperation.Sell || openTrade.OpenStopOrderTradeModel.Operation == EnumOperation.Sell || openTrade.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Sell || openTrade.OpenTrallingProfitTradeModel.Operation == EnumOperation.Sell || openTrade.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Sell)) || (_inn.Pos.IsLong == true && (openTrade.OpenTradeModel.Operation == EnumOperation.Buy || openTrade.OpenStopOrderTradeModel.Operation == EnumOperation.Buy || openTrade.OpenOrderFromStopOrderTradeModel.Operation == EnumOperation.Buy || openTrade.OpenTrallingProfitTradeModel.Operation == EnumOperation.Buy || openTrade.OpenOrderFromTrallingProfitTradeModel.Operation == EnumOperation.Buy)))
                    {
                        // Matching runs over all five entry models, including the stop and
                        // trailing order models themselves, unlike the close loop in Execute.
                        if (openTrade.OpenTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenTradeModel.Symbol == _inn.Pos.Symbol || openTrade.OpenStopOrderTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenStopOrderTradeModel.Symbol == _inn.Pos.Symbol || openTrade.OpenOrderFromStopOrderTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenOrderFromStopOrderTradeModel.Symbol == _inn.Pos.Symbol || openTrade.OpenTrallingProfitTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenTrallingProfitTradeModel.Symbol == _inn.Pos.Symbol || openTrade.OpenOrderFromTrallingProfitTradeModel.SignalName == _inn.Pos.EntryNameSignal && openTrade.OpenOrderFromTrallingProfitTradeModel.Symbol == _inn.Pos.Symbol)
                        {
                            // заявки на снятие
                            if (ScriptSolution.Config.Cfg.EnumTypeCommand.KillWorkLimit == _inn.TypeCommand)
                            {
                                // лимитный на открытие 
                                if (KillOrderFromScript(_brm, openTrade.OpenTradeModel, _inn, openTrade))
                                {
                                    return;
                                }

                                // бирженовой заявки на открытие 
                                if (KillOrderFromScript(_brm, openTrade.OpenOrderFromStopOrderTradeModel, _inn, openTrade))
                                {
                                    return;
                                }

                                // бирженовой заявки на открытие трейлинг профит 
                                if (KillOrderFromScript(_brm, openTrade.OpenOrderFromTrallingProfitTradeModel, _inn, openTrade))
                                {
                                    return;
                                }
                            }

                            // KillCloseLimit targets the closing limit order and the orders
                            // created by the closing stop and trailing.
                            if (ScriptSolution.Config.Cfg.EnumTypeCommand.KillCloseLimit == _inn.TypeCommand)
                            {
                                // лимитный на закрытие 
                                if (KillOrderFromScript(_brm, openTrade.CloseTradeModel, _inn, openTrade))
                                {
                                    return;
                                }

                                // бирженовой заявки на закрытие 
                                if (KillOrderFromScript(_brm, openTrade.CloseOrderFromStopOrderTradeModel, _inn, openTrade))
                                {
                                    return;
                                }

                                // бирженовой заявки на закрытие трейлинг профит 
                                if (KillOrderFromScript(_brm, openTrade.CloseOrderFromTrallingProfitTradeModel, _inn, openTrade))
                                {
                                    return;
                                }
                            }

                            // KillWorkStop targets the entry stop and entry trailing orders.
                            // KillCloseStop below targets their closing counterparts.
                            if (ScriptSolution.Config.Cfg.EnumTypeCommand.KillWorkStop == _inn.TypeCommand)
                            {
                                // стоп
                                if (KillStopOrderFromScript(_brm, openTrade.OpenStopOrderTradeModel, _inn, openTrade))
                                {
                                    return;
                                }

                                // траллинг 
                                if (KillTrallingStopFromScript(_brm, openTrade.OpenTrallingProfitTradeModel, _inn, openTrade))
                                {
                                    return;
                                }
                            }

                            if (ScriptSolution.Config.Cfg.EnumTypeCommand.KillCloseStop == _inn.TypeCommand)
                            {
                                // стоп 
                                if (KillStopOrderFromScript(_brm, openTrade.CloseStopOrderTradeModel, _inn, openTrade))
                                {
                                    return;
                                }

                                // траллинг 
                                if (KillTrallingStopFromScript(_brm, openTrade.CloseTrallingProfitTradeModel, _inn, openTrade))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else // в остальных режимах работы здесь снятие заявок
            {
                // In the other modes only KillCloseStop is handled. It acts on the first trade
                // that has a trailing model and then returns.
                foreach (ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen openTrade in _brm.TradeList)
                {
                    // снятие тралинг-заявкок 
                    if (ScriptSolution.Config.Cfg.EnumTypeCommand.KillCloseStop == _inn.TypeCommand && !string.IsNullOrEmpty(openTrade.OpenTrallingProfitTradeModel.Symbol))
                    {
                        KillTrallingStopFromScript(_brm, openTrade.OpenTrallingProfitTradeModel, _inn, openTrade);
                        // The trade is removed whether or not the kill request was actually sent.
                        // The method returns right after, so the foreach loop never continues over
                        // the changed list.
                        _brm.TradeList.Remove(openTrade);
                        return;
                    }

                    if (ScriptSolution.Config.Cfg.EnumTypeCommand.KillCloseStop == _inn.TypeCommand && !string.IsNullOrEmpty(openTrade.CloseTrallingProfitTradeModel.Symbol))
                    {
                        KillTrallingStopFromScript(_brm, openTrade.CloseTrallingProfitTradeModel, _inn, openTrade);
                        // The closing trailing model is cleared before removal, so any remaining
                        // reference to it no longer carries prices or a symbol.
                        openTrade.CloseTrallingProfitTradeModel.Symbol = null;
                        openTrade.CloseTrallingProfitTradeModel.PriceActivation = 0;
                        openTrade.CloseTrallingProfitTradeModel.Price = 0;
                        openTrade.CloseTrallingProfitTradeModel.PriceMinMax = 0;
                        _brm.TradeList.Remove(openTrade);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// снять заявку из формы риск-проэкта.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <param name="order">Заявка.</param>
        public void KillOrderRm(ScriptSolution.Model.BaseRobotModel brm, IOrders order)
        {
            // Only an active order with an exchange id is cancelled. It uses the robot's own
            // account and client code, not the command's.
            if (order.Status == EnumOrderStatus.Active && !string.IsNullOrWhiteSpace(order.OrderId))

            {
                ParamOfTransactionModel par = new ParamOfTransactionModel();
                par.Account = brm.Account;
                par.ClientCode = brm.ClientCode;
                // Both Rm kill methods use the fixed transaction id "500" instead of
                // GetNextTranId.
                par.TrandId = 500.ToString();
                par.OrderNumberForKill = order.OrderId;
                par.OrderIdForKill = order.UserId;
                par.Symbol = order.Symbol;
                par.ClassCode = order.ClassCode;
                par.TypeOrder = EnumTypeTransaction.KillOrder;

                AbsTerm.PreTransactionOrder(par);
            }
        }

        /// <summary>
        /// снять заявку из формы риск-проэкта.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <param name="stopOrder">Заявка.</param>
        public void KillStopOrderRm(ScriptSolution.Model.BaseRobotModel brm, IStop stopOrder)
        {
            // The stop-order variant takes the stop's Number and Id instead of OrderId and UserId.
            if (stopOrder.Status == EnumOrderStatus.Active && !string.IsNullOrWhiteSpace(stopOrder.Number))

            {
                ParamOfTransactionModel par = new ParamOfTransactionModel();
                par.Account = brm.Account;
                par.ClientCode = brm.ClientCode;
                par.TrandId = 500.ToString();
                par.StopOrderNumberForKill = stopOrder.Number;
                par.StopOrderIdForKill = stopOrder.Id;
                par.Symbol = stopOrder.Symbol;
                par.ClassCode = stopOrder.ClassCode;
                par.TypeOrder = EnumTypeTransaction.KillStopOrder;

                AbsTerm.PreTransactionOrder(par);
            }
        }

        /// <summary>
        /// Проверка нужно ли снимать заявку.
        /// </summary>
        /// <param name="brModel">Модель робота.</param>
        /// <param name="order">Заявка.</param>
        /// <param name="inn">Внутренняя структура.</param>
        /// <param name="trade">Список сделок.</param>
        /// <returns> Пришли ли мы на снятие заявки.</returns>
        private bool KillOrderFromScript(ScriptSolution.Model.BaseRobotModel brModel, IOrderTrade order, ScriptSolution.Model.InnerClassForTranslateParam inn, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // The order is cancelled only when it is not already flagged Kill, is Active and has
            // an exchange Number.
            if (!order.Kill && order.Status == EnumOrderStatus.Active && !string.IsNullOrWhiteSpace(order.Number))
            {
                // Allows at most one request per five seconds. Example: KillDate 10:00:00 and
                // server time 10:00:04 gives 10:00:05 < 10:00:04, false, so nothing is sent. At
                // 10:00:06 it is sent. A KillDate on an earlier date always passes.
                if (order.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || order.KillDate.Date != AbsTerm.TimeServer.Date)
                {
                    order.KillDate = AbsTerm.TimeServer;
                    order.KillComment = "    " + order.Number + " Id=" + order.Id + " Снятие заявки по условиям из скрипта. " + inn.Signal;
                    _commonFunction.AddNewPersonalLog(brModel, AbsTerm, order.KillComment);
                    // DemoUnload writes the log entry and updates KillDate but sends no
                    // transaction.
                    if (brModel.TypeRobot != EnumTradingMode.DemoUnload)
                    {
                        ParamOfTransactionModel t = _commonFunction.GetParamOfTranscationModelForKillOrder(brModel, AbsTerm, order);
                        // When the command carries both account and client code, they replace the
                        // defaults, and the order's move state is reset so it is not moved again
                        // after the kill.
                        if (!string.IsNullOrWhiteSpace(inn.Account) && !string.IsNullOrWhiteSpace(inn.ClientCode))
                        {
                            t.Account = inn.Account;
                            t.ClientCode = inn.ClientCode;
                            order.MoveOrder = false;
                            order.MoveCurCountOrder = 0;
                        }

                        AbsTerm.PreTransactionOrder(t);
                    }
                }
            }

            // The result is false on every path. The method works through its kill request,
            // KillDate and log entry.
            return false;
        }

        /// <summary>
        /// Проверка нужно ли снимать стоп заявку.
        /// </summary>
        /// <param name="brModel">Модель робота.</param>
        /// <param name="stopOrder">Заявка.</param>
        /// <param name="inn">Внутренняя структура.</param>
        /// <param name="trade">Список сделок.</param>
        /// <returns> Пришли ли мы на снятие заявки.</returns>
        private bool KillStopOrderFromScript(ScriptSolution.Model.BaseRobotModel brModel, IStopOrderTrade stopOrder, ScriptSolution.Model.InnerClassForTranslateParam inn, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // Stop orders do not check a Kill flag, only Active status and a non-blank Number.
            if (stopOrder.Status == EnumOrderStatus.Active && !string.IsNullOrWhiteSpace(stopOrder.Number))

            {
                // The same five-second throttle as KillOrderFromScript, keyed on the stop's own
                // KillDate.
                if (stopOrder.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || stopOrder.KillDate.Date != AbsTerm.TimeServer.Date)
                {
                    stopOrder.KillDate = AbsTerm.TimeServer;
                    stopOrder.KillComment = "Номер стоп-заявки " + stopOrder.Number + " Id=" + stopOrder.Id + " Снятие стоп-заявки по условиям из скрипта. " + inn.Signal;
                    _commonFunction.AddNewPersonalLog(brModel, AbsTerm, stopOrder.KillComment);
                    // The kill goes out as a KillStopOrder transaction through
                    // GetParamOfTranscationModelStop... built by
                    // GetParamOfTranscationModelForKillStop.
                    if (brModel.TypeRobot != EnumTradingMode.DemoUnload)
                    {
                        AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, stopOrder.Number,
                            stopOrder.Symbol, stopOrder.ClassCode, stopOrder.Id, AbsTerm, brModel));
                    }
                }
            }

            // Returns false on every path, like the other kill helpers.
            return false;
        }

        /// <summary>
        /// Проверка нужно ли снимать траллинг стоп заявку.
        /// </summary>
        /// <param name="brModel">Модель робота.</param>
        /// <param name="trallStopRobot">Заявка.</param>
        /// <param name="inn">Внутренняя структура.</param>
        /// <param name="trade">Список сделок.</param>
        /// <returns> Пришли ли мы на снятие заявки.</returns>
        private bool KillTrallingStopFromScript(ScriptSolution.Model.BaseRobotModel brModel, ITrallingProfitTrade trallStopRobot, ScriptSolution.Model.InnerClassForTranslateParam inn, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // Trailing orders are also cancelled through a KillStopOrder transaction.
            if (trallStopRobot.Status == EnumOrderStatus.Active)
            {
                // The full-timestamp test needs more than ten seconds since KillDate. Example:
                // KillDate 10:00:00 allows a new request only after 10:00:10. The test below then
                // adds the five-second time-of-day check.
                if (trallStopRobot.KillDate.AddSeconds(10) < AbsTerm.TimeServer && !string.IsNullOrWhiteSpace(trallStopRobot.Number))
                {
                    if (trallStopRobot.KillDate.AddSeconds(5).TimeOfDay < AbsTerm.TimeServer.TimeOfDay || trallStopRobot.KillDate.Date != AbsTerm.TimeServer.Date)
                    {
                        trallStopRobot.KillDate = AbsTerm.TimeServer;
                        trallStopRobot.KillComment = "Номер треллинг-стоп " + trallStopRobot.Number + " Id=" + trallStopRobot.Id + " Снятие треллинг-заявки по условиям из скрипта. " + inn.Signal;
                        _commonFunction.AddNewPersonalLog(brModel, AbsTerm, trallStopRobot.KillComment);
                        if (brModel.TypeRobot != EnumTradingMode.DemoUnload)
                        {
                            AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelForKillStop(EnumTypeTransaction.KillStopOrder, trallStopRobot.Number,
                                trallStopRobot.Symbol, trallStopRobot.ClassCode, trallStopRobot.Id, AbsTerm, brModel));
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Проверка отправлены ли заявки на закрытие.
        /// </summary>
        /// <param name="trade">Список сделок.</param>
        /// <returns> Отправлена ли хоть одна заявка на закрытие.</returns>
        private bool IsSendStop(ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // True as soon as any of the three closing models has left None. The virtual checks in
            // Execute use this to avoid a second close.
            if (trade.CloseTradeModel.Status != EnumOrderStatus.None ||
                trade.CloseStopOrderTradeModel.Status != EnumOrderStatus.None ||
                trade.CloseTrallingProfitTradeModel.Status != EnumOrderStatus.None)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Действия с заявками. отправка остановка снятия.

        /// <summary>
        /// Рассчитать цену для открытия позиции.
        /// </summary>
        /// <param name="manOrders">Настройки цен открытия закрытия.</param>
        /// <param name="price">Цена сигнала.</param>
        /// <returns>Цена.</returns>
        private double CalculationOrderPriceForOpen(ScriptSolution.Model.ManagmentOrders manOrders, double price)
        {
            // Despite its name it serves both sides: AddPersonaAndCommonlLogs passes open settings
            // for entries and close settings for exits. During emulation the signal price is
            // returned unchanged.
            double priceAct = price;
            if (!_brm.IsPretradeEmulationEnd)
            {
                return priceAct;
            }

            // расчет для открытия позиции
            if (manOrders.OrderType == EnumTypeOrder.Limit)
            {
                // Buy-side limits (OpenLong, CloseShort) move the price up. Market settings skip
                // both blocks and return the signal price.
                if ((_dir == EnumDirectionPosition.OpenLong || _dir == EnumDirectionPosition.CloseShort))
                {
                    // An individual slippage above 1e-9 is added in price units and takes priority
                    // over the configured slippage.
                    if (_inn.IndividualSlippage > 1e-9)
                    {
                        priceAct = ConfigTermins.GetValueScale(_finInfo, priceAct + _inn.IndividualSlippage, false);
                    }
                    else
                    {
                        // Default unit is steps. Example: price 100, slippage 2, MinStep 0.5 gives
                        // 100 + 2 × 0.5 = 101, then GetValueScale is applied.
                        priceAct = ConfigTermins.GetValueScale(_finInfo, price + manOrders.SlippageInitialorder * _finInfo.Security.MinStep, false);

                        // PriceCurrency adds the slippage as a raw amount and skips GetValueScale.
                        // Example: 100 + 2 = 102.
                        if (manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                        {
                            priceAct = price + manOrders.SlippageInitialorder;
                        }

                        if (manOrders.TypeSlippageInitialorder == EnumTypeChange.Percents)
                        {
                            // Percents example: 100 × (1 + 2/100) = 102, then GetValueScale is
                            // applied.
                            priceAct = ConfigTermins.GetValueScale(_finInfo, price * (1 + (manOrders.SlippageInitialorder / 100)), false);
                        }
                    }

                    // значение цены не больше ценового коридора
                    if (_finInfo.Security.MaxPrice > CfgBelbeNor.MyEpsilon && priceAct > _finInfo.Security.MaxPrice)
                    {
                        // Clamped to the upper price corridor. A MaxPrice at or below epsilon is
                        // treated as unset.
                        priceAct = _finInfo.Security.MaxPrice;
                    }
                }
            }

            if (manOrders.OrderType == EnumTypeOrder.Limit)
            {
                // Sell-side limits (OpenShort, CloseLong) mirror the buy rules with subtraction.
                // Example in steps: 100 − 2 × 0.5 = 99.
                if (_dir == EnumDirectionPosition.OpenShort || _dir == EnumDirectionPosition.CloseLong)
                {
                    if (_inn.IndividualSlippage > 1e-9)
                    {
                        priceAct = ConfigTermins.GetValueScale(_finInfo, priceAct - _inn.IndividualSlippage, false);
                    }
                    else
                    {
                        priceAct = ConfigTermins.GetValueScale(_finInfo, price - manOrders.SlippageInitialorder * _finInfo.Security.MinStep, false);

                        if (manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                        {
                            priceAct = price - manOrders.SlippageInitialorder;
                        }

                        if (manOrders.TypeSlippageInitialorder == EnumTypeChange.Percents)
                        {
                            priceAct = ConfigTermins.GetValueScale(_finInfo, price * (1 - (manOrders.SlippageInitialorder / 100)), false);
                        }
                    }

                    // значении цены не меньше ценового коридора
                    if (_finInfo.Security.MinPrice > CfgBelbeNor.MyEpsilon && priceAct < _finInfo.Security.MinPrice)
                    {
                        // Clamped to the lower corridor. A MinPrice at or below epsilon is treated
                        // as unset.
                        priceAct = _finInfo.Security.MinPrice;
                    }
                }
            }

            return priceAct;
        }

        /// <summary>
        /// Добавить лог и отправить заявку.
        /// </summary>
        /// <param name="brmModel">Робот.</param>
        /// <param name="inn">Внутренняя структура.</param>
        /// <param name="trade">Трейд.</param>
        /// <param name="price">Цена.</param>
        /// <param name="operComment">Операционный комментарий.</param>
        public void AddPersonaAndCommonlLogs(ScriptSolution.Model.BaseRobotModel brmModel, ScriptSolution.Model.InnerClassForTranslateParam inn, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade, double price, string operComment)
        {
            // заявки не отправляем, если уже отправили все закрывающие
            if (trade.CloseTradeModel.Status == EnumOrderStatus.None || trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.None || trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.None)
            {
                // указываем детали заявки
                string message = "";
                // The message text is built only after emulation, so emulated fills carry an empty
                // message. Risk-manager robots get the reversed-direction wording.
                if (brmModel.IsPretradeEmulationEnd)
                {
                    if (brmModel.NameScript != ConfigTermins.ModulNameRiskManager)
                    {
                        message = GetMessage(price, operComment);

                        // сообщение об изменении состояния выставляем в файл
                        if (brmModel.TypeRobot != EnumTradingMode.Demo)
                        {
                            // Demo robots skip this log line. In Demo the sending helpers log the
                            // message together with the transaction id.
                            _commonFunction.AddNewPersonalLog(brmModel, AbsTerm, message);
                        }
                    }
                    else
                    {
                        message = GetMessageRm(price, operComment);
                    }
                }

                // SignalPrice keeps the raw signal price, while the order itself gets the
                // slippage-adjusted price from CalculationOrderPriceForOpen.
                if (_dir == EnumDirectionPosition.OpenLong || _dir == EnumDirectionPosition.OpenShort)
                {
                    trade.OpenTradeModel.SignalPrice = price;
                    trade.OpenTradeModel.SignalPriceForPreTradeEmulation = price;

                    AddInfoOpenOrderToTradeList(brmModel, inn, brmModel.OrderOpenCloseType.OpenManagmentOrders, trade, CalculationOrderPriceForOpen(brmModel.OrderOpenCloseType.OpenManagmentOrders, price), message);
                }

                // Exits are priced with the close management settings. operComment then picks the
                // close branch in AddInfoCloseOrderToTradeList.
                if (EnumDirectionPosition.CloseShort == _dir || _dir == EnumDirectionPosition.CloseLong)
                {
                    trade.CloseTradeModel.SignalPrice = price;

                    AddInfoCloseOrderToTradeList(trade, CalculationOrderPriceForOpen(brmModel.OrderOpenCloseType.CloseManagmentOrders, price), operComment, message);
                }

                if (_dir == EnumDirectionPosition.AllClose)
                {
                    trade.OpenTradeModel.Kill = true;
                    // AllClose flags the entry as Kill and passes the raw price, with operComment
                    // in the message slot.
                    AddInfoOpenOrderToTradeList(brmModel, inn, brmModel.OrderOpenCloseType.OpenManagmentOrders, trade, price, operComment);
                }

                // выводим уведомления
                if (_brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay)
                {
                    if (_brm.IsPretradeEmulationEnd)
                    {
                        // Open or close notices go out only for Real and NormalDelay robots after
                        // emulation. Demo orders are reported through the sending logs instead.
                        bool isOpen = _dir == EnumDirectionPosition.OpenLong || _dir == EnumDirectionPosition.OpenShort;
                        EnumNotice eNotice = isOpen ? EnumNotice.OpenPos : EnumNotice.ClosePos;
                        _commonFunction.Alert(eNotice, new NoticeModel()
                        {
                            Account = _brm.ClientCode,
                            Comment = inn.Signal,
                            Time = AbsTerm.TimeServer,
                            NameRobot = _brm.Name,
                            Version = _brm.ScriptVersion,
                            NameStrategy = _brm.NameScript,
                            Symbol = inn.Symbol == null ? _brm.Instrument : inn.Symbol,
                            IsOpen = isOpen,
                            Price = Convert.ToDecimal(price).ToString(),
                            Operation = _oper,
                        });
                    }
                }

                if (_brm.IsPretradeEmulationEnd)
                {
                    // Listeners get the whole TradeList after each change once emulation has
                    // ended.
                    brmModel.Raise_AddTradesOpen(_brm.TradeList);
                }
            }
        }

        /// <summary>
        /// Добавить информацию по открывающему ордеру в trade.
        /// </summary>
        /// <param name="brmModel">Модель робота.</param>
        /// <param name="inn">Внутренняя структура.</param>
        /// <param name="manOrders">Настройки по ордерам.</param>
        /// <param name="trade">Трейд.</param>
        /// <param name="price">Цена.</param>
        /// <param name="message">Сигнал.</param>
        private void AddInfoOpenOrderToTradeList(ScriptSolution.Model.BaseRobotModel brmModel, ScriptSolution.Model.InnerClassForTranslateParam inn, ScriptSolution.Model.ManagmentOrders manOrders, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade, double price, string message)
        {
            // The individual commission from the command is stored on the trade at entry.
            // AddInfoCloseOrderToTradeList stores the close-side value.
            trade.OpenPersonalComissionPercents = _inn.IndividualComissionPercents;
            DateTime dt = _commonFunction.GetTimeTransaction(_finInfo, _brm, _inn);
            DateTime dts = _commonFunction.GetSignalTime(_finInfo, _brm, _inn);
            trade.Symbol = inn.Symbol;
            trade.ClassCode = inn.ClassCode;

            // The limit entry model is filled when TypeOpenOrder says the entry is a plain order,
            // or for any emulated trade.
            if (TypeOpenOrder(EnumTypeTransaction.NewOrder) || trade.IsPretradeEmulationDeal)
            {
                trade.OpenTradeModel.Date = dt;
                trade.OpenTradeModel.DateLocal = DateTime.Now;
                trade.OpenTradeModel.SignalDate = dts;
                trade.OpenTradeModel.Symbol = inn.Symbol;
                trade.OpenTradeModel.ClassCode = inn.ClassCode;
                trade.OpenTradeModel.Quantity = inn.Lot;
                trade.OpenTradeModel.Operation = _oper;
                trade.OpenTradeModel.Price = price;
                trade.OpenTradeModel.SignalName = inn.Signal;
                trade.OpenTradeModel.Bar = inn.Bar;
                trade.OpenTradeModel.Status = EnumOrderStatus.Active;

                // Real, NormalDelay and emulation fill the entry immediately. Demo and DemoUnload
                // trades that are not emulated go to the block below and are sent instead.
                if (brmModel.TypeRobot == EnumTradingMode.Real || !brmModel.IsPretradeEmulationEnd || trade.IsPretradeEmulationDeal || brmModel.TypeRobot == EnumTradingMode.NormalDelay)
                {
                    // здесь логика верной цены после сигнала на новом баре для маркет позиций
                    if (!trade.IsPretradeEmulationDeal)
                    {
                        // A live fill uses the current quote, Offer for Buy and Bid for Sell. The
                        // quote is used only when both sides are above epsilon, otherwise the
                        // computed price stays.
                        if (_finInfo.Security.Offer > BelbeNor.Config.CfgBelbeNor.MyEpsilon && _finInfo.Security.Bid > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                        {
                            trade.OpenTradeModel.Price = _oper == EnumOperation.Buy ? _finInfo.Security.Offer : _finInfo.Security.Bid;
                        }
                    }

                    // IsAlwaysOpen forces the fill at SignalPrice, which AddPersonaAndCommonlLogs
                    // set before this call.
                    if (_inn.IsAlwaysOpen)
                    {
                        trade.OpenTradeModel.Price = trade.OpenTradeModel.SignalPrice;
                    }

                    // здесь статус всегда пишется! а также рассчитывается флаг
                    trade.OpenTradeModel.Status = EnumOrderStatus.Performed;
                    // Balance equal to Quantity marks a full fill. GetPositionFromTradeList adds
                    // open balances and subtracts close balances to get the position.
                    trade.OpenTradeModel.Balance = trade.OpenTradeModel.Quantity;
                    trade.Deals.Add(AddDealForSovetnic(trade));

                    // Trailing-stop entry commands do not add the trade here. It is added by the
                    // trailing block further down.
                    if (inn.TypeCommand != ScriptSolution.Config.Cfg.EnumTypeCommand.OpenTrallingStop
                        && inn.TypeCommand != ScriptSolution.Config.Cfg.EnumTypeCommand.BuyTrallingStop)
                    {
                        brmModel.TradeList.Add(trade);
                    }
                }

                // Demo sends the entry through the terminal, and its id is stored on the model.
                // DemoUnload skips the transaction but still adds the trade, so both modes track
                // it.
                if (brmModel.TypeRobot == EnumTradingMode.Demo && !trade.IsPretradeEmulationDeal
                    || brmModel.TypeRobot == EnumTradingMode.DemoUnload && !trade.IsPretradeEmulationDeal)
                {
                    // выставляем заявки на открытие позиции, а не сразу записываем в trade 
                    if (brmModel.TypeRobot != EnumTradingMode.DemoUnload)
                    {
                        // The market flag comes from the opening management order type, not from
                        // the command.
                        bool isMarketOrder = manOrders.OrderType == EnumTypeOrder.Market;
                        trade.OpenTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(brmModel,
                            brmModel.OrderOpenCloseType.OpenManagmentOrders, trade.OpenTradeModel, EnumTypeTransaction.NewOrder, isMarketOrder,
                            _inn.ClientCode, _inn.Account, _inn.Direction, _inn.IsCryptoHedge));
                        _commonFunction.AddNewPersonalAndCommonLog(brmModel, AbsTerm, message + ". Id Транзакции = " + trade.OpenTradeModel.Id);
                        AddPersonalTransactionLog(brmModel, AbsTerm, trade);
                    }

                    if (inn.TypeCommand != ScriptSolution.Config.Cfg.EnumTypeCommand.OpenTrallingStop
                        && inn.TypeCommand != ScriptSolution.Config.Cfg.EnumTypeCommand.BuyTrallingStop)
                    {
                        brmModel.TradeList.Add(trade);
                    }
                }
            }

            // Physical stop and trailing entries exist only for Demo and DemoUnload and only for
            // trades that are not emulated.
            if (brmModel.TypeRobot == EnumTradingMode.Demo || brmModel.TypeRobot == EnumTradingMode.DemoUnload)
            {
                if (!trade.IsPretradeEmulationDeal)
                {
                    // выставляем заявки для биржи
                    // стоп заявка на открытие позиции
                    if (TypeOpenOrder(EnumTypeTransaction.StopLimit))
                    {
                        // The stop model gets its own copy of times, symbol, lot and price,
                        // because it is sent and tracked apart from the limit model.
                        trade.OpenStopOrderTradeModel.Date = dt;
                        trade.OpenStopOrderTradeModel.DateLocal = DateTime.Now;
                        trade.OpenStopOrderTradeModel.SignalDate = dts;
                        trade.OpenStopOrderTradeModel.Symbol = inn.Symbol;
                        trade.OpenStopOrderTradeModel.ClassCode = inn.ClassCode;
                        trade.OpenStopOrderTradeModel.Quantity = inn.Lot;
                        trade.OpenStopOrderTradeModel.Operation = _oper;
                        trade.OpenStopOrderTradeModel.Price = price;
                        trade.OpenStopOrderTradeModel.SignalPrice = price;
                        trade.OpenStopOrderTradeModel.SignalName = inn.Signal;
                        trade.OpenStopOrderTradeModel.Bar = inn.Bar;
                        // Fill price after the stop triggers. Example: Buy at 100 with slippage 3
                        // and MinStep 0.01 gives 100.03. A Sell gives 99.97.
                        trade.OpenStopOrderTradeModel.PriceFilled = _oper == EnumOperation.Buy ? price + manOrders.SlippageInitialorder * _finInfo.Security.MinStep : price - manOrders.SlippageInitialorder * _finInfo.Security.MinStep;
                        if (manOrders.TypeSlippageInitialorder == EnumTypeChange.Percents || manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                        {
                            // Both Percents and PriceCurrency use the percentage formula here and
                            // differ only in the flag passed to GetValueScale. Example: Buy 100
                            // with 3 gives 100 × 1.03 = 103.
                            trade.OpenStopOrderTradeModel.PriceFilled = _oper == EnumOperation.Buy ? ConfigTermins.GetValueScale(_finInfo, price * (1 + (manOrders.SlippageInitialorder / 100)), manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency) : ConfigTermins.GetValueScale(_finInfo, price * (1 - (manOrders.SlippageInitialorder / 100)), manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency);
                        }

                        trade.OpenStopOrderTradeModel.Status = EnumOrderStatus.Active;
                        if (brmModel.TypeRobot != EnumTradingMode.DemoUnload)
                        {
                            trade.OpenStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelStop(brmModel,
                                brmModel.OrderOpenCloseType.OpenManagmentOrders, trade.OpenStopOrderTradeModel, EnumTypeTransaction.StopLimit, false, true, "", ""));

                            // добавить в лог персональный и общий 
                            _commonFunction.AddNewPersonalAndCommonLog(brmModel, AbsTerm, message + ". Id Транзакции = " + trade.OpenStopOrderTradeModel.Id);
                            AddPersonalTransactionLog(brmModel, AbsTerm, trade);
                        }

                        // The order that the stop will generate shares the stop's id, so later
                        // updates can be matched to this trade.
                        trade.OpenOrderFromStopOrderTradeModel.Id = trade.OpenStopOrderTradeModel.Id;
                        // The trade is added here for stop entries. The limit path above already
                        // added it in its own cases.
                        brmModel.TradeList.Add(trade);
                        if (brmModel.TypeRobot == EnumTradingMode.DemoUnload)
                        {
                            _commonFunction.AddNewPersonalLog(brmModel, AbsTerm, "Debug. Выставление физической стоп-заявки на открытие");
                        }
                    }

                    // Выставить трейлинг профит на открытие позиции 
                    if (TypeOpenOrder(EnumTypeTransaction.TrallingProfit))
                    {
                        trade.OpenTrallingProfitTradeModel.Date = dt;
                        trade.OpenTrallingProfitTradeModel.DateLocal = DateTime.Now;
                        trade.OpenTrallingProfitTradeModel.SignalDate = dts;
                        trade.OpenTrallingProfitTradeModel.Symbol = inn.Symbol;
                        trade.OpenTrallingProfitTradeModel.ClassCode = inn.ClassCode;
                        trade.OpenTrallingProfitTradeModel.Quantity = inn.Lot;
                        trade.OpenTrallingProfitTradeModel.Operation = _oper;
                        // The activation price, offset and spread come from the command, not from
                        // the robot's stop settings.
                        trade.OpenTrallingProfitTradeModel.PriceActivation = inn.TrallingProfitPriceActivation;
                        trade.OpenTrallingProfitTradeModel.TypeOtstup = inn.TrallingProfitIsPercentsFromMinMax ? EnumTypeChange.Percents : EnumTypeChange.PricePoints;
                        if (trade.OpenTrallingProfitTradeModel.TypeOtstup == EnumTypeChange.Percents)
                        {
                            trade.OpenTrallingProfitTradeModel.PriceOtstup = inn.TrallingProfitOtstupFromMinMax;
                        }
                        else
                        {
                            // A point offset is converted to price. Example: 5 × MinStep 0.01 =
                            // 0.05. A percentage offset is stored as given.
                            trade.OpenTrallingProfitTradeModel.PriceOtstup = inn.TrallingProfitOtstupFromMinMax * _finInfo.Security.MinStep;
                        }

                        trade.OpenTrallingProfitTradeModel.TypeSpred = EnumTypeChange.PricePoints;
                        // The spread is always stored as price points, derived from the entry
                        // slippage: 2 steps × 0.01 = 0.02.
                        trade.OpenTrallingProfitTradeModel.PriceSpred = manOrders.SlippageInitialorder * _finInfo.Security.MinStep;
                        if (manOrders.TypeSlippageInitialorder == EnumTypeChange.Percents || manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                        {
                            // For percent or currency slippage the spread is that share of the
                            // activation price. Example: activation 200 and slippage 1 give
                            // (200/100) × 1 = 2 before GetValueScale.
                            trade.OpenTrallingProfitTradeModel.PriceSpred = ConfigTermins.GetValueScale(_finInfo, (_inn.TrallingProfitPriceActivation / 100) * manOrders.SlippageInitialorder, manOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency);
                        }

                        trade.OpenTrallingProfitTradeModel.SignalName = inn.Signal;
                        trade.OpenTrallingProfitTradeModel.Bar = inn.Bar;
                        trade.OpenTrallingProfitTradeModel.Status = EnumOrderStatus.Active;
                        if (brmModel.TypeRobot != EnumTradingMode.DemoUnload)
                        {
                            trade.OpenTrallingProfitTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelTrallingStop(brmModel,
                                manOrders, trade.OpenTrallingProfitTradeModel, EnumTypeTransaction.TrallingProfit, false, false, "", ""));

                            // добавить в лог персональный и общий 
                            _commonFunction.AddNewPersonalAndCommonLog(brmModel, AbsTerm, message + ". Id Транзакции = " + trade.OpenTrallingProfitTradeModel.Id);
                            AddPersonalTransactionLog(brmModel, AbsTerm, trade);
                        }

                        trade.OpenOrderFromTrallingProfitTradeModel.Id = trade.OpenTrallingProfitTradeModel.Id;
                        brmModel.TradeList.Add(trade);
                        if (brmModel.TypeRobot == EnumTradingMode.DemoUnload)
                        {
                            _commonFunction.AddNewPersonalLog(brmModel, AbsTerm, "Debug. Выставление физического трейлин профит на открытие");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Тип ордера на открытие.
        /// </summary>
        /// <param name="type">Тип транзакции.</param>
        /// <returns> Тип ордера.</returns>
        private bool TypeOpenOrder(EnumTypeTransaction type)
        {
            // тип заявки для отправки заявки на открытие - отдельная биржевая заявка 
            if (type == EnumTypeTransaction.NewOrder)
            {
                // The first block answers for NewOrder. Non-physical or non-limit entries,
                // market/position commands, and Real or NormalDelay robots count, provided the
                // command is a stop, trailing, market or position type, or the robot is Real or
                // NormalDelay.
                if (!_brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder
                        || _brm.OrderOpenCloseType.OpenManagmentOrders.OrderType != EnumTypeOrder.Limit
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyMarketPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellMarketPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellPosition
                        || _brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay
                       )
                {
                    // Example: a Demo robot with physical limit entries and OpenStop fails the
                    // outer test, so NewOrder stays false and the StopLimit check below returns
                    // true.
                    if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenStopLimit
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyStopLimit
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenStop
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyStop
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenTrallingStop
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyTrallingStop
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyMarketPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellMarketPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellPosition
                        || _brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay
                       )
                    {
                        return true;
                    }
                }
            }

            // With physical limit entries, OpenStopLimit and BuyStopLimit are also sent as a plain
            // new order.
            if (type == EnumTypeTransaction.NewOrder
                && _brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder
                && _brm.OrderOpenCloseType.OpenManagmentOrders.OrderType == EnumTypeOrder.Limit)
            {
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenStopLimit
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyStopLimit
                   )
                {
                    return true;
                }
            }

            // A physical stop entry needs OpenStop or BuyStop together with physical limit
            // entries.
            if (EnumTypeTransaction.StopLimit == type)
            {
                // блок на стоп заявку на открытие
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenStop
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }

                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyStop
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }
            }

            // Trailing entries follow the same rule as stop entries, using the trailing commands.
            if (EnumTypeTransaction.TrallingProfit == type)
            {
                // блок на тралинг стоп заявку на открытие
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.OpenTrallingStop
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }

                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuyTrallingStop
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.OpenManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }
            }

            // Any other combination places no order of the asked type.
            return false;
        }

        /// <summary>
        /// Тип ордера на закрытие.
        /// </summary>
        /// <param name="type">Тип транзакции на закрытие</param>
        /// <returns> Заявка.</returns>
        private bool TypeCoseOrder(EnumTypeTransaction type)
        {
            // тип заявки для отправки заявки на закрытие - отдельная биржевая заявка
            if (type == EnumTypeTransaction.NewOrder
                    && (!_brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                        || _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType != EnumTypeOrder.Limit
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseMarketPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.ClosePosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuySellMarketPosition
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuySellPosition)
                    // блок для адаптера
                    || _brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay
                    || !_brm.IsPretradeEmulationEnd)
            {
                // блок на закрытие позиции
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseStopLimit
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellStopLimit
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseStop
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellStop
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseTrallingStop
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellTrallingStop
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.LinkedOrdersForSell
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.LinkedOrders
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseMarketPosition
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.ClosePosition
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuySellMarketPosition
                    || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.BuySellPosition

                    || _brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay
                    || !_brm.IsPretradeEmulationEnd

                   )
                {
                    // Because && binds tighter than ||, the outer test is true for any type
                    // argument when the robot is Real or NormalDelay or emulation has not ended.
                    // The inner test is then true too, so every type returns true there.
                    return true;
                }
            }

            // With physical limit exits, CloseStopLimit and SellStopLimit are sent as a plain
            // closing order.
            if (type == EnumTypeTransaction.NewOrder
                && _brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                && _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit)
            {
                // для бирживой заявки
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseStopLimit
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellStopLimit
                   )
                {
                    return true;
                }
            }

            // A physical closing stop needs CloseStop or SellStop together with physical limit
            // exits.
            if (EnumTypeTransaction.StopLimit == type)
            {
                // блок на стоп заявку на закрытие
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseStop
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }

                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellStop
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }
            }

            if (EnumTypeTransaction.TrallingProfit == type)
            {
                // блок на трэйлинг стоп заявку на закрытие
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.CloseTrallingStop
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }

                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.SellTrallingStop
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit
                   )
                {
                    return true;
                }
            }

            // Linked exits need one of the linked commands together with physical limit exit
            // settings.
            if (EnumTypeTransaction.LinkedOrder == type)
            {
                // связанные заявки на закрытие позиции
                if (_inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.LinkedOrders
                        || _inn.TypeCommand == ScriptSolution.Config.Cfg.EnumTypeCommand.LinkedOrdersForSell
                   )
                {
                    if (_brm.OrderOpenCloseType.CloseManagmentOrders.IsPhysicalOrder
                        && _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit)
                    {
                        return true;
                    }
                }
            }

            // Returns false otherwise.
            return false;
        }

        /// <summary>
        /// Добавление сообщение о транзации.
        /// </summary>
        /// <param name="brmModel">Робот.</param>
        /// <param name="absTerm">Терминал.</param>
        /// <param name="trade">Trade.</param>
        private void AddPersonalTransactionLog(ScriptSolution.Model.BaseRobotModel brmModel, AbstractTerminal absTerm, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // The terminal's callback text is logged once to the personal log of _brm and then
            // cleared, so later calls do not repeat it.
            if (!string.IsNullOrEmpty(trade.CallBack))
            {
                _commonFunction.AddNewPersonalLog(_brm, AbsTerm, trade.CallBack);
                trade.CallBack = "";
            }
        }

        /// <summary>
        /// Отправить стоп-заявку из формы.
        /// </summary>
        /// <param name="trade">trade.</param>
        /// <param name="message">Message.</param>
        private void SendStopOrderFromForm(ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade, string message)
        {
            // Places the robot's configured stop-type closing orders for an existing trade.
            // Execute calls it on FallBack or Resume once emulation has ended.
            DateTime dt = _commonFunction.GetTimeTransaction(_finInfo, _brm, _inn);
            DateTime dts = _commonFunction.GetSignalTime(_finInfo, _brm, _inn);

            // StopLimit setting: one closing stop order, sized by the command lot or by the
            // position when the lot is 0.
            if (_brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopLimit)
            {
                trade.CloseStopOrderTradeModel.Operation = _oper;
                // A zero lot falls back to the position size. Example: Lot 0 and Pos.Pos 3 give 3.
                // The same rule holds in every block below.
                trade.CloseStopOrderTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseStopOrderTradeModel.SignalName = _inn.Signal;
                trade.CloseStopOrderTradeModel.Bar = _inn.Bar;
                trade.CloseStopOrderTradeModel.Date = dt;
                trade.CloseStopOrderTradeModel.DateLocal = DateTime.Now;
                trade.CloseStopOrderTradeModel.SignalDate = dts;
                trade.CloseStopOrderTradeModel.Status = EnumOrderStatus.Active;
                // Cleared so the order counts as placed in the terminal.
                trade.CloseStopOrderTradeModel.DontOrderInTerminal = false;
                // Only non-DemoUnload robots send. DemoUnload logs a debug line instead, but the
                // model is still filled and marked Active.
                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                {
                    trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelStop(_brm,
                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseStopOrderTradeModel, EnumTypeTransaction.StopLimit, false, false, "", ""));

                    // добавить в лог персональный и общий 
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseStopOrderTradeModel.Id + " Инструмент: " + trade.CloseStopOrderTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());
                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                }

                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, "Debug. " + message);
                }

                // The order created by the stop shares its id, so fills can be matched back to
                // this trade.
                trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
            }

            // отправка тралинг-заявкок при остановке - выставить автоматом если она стоит 
            if (_brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.TrallingProfit)
            {
                // TrallingProfit setting: one closing trailing order whose offset and spread come
                // from the robot's Tp settings instead of the command.
                trade.CloseTrallingProfitTradeModel.Operation = _oper;
                trade.CloseTrallingProfitTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseTrallingProfitTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseTrallingProfitTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseTrallingProfitTradeModel.SignalName = _inn.Signal;
                trade.CloseTrallingProfitTradeModel.Bar = _inn.Bar;
                trade.CloseTrallingProfitTradeModel.Date = dt;
                trade.CloseTrallingProfitTradeModel.DateLocal = DateTime.Now;
                trade.CloseTrallingProfitTradeModel.SignalDate = dts;
                trade.CloseTrallingProfitTradeModel.DontOrderInTerminal = false;
                trade.CloseTrallingProfitTradeModel.TypeOtstup = _brm.StopOrdersForRobot.TpOtstupFromMinMaxType;
                trade.CloseTrallingProfitTradeModel.TypeSpred = _brm.StopOrdersForRobot.TpSpredType;
                if (trade.CloseTrallingProfitTradeModel.TypeOtstup == EnumTypeChange.Percents)
                {
                    trade.CloseTrallingProfitTradeModel.PriceOtstup = _brm.StopOrdersForRobot.TpOtstupFromMinMax;
                }
                else
                {
                    // A point offset is converted with MinStep. Example: TpOtstupFromMinMax 10 ×
                    // 0.01 = 0.1.
                    trade.CloseTrallingProfitTradeModel.PriceOtstup = _brm.StopOrdersForRobot.TpOtstupFromMinMax * _finInfo.Security.MinStep;
                }

                if (trade.CloseTrallingProfitTradeModel.TypeSpred == EnumTypeChange.Percents)
                {
                    trade.CloseTrallingProfitTradeModel.PriceSpred = _brm.StopOrdersForRobot.TpSpred;
                }
                else
                {
                    // The spread follows the same rule as the offset: percentages as given, points
                    // times MinStep.
                    trade.CloseTrallingProfitTradeModel.PriceSpred = _brm.StopOrdersForRobot.TpSpred * _finInfo.Security.MinStep;
                }

                trade.CloseTrallingProfitTradeModel.Status = EnumOrderStatus.Active;
                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                {
                    trade.CloseTrallingProfitTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelTrallingStop(_brm,
                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTrallingProfitTradeModel, EnumTypeTransaction.TrallingProfit, false,
                        _brm.StopOrdersForRobot.TpIsActivationTpAtOnce, "", ""));

                    // добавить в лог персональный и общий 
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTrallingProfitTradeModel.Id + " Инструмент: " + trade.CloseTrallingProfitTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());
                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                }

                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, "Debug. " + message);
                }

                // The order created by the trailing stop shares its id, as with the stop block.
                trade.CloseOrderFromTrallingProfitTradeModel.Id = trade.CloseTrallingProfitTradeModel.Id;
            }

            // отправка связанная заявка при остановке
            if (_brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.LinkedOrder)
            {
                // заполнения лимитной заявки
                trade.CloseTradeModel.Operation = _oper;
                // LinkedOrder setting: a closing limit and a closing stop are filled with the same
                // lot, symbol and times, so they act as one pair.
                trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseTradeModel.SignalName = _inn.Signal;
                trade.CloseTradeModel.Bar = _inn.Bar;
                trade.CloseTradeModel.Date = dt;
                trade.CloseTradeModel.DateLocal = DateTime.Now;
                trade.CloseTradeModel.SignalDate = dts;
                trade.CloseTradeModel.DontOrderInTerminal = false;
                trade.CloseTradeModel.Status = EnumOrderStatus.Active;

                // заполнения связанных заявок
                trade.CloseStopOrderTradeModel.Operation = _oper;
                trade.CloseStopOrderTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseStopOrderTradeModel.SignalName = _inn.Signal;
                trade.CloseStopOrderTradeModel.Bar = _inn.Bar;
                trade.CloseStopOrderTradeModel.Date = dt;
                trade.CloseStopOrderTradeModel.DateLocal = DateTime.Now;
                trade.CloseStopOrderTradeModel.SignalDate = dts;
                trade.CloseStopOrderTradeModel.Status = EnumOrderStatus.Active;
                // The pair is sent differently by terminal type. In DemoUnload both models stay
                // filled and Active, but nothing is sent.
                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                {
                    // For the IbTwsClass terminal both legs are separate transactions linked to
                    // the entry order by ParentId.
                    if (AbsTerm is Adapter.IbTws.IbTwsClass)
                    {
                        ParamOfTransactionModel par = _commonFunction.GetParamOfTranscationModellinkedOrder(_brm, trade.CloseStopOrderTradeModel,
                            trade.CloseTradeModel, false, false, "", "");
                        // The parent is the first entry with a positive id: the limit entry, then
                        // the stop-fill entry, then the trailing-fill entry. Example: limit id "0"
                        // and stop-fill id "15" give ParentId 15.
                        par.ParentId = Convert.ToInt32(trade.OpenTradeModel.Id);
                        if (par.ParentId <= 0)
                        {
                            par.ParentId = Convert.ToInt32(trade.OpenOrderFromStopOrderTradeModel.Id);
                        }

                        if (par.ParentId <= 0)
                        {
                            par.ParentId = Convert.ToInt32(trade.OpenOrderFromTrallingProfitTradeModel.Id);
                        }

                        // The same parameter object is sent twice: first as NewOrder for the
                        // profit limit, then re-typed as StopLimit for the stop leg.
                        par.TypeOrder = EnumTypeTransaction.NewOrder;
                        trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(par);

                        // добавить в лог персональный и общий 
                        _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + " профит. Id Транзакции = " + trade.CloseTradeModel.Id + " Инструмент: " + trade.CloseTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());
                        AddPersonalTransactionLog(_brm, AbsTerm, trade);
                        par.TypeOrder = EnumTypeTransaction.StopLimit;
                        trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(par);

                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;

                        _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + " стоп-лимит. Id Транзакции = " + trade.CloseStopOrderTradeModel.Id + " Инструмент: " + trade.CloseStopOrderTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());

                        // устанавливаем айдишнки для первонаочальной заявки
                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;

                        AddPersonalTransactionLog(_brm, AbsTerm, trade);
                    }
                    else
                    {
                        // Other terminals get a single linked transaction, and its id is copied to
                        // the limit, stop and stop-fill models.
                        trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModellinkedOrder(_brm, trade.CloseStopOrderTradeModel,
                              trade.CloseTradeModel, false, false, "", ""));

                        // добавить в лог персональный и общий
                        _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseStopOrderTradeModel.Id + " Инструмент: " + trade.CloseTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());
                        AddPersonalTransactionLog(_brm, AbsTerm, trade);

                        // устанавливаем айдишник для первонаочальной заявки
                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
                        trade.CloseTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
                    }
                }

                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, "Debug. " + message);
                }
            }

            // отправка трейлинг и стоп-заявки при остановке
            if (_brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.StopAndTrallinProfit)
            {
                // установить данные по трейлинг заявке
                trade.CloseTrallingProfitTradeModel.Operation = _oper;
                // StopAndTrallinProfit setting: the trailing and stop models are both filled and
                // then sent as one combined transaction.
                trade.CloseTrallingProfitTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseTrallingProfitTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseTrallingProfitTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseTrallingProfitTradeModel.SignalName = _inn.Signal;
                trade.CloseTrallingProfitTradeModel.Bar = _inn.Bar;
                trade.CloseTrallingProfitTradeModel.Date = dt;
                trade.CloseTrallingProfitTradeModel.DateLocal = DateTime.Now;
                trade.CloseTrallingProfitTradeModel.SignalDate = dts;
                trade.CloseTrallingProfitTradeModel.DontOrderInTerminal = false;
                trade.CloseTrallingProfitTradeModel.TypeOtstup = _brm.StopOrdersForRobot.TpOtstupFromMinMaxType;
                trade.CloseTrallingProfitTradeModel.TypeSpred = _brm.StopOrdersForRobot.TpSpredType;
                if (trade.CloseTrallingProfitTradeModel.TypeOtstup == EnumTypeChange.Percents)
                {
                    trade.CloseTrallingProfitTradeModel.PriceOtstup = _brm.StopOrdersForRobot.TpOtstupFromMinMax;
                }
                else
                {
                    trade.CloseTrallingProfitTradeModel.PriceOtstup = _brm.StopOrdersForRobot.TpOtstupFromMinMax * _finInfo.Security.MinStep;
                }

                if (trade.CloseTrallingProfitTradeModel.TypeSpred == EnumTypeChange.Percents)
                {
                    trade.CloseTrallingProfitTradeModel.PriceSpred = _brm.StopOrdersForRobot.TpSpred;
                }
                else
                {
                    trade.CloseTrallingProfitTradeModel.PriceSpred = _brm.StopOrdersForRobot.TpSpred * _finInfo.Security.MinStep;
                }

                trade.CloseTrallingProfitTradeModel.Status = EnumOrderStatus.Active;

                // установить данные по стоп заявке
                trade.CloseStopOrderTradeModel.Operation = _oper;
                trade.CloseStopOrderTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseStopOrderTradeModel.SignalName = _inn.Signal;
                trade.CloseStopOrderTradeModel.Bar = _inn.Bar;
                trade.CloseStopOrderTradeModel.Date = dt;
                trade.CloseStopOrderTradeModel.DateLocal = DateTime.Now;
                trade.CloseStopOrderTradeModel.SignalDate = dts;
                trade.CloseStopOrderTradeModel.Status = EnumOrderStatus.Active;
                trade.CloseStopOrderTradeModel.DontOrderInTerminal = false;
                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                {
                    // One transaction covers both legs. Its id is copied afterwards to the
                    // trailing-fill, stop and stop-fill models.
                    trade.CloseTrallingProfitTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelTrallingAndStopLimit(_brm,
                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTrallingProfitTradeModel, trade.CloseStopOrderTradeModel, EnumTypeTransaction.StopLimitAndtralling, "", ""));

                    // добавить в лог персональный и общий 
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTrallingProfitTradeModel.Id + " Инструмент: " + trade.CloseTrallingProfitTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());
                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                }

                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, "Debug. " + message);
                }

                // устанавливаем Id для трейдов. Трэйлинг заявки
                trade.CloseOrderFromTrallingProfitTradeModel.Id = trade.CloseTrallingProfitTradeModel.Id;

                // устанавливаем Id для трейдов. стоп и тралинг стоп заявки
                trade.CloseStopOrderTradeModel.Id = trade.CloseTrallingProfitTradeModel.Id;

                // устанавливаем Id для трейдов. заявка от стоп-заявки
                trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseTrallingProfitTradeModel.Id;
            }
        }

        /// <summary>
        /// Отправить лимитную заявку из формы.
        /// </summary>
        /// <param name="trade">Trade.</param>
        /// <param name="message">Message.</param>
        private void SendOrderFromForm(ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade, string message)
        {
            // Closing limit order from the robot settings, used only when the configured stop type
            // is Null.
            DateTime dt = _commonFunction.GetTimeTransaction(_finInfo, _brm, _inn);
            DateTime dts = _commonFunction.GetSignalTime(_finInfo, _brm, _inn);

            // блок для закрывающей лимитной заявки
            if (_brm.StopOrdersForRobot.TypeStopLimit == EnumStopOrders.Null)
            {
                // Filled from the command's position, with the lot falling back to the position
                // size when it is 0.
                trade.CloseTradeModel.Operation = _oper;
                trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseTradeModel.SignalName = _inn.Signal;
                trade.CloseTradeModel.Bar = _inn.Bar;
                trade.CloseTradeModel.Date = dt;
                trade.CloseTradeModel.DateLocal = DateTime.Now;
                trade.CloseTradeModel.SignalDate = dts;
                trade.CloseTradeModel.DontOrderInTerminal = false;
                trade.CloseTradeModel.Status = EnumOrderStatus.Active;
                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                {
                    // Sent as a non-market NewOrder with the command's client code, account and
                    // direction.
                    trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(_brm,
                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTradeModel, EnumTypeTransaction.NewOrder, false,
                        _inn.ClientCode, _inn.Account, _inn.Direction, _inn.IsCryptoHedge));

                    // добавить в лог персональный и общий 
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTradeModel.Id + " Инструмент: " + trade.CloseTradeModel.Symbol + " " + _dir.ToString() + " " + _oper.ToString());
                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                }

                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, "Debug. " + message);
                }
            }
        }

        /// <summary>
        /// Добавить информацию по закрывающему роботу в trade.
        /// </summary>
        /// <param name="trade">Сделка.</param>
        /// <param name="price">Цена.</param>
        /// <param name="operComment">Операционный комментарий.</param>
        /// <param name="message">Сообщение.</param>
        private void AddInfoCloseOrderToTradeList(ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade, double price, string operComment, string message)
        {
            // Fills the closing model that operComment selects. The fill is immediate in Real,
            // NormalDelay or for emulated trades, and goes out as an order in Demo.
            trade.ClosePersonalComissionPercents = _inn.IndividualComissionPercents;
            DateTime dt = _commonFunction.GetTimeTransaction(_finInfo, _brm, _inn);
            DateTime dts = _commonFunction.GetSignalTime(_finInfo, _brm, _inn);

            // заявки на закрытие позиции не добавлять, если робот не стартовал
            if (!_brm.IsPretradeEmulationEnd && !trade.IsPretradeEmulationDeal)
            {
                // During emulation only emulated trades get close data. Real trades are left until
                // emulation ends.
                return;
            }

            // закрытие по стоп-заявке
            if (operComment == CloseStop)
            {
                // Меняем сигнал в лог файле 
                if (trade.CloseStopOrderTradeModel.IsBreakevenActive && !trade.CloseStopOrderTradeModel.IsActiveTralling)
                {
                    // Changes _inn.Signal itself, so this prefix also appears in every later use
                    // of the signal in this call.
                    _inn.Signal = "- Безубыток. " + _inn.Signal;
                }

                if (trade.CloseStopOrderTradeModel.IsActiveTralling)
                {
                    _inn.Signal = "- Трэллинг стоп. " + _inn.Signal;
                }

                // Immediate stop close: the stop model and the order created from it are both
                // filled, marked Performed and given a deal.
                if (_brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay || trade.IsPretradeEmulationDeal)
                {
                    // устанавливаем статус и баланс по заявке
                    trade.CloseStopOrderTradeModel.Operation = _oper;
                    trade.CloseOrderFromStopOrderTradeModel.Operation = _oper;
                    trade.CloseStopOrderTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseOrderFromStopOrderTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                    trade.CloseOrderFromStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseOrderFromStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                    // The signal name carries the close reason in front of the script signal.
                    // Example: CloseStop followed by " sig".
                    trade.CloseStopOrderTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                    trade.CloseOrderFromStopOrderTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                    trade.CloseStopOrderTradeModel.Price = price;
                    trade.CloseOrderFromStopOrderTradeModel.Price = price;
                    trade.CloseStopOrderTradeModel.SignalPrice = price;
                    trade.CloseOrderFromStopOrderTradeModel.SignalPrice = price;
                    trade.CloseStopOrderTradeModel.DontOrderInTerminal = false;
                    trade.CloseOrderFromStopOrderTradeModel.DontOrderInTerminal = false;
                    trade.CloseStopOrderTradeModel.Bar = _inn.Bar;
                    trade.CloseOrderFromStopOrderTradeModel.Bar = _inn.Bar;
                    trade.CloseStopOrderTradeModel.Balance = trade.CloseStopOrderTradeModel.Quantity;
                    trade.CloseOrderFromStopOrderTradeModel.Balance = trade.CloseStopOrderTradeModel.Quantity;
                    trade.CloseStopOrderTradeModel.Date = dt;
                    trade.CloseStopOrderTradeModel.DateLocal = DateTime.Now;
                    trade.CloseStopOrderTradeModel.SignalDate = dts;
                    trade.CloseOrderFromStopOrderTradeModel.Date = dt;
                    trade.CloseOrderFromStopOrderTradeModel.DateLocal = DateTime.Now;
                    trade.CloseOrderFromStopOrderTradeModel.SignalDate = dts;
                    trade.CloseStopOrderTradeModel.Status = EnumOrderStatus.Performed;
                    trade.CloseOrderFromStopOrderTradeModel.Status = EnumOrderStatus.Performed;
                    // StatusResult is set too. GetPositionFromTradeList reads it when deciding
                    // whether a stop with no fill order still counts as active.
                    trade.CloseStopOrderTradeModel.StatusResult = EnumOrderStatus.Performed;

                    if (!trade.IsPretradeEmulationDeal)
                    {
                        if (_finInfo.Security.Offer > BelbeNor.Config.CfgBelbeNor.MyEpsilon && _finInfo.Security.Bid > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                        {
                            // The created order takes the live Offer or Bid, while the stop model
                            // keeps the trigger price.
                            trade.CloseOrderFromStopOrderTradeModel.Price = _oper == EnumOperation.Buy ? _finInfo.Security.Offer : _finInfo.Security.Bid;
                        }
                    }

                    // The deal is built from whichever closing model is Performed, so the statuses
                    // must be set before this call.
                    trade.Deals.Add(AddDealForSovetnic(trade));
                }

                // DemoUnload also fills emulated trades here, unlike Demo. A virtual stop close is
                // placed as a normal closing order, not as a stop.
                if (_brm.TypeRobot == EnumTradingMode.Demo && !trade.IsPretradeEmulationDeal || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    // выставляем заявку на закрытие по виртуальному стопу
                    trade.CloseTradeModel.Operation = _oper;
                    // The stop's trigger price becomes the limit price of the closing order, and
                    // Number is cleared so a new exchange number can be recorded.
                    trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                    trade.CloseTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                    trade.CloseTradeModel.Price = price;
                    trade.CloseTradeModel.DontOrderInTerminal = false;
                    trade.CloseTradeModel.Number = "";
                    trade.CloseTradeModel.Bar = _inn.Bar;
                    trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseTradeModel.Date = dt;
                    trade.CloseTradeModel.DateLocal = DateTime.Now;
                    trade.CloseTradeModel.SignalDate = dts;

                    trade.CloseTradeModel.Status = EnumOrderStatus.Active;
                    if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                    {
                        // The market flag follows the close management order type.
                        trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(_brm,
                            _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTradeModel, EnumTypeTransaction.NewOrder, _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Market,
                            _inn.ClientCode, _inn.Account, _inn.Direction, _inn.IsCryptoHedge));

                        // добавить в лог персональный и общий 
                        _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTradeModel.Id);
                        AddPersonalTransactionLog(_brm, AbsTerm, trade);
                    }

                    if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                    {
                        _commonFunction.AddNewPersonalLog(_brm, AbsTerm, "Debug. Закрытие по виртуальному стопу из формы");
                    }
                }
            }

            // закрытие по профит-заявке 
            if (operComment == CloseProfit || string.IsNullOrEmpty(operComment))
            {
                // установить данные по закрывающей заявке
                trade.CloseTradeModel.Date = dt;
                // A null or empty operComment is handled here like a profit close.
                trade.CloseTradeModel.DateLocal = DateTime.Now;
                trade.CloseTradeModel.SignalDate = dts;
                trade.CloseTradeModel.Operation = _oper;
                trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                trade.CloseTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                trade.CloseTradeModel.Price = price;
                trade.CloseTradeModel.Bar = _inn.Bar;
                trade.CloseTradeModel.DontOrderInTerminal = false;
                trade.CloseTradeModel.Number = "";
                trade.CloseTradeModel.Status = EnumOrderStatus.Active;

                // информацию по закрывающему роботу добавляем сразу в trade.
                if (_brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay || trade.IsPretradeEmulationDeal)
                {
                    // Only the Bar of the trailing model is updated. The fill itself is recorded
                    // on the limit close model.
                    trade.CloseTrallingProfitTradeModel.Bar = _inn.Bar;

                    if (!trade.IsPretradeEmulationDeal)
                    {
                        if (_finInfo.Security.Offer > BelbeNor.Config.CfgBelbeNor.MyEpsilon && _finInfo.Security.Bid > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                        {
                            // A live fill takes the current quote, if both sides are valid.
                            trade.CloseTradeModel.Price = _oper == EnumOperation.Buy ? _finInfo.Security.Offer : _finInfo.Security.Bid;
                        }
                    }

                    trade.CloseTradeModel.Balance = trade.CloseTradeModel.Quantity;
                    trade.CloseTradeModel.Status = EnumOrderStatus.Performed;

                    // добавляем сделку в робот 
                    trade.Deals.Add(AddDealForSovetnic(trade));
                }

                // выставляем заявку
                if (_brm.TypeRobot == EnumTradingMode.Demo && !trade.IsPretradeEmulationDeal)
                {
                    // закрыть позицию по профит - выставить заявку синхронно
                    trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(_brm,
                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTradeModel, EnumTypeTransaction.NewOrder, _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Market,
                        _inn.ClientCode, _inn.Account, _inn.Direction, _inn.IsCryptoHedge));

                    // добавить в лог персональный и общий 
                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTradeModel.Id);
                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                }

                // In this branch the Demo send has no DemoUnload test, and DemoUnload only writes
                // the debug line.
                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    _commonFunction.AddNewPersonalLog(_brm, AbsTerm, "Debug. Закрытие по виртуальному профиту из формы или отправка обычной транзакции на закрытие ");
                }
            }

            // закрытие по траллинг-заявке
            if (operComment == CloseTralling)
            {
                // закрытие по трэйл-профит
                if (_brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay || trade.IsPretradeEmulationDeal)
                {
                    // установить данные по закрывающей заявке
                    trade.CloseTrallingProfitTradeModel.Date = dt;
                    // Immediate trailing close: the trailing model and the order created from it
                    // get identical fill data.
                    trade.CloseTrallingProfitTradeModel.DateLocal = DateTime.Now;
                    trade.CloseTrallingProfitTradeModel.SignalDate = dts;
                    trade.CloseOrderFromTrallingProfitTradeModel.Date = dt;
                    trade.CloseOrderFromTrallingProfitTradeModel.DateLocal = DateTime.Now;
                    trade.CloseOrderFromTrallingProfitTradeModel.SignalDate = dts;
                    trade.CloseTrallingProfitTradeModel.Operation = _oper;
                    trade.CloseOrderFromTrallingProfitTradeModel.Operation = _oper;
                    trade.CloseTrallingProfitTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseOrderFromTrallingProfitTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseTrallingProfitTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseTrallingProfitTradeModel.ClassCode = _inn.Pos.ClassCode;

                    trade.CloseOrderFromTrallingProfitTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseOrderFromTrallingProfitTradeModel.ClassCode = _inn.Pos.ClassCode;
                    trade.CloseTrallingProfitTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                    trade.CloseOrderFromTrallingProfitTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                    // The trailing price extreme is set to the trigger price when the close is
                    // recorded.
                    trade.CloseTrallingProfitTradeModel.PriceMinMax = price;
                    trade.CloseOrderFromTrallingProfitTradeModel.Status = EnumOrderStatus.Performed;
                    trade.CloseTrallingProfitTradeModel.Price = price;
                    trade.CloseOrderFromTrallingProfitTradeModel.Price = price;
                    trade.CloseTrallingProfitTradeModel.SignalPrice = price;
                    trade.CloseTrallingProfitTradeModel.DontOrderInTerminal = false;
                    trade.CloseOrderFromTrallingProfitTradeModel.SignalPrice = price;
                    trade.CloseOrderFromTrallingProfitTradeModel.DontOrderInTerminal = false;
                    trade.CloseTrallingProfitTradeModel.Bar = _inn.Bar;
                    trade.CloseOrderFromTrallingProfitTradeModel.Bar = _inn.Bar;
                    trade.CloseTrallingProfitTradeModel.Balance = trade.CloseTrallingProfitTradeModel.Quantity;
                    trade.CloseOrderFromTrallingProfitTradeModel.Balance = trade.CloseOrderFromTrallingProfitTradeModel.Quantity;
                    trade.CloseTrallingProfitTradeModel.Status = EnumOrderStatus.Performed;

                    if (!trade.IsPretradeEmulationDeal)
                    {
                        if (_finInfo.Security.Offer > BelbeNor.Config.CfgBelbeNor.MyEpsilon && _finInfo.Security.Bid > BelbeNor.Config.CfgBelbeNor.MyEpsilon)

                        {
                            // The created order takes the live quote, while the trailing model
                            // keeps the trigger price.
                            trade.CloseOrderFromTrallingProfitTradeModel.Price = _oper == EnumOperation.Buy ? _finInfo.Security.Offer : _finInfo.Security.Bid;
                        }
                    }

                    // добавляем сделку в робот 
                    trade.Deals.Add(AddDealForSovetnic(trade));
                }

                // устанавливаем рыночную цену по инструменту и выставляем заявку 
                if (_brm.TypeRobot == EnumTradingMode.Demo && !trade.IsPretradeEmulationDeal
                    || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                {
                    // закрыть позицию по трейл-профит 
                    trade.CloseTradeModel.Operation = _oper;
                    trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                    trade.CloseTradeModel.SignalName = !string.IsNullOrEmpty(operComment) ? operComment + " " + _inn.Signal : _inn.Signal;
                    // In Demo the closing order is priced at the trailing model's PriceFilled, not
                    // at the trigger price.
                    trade.CloseTradeModel.Price = trade.CloseTrallingProfitTradeModel.PriceFilled;
                    trade.CloseTradeModel.Bar = _inn.Bar;
                    trade.CloseTradeModel.DontOrderInTerminal = false;
                    trade.CloseTradeModel.Number = "";
                    trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseTradeModel.Date = dt;
                    trade.CloseTradeModel.DateLocal = DateTime.Now;
                    trade.CloseTradeModel.SignalDate = dts;
                    trade.CloseTradeModel.Status = EnumOrderStatus.Active;
                    if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                    {
                        // Here the market flag comes from TpSperdIsMarketOrder, not from the close
                        // management order type.
                        trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(_brm,
                            _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTradeModel, EnumTypeTransaction.NewOrder, _brm.StopOrdersForRobot.TpSperdIsMarketOrder,
                            _inn.ClientCode, _inn.Account, _inn.Direction, _inn.IsCryptoHedge));

                        // добавить в лог персональный и общий 
                        _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTradeModel.Id);
                        AddPersonalTransactionLog(_brm, AbsTerm, trade);
                    }

                    if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                    {
                        _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, "Debug. Закрытие по виртуальному треллинг-профит из формы на закрытие ");
                    }
                }
            }

            if (operComment == CloseFromScript || operComment == CloseTime)
            {
                // обычное закрытие позиции. 
                if (TypeCoseOrder(EnumTypeTransaction.NewOrder) || trade.IsPretradeEmulationDeal || operComment == CloseTime)
                {
                    // установить данные по закрывающей заявке
                    trade.CloseTypeOrder = EnumStopOrders.Order;
                    // Normal close: used when TypeCoseOrder allows a plain order, for emulated
                    // trades, and always for holding-time closes.
                    trade.CloseTradeModel.Date = dt;
                    trade.CloseTradeModel.DateLocal = DateTime.Now;
                    trade.CloseTradeModel.SignalDate = dts;
                    trade.CloseTradeModel.Operation = _oper;
                    trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                    trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                    trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                    trade.CloseTradeModel.SignalName = _inn.Signal;
                    // Holding-time closes are tagged in the signal name. The Contains test in
                    // Execute reads this tag to avoid triggering twice.
                    if (operComment == CloseTime)
                    {
                        trade.CloseTradeModel.SignalName = CloseTime + " " + _inn.Signal;
                    }

                    trade.CloseTradeModel.Price = price;
                    trade.CloseTradeModel.Bar = _inn.Bar;
                    trade.CloseTradeModel.Status = EnumOrderStatus.Active;

                    // информацию по закрывающему роботу добавляем сразу в trade
                    if (_brm.TypeRobot == EnumTradingMode.Real || _brm.TypeRobot == EnumTradingMode.NormalDelay || trade.IsPretradeEmulationDeal)
                    {
                        if (!trade.IsPretradeEmulationDeal)
                        {
                            if (_finInfo.Security.Offer > BelbeNor.Config.CfgBelbeNor.MyEpsilon && _finInfo.Security.Bid > BelbeNor.Config.CfgBelbeNor.MyEpsilon)
                            {
                                // A live fill uses the current quote, as in the other branches.
                                trade.CloseTradeModel.Price = _oper == EnumOperation.Buy ? _finInfo.Security.Offer : _finInfo.Security.Bid;
                            }
                        }

                        trade.CloseTradeModel.Number = "";
                        trade.CloseTradeModel.Balance = trade.CloseTradeModel.Quantity;
                        trade.CloseTradeModel.Status = EnumOrderStatus.Performed;

                        // добавляем сделку в робот
                        trade.Deals.Add(AddDealForSovetnic(trade));
                    }

                    // выставляем заявку
                    if (_brm.TypeRobot == EnumTradingMode.Demo && _brm.IsPretradeEmulationEnd && !trade.IsPretradeEmulationDeal ||
                        _brm.TypeRobot == EnumTradingMode.DemoUnload && !trade.IsPretradeEmulationDeal)
                    {
                        // Demo sends only after emulation. DemoUnload is filled for non-emulated
                        // trades without sending.
                        trade.CloseTradeModel.DontOrderInTerminal = false;
                        trade.CloseTradeModel.Number = "";
                        if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                        {
                            // The command's IsMarket flag can force a market order even when limit
                            // exits are configured.
                            trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(_brm,
                                _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTradeModel, EnumTypeTransaction.NewOrder, _brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Market || _inn.IsMarket,
                                _inn.ClientCode, _inn.Account, _inn.Direction, _inn.IsCryptoHedge));

                            // добавить в лог персональный и общий 
                            _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTradeModel.Id);
                            AddPersonalTransactionLog(_brm, AbsTerm, trade);
                        }

                        if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                        {
                            _commonFunction.AddNewPersonalLog(_brm, AbsTerm, "Debug. Отправка отложенной лимитной на закрытие");
                        }
                    }
                }

                // блок выставления физических заявок на закрытие
                if (!trade.IsPretradeEmulationDeal)
                {
                    // Physical closing orders are placed for Demo and DemoUnload after emulation,
                    // and can be placed in addition to the plain order above.
                    if (_brm.TypeRobot == EnumTradingMode.Demo || _brm.TypeRobot == EnumTradingMode.DemoUnload)
                    {
                        if (_brm.IsPretradeEmulationEnd)
                        {
                            // закрытие позиции стоп-заявкой 
                            if (TypeCoseOrder(EnumTypeTransaction.StopLimit))
                            {
                                // CloseTypeOrder records the kind of close placed. Each block
                                // below overwrites it.
                                trade.CloseTypeOrder = EnumStopOrders.StopLimit;
                                trade.CloseStopOrderTradeModel.Date = dt;
                                trade.CloseStopOrderTradeModel.DateLocal = DateTime.Now;
                                trade.CloseStopOrderTradeModel.SignalDate = dts;
                                trade.CloseStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                                trade.CloseStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                                // The stop is sized by the absolute position, not by the command
                                // lot.
                                trade.CloseStopOrderTradeModel.Quantity = Math.Abs(_inn.Pos.Pos);
                                trade.CloseStopOrderTradeModel.Operation = _oper;
                                trade.CloseStopOrderTradeModel.Price = price;
                                trade.CloseStopOrderTradeModel.SignalPrice = price;
                                // Fill price with slippage in steps. Example: Buy stop at 50 with
                                // slippage 4 and MinStep 0.25 gives 51.
                                trade.CloseStopOrderTradeModel.PriceFilled = _oper == EnumOperation.Buy ? trade.CloseStopOrderTradeModel.Price + _brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * _finInfo.Security.MinStep : trade.CloseStopOrderTradeModel.Price - _brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * _finInfo.Security.MinStep;
                                if (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Percents || _brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                                {
                                    // Percent and currency slippage both use the percentage
                                    // formula. Example: Sell 50 with 2 gives 50 × 0.98 = 49 before
                                    // GetValueScale.
                                    trade.CloseStopOrderTradeModel.PriceFilled = _oper == EnumOperation.Buy ? ConfigTermins.GetValueScale(_finInfo, trade.CloseStopOrderTradeModel.Price * (1 + (_brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100)), (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)) : ConfigTermins.GetValueScale(_finInfo, trade.CloseStopOrderTradeModel.Price * (1 - (_brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100)), (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency));
                                }

                                trade.CloseStopOrderTradeModel.SignalName = _inn.Signal;
                                trade.CloseStopOrderTradeModel.Bar = _inn.Bar;
                                trade.CloseStopOrderTradeModel.DontOrderInTerminal = false;
                                trade.CloseStopOrderTradeModel.Number = "";
                                trade.CloseStopOrderTradeModel.NumberLinkedOrder = "";
                                trade.CloseStopOrderTradeModel.Status = EnumOrderStatus.Active;
                                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                                {
                                    trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelStop(_brm,
                                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseStopOrderTradeModel, EnumTypeTransaction.StopLimit, false, true, "", ""));

                                    // добавить в лог персональный и общий 
                                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseStopOrderTradeModel.Id);
                                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                                }

                                // устанавливаем айдишнки для заявки от стоп-заявки
                                trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;

                                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                                {
                                    _commonFunction.AddNewPersonalLog(_brm, AbsTerm, "Debug. Отправка отложенного стопа на закрытие");
                                }
                            }

                            // закрытие позиции связанные заявки 
                            if (TypeCoseOrder(EnumTypeTransaction.LinkedOrder))
                            {
                                // Linked close: the limit leg is priced at the command's order
                                // price and the stop leg at its stop price.
                                trade.CloseTypeOrder = EnumStopOrders.LinkedOrder;

                                // заполнения лимитной заявки
                                trade.CloseTradeModel.Operation = _oper;
                                trade.CloseTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                                trade.CloseTradeModel.Symbol = _inn.Pos.Symbol;
                                trade.CloseTradeModel.ClassCode = _inn.Pos.ClassCode;
                                trade.CloseTradeModel.SignalName = _inn.Signal;
                                trade.CloseTradeModel.Bar = _inn.Bar;
                                trade.CloseTradeModel.Date = dt;
                                trade.CloseTradeModel.DateLocal = DateTime.Now;
                                trade.CloseTradeModel.SignalDate = dts;
                                trade.CloseTradeModel.Status = EnumOrderStatus.Active;

                                trade.CloseTradeModel.Price = _inn.OrderPrice;
                                // When an exchange number already exists on either leg, the stop's
                                // Id is reset to "0" before the new pair is filled in.
                                if (!string.IsNullOrWhiteSpace(trade.CloseTradeModel.Number) || !string.IsNullOrWhiteSpace(trade.CloseStopOrderTradeModel.Number))
                                {
                                    trade.CloseStopOrderTradeModel.Id = "0";
                                }

                                // заполнения связанных заявок
                                trade.CloseStopOrderTradeModel.Operation = _oper;
                                trade.CloseStopOrderTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                                trade.CloseStopOrderTradeModel.Symbol = _inn.Pos.Symbol;
                                trade.CloseStopOrderTradeModel.ClassCode = _inn.Pos.ClassCode;
                                trade.CloseStopOrderTradeModel.SignalName = _inn.Signal;
                                trade.CloseStopOrderTradeModel.Bar = _inn.Bar;
                                trade.CloseStopOrderTradeModel.Date = dt;
                                trade.CloseStopOrderTradeModel.DateLocal = DateTime.Now;
                                trade.CloseStopOrderTradeModel.SignalDate = dts;
                                trade.CloseStopOrderTradeModel.Status = EnumOrderStatus.Active;

                                // проскакивание цены 
                                trade.CloseStopOrderTradeModel.Price = _inn.StopOrderPrice;
                                trade.CloseStopOrderTradeModel.SignalPrice = _inn.StopOrderPrice;
                                // Stop-leg fill price from the command's stop price plus slippage.
                                // Example: Buy at 80 with 2 steps of 0.5 gives 81.
                                trade.CloseStopOrderTradeModel.PriceFilled = _oper == EnumOperation.Buy ? _inn.StopOrderPrice + _brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * _finInfo.Security.MinStep : _inn.StopOrderPrice - _brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * _finInfo.Security.MinStep;
                                if (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Percents || _brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                                {
                                    trade.CloseStopOrderTradeModel.PriceFilled = _oper == EnumOperation.Buy ? ConfigTermins.GetValueScale(_finInfo, _inn.StopOrderPrice * (1 + (_brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100)), (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)) : ConfigTermins.GetValueScale(_finInfo, _inn.StopOrderPrice * (1 - (_brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100)), (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency));
                                }

                                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                                {
                                    if (AbsTerm is Adapter.IbTws.IbTwsClass)
                                    {
                                        ParamOfTransactionModel par = _commonFunction.GetParamOfTranscationModellinkedOrder(_brm, trade.CloseStopOrderTradeModel,
                                            trade.CloseTradeModel, false, false, "", "");
                                        // Parent lookup is the same as in SendStopOrderFromForm:
                                        // limit entry, then stop-fill entry, then trailing-fill
                                        // entry.
                                        par.ParentId = Convert.ToInt32(trade.OpenTradeModel.Id);
                                        if (par.ParentId <= 0)
                                        {
                                            par.ParentId = Convert.ToInt32(trade.OpenOrderFromStopOrderTradeModel.Id);
                                        }

                                        if (par.ParentId <= 0)
                                        {
                                            par.ParentId = Convert.ToInt32(trade.OpenOrderFromTrallingProfitTradeModel.Id);
                                        }

                                        par.TypeOrder = EnumTypeTransaction.NewOrder;
                                        trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(par);
                                        par.TypeOrder = EnumTypeTransaction.StopLimit;
                                        trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(par);
                                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
                                    }
                                    else
                                    {
                                        // Other terminals get one linked transaction whose id is
                                        // shared by both legs and by the stop-fill model.
                                        trade.CloseStopOrderTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModellinkedOrder(_brm, trade.CloseStopOrderTradeModel,
                                            trade.CloseTradeModel, false, false, "", ""));
                                        trade.CloseOrderFromStopOrderTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
                                        trade.CloseTradeModel.Id = trade.CloseStopOrderTradeModel.Id;
                                    }

                                    // добавить в лог персональный и общий 
                                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseStopOrderTradeModel.Id);
                                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                                }

                                // Both legs are marked as placed, even in DemoUnload where nothing
                                // was sent.
                                trade.CloseTradeModel.DontOrderInTerminal = false;
                                trade.CloseStopOrderTradeModel.DontOrderInTerminal = false;

                                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                                {
                                    _commonFunction.AddNewPersonalLog(_brm, AbsTerm, "Debug. Отправка отложенной связанной заявки на закрытие");
                                }
                            }

                            // закрытие по трэйлинг стопу 
                            if (TypeCoseOrder(EnumTypeTransaction.TrallingProfit))
                            {
                                // Trailing close: the activation price and offset come from the
                                // command, and the offset is stored without MinStep scaling.
                                trade.CloseTypeOrder = EnumStopOrders.TrallingProfit;

                                // установить данные по закрывающей заявке
                                trade.CloseTrallingProfitTradeModel.Operation = _oper;
                                trade.CloseTrallingProfitTradeModel.Quantity = _inn.Lot == 0 ? _inn.Pos.Pos : _inn.Lot;
                                trade.CloseTrallingProfitTradeModel.Symbol = _inn.Pos.Symbol;
                                trade.CloseTrallingProfitTradeModel.ClassCode = _inn.Pos.ClassCode;
                                trade.CloseTrallingProfitTradeModel.SignalName = _inn.Signal;
                                trade.CloseTrallingProfitTradeModel.Bar = _inn.Bar;
                                trade.CloseTrallingProfitTradeModel.Date = dt;
                                trade.CloseTrallingProfitTradeModel.DateLocal = DateTime.Now;
                                trade.CloseTrallingProfitTradeModel.SignalDate = dts;
                                trade.CloseTrallingProfitTradeModel.DontOrderInTerminal = false;
                                trade.CloseTrallingProfitTradeModel.PriceActivation = _inn.TrallingProfitPriceActivation;
                                trade.CloseTrallingProfitTradeModel.PriceOtstup = _inn.TrallingProfitOtstupFromMinMax;
                                trade.CloseTrallingProfitTradeModel.TypeOtstup = _inn.TrallingProfitIsPercentsFromMinMax ? EnumTypeChange.Percents : EnumTypeChange.PricePoints;
                                // The spread comes from close slippage in steps. Example: 3 × 0.01
                                // = 0.03.
                                trade.CloseTrallingProfitTradeModel.PriceSpred = _brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * _finInfo.Security.MinStep;
                                if (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Percents || _brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                                {
                                    // Percent or currency slippage takes a share of the activation
                                    // price. Example: (300/100) × 1 = 3.
                                    trade.CloseTrallingProfitTradeModel.PriceSpred = ConfigTermins.GetValueScale(_finInfo, (_inn.TrallingProfitPriceActivation / 100) * _brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder, (_brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency));
                                }

                                // The spread unit is stored as price points after the value is
                                // computed.
                                trade.CloseTrallingProfitTradeModel.TypeSpred = EnumTypeChange.PricePoints;
                                trade.CloseTrallingProfitTradeModel.Status = EnumOrderStatus.Active;
                                if (_brm.TypeRobot != EnumTradingMode.DemoUnload)
                                {
                                    trade.CloseTrallingProfitTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelTrallingStop(_brm,
                                        _brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTrallingProfitTradeModel, EnumTypeTransaction.TrallingProfit, false,
                                        false, "", ""));

                                    // добавить в лог персональный и общий 
                                    _commonFunction.AddNewPersonalAndCommonLog(_brm, AbsTerm, message + ". Id Транзакции = " + trade.CloseTrallingProfitTradeModel.Id);
                                    AddPersonalTransactionLog(_brm, AbsTerm, trade);
                                }

                                // устанавливаем айдишник для первонаочальной заявки
                                trade.CloseOrderFromTrallingProfitTradeModel.Id = trade.CloseTrallingProfitTradeModel.Id;

                                if (_brm.TypeRobot == EnumTradingMode.DemoUnload)
                                {
                                    _commonFunction.AddNewPersonalLog(_brm, AbsTerm, "Debug. Отправка отложенного треллинг-профит на закрытие");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Получение статуса и баланса по всем плечам.
        /// </summary>
        /// <param name="brmodel">Робот.</param>
        /// <param name="terminal">Терминал.</param>
        public void GetStatusAndBalance(ScriptSolution.Model.BaseRobotModel brmodel, AbstractTerminal terminal)
        {
            // обработка заявок и сделок в нашем статистическом модуле
            if (brmodel.TypeRobot == EnumTradingMode.Real || brmodel.TypeRobot == EnumTradingMode.NormalDelay || !brmodel.IsPretradeEmulationEnd)
            {
                // Order and deal status tracking applies only to Demo-type robots after emulation.
                // Real, NormalDelay and emulated robots are filled directly in this class.
                return;
            }

            statusAll.GetStatusAndBalance(brmodel, terminal, _commonFunction);
        }
        /// <summary>
        /// Same gate as GetStatusAndBalance. It hands the stop-order status update to statusAll.
        /// </summary>
        public void GetStatusAndBalanceStopsNew(ScriptSolution.Model.BaseRobotModel brmodel, AbstractTerminal terminal)
        {
            
            if (brmodel.TypeRobot == EnumTradingMode.Real || brmodel.TypeRobot == EnumTradingMode.NormalDelay || !brmodel.IsPretradeEmulationEnd)
            {
                return;
            }

            statusAll.GetStatusAndBalanceStopsNew(brmodel, terminal, _commonFunction);
        }

        /// <summary>
        /// Обработка списка торгов по терминалу.
        /// </summary>
        /// <param name="brmodel">Робот.</param>
        /// <param name="terminal">Поставщик данных.</param>
        public void WorkwithTradeList(ScriptSolution.Model.BaseRobotModel brmodel, AbstractTerminal terminal)
        {
            // Hands the trade list to statusAll together with the shared statistics and
            // CommonFunction instances.
            statusAll.WorkwithTradeList(brmodel, terminal, statistic, _commonFunction);
        }

        /// <summary>
        /// Обработка запаздывающих заявок.
        /// </summary>
        /// <param name="brmodel">Робот.</param>
        /// <param name="terminal">Поставщик данных.</param>
        public void ExecutePartialOrders(ScriptSolution.Model.BaseRobotModel brmodel, AbstractTerminal terminal)
        {
            // Partial-fill handling is delegated to MoveOrderLogik.
            MoveOrderLogik.ExecutePartialOrders(brmodel, terminal);
        }

        /// <summary>
        /// Текущая позиция.
        /// </summary>
        /// <param name="brmodel">Робот.</param>
        public void GetCurPosition(ScriptSolution.Model.BaseRobotModel brmodel)
        {
            try
            {
                // The net position is rebuilt from scratch on each call from all deals of all
                // trades.
                double curPosition = 0;
                foreach (ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade in brmodel.TradeList)
                {
                    // цикл по собранным позициям 
                    for (int p = 0; p < trade.Deals.Count; p++)
                    {
                        ScriptSolution.Model.DealsOpenClose deals = trade.Deals[p];
                        // Only deals on the robot's main instrument count. Buys add and sells
                        // subtract. Example: buy 3 and sell 1 give 2.
                        if (deals.SeccodeDeal == brmodel.Instrument)
                        {
                            if (deals.OperationDeal == EnumOperation.Buy)
                            {
                                curPosition += deals.QuantityDeal;
                            }
                            else
                            {
                                curPosition -= deals.QuantityDeal;
                            }
                        }
                    }

                    // The average price is refreshed per trade inside the same loop.
                    _commonFunction.SetMiddlePrice(brmodel, trade);
                }

                // Rounded to CfgBelbeNor.RoundTo. If anything above throws, the catch leaves
                // CurPosition at its previous value, because this is the only assignment.
                brmodel.CurPosition = Math.Round(curPosition, CfgBelbeNor.RoundTo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обработка сделки.
        /// </summary>
        /// <param name="trade">Торг.</param>
        /// <returns>Сделка.</returns>
        private ScriptSolution.Model.DealsOpenClose AddDealForSovetnic(ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // Returns a deal that the caller adds to trade.Deals. It reads _dir and _oper, so
            // Execute must have set them.
            ScriptSolution.Model.DealsOpenClose dealsOpenClose = new ScriptSolution.Model.DealsOpenClose();

            // для торгов типа открытие позиции
            if (_dir == EnumDirectionPosition.OpenLong || _dir == EnumDirectionPosition.OpenShort)
            {
                // Open deals copy the limit entry model, even for stop or trailing entries.
                dealsOpenClose.DateDeal = trade.OpenTradeModel.Date;
                dealsOpenClose.Direction = _dir;
                dealsOpenClose.CommentDeal = trade.OpenTradeModel.SignalName;
                dealsOpenClose.OperationDeal = _oper;
                dealsOpenClose.PriceDeal = trade.OpenTradeModel.Price;
                // VolumeDeal is quantity times price. Example: 2 × 150 = 300.
                dealsOpenClose.VolumeDeal = trade.OpenTradeModel.Quantity * trade.OpenTradeModel.Price;
                dealsOpenClose.SeccodeDeal = trade.OpenTradeModel.Symbol;
                dealsOpenClose.QuantityDeal = trade.OpenTradeModel.Quantity;

                // Only Real robots also record a partial execution. GetPositionFromTradeList sums
                // these to get the position once emulation has ended.
                if (_brm.TypeRobot == EnumTradingMode.Real)
                {
                    ScriptSolution.Model.PartialExecutionOrders partial = _commonFunction.SetPrarmPartitionalOrder(trade.OpenTradeModel);
                    trade.OpenPartOrderTradeModel.Add(partial);
                }
            }
            else
            {
                // блок на закрытие позиции
                if (trade.CloseTradeModel.Status == EnumOrderStatus.Performed)
                {
                    // Each closing model that is Performed overwrites the deal fields, so the last
                    // Performed model in the order limit, stop, trailing decides the deal.
                    dealsOpenClose.DateDeal = trade.CloseTradeModel.Date;
                    dealsOpenClose.Direction = _dir;
                    dealsOpenClose.CommentDeal = trade.CloseTradeModel.SignalName;
                    dealsOpenClose.OperationDeal = _oper;
                    dealsOpenClose.PriceDeal = trade.CloseTradeModel.Price;
                    dealsOpenClose.VolumeDeal = trade.CloseTradeModel.Quantity * trade.CloseTradeModel.Price;
                    dealsOpenClose.SeccodeDeal = trade.CloseTradeModel.Symbol;
                    dealsOpenClose.QuantityDeal = trade.CloseTradeModel.Quantity;

                    if (_brm.TypeRobot == EnumTradingMode.Real)
                    {
                        ScriptSolution.Model.PartialExecutionOrders partial = _commonFunction.SetPrarmPartitionalOrder(trade.CloseTradeModel);
                        partial.Balance = trade.CloseTradeModel.Quantity;
                        trade.ClosePartOrderTradeModel.Add(partial);
                    }
                }

                // block на закрытие позиции по стоп-заявке
                if (trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Performed)
                {
                    // In Real mode every Performed closing model also adds its own partial record
                    // to ClosePartOrderTradeModel.
                    dealsOpenClose.DateDeal = trade.CloseStopOrderTradeModel.Date;
                    dealsOpenClose.Direction = _dir;
                    dealsOpenClose.CommentDeal = trade.CloseStopOrderTradeModel.SignalName;
                    dealsOpenClose.OperationDeal = _oper;
                    dealsOpenClose.PriceDeal = trade.CloseStopOrderTradeModel.Price;
                    dealsOpenClose.VolumeDeal = trade.CloseStopOrderTradeModel.Price * trade.CloseStopOrderTradeModel.Quantity;
                    dealsOpenClose.SeccodeDeal = trade.CloseStopOrderTradeModel.Symbol;
                    dealsOpenClose.QuantityDeal = trade.CloseStopOrderTradeModel.Quantity;

                    if (_brm.TypeRobot == EnumTradingMode.Real)
                    {
                        ScriptSolution.Model.PartialExecutionOrders partial = _commonFunction.SetPrarmPartitionalOrder(trade.CloseOrderFromStopOrderTradeModel);
                        partial.Balance = trade.CloseOrderFromStopOrderTradeModel.Quantity;
                        trade.ClosePartOrderTradeModel.Add(partial);
                    }
                }

                // block на закрытие позиции по трайлинг стоп
                if (trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Performed)
                {
                    // If no closing model is Performed, the returned deal has only default values.
                    dealsOpenClose.DateDeal = trade.CloseTrallingProfitTradeModel.Date;
                    dealsOpenClose.Direction = _dir;
                    dealsOpenClose.CommentDeal = trade.CloseTrallingProfitTradeModel.SignalName;
                    dealsOpenClose.OperationDeal = _oper;
                    dealsOpenClose.PriceDeal = trade.CloseTrallingProfitTradeModel.Price;
                    dealsOpenClose.VolumeDeal = trade.CloseTrallingProfitTradeModel.Price * trade.CloseTrallingProfitTradeModel.Quantity;
                    dealsOpenClose.SeccodeDeal = trade.CloseTrallingProfitTradeModel.Symbol;
                    dealsOpenClose.QuantityDeal = trade.CloseTrallingProfitTradeModel.Quantity;

                    if (_brm.TypeRobot == EnumTradingMode.Real)
                    {
                        ScriptSolution.Model.PartialExecutionOrders partial = _commonFunction.SetPrarmPartitionalOrder(trade.CloseOrderFromTrallingProfitTradeModel);
                        partial.Balance = trade.CloseOrderFromTrallingProfitTradeModel.Quantity;
                        trade.ClosePartOrderTradeModel.Add(partial);
                    }
                }
            }

            // Returns the deal built above.
            return dealsOpenClose;
        }

        /// <summary>
        /// Получить Position по Trade. Формирование позиции.
        /// </summary>
        /// <param name="brmodel">Робот.</param>
        public void GetPositionFromTradeList(ScriptSolution.Model.BaseRobotModel brmodel)
        {
            // A new list is made on each call, so Positions always matches the current TradeList
            // one to one.
            brmodel.FinInfoBaseInstruments.Positions = new List<ScriptSolution.Model.Interfaces.IPosition>();
            // Folded through GetTypeOpenPostion trade by trade, then stored on the robot after the
            // loop.
            EnumTypeOpenPos iscurForPos = 0;
            foreach (ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade in brmodel.TradeList)
            {
                // Each trade's emulation flag is folded into the running value.
                iscurForPos = _commonFunction.GetTypeOpenPostion(iscurForPos, trade.IsPretradeEmulationDeal);
                ScriptSolution.Data.Position pos = trade.PositionTrade as ScriptSolution.Data.Position;
                // Emulated trades are marked as not real.
                pos.IsReal = !trade.IsPretradeEmulationDeal;
                bool isEnd = false;
                pos.Statistic = trade.Statistic;
                // Info is copied from the position to the trade once the position has a symbol and
                // info, otherwise from the trade to the position.
                if (!string.IsNullOrEmpty(pos.Symbol) && !string.IsNullOrEmpty(pos.Info))
                {
                    trade.Info = pos.Info;
                }
                else
                {
                    pos.Info = trade.Info;
                }

                double openQty = 0;
                double closeQty = 0;
                pos.Account = trade.Account;
                pos.ClientCode = trade.ClientCode;
                // Entry data is taken from the limit model first. Stop and trailing entries below
                // overwrite it when present.
                if (!string.IsNullOrEmpty(trade.OpenTradeModel.Symbol))
                {
                    openQty = trade.OpenTradeModel.Quantity;
                    pos.EntryNameSignal = trade.OpenTradeModel.SignalName;
                    pos.Symbol = trade.OpenTradeModel.Symbol;
                    pos.EntryIsActive = trade.OpenTradeModel.Status == EnumOrderStatus.Active;
                    pos.EntryOrderStatus = trade.OpenTradeModel.Status;
                    pos.EntryBar = trade.OpenTradeModel.Bar;
                    pos.EntryPrice = trade.OpenTradeModel.SignalPrice;
                    pos.EntryTime = trade.OpenTradeModel.SignalDate;
                    pos.EntryTimeLocal = trade.OpenTradeModel.DateLocal;

                    trade.StatusOpen = trade.OpenTradeModel.Status;
                    trade.OpenPrice = trade.OpenTradeModel.Price;
                    trade.OpenId = trade.OpenTradeModel.Id;
                    trade.OpenNubmer = trade.OpenTradeModel.Number;
                    trade.Operation = trade.OpenTradeModel.Operation;

                    // A limit that is still being moved counts as an active entry even when its
                    // status is not Active.
                    if (!pos.EntryIsActive)
                    {
                        pos.EntryIsActive = trade.OpenTradeModel.MoveOrder;
                    }

                    pos.OpenLimitOrder = trade.OpenTradeModel.RefOnOrder;
                    pos.QuantityOpen = trade.OpenTradeModel.Quantity;
                }

                // Close data is read when a closing limit exists or its status has changed since
                // the last refresh.
                if (!string.IsNullOrEmpty(trade.CloseTradeModel.Symbol) || pos.ExitOrderStatus != trade.CloseTradeModel.Status)
                {
                    closeQty = trade.CloseTradeModel.Quantity;
                    isEnd = trade.CloseTradeModel.Status == EnumOrderStatus.Active;
                    pos.ExitOrderStatus = trade.CloseTradeModel.Status;
                    // QuantityClose is Quantity minus Balance. For a close this class fills in
                    // full (Balance = Quantity) it is 0.
                    pos.QuantityClose = trade.CloseTradeModel.Quantity - trade.CloseTradeModel.Balance;
                    pos.ExitPrice = trade.CloseTradeModel.SignalPrice;
                    pos.ExitBar = trade.CloseTradeModel.Bar;
                    pos.ExitNameSignal = trade.CloseTradeModel.SignalName;
                    pos.ExitLimitOrder = trade.CloseTradeModel.RefOnOrder;

                    trade.StatusClose = trade.CloseTradeModel.Status;
                    trade.StatusClose = trade.CloseTradeModel.Status;
                    trade.CloseId = trade.CloseTradeModel.Id;
                    trade.ClosePrice = trade.CloseTradeModel.Price;
                    trade.CloseNubmer = trade.CloseTradeModel.Number;
                    if (!isEnd)
                    {
                        isEnd = trade.CloseTradeModel.MoveOrder;
                    }
                }

                // CalcProfit takes the closing limit price whether or not a close exists.
                pos.CalcProfit = trade.CloseTradeModel.Price;
                // A stop entry overrides the limit entry data, and the order created from it
                // supplies price, time and bar.
                if (!string.IsNullOrEmpty(trade.OpenOrderFromStopOrderTradeModel.Symbol) || !string.IsNullOrEmpty(trade.OpenStopOrderTradeModel.Symbol))
                {
                    openQty = trade.OpenStopOrderTradeModel.Quantity;
                    pos.EntryIsActive = trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Active;
                    pos.EntryOrderStatus = trade.OpenStopOrderTradeModel.Status;

                    if (!pos.EntryIsActive)
                    {
                        pos.EntryIsActive = trade.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active;
                        pos.EntryOrderStatus = trade.OpenOrderFromStopOrderTradeModel.Status;
                        // A stop that is Performed with a Performed result but no created order
                        // yet still counts as an Active entry.
                        if (pos.EntryOrderStatus == EnumOrderStatus.None && trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Performed && trade.OpenStopOrderTradeModel.StatusResult == EnumOrderStatus.Performed)
                        {
                            pos.EntryOrderStatus = EnumOrderStatus.Active;
                        }
                    }

                    pos.EntryNameSignal = trade.OpenStopOrderTradeModel.SignalName;
                    pos.Symbol = trade.OpenStopOrderTradeModel.Symbol;
                    pos.EntryPrice = trade.OpenOrderFromStopOrderTradeModel.SignalPrice;
                    pos.EntryTime = trade.OpenOrderFromStopOrderTradeModel.SignalDate;
                    pos.EntryTimeLocal = trade.OpenOrderFromStopOrderTradeModel.DateLocal;
                    pos.EntryBar = trade.OpenOrderFromStopOrderTradeModel.Bar;

                    trade.StatusOpen = trade.OpenStopOrderTradeModel.Status;
                    trade.OpenPrice = trade.OpenStopOrderTradeModel.Price;
                    trade.OpenId = trade.OpenStopOrderTradeModel.Id;
                    trade.OpenNubmer = trade.OpenStopOrderTradeModel.Number;
                    trade.Operation = trade.OpenStopOrderTradeModel.Operation;
                    pos.QuantityOpen = trade.OpenStopOrderTradeModel.Quantity;
                }

                // закрывающая
                if (!isEnd)
                {
                    // The stop close is read only when the limit close is not active and not being
                    // moved.
                    if (!string.IsNullOrEmpty(trade.CloseOrderFromStopOrderTradeModel.Symbol) || !string.IsNullOrEmpty(trade.CloseStopOrderTradeModel.Symbol))
                    {
                        closeQty = trade.CloseStopOrderTradeModel.Quantity;
                        isEnd = trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active;
                        pos.ExitOrderStatus = trade.CloseStopOrderTradeModel.Status;
                        pos.QuantityClose = trade.CloseStopOrderTradeModel.Quantity;
                        pos.ExitPrice = trade.CloseStopOrderTradeModel.SignalPrice;
                        pos.ExitBar = trade.CloseStopOrderTradeModel.Bar;
                        pos.ExitNameSignal = trade.CloseStopOrderTradeModel.SignalName;

                        trade.StatusClose = trade.CloseStopOrderTradeModel.Status;
                        trade.ClosePrice = trade.CloseStopOrderTradeModel.Price;
                        trade.CloseId = trade.CloseStopOrderTradeModel.Id;
                        trade.CloseNubmer = trade.CloseStopOrderTradeModel.Number;
                        if (!isEnd)
                        {
                            // When the stop itself is not Active, activity and status come from
                            // the order it created.
                            pos.QuantityClose = trade.CloseOrderFromStopOrderTradeModel.Quantity - trade.CloseOrderFromStopOrderTradeModel.Balance;
                            isEnd = trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active;
                            pos.ExitOrderStatus = trade.CloseOrderFromStopOrderTradeModel.Status;
                            if (pos.ExitOrderStatus == EnumOrderStatus.None && trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Performed && trade.CloseStopOrderTradeModel.StatusResult == EnumOrderStatus.Performed)
                            {
                                pos.ExitOrderStatus = EnumOrderStatus.Active;
                            }
                        }
                    }
                }

                // The stop price and trailing-stop activation level are always exported, even when
                // no stop close exists.
                pos.CalcStop = trade.CloseStopOrderTradeModel.Price;
                pos.CalcTrallingStopActive = trade.CloseStopOrderTradeModel.CalcPriceActiveTrallingStop;
                // A trailing entry overrides both the limit and the stop entry data.
                if (!string.IsNullOrEmpty(trade.OpenOrderFromTrallingProfitTradeModel.Symbol) || !string.IsNullOrEmpty(trade.OpenTrallingProfitTradeModel.Symbol))
                {
                    openQty = trade.OpenTrallingProfitTradeModel.Quantity;
                    pos.EntryNameSignal = trade.OpenTrallingProfitTradeModel.SignalName;
                    pos.Symbol = trade.OpenTrallingProfitTradeModel.Symbol;
                    pos.EntryIsActive = trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Active;
                    pos.EntryOrderStatus = trade.OpenTrallingProfitTradeModel.Status;
                    pos.EntryPrice = trade.OpenOrderFromTrallingProfitTradeModel.SignalPrice;
                    pos.EntryTime = trade.OpenOrderFromTrallingProfitTradeModel.SignalDate;
                    pos.EntryTimeLocal = trade.OpenOrderFromTrallingProfitTradeModel.DateLocal;
                    pos.EntryBar = trade.OpenOrderFromTrallingProfitTradeModel.Bar;

                    trade.StatusOpen = trade.OpenTrallingProfitTradeModel.Status;
                    trade.OpenPrice = trade.OpenTrallingProfitTradeModel.Price;
                    trade.OpenId = trade.OpenTrallingProfitTradeModel.Id;
                    trade.OpenNubmer = trade.OpenTrallingProfitTradeModel.Number;
                    trade.Operation = trade.OpenTrallingProfitTradeModel.Operation;
                    if (!pos.EntryIsActive)
                    {
                        pos.EntryIsActive = trade.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active;
                        pos.EntryOrderStatus = trade.OpenOrderFromTrallingProfitTradeModel.Status;
                        if (pos.EntryOrderStatus == EnumOrderStatus.None && trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Performed && trade.OpenTrallingProfitTradeModel.StatusResult == EnumOrderStatus.Performed)
                        {
                            pos.EntryOrderStatus = EnumOrderStatus.Active;
                        }
                    }

                    pos.QuantityOpen = trade.OpenTrallingProfitTradeModel.Quantity;
                }

                // The trailing close is read only when neither the limit nor the stop close is
                // active.
                if (!isEnd)
                {
                    if (!string.IsNullOrEmpty(trade.CloseOrderFromTrallingProfitTradeModel.Symbol) || !string.IsNullOrEmpty(trade.CloseTrallingProfitTradeModel.Symbol))
                    {
                        closeQty = trade.CloseTrallingProfitTradeModel.Quantity;
                        isEnd = trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active;
                        pos.QuantityClose = trade.CloseTrallingProfitTradeModel.Quantity;
                        pos.ExitPrice = trade.CloseTrallingProfitTradeModel.SignalPrice;
                        pos.ExitBar = trade.CloseTrallingProfitTradeModel.Bar;
                        pos.ExitNameSignal = trade.CloseTrallingProfitTradeModel.SignalName;
                        pos.ExitOrderStatus = trade.CloseTrallingProfitTradeModel.Status;
                        trade.StatusClose = trade.CloseTrallingProfitTradeModel.Status;
                        trade.ClosePrice = trade.CloseTrallingProfitTradeModel.Price;
                        trade.CloseId = trade.CloseTrallingProfitTradeModel.Id;
                        trade.CloseNubmer = trade.CloseTrallingProfitTradeModel.Number;
                        if (!isEnd)
                        {
                            pos.QuantityClose = trade.CloseOrderFromTrallingProfitTradeModel.Quantity - trade.CloseOrderFromTrallingProfitTradeModel.Balance;
                            isEnd = trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active;
                            pos.ExitOrderStatus = trade.CloseOrderFromTrallingProfitTradeModel.Status;
                            if (pos.ExitOrderStatus == EnumOrderStatus.None && trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Performed && trade.CloseTrallingProfitTradeModel.StatusResult == EnumOrderStatus.Performed)
                            {
                                pos.ExitOrderStatus = EnumOrderStatus.Active;
                            }
                        }
                    }
                }

                // The exit counts as active if any closing order read above was Active or was
                // being moved.
                pos.ExitIsActive = isEnd;
                // A trade can be flagged long by any Buy entry model and short by any Sell entry
                // model.
                pos.IsLong = trade.OpenTradeModel.Operation == EnumOperation.Buy || trade.OpenStopOrderTradeModel.Operation == EnumOperation.Buy || trade.OpenTrallingProfitTradeModel.Operation == EnumOperation.Buy;
                pos.IsShort = trade.OpenTradeModel.Operation == EnumOperation.Sell || trade.OpenStopOrderTradeModel.Operation == EnumOperation.Sell || trade.OpenTrallingProfitTradeModel.Operation == EnumOperation.Sell;
                // For emulated trades, or during emulation, the position is the entry balances
                // minus the exit balances. Example: entry 3 and exit 1 give 2.
                if (!brmodel.IsPretradeEmulationEnd || trade.IsPretradeEmulationDeal)
                {
                    pos.Pos = trade.OpenTradeModel.Balance + trade.OpenOrderFromStopOrderTradeModel.Balance + trade.OpenOrderFromTrallingProfitTradeModel.Balance - trade.CloseTradeModel.Balance - trade.CloseOrderFromStopOrderTradeModel.Balance - trade.CloseOrderFromTrallingProfitTradeModel.Balance;
                }
                else
                {
                    // After emulation, live trades are rebuilt from partial executions only. If
                    // neither IsLong nor IsShort holds, Pos stays 0.
                    pos.Pos = 0;
                    trade.OpenBalance = 0;
                    trade.CloseBalance = 0;

                    // The long and short blocks do the same arithmetic, so Pos is positive for
                    // both sides. The side comes from IsLong and IsShort.
                    if (pos.IsLong)
                    {
                        for (int i = 0; i < trade.OpenPartOrderTradeModel.Count; i++)
                        {
                            pos.Pos = Math.Round(pos.Pos + trade.OpenPartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                            trade.OpenBalance = Math.Round(trade.OpenBalance + trade.OpenPartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                        }

                        for (int i = 0; i < trade.ClosePartOrderTradeModel.Count; i++)
                        {
                            pos.Pos = Math.Round(pos.Pos - trade.ClosePartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                            trade.CloseBalance = Math.Round(trade.CloseBalance + trade.ClosePartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                        }
                    }

                    if (pos.IsShort)
                    {
                        for (int i = 0; i < trade.OpenPartOrderTradeModel.Count; i++)
                        {
                            pos.Pos = Math.Round(pos.Pos + trade.OpenPartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                            trade.OpenBalance = Math.Round(trade.OpenBalance + trade.OpenPartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                        }

                        for (int i = 0; i < trade.ClosePartOrderTradeModel.Count; i++)
                        {
                            pos.Pos = Math.Round(pos.Pos - trade.ClosePartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                            trade.CloseBalance = Math.Round(trade.CloseBalance + trade.ClosePartOrderTradeModel[i].Balance, CfgBelbeNor.RoundTo);
                        }
                    }
                }

                pos.ClassCode = trade.ClassCode;

                // Summary fields are copied onto the trade so the trade list can show them without
                // reading the Position.
                trade.OpenQty = openQty;
                trade.CloseQty = closeQty;
                trade.OpenDateTime = pos.EntryTime;
                trade.CloseDateTime = pos.ExitTime;
                trade.SignalOpen = pos.EntryNameSignal;
                trade.SignalClose = pos.ExitNameSignal;

                brmodel.FinInfoBaseInstruments.Positions.Add(pos);
            }

            // Stored after the loop, once every trade has been folded in.
            brmodel.TypeOpenPos = iscurForPos;

            // если робот закончил предрасчет - пересчитываем статистику
            if (brmodel.IsPretradeEmulationEnd)
            {
                // After emulation, statistics are refreshed from the rebuilt positions on every
                // call.
                statistic.SetInitialStatistic(brmodel, null);
            }
        }

        /// <summary>
        /// Установить сделки.
        /// </summary>
        /// <param name="brmodel"> Модель робота.</param>
        public void SetDeals(ScriptSolution.Model.BaseRobotModel brmodel)
        {
            // Delegated to CommonFunction.
            _commonFunction.SetDeals(brmodel);
        }

        /// <summary>
        /// Снять заявки при остановке робота. Или закрыть позиции.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <returns>Обработаны ли трейды.</returns>
        public bool JobWithTradeList(ScriptSolution.Model.BaseRobotModel brm)
        {
            // Does work only while the robot's delete-from-trade-list flag is set. Otherwise it
            // returns false at once.
            if (brm.IsDelTradeOpenFromTradeList)
            {
                bool isMorzZ = false;
                // Ending emulation here makes the kill and close helpers below act as in live
                // trading.
                if (!brm.IsPretradeEmulationEnd)
                {
                    // как только закончили предрасчет - перекинуть в боевой режим
                    brm.IsPretradeEmulationEnd = true;
                }

                // Runs backwards because trades are removed by index inside the loop.
                for (int i = brm.TradeList.Count - 1; i >= 0; i--)
                {
                    ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade = brm.TradeList[i];
                    if (trade.IsDelTradeOpen)
                    {
                        // Trades marked for deletion with a kill or close request go through
                        // ClosePosFromInterface and stay in the list.
                        if (trade.IsKillOrdersTradeOpen || trade.IsClosePosTradeOpen)
                        {
                            ClosePosFromInterface(brm, trade);

                            // обновить позицию по накопленным данным
                            if (brm.TypeRobot == EnumTradingMode.Real || brm.TypeRobot == EnumTradingMode.NormalDelay)
                            {
                                // For Real and NormalDelay robots the average price is
                                // recalculated after the immediate close.
                                _commonFunction.SetMiddlePrice(brm, trade);
                            }

                            isMorzZ = true;
                        }
                        else
                        {
                            // Trades marked for deletion with no kill or close request are removed
                            // at once, and listeners are notified.
                            brm.TradeList.RemoveAt(i);
                            brm.Raise_AddTradesOpen(brm.TradeList);
                        }
                    }
                    else if (trade.IsKillOrdersTradeOpen)
                    {
                        // только снятие заявок
                        bool isMorzZa = KillOrdersAndStopOrdersFromInterface(brm, trade);
                        // Kill-only trades report whether anything is still active. A true result
                        // from any trade keeps the pass pending.
                        if (!isMorzZ)
                        {
                            isMorzZ = isMorzZa;
                        }
                    }
                }

                // если не отправили сигналы на закрытие
                if (!isMorzZ)
                {
                    // Once nothing is pending, the flag is cleared. A pending stop request then
                    // stops the robot, and true is returned.
                    brm.IsDelTradeOpenFromTradeList = false;
                    if (brm.IsStoprobot)
                    {
                        brm.IsRun = false;
                        brm.IsStoprobot = false;
                        _commonFunction.AddNewPersonalLog(brm, AbsTerm, "Робот остановлен из меню");
                        return true;
                    }
                }
            }

            // Returns true while the flag stays set, so the caller can call again on the next
            // pass.
            return brm.IsDelTradeOpenFromTradeList;
        }

        /// <summary>
        /// Снимаем все заявки по trade.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <param name="trade">Трейд.</param>
        /// <returns>Снимаем ли мы заявку.</returns>
        private bool KillOrdersAndStopOrdersFromInterface(ScriptSolution.Model.BaseRobotModel brm, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // A separate command object carries the log text for these kills. The robot's current
            // command is left unchanged.
            ScriptSolution.Model.InnerClassForTranslateParam inn = new ScriptSolution.Model.InnerClassForTranslateParam();
            inn.Signal = "Снятие заявок и стоп-заявок при остановке робота. Настройки робота.";

            // снятие заявок на вход
            if (trade.OpenTradeModel.Status != EnumOrderStatus.None)
            {
                // Entry orders are cancelled first: limit, then stop and its created order, then
                // trailing and its created order.
                if (trade.OpenTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.OpenTradeModel, inn, trade);
                }
            }

            // снятие стоп заявок
            if (trade.OpenStopOrderTradeModel.Status != EnumOrderStatus.None)
            {
                if (trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillStopOrderFromScript(brm, trade.OpenStopOrderTradeModel, inn, trade);
                }

                if (trade.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.OpenOrderFromStopOrderTradeModel, inn, trade);
                }
            }

            // снятие тралинг заявкок на открытие
            if (trade.OpenTrallingProfitTradeModel.Status != EnumOrderStatus.None)
            {
                if (trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillTrallingStopFromScript(brm, trade.OpenTrallingProfitTradeModel, inn, trade);
                }

                if (trade.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.OpenOrderFromTrallingProfitTradeModel, inn, trade);
                }
            }

            // While any entry order is still Active, true is returned before any exit order is
            // touched. The kill calls do not change Status, so a later pass handles the exits.
            if (trade.OpenTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
            {
                return true;
            }

            // снятие заявок на выход
            if (trade.CloseTradeModel.Status != EnumOrderStatus.None && trade.CloseTradeModel.SignalName != "Закрытие позиции из меню")
            {
                // The order placed by a menu close is recognised by its signal name and is not
                // cancelled.
                if (trade.CloseTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.CloseTradeModel, inn, trade);
                }
            }

            // снятие стоп заявок
            if (trade.CloseStopOrderTradeModel.Status != EnumOrderStatus.None)
            {
                if (trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillStopOrderFromScript(brm, trade.CloseStopOrderTradeModel, inn, trade);
                }

                if (trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.CloseOrderFromStopOrderTradeModel, inn, trade);
                }
            }

            // снятие тралинг заявкок выход
            if (trade.CloseTrallingProfitTradeModel.Status != EnumOrderStatus.None)
            {
                if (trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillTrallingStopFromScript(brm, trade.CloseTrallingProfitTradeModel, inn, trade);
                }

                if (trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.CloseOrderFromTrallingProfitTradeModel, inn, trade);
                }
            }

            // True while any exit order is still Active.
            if (trade.CloseTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
            {
                return true;
            }

            // False only when no entry or exit order is active.
            return false;
        }

        /// <summary>
        /// True when any entry model is a Buy. Anything else is treated as a short position by the
        /// caller.
        /// </summary>
        private bool GetpositionTrade(ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            if (trade.OpenTradeModel.Operation == EnumOperation.Buy || trade.OpenStopOrderTradeModel.Operation == EnumOperation.Buy || trade.OpenTrallingProfitTradeModel.Operation == EnumOperation.Buy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Закрыть позицию и снять заявки.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <param name="trade">trade.</param>
        /// <returns>Закрыли ли позицию.</returns>
        private bool ClosePosFromInterface(ScriptSolution.Model.BaseRobotModel brm, ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade)
        {
            // The amount to close starts as the limit entry balance. Each later group that is not
            // None replaces it, so the last such group decides.
            double onCurPoz = trade.OpenTradeModel.Balance;
            bool isLong = GetpositionTrade(trade);
            string symbToKill = trade.OpenTradeModel.Symbol;
            string classCodeToKill = trade.OpenTradeModel.ClassCode;
            // When the entry model has no class code, the trade's own class code is used.
            if (string.IsNullOrEmpty(classCodeToKill))
            {
                classCodeToKill = trade.ClassCode;
            }

            // This signal text goes into the kill log lines.
            ScriptSolution.Model.InnerClassForTranslateParam inn = new ScriptSolution.Model.InnerClassForTranslateParam();
            inn.Signal = "Снятие позиций из меню";

            // заявки на вход
            if (trade.OpenTradeModel.Status != EnumOrderStatus.None)
            {
                if (trade.OpenTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.OpenTradeModel, inn, trade);
                }
            }

            // снятие стоп заявок
            if (trade.OpenStopOrderTradeModel.Status != EnumOrderStatus.None)
            {
                // A stop entry switches the symbol and amount to the order the stop created.
                symbToKill = trade.OpenOrderFromStopOrderTradeModel.Symbol;
                onCurPoz = trade.OpenOrderFromStopOrderTradeModel.Balance;
                if (trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillStopOrderFromScript(brm, trade.OpenStopOrderTradeModel, inn, trade);
                }

                if (trade.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.OpenOrderFromStopOrderTradeModel, inn, trade);
                }
            }

            // снятие тралинг заявкок на открытие
            if (trade.OpenTrallingProfitTradeModel.Status != EnumOrderStatus.None)
            {
                symbToKill = trade.OpenTrallingProfitTradeModel.Symbol;
                onCurPoz = trade.OpenOrderFromTrallingProfitTradeModel.Balance;
                if (trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillTrallingStopFromScript(brm, trade.OpenTrallingProfitTradeModel, inn, trade);
                }

                if (trade.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.OpenOrderFromTrallingProfitTradeModel, inn, trade);
                }
            }

            // заявки на выход
            if (trade.CloseTradeModel.Status != EnumOrderStatus.None && trade.CloseTradeModel.SignalName != "Закрытие позиции из меню")
            {
                if (trade.CloseTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.CloseTradeModel, inn, trade);
                }
            }

            // снятие стоп заявок
            if (trade.CloseStopOrderTradeModel.Status != EnumOrderStatus.None)
            {
                // When closing stops or trailing stops exist, their created order's balance
                // replaces the entry balance.
                onCurPoz = trade.CloseOrderFromStopOrderTradeModel.Balance;
                if (trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillStopOrderFromScript(brm, trade.CloseStopOrderTradeModel, inn, trade);
                }

                if (trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.CloseOrderFromStopOrderTradeModel, inn, trade);
                }
            }

            // снятие тралинг заявкок выход
            if (trade.CloseTrallingProfitTradeModel.Status != EnumOrderStatus.None)
            {
                onCurPoz = trade.CloseOrderFromTrallingProfitTradeModel.Balance;
                if (trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillTrallingStopFromScript(brm, trade.CloseTrallingProfitTradeModel, inn, trade);
                }

                if (trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active)
                {
                    KillOrderFromScript(brm, trade.CloseOrderFromTrallingProfitTradeModel, inn, trade);
                }
            }

            // While any order is still active, false is returned and nothing is closed. The caller
            // retries on its next pass.
            if (trade.OpenTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.OpenTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                ((trade.CloseTradeModel.Status == EnumOrderStatus.Active && trade.CloseTradeModel.SignalName != "Закрытие позиции из меню") ||
                (trade.CloseTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseOrderFromStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseStopOrderTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseOrderFromTrallingProfitTradeModel.Status == EnumOrderStatus.Active ||
                trade.CloseTrallingProfitTradeModel.Status == EnumOrderStatus.Active)))
            {
                return false;
            }

            // тут закрытие 
            EnumDirectionPosition dirInt = isLong ? EnumDirectionPosition.CloseLong : EnumDirectionPosition.CloseShort;
            // This exact text is what KillOrdersAndStopOrdersFromInterface and this method test to
            // leave the menu close order alone.
            inn.Signal = "Закрытие позиции из меню";
            // The position comes from the new command object and may be null, so each use below is
            // guarded.
            ScriptSolution.Data.Position pos = inn.Pos as ScriptSolution.Data.Position;

            // если есть заявки на открытие заполнить у информацию по открытию позиции
            if (trade.OpenTradeModel.Status != EnumOrderStatus.None && pos != null)
            {
                pos.EntryNameSignal = trade.OpenTradeModel.SignalName;
                pos.Symbol = symbToKill;
                pos.ClassCode = classCodeToKill;
            }

            if (trade.OpenStopOrderTradeModel.Status != EnumOrderStatus.None && pos != null)
            {
                pos.EntryNameSignal = trade.OpenStopOrderTradeModel.SignalName;
                pos.Symbol = symbToKill;
                pos.ClassCode = classCodeToKill;
            }

            if (trade.OpenTrallingProfitTradeModel.Status != EnumOrderStatus.None && pos != null)
            {
                pos.EntryNameSignal = trade.OpenTrallingProfitTradeModel.SignalName;
                pos.Symbol = symbToKill;
                pos.ClassCode = classCodeToKill;
            }

            // Zero means nothing to close, so true is returned.
            if (onCurPoz != 0)
            {
                trade.CloseTradeModel.Date = AbsTerm.TimeServer;
                // The close takes the opposite side of the entry.
                trade.CloseTradeModel.Operation = isLong ? EnumOperation.Sell : EnumOperation.Buy;

                trade.CloseTradeModel.Quantity = Math.Abs(onCurPoz);
                trade.CloseTradeModel.Symbol = symbToKill;
                trade.CloseTradeModel.ClassCode = classCodeToKill;
                trade.CloseTradeModel.SignalName = "Закрытие позиции из меню";

                trade.CloseTradeModel.SignalPrice = trade.FinInfo.Security.LastPrice;
                if (brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Limit)
                {
                    if (dirInt == EnumDirectionPosition.CloseShort)
                    {
                        // Limit price from the last price and slippage in steps. Example: last
                        // 100, slippage 2 and MinStep 0.1 give 100.2 for a short close and 99.8
                        // for a long one.
                        trade.CloseTradeModel.Price = ConfigTermins.GetValueScale(trade.FinInfo, trade.FinInfo.Security.LastPrice, false) + brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * trade.FinInfo.Security.MinStep;
                    }

                    if (dirInt == EnumDirectionPosition.CloseLong)
                    {
                        trade.CloseTradeModel.Price = ConfigTermins.GetValueScale(trade.FinInfo, trade.FinInfo.Security.LastPrice, false) - brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder * trade.FinInfo.Security.MinStep;
                    }

                    // Percent or currency slippage replaces that price. Example: a long close at
                    // 100 with 2 gives 100 × 0.98 = 98 before GetValueScale.
                    if (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.Percents || brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency)
                    {
                        if (dirInt == EnumDirectionPosition.CloseShort)
                        {
                            trade.CloseTradeModel.Price = ConfigTermins.GetValueScale(trade.FinInfo, trade.FinInfo.Security.LastPrice * (1 + (brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100)), (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency));
                        }

                        if (dirInt == EnumDirectionPosition.CloseLong)
                        {
                            trade.CloseTradeModel.Price = ConfigTermins.GetValueScale(trade.FinInfo, trade.FinInfo.Security.LastPrice * (1 - (brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder / 100)), (brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder == EnumTypeChange.PriceCurrency));
                        }
                    }
                }

                trade.CloseTradeModel.Status = EnumOrderStatus.Active;

                // информацию по закрывающему роботу добавляем сразу в trade
                if (brm.TypeRobot == EnumTradingMode.Real || brm.TypeRobot == EnumTradingMode.NormalDelay || trade.IsPretradeEmulationDeal)
                {
                    // здесь статус всегда пишется! а также рассчитывается флаг
                    trade.CloseTradeModel.Number = "";
                    // Real, NormalDelay and emulated trades are filled at once, and the deal is
                    // priced at SignalPrice, the last price.
                    trade.CloseTradeModel.Balance = trade.CloseTradeModel.Quantity;
                    trade.CloseTradeModel.Status = EnumOrderStatus.Performed;

                    // добавляем сделку в робот
                    ScriptSolution.Model.DealsOpenClose newPos = new ScriptSolution.Model.DealsOpenClose();
                    newPos.DateDeal = trade.CloseTradeModel.Date;
                    newPos.Direction = dirInt;
                    newPos.CommentDeal = trade.CloseTradeModel.SignalName;
                    newPos.OperationDeal = trade.CloseTradeModel.Operation;
                    // The deal uses the last price, not the limit price worked out above.
                    newPos.PriceDeal = trade.CloseTradeModel.SignalPrice;
                    newPos.VolumeDeal = trade.CloseTradeModel.Quantity * trade.CloseTradeModel.SignalPrice;
                    newPos.SeccodeDeal = trade.CloseTradeModel.Symbol;
                    newPos.QuantityDeal = trade.CloseTradeModel.Quantity;

                    if (brm.TypeRobot == EnumTradingMode.Real)
                    {
                        ScriptSolution.Model.PartialExecutionOrders partial = _commonFunction.SetPrarmPartitionalOrder(trade.CloseTradeModel);
                        partial.Balance = trade.CloseTradeModel.Quantity;
                        trade.ClosePartOrderTradeModel.Add(partial);
                    }

                    trade.Deals.Add(newPos);
                }

                // выставляем заявку
                if (brm.TypeRobot == EnumTradingMode.Demo && brm.IsPretradeEmulationEnd && !trade.IsPretradeEmulationDeal ||
                 brm.TypeRobot == EnumTradingMode.DemoUnload && !trade.IsPretradeEmulationDeal)
                {
                    // Demo after emulation, and DemoUnload for live trades, place the order. Only
                    // non-DemoUnload robots actually send it.
                    trade.CloseTradeModel.DontOrderInTerminal = false;
                    trade.CloseTradeModel.Number = "";
                    if (brm.TypeRobot != EnumTradingMode.DemoUnload)
                    {
                        trade.CloseTradeModel.Id = AbsTerm.PreTransactionOrder(_commonFunction.GetParamOfTranscationModelOrder(brm,
                            brm.OrderOpenCloseType.CloseManagmentOrders, trade.CloseTradeModel, EnumTypeTransaction.NewOrder, brm.OrderOpenCloseType.CloseManagmentOrders.OrderType == EnumTypeOrder.Market,
                            inn.ClientCode, inn.Account, dirInt, inn.IsCryptoHedge));

                        // добавить в лог персональный и общий 
                        _commonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Закрытие позиции из меню. Id Транзакции = " + trade.CloseTradeModel.Id);
                        AddPersonalTransactionLog(brm, AbsTerm, trade);
                    }
                }

                // False after the close has been placed. The trade stays in the list, and the
                // caller keeps the pass pending.
                return false;
            }

            // Returns true when there is no position to close.
            return true;
        }

        /// <summary>
        /// Установить статистику по неотработанным trade после их обнуления.
        /// </summary>
        /// <param name="brm">Робот.</param>
        public void SetStatisticAfterClearData(ScriptSolution.Model.BaseRobotModel brm)
        {
            try
            {
                // Closes every trade that still holds an open balance with a synthetic deal, so
                // statistics count it before the list is cleared.
                for (int i = brm.TradeList.Count - 1; i >= 0; i--)
                {
                    ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen v = brm.TradeList[i];
                    ScriptSolution.Model.OrderAndStopOrderModels.OrderTradeModel order = null;
                    // The entry model with a non-zero balance is chosen. The stop-fill and
                    // trailing-fill models override the limit model when they hold one.
                    if (v.OpenTradeModel.Balance != 0)
                    {
                        order = v.OpenTradeModel;
                    }

                    if (v.OpenOrderFromStopOrderTradeModel.Balance != 0)
                    {
                        order = v.OpenOrderFromStopOrderTradeModel;
                    }

                    if (v.OpenOrderFromTrallingProfitTradeModel.Balance != 0)
                    {
                        order = v.OpenOrderFromTrallingProfitTradeModel;
                    }

                    // Only trades with an open balance and at least one deal get the synthetic
                    // close.
                    if (order != null && v.Deals.Count > 0)
                    {
                        // The other closing models are replaced with new ones, so only the
                        // synthetic limit close counts.
                        v.CloseOrderFromStopOrderTradeModel = new ScriptSolution.Model.OrderAndStopOrderModels.OrderTradeModel();
                        v.CloseOrderFromTrallingProfitTradeModel = new ScriptSolution.Model.OrderAndStopOrderModels.OrderTradeModel();
                        v.CloseStopOrderTradeModel = new ScriptSolution.Model.OrderAndStopOrderModels.StopOrderTradeModel();
                        v.CloseTrallingProfitTradeModel = new ScriptSolution.Model.OrderAndStopOrderModels.TrallingProfitTradeModel();
                        // A DateTime still at its default value has year 1. In that case the close
                        // takes the entry date.
                        if (AbsTerm.TimeServer.Year > 1)
                        {
                            v.CloseTradeModel.Date = AbsTerm.TimeServer;
                        }
                        else
                        {
                            v.CloseTradeModel.Date = v.OpenTradeModel.Date;
                        }

                        v.CloseTradeModel.Symbol = order.Symbol;
                        v.CloseTradeModel.Status = EnumOrderStatus.Performed;
                        v.CloseTradeModel.Quantity = order.Balance;
                        v.CloseTradeModel.Balance = order.Balance;
                        // The close is on the opposite side of the chosen entry. Example: a Buy
                        // entry gives a Sell close and a CloseLong deal.
                        v.CloseTradeModel.Operation = order.Operation == EnumOperation.Buy ? EnumOperation.Sell : EnumOperation.Buy;

                        // Priced at the last price when it is known, otherwise at the entry price.
                        if (v.FinInfo != null && v.FinInfo.Security.LastPrice > 0)
                        {
                            v.CloseTradeModel.SignalPrice = v.FinInfo.Security.LastPrice;
                        }
                        else
                        {
                            v.CloseTradeModel.SignalPrice = order.Price;
                        }

                        v.CloseTradeModel.SignalName = "Открытая позиция удалена";
                        v.CloseTradeModel.Bar = order.Bar;

                        // добавляем сделку в робот
                        ScriptSolution.Model.DealsOpenClose newPos = new ScriptSolution.Model.DealsOpenClose();
                        newPos.DateDeal = v.CloseTradeModel.Date;
                        newPos.Direction = order.Operation == EnumOperation.Buy ? EnumDirectionPosition.CloseLong : EnumDirectionPosition.CloseShort;
                        newPos.CommentDeal = v.CloseTradeModel.SignalName;
                        newPos.OperationDeal = order.Operation == EnumOperation.Buy ? EnumOperation.Sell : EnumOperation.Buy;
                        newPos.PriceDeal = v.CloseTradeModel.SignalPrice;
                        newPos.VolumeDeal = v.CloseTradeModel.Quantity * v.CloseTradeModel.SignalPrice;
                        newPos.SeccodeDeal = v.CloseTradeModel.Symbol;
                        newPos.QuantityDeal = v.CloseTradeModel.Quantity;
                        v.Deals.Add(newPos);

                        // A partial record is added in every mode here, unlike AddDealForSovetnic,
                        // which adds one only for Real robots.
                        ScriptSolution.Model.PartialExecutionOrders partial = _commonFunction.SetPrarmPartitionalOrder(v.CloseTradeModel);
                        v.ClosePartOrderTradeModel.Add(partial);
                    }
                }

                // The position and statistics are computed before the list is cleared, so they
                // include the synthetic closes.
                GetCurPosition(brm);
                statistic.SetInitialStatistic(brm, null);
                // After clearing, the position, counters and Positions list are reset, and
                // listeners receive the empty list.
                brm.TradeList.Clear();
                brm.CurPosition = 0;
                brm.CountTradeList = 0;
                brm.FinInfoBaseInstruments.Positions.Clear();
                brm.Raise_AddTradesOpen(brm.TradeList);
            }
            catch (Exception ex)
            {
                // Errors are reported through the terminal's monitor. An exception before the
                // clearing step leaves the trade list in place.
                if (AbsTerm != null)
                {
                    AbsTerm.BaseMon.Raise_OnSomething("Ошибка при обнулении данных: " + ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Установка состояние робота.
        /// </summary>
        /// <param name="brm">Робот.</param>
        public void DeactivationLogic(ScriptSolution.Model.BaseRobotModel brm)
        {
            // Demo robots are throttled by the local clock. Example: last check 12:00:00 with a
            // 30-second interval returns for any call until after 12:00:30.
            if (brm.TypeRobot == EnumTradingMode.Demo)
            {
                if (brm.OrderOpenCloseType.LastTimeActivationDeactioan.AddSeconds(brm.OrderOpenCloseType.TimeChekcActivationDeaction) >= DateTime.Now)
                {
                    return;
                }
            }
            // The timestamp is updated for every mode, but deactivation itself runs only for Demo
            // and DemoUnload.
            brm.OrderOpenCloseType.LastTimeActivationDeactioan = DateTime.Now;
            if (brm.TypeRobot == EnumTradingMode.Demo || brm.TypeRobot == EnumTradingMode.DemoUnload)
            {
                _activeDeacitveLogic.ExecuteDeacitve(brm);
            }
        }

        /// <summary>
        /// Обновить позицию.
        /// </summary>
        /// <param name="brm">Робот.</param>
        /// <param name="inner">Внутренняя структура.</param>
        public void UpdatePos(ScriptSolution.Model.BaseRobotModel brm, ScriptSolution.Model.InnerClassForTranslateParam inner)
        {
            // проверка что сигнал для нашей позиции
            if (inner.Pos != null && !string.IsNullOrEmpty(inner.Pos.Symbol))
            {
                // A command that already carries a position with a symbol is not handled here.
                return;
            }

            // Without an attached order nothing is created.
            if (inner.Order != null)
            {
                // проверка на существование позиции
                for (int i = brm.TradeList.Count - 1; i >= 0; i--)
                {
                    // A trade whose entry signal name equals the order id already exists, so the
                    // same order is never added twice.
                    if (brm.TradeList[i].OpenTradeModel.SignalName == inner.Order.OrderId)
                    {
                        return;
                    }
                }

                IOrders order = inner.Order;
                ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen trade = new ScriptSolution.Model.OrderAndStopOrderModels.TradesOpen();

                // открывающая
                trade.OpenTradeModel.Date = AbsTerm.TimeServer;
                trade.OpenTradeModel.DateLocal = DateTime.Now;
                trade.OpenTradeModel.SignalDate = AbsTerm.TimeServer;
                trade.OpenTradeModel.Symbol = order.Symbol;
                trade.OpenTradeModel.ClassCode = order.ClassCode;
                trade.OpenTradeModel.Quantity = order.Quantity;
                trade.OpenTradeModel.Operation = order.Operation;
                trade.OpenTradeModel.Price = order.Price;
                trade.OpenTradeModel.SignalPrice = order.Price;
                // The order id serves as signal name, Id and Number. The duplicate check above
                // relies on this.
                trade.OpenTradeModel.SignalName = order.OrderId;
                trade.OpenTradeModel.Id = order.OrderId;
                trade.OpenTradeModel.Number = order.OrderId;
                trade.OpenTradeModel.RefOnOrder = order;
                trade.OpenTradeModel.Status = order.Status;

                // информация о роботе
                trade.ClientCode = brm.ClientCode;
                trade.Account = brm.Account;
                // Class code and symbol come from the robot, while the entry model keeps the
                // order's own values.
                trade.ClassCode = brm.TypeClassCode;
                trade.Symbol = brm.Instrument;

                // добавить в лог персональный и общий
                _commonFunction.AddNewPersonalAndCommonLog(brm, AbsTerm, "Создание позиции вручную. Id Транзакции = " + trade.OpenTradeModel.Id);

                // The hand-made trade joins the list, and listeners are notified.
                brm.TradeList.Add(trade);
                brm.Raise_AddTradesOpen(brm.TradeList);
            }
        }

        #endregion Обновление данных по позициям и расчет статистики
    }
}
