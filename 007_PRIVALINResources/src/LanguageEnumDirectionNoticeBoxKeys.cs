/*
 * Holds two strings prefixed with "LEDNBK"; OpenKey here is "LEDNBKOpenKey", distinct from OpenKey
 * in LanguageEnumFileFieldKeys.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumDirectionNoticeBoxKeys
    {
        public LanguageEnumDirectionNoticeBoxKeys(){}
        public static readonly string OpenKey = "LEDNBKOpenKey";
        public static readonly string CloseKey = "LEDNBKCloseKey";
    }
}
