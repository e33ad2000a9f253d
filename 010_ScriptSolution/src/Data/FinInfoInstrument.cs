using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Trading;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using ScriptSolution.Model;
using ScriptSolution.Model.Interfaces;

namespace ScriptSolution.Data
{
    /// <summary>
    /// Класс дополнительной информации по финансовому инструменту (котировки, свечи, стакан)
    /// </summary>
    public class FinInfoInstrument : ViewModelBase, IFinInfoInstrument
    {
        #region ==================== -== Конструктор класса == -============================================================
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public FinInfoInstrument()
        {
   
        }
        #endregion
        #region ==================== -== Публичные  свойства == -==========================================================
        /// <summary>
        /// Если true, то подгружаем свечи со второго таймфрейма, 
        /// и засчёт них устраняем гэпы в текущем графике.
        /// Нужно устанавливать значение TimeFrameDecompress больше, чем стоит в TimeFrame
        /// </summary>
        [XmlIgnore]
        public bool IsSecondTimeFrame { get; set; }

        /// <summary>
        /// Period of candles the robot loads; default when the whole history is used.
        /// </summary>
        [XmlIgnore]
        public DateTime TimeStartData { get; set; }
        [XmlIgnore]
        public DateTime TimeEndData { get; set; }

        /// <summary>
        /// Свойство используется только при тестировании. У него устанавливается таймфрейм,
        /// в котором будет покупаться/продаваться инструмент.
        /// По нему идут все расчеты
        /// </summary>
        [XmlIgnore]
        public TimeFrameItem TimeFrame { get; set; }
        /// <summary>
        /// Логин клиента
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// Код клиента
        /// </summary>
        public string ClientCode { get; set; }

        /// <summary>
        ///  Последняя синхронизация свечей, пост-файловая, по этому параметру определяется момент создания нового файла,
        ///  если текущий файл был создан в другую дату.
        ///  При перезапуске робота, если в файле, содержащем синхронизированную до этого момента дату создания нового файла, свечей 
        ///  накопится меньше, чем минимальный размер файла, перезагружаем файл другой датой, далее продолжаем заполнение файла.
        ///  Иначе (файл за эту дату достигнул минимального размера) создаём новый файл.
        /// </summary>
        public int LastCandleSync { get; set; }
        /// <summary>
        /// Последняя синхронизация индексов, пост-файловая, по этому параметру определяется момент создания нового файла,
        /// если текущий файл был создан в другую дату
        /// </summary>
        public int LastIndexSync { get; set; }
        /// <summary>
        /// Последний раз была произведена обновление истории свечей записью в текстовый файл 
        /// </summary>
        public int LastUpdateCandleSync { get; set; }
        /// <summary>
        /// Последний раз была произведена обновление истории индекса записью в текстовый файл 
        /// </summary>
        public int LastUpdateIndexSync { get; set; }

        /// <summary>
        /// Цена последней котировки для последующей записи в файл
        /// </summary>
        public double LastPriceQoutation { get; set; }

        /// <summary>
        /// Not XmlIgnore'd, so it is serialized along with the sync counters.
        /// </summary>
        public double GoForTest { get; set; }

       /// <summary>
       /// Таймфреймы по инструменту
       /// </summary>
        [XmlIgnore]
        public StoragesSymbolModel TimeFrames { get; set; }

        [XmlIgnore]
        private CandleModel _curStepCandle { get; set; }
        /// <summary>
        /// Текущая свеча, начиная с времени которой будем синхронизировать с ETS историю
        /// </summary>
        [XmlIgnore]
        public CandleModel CurStepCandle {
            // The getter never returns null. Assigning null makes the next read create an empty
            // CandleModel, which then counts as a change on the next assignment.
            get { return _curStepCandle ?? (_curStepCandle = new CandleModel()); }
            set
            {
                if (_curStepCandle != value)
                {
                    _curStepCandle = value;
                    RaisePropertyChanged("CurStepCandle");
                }


            }
        }

