/*
 * Stores four chart options for a robot: whether executed deal prices are shown, and an optional
 * custom time window for candle history. Each setter raises PropertyChanged only when the value
 * really changes, so copying or deserializing an equal value stays silent. The same four values
 * travel three routes: the copy constructor, Copy on an existing instance, and the ISerializable
 * pair of GetObjectData and the deserialization constructor, which must use matching key strings.
 */
using BelbeNor;
using System;
using System.Runtime.Serialization;

namespace ScriptSolution.Model.ModelsForRobots
{
    /// <summary>
    /// With ISerializable implemented, formatters that honour it call GetObjectData and the
    /// (SerializationInfo, StreamingContext) constructor instead of writing the fields directly.
    /// </summary>
    [Serializable]
    public class ChartServiseModel : ViewModelBase, ISerializable
    {
        private bool _isVisibleRealPriceDealOnCahrt;
        /// <summary>
        /// Отображать котировку цен исполнения
        /// </summary>
        public bool IsVisibleRealPriceDealOnCahrt
        {
            get { return _isVisibleRealPriceDealOnCahrt; }
            set {
                if (_isVisibleRealPriceDealOnCahrt!=value)
                {
                    _isVisibleRealPriceDealOnCahrt = value;
                    RaisePropertyChanged(nameof(IsVisibleRealPriceDealOnCahrt));
                }
            }
        }
        private bool _isUseTimePeriodForDataCandle;
        /// <summary>
        /// Интервал, если необходимо скаачать историю за определенное время отличное от стандартного, то
        /// указываем
        /// Использовать период для данных свечек
        /// </summary>
        public bool IsUseTimePeriodForDataCandle
        {
            get { return _isUseTimePeriodForDataCandle; }
            set {
                if (_isUseTimePeriodForDataCandle!=value)
                {
                    _isUseTimePeriodForDataCandle = value;
                    RaisePropertyChanged(nameof(IsUseTimePeriodForDataCandle));
                }
            }
        }
        private DateTime _startTimePeriodForDataCandle;
        /// <summary>
        /// Начальное время запроса
        /// </summary>
        public DateTime StartTimePeriodForDataCandle
        {
            get { return _startTimePeriodForDataCandle; }
            set {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as equal and is not stored.
                if (_startTimePeriodForDataCandle != value)
                {
                    _startTimePeriodForDataCandle = value;
                    RaisePropertyChanged(nameof(StartTimePeriodForDataCandle));
                }
            }
        }
        private DateTime _endTimePeriodForDataCandle;
        /// <summary>
        /// конечное время запроса
        /// </summary>
        public DateTime EndTimePeriodForDataCandle
        {
            get { return _endTimePeriodForDataCandle; }
            set { 
                // Start and end are set independently; nothing here checks that the start comes
                // before the end.
                if (_endTimePeriodForDataCandle != value)
                {
                    _endTimePeriodForDataCandle = value;
                    RaisePropertyChanged(nameof(EndTimePeriodForDataCandle));
                }
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Writes each value under a key equal to its property name; renaming a key here without
        /// the same change in the deserialization constructor makes reading fail.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsVisibleRealPriceDealOnCahrt", IsVisibleRealPriceDealOnCahrt);
            info.AddValue("IsUseTimePeriodForDataCandle", IsUseTimePeriodForDataCandle);
            info.AddValue("StartTimePeriodForDataCandle", StartTimePeriodForDataCandle);
            info.AddValue("EndTimePeriodForDataCandle", EndTimePeriodForDataCandle);                    
        }

        #endregion

        /// <summary>
        /// Leaves both flags false and both times at DateTime.MinValue.
        /// </summary>
        public ChartServiseModel()
        {
        }
        public ChartServiseModel(ChartServiseModel charts)
        {
            this.IsVisibleRealPriceDealOnCahrt = charts.IsVisibleRealPriceDealOnCahrt;
            this.IsUseTimePeriodForDataCandle = charts.IsUseTimePeriodForDataCandle;
            this.StartTimePeriodForDataCandle = charts.StartTimePeriodForDataCandle;
            this.EndTimePeriodForDataCandle = charts.EndTimePeriodForDataCandle;
        }
        /// <summary>
        /// Unlike the constructor, this updates a live instance through its setters, so bound views
        /// get one PropertyChanged for each value that differs from the source.
        /// </summary>
        public void Copy(ChartServiseModel charts)
        {
            this.IsVisibleRealPriceDealOnCahrt = charts.IsVisibleRealPriceDealOnCahrt;
            this.IsUseTimePeriodForDataCandle = charts.IsUseTimePeriodForDataCandle;
            this.StartTimePeriodForDataCandle = charts.StartTimePeriodForDataCandle;
            this.EndTimePeriodForDataCandle = charts.EndTimePeriodForDataCandle;
        }
        #region ISerializable Members

        /// <summary>
        /// Reads the keys written by GetObjectData; a missing key makes the SerializationInfo
        /// getter throw, so data saved without these four keys cannot be loaded.
        /// </summary>
        public ChartServiseModel(SerializationInfo info, StreamingContext context)
        {
            IsVisibleRealPriceDealOnCahrt = info.GetBoolean("IsVisibleRealPriceDealOnCahrt");
            IsUseTimePeriodForDataCandle = info.GetBoolean("IsUseTimePeriodForDataCandle");
            StartTimePeriodForDataCandle = info.GetDateTime("StartTimePeriodForDataCandle");
            EndTimePeriodForDataCandle = info.GetDateTime("EndTimePeriodForDataCandle");
        }

        #endregion
    }
}
