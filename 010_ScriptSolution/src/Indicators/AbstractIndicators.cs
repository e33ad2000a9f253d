/*
 * Holds an indicator's settings (pane placement, instrument, time frame and output lines) and maps
 * each line's computed values onto a finer, decompressed candle series. PreInit runs once per
 * instance, setting pane defaults before calling the virtual Init hook; the base versions of Init,
 * Clear, SetNameLine and Calculation do nothing. GetPriceSeries walks decompressed candles
 * incrementally, using each line's LastIndexDecompressSeries cursor so repeated calls only revisit
 * the tail. RefreshSeries resets those cursors so the next call rebuilds from the start. Settings
 * travel through XML serialization, ISerializable and the copy constructor, while instrument data
 * and candle sources are left out of all three.
 */
using ScriptSolution.Indicators.Model;
using ScriptSolution.Model.Interfaces;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Models.TimeFrameTransformModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ScriptSolution.Data;
using System.Runtime.Serialization;

namespace ScriptSolution.Indicators
{
    /// <summary>
    /// XmlSerializer only accepts derived types it has been told about, so these attributes let a
    /// property or list typed as this base class round-trip any listed indicator. The list matches
    /// the classes CreateIndicator can build, and a new indicator needs an entry here as well as a
    /// branch there.
    /// </summary>
    [XmlInclude(typeof(MovingAvarage))]
    [XmlInclude(typeof(Alligator))]
    [XmlInclude(typeof(PriceChannel))]
    [XmlInclude(typeof(IndiAma))]
    [XmlInclude(typeof(IndiParabolicSar))]
    [XmlInclude(typeof(IndiStochastic))]
    [XmlInclude(typeof(IndiFractals))]
    [XmlInclude(typeof(IndiFractalsDotted))]
    [XmlInclude(typeof(IndiMacd))]
    [XmlInclude(typeof(IndiAtr))]
    [XmlInclude(typeof(IndiRsiQuik))]
    [XmlInclude(typeof(IndiWilliamsPercentsR))]
    [XmlInclude(typeof(IndiCci))]
    [XmlInclude(typeof(IndiBollingerBands))]
    [XmlInclude(typeof(IndiAo))]
    [XmlInclude(typeof(IndiAc))]
    [XmlInclude(typeof(IndiTrix))]
    [XmlInclude(typeof(IndiAdx))]
    [XmlInclude(typeof(IndiAdx2))]
    [XmlInclude(typeof(IndiDiPlus))]
    [XmlInclude(typeof(IndiAd))]
    [XmlInclude(typeof(IndiChaikinOscillator))]
    [XmlInclude(typeof(IndiChaikinVolatility))]
    [XmlInclude(typeof(IndiOsma))]
    [XmlInclude(typeof(IndiVolBuySell))]
    [XmlInclude(typeof(IndiVolume))]
    [XmlInclude(typeof(IndiCumulVolume))]
    [XmlInclude(typeof(IndiPivot))]
    [XmlInclude(typeof(IndiMomentum))]
    [XmlInclude(typeof(IndiVwap))]
    [XmlInclude(typeof(IndiIchimoku))]
    [XmlInclude(typeof(IndiEnvelopes))]
    [XmlInclude(typeof(IndiMoneyFlowIndex))]
    [XmlInclude(typeof(IndiBullsPower))]
    [XmlInclude(typeof(IndiBearsPower))]
    [XmlInclude(typeof(IndiRvi))]
    [XmlInclude(typeof(IndiRoc))]
    [Serializable]
    public class AbstractIndicators : ISerializable
    {
        #region Свойства

        #region Свойства

        private bool _isCalcFromScript;

        /// <summary>
        /// Вычисления из скрипта
        /// </summary>
        public bool IsCalcFromScript
        {
            get
            {
                return _isCalcFromScript;
            }
            set
            {
                _isCalcFromScript = value;
            }
        }
        #endregion

        #region Свойства

        // Элемент управления
        private string _anchorToControl;

        /// <summary>
        /// Элемент управления
        /// </summary>
        public string AnchorToControl
        {
            get
            {
                return _anchorToControl;
            }
            set
            {
                _anchorToControl = value;
            }
        }
        #endregion

        #region Свойства

        private string _nameForControl;

