/*
 * Turns callbacks from the IBApi client into updates of the IB TWS adapter: connection state,
 * contract descriptions, prices, orders, fills, positions, money and history bars. The constructor
 * builds the socket with this object as its callback target. Replies are matched by request id,
 * against securities in BaseTable, subscriptions in QouteSubscribeClass, or the single id of the
 * data provider's current download. Orders and money rows are found or created, filled in and
 * handed to the IbTwsClass Add* methods. Fills are only queued, and positions and money also raise
 * BaseMonitor events.
 */
using System;
using System.Globalization;
using System.Linq;
using Adapter.IbTws.Model;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using IBApi;

namespace Adapter.IbTws
{
    /// <summary>
    /// Приёмник ответов TWS: соединение, инструменты, котировки, заявки, сделки, позиции, деньги и история
    /// разносятся в таблицы адаптера IB TWS. Вызывается из потока чтения сообщений.
    /// </summary>
    internal class EWrapperImpl : EWrapper
    {
        private readonly IbTwsClass _ibTws;

        public EReaderMonitorSignal Signal { get; }
        public EClientSocket ClientSocket { get; }

        /// <summary>
        /// Последний выданный номер (заявки и запросы берут ++NextOrderId)
        /// </summary>
        public int NextOrderId;

        public EWrapperImpl(IbTwsClass ibTws)
        {
            _ibTws = ibTws;
            Signal = new EReaderMonitorSignal();
            // The socket receives this object as its EWrapper, so every reply from TWS comes back
            // through the methods below.
            ClientSocket = new EClientSocket(this, Signal);
        }

        #region Соединение

        public void error(int id, int errorCode, string errorMsg)
        {
            _ibTws.BaseMon.Raise_OnSomething("TWS: id=" + id + ", код=" + errorCode + ", " + errorMsg, false);
            // запрос истории поставщика данных завершён ошибкой: загрузка не ждёт дальше
            if (id > 0 && id == _ibTws.DataProvider.DownLoaderHisoricalInt)
                _ibTws.DataProvider.DownLoaderHisoricalIntEnd = id;
            // 502 - нет связи с TWS, 504 - нет соединения, 1100 - связь TWS с сервером потеряна
            if (errorCode == 502 || errorCode == 504 || errorCode == 1100)
                SetConnect(false, errorMsg);
        }

        public void connectionClosed()
        {
            SetConnect(false, "Соединение с TWS закрыто");
        }

        public void nextValidId(int orderId)
        {
            // Storing orderId - 1 means a pre-increment hands out orderId itself. Max keeps the
            // counter from going backwards: with a counter of 120 and an orderId of 100 it stays
            // at 120.
            NextOrderId = Math.Max(NextOrderId, orderId - 1);
            // Only the first nextValidId after a disconnect switches state and subscribes to
            // market data; later ones just adjust the counter.
            if (_ibTws.IsConnect)
                return;
            SetConnect(true, "Подключено");
            _ibTws.SetMarketData();
        }

        public void managedAccounts(string accountsList)
        {
            // Empty entries are dropped, so "U1,,U2" gives U1 and U2. Accounts already in
            // AccountList are skipped, so each account is paired and subscribed once.
            foreach (var account in accountsList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (_ibTws.DataProvider.AccountList.Contains(account))
                    continue;
                _ibTws.DataProvider.AccountList.Add(account);
                _ibTws.AddAccountPair(_ibTws._ibTwsItem, account, account);
                ClientSocket.reqAccountUpdates(true, account);
            }
        }

        public void currentTime(long time)
        {
            // TWS reports Unix seconds, and they are converted to local time.
            _ibTws.TimeServer = DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
        }

        private void SetConnect(bool isConnect, string comment)
        {
            // All flags and the comment are set before SetColor and before the events fire, so
            // handlers of the connection event read the new state.
            _ibTws.IsConnect = isConnect;
            _ibTws._ibTwsItem.IsConnect = isConnect;
            _ibTws._ibTwsItem.Comment = comment;
            _ibTws.SetColor(_ibTws._ibTwsItem);
            _ibTws.BaseMon.Raise_OnSomething("TWS: " + comment, false);
            _ibTws.BaseMon.Raise_ConnectionResultEvent();
        }

        #endregion

        #region Инструменты и котировки

        public void contractDetails(int reqId, ContractDetails contractDetails)
        {
            var contract = contractDetails.Contract;
            // A repeated reply for the same reqId updates the existing security instead of adding
            // a second one.
            var security = GetSecurity(reqId) ?? new SecurityIbTwsModel { Id = reqId };
            security.Symbol = contract.Symbol;
            security.BaseActive = contract.Symbol;
            // A contract with no exchange is filed under "SMART".
            security.ClassCode = string.IsNullOrEmpty(contract.Exchange) ? "SMART" : contract.Exchange;
            security.TypeInstrument = contract.SecType;
            security.SecType = contract.SecType;
            security.Currency = contract.Currency;
            security.ShortName = contractDetails.LongName;
            security.MinStep = contractDetails.MinTick;
            // Only an eight-digit yyyyMMdd value sets the expiry. A six-digit month value fails to
            // parse and leaves DateExpire unchanged.
            if (DateTime.TryParseExact(contract.LastTradeDateOrContractMonth, "yyyyMMdd", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out var expire))
                security.DateExpire = expire;
            _ibTws.AddSecurity(security);
        }

