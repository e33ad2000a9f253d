/*
 * Ten string keys in public static readonly fields, each the prefix LESK plus its field name, so
 * TrendKey holds LESKTrendKey. The values are fixed at type initialization.
 */
namespace PRIVALIN.Resources {

    public class LanguageEnumStrategyKeys {
        public LanguageEnumStrategyKeys() { }

        public static readonly string TrendKey = "LESKTrendKey";
        public static readonly string FlatKey = "LESKFlatKey";
        public static readonly string ScalpingKey = "LESKScalpingKey";
        public static readonly string ArbitrageKey = "LESKArbitrageKey";
        public static readonly string CandleKey = "LESKCandleKey";
        public static readonly string PairTradeKey = "LESKPairTradeKey";
        public static readonly string LevelKey = "LESKLevelKey";
        public static readonly string GridKey = "LESKGridKey";
        public static readonly string OtherKey = "LESKOtherKey";
        /// <summary>
        /// The value keeps the spelling of the name, LESKScanerKey.
        /// </summary>
        public static readonly string ScanerKey = "LESKScanerKey";
    }
}