        /// <summary>
        /// Название элемента управления, в кот. распологается виджет
        /// </summary>
        public string NameForControl
        {
            get
            {
                return _nameForControl;
            }
            set
            {
                _nameForControl = value;
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// PreInit sets this to 100 on its first call; the value is carried by XML, ISerializable
        /// and the copy constructor.
        /// </summary>
        private int _sizePane;

        /// <summary>
        /// Размер панели виджеита
        /// </summary>
        public int SizePane
        {
            get
            {
                return _sizePane;
            }
            set
            {
                _sizePane = value;
            }
        }
        #endregion

        #region Свойства

        private int _plotPane;

        /// <summary>
        /// модификатор для полотна
        /// </summary>
        public int PlotPane
        {
            get
            {
                return _plotPane;
            }
            set
            {
                _plotPane = value;
            }
        }
        #endregion

        #region Свойства

        private string _addName;
        /// <summary>
        /// CreateIndicator assigns this before PreInit, so Init can already read it.
        /// </summary>
        public string AddName
        {
            get => _addName; set
            {
                _addName = value;
            }
        }
        #endregion

        #region Свойства

        private string _name;

        /// <summary>
        /// Название виджета
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        #endregion

        #region Свойства

        private int _timeFramePeriod;

        public int TimeFramePeriod
        {
            get
            {
                return _timeFramePeriod;
            }
            set
            {
                _timeFramePeriod = value;
            }
        }
        #endregion

        #region Свойства

        private EnumTimeFrame _timeFrameType;
        public EnumTimeFrame TimeFrameType
        {
            get
            {
                return _timeFrameType;
            }
            set
            {
                _timeFrameType = value;
            }
        }
        #endregion

        #region Свойства

        private string _symbol;

        /// <summary>
        /// Бумага
        /// </summary>
        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                _symbol = value;
            }
        }
        #endregion

        #region Свойства

        private string _classCode;

