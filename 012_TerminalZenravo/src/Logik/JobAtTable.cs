/*
 * Merges incoming broker records (instrument parameters, positions, money limits, deals, orders,
 * stop orders and order books) into the tables each terminal adapter keeps, and into the
 * collections that AllTerminals shares with the UI. It also turns signals into user notices. Each
 * public handler checks the runtime model type and calls a Quik or a TrCon merge method. That
 * method either updates a matching stored row in place or adds a new row, which then reaches the
 * shared collection only through the main dispatcher. Alert moves to the dispatcher, plays sounds,
 * shows NoticeBox windows and passes mail and Telegram texts to background workers.
 * CreateTelegramm supplies the Telegram sender that SendTelegram uses.
 */
using Adapter;
using Adapter.Model.Tables;
using Adapter.Quik;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ModulSolution.Model;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using BelbeNor.Table;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using TerminalZenravo.Model;
using TerminalZenravo.View.Notice;
using CurrentParamModel = Adapter.Quik.Model.Tables.CurrentParamModel;
using LimitMoneySharesModel = Adapter.Quik.Model.Tables.LimitMoneySharesModel;
using DealModel = Adapter.Quik.Model.Tables.DealModel;
using OrderModel = Adapter.Quik.Model.Tables.OrderModel;
using PositionSharesModel = Adapter.Model.Tables.PositionSharesModel;

