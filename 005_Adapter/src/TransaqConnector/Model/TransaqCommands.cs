/*
 * Builds the XML command strings sent to the Transaq connector, one method per command, by joining
 * fixed tags with the caller's values. Nothing is escaped or validated, so each argument appears
 * in the output exactly as given and must already be text the server accepts. Most commands name
 * an instrument either by a numeric secid or by a security element that holds board and seccode,
 * and many commands come in both forms. The class keeps no state, so its methods can be called in
 * any order; only the list form of SubscribeTick writes back to its input.
 */
using System.Collections.Generic;
using System.Text;
using BelbeNor.Table;
using InstrumentsTicks = Adapter.Logic.LogicServerHistory.InstrumentsTicks;

namespace Adapter.TransaqConnector.Model
{
    /// <summary>
    /// Класс команд  
    /// http://www.softfx.ru/download/files/ttrans/XmlTrans2.pdf   
    /// </summary> 
    public class TransaqCommands
    {
        /// <summary>
        /// Запрос на производится на отключение TXmlConnector. 
        /// </summary>
        /// <returns></returns>
        public string Disconnect()
        {
            return "<command id=\"disconnect\"/>";
        }
        /// <summary>
        /// статус соединения с сервером
        /// </summary>
        public string ServerStatus()
        {
            return "<command id=\"server_status\"/>";
        }
        /// <summary>
        /// Команда для получения времени метки времени 
        /// указанной в xml-сообщении выгружаемого с сервера. 
        /// </summary>
        public string GetServtimeDifference()
        {
            return "<command id=\"get_servtime_difference\"/>";
        }

        /// <summary>
        /// Команда запроса на котировки
        /// <param name="secid">Уникальный идентифкатор инструмента</param>
        /// </summary>
        public string SubscribeQuotations(int secid)
        {
            // The int is joined in its default string form; for example, secid 42 gives
            // <secid>42</secid>.
            return "<command id=\"subscribe\">" +
                   "<quotations>" +
                   "<secid>" + secid + "</secid>" +
                   "</quotations>" +
                   "</command>";
        }

        /// <summary>
        /// The parameters come in the order (seccode, board), but in the output board is written
        /// first.
        /// </summary>
        public string SubscribeQuotations(string seccode, string board)
        {
            return "<command id=\"subscribe\">" +
                   "<quotations>" +
                   "<security>" +
                   "<board>" + board + "</board>" +
                   "<seccode>" + seccode + "</seccode>" +
                   "</security>" +
                   "</quotations>" +
                   "</command>";
        }

        /// <summary>
        /// Puts every instrument into one subscribe command, using ClassCode as board and Symbol as
        /// seccode. An exception on one item is swallowed and the loop moves on. If secs itself is
        /// null, the outer catch leaves an empty quotations element, giving &lt;command
        /// id="subscribe"&gt;&lt;quotations&gt;&lt;/quotations&gt;&lt;/command&gt;.
        /// </summary>
        public string SubscribeManyQuotations(List<ISecurity> secs)
        {
            StringBuilder str=new StringBuilder();
            str.Append("<command id=\"subscribe\">");
            str.Append("<quotations>");
            try
            {
                foreach (ISecurity sec in secs)
                {
                    try
                    {
                        str.Append("<security>");
                        str.Append("<board>" + sec.ClassCode + "</board>");
                        str.Append("<seccode>" + sec.Symbol + "</seccode>");
                        str.Append("</security>");
                    }
                    catch
                    {
                        
                    }
                }
            }
            catch
            {
                
            }
            str.Append("</quotations>");
            str.Append("</command>");
            return str.ToString();
        }

        /// <summary>
        /// Команда запроса на сделки
        /// <param name="secid">Уникальный идентифкатор инструмента</param>
        /// </summary>
        public string SubscribeAllTrades(int secid)
        {
            // Same shape as SubscribeQuotations(int), with alltrades in place of quotations.
            return "<command id=\"subscribe\">" +
                   "<alltrades>" +
                   "<secid>" + secid + "</secid>" +
                   "</alltrades>" +
                   "</command>";
        }

        /// <summary>
        /// Requests the portfolio of a union with registers, depo, currency and asset all set to
        /// false; only the union value varies.
        /// </summary>
        public string GetUnionPortfolio(string union)
        {
            return "<command id=\"get_mc_portfolio\" " +
                   "union=\"" + union + "\"" +
                   " registers=\"false\"" +
                   " depo=\"false\"" +
                   " currency=\"false\"" +
                   " asset=\"false\"" +
                   "/>";
        }

