using System;
using System.Collections.Generic;
using Adapter.Quik.Model.Tables;
using Adapter.Quik.Providers.XlDde;
using ETS.Util;

namespace Adapter.Quik.Providers.Channels
{
    /// <summary>
    ///Таблица ограничений  по клиентским счетам
    /// </summary>
    internal class DdeChannelLimiteMoneyFutures : XlDdeChannel
    {
        private QuikClass _staticQuik;
        public DdeChannelLimiteMoneyFutures(QuikClass staticQuik)
        {
            _staticQuik = staticQuik;
        }
        /// <summary>
        /// Each row is read cell by cell with ReadValue, so cells must be consumed in column order
        /// even when a value is not mapped. The first row of the first table, while Namespace is empty,
        /// is taken as the header row.
        /// </summary>
        protected override void ProcessTable(XlTable xt, string topic)
        {
            try
            {
                // A failure anywhere in the table lands in the outer catch and drops the remaining
                // rows of this table.
                for (var r = 0; r < xt.Rows; r++)
                {
                    LimitMoneyFuturesModel dmn = new LimitMoneyFuturesModel();

                    List<string> listHead = new List<string>();
                    for (int j = 0; j < xt.Columns; j++)
                    {
                        // ReadValue must run before the header check so that the header cells are
                        // consumed too; skipping it would shift every later cell into the wrong
                        // column.
                        xt.ReadValue(XlTable.BlockType.Bad);
                        // Namespace persists across calls, so only the very first table supplies column
                        // names. Later tables are mapped by position against those names.
                        if (Namespace.Count == 0 && r == 0)
                        {
                            // A header row is never forwarded as a model.
                            dmn = null;

                            listHead.Add(xt.StringValue);
                            continue;
                        }
                        // A single cell that fails IsSend nulls the model for the whole row. A
                        // later cell that passes IsSend then hits a null dmn, which is caught and
                        // reported through SendMessage.
                        if (IsSend(xt))
                        {
                            try
                            {
                                //  Коды фирмы и торгующего подразделения  - FIRMID
                                if (Namespace[j] == "FIRMID")
                                    dmn.Company = xt.StringValue;

                                // Идентификатор ТС - TRDACCID, ClientCode
                                if (Namespace[j] == "TRDACCID")
                                {
                                    // TRDACCID fills Account, Exchange and ClientCode with the
                                    // same value.
                                    dmn.Account = xt.StringValue;
                                    dmn.Exchange = xt.StringValue;
                                    dmn.ClientCode = xt.StringValue;
                                }

                                // Тип лимита - LIMIT_TYPE
                                if (Namespace[j] == "LIMIT_TYPE")
                                    dmn.TypeLimit = xt.StringValue;

                                //   Коэффициент ликвидности - LIQUIDITY_COEFF
                                if (Namespace[j] == "LIQUIDITY_COEFF")
                                    dmn.LiquidityCoeff = xt.FloatValue;

                                // Входящие обязательства - CBP_PREV_LIMIT
                                if (Namespace[j] == "CBP_PREV_LIMIT")
                                    dmn.EnterBalance = xt.FloatValue;

                                // Денежные средства - CBPLIMIT
                                if (Namespace[j] == "CBPLIMIT")
                                    dmn.Balance = xt.FloatValue;

                                // Требования ГО за позиции - CBPLUSED
                                if (Namespace[j] == "CBPLUSED")
                                    dmn.CurrentEmptyPosition = xt.FloatValue;

                                // Требования ГО для выставленных заявок - CBPLUSED_FOR_ORDERS
                                if (Namespace[j] == "CBPLUSED_FOR_ORDERS")
                                    dmn.CurrentEmptyOrder = xt.FloatValue;

                                // Требования ГО для открытых позиций - CBPLUSED_FOR_POSITIONS
                                if (Namespace[j] == "CBPLUSED_FOR_POSITIONS")
                                    dmn.CurrentEmptyOpen = xt.FloatValue;

                                // Свободные средства - CBPLPLANNED
                                if (Namespace[j] == "CBPLPLANNED")
                                    dmn.FreeMoney = xt.FloatValue;

                                // Вариационная маржа - VARMARGIN
                                if (Namespace[j] == "VARMARGIN")
                                    dmn.VariableMarga = xt.FloatValue;

                                // Накопленная прибыль - ACCRUEDINT
                                if (Namespace[j] == "ACCRUEDINT")
                                    dmn.Dohod = xt.FloatValue;

                                // Премия по опционам - OPTIONS_PREMIUM
                                if (Namespace[j] == "OPTIONS_PREMIUM")
                                    dmn.BonusByOption = xt.FloatValue;

                                // Биржевые сборы - TS_COMISSION
                                if (Namespace[j] == "TS_COMISSION")
                                    dmn.ExchangeFee = xt.FloatValue;

                                // Выделенное ГО - KGO
                                if (Namespace[j] == "KGO")
                                    dmn.CountGo = xt.FloatValue;
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // This is raised when Namespace has fewer entries than the table has
                                // columns, for example when terminals were set up with different
                                // column lists.
                                var mes = "\"Таблица ограничений по клиентским счетам\" в разных терминалах настроены по разному. \n\rДля правильной настройки таблице ознакомьтесь с инструкцией.\n\rНеобходимо чтоб название и количество выводимых параметров совпадало.";
                                SendMessage(Cfg.DdeChannelLimiteByAccount + " " + mes);
                            }
                            catch (Exception error)
                            {
                                // Namespace[j] is evaluated again here. If it throws, the exception
                                // escapes to the outer catch and ends the table.
                                SendMessage(Cfg.DdeChannelLimiteByAccount + " " + error.Message + " Значение=" + Namespace[j]);
                            }

                        }
                        else
                        {
                            dmn = null;
                        }
                    }

                    // Only rows whose TypeLimit is the money-limit type, compared
                    // case-insensitively with or without the space, are forwarded. If TYPE_LIMIT
                    // was not among the columns, TypeLimit is null and ToUpper throws, which
                    // aborts the rest of the table.
                    if (dmn != null)
                        if (dmn != null)
                            if (dmn.TypeLimit.ToUpper() == "ДЕН. СРЕДСТВА" || dmn.TypeLimit.ToUpper() == "ДЕН.СРЕДСТВА")
                            {
                                _staticQuik.BaseMon.Raise_AddLimitMoneyShares(dmn, _staticQuik);
                            }

                    // listHead is filled only on the header row, so Namespace is set once and then
                    // stays fixed.
                    if (listHead.Count > 0)
                    {
                        Namespace = new List<string>(listHead);
                    }
                }
            }
            catch (Exception error)
            {
                SendMessage(Cfg.DdeChannelLimiteByAccount + " " + error.Message);
            }
        }

        /// <summary>
        /// Делегат переадресации
        /// </summary>
        /// <param name="dl">Ограничения по валюте</param>
        public delegate void CurrentDataModelDelegate(LimitMoneyFuturesModel dl);


        /// <summary>
        /// Any disconnect restarts the DDE server regardless of isConnected.
        /// </summary>
        public override void Disconnected(bool isConnected)
        {
            QuikUtil.StartDDE();
        }
        /// <summary>
        /// Only the first message ever reaches the user, because _isShowMessage is never reset
        /// here. Later errors from this channel are silently dropped.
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