        [XmlIgnore]
        private CandleModel _nextStepCandle { get; set; }
        /// <summary>
        /// Следующая свеча, начиная с времени которой будем синхронизировать с ETS историю
        /// </summary>
        [XmlIgnore]
        public CandleModel NextStepCandle
        {
            // Same lazy creation as CurStepCandle: this never reads as null.
            get { return _nextStepCandle ?? (_nextStepCandle = new CandleModel()); }
            set
            {
                if (_nextStepCandle != value)
                {
                    _nextStepCandle = value;
                    RaisePropertyChanged("NextStepCandle");
                }


            }
        }

        /// <summary>
        /// These counters and dates are serialized and survive restarts, unlike the XmlIgnore'd
        /// series.
        /// </summary>
        public int CurTickCompress { get; set; }
        public int CurTickSource { get; set; }
        public int CountAdd { get; set; }
        public DateTime LasDateTimeCountAdd { get; set; }
        public int CountAddCompress { get; set; }
        public DateTime LasDateTimeCountAddCompress { get; set; }

        [XmlIgnore]
        public List<CandleModel> AllTrades
        {
            // The backing field _allTrades is public, so it can be replaced without raising
            // PropertyChanged.
            get { return _allTrades ?? (_allTrades = new List<CandleModel>()); }
            set
            {
                if (_allTrades != value)
                {
                    _allTrades = value;
                    RaisePropertyChanged("AllTrades");
                }
            }
        }

        [XmlIgnore]
        public List<int> ListCandleBigFrameToSmall
        {
            get { return _istCandleBigFrameToSmall ?? (_istCandleBigFrameToSmall = new List<int>()); }
            set
            {
                if (_istCandleBigFrameToSmall != value)
                {
                    _istCandleBigFrameToSmall = value;
                    RaisePropertyChanged("ListCandleBigFrameToSmall");
                }
            }        }

        /// <summary>
        /// Транзакции, скомпрессированные до определённого таймфрейма
        /// </summary>
        [XmlIgnore]
        public ICandlesSeries CandlesCompress
        {
            // All series getters create an empty CandlesSeries on first read. Code can call
            // CandleCount on them without a null check.
            get { return _candlesCompress ?? (_candlesCompress = new CandlesSeries()); }
            set
            {
                if (_candlesCompress != value)
                {
                    _candlesCompress = value;
                    RaisePropertyChanged("CandlesCompress");
                }
            }
        }

        /// <summary>
        /// Транзакции, относительно которых строился таймфрейм для обрабтки, скомпрессированные с шагом
        /// </summary>
        [XmlIgnore]
        public ICandlesSeries CandlesSourceByStep
        {
            get { return _candlesSourceByStep ?? (_candlesSourceByStep = new CandlesSeries()); }
            set
            {
                if (_candlesSourceByStep != value)
                {
                    _candlesSourceByStep = value;
                    RaisePropertyChanged("CandlesSourceByStep");
                }
            }
        }

        /// <summary>
        /// Транзакции, скомпрессированные до определённого таймфрейма
        /// </summary>
        [XmlIgnore]
        public List<CandleModel> CandlesItemsCompress
        {
            get { return _candlesItemsCompress ?? (_candlesItemsCompress = new List<CandleModel>()); }
            set
            {
                if (_candlesItemsCompress != value)
                {
                    _candlesItemsCompress = value;
                    RaisePropertyChanged("CandlesItemsCompress");
                }
            }
        }

        /// <summary>
        /// Транзакции, относительно которых строился таймфрейм для обрабтки, скомпрессированные с шагом
        /// </summary>
        [XmlIgnore]
        public List<CandleModel> CandlesItemsSourceByStep
        {
            get { return _candlesItemsSourceByStep ?? (_candlesItemsSourceByStep = new List<CandleModel>()); }
            set
            {
                if (_candlesItemsSourceByStep != value)
                {
                    _candlesItemsSourceByStep = value;
                    RaisePropertyChanged("CandlesItemsSourceByStep");
                }
            }
        }
        /// <summary>
        /// Инструмент
        /// </summary>
        [XmlIgnore]
        public ISecurity Security
        {
            get { return _security; }
            set
            {
                if (_security != value)
                {
                    _security = value;
                    RaisePropertyChanged("Security");
                }
            }
        }
        /// <summary>
        /// Слипэдж при модельной заявке(в пунктах)
        /// </summary>
        [XmlIgnore]
        public int Slippage { get; set; }
        [XmlIgnore]
        public double ComissOnContractLot { get; set; }
        /// <summary>
        /// Точность(Кол-во знаков после запятой) для комиссии прорисовки.
        /// </summary>
        [XmlIgnore]
        public int AccuracyComissOnContractLot { get; set; }