        public string SubscribeAllTrades(string seccode, string board)
        {
            return "<command id=\"subscribe\">" +
                   "<alltrades>" +
                   "<security>" +
                   "<board>" + board + "</board>" +
                   "<seccode>" + seccode + "</seccode>" +
                   "</security>" +
                   "</alltrades>" +
                   "</command>";
        }

        /// <summary>
        /// Подписки на  таблицу  "стакан" для всех  поддерживаемых РТС
        /// </summary>
        /// <param name="secid">Уникальный идентифкатор инструмента</param>
        public string SubscribeQuotes(int secid)
        {
            return "<command id=\"subscribe\">" +
                   "<quotes>" +
                   "<secid>" + secid + "</secid>" +
                   "</quotes>" +
                   "</command>";
        }

        public string SubscribeQuotes(string seccode, string board)
        {
            return "<command id=\"subscribe\">" +
                   "<quote>" +
                   "<security>" +
                   "<board>" + board + "</board>" +
                   "<seccode>" + seccode + "</seccode>" +
                   "</security>" +
                   "</quote>" +
                   "</command>";
        }

        /// <summary>
        /// Builds one subscribe_ticks command for all instruments in secList. When isAllTick is
        /// false, each instrument gets tradeno 0. When it is true, each gets
        /// item.Sec.LastNumberTrade, and a null or empty value is first replaced with "1" on the
        /// instrument itself. The list must hold at least one item, because the filter choice reads
        /// secList[0]; an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public string SubscribeTick(List<InstrumentsTicks> secList, bool isAllTick)
        {
            StringBuilder result=new StringBuilder();
            result.Append("<command id=\"subscribe_ticks\">");

            for (int i = 0; i < secList.Count; i++)
            {
                InstrumentsTicks item = secList[i];

                result.Append("<security>");
                result.Append("<board>" + item.ClassCode + "</board>");
                result.Append("<seccode>" + item.Symbol + "</seccode>");
                if (!isAllTick)
                {
                    result.Append("<tradeno>" + (0).ToString() + "</tradeno>");
                }
                else
                {
                    // The default is written back into item.Sec, so the instrument still holds "1"
                    // as its last trade number after this call returns.
                    if(string.IsNullOrEmpty(item.Sec.LastNumberTrade))
                        item.Sec.LastNumberTrade = "1";
                    result.Append("<tradeno>" + item.Sec.LastNumberTrade + "</tradeno>");
                }

                result.Append("</security>");
            }

            // Only the first instrument sets the filter for the whole command: a list that starts
            // with class code MCT gets false, and any other first class code gets true, whatever
            // the rest of the list holds. For example, [MCT, other] gives false and [other, MCT]
            // gives true.
            if (secList[0].ClassCode!="MCT")
                result.Append("<filter>true</filter>");
            else
                result.Append("<filter>false</filter>");
            result.Append("</command>");
            return result.ToString();
        }

        /// <summary>
        /// Single-instrument form: tradeno is 0 when isAllTick is false and lastTick otherwise, so
        /// lastTick 1500 gives &lt;tradeno&gt;1500&lt;/tradeno&gt;. The filter here is always true,
        /// with no MCT check.
        /// </summary>
        public string SubscribeTick(ISecurity item, long lastTick, bool isAllTick)
        {
            StringBuilder result = new StringBuilder();
            result.Append("<command id=\"subscribe_ticks\">");
            result.Append("<security>");
            result.Append("<board>" + item.ClassCode + "</board>");
            result.Append("<seccode>" + item.Symbol + "</seccode>");
            if (!isAllTick)
            {
                result.Append("<tradeno>" + (0).ToString() + "</tradeno>");
            }
            else
            {
                result.Append("<tradeno>" + lastTick.ToString() + "</tradeno>");
            }
            result.Append("</security>");
            result.Append("<filter>true</filter>");
            result.Append("</command>");

            return result.ToString();
        }
        /// <summary>
        /// Запрос на отмену котировок
        /// </summary>
        /// <param name="secid">Уникальный идентифкатор инструмента</param>
        /// <returns></returns>
        public string UnsubscribeQuotations(int secid)
        {
            // Same body as SubscribeQuotations(int) apart from the unsubscribe command id.
            return "<command id=\"unsubscribe\">" +
                "<quotations>" +
                "<secid>" + secid + "</secid>" +
                "</quotations>" +
                "</command>";
        }

