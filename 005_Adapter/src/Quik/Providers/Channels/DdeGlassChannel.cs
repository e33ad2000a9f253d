/*
 * Builds an order book (Glass) from each DDE table and hands the whole book to
 * QuikClass.UpdateGlass once all rows are read. The symbol comes from the DDE topic name, and the
 * column names come from the first row of the first table received, as in the other channels. Each
 * row becomes one GlassQuotation, a buy when its buy volume is non-zero, otherwise a sell, and
 * rows without a positive price are dropped. Errors go to BaseMon as messages rather than being
 * thrown.
 */
using BelbeNor.Config;
using BelbeNor.Table;
using Adapter.Quik.Providers.XlDde;
using System;
using System.Collections.Generic;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    /// Глубина рынка.
    /// </summary>
    internal class DdeGlassChannel : XlDdeChannel
    {
        private QuikClass _staticQuik;
        private int count;

        public DdeGlassChannel(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }

        /// <summary>
        /// Получить таблицу с ДДЕ сервера.
        /// </summary>
        /// <param name="xt">Таблица с ДДЕ сервера.</param>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            Glass glass = new Glass();
            count += 1;

            try
            {
                // The symbol is the second underscore-separated part of the topic, e.g. "A_B_C"
                // gives "B"; a topic with no underscore throws, and the outer catch then skips the
                // whole table.
                glass.Symbol = topic.Split('_')[1];

                for (int i = 0; i < xt.Rows; ++i)
                {
                    System.Collections.Generic.List<string> columnPrev = new System.Collections.Generic.List<string>();
                    GlassQuotation quotation = new GlassQuotation();
                    // Set once a side has been taken for this row, so the other volume column
                    // cannot overwrite it.
                    bool isHaveData = false;

                    for (int j = 0; j < xt.Columns; ++j)
                    {
                        xt.ReadValue();

                        if (Namespace.Count == 0 && i == 0)
                        {
                            columnPrev.Add(xt.StringValue);
                            continue;
                        }

                        if (!IsSend(xt)) { continue; }

                        try
                        {
                            // Rows before the last are always read; on the last row a cell counts
                            // only when its value differs from the quotation's current Qty by more
                            // than MyEpsilon.
                            if (i != xt.Rows - 1 || i == xt.Rows - 1 && Math.Abs(quotation.Qty - xt.FloatValue) > CfgBelbeNor.MyEpsilon)
                            {
                                // Buy volume is taken first; isHaveData becomes true only when it
                                // is positive, so a zero buy volume leaves the row free for the
                                // sell column.
                                if (Namespace[j].ToUpper() == "BUY_VOLUME" && !isHaveData)
                                {
                                    if (xt.ValueType == XlTable.BlockType.Float)
                                    {
                                        quotation.Qty = (int)xt.FloatValue;
                                        quotation.IsBuy = true;
                                    }

                                    quotation.Qty = (int)xt.FloatValue;
                                    quotation.IsBuy = true;
                                    if (quotation.Qty > 1e-8) { isHaveData = true; }
                                }

                                if (Namespace[j].ToUpper() == "SELL_VOLUME")
                                {
                                    // Sell volume is used only when it is a float cell and no buy
                                    // volume was taken, e.g. buy 0 and sell 5 gives a sell
                                    // quotation of 5.
                                    if (xt.ValueType == XlTable.BlockType.Float && !isHaveData)
                                    {
                                        quotation.Qty = (int)xt.FloatValue;
                                        quotation.IsBuy = false;
                                        isHaveData = true;
                                    }
                                }

                                // Price is read whatever the side.
                                if (Namespace[j].ToUpper() == "PRICE") { quotation.Price = xt.FloatValue; }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            const string s = "\"Стакан\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                            SendMessage($"Стакан {topic} {s}");
                        }
                        catch (Exception ex)
                        {
                            SendMessage($"Стакан {topic} {ex.Message} Значение={Namespace[j]}");
                        }
                    }

                    // The first row of every table is skipped, and a price at or below MyEpsilon
                    // marks an empty level.
                    if (i > 0 && quotation.Price > CfgBelbeNor.MyEpsilon)
                    {
                        if (quotation.IsBuy) { glass.QuotationsBuy.Add(quotation); }
                        // Sells are inserted at the front, which reverses their row order: rows
                        // priced 102, 101, 100 end up as 100, 101, 102.
                        if (!quotation.IsBuy) { glass.QuotationsSell.Insert(0, quotation); }
                    }

                    if (columnPrev.Count > 0)
                    {
                        Namespace = new System.Collections.Generic.List<string>(columnPrev);
                    }
                }

                if (glass != null)
                {
                    // UpdateGlass receives the book once per table, only after every row has been
                    // processed.
                    _staticQuik.UpdateGlass(glass);
                }
            }
            catch (Exception ex)
            {
                SendMessage($"Стакан {topic} {ex.Message}");
            }
        }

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