        [XmlIgnore]
        public bool IsPercentComis { get; set; }
        [XmlIgnore]
        public string AddComission { get; set; }

        /// <summary>
        /// Период исходного таймфрейма (Пример: если свечи - это считанные тики, то значение свойства PeriodTimeFrameSource =1, 
        /// если исходные данные уже скомпрессированы с периодом 5(5мин, 5тиков, 5руб и т.п.), то свойству PeriodTimeFrameSource =5)
        /// </summary>
        public int PeriodTimeFrameSource
        {
            // Must divide PeriodTimeFrameDecompress evenly. Example: source 5 with decompress 15
            // builds each large candle from 3 source candles.
            get { return _periodTimeFrameSource; }
            set
            {
                if (_periodTimeFrameSource != value)
                {
                    _periodTimeFrameSource = value;
                    RaisePropertyChanged("PeriodTimeFrameSource");
                }
            }
        }

        /// <summary>
        /// Значение таймфрейма, к которому нужно привести "сырые" котировки "вверх" (свойство PeriodTimeFrameDecompress должно быть кратно свойству PeriodTimeFrameSource)
        /// </summary>
        public int PeriodTimeFrameDecompress
        {
            get { return _periodTimeFrameDecompress; }
            set
            {
                if (_periodTimeFrameDecompress != value)
                {
                    _periodTimeFrameDecompress = value;
                    RaisePropertyChanged("PeriodTimeFrameDecompress");
                }
            }
        }

        /// <summary>
        /// Тип исходного таймфрейма (Пример: если свечи - это считанные тики, то значение свойства TypeTimeFrameSource =EnumTimeFrame.Tick, 
        /// если исходные данные уже скомпрессированы с периодом 5(5мин, 5тиков, 5руб и т.п.), то свойству TypeTimeFrameSource = EnumTimeFrame.Minute)
        /// </summary>
        public EnumTimeFrame TypeTimeFrameSource
        {
            get { return _typeTimeFrameSource; }
            set
            {
                if (_typeTimeFrameSource != value)
                {
                    _typeTimeFrameSource = value;
                    RaisePropertyChanged("TypeTimeFrameSource");
                }
            }
        }

        /// <summary>
        /// Тип таймфрейма, к которому нужно привести "сырые" котировки "вверх" (свойство TypeTimeFrameDecompress должно быть кратно свойству TypeTimeFrameSource)
        /// </summary>
        public EnumTimeFrame TypeTimeFrameDecompress {
            get { return _typeTimeFrameDecompress; }
            set
            {
                if (_typeTimeFrameDecompress != value)
                {
                    _typeTimeFrameDecompress = value;
                    RaisePropertyChanged("TypeTimeFrameDecompress");
                }
            }
        }

        /// <summary>
        /// Setters notify only when a whole list is replaced. Adding to or removing from these
        /// lists raises nothing.
        /// </summary>
        public List<IGlassQuotation> QuotationsBuy
        {
            get { return _quotationsBuy ?? (_quotationsBuy = new List<IGlassQuotation>()); }
            set
            {
                if (_quotationsBuy != value)
                {
                    _quotationsBuy = value;
                    RaisePropertyChanged("QuotationsBuy");
                }
            }
        }

        public List<IGlassQuotation> QuotationsSell
        {
            get { return _quotationsSell ?? (_quotationsSell = new List<IGlassQuotation>()); }
            set
            {
                if (_quotationsSell != value)
                {
                    _quotationsSell = value;
                    RaisePropertyChanged("QuotationsSell");
                }
            }
        }

