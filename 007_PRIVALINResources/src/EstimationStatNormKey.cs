/*
 * Defines a fixed set of string keys as public static readonly fields. Each is set once when the
 * type is initialized and can't be reassigned afterwards. Every value is the prefix ESNK followed
 * by the field's own name, so ProfitKey holds ESNKProfitKey. Because the fields are static
 * readonly rather than const, callers read the value from this type at run time instead of copying
 * the text into their own compiled code. Changing a value here therefore reaches every caller once
 * this type is rebuilt.
 */
namespace PRIVALIN.Resources {

    /// <summary>
    /// The class has no instance fields, and every key is static. An object made with the public
    /// constructor holds nothing, so keys are read through the type name, as in
    /// EstimationStatNormKey.ProfitKey.
    /// </summary>
    public class EstimationStatNormKey {
        public EstimationStatNormKey() { }

        /// <summary>
        /// Every value in this class follows the same rule: ESNK plus the field name. Here that
        /// gives ESNKTimePeriodKey. Field names are unique within a class, so this rule also keeps
        /// every value in the class unique.
        /// </summary>
        public static readonly string TimePeriodKey = "ESNKTimePeriodKey";
        public static readonly string ProfitKey = "ESNKProfitKey";
        public static readonly string NameStrategyKey = "ESNKNameStrategyKey";
        public static readonly string VersionKey = "ESNKVersionKey";
        public static readonly string AuthorKey = "ESNKAuthorKey";
        public static readonly string LastDateModifyKey = "ESNKLastDateModifyKey";
        public static readonly string TestPeriodKey = "ESNKTestPeriodKey";
        public static readonly string InitialCapitalKey = "ESNKInitialCapitalKey";
        public static readonly string SizePositionKey = "ESNKSizePositionKey";
        /// <summary>
        /// This key and SystemUnstableKey further down are separate fields with separate values:
        /// ESNKSystemDoesNotHaveStableIndicatorsKey and ESNKSystemUnstableKey.
        /// </summary>
        public static readonly string SystemDoesNotHaveStableIndicatorsKey = "ESNKSystemDoesNotHaveStableIndicatorsKey";
        public static readonly string DistributionDensityDiagramKey = "ESNKDistributionDensityDiagramKey";
        public static readonly string DependenceIntegratedIndicatorKey = "ESNKDependenceIntegratedIndicatorKey";
        public static readonly string DataTableOrderedKey = "ESNKDataTableOrderedKey";
        public static readonly string RecommendedParametersKey = "ESNKRecommendedParametersKey";
        /// <summary>
        /// NameKey and ValueKey also appear in other key classes under other prefixes. Here NameKey
        /// is ESNKNameKey, which never equals LAPKNameKey or LDSKNameKey, because the prefixes
        /// differ in their early letters.
        /// </summary>
        public static readonly string NameKey = "ESNKNameKey";
        public static readonly string ValueKey = "ESNKValueKey";


        /// <summary>
        /// The keys from here on keep the ESNK rule. A new key should keep it too, so that its
        /// value stays distinct from every other key in this and the neighbouring classes.
        /// </summary>
        public static readonly string ProfitabilityPeriodKey = "ESNKProfitabilityPeriodKey";
        public static readonly string AverageAnnualKey = "ESNKAverageAnnualKey";
        public static readonly string AverageProfitPerDealKey = "ESNKAverageProfitPerDealKey";
        public static readonly string PercentageProfitableTradesKey = "ESNKPercentageProfitableTradesKey";
        public static readonly string QuantityDealsKey = "ESNKQuantityDealsKey";
        public static readonly string MaximumDrawdownKey = "ESNKMaximumDrawdownKey";
        public static readonly string AbsoluteDrawdownKey = "ESNKAbsoluteDrawdownKey";
        public static readonly string TransactionFeeKey = "ESNKTransactionFeeKey";
        public static readonly string SlippageDealPointsKey = "ESNKSlippageDealPointsKey";
        public static readonly string TotalCommissionCurrencyKey = "ESNKTotalCommissionCurrencyKey";
        public static readonly string TotalSlippageCurrencyKey = "ESNKTotalSlippageCurrencyKey";
        public static readonly string QuantityLostDealsInRowKey = "ESNKQuantityLostDealsInRowKey";
        public static readonly string QuantityProfitDealsInRowKey = "ESNKQuantityProfitDealsInRowKey";

        public static readonly string InSampleKey = "ESNKInSampleKey";
        public static readonly string OutOfSampleKey = "ESNKOutOfSampleKey";
        public static readonly string StabilityCoefficientKey = "ESNKStabilityCoefficientKey";
        public static readonly string RecommendedTradingPeriodKey = "ESNKRecommendedTradingPeriodKey";
        public static readonly string RecommendedMinimumDataSizeKey = "ESNKRecommendedMinimumDataSizeKey";
        public static readonly string IndexCurrentCycleKey = "ESNKIndexCurrentCycleKey";
        public static readonly string IntegratedEvaluationResultKey = "ESNKIntegratedEvaluationResultKey";
        public static readonly string StatisticsIndicatorsKey = "ESNKStatisticsIndicatorsKey";
        public static readonly string RecommendedIntervalsKey = "ESNKRecommendedIntervalsKey";
        /// <summary>
        /// Only the 2 separates this key from RecommendedParametersKey above. Its value is
        /// ESNKRecommendedParameters2Key, a different string that can carry its own entry.
        /// </summary>
        public static readonly string RecommendedParameters2Key = "ESNKRecommendedParameters2Key";
        public static readonly string SystemUnstableKey = "ESNKSystemUnstableKey";
    }
}
