namespace Localization
{
    /// <summary>
    /// Each field holds a resource key, not display text. The text is looked up by this exact value
    /// in the language dictionary that is currently merged. Every key starts with "LMK", as the
    /// mask above says, so it cannot clash with keys from other connector classes in the same
    /// merged dictionary. The leading $ has no effect because there are no holes, so each value is
    /// a plain string. The fields are static readonly rather than const, so they are read at run
    /// time and cannot be used as attribute arguments. Several keys share one exchange code: 600
    /// appears on five keys and 500 on eleven. A numeric code alone therefore does not pick a key.
    /// For a key whose value has no entry in the active dictionary, LanguageModel.GetString returns
    /// an empty string. The Russian texts for the volume and suspension keys carry {Tiker} and
    /// {value} placeholders, so whatever shows them has to fill those in.
    /// </summary>
    public class LanguageMexcKeys
    {
        // Mexc коды ошибок
        // Маска
        // LMK[Описание ошибки]Key
        #region Mexc ERRORS

        public static readonly string UnknownOrderSentKey = $"LMKUnknownOrderSentKey";
        /// <summary>
        /// 600 Запрещено;
        /// <para>600 Operation not allowed.</para>
        /// </summary>
        public static readonly string OperationNotAllowedKey = $"LMKOperationNotAllowedKey";
        /// <summary>
        /// 700002 Не правильная подпись;
        /// <para>700002 API Key required.</para>
        /// </summary>
        public static readonly string ApiKeyRequiredKey = $"LMKApiKeyRequiredKey";
        /// <summary>
        /// 700003 На счету нет авторизаций;
        /// <para>700003 You have no authority.</para>
        /// </summary>
        public static readonly string NoAuthorityKey = $"LMKNoAuthorityKey";
        /// <summary>
        ///700004 У аккаунта отсутствует право пользоваться данной функцией
        ///<para> 700004 Access denied.</para>
        /// </summary>
        public static readonly string AccessDeniedKey = $"LMKAccessDeniedKey";
        /// <summary>
        /// 700005 Слишком много запросов
        /// <para>700005 Too many requests.</para>
        /// </summary>
        public static readonly string TooManyRequestsKey = $"LMKTooManyRequestsKey";
        /// <summary>
        /// 700006 Внутренняя ошибка, свяжитесь с технической поддержкой
        /// <para>700006 Internal error. Please contact MEXC support.</para>
        /// </summary>
        public static readonly string InternalErrorKey = $"LMK";
        /// <summary>
        /// 700007 Сервис не недоступен
        /// <para>700007 Service not availible.</para>
        /// </summary>
        public static readonly string ServiceNotAvailableKey = $"LMKServiceNotAvailableKey";
        /// <summary>
        /// 700008 Превышено время обработки запроса.
        /// <para>700008 Gateway time out.</para>
        /// </summary>
        public static readonly string GatewayTimeOutKey = $"LMKGatewayTimeOutKey";
        /// <summary>
        /// 510 Не правильная подпись;
        /// <para>510 Signature verification failed.</para>
        /// </summary>
        public static readonly string SignatureVerificationFailedKey = $"LMKSignatureVerificationFailedKey";
        /// <summary>
        /// 600 Запрошенного пользователя не существует.
        /// <para>600 The requested user does not exist.</para>
        /// </summary>
        public static readonly string UserDoesNotExistKey = $"LMKUserDoesNotExistKey";
        /// <summary>
        /// 600 Ошибка в списке инструментов
        /// <para>600 We couldn't find symbol Tiker.</para>
        /// </summary>
        public static readonly string BadSymbolKey = $"LMKBadSymbolKey";
        /// <summary>
        /// 600 Ошибка позиции на закрытие 
        /// <para>600 insufficient position.</para>
        /// </summary>
        public static readonly string InsufficientPositionKey = $"LMKInsufficientPositionKey";
        /// <summary>
        /// 402 UserId не может быть пустым.
        /// <para>402 UserId cannot be empty.</para>
        /// </summary>
        public static readonly string UserIdCannotBeNullKey = $"LMKUserIdCannotBeNullKey";
        /// <summary>
        /// 400 Неверный доступ
        /// <para>400 you are trying to access an illegal URL.</para>
        /// </summary>
        public static readonly string InvalidAccessKey = $"LMKInvalidAccessKey";
        /// <summary>
        /// 400 Неверное время запроса
        /// <para>400 invalid request time.</para>
        /// </summary>
        public static readonly string InvalidRequestTimeKey = $"LMKInvalidRequestTimeKey";
        /// <summary>
        /// 402 Сумма не может быть нулевой
        /// <para>402 The amount cannot be a null value.</para>
        /// </summary>
        public static readonly string AmountCannotBeNullKey = $"LMKAmountCannotBeNullKey";
        /// <summary>
        /// 402 Количество десятичных знаков слишком длинно
        /// <para>402 The amount decimal Places is too long.</para>
        /// </summary>
        public static readonly string AmountDecimalPlacesIsTooLongKey = $"LMKAmountDecimalPlacesIsTooLongKey";
        /// <summary>
        /// 402 Сумма указана с ошибкой
        /// <para>402 Amount is ERROR.</para>
        /// </summary>
        public static readonly string AmountIsErrorKey = $"LMKAmountIsErrorKey";
        /// <summary>
        /// 403 На счету не хватает средств для исполнения данной транзакции
        /// <para>403 Insufficient balance.</para>
        /// </summary>
        public static readonly string InsufficientBalanceKey = $"LMKInsufficientBalanceKey";
        /// <summary>
        /// 403 Сумма не может быть нулевой или отрицательной.
        /// <para>403 The amount cannot be zero or negative.</para>
        /// </summary>
        public static readonly string AmountCannotBeZeroOrNegativeKey = $"LMKAmountCannotBeZeroOrNegativeKey";
        /// <summary>
        /// 422 Счет не может быть нулевым
        /// <para>422 The currency cannot be a null value.</para>
        /// </summary>
        public static readonly string CurrencyCannotBeNullKey = $"LMKCurrencyCannotBeNullKey";
        /// <summary>
        /// 422 Счета не существует.На бирже не поддерживается данный тип 
        /// <para>其他请求错误 (NOTE: Other request errors) The currency does not exist.</para>
        /// </summary>
        public static readonly string CurrencyDoesNotExistKey = $"LMKCurrencyDoesNotExistKey";
        /// <summary>
        /// 429 Ошибка лимитов или ошибка в интерфейсе; 
        /// <para>429 Internal system error.</para>
        /// </summary>
        public static readonly string InternalSystemErrorKey = $"LMKInternalSystemErrorKey";
        /// <summary>
        /// 500 Минимальный объем торгов в {Tiker} — {value}
        /// <para>500 The minimum transaction volume is BTC_999USDT.value.</para>
        /// </summary>
        public static readonly string MinimumTransactionVolumeKey = $"LMKMinimumTransactionVolumeKey";
        /// <summary>
        /// 500 Максимальный объем торгов в {Tiker} — {value}
        /// <para>500 The maximum transaction volume is BTC_999USDT.value.</para>
        /// </summary>
        public static readonly string MaximumTransactionVolumeKey = $"LMKMaximumTransactionVolumeKey";
        /// <summary>
        /// 500 Неверный символ 
        /// <para>500 we can't find the symbol.</para>
        /// </summary>
        public static readonly string InvalidSymbolKey = $"LMKInvalidSymbolKey";
        /// <summary>
        /// 500 Торговля в {Tiker} временно приостановлена
        /// <para>500 The transaction in the BTC_999USDT is suspended temporarily.value.</para>
        /// </summary>
        public static readonly string TradingDisabledKey = $"LMKTradingDisabledKey";
        /// <summary>
        /// 500 Рынок по текущей цене приостановлен 
        /// <para>500 The market price has been suspended.</para>
        /// </summary>
        public static readonly string MarketOrderIsDisabledKey = $"LMKMarketOrderIsDisabledKey";
        /// <summary>
        /// 500 Приостановить API-заказ «рыночная цена» 
        /// <para>500 Suspend API order “market price”.</para>
        /// </summary>
        public static readonly string ApiMarketOrderIsDisabledKey = $"LMKApiMarketOrderIsDisabledKey";
        /// <summary>
        /// 500 Нет разрешения на транзакцию 
        /// <para>500 No permission for the interface of BTC_USDT, please contact to service for open.</para>
        /// </summary>
        public static readonly string NoPermissionForTheSymbolKey = $"LMKNoPermissionForTheSymbolKey";
        /// <summary>
        /// 500 Ошибка формата https заголовка (ApiKey, recvWindow, Request-Time, Signature)
        /// <para>500 Error format - apiKey in API request header.</para>
        /// </summary>
        public static readonly string APIKeyFormatInvalidKey = $"LMKAPIKeyFormatInvalidKey";
        /// <summary>
        /// 500 Отметка времени запроса вне recvWindow
        /// <para>500 The timestamp of the request is not within the recvWindow range.</para>
        /// </summary>
        public static readonly string TimestampOutsideRecvWindowKey = $"LMKTimestampOutsideRecvWindowKey";
        /// <summary>
        /// 500 Несанкционированный IP-адрес
        /// <para>500 There is no authority for IP.</para>
        /// </summary>
        public static readonly string IPNonWhiteListKey = $"LMKIPNonWhiteListKey";
        #endregion
    }
}
