/*
 * Defines string keys in public static readonly fields, each the prefix LDSK plus its field name,
 * so OpenFileKey holds LDSKOpenFileKey. The names cover source paths and file formats, price and
 * volume columns, list actions, converting and merging, and instrument and update-schedule fields.
 * Several names come in numbered pairs, such as Name2Key next to NameKey. Each number gives a
 * separate string, so the two never collide. The values are fixed at type initialization and read
 * through the type name.
 */
namespace PRIVALIN.Resources {

    /// <summary>
    /// There is no instance state. Every key is static, and an instance from the public constructor
    /// carries nothing.
    /// </summary>
    public class LanguageDataSourceKeys {
        public LanguageDataSourceKeys() { }

        /// <summary>
        /// Each value is LDSK plus the name; here that gives LDSKPathToSourceKey. LDSK differs from
        /// the LDST prefix of the data storage keys only in its fourth letter, which is still
        /// enough to keep every pair apart: LDSKNameKey is not LDSTNameKey.
        /// </summary>
        public static readonly string PathToSourceKey = "LDSKPathToSourceKey";
        public static readonly string NameSourceKey = "LDSKNameSourceKey";
        public static readonly string TypeFilesKey = "LDSKTypeFilesKey";
        public static readonly string ExtensionFileKey = "LDSKExtensionFileKey";
        public static readonly string DirectoryKey = "LDSKDirectoryKey";
        /// <summary>
        /// NotEmptyNameSourceKey is a separate key from NameSourceKey, LDSKNotEmptyNameSourceKey
        /// versus LDSKNameSourceKey.
        /// </summary>
        public static readonly string NotEmptyNameSourceKey = "LDSKNotEmptyNameSourceKey";
        public static readonly string FieldFileKey = "LDSKFieldFileKey";
        public static readonly string AddKey = "LDSKAddKey";
        public static readonly string DeleteKey = "LDSKDeleteKey";
        public static readonly string UpKey = "LDSKUpKey";
        public static readonly string DownKey = "LDSKDownKey";
        public static readonly string SettingFormatKey = "LDSKSettingFormatKey";
        /// <summary>
        /// TimeframeKey holds LDSKTimeframeKey, and TimeFrameKey further down holds
        /// LDSKTimeFrameKey. The two differ only in the case of one letter, so they are different
        /// under ordinal comparison. A dictionary built with a case-ignoring comparer would treat
        /// them as one key, and a second Add would throw ArgumentException.
        /// </summary>
        public static readonly string TimeframeKey = "LDSKTimeframeKey";
        public static readonly string FormatDateKey = "LDSKFormatDateKey";
        public static readonly string FormatTimeKey = "LDSKFormatTimeKey";
        public static readonly string SeparatorFieldKey = "LDSKSeparatorFieldKey";
        /// <summary>
        /// SkipFirstKey and SkipLastKey are separate strings for the two ends: LDSKSkipFirstKey and
        /// LDSKSkipLastKey.
        /// </summary>
        public static readonly string SkipFirstKey = "LDSKSkipFirstKey";
        public static readonly string SkipLastKey = "LDSKSkipLastKey";
        public static readonly string ApplyKey = "LDSKApplyKey";
        /// <summary>
        /// Column keys for date, time, open, high, low, close and volume. OpenInterestKey appears
        /// further down, after NotExistFileKey, and holds LDSKOpenInterestKey.
        /// </summary>
        public static readonly string DateKey = "LDSKDateKey";
        public static readonly string TimeKey = "LDSKTimeKey";
        public static readonly string OpenKey = "LDSKOpenKey";
        public static readonly string HighKey = "LDSKHighKey";
        public static readonly string LowKey = "LDSKLowKey";
        public static readonly string CloseKey = "LDSKCloseKey";
        public static readonly string VolumeKey = "LDSKVolumeKey";
        public static readonly string OpenFileKey = "LDSKOpenFileKey";
        public static readonly string NameTableKey = "LDSKNameTableKey";
        public static readonly string TypeSourceKey = "LDSKTypeSourceKey";
        public static readonly string TimeframeTableKey = "LDSKTimeframeTableKey";
        public static readonly string QuantityKey = "LDSKQuantityKey";
        public static readonly string TypeDataKey = "LDSKTypeDataKey";
        public static readonly string NameKey = "LDSKNameKey";
        public static readonly string DataProviderKey = "LDSKDataProviderKey";
        public static readonly string AvailableInstrumentsKey = "LDSKAvailableInstrumentsKey";
        public static readonly string TradeInstrumentsKey = "LDSKTradeInstrumentsKey";
        /// <summary>
        /// This field differs from TimeframeKey only in the case of the F. The example at
        /// TimeframeKey applies here too.
        /// </summary>
        public static readonly string TimeFrameKey = "LDSKTimeFrameKey";
        public static readonly string DateStartKey = "LDSKDateStartKey";
        public static readonly string DateEndKey = "LDSKDateEndKey";
        public static readonly string StockMarketKey = "LDSKStockMarketKey";
        public static readonly string ProgressKey = "LDSKProgressKey";
        public static readonly string ReadyKey = "LDSKReadyKey";
        public static readonly string CancelKey = "LDSKCancelKey";
        public static readonly string LoadKey = "LDSKLoadKey";
        public static readonly string BackKey = "LDSKBackKey";
        public static readonly string NextKey = "LDSKNextKey";
        public static readonly string DirectoryNotFilesKey = "LDSKDirectoryNotFilesKey";
        public static readonly string SettingDataSourceKey = "LDSKSettingDataSourceKey";
        /// <summary>
        /// Here the 2 comes after Key in both name and value, LDSKSettingDataSourceKey2, unlike
        /// most numbered fields in this class, which put it before Key. A key built as
        /// LDSKSettingDataSource2Key would not equal it.
        /// </summary>
        public static readonly string SettingDataSourceKey2 = "LDSKSettingDataSourceKey2";
        public static readonly string NameDataSourceKey = "LDSKNameDataSourceKey";
        public static readonly string ErrorOpenFileKey = "LDSKErrorOpenFileKey";
        public static readonly string SourceKey = "LDSKSourceKey";
        /// <summary>
        /// Add2Key is a separate string from AddKey, LDSKAdd2Key versus LDSKAddKey. The same
        /// applies to the other numbered fields: each has a value distinct from its plain-named
        /// partner.
        /// </summary>
        public static readonly string Add2Key = "LDSKAdd2Key";
        public static readonly string EditKey = "LDSKEditKey";
        public static readonly string CopyKey = "LDSKCopyKey";
        public static readonly string RemoveKey = "LDSKRemoveKey";
        public static readonly string UpdateDataKey = "LDSKUpdateDataKey";
        public static readonly string OpenFolderKey = "LDSKOpenFolderKey";
        public static readonly string ConvertKey = "LDSKConvertKey";
        public static readonly string MergeKey = "LDSKMergeKey";
        /// <summary>
        /// ReallyRemoveKey is a separate string from RemoveKey, so each has its own value.
        /// </summary>
        public static readonly string ReallyRemoveKey = "LDSKReallyRemoveKey";
        public static readonly string SaveChangesKey = "LDSKSaveChangesKey";
        /// <summary>
        /// QuantityFieldsKey and QuantityFields2Key, and ErrorFormatKey and ErrorFormat2Key, come
        /// in pairs of distinct values, such as LDSKQuantityFieldsKey and LDSKQuantityFields2Key.
        /// </summary>
        public static readonly string QuantityFieldsKey = "LDSKQuantityFieldsKey";
        public static readonly string ErrorFormatKey = "LDSKErrorFormatKey";
        public static readonly string DirectoryNotExistKey = "LDSKDirectoryNotExistKey";
        public static readonly string NoAccessKey = "LDSKNoAccessKey";
        public static readonly string QuantityFields2Key = "LDSKQuantityFields2Key";
        public static readonly string ErrorFormat2Key = "LDSKErrorFormat2Key";
        public static readonly string NotExistFileKey = "LDSKNotExistFileKey";
        public static readonly string OpenInterestKey = "LDSKOpenInterestKey";
        public static readonly string BuyKey = "LDSKBuyKey";
        public static readonly string ConvertToKey = "LDSKConvertToKey";
        /// <summary>
        /// TimeFrame2Key holds LDSKTimeFrame2Key, distinct from both LDSKTimeFrameKey and
        /// LDSKTimeframeKey.
        /// </summary>
        public static readonly string TimeFrame2Key = "LDSKTimeFrame2Key";
        public static readonly string ListFilesKey = "LDSKListFilesKey";
        public static readonly string Name2Key = "LDSKName2Key";
        public static readonly string Progress2Key = "LDSKProgress2Key";
        public static readonly string SaveInDirectoryKey = "LDSKSaveInDirectoryKey";
        /// <summary>
        /// MergeKey, Merge2Key and Merge3Key are three separate strings: LDSKMergeKey,
        /// LDSKMerge2Key and LDSKMerge3Key.
        /// </summary>
        public static readonly string Merge2Key = "LDSKMerge2Key";
        public static readonly string InstrumentKey = "LDSKInstrumentKey";
        public static readonly string LoadDataKey = "LDSKLoadDataKey";
        public static readonly string CancelLoadKey = "LDSKCancelLoadKey";
        /// <summary>
        /// LoadDataKey, LoadDataAllSymbolsKey and LoadDataPaidKey each have their own value under
        /// the LDSK rule.
        /// </summary>
        public static readonly string LoadDataAllSymbolsKey = "LDSKLoadDataAllSymbolsKey";
        public static readonly string LoadDataPaidKey = "LDSKLoadDataPaidKey";
        public static readonly string DataProvidersKey = "LDSKDataProvidersKey";
        public static readonly string SettingDataProvidersKey = "LDSKSettingDataProvidersKey";
        public static readonly string UpdateOrReceiveSymbolsKey = "LDSKUpdateOrReceiveSymbolsKey";
        /// <summary>
        /// Instrument detail keys: ticker code, type, currency and expiry date.
        /// </summary>
        public static readonly string CodeTickerKey = "LDSKCodeTickerKey";
        public static readonly string TypeKey = "LDSKTypeKey";
        public static readonly string CurrencyKey = "LDSKCurrencyKey";
        public static readonly string DateExpireKey = "LDSKDateExpireKey";
        /// <summary>
        /// Keys for the update schedule: period, frequency, update date, day, update time and start
        /// time. Each is LDSK plus the name, such as LDSKTimeStartUpdateDataKey.
        /// </summary>
        public static readonly string UpdatePeriodKey = "LDSKUpdatePeriodKey";
        public static readonly string FrequencyLoadDataKey = "LDSKFrequencyLoadDataKey";
        public static readonly string DateUpdateKey = "LDSKDateUpdateKey";
        public static readonly string DayUpdateDataKey = "LDSKDayUpdateDataKey";
        public static readonly string TimeUpdateKey = "LDSKTimeUpdateKey";
        public static readonly string TimeStartUpdateDataKey = "LDSKTimeStartUpdateDataKey";
        public static readonly string DownloadHistoricalDataKey = "LDSKDownloadHistoricalDataKey";
        public static readonly string ConvertTimeframeKey = "LDSKConvertTimeframeKey";
        /// <summary>
        /// The last key, LDSKMerge3Key. A new key should keep the LDSK prefix so that it stays
        /// apart from every other key class.
        /// </summary>
        public static readonly string Merge3Key = "LDSKMerge3Key";
    }
}
