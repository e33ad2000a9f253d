namespace BelbeNor.BaseClass
{
    /// <summary>
    /// Candles of an instrument as price series, bar i of each series being the same candle.
    /// </summary>
    public interface ICandlesSeries
    {
        List<DateTime> DateTimeCandle { get; }
        List<double> OpenSeries { get; }
        List<double> HighSeries { get; }
        List<double> LowSeries { get; }
        List<double> CloseSeries { get; }
        List<double> Volume { get; }
        List<double> VolBuy { get; }
        List<double> VolSell { get; }
        List<double> TypicalSeries { get; }
        List<double> MedianSeries { get; }
        int CandleCount { get; }
    }
}
