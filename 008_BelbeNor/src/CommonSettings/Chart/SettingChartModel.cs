/*
 * Holds the chart display settings as a bindable model that saves itself through ISerializable:
 * chart type, candle count, whether volumes and the right-hand info table are shown, and four
 * colours for long and short positions in profit or loss. Every property setter stores its value
 * and calls RaisePropertyChanged from ViewModelBase. The default constructor fills in defaults.
 * GetObjectData and the deserialization constructor write and read the same eight named entries,
 * so a key renamed on one side must be renamed on the other.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Chart
{
    /// <summary>
    /// модель настроек графиков
    /// </summary>
    [Serializable]
    public class SettingChartModel : ViewModelBase, ISerializable
    {
        /// <summary>
        /// тип графика
        /// </summary>
        private EnumTypeChart _typeChart;
        /// <summary>
        /// кол-во свечек
        /// </summary>
        private int _candelCount;
        /// <summary>
        /// отображать объемы
        /// </summary>
        private bool _isVisibleVolumeOnChart;
        /// <summary>
        /// отображать информ. таблицу справа
        /// </summary>
        private bool _isVisibleInfoTableRight;

        /// <summary>
        /// цвет длинной позы с прибылью
        /// </summary>
        private int _colorLongProfit;
        /// <summary>
        /// цвет длинной позы с убытком
        /// </summary>
        private int _colorLongLoss;
        /// <summary>
        /// цвет короткой позы с прибылью
        /// </summary>
        private int _colorShortProfit;
        /// <summary>
        /// цвет короткой позы с убытком
        /// </summary>
        private int _colorShortLoss;


        /// <summary>
        /// тип графика
        /// </summary>
        public EnumTypeChart TypeChart
        {
            get { return _typeChart; }
            set
            {
                // This setter has no equality check, so every assignment raises PropertyChanged,
                // even when the chart type is unchanged.
                _typeChart = value;
                RaisePropertyChanged("TypeChart");
            }
        }

        /// <summary>
        /// кол-во свечек
        /// </summary>
        public int CandelCount
        {
            get { return _candelCount; }
            set
            {
                // Zero is treated as "not set" and replaced with 300, so a stored 0 loads as 300.
                // Negative values are kept as given. Like TypeChart, this setter notifies on every
                // assignment.
                if (value == 0)
                {
                    value = 300;
                }
                _candelCount = value;
                RaisePropertyChanged("CandelCount");
            }
        }

        /// <summary>
        /// отображать объемы
        /// </summary>
        public bool IsVisibleVolumeOnChart
        {
            get { return _isVisibleVolumeOnChart; }
            set
            {
                // Notification is raised only when the flag actually flips. The same check guards
                // every colour setter below.
                if (_isVisibleVolumeOnChart != value)
                {
                    _isVisibleVolumeOnChart = value;
                    RaisePropertyChanged("IsVisibleVolumeOnChart");
                }
            }
        }

        /// <summary>
        /// отображать информ. таблицу справа
        /// </summary>
        public bool IsVisibleInfoTableRight
        {
            get { return _isVisibleInfoTableRight; }
            set
            {
                if (_isVisibleInfoTableRight != value)
                {
                    _isVisibleInfoTableRight = value;
                    RaisePropertyChanged("IsVisibleInfoTableRight");
                }
            }
        }

        /// <summary>
        /// цвет длинной позы с прибылью
        /// </summary>
        public int ColorLongProfit
        {
            get { return _colorLongProfit; }
            set
            {
                if (_colorLongProfit != value)
                {
                    _colorLongProfit = value;
                    RaisePropertyChanged("ColorLongProfit");
                }
            }
        }

        /// <summary>
        /// цвет длинной позы с убытком
        /// </summary>
        public int ColorLongLoss
        {
            get { return _colorLongLoss; }
            set
            {
                if (_colorLongLoss != value)
                {
                    _colorLongLoss = value;
                    RaisePropertyChanged("ColorLongLoss");
                }
            }
        }

        /// <summary>
        /// цвет короткой позы с прибылью
        /// </summary>
        public int ColorShortProfit
        {
            get { return _colorShortProfit; }
            set
            {
                if (_colorShortProfit != value)
                {
                    _colorShortProfit = value;
                    RaisePropertyChanged("ColorShortProfit");
                }
            }
        }

        /// <summary>
        /// цвет короткой позы с убытком
        /// </summary>
        public int ColorShortLoss
        {
            get { return _colorShortLoss; }
            set
            {
                if (_colorShortLoss != value)
                {
                    _colorShortLoss = value;
                    RaisePropertyChanged("ColorShortLoss");
                }
            }
        }

        /// <summary>
        /// конструктор
        /// </summary>
        public SettingChartModel()
        {
            // The two visibility flags are not assigned here and start as false.
            TypeChart = EnumTypeChart.Bars;
            CandelCount = 300;
            // Colours are kept as 32-bit ARGB integers so they serialize as plain Int32 entries.
            // For example, LimeGreen (alpha 255, RGB 50,205,50) is 0xFF32CD32, which ToArgb
            // returns as -13447886. Color.FromArgb turns the integer back into a Color.
            ColorLongProfit = Color.LimeGreen.ToArgb();
            ColorLongLoss = Color.DeepSkyBlue.ToArgb();
            ColorShortProfit = Color.OrangeRed.ToArgb();
            ColorShortLoss = Color.BlueViolet.ToArgb();
        }

        /// <summary>
        /// конструктор десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public SettingChartModel(SerializationInfo info, StreamingContext context)
        {
            // Each entry is read by the key that GetObjectData writes, and SerializationInfo
            // throws when a key is absent, so a stream lacking any of these eight entries does not
            // load. Values pass through the property setters, so the zero-to-300 rule of
            // CandelCount also applies to loaded data.
            TypeChart = (EnumTypeChart)info.GetValue("TypeChart", typeof(EnumTypeChart));
            CandelCount = info.GetInt32("CandelCount");
            IsVisibleVolumeOnChart = info.GetBoolean("IsVisibleVolumeOnChart");
            IsVisibleInfoTableRight = info.GetBoolean("IsVisibleInfoTableRight");

            ColorLongProfit = info.GetInt32("ColorLongProfit");
            ColorLongLoss = info.GetInt32("ColorLongLoss");
            ColorShortProfit = info.GetInt32("ColorShortProfit");
            ColorShortLoss = info.GetInt32("ColorShortLoss");
        }

        /// <summary>
        /// сериализация
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // TypeChart is stored as its enum value and read back with GetValue plus a cast. The
            // other seven entries are primitive Int32 or Boolean values.
            info.AddValue("TypeChart", TypeChart);
            info.AddValue("CandelCount", CandelCount);
            info.AddValue("IsVisibleVolumeOnChart", IsVisibleVolumeOnChart);
            info.AddValue("IsVisibleInfoTableRight", IsVisibleInfoTableRight);

            info.AddValue("ColorLongProfit", ColorLongProfit);
            info.AddValue("ColorLongLoss", ColorLongLoss);
            info.AddValue("ColorShortProfit", ColorShortProfit);
            info.AddValue("ColorShortLoss", ColorShortLoss);
        }
    }
}
