/*
 * Parses DDE blocks of the QUIK all-trades table into AllTradesModels, raises one event per
 * accepted row through BaseMon, and then decides whether the terminal counts as loaded.
 * ProcessTable reads cells in row-major order. When no column names are known yet, row 0 is taken
 * as the header and copied into the inherited Namespace list, which later rows use to map each
 * column index to a field. IsLoad and the one-time completion notice are set at the end of every
 * block, and Disconnected clears both before restarting DDE.
 */
using System;
using System.Collections.Generic;
using Adapter.Config;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using ETS.Util;


namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    /// таблица всех сделок
    /// </summary>
    internal class DdeChannelAllTrades : XlDdeChannel
    {
        /// <summary>
        /// Shared QUIK state: its BaseMon raises every trade and message, and its IsLoad,
        /// TimeServer and GetSecurity take part in the load check.
        /// </summary>
        private QuikClass _staticQuik;

        public DdeChannelAllTrades(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        // Все возможные параметры см. в разделе "Заказ Таблиц", пункт "311. Все сделки"
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                // atm is rebuilt per row; lastAtm ends up as the first trade raised in this block
                // and lastSourceTime as the one with the latest TradeDateTime, and both feed the
                // IsLoad check after the loop.
                AllTradesModels atm = new AllTradesModels();
                AllTradesModels lastAtm = new AllTradesModels();
                AllTradesModels lastSourceTime = new AllTradesModels();

                for (int row = 0; row < xt.Rows; row++)
                {
                    atm = new AllTradesModels();
                    // Date, time and the millisecond part are collected separately because their
                    // columns may come in any order; they are combined only after the whole row is
                    // read.
                    string tradeTime = "";
                    string tradeDate = "";
                    int secondsMs = 0;

                    // Filled only on a header row, and copied into Namespace after the row, so the
                    // header's own cells are never mapped as data.
                    List<string> nameSpaceBackUp = new List<string>();

                    for (int col = 0; col < xt.Columns; col++)
                    {
                        // Each ReadValue advances to the next cell, so exactly Columns reads per
                        // row keep the stream aligned with rows.
                        xt.ReadValue();
                        // Header case: no column names are known yet and this is row 0, so its
                        // cells are names; atm is nulled so the header is not raised as a trade.
                        if (Namespace.Count == 0 && row == 0)
                        {
                            atm = null;
                            nameSpaceBackUp.Add(xt.StringValue);
                        }
                        else
                        {
                            // A cell that IsSend rejects nulls atm (see the else branch), so this
                            // row is not raised.
                            if (IsSend(xt))
                            {
                                try
                                {
                                    // Namespace[col] throws ArgumentOutOfRangeException when this
                                    // block has more columns than the stored header; that is
                                    // caught below.
                                    if (Namespace[col] == "TRADENUM")
                                    {
                                        // Trade numbers may arrive as Float or as text; a Float
                                        // such as 12345678.0 is truncated to 12345678.
                                        if (xt.ValueType == XlTable.BlockType.Float)
                                            atm.TradeNum = (long)xt.FloatValue;
                                        else
                                            atm.TradeNum = Convert.ToInt64(xt.StringValue);
                                    }
                                    if (Namespace[col] == "TRADEDATE")
                                        tradeDate = xt.StringValue;
                                    if (Namespace[col] == "TRADETIME")
                                        tradeTime = ConfigTermins.GetTime(xt.StringValue);
                                    if (Namespace[col] == "TRADETIME_MSEC")
                                    {
                                        // Example: 250000 becomes 250 by integer division and is
                                        // later added as 250 milliseconds; zero and negative
                                        // values are left unchanged.
                                        secondsMs = (int)xt.FloatValue;
                                        if (secondsMs > 0)
                                            secondsMs /= 1000;
                                    }
                                    if (Namespace[col] == "SECCODE")
                                        atm.Symbol = xt.StringValue;
                                    if (Namespace[col] == "CLASSCODE")
                                        atm.ClassCode = xt.StringValue;
                                    if (Namespace[col] == "PRICE")
                                        atm.Price = xt.FloatValue;
                                    if (Namespace[col] == "QTY")
                                        atm.Qty = (int)xt.FloatValue;
                                    if (Namespace[col] == "VALUE")
                                        atm.Volume = xt.FloatValue;
                                    if (Namespace[col] == "BUYSELL")
                                        atm.IsBuy = xt.StringValue == "BUY";
                                    if (Namespace[col] == "OPEN_INTEREST")
                                        atm.Oi = Convert.ToInt32(xt.FloatValue);

                                    continue;
                                }
                                //выбрасывается когда в разных квиках заданы разные имена полей у таблиц всех сделок
                                catch (ArgumentOutOfRangeException)
                                {
                                    // Column index past the stored header: the cell is skipped,
                                    // the row goes on, and the text is shown only if no message
                                    // has been shown yet.
                                    string message = "\"Таблица всех сделок\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией." +
                                        "\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                                    SendMessage(Cfg.DdeAllTradesChannel + " " + message);
                                    continue;
                                }
                                catch (OutOfMemoryException ex)
                                {
                                    SendMessage(Cfg.DdeAllTradesChannel + " " + ex.Message +
                                        " Проверьте настройки таблиц, возможно происходит вывод двух или более таблиц с названием " + Cfg.DdeAllTradesChannel +
                                        " при это вторая таблица, не относится к таблице всех сделок, либо это одинаковые таблиы, но имеют разное количество столбцов.");
                                    continue;
                                }
                                catch (Exception ex)
                                {

                                    SendMessage(Cfg.DdeAllTradesChannel + " " + ex.Message + " Проверьте настройки таблиц, возможно происходит вывод двух или более таблиц с названием " + Cfg.DdeAllTradesChannel +
                                        " Значение=" + Namespace[col]);
                                    continue;
                                }
                            }
                            else
                            {
                                atm = null;
                            }
                        }
                    }
                    // Only rows never nulled, meaning not the header and with no rejected cell,
                    // become trades.
                    if (atm != null)
                    {
                        // Date and time text are joined with a space before parsing, so a missing
                        // column leaves that part empty.
                        atm.TradeDateTime = ConfigTermins.ConvertToDateAndTime(tradeDate + " " + tradeTime);

                        atm.TradeDateTime = atm.TradeDateTime.AddMilliseconds(secondsMs);

                        //для индексов номер сделки одинаковый: -1
                        if (atm.ClassCode == "RTSIDX" || atm.ClassCode == "INDX")
                        {
                            atm.TradeNum = -1;
                        }

                        //находим последнюю по времени сделку
                        if (lastSourceTime.TradeDateTime < atm.TradeDateTime)
                            lastSourceTime = atm;

                        // lastAtm is replaced only while its year is still 1, so it keeps the
                        // first trade raised in this block.
                        if (lastAtm.TradeDateTime.Year == 1)
                            lastAtm = atm;

                        // Trades are raised one by one in table order, before the load state of
                        // the block is decided.
                        _staticQuik.BaseMon.Raise_AddAllTradeDealsOrTick(atm, _staticQuik);
                    }

                    // Column names take effect only once the header row has been read in full.
                    if (nameSpaceBackUp.Count > 0)
                        Namespace = new List<string>(nameSpaceBackUp);
                }

                //Очень Важно, Это значит канал загружен, когда 1 или 2 ниже услоаия соблюдены. 
                //В этом случае актив получаеи параметр IsLoad=true, разрешено торговать
                if (xt.Rows > 0 && xt.Rows < 16384)
                {
                    // Looks up the security of the block's latest trade so that its last-change
                    // time can be compared with that trade.
                    var sec = _staticQuik.GetSecurity(lastSourceTime.Symbol, lastSourceTime.ClassCode);
                    // Without a matching security, IsLoad is set from the row count, which inside
                    // this branch is always under 16384 and so yields true. Outside the branch, an
                    // empty block gives true and a block of 16384 or more rows gives false.
                    if (sec != null)
                    {
                        // Loaded if the server time is unset (year 1) and the security changed on
                        // a later day than the latest trade, or if the security changed no more
                        // than 5 s after that trade. Otherwise it is loaded only if the block
                        // spans under 5 s from its first to its latest trade. Example: latest
                        // 10:00:00, security 10:00:30, first 09:59:58 gives 2 s, so loaded; first
                        // 09:59:00 gives 60 s, so not loaded.
                        _staticQuik.IsLoad = _staticQuik.TimeServer.Year == 1 && sec.TimeLastChange.Date > lastSourceTime.TradeDateTime.Date ? true :
                            sec.TimeLastChange <= lastSourceTime.TradeDateTime.AddSeconds(5) ? true :
                            sec.TimeLastChange > lastSourceTime.TradeDateTime.AddSeconds(5) ? (lastSourceTime.TradeDateTime - lastAtm.TradeDateTime).TotalSeconds < 5 : false;

                    }
                    else
                    {
                        //дополнительная проверка так как секьюрити не грузится, если в настройке не выбран клаас РТС дополнителньо проверяем
                        _staticQuik.IsLoad = xt.Rows < 16384;
                    }
                }
                else
                {
                    //только для открытия торгов
                    _staticQuik.IsLoad = xt.Rows < 16384;
                }

                // The completion notice is raised once; Disconnected clears IsLoadMessage, so it
                // can come again after a reconnect.
                if (_staticQuik.IsLoad && !IsLoadMessage)
                {
                    _staticQuik.BaseMon.Raise_OnSomething("Загрузка таблицы всех сделок завершена", false);
                    IsLoadMessage = true;
                }
            }
            catch (Exception ex)
            {
                // Any other failure abandons the rest of the block and is reported through
                // SendMessage.
                SendMessage(Cfg.DdeAllTradesChannel + " " + ex.Message);
            }
        }

        /// <summary>
        /// Shows at most one error: once _isShowMessage is set, nothing in this class clears it, so
        /// later messages are dropped.
        /// </summary>
        private void SendMessage(string mes)
        {
            if (_isShowMessage) return;

            _staticQuik.BaseMon.Raise_OnSomething(mes, true);
            _isShowMessage = true;
        }

        /// <summary>
        /// Marks the terminal as not loaded and re-arms the completion notice before restarting
        /// DDE; isConnected is not read.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            _staticQuik.IsLoad = false;
            IsLoadMessage = false;
            QuikUtil.StartDDE();
        }
    }
}
