namespace BelbeNor.Models.TimeFrameTransformModel
{
    /// <summary>
    /// A time frame: its kind and period.
    /// </summary>
    [Serializable]
    public class TimeFrameItem
    {
        public int TimeFramePeriod { get; set; }
        public EnumTimeFrame TimeFrameType { get; set; }
    }

    /// <summary>
    /// Settings of one symbol in a storage.
    /// </summary>
    public interface ISymbolDetailModel
    {
    }
}
