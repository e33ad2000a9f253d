/*
 * Converts rows of the QUIK orders DDE table into IOrders objects and raises each through
 * BaseMon.Raise_AddOrders. Row 0 of the first table is stored as the inherited Namespace list of
 * column names. Each later cell is mapped by its exact name. The order number keeps its integer
 * form when the cell is numeric. Buy/sell and status text, in English or Russian, become enum
 * values. Date and time cells are collected separately and joined into Time once the row is
 * complete. Errors are reported once through SendMessage, and a disconnect restarts DDE.
 */
using System;
using System.Collections.Generic;
using Adapter.Config;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using BelbeNor;
using BelbeNor.Table;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels;

/// <summary>
///   Список заявок
/// </summary>
internal class DdeChannelOrderList : XlDdeChannel
{
    /// <summary>
    /// QuikClass whose BaseMon receives orders and error messages.
    /// </summary>
    private QuikClass _staticQuik;

    public DdeChannelOrderList(QuikClass staticQuik)
    {
        _staticQuik = staticQuik;
    }

    /// <summary>
    /// Builds one order per row and raises it after all of its cells are read, since Time needs
    /// both the date and time columns.
    /// </summary>
    protected override void ProcessTable(XlTable xt, string topic)
    {
        try
        {
            for (var r = 0; r < xt.Rows; r++)
            {
                // Typed as the IOrders interface, so only members of that interface are set here.
                IOrders dmn = new OrderModel();
                // Start empty so a table lacking ORDERDATE or ORDERTIME still yields a string to
                // convert, for example " " plus the time.
                var timeOrders = "";
                var dataOders = "";
                // Receives column names on the header row only.
                var listHead = new List<string>();
                for (var j = 0; j < xt.Columns; j++)
                {
                    // Every cell is read in column order so that the reader stays aligned with
                    // Namespace.
                    xt.ReadValue(XlTable.BlockType.Bad);
                    // Header row: names are collected, and the model is nulled so nothing is
                    // raised for this row.
                    if (Namespace.Count == 0 && r == 0)
                    {
                        dmn = null;
                        listHead.Add(xt.StringValue);
                        continue;
                    }

                    // A rejected cell nulls the model. Later mapped cells then throw and are
                    // caught, so the order is not raised.
                    if (IsSend(xt))
                    {
                        try
                        {
                            //   Account 
                            if (Namespace[j] == "ACCOUNT")
                                dmn.Account = xt.StringValue;
                            //   SecCode 
                            if (Namespace[j] == "SECCODE")
                                dmn.Symbol = xt.StringValue;
                            //   ClassCode 
                            if (Namespace[j] == "CLASSCODE")
                                dmn.ClassCode = xt.StringValue;
                            //   OrderNum 
                            if (Namespace[j] == "ORDERNUM")
                                dmn.OrderId = xt.ValueType.ToString().ToUpper() == "FLOAT"
                                    ? ((long)xt.FloatValue).ToString()
                                    : xt.StringValue;
                            //   BuySell 
                            if (Namespace[j] == "BUYSELL")
                                dmn.Operation = xt.StringValue == "B" ? EnumOperation.Buy : EnumOperation.Sell;
                            //   Balance 
                            if (Namespace[j] == "BALANCE")
                                dmn.QuantityRemaining = (int)xt.FloatValue;
                            //   Price 
                            if (Namespace[j] == "PRICE")
                                dmn.Price = xt.FloatValue;
                            //   Qty 
                            if (Namespace[j] == "QTY")
                                dmn.Quantity = (int)xt.FloatValue;
                            //   Status 
                            if (Namespace[j] == "STATUS")
                            {
                                // Six literal values are recognised, in English or Russian. Any
                                // other text leaves Status as the model already had it.
                                if (xt.StringValue == "FILLED")
                                    dmn.Status = EnumOrderStatus.Performed;
                                if (xt.StringValue == "KILLED")
                                    dmn.Status = EnumOrderStatus.Cancel;

                                if (xt.StringValue == "ACTIVE")
                                    dmn.Status = EnumOrderStatus.Active;
                                if (xt.StringValue == "Исполнена")
                                    dmn.Status = EnumOrderStatus.Performed;

                                if (xt.StringValue == "Снята")
                                    dmn.Status = EnumOrderStatus.Cancel;

                                if (xt.StringValue == "Активна")
                                    dmn.Status = EnumOrderStatus.Active;
                            }
                            //   ORDERDATE таблица   
                            if (Namespace[j] == "ORDERDATE") dataOders = xt.StringValue;
                            //   ORDERTIME таблица   
                            if (Namespace[j] == "ORDERTIME") timeOrders = ConfigTermins.GetTime(xt.StringValue);
                            //   ClientCode
                            if (Namespace[j] == "CLIENTCODE")
                                dmn.ClientCode = xt.StringValue;
                            //   TransId
                            if (Namespace[j] == "TRANSID")
                                dmn.UserId = ((int)xt.FloatValue).ToString();
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // Namespace is shorter than the column count, so Namespace[j] is out
                            // of range.
                            SendMessage(Cfg.DdeChannelOrders +
                                        " \"Таблица заявок\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.");
                        }
                        catch (Exception error)
                        {
                            // Covers other per-cell failures, such as an invalid cast. The message
                            // includes the column name.
                            SendMessage(Cfg.DdeChannelOrders + " " + error.Message + " Значение=" + Namespace[j]);
                        }
                    }
                    else
                    {
                        // Marks the whole row as not to be raised.
                        dmn = null;
                    }
                }

                // Runs after every column so that both date and time parts have been seen.
                if (dmn != null)
                {
                   // Joins date and time with a space, for example "dd.mm.yyyy" plus " " plus the
                   // result of ConfigTermins.GetTime, before conversion.
                   dmn.Time = ConfigTermins.ConvertToDateAndTime(dataOders + " " + timeOrders);
                    _staticQuik.BaseMon.Raise_AddOrders(dmn, _staticQuik);
                }

                // Namespace is set only from the header row of the first table.
                if (listHead.Count > 0) Namespace = new List<string>(listHead);
            }
        }
        catch (Exception error)
        {
            // An exception that escapes the cell handlers ends processing of the remaining rows.
            SendMessage(Cfg.DdeChannelOrders + " " + error.Message);
        }
    }

    /// <summary>
    /// Raises only while _isShowMessage is false and then sets it, so this method sends no further
    /// messages until the flag is cleared.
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
    /// Calls QuikUtil.StartDDE whatever isConnected says.
    /// </summary>
    public override void Disconnected(bool isConnected)
    {
        QuikUtil.StartDDE();
    }
}
