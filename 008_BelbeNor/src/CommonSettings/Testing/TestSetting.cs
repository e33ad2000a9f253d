using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Testing
{
    /// <summary>
    /// Settings for backtesting and optimization; every setter raises a change notification only
    /// when the value actually differs, so rebinding the same value causes no UI update.
    /// </summary>
    [Serializable]
    public class TestSetting : ViewModelBase, ISerializable
    {
        #region Prop

        bool _useSaveTimeFrame;
        /// 
        ///1- если нужно тестировать на всех имеющихся под-ке или false 
        ///если нужно всего лишь узнать результат эволюции за 10000 свечей
        ///
        public bool UseSaveTimeFrame
        {
            get { return _useSaveTimeFrame; }
            set
            {
                if (_useSaveTimeFrame != value)
                {
                    _useSaveTimeFrame = value;
                    RaisePropertyChanged("UseSaveTimeFrame");
                }
            }
        }

        /// 
        ///Количество свечей на которых происходит только тестирование при рыночной оптимизации
        ///
        int _startCandleForTest;
        public int StartCandleForTest
        {
            get { return _startCandleForTest; }
            set
            {
                if (_startCandleForTest != value)
                {
                    _startCandleForTest = value;
                    RaisePropertyChanged("StartCandleForTest");
                }
            }
        }

        /// 
        ///Количество свечей, которые отображаются на графике
        ///
        int _countCandleVisibleOnChart;
        public int CountCandleVisibleOnChart
        {
            get { return _countCandleVisibleOnChart; }
            set
            {
                if (_countCandleVisibleOnChart != value)
                {
                    _countCandleVisibleOnChart = value;
                    RaisePropertyChanged("CountCandleVisibleOnChart");
                }
            }
        }

        /// 
        ///Коэффициент в формуле расчета риска (нормировка для перевода риска и прибыли в одни еденицы измерения)
        ///
        double _riskFeeRate;
        /// 
        /// коэффициент в формуле расчета риска (нормировка для перевода риска и прибыли в одни еденицы измерения)
        /// 
        public double RiskFeeRate
        {
            get { return _riskFeeRate; }
            set
            {
                if (_riskFeeRate != value)
                {
                    _riskFeeRate = value;
                    RaisePropertyChanged("RiskFeeRate");
                }
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// Defaults for a fresh instance; StartCandleForTest stays at zero, and these defaults are
        /// not applied when the object is restored from a serialization stream.
        /// </summary>
        public TestSetting()
        {
            UseSaveTimeFrame = true;
            CountCandleVisibleOnChart = 10000;
            RiskFeeRate = 5;
        }
        #endregion

        #region ISerializable members

        /// <summary>
        /// Deserialization constructor; each key must match the name written in GetObjectData, or
        /// GetBoolean/GetInt32/GetDouble throws SerializationException for a missing entry.
        /// </summary>
        public TestSetting(SerializationInfo info, StreamingContext context)
        {
            UseSaveTimeFrame = info.GetBoolean("UseSaveTimeFrame");
            StartCandleForTest = info.GetInt32("StartCandleForTest");
            CountCandleVisibleOnChart = info.GetInt32("CountCandleVisibleOnChart");
            RiskFeeRate = info.GetDouble("RiskFeeRate");
        }

        /// <summary>
        /// Writes the same four keys the deserialization constructor reads; renaming a key here
        /// breaks loading of previously saved settings.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UseSaveTimeFrame", UseSaveTimeFrame);
            info.AddValue("StartCandleForTest", StartCandleForTest);
            info.AddValue("CountCandleVisibleOnChart", CountCandleVisibleOnChart);
            info.AddValue("RiskFeeRate", RiskFeeRate);
        }
        #endregion
    }
}
