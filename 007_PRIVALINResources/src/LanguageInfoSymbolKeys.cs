/*
 * Holds a fixed set of string keys as public static readonly fields. Each value is the prefix
 * "LISK" followed by the field's own name; for example, TitleKey holds "LISKTitleKey". The class
 * has no methods and no instance state, so callers read the fields through the type name.
 */
namespace PRIVALIN.Resources
{
    public class LanguageInfoSymbolKeys
    {
        /// <summary>
        /// The class carries no instance fields, so an object made with this constructor has
        /// nothing of its own to read; every value lives on the type.
        /// </summary>
        public LanguageInfoSymbolKeys()
        {
        }

        /// <summary>
        /// These fields are static readonly rather than const. Their values are therefore read at
        /// run time, and editing one here reaches referencing assemblies without rebuilding them.
        /// The trade-off is that none of them can be used as a switch case label or an attribute
        /// argument.
        /// </summary>
        public readonly static string TitleKey = "LISKTitleKey";
        public readonly static string SymbolKey = "LISKSymbolKey";
        public readonly static string TypeSymbolKey = "LISKTypeSymbolKey";
        public readonly static string MinStepKey = "LISKMinStepKey";
        public readonly static string AccuracyKey  = "LISKAccuracyKey";
        public readonly static string CommissionKey  = "LISKCommissionKey";
        public readonly static string DataLocationKey  = "LISKDataLocationKey";
        public readonly static string MarginRequirementKey  = "LISKMarginRequirementKey";
        public readonly static string CostStepKey  = "LISKCostStepKey";
        public readonly static string LotKey  = "LISKLotKey";
        public readonly static string SlippageKey  = "LISKSlippageKey";
        /// <summary>
        /// The description keys from here on pair with the earlier keys by name. Each value differs
        /// from its partner only by the inserted "Description"; for example, "LISKSymbolKey" pairs
        /// with "LISKSymbolDescriptionKey".
        /// </summary>
        public readonly static string SymbolDescriptionKey  = "LISKSymbolDescriptionKey";
        public readonly static string DataLocationDescriptionKey  = "LISKDataLocationDescriptionKey";
        public readonly static string TypeSymbolDescriptionKey  = "LISKTypeSymbolDescriptionKey";
        public readonly static string MarginRequirementDescriptionKey  = "LISKMarginRequirementDescriptionKey";
        public readonly static string MinStepDescriptionKey  = "LISKMinStepDescriptionKey";
        public readonly static string CostStepDescriptionKey  = "LISKCostStepDescriptionKey";
        public readonly static string AccuracyDescriptionKey  = "LISKAccuracyDescriptionKey";
        public readonly static string LotDescriptionKey  = "LISKLotDescriptionKey";
        public readonly static string CommissionDescriptionKey  = "LISKCommissionDescriptionKey";
        public readonly static string SlippageDescriptionKey  = "LISKSlippageDescriptionKey";
    }
}
