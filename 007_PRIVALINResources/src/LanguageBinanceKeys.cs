using System.Linq;

namespace PRIVALIN.Resources
{
    /// <summary>
    /// The Binance keys use the LBK prefix, which two keys in LanguageBaseKeys also use, so values
    /// must stay unique across both classes.
    /// </summary>
    public static class LanguageBinanceKeys
    {
        #region Connection methods

        public static readonly string ErrorCloseDataStreamKey = "LBKErrorCloseDataStreamKey"; // Ошибка при закрытии потока данных
        public static readonly string ErrorListenKey = "LBKErrorListenKey"; // Ошибка при прослушивании msg
        public static readonly string ErrorConnectServerKey = "LBKErrorConnectServerKey"; // Ошибка при подключении к серверу.
        public static readonly string ErrorApiFormatKey = "LBKErrorApiFormatKey"; // Неверный формат ключа api.
        public static readonly string ErrorConnectServerTimeKey = "LBKErrorConnectServerTimeKey"; // Ошибка: не получилось установить подключение к серверу времени
        public static readonly string ErrorIsolatedMarginAccountKey = "LBKErrorIsolatedMarginAccountKey"; // Ошибка при получении информации об изолированном маржинаьлном счете

        public static readonly string ErrorSignatureRequestKey = "LBKErrorSignatureRequestKey"; // Ошибка при подписи запроса. Проверьте, правильно ли задан ключ api и его формат.
        public static readonly string ErrorRequestKey = "LBKErrorRequestKey"; // Ошибка при выполнении запроса. Проверьте, правильно ли задан ключ api и его формат.
        public static readonly string ErrorSSLConnectionKey = "LBKErrorSSLConnectionKey"; // Ошибка SSL при соединении
        public static readonly string ErrorConnectionFailedKey = "LBKErrorConnectionFailedKey"; // Не удалось установить подключение.

        public static readonly string ErrorSubscribePrivateDataKey = "LBKErrorSubscribePrivateDataKey"; // Ошибка при подписке на приватные данные (заявки, сделки, счет, позиция). Проверьте правильно ли вы заполнили аккаунт и ключ api.

        /// <summary>
        /// By its note, this message goes with the name of an instrument the exchange does not
        /// list.
        /// </summary>
        public static readonly string ErrorSymbolNameKey = "LBKErrorSymbolNameKey"; // Получили ошибку при совершении сделки, sMsg это название инструмента которого нет на бирже.

        #endregion

        #region Error messages

        public static readonly string ErrorUnknownKey = "LBKErrorUnknownKey"; // Неизвестная ошибка
        /// <summary>
        /// These notes quote the raw exchange reply that each key stands for, numeric code
        /// included. The code is what links a server response to its key.
        /// </summary>
        public static readonly string ErrorInternalErrorKey = "LBKErrorInternalErrorKey"; // <h2>400 BAD REQUEST:-1000 UNKNOWN:An unknown error occured while processing the request.</h2>
        /// <summary>
        /// By its note, the reply states a limit of 1200 request weight per minute and points to
        /// the websocket for live updates.
        /// </summary>
        public static readonly string ErrorManyRequestsQueueKey = "LBKErrorManyRequestsQueueKey"; //<h2>TOO_MANY_REQUESTS:-1003 {"code":-1003,"msg":"Too much request weight used; current limit is 1200 request weight per 1 MINUTE. Please use the websocket for live updates to avoid polling the API."}</h2>
        public static readonly string ErrorUnexpectedResponseKey = "LBKErrorUnexpectedResponseKey";  //<h2>400 BAD REQUEST:-1010 UNKNOWN:&lt;o&gt;Unexpected response from main engine.&lt;/o&gt;</h2>
        /// <summary>
        /// By its note, the limit here is 100 new orders per second.
        /// </summary>
        public static readonly string ErrorManyOrdersQueueKey = "LBKErrorManyOrdersQueueKey";  //  <h2>TOO_MANY_ORDERS:-1015 {"code":-1015,"msg":"Too many new orders; current limit is 100 orders per SECOND."}</h2>
        public static readonly string ErrorTimestampRequestOutsideKey = "LBKErrorTimestampRequestOutsideKey"; //  Введенная временная метка для этого запроса находится за пределами receiveWindow.
        /// <summary>
        /// Both this key and line 640 concern the recvWindow timestamp check. Line 640 holds a
        /// translated explanation, and this one holds the raw reply.
        /// </summary>
        public static readonly string ErrorTimestampRequest1000msKey = "LBKErrorTimestampRequest1000msKey"; // <h2>400 BAD REQUEST:-1021 INVALID_TIMESTAMP:Timestamp for this request is outside of the recvWindow.6558</h2>
        public static readonly string ErrorInvalidAssetKey = "LBKErrorInvalidAssetKey"; //     <h2>506 UNKNOWN:-2018 ACCOUNT_HAS_INSUFFICIENT_BALANCE:Balance is insufficient.</h2>
        public static readonly string ErrorInvalidSymbolTypeKey = "LBKErrorInvalidSymbolTypeKey";     // <h2>400 BAD REQUEST:-1027 {"code":-1027,"msg":"Symbol type in this endpoint must be \"TRADING\"."}</h2>
        public static readonly string ErrorInvalidSymbolKey = "LBKErrorInvalidSymbolKey";  //  <h2>400 BAD REQUEST:-1121 INVALID_SYMBOL:Invalid symbol.</h2>

