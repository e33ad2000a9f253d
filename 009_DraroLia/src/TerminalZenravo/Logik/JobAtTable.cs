/*
 * Merges live rows from the Quik, IbTws and TrCon adapters into per-terminal lists and into the
 * shared AllTerminals collections the UI shows, and delivers notices by sound, a notice window,
 * mail and Telegram. Each public table method tests the concrete model type and calls a merge
 * method. That method scans the terminal's list for a row with the same key and overwrites its
 * fields, or else appends the row and passes it to a helper that adds it to the shared collection.
 * Adds to shared collections happen on the MainDispatcher thread: a call from another thread is
 * posted with BeginInvoke, so the shared add lands after the per-terminal one. Alert runs
 * SetSignal on the dispatcher, which sends mail on a BackgroundWorker and fills two queues drained
 * by polling loops for the user and admin Telegram chats, so CreateTelegramm and
 * CreateTelegrammAdmin must be called before Telegram notices can be delivered.
 */
using Adapter;
using Adapter.IbTws.Model;
using Adapter.ModelData;
using Adapter.Model.Tables;
using Adapter.Quik;
using Adapter.Quik.Model.Tables;
using Adapter.QUIKLua.Data;
using Adapter.TransaqConnector.Model;
using Adapter.TransaqConnector.Model.BaseTransaqCalss;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ModulSolution.Model;
using BelbeNor;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using BelbeNor.Table;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using TerminalZenravo.View;
using TerminalZenravo.View.Notice;
using static BelbeNor.Table.Glass;

namespace TerminalZenravo.Logik
{
    /// <summary>
    /// Обновление таблиц
    /// </summary>
    public class JobAtTable
    {
        /// <summary>
        /// Process-wide DataStorage singleton; AddGlass registers each new glass here on the
        /// calling thread, before the dispatcher builds that glass's full ladder.
        /// </summary>
        private readonly static DataStorage storage = DataStorage.Instance;

        /// <summary>
        /// Source of the settings read at the moment of use: the hourly min/max refresh stamp, the
        /// notice flags and the mail and Telegram accounts, so edits to them apply to the next
        /// update or notice without rebuilding this object.
        /// </summary>
        private DataRobots _dataRobots;
        private List<ITick> _tickList;
        /// <summary>
        /// Holds the per-terminal adapters (Quik, IbTws, TrCon), the shared UI collections,
        /// MainDispatcher, the server time and Raise_OnSomething, which every catch block in this
        /// class reports to.
        /// </summary>
        private AllTerminals _allTerminals;
        /// <summary>
        /// Notice history shared with every NoticeBox opened here; SetSignal inserts the newest
        /// entry at index 0 and trims the list to at most 1000 entries.
        /// </summary>
        private ObservableCollection<NoticeModel> _noticeModelList;
        /// <summary>
        /// Counts consecutive Quik merges that did not advance the server clock;
        /// AddCurrentParamToTableQuik resets it to zero on an advance and clears
        /// _lastTimeUpdateQuik once it passes 50.
        /// </summary>
        private int _countTime;

        public List<ITick> TickList { get => _tickList; set => _tickList = value; }

        /// <summary>
        /// Таймер обновления
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Последнее время обновления через Quik
        /// </summary>
        private DateTime _lastTimeUpdateQuik = DateTime.Now;

        /// <summary>
        /// Проигрыватель звуковых оповещений
        /// </summary>
        private MediaPlayer _player = new MediaPlayer();

        /// <summary>
        /// Only stores the references; the Telegram handlers stay null until CreateTelegramm and
        /// CreateTelegrammAdmin are called, and the Telegram drain loops start only with the first
        /// Telegram notice.
        /// </summary>
        public JobAtTable(AllTerminals allTerminals, DataRobots dataRobots, ObservableCollection<NoticeModel> noticeModelList)
        {
            _allTerminals = allTerminals;
            _dataRobots = dataRobots;
            _noticeModelList = noticeModelList;
            //Создадим тики
            _tickList = new List<ITick>();

        }

        /// <summary>
        /// Создаем телеграмм
        /// </summary>
        public void CreateTelegramm(TelegramMethod telegram)
        {
            // CheckTgMessage and WorkTelegram read this field at each send, so a later call
            // switches the handler for the following messages. Without it, SendTelegram calls
            // SendMessage on null, and the exception is caught there and reported through
            // Raise_OnSomething.
            _telegram = telegram;
        }

        /// <summary>
        /// Создаем телеграмм Для Админов
        /// </summary>
        public void CreateTelegrammAdmin(TelegramMethod telegram)
        {
            // Same as CreateTelegramm for the admin chat; CheckTgMessageAdmin reads this field at
            // each send together with TelegramAdminNoticeSet.
            _telegramAdmin = telegram;
        }

        #region Таблица текущих параметров