        /// <summary>
        /// Класскод
        /// </summary>
        public string ClassCode
        {
            get
            {
                return _classCode;
            }
            set
            {
                _classCode = value;
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Not serialized or copied. After deserialization or copying it starts null, and the
        /// getter creates an empty FinInfoInstrument on first read.
        /// </summary>
        private IFinInfoInstrument _finInfo;

        /// <summary>
        /// Финин
        /// </summary>
        [XmlIgnore]
        public IFinInfoInstrument FinInfo
        {
            get
            {
                if (_finInfo == null)
                {
                    _finInfo = new FinInfoInstrument();
                }

                return _finInfo;
            }
            // Pushes the same instance to every line present now, while lines added later keep
            // whatever they had. Assigning null, as RefreshSeries does, clears it on every line,
            // yet this getter still hands out a fresh empty instance.
            set
            {
                _finInfo = value;
                foreach (var item in LinesIndicators)
                {
                    item.FinInfo = value;
                }
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Created empty on first read and replaced with a new empty series by RefreshSeries, so
        /// the getter never returns null.
        /// </summary>
        private CandlesSeries _candlesSourceQutation;

        /// <summary>
        /// Источник свечек котировок
        /// </summary>
        [XmlIgnore]
        public CandlesSeries CandlesSourceQutation
        {
            get
            {
                if (_candlesSourceQutation == null)
                {
                    _candlesSourceQutation = new CandlesSeries();
                }

                return _candlesSourceQutation;
            }
            set
            {
                _candlesSourceQutation = value;
            }
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Unlike the neighbouring lists this one has no lazy creation, so it is null until set,
        /// and RefreshSeries puts it back to null; readers must check.
        /// </summary>
        private List<SettingLines> _lineIndicatorsQutation;
        [XmlIgnore]
        public List<SettingLines> LineIndicatorsQutation
        {
            get
            {
                return _lineIndicatorsQutation;
            }
            set
            {
                _lineIndicatorsQutation = value;
            }
        }
        #endregion

        #region Свойства

        private List<SettingLines> _linesIndicators;

        /// <summary>
        /// Лини индикатора
        /// </summary>
        public List<SettingLines> LinesIndicators
        {
            get
            {
                if (_linesIndicators == null)
                {
                    _linesIndicators = new List<SettingLines>();
                }

                return _linesIndicators;
            }
            set
            {
                _linesIndicators = value;
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// One-shot guard for PreInit. It is neither serialized nor copied, so a deserialized or
        /// copied indicator runs Init again on its next PreInit.
        /// </summary>
        [XmlIgnore]
        private bool IsInitialization { get; set; }
        #endregion

        #endregion

        #region Методы

        public virtual void Clear() { }
        #region Методы

        /// <summary>
        /// Получить название линии
        /// </summary>
        /// <param name="itemLine"></param>
        /// <param name="itemLineParam"></param>
        /// <returns></returns>
        public string GetNameLine(SettingLines itemLine, SettingLineParam itemLineParam)
        {
            // Builds the label from Name, an optional parenthesised line name, then the parameter
            // name. Name MA, NameLine Fast and parameter Close give "MA (Fast) - Close"; an empty
            // or null NameLine gives "MA - Close". A null Name adds nothing, so the label then
            // starts with a space.
            string nameParam = Name;
            if (!string.IsNullOrEmpty(itemLine.NameLine))
            {
                nameParam += $" ({itemLine.NameLine})";
            }

            nameParam += $" - {itemLineParam.Name}";
            return nameParam;
        }
        #endregion

        #region Методы

        /// <summary>
        /// Установить название линии
        /// </summary>
        public virtual void SetNameLine()
        {
            return;
        }
        #endregion

        #region Методы

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances; it leaves every
        /// setting at its default and does not call Init.
        /// </summary>
        public AbstractIndicators()
        {
        }

        /// <summary>
        /// Предварительная(базовая) инициализация
        /// </summary>
        public void PreInit(int plotPane)
        {
            // Repeat calls return here, so the pane index and size from the first call stick.
            if (IsInitialization)
            {
                return;
            }
            PlotPane = plotPane;
            // The flag is raised before Init runs, so a PreInit reached again from inside Init
            // returns at once instead of recursing.
            IsInitialization = true;
            // The default size is set before Init so an override of Init can replace it.
            SizePane = 100;
            Init();
        }
        #endregion

        #region Методы

        /// <summary>
        /// Returns every line to an empty state so the next GetPriceSeries call rebuilds from
        /// candle 0: cursors go to 0 and the three series references are dropped. Subclass state is
        /// then cleared through Clear, instrument data is detached from the indicator and its
        /// lines, and the candle source becomes an empty series.
        /// </summary>
        public void RefreshSeries()
        {
            foreach (var line in LinesIndicators)
            {
                line.LastIndex = 0;
                line.LastIndexDecompressSeries = 0;
                line.PriceSeries = null;
                line.PriceSeriesDecompress = null;
                line.PriceSeriesSource = null;
                // The boundary list is emptied rather than replaced, so each line keeps the same
                // list instance.
                line.PrevCandleDecomperss.Clear();
            }

            Clear();
            FinInfo = null;
            LineIndicatorsQutation = null;
            CandlesSourceQutation = new CandlesSeries();
        }
        #endregion

        #region Методы

        /// <summary>
        /// Each decompressed candle carries in NumberCandleDecompres the index of the source bar it
        /// belongs to, and entry i of PriceSeriesDecompress becomes PriceSeriesSource at that
        /// index. With indices 0,0,0,1,1,2 and an empty start, the result is S0,S0,S0,S1,S1,S2,
        /// PrevCandleDecomperss becomes 0,2,4 (the last candle of each finished source bar) and
        /// LastIndexDecompressSeries becomes 5. When isDecompress is false the line simply uses its
        /// source series.
        /// </summary>
        public void GetPriceSeries(List<CandleModel> seriesCandleDecompress, List<SettingLines> settingIndicators, bool isDecompress, int candleCount)
        {
            try
            {
                foreach (var setLine in settingIndicators)
                {
                    if (isDecompress)
                    {
                        try
                        {
                            // Resumes from the line's cursor rather than 0, and candleCount can
                            // stop the walk before the list ends. An exception on one candle is
                            // caught and skips only that candle.
                            for (int i = setLine.LastIndexDecompressSeries; i < candleCount; i++)
                            {
                                try
                                {
                                    CandleModel candle = seriesCandleDecompress[i];
                                    if (i > 0)
                                    {
                                        // Rewrites the previous entry from the source on every
                                        // pass, so a source bar whose value changed since the last
                                        // call updates the entries that are revisited.
                                        setLine.PriceSeriesDecompress[i - 1] =
                                            setLine.PriceSeriesSource[seriesCandleDecompress[i - 1].NumberCandleDecompres];
                                        // When i is the last entry already stored it is refreshed
                                        // too, because the append branch below will not run for
                                        // it.
                                        if (i == setLine.PriceSeriesDecompress.Count - 1)
                                        {
                                            setLine.PriceSeriesDecompress[i] = setLine.PriceSeriesSource[seriesCandleDecompress[i].NumberCandleDecompres];
                                        }
                                    }

                                    // Appends only when i lies beyond what is already stored; the
                                    // i == 0 test covers the first candle of an empty series.
                                    if ((i == 0 && setLine.PriceSeriesDecompress.Count == 0) || i >= setLine.PriceSeriesDecompress.Count)
                                    {
                                        // A change of source index marks the first candle of a new
                                        // source bar. The cursor moves here, so the next call
                                        // restarts at the current bar, whose value may still
                                        // change.
                                        if (i > 0 && seriesCandleDecompress[i].NumberCandleDecompres !=
                                            seriesCandleDecompress[i - 1].NumberCandleDecompres)
                                        {
                                            setLine.LastIndexDecompressSeries = i;

                                            // Seeds the boundary list with 0 before the first
                                            // boundary is recorded, so the list starts at the
                                            // first candle.
                                            if (setLine.PrevCandleDecomperss.Count == 0)
                                            {
                                                setLine.PrevCandleDecomperss.Add(0);
                                            }

                                            setLine.PrevCandleDecomperss.Add(i - 1);
                                        }

                                        setLine.PriceSeriesDecompress.Add(setLine.PriceSeriesSource[candle.NumberCandleDecompres]);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            setLine.PriceSeries = setLine.PriceSeriesDecompress;
                            continue;
                        }
                        catch
                        {
                            continue;
                        }
                    }

                    // Without decompression all three series properties are pointed at the source
                    // series.
                    setLine.PriceSeries = setLine.PriceSeriesSource;
                    setLine.PriceSeriesSource = setLine.PriceSeriesSource;
                    setLine.PriceSeriesDecompress = setLine.PriceSeriesSource;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same mapping as the list-based overload, but the source indices come from finInfo's
        /// CandlesDecompress.NumberCandle and the walk covers that whole list. finInfo must be a
        /// FinInfoInstrument whose CandlesDecompress is a CandlesSeries; otherwise the read below
        /// throws outside any try and reaches the caller.
        /// </summary>
        public void GetPriceSeries(IFinInfoInstrument finInfo, List<SettingLines> settingIndicators, bool isDecompress)
        {
            var numberCandle = ((finInfo as FinInfoInstrument).CandlesDecompress as CandlesSeries).NumberCandle;

            try
            {
                foreach (var setLine in settingIndicators)
                {
                    if (isDecompress)
                    {
                        try
                        {
                            for (int i = setLine.LastIndexDecompressSeries; i < ((finInfo as FinInfoInstrument).CandlesDecompress as CandlesSeries).NumberCandle.Count; i++)
                            {
                                try
                                {
                                    // Stops once the candle's source index goes past the end of
                                    // the source series.
                                    if (setLine.PriceSeriesSource.Count <= numberCandle[i])
                                    {
                                        break;
                                    }
                                    if (i > 0)
                                    {
                                        setLine.PriceSeriesDecompress[i - 1] =
                                            setLine.PriceSeriesSource[numberCandle[i - 1]];

                                        if (i == setLine.PriceSeriesDecompress.Count - 1)
                                        {
                                            setLine.PriceSeriesDecompress[i] = setLine.PriceSeriesSource[numberCandle[i]];
                                        }
                                    }

                                    if ((i == 0 && setLine.PriceSeriesDecompress.Count == 0) || (i >= setLine.PriceSeriesDecompress.Count))
                                    {
                                        // Boundary detection matches the other overload, but here
                                        // it only records the boundary; the cursor is moved just
                                        // below.
                                        if (i > 0 && numberCandle[i] != numberCandle[i - 1])
                                        {
                                            if (setLine.PrevCandleDecomperss.Count == 0)
                                            {
                                                setLine.PrevCandleDecomperss.Add(0);
                                            }

                                            setLine.PrevCandleDecomperss.Add(i - 1);
                                        }
                                        // Unlike the other overload, every append sets the cursor
                                        // to one before the appended candle, so the next call
                                        // starts one candle back and refreshes the newest entries
                                        // from the source. With indices 0,0,0,1,1,2 and a source
                                        // holding only bars 0 and 1, the walk breaks at i = 5,
                                        // leaving S0,S0,S0,S1,S1, boundaries 0,2 and cursor 3.
                                        setLine.LastIndexDecompressSeries = i - 1;
                                        setLine.PriceSeriesDecompress.Add(setLine.PriceSeriesSource[numberCandle[i]]);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            setLine.PriceSeries = setLine.PriceSeriesDecompress;
                            continue;
                        }
                        catch
                        {
                            continue;
                        }
                    }

                    setLine.PriceSeries = setLine.PriceSeriesSource;
                    setLine.PriceSeriesSource = setLine.PriceSeriesSource;
                    setLine.PriceSeriesDecompress = setLine.PriceSeriesSource;
                }
            }
            catch
            {

            }
        }

        #endregion

        #region Методы

        public virtual void Calculation(ICandlesSeries seriesPrice, List<SettingLines> settingIndicators = null)
        { }

        #endregion

        #region Методы

        /// <summary>
        /// Инициализация значений для переменных, конструктора
        /// </summary>
        public virtual void Init()
        {

        }
        #endregion

        #region Методы

        /// <summary>
        /// Writes the settings under fixed keys that the (SerializationInfo, StreamingContext)
        /// constructor reads back, so a renamed or added key must change both. Instrument data,
        /// candle sources, the quotation lines and the PreInit flag are not written.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsCalcFromScript", IsCalcFromScript);
            info.AddValue("AnchorToControl", AnchorToControl);
            info.AddValue("NameForControl", NameForControl);
            info.AddValue("Name", Name);
            info.AddValue("AddName", AddName);
            info.AddValue("TimeFramePeriod", TimeFramePeriod);
            info.AddValue("TimeFrameType", TimeFrameType);
            info.AddValue("Symbol", Symbol);
            info.AddValue("ClassCode", ClassCode);
            info.AddValue("PlotPane", PlotPane);
            info.AddValue("SizePane", SizePane);
            info.AddValue("LinesIndicators", LinesIndicators);
        }
        #endregion

        #region Методы

        /// <summary>
        /// Copies the same settings GetObjectData writes. Each line is rebuilt through the
        /// SettingLines copy constructor into this instance's own list, while instrument data,
        /// candles and the PreInit flag start fresh.
        /// </summary>
        public AbstractIndicators(AbstractIndicators abstr)
        {
            IsCalcFromScript = abstr.IsCalcFromScript;
            AnchorToControl = abstr.AnchorToControl;
            NameForControl = abstr.NameForControl;
            Name = abstr.Name;
            AddName = abstr.AddName;
            TimeFramePeriod = abstr.TimeFramePeriod;
            TimeFrameType = abstr.TimeFrameType;
            Symbol = abstr.Symbol;
            ClassCode = abstr.ClassCode;
            PlotPane = abstr.PlotPane;
            SizePane = abstr.SizePane;
            for (int i = 0; i < abstr.LinesIndicators.Count; i++)
            {
                LinesIndicators.Add(new SettingLines(abstr.LinesIndicators[i]));
            }
        }
        /// <summary>
        /// Reads back each key GetObjectData wrote; SerializationInfo throws on a missing key, so
        /// both sides must stay in step.
        /// </summary>
        public AbstractIndicators(SerializationInfo info, StreamingContext context)
        {
            IsCalcFromScript = info.GetBoolean("IsCalcFromScript");
            AnchorToControl = info.GetString("AnchorToControl");
            NameForControl = info.GetString("NameForControl");
            Name = info.GetString("Name");
            AddName = info.GetString("AddName");
            TimeFramePeriod = info.GetInt32("TimeFramePeriod");
            TimeFrameType = (EnumTimeFrame)info.GetValue("TimeFrameType", typeof(EnumTimeFrame));
            Symbol = info.GetString("Symbol");
            ClassCode = info.GetString("ClassCode");
            PlotPane = info.GetInt32("PlotPane");
            SizePane = info.GetInt32("SizePane");
            // Assigns the deserialized list directly, bypassing the getter's lazy creation; if it
            // comes back null, the getter replaces it with an empty list on first read.
            LinesIndicators = (List<SettingLines>)info.GetValue("LinesIndicators", typeof(List<SettingLines>));
        }
        #endregion

        #endregion
    }
}
