namespace PRIVALIN.Resources
{
    public static class LanguageRobotSettingKeys
    {
        #region Навигация

        /// <summary>
        /// Настройка для вывода строки
        /// </summary>
        public static readonly string RobotSettingKey = "LRSRobotSettingKey";

        /// <summary>
        /// Английская "Main" для меню навигации
        /// </summary>
        public static readonly string MainKey = "LRSMainKey";

        /// <summary>
        /// Английская "Robot" для меню навигации
        /// </summary>
        public static readonly string RobotKey = "LRSRobotKey";

        /// <summary>
        /// Английская "Indicator" для меню навигации
        /// </summary>
        public static readonly string IndicatorKey = "LRSIndicatorKey";

        /// <summary>
        /// Английская "IndicatorService" для меню навигации
        /// </summary>
        public static readonly string ServiceKey = "LRSServiceKey";

        /// <summary>
        /// Английская "StopOrders" для меню навигации
        /// </summary>
        public static readonly string StopOrdersKey = "LRSStopOrdersKey";

        /// <summary>
        /// Английская "Risk" для меню навигации
        /// </summary>
        public static readonly string RiskKey = "LRSRiskKey";

        /// <summary>
        /// Английская "Time" для меню навигации
        /// </summary>
        public static readonly string TimeKey = "LRSTimeKey";

        #endregion

        #region Стандартные настройки

        /// <summary>
        /// Имя для английского 
        /// </summary>
        public static readonly string NameKey = "LRSNameKey";

        /// <summary>
        /// Описание для имени для английского 
        /// </summary>
        public static readonly string DescriptionNameKey = "LRSDescriptionNameKey";

        /// <summary>
        /// Аккаунт для английского 
        /// </summary>
        public static readonly string AccountKey = "LRSAccountKey";

        /// <summary>
        /// Описание для Аккаунт для английского 
        /// </summary>
        public static readonly string DescriptionAccountKey = "LRSDescriptionAccountKey";

        /// <summary>
        /// Режим торговли для английского 
        /// </summary>
        public static readonly string TradingModeKey = "LRSTradingModeKey";

        /// <summary>
        /// Описание для Режим торговли для английского 
        /// </summary>
        public static readonly string DescriptionTradingModeKey = "LRSDescriptionTradingModeKey";

        /// <summary>
        /// Класс для английского 
        /// </summary>
        public static readonly string ClassKey = "LRSClassKey";

        /// <summary>
        /// Описание для класса для английского 
        /// </summary>
        public static readonly string DescriptionClassKey = "LRSDescriptionClassKey";

        /// <summary>
        /// Размер позиции для английского 
        /// </summary>
        public static readonly string SizePositionKey = "LRSSizePositionKey";

        /// <summary>
        /// Описание для Размер позиции для английского 
        /// </summary>
        public static readonly string DescriptionSizePositionKey = "LRSDescriptionSizePositionKey";

        /// <summary>
        /// Временной интервал для английского 
        /// </summary>
        public static readonly string TimeFrameKey = "LRSTimeFrameKey";

        /// <summary>
        /// Описание для временного интервала для английского 
        /// </summary>
        public static readonly string DescriptionTimeFrameKey = "LRSDescriptionTimeFrameKey";

        /// <summary>
        /// Тип торговли для английского 
        /// </summary>
        public static readonly string TypeTradeKey = "LRSTypeTradeKey";

        /// <summary>
        /// Описание для типа торговли для английского 
        /// </summary>
        public static readonly string DescriptionTypeTradeKey = "LRSDescriptionTypeTradeKey";

        /// <summary>
        /// Инструмент для английского 
        /// </summary>
        public static readonly string InstrumentKey = "LRSInstrumentKey";

        /// <summary>
        /// Описание для Инструмента для английского 
        /// </summary>
        public static readonly string DescriptionInstrumentKey = "LRSDescriptionInstrumentKey";

        /// <summary>
        /// Источник депозита для английского 
        /// </summary>
        public static readonly string SourceDepositKey = "LRSSourceDepositKey";

        /// <summary>
        /// Описание для Источника депозита для английского 
        /// </summary>
        public static readonly string DescriptionSourceDepositKey = "LRSDescriptionSourceDepositKey";

        /// <summary>
        /// Стартовый депозит для английского 
        /// </summary>
        public static readonly string StartDepositKey = "LRSStartDepositKey";

        /// <summary>
        /// Описание для Стартового депозита для английского 
        /// </summary>
        public static readonly string DescriptionStartDepositKey = "LRSDescriptionStartDepositKey";

        /// <summary>
        /// Процент от депозита для английского 
        /// </summary>
        public static readonly string PercentDepositKey = "LRSPercentDepositKey";

        /// <summary>
        /// Описание для Процента от депозита для английского 
        /// </summary>
        public static readonly string DescriptionPercentDepositKey = "LRSDescriptionPercentDepositKey";

        /// <summary>
        /// "Фиксированное колличество контактов для английского" 
        /// </summary>
        public static readonly string FixedQuantityKey = "LRSFixedQuantityKey";

        /// <summary>
        /// Описание для "Фиксированное количество контактов" для английского 
        /// </summary>
        public static readonly string DescriptionFixedQuantityKey = "LRSDescriptionFixedQuantityKey";

        /// <summary>
        /// Фиксированная сумма для английского 
        /// </summary>
        public static readonly string FixedSumKey = "LRSFixedSumKey";

        /// <summary>
        /// Описание для Фиксированной суммы для английского 
        /// </summary>
        public static readonly string DescriptionFixedSumKey = "LRSDescriptionFixedSumKey";

        /// <summary>
        /// Расчет в скрипте для английского 
        /// </summary>
        public static readonly string CalculationInScriptKey = "LRSCalculationInScriptKey";

        /// <summary>
        /// Описание для Расчета в скрипте для английского 
        /// </summary>
        public static readonly string DescriptionCalculationInScriptKey = "LRSDescriptionCalculationInScriptKey";

        /// <summary>
        /// Использовать плечо для английского 
        /// </summary>
        public static readonly string UseLeverageKey = "LRSUseLeverageKey";

        /// <summary>
        /// Описание для использовать плечо для английского 
        /// </summary>
        public static readonly string DescriptionUseLeverageKey = "LRSDescriptionUseLeverageKey";

        /// <summary>
        /// "Длинное плечо" для английского 
        /// </summary>
        public static readonly string LongLeverageKey = "LRSLongLeverageKey";

        /// <summary>
        /// Описание для " Длинного плеча" для английского 
        /// </summary>
        public static readonly string DescriptionLongLeverageKey = "LRSDescriptionLongLeverageKey";

        /// <summary>
        /// "Короткое плечо" для английского 
        /// </summary>
        public static readonly string ShortLeverageKey = "LRSShortLeverageKey";

