namespace ScriptSolution.Model
{
    /// <summary>
    /// IB TWS order fields a script can add to its order: FA profile, scale and trailing settings,
    /// and the id of an order to update instead of sending a new one.
    /// </summary>
    public class IbTwsOrderModel
    {
        public string UpdateId { get; set; }
        public string FaProfile { get; set; }
        public string TypeOrder { get; set; }
        public int ScaleInitLevelSize { get; set; }
        public int ScaleSubsLevelSize { get; set; }
        public double ScalePriceIncrement { get; set; }
        public double AuxPrice { get; set; }
        public double TrailStopPrice { get; set; }
    }
}
