/*
 * Defines string keys with the prefix "LSK" as public static readonly fields, each value being the
 * prefix plus the field name. The class has no methods or instance state, so the fields are read
 * through the type name. Numbered fields such as UploadHistory2Key and Name2Key hold their own
 * strings, separate from their unnumbered namesakes.
 */
namespace PRIVALIN.Resources
{
    public class LanguageStoragesKey
    {
        public LanguageStoragesKey()
        {
        }

        public readonly static string DateKey = "LSKDateKey";
        public readonly static string TimeKey = "LSKTimeKey";
        public readonly static string VolumeKey    = "LSKVolumeKey";
        /// <summary>
        /// VolumeKey, VolumeBuyKey and VolumeSellKey hold three distinct values.
        /// </summary>
        public readonly static string VolumeBuyKey = "LSKVolumeBuyKey";
        public readonly static string VolumeSellKey = "LSKVolumeSellKey";
        public readonly static string OpenInterestKey = "LSKOpenInterestKey";
        public readonly static string SymbolKey    = "LSKSymbolKey";
        /// <summary>
        /// UploadHistoryKey holds "LSKUploadHistoryKey" and UploadHistory2Key holds
        /// "LSKUploadHistory2Key"; the two never resolve to the same value.
        /// </summary>
        public readonly static string UploadHistoryKey = "LSKUploadHistoryKey";
        public readonly static string RemoveSymbolKey = "LSKRemoveSymbolKey";
        public readonly static string SettingStorageKey = "LSKSettingStorageKey";
        public readonly static string RemoveAllDataKey = "LSKRemoveAllDataKey";
        public readonly static string UploadHistory2Key = "LSKUploadHistory2Key";
        public readonly static string NameKey = "LSKNameKey";
        public readonly static string TimeframeKey    = "LSKTimeframeKey";
        public readonly static string QuantityKey    = "LSKQuantityKey";
        public readonly static string ReallyDownloadKey = "LSKReallyDownloadKey";
        public readonly static string ErrorFormatDataKey    = "LSKErrorFormatDataKey";
        public readonly static string CurrentDirectoryKey   = "LSKCurrentDirectoryKey";
        /// <summary>
        /// NeedChooseSymbolKey and NeedChooseFileKey are separate values. The extra space before
        /// NeedChooseFileKey in the declaration does not affect its value.
        /// </summary>
        public readonly static string NeedChooseSymbolKey    = "LSKNeedChooseSymbolKey";
        public readonly static string  NeedChooseFileKey = "LSKNeedChooseFileKey";
        public readonly static string CurrentTimeframeNotUploadKey = "LSKCurrentTimeframeNotUploadKey";
        /// <summary>
        /// Name2Key holds "LSKName2Key", a different string from NameKey's "LSKNameKey".
        /// </summary>
        public readonly static string Name2Key  = "LSKName2Key";
    }
}