        /// <summary>
        /// ObservableCollection reports item changes itself, so only replacing the collection goes
        /// through this setter.
        /// </summary>
        public ObservableCollection<IGlassQuotation> GlassFull
        {
            get { return _glassFull ?? (_glassFull = new ObservableCollection<IGlassQuotation>()); }
            set
            {
                if (_glassFull != value)
                {
                    _glassFull = value;
                    RaisePropertyChanged("GlassFull");
                }
            }
        }

        public ObservableCollection<GlassQuotation> GlassFullShort
        {
            get { return _glassFullShort ?? (_glassFullShort = new ObservableCollection<GlassQuotation>()); }
            set
            {
                if (_glassFullShort != value)
                {
                    _glassFullShort = value;
                    RaisePropertyChanged("GlassFullShort");
                }
            }
        }

        public List<GlassQuotation> QuotationsBuyFull
        {
            get { return _quotationsBuyFull ?? (_quotationsBuyFull = new List<GlassQuotation>()); }
            set
            {
                if (_quotationsBuyFull != value)
                {
                    _quotationsBuyFull = value;
                    RaisePropertyChanged("QuotationsBuyFull");
                }
            }
        }

        public List<GlassQuotation> QuotationsSellFull
        {
            get { return _quotationsSellFull ?? (_quotationsSellFull = new List<GlassQuotation>()); }
            set
            {
                if (_quotationsSellFull != value)
                {
                    _quotationsSellFull = value;
                    RaisePropertyChanged("QuotationsSellFull");
                }
            }
        }

        /// <summary>
        /// Транзакции, относительно которых строился таймфрейм для обрабтки
        /// </summary>
        [XmlIgnore]
        public List<CandleModel> CandlesItemsSource
        {
            get { return _candlesItemsSource ?? (_candlesItemsSource = new List<CandleModel>()); }
            set
            {
                if (_candlesItemsSource != value)
                {
                    _candlesItemsSource = value;
                    RaisePropertyChanged("CandlesItemsSource");
                }
            }
        }
        /// <summary>
        /// Транзакции, относительно которых строился таймфрейм для обрабтки
        /// </summary>
        [XmlIgnore]
        public List<CandleModel> CandlesItemsDecompress
        {
            get { return _candlesItemsDecompress ?? (_candlesItemsDecompress = new List<CandleModel>()); }
            set
            {
                if (_candlesItemsDecompress != value)
                {
                    _candlesItemsDecompress = value;
                    RaisePropertyChanged("CandlesItemsDecompress");
                }
            }
        }
        /// <summary>
        /// Котировки (биржевые свечи или свечи, построенные из транзакций)
        /// </summary>
        [XmlIgnore]

        public ICandlesSeries Candles
        {
            // An [XmlIgnore] on the line above still applies across the blank line, so Candles is
            // not serialized.
            get { return _candles ?? (_candles = new CandlesSeries()); }
            set
            {
                if (_candles != value)
                {
                    _candles = value;
                    RaisePropertyChanged("Candles");
                }
            }
        }

        /// <summary>
        /// Котировки, относительно которых строился таймфрейм для обрабтки
        /// </summary>
        [XmlIgnore]
        public ICandlesSeries CandlesSource
        {
            get { return _candlesSource ?? (_candlesSource = new CandlesSeries()); }
            set
            {
                if (_candlesSource != value)
                {
                    _candlesSource = value;
                    RaisePropertyChanged("CandlesSource");
                }
            }
        }

        /// <summary>
        /// Котировки, относительно которых строился таймфрейм для обрабтки
        /// </summary>
        [XmlIgnore]
        public ICandlesSeries CandlesDecompress
        {
            get { return _candlesDecompress ?? (_candlesDecompress = new CandlesSeries()); }
            set
            {
                if (_candlesDecompress != value)
                {
                    _candlesDecompress = value;
                    RaisePropertyChanged("CandlesDecompress");
                }
            }
        }
        /// <summary>
        /// Код инструмента
        /// </summary>
        public string Symbol
        {
            // A null symbol is allowed. SetComissionOnConatract then matches only entries whose
            // Symbol is null.
            get { return _seccode; }
            set
            {
                if (_seccode != value)
                {
                    _seccode = value;
                    RaisePropertyChanged("Symbol");
                }
            }
        }
        /// <summary>
        /// Код класса, к которому принадлежит инструмент
        /// </summary>
        public string ClassCode
        {
            get { return _classCode; }
            set
            {
                if (_classCode != value)
                {
                    _classCode = value;
                    RaisePropertyChanged("ClassCode");
                }
            }
        }

