/*
 * Static class exposing one unprefixed string, "MenuConnection", the same value as
 * LanguageDomKeys.Connection.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageAddOrderWinKeys
    {
        public static readonly string Connection = "MenuConnection";
    }
}