        /// <summary>
        /// Описание для " Короткого плеча" для английского 
        /// </summary>
        public static readonly string DescriptionShortLeverageKey = "LRSDescriptionShortLeverageKey";

        /// <summary>
        /// Размер гарантийного обеспечения для английского 
        /// </summary>
        public static readonly string SizeWarrantyProvisionKey = "LRSSizeWarrantyProvisionKey";

        /// <summary>
        /// Описание для Размера гарантийного обеспечения для английского 
        /// </summary>
        public static readonly string DescriptionSizeWarrantyProvisionKey = "LRSDescriptionSizeWarrantyProvisionKey";

        /// <summary>
        /// Коэффициент для английского 
        /// </summary>
        public static readonly string RatioKey = "LRSRatioKey";

        /// <summary>
        /// Описание для Коэффицента для английского 
        /// </summary>
        public static readonly string DescriptionRatioKey = "LRSDescriptionRatioKey";

        /// <summary>
        /// "Выполнять только если больше нуля" для английского
        /// </summary>
        public static readonly string GoGreaterZeroKey = "LRSGoGreaterZeroKey";

        /// <summary>
        /// "Ордер на открытие" для английского
        /// </summary>
        public static readonly string OrderOpenKey = "LRSKOrderOpenKey";

        /// <summary>
        /// "Ордер на закрытие" для английского
        /// </summary>
        public static readonly string OrderCloseKey = "LRSKOrderCloseKey";

        /// <summary>
        /// "Активировать\Деактивировать" для английского
        /// </summary>
        public static readonly string ActivateDeactivateKey = "LRSActivateDeactivateKey";

        /// <summary>
        /// "График" для английского
        /// </summary>
        public static readonly string ChartKey = "LRSKChartKey";

        /// <summary>
        /// "Общие" для английского
        /// </summary>
        public static readonly string CommonKey = "LRSKCommonKey";



        /// <summary>
        /// Тип исполнения на английском языке
        /// </summary>
        public static readonly string TypeExecutionKey = "LRSTypeExecutionKey";

        /// <summary>
        /// Описание для типа исполнения на английском языке
        /// </summary>
        public static readonly string DescriptionTypeExecutionKey = "LRSDescriptionTypeExecutionKey";

        /// <summary>
        /// "Проскальзывание" для английского языка
        /// </summary>
        public static readonly string SlippageKey = "LRSSlippageKey";

        /// <summary>
        /// Описание для "Проскальзывания" для английского языка
        /// </summary>
        public static readonly string DescriptionSlippageKey = "LRSDescriptionSlippageKey";

        /// <summary>
        /// Строка на английском "Исполнятся по рыночной цене"
        /// </summary>
        public static readonly string ExecutionOrderKey = "LRSExecutionOrderKey";

        /// <summary>
        /// Строка описание на английском "Исполнятся по рыночной цене"
        /// </summary>
        public static readonly string DescriptionExecutionOrderKey = "LRSDescriptionExecutionOrderKey";

        /// <summary>
        /// Строка на английском "2-й исполнительный ордер"
        /// </summary>
        public static readonly string SecondKey = "LRSSecondKey";

        /// <summary>
        /// Строка описание на английском языке  "2-й исполнительный ордер"
        /// </summary>
        public static readonly string DescriptionSecondKey = "LRSDescriptionSecondKey";

        /// <summary>
        /// Строка на английском "Убрать"
        /// </summary>
        public static readonly string RemoveKey = "LRSRemoveKey";

        /// <summary>
        /// Строка описание на английском языке  "Убрать"
        /// </summary>
        public static readonly string DescriptionRemoveKey = "LRSDescriptionRemoveKey";

        /// <summary>
        /// Строка на английском "Заменять"
        /// </summary>
        public static readonly string ReplaceKey = "LRSReplaceKey";

        /// <summary>
        /// Строка описание на английском языке  "Заменять"
        /// </summary>
        public static readonly string DescriptionReplaceKey = "LRSDescriptionReplaceKey";

        /// <summary>
        /// Строка на английском "Исполнить по рыночной цене"
        /// </summary>
        public static readonly string ExecuteByMarketKey = "LRSExecuteByMarketKey";

        /// <summary>
        /// Строка описание на английском языке  "Исполнить по рыночной цене"
        /// </summary>
        public static readonly string DescriptionExecuteByMarketKey = "LRSDescriptionExecuteByMarketKey";

        /// <summary>
        /// Строка на английском "Цена"
        /// </summary>
        public static readonly string PriceKey = "LRSPriceKey";

        /// <summary>
        /// Строка описание на английском языке  "Цена"
        /// </summary>
        public static readonly string DescriptionPriceKey = "LRSDescriptionPriceKey";

        /// <summary>
        /// Строка на английском "Объем"
        /// </summary>
        public static readonly string ReplaceQuantityKey = "LRSReplaceQuantityKey";

        /// <summary>
        /// Строка описание на английском языке  "Объем"
        /// </summary>
        public static readonly string DescriptionReplaceQuantityKey = "LRSDescriptionReplaceQuantityKey";

        /// <summary>
        /// Строка на английском "Интервал"
        /// </summary>
        public static readonly string IntervalKey = "LRSIntervalKey";

        /// <summary>
        /// Строка описание на английском языке  "Интервал"
        /// </summary>
        public static readonly string DescriptionIntervalKey = "LRSDescriptionIntervalKey";

        /// <summary>
        /// Строка на английском "Заменять на последнюю по рыночной цене"
        /// </summary>
        public static readonly string MarketLastReplaceKey = "LRSMarketLastReplaceKey";

        /// <summary>
        /// Строка описание на английском языке  "Заменять на последнюю по рыночной цене"
        /// </summary>
        public static readonly string DescriptionMarketLastReplaceKey = "LRSDescriptionMarketLastReplaceKey";

        /// <summary>
        /// Строка на английском "Убирать, если цена пересекает стоп-уровень"
        /// </summary>
        public static readonly string RemoveIfPriceKey = "LRSRemoveIfPriceKey";

        /// <summary>
        /// Строка описание на английском языке  "Убирать, если цена пересекает стоп-уровень"
        /// </summary>
        public static readonly string DescriptionRemoveIfPriceKey = "LRSDescriptionRemoveIfPriceKey";

        /// <summary>
        /// Строка на английском "Убирать, когда есть ордер по рыночной цене"
        /// </summary>
        public static readonly string RemoveIfOrderKey = "LRSRemoveIfOrderKey";

        /// <summary>
        /// Строка описание на английском языке  "Убирать, когда есть ордер по рыночной цене"
        /// </summary>
        public static readonly string DescriptionRemoveIfOrderKey = "LRSDescriptionRemoveIfOrderKey";

