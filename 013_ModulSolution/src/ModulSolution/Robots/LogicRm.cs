/*
 * Keeps a per-account risk view for one client code and account: each Execute call copies that
 * account's new rows from the shared deal, order, stop-order and position tables, and until
 * positions are judged synchronized it rebuilds position records from the position table,
 * inserting a balancing deal and order when the deals do not add up to the reported balance.
 * SyhcPos then waits for several spaced calls with unchanged counts before SetStartNumberDeals and
 * InitPosAcc pick, per symbol, the deal from which positions are recounted. After that,
 * SetAllDealsOnSession replays new deals into opening and closing trades in Brm.TradeList with
 * averaged prices, and later checks cancel or report orders, flag positions outside trading time
 * or after a robot stop, and, outside Sovetnic mode, send market orders when money limits are
 * exceeded. All state lives in instance fields, so the steps depend on running in the order
 * Execute calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adapter.Logic;
using Adapter.Quik.Model.Tables;
using ScriptSolution;
using ScriptSolution.Data;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using ScriptSolution.Model.Statistics;
using ScriptSolution.Model.OrderAndStopOrderModels;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;

namespace ModulSolution.Robots
{
  /// <summary>
  /// Execute is the entry point; the other members are helpers it calls, and some of them read the
  /// Brm field directly even when a model is passed in as a parameter.
  /// </summary>
  public class LogicRm : Script
  {
    
    #region Переменные
    /// <summary>
    /// Информация о стратегии
    /// </summary>
    private string Status = "";
    /// <summary>
    /// Первый запуск
    /// </summary>
    private bool Restart = true;
    /// <summary>
    /// Чек - являюсть ли текущий расчет первый
    /// </summary>
    private bool _isFirstCalc = true;
    /// <summary>
    /// Модель логики работы риск менеджера
    /// </summary>
    private LogicRiskManager _logicRiskManager = new LogicRiskManager();
    /// <summary>   
    /// Сделки по счету   
    /// </summary>   
    private List<IDeals> _deals = new List<IDeals>();
    /// <summary>   
    /// Заявки по счету   
    /// </summary>   
    private List<IOrders> _orders = new List<IOrders>();
    /// <summary>   
    ///Cтоп-заявки по счету   
    /// </summary>              
    private List<IStop> _stopOrders = new List<IStop>();
    /// <summary>              
    ///Позиции по счету   
    /// </summary>
    private List<IPositionSymbol> _poses = new List<IPositionSymbol>();
    /// <summary>   
    /// СИсок позиций по счету для проверки синхронизации
    /// </summary> 
    private List<PositionsAccount> _lastSynchPos = new List<PositionsAccount>();
    /// <summary>
    /// Список контроля лимитов
    /// </summary>
    private List<LimitInst> _limitInstRm = new List<LimitInst>();
    // The money limit of all instruments is checked per symbol at most every 300 s, as a symbol limit is.
    private Dictionary<string, DateTime> _lastTimeSendMoneyAll = new Dictionary<string, DateTime>();
    /// <summary>
    /// Список инструментов, не входящих в перечень разрешенных для торговли инструментов
    /// </summary>
    private List<string> _alertInstr = new List<string>();
    /// <summary>
    /// Размер лота
    /// </summary>
    private bool SizeLot;
    /// <summary>   
    /// Позиции по счету   
    /// </summary>
    private List<PositionsAccount> _positionsAccounts;
    /// <summary>
    /// индекс обработанной сделки
    /// </summary>
    private int _lastIndexDeal;
    /// <summary>
    /// чек - синхронизированы ли позиции
    /// </summary>
    private bool _isChekSynch;
    /// <summary>
    /// счетчик расчетов для определения синхронизации позиций
    /// </summary>
    private int _countCheck;
    /// <summary>
    /// количество сделок для учета новых сделок в расчете синхронизации
    /// </summary>
    private int _countDeals;
    /// <summary>
    /// дата для сброса синхронизации на новый день
    /// </summary>
    private DateTime _dateTimeSynch;
    /// <summary>
    /// чек - сообщили ли о размере лота
    /// </summary>
    private bool msgLot;
    /// <summary>
    /// Индекс свнятой/выполненой стоп-заявки
    /// </summary>
    private int _indexStopOrder;
    /// <summary>
    /// Индекс снятой/выполненой заявки
    /// </summary>
    private int _indexOrder;
    /// <summary>
    /// флаг для начала расчета позиций
    /// </summary>
    private bool _startCalcPos;
   
    #region Индексы для глобальна для оптимизации

    /// <summary>
    /// Индекс для исключения повторной обработки таблицы сделок
    /// </summary>
    private int _lastIndexDealsTable;
    /// <summary>
    /// Индекс для исключения повторной обработки таблицы заявок
    /// </summary>
    private int _lastIndexOrdersTable;
    /// <summary>
    /// Индекс для исключения повторной обработки таблицы стоп-заявок
    /// </summary>
    private int _lastIndexStopOrdersTable;
    /// <summary>
    /// Индекс для исключения повторной обработки таблицы позиций
    /// </summary>
    private int _lastIndexPosShareTable;

    /// <summary>
    /// очистка статистики
    /// </summary>
    private bool _clearStatistic;
    #endregion
    #endregion

    #region Синхронизация позиций
    /// <summary>   
    /// Синхронизация позиций   
    /// </summary>
    private void SyhcPos()
    {
      // Runs only while unsynchronized, and only once the server time of day has passed
      // _dateTimeSynch plus _countCheck seconds; the date part is ignored. Example: the first
      // counted call at 10:00:00 sets _dateTimeSynch, and counts 2, 3 and 4 need calls after
      // 10:00:01, 10:00:02 and 10:00:03; the fourth one finishes synchronization if nothing
      // changed in between.
      if (_dateTimeSynch.AddSeconds(_countCheck).TimeOfDay < Service.ServerTime.TimeOfDay && !_isChekSynch)
      {
        if (_countCheck == 0)
        {
          // The reference time is taken only at the start of a run, so every later count is
          // measured from it.
          _dateTimeSynch = Service.ServerTime;
        }
        
        _countCheck += 1;

        // A change in the number of position records or of account deals restarts the run and
        // makes the current list the reference for the comparison below.
        if (_lastSynchPos.Count != _positionsAccounts.Count || _countDeals != _deals.Count)
        {
          _countCheck = 0;
          // _lastSynchPos now refers to the same list object as _positionsAccounts; Execute
          // creates a new list on each unsynchronized pass, so the next pass compares against this
          // one.
          _lastSynchPos = _positionsAccounts;
          _countDeals = _deals.Count;
        }

        // Any symbol and class code whose CurPos differs by more than CfgBelbeNor.MyEpsilon
        // between the reference list and the current list also restarts the run.
        bool isSolved = true;
        foreach (var lastSynchPo in _lastSynchPos)
        {
          foreach (var positionsAccount in _positionsAccounts)
          {
            if (lastSynchPo.Symbol == positionsAccount.Symbol &&
                lastSynchPo.ClassCode == positionsAccount.ClassCode &&
                Math.Abs(lastSynchPo.CurPos - positionsAccount.CurPos) > CfgBelbeNor.MyEpsilon)
            {
              isSolved = false;
            }
          }
        }
        if (!isSolved)
        {
          _countCheck = 0;
        }
        // A count above 3 means four consecutive counted calls without a change; only then are
        // start deals chosen and the pre-trade emulation marked finished, and _isChekSynch stops
        // Execute from rebuilding the tables.
        if (_countCheck > 3)
        {
          SetStartNumberDeals();
          _isChekSynch = true;
          Brm.IsPretradeEmulationEnd = true;
          AddLogRobot($"РМ. Синхронизация позиций по счету {Brm.ClientCode} произведена");
        }
      }
    }

    /// <summary>
    /// задаём сделки, в которых уже учтены лоты, но без учета сделок которые совершенны в неурочное время
    /// </summary>
    private void SetStartNumberDeals()
    {
      // For each position record, the position-table balance of the same symbol and client code is
      // converted to lots when Brm.IsSizeLot is false and handed to InitPosAcc, which removes from
      // _deals the older deals that the balance does not need.
      foreach (var posAcc in _positionsAccounts)
      {
        for (int i = 0; i < _poses.Count; i++)
        {
          if (posAcc.Symbol == _poses[i].Symbol && Brm.ClientCode == _poses[i].ClientCode)
          {
            var balance = _poses[i].Balance;

            if (!SizeLot)
            {
              balance = CfgBelbeNor.GetLotAccuracy(balance / posAcc.Security.LotSize, posAcc.Security.LotSize);
            }
           
            InitPosAcc(posAcc, balance, posAcc.Symbol, _poses[i].ClientCode);
          }
        }
      }
    }
    /// <summary>
    /// Метод начала расчета сделок, сделка считается начальной если она была совершена в неурочное время или позиция сведена к 0
    /// </summary>
    private void InitPosAcc(PositionsAccount posAcc, double balance, string symbol, string clientCode)
    {
      // Walks this symbol's deals from newest to oldest, undoing each one against the balance.
      // isOst marks that the starting point has been found; every older deal of the symbol is then
      // removed from _deals.
      bool isOst = false;
      for (int i = _deals.Count - 1; i >= 0; i--)
      {
        var dealModel = _deals[i];
        if (dealModel.Symbol == symbol && 
            dealModel.ClientCode == clientCode)
        {
          if (isOst)
          {
            _deals.RemoveAt(i);
          }
          else if (Service.ServerTime.Date == dealModel.DateTrade.Date || Math.Abs(balance) > CfgBelbeNor.MyEpsilon)
          {
            // A deal from today, or any deal while the balance is still non-zero, becomes the
            // candidate start deal; because the walk goes backwards, the last deal reaching this
            // branch, the oldest kept, wins.
            posAcc.StartNumberDeal = dealModel.TradeId;
            // posInterimTotal is the deal reversed: a buy is subtracted and a sell added, so the
            // balance becomes the position before that deal.
            var posInterimTotal = dealModel.Operation == EnumOperation.Buy
              ? -dealModel.Quantity
              : dealModel.Quantity;
            if (Service.ServerTime.Date == dealModel.DateTrade.Date)
            {
              // Today's deals are always kept and undone; EnterOst records the absolute balance
              // before undoing and is overwritten by each later candidate.
              posAcc.EnterOst = Math.Abs(balance);
              balance = Math.Round(balance + posInterimTotal, CfgBelbeNor.RoundTo);
            }
            else
            if (balance > 0 && Math.Round(balance + posInterimTotal, CfgBelbeNor.RoundTo) < 0 ||
                balance < 0 && Math.Round(balance + posInterimTotal, CfgBelbeNor.RoundTo) > 0 ||
                Math.Abs(Math.Round(balance + posInterimTotal, CfgBelbeNor.RoundTo)) < CfgBelbeNor.MyEpsilon)
            {
              // Example with no deals today: balance 5, older deals buy 3 (newer) and buy 4.
              // Undoing buy 3 leaves 2, so it is kept; undoing buy 4 would give -2, crossing zero,
              // so buy 4 becomes the start deal with EnterOst 2 and all older deals are dropped.
              // Replaying then counts 2 + 3 = 5.
              isOst = true;
              posAcc.EnterOst = Math.Abs(balance);
            }
            else
            {
              // The deal neither reaches nor crosses zero, so it is fully explained by the balance
              // and the walk continues with the smaller remainder.
              balance = Math.Round(balance + posInterimTotal, CfgBelbeNor.RoundTo);
            }
          }
          else
          {
            // An older deal met when the balance is zero within epsilon is dropped and ends the
            // walk for this symbol, with no carried remainder.
            _deals.RemoveAt(i);
            isOst = true;
            posAcc.EnterOst = 0;
          }
        }
      }
    }
    #endregion

    /// <inheritdoc />
    public override void Execute()
    {
      // Read on every call so the lot conversions below and in GetVolPosClose follow the current
      // setting.
      SizeLot = Brm.IsSizeLot;
      // ClearTableAndIndex empties the local tables only before synchronization, so until then
      // SetTable reloads them from row zero on every call and the balancing deal inserted below
      // never accumulates.
      ClearTableAndIndex();
      SetTable();
       if (!_isChekSynch)
      {
        // Keeps the first synchronized call from running the checks, because _isFirstCalc is
        // cleared only after a synchronized pass.
        _isFirstCalc = true;
        // On a new server date the synchronization run restarts from scratch.
        if (_dateTimeSynch.Date != Service.ServerTime.Date)
        {
          _dateTimeSynch = new DateTime();
          _isChekSynch = false;
          _countCheck = 0;
          _countDeals = 0;
        }

        Brm.Raise_UpdateTableInfoAftePreTradeEmulation();
        Brm.StatisticDay.TradeDealsOpenList = new List<IStatisticDeal>();
        // Everything derived from deals is rebuilt here; CurPos is reset to 0 further down so
        // SetAllDealsOnSession can recount it once start deals are set.
        _positionsAccounts = new List<PositionsAccount>();
        Brm.StatisticRobot = new Statistic();
        _lastIndexDeal = 0;
        _startCalcPos = false;
        for (int i = 0; i < _poses.Count; i++)
        {
          var date = Service.ServerTime;
          var pos = _poses[i];
          bool isAddDate = false;
          PositionsAccount posAcc = new PositionsAccount();
          var balance = pos.Balance;
          posAcc.Symbol = pos.Symbol;
          posAcc.Security = GetSecurity(pos.Symbol);
          // GetSecurity returns an empty Securities when the symbol is unknown; the whole pass
          // stops with the problem recorded in Brm.ExceptionJob and is retried on the next call.
          if (string.IsNullOrEmpty(posAcc.Security.Symbol))
          {
            Brm.ExceptionJob = $"Информация по инструменту {pos.Symbol} не передается из терминала";
            return;
          }

          // A missing-symbol message left by an earlier pass is cleared once a symbol is found.
          if (Brm.ExceptionJob != null && Brm.ExceptionJob.Contains("не передается из терминала"))
          {
            Brm.ExceptionJob = "";
          }

          posAcc.FinInfo =new FinInfoInstrument
          {
            Symbol = posAcc.Symbol,
            ClassCode = posAcc.Security.ClassCode,
            Security = posAcc.Security,
          };
          // Without Brm.IsSizeLot the balance is in units, so it is divided by LotSize and passed
          // through CfgBelbeNor.GetLotAccuracy; a failure there is logged and alerted only while
          // msgLot is false, then rethrown, abandoning the pass.
          if (!SizeLot)
          {
            try
            {
              balance = CfgBelbeNor.GetLotAccuracy(balance / posAcc.Security.LotSize, posAcc.Security.LotSize);
            }
            catch (Exception)
            {
              Brm.IsPretradeEmulationEnd = true;
              if (!msgLot)
              {
                AddLogRobot($"Нет информации о лотности в таблице текущих параметров по инструменту {posAcc.Symbol}. Следует добавить его");
                SendAlert($"Нет информации о лотности в таблице текущих параметров по инструменту {posAcc.Symbol}. Следует добавить его");
              }
              throw;
            }
          }
          else
          {
            if (string.IsNullOrEmpty(posAcc.Security.Symbol) && !msgLot)
            {
              AddLogRobot($"Нет информации о лотности в таблице текущих параметров по инструменту {posAcc.Symbol}. Следует добавить его");
              SendAlert($"Нет информации о лотности в таблице текущих параметров по инструменту {posAcc.Symbol}. Следует добавить его");
            }
          }
          #region сделки
          // Sums this symbol's and client's deals with buys positive and sells negative; the first
          // matching deal's date minus one day becomes the date of a balancing deal, or server
          // time if there is none.
          foreach (var item in _deals)
          {
            if (item.Symbol == pos.Symbol && item.ClientCode == pos.ClientCode)
            {
              double posDisInterimDeal;
              posDisInterimDeal = item.Operation == EnumOperation.Buy ? item.Quantity : -item.Quantity;
              posAcc.CurPos = Math.Round(posAcc.CurPos + posDisInterimDeal, CfgBelbeNor.RoundTo);
              if (isAddDate == false)
              {
                date = item.DateTrade.AddDays(-1);
                isAddDate = true;
              }
            }
          }
          #endregion

          // Если в сделках позиция не стыкуется с позицей пользователя на начало робота, то вводим сделки для сведения позиции
          if (Math.Abs(posAcc.CurPos - balance) > CfgBelbeNor.MyEpsilon)
          {
            // Example: a balance of 10 lots with deals summing to a buy of 4 gives EnterPos 6, so
            // a buy of 6 dated midnight of that date goes to the front of _deals, with a matching
            // cancelled order at the front of _orders, and replay reaches the reported balance.
            posAcc.EnterPos = balance - posAcc.CurPos;
            var operation = posAcc.EnterPos > 0 ? EnumOperation.Buy : EnumOperation.Sell;
            // Uses ClosePrice when it is above 1e-10, otherwise OpenPrice.
            var price = posAcc.Security.ClosePrice > 1e-10 ? posAcc.Security.ClosePrice : posAcc.Security.OpenPrice;
            _deals.Insert(0, new Deal
            {
              Account = pos.Account,
              ClientCode = pos.ClientCode,
              Symbol = posAcc.Security.Symbol,
              ClassCode = posAcc.Security.ClassCode,
              Price = price,
              Quantity = Math.Abs(posAcc.EnterPos),
              Operation = operation,
              OrderId = "222222",
              TradeId = 1111111.ToString(),
              DateTrade = new DateTime(date.Year, date.Month, date.Day, 0, 0 ,0),
            });
            _orders.Insert(0, new OrderModel
            {
              Account = pos.Account,
              ClientCode = pos.ClientCode,
              Symbol = posAcc.Security.Symbol,
              Price = price,
              Quantity = Math.Abs(posAcc.EnterPos),
              Operation = operation,
              OrderId = "222222",
              Time = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0),
              Status = EnumOrderStatus.Cancel,
              QuantityRemaining = 0,
            });
          }
          posAcc.CurPos = 0;
          _positionsAccounts.Add(posAcc);
          Status = "";
        }
        // Each configured symbol limit is tied to its position record; GetPositionAccount returns
        // a new empty record when the symbol has none, and SetNewLimit re-links it once a record
        // is created.
        _limitInstRm = Brm.SymbolLimits.Select(l => new LimitInst { Symbol = l.Symbol, PosAcc = GetPositionAccount(l.Symbol) }).ToList();

        // Open trades are rebuilt from deals after synchronization, so the list is emptied and
        // listeners are notified of the empty list.
        Brm.TradeList.Clear();
        Brm.Raise_AddTradesOpen(Brm.TradeList);
       _logicRiskManager.CheckDate(Brm, Service, this);

        _clearStatistic = false;
        // Year 1 is the default DateTime, meaning the freshly created Statistic has no date yet.
        if (Brm.StatisticRobot.LastDate.Year == 1)
        {
          Brm.StatisticRobot.LastDate = Service.ServerTime;
        }

        for (int i = 0; i < Brm.RiskRobotModel.Conditions.Count; i++)
        {
          Brm.RiskRobotModel.Conditions[i].StatisticInterval.ClearStatistic(false);
        }
        
        // Suppresses repeated lot-size alerts on later unsynchronized passes; it is reset once
        // synchronized.
        msgLot = true;

      }
      // Called on every pass; it does nothing after synchronization.
      SyhcPos();
       if (_isChekSynch)
      {
        msgLot = false;
        _logicRiskManager.CheckStatus(Brm, Service);
        // Deals are replayed on every synchronized pass, including the first, but the checks below
        // start only from the second.
        SetAllDealsOnSession();
        if (_isFirstCalc == false)
        {
         // проверка на достижение цели последней операции
          _logicRiskManager.CheckProfitLoss(Brm, this, -1);
          KillOrderAndClosePos(Brm, Brm.ScriptRobot, _stopOrders, _orders);
          ClosePosition(Brm, this, _positionsAccounts);
          
          CheckTimeWork();
          CheckLimit();

          // Once per synchronization, each non-flat position is passed to CheckDeal, which
          // remembers symbols that have no limit entry; _clearStatistic must be set before these
          // calls because CheckDeal does nothing while it is false.
          if (!_clearStatistic)
          {
            _clearStatistic = true;
            foreach (var posAcc in _positionsAccounts)
            {
              if (Math.Abs(posAcc.CurPos) > CfgBelbeNor.MyEpsilon)
              {
                CheckDeal(new Deal {Symbol = posAcc.Symbol });
              }
            }
          }
          
          // Status mirrors the risk model status when it has one; otherwise it switches to the
          // non-trading-period text while TradeIsAllow is false and back to empty once trading is
          // allowed.
          if (!string.IsNullOrEmpty(Brm.RiskRobotModel.Status))
          {
            if (Brm.RiskRobotModel.Status != Status)
            {
              Status = Brm.RiskRobotModel.Status;
            }
          }
          else
          {
            if (!TradeIsAllow(Brm) && Status != "Не торговый период")
            {
              Status = "Не торговый период";
            }

            if (TradeIsAllow(Brm))
            {
              if (Status == "Не торговый период" || string.IsNullOrEmpty(Brm.RiskRobotModel.Status))
              {
                Status = "";
              }
            }
          }
        }

        _isFirstCalc = false;
      }
    }
    /// <summary>
    /// Отключение торги в инструментах
    /// </summary>
    private void CheckTimeWork()
    {
      // Acts only outside allowed trading time. Records with no security, a non-trading security,
      // or no position and no trade are skipped, clearing their trade in Sovetnic mode; a non-flat
      // position without a trade raises an alert.
      if (!TradeIsAllow(Brm))
      {
        for (int i = 0; i < _positionsAccounts.Count; i++)
        {
          // Outside Sovetnic mode a trade whose OpenId is "0" is detached first, so it is handled
          // as a position without a trade.
          CheckSovetnicOrRobot(_positionsAccounts[i]);
          if (_positionsAccounts[i].Security == null || !_positionsAccounts[i].Security.IsTrade ||
              (Math.Abs(_positionsAccounts[i].CurPos) < CfgBelbeNor.MyEpsilon && _positionsAccounts[i].Trade == null))
          {
            if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
            {
             _positionsAccounts[i].Trade = null;
            }
          }
          else if (_positionsAccounts[i].Trade == null)
          {
            SetParamSecurity(_positionsAccounts[i].FinInfo);
            if (_positionsAccounts[i].CurPos > 0)
            {
              if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
              {
                // In Sovetnic mode a blank TradesOpen marks that the alert was sent, so it is not
                // repeated on later passes.
                _positionsAccounts[i].Trade = new TradesOpen();
              }
              AddLogAndAlert(_positionsAccounts[i].Symbol + " не торговый период");

              if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
              {
                // Other modes attach the trade in TradeList whose signal name is this alert text
                // and whose symbol matches; the loop runs backwards without stopping, so the match
                // with the lowest index is kept. Until such a trade exists, Trade stays null and
                // the alert repeats on each pass.
                for (var j = Brm.TradeList.Count - 1; j >= 0; j--)
                {
                  if (Brm.TradeList[j].OpenTradeModel.SignalName == _positionsAccounts[i].Symbol + " не торговый период" &&
                      Brm.TradeList[j].Symbol == _positionsAccounts[i].Symbol)
                  {
                    _positionsAccounts[i].Trade = Brm.TradeList[j];
                  }
                }
              }
            }
            if (_positionsAccounts[i].CurPos < 0)
            {
              if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
              {
                _positionsAccounts[i].Trade = new TradesOpen();
              }
              AddLogAndAlert(_positionsAccounts[i].Symbol + " не торговый период");
              if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
              {
                for (var j = Brm.TradeList.Count - 1; j >= 0; j--)
                {
                  if (Brm.TradeList[j].OpenTradeModel.SignalName == _positionsAccounts[i].Symbol + " не торговый период" &&
                      Brm.TradeList[j].Symbol == _positionsAccounts[i].Symbol)
                  {
                    _positionsAccounts[i].Trade = Brm.TradeList[j];
                  }
                }
              }
            }
          }
          else
          {
            if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
            {
              // A trade whose opening or linked order was cancelled is removed from TradeList and
              // the robot statistics, so on the next pass the position is handled again as one
              // without a trade.
              if (_positionsAccounts[i].Trade.OpenTradeModel.Status == EnumOrderStatus.Cancel ||
                  (_positionsAccounts[i].Trade.OpenTradeModel.RefOnOrder != null && _positionsAccounts[i].Trade.OpenTradeModel.RefOnOrder.Status == EnumOrderStatus.Cancel))
              {
                Brm.TradeList.Remove(_positionsAccounts[i].Trade);
                Brm.StatisticRobot.TradeDealsList.Remove(_positionsAccounts[i].Trade.Statistic);
                _positionsAccounts[i].Trade = null;
                Brm.Raise_AddTradesOpen(Brm.TradeList);
              }
            }
          }
        }
      }
    }
    /// <summary>   
    /// Проверка времени торговли и снятие заявкок и стоп-заявок за пределами торговой сессии
    /// А также снятие стоп-заявок и заявок по достижении цели дня
    /// </summary>   
    public void KillOrderAndClosePos(BaseRobotModel brm, Script script, List<IStop> stopOrders, List<IOrders> orders)
    {
      // && binds tighter than ||, so this runs either when a future StopRobotDateTime is set
      // together with IsCloseAndKillOrdersOnRobot, or whenever TradeIsAllow is false; the info
      // prefix marks the second case.
      if (brm.RiskRobotModel.StopRobotDateTime > script.Service.ServerTime && brm.RiskRobotModel.IsCloseAndKillOrdersOnRobot || !TradeIsAllow(Brm))
      {
        var info = !TradeIsAllow(Brm) ? "Не торговый период. " : "";
        // The scan index is pulled back when the list has become shorter than it.
        if (stopOrders.Count > 0 && _indexStopOrder > stopOrders.Count)
        {
         _indexStopOrder = stopOrders.Count; 
        }
        // Scanning starts at _indexStopOrder, which moves only past entries that are no longer
        // active or have used up their attempts, so a finished prefix is not rescanned.
        for (int i = _indexStopOrder; i < stopOrders.Count; i++)
        {
          if (stopOrders[i].Status == EnumOrderStatus.Active && stopOrders[i].AnotherServer== false)
          {
            // Each active stop order not flagged AnotherServer is handled no sooner than five
            // seconds after its DateTimeKill; KillCount 0 to 2 leads to a cancel request, or an
            // alert in Sovetnic mode, and at 3 a final log line is written and KillCount goes to
            // 4, after which the order is left alone.
            if (stopOrders[i].DateTimeKill.AddSeconds(5) <= script.Service.ServerTime && stopOrders[i].KillCount < 4)
            {
              if (stopOrders[i].KillCount == 3)
              {
                stopOrders[i].KillCount++;
                script.AddLogRobot(info +"РМ невозможно снять стоп-заявку №" + stopOrders[i].Number + " Возможно стоп-заявка выставлена на другом сервере.");
              }
              if (stopOrders[i].KillCount < 3)
              {
                if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
                {
                  script.KillStopOrder(stopOrders[i]);
                  script.AddLogRobot(info + "РМ снятие стоп-заявки №" + stopOrders[i].Number + " " +
                                      brm.RiskRobotModel.Status);
                }

                if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
                {
                  // In Sovetnic mode nothing is cancelled, so the index moves past the alerted
                  // order to report it once.
                  _indexStopOrder = i + 1;
                  AddLogAndAlert(info + "РМ снятие стоп-заявки №" + stopOrders[i].Number + " " +
                                 brm.RiskRobotModel.Status);
                }

                stopOrders[i].KillCount++;
              }
            }
          }
          // The index advances only when the entry at the index itself is finished; a finished
          // entry behind an active one keeps being rescanned.
          if (stopOrders[i].Status != EnumOrderStatus.Active || stopOrders[i].KillCount >= 4)
          {
            if (i == _indexStopOrder)
            {
              _indexStopOrder = i + 1;
            }
          }
        }

        if (orders.Count > 0 && _indexOrder > orders.Count)
        {
          _indexOrder = orders.Count;
        }

        // Orders follow the same scan but without an attempt limit: an active order is asked to
        // cancel again each time five seconds have passed since its DateTimeKill.
        for (int i = _indexOrder; i < orders.Count; i++)
        {
          if (orders[i].Status == EnumOrderStatus.Active && orders[i].AnotherServer == false)
          {
            
            if (orders[i].DateTimeKill.AddSeconds(5) <= script.Service.ServerTime)
            {
              if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
              {
                script.KillOrder(orders[i]);
                script.AddLogRobot(info +"РМ снятие заявки №" + orders[i].OrderId + " " + brm.RiskRobotModel.Status);
              }
              if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
              {
                _indexOrder = i + 1;
                AddLogAndAlert(info + "РМ снятие заявки №" + orders[i].OrderId + " " + brm.RiskRobotModel.Status);
              }
            }
          }
          if (orders[i].Status != EnumOrderStatus.Active && i == _indexOrder)
          {
            _indexOrder = i + 1;
          }
        }
      }
    }
    /// <summary>
    /// Закрытие позиции по наступлению условий
    /// </summary>
    public void ClosePosition(BaseRobotModel Brm, Script script, List<PositionsAccount> posAcc)
    {
      // Works only while a future StopRobotDateTime is set and IsCloseAndKillOrdersOnRobot is on;
      // it follows CheckTimeWork, but the alert text and the signal name searched in TradeList are
      // the symbol followed by the risk model status.
      if (posAcc != null && Brm.RiskRobotModel.StopRobotDateTime > script.Service.ServerTime && Brm.RiskRobotModel.IsCloseAndKillOrdersOnRobot)
      {
        for (int i = 0; i < posAcc.Count; i++)
        {
          CheckSovetnicOrRobot(posAcc[i]);
          if (posAcc[i].Security == null || !posAcc[i].Security.IsTrade ||
              (Math.Abs(posAcc[i].CurPos) < CfgBelbeNor.MyEpsilon && posAcc[i].Trade == null))
          {
            if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
            {
              posAcc[i].Trade = null;
            }
          }
          else if (posAcc[i].Trade == null)
          {
            SetParamSecurity(posAcc[i].FinInfo);
            if (posAcc[i].CurPos > 0)
            {
              if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
              {
                posAcc[i].Trade = new TradesOpen();
              }
              AddLogAndAlert(posAcc[i].Symbol + " " + Brm.RiskRobotModel.Status);
              if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
              {
                for (var j = Brm.TradeList.Count - 1; j >= 0; j--)
                {
                  if (Brm.TradeList[j].OpenTradeModel.SignalName == posAcc[i].Symbol + " " + Brm.RiskRobotModel.Status &&
                      Brm.TradeList[j].Symbol == posAcc[i].Symbol)
                  {
                    posAcc[i].Trade = Brm.TradeList[j];
                  }
                }
              }
            }
            if (posAcc[i].CurPos < 0)
            {
              if (Brm.TypeRobot == EnumTradingMode.Sovetnic)
              {
                posAcc[i].Trade = new TradesOpen();
              }
              AddLogAndAlert(posAcc[i].Symbol + " " + Brm.RiskRobotModel.Status);
              if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
              {
                for (var j = Brm.TradeList.Count - 1; j >= 0; j--)
                {
                  if (Brm.TradeList[j].OpenTradeModel.SignalName == posAcc[i].Symbol + " " + Brm.RiskRobotModel.Status &&
                      Brm.TradeList[j].Symbol == posAcc[i].Symbol)
                  {
                    posAcc[i].Trade = Brm.TradeList[j];
                  }
                }
              }
            }
          }
          else
          {
            if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
            {
              if (posAcc[i].Trade.OpenTradeModel.Status == EnumOrderStatus.Cancel || 
                  (posAcc[i].Trade.OpenTradeModel.RefOnOrder != null && posAcc[i].Trade.OpenTradeModel.RefOnOrder.Status == EnumOrderStatus.Cancel))
              {
                Brm.TradeList.Remove(posAcc[i].Trade);
                Brm.StatisticRobot.TradeDealsList.Remove(posAcc[i].Trade.Statistic);
                posAcc[i].Trade = null;
                Brm.Raise_AddTradesOpen(Brm.TradeList);
              }
            }
          }
        }
      }
    }
    /// <summary>   
    /// Возвращается информация о позиции (позиции) по счету   
    /// </summary>   
    /// <param name="deal"></param>                            
    /// <returns></returns>   
    private PositionsAccount SetPositionAccount(IDeals deal)
    {
      // Adds one deal to the CurPos of its symbol's record and returns that record, or null when
      // the deal must not be counted.
      PositionsAccount posAcc = new PositionsAccount();
      bool isNoPos = true;
      foreach (var item in _positionsAccounts)
      {
        if (item.Symbol == deal.Symbol)
        {
          // Deals before a symbol's StartNumberDeal are skipped. _startCalcPos is one flag for all
          // symbols, set when a record has no start deal or the deal is its start deal, and
          // cleared only in Execute before synchronization.
          if (string.IsNullOrEmpty(item.StartNumberDeal) || item.StartNumberDeal == deal.TradeId)
          {
            _startCalcPos = true;
          }
          if (_startCalcPos == false)
          {
            return null;
          }
          _startCalcPos = true;
          posAcc = item;
          var posInterimDeal = deal.Operation == EnumOperation.Buy ? deal.Quantity : -deal.Quantity;
          // The start deal counts only EnterOst, the part that InitPosAcc found still held,
          // instead of its full quantity.
          if (deal.TradeId == item.StartNumberDeal && Math.Abs(posAcc.EnterOst) > 1e-8)
          {
            posInterimDeal = deal.Operation == EnumOperation.Buy ? posAcc.EnterOst : -posAcc.EnterOst;
          }
          posAcc.CurPos = posAcc.CurPos + posInterimDeal;
          isNoPos = false;
        }
      }

      if (isNoPos)
      {
        //Не пишем статистику на позиции которые не ведем
        if (deal.DateTrade.Date != Service.ServerTime.Date)
        {
          return null;
        }
        
        // A deal from today for a symbol with no record creates a record so the symbol is tracked
        // and linked to its limit.
        double posInterimDeal = deal.Operation == EnumOperation.Buy ? deal.Quantity : -deal.Quantity;
        posAcc.CurPos = Math.Round(posAcc.CurPos + posInterimDeal, CfgBelbeNor.RoundTo);
        posAcc.Symbol = deal.Symbol;
        posAcc.Security = GetSecurity(posAcc.Symbol);
        posAcc.FinInfo = new FinInfoInstrument
        {
         Symbol = posAcc.Symbol,
         ClassCode = posAcc.Security.ClassCode,
         Security = posAcc.Security,
        };
        _positionsAccounts.Add(posAcc);
        SetNewLimit(posAcc);
      }
      return posAcc;
    }
    /// <summary>
    /// Получить информацию о инструменте
    /// </summary>
    /// <param name="symbol"></param>
    /// <returns></returns>
    private ISecurity GetSecurity(string symbol)
    {
      // Returns the first security with this symbol, or an empty Securities that Execute detects
      // by its empty Symbol.
      for (int i = 0; i < Brm.TableDataForModul.Securuties.Count; i++)
      {
        if (Brm.TableDataForModul.Securuties[i].Symbol == symbol)
        {
          return Brm.TableDataForModul.Securuties[i];
        }
      }
      
      return new Securities();
    }
    /// <summary>   
    /// Возвращается позиции по счету   
    /// </summary>   
    /// <param name="symbol" > Инструмент</param>   
    /// <returns></returns>   
    private PositionsAccount GetPositionAccount(string symbol)
    {
      PositionsAccount posAcc = new PositionsAccount();
      foreach (var item in _positionsAccounts)
      {
        if (item.Symbol == symbol)
        {
          return item;
        }
      }
      return posAcc;
    }
    /// <summary>
    /// получить заявку по сделке
    /// </summary>
    /// <param name="deal"></param>
    /// <returns></returns>
    private IOrders GetOrder(IDeals deal)
    {
      OrderModel order = new OrderModel();
      // Searches newest first; an unknown order yields an empty OrderModel, which
      // SetAllDealsOnSession detects by its empty Symbol.
      for (int i = _orders.Count - 1; i >= 0; i--)
      {
        if (_orders[i].OrderId == deal.OrderId)
        {
          return _orders[i];
        }
      }

      return order;
    }
    /// <summary>   
    /// Получить все сделки из терминала, с момента загрузки робота.   
    /// </summary>   
    private void SetAllDealsOnSession()
    {
      // Deals are replayed in table order from _lastIndexDeal; that index advances only for deals
      // that were applied to a position record.
      for (int i = _lastIndexDeal; i < _deals.Count; i++)
      {
        //проверяем, выходила ли заявка 5 секунд для сделки, иначе ждем выход заявки, а потом посылаем сделку. Проверяем, что сделка внутри заявки
        var deal = _deals[i];
        var order = GetOrder(deal);

        if (string.IsNullOrEmpty(order.Symbol))
        {
          if (deal.DateTrade.AddSeconds(5) < Service.ServerTime)
          {
            order = new OrderModel();
            order.Status = EnumOrderStatus.Active;
            bool isNotClosed = true;
            if (i + 1 < _deals.Count)
            {
              for (int j = i + 1; j < _deals.Count; j++)
              {
                if (_deals[j].OrderId == deal.OrderId)
                {
                  isNotClosed = false;
                  break;
                }
              }
            }

            if (isNotClosed)
            {
              order.Status = EnumOrderStatus.Cancel;
            }
            order.OrderId = deal.OrderId;
          }
          else
          {
            return;
          }
        }
        var posAcc = SetPositionAccount(deal);

        if (posAcc != null)
        {
          // The start deal is replaced by a copy sized at EnterOst, with Volume as price times
          // EnterOst, so trades see the same partial quantity that SetPositionAccount counted.
          if (deal.TradeId == posAcc.StartNumberDeal && Math.Abs(posAcc.EnterOst) > CfgBelbeNor.MyEpsilon)
          {
            deal = new Deal
            {
              DateTrade = _deals[i].DateTrade,
              OrderId = _deals[i].OrderId,
              TradeId = _deals[i].TradeId,
              ClassCode = _deals[i].ClassCode,
              Symbol = _deals[i].Symbol,
              Operation = _deals[i].Operation,
              Account = _deals[i].Account,
              Price = _deals[i].Price,
              Quantity = posAcc.EnterOst,
              Comment = _deals[i].Comment,
              ClientCode = _deals[i].ClientCode,
              Volume =  _deals[i].Price * posAcc.EnterOst,
            };
          }

          CheckDeal(deal);
          
          bool isNewDeal = true;
          var balanceDeal = Math.Abs(deal.Quantity);
          var saveBalance = Math.Abs(deal.Quantity);
          // The deal is matched against not yet closed trades of its symbol: a same-direction deal
          // from the trade's own opening order enlarges that trade, and an opposite deal closes
          // trades in list order up to what each still has open.
          foreach (var trade in Brm.TradeList)
          {
            if (trade.OpenTradeModel.Symbol == deal.Symbol && trade.CloseTradeModel.SignalName != "Закрыта")
            {
              if (trade.OpenTradeModel.Number == deal.OrderId)
              {
                if (deal.Operation == trade.OpenTradeModel.Operation)
                {
                  // Same-order deals add to both Quantity and Balance of the opening, and the
                  // opening takes the order's status.
                  trade.OpenTradeModel.Quantity = trade.OpenTradeModel.Quantity + deal.Quantity;
                  trade.OpenTradeModel.Balance = trade.OpenTradeModel.Balance + deal.Quantity;
                  trade.OpenTradeModel.Status = order.Status;
                  AddDealOpen(trade, deal, 0);
                  isNewDeal = false;
                }
              }
              else
              {
                if (deal.Operation != trade.OpenTradeModel.Operation && trade.CloseTradeModel.Balance <
                    trade.OpenTradeModel.Balance)
                {
                  // Example: a trade opened at 10 with 4 already closed has 6 left; a sell of 9
                  // closes those 6, marks the trade closed and carries 3 to the next trade. If no
                  // trade takes the 3, a new trade is opened with it below.
                  if (balanceDeal > Math.Round(trade.OpenTradeModel.Quantity - trade.CloseTradeModel.Balance,CfgBelbeNor.RoundTo))
                  {

                    saveBalance = Math.Round(balanceDeal - (trade.OpenTradeModel.Quantity - trade.CloseTradeModel.Balance), CfgBelbeNor.RoundTo);
                    balanceDeal = Math.Round(trade.OpenTradeModel.Quantity - trade.CloseTradeModel.Balance, CfgBelbeNor.RoundTo);
                  }
                  else
                  {
                    saveBalance = 0;
                  }
                  trade.CloseTradeModel.Quantity = Math.Round(trade.CloseTradeModel.Quantity + balanceDeal, CfgBelbeNor.RoundTo);
                  trade.CloseTradeModel.Balance = Math.Round(trade.CloseTradeModel.Balance + balanceDeal, CfgBelbeNor.RoundTo);
                  trade.CloseTradeModel.Status = EnumOrderStatus.Active;
                  // When closed equals opened the trade gets the closed signal name, which
                  // excludes it from later matching.
                  if (Math.Abs(trade.CloseTradeModel.Balance - trade.OpenTradeModel.Balance) < CfgBelbeNor.MyEpsilon)
                  {
                    trade.CloseTradeModel.Status = EnumOrderStatus.Cancel;
                    trade.OpenTradeModel.Status = EnumOrderStatus.Cancel;
                    trade.CloseTradeModel.SignalName = "Закрыта";
                  }
                  if (string.IsNullOrWhiteSpace(trade.CloseTradeModel.Number))
                  {
                    trade.CloseTradeModel.Number = order.OrderId;
                  }
                  trade.CloseTradeModel.Symbol = deal.Symbol;
                  trade.CloseTradeModel.Date = deal.DateTrade;
                  trade.CloseTradeModel.SignalPrice = deal.Price;
                  trade.CloseTradeModel.Operation = deal.Operation;
                  trade.CloseTradeModel.Id = 70.ToString();
                  AddDealClose(trade, deal, balanceDeal);
                  SetMiddlePrice(trade);
                  balanceDeal = Math.Round(saveBalance, CfgBelbeNor.RoundTo);
                  if (Math.Abs(saveBalance) < CfgBelbeNor.MyEpsilon)
                  {
                    break;
                  }
                }
              }
            }
            
          }
          // Opens a new trade for what remained after closing, or for the whole deal when nothing
          // matched; a deal that enlarged an existing trade never opens one.
          if (isNewDeal && saveBalance > 0)
          {
            var trade = new TradesOpen();
            trade.OpenTradeModel.Status = order.Status;
            trade.OpenTradeModel.Number = order.OrderId;
            trade.OpenTradeModel.Symbol = deal.Symbol;
            trade.OpenTradeModel.Balance = balanceDeal;
            trade.OpenTradeModel.Quantity = balanceDeal;
            trade.OpenTradeModel.Date = deal.DateTrade;
            trade.OpenTradeModel.SignalPrice = deal.Price;
            trade.OpenTradeModel.Operation = deal.Operation;
            trade.OpenTradeModel.Id = 60.ToString();
            trade.FinInfo =new FinInfoInstrument();
            trade.FinInfo.Security = posAcc.Security;
            SetParamSecurity(trade.FinInfo);
            AddDealOpen(trade, deal, balanceDeal);
            trade.FinInfo.SetComissionOnConatract(Brm, MainSettings);
            Brm.TradeList.Add(trade);
            SetMiddlePrice(trade);
            trade.CloseTradeModel.SignalName = "Позиция открыта";
            Brm.Raise_AddTradesOpen(Brm.TradeList);
          }

          _lastIndexDeal = i + 1;
        }
      }
    }

    /// <summary>
    /// Запись средней цены по сделкам
    /// </summary>
    /// <param name="item"></param>
    public void SetMiddlePrice(TradesOpen item)
    {
      // The open average is recomputed only when the number of deals has changed since the last
      // time; the close average is recomputed on each call while anything is closed.
      if (item.OpenTradeModel.Balance > 0 || item.OpenOrderFromStopOrderTradeModel.Balance > 0 || item.OpenOrderFromTrallingProfitTradeModel.Balance > 0)
      {
        if (item.CountDealsForMiddle != item.Deals.Count)
        {
          GetMiddlePrice(item, true);
          item.CountDealsForMiddle = item.Deals.Count;
        }
        if (item.CloseTradeModel.Balance > 0)
        {
          GetMiddlePrice(item, false);
        }
      }
    }
    /// <summary>
    /// Расчет цены открытия и закрытия (усреднение)
    /// </summary>
    /// <param name="item"></param>
    /// <param name="isOpen"></param>
    private void GetMiddlePrice(TradesOpen item, bool isOpen)
    {
      // Volume-weighted average over the trade's opening or its closing deals. Example: opening
      // deals 2 at 100 and 3 at 110 give a sum of 530 over a count of 5, an average of 106; with
      // no matching deals both values stay 0.
      var deals = item.Deals;
      double result = 0;
      double count = 0;
      double sum = 0;
      for (int i = 0; i < deals.Count; i++)
      {
         if (isOpen)
         {
           if (deals[i].Direction == EnumDirectionPosition.OpenLong ||
               deals[i].Direction == EnumDirectionPosition.OpenShort)
           {
             count += deals[i].QuantityDeal;
             sum += deals[i].QuantityDeal * deals[i].PriceDeal;
           }
         }
         if (isOpen == false)
         {
           if (deals[i].Direction == EnumDirectionPosition.CloseLong ||
               deals[i].Direction == EnumDirectionPosition.CloseShort)
           {
             count += deals[i].QuantityDeal;
             sum += deals[i].QuantityDeal * deals[i].PriceDeal;
           }
         }
      }

      count = Math.Round(count, CfgBelbeNor.RoundTo);
      if (count > 0)
      {
        result = sum / count;
      }

      if (isOpen)
      {
        item.CountQuantityForMiddlePriceOpen = count;
        item.MiddlePriceOpen = result;
      }
      else
      {
        item.CountQuantityForMiddlePriceClose = count;
        item.MiddlePriceClose = result;
      }

    }
    /// <summary>
    /// Добавляем сделку открытия в торговую операцию
    /// </summary>   
    /// <param name="trades" > Торговая операция </param>   
    /// <param name="dealTable" > Сделка из таблицы сделок </param>   
    /// <param name="openQty" > Количество лотов, сколько было открыто позиций </param>   
    private void AddDealOpen(TradesOpen trades, IDeals dealTable, double openQty)
    {
      var deal = new DealsOpenClose();
      // A zero openQty means the whole deal quantity; SetAllDealsOnSession passes 0 when enlarging
      // a trade and the remaining size when opening one.
      var quantity = Math.Abs(openQty) <= CfgBelbeNor.MyEpsilon ? dealTable.Quantity : openQty;

      // Direction follows the trade's opening operation, not the deal's.
      deal.Direction = trades.OpenTradeModel.Operation == EnumOperation.Buy ? EnumDirectionPosition.OpenLong : EnumDirectionPosition.OpenShort;
      deal.CommentDeal = trades.OpenTradeModel.SignalName;
      deal.DateDeal = dealTable.DateTrade;
      deal.OperationDeal = trades.OpenTradeModel.Operation;
      deal.PriceDeal = dealTable.Price;
      deal.SeccodeDeal = dealTable.Symbol;
      deal.NumberDeal = dealTable.TradeId;
      deal.NumberOrderDeal = dealTable.OrderId;
      deal.QuantityDeal = Math.Abs(quantity);
      trades.Deals.Add(deal);
    }
    /// <summary>
    /// Same as AddDealOpen for closing deals: a zero closeQty means the full deal quantity, and a
    /// sell closes a long while any other operation closes a short.
    /// </summary>
    private void AddDealClose(TradesOpen trades, IDeals dealTable, double closeQty)
    {
      var deal = new DealsOpenClose();
      var quantity = Math.Abs(closeQty) <= CfgBelbeNor.MyEpsilon ? dealTable.Quantity : closeQty;

      deal.Direction = trades.CloseTradeModel.Operation == EnumOperation.Sell ? EnumDirectionPosition.CloseLong : EnumDirectionPosition.CloseShort;
      deal.CommentDeal = trades.CloseTradeModel.SignalName;
      deal.DateDeal = dealTable.DateTrade;
      deal.OperationDeal = trades.CloseTradeModel.Operation;
      deal.PriceDeal = dealTable.Price;
      deal.SeccodeDeal = dealTable.Symbol;
      deal.NumberDeal = dealTable.TradeId;
      deal.NumberOrderDeal = dealTable.OrderId;
      deal.QuantityDeal = Math.Abs(quantity);
      trades.Deals.Add(deal);
    }
     /// <summary>
     /// Устанавливаем код класса и код бумаги для каждой заявки
     /// </summary>
     /// <param name="finInfo"></param>
    private void SetParamSecurity(FinInfoInstrument finInfo)
    {
      
      // Copies symbol and class code from the attached security; with no security the info keeps
      // its values.
      if (finInfo.Security != null)
      {
        var contract = finInfo.Security;
        finInfo.Symbol = contract.Symbol;
        finInfo.ClassCode = contract.ClassCode;
      }
    }
    /// <summary>
    /// Обнуление таблиц после очистки терминала.
    /// </summary>
    private void ClearTableAndIndex()
    {
      // Resetting the read indices to 0 makes SetTable copy every row again; after synchronization
      // nothing is cleared and reading continues where it stopped.
      if (_isChekSynch == false)
      {
        _deals = new List<IDeals>();
        _orders = new List<IOrders>();
        _stopOrders = new List<IStop>();
        _poses = new List<IPositionSymbol>();
        _lastIndexDealsTable = 0;
        _lastIndexOrdersTable = 0;
        _lastIndexStopOrdersTable = 0;
        _lastIndexPosShareTable = 0;
      }
    }
    /// <summary>
    /// Добавить необходимую информацию из таблиц в локальные таблицы
    /// </summary>
    private void SetTable()
    {
      //Заполняем таблицу только необходимыми значениями
      for (var d = _lastIndexDealsTable; d <  AllTables.Deals.Count; d++)
      {
        // Only rows of this client code and account are kept, but the read index moves past every
        // row, so each row is examined once and rows placed before the index later are never seen.
        if (AllTables.Deals[d].ClientCode == Brm.ClientCode && AllTables.Deals[d].Account == Brm.Account)
        {
          _deals.Add(AllTables.Deals[d]);
        }

        _lastIndexDealsTable = d + 1;
      }
      //Заполняем таблицу только необходимыми значениями
      for (var d = _lastIndexOrdersTable; d <  AllTables.Orders.Count; d++)
      {
        if (AllTables.Orders[d].ClientCode == Brm.ClientCode && AllTables.Orders[d].Account == Brm.Account)
        {
          _orders.Add(AllTables.Orders[d]);
        }

        _lastIndexOrdersTable = d + 1;
      }
      //Заполняем таблицу только необходимыми значениями
      for (var d = _lastIndexStopOrdersTable; d <   AllTables.Stops.Count; d++)
      {
        if (AllTables.Stops[d].ClientCode == Brm.ClientCode && AllTables.Stops[d].Account == Brm.Account)
        {
          _stopOrders.Add(AllTables.Stops[d]);
        }

        _lastIndexStopOrdersTable = d + 1;
      }
      //Заполняем таблицу только необходимыми значениями
      for (var d = _lastIndexPosShareTable; d <   AllTables.Positions.Count; d++)
      {
        if (AllTables.Positions[d].ClientCode == Brm.ClientCode && AllTables.Positions[d].Account == Brm.Account)
        {
          _poses.Add( AllTables.Positions[d]);
        }

        _lastIndexPosShareTable = d + 1;
      }
      
    }
    /// <summary>
    /// Отправка оповещения и логгирование
    /// </summary>
    /// <param name="msg"></param>
    private void AddLogAndAlert(string msg)
    {
      AddLogRobot(msg);
      SendAlert(msg);
    }
    /// <summary>
    /// Привязка позиции к контролю лимитов по инструменту
    /// </summary>
    /// <param name="pos"></param>
    private void SetNewLimit(PositionsAccount pos)
    {
      // Points every limit entry for the symbol at the new record, replacing whatever record it
      // held, such as the empty one from GetPositionAccount.
      for (var i = 0; i < _limitInstRm.Count; i++)
      {
        if (_limitInstRm[i].Symbol == pos.Symbol)
        {
          _limitInstRm[i].PosAcc = pos;
        }
      }
    }
    /// <summary>
    /// проверяем есть ли еще не добавленные инструменты в статистике
    /// </summary>
    /// <param name="deal"></param>
    private void CheckDeal(IDeals deal)
    {
      // Does nothing until Execute sets _clearStatistic. A symbol whose position record is not
      // linked to any limit entry is added to _alertInstr once, with duplicates skipped.
      if (_clearStatistic)
      {
        if (deal != null)
        {
          var isContain = false;
          foreach (var limitInst in _limitInstRm)
          {
            if (limitInst.PosAcc.Symbol == deal.Symbol)
            {
              isContain = true;
            }
          }

          if (isContain == false)
          {
            var isNew = true;
            foreach (var t in _alertInstr)
            {
              if (t == deal.Symbol)
              {
                isNew = false;
              }
            }

            if (isNew)
            {
              _alertInstr.Add(deal.Symbol);
            }
          }

        }
      }
    }
    /// <summary>
    /// Метод отправки сообщения для риск менеджера
    /// </summary>
    private void SendAlertSymbol()
    {
      // Each collected symbol is logged and alerted, then the list is replaced so the same batch
      // is reported only once.
      if (_alertInstr.Count > 0)
      {
        foreach (var item in _alertInstr)
        {
          AddLogAndAlert(item + " не входит в перечень разрешенных для торговли инструментов");
        }

        _alertInstr = new List<string>();
      }
    }
    /// <summary>
    /// Для советника и жесткого робота обнуляем сделки, т.к. торговлю ведут независимо от РМ
    /// </summary>
    /// <param name="posAcc"></param>
    private void CheckSovetnicOrRobot(PositionsAccount posAcc)
    {
      // Outside Sovetnic mode a trade whose OpenId is "0" is detached from the position record; in
      // Sovetnic mode the record is left as it is.
      if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
      {
        if (posAcc.Trade != null)
        {
          if (posAcc.Trade.OpenId == "0")
          {
            posAcc.Trade = null;
          }
        }
      }    
    }

    /// <summary>
    /// Returns how many lots would bring the position back inside its money limits, or 0. Example:
    /// MoneyLimit 100000 and BalanceMoney -130000 give an excess of 30000; at LastPrice 250 and
    /// LotSize 10 without Brm.IsSizeLot that is 30000 / 250 / 10 = 12 before
    /// CfgBelbeNor.GetLotAccuracy.
    /// </summary>
    private double GetVolPosClose(IPositionSymbol pos)
    {
      double close = 0;
      // Any exception inside is swallowed and the method returns 0, so the position gets no limit
      // action on that call.
      try
      {
        // Each symbol limit is checked at most once per 300 seconds of local clock through its
        // LastTimeSend; going backwards, each exceeded limit overwrites close, so the one with the
        // lowest index decides.
        for (int i = Brm.SymbolLimits.Count - 1; i >= 0; i--)
        {
          var limit = Brm.SymbolLimits[i];
          if (limit.Symbol == pos.Symbol)
          {
            if (limit.LastTimeSend.AddSeconds(300) < DateTime.Now)
            {
              limit.LastTimeSend = DateTime.Now;
              var checkLimit = limit.MoneyLimit - Math.Abs(pos.BalanceMoney);
              if (checkLimit < 0) close = -checkLimit;
            }
          }
        }
     
        // The all-instrument limit is used only when above 10 and has its own per-symbol timer;
        // the larger of the two excesses wins.
        if (Brm.LimitMoneyAll > 10 && _lastTimeSendMoneyAll.GetValueOrDefault(pos.Symbol).AddSeconds(300) < DateTime.Now)
        {
          _lastTimeSendMoneyAll[pos.Symbol] = DateTime.Now;
          var checkLimit = Brm.LimitMoneyAll - Math.Abs(pos.BalanceMoney);
          if (checkLimit < 0) close = Math.Max(close, -checkLimit);
        }
        // The excess money turned into lots as the balances are (Balance is already in lots when SizeLot).
        if (close > 0) return CfgBelbeNor.GetLotAccuracy(close / pos.Security.LastPrice / (SizeLot ? 1 : pos.Security.LotSize), pos.Security.LotSize);
      }
      catch (Exception)
      {
      } 
      return 0;
    }
    /// <summary>
    /// Walks the account's positions from the end; for each one over a limit it logs the excess
    /// with the side taken from the sign of Balance and, outside Sovetnic mode, sends a market
    /// order for that many lots in the opposite direction, buying back a short and selling a long.
    /// Because GetVolPosClose reports an excess only when a timer has run out, a position still
    /// over the limit is acted on again only after another 300 seconds.
    /// </summary>
    private void CheckLimit()
    {
      for (int i = _poses.Count - 1; i >= 0; i--)
      {
        var close = GetVolPosClose(_poses[i]);
        if (close > 0)
        {
          if (_poses[i].Balance > 0)
          {
            AddLogAndAlert($"{_poses[i].Symbol} превышен лимит в лонг по активу на {close}");
          }

          if (_poses[i].Balance < 0)
          {
            AddLogAndAlert($"{_poses[i].Symbol} превышен лимит в шорт по активу на {close}");
          }
          if (Brm.TypeRobot != EnumTradingMode.Sovetnic)
          {
            SendOrder(new SimpleOrderModel { Account = _poses[i].Account, ClientCode = _poses[i].ClientCode, Symbol = _poses[i].Symbol, ClassCode = _poses[i].ClassCode, IsBuy = _poses[i].Balance < 0, Qty = close, IsMarket = true, UserParam = "РМ превышен лимит" });
          }
        }
      }
    }

    /// <summary>
    /// Проверка можно ли совершать сделки или закрыть открытую позицию
    /// </summary>
    /// <param name="brModel"></param>
    /// <returns></returns>
    public bool TradeIsAllow(BaseRobotModel brModel)
    {
      // With no time windows configured trading is always allowed. The clock is server time, or
      // local time when IgnorTimeExchange is set.
      if (brModel.TimeTradeModel.TimeOpenPozModelslist.Count > 0)
      {
        var date = Service.ServerTime;
        if (brModel.TimeTradeModel.IgnorTimeExchange)
        {
          date = DateTime.Now;
        }
        var haveEnableTypeLimit = false;
        foreach (var item in brModel.TimeTradeModel.TimeOpenPozModelslist)
        {
          // An enabled Open window allows trading when the time of day is from TimeStart up to
          // TimeBeforeEnd seconds before TimeEnd and the weekday is ticked. Example: 10:00 to
          // 18:45 with TimeBeforeEnd 300 allows trading from 10:00 up to, but not including,
          // 18:40.
          if (item.IsUse && item.TypeAction == EnumTimeAction.Open)
          {
            if (date.TimeOfDay >= item.TimeStart.TimeOfDay &&
                date.TimeOfDay < (item.TimeEnd.AddSeconds(-item.TimeBeforeEnd)).TimeOfDay &&
                IsDayTrade(item, date))
            {
              return true;
            }
          }
          if (item.IsUse)
          {
            haveEnableTypeLimit = true;
          }
        }
        // If any window is enabled but no Open window matched, trading is not allowed; if none is
        // enabled at all, it is.
        if (haveEnableTypeLimit)
        {
          return false;
        }
      }
     
      return true;
    }
    /// <summary>
    /// Проверка можно ли торговать сегодня
    /// </summary>
    /// <param name="timeModel"></param>
    /// <param name="curDate"></param>
    /// <returns></returns>
    private static bool IsDayTrade(TimeOpenPozModel timeModel, DateTime curDate)
    {
      // True when the flag for the date's weekday is set; each day has its own flag.
      if (timeModel.IsTorgMonday && curDate.DayOfWeek == DayOfWeek.Monday)
      {
        return true;
      }
      if (timeModel.IsTorgTuesday && curDate.DayOfWeek == DayOfWeek.Tuesday)
      {
        return true;
      }
      if (timeModel.IsTorgWednesday && curDate.DayOfWeek == DayOfWeek.Wednesday)
      {
        return true;
      }
      if (timeModel.IsTorgThursday && curDate.DayOfWeek == DayOfWeek.Thursday)
      {
        return true;
      }
      if (timeModel.IsTorgFriday && curDate.DayOfWeek == DayOfWeek.Friday)
      {
        return true;
      }

      if (timeModel.IsTorgSaturday && curDate.DayOfWeek == DayOfWeek.Saturday)
      {
        return true;
      }

      if (timeModel.IsTorgSunday && curDate.DayOfWeek == DayOfWeek.Sunday)
      {
        return true;
      }
      return false;
    }
  }
  
}
