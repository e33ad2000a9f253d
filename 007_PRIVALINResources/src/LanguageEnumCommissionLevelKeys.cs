/*
 * Holds two static readonly strings prefixed with "LECLK", with an empty constructor and no
 * instance state.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumCommissionLevelKeys
    {
        public LanguageEnumCommissionLevelKeys(){}
        public static readonly string AllMarketsKey = "LECLKAllMarketsKey";
        public static readonly string AllInstrumentsKey = "LECLKAllInstrumentsKey";
    }
}
