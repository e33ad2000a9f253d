/*
 * Turns each DDE table of share position limits into PositionSharesModel objects and raises one
 * add event per data row through the shared QuikClass monitor. The first row of the first table
 * received is the header: its cell texts become the column-name list (Namespace), and later cells
 * are mapped to model properties by their column index into that list. Problems are sent through
 * SendMessage to BaseMon as messages, not thrown, so one bad cell does not stop the rest of the
 * table.
 */
using Adapter.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using System;
using System.Collections.Generic;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    internal class DdeChannelPositionShares : XlDdeChannel
    {
        /// <summary>
        /// Shared QUIK object whose BaseMon receives both the position events and the error
        /// messages.
        /// </summary>
        private QuikClass _staticQuik;

        public DdeChannelPositionShares(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        /// <summary>
        /// Получить таблицу с ДДЕ сервера.
        /// </summary>
        /// <param name="xt">Таблица с ДДЕ сервера.</param>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                for (int i = 0; i < xt.Rows; ++i)
                {
                    PositionSharesModel model = new PositionSharesModel();
                    List<string> columnPrev = new List<string>();

                    for (int j = 0; j < xt.Columns; ++j)
                    {
                        // ReadValue comes before every skip, so the cells of a row are consumed in
                        // order even when the row is dropped or used as the header.
                        xt.ReadValue();

                        // Header case: only while no column names are known and only on row 0;
                        // nulling model keeps the header row from being raised.
                        if (Namespace.Count == 0 && i == 0)
                        {
                            model = null;
                            columnPrev.Add(xt.StringValue);
                            continue;
                        }

                        // When IsSend rejects a cell, the whole row is dropped, but its remaining
                        // cells are still read.
                        if (!IsSend(xt)) { model = null; continue; }

                        #region

                        try
                        {
                            // Namespace[j] throws ArgumentOutOfRangeException when the table has
                            // more columns than the stored header, which the first catch reports
                            // as a terminal layout mismatch. CURRENTBAL and BALANCE both write
                            // Balance, so when both columns exist the one further right wins.
                            if (Namespace[j] == "FIRMID") { model.Firm = xt.StringValue; }
                            if (Namespace[j] == "SEC_SHORT_NAME") { model.NameSymbol = xt.StringValue; }
                            if (Namespace[j] == "SECURITY") { model.Symbol = xt.StringValue; }
                            if (Namespace[j] == "TRDACCID") { model.Account = xt.StringValue; }
                            if (Namespace[j] == "CLIENT_CODE") { model.ClientCode = xt.StringValue; }
                            // The int cast truncates toward zero, e.g. 12.7 becomes 12.
                            if (Namespace[j] == "OPENBAL") { model.EnterBalance = (int)xt.FloatValue; }
                            if (Namespace[j] == "OPENLIMIT") { model.EnterLimit = (int)xt.FloatValue; }
                            if (Namespace[j] == "CURRENTBAL") { model.Balance = (int)xt.FloatValue; }
                            if (Namespace[j] == "CURRENTLIMIT") { model.CurrentLimit = (int)xt.FloatValue; }
                            if (Namespace[j] == "LOCKED") { model.Block = (int)xt.FloatValue; }
                            if (Namespace[j] == "TOTAL") { model.Full = (int)xt.FloatValue; }
                            if (Namespace[j] == "AVAILABLE") { model.Available = (int)xt.FloatValue; }
                            if (Namespace[j] == "BALANCE") { model.Balance = (int)xt.FloatValue; }
                            if (Namespace[j] == "WA_POSITION_PRICE") { model.PriceAcquisition = xt.FloatValue; }
                            if (Namespace[j] == "LIMIT_KIND") { model.TypeLimit = xt.StringValue; }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            const string s = "\"Таблица лимитов по бумагам\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                            SendMessage(Cfg.DdeChannelLimiteToEmitent + " " + s);
                        }
                        catch (Exception ex)
                        {
                            SendMessage($"{Cfg.DdeChannelLimiteToEmitent} {ex.Message} Значение={Namespace[j]}");
                        }

                        #endregion
                    }

                    // A row whose cell threw inside the inner try is still raised, with that field
                    // left unchanged.
                    if (model != null)
                    {
                        _staticQuik.BaseMon.Raise_AddPositionShares(model, _staticQuik);
                    }

                    if (columnPrev.Count > 0)
                    {
                        // Namespace is replaced only after the whole header row is read, so rows 1
                        // and later of the same table are already mapped by it.
                        Namespace = new System.Collections.Generic.List<string>(columnPrev);
                    }
                }
            }
            catch (Exception ex)
            {
                SendMessage(Cfg.DdeChannelLimiteToEmitent + " " + ex.Message);
            }
        }

        /// <summary>
        /// Restarts DDE through QuikUtil whatever isConnected says.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }

        private void SendMessage(string mes)
        {
            // Only the first message reaches BaseMon; nothing in this class clears _isShowMessage
            // again.
            if (!_isShowMessage)
            {
                _staticQuik.BaseMon.Raise_OnSomething(mes, true);
                _isShowMessage = true;
            }
        }
    }
}
