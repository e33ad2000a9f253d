/*
 * Three string keys in public static readonly fields, each the prefix LEPPTK plus its field name,
 * such as LEPPTKProfitThenStopKey.
 */
namespace PRIVALIN.Resources {

    public class LanguageEnumPriorityPerfomForTestKeys {
        public LanguageEnumPriorityPerfomForTestKeys() { }

        public static readonly string ProfitThenStopKey = "LEPPTKProfitThenStopKey";
        public static readonly string StopThenProfitKey = "LEPPTKStopThenProfitKey";
        public static readonly string DependsOnTestOnCandleKey = "LEPPTKDependsOnTestOnCandleKey";

    }
}
