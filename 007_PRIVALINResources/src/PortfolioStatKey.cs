/*
 * Declares PortfolioStatKey, whose public static readonly string fields each hold PSK followed by
 * the field's own name. Field names cannot repeat within one class and every value follows that
 * same form, so no two values here are equal. The PSK prefix also keeps every value unequal to the
 * MCRK, QCK and RMK keys of the other classes, since strings that begin differently cannot be
 * equal. The fields are set once when the type is first used, and callers cannot reassign them.
 */
namespace PRIVALIN.Resources
{
    public class PortfolioStatKey
    {
        public static readonly string ElementsNumberKey = "PSKElementsNumberKey";

        public static readonly string NoDealsPeriodTestKey = "PSKNoDealsPeriodTestKey";

        public static readonly string RecommendedRemoveKey = "PSKRecommendedRemoveKey";

        public static readonly string CapitalAllocationKey = "PSKCapitalAllocationKey";

        public static readonly string TimePeriodKey = "PSKTimePeriodKey";

        /// <summary>
        /// ProfitKey holds PSKProfitKey, which differs from RiskManagerKeys.ProfitKey
        /// (RMKProfitKey) only by its prefix; that difference alone keeps the two apart.
        /// </summary>
        public static readonly string ProfitKey = "PSKProfitKey";

        public static readonly string ProfitabilityPeriodKey = "PSKProfitabilityPeriodKey";

        public static readonly string AverageAnnualKey = "PSKAverageAnnualKey";

        public static readonly string AverageProfitPerDealKey = "PSKAverageProfitPerDealKey";

        public static readonly string PercentageProfitableTradesKey = "PSKPercentageProfitableTradesKey";

        public static readonly string QuantityDealsKey = "PSKQuantityDealsKey";

        /// <summary>
        /// MaximumDrawdownKey and AbsoluteDrawdownKey are separate keys even though their endings
        /// match.
        /// </summary>
        public static readonly string MaximumDrawdownKey = "PSKMaximumDrawdownKey";

        public static readonly string AbsoluteDrawdownKey = "PSKAbsoluteDrawdownKey";

        public static readonly string TransactionFeeKey = "PSKTransactionFeeKey";

        public static readonly string SlippageDealPointsKey = "PSKSlippageDealPointsKey";

        public static readonly string TotalCommissionCurrencyKey = "PSKTotalCommissionCurrencyKey";

        public static readonly string TotalSlippageCurrencyKey = "PSKTotalSlippageCurrencyKey";

        public static readonly string TestPeriodKey = "PSKTestPeriodKey";

        public static readonly string InitialCapitalKey = "PSKInitialCapitalKey";

        public static readonly string SizePositionKey = "PSKSizePositionKey";

        public static readonly string NumberRobotKey = "PSKNumberRobotKey";

        public static readonly string CorrelationCoefficientKey = "PSKCorrelationCoefficientKey";

        public static readonly string VolatilityKey = "PSKVolatilityKey";

        public static readonly string WeightKey = "PSKWeightKey";

        public static readonly string On100000Key = "PSKOn100000Key";

        public static readonly string StrategyKey = "PSKStrategyKey";

        /// <summary>
        /// CorrelationCoefficient2Key and ProfitabilityPeriod2Key are keys separate from
        /// CorrelationCoefficientKey and ProfitabilityPeriodKey, because the digit is part of the
        /// string.
        /// </summary>
        public static readonly string CorrelationCoefficient2Key = "PSKCorrelationCoefficient2Key";

        public static readonly string StatisticsIndicatorsKey = "PSKStatisticsIndicatorsKey";

        public static readonly string ProfitabilityPeriod2Key = "PSKProfitabilityPeriod2Key";

        /// <summary>
        /// A field added after this one stays unique as long as its value is PSK followed by its
        /// own name.
        /// </summary>
        public static readonly string PortfelNameKey = "PSKPortfelNameKey";
    }
}