        /// <summary>
        /// Запрос на отмену котировок
        /// </summary>
        public string UnsubscribeQuotationsBoardSeccode(string board, string seccode)
        {
            // Here board comes first in the parameter list, the reverse of
            // SubscribeQuotations(seccode, board).
            return "<command id=\"unsubscribe\">" +
                "<quotations>" +
                "<security>" +
                "<board>" + board + "</board>" +
                "<seccode>" + seccode + "</seccode>" +
                "</security>" +
                "</quotations>" +
                "</command>";
        }

        /// <summary>
        /// Запрос на отмену по сделкам
        /// </summary>
        /// <param name="secid">Уникальный идентифкатор инструмента</param>
        /// <returns></returns>
        public string UnsubscribeAllTrades(int secid)
        {
            return "<command id=\"unsubscribe\">" +
                   "<alltrades>" +
                   "<secid>" + secid + "</secid>" +
                   "</alltrades>" +
                   "</command>";
        }

        /// <summary>
        /// Запрос на отмену по сделкам
        /// </summary>
        public string UnsubscribeAllTradesBoardSeccode(string board, string seccode)
        {
            return "<command id=\"unsubscribe\">" +
                   "<alltrades>" +
                   "<security>" +
                   "<board>" + board + "</board>" +
                   "<seccode>" + seccode + "</seccode>" +
                   "</security>" +
                   "</alltrades>" +
                   "</command>";
        }

        /// <summary>
        /// Подписки на  таблицу  "стакан" для всех  поддерживаемых РТС
        /// </summary>
        /// <param name="secid">Уникальный идентифкатор инструмента</param>
        /// <returns></returns>
        public string UnsubscribeQuotes(int secid)
        {
            // Same shape as SubscribeQuotes(int) with the unsubscribe command id.
            return "<command id=\"unsubscribe\">" +
                   "<quotes>" +
                   "<secid>" + secid + "</secid>" +
                   "</quotes>" +
                   "</command>";
        }

        /// <summary>
        /// Отписка стакана
        /// </summary>
        /// <returns></returns>
        public string UnsubscribeQuotesBoardSeccode(string board, string seccode)
        {
            return "<command id=\"unsubscribe\">" +
                   "<quote>" +
                   "<security>" +
                   "<board>" + board + "</board>" +
                   "<seccode>" + seccode + "</seccode>" +
                   "</security>" +
                   "</quote>" +
                   "</command>";
        }

        /// <summary>
        /// Получение истории
        /// </summary>
        /// <param name="secid">Идентификатор инструмента</param>
        /// <param name="timeframe">Период истории в минутах</param>
        /// <param name="countCandle">Количество свечек</param>
        /// <param name="flag">FALSE - сначала начиная с последней свечки в истории,TRUE - последним count свечей</param>
        /// <returns></returns>
        public string GetHistoryDate(int secid, int timeframe, int countCandle, string flag)
        {
            // flag is inserted as given, so the caller must pass the text the server expects for
            // reset.
            return "<command id=\"gethistorydata\"" +
            " secid=\"" + secid + "\"" +
            " period=\"" + timeframe + "\"" +
            " count=\"" + countCandle + "\"" +
            " reset=\"" + flag + "\" />";
        }

        /// <summary>
        /// Запрос истории
        /// </summary>
        /// <param name="timeframe">Период истории в минутах</param>
        /// <param name="countCandle">Количество свечек</param>
        /// <param name="flag">FALSE - сначала начиная с последней свечки в истории,TRUE - последним count свечей</param>
        /// <returns></returns>
        public string GetHistoryDateBoardSeccode(string board, string seccode, int timeframe, int countCandle, string flag)
        {
            // Same request as GetHistoryDate, but written as child elements and naming the
            // instrument by board and seccode instead of secid; for example, timeframe 5 and
            // countCandle 100 give <period>5</period><count>100</count>.
            return "<command id=\"gethistorydata\">" +
            "<security>" +
            "<board>" + board + "</board>" +
            "<seccode>" + seccode + "</seccode>" +
            "</security>" +
            "<period>" + timeframe + "</period>" +
            "<count>" + countCandle + "</count>" +
            "<reset>" + flag + "</reset>" +
            "</command>";
        }
        
