namespace PRIVALIN.Resources
{
    /// <summary>
    /// These are generic connection and data messages, and their field names carry no exchange
    /// name, unlike the per-exchange key classes. Most values start with LBaseK.
    /// </summary>
    public static class LanguageBaseKeys
    {
        #region Common messages

        public static readonly string DownloadedInstrumentKey = "LBaseKDownloadedInstrumentKey"; // Закачано бумаг
        public static readonly string ErrorDownloadedInstrumentKey = "LBaseKErrorDownloadedInstrumentKey"; // Не удалось закачать тикеры с биржи
        public static readonly string DataLoadCompletedKey = "LBaseKDataLoadCompletedKey"; // Загрузка данных завершена
        public static readonly string ErrorReceiveSymbolsKey = "LBaseKErrorReceiveSymbolsKey"; // Ошибка при получении данных о тикерах
        public static readonly string ErrorOrderBookKey = "LBaseKErrorOrderBookKey"; // Ошибка при получении стакана
        public static readonly string ErrorReceivePositionsKey = "LBaseKErrorReceivePositionsKey"; // Ошибка при получении позиций
        /// <summary>
        /// These two values use the LBK prefix, which LanguageBinanceKeys also uses. A new Binance
        /// key with the same remainder would collide with them.
        /// </summary>
        public static readonly string ErrorReceiveHistoricalOrdersKey = "LBKErrorReceiveHistoricalOrdersKey"; // Ошибка при получении исторических позиций
        public static readonly string ErrorReceiveAllOrdersKey = "LBKErrorReceiveAllOrdersKey"; // Ошибка при получении всех позиций
        public static readonly string ErrorReceiveBalanceKey = "LBaseKErrorReceiveBalanceKey"; //  Ошибка при получении баланса
        /// <summary>
        /// By their notes, this key and the next one describe limit orders only.
        /// </summary>
        public static readonly string ErrorPlaceOrderKey = "LBaseKErrorPlaceOrderKey"; //  Ошибка при выставлении лимитной заявки
        public static readonly string ErrorCancelOrderKey = "LBaseKErrorCancelOrderKey"; //  Ошибка при отзыве лимитной заявки
        public static readonly string ErrorReceiveTickerKey = "LBaseKErrorReceiveTickerKey"; //  Ошибка при получении текущих тикеров. 
        public static readonly string ErrorReceiveCandlesKey = "LBaseKErrorReceiveCandlesKey"; // Ошибка при получении исторических данных по свечам. 
        public static readonly string ErrorReceiveDealsKey = "LBaseKErrorReceiveDealsKey"; // Ошибка при получении своих сделок
        public static readonly string ErrorReceiveOpenOrdersKey = "LBaseKErrorReceiveOpenOrdersKey"; // Ошибка при получении своих открытых заявок
        public static readonly string ErrorDuplicateOrderSentKey = "LBaseKErrorDuplicateOrderSentKey"; // Заявка повторно отправлена в торговую систему
        public static readonly string ErrorSymbolKey = "LBaseKErrorSymbolKey"; // Торговая пара не выбрана/ не может быть выбрана
        public static readonly string ErrorUserIDKey = "LBaseKErrorUserIDKey"; // Ошибка аккаунта. Не осуществлен вход в аккаунт
        /// <summary>
        /// The Error prefix here does not mean a failure. This text and the restored texts report
        /// that the connection came back.
        /// </summary>
        public static readonly string ErrorActivityUnPausedKey = "LBaseKErrorActivityUnPausedKey"; // Работа соединения возобновлена!
        public static readonly string ErrorActivityPausedKey = "LBaseKErrorActivityPausedKey"; // Соединение приостановлено!
        /// <summary>
        /// The text ends with "Reason:", so the reason is meant to follow it. Translations should
        /// keep that trailing lead-in.
        /// </summary>
        public static readonly string ErrorConnectionClosedKey = "LBaseKErrorConnectionClosedKey"; // Соединение закрыто. Причина:
        public static readonly string ErrorConnectionRestoredKey = "LBaseKErrorConnectionRestoredKey"; // Соединение восстановлено!
        public static readonly string ErrorConnectionLostKey = "LBaseKErrorConnectionLostKey"; // Соединение утеряно!
        /// <summary>
        /// The ticker, order book and all-trades sources each have Lost, Closed and Restored keys.
        /// Lost texts promise a recovery attempt.
        /// </summary>
        public static readonly string ErrorConnectionLostTickerKey = "LBaseKErrorConnectionLostTickerKey"; // Соединение с источником тикера утеряно!. Будет предпринята попытка восстановления работы.
        public static readonly string ErrorConnectionLostOrderBookKey = "LBaseKErrorConnectionLostOrderBookKey"; // Соединение с источником стакана утеряно!. Будет предпринята попытка восстановления работы.
        public static readonly string ErrorConnectionLostTradeKey = "LBaseKErrorConnectionLostTradeKey"; // Соединение с источником всех сделок утеряно!. Будет предпринята попытка восстановления работы.
        /// <summary>
        /// Unlike the other Closed texts, these three ask the user to close every position in the
        /// instrument urgently if the data is in use.
        /// </summary>
        public static readonly string ErrorConnectionClosedTickerKey = "LBaseKErrorConnectionClosedTickerKey"; // Соединение c источником текущих значений инструмента закрыто! Было отправлено уведомление об этом. В случае, если эти данные используются, произведите, пожалуйста, аварийное закрытие всех позиций по инструменту
        public static readonly string ErrorConnectionClosedOrderBookKey = "LBaseKErrorConnectionClosedOrderBookKey"; // Соединение c источником стакана закрыто! Было отправлено уведомление об этом. В случае, если эти данные используются, произведите, пожалуйста, аварийное закрытие всех позиций по инструменту.
        public static readonly string ErrorConnectionClosedTradeKey = "LBaseKErrorConnectionClosedTradeKey"; // Соединение c источником всех сделок по инструменту закрыто! Было отправлено уведомление об этом. В случае, если эти данные используются, произведите, пожалуйста, аварийное закрытие всех позиций по инструменту.
        public static readonly string ErrorConnectionRestoredTickerKey = "LBaseKErrorConnectionRestoredTickerKey"; // Соединение c источником текущих значений инструмента восстановлено.
        public static readonly string ErrorConnectionRestoredOrderBookKey = "LBaseKErrorConnectionRestoredOrderBookKey"; // Соединение c источником стакана восстановлено.
        public static readonly string ErrorConnectionRestoredTradeKey = "LBaseKErrorConnectionRestoredTradeKey"; // Соединение c источником всех сделок восстановлено.
        public static readonly string ErrorConnectionRestoredUserOrdersKey = "LBaseKErrorConnectionRestoredUserOrdersKey"; // Соединение c источником открытых заявок восстановленно.
        /// <summary>
        /// The field name and the value both spell Connectionn, and lookups must use the value
        /// exactly as written.
        /// </summary>
        public static readonly string ErrorConnectionnClosedUserOrdersKey = "LBaseKErrorConnectionnClosedUserOrdersKey"; // Соединение c источником открытых заявок закрыто. Будет предпринята попытка восстановления работы.
        public static readonly string ErrorConnectionLostUserOrdersKey = "LBaseKErrorConnectionLostUserOrdersKey"; // Соединение с источником открытых заявок утеряно!
        public static readonly string ErrorConnectionRestoredBalanceKey = "LBaseKErrorConnectionRestoredBalanceKey"; // Соединение c источником баланса восстановленно.
        public static readonly string ErrorConnectionClosedBalanceKey = "LBaseKErrorConnectionClosedBalanceKey"; // Соединение c источником баланса закрыто. Будет предпринята попытка восстановления работы.
        public static readonly string ErrorConnectionLostBalanceKey = "LBaseKErrorConnectionLostBalanceKey"; // Соединение с источником баланса утеряно!
        public static readonly string ErrorConnectionRestoredUserTradeKey = "LBaseKErrorConnectionRestoredUserTradeKey"; // Соединение c источником своих сделок восстановленно.
        public static readonly string ErrorConnectionClosedUserTradeKey = "LBaseKErrorConnectionClosedUserTradeKey"; // Соединение c источником своих сделок закрыто. Будет предпринята попытка восстановления работы.
        public static readonly string ErrorConnectionLostUserTradeKey = "LBaseKErrorConnectionLostUserTradeKey"; // Соединение с источником своих сделок утеряно.
        /// <summary>
        /// By their notes these three cover the login source. The texts follow the same pattern as
        /// the other sources.
        /// </summary>
        public static readonly string ErrorConnectionRestoredLoginKey = "LBaseKErrorConnectionRestoredLoginKey"; // Соединение c источником autentitethacaii восстановленно.
        public static readonly string ErrorConnectionClosedLoginKey = "LBaseKErrorConnectionClosedLoginKey"; // Соединение c источником autentitethacaii закрыто. Будет предпринята попытка восстановления работы.
        public static readonly string ErrorConnectionLostLoginKey = "LBaseKErrorConnectionLostLoginKey"; // Соединение с источником autentitethacaii утеряно.
        public static readonly string ErrorConnectionRestoredPositionKey = "LBaseKErrorConnectionRestoredPositionKey"; // Соединение c источником позиции восстановленно.
        public static readonly string ErrorConnectionClosedPositionKey = "LBaseKErrorConnectionClosedPositionKey"; // Соединение c источником позиции закрыто. Будет предпринята попытка восстановления работы.
        /// <summary>
        /// Unlike the other Lost texts, this one states that the connection was closed
        /// automatically and must be reconnected by hand.
        /// </summary>
        public static readonly string ErrorConnectionLostPositionKey = "LBaseKErrorConnectionLostPositionKey"; // Соединение с источником позиции утеряно!. Подключение автоматически закрыто. Осуществите подключение в ручную!
        /// <summary>
        /// Subscription keys come in Error and Successfully pairs per data kind: ticker, order
        /// book, deals, balance, position, orders and ticks.
        /// </summary>
        public static readonly string ErrorSubscribeSymbolKey = "LBaseKErrorSubscribeSymbolKey"; // При подписке на тикер произошла ошибка
        public static readonly string SuccessfullySubscribeSymbolKey = "LBaseKSuccessfullySubscribeSymbolKey"; // Данные по тикеру успешно получены
        public static readonly string ErrorSubscribeOrderBookKey = "LBaseKErrorSubscribeOrderBookKey"; // При подписке на стакан произошла ошибка
        public static readonly string SuccessfullySubscribeOrderBookKey = "LBaseKSuccessfullySubscribeOrderBookKey"; // Данные по стакану успешно получены
        public static readonly string ErrorSubscribeDealsKey = "LBaseKErrorSubscribeDealsKey"; // При подписке на все сделки произошла ошибка
        public static readonly string SuccessfullySubscribeDealsKey = "LBaseKSuccessfullySubscribeDealsKey"; // вСДелки по инструменту успешно получены
        public static readonly string ErrorSubscribeBalanceKey = "LBaseKErrorSubscribeBalanceKey"; // При подписке на баланс произошла ошибка
        public static readonly string SuccessfullySubscribeBalanceKey = "LBaseKSuccessfullySubscribeBalanceKey"; // Данные по балансу успешно получены
        public static readonly string ErrorSubscribePositionKey = "LBaseKErrorSubscribePositionKey"; // При подписке на позиции произошла ошибка
        public static readonly string SuccessfullySubscribePositionKey = "LBaseKSuccessfullySubscribePositionKey"; // Данные по позиции успешно получены
        public static readonly string ErrorSubscribeOrdersKey = "LBaseKErrorSubscribeOrdersKey"; // При подписке на заявки произошла ошибка
        public static readonly string SuccessfullySubscribeOrdersKey = "LBaseKSuccessfullySubscribeOrdersKey"; // Данные по заявкам успешно получены
        public static readonly string ErrorSubscribeTicksKey = "LBaseKErrorSubscribeTicksKey"; // При подписке на тиковый график произошла ошибка
        public static readonly string SuccessfullySubscribeTicksKey = "LBaseKSuccessfullySubscribeTicksKey"; // Данные по подписке тикового графика получены 
        public static readonly string ErrorSubscribeAskBidKey = "LBaseKErrorSubscribeAskBidKey"; // При подписке на аск и бид произошла ошибка

        public static readonly string ErrorLoginKey = "LBaseKErrorLoginKey"; // Ошибка при авторизации.
        public static readonly string SendOnlyUsePrivateModeKey = "LBaseKSendOnlyUsePrivateModeKey"; // Хотя бы одно подключение используется в приватном режиме.
        public static readonly string TradingStatusKey = "LBaseKTradingStatusKey"; // Торгуется
        public static readonly string NotTradingStatusKey = "LBaseKNotTradingStatusKey"; // Не торгуется!
        public static readonly string OpenStatusKey = "LBaseKOpenStatusKey"; // Открыта
        public static readonly string CloseStatusKey = "LBaseKCloseStatusKey"; // Закрыта
        /// <summary>
        /// The text is only "Error:", so the detail is expected to follow it.
        /// </summary>
        public static readonly string ErrorKey = "LBaseKErrorKey"; // Ошибка:
        public static readonly string ErrorSendRequestKey = "LBaseKErrorSendRequestKey"; //  Ошибка при отправке запроса

        public static readonly string DelistingSymbolKey = "LBaseKDelistingSymbolKey"; // Тикер делистирован
        #endregion

        }
}