        /// <summary>
        /// Строка на английском "Бары"
        /// </summary>
        public static readonly string BarKey = "LRSBarKey";

        /// <summary>
        /// Строка описание на английском языке  "Бары"
        /// </summary>
        public static readonly string DescriptionBarKey = "LRSDescriptionBarKey";

        /// <summary>
        /// Строка на английском "Крипта"
        /// </summary>
        public static readonly string CryptoKey = "LRSCryptoKey";
        /// <summary>
        /// Строка описание на английском языке  "Крипта"
        /// </summary>
        public static readonly string DescriptionCryptoKey = "LRSDescriptionCryptoKey";

        /// <summary>
        /// Описание для Своевременного срабатывания стоп-ордера на английском
        /// </summary>
        public static readonly string TimelyPlaceDescriptionKey = "LRSTimelyPlaceDescriptionKey";

        /// <summary>
        /// Строка на английском "Отложенная заявка не соответствует критериям для её выставления"
        /// </summary>
        public static readonly string MessageAlertNotPostpondedKey = "LRSMessageAlertNotPostpondedKey";

        /// <summary>
        /// Строка на английском "Своевременное срабатывание стоп-ордера"
        /// </summary>
        public static readonly string TimelyPlaceKey = "LRSTimelyPlaceKey";

        /// <summary>
        /// Строка на английском "Выбрать тип ордера"
        /// </summary>
        public static readonly string TypeOrderKey = "LRSTypeOrderKey";


        /// <summary>
        /// Строка на английском "Открытие"
        /// </summary>
        public static readonly string OpenKey = "LRSOpenKey";

        /// <summary>
        /// Строка на английском "Закрытие"
        /// </summary>
        public static readonly string CloseKey = "LRSCloseKey";

        /// <summary>
        /// Строка для описания лимитного ордера на английском
        /// </summary>
        public static readonly string LimitOrderDescriptionKey = "LRSLimitOrderDescriptionKey";

        /// <summary>
        /// Строка для описания стоп-лимит ордера на английском
        /// </summary>
        public static readonly string StopLimitDescriptionKey = "LRSStopLimitDescriptionKey";

        /// <summary>
        /// Строка для описания трейлинг-профита на английском
        /// </summary>
        public static readonly string TrailingProfitDescriptionKey = "LRSTrailingProfitDescriptionKey";

        /// <summary>
        /// Строковое представление типа ордера "Лимитный ордер" для английского языка
        /// </summary>
        public static readonly string LimitOrderKey = "LRSLimitOrderKey";

        /// <summary>
        /// Строковое представление типа ордера "Стоп-лимит" для английского языка
        /// </summary>
        public static readonly string StopLimitKey = "LRSStopLimitKey";

        /// <summary>
        /// Строковое представление типа ордера "Трейлинг-профит" для английского языка
        /// </summary>
        public static readonly string TrailingProfitKey = "LRSTrailingProfitKey";

        /// <summary>
        /// Строковое представление "Описание" для английского языка
        /// </summary>
        public static readonly string DescriptionKey = "LRSDescriptionKey";

        /// <summary>
        /// Строковое представление "Интервал проверки на срабатывание (ms)" для английского языка
        /// </summary>
        public static readonly string CheckIntervalKey = "LRSCheckIntervalKey";

        /// <summary>
        /// Строковое представление "Выставить ордер при открытии" для английского языка
        /// </summary>
        public static readonly string OrderOnOpenKey = "LRSOrderOnOpenKey";

        /// <summary>
        /// Строковое представление "Выставить ордер при закрытии" для английского языка
        /// </summary>
        public static readonly string OrderOnCloseKey = "LRSOrderOnCloseKey";

        /// <summary>
        /// Строковое представление "Выставить заявку" для английского языка
        /// </summary>
        public static readonly string PlaceKey = "LRSPlaceKey";

        /// <summary>
        /// Строковое представление "Удалить заявку" для английского языка 
        /// </summary>
        public static readonly string RemoveOrderKey = "LRSRemoveOrderKey";

        /// <summary>
        /// Строковое представление "Лимит" для английского языка 
        /// </summary>
        public static readonly string LimitKey = "LRSLimitKey";

        /// <summary>
        /// Строковое представление "Стоп" для английского языка
        /// </summary>
        public static readonly string StopKey = "LRSStopKey";

        /// <summary>
        /// Строковое представление "Трейлинг" для английского языка
        /// </summary>
        public static readonly string TrailingNameKey = "LRSTrailingNameKey";

        /// <summary>
        /// Строковое представление "Принимать данные" для английского языка
        /// </summary>
        public static readonly string ConsiderDataKey = "LRSConsiderDataKey";

        /// <summary>
        /// Строковое description представление "Принимать данные" для английского языка
        /// </summary>
        public static readonly string DescriptionConsiderDataKey = "LRSDescriptionConsiderDataKey";

        /// <summary>
        /// Строковое представление "С" для английского языка
        /// </summary>
        public static readonly string FromKey = "LRSFromKey";

        /// <summary>
        /// Строковое представление "По" для английского языка
        /// </summary>
        public static readonly string ToKey = "LRSToKey";

        /// <summary>
        /// Строковое представление "Показывать цены РТС" для английского языка
        /// </summary>
        public static readonly string ShowRealPricesKey = "LRSShowRealPricesKey";

        /// <summary>
        /// Строковое description представление "Показывать цены РТС" для английского языка
        /// </summary>
        public static readonly string DescriptionShowRealPricesKey = "LRSDescriptionShowRealPricesKey";

        /// <summary>
        /// Строковое представление "Сохранять историю сделок" для английского языка
        /// </summary>
        public static readonly string SaveTradeKey = "LRSSaveTradeKey";

        /// <summary>
        /// Строковое description представление "Сохранять историю сделок" для английского языка
        /// </summary>
        public static readonly string DescriptionSaveTradeKey = "LRSDescriptionSaveTradeKey";

        /// <summary>
        /// Строковое представление "Удалить и закрыть" для английского языка
        /// </summary>
        public static readonly string RemoveAndCloseKey = "LRSRemoveAndCloseKey";

        /// <summary>
        /// Строковое description представление "Удалить и закрыть" для английского языка
        /// </summary>
        public static readonly string DescriptionRemoveAndCloseKey = "LRSDescriptionRemoveAndCloseKey";

        /// <summary>
        /// Строковое представление "Запретить закрывать" для английского языка
        /// </summary>
        public static readonly string ProhibitCloseKey = "LRSProhibitCloseKey";

        /// <summary>
        /// Строковое description представление "Запретить закрывать" для английского языка
        /// </summary>
        public static readonly string DescriptionProhibitCloseKey = "LRSDescriptionProhibitCloseKey";

