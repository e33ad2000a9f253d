/*
 * Static class whose only field is the unprefixed "MenuConnection", equal to
 * LanguageDomKeys.Connection.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageMessageWinKeys
    {
        public static readonly string Connection = "MenuConnection";
    }
}