        /// <summary>
        /// реация на защитный стоп по рынку заявка
        /// </summary>
        public string MakeOrderToMarket(int secid, string seccode, string permit)
        {
            // Produces a bare marketord element that is not wrapped in a command element like the
            // other methods' output.
            return "<marketord secid=\"" + secid + "\" seccode=\"" + seccode + "\" premit=\"" + permit + "\"/>";
        }

        /// <summary>
        /// Builds a neworder command. The client value goes into a client element, or into a union
        /// element when isUnion is true. A limit order (marketOrLimit false) carries a price and no
        /// bymarket; a market order carries bymarket and no price. The unfilled element is always
        /// PutInQueue, and usecredit is added only when useCredit is true.
        /// </summary>
        public string NewOrderBoardSeccode(bool marketOrLimit, bool useCredit, int secid, string board, string seccode, string client, double quantity, double price, char oper, string brokerRef, bool isUnion)
        {
           string str1 = "<command id=\"neworder\">";

           str1 +="<security>";
           str1 +="<board>" + board + "</board>";
           str1 +="<seccode>" + seccode + "</seccode>";
           str1 +="</security>";
           if (isUnion==false)
               str1 += "<client>" + client + "</client>";
           else
               str1 += "<union>" + client + "</union>";

           // Swapping comma for dot keeps a dot as the decimal separator when the current culture
           // formats doubles with a comma, so 101,25 is written as 101.25.
           if (marketOrLimit == false)
                str1 += "<price>" + price.ToString().Replace(',', '.') + "</price>";
           
           str1 += "<quantity>" + quantity.ToString() + "</quantity>";
           
           // The char is written as it is, so the caller must supply the exact buy or sell code
           // the server expects.
           str1 += "<buysell>" + oper + "</buysell>" ;
           
           if (marketOrLimit)
                str1 += "<bymarket/>";

           str1 += "<brokerref>" + brokerRef + "</brokerref>";

           str1 += "<unfilled>PutInQueue</unfilled>";

           if (useCredit)
               str1 += "<usecredit/>";


           str1 += "</command>";

           return str1;
        }

        /// <summary>
        /// Formats price with the current culture's decimal separator. It learns that separator by
        /// formatting 1.2 and looking for a dot: in a culture that prints 1,2 the separator is a
        /// comma and any dot becomes a comma, while in one that prints 1.2 any comma becomes a dot.
        /// </summary>
        public string ReplaceChar(double price)
        {
            char sep = ',';
            if (1.2.ToString().IndexOf('.') > 0) sep = '.';
            if (sep == ',')
                return price.ToString().Replace('.', sep);
            if (sep == '.')
                return price.ToString().Replace(',', sep);
            return price.ToString();
        }

        /// <summary>
        /// Builds a newstoporder command that can hold a stop-loss block, a take-profit block, both
        /// or neither. Client or union is chosen by isUnion as in NewOrderBoardSeccode, and an
        /// empty linkedorderno element is always included. The stop-loss prices are doubles written
        /// with a dot; the take-profit values arrive as strings and only have commas swapped for
        /// dots.
        /// </summary>
        public string NewStopOrderBoardSeccode(bool marketOrLimit, bool useCredit, string board, string seccode, string client, double quantity, char oper, string flag, double priceActivationStop, double priceOrderStop, string priceActivationProfit, string priceOrder, string spread, bool isUnion)
        {
            string str1 = "<command id=\"newstoporder\">";

            str1 +="<security>";
            str1 +="<board>" + board + "</board>";
            str1 +="<seccode>" + seccode + "</seccode>";
            str1 +="</security>";
            if (isUnion == false)
                str1 += "<client>" + client + "</client>";
            else
                str1 += "<union>" + client + "</union>";
            str1 += "<buysell>" + oper + "</buysell>";
            str1 +="<linkedorderno></linkedorderno>";  

            // A stop-loss block is written only when the activation price is positive; zero or a
            // negative value leaves it out.
            if (priceActivationStop > 0)
            {
                str1 +="<stoploss>";
                str1 +="<activationprice>" + priceActivationStop.ToString().Replace(',', '.') + "</activationprice>";
                str1 +="<orderprice>" + priceOrderStop.ToString().Replace(',', '.') + "</orderprice>";
                // Only bymarket depends on marketOrLimit; despite the indentation, the quantity
                // and closing tag below are appended to every stop-loss block.
                if (marketOrLimit)
                    str1 +="<bymarket/>";
                    str1 +="<quantity>" + quantity.ToString() + "</quantity>";
                    str1 +="</stoploss>";
            }

            // Both strings must be non-null for a take-profit block to be written, and spread is
            // then read as well, so it must not be null either.
            if ((priceActivationProfit != null) && (priceOrder != null))
            {
                // && binds tighter than ||, so the block is written when either value is neither
                // empty nor "0". For example, activation "0" with correction "0.5" still writes a
                // take-profit with activationprice 0, while both "0" writes none.
                if (priceActivationProfit != "" && priceActivationProfit!="0" || priceOrder != "" && priceOrder!="0")
                {
                    str1 += "<takeprofit>";
                    str1 += "<activationprice>" + priceActivationProfit.Replace(',', '.') + "</activationprice>";
                    str1 += "<quantity>" + quantity.ToString() + "</quantity>";
                    str1 += "<correction>" + priceOrder.Replace(',', '.') + "</correction>";
                    str1 += "<spread>" + spread.Replace(',', '.') + "</spread>";
                    if (marketOrLimit)
                        str1 += "<bymarket/>";
                    str1 += "</takeprofit>";
                }
            }

            str1 += "</command>";

            return str1;
        }

