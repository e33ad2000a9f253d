/*
 * Holds static readonly strings prefixed with "LEFFK" whose names match data fields such as date,
 * open, high, low, close, volume and open interest. The class keeps no instance state and its
 * constructor is empty.
 */
using System.Windows;

namespace PRIVALIN.Resources
{
    public class LanguageEnumFileFieldKeys
    {
        public LanguageEnumFileFieldKeys(){}


        public static readonly string DateOrDateWithTimeKey = "LEFFKDateOrDateWithTimeKey";
        public static readonly string OpenKey = "LEFFKOpenKey";
        public static readonly string HighKey = "LEFFKHighKey";
        public static readonly string LowKey = "LEFFKLowKey";
        /// <summary>
        /// CloseKey here is "LEFFKCloseKey", separate from the CloseKey of
        /// LanguageEnumDirectionNoticeBoxKeys.
        /// </summary>
        public static readonly string CloseKey = "LEFFKCloseKey";
        public static readonly string TimeKey = "LEFFKTimeKey";
        public static readonly string VolumeKey = "LEFFKVolumeKey";
        public static readonly string OpenInterestKey = "LEFFKOpenInterestKey";
        public static readonly string SymbolKey = "LEFFKSymbolKey";
        public static readonly string OperationKey = "LEFFKOperationKey";
        public static readonly string CustomFieldKey = "LEFFKCustomFieldKey";

    }
}
