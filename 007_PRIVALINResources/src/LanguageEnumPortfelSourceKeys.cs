/*
 * Holds four strings prefixed with "LEPSK"; EnterBalanceKey and BalanceKey differ from the
 * same-named fields of the balance and position table classes by this prefix.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumPortfelSourceKeys
    {
        public LanguageEnumPortfelSourceKeys(){}
        public static readonly string FixMoneyKey = "LEPSKFixMoneyKey";
        public static readonly string EnterBalanceKey = "LEPSKEnterBalanceKey";
        public static readonly string BalanceKey = "LEPSKBalanceKey";

        public static readonly string FromPortfelKey = "LEPSKFromPortfelKey";
    }
}