        /// <summary>
        /// Строковое представление "Выставлять на сервер" для английского языка
        /// </summary>
        public static readonly string PlaceToServerKey = "LRSPlaceToServerKey";

        /// <summary>
        /// Строковое description представление "Выставлять на сервер" для английского языка
        /// </summary>
        public static readonly string DescriptionPlaceToServerKey = "LRSDescriptionPlaceToServerKey";

        /// <summary>
        /// Строковое представление "Типы стоповых ордеров" для английского языка
        /// </summary>
        public static readonly string TypeStopOrderKey = "LRSTypeStopOrderKey";

        /// <summary>
        /// Строковое представление "Не использовать стоповые ордера." для английского языка
        /// </summary>
        public static readonly string DescriptionTypeStopOrderDontUserKey = "LRSDescriptionTypeStopOrderDontUserKey";

        /// <summary>
        /// Строковое представление "Ордера Stop-limit." для английского языка
        /// </summary>
        public static readonly string DescriptionTypeStopOrderStopLimitKey = "LRSDescriptionTypeStopOrderStopLimitKey";

        /// <summary>
        /// Строковое представление "Ордера Profit." для английского языка
        /// </summary>
        public static readonly string DescriptionTypeStopOrderProfitKey = "LRSDescriptionTypeStopOrderProfitKey";

        /// <summary>
        /// Строковое представление "Ордера Stop-limit + Profit." для английского языка
        /// </summary>
        public static readonly string DescriptionTypeStopOrderStopLimitProfitKey = "LRSDescriptionTypeStopOrderStopLimitProfitKey";

        /// <summary>
        /// Строковое представление "Ордера Trailing-profit." для английского языка
        /// </summary>
        public static readonly string DescriptionTypeStopOrderTrailingProfitKey = "LRSDescriptionTypeStopOrderTrailingProfitKey";

        /// <summary>
        /// Строковое представление "Ордера Trailing-profit + Stop-limit." для английского языка
        /// </summary>
        public static readonly string DescriptionTypeStopOrderTrailingProfitStopLimitKey = "LRSDescriptionTypeStopOrderTrailingProfitStopLimitKey";

        /// <summary>
        /// Строковое представление "Мин. шаг цены" для английского языка
        /// </summary>
        public static readonly string MinPriceStepKey = "LRSMinPriceStepKey";

        /// <summary>
        /// Строковое представление "Тип расчета" для английского языка
        /// </summary>
        public static readonly string TypeCalculationKey = "LRSTypeCalculationKey";

        /// <summary>
        /// Строковое description представление "Тип расчета" для английского языка
        /// </summary>
        public static readonly string DescriptionTypeCalculationKey = "LRSDescriptionTypeCalculationKey";

        /// <summary>
        /// Строковое представление "Отступ" для английского языка
        /// </summary>
        public static readonly string DeviationKey = "LRSDeviationKey";

        /// <summary>
        /// Строковое description представление "Отступ" для английского языка
        /// </summary>
        public static readonly string DescriptionDeviationKey = "LRSDescriptionDeviationKey";

        /// <summary>
        /// Строковое представление "Спред" для английского языка
        /// </summary>
        public static readonly string SpreadKey = "LRSSpreadKey";

        /// <summary>
        /// Строковое description представление "Спред" для английского языка
        /// </summary>
        public static readonly string DescriptionSpreadKey = "LRSDescriptionSpreadKey";

        /// <summary>
        /// Строковое представление "Безубыток" для английского языка
        /// </summary>
        public static readonly string BreakevenKey = "LRSBreakevenKey";

        /// <summary>
        /// Строковое description представление "Безубыток" для английского языка
        /// </summary>
        public static readonly string DescriptionBreakevenKey = "LRSDescriptionBreakevenKey";

        /// <summary>
        /// Строковое представление "В" для английского языка
        /// </summary>
        public static readonly string InKey = "LRSInKey";

        /// <summary>
        /// Строковое представление "Цену расчета" для английского языка
        /// </summary>
        public static readonly string PriceCalculationKey = "LRSPriceCalculationKey";

        /// <summary>
        /// Строковое description представление "Цена расчета" для английского языка
        /// </summary>
        public static readonly string DescriptionPriceCalculationKey = "LRSDescriptionPriceCalculationKey";

        /// <summary>
        /// Строковое представление "Фиксированная сумма" для английского языка
        /// </summary>
        public static readonly string FixSumKey = "LRSFixSumKey";

        /// <summary>
        /// Строковое description представление "Фиксированная сумма" для английского языка
        /// </summary>
        public static readonly string DescriptionFixSumKey = "LRSDescriptionFixSumKey";

        /// <summary>
        /// Строковое представление "Исполнение по рыночной цене" для английского языка
        /// </summary>
        public static readonly string ExecutionByMarketPriceKey = "LRSExecutionByMarketPriceKey";

        /// <summary>
        /// Строковое description представление "Исполнение по рыночной цене" для английского языка
        /// </summary>
        public static readonly string DescriptionExecutionByMarketPriceKey = "LRSDescriptionExecutionByMarketPriceKey";

        /// <summary>
        /// Строковое представление "Безубыточный отступ" для английского языка.
        /// </summary>
        public static readonly string BreakevenDeviationKey = "LRSBreakevenDeviationKey";

        /// <summary>
        /// Строковое description представление "Безубыточный отступ" для английского языка.
        /// </summary>
        public static readonly string DescriptionBreakevenDeviationKey = "LRSDescriptionBreakevenDeviationKey";

        /// <summary>
        /// Строковое представление "Использовать трателинг - стоп" для английского языка.
        /// </summary>
        public static readonly string UseTrailingStopKey = "LRSUseTrailingStopKey";

        /// <summary>
        /// Строковое description представление "Использовать трателинг - стоп" для английского языка.
        /// </summary>
        public static readonly string DescriptionUseTrailingStopKey = "LRSDescriptionUseTrailingStopKey";

        /// <summary>
        /// Строковое представление "Шаг" для английского языка.
        /// </summary>
        public static readonly string StepKey = "LRSStepKey";

        /// <summary>
        /// Строковое description представление "Шаг" для английского языка.
        /// </summary>
        public static readonly string DescriptionStepKey = "LRSDescriptionStepKey";

        /// <summary>
        /// Строковое представление "Активация" для английского языка.
        /// </summary>
        public static readonly string ActivationKey = "LRSActivationKey";

        /// <summary>
        /// Строковое description представление "Активация" для английского языка.
        /// </summary>
        public static readonly string DescriptionActivationKey = "LRSDescriptionActivationKey";

        /// <summary>
        /// Строковое представление "Трейлинг" для английского языка.
        /// </summary>
        public static readonly string TrailingKey = "LRSTrailingKey";

