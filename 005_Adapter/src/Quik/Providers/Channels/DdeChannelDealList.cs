/*
 * Parses DDE blocks of the QUIK deals table into DealModel objects and raises each one through
 * BaseMon.AddDeals. The first row of the first block supplies the column names while Namespace is
 * empty; later cells are matched to fields by exact name. A per-cell exception skips only that
 * cell, and the row is still raised. Trade date and time are joined after the row is read.
 */
using Adapter.Config;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using BelbeNor;

using System;
using System.Collections.Generic;
using ETS.Util;


namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    /// Список сделок
    /// </summary>
    internal class DdeChannelDealList : XlDdeChannel
    {
        /// <summary>
        /// Shared QUIK state whose BaseMon receives every deal and error message.
        /// </summary>
        private QuikClass _staticQuik;

        public DdeChannelDealList(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        // Все возможные параметры см. в разделе "Заказ Таблиц", пункт "121 Таблица сделок"
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                for (int row = 0; row < xt.Rows; row++)
                {
                    // Date and time columns can appear in any order, so they are kept apart and
                    // combined after the row.
                    string tradeTime = "";
                    string tradeDate = "";
                    DealModel quoteEvent = new DealModel();
                    // Header names are buffered and copied into Namespace after row 0, so header
                    // cells are never read as deal values.
                    List<string> nameSpaceBackUp = new List<string>();

                    for (int col = 0; col < xt.Columns; col++)
                    {
                        // One read per cell keeps the stream aligned to rows even when the row is
                        // dropped.
                        xt.ReadValue();
                        if (Namespace.Count == 0 && row == 0)
                        {
                            quoteEvent = null;
                            nameSpaceBackUp.Add(xt.StringValue);
                        }
                        else
                        {
                            // A cell IsSend rejects nulls quoteEvent (else branch), so the deal is
                            // not raised.
                            if (IsSend(xt))
                            {
                                try
                                {
                                    if (Namespace[col] == "TRADEDATE")
                                        tradeDate = xt.StringValue;
                                    if (Namespace[col] == "TRADETIME")
                                        tradeTime = ConfigTermins.GetTime(xt.StringValue);
                                    if (Namespace[col] == "TRADENUM")
                                    {
                                        // Float ids are cast to long before ToString, so 987654.0
                                        // becomes "987654"; text ids are kept as they are.
                                        if (xt.ValueType.ToString().ToUpper() == "FLOAT")
                                            quoteEvent.TradeId = ((long)xt.FloatValue).ToString();
                                        else
                                            quoteEvent.TradeId = xt.StringValue;
                                    }
                                    if (Namespace[col] == "ORDERNUM")
                                    {
                                        if (xt.ValueType.ToString().ToUpper() == "FLOAT")
                                            quoteEvent.OrderId = ((long)xt.FloatValue).ToString();
                                        else
                                            quoteEvent.OrderId = xt.StringValue;
                                    }
                                    if (Namespace[col] == "CLASSCODE")
                                        quoteEvent.ClassCode = xt.StringValue;
                                    if (Namespace[col] == "SECCODE")
                                        quoteEvent.Symbol = xt.StringValue;
                                    // Any value other than exactly BUY is recorded as Sell.
                                    if (Namespace[col] == "BUYSELL")
                                        if (xt.StringValue == "BUY")
                                            quoteEvent.Operation = EnumOperation.Buy;
                                        else quoteEvent.Operation = EnumOperation.Sell;
                                    if (Namespace[col] == "ACCOUNT")
                                        quoteEvent.Account = xt.StringValue;
                                    if (Namespace[col] == "PRICE")
                                        quoteEvent.Price = xt.FloatValue;
                                    if (Namespace[col] == "QTY")
                                        quoteEvent.Quantity = (int)xt.FloatValue;
                                    if (Namespace[col] == "BROKERREF")
                                        quoteEvent.Comment = xt.StringValue;
                                    if (Namespace[col] == "CLIENTCODE")
                                        quoteEvent.ClientCode = xt.StringValue;
                                    if (Namespace[col] == "VALUE")
                                        quoteEvent.Volume = xt.FloatValue;

                                    continue;
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    // Column index past the stored header: the cell is skipped,
                                    // and the text is shown only if no message has been shown yet.
                                    string message = "\"Таблица сделок\" в разных терминалах настроены по разному. \n\r" +
                                        "Для правильной настройки таблице ознакомьтесь с инструкцией.\n\r" +
                                        "Необходимо чтоб название и количество выводимых параметров совпадало.";
                                    SendMessage(Cfg.DdeChannelDealsList + " " + message);
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    // Other conversion errors also skip just this cell, and the
                                    // deal is still raised with the field left unset.
                                    SendMessage(Cfg.DdeChannelDealsList + " " + ex.Message + " Значение=" + Namespace[col]);
                                    continue;
                                }
                            }
                            else
                            {
                                quoteEvent = null;
                            }
                        }
                    }

                    // Only rows that are not the header and had no rejected cell are raised.
                    if (quoteEvent != null)
                    {
                        // Date and time are joined with a space before parsing; a missing column
                        // leaves its part empty.
                        quoteEvent.DateTrade = ConfigTermins.ConvertToDateAndTime((tradeDate + " " + tradeTime));

                        _staticQuik.BaseMon.Raise_AddDeals(quoteEvent, _staticQuik);
                    }

                    // Column names take effect only once the header row has been read in full.
                    if (nameSpaceBackUp.Count > 0)
                        Namespace = new List<string>(nameSpaceBackUp);
                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-cell catches abandons the rest of the block.
                SendMessage(Cfg.DdeChannelDealsList + " " + ex.Message);
            }
        }

        /// <summary>
        /// Reports at most one message: once _isShowMessage is set, nothing in this class clears
        /// it.
        /// </summary>
        private void SendMessage(string mes)
        {
            if (_isShowMessage) return;

            _staticQuik.BaseMon.Raise_OnSomething(mes, true);
            _isShowMessage = true;
        }

        /// <summary>
        /// Only restarts DDE; isConnected is not read.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }
    }
}
