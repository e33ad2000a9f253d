/*
 * Supplies a fixed set of public strings, each the field name prefixed with "ATK". The class holds
 * no instance state; every member is a static readonly field set once when the type is first used.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class AbstractTerminalKey
    {
        /// <summary>
        /// The empty public constructor lets callers create an instance, but the fields are static,
        /// so C# only allows reaching them through the type name, as in
        /// AbstractTerminalKey.PriceKey.
        /// </summary>
        public AbstractTerminalKey(){}
        public static readonly string ErrorQuotesKey = "ATKErrorQuotesKey";
        public static readonly string ErrorPositionsKey = "ATKErrorPositionsKey";
        public static readonly string ErrorMoneyKey = "ATKErrorMoneyKey";
        public static readonly string ErrorOrdersKey = "ATKErrorOrdersKey";

        public static readonly string ErrorDealsKey = "ATKErrorDealsKey";
        public static readonly string CancelSendOrderKey = "ATKCancelSendOrderKey";
        public static readonly string ParameterOrderKey = "ATKParameterOrderKey";

        public static readonly string OperationKey = "ATKOperationKey";
        public static readonly string VolumeKey = "ATKVolumeKey";
        public static readonly string PriceKey = "ATKPriceKey";
        public static readonly string IdKey = "ATKIdKey";
        public static readonly string AccountKey = "ATKAccountKey";

        public static readonly string ErrorCalcPingKey = "ATKErrorCalcPingKey";
        public static readonly string ParameterCancelOrderKey = "ATKParameterCancelOrderKey";


    }
}