        /// <summary>
        /// Снять заявку
        /// <param name="id">Номер транзакции</param>
        /// </summary>
        public string CancelOrder(string id)
        {
            // The order is named by its transaction id, passed as text.
            return "<command id=\"cancelorder\">" +
                   "<transactionid>" + id + "</transactionid>" +
                   "</command>";
        }

        /// <summary>
        /// Снять защитный стоп
        /// <param name="id">Номер транзакции</param>
        /// </summary>
        public string CancelStopOrder(string id)
        {
            // Same form as CancelOrder, but with the cancelstoporder command id.
            return "<command id=\"cancelstoporder\">" +
                   "<transactionid>" + id + "</transactionid>" +
                   "</command>";
        }

        /// <summary>
        /// Выгрузка позиций по ФОРТС
        /// </summary>
        /// <param name="client">Клиентский код </param>
        /// <returns></returns>
        public string GetFortsPosion(string client)
        {
            // The client code goes into an attribute rather than a child element.
            return "<command id=\"get_forts_positions\" " +
                   "client=\"" + client + "\"" +
                   "/>";
        }

        /// <summary>
        /// Выгрузка лимитов
        /// </summary>
        /// <param name="client">Клиентский код </param>
        /// <returns></returns>
        public string GetClientLimtis(string client)
        {
            return "<command id=\"get_client_limits\" " +
                   "client=\"" + client + "\"" +
                   "/>";
        }
        /// <summary>
        /// Выгрузка информации об инструментах - связь (security) это уникальный номер, через который указывается инструмент в операциях торговли этим инструментом и подписки тиковых сделок, стакана и прочих событиях данного инструмента.  
        /// </summary> 
        public string GetSecurities()
        {
            return "<command id=\"get_securities\"/>";
        }

        /// <summary>
        /// Запрос на выгрузку площадок (торговая секция)
        /// </summary>
        /// <returns></returns>
        public string GetMarkets()
        {
            return "<command id=\"get_markets\"/>";
        }

        /// <summary>
        /// запрос по номеру инструмена
        /// <param name="secid">Номер инструмента</param>
        /// </summary> 
        public string GetSecutitiesInfo(int secid)
        {
            return "<command id=\"get_securities_info\">" +
                   "<secid>" + secid + "</secid>" +
                   "</command>";
        }

        /// <summary>
        /// запрос по номеру инструмена
        /// <param name="market">Торговая площадка</param>
        /// <param name="seccode">Код инструмента</param>
        /// </summary> 
        public string GetSecutitiesInfoBoardSeccode(string market, string seccode)
        {
            // The first argument fills a market element, not board, unlike the other board and
            // seccode commands in this class.
            return "<command id=\"get_securities_info\">" +
                   "<security>" +
                   "<market>" + market + "</market>" +
                   "<seccode>" + seccode + "</seccode>" +
                   "</security>" +
                   "</command>";
        }

    }
}