        /// <summary>
        /// No PropertyChanged is raised for this property, so bindings do not update when it
        /// changes.
        /// </summary>
        public EnumSymbolTest TypeInstrument { get; set; }

        #endregion
        #region ==================== -== Публичные методы == -============================================================


        /// <summary>
        /// Возвразает индекс большого таймфрейма (с limit-ка) по индексу малого таймфрейма (с current)
        /// </summary>
        /// <param name="bar"> Бар малого таймфрейма</param>
        /// <param name="shift">Смещение</param>
        /// <returns>индекс большого таймфрейма (с limit-ка)</returns>
        public int GetNumberCandleBigFrame(int bar, int shift)
        {
            // Any exception inside, for example a bad index or a series that is not a
            // CandlesSeries, is swallowed and reported as -1. Callers cannot tell a failure from
            // "no such bar".
            try
            {
                // When there is no decompressed series, or the source and decompressed series have
                // the same time at index 1, both frames are treated as identical. The small-frame
                // index is then used directly: bar 5, shift 2 gives 7, and bar 1, shift -3 gives
                // -1.
                if (CandlesDecompress.CandleCount == 0
                    || (CandlesSource.CandleCount > 1 && CandlesSource.DateTimeCandle[1] == CandlesDecompress.DateTimeCandle[1]))
                {
                    if (bar + shift < 0)
                    {
                        return -1;
                    }
                    return bar + shift;
                }
                // From here on, bar must be a valid index into CandlesDecompress. Otherwise the
                // result is -1.
                if (bar < 0 
                    || CandlesDecompress.CandleCount - 1 < bar)
                {
                    return -1;
                }

                int tmpBar = bar;
                // NumberCandle maps each small-frame bar to its big-frame candle. A big-frame
                // boundary lies wherever NumberCandle[i] differs from NumberCandle[i + 1].
                var cur = CandlesDecompress as CandlesSeries;
                // Only the size of shift is used; its sign is ignored. Each boundary crossed while
                // walking toward index 0 uses up one step.
                int count = Math.Abs(shift);
                // If bar itself sits on a boundary, that boundary counts as one step already
                // taken. This reads index bar + 1, so the last bar of the series ends in the catch
                // and returns -1.
                if (cur.NumberCandle[bar + 1] != cur.NumberCandle[bar])
                {
                    count = count - 1;
                }
                // Example: NumberCandle = [2,2,1,1,0,0], bar 3, shift 2. Bar 3 is on a boundary,
                // so count starts at 1. At i=3 the step gives tmpBar 3 and count 0. At i=1 the
                // step gives tmpBar 1 and count -1. At i=0 the method returns 1.
                for (int i = bar; 0 <= i; i--)
                {
                    if (count < 0)
                    {
                        return tmpBar;
                    }
                    if (cur.NumberCandle[i] != cur.NumberCandle[i + 1])
                    {
                        tmpBar = i;
                        count = count - 1;
                    }
                }
                // Reached when index 0 comes before enough boundaries are crossed, meaning the
                // shift goes past the start of the series.
                return -1;
            }
            catch (Exception)
            {
            }
            return -1;
        }
       
