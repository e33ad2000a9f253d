namespace PRIVALIN.Resources
{
    /// <summary>
    /// Ключи для MainSetting
    /// </summary>
    public static class LanguageMainSettingKeys
    {
        /// <summary>
        /// Автоматически обновлять рантайм ранее уже обновлений ключ
        /// </summary>
        public static readonly string UpdateAutoKey = "LMNKUpdateAutoKey";

        /// <summary>
        /// Обновлять рантайм на тестовую версию ключ
        /// </summary>
        public static readonly string UpdateTestVersionKey = "LMNKUpdateTestVersionKey";

        /// <summary>
        /// Сохранять сделки робота ключ
        /// </summary>
        public static readonly string SaveDealsKey = "LMNKSaveDealsKey";

        /// <summary>
        /// Сохранять кластера ключ
        /// </summary>
        public static readonly string SaveClustersKey = "LMNKSaveClustersKey";

        /// <summary>
        /// Глубина ключ
        /// </summary>
        public static readonly string DepthKey = "LMNKDepthKey";

        /// <summary>
        /// Автоматически отправлять состояние аккаунта на сервер ключ
        /// </summary>
        public static readonly string AutoUploadKey = "LMNKAutoUploadKey";

        /// <summary>
        /// Восстановить версию рантайма ключ
        /// </summary>
        public static readonly string RestoreVersionKey = "LMNKRestoreVersionKey";

        /// <summary>
        /// Восстановить ключ
        /// </summary>
        public static readonly string RestoreButtonKey = "LMNKRestoreButtonKey";

        /// <summary>
        /// Имя ключ
        /// </summary>
        public static readonly string NameKey = "LMNKNameKey";       

        /// <summary>
        /// Сообщение ключ
        /// </summary>
        public static readonly string MessageKey = "LMNKMessageKey";

        #region Alerts

        /// <summary>
        /// Уведомление ключ
        /// </summary>
        public static readonly string NotificationKey = "LMNKNotificationKey";

        /// <summary>
        /// Е-мейл ключ 
        /// </summary>
        public static readonly string EmailKey = "LMNKEmailKey";

        /// <summary>
        /// Телеграм ключ
        /// </summary>
        public static readonly string TelegramKey = "LMNKTelegramKey";

        /// <summary>
        /// Какие уведомления отправлять при установлении соединения ключ
        /// </summary>
        public static readonly string ConnectionEstablishedKey = "LMNKConnectionEstablishedKey";

        /// <summary>
        /// Какие уведомления отправлять при потере соединения ключ
        /// </summary>
        public static readonly string ConnectionLostKey = "LMNKConnectionLostKey";

        /// <summary>
        /// Какие уведомления отправлять при открытии позиций ключ
        /// </summary>
        public static readonly string OpenPositionsKey = "LMNKOpenPositionsKey";

        /// <summary>
        /// Какие уведомления отправлять при закрытии позиций ключ
        /// </summary>
        public static readonly string ClosePositionsKey = "LMNKClosePositionsKey";

        /// <summary>
        /// Какие уведомления отправлять когда на сигнал реагирует робот ключ
        /// </summary>
        public static readonly string SignalFromScriptKey = "LMNKSignalFromScriptKey";

        /// <summary>
        /// Старт ключ
        /// </summary>
        public static readonly string StartButtonKey = "LMNKStartButtonKey";

        /// <summary>
        /// Стоп ключ
        /// </summary>
        public static readonly string StopButtonKey = "LMNKStopButtonKey";

        /// <summary>
        /// Ваш е-мейл ключ
        /// </summary>
        public static readonly string SenderEmailKey = "LMNKSenderEmailKey";

        /// <summary>
        /// Пароль ключ
        /// </summary>
        public static readonly string SenderPasswordKey = "LMNKSenderPasswordKey";

        /// <summary>
        /// Сервер SMTP ключ
        /// </summary>
        public static readonly string ServerKey = "LMNKServerKey";

        /// <summary>
        /// Порт SMTP ключ
        /// </summary>
        public static readonly string SMTPKey = "LMNKSMTPKey";

        /// <summary>
        /// Кому отправлять письмо ключ
        /// </summary>
        public static readonly string RecipientEmailKey = "LMNKRecipientEmailKey";

        /// <summary>
        /// Включить SSL/TLS  ключ
        /// </summary>
        public static readonly string SSLKey = "LMNKSSLKey";

        /// <summary>
        /// Проверить ключ
        /// </summary>
        public static readonly string TestMessageButtonKey = "LMNKTestMessageButtonKey";

        /// <summary>
        /// Токен ключ
        /// </summary>
        public static readonly string TokenKey = "LMNKTokenKey";

        /// <summary>
        /// Пользователь ключ
        /// </summary>
        public static readonly string UserKey = "LMNKUserKey";

        /// <summary>
        /// Обновить ключ
        /// </summary>
        public static readonly string UpdateButtonKey = "LMNKUpdateButtonKey";
                
        /// <summary>
        /// Отправить ключ
        /// </summary>
        public static readonly string SendButtonKey = "LMNKSendButtonKey";

        /// <summary>
        /// Сообщение отправлено. Необходимо проверить корректность настроек, если сообщение не пришло ключ
        /// </summary>
        public static readonly string MessageSendKey = "LMNKMessageSendKey";

        #endregion

        /// <summary>
        /// предторговый диапазон ключ
        /// </summary>
        public static readonly string PreTradingRangeKey = "LMNKPreTradingRangeKey";

        /// <summary>
        /// сохранять интервал на компьютере в секундах ключ
        /// </summary>
        public static readonly string SaveIntervalKey = "LMNKSaveIntervalKey";

        /// <summary>
        /// частота обновления таблиц на графиках(в секундах) ключ
        /// </summary>
        public static readonly string CheckFrequencyKey = "LMNKCheckFrequencyKey";

        /// <summary>
        /// Показывать меню ключ
        /// </summary>
        public static readonly string ShowMenuKey = "LMNKShowMenuKey";

        /// <summary>
        /// Комиссия ключ
        /// </summary>
        public static readonly string CommissionKey = "LMNKCommissionKey";

        /// <summary>
        /// код класса ключ
        /// </summary>
        public static readonly string CodeClassKey = "LMNKCodeClassKey";

        /// <summary>
        /// инструмент ключ
        /// </summary>
        public static readonly string InstrumentKey = "LMNKInstrumentKey";

        /// <summary>
        /// тип ключ
        /// </summary>
        public static readonly string TypeKey = "LMNKTypeKey";

        /// <summary>
        /// значение ключ
        /// </summary>
        public static readonly string ValueKey = "LMNKValueKey";

        /// <summary>
        /// количество свечек ключ
        /// </summary>
        public static readonly string QuantityCandlesKey = "LMNKQuantityCandlesKey";

        /// <summary>
        /// комиссия ключ
        /// </summary>
        public static readonly string CommissionTestKey = "LMNKCommissionTestKey";

        /// <summary>
        /// комиссия за 1 контракт ключ
        /// </summary>
        public static readonly string CommissionOneContractKey = "LMNKCommissionOneContractKey";

        /// <summary>
        /// деньги ключ
        /// </summary>
        public static readonly string MoneyKey = "LMNKMoneyKey";

        /// <summary>
        /// проценты от сделки ключ
        /// </summary>
        public static readonly string PercentKey = "LMNKPercentKey";

        /// <summary>
        /// использовать индивидуальную комиссию ключ
        /// </summary>
        public static readonly string UseIndividualCommissionKey = "LMNKUseIndividualCommissionKey";

        /// <summary>
        /// Проскальзывание ключ
        /// </summary>
        public static readonly string SlippageKey = "LMNKSlippageKey";

        /// <summary>
        /// шаг цены ключ
        /// </summary>
        public static readonly string SlippagePriceStepKey = "LMNKSlippagePriceStepKey";

        /// <summary>
        /// использовать индивидуальное проскальзывание ключ
        /// </summary>
        public static readonly string UseIndividualSlippageKey = "LMNKUseIndividualSlippageKey";

        /// <summary>
        /// безрисковая ставка ключ
        /// </summary>
        public static readonly string RiskFreeRateKey = "LMNKRiskFreeRateKey";

        /// <summary>
        ///  ставка ключ
        /// </summary>
        public static readonly string RateKey = "LMNKRateKey";

        /// <summary>
        /// инструмент ключ
        /// </summary>
        public static readonly string SecureInstrumentKey = "LMNKSecureInstrumentKey";

        /// <summary>
        /// тип графика ключ
        /// </summary>
        public static readonly string TypeGraphKey = "LMNKTypeGraphKey";

        /// <summary>
        /// бар ключ
        /// </summary>
        public static readonly string BarKey = "LMNKBarKey";

        /// <summary>
        /// свечки ключ
        /// </summary>
        public static readonly string CandleKey = "LMNKCandleKey";

        /// <summary>
        /// количество свечек ключ
        /// </summary>
        public static readonly string QuantityCandleKey = "LMNKQuantityCandleKey";

        /// <summary>
        /// показывать объемы ключ
        /// </summary>
        public static readonly string ShowVolumeKey = "LMNKShowVolumeKey";

        /// <summary>
        /// показывать таблицы ключ
        /// </summary>
        public static readonly string ShowTablesKey = "LMNKShowTablesKey";

        /// <summary>
        /// длинная выигрышная сделка ключ
        /// </summary>
        public static readonly string LongWinDealKey = "LMNKLongWinDealKey";

        /// <summary>
        /// длинная проигрышная сделка ключ
        /// </summary>
        public static readonly string LongLoseDealKey = "LMNKLongLoseDealKey";

        /// <summary>
        /// короткая выигрышная сделка ключ
        /// </summary>
        public static readonly string ShortWinDealKey = "LMNKShortWinDealKey";

        /// <summary>
        /// короткая проигрышная сделка ключ
        /// </summary>
        public static readonly string ShortLoseDealKey = "LMNKShortLoseDealKey";

        /// <summary>
        /// Сбросить цвета ключ
        /// </summary>
        public static readonly string ResetColorsButtonKey = "LMNKResetColorsButtonKey";

        /// <summary>
        /// сохранить объемы ключ 
        /// </summary>
        public static readonly string SaveVolumeKey = "LMNKSaveVolumeKey";

        /// <summary>
        /// свечки ключ
        /// </summary>
        public static readonly string CandlesKey = "LMNKCandlesKey";

        /// <summary>
        /// дней ключ
        /// </summary>
        public static readonly string DaysKey = "LMNKDaysKey";

        /// <summary>
        /// сохранять тики в памяти ключ
        /// </summary>
        public static readonly string SaveTicksMemory = "LMNKSaveTicksMemory";

        /// <summary>
        /// настройка по таймфрейму ключ
        /// </summary>
        public static readonly string SettingByTimeFrame = "LMNKSettingByTimeFrame";                

        /// <summary>
        /// перезаписать? ключ
        /// </summary>
        public static readonly string ReWriteKey = "LMNKReWriteKey";

        /// <summary>
        /// такие профили торговли уже существуют. Перезаписать? ключ
        /// </summary>
        public static readonly string DescriptionReWriteKey = "LMNKDescriptionReWriteKey";

        /// <summary>
        /// Сохранить ключ
        /// </summary>
        public static readonly string SaveButtonKey = "LMNKSaveButtonKey";

        /// <summary>
        /// Закрыть ключ
        /// </summary>
        public static readonly string CancelButtonKey = "LMNKCancelButtonKey";

        /// <summary>
        /// Отправить ключ
        /// </summary>
        public static readonly string SendOrderButtonKey = "LMNKSendOrderButtonKey";

        /// <summary>
        /// основная ключ
        /// </summary>
        public static readonly string MainKey = "LMNKMainKey";

        /// <summary>
        /// уведомления ключ
        /// </summary>
        public static readonly string NotificationsKey = "LMNKNotificationsKey";

        /// <summary>
        /// телеграм ключ
        /// </summary>
        public static readonly string Telegram2Key = "LMNKTelegram2Key";

        /// <summary>
        /// оповещения ключ
        /// </summary>
        public static readonly string AlertsKey = "LMNKAlertsKey";

        /// <summary>
        /// торговля ключ
        /// </summary>
        public static readonly string TradeKey = "LMNKTradeKey";

        /// <summary>
        /// тестирование ключ
        /// </summary>
        public static readonly string TestKey = "LMNKTestKey";

        /// <summary>
        /// график ключ
        /// </summary>
        public static readonly string ChartKey = "LMNKChartKey";

        /// <summary>
        /// хранение данных ключ
        /// </summary>
        public static readonly string DataStorageKey = "LMNKDataStorageKey";

        /// <summary>
        /// Ошибка при попытке отправить тестовое сообщение в телеграмм ключ
        /// </summary>
        public static readonly string ErrorSendMessageKey = "LMNKErrorSendMessageKey";

        /// <summary>
        /// Нет данных для сохранения ключ
        /// </summary>
        public static readonly string NoDataUserKey = "LMNKNoDataUserKey";

        /// <summary>
        /// Не удалось проверить токен ключ
        /// </summary>
        public static readonly string CheckTokenKey = "LMNKCheckTokenKey";

        /// <summary>
        /// Не введен токен ключ
        /// </summary>
        public static readonly string NoInputTokenKey = "LMNKNoInputTokenKey";

        /// <summary>
        /// Сохранять сделки робота ключ
        /// </summary>
        public static readonly string SaveDealsRobotKey = "LMNKSaveDealsRobotKey";

        /// <summary>
        /// количество баров ключ
        /// </summary>
        public static readonly string QuantityBarsKey = "LMNKQuantityBarsKey";

        /// <summary>
        /// автоматическая загрузка ключ
        /// </summary>
        public static readonly string AutoLoadKey = "LMNKAutoLoadKey";

        /// <summary>
        /// язык ключ
        /// </summary>
        public static readonly string LanguageKey = "LMNKLanguageKey";

        /// <summary>
        /// тема ключ
        /// </summary>
        public static readonly string ThemeKey = "LMNKThemeKey";

        /// <summary>
        /// сохранять cs файлы в строем ключ
        /// </summary>
        public static readonly string FilesCsKey = "LMNKFilesCsKey";

        /// <summary>
        /// свечки или бары при автоматической загрузке ключ
        /// </summary>
        public static readonly string DefaultCandleOrBarKey = "LMNKDefaultCandleOrBarKey";

        /// <summary>
        /// отображаемое количество свечек ключ
        /// </summary>
        public static readonly string QuantityCandlesVisibleKey = "LMNKQuantityCandlesVisibleKey";

        /// <summary>
        /// количество свечек ключ
        /// </summary>
        public static readonly string QuantityCandlesBarsKey = "LMNKQuantityCandlesBarsKey";

        /// <summary>
        /// время в минутах ключ
        /// </summary>
        public static readonly string TimeInMinutesKey = "LMNKTimeInMinutesKey";

        /// <summary>
        /// минимальный период ключ
        /// </summary>
        public static readonly string MinTimeKey = "LMNKMinTimeKey";

        /// <summary>
        /// период графика для индикаторов ключ
        /// </summary>
        public static readonly string TimeframeIndicatorsKey = "LMNKTimeframeIndicatorsKey";

        /// <summary>
        /// комиссия брокера фондового рынка ключ
        /// </summary>
        public static readonly string CommissionBrokerStockMarketKey = "LMNKCommissionBrokerStockMarketKey";

        /// <summary>
        /// Использовать %% ключ
        /// </summary>
        public static readonly string UsePortsKey = "LMNKUsePortsKey";

        /// <summary>
        /// Была выбрана абсолютная комиссия ключ
        /// </summary>
        public static readonly string AbsoluteCommissionKey = "LMNKAbsoluteCommissionKey";

        /// <summary>
        /// Применять ключ
        /// </summary>
        public static readonly string UseSlippageKey = "LMNKUseSlippageKey";

        /// <summary>
        /// с обеих сторон ключ
        /// </summary>
        public static readonly string SlippageBothSidesKey = "LMNKSlippageBothSidesKey";

        /// <summary>
        /// заклад ключ
        /// </summary>
        public static readonly string BetKey = "LMNKBetKey";

        /// <summary>
        /// Записать ключ
        /// </summary>
        public static readonly string WriteKey = "LMNKWriteKey";

        #region Commission & Slippage 

        /// <summary>
        /// настройки комиссии ключ
        /// </summary>
        public static readonly string CommissionSettingsKey = "LMNKCommissionSettingsKey";

        /// <summary>
        /// тип комиссии ключ
        /// </summary>
        public static readonly string TypeCommissionKey = "LMNKTypeCommissionKey";

        /// <summary>
        /// Инструмент ключ
        /// </summary>
        public static readonly string SymbolKey = "LMNKSymbolKey";

        /// <summary>
        /// код класса ключ
        /// </summary>
        public static readonly string ClassCodeKey = "LMNKClassCodeKey";

        /// <summary>
        /// максимальная комиссия ключ
        /// </summary>
        public static readonly string MaxCommissionKey = "LMNKMaxCommissionKey";

        /// <summary>
        /// минимальная комиссия ключ
        /// </summary>
        public static readonly string MinCommissionKey = "LMNKMinCommissionKey";

        /// <summary>
        /// Точность расчета цены (кол-во знаков после запятой) ключ
        /// </summary>
        public static readonly string AccuracyCalcKey = "LMNKAccuracyCalcKey";

        /// <summary>
        /// отметки по кол-ву ключ
        /// </summary>
        public static readonly string QtyMarksKey = "LMNKQtyMarksKey";

        /// <summary>
        /// Значение Прямого РЕПО ключ
        /// </summary>
        public static readonly string REPOPercentKey = "LMNKREPOPercentKey";

        /// <summary>
        ///   выполнить тест пошагово, создавая ранее не созданные каталоги ключ
        /// </summary>
        public static readonly string TestStepByStepKey = "LMNKTestStepByStepKey";

        /// <summary>
        ///  не все необходимые поля в окне параметров заполнены ключ
        /// </summary>
        public static readonly string NotEmptyFieldsKey = "LMNKNotEmptyFieldsKey";

        /// <summary>
        /// от сервера пришел ответ ключ
        /// </summary>
        public static readonly string ResponseExceptedKey = "LMNKResponseExceptedKey";

        /// <summary>
        /// Проверка доставки и корректности настроек компонента AL2Sendler* ключ
        /// </summary>
        public static readonly string TestLetterKey = "LMNKTestLetterKey";

        /// <summary>
        /// Проверка сервиса (Письмо сгенерированное системой, просьба не отвечать)
        ///Внимание!!!(Это письмо сгенерировалось в автоматическом режиме после нажатия кнопки "Проверить")
        ///Нажатие кнопки говорит о том что вы полностью ознакомились, поняли и полностью согласны с лицензионным соглашением. ключ
        /// </summary>
        public static readonly string TestTextMessageKey = "LMNKTestTextMessageKey";

        /// <summary>
        /// вы действительно хотите удалить выбранные строки ключ
        /// </summary>
        public static readonly string ReallyDeleteSelectedRowsKey = "LMNKReallyDeleteSelectedRowsKey";

        /// <summary>
        /// Ошибка при попытке отправить тестовое сообщение в телеграмм: ключ
        /// </summary>
        public static readonly string TgErrorSendMesKey = "LMNKTgErrorSendMesKey";

        /// <summary>
        /// Нет данных для сохранения! ключ
        /// </summary>
        public static readonly string TgNoDataKey = "LMNKTgNoDataKey";

        /// <summary>
        /// Не удалось проверить токен ключ
        /// </summary>
        public static readonly string TgCheckTrueTokenKey = "LMNKTgCheckTrueTokenKey";

        /// <summary>
        /// Не введен токен ключ
        /// </summary>
        public static readonly string TgNoDataTokenKey = "LMNKTgNoDataTokenKey";

        #endregion
    }
}
