/*
 * Holds five static readonly strings prefixed with "LEDPK", covering opening and closing of long
 * and short positions plus KillKey. The class has an empty constructor and no instance state.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumDirectionPositionKeys
    {
        public LanguageEnumDirectionPositionKeys(){}
        public static readonly string OpenLongKey = "LEDPKOpenLongKey";
        public static readonly string CloseLongKey = "LEDPKCloseLongKey";
        public static readonly string OpenShortKey = "LEDPKOpenShortKey";
        public static readonly string CloseShortKey = "LEDPKCloseShortKey";
        public static readonly string KillKey = "LEDPKKillKey";
    }
}
