/*
 * Parses the client-portfolio DDE table into LimitMoneySharesModel rows and raises each through
 * BaseMon.Raise_AddLimitMoneyShares. Row 0 of the first table becomes the inherited Namespace
 * list. Later cells are matched against upper-cased column names, and some columns feed more than
 * one field. After a row is raised, it may also produce a LimitMoneyFuturesModel for a separate
 * futures account, raised through the same event. Errors are reported once through SendMessage,
 * and a disconnect restarts DDE.
 */
using System;
using System.Collections.Generic;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    ///  распределение лимитов по клиентским счетам  И СОБСТВЕННЫМ СРЕДСТВАМ
    /// </summary>
    internal class DdeChannelPortfel : XlDdeChannel
    {
        /// <summary>
        /// QuikClass whose BaseMon receives both models and messages.
        /// </summary>
        private QuikClass _staticQuik;
        public DdeChannelPortfel(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }
        /// <summary>
        /// Reads each row fully, stores the header once, then raises the row and, when the
        /// condition holds, a derived futures entry.
        /// </summary>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                for (var r = 0; r < xt.Rows; r++)
                {
                    // One model per row. It is nulled on the header row or when IsSend rejects a
                    // cell.
                    LimitMoneySharesModel dmn = new LimitMoneySharesModel();

                    List<string> listHead = new List<string>();
                    for (int j = 0; j < xt.Columns; j++)
                    {
                        // One read per column keeps j aligned with Namespace; skipping a read
                        // would shift every later value.
                        xt.ReadValue(XlTable.BlockType.Bad);
                        // Row 0 of the first table provides Namespace; later tables rely on it by
                        // position.
                        if (Namespace.Count == 0 && r == 0)
                        {
                            // The header row produces column names only, never a model.
                            dmn = null;

                            listHead.Add(xt.StringValue);
                            continue;
                        }
                        // A rejected cell nulls the model, so the row and its derived futures
                        // entry are both dropped.
                        if (IsSend(xt))
                        {
                            try
                            {
                                //  Код фирмы(торгового подразделения) - FIRMID
                                if (Namespace[j].ToUpper() == "FIRMID")
                                {
                                    // FIRMID fills both Firm and Exchange with the same text.
                                    dmn.Firm = xt.StringValue;
                                    dmn.Exchange = xt.StringValue;
                                }
                                // Код валюты - CURRCODE
                                if (Namespace[j].ToUpper() == "CURRCODE")
                                    dmn.Currency = xt.StringValue;

                                //  Название коллекции - TAG
                                if (Namespace[j].ToUpper() == "TAG")
                                    dmn.Group = xt.StringValue;

                                //  Код Клиента - CLIENTCODE
                                if (Namespace[j].ToUpper() == "CLIENTCODE")
                                    dmn.ClientCode = xt.StringValue;

                                //  Вид лимита - LIMIT_KIND
                                if (Namespace[j].ToUpper() == "LIMIT_KIND")
                                    dmn.LimitKind = xt.StringValue;

                                //  Входящие обязательства - INALLASSETS 
                                if (Namespace[j].ToUpper() == "INALLASSETS")
                                    dmn.EnterBalance = xt.FloatValue;

                                //  Входящий лимит - OPENLIMIT
                                if (Namespace[j].ToUpper() == "OPENLIMIT")
                                    dmn.OpenLimit = xt.FloatValue;

                                //  Задолженность - ALLASSETS
                                if (Namespace[j].ToUpper() == "ALLASSETS")
                                    dmn.CurrentBalance = xt.FloatValue;

                                //  Лимит по сделкам - LIMALL
                                if (Namespace[j].ToUpper() == "LIMALL")
                                    dmn.CurrentLimit = xt.FloatValue;

                                //  Зарезервированное обеспечение - LOCKED
                                if (Namespace[j].ToUpper() == "LOCKED")
                                    dmn.Locked = xt.FloatValue;

                                //  Задолженность по сделкам - TOTAL
                                if (Namespace[j].ToUpper() == "TOTAL")
                                    dmn.Total = xt.FloatValue;

                                //  Денежные средства - AVAILABLE 
                                if (Namespace[j].ToUpper() == "AVAILABLE" || Namespace[j].ToUpper() == "TOTALMONEYBAL")
                                    dmn.FreeMoney = xt.FloatValue;

                                //  Задолженность по счету - ALLASSETS
                                if (Namespace[j].ToUpper() == "ALLASSETS")
                                    dmn.Balance = xt.FloatValue;

                                //  Коэффициент риска - LEVERAGE
                                if (Namespace[j].ToUpper() == "LEVERAGE")
                                    dmn.Leverage = xt.FloatValue;

                                //  Является ли клиентский счет срочным - ISFUTURES
                                if (Namespace[j].ToUpper() == "ISFUTURES")
                                    dmn.EbsFutureAccount = xt.StringValue;

                                //  Коэффициент ликвидности - FUNDSLEVEL
                                if (Namespace[j].ToUpper() == "FUNDSLEVEL")
                                    dmn.FundLevel = xt.FloatValue;

                                //   Объем длинной позиции – VALLONG
                                if (Namespace[j].ToUpper() == "VALLONG")
                                    dmn.Longs = xt.FloatValue;

                                //   Объем короткой позиции – VALSHORT
                                if (Namespace[j].ToUpper() == "VALSHORT")
                                    dmn.Shorts = xt.FloatValue;
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Namespace is shorter than the table's column count, so the
                                // lookup by position failed.
                                var mes = "\"Клиентский портфель\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                                SendMessage(Cfg.DdeChannelportfel + " " + mes);
                            }
                            catch (Exception error)
                            {
                                // Reports other per-cell failures with the column name attached.
                                SendMessage(Cfg.DdeChannelportfel + " " + error.Message + " Значение=" + Namespace[j]);
                            }

                        }
                        else
                        {
                            // Nulls the model so this row is not raised.
                            dmn = null;
                        }
                    }

                    // Only the header row fills listHead, so Namespace is replaced once, with a
                    // copy.
                    if (listHead.Count > 0)
                    {
                        Namespace = new List<string>(listHead);
                    }

                    // The shares-style row is raised first, then the futures entry derived from
                    // it.
                    if (dmn != null)
                    {
                        _staticQuik.BaseMon.Raise_AddLimitMoneyShares(dmn, _staticQuik);

                        // Если срочный счет отличается от клиентского кода и задолженность положительна
                        if (dmn.ClientCode != dmn.EbsFutureAccount && dmn.CurrentBalance > 0)
                        {
                            // ALLASSETS fills both CurrentBalance and Balance, so CurrentBalance >
                            // 0 also means Balance > 0. Example: ClientCode "C1", ISFUTURES "F1",
                            // ALLASSETS 500, INALLASSETS 400 gives Account "F1", FreeMoney 500,
                            // Balance 400.
                            LimitMoneyFuturesModel futures = new LimitMoneyFuturesModel();
                            futures.Account = dmn.EbsFutureAccount;
                            futures.FreeMoney = dmn.Balance;
                            futures.Balance = dmn.EnterBalance;
                            // Cfg.Ebs marks this entry as derived from the portfolio table rather
                            // than read from a futures limits table.
                            futures.TypeLimit = Cfg.Ebs;
                            _staticQuik.BaseMon.Raise_AddLimitMoneyShares(futures, _staticQuik);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // An exception escaping the cell handlers ends the rest of this table.
                SendMessage(Cfg.DdeChannelportfel + " " + error.Message);
            }

        }

        /// <summary>
        /// Raises only while _isShowMessage is false, then sets it; later messages are dropped
        /// until the flag is cleared.
        /// </summary>
        private void SendMessage(string mes)
        {
            if (!_isShowMessage)
            {
                _staticQuik.BaseMon.Raise_OnSomething(mes, true);
                _isShowMessage = true;
            }
        }


        /// <summary>
        /// Restarts DDE without looking at isConnected.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }
    }
}
