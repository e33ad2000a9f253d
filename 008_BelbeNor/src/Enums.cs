using PRIVALIN.Resources;
namespace BelbeNor;
    /// <summary>
    /// Группа свечей
    /// </summary>
 public enum EnumCandle
    {
    /// <summary>
    /// не определена
    /// </summary>
    None,
    /// <summary>
    /// Свечной график
    /// </summary>
     [ResourceKey(nameof(Resourcelek.LECKCandle))]
     Candle,
    /// <summary>
    /// Кластер OHLCV+PriceVol+Delta+SelesDelta+BuyDelta
    /// </summary>
     [ResourceKey(nameof(Resourcelek.LECKQsh))]
     Qsh,
    /// <summary>
    /// Кластерный таймфрейм
    /// </summary>
     [ResourceKey(nameof(Resourcelek.LECKClasterTime))]
     ClasterTime,
    /// <summary>
    /// Высоко-частотный кластер
    /// </summary>
     ClasterHigh,
    /// <summary>
    /// Range колличество сделок
    /// </summary>
     RangeBar,
     }

/// <summary>
/// Enum StorageCandlesMode : необходим для обозначения режима хранения
/// истории свечек в папке Ets_Base.
/// </summary>
public enum EnumCandlesStorages
{
    /// <summary>
    /// Ничего не хранить для данного источника
    /// </summary>
    None,
    /// <summary>
    /// Хранить свечки
    /// </summary>
    Candle,
    /// <summary>
    /// Хранить все сделки
    /// </summary>
    AllTrades,
    /// <summary>
    /// Хранить стаканы котировок
    /// </summary>
    Quotes,
    /// <summary>
    /// Хранить журнал ордеров
    /// </summary>
    OrdersLog
}
/// <summary>
/// Константы по категориям стратегий
/// </summary>
public enum EnumCategoryFolder
{
    /// <summary>
    /// не определен
    /// </summary>
    None,
    /// <summary>
    /// Стратегии
    /// </summary>
    Strategy,
    Home,
}
/// <summary>
/// Tells whether a chart's candle-creation rate matches the chart's own frequency and, when it does
/// not, how far the chart may be put out of view.
/// </summary>
public enum EnumChartVisible
{
    /// <summary>
    /// Часатота создания новой свечи равна частоту графика
    /// </summary>
    Visible,
    /// <summary>
    /// Событие создания новой свечи не соответствует частоту графика - график можно скрыть
    /// </summary>
    Hidden,
    /// <summary>
    /// Событие создания новой свечи не соответствует частоту графика - график можно убрать
    /// </summary>
    Collapse
}
/// <summary>
/// Группа комиссии
/// </summary>
public enum EnumComission
{
    /// <summary>
    /// Без комиссии
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LECKNotUseKey))]
    NotUse,
    /// <summary>
    /// Фиксированное значение
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LECKFixKey))]
    Fix,
    /// <summary>
    /// В деньгах
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LECKMoneyKey))]
    Money,
    /// <summary>
    /// В процентах
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LECKPercentKey))]
    Percents,
    /// <summary>
    /// В лотах или контрактах
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LECKFromVolume))]
    FromVolume,
    Maximum,
    RespondentPercent,
}
/// <summary>
/// Уровень хранения значение комиссиии
/// </summary>
public enum EnumComissionLevel
{
    /// <summary>
    /// настройка комиссии для всех инструментов общая
    /// </summary>
    AllMarkets,
    /// <summary>
    /// настройка комиссии для конкретного инструмента
    /// </summary>
    AllInsrumetns,
    Classcode,
    None,
    Symbol,
}
/// <summary>
/// Направление открытия или закрытия позиции
/// </summary>
public enum EnumDirectionNoticeBox
{
    /// <summary>
    /// инструмент открывается
    /// </summary>
    Open,
    /// <summary>
    /// инструмент закрывается
    /// </summary>
    Close,
    Buy,
    Sell,
}
/// <summary>
/// Направление позиции 
/// </summary>
public enum EnumDirectionPosition
{
    /// <summary>
    /// не определен
    /// </summary>
    Null,
    /// <summary>
    /// открытие длинной позиции
    /// </summary>
    OpenLong,
    /// <summary>
    /// закрытие длинной позиции
    /// </summary>
    CloseLong,
    /// <summary>
    /// открытие короткой позиции
    /// </summary>
    OpenShort,
    /// <summary>
    /// закрытие короткой позиции
    /// </summary>
    CloseShort,
    /// <summary>
    /// Закрывает все активные стоп заявки
    /// </summary>
    Kill,
    AllClose,
}
/// <summary>
/// Направление сделки
/// </summary>
public enum EnumDirectionTrade
{
    /// <summary>
    /// длинная позиция
    /// </summary>
    Long,
    /// <summary>
    /// короткая позиция
    /// </summary>
    Short
}
/// <summary>
/// Группа полей файла загрузки
/// </summary>
public enum EnumFileField
{
    /// <summary>
    /// не определено
    /// </summary>
    None,
     /// <summary>
     /// DateOrDateWithTime - Дата или дата с временем в 1 колонке файла
     /// </summary>
     DateOrDateWithTime,
     /// <summary>
     /// Open - цена открытия в файле
     /// </summary>
     Open,
     /// <summary>
     /// High - максимальная цена в файле
     /// </summary>
     High,
     /// <summary>
     /// Low - минимальная цена в файле
     /// </summary>
     Low,
     /// <summary>
     /// Close - цена закрытия в файле
     /// </summary>
     Close,
     /// <summary>
     /// Time - врем в файле
     /// </summary>
     Time,
     /// <summary>
     /// Volume - объем в файле
     /// </summary>
     Volume,
     /// <summary>
     /// OpenInterest - колличество открытых контрактов
     /// </summary>
    OpenInterest,
    /// <summary>
    /// Symbol - код инструмента
    /// </summary>
    Symbol,
    /// <summary>
    /// Operation - тип операции - покупка или продажа
    /// </summary>
    Operation,
    /// <summary>
    /// код поля определяется пользователем но он не является его собственным данным для записи
    /// </summary>
    CustomField
}
/// <summary>
/// Группа подписки на котировки в ТВС
/// </summary>
public enum EnumIbTwsQuotes
{
    /// <summary>
    /// Подписаться
    /// </summary>
    Subscription,
    /// <summary>
    /// Не подписываться
    /// </summary>
    NotSubscription,
    /// <summary>
    /// По положению скрола при открытии стакана
    /// </summary>
    ByPosition
}
/// <summary>
/// Группа приёма данных в ТВС
/// </summary>
public enum EnumIbTwsReceiveData
{
    /// <summary>
    /// Получать тики
    /// </summary>
    Ticks,
    /// <summary>
    /// Обновлять свечи каждую минуту
    /// </summary>
    CandleOnceMinute
}
/// <summary>
/// Констатнты для вывода информации на панель уведомлений
/// </summary>
public enum EnumNotice
{
    /// <summary>
    /// Не определен
    /// </summary>
    None,
    /// <summary>
    /// Разрыв соединения
    /// </summary>
    Disconnect,
    /// <summary>
    /// Соединение установлено
    /// </summary>
    Connect,
    /// <summary>
    /// Открытие позиции
    /// </summary>
    OpenPos,
    /// <summary>
    /// Закрытие позиции
    /// </summary>
    ClosePos,
    /// <summary>
    /// Изменение ордера
    /// </summary>
    ChangeOrder,
    /// <summary>
    /// Сигнал от скрипта
    /// </summary>
    SignalFromScript,
    /// <summary>
    /// Транзакция QUIK
    /// </summary>
    Transaction,
    /// <summary>
    /// Персональные логи
    /// </summary>
    PesonalLogs,
    /// <summary>
    /// Важные замечания
    /// </summary>
    ImportantMessage,
    /// <summary>
    /// Отображать результаты торгов
    /// </summary>
    TradeStatistics,
    Cancel,
    CommonText,
    ConditionalExecute,
    DebugOutput,
    Denie,
    DiffPosLimMon,
    Execute,
    Loss,
    Profit,
    Reconnect,
    Resume,
    SendCommand,
    Sirena,
}
/// <summary>
/// Типы операций сделки
/// </summary>
public enum EnumOperation
{
    /// <summary>
    /// не определено
    /// </summary>
    Null,
    /// <summary>
    /// Покупка
    /// </summary>
    Buy,
    /// <summary>
    /// Продажа
    /// </summary>
    Sell
}
/// <summary>
/// Состояние активности ордера
/// </summary>
public enum EnumOrderStatus
{
    /// <summary>
    /// неопределён
    /// </summary>
    None,
    /// <summary>
    /// Не определен при переводе с TWS
    /// </summary>
    Unknown,
    /// <summary>
    /// Активный ордер
    /// </summary>
    Active,
    /// <summary>
    /// Завершена сделка
    /// </summary>
    Performed,
    /// <summary>
    /// Отменена
    /// </summary>
    Cancel,
    /// <summary>
    /// Добавлен в тс - нет ответа об изменении состояния
    /// </summary>
    AddToTs,
    /// <summary>
    /// Отклонён
    /// </summary>
    Rejected,
    PartMatched,
    Pending,
    PhysicalOrder,
}
/// <summary>
/// тип лицензии
/// </summary>
public enum EnumPlans
{
    /// <summary>
    /// По времени
    /// </summary>
    Trial,
    /// <summary>
    /// Не определена
    /// </summary>
    NoLicence,
    /// <summary>
    /// лицензия Lite
    /// </summary>
    Lite,
    /// <summary>
    /// лицензия Standard
    /// </summary>
    Standard,
    /// <summary>
    /// лицензия Pro
    /// </summary>
    Pro,
    /// <summary>
    /// лицензия Enterprise
    /// </summary>
    Enterprise,
    /// <summary>
    /// Стантдарт полная версия
    /// </summary>
    StandardFull,
    /// <summary>
    /// Pro полная версия
    /// </summary>
    ProFull,
    Debug,
    Dynamic,
    Expert,
    Lifelong,
    Limited,
    Manual,
    Max,
    MonthComplete,
    MonthDemo,
    Optimum,
    Pluse,
    Unlimited,
    VIP,
}
/// <summary>
/// тип источника данных доступного капитала
/// </summary>
public enum EnumPortfelSource
{
    /// <summary>
    /// не определен
    /// </summary>
    None,
    /// <summary>
    /// Фиксированное значение
    /// </summary>
    FixMoney,
    /// <summary>
    /// Из входящего капитала счета
    /// </summary>
    EnterBalance,
    /// <summary>
    /// Из текущего капитала счета
    /// </summary>
    Balance
}
/// <summary>
/// тип размера лота в открытой позиции
/// </summary>
public enum EnumPosLot
{
    /// <summary>
    /// не определено
    /// </summary>
    None,
    /// <summary>
    /// количество контрактов
    /// </summary>
     Count,
    /// <summary>
    /// колличество лотов
    /// </summary>
     Lot
}
/// <summary>
/// Приоритет выполнения сделки при тестировании
/// </summary>
public enum EnumPriorityPerfomForTest
{
    /// <summary>
    /// Профит затем стоп
    /// </summary>
    ProfitThenStop,
    /// <summary>
    /// Сначала стоп затем профит
    /// </summary>
    StopThenProfit,
    /// <summary>
    /// Зависит от теста по свечам
    /// </summary>
    DependsOnTestOnCandle
}
/// <summary>
/// Критерии оценки рисков
/// </summary>
public enum EnumRisk
{
    /// <summary>
    /// не определено
    /// </summary>
    None,
    /// <summary>
    /// Изменение цены от входа в позицию до текущего состоянии счёта в рублях
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKChangeByAccountKey))]
    ChangeByAccount,
    /// <summary>
    /// Просадка на основе и с учетом текущего состоянии счета по открытым позициям в рублях
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDrowDawnByAccountKey))]
    DrowDawnByAccount,
    /// <summary>
    /// Просадка стратегии
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDrowDawnKey))]
    DrowDawn,
    /// <summary>
    /// Просадка фиксированная в рублях
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDrowDawnFixKey))]
    DrowDawnFix,
    /// <summary>
    /// Просадка реальной торговли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDrowDawnRealKey))]
    DrowDawnReal,
    /// <summary>
    /// Прибыль стратегии
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKProfitKey))]
    Profit,
    /// <summary>
    /// Фиксированный размер прибыли в рублях
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKProfitFixKey))]
    ProfitFix,
    /// <summary>
    /// Прибыль стратегии от реальной торговли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKProfitRealKey))]
    ProfitReal,
    /// <summary>
    /// Защита прибыли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKTrallingProfitKey))]
    TrallingProfit,
    /// <summary>
    /// Защита прибыли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDefenseProfitKey))]
    DefenseProfit,
    /// <summary>
    /// Фиксированный размер стопа защиты прибыли из реальной торговли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKTrallingProfitRealKey))]
    TrallingProfitReal,
    /// <summary>
    /// Защита прибыли из реальной торговли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDefenseProfitFactKey))]
    DefenseProfitFact,
    /// <summary>
    /// Фиксированный размер стопа защиты прибыли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKTrallingProfitFixKey))]
    TrallingProfitFix,
    /// <summary>
    /// Защита прибыли фиксированная
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKDefenseProfitFixKey))]
    DefenseProfitFix,
    /// <summary>
    /// Максимальное колличество сделок
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKCountTradesKey))]
    CountTrades,
    /// <summary>
    /// Максимальное количество убыточных сделок сделок
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKCountLossTradesKey))]
    CountLossTrades,
    /// <summary>
    /// Максмальное количество убыточных сделок в серии
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKCountLossTradesSeriesKey))]
    CountLossTradesSeries,
    /// <summary>
    /// Максимальное количество прибыльных сделок в серии 
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKCountProfitTradesSeriesKey))]
    CountProfitTradesSeries,
    /// <summary>
    /// Просадка от стопа указанного периода в рублях
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKLossByPeriodKey))]
    LossByPeriod,
    /// <summary>
    /// Колличество сделок с одним потерей за указанный период
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKCountTradesSeriesByPeriodKey))]
    CountTradesSeriesByPeriod,
    /// <summary>
    /// Доход от прибыли указанного периода
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKProfitByPeriodKey))]
    ProfitByPeriod,
    /// <summary>
    /// Колличество сделок с одним результатов за указанный период
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERKCounProfitTradesByPeriodKey))]
    CounProfitTradesByPeriod,
    AccountMoneyMore,
    AfterActivated,
    DefenceProfitForDay,
    EmulatorPositionLossLess,
    EmulatorPositionLossMore,
    EmulatorPositionProfitLess,
    EmulatorPositionProfitMore,
    GeneralLoss,
    GeneralProfit,
    LimitProfitFixationForDay,
    LimitProfitFixationForMounth,
    LimitTrailingProfitForDay,
    LimitTrailingProfitForMounth,
    LossRecorded,
    MaxAllowableLoss,
    MinDepositAccount,
    MoneyAccount,
    PORTFEL,
    PORTFEL_FUTURES,
    Pause,
    PlanningProfit,
    ProfitRecorded,
    QuantityLossTradesMore2,
    QuantityTradesMore2,
    RiskBlockDD,
    RiskCurPos,
    RiskMoneyOnAccounManager,
    RiskSecurityProfitPoint,
    TrailingProfitForDay,
    VALUE_PORTFEL,
    VALUE_PORTFEL_FUTURES,
}
/// <summary>
/// Риск-действие для исполнения рисков
/// </summary>
public enum EnumRiskAction
{
    /// <summary>
    /// не определено
    /// </summary>
    None,
    /// <summary>
    /// Ставит паузу торговли стратегии на определённое время
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERAPauseSecondsKey))]
    PausaSeconds,
    /// <summary>
    /// Ставит паузу торговли стратегии на определённое количество баров
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERAPauseBarsKey))]
    PausaBars,
    /// <summary>
    /// Прекращает торговлю в определённое время
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERAStopToEndDayKey))]
    StopToEndDay,
    /// <summary>
    /// Остановить работу стратегии
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERAStopToEndTimeRiskKey))]
    StopToEndTimeRisk,
    Close,
    KillAllOrders,
    StopBarShutdown,
}
/// <summary>
/// Критерии изменения рисковых параметров
/// </summary>
public enum EnumRiskTypeChange
{
    /// <summary>
    /// не определен
    /// </summary>
    None,
    /// <summary>
     /// Сумма деняг - из отдела риск-менеджмента
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LERTCKMoneyKey))]
    Money,
    /// <summary>
    /// Реальные деньги счёта с учётом текущих убытков и прибыли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERTCKMoneyRealKey))]
    MoneyReal,
    /// <summary>
    /// Сумма денег в рублях - из отдела риск-менеджмента
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERTCKRublesKey))]
    Rubles,
    /// <summary>
    /// в процентах от суммы первоначального капитала
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERTCKPercentsKey))]
    Percents,
    /// <summary>
    /// Колличество шагов цены инструмента
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERTCKStepsKey))]
    Steps,
    /// <summary>
    /// колличество штук
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LERTCKCountKey))]
    Count,
    Param,
    PersentMoney,
}
/// <summary>
/// группа скриптовых файлов
/// </summary>
public enum EnumScript
{
    /// <summary>
    /// не определен
    /// </summary>
    None,
    /// <summary>
    /// стратегии
    /// </summary>
    TypeStratetgyScript,
    Manual,
}
/// <summary>
/// Тип отправки ордера завершения свечи
/// </summary>
public enum EnumSendOrderBeforeEndCandle
{
    /// <summary>
    /// Отправлять ордер за n времени до закрытия свечи
    /// </summary>
    OrderByCloseFixTime,
    /// <summary>
    /// Отправлять ордер за n долей времения свечи до закрытия
    /// </summary>
    OrderByClosePeriodTime,
    /// <summary>
    /// Отправлять ордер перед закрытием текущей свечи
    /// </summary>
    OrderByCloseCurCandle
}
/// <summary>
/// Группа разделителей
/// </summary>
public enum EnumSeparator
{
    /// <summary>
    /// Не определен
    /// </summary>
    None,
    /// <summary>
    /// Запятая ,
    /// </summary>
    Comma,
    /// <summary>
    /// Точка .
    /// </summary>
    Point,
    /// <summary>
    /// Точка с запятой ;
    /// </summary>
    Semicolon,
    /// <summary>
    /// Пробел
    /// </summary>
    Space,
    /// <summary>
    /// Таб
    /// </summary>
    Tab
}
/// <summary>
/// Группа десятичных разделителей
/// </summary>
public enum EnumSeparatorDecimal
{
    /// <summary>
    /// Не определен
    /// </summary>
     None,
    /// <summary>
    /// Точка .
    /// </summary>
     Point,
    /// <summary>
    /// Запятая ,
    /// </summary>
     Comma,
    /// <summary>
    /// Пробел
    /// </summary>
     Space,
    /// <summary>
    /// Кавычка '
    /// </summary>
    Quote
}
/// <summary>
/// Типы стоп заявок
/// </summary>
public enum EnumStopOrders
{
    /// <summary>
    /// не определено
    /// </summary>
    Null,
    /// <summary>
    /// стоп ордер отключён
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LESOKStopOrderNotUseKey))]
    NotUse,
    /// <summary>
    /// стоп заявка
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LESOKStopLimitKey))]
    StopLimit,
    /// <summary>
    /// Тейк профит лимитная заявка
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LESOKTakeProfitLimitOrderKey))]
    TakeProfitLimitOrder,
    /// <summary>
    /// стоп и тейк профит из свечных графиков
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LESOKLinkedOrderKey))]
    StopAndProfit,
    /// <summary>
    /// защита прибыли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LESOKTrallingProfitKey))]
    TrallingProfit,
    /// <summary>
    /// Стоп и защита прибыли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LESOKStopAndTrallinProfitKey))]
    StopAndTrallinProfit,
    /// <summary>
    /// Стоп лимит из технической формы
    /// </summary>
    StopLimitFromForm,
    /// <summary>
    /// Защита прибыли из технической формы
    /// </summary>
    TrallingProfitFromForm,
    /// <summary>
    /// Стоп и тейк профит из технической формы
    /// </summary>
    StopAndProftFromForm,
    /// <summary>
    /// Защита прибыли и стоп из технической формы
    /// </summary>
    StopAndTrallinProfitFromForm,
    /// <summary>
    /// Тейк профит лимитная заявка
    /// </summary>
    TakeProfitLimitOrderFromForm,
    BothPart,
    LinkedOrder,
    Order,
    S1stPart,
    SendOrder,
    SendStop,
    SendTrallingStop,
    SendTrallingStopOrStop,
    SenlinkedOrder,
    StopAndStopLimitVersion1,
    StopLimitAndOrdinaryOrder,
    StopLimitAndStopLimit,
    StopLimitVersion1,
    StopLimitVersion2,
    T2ndPart,
    TakeProfitLimitAndTakeProfitLimit,
}
/// <summary>
/// Тип цены для расчёта стопов и тейков
/// </summary>
public enum EnumStopsTypePriceStrartCalculationMiddle
{
    ///<summary>
    ///Цена от котоаро идёт расчёт уровней
    ///</summary>
    [ResourceKey(nameof(Resourcelek.LESTPSCMKMiddlePriceKey))]
    MiddlePrice,
    ///<summary>
    ///Цена сигнала
    ///</summary>
    [ResourceKey(nameof(Resourcelek.LESTPSCMKSignalPriceKey))]
    SingalPrice,
    ///<summary>
    ///Цена сделки
    ///</summary>
    [ResourceKey(nameof(Resourcelek.LESTPSCMKTradePriceKey))]
    TradePrice,    
}
/// <summary>
/// Группа стратегий
/// </summary>
public enum EnumStrategy
{
    /// <summary>
    /// не определена
    /// </summary>
    None,
    /// <summary>
    /// Тренд
    /// </summary>
    Trend,
    /// <summary>
    /// Флэт
    /// </summary>
    Flat,
    /// <summary>
    /// Скальпинг
    /// </summary>
    Scalping,
    /// <summary>
    /// Арбитраж
    /// </summary>
    Arbitrage,
    /// <summary>
    /// Свечной анализ
    /// </summary>
    Candle,
    /// <summary>
    /// Парный трейдинг
    /// </summary>
    PairTrade,
    /// <summary>
    /// Уровневая торговля
    /// </summary>
    Level,
    /// <summary>
    /// Грид
    /// </summary>
    Grid,
    /// <summary>
    /// Другая
    /// </summary>
    Other,
    /// <summary>
    /// Сканер российского фондового рынка
    /// </summary>
    Scaner,
}
/// <summary>
/// Тип инструментов
/// </summary>
public enum EnumSymbolTest
{
     /// <summary>
     /// не определен
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LESTKUnknownKey))]
    Unknown,
     /// <summary>
     /// акции
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LESTKStockKey))]
    Stock,
     /// <summary>
     /// фьючерсы
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LESTKFuturesKey))]
    Futures,
     FOptionSim,
}
/// <summary>
/// группа режимов тестирования
/// </summary>
public enum EnumTestMode
{
     /// <summary>
     /// чистый результат по результатам сделок
     /// </summary>
     Final,
     /// <summary>
     /// пошаговый режим тестирования свечей
     /// </summary>
    Step
}
/// <summary>
/// Критерий по которому устанавливается событие действия в расписании
/// </summary>
public enum EnumTimeAction
{
     /// <summary>
     /// Открывать позицию
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LETAKOpenKey))]
    Open,
     /// <summary>
     /// Закрывать позицию
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LETAKCloseKey))]
    Close,
     /// <summary>
     /// Открывать и закрывать позицию
     /// </summary>
    [ResourceKey(nameof(Resourcelek.LETAKOpenAndCloseKey))]
    OpenAndClose,
    /// <summary>
    /// Закрыть все стоп-заявки и позиции
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETAKKillAndClose))]
    KillAndClose,
     Allow,
     AllowClosePoz,
     KillOrders,
     OnlyAddPosOrder,
     OnlyClosePoz,
}
/// <summary>
/// Таймфрейм
/// </summary>
public enum EnumTimeFrame
{
    /// <summary>
    /// не определено
    /// </summary>
    None,
    /// <summary>
    /// не использовать
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKNotUseKey))]
    NotUse,
    /// <summary>
    /// тики
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKTickKey))]
    Tick,
    /// <summary>
    /// секунда
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKSecondKey))]
    Second,
    /// <summary>
    /// минута
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKMinuteKey))]
    Minute,
    /// <summary>
    /// день 
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKDayKey))]
    Day,
    /// <summary>
    /// неделя 
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKWeekKey))]
    Week,
    /// <summary>
    /// месяц 
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKMonthKey))]
    Month,
    /// <summary>
    /// Стака котировок 
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKDomQshKey))]
    DomQsh,
    /// <summary>
    /// применить к всем тайм-фреймам
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETFKAllTimeFrameKey))]
    AllTimeFrame,
    Darvas,
    InMillisecond,
    PointAndFigure,
    Range,
    Volume,
}
/// <summary>
/// список тайм-фреймов для загрузки истории
/// </summary>
public enum EnumTimeFrameDownLoad
{
    /// <summary>
    /// тики
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKTicksKey))]
    Ticks,
    /// <summary>
    /// минута
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKMinutes1Key))]
    Minutes1,
    /// <summary>
    /// 5 минут
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKMinutes5Key))]
    Minutes5,
    /// <summary>
    /// 10 минут
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKMinutes10Key))]
    Minutes10,
    /// <summary>
    /// 15 минут
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKMinutes15Key))]
    Minutes15,
    /// <summary>
    /// 30 минут
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKMinutes30Key))]
    Minutes30,
    /// <summary>
    /// 1 час
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKHour1Key))]
    Hour1,
    /// <summary>
    /// 2 часа
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKHour2Key))]
    Hour2,
    /// <summary>
    /// 4 часа
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKHour4Key))]
    Hour4,
    /// <summary>
    /// день
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKDayKey))]
    Day,
    /// <summary>
    /// неделя
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKWeekKey))]
    Week,
    /// <summary>
    /// месяц
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETDKMonthKey))]
    Month,
    Hour3,
    Hour5,
    Hour6,
    MassFromDic,
    Minutes2,
    Minutes3,
    Minutes4,
    Minutes45,
    Minutes6,
    Minutes8,
    Minutes9,
    Seconds1,
    Seconds15,
    Seconds5,
    Year,
}
/// <summary>
/// Режимы торговли
/// </summary>
public enum EnumTradingMode
{
    /// <summary>
    /// реальная торговля
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETMKRealKey))]
    Real,
    /// <summary>
    /// тестовый режим торговли
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETMKDebugKey))]
    Debug,
    BackTest,
    Demo,
    DemoUnload,
    Ets,
    Evaluator,
    FinResultOptionRobot,
    None,
    NormalDelay,
    Paper,
    RealTradeWithSecondConnect,
    Scaner,
    Simulator,
    Sovetnic,
}
/// <summary>
/// Направление торговли
/// </summary>
public enum EnumTradingType
{
    /// <summary>
    /// только покупка
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETTKLongKey))]
    Long,
    /// <summary>
    /// только продажа
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETTKShortKey))]
    Short,
    /// <summary>
    /// покупка и продажа
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETTKLongAndShortKey))]
    LongAndShort,
    VirtualTrading,
}
/// <summary>
/// Тип изменения цены параметра
/// </summary>
public enum EnumTypeChange
{
    /// <summary>
    /// Изменение цены на колличество пунктов
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETCKPricePointsKey))]
    PricePoints,
    /// <summary>
    /// Изменение цены в процентах
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETCKPercentsKey))]
    Percents,
    /// <summary>
    /// Изменение цены в денежных единицах
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETCKPriceCurrencyKey))]
    PriceCurrency,
    Step,
    Time,
}
/// <summary>
/// Тип графика
/// </summary>
public enum EnumTypeChart
{
    /// <summary>
    /// Свечной график
    /// </summary>
    Candles,
    /// <summary>
    /// График баров
    /// </summary>
    Bars
}
/// <summary>
/// Тип линии
/// </summary>
public enum EnumTypeLine
{
    /// <summary>
    /// Линия
    /// </summary>
    Line,
    /// <summary>
    /// Штриход
    /// </summary>
    LineDash,
    /// <summary>
    /// Линия точечная
    /// </summary>
    LineDot,
    /// <summary>
    /// Точки с пробелами
    /// </summary>
    Dotted,
    /// <summary>
    /// Гистограмма
    /// </summary>
    Histogram,
    /// <summary>
    /// Ступеньки
    /// </summary>
    StepLine,
    /// <summary>
    /// Треугольник указывающий вверх
    /// </summary>
    Triangle,
    /// <summary>
    /// Треугольник указывающий вниз
    /// </summary>
    InvertedTriangle,
    Overlay,
    ThickLine,
}
/// <summary>
/// Тип открытых позиций
/// </summary>
public enum EnumTypeOpenPos
{
    /// <summary>
    /// не определен
    /// </summary>
     None,
    /// <summary>
    /// реальные сделки
    /// </summary>
     Real,
    /// <summary>
    /// исторические сделки
    /// </summary>
     History,
    /// <summary>
    /// все сделки
    /// </summary>
    RealAndHistory,
    IsClose,
}
/// <summary>
/// Тип опциона
/// </summary>
public enum EnumTypeOption
{
    /// <summary>
    /// не определён
    /// </summary>
    Null,
    /// <summary>
    /// опцион на продажу
    /// </summary>
    Put,
    /// <summary>
    /// опцион на покупку
    /// </summary>
    Call
}
/// <summary>
/// тип ордера
/// </summary>
public enum EnumTypeOrder
{
    /// <summary>
    /// рыночная цена
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETOKMarketKey))]
    Market,
    /// <summary>
    /// лимитная цена
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETOKLimitKey))]
    Limit,
    ExtOrder,
    IntelOrder,
    Stoplimit,
    TypePhysicalOrder,
}
/// <summary>
/// Рассчётная цена для перемещения ордера в пунктах
/// </summary>
public enum EnumTypePriceForMove
{
    /// <summary>
    /// Последняя цена сделки
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETPMKLastPriceKey))]
    LastPrice,
    /// <summary>
    /// Лучшая цена спроса для покупки, лучшая цена предложения для продажи
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETPMKBidForBuyOfferForSellKey))]
    BidForBuyOfferForSell,
    /// <summary>
    /// Лучшая цена спроса для продажи, лучшая цена предложения для покупки
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETPMKBidForSellOfferForBuyKey))]
    BidForSellOfferForBuy,
    /// <summary>
    /// Цена последнего ордера
    /// </summary>
    [ResourceKey(nameof(Resourcelek.LETPMKPriceLastOrderKey))]
    PriceLastOrder,
    Bid,
    Offer,
}
/// <summary>
/// Тип транзакции
/// </summary>
public enum EnumTypeTransaction
{
    /// <summary>
    /// новая транзакция
    /// </summary>
    NewOrder,
    /// <summary>
    /// отмена транзакции
    /// </summary>
    KillOrder,
    /// <summary>
    /// транзакция стоп - лимит
    /// </summary>
    StopLimit,
    /// <summary>
    /// транзакция защиты прибыли
    /// </summary>
    TrallingProfit,
    /// <summary>
    /// транзакция защиты стоп - лимит и проибыли
    /// </summary>
    StopLimitAndtralling,
    /// <summary>
    /// закрытие активной стоп заявки
    /// </summary>
    KillStopOrder,
    /// <summary>
    /// транзакция связанной пары ордеров из формы торгов
    /// </summary>
    LinkedOrder,
    /// <summary>
    /// Перемещение ордера
    /// </summary>
    MoveOrder,
    /// <summary>
    /// выполнение ордера одного из двух элементов стоп ордера с закрытием другого
    /// </summary>
    StopOrderWithOtherElement,
    High,
    Market,
}
/// <summary>
/// Тип не определен
/// </summary>
public enum EnumUnknown
{
    /// <summary>
    /// не определён
    /// </summary>
    Unknown
}
/// <summary>
/// Варианты сохранения данных
/// </summary>
public enum EnumVolSaveDataInStorages
{
    /// <summary>
    /// Сохранять данные для тиков и свечек
    /// </summary>
    Candles,
    /// <summary>
    /// Сохранять данные об минутных и дневных свечках
    /// </summary>
    Days
}