        private void AddCommonTableCurParam(ISecurity sec)
        {
            // The duplicate check runs on the calling thread, before a posted add has executed.
            // A posted add repeats the check on the UI thread, so two quick calls cannot both add.
            if (CheckAddCommonToTableCurParam(sec))
            {
                // CheckAccess is true only on the dispatcher thread, where CurrentList can be
                // changed directly; any other caller posts the add at Normal priority and returns
                // before it has run.
                if (_allTerminals.MainDispatcher.CheckAccess())
                {
                    _allTerminals.CurrentList.Add(sec);
                }
                else
                {
                    _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { if (CheckAddCommonToTableCurParam(sec)) { _allTerminals.CurrentList.Add(sec); } }), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// Проверим добавлять ли текущий контракт в Общую таблицу
        /// </summary>
        /// <returns>true-да</returns>
        private bool CheckAddCommonToTableCurParam(ISecurity sec)
        {
            //начнем поиск
            for (int i = 0; i < _allTerminals.CurrentList.Count; i++)
            {
                // A row counts as already present when it has the same non-empty Symbol and the
                // same ClassCode, or the same non-empty Isin. Example: two rows with Symbol X in
                // different ClassCodes and no Isin are both kept; a row with an empty Symbol can
                // be matched only by Isin.
                ISecurity item = _allTerminals.CurrentList[i];
                if (!string.IsNullOrEmpty(sec.Symbol) && item.Symbol == sec.Symbol && item.ClassCode == sec.ClassCode || !string.IsNullOrEmpty(sec.Isin) && item.Isin == sec.Isin)
                {
                    return false;
                }

            }
            // An empty CurrentList, or no matching row, allows the add.
            return true;
        }

        /// <summary>
        /// Таблица текущих параметров
        /// </summary>
        public void CurrentParamTable(ISecurity sec, AbstractTerminal abstractTerminal)
        {
            // The type tests are separate ifs rather than else-ifs, so each branch is tried in
            // turn. The target list always comes from _allTerminals for the terminal that matches
            // the model type.
            try
            {

                // TrCon rows have no per-terminal merge here: they go straight to the shared
                // CurrentList, and a row whose Symbol/ClassCode or Isin is already there is not
                // added again.
                if (sec is CurrentParamModelTrCon)
                {
                    AddCommonTableCurParam(sec);
                }

                if (sec is CurrentParamModel)
                {
                    // Quik rows are merged into the Quik terminal's own current-parameter list;
                    // only rows that are new to that list are passed on to the shared CurrentList.
                    AddCurrentParamToTableQuik(_allTerminals.Quik.GetTableCurrentParam(), sec as CurrentParamModel);

                }

                if (sec is SecurityIbTwsModel)
                {
                    // IbTws rows take the same path through the IbTws terminal's own list, with
                    // their own matching and merge rules.
                    AddCurrentParamToTableIbTws(_allTerminals.IbTws.GetTableCurrentParam(), sec as SecurityIbTwsModel);

                }
            }
            catch (Exception ex)
            {
                // Any exception from a merge, such as a failed cast or a null field, is logged as
                // a non-fatal message and the rest of that update is dropped; fields already
                // written before the exception keep their new values.
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу текущих параметров. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Runs on every Quik update but does its work at most once every 60 minutes. The stamp is
        /// set before the loop, so the next run waits a full hour even if the loop throws. Example:
        /// stamp 10:00, an update at 10:59 does nothing, an update at 11:00 runs the loop and
        /// restamps 11:00.
        /// </summary>
        private void CheckTimeMinMaxStock(List<ISecurity> curParamTable)
        {
            if ((_dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeRefreshMinMaxStock.AddMinutes(60) <= DateTime.Now))
            {
                _dataRobots.Logic.MainSettingProp.CommonTradingSet.TimeRefreshMinMaxStock = DateTime.Now;
                foreach (ISecurity sec in curParamTable)
                {
                    CurrentParamModel sec1 = sec as CurrentParamModel;

                    // Only CurrentParamModel rows whose GoBuy is within MyEpsilon of zero are
                    // cleared. The merge below writes MinPrice and MaxPrice back whenever a later
                    // update carries positive values, so the limits come back only for rows that
                    // still receive them.
                    if (sec1 != null && Math.Abs(sec1.GoBuy) < CfgBelbeNor.MyEpsilon) //Если фьюч не торгуется
                    {
                        sec1.MinPrice = 0;//обнуляем
                        sec1.MaxPrice = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Merges a Quik current-parameter row into the per-terminal table, keyed by Symbol and
        /// ClassCode. Numeric fields are overwritten only when the incoming value is positive
        /// beyond CfgBelbeNor.MyEpsilon, so a partial update carrying zeros does not erase known
        /// values.
        /// </summary>
        private void AddCurrentParamToTableQuik(List<ISecurity> curParamTable, CurrentParamModel tmpSec)
        {
            //Проверка по времени Обновим Минимумы и Максимумы
            CheckTimeMinMaxStock(curParamTable);

            //начнем поиск
            bool isNew = false;

            // Linear scan keyed on Symbol and ClassCode. isNew is set to true when a row matches,
            // so after the loop a false value means the incoming row is appended. The break at the
            // end of the block means only the first match is updated.
            for (int i = 0; i < curParamTable.Count; i++)
            {
                // The `as` cast yields null for rows of other model types, and the null check
                // skips them.
                CurrentParamModel cur = curParamTable[i] as CurrentParamModel;
                if (cur != null && cur.Symbol == tmpSec.Symbol && cur.ClassCode == tmpSec.ClassCode)
                {
                    isNew = true;
                    {
                        //Для опций обновление
                        if (tmpSec.Accuracy > 0)
                        {
                            // Accuracy and LotSize are tested with > 0 instead of the epsilon
                            // test; a zero or negative value in the update leaves the stored
                            // value.
                            cur.Accuracy = tmpSec.Accuracy;
                        }
                        if (tmpSec.MinStep > CfgBelbeNor.MyEpsilon)
                        {
                            cur.MinStep = tmpSec.MinStep;
                        }
                        if (tmpSec.MaxPrice > CfgBelbeNor.MyEpsilon)
                        {
                            cur.MaxPrice = tmpSec.MaxPrice;
                        }
                        if (tmpSec.MinPrice > CfgBelbeNor.MyEpsilon)
                        {
                            cur.MinPrice = tmpSec.MinPrice;
                        }

                        // The test uses Math.Abs, so a negative price is accepted here. The old
                        // value is copied to PrevLastPrice before it is overwritten. Example:
                        // stored 100, incoming 101 gives PrevLastPrice 100 and LastPrice 101;
                        // incoming 0 leaves both fields as they were.
                        if (Math.Abs(tmpSec.LastPrice) > CfgBelbeNor.MyEpsilon)
                        {
                            cur.PrevLastPrice = cur.LastPrice;
                            cur.LastPrice = tmpSec.LastPrice;
                        }

                        // Copied without a guard, like TradeDateCode, the session times,
                        // DateExpire, the bid/offer/trade counts and the bond descriptors, so a
                        // zero or default value in the update does overwrite these.
                        cur.LastChangePercent = tmpSec.LastChangePercent;
                        if (tmpSec.LotSize > 0)
                        {
                            cur.LotSize = tmpSec.LotSize;
                        }

                        // ClosePrice, Bid and Offer use Math.Abs, as LastPrice does, so a negative
                        // value replaces the stored one while a zero does not.
                        if (Math.Abs(tmpSec.ClosePrice) > CfgBelbeNor.MyEpsilon)
                        {
                            cur.ClosePrice = tmpSec.ClosePrice;
                        }

                        // OpenPrice, the margin fields GoSell and GoBuy, PointCost and SettlePirce
                        // must be strictly above MyEpsilon; a zero or negative value in the update
                        // keeps the stored one.
                        if (tmpSec.OpenPrice > CfgBelbeNor.MyEpsilon)
                        {
                            cur.OpenPrice = tmpSec.OpenPrice;
                        }


                        if (tmpSec.GoSell > CfgBelbeNor.MyEpsilon)
                        {
                            cur.GoSell = tmpSec.GoSell;
                        }

                        if (tmpSec.GoBuy > CfgBelbeNor.MyEpsilon)
                        {
                            cur.GoBuy = tmpSec.GoBuy;
                        }

                        if (tmpSec.PointCost > CfgBelbeNor.MyEpsilon)
                        {
                            cur.PointCost = tmpSec.PointCost;
                        }

                        if (Math.Abs(tmpSec.Bid) > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Bid = tmpSec.Bid;
                        }

                        if (Math.Abs(tmpSec.Offer) > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Offer = tmpSec.Offer;
                        }

                        // Text fields keep the stored value when the update carries null or an
                        // empty string.
                        if (!string.IsNullOrEmpty(tmpSec.TradingStatus))
                        {
                            cur.TradingStatus = tmpSec.TradingStatus;
                        }

                        if (!string.IsNullOrEmpty(tmpSec.Status))
                        {
                            cur.Status = tmpSec.Status;
                        }
                        cur.TradeDateCode = tmpSec.TradeDateCode;

                        if (tmpSec.SettlePirce > CfgBelbeNor.MyEpsilon)
                        {
                            cur.SettlePirce = tmpSec.SettlePirce;
                        }

                        if (!string.IsNullOrEmpty(tmpSec.ClState))
                        {
                            cur.ClState = tmpSec.ClState;
                        }

                        cur.StartTime = tmpSec.StartTime;
                        cur.EndTime = tmpSec.EndTime;
                        cur.EvenStartTime = tmpSec.EvenStartTime;
                        cur.EvenEndTime = tmpSec.EvenEndTime;
                        cur.MonStartTime = tmpSec.MonStartTime;
                        cur.MonEndTime = tmpSec.MonEndTime;

                        // Records whether this merge moved the Quik server clock forward; it
                        // drives _countTime below.
                        bool result = false;
                        // TimeLastChange is tried first and TimeChange second. Each must fall on
                        // the same calendar date as the stored row, differ from it, and be later
                        // than _lastTimeUpdateQuik. Example: stored 10:00:01, incoming 10:00:03 on
                        // the same day, last server time 10:00:02 → SetServerTime(10:00:03). On
                        // the first update of a new day the dates differ, so that row does not
                        // move the clock.
                        if (tmpSec.TimeLastChange.Date == cur.TimeLastChange.Date && tmpSec.TimeLastChange != cur.TimeLastChange && _lastTimeUpdateQuik < tmpSec.TimeLastChange)
                        {
                            _allTerminals.Quik.SetServerTime(tmpSec.TimeLastChange);
                            _lastTimeUpdateQuik = tmpSec.TimeLastChange;
                            result = true;
                        }
                        else if (tmpSec.TimeChange.Date == cur.TimeChange.Date && tmpSec.TimeChange != cur.TimeChange && _lastTimeUpdateQuik < tmpSec.TimeChange)
                        {
                            _allTerminals.Quik.SetServerTime(tmpSec.TimeChange);
                            _lastTimeUpdateQuik = tmpSec.TimeChange;
                            result = true;
                        }


                        // The row's timestamps are overwritten only after the test above, which
                        // compares the incoming values with the previous ones.
                        cur.TimeLastChange = tmpSec.TimeLastChange;
                        cur.TimeChange = tmpSec.TimeChange;

                        // After 51 merges in a row that did not advance the clock,
                        // _lastTimeUpdateQuik becomes DateTime.MinValue. The next row with a
                        // changed time on its own date is then accepted even if it is earlier than
                        // the last time set, so the clock can come back from a value that later
                        // data never reaches. The counter is not reset here, so each further merge
                        // without an advance clears the value again until one advances.
                        if (!result)
                        {
                            _countTime++;
                        }
                        else
                        {
                            _countTime = 0;
                        }
                        if (_countTime > 50)
                        {
                            _lastTimeUpdateQuik = default(DateTime);
                        }

                        // The option fields ClPrice, TheorPrice, Strike and Volatility keep the
                        // stored value unless the update is strictly above MyEpsilon.
                        if (tmpSec.ClPrice > CfgBelbeNor.MyEpsilon)
                        {
                            cur.ClPrice = tmpSec.ClPrice;
                        }
                        if (tmpSec.TheorPrice > CfgBelbeNor.MyEpsilon)
                        {
                            cur.TheorPrice = tmpSec.TheorPrice;
                        }
                        if (tmpSec.Strike > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Strike = tmpSec.Strike;
                        }
                        if (tmpSec.Volatility > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Volatility = tmpSec.Volatility;
                        }

                        cur.DateExpire = tmpSec.DateExpire;

                        //Переменная "Признак торгов по контракту" (is_trade), имеет значение "истина", если одновременно выполняются условия:
                        if (!string.IsNullOrEmpty(tmpSec.TradingStatus) && !string.IsNullOrEmpty(tmpSec.Status) &&
                           ((tmpSec.TradingStatus.ToUpper() == "ОТКРЫТА" || tmpSec.TradingStatus.ToUpper() == "ОТКРЫТИЕ") && (tmpSec.Status.ToUpper() == "ТОРГУЕТСЯ")) ||
                            ((string.IsNullOrEmpty(tmpSec.TradingStatus) || tmpSec.TradingStatus == "0") && (!string.IsNullOrEmpty(tmpSec.Status) && tmpSec.Status.ToUpper() == "ТОРГУЕТСЯ") || (tmpSec.ClassCode == "RTSIDX" || tmpSec.ClassCode == "INDX" || tmpSec.ClassCode.Contains("INDEX"))))

                        {
                            // IsTrade is recomputed on every merge and is true in three cases.
                            // First, TradingStatus is "ОТКРЫТА" or "ОТКРЫТИЕ" (compared after
                            // ToUpper) and Status is "ТОРГУЕТСЯ". Second, TradingStatus is empty
                            // or "0" and Status is "ТОРГУЕТСЯ". Third, ClassCode is RTSIDX or INDX
                            // or contains INDEX. Because && binds tighter than ||, the ClassCode
                            // test stands on its own. Example: ClassCode INDX with an empty Status
                            // gives true.
                            cur.IsTrade = true;
                        }
                        else
                        {
                            // Any other combination clears the flag, including for a row that was
                            // trading on the previous update.
                            cur.IsTrade = false;
                        }

                        cur.NumBids = tmpSec.NumBids;
                        cur.NumOffers = tmpSec.NumOffers;
                        cur.NumTrades = tmpSec.NumTrades;

                        cur.CouponPeriod = tmpSec.CouponPeriod;
                        cur.NextCoupon = tmpSec.NextCoupon;
                        cur.MatDate = tmpSec.MatDate;

                        // VolatToday, Yield, Duration, Accuedint, SecFaceValue and CouponValue
                        // follow the positive-only rule; SecType, QuotesBasis, TypePriceBond and
                        // DaysToMatDateBond are copied as they come.
                        if (tmpSec.VolatToday > CfgBelbeNor.MyEpsilon)
                        {
                            cur.VolatToday = tmpSec.VolatToday;//ТЕКУЩАЯ ВОЛАТИЛЬНОСТЬ
                        }



                        cur.TypeOption = tmpSec.TypeOption;

                        if (tmpSec.Yield > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Yield = tmpSec.Yield;
                        }
                        if (tmpSec.Duration > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Duration = tmpSec.Duration;
                        }
                        if (tmpSec.Accuedint > CfgBelbeNor.MyEpsilon)
                        {
                            cur.Accuedint = tmpSec.Accuedint;
                        }

                        if (tmpSec.SecFaceValue > CfgBelbeNor.MyEpsilon)
                        {
                            cur.SecFaceValue = tmpSec.SecFaceValue;
                        }

                        if (tmpSec.CouponValue > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CouponValue = tmpSec.CouponValue;
                        }
                        if (tmpSec.CouponValue > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CouponValue = tmpSec.CouponValue;
                        }
                        cur.SecType = tmpSec.SecType;
                        cur.QuotesBasis = tmpSec.QuotesBasis;
                        cur.TypePriceBond = tmpSec.TypePriceBond;
                        cur.DaysToMatDateBond = tmpSec.DaysToMatDateBond;

                        // CurParamQuikModel must be non-null on both the stored and the incoming
                        // row. Its deal counts, deal prices, open interest and money figures are
                        // updated only when positive, so an update with zeros keeps the last
                        // statistics.
                        if (tmpSec.CurParamQuikModel.CountAllDeals > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.CountAllDeals = tmpSec.CurParamQuikModel.CountAllDeals;
                        }
                        if (tmpSec.CurParamQuikModel.CountDealsOnAuction > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.CountDealsOnAuction = tmpSec.CurParamQuikModel.CountDealsOnAuction;
                        }
                        if (tmpSec.CurParamQuikModel.CountLastDeal > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.CountLastDeal = tmpSec.CurParamQuikModel.CountLastDeal;
                        }
                        if (tmpSec.CurParamQuikModel.ExchPay > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.ExchPay = tmpSec.CurParamQuikModel.ExchPay;
                        }
                        if (tmpSec.CurParamQuikModel.MaxPriceDeal > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.MaxPriceDeal = tmpSec.CurParamQuikModel.MaxPriceDeal;
                        }
                        if (tmpSec.CurParamQuikModel.MinPriceDeal > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.MinPriceDeal = tmpSec.CurParamQuikModel.MinPriceDeal;
                        }
                        if (tmpSec.CurParamQuikModel.OpenInterest > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.OpenInterest = tmpSec.CurParamQuikModel.OpenInterest;
                        }
                        if (tmpSec.CurParamQuikModel.PhraseInMoneyLastDeal > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.PhraseInMoneyLastDeal = tmpSec.CurParamQuikModel.PhraseInMoneyLastDeal;
                        }
                        if (tmpSec.CurParamQuikModel.PhraseOnMoney > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.PhraseOnMoney = tmpSec.CurParamQuikModel.PhraseOnMoney;
                        }
                        if (tmpSec.CurParamQuikModel.VolumeMoneyAuction > CfgBelbeNor.MyEpsilon)
                        {
                            cur.CurParamQuikModel.VolumeMoneyAuction = tmpSec.CurParamQuikModel.VolumeMoneyAuction;
                        }
                    }

                    // Stops at the first matching row; a second row with the same Symbol and
                    // ClassCode, if there is one, is not touched.
                    break;
                }
            }

            // An unmatched row is stored as the incoming object itself, so later merges write into
            // that same instance.
            if (!isNew)
            {
                // This test differs from the merge test: only "ОТКРЫТА" counts as open, and Status
                // is compared with "ТОРГУЕТСЯ" without ToUpper in the second case; index classes
                // are again always accepted. IsTrade is only set to true here, never to false, so
                // any value already on the incoming object stays when the test fails.
                if (!string.IsNullOrEmpty(tmpSec.TradingStatus) && !string.IsNullOrEmpty(tmpSec.Status) &&
                    tmpSec.TradingStatus.ToUpper() == "ОТКРЫТА" && tmpSec.Status.ToUpper() == "ТОРГУЕТСЯ" ||
                    ((string.IsNullOrEmpty(tmpSec.TradingStatus) || tmpSec.TradingStatus == "0") && (!string.IsNullOrEmpty(tmpSec.Status) && tmpSec.Status == "ТОРГУЕТСЯ") || (tmpSec.ClassCode == "RTSIDX" || tmpSec.ClassCode == "INDX" || tmpSec.ClassCode.Contains("INDEX"))))
                {
                    tmpSec.IsTrade = true;
                }

                // The row is added to the Quik list first and then offered to the shared
                // CurrentList, which refuses it if a row with the same Symbol/ClassCode or Isin is
                // already there from any terminal.
                curParamTable.Add(tmpSec);
                AddCommonTableCurParam(tmpSec);
            }
        }

        /// <summary>
        /// Обновим таблицу текущих параметров
        /// </summary>
        private void AddCurrentParamToTableIbTws(List<ISecurity> curParamTable, SecurityIbTwsModel tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            // A row matches by equal Id, or by equal Symbol together with equal TypeInstrument, so
            // an update with a new Id but the same symbol and instrument type still lands on the
            // existing row.
            for (int i = 0; i < curParamTable.Count; i++)
            {
                // The type pattern skips rows of other model types and binds the match as cur.
                if (curParamTable[i] is SecurityIbTwsModel cur)
                {
                    if (cur.Id == tmpSec.Id || cur.Symbol == tmpSec.Symbol && cur.TypeInstrument == tmpSec.TypeInstrument)
                    {
                        isNew = true;

                        {
                            //Для опций обновление
                            if (tmpSec.Accuracy > 0)
                            {
                                cur.Accuracy = tmpSec.Accuracy;
                            }
                            if (tmpSec.MinStep > CfgBelbeNor.MyEpsilon)
                            {
                                cur.MinStep = tmpSec.MinStep;
                            }
                            if (tmpSec.MaxPrice > CfgBelbeNor.MyEpsilon)
                            {
                                cur.MaxPrice = tmpSec.MaxPrice;
                            }
                            if (tmpSec.MinPrice > CfgBelbeNor.MyEpsilon)
                            {
                                cur.MinPrice = tmpSec.MinPrice;
                            }

                            // Unlike the Quik merge, LastPrice, Bid, Offer and ClosePrice must be
                            // strictly above MyEpsilon here, so negative values are ignored.
                            if (tmpSec.LastPrice > CfgBelbeNor.MyEpsilon)
                            {
                                cur.PrevLastPrice = cur.LastPrice;
                                cur.LastPrice = tmpSec.LastPrice;
                                // When PriceQuotation is set, the fractional part is rescaled and
                                // written as two decimal digits, as GetPriceWhitQuotation reads it
                                // back for orders. Example: LastPrice 12.5 with PriceQuotation 32
                                // gives a fraction of 16, so 12.16; 1/32 gives 12.01, 10/32 12.10.
                                if (cur.PriceQuotation > double.Epsilon)
                                {
                                    double lastFraction = cur.LastPrice % 1 * cur.PriceQuotation;
                                    cur.LastPrice = (int)cur.LastPrice + lastFraction / Math.Pow(10, 2);
                                }
                            }



                            cur.LastChangePercent = tmpSec.LastChangePercent;
                            if (tmpSec.LotSize > 0)
                            {
                                cur.LotSize = tmpSec.LotSize;
                            }

                            if (tmpSec.ClosePrice > CfgBelbeNor.MyEpsilon)
                            {
                                cur.ClosePrice = tmpSec.ClosePrice;
                            }

                            if (tmpSec.OpenPrice > CfgBelbeNor.MyEpsilon)
                            {
                                cur.OpenPrice = tmpSec.OpenPrice;
                            }


                            if (tmpSec.GoSell > CfgBelbeNor.MyEpsilon)
                            {
                                cur.GoSell = tmpSec.GoSell;
                            }

                            if (tmpSec.GoBuy > CfgBelbeNor.MyEpsilon)
                            {
                                cur.GoBuy = tmpSec.GoBuy;
                            }

                            if (tmpSec.PointCost > CfgBelbeNor.MyEpsilon)
                            {
                                cur.PointCost = tmpSec.PointCost;
                            }

                            if (tmpSec.Bid > CfgBelbeNor.MyEpsilon)
                            {
                                cur.Bid = tmpSec.Bid;
                                // Bid and Offer get the same fractional rescaling as LastPrice,
                                // each applied to the value copied on the line before, so a stored
                                // value is rescaled only once per update.
                                if (cur.PriceQuotation > double.Epsilon)
                                {
                                    double bidFraction = cur.Bid % 1 * cur.PriceQuotation;
                                    cur.Bid = (int)cur.Bid + bidFraction / Math.Pow(10, 2);
                                }
                            }

                            if (tmpSec.Offer > CfgBelbeNor.MyEpsilon)
                            {
                                cur.Offer = tmpSec.Offer;
                                if (cur.PriceQuotation > double.Epsilon)
                                {
                                    double offerFraction = cur.Offer % 1 * cur.PriceQuotation;
                                    cur.Offer = (int)cur.Offer + offerFraction / Math.Pow(10, 2);
                                }
                            }

                            if (!string.IsNullOrEmpty(tmpSec.TradingStatus))
                            {
                                cur.TradingStatus = tmpSec.TradingStatus;
                            }

                            if (!string.IsNullOrEmpty(tmpSec.Status))
                            {
                                cur.Status = tmpSec.Status;
                            }
                            // DateExpire.Year > 1 filters out default(DateTime), whose year is 1,
                            // so an update without an expiry keeps the stored date.
                            if (tmpSec.DateExpire.Year > 1)
                            {
                                cur.DateExpire = tmpSec.DateExpire;
                            }

                            // Both timestamps are copied without a guard, so an update carrying
                            // default values clears them.
                            cur.TimeLastChange = tmpSec.TimeLastChange;
                            cur.TimeChange = tmpSec.TimeChange;
                            // The liquid-session bounds are taken only when the hour is above 1,
                            // so any time from 00:00 to 01:59, including default(DateTime), keeps
                            // the stored value.
                            if (tmpSec.TimeLiquedStart.Hour > 1)
                            {
                                cur.TimeLiquedStart = tmpSec.TimeLiquedStart;
                            }
                            if (tmpSec.TimeLiquedEnd.Hour > 1)
                            {
                                cur.TimeLiquedEnd = tmpSec.TimeLiquedEnd;
                            }
                            if (tmpSec.TimeZone != null)
                            {
                                cur.TimeZone = tmpSec.TimeZone;
                            }
                            // Every IbTws update to a known row marks it as trading, whatever its
                            // status strings say.
                            cur.IsTrade = true;

                        }

                        break;
                    }

                }
            }

            if (!isNew)
            {
                // A new IbTws row needs a positive Id and a non-empty Symbol; rows lacking either
                // are neither stored nor shown.
                if (tmpSec.Id > 0 && !string.IsNullOrEmpty(tmpSec.Symbol))
                {
                    curParamTable.Add(tmpSec);
                    AddCommonTableCurParam(tmpSec);
                }

            }
        }

        #endregion

        #region Таблица позиций по акциям

        /// <summary>
        /// Appends to the shared Positions list with no duplicate check; callers only pass rows
        /// that were new to their terminal's list.
        /// </summary>
        private void AddCommonTablePositionShare(IPositionSymbol sec)
        {
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                _allTerminals.Positions.Add(sec);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { _allTerminals.Positions.Add(sec); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Despite the name, this also handles futures: TrCon SecPosition and FortsPosition rows
        /// share the TrCon positions list, Quik share and futures rows share the Quik list, and
        /// each merge method only looks at rows of its own type.
        /// </summary>
        public void PositionSharesTable(IPositionSymbol pos, AbstractTerminal abstractTerminal)
        {
            try
            {


                if (pos is SecPosition)
                {
                    AddPositionSharesTableTrCon(_allTerminals.TrCon.GetTablePositions(), pos as SecPosition);
                }
                if (pos is PositionSharesModel)
                {
                    AddPositionSharesTableQuik(_allTerminals.Quik.GetTablePositions(), pos as PositionSharesModel);
                }
                if (pos is PositionSharesModelIbTws)
                {
                    AddPositionSharesTableIbTws(_allTerminals.IbTws.GetTablePositions(), pos as PositionSharesModelIbTws);
                }

                if (pos is FortsPosition)
                {
                    AddPositionFuturesTableTrCon(_allTerminals.TrCon.GetTablePositions(), pos as FortsPosition);
                }
                if (pos is PositionFuturesModel)
                {
                    AddPositionFuturesTableQuik(_allTerminals.Quik.GetTablePositions(), pos as PositionFuturesModel);
                }

            }
            catch (Exception ex)
            {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу позиции по акциям. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Обновим таблицу позиций в акциях
        /// </summary>
        private void AddPositionSharesTableTrCon(List<IPositionSymbol> curPositionSharesTable, SecPosition tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            foreach (var item in curPositionSharesTable)
            {
                if (item is SecPosition cur)
                {
                    // A row matches only when Symbol, ClientCode, Market and Register all agree,
                    // so the same symbol in another register or market is a separate row.
                    if (cur.Symbol == tmpSec.Symbol && cur.ClientCode == tmpSec.ClientCode && cur.Market == tmpSec.Market && cur.Register == tmpSec.Register)
                    {
                        isNew = true;

                        // Every field is overwritten with the incoming value, zeros included;
                        // there is no positive-only guard in the position merges.
                        cur.EnterBalance = tmpSec.EnterBalance;//Балансовая цена входа
                        cur.Bought = tmpSec.Bought;//куплено
                        cur.Sold = tmpSec.Sold;//продано
                        cur.Ordbuy = tmpSec.Ordbuy;//Лимитированная заявка на покупку ценных бумаг
                        cur.Ordsell = tmpSec.Ordsell;//Лимитированная заявка на продажу ценных бумаг
                        cur.Saldomin = tmpSec.Saldomin;//позиция в минимальном денежном выражении
                        cur.Balance = tmpSec.Balance;//Текущая позиция по инструменту, для Валюты - то, где деньги, которые на рынке?!
                        cur.NameSymbol = tmpSec.NameSymbol;
                        cur.Symbol = tmpSec.Symbol;
                        cur.ClientCode = tmpSec.ClientCode;
                        break;
                    }
                }
            }

            if (!isNew)
            {
                curPositionSharesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec); //добавим в общую таблицу
            }
        }

        private void AddPositionSharesTableQuik(List<IPositionSymbol> curPositionSharesTable, PositionSharesModel tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            foreach (var item in curPositionSharesTable)
            {
                if (item is PositionSharesModel cur)
                {
                    // A row matches on Symbol and ClientCode. Its fields change only when the
                    // TypeLimit is the same or the update is "T2". Otherwise the row stays as it
                    // is and the scan goes on, so another row with the same key and that TypeLimit
                    // can still be updated. The match counts as found either way, so the update is
                    // never appended. Example: stored "T0", incoming "T1" → nothing changes and
                    // nothing is added.
                    if (cur.Symbol == tmpSec.Symbol && cur.ClientCode == tmpSec.ClientCode)
                    {
                        isNew = true;

                        // A "T2" update also switches the row's TypeLimit to "T2", after which
                        // only "T2" updates pass this test for that row.
                        if (tmpSec.TypeLimit == cur.TypeLimit || tmpSec.TypeLimit == "T2")
                        {
                            cur.TypeLimit = tmpSec.TypeLimit;
                            cur.EnterBalance = tmpSec.EnterBalance;//Балансовая цена входа
                            cur.EnterLimit = tmpSec.EnterLimit;
                            cur.CurrentOst = tmpSec.CurrentOst;
                            cur.CurrentLimit = tmpSec.CurrentLimit;
                            cur.Block = tmpSec.Block;
                            cur.Full = tmpSec.Full;
                            cur.Available = tmpSec.Available;
                            cur.Balance = tmpSec.Balance;//Текущая позиция по инструменту, для Валюты - то, где деньги, которые на рынке?!
                            cur.PriceAcquisition = tmpSec.PriceAcquisition;
                            cur.Firm = tmpSec.Firm;
                            cur.NameSymbol = tmpSec.NameSymbol;
                            cur.Symbol = tmpSec.Symbol;
                            cur.Account = tmpSec.Account;
                            cur.ClientCode = tmpSec.ClientCode;
                            break;
                        }
                    }
                }
            }

            if (!isNew)
            {
                curPositionSharesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec); //добавим в общую таблицу
            }
        }

        private void AddPositionSharesTableIbTws(List<IPositionSymbol> curPositionSharesTable, PositionSharesModelIbTws tmpSec)
        {
            //начнем поиск

            bool isNew = false;
            foreach (var item in curPositionSharesTable)
            {
                if (item is PositionSharesModelIbTws cur)
                {
                    // A row matches on Symbol and ClientCode only; Avgprice, ClassCode and
                    // Currency are taken from every update.
                    if (cur.Symbol == tmpSec.Symbol && cur.ClientCode == tmpSec.ClientCode)
                    {
                        isNew = true;
                        cur.EnterBalance = tmpSec.EnterBalance;//Балансовая цена входа
                        cur.Avgprice = tmpSec.Avgprice;
                        cur.ClassCode = tmpSec.ClassCode;
                        cur.Currency = tmpSec.Currency;
                        cur.Balance = tmpSec.Balance;//Текущая позиция по инструменту, для Валюты - то, где деньги, которые на рынке?!
                        cur.NameSymbol = tmpSec.NameSymbol;
                        cur.Symbol = tmpSec.Symbol;
                        cur.Account = tmpSec.Account;
                        cur.ClientCode = tmpSec.ClientCode;
                        break;
                    }
                }
            }

            if (!isNew)
            {
                curPositionSharesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec); //добавим в общую таблицу
            }
        }


        /// <summary>
        /// Обновим таблицу позиций в фьючерах
        /// </summary>
        private void AddPositionFuturesTableTrCon(List<IPositionSymbol> curPositionFuturesTable, FortsPosition tmpSec)
        {

            //начнем поиск
            bool isNew = false;
            foreach (var item in curPositionFuturesTable)
            {
                if (item is FortsPosition cur)
                {
                    // A TrCon futures position matches on Symbol and ClientCode; long, short,
                    // active order and variation margin figures are all replaced as they come.
                    if (cur.Symbol == tmpSec.Symbol && cur.ClientCode == tmpSec.ClientCode)
                    {
                        isNew = true;
                        cur.Symbol = tmpSec.Symbol;
                        cur.ClientCode = tmpSec.ClientCode;
                        cur.EnterBalance = tmpSec.EnterBalance;
                        cur.CurrentLongPos = tmpSec.CurrentLongPos;
                        cur.CurrentShortPos = tmpSec.CurrentShortPos;
                        cur.Balance = tmpSec.Balance;
                        cur.ActiveBuy = tmpSec.ActiveBuy;
                        cur.ActiveSell = tmpSec.ActiveSell;
                        cur.VariableMarga = tmpSec.VariableMarga;

                        break;
                    }

                }
            }

            if (!isNew)
            {
                curPositionFuturesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec); //добавим в общую таблицу
            }
        }

        private void AddPositionFuturesTableQuik(List<IPositionSymbol> curPositionFuturesTable, PositionFuturesModel tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            foreach (var item in curPositionFuturesTable)
            {
                if (item is PositionFuturesModel cur)
                {
                    // A Quik futures position matches on Symbol and ClientCode; balances, planned
                    // position, variation margin, accounting price and cost are all replaced as
                    // they come.
                    if (cur.Symbol == tmpSec.Symbol && cur.ClientCode == tmpSec.ClientCode)
                    {
                        isNew = true;

                        cur.Symbol = tmpSec.Symbol;
                        cur.ClientCode = tmpSec.ClientCode;
                        cur.EnterBalance = tmpSec.EnterBalance;
                        cur.Balance = tmpSec.Balance;
                        cur.PlanEmptyPos = tmpSec.PlanEmptyPos;
                        cur.VariableMarga = tmpSec.VariableMarga;
                        cur.EffectPricePos = tmpSec.EffectPricePos;//цена учетной позиции
                        cur.CostPos = tmpSec.CostPos;
                        break;
                    }

                }
            }

            if (!isNew)
            {
                curPositionFuturesTable.Add(tmpSec);
                AddCommonTablePositionShare(tmpSec); //добавим в общую таблицу
            }
        }

        #endregion

        #region Таблица Денег по акциям

        /// <summary>
        /// The shared MoneyLimits list receives both share and futures money rows from all three
        /// terminals, appended without a duplicate check.
        /// </summary>
        private void AddCommonTableMoneyShares(IMoneyLimit money)
        {
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                _allTerminals.MoneyLimits.Add(money);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { _allTerminals.MoneyLimits.Add(money); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Таблица Денег по акциям
        /// </summary>
        public void LimitMoneySharesTable(IMoneyLimit money, AbstractTerminal abstractTerminal)
        {

            // TrCon MoneyPosition and FortsMoney rows share one TrCon money list, as do the Quik
            // and the IbTws pairs; each merge method filters its list by its own model type.
            try
            {

                if (money is MoneyPosition)
                {

                    AddLimitMoneySharesTableTrCon(_allTerminals.TrCon.GetTableMoneyLimits(), money as MoneyPosition);
                }

                if (money is LimitMoneySharesModel)
                {
                    AddLimitMoneyTableQuik(_allTerminals.Quik.GetTableMoneyLimits(), money as LimitMoneySharesModel);
                }

                if (money is LimitMoneySharesModelIbTws)
                {
                    AddLimitMoneyTableIbTws(_allTerminals.IbTws.GetTableMoneyLimits(), money as LimitMoneySharesModelIbTws);
                }
                if (money is FortsMoney)
                {

                    AddLimitMoneyFuturesTableTrCon(_allTerminals.TrCon.GetTableMoneyLimits(), money as FortsMoney);
                }
                if (money is LimitMoneyFuturesModel)
                {
                    AddLimitMoneyFuturesTableQuik(_allTerminals.Quik.GetTableMoneyLimits(), money as LimitMoneyFuturesModel);
                }
                if (money is LimitMoneyFuturesModelIbTws)
                {
                    AddLimitMoneyFuturesTableIbTws(_allTerminals.IbTws.GetTableMoneyLimits(), money as LimitMoneyFuturesModelIbTws);
                }

            }
            catch (Exception ex)
            {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу позиции по акциям. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Обновим таблицу Денег в акциях
        /// </summary>
        private void AddLimitMoneySharesTableTrCon(List<IMoneyLimit> curLimitMoneySharesTable, MoneyPosition tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            foreach (IMoneyLimit item in curLimitMoneySharesTable)
            {
                if (item is MoneyPosition cur)
                {
                    // A row matches on a non-null ClientCode and either the same Asset or an empty
                    // stored Asset. An incoming row with a null ClientCode never matches and is
                    // never added.
                    if (cur.ClientCode != null && cur.ClientCode == tmpSec.ClientCode)
                    {
                        if (cur.Asset == tmpSec.Asset || string.IsNullOrEmpty(cur.Asset))
                        {
                            bool isUpdate = false;
                            // isUpdate decides whether the incoming LimitKind may overwrite: "T0"
                            // only over "T0", "T1" over "T0" or "T1", and "T2" over anything.
                            // Example: stored "T1", incoming "T0" → isUpdate false.
                            if (tmpSec.LimitKind == "T0" && cur.LimitKind == "T0")
                            {
                                isUpdate = true;
                            }
                            if (tmpSec.LimitKind == "T1" && (cur.LimitKind == "T0" || cur.LimitKind == "T1"))
                            {
                                isUpdate = true;
                            }
                            if (tmpSec.LimitKind == "T2")
                            {
                                isUpdate = true;
                            }

                            // The match counts as found even when isUpdate is false, so such an
                            // update is neither merged nor added, and the scan continues with the
                            // later rows.
                            isNew = true;


                            // A stored row with an empty Asset takes the update whatever its
                            // LimitKind and then copies the incoming Asset, Group, Market and
                            // MarketList, so the first update that carries an Asset fills that
                            // row.
                            if (isUpdate || string.IsNullOrEmpty(cur.Asset))
                            {
                                cur.Balance = tmpSec.Balance;
                                cur.Bought = tmpSec.Bought;
                                cur.Sold = tmpSec.Sold;
                                cur.Ordbuy = tmpSec.Ordbuy;
                                cur.EnterBalance = tmpSec.EnterBalance;
                                cur.Ordbuycond = tmpSec.Ordbuycond;
                                cur.Comission = tmpSec.Comission;
                                cur.LimitKind = tmpSec.LimitKind;

                                // Rows that already had an Asset stop here and keep their Asset,
                                // Group and market fields.
                                if (!string.IsNullOrEmpty(cur.Asset))
                                {
                                    break;
                                }
                                cur.Asset = tmpSec.Asset;
                                cur.Group = tmpSec.Group;
                                cur.Market = tmpSec.Market;
                                cur.MarketList = tmpSec.MarketList;
                                break;
                            }

                        }
                    }

                    // Runs for every row in the scan, including after a non-breaking match, so all
                    // rows in the same Union get the same balances. An empty Union on the
                    // incoming row matches no row.
                    if (cur != null && !string.IsNullOrEmpty(tmpSec.Union) && tmpSec.Union == cur.Union)
                    {
                        cur.EnterBalance = tmpSec.EnterBalance;
                        cur.Balance = tmpSec.Balance;
                        cur.FreeMoney = tmpSec.FreeMoney;
                    }
                }
            }

            if (!isNew)
            {
                // A new TrCon money row needs a ClientCode; unlike the Quik money merge, rows with
                // a zero balance are stored.
                if (tmpSec.ClientCode != null)
                {
                    curLimitMoneySharesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec); //добавим в общую таблицу                               
                }
            }
        }

        private void AddLimitMoneyTableQuik(List<IMoneyLimit> curLimitMoneySharesTable, LimitMoneySharesModel tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            foreach (IMoneyLimit item in curLimitMoneySharesTable)
            {
                if (item is LimitMoneySharesModel cur)
                {
                    // A row matches on ClientCode, Firm and Currency, and then faces the same
                    // LimitKind rules as the TrCon money merge.
                    if (cur.ClientCode == tmpSec.ClientCode
                        && cur.Firm == tmpSec.Firm && cur.Currency == tmpSec.Currency
                        )
                    {
                        bool isUpdate = false;
                        if (tmpSec.LimitKind == "T0" && cur.LimitKind == "T0")
                        {
                            isUpdate = true;
                        }
                        if (tmpSec.LimitKind == "T1")
                        {
                            if (cur.LimitKind == "T0" || cur.LimitKind == "T1")
                            {
                                isUpdate = true;
                            }
                        }
                        if (tmpSec.LimitKind == "T2")
                        {
                            isUpdate = true;
                        }

                        isNew = true;
                        // A refused LimitKind ends the scan here, whereas the TrCon money merge
                        // goes on to later rows; the update is still not appended.
                        if (!isUpdate)
                        {
                            break;
                        }

                        // An accepted update overwrites every amount, zeros included, and takes
                        // the incoming LimitKind.
                        cur.FreeMoney = tmpSec.FreeMoney;
                        cur.Balance = tmpSec.Balance;//Текущая позиция по инструменту, для Валюты - то, где деньги, которые на рынке?!
                        cur.CurrentBalance = tmpSec.CurrentBalance;
                        cur.CurrentLimit = tmpSec.CurrentLimit;
                        cur.Leverage = tmpSec.Leverage;
                        cur.Locked = tmpSec.Locked;
                        cur.EnterBalance = tmpSec.EnterBalance;
                        cur.OpenLimit = tmpSec.OpenLimit;
                        cur.Total = tmpSec.Total;
                        cur.LimitKind = tmpSec.LimitKind;
                        cur.Longs = tmpSec.Longs;
                        cur.Shorts = tmpSec.Shorts;

                        // Account is filled only once: rows that already have one stop here, the
                        // others look it up in the Quik positions list.
                        if (!string.IsNullOrEmpty(cur.Account))
                        {
                            break;
                        }
                        AddAccountMoneyQuik(cur);


                        break;
                    }

                }
            }

            if (!isNew)
            {
                // A new row needs a ClientCode or an Account, and a Balance above 1e-8; an update
                // with a zero or negative balance is dropped, so such a client gets no row until a
                // positive balance arrives.
                if (!string.IsNullOrEmpty(tmpSec.ClientCode) || !string.IsNullOrEmpty(tmpSec.Account))
                {
                    if (tmpSec.Balance > 0.00000001)
                    {
                        curLimitMoneySharesTable.Add(tmpSec);
                        AddCommonTableMoneyShares(tmpSec); //добавим в общую таблицу    
                        // The Account lookup runs after the row is already in both lists and fills
                        // it in place. If the positions for this client have not arrived yet it
                        // finds nothing, and the next accepted update tries again through the
                        // merge branch.
                        if (string.IsNullOrEmpty(tmpSec.Account))
                        {
                            AddAccountMoneyQuik(tmpSec);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Takes the Account of the first Quik share position with the same ClientCode and Firm;
        /// with no such position the Account of lim is left as it was.
        /// </summary>
        private void AddAccountMoneyQuik(LimitMoneySharesModel lim)
        {
            foreach (IPositionSymbol pos in _allTerminals.Quik.GetTablePositions())
            {
                if (pos is PositionSharesModel issPo)
                {
                    if (issPo.ClientCode == lim.ClientCode && lim.Firm == issPo.Firm)
                    {
                        lim.Account = issPo.Account;
                        return;
                    }
                }
            }
        }

        private void AddLimitMoneyFuturesTableTrCon(List<IMoneyLimit> curLimitMoneyFuturesTable, FortsMoney tmpSec)
        {
            //начнем поиск
            bool isNew = false;
            // TypeLimit is upper-cased on the incoming object before matching. Stored rows are
            // earlier incoming objects treated the same way, so TypeLimit values differing only in
            // case end up matching.
            if (!string.IsNullOrEmpty(tmpSec.TypeLimit))
            {
                tmpSec.TypeLimit = tmpSec.TypeLimit.ToUpper();
            }

            foreach (IMoneyLimit item in curLimitMoneyFuturesTable)
            {
                if (item is FortsMoney cur)
                {
                    // A row matches on Account and TypeLimit. EnterBalance and Balance change only
                    // above 1e-8, while FreeMoney is always copied, zero included.
                    if (cur.Account == tmpSec.Account && cur.TypeLimit == tmpSec.TypeLimit)
                    {
                        isNew = true;
                        if (tmpSec.EnterBalance > 0.00000001)
                        {
                            cur.EnterBalance = tmpSec.EnterBalance;
                        }
                        if (tmpSec.Balance > 0.00000001)
                        {
                            cur.Balance = tmpSec.Balance;
                        }
                        cur.FreeMoney = tmpSec.FreeMoney;
                        break;
                    }

                    // Rows scanned before a match, or all rows when none matches, that share a
                    // non-empty Union get the incoming balances and FreeMoney; the break above
                    // keeps the matching row and those after it from reaching this step.
                    if (!string.IsNullOrEmpty(tmpSec.Union) && cur.Union == tmpSec.Union)
                    {
                        cur.EnterBalance = tmpSec.EnterBalance;
                        cur.Balance = tmpSec.Balance;
                        cur.FreeMoney = tmpSec.FreeMoney;
                    }

                }
            }

            if (!isNew)
            {
                // A new TrCon futures money row needs an Account.
                if (!string.IsNullOrEmpty(tmpSec.Account))
                {
                    curLimitMoneyFuturesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec); //добавим в общую таблицу                               
                }

            }
        }

        private void AddLimitMoneyFuturesTableQuik(List<IMoneyLimit> curLimitMoneyFuturesTable, LimitMoneyFuturesModel tmpSec)
        {
            //начнем поиск
            bool isNew = false;


            foreach (IMoneyLimit item in curLimitMoneyFuturesTable)
            {

                if (item is LimitMoneyFuturesModel cur)
                {

                    // A Cfg.Ebs update never takes this branch; all other updates match on Account
                    // and TypeLimit. EnterBalance and FreeMoney need > 0 and Balance > 1e-9, while
                    // fees, option bonus, the free-margin figures, Dohod and variation margin are
                    // copied as they come.
                    if (cur.Account == tmpSec.Account && cur.TypeLimit == tmpSec.TypeLimit && tmpSec.TypeLimit != Cfg.Ebs)
                    {
                        isNew = true;
                        cur.ExchangeFee = tmpSec.ExchangeFee;
                        cur.BonusByOption = tmpSec.BonusByOption;
                        cur.CountGo = tmpSec.CountGo;
                        cur.CurrentEmptyOpen = tmpSec.CurrentEmptyOpen;
                        cur.CurrentEmptyOrder = tmpSec.CurrentEmptyOrder;
                        cur.CurrentEmptyPosition = tmpSec.CurrentEmptyPosition;
                        cur.Dohod = tmpSec.Dohod;
                        cur.LiquidityCoeff = tmpSec.LiquidityCoeff;
                        if (tmpSec.EnterBalance > 0)
                        {
                            cur.EnterBalance = tmpSec.EnterBalance;
                        }

                        if (tmpSec.Balance > 0.000000001)
                        {
                            cur.Balance = tmpSec.Balance;
                        }



                        if (tmpSec.FreeMoney > 0)
                        {
                            cur.FreeMoney = tmpSec.FreeMoney;
                        }
                        cur.VariableMarga = tmpSec.VariableMarga;
                        break;
                    }

                    // A Cfg.Ebs update is folded into every Cfg.Money row with the same Account,
                    // copying FreeMoney and EnterBalance without a guard; there is no break, so
                    // the scan goes on after each such row.
                    if (cur.Account == tmpSec.Account && cur.TypeLimit == Cfg.Money && tmpSec.TypeLimit == Cfg.Ebs)
                    {
                        isNew = true;
                        cur.FreeMoney = tmpSec.FreeMoney;
                        cur.EnterBalance = tmpSec.EnterBalance;
                    }

                }
            }

            if (!isNew)
            {
                if (!string.IsNullOrEmpty(tmpSec.ClientCode) || !string.IsNullOrEmpty(tmpSec.Account))
                {

                    // A Cfg.Ebs update that found no Cfg.Money row is stored as a Cfg.Money row,
                    // so the next Cfg.Ebs update for that Account merges into it through the
                    // branch above. Its ClientCode is replaced by Account whenever Account is set.
                    if (tmpSec.TypeLimit == Cfg.Ebs)
                    {
                        tmpSec.TypeLimit = Cfg.Money;
                    }
                    if (!string.IsNullOrEmpty(tmpSec.Account))
                    {
                        tmpSec.ClientCode = tmpSec.Account;
                    }

                    curLimitMoneyFuturesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec); //добавим в общую таблицу  
                }
            }
        }

        /// <summary>
        /// Фьючерсы на деньги
        /// </summary>
        private void AddLimitMoneyFuturesTableIbTws(List<IMoneyLimit> curLimitMoneyFuturesTable, LimitMoneyFuturesModelIbTws tmpSec)
        {
            //начнем поиск

            bool isNew = false;


            foreach (IMoneyLimit item in curLimitMoneyFuturesTable)
            {

                if (item is LimitMoneyFuturesModelIbTws cur)
                {
                    // A row matches on Account and Currency. Position and limit figures and the
                    // balances change only when strictly positive, while fees, open and order
                    // amounts, Dohod and variation margin are copied as they come.
                    if (cur.Account == tmpSec.Account && cur.Currency == tmpSec.Currency)
                    {
                        isNew = true;
                        cur.ExchangeFee = tmpSec.ExchangeFee;
                        cur.CurrentEmptyOpen = tmpSec.CurrentEmptyOpen;
                        cur.CurrentEmptyOrder = tmpSec.CurrentEmptyOrder;
                        if (tmpSec.CurrentEmptyPosition > double.Epsilon)
                        {
                            cur.CurrentEmptyPosition = tmpSec.CurrentEmptyPosition;
                        }
                        cur.Dohod = tmpSec.Dohod;
                        if (tmpSec.LastLimitOpenPosition > double.Epsilon)
                        {
                            cur.LastLimitOpenPosition = tmpSec.LastLimitOpenPosition;
                        }
                        if (tmpSec.LimitOpenPosition > double.Epsilon)
                        {
                            cur.LimitOpenPosition = tmpSec.LimitOpenPosition;
                        }
                        if (tmpSec.PlanEmptyPosition > double.Epsilon)
                        {
                            cur.PlanEmptyPosition = tmpSec.PlanEmptyPosition;
                        }

                        cur.VariableMarga = tmpSec.VariableMarga;
                        cur.Currency = tmpSec.Currency;
                        if (tmpSec.Balance > double.Epsilon)
                        {
                            cur.Balance = tmpSec.Balance;
                        }
                        if (tmpSec.EnterBalance > double.Epsilon)
                        {
                            cur.EnterBalance = tmpSec.EnterBalance;
                        }
                        break;
                    }
                }
            }

            if (!isNew)
            {

                // A new row needs both Currency and ClientCode, while matching uses Account and
                // Currency.
                if (!string.IsNullOrEmpty(tmpSec.Currency) && !string.IsNullOrEmpty(tmpSec.ClientCode))
                {
                    curLimitMoneyFuturesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec); //добавим в общую таблицу  
                }

            }
        }

        /// <summary>
        /// Фьючерсы на деньги
        /// </summary>
        private void AddLimitMoneyTableIbTws(List<IMoneyLimit> curLimitMoneySharesTable, LimitMoneySharesModelIbTws tmpSec)
        {
            //начнем поиск

            bool isNew = false;

            foreach (IMoneyLimit item in curLimitMoneySharesTable)
            {
                if (item is LimitMoneySharesModelIbTws cur)
                {
                    // A row matches on ClientCode and Currency; only the three balance fields are
                    // merged, each only when strictly positive, so the other fields keep the
                    // values of the first row.
                    if (cur.ClientCode == tmpSec.ClientCode && cur.Currency == tmpSec.Currency)
                    {
                        isNew = true;
                        if (tmpSec.Balance > double.Epsilon)
                        {
                            cur.Balance = tmpSec.Balance;
                        }
                        if (tmpSec.CurrentBalance > double.Epsilon)
                        {
                            cur.CurrentBalance = tmpSec.CurrentBalance;
                        }
                        if (tmpSec.EnterBalance > double.Epsilon)
                        {
                            cur.EnterBalance = tmpSec.EnterBalance;
                        }
                        break;
                    }
                }
            }

            if (!isNew)
            {

                if (!string.IsNullOrEmpty(tmpSec.ClientCode) && !string.IsNullOrEmpty(tmpSec.Currency))
                {
                    curLimitMoneySharesTable.Add(tmpSec);
                    AddCommonTableMoneyShares(tmpSec); //добавим в общую таблицу  
                }

            }
        }

        #endregion

        #region Таблица Сделок

        /// <summary>
        /// Таблица Сделок
        /// </summary>
        public void DealsTable(List<IDeals> deals)
        {
            // Bulk path: the whole list is appended to the shared DealList on the dispatcher
            // thread, without a duplicate check and without touching any per-terminal list.
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                AddDealList(deals);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { AddDealList(deals); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        private void AddDealList(List<IDeals> deals)
        {
            //начнем поиск
            for (int i = 0; i < deals.Count; i++)
            {
                _allTerminals.DealList.Add(deals[i]);
            }
        }

        /// <summary>
        /// Always appends to the end of DealList, even when the per-terminal insert placed the deal
        /// between older and newer ones.
        /// </summary>
        private void AddCommonTableDeals(IDeals deal)
        {
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                _allTerminals.DealList.Add(deal);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { _allTerminals.DealList.Add(deal); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Таблица Сделок
        /// </summary>
        public void DealsTable(IDeals deal, AbstractTerminal abstractTerminal)
        {
            // Only Quik and IbTws deals are dispatched from here; a deal of any other type leaves
            // every list unchanged.
            try
            {


                if (deal is DealModel)
                {
                    AddDealsTableQuik(_allTerminals.Quik.GetTableDeals(), deal as DealModel);

                }
                if (deal is DealModelIbTws)
                {
                    AddDealsTableIbTws(_allTerminals.IbTws.GetTableDeals(), deal as DealModelIbTws);
                }

            }
            catch (Exception ex)
            {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу сделок. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Таблица Сделок
        /// </summary>
        private void AddDealsTableTrCon(List<IDeals> curDealsTable, DealTrCon tmpDeal)
        {
            // Appends to both the given list and the shared DealList without a duplicate check.
            curDealsTable.Add(tmpDeal);
            AddCommonTableDeals(tmpDeal); //добавим в общую таблицу
        }

        private void AddDealsTableQuik(List<IDeals> curDealsTable, DealModel tmpDeal)
        {
            // Keeps the Quik deals list ordered by DateTrade within each Account and ClientCode.
            // The backward scan stops at a duplicate or at the first older deal of the same
            // Account and ClientCode, and the new deal is inserted right after that one; with no
            // such deal inDex stays 0 and the deal goes to the front.
            bool isNew = true;
            int inDex = 0;
            if (curDealsTable.Count > 0)
            {

                for (int i = curDealsTable.Count - 1; i >= 0; i--)
                {
                    // Every row of the Quik deals list is cast to DealModel; a row of another type
                    // raises InvalidCastException, which DealsTable catches and logs.
                    DealModel cur = (DealModel)curDealsTable[i];
                    // A duplicate needs the same TradeId and Operation, with a TradeId that is
                    // neither blank nor "0"; deals without a real id are therefore always
                    // inserted. Because the scan stops at the first older deal, only deals from
                    // that point on are checked for duplicates.
                    if (cur.TradeId == tmpDeal.TradeId && tmpDeal.TradeId != "0" && !string.IsNullOrWhiteSpace(tmpDeal.TradeId) && cur.Operation == tmpDeal.Operation)
                    {
                        isNew = false;
                        break;
                    }
                    // Example: rows at 10:00 and 10:05 for the same Account and ClientCode, new
                    // deal at 10:03. Index 1 (10:05) is not older, index 0 is, so inDex = 1 and
                    // the new deal lands between them.
                    if (curDealsTable[i].DateTrade < tmpDeal.DateTrade && curDealsTable[i].Account == tmpDeal.Account && curDealsTable[i].ClientCode == tmpDeal.ClientCode)
                    {
                        inDex = i + 1;
                        break;
                    }
                }

            }
            if (isNew)
            {
                curDealsTable.Insert(inDex, tmpDeal);

                // The same stop rule guards the shared DealList, considering only rows of the same
                // ClassCode; this TradeId test does not look at Operation or at blank and "0" ids.
                bool isUpdate = true;
                for (int i = _allTerminals.DealList.Count - 1; i >= 0; i--)
                {
                    if (_allTerminals.DealList[i].ClassCode == tmpDeal.ClassCode)
                    {
                        if (_allTerminals.DealList[i].TradeId == tmpDeal.TradeId)
                        {
                            isUpdate = false;
                            break;
                        }

                        if (_allTerminals.DealList[i].DateTrade < tmpDeal.DateTrade && _allTerminals.DealList[i].Account == tmpDeal.Account && _allTerminals.DealList[i].ClientCode == tmpDeal.ClientCode)
                        {
                            break;
                        }
                    }
                }

                if (isUpdate)
                {
                    AddCommonTableDeals(tmpDeal); //добавим в общую таблицу
                }
            }
        }

        /// <summary>
        /// Таблица Сделок
        /// </summary>
        private void AddDealsTableIbTws(List<IDeals> curDealsTable, DealModelIbTws tmpDeal)
        {
            // IbTws deals are appended in arrival order; an update repeating a known TradeId and
            // Operation only refreshes Quantity on the stored deal. Every row is cast to
            // DealModelIbTws, as in the Quik merge.
            bool isNew = true;

            if (curDealsTable.Count > 0)
            {

                for (int i = curDealsTable.Count - 1; i >= 0; i--)
                {
                    DealModelIbTws cur = (DealModelIbTws)curDealsTable[i];
                    if (cur.TradeId == tmpDeal.TradeId && tmpDeal.TradeId != "0" && !string.IsNullOrWhiteSpace(tmpDeal.TradeId) && cur.Operation == tmpDeal.Operation)
                    {
                        isNew = false;
                        cur.Quantity = tmpDeal.Quantity;
                        break;
                    }
                }

            }
            if (isNew)
            {
                curDealsTable.Add(tmpDeal);
                AddCommonTableDeals(tmpDeal); //добавим в общую таблицу
            }
        }

        #endregion

        #region Таблица Заявок

        /// <summary>
        /// Таблица Заявок
        /// </summary>
        public void OrdersTable(List<IOrders> orders)
        {
            // Bulk path like DealsTable: all orders are appended to the shared OrdersList on the
            // dispatcher thread, with no duplicate check and no per-terminal list.
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                AddOrdersList(orders);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { AddOrdersList(orders); }), System.Windows.Threading.DispatcherPriority.Normal);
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
        /// Appends to the end of the shared OrdersList whatever position the order took in its
        /// terminal's list.
        /// </summary>
        private void AddCommonTableOrders(IOrders order)
        {
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                _allTerminals.OrdersList.Add(order);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { _allTerminals.OrdersList.Add(order); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Таблица Заявок
        /// </summary>
        public void OrdersTable(IOrders order, AbstractTerminal abstractTerminal)
        {

            // Only Quik and IbTws orders are dispatched from here; other order types leave the
            // lists unchanged.
            try
            {
                if (order is OrderModel)
                {
                    AddOrdersTableQuik(_allTerminals.Quik.GetTableOrders(), order as OrderModel);

                }
                if (order is OrderModelIbTws)
                {
                    AddOrdersTableIbTws(_allTerminals.IbTws.GetTableOrders(), order as OrderModelIbTws);
                }
            }
            catch (Exception ex)
            {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу заявок. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Таблица Заявок
        /// </summary>
        private void AddOrdersTableTrCon(List<IOrders> orderList, OrderTrCon tmpOrder)
        {
            bool isNew = true;
            if (orderList.Count > 0)
            {
                for (int i = orderList.Count - 1; i >= 0; i--)
                {
                    OrderTrCon cur = (OrderTrCon)orderList[i];


                    // The scan has no break: every row whose UserId equals the incoming one, or
                    // whose OrderId equals a non-blank incoming OrderId, is updated. Every row is
                    // cast to OrderTrCon, so a row of another type throws.
                    if (cur.UserId == tmpOrder.UserId || cur.OrderId == tmpOrder.OrderId && !string.IsNullOrWhiteSpace(tmpOrder.OrderId))
                    {
                        if (!string.IsNullOrWhiteSpace(tmpOrder.OrderId))
                        {
                            cur.OrderId = tmpOrder.OrderId;
                        }

                        // Status changes only to a defined value, and Accepttime only moves
                        // forward or stays, so an older update cannot roll either back.
                        if (tmpOrder.Status != cur.Status && tmpOrder.Status != EnumOrderStatus.NotDefind)
                        {
                            cur.Status = tmpOrder.Status;
                        }

                        if (tmpOrder.Accepttime >= cur.Accepttime)
                        {
                            cur.Accepttime = tmpOrder.Accepttime;
                        }

                        // QuantityRemaining is replaced whenever it differs from the stored value
                        // by more than MyEpsilon, in either direction.
                        if (Math.Abs(tmpOrder.QuantityRemaining - cur.QuantityRemaining) > CfgBelbeNor.MyEpsilon)
                        {
                            cur.QuantityRemaining = tmpOrder.QuantityRemaining;
                        }

                        if (!string.IsNullOrEmpty(tmpOrder.Result))
                        {
                            cur.Result = tmpOrder.Result;
                        }
                        isNew = false;
                    }
                }
            }
            if (isNew)
            {
                tmpOrder.Status = tmpOrder.Status;
                orderList.Add(tmpOrder);
                AddCommonTableOrders(tmpOrder); //добавим в общую таблицу
            }
        }

        private void AddOrdersTableQuik(List<IOrders> curOrdersTable, OrderModel tmpOrder)
        {
            //начнем поиск
            bool isNew = false;
            int inDex = 0;
            for (int i = curOrdersTable.Count - 1; i >= 0; i--)
            {
                // Same ordering scheme as AddDealsTableQuik, keyed on Time instead of DateTrade.
                // An order matching OrderId, Symbol and ClientCode is overwritten field by field;
                // otherwise the new order is inserted after the latest older order of its Account
                // and ClientCode, or at the front.
                if (curOrdersTable[i] is OrderModel cur && cur.OrderId == tmpOrder.OrderId && cur.Symbol == tmpOrder.Symbol && cur.ClientCode == tmpOrder.ClientCode)
                {
                    isNew = true;
                    cur.Symbol = tmpOrder.Symbol;
                    cur.ClientCode = tmpOrder.ClientCode;
                    cur.OrderId = tmpOrder.OrderId;
                    cur.QuantityRemaining = tmpOrder.QuantityRemaining;
                    cur.Status = tmpOrder.Status;
                    cur.Time = tmpOrder.Time;
                    cur.Operation = tmpOrder.Operation;
                    cur.Account = tmpOrder.Account;
                    cur.Price = tmpOrder.Price;
                    cur.Quantity = tmpOrder.Quantity;
                    cur.UserId = tmpOrder.UserId;
                    // Comment is the only field guarded here: an empty incoming comment keeps the
                    // stored one.
                    if (!string.IsNullOrEmpty(tmpOrder.Comment))
                    {
                        cur.Comment = tmpOrder.Comment;
                    }
                    break;
                }
                if (curOrdersTable[i].Time < tmpOrder.Time && curOrdersTable[i].Account == tmpOrder.Account && curOrdersTable[i].ClientCode == tmpOrder.ClientCode)
                {
                    inDex = i + 1;
                    break;
                }
            }
            if (!isNew)
            {
                curOrdersTable.Insert(inDex, tmpOrder);

                // The shared OrdersList is checked for an order of the same ClassCode with the
                // same OrderId, stopping at the first older order of the same Account and
                // ClientCode; only when none is found is the order added there.
                bool isUpdate = true;
                for (int i = _allTerminals.OrdersList.Count - 1; i >= 0; i--)
                {

                    if (_allTerminals.OrdersList[i].ClassCode == tmpOrder.ClassCode)
                    {
                        if (_allTerminals.OrdersList[i].OrderId == tmpOrder.OrderId)
                        {
                            isUpdate = false;
                            break;
                        }
                        if (_allTerminals.OrdersList[i].Time < tmpOrder.Time && _allTerminals.OrdersList[i].Account == tmpOrder.Account && _allTerminals.OrdersList[i].ClientCode == tmpOrder.ClientCode)
                        {
                            break;
                        }
                    }
                }

                if (isUpdate)
                {
                    AddCommonTableOrders(tmpOrder); //добавим в общую таблицу
                }
            }
        }

        private void AddOrdersTableIbTws(List<IOrders> orderList, OrderModelIbTws tmpOrder)
        {

            bool isNew = true;
            if (orderList.Count > 0)
            {
                for (int i = orderList.Count - 1; i >= 0; i--)
                {
                    OrderModelIbTws cur = (OrderModelIbTws)orderList[i];

                    // A row matches on equal UserId when the incoming UserId converts to a
                    // positive integer, or on equal non-blank OrderId. There is no break, so every
                    // matching row is updated.
                    if ((cur.UserId == tmpOrder.UserId && Convert.ToInt32(tmpOrder.UserId) > 0) || (cur.OrderId == tmpOrder.OrderId && !string.IsNullOrWhiteSpace(tmpOrder.OrderId)))
                    {
                        if (!string.IsNullOrWhiteSpace(tmpOrder.OrderId))
                        {
                            cur.OrderId = tmpOrder.OrderId;
                        }
                        if (tmpOrder.Status != cur.Status && tmpOrder.Status != EnumOrderStatus.NotDefind)
                        {
                            cur.Status = tmpOrder.Status;
                        }

                        if (Math.Abs(tmpOrder.QuantityRemaining - cur.QuantityRemaining) > CfgBelbeNor.MyEpsilon)
                        {
                            cur.QuantityRemaining = tmpOrder.QuantityRemaining;
                        }
                        // Quantity changes only to a positive value and Price only to a value
                        // above 0.0001, so an update that omits them keeps the stored figures.
                        if (Math.Abs(tmpOrder.Quantity - cur.Quantity) > CfgBelbeNor.MyEpsilon)
                        {
                            if (tmpOrder.Quantity > 0)
                            {
                                cur.Quantity = tmpOrder.Quantity;
                            }
                        }
                        if (Math.Abs(tmpOrder.Price - cur.Price) > double.Epsilon)
                        {
                            if (tmpOrder.Price > 0.0001)
                            {
                                cur.Price = tmpOrder.Price;
                            }
                        }
                        isNew = false;
                    }
                }

            }
            if (isNew)
            {
                // A new IbTws order needs a Symbol and gets the local DateTime.UtcNow as its Time,
                // replacing any incoming value.
                if (!string.IsNullOrEmpty(tmpOrder.Symbol))
                {
                    tmpOrder.Time = DateTime.UtcNow;
                    orderList.Add(tmpOrder);
                    AddCommonTableOrders(tmpOrder); //добавим в общую таблицу
                }

            }
        }

        #endregion

        #region Таблица Стоп заявок

        /// <summary>
        /// Таблица Стоп заявок
        /// </summary>
        public void StopsTable(List<IStop> stops)
        {
            // Bulk path: all stop orders are appended to the shared StopOrderList on the
            // dispatcher thread, with no duplicate check.
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                AddStopsList(stops);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { AddStopsList(stops); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        private void AddStopsList(List<IStop> stops)
        {
            for (int i = 0; i < stops.Count; i++)
            {

                _allTerminals.StopOrderList.Add(stops[i]);
            }
        }

        private void AddCommonTableStopOrders(IStop stopOrder)
        {
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                _allTerminals.StopOrderList.Add(stopOrder);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { _allTerminals.StopOrderList.Add(stopOrder); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Таблица Стоп заявок
        /// </summary>
        public void StopOrdersTable(IStop stopOrder, AbstractTerminal abstractTerminal)
        {
            // Dispatches Quik, TrCon and IbTws stop orders; unlike orders and deals, TrCon stop
            // orders are merged here too.
            try
            {



                if (stopOrder is StopOrderModel)
                {
                    AddStopOrdersTableQuik(_allTerminals.Quik.GetTableStopOrders(), stopOrder as StopOrderModel);
                }
                if (stopOrder is StopOrderTrConModel)
                {
                    AddStopOrdersTableTrCon(_allTerminals.TrCon.GetTableStopOrders(), stopOrder as StopOrderTrConModel);
                }
                if (stopOrder is StopOrderModelIbTws)
                {
                    AddStopOrdersTableIbTws(_allTerminals.IbTws.GetTableStopOrders(), stopOrder as StopOrderModelIbTws);
                }
            }
            catch (Exception ex)
            {
                _allTerminals.Raise_OnSomething("Ошибка добавления данных в таблицу стоп-заявок. " + ex.Message, false);
            }
        }

        /// <summary>
        /// Таблица Стоп заявок
        /// </summary>
        private void AddStopOrdersTableTrCon(List<IStop> curStopOrdersTable, StopOrderTrConModel tmpStopOrder)
        {
            //начнем поиск
            bool isNew = false;
            for (int i = curStopOrdersTable.Count - 1; i >= 0; i--)
            {

                if (curStopOrdersTable[i] is StopOrderTrConModel cur)
                {
                    // A row matches on an equal non-blank Number together with Symbol and
                    // ClientCode, or on an incoming Id that converts to a positive integer and
                    // equals the stored Id. The scan runs from the end and only the first match is
                    // updated.
                    if ((!string.IsNullOrWhiteSpace(cur.Number) && cur.Number == tmpStopOrder.Number && cur.Symbol == tmpStopOrder.Symbol && cur.ClientCode == tmpStopOrder.ClientCode)
                        ||
                        (Convert.ToInt32(tmpStopOrder.Id) > 0 && cur.Id == tmpStopOrder.Id))
                    {
                        isNew = true;
                        if (!string.IsNullOrWhiteSpace(tmpStopOrder.NumberOrder))
                        {
                            cur.NumberOrder = tmpStopOrder.NumberOrder;
                        }
                        if (tmpStopOrder.Canceller != cur.Canceller && !string.IsNullOrEmpty(tmpStopOrder.Canceller))
                        {
                            cur.Canceller = tmpStopOrder.Canceller;
                        }
                        // Accepttime only moves forward or stays, as in the TrCon order merge.
                        if (tmpStopOrder.Accepttime >= cur.Accepttime)
                        {
                            cur.Accepttime = tmpStopOrder.Accepttime;
                        }

                        if (!string.IsNullOrWhiteSpace(tmpStopOrder.Number))
                        {
                            cur.Number = tmpStopOrder.Number;
                        }
                        // TpActivationPrice and TpExtremum are taken whenever non-zero, negatives
                        // included; Linkedorderno when non-zero; Status and Result only when
                        // defined.
                        if (Math.Abs(tmpStopOrder.TpActivationPrice) > double.Epsilon)
                        {
                            cur.TpActivationPrice = tmpStopOrder.TpActivationPrice;
                        }
                        if (tmpStopOrder.Linkedorderno != 0)
                        {
                            cur.Linkedorderno = tmpStopOrder.Linkedorderno;
                        }

                        if (tmpStopOrder.Status != EnumOrderStatus.NotDefind)
                        {
                            cur.Status = tmpStopOrder.Status;
                        }
                        if (tmpStopOrder.Result != EnumOrderStatus.NotDefind)
                        {
                            cur.Result = tmpStopOrder.Result;
                        }
                        if (Math.Abs(tmpStopOrder.TpExtremum) > double.Epsilon)
                        {
                            cur.TpExtremum = tmpStopOrder.TpExtremum;
                        }
                        break;
                    }

                }
            }

            if (!isNew)
            {
                // Unmatched TrCon stop orders are appended to the end of both lists.
                curStopOrdersTable.Add(tmpStopOrder);
                AddCommonTableStopOrders(tmpStopOrder); //добавим в общую таблицу
            }
        }

        private void AddStopOrdersTableQuik(List<IStop> curStopOrdersTable, StopOrderModel tmpStopOrder)
        {
            //начнем поиск
            bool isNew = false;
            int inDex = 0;
            for (int i = curStopOrdersTable.Count - 1; i >= 0; i--)
            {

                // Matches on Number, Symbol and ClientCode and overwrites every field. The
                // insertion point is after the first row older than the update, whatever its
                // Account, unlike orders and deals.
                if (curStopOrdersTable[i] is StopOrderModel cur && cur.Number == tmpStopOrder.Number && cur.Symbol == tmpStopOrder.Symbol && cur.ClientCode == tmpStopOrder.ClientCode)
                {
                    isNew = true;
                    cur.Symbol = tmpStopOrder.Symbol;
                    cur.ClientCode = tmpStopOrder.ClientCode;
                    cur.Number = tmpStopOrder.Number;
                    cur.Balance = tmpStopOrder.Balance;
                    cur.Status = tmpStopOrder.Status;
                    cur.Time = tmpStopOrder.Time;
                    cur.Operation = tmpStopOrder.Operation;
                    cur.Account = tmpStopOrder.Account;
                    cur.Price = tmpStopOrder.Price;
                    cur.Quantity = tmpStopOrder.Quantity;
                    cur.Comment = tmpStopOrder.Comment;
                    cur.TypeStop = tmpStopOrder.TypeStop;
                    // When the incoming TpActivationPrice is not above MyEpsilon, both prices are
                    // copied as they come; otherwise they are crossed. Example: incoming StopPrice
                    // 100 and TpActivationPrice 105 give stored StopPrice 105 and
                    // TpActivationPrice 100.
                    if (tmpStopOrder.TpActivationPrice < CfgBelbeNor.MyEpsilon)
                    {
                        cur.StopPrice = tmpStopOrder.StopPrice;
                        cur.TpActivationPrice = tmpStopOrder.TpActivationPrice;
                    }
                    else
                    {
                        //В квике названия перепутаны
                        cur.StopPrice = tmpStopOrder.TpActivationPrice;
                        cur.TpActivationPrice = tmpStopOrder.StopPrice;
                    }

                    cur.FilledQuantity = tmpStopOrder.FilledQuantity;
                    cur.NumberOrder = tmpStopOrder.NumberOrder;
                    cur.Result = tmpStopOrder.Result;
                    cur.Id = tmpStopOrder.Id;
                    break;
                }
                if (curStopOrdersTable[i].Time < tmpStopOrder.Time)
                {
                    inDex = i + 1;
                    break;
                }
            }
            if (!isNew)
            {
                //В квике названия перепутаны
                if (tmpStopOrder.TpActivationPrice > CfgBelbeNor.MyEpsilon)
                {
                    // The swap happens on the incoming object before it is stored, so the row in
                    // both lists already holds the crossed prices.
                    double price = tmpStopOrder.StopPrice;
                    tmpStopOrder.StopPrice = tmpStopOrder.TpActivationPrice;
                    tmpStopOrder.TpActivationPrice = price;
                }

                curStopOrdersTable.Insert(inDex, tmpStopOrder);

                // The shared StopOrderList is checked for the same ClassCode and Number, stopping
                // at the first older row of that ClassCode; only when none is found is the stop
                // order added there.
                bool isUpdate = true;
                for (int i = _allTerminals.StopOrderList.Count - 1; i >= 0; i--)
                {
                    if (_allTerminals.StopOrderList[i].ClassCode == tmpStopOrder.ClassCode)
                    {
                        if (_allTerminals.StopOrderList[i].Number == tmpStopOrder.Number)
                        {
                            isUpdate = false;
                            break;
                        }
                        if (_allTerminals.StopOrderList[i].Time < tmpStopOrder.Time)
                        {
                            break;
                        }
                    }
                }

                if (isUpdate)
                {
                    AddCommonTableStopOrders(tmpStopOrder); //добавим в общую таблицу
                }

            }
        }

        private void AddStopOrdersTableIbTws(List<IStop> curStopOrdersTable, StopOrderModelIbTws tmpStopOrder)
        {
            //начнем поиск
            bool isNew = false;
            for (int i = curStopOrdersTable.Count - 1; i >= 0; i--)
            {
                if (curStopOrdersTable[i] is StopOrderModelIbTws cur)
                {
                    // Matches on Number alone and refreshes only Status, Result and NumberOrder;
                    // prices and quantities keep the values of the first row.
                    if (cur.Number == tmpStopOrder.Number)
                    {
                        isNew = true;
                        cur.Status = tmpStopOrder.Status;

                        cur.Result = tmpStopOrder.Result;
                        cur.NumberOrder = tmpStopOrder.NumberOrder;
                        break;

                    }
                }
            }

            if (!isNew)
            {
                // New IbTws stop orders get the local DateTime.UtcNow as their Time, replacing any
                // incoming value.
                tmpStopOrder.Time = DateTime.UtcNow;
                curStopOrdersTable.Add(tmpStopOrder);
                AddCommonTableStopOrders(tmpStopOrder); //добавим в общую таблицу
            }
        }

        #endregion

        #region Таблица Стакана

        /// <summary>
        /// Таблица Стакана
        /// </summary>
        public void AddGlass(Glass glass)
        {
            // The glass is registered in storage at once on the calling thread, while its full
            // ladder is built on the dispatcher, so for a short time it can be in storage with an
            // empty QuotationsFull.
            storage.Glasses.Add(glass);
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                CreteFullGlass(glass);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { CreteFullGlass(glass); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Builds QuotationsFull as one ladder of Deep*2 slots: sell levels in the top half in
        /// reverse order, buy levels in the bottom half in order. Example: Deep 3 → sell[0] at
        /// index 2, sell[2] at 0, buy[0] at 3, buy[2] at 5. QuotationsBuy and QuotationsSell must
        /// each hold at least Deep entries, or the indexer throws.
        /// </summary>
        private void CreteFullGlass(Glass glass)
        {
            // Blank placeholders come first because the indexer below can only replace slots that
            // already exist.
            for (int i = 0; i < glass.Deep * 2; i++)
            {
                glass.QuotationsFull.Add(new GlassQuotation());
            }

            for (int i = 0; i < glass.Deep; i++)
            {
                //покупка
                glass.QuotationsFull[glass.Deep + i] = glass.QuotationsBuy[i];
                //Продажа
                glass.QuotationsFull[glass.Deep - 1 - i] = glass.QuotationsSell[i];
            }
        }

        /// <summary>
        /// Таблица Стакана
        /// Стакан котировок
        /// </summary>
        public void SetGlassQuote(Glass glass)
        {
        }

        /// <summary>
        /// With create set, only fills updateGlass.QuotationsFull with deep*2 blank slots.
        /// Otherwise it resizes glass.QuotationsFull from glass.Deep to deep, adding or removing
        /// one slot at each end per level so the sell/buy boundary stays in the middle. Example:
        /// Deep 5, deep 3 → two removals from each end, 10 slots become 6. An exception while
        /// resizing is swallowed and the quotes are still copied.
        /// </summary>
        private void CreateObsColGlass(Glass glass, Glass updateGlass, int deep, bool create)
        {
            try
            {
                if (create)
                {
                    for (int i = 0; i < deep * 2; i++)
                    {
                        updateGlass.QuotationsFull.Add(new GlassQuotation());
                    }
                }
                else
                {
                    int from = glass.Deep;
                    if (from < deep)
                    {
                        for (int i = 0; i < (deep - from); i++)
                        {
                            glass.QuotationsFull.Insert(0, new GlassQuotation());
                            glass.QuotationsFull.Add(new GlassQuotation());
                        }

                    }

                    if (from > deep)
                    {
                        for (int i = 0; i < (from - deep); i++)
                        {
                            glass.QuotationsFull.RemoveAt(0);
                            glass.QuotationsFull.RemoveAt(glass.QuotationsFull.Count - 1);
                        }

                    }

                    // Deep is taken from updateGlass, so SetQuotation's size check compares
                    // against the new depth.
                    glass.Deep = updateGlass.Deep;
                }
            }
            catch (Exception)
            {
            }

            SetQuotation(glass, updateGlass);
        }

        /// <summary>
        /// An update with an older SendTimeUpdateLocal than the glass's own is dropped, so an
        /// update that arrives late cannot roll the glass back.
        /// </summary>
        private void SetQuotation(Glass glass, Glass updetaGlass)
        {
            try
            {
                if (glass.SendTimeUpdateLocal > updetaGlass.SendTimeUpdateLocal)
                {
                    return;
                }

                //Обновим время
                glass.LasTimeUpdateUtc = updetaGlass.LasTimeUpdateUtc;
                glass.SendTimeUpdateLocal = updetaGlass.SendTimeUpdateLocal;
                glass.AnswerTimeUpdateLocal = updetaGlass.AnswerTimeUpdateLocal;


                // Deep is read once and bounds the ladder indexes in both loops below.
                int deep = glass.Deep;

                //Обновим остатки
                for (int i = 0; i < updetaGlass.QuotationsBuy.Count; i++)
                {
                    // The per-side level lists are overwritten only for levels the glass already
                    // has; extra levels in the update are ignored and levels the update lacks keep
                    // their old values.
                    if (i < glass.QuotationsBuy.Count)
                    {
                        glass.QuotationsBuy[i] = updetaGlass.QuotationsBuy[i];
                    }

                }

                for (int i = 0; i < updetaGlass.QuotationsSell.Count; i++)
                {
                    if (i < glass.QuotationsSell.Count)
                    {
                        glass.QuotationsSell[i] = updetaGlass.QuotationsSell[i];
                    }

                }

                // The ladder is rewritten only when its size equals Deep*2, which keeps the index
                // arithmetic below in range after a failed or pending resize.
                if (glass.QuotationsFull.Count == glass.Deep * 2)
                {

                    for (int i = updetaGlass.QuotationsSell.Count - 1; i >= 0; i--)
                    {
                        // Writes into the existing GlassQuotation objects instead of replacing
                        // slots. Sell level i goes to slot deep-1-i, so sell[0] sits just above
                        // the middle.
                        if (i < deep)
                        {
                            (glass.QuotationsFull[deep - 1 - i] as GlassQuotation).Price = updetaGlass.QuotationsSell[i].Price;
                            (glass.QuotationsFull[deep - 1 - i] as GlassQuotation).Qty = updetaGlass.QuotationsSell[i].Qty;
                            (glass.QuotationsFull[deep - 1 - i] as GlassQuotation).IsBuy = updetaGlass.QuotationsSell[i].IsBuy;
                        }
                    }

                    //покупка
                    for (int i = 0; i < updetaGlass.QuotationsBuy.Count; i++)
                    {
                        // Buy levels are read from the end of the update's list: slot deep+i gets
                        // buy[count-1-i]. Example: deep 2 with two buy levels → slot 2 gets buy[1]
                        // and slot 3 gets buy[0].
                        if (i < deep)
                        {
                            (glass.QuotationsFull[deep + i] as GlassQuotation).Price = updetaGlass.QuotationsBuy[updetaGlass.QuotationsBuy.Count - 1 - i].Price;
                            (glass.QuotationsFull[deep + i] as GlassQuotation).Qty = updetaGlass.QuotationsBuy[updetaGlass.QuotationsBuy.Count - 1 - i].Qty;
                            (glass.QuotationsFull[deep + i] as GlassQuotation).IsBuy = updetaGlass.QuotationsBuy[updetaGlass.QuotationsBuy.Count - 1 - i].IsBuy;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Таблица Сообщений
        /// </summary>
        public void Message(string message, string title)
        {

            // The dialog is opened on the dispatcher thread; from another thread the call is
            // posted and returns at once.
            if (_allTerminals.MainDispatcher.CheckAccess())
            {
                OpenSettingWindowTerminalSetting(message);
            }
            else
            {
                _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { OpenSettingWindowTerminalSetting(message); }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// A window whose Tag text equals the message is brought to the front instead of opening a
        /// second dialog with the same text; otherwise a DialogMessage is created with the
        /// localized attention caption.
        /// </summary>
        private void OpenSettingWindowTerminalSetting(string message)
        {
            foreach (Window window in Application.Current.Windows)
            {

                if (window.Tag != null && window.Tag.ToString() == message)
                {
                    window.Activate();
                    return;
                }
            }
            new DialogMessage(message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
        }

        #region Оповещения

        /// <summary>
        /// Looks up the first notice setting whose Name equals nameSignal and runs SetSignal with
        /// it on the dispatcher thread. A signal with no setting is dropped, except
        /// MessageInLogicApp, which is shown in the notice list through a setting that has only
        /// IsByMessage set.
        /// </summary>
        public void Alert(EnumNotice nameSignal, NoticeModel message)
        {
            //Найдем в таблице
            bool isSignal = false;
            foreach (var item in _allTerminals.MainSettings.NoticeSet.SettingNoticesModels)
            {
                if (item.Name == nameSignal)
                {
                    isSignal = true;
                    // The posted delegate captures item and message; if the caller changes message
                    // before the dispatcher runs it, the changed values are what gets sent.
                    if (_allTerminals.MainDispatcher.CheckAccess())
                    {
                        SetSignal(nameSignal, item, message);
                    }
                    else
                    {
                        _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { SetSignal(nameSignal, item, message); }), System.Windows.Threading.DispatcherPriority.Normal);
                    }
                    break;
                }
            }

            if (!isSignal)
            {
                if (nameSignal == EnumNotice.MessageInLogicApp)
                {
                    if (_allTerminals.MainDispatcher.CheckAccess())
                    {
                        SetSignal(nameSignal, new SettingNoticesModel() { IsByMessage = true }, message);
                    }
                    else
                    {
                        _allTerminals.MainDispatcher.BeginInvoke(new Action(() => { SetSignal(nameSignal, new SettingNoticesModel() { IsByMessage = true }, message); }), System.Windows.Threading.DispatcherPriority.Normal);
                    }

                }
            }


        }

        /// <summary>
        /// Отправка Сообщений в ТГ
        /// </summary>
        private async Task CheckTgMessage()
        {

            // Runs forever, draining _tgMessages and then yielding for about 1 ms with Task.Delay.
            // It is started from SetSignal on the dispatcher thread, so each continuation and each
            // SendTelegram call run there. An exception ends the loop; SetSignal then sees a
            // completed task and starts a new one on the next Telegram notice.
            try
            {
                while (true) //Check
                {
                    while (!_tgMessages.IsEmpty)
                    {
                        if (_tgMessages.TryDequeue(out string message))
                        {
                            // Checked here so that while the token or user name is empty the
                            // queued messages are discarded quietly; SendTelegram would otherwise
                            // log a missing-settings line for every one.
                            if (!string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.Token) && !string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet.NameUser))
                            {
                                SendTelegram(message, _telegram, _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet);
                            }

                        }
                    }
                    await Task.Delay(1); //Засыпаем передаем управление
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Отправка Сообщений в ТГ
        /// </summary>
        private async Task CheckTgMessageAdmin()
        {

            // Same as CheckTgMessage for the admin queue, handler and TelegramAdminNoticeSet;
            // SetSignal queues every Telegram notice to both, so one signal can reach both chats.
            try
            {
                while (true) //Check
                {
                    while (!_tgMessagesAdmin.IsEmpty)
                    {
                        if (_tgMessagesAdmin.TryDequeue(out string message))
                        {
                            if (!string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet.Token) && !string.IsNullOrEmpty(_dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet.NameUser))
                            {
                                SendTelegram(message, _telegramAdmin, _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramAdminNoticeSet);
                            }
                        }
                    }
                    await Task.Delay(1); //Засыпаем передаем управление
                }

            }
            catch (Exception)
            {
            }
        }

        /// <param name="nameSignal"></param>
        /// <param name="item"></param>
        /// <param name="message">если не задано, сформируется</param>
        private void SetSignal(EnumNotice nameSignal, SettingNoticesModel item, NoticeModel message)
        {
            // Sends one notice through each channel the setting enables: mail on a
            // BackgroundWorker, Telegram through the two queues, sound through _player, and an
            // entry in the notice list shown in a NoticeBox. Alert always runs it on the
            // dispatcher thread. Any exception is swallowed, so a failing channel silently skips
            // the channels after it.
            try
            {
                if (item.IsBySms || item.IsByMail || item.IsByTelegram)
                {
                    if (item.IsByMail)
                    {
                        if (worker == null || worker.IsBusy)
                        {
                            worker = new BackgroundWorker();
                            worker.DoWork += new DoWorkEventHandler(Work);
                            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWokerCompleteWork);
                        }
                        // Reuses one BackgroundWorker while it is idle. A new one is created while
                        // a previous mail is still sending, so RunWorkerAsync does not throw.
                        worker.RunWorkerAsync(GetSmsAndEmailAndTelegramSignal(nameSignal, message));
                    }

                    if (item.IsByTelegram)
                    {
                        if (workerTelegram == null)
                        {
                            workerTelegram = new BackgroundWorker();
                            workerTelegram.DoWork += new DoWorkEventHandler(WorkTelegram);
                            workerTelegram.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWokerCompleteWorkTelegram);
                        }
                        // The loops are started, without awaiting, only when not already running,
                        // so one loop drains each queue.
                        if (_tgLoop == null || _tgLoop.IsCompleted)
                        {
                            _tgLoop = CheckTgMessage();//Для проверки лучше запустить сразу
                        }
                        if (_tgLoopAdmin == null || _tgLoopAdmin.IsCompleted)
                        {
                            _tgLoopAdmin = CheckTgMessageAdmin();//Для проверки лучше запустить сразу
                        }
                        // The text is built twice, once per queue, and each call also sets
                        // message.Direction again.
                        _tgMessages.Enqueue(GetSmsAndEmailAndTelegramSignal(nameSignal, message));
                        _tgMessagesAdmin.Enqueue(GetSmsAndEmailAndTelegramSignal(nameSignal, message));
                    }
                }

                if (item.IsBySound)
                {
                    // Only signals that GetMusicPlay maps to a non-empty path play a sound. The
                    // path is opened as a relative Uri, and the current sound is stopped first, so
                    // a new notice cuts off the previous one.
                    string music = GetMusicPlay(nameSignal);
                    if (!string.IsNullOrEmpty(music))
                    {
                        Uri source = new Uri(music, UriKind.Relative);
                        _player.Stop();
                        _player.Volume = 1;
                        _player.Open(source);
                        _player.Play();
                    }
                }

                // The list gets an entry when the setting asks for messages or when the notice is
                // marked important, even if the setting turns messages off.
                if (item.IsByMessage || message != null && message.IsImportantMessage)
                {
                    // Newest first; when the list passes 1000 entries the last, oldest one is
                    // removed, so it never holds more than 1000.
                    _noticeModelList.Insert(0, GetNoticeSignal(nameSignal, message));
                    if (_noticeModelList.Count > 1000)
                    {
                        _noticeModelList.RemoveAt(_noticeModelList.Count - 1);
                    }


                    // In new-window mode every notice opens its own NoticeBox. Otherwise an open
                    // window whose title equals the localized Notifications text is reused, and a
                    // window with that title that is not a NoticeBox still keeps a new one from
                    // opening.
                    if (_dataRobots.Logic.MainSettingProp.NoticeSet.IsOpenMessageNoticeNewWindow)
                    {
                        new NoticeBox(_noticeModelList).Show();
                    }
                    else
                    {

                        foreach (Window item2 in System.Windows.Application.Current.Windows)
                        {
                            if (item2.Title == LanguageModel.GetString(LanguageMenuKeys.Notifications))
                            {
                                if (item2 is NoticeBox)
                                {
                                    (item2 as NoticeBox).SetNewMessageVisible(_noticeModelList.Count - 1);
                                }

                                return;
                            }
                        }

                        new NoticeBox(_noticeModelList).Show();




                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the given model, or a new one stamped with the server time, and for Reconnect and
        /// Disconnect overwrites its Comment with fixed text, which changes the caller's model as
        /// well.
        /// </summary>
        private NoticeModel GetNoticeSignal(EnumNotice signalName, NoticeModel model)
        {
            if (model == null)
            {
                model = new NoticeModel();
                model.Time = _allTerminals.TimeServer;
            }


            if (signalName == EnumNotice.Reconnect)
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
        /// Maps each signal to its configured sound path, with ErrorAndInformation using
        /// ChangePath; any other signal gets an empty string, which SetSignal treats as no sound.
        /// </summary>
        private string GetMusicPlay(EnumNotice signalName)
        {
            if (signalName == EnumNotice.Reconnect)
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
            if (signalName == EnumNotice.ErrorAndInformation)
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
        /// Replaced by a new instance when busy; the previous instance finishes its send and is no
        /// longer referenced here.
        /// </summary>
        private BackgroundWorker worker;
        private BackgroundWorker workerTelegram;
        /// <summary>
        /// Hold the running drain loops so SetSignal starts each one only when it is absent or has
        /// completed.
        /// </summary>
        private Task _tgLoop;
        private Task _tgLoopAdmin;

        /// <summary>
        /// Получаем сообщение по типу сигнала
        /// </summary>
        private string GetSmsAndEmailAndTelegramSignal(EnumNotice signalName, NoticeModel model)
        {
            // Direction is set on the model as a side effect before any text is chosen: Buy when
            // IsOpen, Sell otherwise.
            if (model != null)
            {
                model.Direction = model.IsOpen ? EnumDirectionNoticeBox.Buy.ToString() : EnumDirectionNoticeBox.Sell.ToString();
            }

            // Reconnect and Disconnect get fixed text even without a model; with a null model
            // every other signal yields an empty string.
            if (signalName == EnumNotice.Reconnect)
            {
                return "Соединение установлено";
            }
            if (signalName == EnumNotice.Disconnect)
            {
                return "Связь с сервером потеряна";
            }

            if (model != null)
            {
                string side = model.IsOpen ? "Open" : "Close";
                // IsOpen with Buy gives "Open Long" and IsOpen with any other operation "Open
                // Short"; a closing notice with Sell gives "Close Long" and with any other
                // operation "Close Short".
                side = side == "Open" ? model.Operation == EnumOperation.Buy ? "Open Long" : "Open Short" : model.Operation == EnumOperation.Sell ? "Close Long" : "Close Short";
                // OpenPos and ClosePos use the same layout; only the side text tells them apart.
                if (signalName == EnumNotice.OpenPos)
                {
                    return
                        model.Time.ToLongTimeString() + " Cчет: " + model.Account +
                        "; Стратегия: " + model.NameStrategy +
                        "; Робот: " + model.NameRobot +
                        "; Действие: " + side + " " + model.Symbol + " " + model.Price;
                }
                if (signalName == EnumNotice.ClosePos)
                {
                    return
                        model.Time.ToLongTimeString() + " Cчет: " + model.Account +
                        "; Стратегия: " + model.NameStrategy +
                        "; Робот: " + model.NameRobot +
                        "; Действие: " + side + " " + model.Symbol + " " + model.Price;
                }
            }

            if (signalName == EnumNotice.SignalFromScript && model != null)
            {
                return model.Time.ToLongTimeString() + model.NameRobot + " " + model.Comment;
            }

            if (model != null)
            {
                if (signalName == EnumNotice.Transaction)
                {
                    return model.Time.ToLongTimeString() + " " + model.Comment;
                }
                if (signalName == EnumNotice.CommonText)
                {
                    return "Журнал: " + model.Comment;
                }
                if (signalName == EnumNotice.MessageInLogicApp)
                {
                    return "Важно: " + model.Comment;
                }
            }

            // DiffPosLimMon reports that the account position for a symbol differs from the
            // robots' positions; the text carries only the time, symbol and account.
            if (signalName == EnumNotice.DiffPosLimMon && model != null)
            {
                return model.Time.ToLongTimeString() + " Позиции " + model.Symbol + " по счету " + model.Account + " и в роботах отличаются.";
            }


            // Signals not handled above give an empty string, which is still mailed as a subject
            // or queued for Telegram.
            return "";
        }

        // This event handler is where the time-consuming work is done.
        private void Work(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread; e.Argument is the text built on the dispatcher thread
            // before RunWorkerAsync.
            SendMail(e.Argument.ToString());
        }

        // This event handler deals with the results of the background operation.
        private void RunWokerCompleteWork(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Отправка почтового сообщения
        /// </summary>
        private void SendMail(string mess)
        {
            // Sends only when sender, password, server, recipient and a positive port are all set;
            // otherwise it returns without writing any log line.
            EmailNotice emailAccount = _dataRobots.Logic.MainSettingProp.NoticeSet.EmailNoticeSet;
            if (!string.IsNullOrEmpty(emailAccount.MailFrom)
                && !string.IsNullOrEmpty(emailAccount.MailPassword)
                && !string.IsNullOrEmpty(emailAccount.MailServer)
                && !string.IsNullOrEmpty(emailAccount.MailTo)
                && emailAccount.MailPort > 0
                )
            {
                // The 10000 ms timeout bounds the blocking Send on the worker thread; UseSsl is
                // converted with Convert.ToBoolean.
                var smtpClient = new SmtpClient(emailAccount.MailServer, emailAccount.MailPort)
                {
                    Credentials = new NetworkCredential(emailAccount.MailFrom, emailAccount.MailPassword),
                    Timeout = 10000,
                    EnableSsl = Convert.ToBoolean(emailAccount.UseSsl)
                };

                // The notice text becomes the Subject; the message has no body.
                var mailMessage = new MailMessage
                {
                    From = new MailAddress(emailAccount.MailFrom),
                    Subject = mess
                };
                mailMessage.To.Add(new MailAddress(emailAccount.MailTo));

                // The attempt is logged before sending and only a failure is logged after, so a
                // successful send leaves no line of its own.
                _allTerminals.Raise_OnSomething("Отправка почтового сообещния: " + mess, false);
                try
                {
                    smtpClient.Send(mailMessage);
                }
                catch (Exception ex)
                {
                    _allTerminals.Raise_OnSomething("Ошибка отправки почтового сообещния: " + ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Обработчик для отправки сообщений в ТГ
        /// </summary>
        private TelegramMethod _telegram;

        /// <summary>
        /// Обработчик для отправки сообщений в ТГ для Админов
        /// </summary>
        private TelegramMethod _telegramAdmin;

        /// <summary>
        /// Очередь 
        /// </summary>
        private ConcurrentQueue<string> _tgMessages = new ConcurrentQueue<string>();
        /// <summary>
        /// Очередь для Админов
        /// </summary>
        private ConcurrentQueue<string> _tgMessagesAdmin = new ConcurrentQueue<string>();

        /// <summary>
        /// Фоновая отправка в ТГ
        /// </summary>
        private void WorkTelegram(object sender, DoWorkEventArgs e)
        {
            // Sends one message with the user handler and user settings on the worker thread,
            // through the same SendTelegram checks and logging.
            SendTelegram(e.Argument.ToString(), _telegram, _dataRobots.Logic.MainSettingProp.NoticeSet.TelegramNoticeSet);
        }

        // This event handler deals with the results of the background operation.
        private void RunWokerCompleteWorkTelegram(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Конвеер ТГ
        /// </summary>
        private void SendTelegram(string mes, TelegramMethod telegram, TelegramNotice set)
        {
            // Needs both NameUser and Token. An exception from the send, including one from a null
            // handler, is caught and logged, and missing settings are logged as such.
            var telegramSet = set;
            if (!string.IsNullOrEmpty(telegramSet.NameUser) && !string.IsNullOrEmpty(telegramSet.Token))
            {
                //Отправка
                try
                {
                    telegram.SendMessage(mes, telegramSet);
                }
                catch (Exception ex)
                {
                    _allTerminals.Raise_OnSomething("Результат отправки Telegram: " + ex.Message, false);
                }

            }
            else
            {
                _allTerminals.Raise_OnSomething("Результат отправки Telegram: не указан пользователь и/или токен", false);
            }
        }

        #endregion
    }
}
