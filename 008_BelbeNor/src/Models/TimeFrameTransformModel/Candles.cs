namespace BelbeNor.Models.TimeFrameTransformModel
{
    /// <summary>
    /// A candle with its trade time.
    /// </summary>
    public interface ICandle
    {
        DateTime TradeDateTime { get; set; }
    }

    /// <summary>
    /// One candle.
    /// </summary>
    public class CandleModel : ICandle
    {
        public DateTime TradeDateTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public double Volume { get; set; }
        public int Oi { get; set; }

        /// <summary>
        /// Index of the big time frame candle this candle lies in.
        /// </summary>
        public int NumberCandleDecompres { get; set; }
    }

    /// <summary>
    /// Candles of one instrument and time frame, as a history request returns them.
    /// </summary>
    public class Candles
    {
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public string Board { get; set; }
        public int Secid { get; set; }
        public int Period { get; set; }
        public int TimeFramePeriod { get; set; }
        public EnumTimeFrame TimeFrameType { get; set; }
        public int IdRequest { get; set; }

        /// <summary>
        /// State of the request as the terminal reports it.
        /// </summary>
        public int Status { get; set; }

        public bool IsLoad { get; set; }
        public List<CandleModel> Candle { get; set; } = new List<CandleModel>();
    }

    /// <summary>
    /// Candles as price series.
    /// </summary>
    public class CandlesSeries : BaseClass.ICandlesSeries
    {
        public List<DateTime> DateTimeCandle { get; set; } = new List<DateTime>();
        public List<double> OpenSeries { get; set; } = new List<double>();
        public List<double> HighSeries { get; set; } = new List<double>();
        public List<double> LowSeries { get; set; } = new List<double>();
        public List<double> CloseSeries { get; set; } = new List<double>();
        public List<double> Volume { get; set; } = new List<double>();
        public List<double> VolBuy { get; set; } = new List<double>();
        public List<double> VolSell { get; set; } = new List<double>();
        public List<double> TypicalSeries { get; set; } = new List<double>();
        public List<double> MedianSeries { get; set; } = new List<double>();
        public int CandleCount => CloseSeries.Count;

        /// <summary>
        /// For each bar, the index of the big time frame candle it lies in: a big candle ends
        /// wherever NumberCandle[i] differs from NumberCandle[i + 1].
        /// </summary>
        public List<int> NumberCandle { get; set; } = new List<int>();
    }
}