        public static readonly string ErrorApiPermissionsKey = "LBKErrorApiPermissionsKey"; // Ошибка: в ваших настройках API недостаточно прав
        public static readonly string ErrorBalanceInsufficientKey = "LBKErrorBalanceInsufficientKey"; // Ошибка: на вашем балансе недостаточно средств.
        public static readonly string ErrorInvalidApiPublicKey = "LBKErrorInvalidApiPublicKey"; // Ошибка: неверно задан 'ApiPublic (API Key)'.
        /// <summary>
        /// This covers a key made for one environment, testnet or main, being used on the other.
        /// </summary>
        public static readonly string ErrorInvalidApiKeyTypeKey = "LBKErrorInvalidApiKeyTypeKey"; // Ошибка: неверный тип ключа API. (Тестнет/основной)
        public static readonly string ErrorServerBusyKey = "LBKErrorServerBusyKey"; // Ошибка: сервер перегружен. Подождите...
        public static readonly string ErrorAccountInsufficientKey = "LBKErrorAccountInsufficientKey"; // Ошибка: баланс вашего аккаунта неконвертирован для торговли
        public static readonly string ErrorMarketOrdersNotSupportedKey = "LBKErrorMarketOrdersNotSupportedKey"; // Ошибка: этот символ не пригоден для торговли маркет-ордерами
        public static readonly string MaxPositionKey = "LBKMaxPositionKey"; // Положение слишком велико. Максимально определено значение

        /// <summary>
        /// Despite the Error prefix, the key on line 656 reports a successful user stream refresh.
        /// Together they form a failure and success pair.
        /// </summary>
        public static readonly string ErrorKeepAliveUserStreamKey = "LBKErrorKeepAliveUserStreamKey"; // Ошибка обновления user stream ключа
        public static readonly string ErrorSuccessfullyKeepAliveUserStreamKey = "LBKErrorSuccessfullyKeepAliveUserStreamKey"; // Обновление user stream ключа прошло успешно
        #endregion

        #region Account Status
        /// <summary>
        /// These two keys are the failure and success pair for getting the user stream listen key.
        /// </summary>
        public static readonly string ErrorReceiveListenKey = "LBKErrorReceiveListenKey"; // Ошибка при получении ключа
        public static readonly string SuccessfullyReceiveListenKey = "LBKSuccessfullyReceiveListenKey"; // Ключ получен

        #endregion

        #region My Trades

        public static readonly string HedgeModeKey = "LBKHedgeModeKey"; // Ошибка: вы в режиме HEDGE
        public static readonly string NotionalMustBeKey = "LBKNotionalMustBeKey"; // Ошибка: Ошибка за пределами границ мин/макс диапазона notional. Проверьте, что вы ввели верную сумму
        public static readonly string RestrictedAccountPermissionKey = "LBKRestrictedAccountPermissionKey"; // Ошибка: использование защищенного API счета крипто-трейдинга является временным и под строгим контролем. Данный API будет доступен после специального запроса компании Bitget https://www.bitget.com/ru/cooperate/form/api
        #endregion
    }
}
