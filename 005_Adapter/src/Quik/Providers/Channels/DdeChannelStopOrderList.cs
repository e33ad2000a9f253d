/*
 * Turns each DDE table of stop orders into StopOrderModel objects and raises one add event per
 * data row through the shared QuikClass monitor. The first row of the first table received
 * supplies the column names stored in Namespace; every later cell is mapped by its column index to
 * a model property. Text columns are recognised in both English and Russian forms, and statuses
 * and stop kinds are translated into the library enums. Errors are sent to BaseMon as messages
 * rather than thrown, so processing goes on with the next cell.
 */
using System;
using System.Collections.Generic;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using BelbeNor;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    /// Таблица стоп-заявок.
    /// </summary>
    internal class DdeChannelStopOrderList : XlDdeChannel
    {
        /// <summary>
        /// Shared QUIK object whose BaseMon receives both the stop-order events and the error
        /// messages.
        /// </summary>
        private QuikClass _staticQuik;

        public DdeChannelStopOrderList(QuikClass staticQuik)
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
                    // A fresh model per row, so fields a row does not contain keep the model's
                    // defaults.
                    StopOrderModel model = new StopOrderModel();
                    List<string> columnPrev = new List<string>();

                    for (int j = 0; j < xt.Columns; ++j)
                    {
                        // Every cell is read before any skip, keeping the reader aligned with the
                        // columns.
                        xt.ReadValue();

                        // Header case: only while Namespace is empty and only on row 0; nulling
                        // model keeps the header row from being raised.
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
                            // A float number is cast to long before ToString, so it comes out as a
                            // whole number with no fractional part, e.g. 123456.0 gives "123456";
                            // any other cell type is taken as text.
                            if (Namespace[j] == "STOP_ORDERNUM") { if (xt.ValueType.ToString().ToUpper() == "FLOAT") { model.Number = ((long)xt.FloatValue).ToString(); } else { model.Number = xt.StringValue; } }
                            // DateTime.Parse uses the current culture; text it cannot read lands
                            // in the generic catch, and the row is still raised with Time unset.
                            if (Namespace[j] == "STOP_ORDERTIME") { model.Time = DateTime.Parse(xt.StringValue); }
                            if (Namespace[j] == "STOP_ORDERKIND") { model.TypeStop = GetTypeStop(xt.StringValue); }
                            if (Namespace[j] == "SECCODE") { model.Symbol = xt.StringValue; }
                            if (Namespace[j] == "CLASSCODE") { model.ClassCode = xt.StringValue; }
                            if (Namespace[j] == "BUYSELL")
                            {
                                // Any value other than "B", including an empty cell, is treated as
                                // Sell.
                                if (xt.StringValue == "B") { model.Operation = EnumOperation.Buy; } else { model.Operation = EnumOperation.Sell; }
                            }
                            if (Namespace[j] == "ACCOUNT") { model.Account = xt.StringValue; }
                            if (Namespace[j] == "CONDITION_PRICE") { model.StopPrice = xt.FloatValue; }
                            if (Namespace[j] == "CONDITION_PRICE2") { model.TpActivationPrice = xt.FloatValue; }
                            // The spread and offset flags are true only for the exact text "%";
                            // any other unit text means absolute units.
                            if (Namespace[j] == "SPREAD_UNITS") { model.IsPercentSpread = xt.StringValue == "%"; }
                            if (Namespace[j] == "OFFSET_UNITS") { model.IsPercentOtstupMaxMin = xt.StringValue == "%"; }
                            if (Namespace[j] == "PRICE") { model.Price = xt.FloatValue; }
                            // Quantities are truncated toward zero by the int cast.
                            if (Namespace[j] == "QTY") { model.Quantity = (int)xt.FloatValue; }
                            if (Namespace[j] == "BALANCE") { model.Balance = (int)xt.FloatValue; }
                            if (Namespace[j] == "FILLED_QTY") { model.FilledQuantity = (int)xt.FloatValue; }
                            if (Namespace[j] == "BROKERREF") { model.Comment = xt.StringValue; }
                            if (Namespace[j] == "LINKED_ORDER") { if (xt.ValueType.ToString().ToUpper() == "FLOAT") { model.NumberOrder = ((long)xt.FloatValue).ToString(); } else { model.NumberOrder = xt.StringValue; } }
                            // English and Russian status texts map to the same values; unmatched
                            // text leaves Status unchanged.
                            if (Namespace[j] == "STATUS")
                            {
                                if (xt.StringValue == "FILLED") { model.Status = EnumOrderStatus.Performed; }
                                if (xt.StringValue == "KILLED") { model.Status = EnumOrderStatus.Cancel; }
                                if (xt.StringValue == "ACTIVE") { model.Status = EnumOrderStatus.Active; }
                                if (xt.StringValue == "Исполнена") { model.Status = EnumOrderStatus.Performed; }
                                if (xt.StringValue == "Снята") { model.Status = EnumOrderStatus.Cancel; }
                                if (xt.StringValue == "Активна") { model.Status = EnumOrderStatus.Active; }
                            }
                            // The result column is matched against English and Russian
                            // descriptions; an empty cell gives None, and unmatched text leaves
                            // Result unchanged.
                            if (Namespace[j] == "STATUS_DESC")
                            {
                                if (xt.StringValue == "ORDER SENT TO TS") { model.Result = EnumOrderStatus.Active; }
                                if (xt.StringValue == "LIMITS CHECK FAILED") { model.Result = EnumOrderStatus.Rejected; }
                                if (xt.StringValue == "Не прошла контроль лимитов") { model.Result = EnumOrderStatus.Rejected; }
                                if (xt.StringValue == "COORDER KILLED") { model.Result = EnumOrderStatus.Cancel; }
                                if (xt.StringValue == "COORDER FILLED") { model.Result = EnumOrderStatus.Performed; }
                                if (xt.StringValue == "") { model.Result = EnumOrderStatus.None; }
                                if (xt.StringValue == "KILLED") { model.Result = EnumOrderStatus.Cancel; }
                                if (xt.StringValue == "REJECTED BY TS") { model.Result = EnumOrderStatus.Rejected; }

                                if (xt.StringValue == "Выставлена заявка в ТС") { model.Result = EnumOrderStatus.Active; }
                                if (xt.StringValue == "Связ. заявка снята") { model.Result = EnumOrderStatus.Cancel; }
                                if (xt.StringValue == "Связ. заявка исполнена") { model.Result = EnumOrderStatus.Performed; }
                                if (xt.StringValue == "") { model.Result = EnumOrderStatus.None; }
                                if (xt.StringValue == "Снята") { model.Result = EnumOrderStatus.Cancel; }
                                if (xt.StringValue == "Отвергнута ТС") { model.Result = EnumOrderStatus.Rejected; }
                            }

                            // UID goes through long and TRANSID through int, so both become
                            // whole-number strings.
                            if (Namespace[j] == "UID") { model.Uid = Convert.ToString((long)xt.FloatValue); }
                            if (Namespace[j] == "TRANSID") { model.Id = ((int)xt.FloatValue).ToString(); }
                            if (Namespace[j] == "CLIENTCODE") { model.ClientCode = xt.StringValue; }
                            if (Namespace[j] == "OFFSET") { model.OtstupMaxMin = xt.FloatValue; }
                            if (Namespace[j] == "SPREAD") { model.Spread = xt.FloatValue; }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            const string s = "\"Таблица стоп-заявок\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                            SendMessage($"{Cfg.DdeChannelStopOrders} {s}");
                        }
                        catch (Exception ex)
                        {
                            SendMessage($"{Cfg.DdeChannelStopOrders} {ex.Message} Значение={Namespace[j]}");
                        }

                        #endregion
                    }

                    // A row whose cell threw inside the inner try is still raised, with that field
                    // left unchanged.
                    if (model != null)
                    {
                        _staticQuik.BaseMon.Raise_AddStopOrders(model, _staticQuik);
                    }

                    if (columnPrev.Count > 0)
                    {
                        // Namespace is replaced only after the header row is complete, so rows 1
                        // and later of the same table already use it.
                        Namespace = new System.Collections.Generic.List<string>(columnPrev);
                    }
                }
            }
            catch (Exception ex)
            {
                SendMessage($"{Cfg.DdeChannelStopOrders} {ex.Message}");
            }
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

        public override void Disconnected(bool isConnected)
        {
            // Restarts DDE through QuikUtil whatever isConnected says.
            QuikUtil.StartDDE();
        }

        /// <summary>
        /// Maps the terminal's Russian stop-kind labels to EnumStopOrders; any other text,
        /// including plain stop-limit labels, gives Null.
        /// </summary>
        private EnumStopOrders GetTypeStop(string type)
        {
            if (type == "Тэйк-профит") { return EnumStopOrders.TakeProfitLimitOrder; }
            if (type == "Тэйк-профит и стоп-лимит") { return EnumStopOrders.StopAndProfit; }
            if (type == "Со связ. заявкой") { return EnumStopOrders.LinkedOrder; }
            return EnumStopOrders.Null;
        }
    }
}