        public void contractDetailsEnd(int reqId)
        {
        }

        public void tickPrice(int tickerId, int field, double price)
        {
            var security = GetSecurity(tickerId);
            // Ticks for ids with no matching security are dropped.
            if (security == null)
                return;
            // 1 - покупка, 2 - продажа, 4 - последняя сделка
            if (field == 1)
                security.Bid = price;
            if (field == 2)
                security.Offer = price;
            if (field == 4)
                security.LastPrice = price;
            // The change time is stamped for every field value, including ones that set no price.
            security.TimeLastChange = DateTime.Now;
        }

        public void tickSize(int tickerId, int field, double size)
        {
        }

        public void realtimeBar(int reqId, long time, double open, double high, double low, double close, long volume)
        {
            // From a real-time bar only its time is used, to keep TimeServer current.
            _ibTws.TimeServer = DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
        }

        private SecurityIbTwsModel GetSecurity(int id) =>
            _ibTws.BaseTable.CurrentParamModelList.OfType<SecurityIbTwsModel>().LastOrDefault(s => s.Id == id);

        #endregion

        #region История

        public void historicalData(int reqId, Bar bar)
        {
            var candle = new CandleModel
            {
                TradeDateTime = DateTime.ParseExact(bar.Time, "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture),
                Open = bar.Open,
                High = bar.High,
                Low = bar.Low,
                Close = bar.Close,
                Volume = bar.Volume
            };
            // A bar for the provider's current download goes to its own list and never reaches the
            // subscriptions.
            if (reqId == _ibTws.DataProvider.DownLoaderHisoricalInt)
            {
                _ibTws.DataProvider.DownLoaderCandle.Add(candle);
                return;
            }

            var candles = _ibTws.QouteSubscribeClass.CandlesItems.FirstOrDefault(c => c.IdRequest == reqId);
            // Bars for unknown request ids are discarded.
            if (candles == null)
                return;
            // повторный запрос минутной истории приносит уже известные бары: они обновляются
            candles.Candle.RemoveAll(c => c.TradeDateTime == candle.TradeDateTime);
            candles.Candle.Add(candle);
        }

        public void historicalDataEnd(int reqId, string start, string end)
        {
            if (reqId == _ibTws.DataProvider.DownLoaderHisoricalInt)
            {
                // Writing the request id into the End field is how the provider learns that its
                // download is complete.
                _ibTws.DataProvider.DownLoaderHisoricalIntEnd = reqId;
                return;
            }

            var candles = _ibTws.QouteSubscribeClass.CandlesItems.FirstOrDefault(c => c.IdRequest == reqId);
            if (candles == null)
                return;
            // The sort puts bars in time order before the candles are marked loaded and published.
            candles.Candle.Sort((a, b) => a.TradeDateTime.CompareTo(b.TradeDateTime));
            candles.IsLoad = true;
            _ibTws.BaseMon.Raise_HistoryCandleFromServer(candles);
        }

        #endregion

        #region Заявки и сделки

        public void openOrder(int orderId, Contract contract, Order order, OrderState orderState)
        {
            // A new order takes its OrderId from the TWS id and its Time from the moment it was
            // first seen. Later calls for the same id reuse the existing object.
            var item = GetOrder(orderId) ?? new OrderModelIbTws { OrderId = orderId.ToString(), Time = DateTime.Now };
            item.UserId = orderId.ToString();
            item.Symbol = contract.Symbol;
            item.ClassCode = contract.Exchange;
            item.Currency = contract.Currency;
            item.SecType = contract.SecType;
            item.Account = order.Account;
            item.ClientCode = order.Account;
            // Any action other than "BUY" is recorded as a sell.
            item.Operation = order.Action == "BUY" ? EnumOperation.Buy : EnumOperation.Sell;
            item.OrderType = order.OrderType;
            item.Price = order.LmtPrice;
            item.AuxPrice = order.AuxPrice;
            item.Quantity = order.TotalQuantity;
            // GetStatus never returns None, so the total quantity is copied into the remaining
            // quantity only on the first openOrder. Remaining amounts set later by orderStatus are
            // then not overwritten.
            if (item.Status == EnumOrderStatus.None)
                item.QuantityRemaining = order.TotalQuantity;
            item.ParentId = order.ParentId;
            item.Status = GetStatus(orderState.Status);
            // The Contains check keeps the provider list free of repeat entries when one order is
            // reported several times.
            if (!_ibTws.DataProvider.OrdersList.Contains(item))
                _ibTws.DataProvider.OrdersList.Add(item);
            _ibTws.AddOrder(item);
        }

        public void openOrderEnd()
        {
        }

        public void orderStatus(int orderId, string status, double filled, double remaining, double avgFillPrice, int parentId,
            double lastFillPrice)
        {
            var item = GetOrder(orderId);
            // A status for an order not yet seen through openOrder is dropped.
            if (item == null)
                return;
            item.Status = GetStatus(status);
            item.QuantityRemaining = remaining;
            _ibTws.AddOrder(item);
        }

        public void execDetails(int reqId, Contract contract, Execution execution)
        {
            // Fills are queued rather than written to the tables here; whatever drains QueueDeals
            // turns them into deals.
            _ibTws.QueueDeals.Enqueue(new Deal
            {
                TradeId = execution.ExecId,
                OrderId = execution.OrderId.ToString(),
                Symbol = contract.Symbol,
                ClassCode = contract.Exchange,
                Account = execution.AcctNumber,
                ClientCode = execution.AcctNumber,
                Operation = execution.Side == "BOT" ? EnumOperation.Buy : EnumOperation.Sell,
                Price = execution.Price,
                Quantity = execution.Shares,
                Volume = execution.Price * execution.Shares,
                DateTrade = DateTime.ParseExact(execution.Time, "yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture)
            });
        }

        public void execDetailsEnd(int reqId)
        {
        }

        private OrderModelIbTws GetOrder(int orderId) =>
            _ibTws.BaseTable.OrdersList.OfType<OrderModelIbTws>().LastOrDefault(o => o.OrderId == orderId.ToString());

        private static EnumOrderStatus GetStatus(string status)
        {
            switch (status)
            {
                case "PreSubmitted":
                case "Submitted":
                case "PendingSubmit":
                    return EnumOrderStatus.Active;
                case "Filled":
                    return EnumOrderStatus.Performed;
                case "Cancelled":
                case "ApiCancelled":
                case "PendingCancel":
                    return EnumOrderStatus.Cancel;
                case "Inactive":
                    return EnumOrderStatus.Rejected;
                default:
                    // Any status string not listed here, including an empty one, becomes Unknown.
                    return EnumOrderStatus.Unknown;
            }
        }

        #endregion

        #region Позиции и деньги

        public void position(string account, Contract contract, double pos, double avgCost)
        {
            // Position reports and portfolio updates both go through SetPosition, so both paths
            // produce the same kind of row.
            SetPosition(account, contract, pos, avgCost);
        }

        public void positionEnd()
        {
        }

        public void updatePortfolio(Contract contract, double position, double marketPrice, double averageCost, string accountName)
        {
            SetPosition(accountName, contract, position, averageCost);
        }

        private void SetPosition(string account, Contract contract, double pos, double avgCost)
        {
            // A new row is built on every report. How it merges with earlier rows is decided by
            // AddPosition.
            var position = new PositionSharesModelIbTws
            {
                Account = account,
                ClientCode = account,
                Symbol = contract.Symbol,
                NameSymbol = contract.Symbol,
                ClassCode = contract.Exchange,
                Currency = contract.Currency,
                Balance = pos,
                Avgprice = avgCost,
                LastTimeUpdate = DateTime.Now
            };
            _ibTws.AddPosition(position);
            _ibTws.BaseMon.Raise_AddPositionShares(position, _ibTws);
        }

        public void accountSummary(int reqId, string account, string tag, string value, string currency)
        {
            // Summary replies and account value updates both land in SetMoney.
            SetMoney(account, tag, value, currency);
        }

        public void accountSummaryEnd(int reqId)
        {
        }

        public void updateAccountValue(string key, string value, string currency, string accountName)
        {
            SetMoney(accountName, key, value, currency);
        }

        public void accountDownloadEnd(string account)
        {
        }

        /// <summary>
        /// NetLiquidation - стоимость счёта, AvailableFunds - свободные средства; остальные теги не хранятся
        /// </summary>
        private void SetMoney(string account, string tag, string value, string currency)
        {
            if (tag != AccountSummaryTags.NetLiquidation && tag != AccountSummaryTags.AvailableFunds)
                return;
            // There is one money row per account and currency pair. NetLiquidation and
            // AvailableFunds fill different fields of that same row, which is created with
            // exchange "SMART" on first use.
            var money = _ibTws.BaseTable.MoneyLimits.OfType<MoneyLimit>().FirstOrDefault(m => m.Account == account && m.Currency == currency)
                        ?? new MoneyLimit { Account = account, ClientCode = account, Currency = currency, Exchange = "SMART" };
            // The value is parsed with the invariant culture, so "12345.67" gives 12345.67
            // whatever the local settings are.
            var amount = double.Parse(value, CultureInfo.InvariantCulture);
            if (tag == AccountSummaryTags.NetLiquidation)
                money.Balance = amount;
            else
                money.FreeMoney = amount;
            _ibTws.AddMoneyLimit(money);
            _ibTws.BaseMon.Raise_AddLimitMoneyShares(money, _ibTws);
        }

        #endregion
    }
}