        /// <summary>
        /// Строковое description представление "Трейлинг" для английского языка.
        /// </summary>
        public static readonly string DescriptionTrailingKey = "LRSDescriptionTrailingKey";

        /// <summary>
        /// Строковое представление об "закрытии позиции" для английского языка.
        /// </summary>
        public static readonly string ClosePositionKey = "LRSClosePositionKey";

        /// <summary>
        /// Строковое представление "После открытия" для английского языка.
        /// </summary>
        public static readonly string AfterOpenKey = "LRSAfterOpenKey";

        #endregion

        #region Риск 

        /// <summary>
        /// Строковое представление "Название" для английского языка.
        /// </summary>
        public static readonly string Name2Key = "LRSName2Key";

        /// <summary>
        /// Строковое description представление "Название" для английского языка.
        /// </summary>
        public static readonly string DescriptionName2Key = "LRSDescriptionName2Key";

        /// <summary>
        /// Строковое представление "Тип риска" для английского языка.
        /// </summary>
        public static readonly string TypeRiskKey = "LRSTypeRiskKey";

        /// <summary>
        /// Строковое представление "от баланса" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskAccountBalanceKey = "LRSDescriptionTypeRiskAccountBalanceKey";

        /// <summary>
        /// Строковое представление "Профит" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskProfitKey = "LRSDescriptionTypeRiskProfitKey";

        /// <summary>
        /// Строковое представление "Фиксированный профит" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFixedProfitKey = "LRSDescriptionTypeRiskFixedProfitKey";

        /// <summary>
        /// Строковое представление "Фактический профит" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFactProfitKey = "LRSDescriptionTypeRiskFactProfitKey";

        /// <summary>
        /// Строковое представление "Убыток" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskLossKey = "LRSDescriptionTypeRiskLossKey";

        /// <summary>
        /// Строковое представление "Фикcированный убыток" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFixedLossKey = "LRSDescriptionTypeRiskFixedLossKey";

        /// <summary>
        /// Строковое представление "Фактический убыток" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFactLossKey = "LRSDescriptionTypeRiskFactLossKey";

        /// <summary>
        /// Строковое представление "Трейлинг профит" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskTrailingProfitKey = "LRSDescriptionTypeRiskTrailingProfitKey";

        /// <summary>
        /// Строковое представление "Фиксированный трейлинг профит" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFixedTrailingProfitKey = "LRSDescriptionTypeRiskFixedTrailingProfitKey";

        /// <summary>
        /// Строковое представление "Фактический трейлинг профит" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFactTrailingProfitKey = "LRSDescriptionTypeRiskFactTrailingProfitKey";

        /// <summary>
        /// Строковое представление "Защита профита" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskProtectProfitKey = "LRSDescriptionTypeRiskProtectProfitKey";

        /// <summary>
        /// Строковое представление "Фиксированная защита профита" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFixedProtectProfitKey = "LRSDescriptionTypeRiskFixedProtectProfitKey";

        /// <summary>
        /// Строковое представление "Фактическая защита профита" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskFactProtectProfitKey = "LRSDescriptionTypeRiskFactProtectProfitKey";

        /// <summary>
        /// Строковое представление "Колличество сделок" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskQuantityDealsKey = "LRSDescriptionTypeRiskQuantityDealsKey";

        /// <summary>
        /// Строковое представление "Колличество убыточных сделок" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskQuantityLossDealsKey = "LRSDescriptionTypeRiskQuantityLossDealsKey";

        /// <summary>
        /// Строковое представление "Колличество убыточный сделок подряд" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskLossDealsInRowKey = "LRSDescriptionTypeRiskLossDealsInRowKey";

        /// <summary>
        /// Строковое представление "Колличество прибыльный сделок подряд" для английского языка.
        /// </summary>
        public static readonly string DescriptionTypeRiskProfitDealsInRowKey = "LRSDescriptionTypeRiskProfitDealsInRowKey";



        /// <summary>
        /// Строковое представление "Единицы измерения" для английского языка.
        /// </summary>
        public static readonly string UnitMeasurementKey = "LRSUnitMeasurementKey";

        /// <summary>
        /// Строковое description представление "Единицы измерения" для английского языка.
        /// </summary>
        public static readonly string DescriptionUnitMeasurementKey = "LRSDescriptionUnitMeasurementKey";

        /// <summary>
        /// Строковое представление "Условия для активации" для английского языка.
        /// </summary>
        public static readonly string ConditionActivateKey = "LRSConditionActivateKey";

        /// <summary>
        /// Строковое description представление "Условия для активации" для английского языка.
        /// </summary>
        public static readonly string DescriptionConditionActivateKey = "LRSDescriptionConditionActivateKey";

        /// <summary>
        /// Строковое представление "Изменения" для английского языка.
        /// </summary>
        public static readonly string ChangeKey = "LRSChangeKey";

        /// <summary>
        /// Строковое description представление "Изменения" для английского языка.
        /// </summary>
        public static readonly string DescriptionChangeKey = "LRSDescriptionChangeKey";

        /// <summary>
        /// Строковое представление "Действие" для английского языка.
        /// </summary>
        public static readonly string ActionKey = "LRSActionKey";

        /// <summary>
        /// Строковое description представление "Действие" для английского языка.
        /// </summary>
        public static readonly string DescriptionActionKey = "LRSDescriptionActionKey";

        /// <summary>
        /// Строковое представление "Пауза" для английского языка.
        /// </summary>
        public static readonly string PauseKey = "LRSPauseKey";

        /// <summary>
        /// Строковое description представление "Пауза" для английского языка.
        /// </summary>
        public static readonly string DescriptionPauseKey = "LRSDescriptionPauseKey";


        #endregion

        #region TimeOfDay

        /// <summary>
        /// Строковое представление "Время начала" для английского языка.
        /// </summary>
        public static readonly string StartTimeKey = "LRSStartTimeKey";

        /// <summary>
        /// Строковое description представление "Время начала" для английского языка.
        /// </summary>
        public static readonly string DescriptionStartTimeKey = "LRSDescriptionStartTimeKey";

        /// <summary>
        /// Строковое представление "Время конца" для английского языка.
        /// </summary>
        public static readonly string EndTimeKey = "LRSEndTimeKey";

        /// <summary>
        /// Строковое description представление "Время конца" для английского языка.
        /// </summary>
        public static readonly string DescriptionEndTimeKey = "LRSDescriptionEndTimeKey";

        /// <summary>
        /// Строковое представление "Удалять активный ордер" для английского языка.
        /// </summary>
        public static readonly string RemoveActiveOrderKey = "LRSRemoveActiveOrderKey";

