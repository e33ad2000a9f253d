/*
 * Turns rows of the futures client-positions DDE table into PositionFuturesModel objects and
 * raises each one through BaseMon.Raise_AddPositionShares without filtering. Row 0 of the first
 * table is kept as the inherited Namespace list of column names. Each later cell is matched by
 * exact, case-sensitive name. Net position counts are truncated to int, and margin and price
 * values are kept as floats. Errors are reported once through SendMessage, and a disconnect
 * restarts DDE.
 */
using System;
using System.Collections.Generic;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    ///  позиций по клиентским счетам
    /// </summary>
    internal class DdeChannelPositionFutures : XlDdeChannel
    {
        /// <summary>
        /// QuikClass whose BaseMon receives positions and error messages.
        /// </summary>
        private QuikClass _staticQuik;
        public DdeChannelPositionFutures(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        /// <summary>
        /// Builds one position per row. It is raised only when every cell passed IsSend and the row
        /// is not the header.
        /// </summary>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                for (var r = 0; r < xt.Rows; r++)
                {
                    // A fresh model per row, nulled on the header row or when a cell is rejected.
                    PositionFuturesModel dmn = new PositionFuturesModel();

                    List<string> listHead = new List<string>();
                    for (int j = 0; j < xt.Columns; j++)
                    {
                        // Exactly one read per column keeps j matched to Namespace[j].
                        xt.ReadValue(XlTable.BlockType.Bad);
                        // Namespace is empty only until the first header is stored, so only row 0
                        // of that first table supplies names.
                        if (Namespace.Count == 0 && r == 0)
                        {
                            dmn = null;

                            listHead.Add(xt.StringValue);
                            continue;
                        }
                        // A rejected cell nulls the model. Later mapped cells then throw and are
                        // caught, so the row is not raised.
                        if (IsSend(xt))
                        {
                            try
                            {
                                //  Коды фирмы и торгующего подразделения  - FIRMID
                                if (Namespace[j] == "FIRMID")
                                    dmn.Company = xt.StringValue;

                                //  Идентификатор торгового счета - TRDACCID
                                if (Namespace[j] == "TRDACCID")
                                    dmn.ClientCode = xt.StringValue;

                                // Код финансового инструмента - SECCODE 
                                if (Namespace[j] == "SECCODE")
                                {
                                    // SECCODE fills both Symbol and NameSymbol with the same code.
                                    dmn.Symbol = xt.StringValue;
                                    dmn.NameSymbol = xt.StringValue;
                                }

                                // Входящие обязательства - START_NET
                                if (Namespace[j] == "START_NET")
                                    dmn.EnterBalance = (int)xt.FloatValue;

                                // Задолженность - TOTAL_NET
                                if (Namespace[j] == "TOTAL_NET")
                                    dmn.Balance = (int)xt.FloatValue;

                                // Планируемое свободное ГО  - CBPLPLANNED
                                if (Namespace[j] == "CBPLPLANNED")
                                    dmn.PlanEmptyPos = xt.FloatValue;

                                //   Вариационная маржа - VARMARGIN
                                if (Namespace[j] == "VARMARGIN")
                                    dmn.VariableMarga = xt.FloatValue;

                                //  Эффективная цена позиции - AVRPOSNPRICE
                                if (Namespace[j] == "AVRPOSNPRICE")
                                    dmn.EffectPricePos = xt.FloatValue;

                                //    Балансовая стоимость позиции - POSITIONVALUE
                                if (Namespace[j] == "POSITIONVALUE")
                                    dmn.CostPos = xt.FloatValue;


                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Namespace has fewer names than the table has columns, so
                                // Namespace[j] was out of range.
                                var mes = "\"Позиции по клиентским счетам\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                                SendMessage(Cfg.DdeChannelPositionToClientAccount + " " + mes);
                            }
                            catch (Exception error)
                            {
                                // Other per-cell failures are reported with the column name
                                // attached.
                                SendMessage(Cfg.DdeChannelPositionToClientAccount + " " + error.Message + " Значение=" + Namespace[j]);
                            }

                        }

                        else
                        {
                            // Drops the row from being raised.
                            dmn = null;

                        }
                    }
                    // Every complete data row is raised; unlike the money-limit channels, there is
                    // no filter on its values.
                    if (dmn != null)
                    {
                        _staticQuik.BaseMon.Raise_AddPositionShares(dmn, _staticQuik);
                    }

                    // The header row stores the names as a copy; data rows leave Namespace
                    // unchanged.
                    if (listHead.Count > 0)
                    {
                        Namespace = new List<string>(listHead);
                    }
                }
            }
            catch (Exception error)
            {
                // An exception escaping the cell handlers ends processing of the remaining rows.
                SendMessage(Cfg.DdeChannelPositionToClientAccount + " " + error.Message);
            }
        }

        /// <summary>
        /// Calls QuikUtil.StartDDE regardless of isConnected.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }

        /// <summary>
        /// Raises only while _isShowMessage is false and then sets it, so later messages are
        /// dropped until the flag is cleared.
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
