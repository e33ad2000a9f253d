/*
 * Builds the semicolon-separated KEY=VALUE; text of a trading transaction from a
 * ParamOfTransactionModel, and lets derived handlers raise connection-status and
 * transaction-status events to subscribers. GetstringFormatTransaction keeps no state, so calls
 * can come in any order. Fields shared by all order kinds come first. TypeOrder then selects which
 * ACTION block is appended.
 */
using System.Globalization;
using BelbeNor;

namespace Adapter.Providers.QuikIo
{
    public abstract class AbstractEventHandlers
    {
        public event StatusEventHandler OnStatusChanged;
        public event TransEventHandler OnStatusTrans;

        public virtual void OnChangedStatus(string msgError, string name, bool isConnect, object sender)
        {
            // Copying the delegate to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a NullReferenceException.
            StatusEventHandler temp = OnStatusChanged;
            if (temp != null)
                temp(msgError, name, isConnect, sender);
        }
        /// <summary>
        /// Passes its four arguments unchanged to every OnStatusTrans subscriber, or does nothing
        /// when there are none.
        /// </summary>
        public virtual void OnTransStatus(object error, int tid, double orderId, string msgError)
        {
            TransEventHandler temp = OnStatusTrans;
            if (temp != null)
                temp (error, tid, orderId, msgError);
        }

        
        /// <summary>
        /// Форматирует структуру заявки
        /// </summary>
        public string GetstringFormatTransaction(Model.ParamOfTransactionModel paramOfTransaction)
        {
            string stringFormatTransaction = "";

            string sectionOfTheOrder = "";

            // Kill requests get no QUANTITY, OPERATION or COMMENT. Every other TypeOrder gets
            // them, including one that matches none of the blocks below. Any Operation other than
            // Buy is written as 'S'.
            if (paramOfTransaction.TypeOrder != EnumTypeTransaction.KillOrder && paramOfTransaction.TypeOrder != EnumTypeTransaction.KillStopOrder)
            {
                // Invariant culture keeps '.' as the decimal separator, so 1.5 is written as "1.5"
                // whatever the machine locale is.
                sectionOfTheOrder += "QUANTITY=" + paramOfTransaction.Quantity.ToString(CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "OPERATION=" + (paramOfTransaction.Operation == EnumOperation.Buy ? 'B' : 'S') + "; ";
                sectionOfTheOrder += "COMMENT=" + paramOfTransaction.Comment + "; ";
            }

            sectionOfTheOrder += "ACCOUNT=" + paramOfTransaction.Account + "; ";

            // CLIENT_CODE is ClientCode, then "//", then at most three characters of Comment. With
            // ClientCode "C1" and Comment "ABCDE" this gives "CLIENT_CODE=C1//ABC; ". A
            // three-character comment goes to the else branch unchanged, and a null comment gives
            // "C1//".
            if(!string.IsNullOrEmpty(paramOfTransaction.Comment) && paramOfTransaction.Comment.Length > 3)
            {
                sectionOfTheOrder += "CLIENT_CODE=" + paramOfTransaction.ClientCode + "//" + paramOfTransaction.Comment.Substring(0, 3) +"; ";
            }
            else
            {
                sectionOfTheOrder += "CLIENT_CODE=" + paramOfTransaction.ClientCode + "//" + paramOfTransaction.Comment + "; ";
            }

            // TrandId, ClassCode and Symbol use default string conversion, not the invariant
            // culture.
            sectionOfTheOrder += "TRANS_ID=" + paramOfTransaction.TrandId + "; ";
            sectionOfTheOrder += "CLASSCODE=" + paramOfTransaction.ClassCode + "; ";
            sectionOfTheOrder += "SECCODE=" + paramOfTransaction.Symbol + "; ";

            // Only NewOrder writes TYPE, 'M' for a market order and 'L' otherwise. PRICE is
            // written in both cases.
            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
            {
                sectionOfTheOrder += "TYPE=" + (paramOfTransaction.IsMarketOrder ? 'M' : 'L') + "; ";

                sectionOfTheOrder += "ACTION=NEW_ORDER; ";

                sectionOfTheOrder += "PRICE=" + paramOfTransaction.Price.ToString(CultureInfo.InvariantCulture) + "; ";
            }

            // The TypeOrder blocks test distinct values, so at most one of them runs. A TypeOrder
            // matching none of them yields only the common fields and no ACTION.
            if(paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
            {
                //завка
                sectionOfTheOrder += "ACTION=KILL_ORDER; ";
                sectionOfTheOrder += "ORDER_KEY=" + paramOfTransaction.OrderNumberForKill + "; ";
            }

            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.StopLimit)
            {
                sectionOfTheOrder += "ACTION=NEW_STOP_ORDER; ";
                
                // For a stop-limit order, PRICE comes from StopPriceFilled rather than Price, and
                // the trigger comes from StopPrice.
                sectionOfTheOrder += "PRICE=" + paramOfTransaction.StopPriceFilled.ToString(CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "STOPPRICE=" + paramOfTransaction.StopPrice.ToString(CultureInfo.InvariantCulture) + "; ";
            }

            if(paramOfTransaction.TypeOrder == EnumTypeTransaction.TrallingProfit)
            {
                //тралинг-повтор
                sectionOfTheOrder += "ACTION=NEW_STOP_ORDER; ";
                sectionOfTheOrder += "STOP_ORDER_KIND=TAKE_PROFIT_STOP_ORDER; ";
                // The "0.#########" format keeps up to nine decimals and drops trailing zeros, so
                // 0.50 becomes "0.5" and 2.0 becomes "2".
                sectionOfTheOrder += "STOPPRICE=" + paramOfTransaction.TrallingprofitPrice.ToString("0.#########", CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "OFFSET=" + paramOfTransaction.TrallingProfiotstup.ToString("0.#########", CultureInfo.InvariantCulture) + "; ";

                // Any unit other than Percents is written as PRICE_UNITS. The same mapping is used
                // for SPREAD_UNITS below.
                string UnitStringProfitstup = paramOfTransaction.TrallingProfiotstupUnits == EnumTypeChange.Percents ? "PERCENTS" : "PRICE_UNITS";

                sectionOfTheOrder += "OFFSET_UNITS=" + UnitStringProfitstup + "; ";
                sectionOfTheOrder += "SPREAD=" + paramOfTransaction.TrallingProfitSpred.ToString("0.#########", CultureInfo.InvariantCulture) + "; ";

                string UnitStringProfitSpred = paramOfTransaction.TrallingProfitSpredUnits == EnumTypeChange.Percents ? "PERCENTS" : "PRICE_UNITS";

                sectionOfTheOrder += "SPREAD_UNITS=" + UnitStringProfitSpred + "; ";
            }
            if(paramOfTransaction.TypeOrder == EnumTypeTransaction.StopLimitAndtralling)
            {
                //тралинг-лимитная
                sectionOfTheOrder += "ACTION=NEW_STOP_ORDER; ";
                sectionOfTheOrder += "STOP_ORDER_KIND=TAKE_PROFIT_AND_STOP_LIMIT_ORDER; ";
                sectionOfTheOrder += "PRICE=" + paramOfTransaction.StopPriceFilled.ToString(CultureInfo.InvariantCulture) + "; ";
                // In this combined kind, StopPrice moves to STOPPRICE2, because STOPPRICE carries
                // the trailing take-profit price.
                sectionOfTheOrder += "STOPPRICE2=" + paramOfTransaction.StopPrice.ToString(CultureInfo.InvariantCulture) + "; ";

                //тралинг - склько в процент насколько будет тралиться цена
                sectionOfTheOrder += "STOPPRICE=" + paramOfTransaction.TrallingprofitPrice.ToString("0.#########", CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "OFFSET=" + paramOfTransaction.TrallingProfiotstup.ToString("0.#########", CultureInfo.InvariantCulture) + "; ";

                string UnitStringProfitstup = paramOfTransaction.TrallingProfiotstupUnits == EnumTypeChange.Percents ? "PERCENTS" : "PRICE_UNITS";

                sectionOfTheOrder += "OFFSET_UNITS=" + UnitStringProfitstup + "; ";
                sectionOfTheOrder += "SPREAD=" + paramOfTransaction.TrallingProfitSpred.ToString("0.#########", CultureInfo.InvariantCulture) + "; ";

                string UnitStringProfitSpred = paramOfTransaction.TrallingProfitSpredUnits == EnumTypeChange.Percents ? "PERCENTS" : "PRICE_UNITS";

                sectionOfTheOrder += "SPREAD_UNITS=" + UnitStringProfitSpred + "; ";
            }

            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillStopOrder)
            {
                //стоп заявка
                sectionOfTheOrder += "ACTION=KILL_STOP_ORDER; ";
                // The stop order is identified by STOP_ORDER_KEY, whereas a plain kill uses
                // ORDER_KEY.
                sectionOfTheOrder += "STOP_ORDER_KEY=" + paramOfTransaction.StopOrderNumberForKill + "; ";

            }
            
            // For a linked order, Price goes to LINKED_ORDER_PRICE instead of PRICE. PRICE and
            // STOPPRICE come from the stop fields, and partial fill of the linked order is always
            // fixed to NO.
            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.LinkedOrder)
            {
                //Цепочка стоп-заявок 
                sectionOfTheOrder += "ACTION=NEW_STOP_ORDER; ";
                sectionOfTheOrder += "STOP_ORDER_KIND=WITH_LINKED_LIMIT_ORDER; ";
                sectionOfTheOrder += "PRICE=" + paramOfTransaction.StopPriceFilled.ToString(CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "STOPPRICE=" + paramOfTransaction.StopPrice.ToString(CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "LINKED_ORDER_PRICE=" + paramOfTransaction.Price.ToString(CultureInfo.InvariantCulture) + "; ";
                sectionOfTheOrder += "KILL_IF_LINKED_ORDER_PARTLY_FILLED=NO; ";
            }

            // Every field, including the last, ends with "; ", so the returned string ends with a
            // trailing separator.
            stringFormatTransaction = sectionOfTheOrder;
            return stringFormatTransaction;
        }
    }
}
