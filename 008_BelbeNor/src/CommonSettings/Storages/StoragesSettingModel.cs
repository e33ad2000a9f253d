/*
 * Holds settings for how much data to keep in storage. These are a data-type and volume pair for
 * all timeframes, an IsIndividualSave flag, and a type and volume pair for each timeframe from one
 * minute up to a month. Alongside them are CountRewriteDayCandle, a tick-saving flag and a CSV
 * path. Every property uses the same compare-then-notify setter. New instances get Candles and
 * 30000 as the all-timeframe pair, and every other value starts at its default. GetObjectData
 * writes all 28 values by name and the serialization constructor reads the same 28 names back, so
 * both lists must change together.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Storages
{
    /// <summary>
    /// With ISerializable in place, a formatter uses only GetObjectData and the (SerializationInfo,
    /// StreamingContext) constructor, so a new property is not persisted until it is added to both.
    /// </summary>
    [Serializable]
    public class StoragesSettingModel : ViewModelBase, ISerializable
    {
        /// <summary>
        /// This field is declared first but is read and written after the month values. Position
        /// does not matter because SerializationInfo looks values up by name. The parameterless
        /// constructor gives it no default, so it starts at 0.
        /// </summary>
        private int _countRewriteDayCandle;

        /// <summary>
        ///     Объем сохраняемых данных по всем таймфреймам.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataTypeAll; //объем сохраняемых данных по всем таймфреймам

        /// <summary>
        ///     Объем данных по всем таймфреймам.
        /// </summary>
        private int _dataSaveVolAll; //объем данных по всем таймфреймам

        /// <summary>
        ///     Индивидуальные настройки
        /// </summary>
        private bool _isIndividualSave;

        /// <summary>
        ///     Объем сохраняемых данных на 1-х минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType1Minute;

        /// <summary>
        ///     Объем данных на 1-х минутках.
        /// </summary>
        private int _dataSaveVol1Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 5-х минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType5Minute;

        /// <summary>
        ///     Объем данных на 5-х минутках.
        /// </summary>
        private int _dataSaveVol5Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 10-х минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType10Minute;

        /// <summary>
        ///     Объем данных на 10-х минутках.
        /// </summary>
        private int _dataSaveVol10Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 15-х минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType15Minute;

        /// <summary>
        ///     Объем данных на 15-х минутках.
        /// </summary>
        private int _dataSaveVol15Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 30-х минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType30Minute;

        /// <summary>
        ///     Объем данных на 30-х минутках.
        /// </summary>
        private int _dataSaveVol30Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 60-х минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType60Minute;

        /// <summary>
        ///     Объем данных на 60-х минутках.
        /// </summary>
        private int _dataSaveVol60Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 120 минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType120Minute;

        /// <summary>
        ///     Объем данных на 120 минутках.
        /// </summary>
        private int _dataSaveVol120Minute;

        /// <summary>
        ///     Объем сохраняемых данных на 240 минутках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataType240Minute;

        /// <summary>
        ///     Объем данных на 240 минутках.
        /// </summary>
        private int _dataSaveVol240Minute;

        /// <summary>
        ///     Объем сохраняемых данных на дневках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataTypeDay;

        /// <summary>
        ///     Объем данных на дневках.
        /// </summary>
        private int _dataSaveVolDay;

        /// <summary>
        ///     Объем сохраняемых данных на недельках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataTypeWeek;

        /// <summary>
        ///     Объем данных на недельках.
        /// </summary>
        private int _dataSaveVolWeek;

        /// <summary>
        ///     Объем сохраняемых данных на месячках.
        /// </summary>
        private EnumVolSaveDataInStorages _saveDataTypeMonth;

        /// <summary>
        ///     Объем данных на месячках/
        /// </summary>
        private int _dataSaveVolMonth;

        /// <summary>
        ///     Сохранять все тики.
        /// </summary>
        private bool _isSaveTicsk;

        /// <summary>
        ///     Путь для сохранения tickdata
        /// </summary>
        private string _pathSaveCsv;

        /// <summary>
        /// Only this constructor supplies defaults; a loaded instance takes every value from the
        /// saved data instead. Otherwise IsIndividualSave starts false, each per-timeframe type
        /// starts at the enum's zero value and each volume at 0, IsSaveTicsk is false and
        /// PathSaveCsv is null.
        /// </summary>
        public StoragesSettingModel()
        {
            // This goes through the setter, so RaisePropertyChanged runs only if Candles differs
            // from the enum's zero value held by the fresh field.
            SaveDataTypeAll = EnumVolSaveDataInStorages.Candles;
            // The field starts at 0, so this assignment always passes the change check and calls
            // RaisePropertyChanged with DataSaveVolAll. For example, a later set to 30000 does
            // nothing, while a set to 5000 stores it and notifies once.
            DataSaveVolAll = 30000;
        }

        /// <summary>
        /// This runs instead of the parameterless constructor when loading, so the Candles and
        /// 30000 defaults are never applied first. Every field begins at its type default and is
        /// then overwritten. Each of the 28 reads throws a SerializationException if its key is
        /// missing, so the data must hold every key.
        /// </summary>
        public StoragesSettingModel(SerializationInfo info, StreamingContext context)
        {
            // GetValue with the enum type returns the saved value as an object of that type, and
            // the cast unboxes it.
            SaveDataTypeAll = (EnumVolSaveDataInStorages) info.GetValue("SaveDataTypeAll",
                typeof(EnumVolSaveDataInStorages));
            // For example, a saved 30000 passes the setter's check against the fresh 0 and is
            // stored with one notification.
            DataSaveVolAll = info.GetInt32("DataSaveVolAll");
            IsIndividualSave = info.GetBoolean("IsIndividualSave");
            // From here each timeframe loads as a pair, type first and then volume, in the same
            // order GetObjectData writes them. The order is only for readability, since lookups
            // are by name.
            SaveDataType1Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType1Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol1Minute = info.GetInt32("DataSaveVol1Minute");
            SaveDataType5Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType5Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol5Minute = info.GetInt32("DataSaveVol5Minute");
            SaveDataType10Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType10Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol10Minute = info.GetInt32("DataSaveVol10Minute");
            SaveDataType15Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType15Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol15Minute = info.GetInt32("DataSaveVol15Minute");
            SaveDataType30Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType30Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol30Minute = info.GetInt32("DataSaveVol30Minute");
            // Each key embeds the minute count, as in SaveDataType60Minute, and a key string that
            // differs by even one character from the written one throws on load.
            SaveDataType60Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType60Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol60Minute = info.GetInt32("DataSaveVol60Minute");
            SaveDataType120Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType120Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol120Minute = info.GetInt32("DataSaveVol120Minute");
            SaveDataType240Minute = (EnumVolSaveDataInStorages) info.GetValue("SaveDataType240Minute",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVol240Minute = info.GetInt32("DataSaveVol240Minute");
            // The day, week and month pairs follow the minute pairs and use the same type and
            // volume layout.
            SaveDataTypeDay = (EnumVolSaveDataInStorages) info.GetValue("SaveDataTypeDay",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVolDay = info.GetInt32("DataSaveVolDay");
            SaveDataTypeWeek = (EnumVolSaveDataInStorages) info.GetValue("SaveDataTypeWeek",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVolWeek = info.GetInt32("DataSaveVolWeek");
            SaveDataTypeMonth = (EnumVolSaveDataInStorages) info.GetValue("SaveDataTypeMonth",
                typeof(EnumVolSaveDataInStorages));
            DataSaveVolMonth = info.GetInt32("DataSaveVolMonth");
            // This is an int with no range check, so any saved value, zero or negative included,
            // is taken as is.
            CountRewriteDayCandle = info.GetInt32("CountRewriteDayCandle");
            IsSaveTicsk = info.GetBoolean("IsSaveTicsk");
            // The path is not checked for existence here.
            PathSaveCsv = info.GetString("PathSaveCsv");
        }

        /// <summary>
        ///     Объем сохраняемых данных по всем таймфреймам.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataTypeAll
        {
            get => _saveDataTypeAll;
            // This is the setter shape every property here uses: compare with the field, and only
            // on a difference store the value and notify. Enum comparison is by underlying value.
            set
            {
                if (_saveDataTypeAll != value)
                {
                    _saveDataTypeAll = value;
                    // The literal passed must equal the property name, or listeners that filter by
                    // name would miss it.
                    RaisePropertyChanged("SaveDataTypeAll");
                }
            }
        }

        /// <summary>
        ///     Объем данных по всем таймфреймам.
        /// </summary>
        public int DataSaveVolAll
        {
            get => _dataSaveVolAll;
            set
            {
                // Volumes are plain ints without limits, so 0 and negative numbers are accepted.
                if (_dataSaveVolAll != value)
                {
                    _dataSaveVolAll = value;
                    RaisePropertyChanged("DataSaveVolAll");
                }
            }
        }

        /// <summary>
        ///     Индивидуальные настройки
        /// </summary>
        public bool IsIndividualSave
        {
            // This flag is stored and saved independently of the all-timeframe and per-timeframe
            // values, and no code in this class switches between them based on it.
            get => _isIndividualSave;
            set
            {
                if (_isIndividualSave != value)
                {
                    _isIndividualSave = value;
                    RaisePropertyChanged("IsIndividualSave");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 1-х минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType1Minute
        {
            // This is the first of the per-timeframe type properties. Each timeframe (1, 5, 10,
            // 15, 30, 60, 120 and 240 minutes, day, week and month) has one type property and one
            // volume property built the same way.
            get => _saveDataType1Minute;
            set
            {
                if (_saveDataType1Minute != value)
                {
                    _saveDataType1Minute = value;
                    RaisePropertyChanged("SaveDataType1Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 1-х минутках.
        /// </summary>
        public int DataSaveVol1Minute
        {
            // This is paired with SaveDataType1Minute, but the two are independent fields, so
            // setting one never changes the other.
            get => _dataSaveVol1Minute;
            set
            {
                if (_dataSaveVol1Minute != value)
                {
                    _dataSaveVol1Minute = value;
                    RaisePropertyChanged("DataSaveVol1Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 5-х минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType5Minute
        {
            get => _saveDataType5Minute;
            set
            {
                if (_saveDataType5Minute != value)
                {
                    _saveDataType5Minute = value;
                    RaisePropertyChanged("SaveDataType5Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 5-х минутках.
        /// </summary>
        public int DataSaveVol5Minute
        {
            get => _dataSaveVol5Minute;
            set
            {
                if (_dataSaveVol5Minute != value)
                {
                    _dataSaveVol5Minute = value;
                    RaisePropertyChanged("DataSaveVol5Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 10-х минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType10Minute
        {
            get => _saveDataType10Minute;
            set
            {
                if (_saveDataType10Minute != value)
                {
                    _saveDataType10Minute = value;
                    RaisePropertyChanged("SaveDataType10Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 10-х минутках.
        /// </summary>
        public int DataSaveVol10Minute
        {
            get => _dataSaveVol10Minute;
            set
            {
                if (_dataSaveVol10Minute != value)
                {
                    _dataSaveVol10Minute = value;
                    RaisePropertyChanged("DataSaveVol10Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 15-х минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType15Minute
        {
            get => _saveDataType15Minute;
            set
            {
                if (_saveDataType15Minute != value)
                {
                    _saveDataType15Minute = value;
                    RaisePropertyChanged("SaveDataType15Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 15-х минутках.
        /// </summary>
        public int DataSaveVol15Minute
        {
            get => _dataSaveVol15Minute;
            set
            {
                if (_dataSaveVol15Minute != value)
                {
                    _dataSaveVol15Minute = value;
                    RaisePropertyChanged("DataSaveVol15Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 30-х минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType30Minute
        {
            get => _saveDataType30Minute;
            set
            {
                if (_saveDataType30Minute != value)
                {
                    _saveDataType30Minute = value;
                    RaisePropertyChanged("SaveDataType30Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 30-х минутках.
        /// </summary>
        public int DataSaveVol30Minute
        {
            get => _dataSaveVol30Minute;
            set
            {
                if (_dataSaveVol30Minute != value)
                {
                    _dataSaveVol30Minute = value;
                    RaisePropertyChanged("DataSaveVol30Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 60-х минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType60Minute
        {
            get => _saveDataType60Minute;
            set
            {
                if (_saveDataType60Minute != value)
                {
                    _saveDataType60Minute = value;
                    RaisePropertyChanged("SaveDataType60Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 60-х минутках.
        /// </summary>
        public int DataSaveVol60Minute
        {
            get => _dataSaveVol60Minute;
            set
            {
                if (_dataSaveVol60Minute != value)
                {
                    _dataSaveVol60Minute = value;
                    RaisePropertyChanged("DataSaveVol60Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 120 минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType120Minute
        {
            get => _saveDataType120Minute;
            set
            {
                if (_saveDataType120Minute != value)
                {
                    _saveDataType120Minute = value;
                    RaisePropertyChanged("SaveDataType120Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 120 минутках.
        /// </summary>
        public int DataSaveVol120Minute
        {
            get => _dataSaveVol120Minute;
            set
            {
                if (_dataSaveVol120Minute != value)
                {
                    _dataSaveVol120Minute = value;
                    RaisePropertyChanged("DataSaveVol120Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на 240 минутках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataType240Minute
        {
            get => _saveDataType240Minute;
            set
            {
                if (_saveDataType240Minute != value)
                {
                    _saveDataType240Minute = value;
                    RaisePropertyChanged("SaveDataType240Minute");
                }
            }
        }

        /// <summary>
        ///     Объем данных на 240 минутках.
        /// </summary>
        public int DataSaveVol240Minute
        {
            get => _dataSaveVol240Minute;
            set
            {
                if (_dataSaveVol240Minute != value)
                {
                    _dataSaveVol240Minute = value;
                    RaisePropertyChanged("DataSaveVol240Minute");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на дневках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataTypeDay
        {
            // The day, week and month types use the same enum as the minute timeframes.
            get => _saveDataTypeDay;
            set
            {
                if (_saveDataTypeDay != value)
                {
                    _saveDataTypeDay = value;
                    RaisePropertyChanged("SaveDataTypeDay");
                }
            }
        }

        /// <summary>
        ///     Объем данных на дневках.
        /// </summary>
        public int DataSaveVolDay
        {
            // The day volume is separate from CountRewriteDayCandle, so setting one leaves the
            // other unchanged.
            get => _dataSaveVolDay;
            set
            {
                if (_dataSaveVolDay != value)
                {
                    _dataSaveVolDay = value;
                    RaisePropertyChanged("DataSaveVolDay");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на недельках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataTypeWeek
        {
            get => _saveDataTypeWeek;
            set
            {
                if (_saveDataTypeWeek != value)
                {
                    _saveDataTypeWeek = value;
                    RaisePropertyChanged("SaveDataTypeWeek");
                }
            }
        }

        /// <summary>
        ///     Объем данных на недельках.
        /// </summary>
        public int DataSaveVolWeek
        {
            get => _dataSaveVolWeek;
            set
            {
                if (_dataSaveVolWeek != value)
                {
                    _dataSaveVolWeek = value;
                    RaisePropertyChanged("DataSaveVolWeek");
                }
            }
        }

        /// <summary>
        ///     Объем сохраняемых данных на месячках.
        /// </summary>
        public EnumVolSaveDataInStorages SaveDataTypeMonth
        {
            get => _saveDataTypeMonth;
            set
            {
                if (_saveDataTypeMonth != value)
                {
                    _saveDataTypeMonth = value;
                    RaisePropertyChanged("SaveDataTypeMonth");
                }
            }
        }

        /// <summary>
        ///     Объем данных на месячках.
        /// </summary>
        public int DataSaveVolMonth
        {
            // This is the last of the per-timeframe values and, like the others, starts at 0 on a
            // new instance.
            get => _dataSaveVolMonth;
            set
            {
                if (_dataSaveVolMonth != value)
                {
                    _dataSaveVolMonth = value;
                    RaisePropertyChanged("DataSaveVolMonth");
                }
            }
        }

        /// <summary>
        ///     Сохранять все тики.
        /// </summary>
        public bool IsSaveTicsk
        {
            // The property and its key both keep the spelling IsSaveTicsk, so renaming the
            // property without keeping the key string would stop saved data from loading.
            get => _isSaveTicsk;
            set
            {
                if (_isSaveTicsk != value)
                {
                    _isSaveTicsk = value;
                    RaisePropertyChanged("IsSaveTicsk");
                }
            }
        }

        /// <summary>
        ///     Путь для сохранения tickdata
        /// </summary>
        public string PathSaveCsv
        {
            // This is a plain string with no validation, null on a new instance until it is set or
            // loaded.
            get => _pathSaveCsv;
            set
            {
                if (_pathSaveCsv != value)
                {
                    _pathSaveCsv = value;
                    RaisePropertyChanged("PathSaveCsv");
                }
            }
        }

        /// <summary>
        /// This is a plain int, 0 for new instances, saved under CountRewriteDayCandle.
        /// </summary>
        public int CountRewriteDayCandle
        {
            get => _countRewriteDayCandle;
            set
            {
                // A notification fires only on a real change: setting 3 over 3 is silent, while 3
                // to 5 notifies once.
                if (_countRewriteDayCandle != value)
                {
                    _countRewriteDayCandle = value;
                    RaisePropertyChanged("CountRewriteDayCandle");
                }
            }
        }

        /// <summary>
        /// All 28 values are written through the getters, which create or adjust nothing, so the
        /// saved data matches the current fields exactly. The key set must equal the constructor's
        /// reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This is written first, but the write order need not match the constructor's reads,
            // which look values up by name.
            info.AddValue("SaveDataTypeAll", SaveDataTypeAll);
            info.AddValue("DataSaveVolAll", DataSaveVolAll);
            info.AddValue("IsIndividualSave", IsIndividualSave);
            // Per-timeframe pairs are written even when IsIndividualSave is false, so switching
            // the flag later keeps the earlier per-timeframe values.
            info.AddValue("SaveDataType1Minute", SaveDataType1Minute);
            info.AddValue("DataSaveVol1Minute", DataSaveVol1Minute);
            info.AddValue("SaveDataType5Minute", SaveDataType5Minute);
            info.AddValue("DataSaveVol5Minute", DataSaveVol5Minute);
            info.AddValue("SaveDataType10Minute", SaveDataType10Minute);
            info.AddValue("DataSaveVol10Minute", DataSaveVol10Minute);
            info.AddValue("SaveDataType15Minute", SaveDataType15Minute);
            info.AddValue("DataSaveVol15Minute", DataSaveVol15Minute);
            info.AddValue("SaveDataType30Minute", SaveDataType30Minute);
            info.AddValue("DataSaveVol30Minute", DataSaveVol30Minute);
            info.AddValue("SaveDataType60Minute", SaveDataType60Minute);
            info.AddValue("DataSaveVol60Minute", DataSaveVol60Minute);
            info.AddValue("SaveDataType120Minute", SaveDataType120Minute);
            info.AddValue("DataSaveVol120Minute", DataSaveVol120Minute);
            info.AddValue("SaveDataType240Minute", SaveDataType240Minute);
            info.AddValue("DataSaveVol240Minute", DataSaveVol240Minute);
            info.AddValue("SaveDataTypeDay", SaveDataTypeDay);
            info.AddValue("DataSaveVolDay", DataSaveVolDay);
            info.AddValue("SaveDataTypeWeek", SaveDataTypeWeek);
            info.AddValue("DataSaveVolWeek", DataSaveVolWeek);
            info.AddValue("SaveDataTypeMonth", SaveDataTypeMonth);
            info.AddValue("DataSaveVolMonth", DataSaveVolMonth);
            // This is saved after the month pair, mirroring the constructor's read.
            info.AddValue("CountRewriteDayCandle", CountRewriteDayCandle);
            info.AddValue("IsSaveTicsk", IsSaveTicsk);
            // A null path is written as null under PathSaveCsv.
            info.AddValue("PathSaveCsv", PathSaveCsv);
        }
    }
}
