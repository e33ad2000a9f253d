namespace PRIVALIN.Resources
{
    /// <summary>
    /// The BitMart keys use the LBMK prefix, and each note gives the text shown for one exchange
    /// reply. Unlike the other key classes, this class is not static, although it holds only static
    /// members.
    /// </summary>
    public class LanguageBitMartKeys
    {
        public static readonly string InvalidMessageFormatKey = "LBMKInvalidMessageFormatKey";                          // Некорректный формат сообщения.
        /// <summary>
        /// The notes of this key and the next two are still in English, so those texts may be left
        /// untranslated in some tables.
        /// </summary>
        public static readonly string InvalidOpParamKey = "LBMKInvalidOpParamKey";                                      // Invalid param: no op param.
        public static readonly string InvalidArgsParamKey = "LBMKInvalidArgsParamKey";                                  // Invalid param: op param invalid.
        public static readonly string InvalidChannelParamKey = "LBMKInvalidChannelParamKey";                            // Invalid param: param channel invalid.
        /// <summary>
        /// These four keys share the note "API Key error". They are kept separate so each cause can
        /// get its own translated text later without code changes.
        /// </summary>
        public static readonly string ApiKeyIsEmptyKey = "LBMKApiKeyIsEmptyKey";                                        // Ошибка API Key.
        public static readonly string ApiKeyNotFoundKey = "LBMKApiKeyNotFoundKey";                                      // Ошибка API Key.
        public static readonly string ApiKeyHasFrozenKey = "LBMKApiKeyHasFrozenKey";                                    // Ошибка API Key.
        public static readonly string ApiKeyOverExpireTimeKey = "LBMKApiKeyOverExpireTimeKey";                          // Ошибка API Key.
        public static readonly string AlreadyLoggedInKey = "LBMKAlreadyLoggedInKey";                                    // Вход уже выполнен.
        public static readonly string UserNotLoggedKey = "LBMKUserNotLoggedKey";                                        // Пользователь не вошел в систему.
        public static readonly string ParamSignIsEmptyKey = "LBMKParamSignIsEmptyKey";                                  // Ошибка входа – подпись пуста.
        public static readonly string ParamSignIsWrongKey = "LBMKParamSignIsWrongKey";                                  // Ошибка входа – неверная подпись.
        public static readonly string ParamTimestampIsEmptyKey = "LBMKParamTimestampIsEmptyKey";                        // Ошибка входа – нет временной метки.
        public static readonly string ParamTimestampRangeKey = "LBMKParamTimestampRangeKey";                            // Ошибка входа – диапазон временной метки.
        public static readonly string ParamTimestampInvalidFormatKey = "LBMKParamTimestampInvalidFormatKey";            // Ошибка входа – временная метка имеет неподходящий формат.
        public static readonly string InvalidSymbolParamKey = "LBMKInvalidSymbolParamKey";                              // Неверный ключ символа.
        /// <summary>
        /// The note refers to the exchange's request rate rules, so the text gives no number of its
        /// own.
        /// </summary>
        public static readonly string RequestFrequencyExceedsLimitKey = "LBMKRequestFrequencyExceedsLimitKey";          // Ошибка со скоростью передачи. Проверьте ведения запросов в документах.
        public static readonly string InternalSystemErrorKey = "LBMKInternalSystemErrorKey";                            // Ошибка внутренней системы.
        public static readonly string SymbolIsInvalidKey = "LBMKSymbolIsInvalidKey";                                    // Символ некорректен.
        /// <summary>
        /// By its note, the expected kline count is from 1 to 1000.
        /// </summary>
        public static readonly string KlineCountLimitKey = "LBMKKlineCountLimitKey";                                    // Kline count exceeds limit. Ожидаемый лимит счета kline ‘1-1000’.
        public static readonly string BadRequestKey = "LBMKBadRequestKey";                                              // Плохой запрос. Проверьте входной параметр.
        public static readonly string SymbolNotFoundKey = "LBMKSymbolNotFoundKey";                                      // Указанный символ не найден. Проверьте параметр символа.
        public static readonly string OrderIdNotFoundKey = "LBMKOrderIdNotFoundKey";                                    // Указанный идентификатор заказа не найден. Пожалуйста, проверьте входной параметр.
        public static readonly string BalanceNotEnoughKey = "LBMKBalanceNotEnoughKey";                                  // Недостаточный баланс счета.
        public static readonly string ServiceUnavailableKey = "LBMKServiceUnavailableKey";                              // Невозможно получить доступ к службе из-за ошибки среды API. Пожалуйста, проверьте параметр входа.
        public static readonly string SymbolCantPlaceOrderApiKey = "LBMKSymbolCantPlaceOrderApiKey";                    // Этот символ не может иметь заказанных через API.
        public static readonly string OrderIsAlreadyCanceledKey = "LBMKOrderIsAlreadyCanceledKey";                      // Заказ уже отменен.
        public static readonly string OrderIsAlreadyCompletedKey = "LBMKOrderIsAlreadyCompletedKey";                    // Заказ завершен.
        public static readonly string CancelFailedKey = "LBMKCancelFailedKey";                                          // Отменить провалное.
        public static readonly string SymbolNotAvailableKey = "LBMKSymbolNotAvailableKey";                              // Символ недоступен.
        /// <summary>
        /// By its note, a query range must stay within 200 candles.
        /// </summary>
        public static readonly string OutOfQueryTimeRangeKey = "LBMKOutOfQueryTimeRangeKey";                            // Время запроса выходит за пределы диапазона. Диапазоном должно быть в пределах 200 свечей.
        public static readonly string AccountLimitKey = "LBMKAccountLimitKey";                                          // Счет не имеет доступа. Этот API не доступен для вашей учетной записи.
        public static readonly string QuantityIsTooSmallKey = "LBMKQuantityIsTooSmallKey";                              // Указанное количество слишком мало.
        /// <summary>
        /// By its note, users without ID verification who exceed 10K requests a day may have the
        /// service suspended or banned.
        /// </summary>
        public static readonly string CompleteVerificationKey = "LBMKCompleteVerificationKey";                          // Доступ ко всем конечным точкам API с глобальной учетной записи false и настройка ограничения Trade в API-маршрутизаторе. Проверка нарушения могут привести к чрезвычайному Ограничения или к запрету на заприон использования этих конечных точек API. Обратите внимание: пользователи, без проверки ID будут использовать конечные точки для превышения 10K запросов в день, при этом сервис может быть приостановленой или полностью запрещенын.
        public static readonly string NotAvailableCountryKey = "LBMKNotAvailableCountryKey";                            // Не доступное отношение страны.
        public static readonly string NotCompletedQrCodeCertificationKey = "LBMKNotCompletedQrCodeCertificationKey";    // Не выполнена аутентификация QR-кода.
        public static readonly string WalletBalanceServiceCallFailKey = "LBMKWalletBalanceServiceCallFailKey";          // Не удалось вызвать услуг. Пожалуйста, попытайтесь перезвонить.
    }
}
