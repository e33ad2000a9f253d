/*
 * Static class exposing the single unprefixed string "MenuConnection", equal in value to
 * LanguageAddOrderWinKeys.Connection.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageDomKeys
    {
        public static readonly string Connection = "MenuConnection";
    }
}