        /// <summary>
        /// Строковое description представление "Удалять активный ордер" для английского языка.
        /// </summary>
        public static readonly string DescriptionRemoveActiveOrderKey = "LRSDescriptionRemoveActiveOrderKey";

        /// <summary>
        /// Строковое представление "Использовать таблицу" для английского языка.
        /// </summary>
        public static readonly string UseTableKey = "LRSUseTableKey";

        /// <summary>
        /// Строковое представление "Название таблицы" для английского языка.
        /// </summary>
        public static readonly string NameTableKey = "LRSNameTableKey";

        /// <summary>
        /// Строковое представление "Тип риска" для английского языка.
        /// </summary>
        public static readonly string TypeRiskTableKey = "LRSTypeRiskTableKey";

        /// <summary>
        /// Строковое представление "Единица измерения" для английского языка.
        /// </summary>
        public static readonly string UnitMeasurementTableKey = "LRSUnitMeasurementTableKey";

        /// <summary>
        /// Строковое представление "Изменения" для английского языка.
        /// </summary>
        public static readonly string ChangeTableKey = "LRSChangeTableKey";

        /// <summary>
        /// Строковое представление "Действие" для английского языка.
        /// </summary>
        public static readonly string ActionTableKey = "LRSActionTableKey";

        /// <summary>
        /// Строковое представление "Удалить и закрыть." для английского языка.
        /// </summary>
        public static readonly string RemoveAndCloseTableKey = "LRSRemoveAndCloseTableKey";

        /// <summary>
        /// Строковое представление "Использовать локальное время" для английского языка.
        /// </summary>
        public static readonly string UseLocalTimeKey = "LRSUseLocalTimeKey";

        /// <summary>
        /// Строковое представление "Тип события" для английского языка.
        /// </summary>
        public static readonly string TypeActionKey = "LRSTypeActionKey";


        /// <summary>
        /// Строковое представление "Время, когда должно начаться действие" для английского языка.
        /// </summary>
        public static readonly string StartTimeActionKey = "LRSStartTimeActionKey";


        /// <summary>
        /// Строковое представление "Время, когда должно закончится деёствие" для английского языка.
        /// </summary>
        public static readonly string EndTimeActionKey = "LRSEndTimeActionKey";

        /// <summary>
        /// Строковое представление толькко при открытии события для английского языка.
        /// </summary>
        public static readonly string RemoveOnOpenKey = "LRSRemoveOnOpenKey";

        /// <summary>
        /// Строковое представление толькко при закрытии события для английского языка.
        /// </summary>
        public static readonly string RemoveOnCloseKey = "LRSRemoveOnCloseKey";

        /// <summary>
        /// Строковое представление "закрывать позицию и убрать все ордера" для английского языка.
        /// </summary>
        public static readonly string ClosePositionAndRemoveAllKey = "LRSClosePositionAndRemoveAllKey";

        /// <summary>
        /// Строковое представление "в понедельник" для английского языка.
        /// </summary>
        public static readonly string MondayKey = "LRSMondayKey";

        /// <summary>
        /// Строковое представление "во вторник" для английского языка.
        /// </summary>
        public static readonly string TuesdayKey = "LRSTuesdayKey";

        /// <summary>
        /// Строковое представление "в среду" для английского языка.
        /// </summary>
        public static readonly string WednesdayKey = "LRSWednesdayKey";

        /// <summary>
        /// Строковое представление "в четверг" для английского языка.
        /// </summary>
        public static readonly string ThursdayKey = "LRSThursdayKey";

        /// <summary>
        /// Строковое представление "в пятницу" для английского языка.
        /// </summary>
        public static readonly string FridayKey = "LRSFridayKey";

        /// <summary>
        /// Строковое представление "в субботу" для английского языка.
        /// </summary>
        public static readonly string SaturdayKey = "LRSSaturdayKey";

        /// <summary>
        /// Строковое представление "в воскресенье" для английского языка.
        /// </summary>
        public static readonly string SundayKey = "LRSSundayKey";

        /// <summary>
        /// Строковое представление "Включить" для английского языка.
        /// </summary>
        public static readonly string TurnOnKey = "LRSTurnOnKey";

        /// <summary>
        /// Строковое представление "Тип" для английского языка.
        /// </summary>
        public static readonly string TypeTableKey = "LRSTypeTableKey";

        /// <summary>
        /// Строковое представление "Старт" для английского языка.
        /// </summary>
        public static readonly string StartTableKey = "LRSStartTableKey";

        /// <summary>
        /// Строковое представление "Стоп" для английского языка.
        /// </summary>
        public static readonly string EndTableKey = "LRSEndTableKey";

        /// <summary>
        /// Строковое представление "Дни торговли" для английского языка.
        /// </summary>
        public static readonly string TradeDaysTableKey = "LRSTradeDaysTableKey";


        #endregion

        #region Indicator Service

        /// <summary>
        /// Строковое представление "Перерасчитывать алгоритм каждую формирующую свечу" для английского языка.
        /// </summary>
        public static readonly string RecalculateAlgorithmKey = "LRSRecalculateAlgorithmKey";

        /// <summary>
        /// Строковое description представление "Перерасчитывать алгоритм каждую формирующую свечу" для английского языка.
        /// </summary>
        public static readonly string DescriptionRecalculateAlgorithmKey = "LRSDescriptionRecalculateAlgorithmKey";

        /// <summary>
        /// Строковое представление "Фильтр входа разово до времени" для английского языка.
        /// </summary>
        public static readonly string OneTimePreTradeKey = "LRSOneTimePreTradeKey";

        /// <summary>
        /// Строковое description представление "Фильтр входа разово до времени" для английского языка.
        /// </summary>
        public static readonly string DescriptionOneTimePreTradeKey = "LRSDescriptionOneTimePreTradeKey";

        /// <summary>
        /// Строковое представление "Сохранять историю торговли" для английского языка.
        /// </summary>
        public static readonly string SaveHistoryTrade = "LRSSaveHistoryTrade";

        /// <summary>
        /// Строковое description представление "Сохранять историю торговли" для английского языка.
        /// </summary>
        public static readonly string DescriptionSaveHistoryTrade = "LRSDescriptionSaveHistoryTrade";

        /// <summary>
        /// Строковое представление "Использовать свечной анализ" для английского языка.
        /// </summary>
        public static readonly string SourceFormingKey = "LRSSourceFormingKey";


        /// <summary>
        /// Строковое представление "Период торговли" для английского языка.
        /// </summary>
        public static readonly string TradePeriodKey = "LRSTradePeriodKey";

        /// <summary>
        /// Строковое представление "Алгоритм работает" для английского языка.
        /// </summary>
        public static readonly string AlgorithmWorkKey = "LRSAlgorithmWorkKey";

