/*
 * Turns rows of a money-limits DDE table into LimitMoneySharesModel objects and raises them
 * through the BaseMon hub of the QuikClass passed in. ProcessTable reads each cell in column
 * order. While the inherited Namespace list is empty, row 0 is kept as the column names. Every
 * later row is mapped field by field by comparing Namespace[j], upper-cased, against known names.
 * Only rows whose currency is exactly "USD" are raised. Errors go through SendMessage, which stops
 * reporting once _isShowMessage is set. A disconnect restarts DDE through QuikUtil.
 */
using System;
using System.Collections.Generic;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    ///   Таблица лимитов по денежным средствам
    /// </summary>
    internal class DdeChannelLimitMoneyShares : XlDdeChannel
    {
        /// <summary>
        /// Owner of the BaseMon event hub that receives both parsed rows and error messages.
        /// </summary>
        private QuikClass _staticQuik;
        public DdeChannelLimitMoneyShares(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }
        /// <summary>
        /// Walks xt row by row and builds one model per row. A row is raised only if every cell
        /// passed IsSend and the currency filter below holds.
        /// </summary>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                for (var r = 0; r < xt.Rows; r++)
                {
                    // A fresh model per row, so values never carry over between rows. Setting it
                    // to null marks the row as not to be raised.
                    LimitMoneySharesModel dmn = new LimitMoneySharesModel();

                    // Collects column names only while the header row is being read; for data rows
                    // it stays empty.
                    List<string> listHead = new List<string>();
                    for (int j = 0; j < xt.Columns; j++)
                    {
                        // ReadValue advances to the next cell, so it must run once per column even
                        // for unmapped or rejected cells, or later cells would shift onto the
                        // wrong names.
                        xt.ReadValue(XlTable.BlockType.Bad);
                        // Namespace is empty only before the first header row is stored, so this branch
                        // runs for row 0 of the first table alone.
                        if (Namespace.Count == 0 && r == 0)
                        {
                            dmn = null;

                            listHead.Add(xt.StringValue);
                            continue;
                        }
                        // When IsSend rejects any cell, the else branch nulls the model. Later
                        // mapped cells in that row then fail and are caught, so the row is not
                        // raised.
                        if (IsSend(xt))
                        {
                            try
                            {
                                //  Код фирмы(торгового подразделения) - FIRMID
                                if (Namespace[j].ToUpper() == "FIRMID")
                                    dmn.Firm = xt.StringValue;

                                // Код валюты - CURRCODE
                                if (Namespace[j].ToUpper() == "CURRCODE")
                                    dmn.Currency = xt.StringValue;

                                //  Название коллекции - TAG
                                if (Namespace[j].ToUpper() == "TAG")
                                    dmn.Group = xt.StringValue;

                                //  Код Клиента - CLIENT_CODE
                                if (Namespace[j].ToUpper() == "CLIENT_CODE")
                                    dmn.ClientCode = xt.StringValue;

                                //  Вид лимита - LIMIT_KIND
                                if (Namespace[j].ToUpper() == "LIMIT_KIND")
                                    dmn.LimitKind = xt.StringValue;

                                //  Входящие обязательства - OPENBAL 
                                if (Namespace[j].ToUpper() == "OPENBAL")
                                    dmn.EnterBalance = xt.FloatValue;

                                //  Входящий лимит - OPENLIMIT
                                if (Namespace[j].ToUpper() == "OPENLIMIT")
                                    dmn.OpenLimit = xt.FloatValue;

                                //  Задолженность - CURRENTBAL
                                if (Namespace[j].ToUpper() == "CURRENTBAL")
                                    dmn.CurrentBalance = xt.FloatValue;

                                //  Лимит по сделкам - CURRENTLIMIT
                                if (Namespace[j].ToUpper() == "CURRENTLIMIT")
                                    dmn.CurrentLimit = xt.FloatValue;

                                //  Зарезервированное обеспечение - LOCKED
                                if (Namespace[j].ToUpper() == "LOCKED")
                                    dmn.Locked = xt.FloatValue;

                                //  Задолженность по сделкам - TOTAL
                                if (Namespace[j].ToUpper() == "TOTAL")
                                    dmn.Total = xt.FloatValue;

                                //  Денежные средства - AVAILABLE
                                if (Namespace[j].ToUpper() == "AVAILABLE")
                                    dmn.FreeMoney = xt.FloatValue;

                                //  Задолженность по счету - BALANCE
                                if (Namespace[j].ToUpper() == "BALANCE")
                                    dmn.Balance = xt.FloatValue;

                                //  Коэффициент риска - LEVERAGE
                                if (Namespace[j].ToUpper() == "LEVERAGE")
                                    dmn.Leverage = xt.FloatValue;

                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Namespace shorter than the column count means the table layout
                                // differs from the one the header was read from.
                                var mes = "\"Таблица лимитов по денежным средствам\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                                // Adds the Cfg.DdeLimeiteByCash prefix so the message names the
                                // table it came from.
                                SendMessage(Cfg.DdeLimeiteByCash + " " + mes);
                            }
                            catch (Exception error)
                            {
                                SendMessage(Cfg.DdeLimeiteByCash + " " + error.Message + " Значение=" + Namespace[j]);
                            }

                        }
                        else
                        {
                            dmn = null;
                        }
                    }

                    // Only the header row fills listHead, so Namespace is replaced once, with a
                    // copy rather than the per-row list.
                    if (listHead.Count > 0)
                    {
                        Namespace = new List<string>(listHead);
                    }
                    // The comparison is exact and case-sensitive. For example, a row with CURRCODE
                    // "SUR" is parsed in full but dropped here.
                    if (dmn != null && dmn.Currency == "USD")
                    {
                        _staticQuik.BaseMon.Raise_AddLimitMoneyShares(dmn, _staticQuik);

                    }
                }
            }
            catch (Exception error)
            {
                // An exception that escapes the per-cell handlers lands here and ends processing
                // of the rest of this table.
                SendMessage(Cfg.DdeLimeiteByCash + " " + error.Message);
            }
        }


        /// <summary>
        /// Restarts DDE whatever value isConnected carries.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }
        /// <summary>
        /// Raises the message only while _isShowMessage is false and then sets it. After the first
        /// report, this method drops later messages until the flag is cleared.
        /// </summary>
        private void SendMessage(string mes)
        {
            if (!_isShowMessage)
            {
                _staticQuik.BaseMon.Raise_OnSomething(mes, true);
                _isShowMessage = true;
            }
        }
    }
}
