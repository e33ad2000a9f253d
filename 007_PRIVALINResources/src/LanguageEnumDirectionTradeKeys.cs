/*
 * Holds two strings prefixed with "LEDTK", LongKey and ShortKey, and no instance state.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumDirectionTradeKeys
    {
        public LanguageEnumDirectionTradeKeys(){}
        public static readonly string LongKey = "LEDTKLongKey";
        public static readonly string ShortKey = "LEDTKShortKey";
    }
}