        /// <summary>
        /// Строковое представление "Дни торговли" для английского языка.
        /// </summary>
        public static readonly string TradeDaysKey = "LRSTradeDaysKey";

        /// <summary>
        /// Строковое представление "Ошибка настроек" для английского языка.
        /// </summary>
        public static readonly string TimeSettingKey = "LRSTimeSettingKey";


        /// <summary>
        /// Строковое представление "Не выбранны торговый день" для английского языка.
        /// </summary>
        public static readonly string TradeDayNotSelectKey = "LRSTradeDayNotSelectKey";

        /// <summary>
        /// Строковое представление "Время окончания торговли должно быть больше времени старта" для английского языка.
        /// </summary>
        public static readonly string EndTimeDayKey = "LRSEndTimeDayKey";

        /// <summary>
        /// Строковое представление "Ошибки в данных таблице" для английского языка.
        /// </summary>
        public static readonly string ErrorDataKey = "LRSErrorDataKey";

        /// <summary>
        /// Строковое представление "Настройки транзакции" для английского языка.
        /// </summary>
        public static readonly string TransactionKey = "LRSTransactionKey";

        /// <summary>
        /// Строковое представление "Все дни" для английского языка.
        /// </summary>
        public static readonly string AllWeekKey = "LRSAllWeekKey";

        /// <summary>
        /// Строковое представление "Пн" для английского языка.
        /// </summary>
        public static readonly string ShortMondayKey = "LRSShortMondayKey";

        /// <summary>
        /// Строковое представление "Вт" для английского языка.
        /// </summary>
        public static readonly string ShortTuesdayKey = "LRSShortTuesdayKey";

        /// <summary>
        /// Строковое представление "Ср" для английского языка.
        /// </summary>
        public static readonly string ShortWednesdayKey = "LRSShortWednesdayKey";

        /// <summary>
        /// Строковое представление "ТЧт" для английского языка.
        /// </summary>
        public static readonly string ShortThursdayKey = "LRSShortThursdayKey";

        /// <summary>
        /// Строковое представление "ТПт" для английского языка.
        /// </summary>
        public static readonly string ShortFridayKey = "LRSShortFridayKey";

        /// <summary>
        /// Строковое представление "Сб" для английского языка.
        /// </summary>
        public static readonly string ShortSaturdayKey = "LRSShortSaturdayKey";

        /// <summary>
        /// Строковое представление "Вс" для английского языка.
        /// </summary>
        public static readonly string ShortSundayKey = "LRSShortSundayKey";

        #endregion

        #region Запись в таблицу ErrorMessage - RobotSetting

        /// <summary>
        /// Строковое представление "Настройки рисков" для английского языка.
        /// </summary>
        public static readonly string SettingRiskKey = "LRSSettingRiskKey";

        /// <summary>
        /// Строковое представление "Значение паузы должно быть больше нуля!" для английского языка.
        /// </summary>
        public static readonly string ValuePauseKey = "LRSSValuePauseKey";

        /// <summary>
        /// Строковое представление "Изменения должны быть больше нуля!" для английского языка.
        /// </summary>
        public static readonly string ChangesMoreZeroKey = "LRSSChangesMoreZeroKey";

        /// <summary>
        /// Строковое представление "или задержка после старта риска" для английского языка.
        /// </summary>
        public static readonly string TimeStartRiskKey = "LRSTimeStartRiskKey";

        /// <summary>
        /// Строковое представление "или за" для английского языка.
        /// </summary>
        public static readonly string StopBeforeKey = "LRSStopBeforeKey";

        /// <summary>
        /// Строковое представление "(сек.)" для английского языка.
        /// </summary>
        public static readonly string PauseSecondKey = "LRSPauseSecondKey";

        /// <summary>
        /// Строковое представление "(баров)" для английского языка.
        /// </summary>
        public static readonly string PauseBarsKey = "LRSPauseBarsKey";

        /// <summary>
        /// Строковое представление "Условие активации (%)" для английского языка.
        /// </summary>
        public static readonly string ConditionActivatePercentKey = "LRSConditionActivatePercentKey";

        /// <summary>
        /// Строковое представление "Изменения (%)" для английского языка.
        /// </summary>
        public static readonly string ChangesPercentKey = "LRSChangesPercentKey";

        /// <summary>
        /// Строковое представление "Условие активации (<Currency>)" для английского языка.
        /// </summary>
        public static readonly string ConditionActivateMoneyKey = "LRSConditionActivateMoneyKey";

        /// <summary>
        /// Строковое представление "Изменения (<Currency>)" для английского языка.
        /// </summary>
        public static readonly string ChangesMoneyKey = "LRSChangesMoneyKey";

        /// <summary>
        /// Строковое представление "Условие активации (Пункты)" для английского языка.
        /// </summary>
        public static readonly string ConditionActivatePointsKey = "LRSConditionActivatePointsKey";

        /// <summary>
        /// Строковое представление "Изменения (Пункты)" для английского языка.
        /// </summary>
        public static readonly string ChangesPointsKey = "LRSChangesPointsKey";

        /// <summary>
        /// Строковое представление "Условие активации (<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string ConditionActivateQuantityKey = "LRSConditionActivateQuantityKey";

        /// <summary>
        /// Строковое представление "(<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string QuantityKey = "LRSQuantityKey";

        /// <summary>
        /// Строковое представление "Колличество сделок" для английского языка.
        /// </summary>
        public static readonly string QuantityTradesKey = "LRSQuantityTradesKey";

        /// <summary>
        /// Строковое представление "Колличество сделок" для английского языка.
        /// </summary>
        public static readonly string QuantityTrades2Key = "LRSQuantityTrades2Key";

        /// <summary>
        /// Строковое представление "Колличество убыточных сделок" для английского языка.
        /// </summary>
        public static readonly string QuantityLossTradesKey = "LRSQuantityLossTradesKey";

        /// <summary>
        /// Строковое представление "Убыточных сделок подряд" для английского языка.
        /// </summary>
        public static readonly string CloseTradeLossInRowKey = "LRSCloseTradeLossInRowKey";

        /// <summary>
        /// Строковое представление "Прибыльных сделок подряд" для английского языка.
        /// </summary>
        public static readonly string QuantityTradesProfitInRowKey = "LRSQuantityTradesProfitInRowKey";

        /// <summary>
        /// Строковое представление "Сохраняется профит (<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string SaveProfitKey = "LRSSaveProfitKey";

        /// <summary>
        /// Строковое представление "Существующий профит (<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string ValueProfitKey = "LRSValueProfitKey";

        /// <summary>
        /// Строковое представление "Концентрация на изменения (от общего профита) (<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string ValueOffsetKey = "LRSValueOffsetKey";

