/*
 * Static class holding only the unprefixed "MenuConnection" string, the same value as
 * LanguageDomKeys.Connection.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public static class LanguageStrategiesKeys
    {
        public static readonly string Connection = "MenuConnection";
    }
}
