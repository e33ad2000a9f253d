/*
 * Parses DDE blocks of the QUIK current-parameters table into CurrentParamModel objects, one per
 * row, and raises each through BaseMon.AddCurrentTable. As in the other channels, the first row of
 * the first block is taken as the header while Namespace is empty, and its names map later columns
 * to fields. Column names are compared upper-cased, and most numeric fields are set only when the
 * cell text is non-empty. Any exception on a cell stops the whole block through fatalError. A
 * one-time completion notice is raised after the first block that reaches the end of ProcessTable.
 */
using System;
using System.Collections.Generic;
using Adapter.Config;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using BelbeNor;
using BelbeNor.Config;
using ETS.Util;


namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    /// таблица параметров
    /// </summary>
    internal class DdeChannelCurrentList : XlDdeChannel
    {
        /// <summary>
        /// Shared QUIK state whose BaseMon receives every parsed row, the completion notice and
        /// error messages.
        /// </summary>
        private QuikClass _staticQuik;

        public DdeChannelCurrentList(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        // Все возможные параметры см. в разделе "Заказ Таблиц", пункт "4 Текущие средние торговые параметры"
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                // Set by either inner catch to break out of both loops, so one bad cell ends
                // processing of the entire block, not just the cell.
                bool fatalError = false;

                for (int row = 0; row < xt.Rows; row++)
                {
                    // A fresh model per row. It is nulled on the header row or when a cell is
                    // rejected, and only a non-null model is raised after the row.
                    CurrentParamModel quoteEvent = new CurrentParamModel();
                    // Collects header names during row 0 and is copied into Namespace after that
                    // row, so header cells are never read as values.
                    List<string> nameSpaceBackUp = new List<string>();

                    for (int col = 0; col < xt.Columns; col++)
                    {
                        // Every cell is read even after the row is nulled, keeping later rows
                        // aligned; the fatalError break is the only case where reading stops
                        // early.
                        xt.ReadValue();
                        // Header case: no names stored yet and this is row 0, so each cell is a
                        // column name.
                        if (Namespace.Count == 0 && row == 0)
                        {
                            quoteEvent = null;
                            nameSpaceBackUp.Add(xt.StringValue);
                        }
                        else
                        {
                            // A cell rejected by IsSend nulls the model (else branch below), and
                            // the null check that follows then skips the row's remaining cells.
                            if (IsSend(xt))
                            {
                                try
                                {
                                    // Once this row has been nulled, remaining cells are consumed
                                    // but ignored.
                                    if (quoteEvent == null)
                                        continue;

                                    // Names are upper-cased before comparison, so header text in
                                    // any case matches; the all-trades and deals channels compare
                                    // exact text.
                                    if (Namespace[col].ToUpper() == "CLASS_CODE")
                                        quoteEvent.ClassCode = Convert.ToString(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "CODE")
                                        quoteEvent.Symbol = Convert.ToString(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "SHORTNAME")
                                        quoteEvent.ShortName = Convert.ToString(xt.GetValue());
                                    // LAST is taken only when it is non-empty and not zero, so a
                                    // zero last price leaves LastPrice as it was.
                                    if (Namespace[col].ToUpper() == "LAST" && !string.IsNullOrEmpty(xt.GetValue().ToString()) &&
                                        Math.Abs(Convert.ToDouble(xt.GetValue())) > 0)
                                        quoteEvent.LastPrice = Convert.ToDouble(xt.GetValue());

                                    // CURRENTVALUE fills LastPrice only when positive and
                                    // LastPrice is still within MyEpsilon of zero, so the result
                                    // depends on column order. Example: LAST 104.9 read earlier
                                    // keeps 104.9; if LAST is 0, CURRENTVALUE 105.2 gives 105.2; a
                                    // non-zero LAST in a later column overwrites CURRENTVALUE.
                                    if (Namespace[col].ToUpper() == "CURRENTVALUE" && !string.IsNullOrEmpty(xt.GetValue().ToString()) &&
                                        Convert.ToDouble(xt.GetValue()) > 0 && Math.Abs(quoteEvent.LastPrice) < CfgBelbeNor.MyEpsilon)
                                        quoteEvent.LastPrice = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "OPEN" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.OpenPrice = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "LASTCHANGE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.LastChangePercent = Convert.ToDouble(xt.GetValue());

                                    if (Namespace[col].ToUpper() == "BID" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                    {
                                        quoteEvent.Bid = Convert.ToDouble(xt.GetValue());
                                    }
                                    if (Namespace[col].ToUpper() == "OFFER" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                    {
                                        quoteEvent.Offer = Convert.ToDouble(xt.GetValue());
                                    }


                                    if (Namespace[col].ToUpper() == "SEC_PRICE_STEP" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                    {
                                        quoteEvent.MinStep = ConfigTermins.ConvertToDoubleMy(xt.GetValue().ToString());
                                    }
                                    if (Namespace[col].ToUpper() == "SEC_SCALE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                    {
                                        quoteEvent.Accuracy = Convert.ToInt32(xt.GetValue());
                                    }
                                    if (Namespace[col].ToUpper() == "LOTSIZE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.LotSize = Convert.ToInt32(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "PRICEMAX" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.MaxPrice = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "PRICEMIN" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.MinPrice = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "PREVPRICE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.ClosePrice = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "SELLDEPO" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.GoSell = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "BUYDEPO" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.GoBuy = Convert.ToDouble(xt.GetValue());
                                    // Both STEPPRICET and STEPPRICE feed PointCost; if a table has
                                    // both, the one in the later column wins.
                                    if (Namespace[col].ToUpper() == "STEPPRICET" || Namespace[col].ToUpper() == "STEPPRICE")
                                    {
                                        if (!string.IsNullOrEmpty(xt.GetValue().ToString()))
                                            quoteEvent.PointCost = Convert.ToDouble(xt.GetValue());
                                    }
                                    // TradeDateCode supplies the calendar day for TimeLastChange
                                    // and TimeChange when the row is finished.
                                    if (Namespace[col].ToUpper() == "TRADE_DATE_CODE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.TradeDateCode = ConfigTermins.ConvertToDateAndTime(xt.GetValue().ToString());
                                    if (Namespace[col].ToUpper() == "SETTLEPRICE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.SettlePirce = Convert.ToDouble(xt.GetValue());
                                    // TradingStatus, ClState, Status and OptionBase are stored as
                                    // raw text with no emptiness check.
                                    if (Namespace[col].ToUpper() == "TRADINGSTATUS")
                                        quoteEvent.TradingStatus = xt.GetValue().ToString();
                                    if (Namespace[col].ToUpper() == "CLSTATE")
                                        quoteEvent.ClState = xt.GetValue().ToString();
                                    //Для фортс добавил
                                    if (quoteEvent.ClassCode != null && quoteEvent.ClassCode.ToUpper() == "SPBFUT")
                                    {
                                        // These session times are read only when CLASS_CODE equals
                                        // SPBFUT in any case and its column came earlier in the
                                        // row, because ClassCode is filled as cells arrive. A cell
                                        // reading exactly 0 is skipped.
                                        if (Namespace[col].ToUpper() == "STARTTIME" && xt.GetValue().ToString() != "0")
                                            quoteEvent.StartTime = Convert.ToDateTime(xt.GetValue());
                                        if (Namespace[col].ToUpper() == "ENDTIME" && xt.GetValue().ToString() != "0")
                                            quoteEvent.EndTime = Convert.ToDateTime(xt.GetValue());
                                        if (Namespace[col].ToUpper() == "EVNSTARTTIME" && xt.GetValue().ToString() != "0")
                                            quoteEvent.EvenStartTime = Convert.ToDateTime(xt.GetValue());
                                        if (Namespace[col].ToUpper() == "EVNENDTIME" && xt.GetValue().ToString() != "0")
                                            quoteEvent.EvenEndTime = Convert.ToDateTime(xt.GetValue());
                                        if (Namespace[col].ToUpper() == "MONSTARTTIME" && xt.GetValue().ToString() != "0")
                                            quoteEvent.MonStartTime = Convert.ToDateTime(xt.GetValue());
                                        if (Namespace[col].ToUpper() == "MONENDTIME" && xt.GetValue().ToString() != "0")
                                            quoteEvent.MonEndTime = Convert.ToDateTime(xt.GetValue());
                                    }
                                    if (Namespace[col].ToUpper() == "STATUS")
                                        quoteEvent.Status = xt.GetValue().ToString();
                                    if (Namespace[col].ToUpper() == "CLPRICE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.ClPrice = Convert.ToDouble(xt.GetValue());
                                    // TIME and CHANGETIME are tested through StringValue rather
                                    // than the GetValue text; only their hour, minute and second
                                    // survive the rebuild after the row.
                                    if (Namespace[col].ToUpper() == "TIME" && !string.IsNullOrEmpty(xt.StringValue))
                                        quoteEvent.TimeLastChange = Convert.ToDateTime(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "CHANGETIME" && !string.IsNullOrEmpty(xt.StringValue))
                                        quoteEvent.TimeChange = Convert.ToDateTime(xt.GetValue());

                                    if (Namespace[col].ToUpper() == "STRIKE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.Strike = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "THEORPRICE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.TheorPrice = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "VOLATILITY" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.Volatility = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "OPTIONBASE")
                                        quoteEvent.BaseActive = xt.GetValue().ToString();
                                    // Any option type other than CALL, in any case, becomes Put,
                                    // an empty cell included.
                                    if (Namespace[col].ToUpper() == "OPTIONTYPE")
                                        quoteEvent.TypeOption = xt.GetValue().ToString().ToUpper() == "CALL" ? EnumTypeOption.Call : EnumTypeOption.Put;
                                    // EXPDATE and MAT_DATE dates are parsed from text through
                                    // ConfigTermins.ConvertToDateAndTime, like TRADE_DATE_CODE and
                                    // NEXTCOUPON.
                                    if (Namespace[col].ToUpper() == "EXPDATE" && !string.IsNullOrEmpty(xt.StringValue))
                                        quoteEvent.DateExpire = ConfigTermins.ConvertToDateAndTime(xt.GetValue().ToString());
                                    // EXCH_PAY, QTY, NUMCONTRACTS, AUCTNUMTRADES, HIGH, LOW, VALUE
                                    // and AUCTVALUE go into the nested CurParamQuikModel rather
                                    // than the top-level model.
                                    if (Namespace[col].ToUpper() == "EXCH_PAY" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.ExchPay = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "QTY" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.CountLastDeal = Convert.ToInt32(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "VOLTODAY" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.VolatToday = Convert.ToInt64(xt.GetValue());

                                    if (Namespace[col].ToUpper() == "NUMBIDS" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.NumBids = Convert.ToInt32(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "NUMOFFERS" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.NumOffers = Convert.ToInt32(xt.GetValue());
                                    // NUMCONTRACTS is stored as CurParamQuikModel.OpenInterest.
                                    if (Namespace[col].ToUpper() == "NUMCONTRACTS" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.OpenInterest = Convert.ToInt32(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "AUCTNUMTRADES" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.CountDealsOnAuction = Convert.ToInt32(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "NUMTRADES" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.NumTrades = Convert.ToInt32(xt.GetValue());


                                    if (Namespace[col].ToUpper() == "HIGH" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.MaxPriceDeal = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "LOW" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.MinPriceDeal = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "VALUE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.PhraseInMoneyLastDeal = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "AUCTVALUE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CurParamQuikModel.VolumeMoneyAuction = Convert.ToDouble(xt.GetValue());

                                    // NEXTCOUPON is skipped only when the cell reads exactly 0,
                                    // not when it is empty.
                                    if (Namespace[col].ToUpper() == "NEXTCOUPON" && xt.GetValue().ToString() != "0")
                                        quoteEvent.NextCoupon = ConfigTermins.ConvertToDateAndTime(xt.GetValue().ToString());
                                    if (Namespace[col].ToUpper() == "COUPONPERIOD" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CouponPeriod = Convert.ToInt32(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "COUPONVALUE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.CouponValue = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "MAT_DATE" && !string.IsNullOrEmpty(xt.StringValue))
                                        quoteEvent.MatDate = ConfigTermins.ConvertToDateAndTime(xt.GetValue().ToString());
                                    if (Namespace[col].ToUpper() == "YIELD" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.Yield = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "DURATION" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.Duration = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "ACCRUEDINT" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.Accuedint = Convert.ToDouble(xt.GetValue());
                                    if (Namespace[col].ToUpper() == "SEC_FACE_VALUE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.SecFaceValue = Convert.ToDouble(xt.GetValue());

                                    if (Namespace[col].ToUpper() == "SECTYPE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.SecType = xt.GetValue().ToString();
                                    if (Namespace[col].ToUpper() == "QUOTEBASIS" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.QuotesBasis = xt.GetValue().ToString();
                                    if (Namespace[col].ToUpper() == "OBLPERCENT" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.TypePriceBond = xt.GetValue().ToString();
                                    if (Namespace[col].ToUpper() == "DAYS_TO_MAT_DATE" && !string.IsNullOrEmpty(xt.GetValue().ToString()))
                                        quoteEvent.DaysToMatDateBond = Convert.ToInt32(xt.GetValue());
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    // Column index past the stored header: the message is sent,
                                    // fatalError is set and the row is abandoned. Unlike the
                                    // all-trades channel, the rest of the block is dropped too.
                                    string message = "\"Текущая таблица параметров\" в разных терминалах настроены по разному или в одном термнинале разные таблицы имеют одинаковые имена вывода данных - \"currentlist\". " +
                                        "\n\rДля правильной настройки таблице ознакомьтесь с инструкцией." +
                                        "\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";

                                    SendMessage(Cfg.DdeChannelCurrentList + " " + message);
                                    // Together with the break after the column loop, this stops
                                    // all further reads from this block.
                                    fatalError = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // The report names the column, the raw cell text, the row's
                                    // symbol so far, and how many names are stored versus how many
                                    // columns the block has.
                                    SendMessage(Cfg.DdeChannelCurrentList + " " + ex.Message +
                                        " Проверьте настройки таблиц, возможно происходит вывод двух или более таблиц с названием " + Cfg.DdeChannelCurrentList + "  " + Namespace[col] + "=" + (xt.GetValue()?.ToString() ?? string.Empty) + "  " + quoteEvent.Symbol +
                                        ". Заданное количество полей=" + Namespace.Count + " в выводимой таблице " + xt.Columns + Environment.NewLine + Environment.NewLine +
                                        "Проверьте таблицу всех сделок в квике на вкладке ЕТС. Правой кнопкой на таблице и выберите пункт меню \"Вывод через ДДЕ сервер\". Поле \"Рабочая книга\" должно называться AllTrades, если оно иное, то переименуйте его на AllTrades. Закройте ЕТС, т.к. переименовать можно только после остановки вывода по ДДЕ.");
                                    // Any conversion failure is also fatal for the block, so one
                                    // malformed cell hides all following rows.
                                    fatalError = true;
                                    break;
                                }
                            }
                            else
                            {
                                // A cell IsSend rejects drops the whole row; the null check at the
                                // start of the try skips the cells after it.
                                quoteEvent = null;
                            }
                        }
                    }
                    // A fatal error ends the block here, so no later row is read or raised.
                    if (fatalError) break;

                    // Only rows that were neither the header nor rejected reach the time rebuild
                    // and the event.
                    if (quoteEvent != null)
                    {
                        // The date comes from TradeDateCode and the time of day from TIME, with
                        // fractions of a second dropped. Example: TIME 14:05:07.250 becomes
                        // 14:05:07 on the TradeDateCode day. If either column is absent, the
                        // values the model already held are used.
                        quoteEvent.TimeLastChange = new DateTime(quoteEvent.TradeDateCode.Year, quoteEvent.TradeDateCode.Month, quoteEvent.TradeDateCode.Day,
                            quoteEvent.TimeLastChange.Hour, quoteEvent.TimeLastChange.Minute, quoteEvent.TimeLastChange.Second);
                        // TimeChange gets the same rebuild from CHANGETIME and TradeDateCode.
                        quoteEvent.TimeChange = new DateTime(quoteEvent.TradeDateCode.Year, quoteEvent.TradeDateCode.Month, quoteEvent.TradeDateCode.Day,
                            quoteEvent.TimeChange.Hour, quoteEvent.TimeChange.Minute, quoteEvent.TimeChange.Second);

                        // Rows without both a Symbol and a ClassCode are dropped.
                        if (!string.IsNullOrEmpty(quoteEvent.Symbol) && !string.IsNullOrEmpty(quoteEvent.ClassCode))
                            _staticQuik.BaseMon.Raise_AddCurrentTable(quoteEvent, _staticQuik);
                    }

                    // Column names take effect only after the header row has been read in full.
                    if (nameSpaceBackUp.Count > 0)
                        Namespace = new List<string>(nameSpaceBackUp);
                }

                // Raised once, after the first block that gets here, even if fatalError cut it
                // short; an exception caught by the outer catch skips it.
                if (!IsLoadMessage)
                {
                    _staticQuik.BaseMon.Raise_OnSomething("Загрузка таблицы текущих параметров завершена", false);
                    IsLoadMessage = true;
                } 
            }
            catch (Exception ex)
            {
                // Failures outside the per-cell catches abandon the block and are reported through
                // the one-shot SendMessage.
                SendMessage(Cfg.DdeChannelCurrentList + " " + ex.Message);
            }
        }

        /// <summary>
        /// Only restarts DDE; IsLoadMessage and _isShowMessage are left as they are, and
        /// isConnected is not read.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }

        /// <summary>
        /// One-shot reporting: after the first message _isShowMessage stays set, and nothing in
        /// this class clears it, so later errors are ignored.
        /// </summary>
        private void SendMessage(string mes)
        {
            if (_isShowMessage) return;

            _staticQuik.BaseMon.Raise_OnSomething(mes, true);
            _isShowMessage = true;
        }
    }
}