        /// <summary>
        /// Возвразает индекс большого таймфрейма (с limit-ка) по индексу малого таймфрейма (с current)
        /// </summary>
        /// <param name="bar"> Бар малого таймфрейма</param>
        /// <param name="shift">Смещение</param>
        /// <returns>индекс большого таймфрейма (с limit-ка)</returns>
        public int GetNumberCandleBigFrameCompress(int bar, int shift)
        {
            try
            {
                // With no decompressed series there is no mapping, so the index is shifted as is.
                // A result below 0 becomes -1.
                if (CandlesDecompress.CandleCount == 0)
                {
                    if (bar + shift < 0)
                    {
                        return -1;
                    }
                    return bar + shift;
                }
                if (bar < 0
                    || CandlesDecompress.CandleCount - 1 < bar)
                {
                    return -1;
                }
                // Here the big-frame number is read directly from NumberCandle instead of being
                // found by walking boundaries. Example: NumberCandle[bar] = 4 with shift -1 gives
                // 3. A negative stored number, or a result below 0, gives -1.
                int res = (CandlesDecompress as CandlesSeries).NumberCandle[bar];
                if (res < 0
                    || res + shift < 0)
                {
                    return -1;
                }
                return res + shift;
            }
            catch (Exception)
            {
            }
            return -1;
        }

      
        /// <summary>
        /// Зачищает внутренние коллекции свечей
        /// </summary>
        public void ClearSeries()
        {
            // Every series is replaced with a new instance rather than cleared. Anyone holding the
            // old references keeps the old data, and each assignment raises PropertyChanged.
            Candles = new CandlesSeries();
            CandlesItemsSource = new List<CandleModel>();
            CandlesSource = new CandlesSeries();
            CandlesItemsCompress = new List<CandleModel>();
            CandlesCompress = new CandlesSeries();

            CandlesDecompress = new CandlesSeries();
            CandlesItemsDecompress = new List<CandleModel>();

            CandlesSourceByStep = new CandlesSeries();
            CandlesItemsSourceByStep = new List<CandleModel>();

            ListCandleBigFrameToSmall = new List<int>();

            // Unlike ClearOnlySeries, this also resets the account fields, the sync counters and
            // TimeFrames. Everything built from them must be rebuilt after this call.
            Account = "";
            ClientCode = "";
            LastCandleSync = 0;
            LastIndexSync = 0;
            LastUpdateCandleSync = 0;
            LastUpdateIndexSync = 0;

            // TimeFrames is not lazily created like the series, so it stays null until it is
            // assigned again.
            TimeFrames = null;
        }

        private IComissionSettingModel _comission { get; set; }
        /// <summary>
        /// Комиссия по инструменту
        /// </summary>
        [XmlIgnore]
        public IComissionSettingModel Comission
        {
            // This getter never returns null. The setter raises no PropertyChanged, unlike the
            // other properties of this class.
            get { return _comission ?? (_comission = new ComissionSettingModel()); }
            set
            {
                if (_comission != value)
                {
                  _comission= value;
                }
            }
        }

