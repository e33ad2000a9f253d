/*
 * Defines string keys in public static readonly fields, each the prefix LDST plus its field name.
 * The names cover instrument and time frame fields, load and scenario tabs, table column names,
 * and price and volume columns. Fields that share a name with the data source keys still hold
 * different strings. DateKey here is LDSTDateKey, while the data source class has LDSKDateKey.
 */
namespace PRIVALIN.Resources {

    public class LanguageDataStorageTabKeys {
        public LanguageDataStorageTabKeys() { }

        /// <summary>
        /// CodeClassKey here is LDSTCodeClassKey, a different string from LBTTKCodeClassKey in the
        /// back test keys.
        /// </summary>
        public static readonly string CodeClassKey = "LDSTCodeClassKey";
        public static readonly string RemovedInstrumentsKey = "LDSTRemovedInstrumentsKey";
        public static readonly string LoadTabKey = "LDSTLoadTabKey";
        public static readonly string InstrumentKey = "LDSTInstrumentKey";
        public static readonly string NewInstrumentKey = "LDSTNewInstrumentKey";
        public static readonly string NameKey = "LDSTNameKey";
        public static readonly string TimeFrameKey = "LDSTTimeFrameKey";
        public static readonly string TypeTimeFrameKey = "LDSTTypeTimeFrameKey";
        public static readonly string QuantityKey = "LDSTQuantityKey";
        public static readonly string LoadButtonKey = "LDSTLoadButtonKey";
        public static readonly string ScenarioTabKey = "LDSTScenarioTabKey";
        public static readonly string NameScenarioKey = "LDSTNameScenarioKey";
        public static readonly string NameInstrumentKey = "LDSTNameInstrumentKey";
        /// <summary>
        /// Source, file and name keys have both a plain form and a Table form, such as
        /// LDSTSourceKey and LDSTSourceTableKey. Each pair gives two distinct values.
        /// </summary>
        public static readonly string SourceKey = "LDSTSourceKey";
        public static readonly string FileKey = "LDSTFileKey";
        public static readonly string NameTableKey = "LDSTNameTableKey";
        public static readonly string InstrumentTableKey = "LDSTInstrumentTableKey";
        public static readonly string SourceTableKey = "LDSTSourceTableKey";
        public static readonly string FileTableKey = "LDSTFileTableKey";
        public static readonly string ResultTableKey = "LDSTResultTableKey";
        /// <summary>
        /// Column keys for date, time and prices. VolumeBuyKey and VolumeSellKey are separate
        /// strings from VolumeKey.
        /// </summary>
        public static readonly string DateKey = "LDSTDateKey";
        public static readonly string TimeKey = "LDSTTimeKey";
        public static readonly string OpenKey = "LDSTOpenKey";
        public static readonly string HighKey = "LDSTHighKey";
        public static readonly string LowKey = "LDSTLowKey";
        public static readonly string CloseKey = "LDSTCloseKey";
        public static readonly string VolumeKey = "LDSTVolumeKey";
        public static readonly string VolumeBuyKey = "LDSTVolumeBuyKey";
        public static readonly string VolumeSellKey = "LDSTVolumeSellKey";
        public static readonly string OpenInterestKey = "LDSTOpenInterestKey";
    }
}
