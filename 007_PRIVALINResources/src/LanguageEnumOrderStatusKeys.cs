/*
 * Holds six static readonly strings prefixed with "LEOSK", one per order status name from
 * UnknownKey to RejectedKey, with an empty constructor and no instance state.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumOrderStatusKeys
    {
        public LanguageEnumOrderStatusKeys(){}

        public static readonly string UnknownKey = "LEOSKUnknownKey";
        public static readonly string ActiveKey = "LEOSKActiveKey";
        public static readonly string PerformedKey = "LEOSKPerformedKey";
        public static readonly string CancelKey = "LEOSKCancelKey";
        public static readonly string AddToTsKey = "LEOSKAddToTsKey";
        public static readonly string RejectedKey = "LEOSKRejectedKey";
    }
}