namespace TerminalZenravo.Logik
    {
    /// <summary>
    /// The per-terminal lists returned by the Quik and TrCon Get* methods are changed in place on
    /// the thread that calls a handler. The AllTerminals collections (CurrentList, Positions,
    /// MoneyLimits, DealList, OrdersList, StopOrderList) are only added to inside dispatcher-aware
    /// helpers, which run directly on the UI thread or queue the add with BeginInvoke. Because a
    /// queued add runs later, a row can already be in a terminal table while it is still missing
    /// from the matching shared collection.
    /// </summary>
    public class JobAtTable
        {
        private readonly DispatcherTimer _timer = new();
        /// <summary>
        /// Process-wide singleton. AddGlass registers every new order book in its Glasses
        /// collection.
        /// </summary>
        private static readonly DataStorage storage = DataStorage.Instance;
        /// <summary>
        /// Source of the notice, mail and Telegram settings, and of the shared stamp that limits
        /// the min/max price reset to once an hour.
        /// </summary>
        private DataRobots _dataRobots;
        /// <summary>
        /// Provides the Quik and TrCon adapters, the shared UI collections, the main dispatcher,
        /// the notice settings and the server time used across this class.
        /// </summary>
        private AllTerminals _allTerminals;
        public List<ITick> TickList { get; set; }
        /// <summary>
        /// One player serves every sound notice, so a new alert sound stops whatever an earlier
        /// alert is still playing.
        /// </summary>
        private readonly MediaPlayer _player = new();
        /// <summary>
        /// Latest server time passed to the Quik adapter from a parameter update. A later timestamp
        /// is pushed only if it is newer than this value, except after the reset described where
        /// _countTime passes 50.
        /// </summary>
        private DateTime _lastTimeUpdateQuik = DateTime.Now;
        /// <summary>
        /// The same collection that NoticeBox windows display. Newest notices sit at index 0, and
        /// SetSignal keeps at most 1000 of them.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<NoticeModel> _noticeModelList;
        private TelegramMethod _telegram;
        /// <summary>
        /// Deadline for the diagnostic time log line. Each written line moves it one second ahead,
        /// so at most one line is written per second.
        /// </summary>
        private DateTime _lastTimeUpdateQuikCheck;
        /// <summary>
        /// Number of consecutive Quik parameter updates that pushed no server time. It is reset to
        /// zero by every push.
        /// </summary>
        private int _countTime;
        /// <summary>
        /// Background worker for mail sends. It is reused while idle and replaced while busy, see
        /// SetSignal.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Background worker for Telegram sends, handled the same way as the mail worker.
        /// </summary>
        private BackgroundWorker workerTelegram;

        /// <summary>
        /// Keeps references to the caller's objects; nothing is copied. Notices inserted into
        /// noticeModelList therefore show up in every window bound to that same collection.
        /// </summary>
        public JobAtTable(AllTerminals allTerminals, DataRobots dataRobots, System.Collections.ObjectModel.ObservableCollection<NoticeModel> noticeModelList)
            {
            _allTerminals = allTerminals;
            _dataRobots = dataRobots;
            _noticeModelList = noticeModelList;
            TickList = new List<ITick>();
            }

        /// <summary>
        /// Until this is called _telegram stays null, so every Telegram send fails inside
        /// SendTelegram and is reported as an error message instead of being sent.
        /// </summary>
        public void CreateTelegramm(TelegramMethod telegram)
            {
            _telegram = telegram;
            }

        /// <summary>
        /// Добавление текущих параметров (из ТрансКвика)
        /// </summary>
        private void AddCommonTableCurParam(ISecurity sec)
            {
            // CurrentList is shared with the UI. Additions are made on the main dispatcher,
            // directly when already on it and queued otherwise. The duplicate check runs on the
            // calling thread and again in a queued add, so two quick calls for the same instrument
            // cannot both add it.
            if (CheckAddCommonToTableCurParam(sec))
                {
                if (_allTerminals.MainDispatcher.CheckAccess())
                    {
                    _allTerminals.CurrentList.Add(sec);
                    }
                else
                    {
                    _allTerminals.
                        MainDispatcher.
                        BeginInvoke(() =>
                        {
                        if (CheckAddCommonToTableCurParam(sec))
                            {
                            _allTerminals.CurrentList.Add(sec);
                            }
                        });
                    }
                }
            }

        /// <summary>
        /// Returns false when CurrentList already holds the instrument. A row matches when the
        /// incoming Symbol is non-empty and both Symbol and ClassCode are equal, or when the
        /// incoming Isin is non-empty and equal. An instrument with both Symbol and Isin empty
        /// never matches and is always added. Example: with a stored row A1/C1, an incoming A1/C1
        /// returns false, while A1/C2 with no Isin returns true. The scan is linear over
        /// CurrentList and stops at the first hit.
        /// </summary>
        private bool CheckAddCommonToTableCurParam(ISecurity sec)
            {
            bool isAdd = true;
            for (int i = 0; i < _allTerminals.CurrentList.Count; i++)
                {
                ISecurity secTmp = _allTerminals.CurrentList[i];
                if ((!string.IsNullOrEmpty(sec.Symbol) && secTmp.Symbol == sec.Symbol && secTmp.ClassCode == sec.ClassCode) ||
                    (!string.IsNullOrEmpty(sec.Isin) && secTmp.Isin == sec.Isin))
                    {
                    isAdd = false;
                    break;
                    }
                }
            return isAdd;
            }

        /// <summary>
        /// Обработка данных для добавления в таблицу текущих параметров
        /// </summary>
        public void CurrentParamTable(ISecurity sec, AbstractTerminal abstractTerminal)
            {
            // The two type tests are independent ifs. A TrCon current-parameter model goes
            // straight to the shared CurrentList after the duplicate check. A Quik
            // CurrentParamModel is first merged into the Quik adapter's own table, and that merge
            // adds it to CurrentList only when it is new. An exception from either path is
            // reported through Raise_OnSomething and is not passed to the caller.
            try
                {
                if (sec is Adapter.TransaqConnector.Model.BaseTransaqCalss.CurrentParamModelTrCon)
                    {
                    AddCommonTableCurParam(sec);
                    }
                if (sec is CurrentParamModel)
                    {
                    // The Quik table is fetched from the adapter on every call and is changed in
                    // place by the merge.
                    AddCurrentParamToTableQuik(_allTerminals.Quik.GetTableCurrentParam(), sec as CurrentParamModel);
                    }
                }
            catch (Exception ex)
                {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу текущих параметров. " + ex.Message, false);
                }
            }

        /// <summary>
        /// At most once every 60 minutes, tracked by the shared TimeRefreshMinMaxStock stamp,
        /// clears MinPrice and MaxPrice on every Quik row whose GoBuy is within MyEpsilon of zero.
        /// The merge that follows copies only positive limits, so a cleared row stays at zero until
        /// an update brings new values. Example: with the stamp at 10:00, a call at 10:59 does
        /// nothing, and a call at 11:00 moves the stamp to 11:00 and clears the prices.
        /// </summary>
        private void CheckTimeMinMaxStock(List<ISecurity> curParamTable)
            {
            if (_dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeRefreshMinMaxStock.AddMinutes(60) <= DateTime.Now)
                {
                // The stamp is moved before the loop, so one pass per hour covers all rows,
                // however many rows there are.
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeRefreshMinMaxStock = DateTime.Now;
                foreach (var item in curParamTable)
                    {
                    if ((item is CurrentParamModel cur) && Math.Abs(cur.GoBuy) < CfgBelbeNor.MyEpsilon)
                        {
                        cur.MinPrice = 0;
                        cur.MaxPrice = 0;
                        }
                    }
                }
            }

        /// <summary>
        /// Добавление текущих параметров (котировки и тд), доступно только для Квика
        /// </summary>
        private void AddCurrentParamToTableQuik(List<ISecurity> curParamTable, CurrentParamModel tmpSec)
            {
            // Runs before the match so that limit prices cleared by the hourly reset can be
            // refilled by this same update.
            CheckTimeMinMaxStock(curParamTable);
            bool result = false;
            // Rows match on Symbol plus ClassCode. The first match is updated field by field and
            // the loop stops. The stored object is never replaced, and since new rows put that
            // same object into CurrentList, updates made here are visible there too.
            for (int i = 0; i < curParamTable.Count; i++)
                {
                // Rows that are not CurrentParamModel are skipped, so the table can hold other
                // ISecurity types without breaking the scan.
                if (curParamTable[i] is CurrentParamModel && (curParamTable[i] as CurrentParamModel).Symbol == tmpSec.Symbol && (curParamTable[i] as CurrentParamModel).ClassCode == tmpSec.ClassCode)
                    {
                    result = true;

                    // Most fields below follow one rule: a value at or below zero, or within
                    // MyEpsilon of zero, means the update did not send it, and the stored value is
                    // kept. Example: an update with MinStep 0 and Accuracy 2 keeps the old MinStep
                    // and stores Accuracy 2.
                    if (tmpSec.Accuracy > 0)
                        {
                        (curParamTable[i] as CurrentParamModel).Accuracy = tmpSec.Accuracy;
                        }

                    if (tmpSec.MinStep > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).MinStep = tmpSec.MinStep;
                        }

                    if (tmpSec.MaxPrice > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).MaxPrice = tmpSec.MaxPrice;
                        }

                    if (tmpSec.MinPrice > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).MinPrice = tmpSec.MinPrice;
                        }

                    // LastPrice, ClosePrice, Bid and Offer are tested by absolute value, so a
                    // negative price is stored and only zero is skipped. PrevLastPrice takes the
                    // old LastPrice only when a new one arrives. Example: 100, then 0, then 101
                    // leaves PrevLastPrice 100 and LastPrice 101. LastChangePercent, on the line
                    // after this block, is copied every time, zero included.
                    if (Math.Abs(tmpSec.LastPrice) > (CfgBelbeNor.MyEpsilon))
                        {
                        (curParamTable[i] as CurrentParamModel).PrevLastPrice = (curParamTable[i] as CurrentParamModel).LastPrice;
                        (curParamTable[i] as CurrentParamModel).LastPrice = tmpSec.LastPrice;
                        }
                    (curParamTable[i] as CurrentParamModel).LastChangePercent = tmpSec.LastChangePercent;

                    if (tmpSec.LotSize > 0)
                        {
                        (curParamTable[i] as CurrentParamModel).LotSize = tmpSec.LotSize;
                        }

                    if (Math.Abs(tmpSec.ClosePrice) > (CfgBelbeNor.MyEpsilon))
                        {
                        (curParamTable[i] as CurrentParamModel).ClosePrice = tmpSec.ClosePrice;
                        }

                    if (tmpSec.OpenPrice > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).OpenPrice = tmpSec.OpenPrice;
                        }

                    if (tmpSec.GoSell > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).GoSell = tmpSec.GoSell;
                        }

                    if (tmpSec.GoBuy > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).GoBuy = tmpSec.GoBuy;
                        }

                    if (tmpSec.PointCost > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).PointCost = tmpSec.PointCost;
                        }

                    if (Math.Abs(tmpSec.Bid) > (CfgBelbeNor.MyEpsilon))
                        {
                        (curParamTable[i] as CurrentParamModel).Bid = tmpSec.Bid;
                        }

                    if (Math.Abs(tmpSec.Offer) > (CfgBelbeNor.MyEpsilon))
                        {
                        (curParamTable[i] as CurrentParamModel).Offer = tmpSec.Offer;
                        }

                    // Text fields are replaced only by non-empty text, so an update without
                    // TradingStatus keeps the old status. TradeDateCode, just below, is always
                    // overwritten.
                    if (!string.IsNullOrEmpty(tmpSec.TradingStatus))
                        {
                        (curParamTable[i] as CurrentParamModel).TradingStatus = tmpSec.TradingStatus;
                        }

                    if (!string.IsNullOrEmpty(tmpSec.Status))
                        {
                        (curParamTable[i] as CurrentParamModel).Status = tmpSec.Status;
                        }

                    (curParamTable[i] as CurrentParamModel).TradeDateCode = tmpSec.TradeDateCode;

                    if (tmpSec.SettlePirce > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).SettlePirce = tmpSec.SettlePirce;
                        }

                    // Session times follow this block and are copied every time, so default values
                    // in an update do overwrite stored ones.
                    if (!string.IsNullOrEmpty(tmpSec.ClState))
                        {
                        (curParamTable[i] as CurrentParamModel).ClState = tmpSec.ClState;
                        }

                    (curParamTable[i] as CurrentParamModel).StartTime = tmpSec.StartTime;
                    (curParamTable[i] as CurrentParamModel).EndTime = tmpSec.EndTime;

                    (curParamTable[i] as CurrentParamModel).EvenStartTime = tmpSec.EvenStartTime;
                    (curParamTable[i] as CurrentParamModel).EvenEndTime = tmpSec.EvenEndTime;

                    (curParamTable[i] as CurrentParamModel).MonStartTime = tmpSec.MonStartTime;
                    (curParamTable[i] as CurrentParamModel).MonEndTime = tmpSec.MonEndTime;
                    // Marks whether this update moved the Quik server clock; the result feeds the
                    // _countTime counter below.
                    bool isCorrectTimeUpdate = false;
                    // Writes the incoming and stored TimeLastChange and TimeChange next to the
                    // last pushed time. Updates that arrive before the one-second deadline write
                    // nothing.
                    if (_lastTimeUpdateQuikCheck < DateTime.Now)
                        {
                        _lastTimeUpdateQuikCheck = DateTime.Now.AddSeconds(1);
                        _allTerminals.
                            Raise_AddWriteToLog("Время. " + _lastTimeUpdateQuik.ToString() + " Посл. изм. " +
                            tmpSec.TimeLastChange.ToString() + " / " + (curParamTable[i] as CurrentParamModel).TimeLastChange.ToString() +
                            " Изм. " + tmpSec.TimeChange.ToString() + " / " + (curParamTable[i] as CurrentParamModel).TimeChange.ToString());
                        }

                    // TimeLastChange is pushed as server time only if it has the same calendar
                    // date as the stored value, differs from it, and is newer than the last pushed
                    // time. Otherwise TimeChange is tried under the same three rules. Example:
                    // stored 10:00:05, incoming 10:00:07 on the same day and last pushed 10:00:06
                    // gives a push of 10:00:07. A timestamp on another date is never pushed, even
                    // when it is newer.
                    if (tmpSec.TimeLastChange.Date == (curParamTable[i] as CurrentParamModel).TimeLastChange.Date &&
                        tmpSec.TimeLastChange != (curParamTable[i] as CurrentParamModel).TimeLastChange && _lastTimeUpdateQuik < tmpSec.TimeLastChange)
                        {
                        // The adapter's server clock moves forward only through this call and the
                        // one in the TimeChange branch.
                        _allTerminals.Quik.SetServerTime(tmpSec.TimeLastChange);
                        _lastTimeUpdateQuik = tmpSec.TimeLastChange;
                        isCorrectTimeUpdate = true;
                        }
                    else
                    if (tmpSec.TimeChange.Date == (curParamTable[i] as CurrentParamModel).TimeChange.Date &&
                        tmpSec.TimeChange != (curParamTable[i] as CurrentParamModel).TimeChange && _lastTimeUpdateQuik < tmpSec.TimeChange)
                        {
                        _allTerminals.Quik.SetServerTime(tmpSec.TimeChange);
                        _lastTimeUpdateQuik = tmpSec.TimeChange;
                        isCorrectTimeUpdate = true;
                        }

                    (curParamTable[i] as CurrentParamModel).TimeLastChange = tmpSec.TimeLastChange;
                    (curParamTable[i] as CurrentParamModel).TimeChange = tmpSec.TimeChange;
                    // The row's timestamps are overwritten just above, after the comparisons,
                    // because those comparisons need the previous values. Copying them earlier
                    // would make both "differs from stored" tests always false. Each update
                    // without a push increments _countTime, and each push resets it to zero.
                    if (!(isCorrectTimeUpdate))
                        {
                        _countTime++;
                        }
                    else
                        {
                        _countTime = 0;
                        }

                    // On the 51st update in a row without a push, _lastTimeUpdateQuik goes back to
                    // DateTime.MinValue. The next same-date change is then pushed even if it is
                    // earlier than the last pushed time. The counter itself is not reset here, so
                    // every further update without a push clears the time again until one push
                    // happens.
                    if (_countTime > 50)
                        {
                        _lastTimeUpdateQuik = new();
                        }

                    if (tmpSec.ClPrice > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).ClPrice = tmpSec.ClPrice;
                        }

                    if (tmpSec.TheorPrice > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).TheorPrice = tmpSec.TheorPrice;
                        }

                    if (tmpSec.Strike > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).Strike = tmpSec.Strike;
                        }

                    if (tmpSec.Volatility > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).Volatility = tmpSec.Volatility;
                        }

                    (curParamTable[i] as CurrentParamModel).DateExpire = tmpSec.DateExpire;

                    // IsTrade is recomputed on every update and is true when one of three cases
                    // holds. First, TradingStatus is one of the two listed open values and Status
                    // is the listed trading value, compared upper-cased. Second, TradingStatus is
                    // empty or "0" and Status is that trading value. Third, ClassCode is RTSIDX or
                    // INDX, or contains INDEX. Otherwise IsTrade is false. A null ClassCode that
                    // reaches the Contains test throws, and CurrentParamTable reports the error.
                    if ((!string.IsNullOrEmpty(tmpSec.TradingStatus) && !string.IsNullOrEmpty(tmpSec.Status) &&
                        ((tmpSec.TradingStatus.ToUpper() == "ОТКРЫТА" || tmpSec.TradingStatus.ToUpper() == "ОТКРЫТИЕ") && (tmpSec.Status.ToUpper() == "ТОРГУЕТСЯ"))) ||
                        (((string.IsNullOrEmpty(tmpSec.TradingStatus) || tmpSec.TradingStatus == "0") && (!string.IsNullOrEmpty(tmpSec.Status) && tmpSec.Status.ToUpper() == "ТОРГУЕТСЯ")) ||
                        (tmpSec.ClassCode == "RTSIDX" || tmpSec.ClassCode == "INDX" || tmpSec.ClassCode.Contains("INDEX"))))
                        {
                        (curParamTable[i] as CurrentParamModel).IsTrade = true;
                        }
                    else
                        {
                        (curParamTable[i] as CurrentParamModel).IsTrade = false;
                        }

                    (curParamTable[i] as CurrentParamModel).NumBids = tmpSec.NumBids;
                    (curParamTable[i] as CurrentParamModel).NumOffers = tmpSec.NumOffers;
                    (curParamTable[i] as CurrentParamModel).NumTrades = tmpSec.NumTrades;
                    (curParamTable[i] as CurrentParamModel).CouponPeriod = tmpSec.CouponPeriod;
                    (curParamTable[i] as CurrentParamModel).NextCoupon = tmpSec.NextCoupon;
                    (curParamTable[i] as CurrentParamModel).MatDate = tmpSec.MatDate;

                    if (tmpSec.VolatToday > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).VolatToday = tmpSec.VolatToday;
                        }

                    (curParamTable[i] as CurrentParamModel).TypeOption = tmpSec.TypeOption;

                    // Bond fields use the positive-only rule, while SecType, QuotesBasis,
                    // TypePriceBond and DaysToMatDateBond after them are always copied.
                    if (tmpSec.Yield > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).Yield = tmpSec.Yield;
                        }

                    if (tmpSec.Duration > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).Duration = tmpSec.Duration;
                        }

                    if (tmpSec.Accuedint > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).Accuedint = tmpSec.Accuedint;
                        }

                    if (tmpSec.SecFaceValue > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).SecFaceValue = tmpSec.SecFaceValue;
                        }

                    if (tmpSec.CouponValue > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).CouponValue = tmpSec.CouponValue;
                        }

                    if (tmpSec.CouponValue > CfgBelbeNor.MyEpsilon)
                        {
                        (curParamTable[i] as CurrentParamModel).CouponValue = tmpSec.CouponValue;
                        }

                    (curParamTable[i] as CurrentParamModel).SecType = tmpSec.SecType;
                    (curParamTable[i] as CurrentParamModel).QuotesBasis = tmpSec.QuotesBasis;
                    (curParamTable[i] as CurrentParamModel).TypePriceBond = tmpSec.TypePriceBond;
                    (curParamTable[i] as CurrentParamModel).DaysToMatDateBond = tmpSec.DaysToMatDateBond;

                    // Counters in the nested CurParamQuikModel are also replaced only by positive
                    // values. Both the incoming and the stored model need a non-null
                    // CurParamQuikModel to get through this block.
                    if (tmpSec.CurParamQuikModel.CountAllDeals > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.CountAllDeals = tmpSec.CurParamQuikModel.CountAllDeals;
                    if (tmpSec.CurParamQuikModel.CountDealsOnAuction > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.CountDealsOnAuction = tmpSec.CurParamQuikModel.CountDealsOnAuction;
                    if (tmpSec.CurParamQuikModel.CountLastDeal > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.CountLastDeal = tmpSec.CurParamQuikModel.CountLastDeal;
                    if (tmpSec.CurParamQuikModel.ExchPay > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.ExchPay = tmpSec.CurParamQuikModel.ExchPay;
                    if (tmpSec.CurParamQuikModel.MaxPriceDeal > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.MaxPriceDeal = tmpSec.CurParamQuikModel.MaxPriceDeal;
                    if (tmpSec.CurParamQuikModel.MinPriceDeal > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.MinPriceDeal = tmpSec.CurParamQuikModel.MinPriceDeal;
                    if (tmpSec.CurParamQuikModel.OpenInterest > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.OpenInterest = tmpSec.CurParamQuikModel.OpenInterest;
                    if (tmpSec.CurParamQuikModel.PhraseInMoneyLastDeal > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.PhraseInMoneyLastDeal = tmpSec.CurParamQuikModel.PhraseInMoneyLastDeal;
                    if (tmpSec.CurParamQuikModel.PhraseOnMoney > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.PhraseOnMoney = tmpSec.CurParamQuikModel.PhraseOnMoney;
                    if (tmpSec.CurParamQuikModel.VolumeMoneyAuction > CfgBelbeNor.MyEpsilon)
                        (curParamTable[i] as CurrentParamModel).CurParamQuikModel.VolumeMoneyAuction = tmpSec.CurParamQuikModel.VolumeMoneyAuction;

                    break;
                    }
                }

            // No stored row matched, so the incoming object itself becomes the row.
            if (!result)
                {
                // A new row gets IsTrade true from a test close to the update path; here only the
                // first open value counts in the first clause. If the test fails, IsTrade keeps
                // whatever value the model already carries.
                if (((!string.IsNullOrEmpty(tmpSec.TradingStatus) && !string.IsNullOrEmpty(tmpSec.Status)) &&
                   (tmpSec.TradingStatus.ToUpper() == "ОТКРЫТА" && tmpSec.Status.ToUpper() == "ТОРГУЕТСЯ")) ||
                    (((string.IsNullOrEmpty(tmpSec.TradingStatus) || tmpSec.TradingStatus == "0") && (!string.IsNullOrEmpty(tmpSec.Status) && tmpSec.Status == "ТОРГУЕТСЯ")) ||
                     (tmpSec.ClassCode == "RTSIDX" || tmpSec.ClassCode == "INDX" || tmpSec.ClassCode.Contains("INDEX"))))
                    {
                    tmpSec.IsTrade = true;
                    }

                // The same object goes into the Quik table and, if CurrentList does not already
                // hold the instrument by Symbol/ClassCode or Isin, into CurrentList too. Later
                // in-place updates therefore show in both.
                curParamTable.Add(tmpSec);
                AddCommonTableCurParam(tmpSec);
                }
            }

        /// <summary>
        /// Добавление позиций по акцияим (из ТрансКвика)
        /// </summary>
        private void AddCommonTablePositionShare(IPositionSymbol sec)
            {
            // No duplicate check is made here. Callers pass only rows that were not found in their
            // terminal table.
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                _allTerminals.Positions.Add(sec);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.BeginInvoke(() =>
                    {
                    // A queued add runs later on the UI thread, so Positions can lag behind the
                    // terminal table for a short time.
                    _allTerminals.Positions.Add(sec);
                    });
                }
            }

        /// <summary>
        /// Обработка данных для добавления в таблицу позиций по акциям
        /// </summary>
        public void PositionSharesTable(IPositionSymbol pos, AbstractTerminal abstractTerminal)
            {
            // Routes four position types. TrCon SecPosition and FortsPosition go to the TrCon
            // table, and Quik PositionSharesModel and PositionFuturesModel go to the Quik table.
            // Share and futures positions share one list per terminal and are told apart by type
            // during matching.
            try
                {
                if (pos is Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition)
                    {
                    AddPositionSharesTableTrCon(_allTerminals.TrCon.GetTablePositions(), pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition);
                    }
                if (pos is PositionSharesModel)
                    {
                    AddPositionSharesTableQuik(_allTerminals.Quik.GetTablePositions(), pos as PositionSharesModel);
                    }
                if (pos is Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition)
                    {
                    AddPositionFuturesTableTrCon(_allTerminals.TrCon.GetTablePositions(), pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition);
                    }
                if (pos is Adapter.Quik.Model.Tables.PositionFuturesModel)
                    {
                    AddPositionFuturesTableQuik(_allTerminals.Quik.GetTablePositions(), pos as Adapter.Quik.Model.Tables.PositionFuturesModel);
                    }
                }
            catch (Exception ex)
                {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу позиции по акциям. " + ex.Message, false);
                }
            }

        /// <summary>
        /// An existing SecPosition matches only when Symbol, ClientCode, Market and Register are
        /// all equal. The same symbol under another register or market becomes a separate row. On a
        /// match every listed field is overwritten, zeros included, and the loop stops.
        /// </summary>
        private void AddPositionSharesTableTrCon(List<IPositionSymbol> curPositionSharesTable, Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition tmpSec)
            {
            bool result = false;
            foreach (IPositionSymbol pos in curPositionSharesTable)
                {
                if (pos is Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition &&
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Symbol == tmpSec.Symbol &&
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).ClientCode == tmpSec.ClientCode &&
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Market == tmpSec.Market &&
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Register == tmpSec.Register)
                    {
                    result = true;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).EnterBalance = tmpSec.EnterBalance;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Bought = tmpSec.Bought;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Sold = tmpSec.Sold;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Ordbuy = tmpSec.Ordbuy;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Ordsell = tmpSec.Ordsell;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Saldomin = tmpSec.Saldomin;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Balance = tmpSec.Balance;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).NameSymbol = tmpSec.NameSymbol;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).Symbol = tmpSec.Symbol;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.SecPosition).ClientCode = tmpSec.ClientCode;
                    break;
                    }
                }

            if (!result)
                {
                // A new position goes into the TrCon table first, then to the shared Positions
                // collection.
                curPositionSharesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec);
                }
            }

        /// <summary>
        /// Rows match on Symbol and ClientCode. The stored row is overwritten only when the
        /// incoming TypeLimit equals the stored one or is T2, so a T2 update replaces a row of any
        /// kind. When that test fails the loop keeps scanning, and a later row with the same key
        /// and a matching kind can still take the update. Example: stored T1 with incoming T0
        /// counts as found, copies nothing and adds no row.
        /// </summary>
        private void AddPositionSharesTableQuik(List<IPositionSymbol> curPositionSharesTable, PositionSharesModel tmpSec)
            {
            bool result = false;
            foreach (IPositionSymbol pos in curPositionSharesTable)
                {
                if (pos is PositionSharesModel && (pos as PositionSharesModel).Symbol == tmpSec.Symbol && (pos as PositionSharesModel).ClientCode == tmpSec.ClientCode)
                    {
                    // Set on any key match, even one whose TypeLimit is rejected, so a rejected
                    // update never creates a duplicate row.
                    result = true;
                    if (tmpSec.TypeLimit == (pos as PositionSharesModel).TypeLimit || tmpSec.TypeLimit == "T2")
                        {
                        (pos as PositionSharesModel).TypeLimit = tmpSec.TypeLimit;
                        (pos as PositionSharesModel).EnterBalance = tmpSec.EnterBalance;
                        (pos as PositionSharesModel).EnterLimit = tmpSec.EnterLimit;
                        (pos as PositionSharesModel).CurrentOst = tmpSec.CurrentOst;
                        (pos as PositionSharesModel).CurrentLimit = tmpSec.CurrentLimit;
                        (pos as PositionSharesModel).Block = tmpSec.Block;
                        (pos as PositionSharesModel).Full = tmpSec.Full;
                        (pos as PositionSharesModel).Available = tmpSec.Available;
                        (pos as PositionSharesModel).Balance = tmpSec.Balance;
                        (pos as PositionSharesModel).PriceAcquisition = tmpSec.PriceAcquisition;
                        (pos as PositionSharesModel).Firm = tmpSec.Firm;
                        (pos as PositionSharesModel).NameSymbol = tmpSec.NameSymbol;
                        (pos as PositionSharesModel).Symbol = tmpSec.Symbol;
                        (pos as PositionSharesModel).Account = tmpSec.Account;
                        (pos as PositionSharesModel).ClientCode = tmpSec.ClientCode;
                        // SetPosIn hears about every accepted update and every new row, always
                        // with the incoming object.
                        _allTerminals.Quik.SetPosIn(tmpSec);
                        break;
                        }
                    }
                }

            if (!result)
                {
                curPositionSharesTable.Add(tmpSec);
                _allTerminals.Quik.SetPosIn(tmpSec);
                AddCommonTablePositionShare(tmpSec);
                }
            }

        /// <summary>
        /// FortsPosition rows match on Symbol and ClientCode only. Every listed field is
        /// overwritten unconditionally, so a zero in the update replaces a stored non-zero value.
        /// </summary>
        private void AddPositionFuturesTableTrCon(List<IPositionSymbol> curPositionFuturesTable, Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition tmpSec)
            {
            bool result = false;
            foreach (IPositionSymbol pos in curPositionFuturesTable)
                {
                if (pos is Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition && (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).Symbol == tmpSec.Symbol &&
                                                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).ClientCode == tmpSec.ClientCode)
                    {
                    result = true;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).Symbol = tmpSec.Symbol;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).ClientCode = tmpSec.ClientCode;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).EnterBalance = tmpSec.EnterBalance;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).CurrentLongPos = tmpSec.CurrentLongPos;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).CurrentShortPos = tmpSec.CurrentShortPos;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).Balance = tmpSec.Balance;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).ActiveBuy = tmpSec.ActiveBuy;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).ActiveSell = tmpSec.ActiveSell;
                    (pos as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsPosition).VariableMarga = tmpSec.VariableMarga;
                    break;
                    }
                }

            if (!result)
                {
                curPositionFuturesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec);
                }
            }

        /// <summary>
        /// Quik futures positions match on Symbol and ClientCode. All listed fields are copied
        /// unconditionally, and the first match ends the scan.
        /// </summary>
        private void AddPositionFuturesTableQuik(List<IPositionSymbol> curPositionFuturesTable, Adapter.Quik.Model.Tables.PositionFuturesModel tmpSec)
            {
            bool result = false;
            foreach (IPositionSymbol pos in curPositionFuturesTable)
                {
                if (pos is Adapter.Quik.Model.Tables.PositionFuturesModel && (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).Symbol == tmpSec.Symbol &&
                                                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).ClientCode == tmpSec.ClientCode)
                    {
                    result = true;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).Symbol = tmpSec.Symbol;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).ClientCode = tmpSec.ClientCode;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).EnterBalance = tmpSec.EnterBalance;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).Balance = tmpSec.Balance;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).PlanEmptyPos = tmpSec.PlanEmptyPos;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).VariableMarga = tmpSec.VariableMarga;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).EffectPricePos = tmpSec.EffectPricePos;
                    (pos as Adapter.Quik.Model.Tables.PositionFuturesModel).CostPos = tmpSec.CostPos;
                    break;
                    }
                }

            if (!result)
                {
                curPositionFuturesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec);
                }
            }

        /// <summary>
        /// Добавление лимитов по деньгам по акцияим (из ТрансКвика)
        /// </summary>
        private void AddCommonTableMoneyShares(IMoneyLimit money)
            {
            // Adds to MoneyLimits with no duplicate check. Every caller adds only limits it did
            // not find in its own table.
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                _allTerminals.MoneyLimits.Add(money);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.BeginInvoke(() =>
                    {
                    _allTerminals.MoneyLimits.Add(money);
                    });
                }
            }

        /// <summary>
        /// Обработка данных для добавления в таблицу лимитов по деньгам по акцияим
        /// </summary>
        public void LimitMoneySharesTable(IMoneyLimit money, AbstractTerminal abstractTerminal)
            {
            // Routes TrCon MoneyPosition and FortsMoney to the TrCon money table, and Quik
            // LimitMoneySharesModel and LimitMoneyFuturesModel to the Quik one. Share and futures
            // limits share one list per terminal and are told apart by type.
            try
                {
                if (money is Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition)
                    {
                    AddLimitMoneySharesTableTrCon(_allTerminals.TrCon.GetTableMoneyLimits(), money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition);
                    }
                if (money is LimitMoneySharesModel)
                    {
                    AddLimitMoneyTableQuik(_allTerminals.Quik.GetTableMoneyLimits(), money as LimitMoneySharesModel);
                    }
                if (money is Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney)
                    {
                    AddLimitMoneyFuturesTableTrCon(_allTerminals.TrCon.GetTableMoneyLimits(), money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney);
                    }
                if (money is Adapter.Quik.Model.Tables.LimitMoneyFuturesModel)
                    {
                    AddLimitMoneyFuturesTableQuik(_allTerminals.Quik.GetTableMoneyLimits(), money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel);
                    }
                }
            catch (Exception ex)
                {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу позиции по акциям. " + ex.Message, false);
                }
            }

        /// <summary>
        /// The key is ClientCode plus Asset, and a stored row with an empty Asset matches any
        /// asset. An incoming limit with a null ClientCode matches nothing and is not added either.
        /// </summary>
        private void AddLimitMoneySharesTableTrCon(List<IMoneyLimit> curLimitMoneySharesTable, Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition tmpSec)
            {
            bool result = false;

            foreach (IMoneyLimit money in curLimitMoneySharesTable)
                {
                if (money is Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition)
                    {
                    if (tmpSec.ClientCode != null && (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).ClientCode == tmpSec.ClientCode &&
                         ((money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Asset == tmpSec.Asset || string.IsNullOrEmpty((money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Asset)))
                        {
                        // LimitKind acceptance: T0 is accepted only over T0, T1 over T0 or T1, and
                        // T2 over any kind. Example: an incoming T1 over a stored T2 is rejected,
                        // and an incoming T2 over a stored T0 is accepted.
                        bool isCorrect = false;
                        if (tmpSec.LimitKind == "T0" && (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).LimitKind == "T0")
                            {
                            isCorrect = true;
                            }
                        else
                        if (tmpSec.LimitKind == "T1" && ((money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).LimitKind == "T0" ||
                                                       (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).LimitKind == "T1"))
                            {
                            isCorrect = true;
                            }
                        else
                        if (tmpSec.LimitKind == "T2")
                            {
                            isCorrect = true;
                            }

                        // A key match counts as found even when its kind is rejected, so no
                        // duplicate is added. A rejected match does not break, so it goes on to
                        // the union step and the scan continues.
                        result = true;
                        // A stored row with an empty Asset is always accepted, whatever the kinds.
                        if (isCorrect || string.IsNullOrEmpty((money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Asset))
                            {
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Balance = tmpSec.Balance;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Bought = tmpSec.Bought;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Sold = tmpSec.Sold;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Ordbuy = tmpSec.Ordbuy;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).EnterBalance = tmpSec.EnterBalance;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Ordbuycond = tmpSec.Ordbuycond;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Comission = tmpSec.Comission;
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).LimitKind = tmpSec.LimitKind;
                            // An Asset-less row takes its identity from the first update it
                            // accepts. Once Asset is filled, it matches only that asset.
                            if (string.IsNullOrEmpty((money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Asset))
                                {
                                (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Asset = tmpSec.Asset;
                                (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Group = tmpSec.Group;
                                (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Market = tmpSec.Market;
                                (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).MarketList = tmpSec.MarketList;
                                }
                            break;
                            }
                        }

                    // Rows of the same union share balances, so every row with the same non-empty
                    // Union gets the new EnterBalance, Balance and FreeMoney, not just the matched
                    // one. The loop stops at the first row that is fully accepted, so union rows
                    // after it are not reached.
                    if (!string.IsNullOrEmpty(tmpSec.Union) && tmpSec.Union == (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Union)
                        {
                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).EnterBalance = tmpSec.EnterBalance;
                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).Balance = tmpSec.Balance;
                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.MoneyPosition).FreeMoney = tmpSec.FreeMoney;
                        }
                    }
                }

            // A new row needs a non-null ClientCode. It is added to the TrCon table and then to
            // MoneyLimits.
            if (!result && tmpSec.ClientCode != null)
                {
                curLimitMoneySharesTable.Add(tmpSec);
                AddCommonTableMoneyShares(tmpSec);
                }
            }

        /// <summary>
        /// Rows match on ClientCode, Firm and Currency, with the same LimitKind acceptance rules as
        /// the TrCon share limits. Unlike that method, the scan stops at the first key match
        /// whether or not the kind is accepted.
        /// </summary>
        private void AddLimitMoneyTableQuik(List<IMoneyLimit> curLimitMoneySharesTable, LimitMoneySharesModel tmpSec)
            {
            bool result = false;
            foreach (IMoneyLimit money in curLimitMoneySharesTable)
                {
                if (money is LimitMoneySharesModel && (money as LimitMoneySharesModel).ClientCode == tmpSec.ClientCode &&
                    (money as LimitMoneySharesModel).Firm == tmpSec.Firm && (money as LimitMoneySharesModel).Currency == tmpSec.Currency)
                    {
                    bool isCorrect = false;
                    if (tmpSec.LimitKind == "T0" && (money as LimitMoneySharesModel).LimitKind == "T0")
                        {
                        isCorrect = true;
                        }
                    else
                    if (tmpSec.LimitKind == "T1")
                        {
                        if ((money as LimitMoneySharesModel).LimitKind == "T0" || (money as LimitMoneySharesModel).LimitKind == "T1")
                            {
                            isCorrect = true;
                            }
                        }
                    else
                    if (tmpSec.LimitKind == "T2")
                        {
                        isCorrect = true;
                        }
                    // A stored row without an Account takes one from the update even when the
                    // update's kind is rejected.
                    if (string.IsNullOrEmpty((money as LimitMoneySharesModel).Account) && !string.IsNullOrEmpty(tmpSec.Account))
                        {
                        (money as LimitMoneySharesModel).Account = tmpSec.Account;
                        }

                    result = true;
                    if (isCorrect)
                        {
                        (money as LimitMoneySharesModel).FreeMoney = tmpSec.FreeMoney;
                        (money as LimitMoneySharesModel).Balance = tmpSec.Balance;
                        (money as LimitMoneySharesModel).CurrentBalance = tmpSec.CurrentBalance;
                        (money as LimitMoneySharesModel).CurrentLimit = tmpSec.CurrentLimit;
                        (money as LimitMoneySharesModel).Leverage = tmpSec.Leverage;
                        (money as LimitMoneySharesModel).Locked = tmpSec.Locked;
                        (money as LimitMoneySharesModel).EnterBalance = tmpSec.EnterBalance;
                        (money as LimitMoneySharesModel).OpenLimit = tmpSec.OpenLimit;
                        (money as LimitMoneySharesModel).Total = tmpSec.Total;
                        (money as LimitMoneySharesModel).LimitKind = tmpSec.LimitKind;
                        (money as LimitMoneySharesModel).Longs = tmpSec.Longs;
                        (money as LimitMoneySharesModel).Shorts = tmpSec.Shorts;
                        // If the row still has no Account after the copy, the Account is taken
                        // from the Quik share positions.
                        if (string.IsNullOrEmpty((money as LimitMoneySharesModel).Account))
                            {
                            AddAccountMoneyQuik(money as LimitMoneySharesModel);
                            }
                        }

                    break;
                    }
                }

            if (!result)
                {
                // A new limit needs a ClientCode or an Account; with neither it is dropped. An
                // empty Account is looked up after the object is already in both lists, so the
                // filled value lands on the stored object.
                if (!string.IsNullOrEmpty(tmpSec.ClientCode) || !string.IsNullOrEmpty(tmpSec.Account))
                    {
                    curLimitMoneySharesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec);
                    if (string.IsNullOrEmpty(tmpSec.Account))
                        {
                        AddAccountMoneyQuik(tmpSec);
                        }
                    }
                }
            }

        /// <summary>
        /// Copies the Account of the first Quik share position with the same ClientCode and Firm,
        /// then returns. With no such position the limit keeps its empty Account. The lookup runs
        /// again on the limit's next accepted update, because the callers check for an empty
        /// Account each time.
        /// </summary>
        private void AddAccountMoneyQuik(LimitMoneySharesModel lim)
            {
            foreach (IPositionSymbol pos in _allTerminals.Quik.GetTablePositions())
                {
                if (pos is PositionSharesModel)
                    {
                    PositionSharesModel posS = pos as PositionSharesModel;
                    if (pos.ClientCode == lim.ClientCode && lim.Firm == posS.Firm)
                        {
                        lim.Account = posS.Account;
                        return;
                        }
                    }
                }
            }

        private void AddLimitMoneyFuturesTableTrCon(List<IMoneyLimit> curLimitMoneyFuturesTable, Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney tmpSec)
            {
            bool result = false;
            if (!string.IsNullOrEmpty(tmpSec.TypeLimit))
                {
                // The incoming TypeLimit is upper-cased in place before matching. Rows stored
                // through this path were upper-cased the same way, so "t0" and "T0" find the same
                // row.
                tmpSec.TypeLimit = tmpSec.TypeLimit.ToUpper();
                }

            foreach (IMoneyLimit money in curLimitMoneyFuturesTable)
                {
                if (money is Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney)
                    {
                    // The key is Account plus TypeLimit. On a match, EnterBalance and Balance are
                    // copied only when above 1e-8, while FreeMoney is always copied, even zero.
                    if ((money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).Account == tmpSec.Account && (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).TypeLimit == tmpSec.TypeLimit)
                        {
                        result = true;
                        if (tmpSec.EnterBalance > 0.00000001)
                            {
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).EnterBalance = tmpSec.EnterBalance;
                            }

                        if (tmpSec.Balance > 0.00000001)
                            {
                            (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).Balance = tmpSec.Balance;
                            }

                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).FreeMoney = tmpSec.FreeMoney;
                        // Union rows are handled as an else branch, so the key-matched row itself
                        // never takes the unconditional union copy. Union rows after the match are
                        // not reached because of this break.
                        break;
                        }
                    else if (!string.IsNullOrEmpty(tmpSec.Union) && tmpSec.Union == (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).Union)
                        {
                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).EnterBalance = tmpSec.EnterBalance;
                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).Balance = tmpSec.Balance;
                        (money as Adapter.TransaqConnector.Model.BaseTransaqCalss.FortsMoney).FreeMoney = tmpSec.FreeMoney;
                        }
                    }
                }

            // A new futures money row needs a non-empty Account.
            if (!result && !string.IsNullOrEmpty(tmpSec.Account))
                {
                curLimitMoneyFuturesTable.Add(tmpSec);
                AddCommonTableMoneyShares(tmpSec);
                }
            }

        /// <summary>
        /// Handles two kinds of update. A normal limit matches a row with the same Account and
        /// TypeLimit. A limit of type Adapter.Quik.Cfg.Ebs never matches its own kind; it instead
        /// writes FreeMoney and EnterBalance into the Money row of the same Account.
        /// </summary>
        private void AddLimitMoneyFuturesTableQuik(List<IMoneyLimit> curLimitMoneyFuturesTable, Adapter.Quik.Model.Tables.LimitMoneyFuturesModel tmpSec)
            {
            bool result = false;
            foreach (IMoneyLimit money in curLimitMoneyFuturesTable)
                {
                if (money is Adapter.Quik.Model.Tables.LimitMoneyFuturesModel)
                    {
                    if ((money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).Account == tmpSec.Account && (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).TypeLimit == tmpSec.TypeLimit && tmpSec.TypeLimit != Adapter.Quik.Cfg.Ebs)
                        {
                        result = true;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).ExchangeFee = tmpSec.ExchangeFee;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).BonusByOption = tmpSec.BonusByOption;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).CountGo = tmpSec.CountGo;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).CurrentEmptyOpen = tmpSec.CurrentEmptyOpen;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).CurrentEmptyOrder = tmpSec.CurrentEmptyOrder;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).CurrentEmptyPosition = tmpSec.CurrentEmptyPosition;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).Dohod = tmpSec.Dohod;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).LiquidityCoeff = tmpSec.LiquidityCoeff;
                        // EnterBalance and FreeMoney are kept when the update brings zero or less.
                        // Balance and VariableMarga always replace the stored values.
                        if (tmpSec.EnterBalance > 0)
                            {
                            (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).EnterBalance = tmpSec.EnterBalance;
                            }

                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).Balance = tmpSec.Balance;
                        if (tmpSec.FreeMoney > 0)
                            {
                            (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).FreeMoney = tmpSec.FreeMoney;
                            }

                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).VariableMarga = tmpSec.VariableMarga;
                        break;
                        }
                    else if ((money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).Account == tmpSec.Account && (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).TypeLimit ==
                            Adapter.Quik.Cfg.Money && tmpSec.TypeLimit == Adapter.Quik.Cfg.Ebs)
                        {
                        // No break here, so every Money row of that Account takes the Ebs values,
                        // zeros included.
                        result = true;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).FreeMoney = tmpSec.FreeMoney;
                        (money as Adapter.Quik.Model.Tables.LimitMoneyFuturesModel).EnterBalance = tmpSec.EnterBalance;
                        }
                    }
                }

            if (!result)
                {
                // A new limit needs a ClientCode or an Account; with neither it is dropped.
                if (!string.IsNullOrEmpty(tmpSec.ClientCode) || !string.IsNullOrEmpty(tmpSec.Account))
                    {
                    // An Ebs limit with no Money row yet is stored relabelled as Money. Later Ebs
                    // updates then find it through the second branch, and later Money updates
                    // through the first.
                    if (tmpSec.TypeLimit == Adapter.Quik.Cfg.Ebs)
                        {
                        tmpSec.TypeLimit = Adapter.Quik.Cfg.Money;
                        }

                    curLimitMoneyFuturesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec);
                    }
                }
            }

        /// <summary>
        /// Добавление сделок (из ТрансКвика)
        /// </summary>
        public void DealsTable(List<IDeals> deals)
            {
            // Bulk path: every deal is appended in order on the dispatcher, with no duplicate
            // check and no sorting. The list is captured by reference, so a queued add reads its
            // contents when the dispatcher runs, not when this is called.
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                AddDealList(deals);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    AddDealList(deals);
                    });
                }
            }

        /// <summary>
        /// Runs only on the dispatcher thread, which DealsTable ensures before calling it.
        /// </summary>
        private void AddDealList(List<IDeals> deals)
            {
            for (int i = 0; i < deals.Count; i++)
                {
                _allTerminals.DealList.Add(deals[i]);
                }
            }

        private void AddCommonTableDeals(IDeals deal)
            {
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                _allTerminals.DealList.Add(deal);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    _allTerminals.DealList.Add(deal);
                    });
                }
            }

        /// <summary>
        /// Обработка данных для добавления в таблицу сделок
        /// </summary>
        public void DealsTable(IDeals deal, AbstractTerminal abstractTerminal)
            {
            // Only Quik DealModel objects are merged; a deal of any other type is ignored without
            // a message.
            try
                {
                if (deal is DealModel)
                    {
                    AddDealsTableQuik(_allTerminals.Quik.GetTableDeals(), deal as DealModel);
                    }
                }
            catch (Exception ex)
                {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу сделок. " + ex.Message, false);
                }
            }

        /// <summary>
        /// Appends a TrCon deal to the terminal table and to DealList without checking for
        /// duplicates.
        /// </summary>
        private void AddDealsTableTrCon(List<IDeals> curDealsTable, Adapter.TransaqConnector.Model.BaseTransaqCalss.DealTrCon tmpDeal)
            {
            curDealsTable.Add(tmpDeal);
            AddCommonTableDeals(tmpDeal);
            }

        /// <summary>
        /// Keeps the Quik deals table in time order per Account and ClientCode and drops repeats.
        /// Every row must be a DealModel, since the direct cast in the scan throws otherwise;
        /// DealsTable reports that error.
        /// </summary>
        private void AddDealsTableQuik(List<IDeals> curDealsTable, DealModel tmpDeal)
            {
            bool result = true;

            int numInsert = 0;
            if (curDealsTable.Count > 0)
                {
                // Scans backward from the newest row. The scan stops at a row with the same
                // TradeId and Operation, when that TradeId is neither "0" nor blank: the deal is a
                // repeat. It also stops at the first row older than the new deal with the same
                // Account and ClientCode: the deal goes right after it. Example: one account's
                // rows at 10:00, 10:05 and 10:10 with a new deal at 10:07 stop at 10:05 (index 1),
                // so the deal goes to index 2. If no row qualifies, the deal goes to index 0.
                for (int i = curDealsTable.Count - 1; i >= 0; i--)
                    {
                    DealModel deal = (DealModel)curDealsTable[i];
                    if (deal.TradeId == tmpDeal.TradeId && tmpDeal.TradeId != "0" && !string.IsNullOrWhiteSpace(tmpDeal.TradeId) && deal.Operation == tmpDeal.Operation)
                        {
                        result = false;
                        break;
                        }
                    else if (curDealsTable[i].DateTrade < tmpDeal.DateTrade && curDealsTable[i].Account == tmpDeal.Account && curDealsTable[i].ClientCode == tmpDeal.ClientCode)
                        {
                        numInsert = i + 1;
                        break;
                        }
                    }
                }

            if (result)
                {
                curDealsTable.Insert(numInsert, tmpDeal);
                // DealList, shared with the UI, gets its own backward scan that only looks at rows
                // with the same ClassCode. A same TradeId there blocks the add, and reaching an
                // older deal of the same Account and ClientCode ends the search. The deal is then
                // appended to the end of DealList, not placed by time.
                bool isAdd = true;
                for (int i = _allTerminals.DealList.Count - 1; i >= 0; i--)
                    {
                    if (_allTerminals.DealList[i].ClassCode == tmpDeal.ClassCode)
                        {
                        if (_allTerminals.DealList[i].TradeId == tmpDeal.TradeId)
                            {
                            isAdd = false;
                            break;
                            }
                        else if (_allTerminals.DealList[i].DateTrade < tmpDeal.DateTrade && _allTerminals.DealList[i].Account == tmpDeal.Account && _allTerminals.DealList[i].ClientCode == tmpDeal.ClientCode)
                            {
                            break;
                            }
                        }
                    }

                if (isAdd)
                    {
                    AddCommonTableDeals(tmpDeal);
                    }
                }
            }

        /// <summary>
        /// Добавление заявок (из ТрансКвика)
        /// </summary>
        public void OrdersTable(List<IOrders> orders)
            {
            // Bulk path for orders, the same as the bulk deals path: appended in order on the
            // dispatcher without duplicate checks.
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                AddOrdersList(orders);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    AddOrdersList(orders);
                    });
                }
            }

        private void AddOrdersList(List<IOrders> orders)
            {
            for (int i = 0; i < orders.Count; i++)
                {
                _allTerminals.OrdersList.Add(orders[i]);
                }
            }

        /// <summary>
        /// No duplicate check here. The Quik caller checks OrdersList first, and the TrCon caller
        /// checks only its own table.
        /// </summary>
        private void AddCommonTableOrders(IOrders order)
            {
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                _allTerminals.OrdersList.Add(order);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    _allTerminals.OrdersList.Add(order);
                    });
                }
            }

        /// <summary>
        /// Обработка данных для добавления в таблицу заявок
        /// </summary>
        public void OrdersTable(IOrders order, AbstractTerminal abstractTerminal)
            {
            // Only Quik OrderModel objects are merged here; other order types are ignored.
            try
                {
                if (order is OrderModel)
                    {
                    AddOrdersTableQuik(_allTerminals.Quik.GetTableOrders(), order as OrderModel);
                    }
                }
            catch (Exception ex)
                {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу заявок. " + ex.Message, false);
                }
            }

        /// <summary>
        /// Every row must be an OrderTrCon, since the direct cast throws otherwise. A row matches
        /// on UserId, or on OrderId when the incoming OrderId is not blank. The loop has no break,
        /// so every matching row from newest to oldest gets the update.
        /// </summary>
        private void AddOrdersTableTrCon(List<IOrders> orderList, Adapter.TransaqConnector.Model.BaseTransaqCalss.OrderTrCon tmpOrder)
            {
            bool isAdd = true;
            if (orderList.Count > 0)
                {
                for (int i = orderList.Count - 1; i >= 0; i--)
                    {
                    Adapter.TransaqConnector.Model.BaseTransaqCalss.OrderTrCon orderCur = (Adapter.TransaqConnector.Model.BaseTransaqCalss.OrderTrCon)orderList[i];

                    if (orderCur.UserId == tmpOrder.UserId || (orderCur.OrderId == tmpOrder.OrderId && !string.IsNullOrWhiteSpace(tmpOrder.OrderId)))
                        {
                        // Each field moves only under its own rule: OrderId when non-blank, Status
                        // when it changed and is not None, Accepttime only forward,
                        // QuantityRemaining when it differs by more than MyEpsilon, and Result
                        // when non-empty. A partial update therefore never clears known data.
                        if (!string.IsNullOrWhiteSpace(tmpOrder.OrderId))
                            orderCur.OrderId = tmpOrder.OrderId;
                        if (tmpOrder.Status != orderCur.Status && tmpOrder.Status != EnumOrderStatus.None)
                            orderCur.Status = tmpOrder.Status;
                        if (tmpOrder.Accepttime >= orderCur.Accepttime)
                            orderCur.Accepttime = tmpOrder.Accepttime;
                        if (Math.Abs(tmpOrder.QuantityRemaining - orderCur.QuantityRemaining) > (CfgBelbeNor.MyEpsilon))
                            orderCur.QuantityRemaining = tmpOrder.QuantityRemaining;
                        if (!string.IsNullOrEmpty(tmpOrder.Result))
                            orderCur.Result = tmpOrder.Result;
                        isAdd = false;
                        }
                    }
                }

            // A new TrCon order is appended at the end of the table and of OrdersList, not
            // inserted by time.
            if (isAdd)
                {
                tmpOrder.Status = tmpOrder.Status;
                orderList.Add(tmpOrder);
                AddCommonTableOrders(tmpOrder);
                }
            }

        /// <summary>
        /// The backward scan works like the deal merge, keyed on OrderId, Symbol and ClientCode.
        /// </summary>
        private void AddOrdersTableQuik(List<IOrders> curOrdersTable, OrderModel tmpOrder)
            {
            bool result = false;
            int numInsert = 0;
            for (int i = curOrdersTable.Count - 1; i >= 0; i--)
                {
                // Uses as, so rows that are not OrderModel are skipped for matching but still
                // count in the time comparison below.
                OrderModel orderCur = curOrdersTable[i] as OrderModel;
                if (orderCur != null && orderCur.OrderId == tmpOrder.OrderId && orderCur.Symbol == tmpOrder.Symbol && orderCur.ClientCode == tmpOrder.ClientCode)
                    {
                    // On a match the stored order is overwritten field by field. Only Comment
                    // keeps its old value when the update's Comment is empty.
                    result = true;
                    orderCur.Symbol = tmpOrder.Symbol;
                    orderCur.ClientCode = tmpOrder.ClientCode;
                    orderCur.OrderId = tmpOrder.OrderId;
                    orderCur.QuantityRemaining = tmpOrder.QuantityRemaining;
                    orderCur.Status = tmpOrder.Status;
                    orderCur.Time = tmpOrder.Time;
                    orderCur.Operation = tmpOrder.Operation;
                    orderCur.Account = tmpOrder.Account;
                    orderCur.Price = tmpOrder.Price;
                    orderCur.Quantity = tmpOrder.Quantity;
                    orderCur.UserId = tmpOrder.UserId;
                    if (!string.IsNullOrEmpty(tmpOrder.Comment))
                        orderCur.Comment = tmpOrder.Comment;
                    break;
                    }
                else if (curOrdersTable[i].Time < tmpOrder.Time && curOrdersTable[i].Account == tmpOrder.Account && curOrdersTable[i].ClientCode == tmpOrder.ClientCode)
                    {
                    // The first older order of the same Account and ClientCode fixes the insert
                    // index; with none, the order goes to index 0.
                    numInsert = i + 1;
                    break;
                    }
                }

            if (!result)
                {
                // The order is inserted into the Quik table by time. OrdersList then gets its own
                // scan by ClassCode and OrderId, which stops at the first older order of the same
                // Account and ClientCode.
                curOrdersTable.Insert(numInsert, tmpOrder);
                bool isAdd = true;
                for (int i = _allTerminals.OrdersList.Count - 1; i >= 0; i--)
                    {
                    if (_allTerminals.OrdersList[i].ClassCode == tmpOrder.ClassCode)
                        {
                        if (_allTerminals.OrdersList[i].OrderId == tmpOrder.OrderId)
                            {
                            isAdd = false;
                            break;
                            }
                        else if (_allTerminals.OrdersList[i].Time < tmpOrder.Time && _allTerminals.OrdersList[i].Account == tmpOrder.Account && _allTerminals.OrdersList[i].ClientCode == tmpOrder.ClientCode)
                            {
                            break;
                            }
                        }
                    }

                if (isAdd)
                    {
                    // If OrdersList already holds this OrderId for the class, the order is only in
                    // the Quik table and is not added a second time.
                    AddCommonTableOrders(tmpOrder);
                    }
                }
            }

        /// <summary>
        /// Добавление стоп-заявок (из ТрансКвика)
        /// </summary>
        public void StopsTable(List<IStop> stops)
            {
            // Bulk path for stop orders, the same as for deals and orders.
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                AddStopsList(stops);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    AddStopsList(stops);
                    });
                }
            }

        private void AddStopsList(List<IStop> stops)
            {
            for (int i = 0; i < stops.Count; i++)
                {
                _allTerminals.StopOrderList.Add(stops[i]);
                }
            }

        /// <summary>
        /// No duplicate check here; callers decide whether the stop order is new.
        /// </summary>
        private void AddCommonTableStopOrders(IStop stopOrder)
            {
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                _allTerminals.StopOrderList.Add(stopOrder);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.BeginInvoke(() =>
                    {
                    _allTerminals.StopOrderList.Add(stopOrder);
                    });
                }
            }

        /// <summary>
        /// Обработка данных для добавления в таблицу стоп-заявок
        /// </summary>
        public void StopOrdersTable(IStop stopOrder, AbstractTerminal abstractTerminal)
            {
            // Quik and TrCon stop orders each go to their own terminal's table. Exceptions become
            // a message through Raise_OnSomething.
            try
                {
                if (stopOrder is Adapter.Quik.Model.Tables.StopOrderModel)
                    {
                    AddStopOrdersTableQuik(_allTerminals.Quik.GetTableStopOrders(), stopOrder as Adapter.Quik.Model.Tables.StopOrderModel);
                    }
                if (stopOrder is Adapter.TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel)
                    {
                    AddStopOrdersTableTrCon(_allTerminals.TrCon.GetTableStopOrders(), stopOrder as Adapter.TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel);
                    }
                }
            catch (Exception ex)
                {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу стоп-заявок. " + ex.Message, false);
                }
            }

        /// <summary>
        /// Scans backward. A row matches on a non-blank Number with the same Symbol and ClientCode,
        /// or on Id when Convert.ToInt32 of the incoming Id is positive. An incoming Id of zero can
        /// therefore only match by Number.
        /// </summary>
        private void AddStopOrdersTableTrCon(List<IStop> curStopOrdersTable, Adapter.TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel tmpStopOrder)
            {
            bool result = false;
            for (int i = curStopOrdersTable.Count - 1; i >= 0; i--)
                {
                Adapter.TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel stopOrder = curStopOrdersTable[i] as Adapter.TransaqConnector.Model.BaseTransaqCalss.StopOrderTrConModel;
                // Rows that are not StopOrderTrConModel are skipped.
                if (stopOrder != null)
                    {
                    if ((!string.IsNullOrWhiteSpace(stopOrder.Number) && stopOrder.Number == tmpStopOrder.Number && stopOrder.Symbol == tmpStopOrder.Symbol && stopOrder.ClientCode == tmpStopOrder.ClientCode) ||
                        Convert.ToInt32(tmpStopOrder.Id) > 0 && stopOrder.Id == tmpStopOrder.Id)
                        {
                        result = true;
                        // Fields change only when the update carries information: NumberOrder and
                        // Number when non-blank, Canceller when non-empty and different,
                        // Accepttime only forward, TpActivationPrice and TpExtremum when non-zero,
                        // Linkedorderno when non-zero, and Status and Result unless None.
                        if (!string.IsNullOrWhiteSpace(tmpStopOrder.NumberOrder))
                            stopOrder.NumberOrder = tmpStopOrder.NumberOrder;
                        if (tmpStopOrder.Canceller != stopOrder.Canceller && !string.IsNullOrEmpty(tmpStopOrder.Canceller))
                            {
                            stopOrder.Canceller = tmpStopOrder.Canceller;
                            }

                        if (tmpStopOrder.Accepttime >= stopOrder.Accepttime)
                            stopOrder.Accepttime = tmpStopOrder.Accepttime;
                        if (!string.IsNullOrWhiteSpace(tmpStopOrder.Number))
                            stopOrder.Number = tmpStopOrder.Number;
                        if (Math.Abs(tmpStopOrder.TpActivationPrice) > double.Epsilon)
                            stopOrder.TpActivationPrice = tmpStopOrder.TpActivationPrice;
                        if (tmpStopOrder.Linkedorderno != 0)
                            stopOrder.Linkedorderno = tmpStopOrder.Linkedorderno;
                        if (tmpStopOrder.Status != EnumOrderStatus.None)
                            stopOrder.Status = tmpStopOrder.Status;
                        if (tmpStopOrder.Result != EnumOrderStatus.None)
                            stopOrder.Result = tmpStopOrder.Result;
                        if (Math.Abs(tmpStopOrder.TpExtremum) > double.Epsilon)
                            stopOrder.TpExtremum = tmpStopOrder.TpExtremum;
                        break;
                        }
                    }
                }

            // A new TrCon stop order is appended at the end of the table and of StopOrderList.
            if (!result)
                {
                curStopOrdersTable.Add(tmpStopOrder);
                AddCommonTableStopOrders(tmpStopOrder);
                }
            }

        /// <summary>
        /// Scans backward on Number, Symbol and ClientCode. Unlike orders and deals, the insert
        /// position depends only on Time, with no Account or ClientCode test.
        /// </summary>
        private void AddStopOrdersTableQuik(List<IStop> curStopOrdersTable, Adapter.Quik.Model.Tables.StopOrderModel tmpStopOrder)
            {
            bool result = false;
            int numInsert = 0;
            for (int i = curStopOrdersTable.Count - 1; i >= 0; i--)
                {
                Adapter.Quik.Model.Tables.StopOrderModel stopOrder = curStopOrdersTable[i] as Adapter.Quik.Model.Tables.StopOrderModel;
                if (stopOrder != null && stopOrder.Number == tmpStopOrder.Number &&
                    stopOrder.Symbol == tmpStopOrder.Symbol && stopOrder.ClientCode == tmpStopOrder.ClientCode)
                    {
                    // On a match almost every field is overwritten, Comment included, even when
                    // empty.
                    result = true;
                    stopOrder.Symbol = tmpStopOrder.Symbol;
                    stopOrder.ClientCode = tmpStopOrder.ClientCode;
                    stopOrder.Number = tmpStopOrder.Number;
                    stopOrder.Balance = tmpStopOrder.Balance;
                    stopOrder.Status = tmpStopOrder.Status;
                    stopOrder.Time = tmpStopOrder.Time;
                    stopOrder.Operation = tmpStopOrder.Operation;
                    stopOrder.Account = tmpStopOrder.Account;
                    stopOrder.Price = tmpStopOrder.Price;
                    stopOrder.Quantity = tmpStopOrder.Quantity;
                    stopOrder.Comment = tmpStopOrder.Comment;
                    stopOrder.TypeStop = tmpStopOrder.TypeStop;
                    // When the update has a TpActivationPrice at or above MyEpsilon, its two
                    // prices are stored swapped. Example: StopPrice 95 with TpActivationPrice 110
                    // is stored as StopPrice 110 and TpActivationPrice 95. Without a
                    // TpActivationPrice both prices are copied as they are.
                    if (tmpStopOrder.TpActivationPrice < CfgBelbeNor.MyEpsilon)
                        {
                        stopOrder.StopPrice = tmpStopOrder.StopPrice;
                        stopOrder.TpActivationPrice = tmpStopOrder.TpActivationPrice;
                        }
                    else
                        {
                        stopOrder.StopPrice = tmpStopOrder.TpActivationPrice;
                        stopOrder.TpActivationPrice = tmpStopOrder.StopPrice;
                        }

                    stopOrder.FilledQuantity = tmpStopOrder.FilledQuantity;
                    stopOrder.NumberOrder = tmpStopOrder.NumberOrder;
                    stopOrder.Result = tmpStopOrder.Result;
                    stopOrder.Id = tmpStopOrder.Id;
                    break;
                    }
                else
                    if (curStopOrdersTable[i].Time < tmpStopOrder.Time)
                    {
                    // The first older stop order fixes the insert index, whatever its account.
                    numInsert = i + 1;
                    break;
                    }
                }

            if (!result)
                {
                // New rows get the same swap as updates, done on the incoming object itself before
                // insertion. The caller's model is therefore changed too.
                if (tmpStopOrder.TpActivationPrice > CfgBelbeNor.MyEpsilon)
                    {
                    double tmpStop = tmpStopOrder.StopPrice;
                    tmpStopOrder.StopPrice = tmpStopOrder.TpActivationPrice;
                    tmpStopOrder.TpActivationPrice = tmpStop;
                    }

                curStopOrdersTable.Insert(numInsert, tmpStopOrder);

                // StopOrderList is scanned by ClassCode. A same Number blocks the add, and the
                // first older stop order of that class ends the search.
                bool isAdd = true;
                for (int i = _allTerminals.StopOrderList.Count - 1; i >= 0; i--)
                    {
                    if (_allTerminals.StopOrderList[i].ClassCode == tmpStopOrder.ClassCode)
                        {
                        if (_allTerminals.StopOrderList[i].Number == tmpStopOrder.Number)
                            {
                            isAdd = false;
                            break;
                            }
                        else if (_allTerminals.StopOrderList[i].Time < tmpStopOrder.Time)
                            {
                            break;
                            }
                        }
                    }

                if (isAdd)
                    {
                    AddCommonTableStopOrders(tmpStopOrder);
                    }
                }
            }

        /// <summary>
        /// Добавление стакана
        /// </summary>
        /// <param name="glass"></param>
        public void AddGlass(Glass glass)
            {
            // The glass is registered in storage on the calling thread. Its combined quotation
            // list is built on the dispatcher, so when the call comes from another thread,
            // QuotationsFull is filled only once the queued call runs.
            storage.Glasses.Add(glass);

            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                CreteFullGlass(glass);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    CreteFullGlass(glass);
                    });
                }
            }

        /// <summary>
        /// Builds a list of 2 × Deep rows: sells in reverse order in the top half, buys in order in
        /// the bottom half. Example with Deep 2: Sell[1], Sell[0], Buy[0], Buy[1]. QuotationsBuy
        /// and QuotationsSell must each hold at least Deep entries.
        /// </summary>
        private void CreteFullGlass(Glass glass)
            {
            // Placeholders are appended first so that the indexed assignments below stay in range.
            for (int i = 0; i < glass.Deep * 2; i++)
                {
                glass.QuotationsFull.Add(new GlassQuotation());
                }

            for (int i = 0; i < glass.Deep; i++)
                {
                glass.QuotationsFull[glass.Deep + i] = glass.QuotationsBuy[i];
                glass.QuotationsFull[glass.Deep - 1 - i] = glass.QuotationsSell[i];
                }
            }

        /// <summary>
        /// Сообщения от ТрансКвика
        /// </summary>
        /// <param name="message"></param>
        public void Message(string message, string title)
            {
            // Window lookup and dialog creation touch WPF objects, so they run on the dispatcher
            // thread. The title argument plays no part in what is shown.
            if (_allTerminals.MainDispatcher.CheckAccess())
                {
                OpenSettingWindowTerminalSetting(message);
                }
            else
                {
                _allTerminals.
                    MainDispatcher.
                    BeginInvoke(() =>
                    {
                    OpenSettingWindowTerminalSetting(message);
                    });
                }
            }

        /// <summary>
        /// If an open window's Tag string equals the message text, that window is activated and no
        /// second dialog opens. Otherwise a DialogMessage is created with the localized attention
        /// caption, and the returned object is discarded.
        /// </summary>
        private void OpenSettingWindowTerminalSetting(string message)
            {
            foreach (Window win in System.Windows.Application.Current.Windows)
                {
                if (win.Tag != null && win.Tag.ToString() == message)
                    {
                    win.Activate();
                    return;
                    }
                }

            _ = new DialogMessage(message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            }

        /// <summary>
        ///  Сигнал тревоги
        /// </summary>
        /// <param name="nameSignal"></param>
        /// <param name="message"></param>
        public void Alert(EnumNotice nameSignal, NoticeModel message)
            {
            // Uses the first notice setting whose Name equals the signal, and calls SetSignal on
            // the dispatcher. The item is captured by the queued delegate.
            bool isOk = false;
            foreach (var item in _allTerminals.MainSettings.NoticeSet.SettingNoticesModels)
                {
                if (item.Name == nameSignal)
                    {
                    isOk = true;
                    if (_allTerminals.MainDispatcher.CheckAccess())
                        {
                        SetSignal(nameSignal, item, message);
                        }
                    else
                        {
                        _allTerminals.
                            MainDispatcher.
                            BeginInvoke(() =>
                            {
                            SetSignal(nameSignal, item, message);
                            });
                        }

                    break;
                    }
                }

            // ImportantMessage with no setting is still shown on screen, through a temporary
            // setting that has only IsByMessage. Any other signal without a setting is dropped.
            if (!isOk && nameSignal == EnumNotice.ImportantMessage)
                {
                if (_allTerminals.MainDispatcher.CheckAccess())
                    {
                    SetSignal(nameSignal, new SettingNoticesModel() { IsByMessage = true }, message);
                    }
                else
                    {
                    _allTerminals.
                        MainDispatcher.
                        BeginInvoke(() =>
                        {
                        SetSignal(nameSignal, new SettingNoticesModel() { IsByMessage = true }, message);
                        });
                    }
                }
            }

        private void SetSignal(EnumNotice nameSignal, SettingNoticesModel item, NoticeModel message)
            {
            // One try covers all channels, so an exception in an earlier channel, for example
            // while opening the sound, skips the later channels for this alert.
            try
                {
                // Texts are built here on the dispatcher thread and passed to the workers as their
                // argument, so the sends run off the UI thread.
                if (item.IsBySms || item.IsByMail || item.IsByTelegram)
                    {
                    if (item.IsByMail)
                        {
                        // Each worker is reused while idle. RunWorkerAsync throws if the worker is
                        // still busy, so a busy worker is replaced by a new one for this send.
                        if (worker == null || worker.IsBusy)
                            {
                            worker = new();
                            worker.DoWork += Work;
                            worker.RunWorkerCompleted +=
                                RunWokerCompleteWork;
                            }

                        // GetSmsAndEmailAndTelegramSignal also sets message.Direction from IsOpen.
                        // When both mail and Telegram are enabled it runs twice, with the same
                        // result.
                        worker.RunWorkerAsync(GetSmsAndEmailAndTelegramSignal(nameSignal, message));
                        }

                    if (item.IsByTelegram)
                        {
                        if (workerTelegram == null || workerTelegram.IsBusy)
                            {
                            workerTelegram = new();
                            workerTelegram.DoWork += WorkTelegram;
                            workerTelegram.RunWorkerCompleted +=
                                RunWokerCompleteWorkTelegram;
                            }

                        // The Telegram worker follows the same reuse-or-replace rule as the mail
                        // worker above.
                        workerTelegram.RunWorkerAsync(GetSmsAndEmailAndTelegramSignal(nameSignal, message));
                        }
                    }

                if (item.IsBySound)
                    {
                    string strUri = GetMusicPlay(nameSignal);
                    // An empty path means this signal has no sound; the path is opened as a
                    // relative URI.
                    if (!string.IsNullOrEmpty(strUri))
                        {
                        Uri uri = new(strUri, UriKind.Relative);

                        // Stopping first ends a sound still playing from an earlier alert before
                        // the new file is opened.
                        _player.Stop();
                        // 100 / 100 is integer division and gives 1, the top of MediaPlayer's 0 to
                        // 1 volume range.
                        _player.Volume = 100 / 100;
                        _player.Open(uri);

                        _player.Play();
                        }
                    }

                // A model flagged IsImportantMessage forces the on-screen notice even when the
                // setting does not ask for one.
                if (item.IsByMessage || (message != null && message.IsImportantMessage))
                    {
                    // The newest notice goes to index 0. Once the count passes 1000 the last,
                    // oldest entry is removed, so the list holds at most 1000.
                    _noticeModelList.Insert(0, GetNoticeSignal(nameSignal, message));

                    if (_noticeModelList.Count > 1000)
                        {
                        _noticeModelList.RemoveAt(_noticeModelList.Count - 1);
                        }

                    // With the new-window option on, every notice opens another NoticeBox.
                    if (_dataRobots.Logic.MainSettingProp.NoticeSet.IsOpenMessageNoticeNewWindow)
                        {
                        NoticeBox noticeBox = new(_noticeModelList);
                        noticeBox.Show();
                        }
                    else
                        {
                        // Otherwise an open window titled with the localized notifications caption
                        // is reused and receives the last index. A matching window that is not a
                        // NoticeBox still ends the search, and in that case no window is opened.
                        foreach (Window win in System.Windows.Application.Current.Windows)
                            {
                            if (win.Title == LanguageModel.GetString(LanguageMenuKeys.Notifications))
                                {
                                if (win is NoticeBox noticeBox)
                                    {
                                    noticeBox.SetNewMessageVisible(_noticeModelList.Count - 1);
                                    }

                                return;
                                }
                            }

                        // No notifications window is open, so one is created over the shared
                        // notice list.
                        NoticeBox noticeBox1 = new(_noticeModelList);
                        noticeBox1.Show();
                        }
                    }
                }
            catch (Exception)
                {
                }
            }

        /// <summary>
        /// Without a model, creates one stamped with the terminal's server time. For Connect and
        /// Disconnect, Comment is overwritten with the fixed connection texts, also on a model the
        /// caller passed in.
        /// </summary>
        private NoticeModel GetNoticeSignal(EnumNotice signalName, NoticeModel model)
            {
            if (model == null)
                {
                model = new NoticeModel();
                model.Time = _allTerminals.TimeServer;
                }

            if (signalName == EnumNotice.Connect)
                {
                model.Comment = "Соединение установлено";
                }

            if (signalName == EnumNotice.Disconnect)
                {
                model.Comment = "Связь с сервером потеряна";
                }

            return model;
            }

        /// <summary>
        /// Maps each signal that has a sound setting to its path. Any other signal gives an empty
        /// string, which SetSignal treats as no sound.
        /// </summary>
        private string GetMusicPlay(EnumNotice signalName)
            {
            if (signalName == EnumNotice.Connect)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.ConnectPath;
                }

            if (signalName == EnumNotice.Disconnect)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.DisconnectPath;
                }

            if (signalName == EnumNotice.OpenPos)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.OpenPosPath;
                }

            if (signalName == EnumNotice.ClosePos)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.ClosePosPath;
                }

            if (signalName == EnumNotice.ChangeOrder)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.ChangePath;
                }

            if (signalName == EnumNotice.SignalFromScript)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.SignalFromScriptPath;
                }

            if (signalName == EnumNotice.Transaction)
                {
                return _allTerminals.MainSettings.NoticeSet.MusicNoticeSet.TransactionPath;
                }

            return "";
            }

        /// <summary>
        /// Builds the text for mail and Telegram. As a side effect it sets model.Direction from
        /// IsOpen. Connect and Disconnect give fixed texts even without a model, while every other
        /// signal needs a model.
        /// </summary>
        private string GetSmsAndEmailAndTelegramSignal(EnumNotice signalName, NoticeModel model)
            {
            if (model != null)
                {
                model.Direction = model.IsOpen ? EnumDirectionNoticeBox.Open.ToString() : EnumDirectionNoticeBox.Close.ToString();
                }

            if (signalName == EnumNotice.Connect)
                {
                return "Соединение установлено";
                }

            if (signalName == EnumNotice.Disconnect)
                {
                return "Связь с сервером потеряна";
                }

            if (model != null)
                {
                string type = model.IsOpen ? "Open" : "Close";

                // OpenPos and ClosePos share one format: time, account, strategy, robot, symbol,
                // the Open or Close word from IsOpen, the operation and the price.
                if (signalName == EnumNotice.OpenPos)
                    {
                    return model.Time.ToLongTimeString() + " Cчет: " + model.Account + "; Стратегия: " + model.NameStrategy
                        + "; Робот: " + model.NameRobot + " " + model.Symbol + " " + type + " " + model.Operation.ToString() + " " + model.Price;
                    }

                if (signalName == EnumNotice.ClosePos)
                    {
                    return model.Time.ToLongTimeString() + " Cчет: " + model.Account + "; Стратегия: " + model.NameStrategy
                        + "; Робот: " + model.NameRobot + " " + model.Symbol + " " + type + " " + model.Operation.ToString() + " " + model.Price;
                    }
                }

            if (signalName == EnumNotice.SignalFromScript && model != null)
                {
                // Script signals send the time, the robot name and the script's Comment.
                return model.Time.ToLongTimeString() + model.NameRobot + " " + model.Comment;
                }

            if (model != null)
                {
                if (signalName == EnumNotice.Transaction)
                    {
                    return model.Time.ToLongTimeString() + " " + model.Comment;
                    }

                if (signalName == EnumNotice.PesonalLogs)
                    {
                    return "Журнал: " + model.Comment;
                    }

                if (signalName == EnumNotice.ImportantMessage)
                    {
                    return "Важно: " + model.Comment;
                    }
                }

            // Any other signal, or a missing model, gives an empty string. SetSignal still hands
            // that to the workers, so mail goes out with an empty subject.
            return "";
            }

        /// <summary>
        /// Проверяем и отправляем на почту
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Work(object sender, DoWorkEventArgs e)
            {
            // Runs on the worker thread. The argument is the text built in SetSignal.
            SendMail(e.Argument.ToString());
            }

        private void RunWokerCompleteWork(object sender, RunWorkerCompletedEventArgs e)
            {
            }

        /// <summary>
        /// Отправка почты
        /// </summary>
        /// <param name="mess"></param>
        private void SendMail(string mess)
            {
            // Sends only when sender, password, server, recipient and a positive port are all set.
            // Otherwise it returns without any message. The text becomes the Subject, and no body
            // is set.
            EmailNotice notice = _dataRobots.Logic.MainSettingProp.NoticeSet.EmailNoticeSet;
            if (!string.IsNullOrEmpty(notice.MailFrom) && !string.IsNullOrEmpty(notice.MailPassword) &&
                !string.IsNullOrEmpty(notice.MailServer) && !string.IsNullOrEmpty(notice.MailTo) && notice.MailPort > 0)
                {
                using SmtpClient smtpClient = new(notice.MailServer, notice.MailPort);
                smtpClient.Credentials = new System.Net.NetworkCredential(notice.MailFrom, notice.MailPassword);
                // Timeout is in milliseconds, so a send is given up after 10 seconds.
                smtpClient.Timeout = 10000;
                smtpClient.EnableSsl = Convert.ToBoolean(notice.UseSsl);
                MailMessage msg = new() { Subject = mess, From = new MailAddress(notice.MailFrom) };

                msg.To.Add(new MailAddress(notice.MailTo));
                // The attempt is reported before sending, so a failed send gives two messages: the
                // attempt and the error.
                _allTerminals.Raise_OnSomething("Отправка почтового сообещния: " + mess, false);
                try
                    {
                    // A send failure is reported and not thrown, so the worker completes normally
                    // either way.
                    smtpClient.Send(msg);
                    }
                catch (Exception ex)
                    {
                    _allTerminals.Raise_OnSomething("Ошибка отправки почтового сообещния: " + ex.Message, false);
                    }
                }
            }

        private void WorkTelegram(object sender, DoWorkEventArgs e)
            {
            // Runs on the Telegram worker thread with the text built in SetSignal.
            SendTelegram(e.Argument.ToString());
            }

        private void RunWokerCompleteWorkTelegram(object sender, RunWorkerCompletedEventArgs e)
            {
            }

        private void SendTelegram(string mes)
            {
            // Both a user name and a token must be set; if either is missing, that is reported and
            // nothing is sent.
            TelegramNotice notice = _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet;
            if (!string.IsNullOrEmpty(notice.NameUser) && !string.IsNullOrEmpty(notice.Token))
                {
                try
                    {
                    // An exception from SendMessage, including the one raised while
                    // CreateTelegramm has not set the sender, is reported through
                    // Raise_OnSomething.
                    _telegram.SendMessage(mes, notice);
                    }
                catch (Exception ex)
                    {
                    _allTerminals.Raise_OnSomething("Результат отправки Telegram: " + ex.Message, false);
                    }
                }
            else
                _allTerminals.Raise_OnSomething("Результат отправки Telegram: не указан пользователь и/или токен", false);
            }

        /// <summary>
        /// Registers an instrument in a terminal's instrument tree, grouped by sortBy. First it
        /// links the security into each AvalibleInstruments entry that has the same Symbol and
        /// ClassCode and no Security yet. isSel records whether any entry was linked and becomes
        /// the new tree entry's IsSelected.
        /// </summary>
        public void AddSortInst(AbstractTerminal terminal, ISecurity sec, string sortBy)
            {
            List<AllInstrForTrwModel> lists = terminal.AllInstrForTrwModelList;
            List<AvalibleInstrumentsModel> listsSymbols = terminal.AvalibleInstruments;
            bool isSel = false;
            foreach (AvalibleInstrumentsModel tmpSecSymb in listsSymbols)
                {
                if ((tmpSecSymb.Security == null) &&
                    (sec.Symbol == tmpSecSymb.Symbol) &&
                    (sec.ClassCode == tmpSecSymb.ClassCode))
                    {
                    tmpSecSymb.ShortName = sec.ShortName;
                    tmpSecSymb.Security = sec;
                    isSel = true;
                    }
                }

            bool isAdd = true;
            string seccc = sec.Symbol;

            string tmpSortBY = sortBy;
            // In each group whose ClassCodeVisible equals sortBy, SeccodeList is kept sorted by
            // Symbol using string.CompareTo. A linear scan stops at the same symbol, whose linked
            // security then gets the new limits, or at the first larger symbol, before which the
            // entry is inserted. Example: A, C with new B passes A (insertAt 1), stops at C, and B
            // goes to index 1.
            foreach (AllInstrForTrwModel item in lists)
                {
                if (item.ClassCodeVisible == tmpSortBY)
                    {
                    int insertAt = 0;
                    for (int i = 0; i < item.SeccodeList.Count; i++)
                        {
                        AvalibleInstrumentsModel mm = item.SeccodeList[i];
                        string msymbol = mm.Symbol;
                        if (mm != null)
                            {
                            if (msymbol == seccc)
                                {
                                isAdd = false;
                                // An existing entry with no linked security is left as it is, and
                                // nothing is inserted.
                                if (mm.Security == null)
                                    break;
                                mm.Security.Accuracy = sec.Accuracy;
                                mm.Security.MinAmount = sec.MinAmount;
                                mm.Security.MinNational = sec.MinNational;
                                mm.Security.MinPrice = sec.MinPrice;
                                mm.Security.MinStep = sec.MinStep;
                                mm.Security.LotSize = sec.LotSize;
                                mm.Security.MaxAmount = sec.MaxAmount;
                                mm.Security.MaxPrice = sec.MaxPrice;
                                mm.Security.PointCost = sec.PointCost;
                                break;
                                }
                            else if (msymbol.CompareTo(seccc) > 0)
                                {
                                break;
                                }
                            }

                        insertAt = i + 1;
                        }

                    if (isAdd)
                        {
                        // A symbol larger than every entry leaves insertAt at Count, so it is
                        // appended at the end.
                        item.SeccodeList.Insert(insertAt, new AvalibleInstrumentsModel
                            {
                            ClassCodeVisible = tmpSortBY,
                            Symbol = sec.Symbol,
                            ClassCode = sec.ClassCode,
                            ShortName = sec.ShortName,
                            IsSelected = isSel,
                            Security = sec
                            });
                        }

                    // Set after every matching group, so a new group is created only when no group
                    // matched sortBy.
                    isAdd = false;
                    }
                }

            // The new group starts with just this instrument.
            if (isAdd)
                {
                AvalibleInstrumentsModel avalibleInstruments = new()
                    {
                    ClassCodeVisible = tmpSortBY,
                    Symbol = sec.Symbol,
                    ClassCode = sec.ClassCode,
                    ShortName = sec.ShortName,
                    IsSelected = isSel,
                    Security = sec
                    };
                int insertAt = 0;
                // Only class code MCT places its new group by sortBy order. Example: groups B and
                // D with a new group C gives index 1. Every other new group goes to the front.
                if (sec.ClassCode == "MCT")
                    {
                    for (int i = 0; i < lists.Count; i++)
                        {
                        if (tmpSortBY.CompareTo(lists[i].ClassCodeVisible) <= 0)
                            {
                            break;
                            }

                        insertAt = i + 1;
                        }
                    }

                lists.Insert(insertAt, new AllInstrForTrwModel
                    {
                    ClassCode = sec.ClassCode,
                    ClassCodeVisible = tmpSortBY,
                    SeccodeList = new List<AvalibleInstrumentsModel>
                        {
                        avalibleInstruments
                        }
                    });
                }
            }
        }
    }