        /// <summary>
        /// Строковое представление "Сохраняется профит (<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string ValueProfitProtectKey = "LRSValueProfitProtectKey";

        /// <summary>
        /// Строковое представление "Тип сохраняемого профита" для английского языка.
        /// </summary>
        public static readonly string SaveProfitProtectDescriptionKey = "LRSSaveProfitProtectDescriptionKey";

        /// <summary>
        /// Строковое представление "После активации (<Quantity>)" для английского языка.
        /// </summary>
        public static readonly string AfterActivateKey = "LRSAfterActivateKey";

        /// <summary>
        /// Строковое представление "Общие процентные ставки на открытие" для английского языка.
        /// </summary>
        public static readonly string AfterActivateDescriptionKey = "LRSAfterActivateDescriptionKey";

        /// <summary>
        /// Строковое представление "ovr100 Сохраняемый профит" для английского языка.
        /// </summary>
        public static readonly string PlannedProfitKey = "LRSPlannedProfitKey";

        /// <summary>
        /// Строковое представление "Достигнут профит (<Currency>)" для английского языка.
        /// </summary>
        public static readonly string ReachProfitKey = "LRSReachProfitKey";

        /// <summary>
        /// Строковое представление "Записанный профит (<Currency>)" для английского языка.
        /// </summary>
        public static readonly string ProfitRecordedKey = "LRSProfitRecordedKey";

        /// <summary>
        /// Строковое представление "Полученная убыль %" для английского языка.
        /// </summary>
        public static readonly string ReachProfit2Key = "LRSReachProfit2Key";

        /// <summary>
        /// Строковое представление "Максимально допустимая потеря (%)" для английского языка.
        /// </summary>
        public static readonly string MaxAllowableLossKey = "LRSMaxAllowableLossKey";

        /// <summary>
        /// Строковое представление "Полученная убыль %" для английского языка.
        /// </summary>
        public static readonly string ReachProfit3Key = "LRSReachProfit3Key";

        /// <summary>
        /// Строковое представление "Записанная убыль (<Currency>)" для английского языка.
        /// </summary>
        public static readonly string LossRecordedKey = "LRSLossRecordedKey";

        /// <summary>
        /// Строковое представление "Убыток достигнут (%)" для английского языка.
        /// </summary>
        public static readonly string ReachLossKey = "LRSReachLossKey";

        #endregion

        #region Запись в таблицу ErrorMessage - Transaq Connetcion

        /// <summary>
        /// Строковое представление "Минимальный капитал на счете" для английского языка.
        /// </summary>
        public static readonly string MinDepositAccountKey = "LRSMinDepositAccountKey";

        /// <summary>
        /// Строковое представление "Оставшихся средств :" для английского языка.
        /// </summary>
        public static readonly string RemainingMoneyKey = "LRSRemainingMoneyKey";

        /// <summary>
        /// Строковое представление "StopLimit выставлен на безубыток" для английского языка.
        /// </summary>
        public static readonly string StopLimitBreakevenKey = "LRSStopLimitBreakevenKey";

        /// <summary>
        /// Строковое представление "Запрещено роботом" для английского языка.
        /// </summary>
        public static readonly string ForbiddenKey = "LRSForbiddenKey";

        /// <summary>
        /// Строковое представление "Трейлинг профит выставлен на сервер" для английского языка.
        /// </summary>
        public static readonly string TrailingProfitServerKey = "LRSTrailingProfitServerKey";

        /// <summary>
        /// Строковое представление "Стоп ордер выставлен на сервер" для английского языка.
        /// </summary>
        public static readonly string StopOrderServerKey = "LRSStopOrderServerKey";

        #endregion

        #region Запись в таблицу ErrorMessage - Settings one candle

        /// <summary>
        /// Строковое представление "Приоритет" для английского языка.
        /// </summary>
        public static readonly string PriorityKey = "LRSPriorityKey";

        /// <summary>
        /// Строковое представление "Своевременное срабатывание стоп-ордера" для английского языка.
        /// </summary>
        public static readonly string StopProfitOnOneCandleKey = "LRSStopProfitOnOneCandleKey";

        /// <summary>
        /// Строковое представление "Опцион реальной торговли" для английского языка.
        /// </summary>
        public static readonly string OptionRealTradeKey = "LRSOptionRealTradeKey";

        /// <summary>
        /// Строковое представление "Активировать триггер:" для английского языка.
        /// </summary>
        public static readonly string ValueLimitKey = "LRSValueLimitKey";

        #endregion
        #region Запись в таблицу ErrorMessage - Settings Trailing Profit Futures

        /// <summary>
        /// Строковое представление "Твёрдый закон активации или деактивации" для английского языка.
        /// </summary>
        public static readonly string ActivateTrailingProfitKey = "LRSActivateTrailingProfitKey";

        /// <summary>
        /// Строковое представление "Активировать при" для английского языка.
        /// </summary>
        public static readonly string ActivateTPFuturesKey = "LRSActivateTPFuturesKey";

        /// <summary>
        /// Строковое представление "Активировать" для английского языка.
        /// </summary>
        public static readonly string ActivateKey = "LRSActivateKey";

        /// <summary>
        /// Строковое представление "Значение Активации" для английского языка.
        /// </summary>
        public static readonly string ValueActivateTPKey = "LRSValueActivateTPKey";

        /// <summary>
        /// Строковое представление "Макс/Мин Профит" для английского языка.
        /// </summary>
        public static readonly string ValueMinMaxTPKey = "LRSValueMinMaxTPKey";

        /// <summary>
        /// Строковое представление "Спред" для английского языка.
        /// </summary>
        public static readonly string Spread2Key = "LRSSpread2Key";

        /// <summary>
        /// Строковое представление "Защитный спрэд к рыночному (рекомендуется 3MPS)" для английского языка.
        /// </summary>
        public static readonly string ProtectiveSpreadKey = "LRSProtectiveSpreadKey";

        /// <summary>
        /// Строковое представление "Исполнение по рыночной цене" для английского языка.
        /// </summary>
        public static readonly string ExecutionMarketPriceKey = "LRSExecutionMarketPriceKey";

        /// <summary>
        /// Строковое представление "Значение Активации" для английского языка.
        /// </summary>
        public static readonly string ValueLimitOnProfitKey = "LRSValueLimitOnProfitKey";

        /// <summary>
        /// Строковое представление "Дополнительно" для английского языка.
        /// </summary>
        public static readonly string AdditionallyKey = "LRSAdditionallyKey";

        #endregion

        /// <summary>
        /// Строковое представление "Вы действительно желаете удалить выбранную строку?" для английского языка.
        /// </summary>
        public static readonly string ReallyDeleteSelectedRowsKey = "LRSReallyDeleteSelectedRowsKey";

    }
}
