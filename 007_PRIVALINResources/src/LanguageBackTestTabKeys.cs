/*
 * Defines the largest group of string keys as public static readonly fields. The names cover
 * strategy details, test controls and test periods, result tabs, time frame and symbol editing,
 * in-sample and out-of-sample fields, optimization, and profit and volatility breakdowns by hour,
 * weekday, week, month, quarter and year. Nearly every value is the prefix LBTTK followed by the
 * field name, so ModeKey holds LBTTKModeKey. The fields are set once at type initialization and,
 * being readonly, are never reassigned. Callers reach them through the type name; no instance is
 * needed.
 */
namespace PRIVALIN.Resources {

    /// <summary>
    /// The class keeps no instance state. The public constructor builds an empty object, since
    /// every key is static.
    /// </summary>
    public class LanguageBackTestTabKeys {
        public LanguageBackTestTabKeys() { }

        /// <summary>
        /// This value starts with LBTT, without the K, so it reads LBTTAddNewStrategyForTesKey. A
        /// string assembled from the LBTTK rule would not equal it, so compare against this field
        /// itself. It is also a different string from AddNewStrategyTestKey further down, whose
        /// value is LBTTKAddNewStrategyTestKey.
        /// </summary>
        public static readonly string AddNewStrategyForTesKey = "LBTTAddNewStrategyForTesKey";
        /// <summary>
        /// This is LBTTKNameKey, distinct from the NameKey fields of the other key classes because
        /// each class adds its own prefix.
        /// </summary>
        public static readonly string NameKey = "LBTTKNameKey";
        public static readonly string TypeStrategyKey = "LBTTKTypeStrategyKey";
        public static readonly string AuthorKey = "LBTTKAuthorKey";
        public static readonly string DateReleaseKey = "LBTTKDateReleaseKey";
        public static readonly string DateLastChangedKey = "LBTTKDateLastChangedKey";
        public static readonly string VersionKey = "LBTTKVersionKey";
        public static readonly string FullDescriptionKey = "LBTTKFullDescriptionKey";
        public static readonly string ExportSettingToRobotKey = "LBTTKExportSettingToRobotKey";
        public static readonly string AddKey = "LBTTKAddKey";
        public static readonly string CopyKey = "LBTTKCopyKey";
        public static readonly string ExportSettingKey = "LBTTKExportSettingKey";
        public static readonly string ImportSettingKey = "LBTTKImportSettingKey";
        /// <summary>
        /// Start, pause, continue and stop each have their own key. Start and stop also have a
        /// separate ToolTip key, so the two strings for one action never share a value; for example
        /// LBTTKStartTestingKey and LBTTKStartTestingToolTipKey.
        /// </summary>
        public static readonly string StartTestingKey = "LBTTKStartTestingKey";
        public static readonly string PauseTestingKey = "LBTTKPauseTestingKey";
        public static readonly string ContinueTestingKey = "LBTTKContinueTestingKey";
        public static readonly string StartTestingToolTipKey = "LBTTKStartTestingToolTipKey";
        public static readonly string StopTestingKey = "LBTTKStopTestingKey";
        public static readonly string StopTestingToolTipKey = "LBTTKStopTestingToolTipKey";
        /// <summary>
        /// PeriodTestKey, the five PeriodTestLast keys below and PeriodKey are all separate
        /// strings. For example, PeriodTestLastQuarterKey holds LBTTKPeriodTestLastQuarterKey.
        /// </summary>
        public static readonly string PeriodTestKey = "LBTTKPeriodTestKey";
        public static readonly string ModeKey = "LBTTKModeKey";
        public static readonly string StepSpeedMlsecKey = "LBTTKStepSpeedMlsecKey";
        public static readonly string SpeedChangeKey = "LBTTKSpeedChangeKey";
        public static readonly string DataStorageKey = "LBTTKDataStorageKey";
        public static readonly string DataSourceKey = "LBTTKDataSourceKey";
        public static readonly string PeriodTestLastDayKey = "LBTTKPeriodTestLastDayKey";
        public static readonly string PeriodTestLastWeekKey = "LBTTKPeriodTestLastWeekKey";
        public static readonly string PeriodTestLastMonthKey = "LBTTKPeriodTestLastMonthKey";
        public static readonly string PeriodTestLastQuarterKey = "LBTTKPeriodTestLastQuarterKey";
        public static readonly string PeriodTestLastYearKey = "LBTTKPeriodTestLastYearKey";
        public static readonly string AllSymbolsKey = "LBTTKAllSymbolsKey";
        /// <summary>
        /// Each tab key ends in TabKey, which keeps it apart from a similar plain key.
        /// OptimizationTabKey is LBTTKOptimizationTabKey, while OptimizationKey further down is
        /// LBTTKOptimizationKey.
        /// </summary>
        public static readonly string ParametersTabKey = "LBTTKParametersTabKey";
        public static readonly string GraphTabKey = "LBTTKGraphTabKey";
        public static readonly string StatisticTabKey = "LBTTKStatisticTabKey";
        public static readonly string ReportTabKey = "LBTTKReportTabKey";
        public static readonly string TradesTabKey = "LBTTKTradesTabKey";
        public static readonly string ProfitabilityTabKey = "LBTTKProfitabilityTabKey";
        public static readonly string DrawdownTabKey = "LBTTKDrawdownTabKey";
        public static readonly string AnalysisTabKey = "LBTTKAnalysisTabKey";
        public static readonly string OptimizationTabKey = "LBTTKOptimizationTabKey";
        public static readonly string ForwardTabKey = "LBTTKForwardTabKey";
        public static readonly string LogTabKey = "LBTTKLogTabKey";
        public static readonly string DebugKey = "LBTTKDebugKey";
        public static readonly string TableKey = "LBTTKTableKey";
        public static readonly string PeriodKey = "LBTTKPeriodKey";
        public static readonly string SignalKey = "LBTTKSignalKey";
        public static readonly string PositionKey = "LBTTKPositionKey";
        /// <summary>
        /// ProfitMfeKey and LossMaeKey keep their names exactly in their values: LBTTKProfitMfeKey
        /// and LBTTKLossMaeKey.
        /// </summary>
        public static readonly string ProfitMfeKey = "LBTTKProfitMfeKey";
        public static readonly string CloseLossKey = "LBTTKCloseLossKey";
        public static readonly string LossMaeKey = "LBTTKLossMaeKey";
        public static readonly string CloseProfitKey = "LBTTKCloseProfitKey";
        public static readonly string OptimizationKey = "LBTTKOptimizationKey";
        public static readonly string NameTableKey = "LBTTKNameTableKey";
        /// <summary>
        /// Min, Max and Step each have their own key (LBTTKMinKey, LBTTKMaxKey, LBTTKStepKey), and
        /// these are distinct from the UseAdvanced keys that follow.
        /// </summary>
        public static readonly string MinKey = "LBTTKMinKey";
        public static readonly string MaxKey = "LBTTKMaxKey";
        public static readonly string StepKey = "LBTTKStepKey";
        public static readonly string UseAdvancedKey = "LBTTKUseAdvancedKey";
        /// <summary>
        /// The value keeps the spelling of the name, LBTTKAddTimframeKey. The text
        /// LBTTKAddTimeframeKey would not equal it, because the default .NET string equality is
        /// ordinal and exact.
        /// </summary>
        public static readonly string AddTimframeKey = "LBTTKAddTimframeKey";
        public static readonly string AddTimeFrameDescriptionKey = "LBTTKAddTimeFrameDescriptionKey";
        /// <summary>
        /// EditTimeframeKey and TimeframeKey use a lower-case f, while TimeFramePeriodKey and
        /// TimeFrameTypeKey use a capital F. No two values in this class differ only by letter
        /// case, so even a case-ignoring lookup keeps them apart.
        /// </summary>
        public static readonly string EditTimeframeKey = "LBTTKEditTimeframeKey";
        public static readonly string DelTimeFrameKey = "LBTTKDelTimeFrameKey";
        public static readonly string TimeFramePeriodKey = "LBTTKTimeFramePeriodKey";
        public static readonly string TimeFrameTypeKey = "LBTTKTimeFrameTypeKey";
        public static readonly string TimeframeKey = "LBTTKTimeframeKey";
        /// <summary>
        /// The symbol keys mirror the time frame keys above: add, description, edit and delete.
        /// Later on, the AskDel and MessageExist keys pair each side with its own prompt strings.
        /// </summary>
        public static readonly string AddInstrumentKey = "LBTTKAddInstrumentKey";
        public static readonly string AddSymbolDescriptionKey = "LBTTKAddSymbolDescriptionKey";
        public static readonly string EditSymbolKey = "LBTTKEditSymbolKey";
        public static readonly string DelSymbolKey = "LBTTKDelSymbolKey";
        public static readonly string CodeClassKey = "LBTTKCodeClassKey";
        public static readonly string InstrumentKey = "LBTTKInstrumentKey";
        public static readonly string UseScriptStatisticKey = "LBTTKUseScriptStatisticKey";
        public static readonly string PathSaveKey = "LBTTKPathSaveKey";
        public static readonly string ScriptStatisticKey = "LBTTKScriptStatisticKey";
        public static readonly string ScriptStatisticDescriptionKey = "LBTTKScriptStatisticDescriptionKey";
        public static readonly string UseForwardAnalysisKey = "LBTTKUseForwardAnalysisKey";
        /// <summary>
        /// Keys for the forward analysis settings. PeriodInSampleDayKey here is a separate string
        /// from PeriodInSampleKey further down: LBTTKPeriodInSampleDayKey versus
        /// LBTTKPeriodInSampleKey.
        /// </summary>
        public static readonly string PeriodInSampleDayKey = "LBTTKPeriodInSampleDayKey";
        public static readonly string PeriodOutOfSampleOptProKey = "LBTTKPeriodOutOfSampleOptProKey";
        public static readonly string PeriodOutOfSampleDescriptionKey = "LBTTKPeriodOutOfSampleDescriptionKey";
        public static readonly string ChangeParamKey = "LBTTKChangeParamKey";
        public static readonly string AskDelSymbolKey = "LBTTKAskDelSymbolKey";
        public static readonly string AskDelTimeFrameKey = "LBTTKAskDelTimeFrameKey";
        public static readonly string ErrorInScriptStatisticKey = "LBTTKErrorInScriptStatisticKey";
        public static readonly string SettingSymbolsKey = "LBTTKSettingSymbolsKey";
        public static readonly string MessageExistClasscodeKey = "LBTTKMessageExistClasscodeKey";
        public static readonly string SettingTimeFrameKey = "LBTTKSettingTimeFrameKey";
        public static readonly string MessageExistTimeFrameKey = "LBTTKMessageExistTimeFrameKey";
        public static readonly string PeriodInSampleKey = "LBTTKPeriodInSampleKey";
        public static readonly string PeriodOutOfSampleKey = "LBTTKPeriodOutOfSampleKey";
        public static readonly string CalculationButtonKey = "LBTTKCalculationButtonKey";
        /// <summary>
        /// Start and end keys exist for both the in-sample and the out-of-sample range, four values
        /// in all, each LBTTK plus its name.
        /// </summary>
        public static readonly string StartInSampleKey = "LBTTKStartInSampleKey";
        public static readonly string EndInSampleKey = "LBTTKEndInSampleKey";
        public static readonly string StartOutOfSampleKey = "LBTTKStartOutOfSampleKey";
        public static readonly string EndOutOfSampleKey = "LBTTKEndOutOfSampleKey";
        /// <summary>
        /// Profit, drawdown and profit-to-drawdown have their own keys for the in-sample side. The
        /// out-of-sample side has only a profit key here, LBTTKProfitOutOfSampleKey.
        /// </summary>
        public static readonly string ProfitInSampleKey = "LBTTKProfitInSampleKey";
        public static readonly string DrawdownInSampleKey = "LBTTKDrawdownInSampleKey";
        public static readonly string ProfitDrawdownInSampleKey = "LBTTKProfitDrawdownInSampleKey";
        public static readonly string ProfitOutOfSampleKey = "LBTTKProfitOutOfSampleKey";
        public static readonly string EvaluateKey = "LBTTKEvaluateKey";
        /// <summary>
        /// Statistic and deal keys come in in-sample and out-of-sample pairs, such as
        /// LBTTKStatisticInSampleKey and LBTTKStatisticOutOfSampleKey.
        /// </summary>
        public static readonly string StatisticInSampleKey = "LBTTKStatisticInSampleKey";
        public static readonly string DealsInSampleKey = "LBTTKDealsInSampleKey";
        public static readonly string StatisticOutOfSampleKey = "LBTTKStatisticOutOfSampleKey";
        public static readonly string DealsOutOfSampleKey = "LBTTKDealsOutOfSampleKey";
        /// <summary>
        /// ResultKey and ResultsKey further down differ by one letter and are different strings, so
        /// each can map to its own entry.
        /// </summary>
        public static readonly string ResultKey = "LBTTKResultKey";
        public static readonly string StartOptimizationKey = "LBTTKStartOptimizationKey";
        public static readonly string StopKey = "LBTTKStopKey";
        /// <summary>
        /// ContainerProhibitedKey and ProhibitContainerTestKey further down have different names
        /// and so different values, even though the words overlap.
        /// </summary>
        public static readonly string ContainerProhibitedKey = "LBTTKContainerProhibitedKey";
        public static readonly string TestOptimizationOnlyTarifKey = "LBTTKTestOptimizationOnlyTarifKey";
        public static readonly string DrawChartKey = "LBTTKDrawChartKey";
        public static readonly string MaxQtyTestKey = "LBTTKMaxQtyTestKey";
        public static readonly string UseAdvancedOptimizationKey = "LBTTKUseAdvancedOptimizationKey";
        public static readonly string NeedMarkSymbolKey = "LBTTKNeedMarkSymbolKey";
        public static readonly string SymbolFieldNotEmptyKey = "LBTTKSymbolFieldNotEmptyKey";
        /// <summary>
        /// Keys for the optimization timing items: last time, current time and minutes left.
        /// </summary>
        public static readonly string LastOptimizationTimeKey = "LBTTKLastOptimizationTimeKey";
        public static readonly string CurrentTimeOptimizationKey = "LBTTKCurrentTimeOptimizationKey";
        public static readonly string MinutesLeftKey = "LBTTKMinutesLeftKey";
        public static readonly string ResultsKey = "LBTTKResultsKey";
        public static readonly string ErrorSaveDealsKey = "LBTTKErrorSaveDealsKey";
        public static readonly string SaveCalculationsKey = "LBTTKSaveCalculationsKey";
        public static readonly string AddToPortfolioKey = "LBTTKAddToPortfolioKey";
        public static readonly string ErrorSaveFileKey = "LBTTKErrorSaveFileKey";
        public static readonly string SettingsKey = "LBTTKSettingsKey";
        public static readonly string HideHintKey = "LBTTKHideHintKey";
        public static readonly string ShowHintKey = "LBTTKShowHintKey";
        /// <summary>
        /// This field name has no Key ending, and the prefix rule still applies, giving
        /// LBTTKShowTrades. The same holds for ShowChart, which holds LBTTKShowChart.
        /// </summary>
        public static readonly string ShowTrades = "LBTTKShowTrades";
        public static readonly string ShowChart = "LBTTKShowChart";
        public static readonly string ErrorFormingColumnsKey = "LBTTKErrorFormingColumnsKey";
        public static readonly string ErrorPlottingKey = "LBTTKErrorPlottingKey";
        public static readonly string NotMarkedStrategyKey = "LBTTKNotMarkedStrategyKey";
        public static readonly string ProhibitContainerTestKey = "LBTTKProhibitContainerTestKey";
        public static readonly string AddNewStrategyTestKey = "LBTTKAddNewStrategyTestKey";
        /// <summary>
        /// The first group of profit keys, one per span: hour, days of week, month-year, week,
        /// month, quarter and year.
        /// </summary>
        public static readonly string PnlHourKey = "LBTTKPnlHourKey";
        public static readonly string PnlDaysOfWeekKey = "LBTTKPnlDaysOfWeekKey";
        public static readonly string PnlMonthYearKey = "LBTTKPnlMonthYearKey";
        public static readonly string PnlWeekKey = "LBTTKPnlWeekKey";
        public static readonly string PnlMonthKey = "LBTTKPnlMonthKey";
        public static readonly string PnlQuarterKey = "LBTTKPnlQuarterKey";
        public static readonly string PnlYearKey = "LBTTKPnlYearKey";
        /// <summary>
        /// Volatility keys for the same spans as the profit keys above. The Points variants that
        /// follow are separate strings, such as LBTTKVolatilityWeeksPointsKey next to
        /// LBTTKVolatilityWeeksKey.
        /// </summary>
        public static readonly string VolatilityHourKey = "LBTTKVolatilityHourKey";
        public static readonly string VolatilityDaysOfWeekKey = "LBTTKVolatilityDaysOfWeekKey";
        public static readonly string VolatilityMonthYearKey = "LBTTKVolatilityMonthYearKey";
        public static readonly string VolatilityWeeksKey = "LBTTKVolatilityWeeksKey";
        public static readonly string VolatilityMonthKey = "LBTTKVolatilityMonthKey";
        public static readonly string VolatilityQuarterKey = "LBTTKVolatilityQuarterKey";
        public static readonly string VolatilityYearKey = "LBTTKVolatilityYearKey";
        public static readonly string VolatilityWeeksPointsKey = "LBTTKVolatilityWeeksPointsKey";
        public static readonly string VolatilityMonthPointsKey = "LBTTKVolatilityMonthPointsKey";
        public static readonly string VolatilityQuarterPointsKey = "LBTTKVolatilityQuarterPointsKey";
        public static readonly string VolatilityYearPointsKey = "LBTTKVolatilityYearPointsKey";
        /// <summary>
        /// Sum keys for hour, day of week and month. Each is followed by the name keys for that
        /// breakdown: seven weekdays after SumPnlDayOfWeekKey, and twelve months after
        /// SumPnlMonthKey.
        /// </summary>
        public static readonly string SumPnlHourKey = "LBTTKSumPnlHourKey";
        public static readonly string SumPnlDayOfWeekKey = "LBTTKSumPnlDayOfWeekKey";
        /// <summary>
        /// Seven weekday keys, Monday through Sunday, each LBTTK plus the name. None depends on
        /// another, so the order they are declared in has no effect on their values.
        /// </summary>
        public static readonly string MondayKey = "LBTTKMondayKey";
        public static readonly string TuesdayKey = "LBTTKTuesdayKey";
        public static readonly string WednesdayKey = "LBTTKWednesdayKey";
        public static readonly string ThursdayKey = "LBTTKThursdayKey";
        public static readonly string FridayKey = "LBTTKFridayKey";
        public static readonly string SaturdayKey = "LBTTKSaturdayKey";
        public static readonly string SundayKey = "LBTTKSundayKey";
        public static readonly string SumPnlMonthKey = "LBTTKSumPnlMonthKey";
        /// <summary>
        /// Twelve month keys, January through December, under the same LBTTK rule; for example
        /// MayKey holds LBTTKMayKey.
        /// </summary>
        public static readonly string JanuaryKey = "LBTTKJanuaryKey";
        public static readonly string FebruaryKey = "LBTTKFebruaryKey";
        public static readonly string MarchKey = "LBTTKMarchKey";
        public static readonly string AprilKey = "LBTTKAprilKey";
        public static readonly string MayKey = "LBTTKMayKey";
        public static readonly string JuneKey = "LBTTKJuneKey";
        public static readonly string JulyKey = "LBTTKJulyKey";
        public static readonly string AugustKey = "LBTTKAugustKey";
        public static readonly string SeptemberKey = "LBTTKSeptemberKey";
        public static readonly string OctoberKey = "LBTTKOctoberKey";
        public static readonly string NovemberKey = "LBTTKNovemberKey";
        public static readonly string DecemberKey = "LBTTKDecemberKey";
        /// <summary>
        /// PnlWeeksKey, PnlMonthsKey, PnlQuarter2Key and PnlYear2Key are distinct from PnlWeekKey,
        /// PnlMonthKey, PnlQuarterKey and PnlYearKey above. The added s or 2 makes each value a
        /// different string.
        /// </summary>
        public static readonly string PnlWeeksKey = "LBTTKPnlWeeksKey";
        public static readonly string WeekKey = "LBTTKWeekKey";
        public static readonly string PnlMonthsKey = "LBTTKPnlMonthsKey";
        public static readonly string PnlQuarter2Key = "LBTTKPnlQuarter2Key";
        public static readonly string PnlYear2Key = "LBTTKPnlYear2Key";
        /// <summary>
        /// Average volatility keys by span. AverageVolatilityMonthKey and
        /// AverageVolatilityMonth2Key are two separate strings.
        /// </summary>
        public static readonly string AverageVolatilityHourKey = "LBTTKAverageVolatilityHourKey";
        public static readonly string AverageVolatilityDayOfWeekKey = "LBTTKAverageVolatilityDayOfWeekKey";
        public static readonly string AverageVolatilityMonthKey = "LBTTKAverageVolatilityMonthKey";
        public static readonly string AverageVolatilityWeekKey = "LBTTKAverageVolatilityWeekKey";
        public static readonly string AverageVolatilityMonth2Key = "LBTTKAverageVolatilityMonth2Key";
        public static readonly string AverageVolatilityQuarterKey = "LBTTKAverageVolatilityQuarterKey";
        public static readonly string AverageVolatilityYearKey = "LBTTKAverageVolatilityYearKey";
        /// <summary>
        /// Error keys in this class, such as this one, ErrorPlottingKey and ErrorSaveFileKey, are
        /// ordinary entries under the same LBTTK rule.
        /// </summary>
        public static readonly string ErrorDrawAnalysisKey = "LBTTKErrorDrawAnalysisKey";
        public static readonly string SumPnlKey = "LBTTKSumPnlKey";
        public static readonly string VolatilityKey = "LBTTKVolatilityKey";
        public static readonly string SaveReportsKey = "LBTTKSaveReportsKey";
        /// <summary>
        /// The last key, LBTTKOptProValueKey. New keys go before the closing brace and should keep
        /// the LBTTK prefix so that they can't match a value in another key class.
        /// </summary>
        public static readonly string OptProValueKey = "LBTTKOptProValueKey";
    }
}
