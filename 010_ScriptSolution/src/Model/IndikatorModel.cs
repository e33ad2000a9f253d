/*
 * Holds display and calculation settings for an indicator line: colours, line type, the price
 * series and its source, the calculation method, period, interval and shift. These are plain
 * auto-properties, so setting them raises no change notification.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Media;

using static ScriptSolution.Indicators.ParamIndicators;

using BelbeNor;

namespace ScriptSolution.Model;

public class IndikatorModel : ViewModelBase, ISerializable
{
    public double Name { get; set; }

    public double Width { get; set; }

    public Color ColorLine { get; set; }

    public EnumTypeLine TypeLine { get; set; }

    public bool ColorLineForHistogramm { get; set; }

    public Color ColorLineUpHistoram { get; set; }

    public Color ColorLineDownHistogram { get; set; }

    public EnumPriceSeries TypePriceSeries { get; set; }

    public List<double> PriceSeries { get; set; }

    public EnumMethodCalcultaion MethodCalculation { get; set; }

    public int Period { get; set; }

    public int Interval { get; set; }

    public int Shift { get; set; }

    /// <summary>
    /// Adds no entries, so none of the properties are written through ISerializable.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    public IndikatorModel()
    {
    }
}
