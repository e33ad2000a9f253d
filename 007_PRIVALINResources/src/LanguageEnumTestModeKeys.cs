/*
 * Two string keys, LETMKFinalKey and LETMKStepKey, set once in static readonly fields.
 */
namespace PRIVALIN.Resources {

    public class LanguageEnumTestModeKeys {
        public LanguageEnumTestModeKeys() { }

        public static readonly string FinalKey = "LETMKFinalKey";
        public static readonly string StepKey = "LETMKStepKey";

    }
}