        // Комиссия в Абсолютном значении или поценту от Стоимости инструмента
        public void SetComissionOnConatract(BaseRobotModel brm, MainSettingsModel mainSettings)
        {
            // When commission is not used for profit and loss, the per-instrument values are
            // reset. The reset happens only when the base instrument already has a commission.
            // IsPercentComis is not touched here and keeps its last value. brm is dereferenced
            // only after mainSettings passes its null check.
            if (mainSettings != null
                && !mainSettings.CommonTradingSet.ComissionCommon.UseComisForProfitLoss
                && brm.FinInfoBaseInstruments.FinInfo != null
                && brm.FinInfoBaseInstruments.FinInfo.Comission != null)
            {
                // Assigning null does not leave Comission null: the getter creates a new
                // ComissionSettingModel on the next read.
                Comission = null;
                ComissOnContractLot = 0;
                AccuracyComissOnContractLot = 0;
                AddComission = "";
            }

            // Уставливаем комиссию при прорисовке действий по роботу и при рассчетах по стоп-лоссу и т.д.
            if (mainSettings != null
                && mainSettings.CommonTradingSet.ComissionCommon.UseComisForProfitLoss)
            {
                // Tracks the most specific level matched so far: "allMarket", "Classcode" or
                // "Symbol". A market-wide entry applies only while this is still "allMarket", so
                // it can never undo a class or symbol match found earlier in the list.
                string resNameComis = "allMarket";
                for (int i = 0; i < mainSettings.CommonTradingSet.ComissionCommon.ComisModelList.Count; i++)
                {
                    ComissionSettingModel tmpComiss = mainSettings.CommonTradingSet.ComissionCommon.ComisModelList[i];
                    // Устанавливаем комиссию для всех инструментов на бирже
                    if (tmpComiss.ClassCode == EnumComissionLevel.AllMarkets.ToString()
                        && resNameComis == "allMarket")
                    {
                        Comission = tmpComiss;
                        ComissOnContractLot = tmpComiss.Comission;
                        IsPercentComis = tmpComiss.TypeComis == EnumComission.Percents;
                        AccuracyComissOnContractLot = tmpComiss.Accuracy;
                        AddComission = tmpComiss.AddComission;
                    }
                    // Устанавливаем, Комиссию по все инструментам данного Режима торгов
                    if (tmpComiss.ClassCode == ClassCode
                        && (resNameComis == "allMarket"
                            || resNameComis == "Classcode")
                        && tmpComiss.Symbol == EnumComissionLevel.AllInsrumetns.ToString()
                        && resNameComis != "Symbol")
                    {
                        resNameComis = "Classcode";
                        Comission = tmpComiss;
                        ComissOnContractLot = tmpComiss.Comission;
                        IsPercentComis = tmpComiss.TypeComis == EnumComission.Percents;
                        AccuracyComissOnContractLot = tmpComiss.Accuracy;
                        AddComission = tmpComiss.AddComission;
                    }
                    // Устанавливаем Комиссию по  данному инструменту
                    if (tmpComiss.ClassCode == ClassCode
                        && tmpComiss.Symbol == Symbol
                        && (resNameComis == "allMarket"
                            || resNameComis == "Classcode"
                            || resNameComis == "Symbol"))
                    {
                        resNameComis = "Symbol";
                        Comission = tmpComiss;
                        ComissOnContractLot = tmpComiss.Comission;
                        IsPercentComis = tmpComiss.TypeComis == EnumComission.Percents;
                        AccuracyComissOnContractLot = tmpComiss.Accuracy;
                        AddComission = tmpComiss.AddComission;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Зачищает внутренние коллекции свечей
        /// </summary>
        public void ClearOnlySeries()
        {
            // Resets only the main, source, compressed and decompressed series.
            // CandlesSourceByStep, its item list, ListCandleBigFrameToSmall, the account fields
            // and the sync counters are kept.
            Candles = new CandlesSeries();
            CandlesItemsSource = new List<CandleModel>();
            CandlesSource = new CandlesSeries();
            CandlesItemsCompress = new List<CandleModel>();
            CandlesCompress = new CandlesSeries();

            CandlesDecompress = new CandlesSeries();
            CandlesItemsDecompress = new List<CandleModel>();
        }

        #endregion
        #region ==================== -== Внутренние поля класса == -=======================================================
        private string _seccode;
        private string _classCode;
        private ICandlesSeries _candles;
        private List<IGlassQuotation> _quotationsBuy;
        private List<IGlassQuotation> _quotationsSell;
     
        private ObservableCollection<IGlassQuotation> _glassFull;

        private List<GlassQuotation> _quotationsBuyFull;
        private List<GlassQuotation> _quotationsSellFull;
        private ObservableCollection<GlassQuotation> _glassFullShort;

        private ICandlesSeries _candlesSource;
        private ICandlesSeries _candlesDecompress;
        private List<CandleModel> _candlesItemsDecompress;
        private List<CandleModel> _candlesItemsSource;
        private ICandlesSeries _candlesCompress;
        private ICandlesSeries _candlesSourceByStep;
        private List<CandleModel> _candlesItemsCompress;
        private List<CandleModel> _candlesItemsSourceByStep;
        private int _periodTimeFrameSource;
        private int _periodTimeFrameDecompress;
        private EnumTimeFrame _typeTimeFrameSource;
        private EnumTimeFrame _typeTimeFrameDecompress;
        public List<CandleModel> _allTrades;
        private List<int> _istCandleBigFrameToSmall;
        private ISecurity _security;


        #endregion
    }
}
