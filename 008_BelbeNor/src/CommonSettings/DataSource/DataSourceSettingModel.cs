/*
 * Holds the settings for writing a data file as a bindable model that saves itself through
 * ISerializable: target path, field list, date and time formats, field separator, file extension,
 * and refresh interval, day and time. Each setter stores its value and raises PropertyChanged only
 * when the new value differs from the current one. The default constructor supplies a text-file
 * layout. The deserialization constructor and GetObjectData read and write the same nine named
 * entries, matched by key rather than by position.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.DataSource
{
    /// <summary>
    /// настройки источников данных
    /// </summary>
    [Serializable]
    public class DataSourceSettingModel : ViewModelBase, ISerializable
    {
        /// <summary>
        /// путь файла
        /// </summary>
        private string _pathSave;
        /// <summary>
        /// формат поля
        /// </summary>
        private string _formatField;
        /// <summary>
        /// формат даты
        /// </summary>
        private string _formatDate;
        /// <summary>
        /// формат времени
        /// </summary>
        private string _formatTime;
        /// <summary>
        /// разделитель
        /// </summary>
        private EnumSeparator _fieldSeparator;
        /// <summary>
        /// тип файла
        /// </summary>
        private string _typeFile;
        /// <summary>
        /// интервал обновления данных
        /// </summary>
        private string _intervalRefresh;
        /// <summary>
        /// с какого дня обновлять данные
        /// </summary>
        private string _dayRefresh;
        /// <summary>
        /// с какого времени обновлять
        /// </summary>
        private DateTime _timeRefresh;

        /// <summary>
        /// путь файла
        /// </summary>
        public string PathSave
        {
            get { return _pathSave; }
            set
            {
                // String inequality compares contents, not references, so assigning an equal
                // string built elsewhere raises no notification.
                if (_pathSave != value)
                {
                    _pathSave = value;
                    RaisePropertyChanged("PathSave");
                }
            }
        }

        /// <summary>
        /// формат поля
        /// </summary>
        public string FormatField
        {
            get { return _formatField; }
            set
            {
                if (_formatField != value)
                {
                    _formatField = value;
                    RaisePropertyChanged("FormatField");
                }
            }
        }

        /// <summary>
        /// формат даты
        /// </summary>
        public string FormatDate
        {
            get { return _formatDate; }
            set
            {
                if (_formatDate != value)
                {
                    _formatDate = value;
                    RaisePropertyChanged("FormatDate");
                }
            }
        }

        /// <summary>
        /// формат времени
        /// </summary>
        public string FormatTime
        {
            get { return _formatTime; }
            set
            {
                if (_formatTime != value)
                {
                    _formatTime = value;
                    RaisePropertyChanged("FormatTime");
                }
            }
        }

        /// <summary>
        /// тип файла
        /// </summary>
        public string TypeFile
        {
            get { return _typeFile; }
            set
            {
                if (_typeFile != value)
                {
                    _typeFile = value;
                    RaisePropertyChanged("TypeFile");
                }
            }
        }

        /// <summary>
        /// разделитель
        /// </summary>
        public EnumSeparator FieldSeparator
        {
            get { return _fieldSeparator; }
            set
            {
                // The enum is compared by its underlying value, so reassigning the same separator
                // is silent.
                if (_fieldSeparator != value)
                {
                    _fieldSeparator = value;
                    RaisePropertyChanged("FieldSeparator");
                }
            }
        }

        /// <summary>
        /// интервал обновления данных
        /// </summary>
        public string IntervalRefresh
        {
            get { return _intervalRefresh; }
            set
            {
                if (_intervalRefresh != value)
                {
                    _intervalRefresh = value;
                    RaisePropertyChanged("IntervalRefresh");
                }
            }
        }

        /// <summary>
        /// с какого дня обновлять данные
        /// </summary>
        public string DayRefresh
        {
            get { return _dayRefresh; }
            set
            {
                if (_dayRefresh != value)
                {
                    _dayRefresh = value;
                    RaisePropertyChanged("DayRefresh");
                }
            }
        }

        /// <summary>
        /// с какого времени обновлять
        /// </summary>
        public DateTime TimeRefresh
        {
            get { return _timeRefresh; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so changing only the
                // Kind of an otherwise equal time neither stores it nor notifies.
                if (_timeRefresh != value)
                {
                    _timeRefresh = value;
                    RaisePropertyChanged("TimeRefresh");
                }
            }
        }

        /// <summary>
        /// конструктор
        /// </summary>
        public DataSourceSettingModel()
        {
            // On a freshly constructed instance _typeFile is still null, so this branch runs every
            // time. PathSave stays null and TimeRefresh stays DateTime.MinValue because neither is
            // assigned here.
            if (String.IsNullOrEmpty(_typeFile))
            {
                // The default field list names seven columns in this order: Date, Time, Open,
                // High, Low, Close, Volume. The format strings that follow are kept as plain text,
                // and nothing in this class checks them.
                FormatField = "Date Time Open High Low Close Volume";
                FormatDate = "ddmmyyyy";
                FormatTime = "hh:mm:ss";
                // The separator is held as an EnumSeparator value, while the file type is a bare
                // extension without a dot.
                FieldSeparator = EnumSeparator.Semicolon;
                TypeFile = "txt";
                // The refresh interval and day are kept as display text rather than enum values,
                // so they are compared as ordinary strings.
                IntervalRefresh = "Раз в неделю";
                DayRefresh = "Воскресенье";
            }
        }

        /// <summary>
        /// конструктор десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DataSourceSettingModel(SerializationInfo info, StreamingContext context)
        {
            // Entries are read by name, so their order here need not match GetObjectData, but a
            // missing key makes SerializationInfo throw. Each value goes through its setter, and
            // because every field starts at its default, a loaded non-default value raises
            // PropertyChanged during construction.
            PathSave = info.GetString("PathSave");
            FormatField = info.GetString("FormatField");
            FormatDate = info.GetString("FormatDate");
            FormatTime = info.GetString("FormatTime");
            FieldSeparator = (EnumSeparator)info.GetValue("FieldSeparator", typeof(EnumSeparator));
            TypeFile = info.GetString("TypeFile");
            IntervalRefresh = info.GetString("IntervalRefresh");
            DayRefresh = info.GetString("DayRefresh");
            // GetDateTime returns the DateTime exactly as AddValue stored it, including its ticks.
            TimeRefresh = info.GetDateTime("TimeRefresh");
        }

        /// <summary>
        /// сериализация
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Every property written here has a matching read under the same key in the
            // deserialization constructor. Adding a setting means adding it on both sides.
            info.AddValue("PathSave", PathSave);
            info.AddValue("FormatField", FormatField);
            info.AddValue("FormatDate", FormatDate);
            info.AddValue("FormatTime", FormatTime);
            info.AddValue("FieldSeparator", FieldSeparator);
            info.AddValue("TypeFile", TypeFile);
            info.AddValue("IntervalRefresh", IntervalRefresh);
            info.AddValue("DayRefresh", DayRefresh);
            info.AddValue("TimeRefresh", TimeRefresh);
        }
    }
}
